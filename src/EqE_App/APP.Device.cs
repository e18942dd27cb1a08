/*
 * Gathers the APP class's debug switches, feature flags and device facts, and answers layout
 * questions about the screen and window. Most debug switches pass a backing flag or constant
 * through debugBool, while the platform identity flags are fixed constants from which hasKeyboard,
 * hasMouse, hasStatusBar and the layout helpers are derived. Values from CrossDeviceInfo.Current
 * fall back to false or 0 when Current is null. Orientation helpers take window size from
 * MyMainWindow and monitor size from the main NSScreen's visible frame, while isPortrait reads the
 * cached __forceToPortrait. GetDeviceAndBuildData stores the monitor size and a device
 * description, then prints a diagnostic banner with debug printing temporarily enabled.
 */
using System;
using System.Collections.Generic;

using DebugStuff;
using static DebugStuff.Global;



using System.Diagnostics.CodeAnalysis;

namespace EqE_App {
    public static partial class APP {

        /// <summary>
        /// Raw settable switch behind Debug_Allow_DebugCalcs; reading this property skips the
        /// debugBool wrapper that the public getter below applies.
        /// </summary>
        public static bool ___Debug_Allow_DebugCalcs {
            get { return ______Debug_Allow_DebugCalcs; }
            set { ______Debug_Allow_DebugCalcs = value; }
        }
        public static bool  Debug_Allow_DebugCalcs
        {
            get { return debugBool( ___Debug_Allow_DebugCalcs ); }
        }

        /// <summary>
        /// Read-only switches that pass their own ___ backing flag through debugBool; none of them
        /// can be set from here.
        /// </summary>
        public static bool Debug_doCalcSizeLayout_whereFrom { get { return debugBool(___Debug_doCalcSizeLayout_whereFrom); } }
        public static bool Debug_Allow_DebugCalcs_Override { get { return debugBool(___Debug_Allow_DebugCalcs_Override); } }
        /// <summary>
        /// The _this_ parameter is not used by the body, so every caller gets the same answer; the
        /// same holds for Debug_ShowSetSize_h, Debug_ShowSetSize_w, Debug_ShowLoc_x and
        /// Debug_ShowLoc_y.
        /// </summary>
        public static bool Debug_ShowLoc(object _this_) { return debugBool(___Debug_ShowLoc); }
        
        /// <summary>
        /// Passes F to debugBool instead of a ___ backing flag, unlike the neighbouring switches.
        /// </summary>
        public static bool Debug_ShowLoc_Forms { get { return debugBool(F); } }
        public static bool Debug_ShowSize_Forms { get { return debugBool(___Debug_ShowSetSizeForms); } }
        public static bool Debug_ShowSetSize_w_nodes { get { return debugBool(___Debug_ShowSetSize_w_nodes);} }
        public static bool Debug_ShowSetSize_h_nodes { get { return debugBool(___Debug_ShowSetSize_h_nodes);} }
        public static bool Debug_ShowSetSize_h(object _this_) { return debugBool(___Debug_ShowSetSize_h); }
        /// <summary>
        /// Plain constant true, not routed through debugBool.
        /// </summary>
        public static bool kSkipDebug { get { return true; } }
        public static bool Debug_ShowSetSize_w(object _this_) {
            return debugBool(___Debug_ShowSetSize_w);
        }
        public static bool Debug_ShowLoc_x(object _this_) {
            return debugBool(___Debug_ShowLoc_x);
        }
        public static bool Debug_ShowLoc_nodes { get { return debugBool(___Debug_ShowLoc_nodes);} }
        public static bool Debug_ShowLoc_y(object _this_) {
            return debugBool(___Debug_ShowLoc_y);
        }

        /// <summary>
        /// Reads and writes ___Auto_Close_Menu directly with no debugBool wrapping, so it acts as
        /// an ordinary runtime setting rather than a debug switch.
        /// </summary>
        public static bool Auto_Close_Menu {
            get { return ___Auto_Close_Menu; }
            set { ___Auto_Close_Menu = value; }
        }

