using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using DebugStuff;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using TMA_Cloud;
using System.ComponentModel.Design.Serialization;
using System.Security.Claims;

using static DebugStuff.Global;
using static EqE_App.APP;

using eForms = EqE_App.MyForms.eForms;

#if XAMARIN
using CoreGraphics;
using MobileCoreServices;
#endif


namespace EqE_App
{
    public partial class MyForms
    {
        public static void DumpArrays(string indent, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            bool dbg = false;

            MyDebug.DPrint(sprintf("{0}     ------------------------------------------------------------------------", indent),dbg,m,s,n,false);

            if (MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__.Subviews.Count() > 0)
            {
                var subviews = MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__.Subviews.ToArray();
            }
            MyDebug.DPrint(sprintf("{0}     ------------------------------------------------------------------------", indent), dbg,m,s,n,false);
        }
        /// <summary>
        /// NOTE: Only use this if the Form we are leaving was an isModal Form. 
        /// When an isModal Form is left (Closed) that modal Form is there only once in __form_Current
        /// so we need to re-setup the current Form, ie the one that was open before entering the Modal form
        /// as that formm is the current form again after the modal one was closed.  
        /// If you are closing a non modal form, you can just call OpenForm(v.Last(), false, false);
        /// </summary>
        public static void loadTopForm(string indent)
        {
            MyFormType  top = ___Form_CurrentStack.Last();

            eForms form = eForms.eForm_Signin;
            if (top != null) form = top.theType;

            MyDebug.DPrint_whereFrom(sprintf("{0} {1}   Form_CurrentStack: {2} ", indent, form, get_CurrentStack()));
			OpenFormForType(indent, form, 0, false, false);

        }

        public static void HandleCheckbox(System.Object sender)
        {
            if (sender is MyControl_Button)
            {
                var mc = (MyControl_Button)sender;
                MyFormType form = mc.myForm;
            }
            else if (sender is MyControl_Label)
            {
                var ml = (MyControl_Label)sender;
                MyFormType form = ml.myForm;

            }

        }



        public static void validateSingleFormInstance(string indent, MyFormType formDialog, eForms which)
        {
            var existing = getForm(which);
            if (existing != formDialog)
            {
                MyDebug.DPrint(sprintf("{0}removeThis {1}", indent, existing?.Name));
                MyDebug.DPrint(sprintf("{0}formDialog {1}", indent, formDialog?.Name));
                MyDebug.DoAssert(existing == formDialog , "The one to close should be the ONLY copy of the given form type");
            }

        }

        public static void CloseForm(string indent, MyFormType formDialog, bool dontDispose = false)
        {
            bool dbg = false;
            if (formDialog != null)
            {
                formDialog.setisOpen(indent, false);
            }
            if (formDialog != null)
            {
                eForms formType = formDialog.theType;
                validateSingleFormInstance(indent, formDialog, formType);

                if (formDialog.theType == eForms.eForm_Waiting) remove_Form_CurStk(indent, formDialog);
                APP.DontDisplayPredictive = false;
                APP.DontDisplayNonQwerty = false;
            }

            if (formDialog != null)
            {
                formDialog.Hidden = true;
                MyDebug.DPrint(Global.sprintf("{0}Remove Sub View:   {1} ", indent, formDialog.NamedPtr),dbg);
                MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__.WillRemoveSubview(formDialog);
            }
        }

        public static void doOpenFilePicker(eForms backForm)
        {
            doOpenFilePicker(backForm, Form_Picker.eDoing.eFileOpen);
        }

