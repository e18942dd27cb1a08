/*
 * Gives the text-entry form typed access to its controls and prepares it for one of six entry
 * modes: matrix rows/cols, new folder, new file or save-as, rename, delete account and code
 * verification. Each of the seven setup methods records the mode in whichEnterForm, shows one of
 * the six bordered panels and hides the other five, seeds the text boxes and labels, and
 * repositions the cancel button. The file-name and save-as setups share the eFileName mode and
 * differ in the page stored in PageToClose and in their prompt text. OnFormClose resets the mode
 * to none and empties the text boxes, and both open and close clear the rows/cols focus flags.
 */
using System;
using System.Linq;
using System.Net.WebSockets;
using System.Numerics;
using DebugStuff;

using static DebugStuff.Global;

using MyCallBack = System.Func<string, EqE_App.MyForms.MyFormType, bool>;
using Object = System.Object;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Enter : MyForms.MyFormType
        {
            #region Global Vars

            /// <summary>
            /// Each accessor resolves its control through getInstance on every call, passing this
            /// form's name, the member name produced by __METHOD__ and the shared ___inst cast to
            /// MyFormType. It then casts the result to the declared control type. A result of
            /// another type makes the cast throw InvalidCastException, and a null result comes back
            /// as null.
            /// </summary>
            static MyControl_Panel tooPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("tooPnl"), (MyFormType)___inst);
            static MyControl_Panel fromPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("fromPnl"), (MyFormType)___inst);

            /// <summary>
            /// Border panels for the rename, new-folder and new-file modes; each setup method turns
            /// one of these on and the rest off.
            /// </summary>
            static MyControl_Panel renameBorderPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("renameBorderPnl"), (MyFormType)___inst);
            static MyControl_Panel newDirBorderPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("newDirBorderPnl"), (MyFormType)___inst);
            static MyControl_Panel newFileBorderPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("newFileBorderPnl"), (MyFormType)___inst);
            /// <summary>
            /// The cancel button is shared by every mode; each setup method gives it a new
            /// rectangle under the panel it uses.
            /// </summary>
            static MyControl_Button cancelBut() => (MyControl_Button)getInstance("Form_Enter", __METHOD__("cancelBut"), (MyFormType)___inst);

            /// <summary>
            /// Controls of the verification panel, which setupVerify shows.
            /// </summary>
            static MyControl_Panel verifyBorderPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("verifyBorderPnl"), (MyFormType)___inst);
            static MyControl_Panel verifyPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("verifyPnl"), (MyFormType)___inst);
            static MyControl_Label verifyLbl() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("verifyLbl"), (MyFormType)___inst);
            static MyControl_TextBox verifyTB() => (MyControl_TextBox)getInstance("Form_Enter", __METHOD__("verifyTB"), (MyFormType)___inst);
            static MyControl_Button verifyBut() => (MyControl_Button)getInstance("Form_Enter", __METHOD__("verifyBut"), (MyFormType)___inst);

            #region Rows/Cols Form Panel
            /// <summary>
            /// Controls of the rows/cols panel, which setupRowCol shows.
            /// </summary>
            static MyControl_Panel rowsColsBorderPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("rowsColsBorderPnl"), (MyFormType)___inst);
            static MyControl_Panel rowsColsPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("rowsColsPnl"), (MyFormType)___inst);
            static MyControl_TextBox cols_TB() => (MyControl_TextBox)getInstance("Form_Enter", __METHOD__("cols_TB"), (MyFormType)___inst);
            static MyControl_Label label1() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("label1"), (MyFormType)___inst);
            static MyControl_Label RowsCol_Lbl() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("RowsCol_Lbl"), (MyFormType)___inst);
            static MyControl_TextBox rows_TB() => (MyControl_TextBox)getInstance("Form_Enter", __METHOD__("rows_TB"), (MyFormType)___inst);
            static MyControl_Button createMatrix_But() => (MyControl_Button)getInstance("Form_Enter", __METHOD__("createMatrix_But"), (MyFormType)___inst);
            static MyControl_Label rows_Lbl() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("rows_Lbl"), (MyFormType)___inst);
            static MyControl_Button keyboardBut() => (MyControl_Button)getInstance("Form_Enter", __METHOD__("keyboardBut"), (MyFormType)___inst);
            #endregion Rows/Cols Form Panel

            /// <summary>
            /// The non-keyboard panel's size is the width each setup method uses to center the
            /// cancel button.
            /// </summary>
            static MyControl_Panel nonKeyboardPnlBrdr() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("nonKeyboardPnlBrdr"), (MyFormType)___inst);
            static MyControl_Panel nonKeyboardPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("nonKeyboardPnl"), (MyFormType)___inst);
            static MyControl_Button hamburgerBut() => (MyControl_Button)getInstance("Form_Enter", __METHOD__("hamburgerBut"), (MyFormType)___inst);

            /// <summary>
            /// Path labels for the new-folder, rename and new-file modes; their setup methods reset
            /// them.
            /// </summary>
            static MyControl_Label dirPathLbl() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("dirPathLbl"), (MyFormType)___inst);
            static MyControl_Label renamePathLbl() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("renamePathLbl"), (MyFormType)___inst);
            static MyControl_Label namePathLbl() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("namePathLbl"), (MyFormType)___inst);

            /// <summary>
            /// Extra verification labels; setupVerify fills them with the target address and the
            /// spam-folder hint.
            /// </summary>
            static MyControl_Label verifyLbl2() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("verifyLbl2"), (MyFormType)___inst);
            static MyControl_Label verifyLbl1() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("verifyLbl1"), (MyFormType)___inst);
            static MyControl_Label verifyLbl3() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("verifyLbl3"), (MyFormType)___inst);
            static MyControl_Label verifyLbl4() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("verifyLbl4"), (MyFormType)___inst);

            /// <summary>
            /// Also exposed through the static _myTouchBehaviorMsg property.
            /// </summary>
            static MyControl_Button touchBehaviorBut() => (MyControl_Button)getInstance("Form_Enter", __METHOD__("touchBehaviorBut"), (MyFormType)___inst);

            /// <summary>
            /// Controls of the delete-account panel, which setupDelAcct shows.
            /// </summary>
            static MyControl_Panel delAcctPnlBdr() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("delAcctPnlBdr"), (MyFormType)___inst);
            static MyControl_Panel delAcctPnl() => (MyControl_Panel)getInstance("Form_Enter", __METHOD__("delAcctPnl"), (MyFormType)___inst);
            static MyControl_Label delAcctLbl4() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("delAcctLbl4"), (MyFormType)___inst);
            static MyControl_Label delAcctLbl3() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("delAcctLbl3"), (MyFormType)___inst);
            static MyControl_Label delAcctLbl1() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("delAcctLbl1"), (MyFormType)___inst);
            static MyControl_Label delAcctLbl2() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("delAcctLbl2"), (MyFormType)___inst);

            static MyControl_Label delAcctLbl() => (MyControl_Label)getInstance("Form_Enter", __METHOD__("delAcctLbl"), (MyFormType)___inst);
            static MyControl_TextBox delAcctTB() => (MyControl_TextBox)getInstance("Form_Enter", __METHOD__("delAcctTB"), (MyFormType)___inst);
            static MyControl_Button delAcctBut() => (MyControl_Button)getInstance("Form_Enter", __METHOD__("delAcctBut"), (MyFormType)___inst);
            #endregion Vars

            #region Override Abstract Items
            /// <summary>
            /// Overrides of MyFormType's abstract accessors call the getInstance overload without a
            /// form-name string, so the lookup uses only the member name and the ___inst form. They
            /// return the shared header, keyboard, drag, diagnostics, help and message-box controls
            /// for this form.
            /// </summary>
            public override MyControl_Panel mainPnl() => (MyControl_Panel)getInstance(__METHOD__("mainPnl"), (MyFormType)___inst);
            public override MyControl_Panel headerPnl() => (MyControl_Panel)getInstance(__METHOD__("headerPnl"), (MyFormType)___inst);
            public override MyControl_Button backBut() => (MyControl_Button)getInstance(__METHOD__("backBut"), (MyFormType)___inst);
            public override MyControl_Button forwardBut() => (MyControl_Button)getInstance(__METHOD__("forwardBut"), (MyFormType)___inst);
            public override MyControl_Button iconBut() => (MyControl_Button)getInstance(__METHOD__("iconBut"), (MyFormType)___inst);
            public override MyControl_Button connectedBut() => (MyControl_Button)getInstance(__METHOD__("connectedBut"), (MyFormType)___inst);
            public override MyControl_Button helpBut() => (MyControl_Button)getInstance(__METHOD__("helpBut"), (MyFormType)___inst);
            public override MyControl_Button tipsBut() => (MyControl_Button)getInstance(__METHOD__("tipsBut"), (MyFormType)___inst);
            public override MyControl_Panel contentPnlBrdr() => (MyControl_Panel)getInstance(__METHOD__("contentPnlBrdr"), (MyFormType)___inst);
            public override MyControl_Panel contentPnl() => (MyControl_Panel)getInstance(__METHOD__("contentPnl"), (MyFormType)___inst);
            public override MyControl_Panel keyboardPnl() => (MyControl_Panel)getInstance(__METHOD__("keyboardPnl"), (MyFormType)___inst);
            public override MyControl_BitMap keyboardPB() => (MyControl_BitMap)getInstance(__METHOD__("keyboardPB"), (MyFormType)___inst);

            /// <summary>
            /// Drag and diagnostic overlay panels with their message labels.
            /// </summary>
            public override MyControl_Panel draggablePnl() => (MyControl_Panel)getInstance(__METHOD__("draggablePnl"), (MyFormType)___inst);
            public override MyControl_Panel draggableInnerPnl() => (MyControl_Panel)getInstance(__METHOD__("draggableInnerPnl"), (MyFormType)___inst);
            public override MyControl_Label draggableMsgLbl_1() => (MyControl_Label)getInstance(__METHOD__("draggableMsgLbl_1"), (MyFormType)___inst);
            public override MyControl_Label draggableMsgLbl_2() => (MyControl_Label)getInstance(__METHOD__("draggableMsgLbl_2"), (MyFormType)___inst);

            public override MyControl_Panel diagPnl() => (MyControl_Panel)getInstance(__METHOD__("diagPnl"), (MyFormType)___inst);
            public override MyControl_Panel diagInnerPnl() => (MyControl_Panel)getInstance(__METHOD__("diagInnerPnl"), (MyFormType)___inst);
            public override MyControl_Label diagMsgLbl_1() => (MyControl_Label)getInstance(__METHOD__("diagMsgLbl_1"), (MyFormType)___inst);

            /// <summary>
            /// Help panel chain: border, outer and inner panels plus the contents button.
            /// </summary>
            public override MyControl_Panel helpPnl() => (MyControl_Panel)getInstance(__METHOD__("helpPnl"), (MyFormType)___inst);
            public override MyControl_Panel helpBorderPnl() => (MyControl_Panel)getInstance(__METHOD__("helpBorderPnl"), (MyFormType)___inst);
            public override MyControl_Panel helpInnerPnl() => (MyControl_Panel)getInstance(__METHOD__("helpInnerPnl"), (MyFormType)___inst);
            public override MyControl_Button helpContentsBut() => (MyControl_Button)getInstance(__METHOD__("helpContentsBut"), (MyFormType)___inst);

            /// <summary>
            /// Message-box controls: panels, icon, five text lines, OK/cancel, eight numbered
            /// buttons and six custom buttons.
            /// </summary>
            public override MyControl_Panel msgPnl() => (MyControl_Panel)getInstance(__METHOD__("msgPnl"), (MyFormType)___inst);
            public override MyControl_Panel msgBorderPnl() => (MyControl_Panel)getInstance(__METHOD__("msgBorderPnl"), (MyFormType)___inst);
            public override MyControl_Panel msgInnerPnl() => (MyControl_Panel)getInstance(__METHOD__("msgInnerPnl"), (MyFormType)___inst);
            public override MyControl_Panel msgIcon() => (MyControl_Panel)getInstance(__METHOD__("msgIcon"), (MyFormType)___inst);
            public override MyControl_Label msgLbl_5() => (MyControl_Label)getInstance(__METHOD__("msgLbl_5"), (MyFormType)___inst);
            public override MyControl_Label msgLbl_4() => (MyControl_Label)getInstance(__METHOD__("msgLbl_4"), (MyFormType)___inst);
            public override MyControl_Label msgLbl_3() => (MyControl_Label)getInstance(__METHOD__("msgLbl_3"), (MyFormType)___inst);
            public override MyControl_Label msgLbl_2() => (MyControl_Label)getInstance(__METHOD__("msgLbl_2"), (MyFormType)___inst);
            public override MyControl_Label msgLbl_1() => (MyControl_Label)getInstance(__METHOD__("msgLbl_1"), (MyFormType)___inst);
            public override MyControl_Button msgCancelBut() => (MyControl_Button)getInstance(__METHOD__("msgCancelBut"), (MyFormType)___inst);
            public override MyControl_Button msgOKBut() => (MyControl_Button)getInstance(__METHOD__("msgOKBut"), (MyFormType)___inst);
            public override MyControl_Button msgBut_1() => (MyControl_Button)getInstance(__METHOD__("msgBut_1"), (MyFormType)___inst);
            public override MyControl_Button msgBut_2() => (MyControl_Button)getInstance(__METHOD__("msgBut_2"), (MyFormType)___inst);
            public override MyControl_Button msgBut_3() => (MyControl_Button)getInstance(__METHOD__("msgBut_3"), (MyFormType)___inst);
            public override MyControl_Button msgBut_4() => (MyControl_Button)getInstance(__METHOD__("msgBut_4"), (MyFormType)___inst);
            public override MyControl_Button msgBut_5() => (MyControl_Button)getInstance(__METHOD__("msgBut_5"), (MyFormType)___inst);
            public override MyControl_Button msgBut_6() => (MyControl_Button)getInstance(__METHOD__("msgBut_6"), (MyFormType)___inst);
            public override MyControl_Button msgBut_7() => (MyControl_Button)getInstance(__METHOD__("msgBut_7"), (MyFormType)___inst);
            public override MyControl_Button msgBut_8() => (MyControl_Button)getInstance(__METHOD__("msgBut_8"), (MyFormType)___inst);
            public override MyControl_Button msgCustomBut_0() => (MyControl_Button)getInstance(__METHOD__("msgCustomBut_0"), (MyFormType)___inst);
            public override MyControl_Button msgCustomBut_1() => (MyControl_Button)getInstance(__METHOD__("msgCustomBut_1"), (MyFormType)___inst);
            public override MyControl_Button msgCustomBut_2() => (MyControl_Button)getInstance(__METHOD__("msgCustomBut_2"), (MyFormType)___inst);
            public override MyControl_Button msgCustomBut_3() => (MyControl_Button)getInstance(__METHOD__("msgCustomBut_3"), (MyFormType)___inst);
            public override MyControl_Button msgCustomBut_4() => (MyControl_Button)getInstance(__METHOD__("msgCustomBut_4"), (MyFormType)___inst);
            public override MyControl_Button msgCustomBut_5() => (MyControl_Button)getInstance(__METHOD__("msgCustomBut_5"), (MyFormType)___inst);

            public override string getXmlStr()
            {
                // Returns the stored layout string held in __xml_str__.
                return __xml_str__;
            }

            //--------------------------------------
            public override void drdBackButtonPress(string indent)
            //--------------------------------------
            {
                // Routes the device back press to the back-button click handler, so both paths
                // behave the same.
                BT_Clk__backBut(indent);
            }

            //--------------------------------------
            public override void clearListSelections(string indent)
            //--------------------------------------
            {
            }
            #endregion Override Abstract Items

            //--------------------------------------
            public override void OnFormClose(string indent)
            //--------------------------------------
            {
                // Closing drops the active mode to none, so no mode is selected until a setup
                // method runs again.
                whichEnterForm = enterForm.none;
                // Each text box is checked for null before it is emptied, so closing works even if
                // a control was never resolved.
                if (_myRows_TB != null) _myRows_TB.myText = "";
                if (_myCols_TB != null) _myCols_TB.myText = "";
                if (_myNewDir_TB != null) _myNewDir_TB.myText = "";
                if (_myNewFile_TB != null) _myNewFile_TB.myText = "";
                if (_myRename_TB != null) _myRename_TB.myText = "";
                if (_myVerify_TB != null) _myVerify_TB.myText = "";
                // Focus flags are cleared here and again in OnFormOpen, so no rows/cols box starts
                // out marked as focused.
                rows_TB__focussed = false;
                cols_TB__focussed = false;
            }

            //--------------------------------------
            public override void OnFormOpen(string indent)
            //--------------------------------------
            {
                // Opening clears only the focus flags; texts and panels are left to whichever
                // setup method is called.
                rows_TB__focussed = false;
                cols_TB__focussed = false;
                // Debug trace of the form's NamedPtr, prefixed with the caller's indent.
                MyDebug.DPrint($"{indent}{NamedPtr}");
            }

            #region Qt Items
            /// <summary>
            /// No-op override; this form adds nothing here.
            /// </summary>
            public override void futureMethod_0(string indent)
            {
            }
            #endregion Qt Items

            /// <summary>
            /// Supplies the base class with this form's hamburger button.
            /// </summary>
            public override MyControl_Button get_myHamburgerBut()
            {
                return hamburgerBut();
            }

            /// <summary>
            /// No-op; this form has no list whose selection it handles.
            /// </summary>
            public override void doOnSelected(string indent, MyControl_ListView list, int row)
            {
            }

            /// <summary>
            /// Static shortcut to the touch-behavior button; each read calls touchBehaviorBut() and
            /// repeats the getInstance lookup.
            /// </summary>
            public static MyControl_Button _myTouchBehaviorMsg => touchBehaviorBut();

            //------------------------------------------------------------------------------------
            public void setupRowCol(string indent)
            //------------------------------------------------------------------------------------
            {
                // Clears any page stored by setupSaveAsFileName, so this mode carries none.
                PageToClose = null;
                whichEnterForm = enterForm.eRowCol;
                // Only the rows/cols panel is made visible; the five other mode panels are hidden.
                _myDelAcctBorderPnl.setVisible(indent, false);
                _myVerifyBorderPnl.setVisible(indent, false);
                _myNewDirBorderPnl.setVisible(indent, false);
                _myNewFileBorderPnl.setVisible(indent, false);
                _myRenameBorderPnl.setVisible(indent, false);
                _myRowsColsBorderPnl.setVisible(indent, true);

                // A stored size of zero shows as an empty box rather than "0"; for example,
                // Matrix_R_C__Rows of 3 shows "3" and 0 shows "".
                _myRows_TB.myText = MyOp.Matrix_R_C__Rows == 0 ? "" : MyOp.Matrix_R_C__Rows.ToString();
                _myCols_TB.myText = MyOp.Matrix_R_C__Cols == 0 ? "" : MyOp.Matrix_R_C__Cols.ToString();

                _myRowsCol_Lbl.myText = "Rows/Cols:";
                // The create button is activated each time, so the mode opens with it ready.
                _myCreateMatrix_But.setActive();
                // The cancel button is centered across the non-keyboard panel width and placed 10
                // units below the verify border panel's bottom edge.
                _myCancelBut.myRect = centerControl_W(indent, SysConst.kFormButton_Size, _myNonKeyboardPnl.mySize, _myVerifyBorderPnl.myBot + 10);
            }

            //------------------------------------------------------------------------------------
            public void setupDirName(string indent)
            //------------------------------------------------------------------------------------
            {
                // Clears any stored save-as page before entering the new-folder mode.
                PageToClose = null;
                whichEnterForm = enterForm.eDirName;
                _myNewFileBorderPnl.setVisible(indent, false);
                _myRenameBorderPnl.setVisible(indent, false);
                _myNewDirBorderPnl.setVisible(indent, true);
                _myDelAcctBorderPnl.setVisible(indent, false);
                _myVerifyBorderPnl.setVisible(indent, false);
                _myRowsColsBorderPnl.setVisible(indent, false);

                // The folder box starts from InitialTxtValue_dir, the same starting value rename
                // uses for folders.
                _myNewDir_TB.myText = InitialTxtValue_dir;
                _myNewDirLbl.myText = "New folder to path:";
                _myNewDirBut.setActive();
                _myNewDirBut.myText = "Select Folder: ";
                // The path label is set to a single space rather than emptied.
                _myDirPathLbl.myText = " ";
                // The cancel button goes 10 units under the new-folder panel.
                _myCancelBut.myRect = centerControl_W(indent, SysConst.kFormButton_Size, _myNonKeyboardPnl.mySize, _myNewDirBorderPnl.myBot + 10);
            }

            //------------------------------------------------------------------------------------
            public void setupRename(string indent, TMA_Cloud.MyFileInfo fi)
            //------------------------------------------------------------------------------------
            {
                // Rename mode stores no page to close.
                PageToClose = null;
                whichEnterForm = enterForm.eRename;
                _myNewFileBorderPnl.setVisible(indent, false);
                _myRenameBorderPnl.setVisible(indent, true);
                _myNewDirBorderPnl.setVisible(indent, false);
                _myDelAcctBorderPnl.setVisible(indent, false);
                _myVerifyBorderPnl.setVisible(indent, false);
                _myRowsColsBorderPnl.setVisible(indent, false);

                // The file being renamed is kept in currentFI. It is stored before fi.isDirectory
                // is read, so a null fi throws NullReferenceException after currentFI has been set
                // to null.
                currentFI = fi;
                // Folders and files get different headings and starting texts: InitialTxtValue_dir
                // for a folder, InitialTxtValue_file for a file.
                if (fi.isDirectory)
                {
                    _myRenameLbl.myText = "Rename Folder";
                    _myRename_TB.myText = InitialTxtValue_dir;
                }
                else
                {
                    _myRenameLbl.myText = "Rename File ";
                    _myRename_TB.myText = InitialTxtValue_file;
                }
                // The current name is left-aligned and shown as the shortened path from
                // getLast_2_PartsOfPath.
                _myNameToRenameLbl.setmyAlign(indent, eHorzAlign.Left);
                _myNameToRenameLbl.myText = MyFileSystem.getLast_2_PartsOfPath(fi.PathName);
                _myRenameBut.setActive();
                _myRenameBut.myText = "Select Folder: ";
                // The cancel button goes 10 units under the rename panel.
                _myCancelBut.myRect = centerControl_W(indent, SysConst.kFormButton_Size, _myNonKeyboardPnl.mySize, _myRenameBorderPnl.myBot + 10);
            }

            //------------------------------------------------------------------------------------
            public void setupFileName(string indent)
            //------------------------------------------------------------------------------------
            {
                // A plain new-file entry stores no page, which is how it differs from
                // setupSaveAsFileName under the same eFileName mode.
                PageToClose = null;
                whichEnterForm = enterForm.eFileName;
                _myNewFileBorderPnl.setVisible(indent, true);
                _myRenameBorderPnl.setVisible(indent, false);
                _myNewDirBorderPnl.setVisible(indent, false);
                _myDelAcctBorderPnl.setVisible(indent, false);
                _myVerifyBorderPnl.setVisible(indent, false);
                _myRowsColsBorderPnl.setVisible(indent, false);

                // The name box starts from InitialTxtValue_file, and the fixed ".tma" suffix label
                // shows next to it.
                _myNewFile_TB.myText = InitialTxtValue_file;
                _myNewFileLbl.myText = "Enter new File Name ";
                _myPostfix_Lbl.myText = ".tma";
                _myNewFileBut.setActive();
                _myNewFileBut.myText = "Select Folder: ";
                // The name path label is emptied each time.
                _myNamePathLbl.myText = "";
                _myCancelBut.myRect = centerControl_W(indent, SysConst.kFormButton_Size, _myNonKeyboardPnl.mySize, _myNewFileBorderPnl.myBot + 10);
            }

            //------------------------------------------------------------------------------------
            public void setupSaveAsFileName(string indent, MyPageDiag currentPage)
            //------------------------------------------------------------------------------------
            {
                // Unlike setupFileName, the calling page is kept in PageToClose while the mode
                // stays eFileName.
                PageToClose = currentPage;
                whichEnterForm = enterForm.eFileName;
                _myNewFileBorderPnl.setVisible(indent, true);
                _myRenameBorderPnl.setVisible(indent, false);
                _myNewDirBorderPnl.setVisible(indent, false);
                _myDelAcctBorderPnl.setVisible(indent, false);
                _myVerifyBorderPnl.setVisible(indent, false);
                _myRowsColsBorderPnl.setVisible(indent, false);

                _myNewFile_TB.myText = InitialTxtValue_file;
                // Only the prompt text and PageToClose differ from setupFileName; panel, suffix
                // and button settings match.
                _myNewFileLbl.myText = "Enter Save As Name ";
                _myPostfix_Lbl.myText = ".tma";
                _myNewFileBut.setActive();
                _myNewFileBut.myText = "Select Folder: ";
                _myNamePathLbl.myText = "";
                // Same cancel placement as the new-file mode, under the new-file panel.
                _myCancelBut.myRect = centerControl_W(indent, SysConst.kFormButton_Size, _myNonKeyboardPnl.mySize, _myNewFileBorderPnl.myBot + 10);
            }

            //------------------------------------------------------------------------------------
            public void setupDelAcct(string indent, string user, MyCallBack _onGood, MyFormType _this_Form_)
            //------------------------------------------------------------------------------------
            {
                // The success callback and calling form are stored on the form rather than used
                // here.
                whichEnterForm = enterForm.eDelAcct;
                onGood = _onGood;
                callingForm = _this_Form_;
                _myDelAcctBorderPnl.setVisible(indent, true);
                _myVerifyBorderPnl.setVisible(indent, false);
                _myNewFileBorderPnl.setVisible(indent, false);
                _myRenameBorderPnl.setVisible(indent, false);
                _myNewDirBorderPnl.setVisible(indent, false);
                _myRowsColsBorderPnl.setVisible(indent, false);

                // The password box always starts empty.
                _myDelAcct_TB.myText = "";
                _myDelAcctLbl.myText = "Enter Password for ";
                // The user string is shown on its own label under the prompt.
                _myDelAcctLbl1.myText = user;
                // Three warning lines describe what account deletion removes.
                _myDelAcctLbl2.myText = "Delete Account will permanently ";
                _myDelAcctLbl3.myText = "remove the account and files from ";
                _myDelAcctLbl4.myText = "Contoso, Inc. databases";
                // The cancel button is placed against the verify panel's bottom edge, the same
                // spot setupVerify uses.
                _myCancelBut.myRect = centerControl_W(indent, SysConst.kFormButton_Size, _myNonKeyboardPnl.mySize, _myVerifyBorderPnl.myBot + 10);
            }

            //------------------------------------------------------------------------------------
            public void setupVerify(string indent, string code, string email_or_txt, MyCallBack _onGood, MyCallBack _onCancel, MyFormType _this_Form_)
            //------------------------------------------------------------------------------------
            {
                // Verification clears any stored page, then keeps the server code and both
                // callbacks in the form's state.
                PageToClose = null;
                whichEnterForm = enterForm.eVerify;
                // The expected code from the caller is stored in theCodeFromServer; nothing in
                // this method compares it.
                theCodeFromServer = code;
                onGood = _onGood;
                onCancel = _onCancel;
                callingForm = _this_Form_;
                // Only the verification panel is made visible; the five other mode panels are
                // hidden.
                _myVerifyBorderPnl.setVisible(indent, true);
                _myDelAcctBorderPnl.setVisible(indent, false);
                _myNewFileBorderPnl.setVisible(indent, false);
                _myRenameBorderPnl.setVisible(indent, false);
                _myNewDirBorderPnl.setVisible(indent, false);
                _myRowsColsBorderPnl.setVisible(indent, false);

                // The code box is emptied so a code from an earlier verification does not remain.
                _myVerify_TB.myText = "";
                _myVerifyLbl.myText = "Enter code sent to";
                // The address or number the code was sent to goes on its own label, and the spare
                // label is blanked.
                _myVerifyLbl1.myText = email_or_txt;
                _myVerifyLbl2.myText = "";
                _myVerifyLbl3.myText = "Check spam/junk folder";
                _myVerifyLbl4.myText = "if email is not in inbox";
                // The cancel button goes 10 units under the verification panel.
                _myCancelBut.myRect = centerControl_W(indent, SysConst.kFormButton_Size, _myNonKeyboardPnl.mySize, _myVerifyBorderPnl.myBot + 10);
            }

            public override void DumpMe(string indent)
            {
                // Hands this form to DumpForm with the caller's indent.
                DumpForm(indent,this);
            }

            public override void refreshMe(string indent = "")
            {
                // Logs the form name, then refreshes through _this_; when _this_ is null the
                // null-conditional call skips the refresh.
                MyDebug.DPrint($"{indent}{Name} ");
                _this_?.baseMyRefresh(indent);
            }

            /// <summary>
            /// Adds no entries, so help for this form comes only from elsewhere.
            /// </summary>
            public override void getExtraHelpStk(string indent, MyLinkedList<HelpInfo> help_list)
            {
                // none
            }

        }// end public class Form_Enter : MyFormType
    }// end public class MyForms
}// end namespace EqE_App