        public static bool Debug_FixedSizes { get { return debugBool(___Debug_FixedSizes); } }
        public static bool Debug_Steps { get { return debugBool(___Debug_Steps); } }
        public static bool Debug_Equation { get { return debugBool(___Debug_Equation); } }


        /// <summary>
        /// Raw settable paint switch; Debug_Paint combines it with the verbose flag.
        /// </summary>
        public static bool ___Debug_Paint {
            get { return ______Debug_Paint; }
            set { ______Debug_Paint = value; }
        }

        /// <summary>
        /// The OR is taken before debugBool, so setting ___Debug_Paint_Verbose alone also turns on
        /// the ordinary paint trace, while Debug_Paint_Verbose itself stays tied to the verbose
        /// flag only.
        /// </summary>
        public static bool Debug_Paint { get { return debugBool(___Debug_Paint || ___Debug_Paint_Verbose); } }
        public static bool Debug_FreeDraw { get { return debugBool(___Debug_FreeDraw); } }
        public static bool Debug_Paint_Verbose { get { return debugBool(___Debug_Paint_Verbose); } }
        public static bool Debug_Refresh { get { return debugBool(___Debug_Refresh); } }
        public static bool Debug_BitmapCache { get { return debugBool(___Debug_BitmapCache); } }
        public static bool Debug_Highlights { get { return debugBool(___Debug_Highlights); } }
        /// <summary>
        /// Raw settable switch for minimal painting; the setter only stores the value and has no
        /// side effects.
        /// </summary>
        public static bool ___Debug_Paint_Minimal { get { return ______Debug_Paint_Minimal; }
            set {
                ______Debug_Paint_Minimal = value;
            }
        }
        public static bool Debug_Paint_Minimal { get {
                return debugBool(___Debug_Paint_Minimal);
            }
        }
        public static bool Debug_Paint_Minimal_1 { get { return debugBool(___Debug_Paint_Minimal_1); } }
        public static bool Debug_Paint_TestLines { get { return debugBool(___Debug_Paint_TestLines); } }
        public static bool Debug_ShapeCursor { get { return debugBool(___Debug_ShapeCursor); } }
        public static bool Debug_DrawGrid { get { return debugBool(___Debug_DrawGrid); } }
        /// <summary>
        /// These two read fields with a double underscore prefix rather than the triple prefix used
        /// elsewhere.
        /// </summary>
        public static bool Debug_FontDefs { get { return debugBool(__Debug_FontDefs); } }
        public static bool Debug_ShowFontSize { get { return debugBool(__Debug_ShowFontSize); } }
        /// <summary>
        /// Everything from here to Debug_Grid passes F to debugBool, so they all share one input
        /// and change together.
        /// </summary>
        public static bool Remove_Placeholders { get { return debugBool(F); } }
        public static bool Debug_Hover { get { return debugBool(F); } }
        public static bool Debug_Keyboards { get { return debugBool(F); } }
        public static bool Debug_SkipKeyboards { get { return debugBool(F); } }
        public static bool Debug_ScalerStuff { get { return debugBool(F); } }
        public static bool Debug_Predictive { get { return debugBool(F); } }
        public static bool Debug_BackgroundPing { get { return debugBool(F); } }
        public static bool Debug_AutoSave { get { return debugBool(F); } }

        public static bool Debug_DPrintEnable { get { return debugBool(F); } }
        public static bool PerformanceMetrics { get { return debugBool(F); } }
        public static bool Debug_Grid { get { return debugBool(F); } }

        /// <summary>
        /// Passes the literal true into debugBool rather than a flag.
        /// </summary>
        public static bool RoundIcons { get { return debugBool(true); } }


        public static bool Debug_calcSizeLayout_Page { get { return debugBool(___Debug_calcSizeLayout_Page); } }
        /// <summary>
        /// Returns F directly, without debugBool.
        /// </summary>
        public static bool Debug_TraceLogInDownloads {
            get {
                return F;
            }
        }

