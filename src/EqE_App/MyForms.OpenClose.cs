/*
 * Opens, closes and builds the app's fixed set of singleton forms, finds their live instances by
 * eForms value, switches their messages and diagnostics off together, and lays out the on-screen
 * keyboard inside a form. Opening goes through OpenFormForType or buildAndOpen. These turn menus
 * and the keyboard off, close the form on top of the current stack unless it is the same type, and
 * then call OpenForm. Building goes through StartBuildForm_Instance and BuildForm, which turn a
 * form's stored XML into controls when it isn't built yet. Shared state is the lazily made
 * listOfForms, the current-form stack used by getTop, getTopInstance and ___Form_CurrentStack, and
 * APP.CurrentKeyboard.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;

using DebugStuff;
using static DebugStuff.MyDebug;
using static DebugStuff.Global;

using static EqE_App.APP;


namespace EqE_App
{
    public partial class MyForms
    {
        /// <summary>
        /// Creates the shared list the first time it is read, so every caller gets the same
        /// instance and never null.
        /// </summary>
        public static MyLinkedList<MyFormType> listOfForms
        {
            get
            {
                if (___listOfForms == null)
                {
                    ___listOfForms = new MyLinkedList<MyFormType>("");
                }

                return ___listOfForms;
            }
        }


        /// <summary>
        /// For each listed form type that has a live instance, switches its messages off unless
        /// that form has LEAVE_MSG_ON set, which lets one form keep its message across a global
        /// clear. Forms without an instance are skipped, so this can run before they exist.
        /// fromButtonClk is passed through unchanged to each form.
        /// </summary>
        public static void TurnMsgs_Off_allForms (string indent,
                                     bool fromButtonClk = false, 
                                     [CallerMemberName] string m = "",
                                     [CallerFilePath] string s = "",[CallerLineNumber] int n = 0)
        {
            // The caller-info values are forwarded so the hover trace names the real caller
            // instead of this method.
            if (Debug_Hover) DPrint($"{indent} TurnMsgs_Off_allForms", false, m, s, n);
            if (Form_About.haveInstance()        && (Form_About._this_.LEAVE_MSG_ON        == false)) Form_About._this_.       TurnMsgs_Off(   indent, fromButtonClk);
            if (Form_Monitor.haveInstance()      && (Form_Monitor._this_.LEAVE_MSG_ON      == false)) Form_Monitor._this_.     TurnMsgs_Off(   indent, fromButtonClk);
            if (Form_BugReport.haveInstance()    && (Form_BugReport._this_.LEAVE_MSG_ON    == false)) Form_BugReport._this_.   TurnMsgs_Off(   indent, fromButtonClk);
            if (Form_Editor.haveInstance()       && (Form_Editor._this_.LEAVE_MSG_ON       == false)) Form_Editor._this_.      TurnMsgs_Off(   indent, fromButtonClk);
            if (Form_Enter.haveInstance()        && (Form_Enter._this_.LEAVE_MSG_ON        == false)) Form_Enter._this_.       TurnMsgs_Off(   indent, fromButtonClk);
            if (Form_Home.haveInstance()         && (Form_Home._this_.LEAVE_MSG_ON         == false)) Form_Home._this_.        TurnMsgs_Off(   indent, fromButtonClk);
            if (Form_Picker.haveInstance()       && (Form_Picker._this_.LEAVE_MSG_ON       == false)) Form_Picker._this_.      TurnMsgs_Off(   indent, fromButtonClk);
            if (Form_Profile.haveInstance()      && (Form_Profile._this_.LEAVE_MSG_ON      == false)) Form_Profile._this_.     TurnMsgs_Off(   indent, fromButtonClk);
            if (Form_Register.haveInstance()     && (Form_Register._this_.LEAVE_MSG_ON     == false)) Form_Register._this_.    TurnMsgs_Off(   indent, fromButtonClk);
            if (Form_Settings.haveInstance()     && (Form_Settings._this_.LEAVE_MSG_ON     == false)) Form_Settings._this_.    TurnMsgs_Off(   indent, fromButtonClk);
            if (Form_Signin.haveInstance()       && (Form_Signin._this_.LEAVE_MSG_ON       == false)) Form_Signin._this_.      TurnMsgs_Off(   indent, fromButtonClk);
        }
        /// <summary>
        /// Diagnostics have no per-form opt-out like LEAVE_MSG_ON: each listed form with an
        /// instance gets TurnDiag_Off. The caller-info parameters are accepted but not used.
        /// </summary>
        public static void TurnDiags_Off_allForms   (string indent,
                                                     [CallerMemberName] string m = "",
                                                     [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            if (Form_About.haveInstance())      Form_About._this_.      TurnDiag_Off( indent);
            if (Form_Monitor.haveInstance())    Form_Monitor._this_.    TurnDiag_Off( indent);
            if (Form_Profile.haveInstance())    Form_Profile._this_.    TurnDiag_Off( indent);
            if (Form_Register.haveInstance())   Form_Register._this_.   TurnDiag_Off( indent);
            if (Form_Editor.haveInstance())     Form_Editor._this_.     TurnDiag_Off( indent);
            if (Form_BugReport.haveInstance())  Form_BugReport._this_.  TurnDiag_Off( indent);
            if (Form_Enter.haveInstance())      Form_Enter._this_.      TurnDiag_Off( indent);
            if (Form_Home.haveInstance())       Form_Home._this_.       TurnDiag_Off( indent);
            if (Form_Picker.haveInstance())     Form_Picker._this_.     TurnDiag_Off( indent);
            if (Form_Settings.haveInstance())   Form_Settings._this_.   TurnDiag_Off( indent);
            if (Form_Signin.haveInstance())     Form_Signin._this_.     TurnDiag_Off( indent);
        }

        /// <summary>
        /// Returns the singleton only when haveInstance reports one, else null, so it never touches
        /// a form that was not created. Types without a case here, such as eForm_Waiting or none,
        /// also end in null. Contrast getForm, which reads _this_ without the haveInstance check.
        /// </summary>
        public static MyFormType getInstance (string indent, eForms type)
        {
            switch (type)
            {
                case eForms.eForm_About:        if (Form_About.haveInstance())      return Form_About._this_;       break;
                case eForms.eForm_Monitor:      if (Form_Monitor.haveInstance())    return Form_Monitor._this_;    break;
                case eForms.eForm_BugReport:    if (Form_BugReport.haveInstance())  return Form_BugReport._this_;   break;
                case eForms.eForm_Editor:       if (Form_Editor.haveInstance())     return Form_Editor._this_;      break;
                case eForms.eForm_Enter:        if (Form_Enter.haveInstance())      return Form_Enter._this_;       break;
                case eForms.eForm_Home:         if (Form_Home.haveInstance())       return Form_Home._this_;        break;
                case eForms.eForm_Picker:       if (Form_Picker.haveInstance())     return Form_Picker._this_;      break;
                case eForms.eForm_Register:     if (Form_Register.haveInstance())   return Form_Register._this_;    break;
                case eForms.eForm_Profile:      if (Form_Profile.haveInstance())    return Form_Profile._this_;     break;
                case eForms.eForm_Settings:     if (Form_Settings.haveInstance())   return Form_Settings._this_;    break;
                case eForms.eForm_Signin:       if (Form_Signin.haveInstance())     return Form_Signin._this_;      break;
            }
            return null;
        }
        public static void setIsOpenFor (string indent, MyFormType theForm, bool t_or_f,
                                         [CallerMemberName] string m = "",
                                         [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            // The target's type is read first so that form can be skipped in the clearing steps
            // below.
            eForms f = theForm.theType;

            // Any tooltip is turned off before the open flags change.
            myToolTip_turnOff(indent);

            // Sets the target's flag first, then clears the flag on each other checked form.
            // Example: opening Home with true leaves Home true and About, BugReport, Editor and
            // the rest false. With false, every checked form ends up false. Monitor is not among
            // the forms cleared here.
            theForm.setisOpen(indent, t_or_f);

            // getInstance returns null for a form that was never created, and ?. then skips the
            // call, so no form is instantiated here.
            if (f != eForms.eForm_About)        getInstance(indent, eForms.eForm_About)?.       setisOpen(indent, false);
            if (f != eForms.eForm_BugReport)    getInstance(indent, eForms.eForm_BugReport)?.   setisOpen(indent, false);
            if (f != eForms.eForm_Editor)       getInstance(indent, eForms.eForm_Editor)?.      setisOpen(indent, false);
            if (f != eForms.eForm_Enter)        getInstance(indent, eForms.eForm_Enter)?.       setisOpen(indent, false);
            if (f != eForms.eForm_Home)         getInstance(indent, eForms.eForm_Home)?.        setisOpen(indent, false);
            if (f != eForms.eForm_Profile)      getInstance(indent, eForms.eForm_Profile)?.     setisOpen(indent, false);
            if (f != eForms.eForm_Picker)       getInstance(indent, eForms.eForm_Picker)?.      setisOpen(indent, false);
            if (f != eForms.eForm_Register)     getInstance(indent, eForms.eForm_Register)?.    setisOpen(indent, false);
            if (f != eForms.eForm_Settings)     getInstance(indent, eForms.eForm_Settings)?.    setisOpen(indent, false);
            if (f != eForms.eForm_Signin)       getInstance(indent, eForms.eForm_Signin)?.      setisOpen(indent, false);
        }
        /// <summary>
        /// Maps an eForms value to that form's _this_ singleton without first checking
        /// haveInstance. Waiting is covered here, unlike in getInstance.
        /// </summary>
        public static MyFormType getForm(eForms which)
        {
            MyFormType theForm = null;

            switch (which)
            {
                case eForms.eForm_About:    theForm = Form_About._this_;    break;
                case eForms.eForm_Monitor:  theForm = Form_Monitor._this_;  break;
                case eForms.eForm_BugReport:theForm = Form_BugReport._this_;break;
                case eForms.eForm_Editor:   theForm = Form_Editor._this_;   break;
                case eForms.eForm_Enter:    theForm = Form_Enter._this_;    break;
                case eForms.eForm_Home:     theForm = Form_Home._this_;     break;
                case eForms.eForm_Picker:   theForm = Form_Picker._this_;   break;
                case eForms.eForm_Register: theForm = Form_Register._this_; break;
                case eForms.eForm_Profile:  theForm = Form_Profile._this_;  break;
                case eForms.eForm_Settings: theForm = Form_Settings._this_; break;
                case eForms.eForm_Waiting:  theForm = Form_Waiting._this_;  break;
                case eForms.eForm_Signin:   theForm = Form_Signin._this_;   break;

                // none is an accepted "no form" request and yields null without asserting.
                case eForms.none: break;
                // Any other value, including the eForms.all default of CloseForm, trips the
                // assertion; if DoAssert returns, null is returned.
                default: MyDebug.DoAssert(false, "Handle all form types here: "+which.ToString()); break;
            }

            return theForm;
        }

        /// <summary>
        /// Resolves the enum through getForm and passes the instance to the overload that takes a
        /// form, with false as its third argument. With the default skipPop true, nothing else
        /// happens.
        /// </summary>
        public static void CloseForm (string indent, eForms which = eForms.all, bool skipPop = true)
        {
            DPrint_whereFrom($"{which}  skipPop: {skipPop}");

            MyFormType form = getForm(which);            
            if (form != null)      
            {
                CloseForm(indent, form, false);
            }
           
            // With skipPop false, loadTopForm runs after the close. It runs even when no form was
            // found, so whatever is now on top is reloaded.
            if (skipPop == false)  loadTopForm(indent);
        }

        /// <summary>
        /// Opening sequence: menus off, then keyboard off, then a comparison with the form on top
        /// of the stack. Any exception is logged through DumpException rather than thrown. A null
        /// theForm only turns menus off.
        /// </summary>
        public static void buildAndOpen (string indent, MyFormType theForm,
                                         int pageNumInForm = 0, bool fromNavButton = false, bool alternate_form = false)
        {
            try
            {
                AllMenus_Off_noRefresh(indent);

                if (theForm != null)
                {
                    DPrint_whereFrom($"{indent} {theForm.theType}  buildAndOpen   theForm {theForm.NamedPtr}", kDeepStack);

                    Keyboard_Off(indent);
                    MyFormType f = getTopInstance(indent);
                    // If the requested type is already on top, the top form is not closed and
                    // OpenForm gets false as its fifth argument. Otherwise the current top gets
                    // OnFormClose and OpenForm gets true. With an empty stack f is null, and
                    // f?.theType then never equals a real type, so the full path runs.
                    if (f?.theType == theForm.theType)
                    {
                        DPrint($"{indent} {theForm.theType}  already open, open again if navButton");

                        OpenForm(indent, theForm, pageNumInForm, fromNavButton, false, alternate_form);
                        return;
                    }

                    // The previous top is closed before the new form opens.
                    f?.OnFormClose( indent);

                    // autoSigninCnt counts pending automatic sign-in opens. At zero, the progress
                    // panel is turned off. Otherwise one count is used up and the panel is left
                    // alone. Example: a count of 2 leaves the panel on and becomes 1, the next
                    // open makes it 0, and the third open hides the panel.
                    if (theForm is Form_Signin)
                    {
                        if (autoSigninCnt == 0)
                        {
                            Form_Signin.TurnOff_ProgressPanel(indent);
                        }
                        else
                        {
                            autoSigninCnt--;
                            // A negative count also reaches this branch; after the decrement the
                            // clamp resets it to 0.
                            autoSigninCnt = Math.Max(autoSigninCnt, 0);
                        }
                    }

                    OpenForm(indent, theForm, pageNumInForm, fromNavButton, true, alternate_form);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with a fixed method label and location and then swallowed.
                DumpException(ex, "", "buildAndOpen", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/FormsLayout.cs", 2516);
            }
        }

        /// <summary>
        ///  return the instance of form
        /// </summary>
        /// <param name="theType"></param>
        public static MyFormType OpenFormForType (string indent, eForms theType, int pageNumInForm = 0,
                                                bool fromNavButton = false, bool alternate_form=false)
        {
            // Returns whatever getForm produced, even if that was null or buildAndOpen logged an
            // exception, so callers must check the result. Menus are turned off here and again
            // inside buildAndOpen.
            DPrint_whereFrom($"{indent} {theType}");

            APP.AllMenus_Off_noRefresh(indent);

            MyFormType theForm = getForm(theType);

            buildAndOpen(indent, theForm, pageNumInForm, fromNavButton, alternate_form );

            return theForm;
        }

        /// <summary>
        /// Ignores its argument and always returns an empty string.
        /// </summary>
        public static string getFormText (object  form)
        {
            return "";
        }

        /// <summary>
        /// Shows or hides the form's keyboard panel. Turning it off hides the panel only if it is
        /// visible, and returns early if it is already hidden. Turning it on with a current
        /// keyboard sizes the keyboard to the main panel width, sets its height from the row
        /// heights plus platform margins, and places it near the bottom of the area below the
        /// header. The panel is then shown and the form refreshed. Turning it on with no current
        /// keyboard only sets colors and shows the panel. Exceptions are logged and swallowed.
        /// </summary>
        public static void SetKeyboard(string indent, MyFormType __this__, bool on_off)
        {
            try
            {
                if (APP.CurrentKeyboard != null)
                {
                    DPrint($"{indent} {APP.CurrentKeyboard.NamedPtr                                 }" +
                           $"    screen: {MyMainWindow.MyWidth}:{MyMainWindow.MyHeight}");
                }

                if (on_off == false)
                {
                    DPrint($"{indent} Here:");
                    // The early return below also skips the color setting at the end of the
                    // method.
                    if (__this__._myKeyboardPnl.isVisible())
                    {
                        DPrint($"{indent} Here:");
                        __this__._myKeyboardPnl.setVisible(indent, false);
                    }
                    else
                    {
                        return; // don't show if already off
                    }
                }
                else if (APP.CurrentKeyboard != null)
                {
                    // SetupDone is set before any sizing happens.
                    APP.CurrentKeyboard.SetupDone = true;

                    int panel_w = __this__._myMainPnl.myW;
                    // This is the space below the header that the keyboard's y is measured in.
                    // Example: a main panel height of 800 and a header of 60 give 740.
                    int otherPnl_h  = __this__._myMainPnl.myH - __this__._myHeaderPnl.myH;

                    DPrint($"{indent} panel_w: {panel_w}    ");

                    // The pinch scale is reset to 0 before the keyboard is measured.
                    APP.CurrentKeyboard.SetPinchScaleReturn(indent, 0f);

                    // DoingKeyboardCalc is true only while setMyVS attaches the keyboard.
                    APP.DoingKeyboardCalc = true;
                    long before = MyClk.CurrentRunTime();

                    bool oldSizeVal = false;

                    oldSizeVal = true;

                    // This makes CurrentKeyboard the view of the keyboard picture box. The
                    // MyKeyboard casts of myVS below rely on it.
                    __this__._myKeyboardPB.setMyVS(indent, APP.CurrentKeyboard, __this__, eDebug.Turn_Off, oldSizeVal);

                    APP.DoingKeyboardCalc = false;

                    APP.CurrentKeyboard.dumpRows(indent);

                    APP.CurrentKeyboard.ChildAt(0).ChildAt(0).DumpAll(indent + "KeyCheck: ");
                    APP.CurrentKeyboard.ChildAt(1).ChildAt(0).DumpAll(indent + "KeyCheck: ");


                    // The size-debug flag is saved here and restored near the end, so the layout
                    // leaves it as it was.
                    bool oldSetSizeVal = APP.___Debug_ShowSetSize_w;

                    // Updates the timing measure started at before.
                    MyClk.calcDeltaTime(ref before);

                    int row_w = APP.CurrentKeyboard.ChildFirst().myWidth;

                    int keysWidth = 0;  // max keyboard width
                    for (int r = 0; r < APP.CurrentKeyboard.ChildAt(0).Count; r++)
                    {
                        keysWidth += APP.CurrentKeyboard.ChildAt(0).ChildAt(0).myWidth;
                    }

                    float   scale = 0.0f;

                    if (APP.isDrd) scale = (float)panel_w / (float)(keysWidth + 35);
                    else           scale = (float)panel_w / (float)keysWidth;
                    
                    DPrint($"{indent} keysWidth: {keysWidth}   panel_w: {panel_w}    row_width: {row_w}");

                    int height = 0;
                    int margin = 0;

                    APP.CurrentKeyboard.getRowHeights(indent);

                    // The height is the sum of the row heights. Platforms other than iOS add the
                    // bottom margin.
                    height = APP.CurrentKeyboard.getRowHeights(indent);
                    if (!isIOS)
                    {
                        height += SysConst.kMargin_Y_Bot;
                    }

                    // The two calls after this dump fix the key sizes to panel_w and then compute
                    // coordinates, in that order.
                    if (APP.Debug_Keyboards)    __this__._myKeyboardPB.myVS.DumpAll(indent + "Before fixed: ");
                    ((MyKeyboard)__this__._myKeyboardPB.myVS).KB_SetFixedSizesAll(indent, panel_w);
                    ((MyKeyboard)__this__._myKeyboardPB.myVS).calc_Xs_Yz(indent);
                    if (APP.Debug_Keyboards)    __this__._myKeyboardPB.myVS.DumpAll(indent + "After fixed: ");

                    int voffset = 100;
                    int adjust = 0;
                    // On Mac three quarters of the header button height is added. Example: a
                    // button height of 40 adds 30.
                    if (isMAC)
                    {
                        adjust = (int)((float)SysConst.kHeaderButton_H * 0.75f);
                        height += adjust;
                    }

                    if (isMAC) ((MyKeyboard)__this__._myKeyboardPB.myVS).Set_Height(indent, (height + adjust));
                    else       ((MyKeyboard)__this__._myKeyboardPB.myVS).Set_Height(indent, height);

                    // The keyboard itself takes the full panel width and the computed height.
                    APP.CurrentKeyboard.setMyLoc(indent);
                    APP.CurrentKeyboard.Set_Width(indent, panel_w);
                    APP.CurrentKeyboard.Set_Height(indent, height);

                    int y = 0;
                    int w = panel_w;
                    int h = height;

                    // y starts where a keyboard of this height ends flush with the bottom of the
                    // area below the header, and platform offsets then shift it. Example:
                    // otherPnl_h 740 and height 300 give 440; an iOS phone gives 430 and Windows
                    // or Linux give 340.
                    y = otherPnl_h - height;

                    // Android adds 40, then non-phones move up two key widths and isCrm moves up
                    // half a key width more. Example with a key width of 50 on a tablet: 440 + 40
                    // - 100 = 380.
                    if (isDrd)
                    {
                        y += 40;
                        if (!APP.isPhone)
                        {
                            y -= (int)(SysConst.kDefLayout_Key_Width * 2.0f);
                        }
                        if (isCrm)
                        {
                            y -= SysConst.kDefLayout_Key_Width/2;
                        }
                    }
                    else if (isIOS)
                    {
                        if (APP.isPhone) y -= 10;
                        else y -= 40;
                    }
                    else if (isMAC)
                    {
                        y -= (int)(SysConst.kDefLayout_Key_Width * 0.75f);
                    }
                    else if (isLnx)
                    {
                        y -= 100;
                    }
                    else if (isWin)
                    {
                        y -= 100;
                    }

                    DPrint($"{indent}{APP.CurrentKeyboard.myWhich} use y:  {y}    otherPnl_h: {otherPnl_h}    h: {height}    ");

                    DPrint($"{indent} set keyboardPnl:  panel_w {panel_w}");
                    DPrint($"{indent} [{APP.CurrentKeyboard.myWhich}] set keyboardPnl:  {__this__._myKeyboardPnl.NamedPtr}     y: {y}    size: {new MySize(w, h).ToString()}");

                    // The panel spans x 0 to panel_w and extends voffset (100) beyond the keyboard
                    // height.
                    __this__._myKeyboardPnl.myRect = new MyRectangle(0, y, w, h + voffset);
                    if (APP.Debug_Keyboards)    APP.CurrentKeyboard.dumpRows(indent);

                    // The picture box sits at the panel's origin with the same enlarged size.
                    __this__._myKeyboardPB.myRect_noCalc = new MyRectangle(0, 0, w, h + voffset);
                    APP.CurrentKeyboard.dumpRows(indent);

                    __this__._myKeyboardPB.myBackColor = MyColors.Black;

                    MyBase key = APP.CurrentKeyboard.ChildAt(0).ChildAt(0);
                    if (APP.Debug_Keyboards)    key.DumpAll(indent + "KeyCheck2: ");

                    key = APP.CurrentKeyboard.ChildAt(1).ChildAt(0);
                    if (APP.Debug_Keyboards)    key.DumpAll(indent + "KeyCheck2: ");

                    APP.___Debug_ShowSetSize_w = oldSetSizeVal;

                    if (APP.Debug_Keyboards) APP.CurrentKeyboard.dumpRows(indent);

                    // Rows are centered only when the view is a MyKeyboard.
                    if (__this__._myKeyboardPB.myVS is MyKeyboard)
                    {
                        ((MyKeyboard)__this__._myKeyboardPB.myVS).centerRows(indent);
                    }

                    // Bring to front
                    __this__._myKeyboardPnl.bringToFront(indent);
                }
                else
                {
                    DPrint($"{indent} Here:");
                }

                // This runs on every path that gets past the early return, including when there is
                // no keyboard, and it replaces the black background set above.
                __this__._myKeyboardPnl.myBackColor = SysConst.kKeyboard_BackColor;
                __this__._myKeyboardPB.myBackColor = SysConst.kKeyboard_BackColor;

                // Turning on shows the panel and refreshes the form. Turning off hides and
                // refreshes only if the panel is still visible.
                if (on_off)
                {
                    __this__._myKeyboardPnl.setVisible(indent, true);
                    DPrint($"{indent}  _myKeyboardPnl.myY: {__this__._myKeyboardPnl.myY}   myH: {__this__._myKeyboardPnl.myH}");

                    if (APP.CurrentKeyboard != null)
                        DPrint($"{indent}  APP.CurrentKeyboard.myHeight:  {APP.CurrentKeyboard.myHeight}");

                    __this__.refreshMe(indent);
                }
                else
                {
                    if (__this__._myKeyboardPnl.isVisible())
                    {
                        __this__._myKeyboardPnl.setVisible(indent, false);
                        __this__.refreshMe(indent);
                    }
                }
            }
            catch (Exception ex)
            {
                DumpException(ex, "", "SetKeyboard", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/FormsLayout.cs", 6801);
            }
        }

        #region buildForm
        /// <summary>
        /// Does nothing; the discard assignment only uses indent.
        /// </summary>
        public static void setOrientation_editor(string indent)
        {
            _          = indent;
          
        }

        #endregion

        /// <summary>
        /// Appends to the end of the current stack with no duplicate check, so the same form can be
        /// pushed twice.
        /// </summary>
        public static void add_Form_CurStk (string indent, MyFormType form)
        {
            ___Form_CurrentStack.Add(form);
        }

        /// <summary>
        /// Removes by position and then traces the stack as it is after the removal.
        /// </summary>
        public static void removeAt_Form_CurStk(string indent, int idx)
        {
            ___Form_CurrentStack.RemoveAt(idx);
            DPrint_whereFrom($"{indent} Form_CurrentStack.RemoveAt( {idx} )        {get_CurrentStack()} ");
        }

        /// <summary>
        ///  All of the above just sets the xml, and apcb, we still need to create the control
        ///  for the screen control from the xml
        /// </summary>
        public static MyFormType StartBuildForm_Instance(string indent, MyFormType useThis, bool doNotForceUI=false)
        {
            // On Android or isCrm, or when doNotForceUI is set, BuildForm runs at once on the
            // calling thread. Otherwise it is queued to the UI thread, and the returned form may
            // not be built yet. The result is useThis, or null if an exception occurs; a null
            // useThis, for example, throws at .Name and null is returned.
            MyFormType theForm = null;

            try
            {
                DPrint_whereFrom($"{indent} {useThis.Name}", kDeepStack);

                if ((isDrd || isCrm) || doNotForceUI == true)
                {
                    // buildXmlOnly is always passed as true from here.
                    BuildForm(indent, useThis.theType, useThis, true);
                }
                else 
                {
                    MyThread.myRunOnUIThread( () =>
                    {
                        BuildForm(indent, useThis.theType, useThis, true);
                    });
                }

                DPrint($"{indent} NOT Done with BuildForm, just set to run the build on UIThread {useThis.Name}");
                theForm = useThis;
            }
            catch (Exception ex)
            {
                DumpException(ex, "", "StartBuildForm_Instance", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/FormsLayout.cs", 6830);
            }

            return theForm;
        }

        /// <summary>
        ///  This sets layout-xml, and assigns an instance of the form to the GUI. Xml is saved, and can rebuilt from it.
        /// </summary>
        /// <param name="which"></param>
        /// <param name="useThis"></param>
        public static MyFormType BuildForm(string indent, eForms which, MyFormType useThis, bool buildXmlOnly = false)
        {
            // The keyboard is turned off before any building.
            Keyboard_Off(indent);

            // If this type is already on top, the top instance is built from XML only when needed
            // and then returned. An instance that is already built comes back unchanged, without
            // AddContentToForm.
            if (getTop(indent) == which)
            {
                DPrint($"{indent} which: {which}  is already on top, check if it's fully built");
                MyFormType theForm = getTopInstance(indent);
                if (theForm?.isBuiltFromXml == false)
                {
                    DPrint($"{indent} which: {which}  build from xml");
                    string xmlUI = theForm.getXmlStr();
                    // buildFromXml's result replaces theForm, and the out control is not used
                    // further.
                    theForm = buildFromXml(indent, which, xmlUI, useThis, out MyControl_Panel xmlUI_control, buildXmlOnly);
                    AddContentToForm(indent, which, theForm, theForm._myMainPnl);
                }

                return theForm;
            }

            DPrint($"{indent} which: {which}  is top");


            MyFormType theForm2 = null;

            // The current selection is cleared before the requested form is built.
            UnSelectForm("BuildForm: ", null, null);

            theForm2 = useThis;
            if (theForm2 != null)
            {
                // On this path AddContentToForm runs whether or not an XML build was needed. A
                // null useThis skips both steps and returns null.
                if (theForm2.isBuiltFromXml == false)
                {
                    string xmlUI = theForm2.getXmlStr();
                    theForm2 = buildFromXml(indent, which, xmlUI, useThis, out MyControl_Panel xmlUI_control, buildXmlOnly);
                }
                AddContentToForm(indent, which, theForm2, theForm2._myMainPnl);
            }
            DPrint($"{indent} after AddContentToForm");

            MyTimerTasks.delay(1);

            return theForm2;
        }
    }
}
