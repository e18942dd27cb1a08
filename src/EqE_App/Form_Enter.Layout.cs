/*
 * Builds, lays out and drives the Enter form, which holds several small dialogs in one shared
 * non-keyboard panel: new file, new folder, code verification, rename, and rows/columns for a
 * matrix. FixLayoutOrder creates every control, caches each in a field and styles it.
 * CalcFormSizes then places each dialog's border panel at the same top offset inside that shared
 * panel and sets the panel's height to fit the tallest dialog. ProcessKey hands keys to
 * APP.HandleToDoTasks first, and Enter runs the button handler of whichever dialog is visible. The
 * static handlers check the typed text, act on it through the file picker, cloud state or a
 * callback, and then pop the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DebugStuff;

using TMA_Cloud;

namespace EqE_App
{
    public partial class MyForms
    {

        public partial class Form_Enter : MyFormType
        {
            //---------------------------
            //---------------------------
            public override void FixLayoutOrder(String indent)
            {
                // The touch-behaviour message is hidden before any of this form's controls are
                // built.
                _myTouchBehaviorMsg.setVisible(indent, false);
                
                // Each factory result is stored in a field because CalcFormSizes, ProcessKey and
                // the static click handlers all go through these fields, so they must be assigned
                // before any of those run.
                _myPostfix_Lbl = postfix_Lbl();

                _myNewFileLbl = newFileLbl();

                _myVerifyLbl = verifyLbl();

                _myNewDirLbl = newDirLbl();

                _myRenameLbl = renameLbl();
                _myToLbl = toLbl();
                _myFromLbl = fromLbl();
                _myNameToRenameLbl = nameToRenameLbl();

                // The rows/columns header label is cached here, and CalcFormSizes positions it at
                // the top of the rows/columns panel.
                _myRowsCol_Lbl = RowsCol_Lbl();
                _myRows_Lbl = rows_Lbl();

                //Labels
                _myDirPathLbl = dirPathLbl();
                // These path labels sit in the new-folder and new-file dialogs. The rename one is
                // hidden again in CalcFormSizes.
                _myRenamePathLbl = renamePathLbl();
                _myNamePathLbl = namePathLbl();
                _myVerifyLbl1 = verifyLbl1();
                _myVerifyLbl2 = verifyLbl2();
                _myVerifyLbl3 = verifyLbl3();
                _myVerifyLbl4 = verifyLbl4();

                //Buttons
                _myCancelBut        = cancelBut();
                // The delete-account button and its labels are created and coloured here, but
                // CalcFormSizes gives them no position.
                _myDelAcctBut       = delAcctBut();
                _myVerifyBut        = verifyBut();
                _myNewDirBut        = newDirBut();
                _myNewFileBut       = newFileBut();
                _myRenameBut        = renameBut();
                // This button lives in the rows/columns dialog. Enter also reaches its handler
                // through ProcessKey while that dialog's panel is visible.
                _myCreateMatrix_But = createMatrix_But();

                _myDelAcctLbl4 = delAcctLbl4();
                _myDelAcctLbl3 = delAcctLbl3();
                _myDelAcctLbl1 = delAcctLbl1();
                _myDelAcctLbl2 = delAcctLbl2();

                _myDelAcctLbl = delAcctLbl();

                //Panels
                //Panels - Delete Account
                _myDelAcctPnl = delAcctPnl();
                // Each dialog is a border panel with a content panel inside it. CalcFormSizes
                // makes the inner one smaller by the border width on every side.
                _myDelAcctBorderPnl = delAcctPnlBdr();

                //Panels - Verify
                _myVerifyPnl = verifyPnl();
                _myVerifyBorderPnl = verifyBorderPnl();

                _myNewDirPnl = newDirPnl();
                _myNewDirBorderPnl = newDirBorderPnl();

                _myNewFilePnl = newFilePnl();
                _myNewFileBorderPnl = newFileBorderPnl();

                _myRenamePnl = renamePnl();
                _myRenameBorderPnl = renameBorderPnl();

                // These two are containers for the rename dialog's "From:" and "To:" rows. Their
                // children are placed at coordinates relative to these panels.
                _myTooPnl = tooPnl();
                _myFromPnl = fromPnl();

                _myRowsColsBorderPnl = rowsColsBorderPnl();
                _myRowsColsPnl = rowsColsPnl();

                //
                //Text Boxes
                //
                _myVerify_TB = verifyTB();

                // Each dialog text box gets its placeholder text at the end of CalcFormSizes
                // through initTextBox.
                _myNewDir_TB = newDir_TB();

                _myNewFile_TB = newFile_TB();

                _myRename_TB = rename_TB();

                _myCols_TB = cols_TB();
                _myRows_TB = rows_TB();
                //
                //

                label1().setVisible(indent, false);
                // label1 and the rows label are hidden from the start. The rows label is reached
                // through its factory here, not through _myRows_Lbl.
                rows_Lbl().setVisible(indent, false);

                //THESE TWO ARE LAST IN PRIORITY
                //IF YOU TOUCH OFF THESE PANELS - DO SOMETHING TO RESTORE THE PREVIOUS SCREEN
                _myNonKeyboardPnlBrdr = nonKeyboardPnlBrdr();
                // Every dialog border panel is centred inside _myNonKeyboardPnl, and CalcFormSizes
                // sets the height of this pair last, from the tallest dialog.
                _myNonKeyboardPnl     = nonKeyboardPnl();


                //
                // Add buttons to header
                //
                _myHamburgerBut = addButtonToHeader(indent, hamburgerBut(), "");
                // Both header buttons are added with an empty third argument, and the returned
                // controls are kept for later use.
                _myKeyboardBut = addButtonToHeader(indent, keyboardBut(), "");



                //---------------------------------------------
                //
                // Happening more than once - so stuck it into a subroutine
                if (APP.isDrd)
                {
                    // When APP.isDrd is set, the keyboard panel and its picture box get large
                    // fixed rectangles. CalcFormSizes later resets the keyboard panel's width but
                    // keeps this height.
                    _myKeyboardPnl.myRect = new MyRectangle(0, 0, 2500, 2500);
                    _myKeyboardPB.myRect = new MyRectangle(0, 0, 3500, 3500);
                }
                // The shared control pointers are loaded after the keyboard rectangles above are
                // set and before any colours are applied.
                loadCommonControlPtrs(indent);


                //
                //---------------------------------------------
                //


                _myFromPnl.myBackColor = MyForms.transparentOr(SysConst.kContentPnl_BackColor);
                // The From/To containers and the dialog title labels take their colour through
                // MyForms.transparentOr. The panels and path/verify labels further down take
                // kContentPnl_BackColor directly.
                _myTooPnl.myBackColor = MyForms.transparentOr(SysConst.kContentPnl_BackColor);
                _myPostfix_Lbl.myBackColor = MyForms.transparentOr(SysConst.kContentPnl_BackColor);
                _myNewFileLbl.myBackColor = MyForms.transparentOr(SysConst.kContentPnl_BackColor);
                _myVerifyLbl.myBackColor = MyForms.transparentOr(SysConst.kContentPnl_BackColor);
                _myNewDirLbl.myBackColor = MyForms.transparentOr(SysConst.kContentPnl_BackColor);
                _myRenameLbl.myBackColor = MyForms.transparentOr(SysConst.kContentPnl_BackColor);
                _myToLbl.myBackColor = MyForms.transparentOr(SysConst.kContentPnl_BackColor);
                _myFromLbl.myBackColor = MyForms.transparentOr(SysConst.kContentPnl_BackColor);
                _myNameToRenameLbl.myBackColor = MyForms.transparentOr(SysConst.kContentPnl_BackColor);


                _myDelAcctPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myVerifyPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myNewDirPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myNewFilePnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myRenamePnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myRowsColsPnl.myBackColor = SysConst.kContentPnl_BackColor;


                _myDirPathLbl.myBackColor = SysConst.kContentPnl_BackColor;
                _myRenamePathLbl.myBackColor = SysConst.kContentPnl_BackColor;
                _myNamePathLbl.myBackColor = SysConst.kContentPnl_BackColor;

                _myVerifyLbl1.myBackColor = SysConst.kContentPnl_BackColor;
                _myVerifyLbl2.myBackColor = SysConst.kContentPnl_BackColor;
                _myVerifyLbl3.myBackColor = SysConst.kContentPnl_BackColor;
                _myVerifyLbl4.myBackColor = SysConst.kContentPnl_BackColor;

                _myDelAcctLbl.myBackColor = SysConst.kContentPnl_BackColor;
                _myDelAcctLbl1.myBackColor = SysConst.kContentPnl_BackColor;
                _myDelAcctLbl2.myBackColor = SysConst.kContentPnl_BackColor;
                _myDelAcctLbl3.myBackColor = SysConst.kContentPnl_BackColor;
                _myDelAcctLbl4.myBackColor = SysConst.kContentPnl_BackColor;




                // The dialog border panels use the same back colour as their content panels. Only
                // the shared non-keyboard border below uses kContentPnl_BorderColor.
                _myDelAcctBorderPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myVerifyBorderPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myNewDirBorderPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myNewFileBorderPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myRenameBorderPnl.myBackColor = SysConst.kContentPnl_BackColor;
                _myNonKeyboardPnlBrdr.myBackColor = SysConst.kContentPnl_BorderColor;


                _myNonKeyboardPnl.myBackColor = SysConst.kContentPnl_BackColor;



                

                // The From and To labels are right-aligned inside their 100-wide boxes, so their
                // text ends near the name label or text box placed to their right.
                _myToLbl.setmyAlign(indent, eHorzAlign.Right);
                _myFromLbl.setmyAlign(indent, eHorzAlign.Right);


                _myToLbl.myText = "To: ";
                _myFromLbl.myText = "From: ";

                // Only Verify and Cancel get their captions here. The other buttons keep whatever
                // their factories gave them.
                _myVerifyBut.myText = "Verify";
                _myCancelBut.myText = "Cancel";

                // Every dialog button, including Cancel, goes through the same colour setup.
                setupFormButtonColors(_myCancelBut);
                setupFormButtonColors(_myVerifyBut);
                setupFormButtonColors(_myNewDirBut);
                setupFormButtonColors(_myNewFileBut);
                setupFormButtonColors(_myRenameBut);
                setupFormButtonColors(_myDelAcctBut);
                setupFormButtonColors(_myCreateMatrix_But);
            }

            //---------------------------
            //---------------------------
            public override void doConnected(string indent, bool connected)
            {
                // Connection handling for this form is entirely the shared base behaviour.
                doConnectedBase(indent, connected);
            }

            //---------------------------
            //---------------------------
            public override bool HasForcedLayout(out bool forceToPortrait, out bool forceToLandscape)
            {
                // The form takes the default forced-orientation answer and passes both out flags
                // through unchanged.
                return (defaultForcedLayout(out forceToPortrait, out forceToLandscape));
            }

            //---------------------------
            //---------------------------
            public override void InitDiag(String indent)
            {
                MyDebug.DPrint(Global.sprintf("{0}finish resizing", indent));
                // Sizing runs first, so every control has its rectangle before doConnected applies
                // the current user connection state.
                CalcFormSizes(indent);
                doConnected(indent, xCloud.isConnected_User());
            }

            //---------------------------
            //---------------------------
            public override void CalcFormSizes(String indent, int y_offset = 0)
            {
                APP.isSmallDevicePortrait();

                int margin_x;

                // The message and header panels are set up before _myContentPnl's height is read
                // for the outer bordered panel.
                SetupMsgAndHdrPnls(indent, false);


                //--------
                // Size of panels
                //--------
                int w = SysConst.kSigninPnl_W;
                int h = _myContentPnl.myH;
                // The shared outer panel is kSigninPnl_W wide and as tall as the content panel.
                // Its height is shrunk at the end to maxTotalTogether.
                setup_BorderedPnl_In_Panel(indent, w, h, _myNonKeyboardPnlBrdr, _myNonKeyboardPnl, _myContentPnl.mySize);






                //
                //---------------------
                //
                _myCancelBut.myRect = new MyRectangle(0, 0, SysConst.kFormButton_W, SysConst.kFormButton_H);


                //--------
                // labels/text widths
                //--------
                int w_max = getMaxTextBox_W(indent, SysConst.kFormButton_W);
                // maxWidthActText is the column width for labels and text boxes in every dialog.
                // It is based on the larger of the text box and button widths.
                int maxWidthActText = getMaxTextBox_W(indent, Math.Max(SysConst.kFormTextBox_W, SysConst.kFormButton_W));

                // maxTotalTogether collects, for each dialog, its bottom plus one button height
                // plus 50, starting from 100. The largest value becomes the shared panel's height.
                int maxTotalTogether = 100;


                // --
                w = SysConst.kPanelMargin_X + maxWidthActText + SysConst.kPanelMargin_X;
                // The height is the sum of two text-box rows, two button rows and six vertical
                // margins. The new-folder dialog uses the same formula.
                h = SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormButton_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormButton_H + SysConst.kPanelMargin_Y +
                            SysConst.kPanelMargin_Y + SysConst.kPanelMargin_Y;
                // The fourth argument is the top offset. Every dialog border panel is centred
                // across the shared panel at the same kPanelMargin_Y from its top.
                _myNewFileBorderPnl.myRect = centerControl_W(indent, new MySize(w, h), _myNonKeyboardPnl.mySize, SysConst.kPanelMargin_Y);

                // The width and height are reduced by the border on both sides, so the centred
                // content panel leaves an even frame of kForms_Border_W.
                w -= SysConst.kForms_Border_W * 2;
                h -= SysConst.kForms_Border_W * 2;

                _myNewFilePnl.myRect = centerControl(indent, new MySize(w, h), _myNewFileBorderPnl.mySize);




                // margin_x is used as a running top offset inside the content panel. Each control
                // adds its height and a gap to it. For example, with a text-box height of 40 and a
                // margin of 10, the path label starts at 30, the text box at 80 and the button at
                // 130.
                margin_x = 0;
                w = maxWidthActText;
                h = SysConst.kFormTextBox_H;
                _myNewFileLbl.myRect = centerControl_W(indent, new MySize(w, h), _myNewFilePnl.mySize, margin_x);
                // Only half the title's height is added, so the path label begins partway down the
                // title's box.
                margin_x += h / 2 + SysConst.kPanelMargin_Y;


                w = maxWidthActText;
                h = SysConst.kFormTextBox_H;
                _myNamePathLbl.myRect = centerControl_W(indent, new MySize(w, h), _myNewFilePnl.mySize, margin_x);
                margin_x += h + SysConst.kPanelMargin_Y;




                w = maxWidthActText;
                h = SysConst.kFormTextBox_H;
                _myNewFile_TB.myRect = centerControl_W(indent, new MySize(w, h), _myNewFilePnl.mySize, margin_x);
                margin_x += h + SysConst.kPanelMargin_Y;


                w = SysConst.kFormButton_W;
                h = SysConst.kFormButton_H;
                _myNewFileBut.myRect = centerControl_W(indent, new MySize(w, h), _myNewFilePnl.mySize, margin_x);
                // This is measured from the border panel's bottom within the shared panel.
                maxTotalTogether = Math.Max(maxTotalTogether, _myNewFileBorderPnl.myBot + SysConst.kFormButton_H + 50);









                //--------
                // Verify Dialog
                //--------
                w = SysConst.kPanelMargin_X + maxWidthActText + SysConst.kPanelMargin_X;
                // the five labels, the code box and the Verify button with the gaps they are laid
                // out with below, and a margin under the button
                h = SysConst.kPanelMargin_Y * 4 + SysConst.kMargin_Y * 4 + 14 +
                            SysConst.kFormLabel_H * 5 + SysConst.kFormTextBox_H + SysConst.kFormButton_H +
                            SysConst.kForms_Border_W * 2;
                // Like the other dialogs, the verify border panel is centred across the shared
                // panel at a top offset of kPanelMargin_Y.
                _myVerifyBorderPnl.myRect = centerControl_W(indent, new MySize(w, h), _myNonKeyboardPnl.mySize, SysConst.kPanelMargin_Y);


                w -= SysConst.kForms_Border_W * 2;
                h -= SysConst.kForms_Border_W * 2;

                _myVerifyPnl.myRect = centerControl(indent, new MySize(w, h), _myVerifyBorderPnl.mySize);






                // Unlike the new-file and new-folder stacks, this one starts kPanelMargin_Y down.
                // Labels are separated by kMargin_Y, and kPanelMargin_Y is used around the code
                // box.
                margin_x = SysConst.kPanelMargin_Y;
                w = maxWidthActText;
                h = SysConst.kFormLabel_H;
                _myVerifyLbl.myRect = centerControl_W(indent, new MySize(w, h), _myVerifyPnl.mySize, margin_x);
                margin_x += h + SysConst.kMargin_Y;

                _myVerifyLbl1.myRect = centerControl_W(indent, new MySize(w, h), _myVerifyPnl.mySize, margin_x);
                margin_x += h + SysConst.kMargin_Y;

                // After the second text label the gap switches to kPanelMargin_Y, which sets the
                // code text box slightly apart from the label block.
                _myVerifyLbl2.myRect = centerControl_W(indent, new MySize(w, h), _myVerifyPnl.mySize, margin_x);
                margin_x += h + SysConst.kPanelMargin_Y;

                // The code box is taller than the labels. h returns to kFormLabel_H for the two
                // labels under it.
                h = SysConst.kFormTextBox_H;
                _myVerify_TB.myRect = centerControl_W(indent, new MySize(w, h), _myVerifyPnl.mySize, margin_x);
                margin_x += h + SysConst.kPanelMargin_Y;





                h = SysConst.kFormLabel_H;
                _myVerifyLbl3.myRect = centerControl_W(indent, new MySize(w, h), _myVerifyPnl.mySize, margin_x);
                margin_x += h + SysConst.kMargin_Y;

                _myVerifyLbl4.myRect = centerControl_W(indent, new MySize(w, h), _myVerifyPnl.mySize, margin_x);
                margin_x += h + SysConst.kPanelMargin_Y;




                w = SysConst.kFormButton_W;
                h = SysConst.kFormButton_H;
                // The button is placed from the fourth label's bottom plus kMargin_Y plus 14, not
                // from margin_x. This matches the extra "+ 14" and kMargin_Y terms in the height
                // sum above, so the button stays inside the panel.
                _myVerifyBut.myRect = centerControl_W(indent, new MySize(w, h), _myVerifyPnl.mySize, _myVerifyLbl4.myRect.Bottom + SysConst.kMargin_Y+14 );
                // Only the Verify button gets an explicit thin border on all sides.
                _myVerifyBut.setBorder_All (eBorderType.Thin);

                // maxTotalTogether is updated from the verify border panel's bottom within the
                // shared panel.
                maxTotalTogether = Math.Max(maxTotalTogether, _myVerifyBorderPnl.myBot + SysConst.kFormButton_H + 50);












                //--------
                // NewDir Dialog
                //--------
                w = SysConst.kPanelMargin_X + maxWidthActText + SysConst.kPanelMargin_X;
                // This height uses the same two-text-box, two-button sum as the new-file dialog,
                // so both panels come out the same size.
                h = SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormButton_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormButton_H + SysConst.kPanelMargin_Y +
                            SysConst.kPanelMargin_Y + SysConst.kPanelMargin_Y;
                _myNewDirBorderPnl.myRect = centerControl_W(indent, new MySize(w, h), _myNonKeyboardPnl.mySize, SysConst.kPanelMargin_Y);


                w -= SysConst.kForms_Border_W * 2;
                h -= SysConst.kForms_Border_W * 2;

                _myNewDirPnl.myRect = centerControl(indent, new MySize(w, h), _myNewDirBorderPnl.mySize);





                margin_x = 0;
                w = maxWidthActText;
                h = SysConst.kFormTextBox_H;
                _myNewDirLbl.myRect = centerControl_W(indent, new MySize(w, h), _myNewDirPnl.mySize, margin_x);
                // As in the new-file dialog, only half the title's height is stepped over before
                // the path label.
                margin_x += h / 2 + SysConst.kPanelMargin_Y;




                w = maxWidthActText;
                h = SysConst.kFormTextBox_H;
                _myDirPathLbl.myRect = centerControl_W(indent, new MySize(w, h), _myNewDirPnl.mySize, margin_x);
                margin_x += h + SysConst.kPanelMargin_Y;








                w = maxWidthActText;
                h = SysConst.kFormTextBox_H;
                _myNewDir_TB.myRect = centerControl_W(indent, new MySize(w, h), _myNewDirPnl.mySize, margin_x);
                margin_x += h + SysConst.kPanelMargin_Y;




                w = SysConst.kFormButton_W;
                h = SysConst.kFormButton_H;
                // The button is anchored to the text box's bottom plus kMargin_Y plus 4 instead of
                // margin_x, and null is passed as the last argument.
                _myNewDirBut.myRect = centerControl_W(indent, 
                    new MySize(w, h), 
                    _myNewDirPnl.mySize, 
                    _myNewDir_TB.myRect.Bottom + SysConst.kMargin_Y+4, null);

                maxTotalTogether = Math.Max(maxTotalTogether, _myNewDirBorderPnl.myBot + SysConst.kFormButton_H + 50);







                //--------
                // Rename Dialog
                //--------
                int x = SysConst.kPanelMargin_X;
                int y = SysConst.kMargin_Y + 4;

                //-----------------------------
                int fromTooWidth = 100;
                // The dialog is wide enough for a 100-wide From/To caption, a gap, the text
                // column, both panel margins and 50 more. For example, margins of 10 and a 300
                // column give 10 + 100 + 10 + 300 + 10 + 50 = 480.
                int renameWidth = SysConst.kPanelMargin_X + fromTooWidth + SysConst.kMargin_X + maxWidthActText + SysConst.kPanelMargin_X  + 50;
                w = renameWidth;
                // This height allows four text-box rows and one button row.
                h = SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormButton_H + SysConst.kPanelMargin_Y +
                            SysConst.kPanelMargin_Y + SysConst.kPanelMargin_Y;
                // The rename border panel uses the same top offset as every other dialog in the
                // shared panel.
                _myRenameBorderPnl.myRect = centerControl_W(indent, new MySize(w, h), _myNonKeyboardPnl.mySize, SysConst.kPanelMargin_Y);


                w -= SysConst.kForms_Border_W * 2;
                h -= SysConst.kForms_Border_W * 2;

                _myRenamePnl.myRect = centerControl(indent, new MySize(w, h), _myRenameBorderPnl.mySize);




                y = 1;


                margin_x = 0;
                y = 0;
                h = SysConst.kFormTextBox_H;
                // w here is already the inner width after the border was taken off, so the title
                // spans the whole content panel.
                _myRenameLbl.myRect = centerControl_W(indent, new MySize(w, h), _myRenamePnl.mySize, margin_x);
                margin_x += h;
                // The rename dialog shows no path line, because its path label is hidden.
                _myRenamePathLbl.setVisible(indent, false);





                w = renameWidth;
                // The From row is given renameWidth, which is the width before the border was
                // taken off.
                _myFromPnl.myRect = centerControl_W(indent, new MySize(w, h), _myRenamePnl.mySize, margin_x);

                x = 0;
                y = 0;
                w = fromTooWidth;
                // These rectangles are relative to _myFromPnl. The caption takes x 0 to 100, and
                // the current name starts 40 further on, at x 140.
                _myFromLbl.myRect = new MyRectangle(x, y, w, h);
                x += w + 40;
                w = maxWidthActText;
                _myNameToRenameLbl.myRect = new MyRectangle(x, y, w, h);


                x = SysConst.kPanelMargin_X;
                // The To row sits 40 below the From row's bottom inside the rename content panel.
                y = _myFromPnl.myBot + 40;
                w = renameWidth;
                _myTooPnl.myRect = centerControl_W(indent, new MySize(w, h), _myRenamePnl.mySize, y);
                x = 0;
                y = 0;
                w = fromTooWidth;
                // The "To:" caption fills x 0 to 100 inside _myTooPnl, and the new-name text box
                // starts kMargin_X after it.
                _myToLbl.myRect = new MyRectangle(x, y, w, h);
                x += w + SysConst.kMargin_X;
                w = maxWidthActText;
                _myRename_TB.myRect = new MyRectangle(x, y, w, h);


                w = maxWidthActText;
                h = SysConst.kFormButton_H;
                y = _myTooPnl.myBot + SysConst.kPanelMargin_Y;
                // The rename button is sized to the text column, not to the button width, and is
                // hidden right away.
                _myRenameBut.myRect = centerControl_W(indent, new MySize(w, h), _myRenamePnl.mySize, y);
                // With the button hidden, a rename is started through the Enter key, which
                // ProcessKey routes to BT_Clk__renameBut while the rename border panel is visible.
                _myRenameBut.setVisible(indent, false);

                maxTotalTogether = Math.Max(maxTotalTogether, _myRenameBorderPnl.myBot + SysConst.kFormButton_H + 50);






                x = SysConst.kPanelMargin_X;
                y = SysConst.kMargin_Y + 4;

                //-----------------------------
                int rows_colsWidth = 100;
                // The rows/columns dialog is as wide as the rename dialog. Its height allows three
                // text-box rows with no button row.
                w = SysConst.kPanelMargin_X + rows_colsWidth + SysConst.kMargin_X + maxWidthActText + SysConst.kPanelMargin_X + 50;
                h = SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kFormTextBox_H + SysConst.kPanelMargin_Y +
                            SysConst.kPanelMargin_Y + SysConst.kPanelMargin_Y;
                _myRowsColsBorderPnl.myRect = centerControl_W(indent, new MySize(w, h), _myNonKeyboardPnl.mySize, SysConst.kPanelMargin_Y);


                w -= SysConst.kForms_Border_W * 2;
                h -= SysConst.kForms_Border_W * 2;

                _myRowsColsPnl.myRect = centerControl(indent, new MySize(w, h), _myRowsColsBorderPnl.mySize);




                y = 1;


                margin_x = 0;
                y = 0;
                h = SysConst.kFormTextBox_H;
                // w is the inner width here, so the header label spans the whole rows/columns
                // content panel.
                _myRowsCol_Lbl.myRect = centerControl_W(indent, new MySize(w, h), _myRowsColsPnl.mySize, margin_x);
                margin_x += h;

                // The two count boxes are half a button wide each, with a gap of kMargin_X plus 40
                // between them. The pair is centred by hand. For example, a 400-wide panel, a 200
                // button width and kMargin_X of 10 give boxes 100 wide, a gap of 50 and a total of
                // 250. The rows box then starts at 75 and the columns box at 225.
                int divider = SysConst.kMargin_X + 40;
                x = SysConst.kPanelMargin_X;
                y = _myRowsCol_Lbl.myBot + 40;
                w = SysConst.kFormButton_W/2;

                h = SysConst.kFormTextBox_H;

                int total_width = w * 2 + divider;

                x = (_myRowsColsPnl.myW - total_width) / 2;

                _myRows_TB.myRect = new MyRectangle(x, y, w, h);
                x += w + divider;
                _myCols_TB.myRect = new MyRectangle(x, y, w, h);

                // Both count boxes centre their text.
                _myRows_TB.setHorzAlign(eHorzAlign.Center);
                _myCols_TB.setHorzAlign(eHorzAlign.Center);

                w = SysConst.kFormButton_W;
                h = SysConst.kFormButton_H;
                x = 0;
                y = _myCols_TB.myBot + 50;
                // The Create button is centred 50 below the count boxes.
                _myCreateMatrix_But.myRect = centerControl_W(indent, new MySize(w, h), _myRowsColsPnl.mySize, y);


                // This uses the inner rows/columns panel's bottom, which is measured inside its
                // border panel.
                maxTotalTogether = Math.Max(maxTotalTogether, _myRowsColsPnl.myBot + SysConst.kFormButton_H + 50);




                // Verify Dialog
                _myVerify_TB.initTextBox(indent, _this_, "--Enter Code--");

                // NewDir Dialog
                _myNewDir_TB.initTextBox(indent, _this_, "--New Folder Name--");

                // NewFile Dialog
                _myNewFile_TB.initTextBox(indent, _this_, "--New Filename--");

                _myRename_TB.initTextBox(indent, _this_, "--Rename too--");

                _myRows_TB.initTextBox(indent, _this_, "--Num Rows--");

                _myCols_TB.initTextBox(indent, _this_, "--Num Columns--");



                _myPostfix_Lbl.setVisible(indent, false);
                // The keyboard panel is stretched to the content border's width, keeps its current
                // height, and starts hidden.
                _myKeyboardPnl.myRect = new MyRectangle(0, 0, _myContentPnlBrdr.myW, _myKeyboardPnl.myH);
                _myKeyboardPnl.setVisible(indent, false);




                // Both shared panels are cut to the tallest dialog's extent, and the inner one is
                // reduced by the border on each side. The false argument is passed to both calls.
                _myNonKeyboardPnlBrdr.set_H(maxTotalTogether,false);
                _myNonKeyboardPnl.set_H(maxTotalTogether - SysConst.kForms_Border_W * 2, false);

                // The content panel is recalculated at its current size after the shared panel's
                // height changes.
                reCalc_ContentPnl(indent, _myContentPnl.myW, _myContentPnl.myH);
            }





            //---------------------------
            //---------------------------
            public override void doScrollWheel(string indent, int delta)
            {
                // The scroll wheel only logs the delta. Nothing on this form scrolls.
                MyDebug.DPrint(Global.sprintf("{0}{1}     delta {2}", indent, NamedPtr, delta));

            }

            //---------------------------
            //---------------------------
            public override bool ProcessKey(string indent, APP.MyToDo td)
            {
                APP.eToDo e = td._myToDo;

                MyDebug.DPrint(Global.sprintf("{0}{1}      {2}", indent, NamedPtr, e));

                // The shared task handler gets the first chance at every key along with all of
                // this form's text boxes. If it handles the key, no form-specific handling runs.
                if (APP.HandleToDoTasks(indent, td, this,
                                                _myDelAcct_TB,
                                                _myVerify_TB,
                                                _myNewDir_TB,
                                                _myNewFile_TB,
                                                _myRename_TB,
                                                _myRows_TB,
                                                _myCols_TB))
                    return (true);

                switch (e)
                {
                    // These keys are recognised but do nothing. They fall through to return false.
                    case APP.eToDo.eButton_Up: { break; }
                    case APP.eToDo.eButton_Down: { break; }
                    case APP.eToDo.eButton_Left: { break; }
                    case APP.eToDo.eButton_Right: { break; }

                    case APP.eToDo.eButton_PgDn: { break; }
                    case APP.eToDo.eButton_PgUp: { break; }

                    case APP.eToDo.eButton_ParAdd: { break; }
                    case APP.eToDo.eButton_ParDelete: { break; }
                    
                    case APP.eToDo.eButton_Tab:
                        {
                            // Tab only swaps focus between the rows and columns boxes. If neither
                            // has focus, nothing happens.
                            if(                rows_TB__focussed)
                            {
                                _myCols_TB.setFocus();
                            }
                            else if( cols_TB__focussed)
                            {
                                _myRows_TB.setFocus();
                            }
                            break;
                        }

                    case APP.eToDo.eButton_Enter:
                        {
                            // The dialogs are tested in a fixed order and the first visible one
                            // wins. For rows/columns the inner panel is tested rather than its
                            // border.
                            if (_myNewFileBorderPnl.isVisible())
                            {
                                BT_Clk__newFileBut(indent);
                            }
                            else if(_myVerifyBorderPnl.isVisible())
                            {
                                BT_Clk__verifyBut(indent);
                            }
                            else if (_myNewDirBorderPnl.isVisible())
                            {
                                BT_Clk__newDirBut(indent);
                            }
                            else if (_myRenameBorderPnl.isVisible())
                            {
                                BT_Clk__renameBut(indent);
                            }
                            else if (_myRowsColsPnl.isVisible())
                            {
                                BT_Clk__createMatrix_But(indent);
                            }
                            // Enter is reported as handled even when no dialog is visible.
                            return (true);
                        }

                    // Escape runs the Cancel handler but still lets the method return false.
                    case APP.eToDo.eButton_Escape: { BT_Clk__cancelBut(indent); break; }



                    // Ctrl+M opens the hamburger menu for the editor form and marks the key
                    // handled.
                    case APP.eToDo.eButton_Ctrl_M: { MyForms.doHamburgerButton(indent, MyForms.eForms.eForm_Editor); return (true); }

                }

                return (false);
            }


            //---------------------------
            //---------------------------
            public override void doReopenStuff(string indent, bool alternate)
            {
                // On reopen, the form only reapplies the current user connection state.
                doConnected(indent, xCloud.isConnected_User());
            }


            //---------------------------
            //---------------------------
            public static bool my_OKwithPop(string indent)
            {
                // This is the OK callback for the "Invalid filename" message. It clears the
                // messages on every form, pops the Enter form and always returns true.
                TurnMsgs_Off_allForms(indent);

                CloseForm_DoPop(MyForms.eForms.eForm_Enter);
                return (true);
            }

            //---------------------------
            //---------------------------
            public static bool doRename(string indent, string new_name, MyFileInfo fi)
            {
                // The result is always true, including when there is no file picker and nothing is
                // renamed.
                bool ret_val = true;
                MyFilePicker fp = APP.getFilePicker(indent);
                if (fp != null)
                {
                    string path_name = null;
                    // The old path is remembered only for MyDocs files. For other files it stays
                    // null, and the later existence checks are false for null.
                    if (fi.isMyDocsFile)
                    {
                        path_name = fi.PathName;
                    }

                    if (fi.isDirectory)
                    {
                        // Directories are renamed with every ".tma" removed from the new name.
                        // Files below keep the name exactly as given.
                        MyFileSystem.RenameLocalDir(indent, fi, new_name.Replace(".tma", ""));
                        if (Directory.Exists(path_name))
                        {
                            // If the old directory path still exists after the rename, it is
                            // removed. Directory.Delete without the recursive flag only removes an
                            // empty directory.
                            Directory.Delete(path_name);
                        }
                    }
                    else
                    {
                        MyFileSystem.RenameLocalFile(indent, fi, new_name);
                        if (path_name != null && MyFileSystem.MyFileExists(indent, path_name))
                        {
                            File.Delete(path_name);
                        }
                    }

                    // The picker is reloaded from its root so the list shows the new name.
                    fp.LoadPickerList_Root(indent);
                }

                return (ret_val);
            }

            //---------------------------
            //---------------------------
            public static string cleanupNameDir(string dir_name)
            {
                //remove whitespace from both sides of file_name
                dir_name = dir_name.Trim();

                //replace space in middle of file_name replaced by '_'
                dir_name = dir_name.Replace(' ', '_');
                // For example, " my dir " trims to "my dir" and comes back as "my_dir". Only space
                // characters inside the name are replaced.
                return (dir_name);
            }

            //---------------------------
            //---------------------------
            public static string cleanupName(string file_name)
            {
                MyDebug.DPrint(Global.sprintf("file_name:  {0}", file_name));
                // Input that APP.isValid rejects yields an empty string, which BT_Clk__newFileBut
                // then treats as an invalid filename.
                if (!APP.isValid(file_name))
                {
                    return ("");
                }

                //remove extension
                if(file_name.EndsWith(".tma"))
                {
                    // Everything from the first ".tma" onward is dropped. For example, " my
                    // file.tma" becomes " my file", then "my file", then "my file.tma", and
                    // finally "my_file.tma". Because the extension is added back after trimming,
                    // the result always ends in ".tma".
                    file_name = file_name.Remove(file_name.IndexOf(".tma"));
                }                
                
                //remove whitespace from both sides of file_name
                file_name = file_name.Trim();

                //add back extension
                file_name += ".tma";

                //replace space in middle of file_name replaced by '_'
                file_name = file_name.Replace(' ', '_');
                MyDebug.DPrint(Global.sprintf("file_name:  {0}", file_name));
                return (file_name);
            }

            //---------------------------
            //---------------------------
            public static void BT_Clk__verifyBut(string indent)
            {
                // The code is read from the static verify text box, so this works whether it is
                // reached from the button or from Enter in ProcessKey.
                string myEnterCodeTB_text = _myVerify_TB.myText;
                MyDebug.DPrint_Output(Global.sprintf("{0} verifying entered code", indent));

                // The server code is checked first, so a missing server code gives the
                // log-in-again message even if the user typed something.
                if (!APP.isValid(theCodeFromServer))
                {
                    APP.SendMsgBox_OK(indent, "Invalid code from Server", "Please try logging in again");
                    return;
                }

                if (!APP.isValid (myEnterCodeTB_text))
                {
                    APP.SendMsgBox_OK(indent, "Invalid code entered", "Please enter code again");
                    return;
                }

                // Spaces and dashes are removed before comparing, so "12-34 56" matches a server
                // code of "123456". The comparison is otherwise exact and case-sensitive.
                myEnterCodeTB_text = myEnterCodeTB_text.Replace(" ", "");
                myEnterCodeTB_text = myEnterCodeTB_text.Replace("-", "");

                MyDebug.DPrint(Global.sprintf("{0} comparing entered code", indent));

                if (myEnterCodeTB_text.Equals(theCodeFromServer))
                {
                    if (Form_Signin.needFirstValidation)
                    {
                        // The flag is cleared before the password step, so this replay happens
                        // only once per pending first validation.
                        Form_Signin.needFirstValidation = false;
                        // Need to replay fixing up the new password for the user
                        Form_Signin._myPassTB.myText = xCloud.kDefaultPassword;
                        Form_Signin.BT_Clk__showPWBut(indent, true);
                    }

                    // The server code is cleared after a match, so the same code cannot be checked
                    // again.
                    theCodeFromServer = "";
                    whichEnterForm = enterForm.none;    // the pop below skips OnFormClose; a later Enter is not a verify
                    // The success callback gets the first verify label's text and the form that
                    // opened this one. It runs before the pop.
                    onGood?.Invoke(_myVerifyLbl1.myText, callingForm);
                    CloseForm_DoPop(MyForms.eForms.eForm_Enter);
                }
                else
                {
                    // On a mismatch the form stays open and the code is kept, so the user can try
                    // again.
                    APP.SendMsgBox_OK(indent, "Incorrect code entered", "Please enter code again");
                }
            }
        

            //---------------------------
            //---------------------------
            //---------------------------
            //---------------------------
            //---------------------------
            public static void BT_Clk__newFileBut(string indent)
            {


                // whichEnterForm is reset before validation, so it is cleared even when the name
                // is rejected.
                whichEnterForm = enterForm.none;
                
                string mt = cleanupName(_myNewFile_TB.myText);
                // A name is accepted when cleanupName returns a valid name and the raw text does
                // not still contain the placeholder. If the placeholder itself is not valid, the
                // placeholder check is skipped.
                if (APP.isValid(mt) &&
                    (
                        !APP.isValid(_myNewFile_TB.myPlaceholder) ||
                        !_myNewFile_TB.myText.Contains(_myNewFile_TB.myPlaceholder)
                    ))
                {
                    // The cleaned name, with its ".tma" ending, is handed to the file picker. A
                    // folder-pick task is then queued with that name and the picker's write
                    // callback.
                    Form_Picker._myFilePicker.DevicePicked_file_name = mt;

                    APP.addMyToDo(indent, APP.eToDo.ePickFolder, Form_Picker._myFilePicker.DevicePicked_file_name, Form_Picker._myFilePicker.write_xml_after_DevicePicked);
                    CloseForm_DoPop(MyForms.eForms.eForm_Enter);

                    // After the pop, the page recorded in PageToClose is closed through its grab
                    // bar, if there is one, and the reference is cleared.
                    PageToClose?.myGrabBar?._my_Close(indent);
                    PageToClose = null;
                }
                else
                {
                    // A rejected name shows a message whose OK callback, my_OKwithPop, closes the
                    // Enter form as well.
                    getTopInstance(indent).TurnMsg_On(indent, "Invalid filename", my_OKwithPop, false);

                }
            }
        }
    }

}