        /// <summary>
        /// Feature gates hard-coded as constants; changing one means editing its getter.
        /// </summary>
        public static bool useGroupCloudFiles { get { return false;  } }

        public static bool MatrixFeature { get { return true; } }
        public static bool CallFeature { get { return false; } }
        public static bool Enable_Rotate { get { return true; } }

        /// <summary>
        /// OutputRealTime and DoingPDF expose their backing fields read-only, while SkipDrawLines
        /// can also be written.
        /// </summary>
        public static bool OutputRealTime { get { return __OutputRealTime; } }
        public static bool SkipDrawLines { get { return __SkipDrawLines; } set { __SkipDrawLines = value; } }
        public static bool DoingPDF { get { return __DoingPDF; } }

        /// <summary>
        /// These pass the literal true into debugBool instead of a flag.
        /// </summary>
        public static bool Debug_EqEditTouches { get { return debugBool(true);} }
        public static bool DD__Debug { get { return debugBool(true); } }
        public static bool Debug_Timers { get { return debugBool(F); } }
        public static bool Debug_FileReadWrite { get { return debugBool(F); } }
        public static bool Debug_TimerSemphore { get { return debugBool(F); } }

        public static bool Debug_Visibles { get { return debugBool(F); } }
        public static bool Debug_Menus { get { return debugBool(F); } }
        public static bool Debug_DumpAll { get { return debugBool(F); } }

        public static bool Debug_fileSync {  get { return debugBool(true); } }
        public static bool Debug_FS {  get { return debugBool(F); } }

        public static bool Debug_EqEditOnesEq { get { return debugBool(F); } }

        public static bool Debug_FS_Lists { get { return debugBool(F); } }
        public static bool Allow_TouchHold_LeftClk { get { return false; } }

        public static bool Debug_SendJiraOnAssert { get {return debugBool(___Debug_SendJiraOnAssert); } }
        public static bool Debug_AllowNoTrim {  get { return __Debug_AllowNoTrim; } } // For debugging only.
        public static bool Debug_Thread { get { return debugBool(F); } }
        public static bool PerformanceMode { get { return debugBool(___PerformanceMode); } }


        /// <summary>
        /// Uses the same backing flag as Debug_ShowLoc_x, so it yields the same result as that
        /// method for any argument.
        /// </summary>
        public static bool Debug_whereFrom {  get { return debugBool(___Debug_ShowLoc_x); } }
        public static bool Debug_whereFrom_deepStack { get { return debugBool(F); } }


        public static bool Debug_ShowTimeStamp {  get { return debugBool(true); } }


        public static bool Debug_DumpAtPaint { get { return debugBool(___Debug_DumpAtPaint); } }
        public static bool Debug_ListScrolling { get { return debugBool(F); } }

        /// <summary>
        /// True only when MyCntx.isAdminUser compares equal to true; every other value of
        /// isAdminUser gives false.
        /// </summary>
        public static bool Debug_Developer { get {
                if (MyCntx.isAdminUser == true) return true;
                return false;
            } }

        /// <summary>
        /// Built on first read, after which every read returns that same instance, so all callers
        /// share and mutate one list.
        /// </summary>
        public static MyArrayList<MyBase> Pressed_List { get {
                if (___Pressed_List == null) ___Pressed_List = new MyArrayList<MyBase>();
                return ___Pressed_List;
            } }

        /// <summary>
        /// Same lazy pattern as Pressed_List; the list is created once with the name "Page-List".
        /// </summary>
        public static MyLinkedList<MyView_Stk_Page> MainPageList { get {
                if(___MainPageList == null) ___MainPageList = new MyLinkedList<MyView_Stk_Page>("Page-List");
                return ___MainPageList;
            } }