        public static void doOpenFilePicker(eForms backForm, Form_Picker.eDoing doing)
        {
            var indent = MyDebug.GetIndent();
            bool dbg = false;
            MyDebug.DPrint(sprintf("openPickerBut OpenForm"));
            TurnMsgs_Off_allForms(indent, true);
            Keyboard_Off(indent);

            if (doing == default(Form_Picker.eDoing) || doing == Form_Picker.eDoing.eFileOpen)
            {
                // this code cleans out the cloud picker info at the start of opening a doc
                Form_Picker._myFilePicker.DevicePicked_file_path = "";
                Form_Picker._myFilePicker.DevicePicked_file_name = "";
            }

            if (!isValid(MyCntx.Current_Login.UserName))
            {
                SendMsgBox_WaitForOK(indent, "Not logged in", "You must be logged in", "to access this page");
                return;
            }

            if (!xCloud.isConnected_User())
            {
                if (!Form_Signin.workingOffline)
                {

                    SendMsgBox_WaitForOK(indent, "Not Enabled here", "You must be logged in", "to access this page");
                    return;
                }
            }

            Form_Picker.setDoing(indent, doing);
            OpenForm(indent, Form_Picker._this_, 0, false, false, false);

            MyDebug.DPrint(sprintf("openPickerBut leaving  "), dbg);

        }

        public static void doContactsButton(string indent, MyFormType _this_)
        {
            if (xCloud.isConnected_User())
            {
                _this_.TurnMsg_On(indent, "Please Wait", "Opening Group Contacts page");

                APP.addDoNothingDelay(indent);
                APP.addMyToDo(indent, APP.eToDo.eOpenForm, eForms.eForm_Register);
            }
        }

        public static void doToolTip_Off(string indent)
        {
            MyDebug.DPrint(sprintf("{0} ", indent));

            APP.setSelected_Button(indent, null);
            APP.closeMenu(indent, APP.TopToolTip);
        }
        public static void doToolTip_Top(string indent, MyPoint topLeft, MyButtonTip bt)
        {
            try
            {
                MyFormType top = getTopInstance(indent);
                if (top != null)
                {
                    MyDebug.DPrint(sprintf("{0} {1}", indent, top.NamedPtr));

                    MenuStruct menu = APP.TopToolTip;
                    if (menu.MenuList_TopDialog == null)
                    {
                        MyDebug.DPrint(sprintf("{0}menu.MenuList_TopDialog == null", indent));
                        return;
                    }

                    int dx = 0;
                    int dy = APP.notchSize;

                    int dynamicMarginTop = 10;

                    MyMenuItem mmi = menu.MenuList.First();
                    MyDebug.DPrint(sprintf("{0} mmi.myVS.namedPtr: {1}", indent, mmi.myVS?.namedPtr));
                    //========================================================
                    // This is a Va code style ToolTip, using new VA code
                    mmi.myVS.myRect = new MyRectangle();
                    mmi.myVS.ClearList(indent, false);
                    mmi.myVS.Set_fixed_Size(indent);
                    mmi.myVS.myMargins = new MySize(0, dynamicMarginTop);
                    mmi.myVS.myAddChild(indent, bt, false, -1, false);
                    mmi.myVS.CalcSizeLayout(indent, eDebug.Turn_Off, false);
                    mmi.myVS._myBackgroundColor = SysConst.kDef_Dialog_BackColor;

                    bt.myLoc_Y = dynamicMarginTop; // where top children start their layout, bottom off the top

                    int newX = topLeft.X + 20;
                    int newY = topLeft.Y;
                    if (newX + mmi.myVS.myW > top.myW) newX -= (mmi.myVS.myW + 50);
                    if (newY + mmi.myVS.myH > top.myH) newY -= (mmi.myVS.myH);

                    menu.MenuList_TopDialog.myBackColor = MyColors.Black;

                    menu.MenuList_TopDialog.setMyRect(new MyRectangle(newX + dx, newY + dy, mmi.myVS.myW, mmi.myVS.myH));
                    mmi.myRect = new MyRectangle(0, 0, mmi.myVS.myW, mmi.myVS.myH);

                    if (!top.loadToolTipOnce)
                    {
                        top.loadToolTipOnce = true;
                        addControl(indent, top, menu.MenuList_TopDialog);
                    }

                    menu.MenuList_TopDialog.setVisible(indent, true);
                    menu.MenuList_TopDialog.bringToFront(indent);

                    menu.MenuList_TopDialog.refreshMe_BM(indent);
                    mmi.refreshMe_BM(indent);
                    top.refreshMe(indent);
                }
            }
            catch (Exception ex)
            {
                DumpException_no_Assert(ex, "");
            }

        }

        public static void doRecentsButton(string indent, eForms which)
        {
            try
            {
                TurnMsgs_Off_allForms(indent, true);
                APP.MenuStruct menu = APP.TopMenu_PickerRecents;
                if (menu != null && menu.isMyDiagVisible())
                {
                    APP.AllMenus_Off_noRefresh(indent);
                }
                else
                {
                    var top = getTopInstance(indent);
                    top.doMenuTop(indent, menu, true);

                }
            }
            catch (Exception ex)
            {
                DumpException_no_Assert(ex, "");
            }

        }
        public static void doHamburgerButton(string indent, eForms which)
        {
            try
            {
                MyDebug.DPrint(sprintf("{0} here", indent));

                APP._ClrRefreshButtons();
                if (APP.isDrd)
                {
                    APP.___PerformanceMode = false;
                }


                APP.MenuStruct menu;

                if (APP.UserSpace_VS != null && APP.UserSpace_VS.Count >= 1)
                {
                    MyPageDiag pageDiag = APP.getTopmostPageDiag();

                    if (pageDiag != null)
                    {
                        string pageDiagXml = pageDiag.getPageDiagXml(indent, pageDiag.filename);
                        MyDebug.DPrint(sprintf("{0} {1} open page_diag xml: '{2}'", indent, pageDiag.filename, pageDiagXml));
                    }
                }

                var whichForm = getForm(which);
                    

                APP.___Debug_Dump_GB_Rz_Bars = true;
                APP.getTopmostMyPage()?.loadNoteShapeMBs(indent);


                DumpForm(indent, whichForm);
                MyFileSystem.DumpFileInfo(indent, MyFileSystem.myRootFileInfo.getList);
                APP.___Debug_Dump_GB_Rz_Bars = false;

                APP.addMyToDo(indent, APP.eToDo.eDD_Clear);
                TurnMsgs_Off_allForms(indent, false);
                if (which == eForms.eForm_BugReport)
                {
                    menu = APP.TopMenu_BugReport;
                }
                else if (which == eForms.eForm_Editor)
                {
                    menu = APP.TopMenu_Editor;
                }
                else if (which == eForms.eForm_Enter)
                {
                    menu = APP.TopMenu_Enter;
                }
                else if (which == eForms.eForm_Home)
                {
                    menu = APP.TopMenu_Home;
                }
                else if (which == eForms.eForm_Picker)
                {
                    menu = APP.TopMenu_Picker;
                }
                else if (which == eForms.eForm_Profile)
                {
                    menu = APP.TopMenu_Profile;
                }
                else if (which == eForms.eForm_Register)
                {
                    menu = APP.TopMenu_Register;
                }
                else if (which == eForms.eForm_Settings)
                {
                    menu = APP.TopMenu_Settings;
                }
                else if (which == eForms.eForm_Signin)
                {
                    menu = APP.TopMenu_Signin;
                }
                else
                {
                    menu = APP.TopMenu;
                }
                if (menu != null && menu.isMyDiagVisible())
                {
                    APP.AllMenus_Off_noRefresh(indent);
                }
                else
                {
                    var top = getTopInstance(indent);

                    top.doMenuTop(indent, menu, false);
                    top.refreshHeader(indent);
                }
            }
            catch (Exception ex)
            {
                DumpException_no_Assert(ex, "");
            }

        }

        public static void doHelpButton(string indent, eForms which)
        {

            try
            {
                MyDebug.DPrint(sprintf("{0} here", indent));

                TurnMsgs_Off_allForms(indent, false);
                MyFormType top = getForm(which);

                if (top.helpStk_idx == top.vert_HelpStks.Count)
                {
                    top.TurnHelp_Off(indent);
                }
                else
                {
                    top.TurnHelp_On(indent);
                }

                top.refreshHeader(indent);
            }
            catch (Exception ex)
            {
                DumpException_no_Assert(ex, "");
            }
        }