        /// <summary>
        /// Plain pass-through to ___myMainWindow with no validation.
        /// </summary>
        public static MyMainWindow _myMainWindow {
            get { return ___myMainWindow; }
            set { ___myMainWindow = value; ; }
        }

        /// <summary>
        /// Built on first read as a vertical top-down stack aligned left and top, sized from
        /// SysConst's default dialog width and height. getTopmostLogicalDiag searches its children.
        /// </summary>
        public static MyView_Stk UserSpace_VS { get { 
                if (___UserSpace_VS == null) {
                    ___UserSpace_VS = new MyView_Stk("HERE::A:: ", "UserSpace_", new MyRectangle(SysConst.kDefLayout_DialogSize.Width, SysConst.kDefLayout_Dialog_Height), true, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top);
                }

                return ___UserSpace_VS;
            }
        }


        /// <summary>
        /// Overrides are checked first: Debug_isPhone forces true only together with isWin, then
        /// Debug_is_NOT_Phone forces false. Otherwise the device idiom decides, and a null
        /// CrossDeviceInfo.Current counts as not a phone.
        /// </summary>
        public static bool isPhone {
            get {
                if (Debug_isPhone && isWin) return true;
                if (Debug_is_NOT_Phone) return false;

                if (CrossDeviceInfo.Current == null) return false;
                return CrossDeviceInfo.Current.Idiom == Idiom.Phone;
            }
        }

        /// <summary>
        /// Constant false, as are isServerUrl and isPhone_ReadOnly below.
        /// </summary>
        public static bool isServer {
            get {
                return false;
            }
        }

        public static bool isServerUrl { get { return false; } }

        public static bool isPhone_ReadOnly {
            get {
                return false;
            }
        }

        /// <summary>
        /// A null CrossDeviceInfo.Current gives false; otherwise the result is true only for the
        /// Tablet idiom.
        /// </summary>
        public static bool isTablet { get { 
                if(CrossDeviceInfo.Current == null) return false;
                return CrossDeviceInfo.Current?.Idiom == Idiom.Tablet;
            } }

        /// <summary>
        /// Among the platform identity flags isIOS, isMAC, isWin, isDrd, isCrm and isLnx, only
        /// isMAC returns true. As a result, hasKeyboard and hasMouse come out true, and branches
        /// keyed on the other platforms are not taken.
        /// </summary>
        public static bool isIOS { get {
                return false;
            } }

        public static bool isMAC { get {
                return true;
            } }

        public static bool isWin { get {
                return false;
            } }

        public static bool isDrd { get {

                return false;
            } }
        /// <summary>
        /// True on any of the keyboard platforms; getDeviceLayout and doDoubleClickOnSingle both
        /// key off it.
        /// </summary>
        public static bool hasKeyboard { get { 
                return isWin || isMAC || isLnx || isCrm;
            }
        }

        /// <summary>
        /// Same platform list as hasKeyboard, plus __Drd__hasMouse, so a mouse can be reported even
        /// where hasKeyboard is false.
        /// </summary>
        public static bool hasMouse { get { return isWin || isMAC || isLnx || isCrm || __Drd__hasMouse; }
        }

        public static bool isCrm { get { 
                var t = isDrd;
                return false;
            } }
        public static bool isLnx { get {
                return false;
            } }

        /// <summary>
        /// True only when isDrd or isCrm is true.
        /// </summary>
        public static bool hasNavigationButtons { get { bool ret = false; if(isDrd || isCrm) ret = true; return ret; } }

        /// <summary>
        /// A status bar is assumed only on isIOS without a notch; a notched device reports none
        /// here.
        /// </summary>
        public static bool hasStatusBar {
            get {
                bool ret = false;
                if (isIOS && !hasNotch) {
                    ret = true;
                }

                return ret;
            }
        }