        public static void doTipsButton(string indent, eForms which)
        {
            try
            {
                MyDebug.DPrint(sprintf("{0} here", indent));

                bool toggle = !Form_Settings._myDisableToolTips.checkState;
                Form_Settings._myDisableToolTips.setState(indent, toggle);
                setTipsButtonIcon(indent, which);

                APP.addMyToDo(indent, APP.eToDo.eSaveSettings);
            }
            catch (Exception ex)
            {
                DumpException_no_Assert(ex, "");
            }
        }

        public static void setTipsButtonIcon(string indent, eForms which)
        {
            try
            {
                MyDebug.DPrint(sprintf("{0} here", indent));
                if (Form_Settings._myDisableToolTips == null) return;
                bool check = Form_Settings._myDisableToolTips.checkState;
                MyFormType myFormType = getForm(which);
                if (myFormType != null)
                {
                    if (check)
                    {
                        setButton_icon(indent, myFormType._myToolTipBut, Entity.ToolTipTgl_off);
                    }
                    else
                    {
                        setButton_icon(indent, myFormType._myToolTipBut, Entity.ToolTipTgl);
                    }
                }
            }
            catch (Exception ex)
            {
                DumpException_no_Assert(ex, "");
            }
        }

        public static void doConnectedButton(string indent, MyForms.eForms which)
        {
            MyDebug.DPrint(sprintf("{0}doConnectedButton", indent));

            TurnMsgs_Off_allForms(indent, false);
            MyFormType top = getTopInstance(indent);

            MyDebug.DPrint(sprintf("{0}call top.doMenuConnectedBut", indent));
            top.doMenuConnectedBut(indent);
        }



        public static void doBackButton(string indent, eForms which)
        {
            TurnMsgs_Off_allForms(indent, false);
            MyDebug.DPrint(sprintf("{0} Form_CurrentStack: {1}", indent, get_CurrentStack()));

            if (Form_CurrentStack_Index > 0)
            {
                eForms prev = getPrev(indent);
                if (!APP.isIOS && !APP.isMAC) CloseForm(indent, which, true);
                APP.addMyToDo(indent, APP.eToDo.eOpenForm, prev, true);
            }
            else
            {
                if (!APP.isMAC  && !APP.isIOS)
                {
                    APP.m_Quit(null);
                }
            }

        }

        public static void doForwardButton(string indent)
        {
            TurnMsgs_Off_allForms(indent, false);
            MyDebug.DPrint(sprintf("{0} Form_CurrentStack: {1}", indent, get_CurrentStack()));

            if (Form_CurrentStack_Index < ___Form_CurrentStack.Count - 1)
            {
                eForms next = getNext(indent);
                MyDebug.DPrint(sprintf("{0} APP.eToDo.eOpenForm {1}", indent, next));
                APP.addMyToDo(indent, APP.eToDo.eOpenForm, next, true);
            }
            else
            {
                MyDebug.DPrint_whereFrom(sprintf("{0} at last already", indent));
            }

        }

        public static void doIconButton()
        {
            var indent = MyDebug.GetIndent();
            MyFormType top = getTopInstance(indent);


            DumpForm(indent, top);
        }







        public static NSEvent MouseMoved(NSEvent e)
        {
            string indent = "BMh->>>: ";
            try
            {
                if (!isGlobalReady)
                {
                    return e;
                }
                //scenevars: get the point
                int x = (int)e.LocationInWindow.X;
                int y = (int)e.LocationInWindow.Y + 10;
                
                MyFormType top = getTopInstance(indent);
                if (originalWindowRect == null)
                {   
                    originalWindowRect = new MyRectangle(0, 0, APP._myMainWindow.Width, APP._myMainWindow.Height);
                }
                else if (!mainWinRectChanged)
                {
                    MyRectangle curWindowRect = new MyRectangle(0, 0, APP._myMainWindow.Width, APP._myMainWindow.Height);
                    if (!originalWindowRect.Equals(curWindowRect))
                    {
                        mainWinRectChanged = true;
                    }
                }

                int menuHeight = 20;

                if (APP.InFullScreenMode) menuHeight = 0;

                int h = (int)(APP._myMainWindow.Frame.Height - y);

                h -= menuHeight;

                MyPoint pt = new MyPoint(x, h);

                doControlMouseMove(indent, top, pt);

            }
            catch (Exception ex)
            {
                DumpException(ex);
            }
            return e;
        }

        public static void doControlMouseMove(string indent, object top, MyPoint pt)
        {

            var mouseMovVec = getRectFrom_Pts(Forms_Pt, pt);
            Forms_Pt = pt;
            if (APP.Debug_Hover)
            {
                MyDebug.DPrint(sprintf("{0} pt: {1}", indent, pt.ToString()));
            }



            if (MyForms.myToolTipIsOn) // mouse moving
            {
                if ((Math.Abs(mouseMovVec.Width) + Math.Abs(mouseMovVec.Height)) <= 4) return;// return if the mouse moved <= 4 pixel
            }

            object c = GetControlAtPt(indent, top, pt);
            if (c != null)
            {
                if (c is MyControl_Panel)
                {
                    MyControl_Panel myCP = ((MyControl_Panel)c);
                    myCP.BM_doMouseHover(indent, pt);
                    return;
                }
                else if (c is MyControl_BitMap)
                {
                    MyControl_BitMap myCP = ((MyControl_BitMap)c);
                    myCP.BM_doMouseHover(indent, pt);
                    return;
                }
                else if (c is MyControl_Label)
                {
                    MyControl_Label myCL = ((MyControl_Label)c);
                    myCL.BM_doMouseHover(indent, pt);
                    return;
                }
                else if (c is MyControl_ListView)
                {
                    MyControl_ListView myCL = ((MyControl_ListView)c);
                    myCL.BM_doMouseHover(indent, pt);
                    return;
                }
            }
        }

        public static void CloseForm_DoPop(eForms which)
        {
            CloseForm_DoPop(MyDebug.GetIndent(), which);
        }
        public static void CloseForm_DoPop(string indent, eForms which)
        {
            MyDebug.DPrint_whereFrom(sprintf("{0} {1}", indent, which));
            remove_Form_CurStk(indent, ___Form_CurrentStack.Last());

            CloseForm(indent, which, false);     // the pop shows the form now on top again

        }




        public static Boolean CheckForWaitingMsg(string indent, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            MyDebug.DPrint(sprintf("{0}", indent), false, m, s, n, false);


            if (Form_About.haveInstance())
            {
                if (!Form_About._this_.LEAVE_MSG_ON)
                {
                    if (Form_About._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }
            if (Form_Monitor.haveInstance())
            {
                if (!Form_Monitor._this_.LEAVE_MSG_ON)
                {
                    if (Form_Monitor._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }
            if (Form_BugReport.haveInstance())
            {
                if (!Form_BugReport._this_.LEAVE_MSG_ON)
                {
                    if (Form_BugReport._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }
            if (Form_Editor.haveInstance())
            {
                if (!Form_Editor._this_.LEAVE_MSG_ON)
                {
                    if (Form_Editor._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }
            if (Form_Enter.haveInstance())
            {
                if (!Form_Enter._this_.LEAVE_MSG_ON)
                {
                    if (Form_Enter._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }
            if (Form_Home.haveInstance())
            {
                if (!Form_Home._this_.LEAVE_MSG_ON)
                {
                    if (Form_Home._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }
            if (Form_Picker.haveInstance())
            {
                if (!Form_Picker._this_.LEAVE_MSG_ON)
                {
                    if (Form_Picker._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }
            if (Form_Profile.haveInstance())
            {
                if (!Form_Profile._this_.LEAVE_MSG_ON)
                {
                    if (Form_Profile._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }
            if (Form_Register.haveInstance())
            {
                if (!Form_Register._this_.LEAVE_MSG_ON)
                {
                    if (Form_Register._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }
            if (Form_Settings.haveInstance())
            {
                if (!Form_Settings._this_.LEAVE_MSG_ON)
                {
                    if (Form_Settings._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }
            if (Form_Signin.haveInstance())
            {
                if (!Form_Signin._this_.LEAVE_MSG_ON)
                {
                    if (Form_Signin._this_.isWaitingMessage)
                    {
                        return true;
                    }
                }
            }


            return false;
        }




    }
}