        /// <summary>
        /// Yields 0 when there is no status bar. With a bar, an isIOS device that is not a phone
        /// gets 22, and any other case gets 32; for example, an isIOS phone without a notch gets
        /// 32.
        /// </summary>
        public static int statusBarSize {
            get {
                if (hasStatusBar) {
                    if (isIOS && !isPhone) {
                        return 22;
                    } else {
                        return 32;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Each of these forwards one CrossDeviceInfo.Current property and returns false or 0 when
        /// Current is null, so callers need no null check of their own.
        /// </summary>
        public static bool hasNotch { get { if(CrossDeviceInfo.Current == null) return false; return CrossDeviceInfo.Current.HasNotch; } }
        public static int  notchSize { get { if (CrossDeviceInfo.Current == null) return 0; return CrossDeviceInfo.Current.NotchSize ; } }
        public static bool canSwipe { get { if (CrossDeviceInfo.Current == null) return false; return CrossDeviceInfo.Current.CanSwipe; } }
        public static bool canPinch { get { if (CrossDeviceInfo.Current == null) return false; return CrossDeviceInfo.Current.CanPinch; } }
        public static bool hasStupidSwipeBar { get { if (CrossDeviceInfo.Current == null) return false; return CrossDeviceInfo.Current.HasStupidSwipeBar; } }
        public static int  swipeBarSize { get { if (CrossDeviceInfo.Current == null) return 0; return CrossDeviceInfo.Current.SwipeBarSize; } }
        public static int  navButtonSize { get { if (CrossDeviceInfo.Current == null) return 0; return CrossDeviceInfo.Current.navButtonSize; } }

        /// <summary>
        /// Ignores indent and returns true unconditionally.
        /// </summary>
        public static bool checkStoragePermissions(string indent) {
            return true;
        }

        /// <summary>
        /// Touch-and-hold tooltips are used on isDrd and isIOS, or when Debug_isPhone is set
        /// together with isWin.
        /// </summary>
        public static bool useTouchHold_ToolTips { get {
                return isDrd || isIOS || (Debug_isPhone && isWin); } }
        public static bool TipsArrowsImplemented {  get { return false;  } }
        /// <summary>
        /// True exactly when hasKeyboard is false.
        /// </summary>
        public static bool doDoubleClickOnSingle { get { return !hasKeyboard; } }


        /// <summary>
        /// True on isIOS, or on isDrd when isCrm is false.
        /// </summary>
        public static bool isSinglePageLayout { get { return (isDrd && !isCrm) || isIOS; } }


        /// <summary>
        /// Simply mirrors isPhone; no screen dimensions are consulted.
        /// </summary>
        public static bool isSmallDevice() {
            return isPhone;
        }
        /// <summary>
        /// Calls Orientation_isPortrait to fill width, height and forceToPortrait, then discards
        /// the monitor sizes and density. The return value comes from isPhone alone, and
        /// forceToPortrait receives Orientation_isPortrait's result, which is always false.
        /// </summary>
        public static bool isSmallDevice(out int width, out int height, out bool forceToPortrait) {

            int monitor_width, monitor_height;
            float scaledDensity;

            forceToPortrait = Orientation_isPortrait( out width, out height, out monitor_width, out monitor_height, out scaledDensity);

            if (isPhone) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// kNUM follows the last real layout value.
        /// </summary>
        public enum eDeviceLayout {  kNotSet, kSmallLandscape, kSmallPortrait, kNormalLandscape, kNormalPortrait, kNUM }
        /// <summary>
        /// A keyboard forces kNormalLandscape before orientation is consulted. Otherwise
        /// isSmallDevice and isPortrait pick one of four cases; for example, no keyboard, isPhone
        /// true and __forceToPortrait true gives kSmallPortrait. Mixing &amp; and &amp;&amp; does
        /// not change results, because both operands are locals that are already computed.
        /// </summary>
        public static eDeviceLayout getDeviceLayout()
        {
            if (hasKeyboard) {
                return eDeviceLayout.kNormalLandscape;
            }

            bool portrait = isPortrait();
            bool smallDevice = isSmallDevice();

            if ( smallDevice & portrait) { return eDeviceLayout.kSmallPortrait; }
            if ( smallDevice && !portrait) { return eDeviceLayout.kSmallLandscape; }
            if (!smallDevice & portrait) { return eDeviceLayout.kNormalPortrait; }
            return eDeviceLayout.kNormalLandscape;
            }

        /// <summary>
        /// These four helpers mirror getDeviceLayout's cases but skip its hasKeyboard check. On a
        /// keyboard device, isNormalDevicePortrait can therefore be true while getDeviceLayout
        /// returns kNormalLandscape.
        /// </summary>
        public static bool isSmallDevicePortrait()  { bool portrait=isPortrait(); return  isSmallDevice() & portrait; }
        public static bool isSmallDeviceLandscape() { bool portrait=isPortrait(); return  isSmallDevice() && !portrait; }
        public static bool isNormalDevicePortrait() { bool portrait = isPortrait(); return !isSmallDevice() & portrait; }
        public static bool isNormalDeviceLandscape() { bool portrait = isPortrait(); return !isSmallDevice() && !portrait; }
        /// <summary>
        /// Returns the cached __forceToPortrait flag; the window and screen are not measured here.
        /// </summary>
        public static bool isPortrait() { return __forceToPortrait; }

        /// <summary>
        /// All out values are discarded, so the only lasting effects of the call are the _saved_
        /// fields and lastTimeUpdated written by Orientation_isPortrait_update.
        /// </summary>
        public static void Orientation_isPortrait_DoUpdate() {
            int width;
            int height;
            int monitor_width, monitor_height;
            float scaledDensity = 1.0f;

            Orientation_isPortrait_update(out width, out height, out monitor_width, out monitor_height, out scaledDensity);

        }



        /// <summary>
        /// Window size comes from MyMainWindow and monitor size from the main screen's visible
        /// frame. scaledDensity is fixed at 1, and the method returns false in every case.
        /// </summary>
        public static bool Orientation_isPortrait(out int width, out int height, out int monitor_width, out int monitor_height, out float scaledDensity) {
            bool ret;
            scaledDensity = 1;

            width = MyMainWindow.MyWidth;
            height = MyMainWindow.MyHeight;

            int _monitor_width = 0;
            int _monitor_height = 0;
            // C# does not allow out parameters inside a lambda, so the lambda fills locals that
            // are copied out afterwards. The copies hold the screen size only if the lambda has
            // run by the time myRunOnUIThread returns; otherwise they remain 0.
            MyThread.myRunOnUIThread(() => {
                _monitor_width = (int) AppKit.NSScreen.MainScreen.VisibleFrame.Width;
                _monitor_height = (int) AppKit.NSScreen.MainScreen.VisibleFrame.Height;
            }, "Orientation_isPortrait", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP.cs", 1345  );
            
            monitor_width = _monitor_width;
            monitor_height = _monitor_height;

            ret = false;
            
            return ret;
        }

        /// <summary>
        /// calcDeltaTime_sec works on a local copy of lastTimeUpdated, and that copy is written
        /// back only when elapsed exceeds 5. Smaller intervals leave the stored value unchanged.
        /// </summary>
        public static bool Orientation_isPortrait_update(out int width, out int height, out int monitor_width, out int monitor_height, out float scaledDensity) {
            bool ret;
            scaledDensity = 1;

            long lastTime=lastTimeUpdated;
            long elapsed = MyClk.calcDeltaTime_sec(ref lastTime);
            if (elapsed > 5)
            {
                lastTimeUpdated = lastTime ;

            }

            width = MyMainWindow.MyWidth;
            height = MyMainWindow.MyHeight;

            // Unlike Orientation_isPortrait, this reads the visible frame directly on the calling
            // thread instead of going through MyThread.myRunOnUIThread.
            monitor_width = (int) AppKit.NSScreen.MainScreen.VisibleFrame.Width;
            monitor_height = (int) AppKit.NSScreen.MainScreen.VisibleFrame.Height;

            _saved_Width = width;
            _saved_Height = height;
            _saved_Monitor_Width = width;
            _saved_Monitor_Height = height;
            
            ret = false;
            
            return ret;
        }

        /// <summary>
        /// This method and the two below have empty bodies, so forcing or unlocking orientation has
        /// no effect here.
        /// </summary>
        public static void ScreenOrientation_ForcePortrait(string indent, MyForms.MyFormType theForm) {
        }

        public static void ScreenOrientation_ForceLandscape( string indent, MyForms.MyFormType theForm) {
        }

        public static void ScreenOrientation_Unlock(string indent, MyForms.MyFormType theForm) {
        }



        /// <summary>
        /// Scans UserSpace_VS's children from last to first and returns the first
        /// MyLogicalDiagWinBase found, which is the last one in list order. For example, children
        /// [A, DiagX, B, DiagY] give DiagY. The result is null when no child matches or the list is
        /// empty, and indent is ignored.
        /// </summary>
        public static MyLogicalDiagWinBase getTopmostLogicalDiag( string indent) {
            MyLogicalDiagWinBase ret = null;

            bool doReverseOrder = true; // To get the last Win.

            MyForEach<MyBase> forEach; MyForEach<MyBase>.init(out forEach, UserSpace_VS.ChildList(), doReverseOrder);
            for (MyBase child; MyForEach<MyBase>.iterate(out child, ref forEach);) {
                if (!(child is MyLogicalDiagWinBase))  continue;
                ret = (MyLogicalDiagWinBase)child;
                break;
            }

            return ret;
        }



        public static void GetDeviceAndBuildData() {
            // Debug printing is switched on and the previous mode kept, so the banner below prints
            // regardless of the current setting; the mode is restored after the try/catch.
            bool savedDebugMode = DebugStuff.MyDebug.Enable_DebugDPrints("",  "GetDeviceAndBuildData", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP.cs", 1751 );

            try
            {
                int width0, height0;
                int monitor_width0, monitor_height0;
                float scaledDensity0;

                Orientation_isPortrait(out width0, out height0, out monitor_width0, out monitor_height0, out scaledDensity0);

                MyDebug.DPrint(sprintf($"=============================================================================================================================="));
                MyDebug.DPrint(sprintf($"=============================================================================================================================="));
                MyDebug.DPrint(sprintf($"Raw monitor_w:                          {monitor_width0}"));
                MyDebug.DPrint(sprintf($"Raw monitor_h:                          {monitor_height0}"));
                MyDebug.DPrint(sprintf($"=============================================================================================================================="));
                MyDebug.DPrint(sprintf($"=============================================================================================================================="));

                // Monitor_Width and Monitor_Height are set from the visible frame before any
                // device info is read, so they are stored even if a later step throws.
                Monitor_Width = monitor_width0;
                Monitor_Height = monitor_height0;

                var phoneOrTablet = CrossDeviceInfo.Current;

                // The banner choice follows isSmallDevice, which reduces to isPhone, and each
                // variant prints its line ten times.
                if (isSmallDevice())
                {
                    for (int n = 0; n < 10; n++)
                        MyDebug.DPrint(sprintf("========== Small Device ================="));
                }
                else
                {
                    for (int n = 0; n < 10; n++)
                        MyDebug.DPrint(sprintf("========== Tablet Device ================="));
                }

                MyDebug.DPrint(sprintf("=============================================================================================================================="));
                MyDebug.DPrint(sprintf("=============================================================================================================================="));


                MyDebug.DPrint(sprintf("=============================================================================================================================="));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.Id              {0}    ", CrossDeviceInfo.Current?.Id));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.Manufacturer    {0}    ", CrossDeviceInfo.Current?.Manufacturer));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.DeviceName      {0}    ", CrossDeviceInfo.Current?.DeviceName));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.Version         {0}    ", CrossDeviceInfo.Current?.Version));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.VersionNumber   {0}    ", CrossDeviceInfo.Current?.VersionNumber));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.AppVersion      {0}    ", CrossDeviceInfo.Current?.AppVersion));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.AppBuild        {0}    ", CrossDeviceInfo.Current?.AppBuild));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.Platform        {0}    ", CrossDeviceInfo.Current?.Platform));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.Idiom           {0}    ", CrossDeviceInfo.Current?.Idiom));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.IsDevice        {0}    ", CrossDeviceInfo.Current?.IsDevice));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.HasNotch        {0}    ", CrossDeviceInfo.Current?.HasNotch));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.NotchSize       {0}    ", CrossDeviceInfo.Current?.NotchSize));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.SwipeBarSize    {0}    ", CrossDeviceInfo.Current?.SwipeBarSize));

                // When Current is null, the ?. operators yield null, and string concatenation
                // treats null as empty, giving " -- Ver: ".
                CurrentDevice =
                    CrossDeviceInfo.Current?.Manufacturer +
                    " -- Ver: " + CrossDeviceInfo.Current?.Version;

                int notchSize = CrossDeviceInfo.Current.NotchSize;

                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.CanPinch        {0}    ", CrossDeviceInfo.Current?.CanPinch));
                MyDebug.DPrint(sprintf("CrossDeviceInfo.Current.CanSwipe        {0}    ", CrossDeviceInfo.Current?.CanSwipe));

                MyDebug.DPrint(sprintf("=============================================================================================================================="));
                MyDebug.DPrint(sprintf("=============================================================================================================================="));
                MyDebug.DPrint(sprintf("Screen Size:             {0}:{1}", Monitor_Width, Monitor_Height));
                MyDebug.DPrint(sprintf("Window Size:             {0}:{1}", width0, height0));
                MyDebug.DPrint(sprintf("DensityFactor:           {0}", Global.DensityFactor));
                // Only a strictly narrower-than-tall monitor prints Portrait, so equal sides count
                // as Landscape; for example, 1440 by 900 prints Landscape.
                MyDebug.DPrint(sprintf("Current rotation:        {0}", Monitor_Width < Monitor_Height ? "Portrait" : "Landscape"));
                MyDebug.DPrint(sprintf("=============================================================================================================================="));
                MyDebug.DPrint(sprintf("=============================================================================================================================="));

                // Drops the first four characters of compiledTime; a shorter string makes Remove
                // throw, and that exception is caught below.
                string build = "Rev: " + MyForms.Form_About.Rev_and_Build + "  " + compiledTime.Remove(0, 4);

                MyDebug.DPrint(sprintf("{0}", build));


                MyDebug.DPrint(sprintf("=============================================================================================================================="));
                MyDebug.DPrint(sprintf("=============================================================================================================================="));

            } catch ( Exception ex) {
                // Any exception from the try block is logged with its message and stack trace
                // through DPrint_Output and is not rethrown.
                MyDebug.DPrint_Output("------------------- Error ------------- 6.4 -------");
                MyDebug.DPrint_Output("------------------- Error ------------- 6.4 ------- "  + ex.Message );
                MyDebug.DPrint_Output("------------------- Error ------------- 6.4 ------- " + ex.StackTrace);
            }

            // Runs after both the normal path and the catch, restoring the debug print mode saved
            // at the start.
            MyDebug.Restore_DebugDPrints(  "", savedDebugMode , "GetDeviceAndBuildData", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP.cs", 1872);
        }



        /// <summary>
        /// Strips only newline, carriage return, space and tab; other whitespace characters are
        /// kept. For example, "a b\tc\r\n" becomes "abc". Input that fails isValid is returned
        /// unchanged.
        /// </summary>
        public static string  clearWhiteSpace( string s) {
            if (!isValid(s)) return s;
            return s.Replace("\n", "").Replace("\r", "").Replace(" ", "").Replace("\t", "");
        }

    } // End of APP
} // End of EqE_App
