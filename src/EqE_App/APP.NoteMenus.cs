/*
 * Menu handlers that toggle note-drawing modes through APP's shared static flags and then redraw,
 * plus the static state APP keeps in this partial class: mode flags, clipboards, selections,
 * timers and debug switches. The file also holds helper classes for touches, menus, queued tasks
 * and drag state. Most handlers flip one flag, capture and clear Selected_ButtonHold_2, refresh
 * that button and then the topmost page, and return eKeyBehavior.Menus_Off. MyToDo objects enqueue
 * themselves into APP's FIFOs from their constructors, so creating one is what schedules it.
 * DD__DraggedStuff keeps one lazily created get_set slot per kind of dragged item, and clearAll
 * empties them together with the selection rectangle corners.
 */
using DebugStuff;
using System;
using System.Linq;
using System.Text;
using TMA_Cloud;

namespace EqE_App
{
    public static partial class APP
    {
        #region options to reorganize (move) old menus - subset of options available
        /// <summary>
        /// Flips the bracket-bottom-leader mode and then redraws. Every toggling handler below, and
        /// m_DeleteNoteShapes, repeats this same capture, clear and refresh order.
        /// </summary>
        static public eKeyBehavior m_BracketBotLeader(object o)
        {
            doBrackBotLeader = !doBrackBotLeader;

            // Read before clearing: once Selected_ButtonHold_2 is null there is no other handle
            // here to the button that was held, so swapping these two lines would pass null to
            // RefreshMe.
            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            // The second refresh covers the topmost page, so the page and not only the held button
            // is redrawn after the mode change.
            RefreshMe("", getTopmostMyPage(), false);

            // Menus_Off is the result each handler in this region hands back to its caller.
            return eKeyBehavior.Menus_Off;
        }
        /// <summary>
        /// Toggles ellipse mode; because the flag is flipped rather than set, a second call
        /// restores the previous value.
        /// </summary>
        static public eKeyBehavior m_Ellipse(object o)
        {
            doEllipse = !doEllipse;

            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }
        /// <summary>
        /// Same toggle-and-refresh sequence, for the ellipse leader mode.
        /// </summary>
        static public eKeyBehavior m_EllipseLeader(object o)
        {
            doEllipseLeader = !doEllipseLeader;
            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2        = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }
        /// <summary>
        /// Same toggle-and-refresh sequence, for the rectangle leader mode.
        /// </summary>
        static public eKeyBehavior m_RectangleLeader(object o)
        {
            doRectangleLeader = !doRectangleLeader;

            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }
        /// <summary>
        /// Same toggle-and-refresh sequence, for the plain rectangle mode.
        /// </summary>
        static public eKeyBehavior m_Rectangle(object o)
        {
            doRectangle = !doRectangle;

            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }
        /// <summary>
        /// Instead of toggling a flag, this forwards to the editor form's shape-select button
        /// handler with an empty string argument, then runs the same capture, clear and refresh
        /// sequence as the toggles.
        /// </summary>
        static public eKeyBehavior m_DeleteNoteShapes(object o)
        {
            MyForms.Form_Editor.BT_Clk__selectShapeBut("");

            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// Delegates to the editor form's pen button handler with a "menu: " prefix string and does
        /// no refresh of its own.
        /// </summary>
        static public eKeyBehavior m_PenOnly(object o)
        {
            MyForms.Form_Editor.BT_Clk__PenBut("menu: ");
            return eKeyBehavior.Menus_Off;
        }
        /// <summary>
        /// Flips Enable_ShowTouches, which starts false, without any redraw.
        /// </summary>
        static public eKeyBehavior m_showTouches(object o)
        {
            Enable_ShowTouches = !Enable_ShowTouches;
            return eKeyBehavior.Menus_Off;
        }

        static public eKeyBehavior m_HideShowSections(object o)
        {
            return eKeyBehavior.Menus_Off;
        }

        static public eKeyBehavior m_HideShowNoteShapes(object o)
        {
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// The line handlers share one on/off flag, doLine, and differ only in the doLine_type they
        /// write. Because the flag is toggled while the type is overwritten, picking a second style
        /// while line mode is on turns it off: starting with doLine false, m_NoteLine_1 gives true
        /// with eLine_arrow, then m_NoteLine_3 gives false with eLine_dash.
        /// </summary>
        static public eKeyBehavior m_NoteLine_0(object o)
        {
            doLine = !doLine;
            doLine_type = MyBase.eNoteType.eLine;
            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }

        static public eKeyBehavior m_NoteLine_1(object o)
        {

            doLine = !doLine;
            doLine_type = MyBase.eNoteType.eLine_arrow;
            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }
        static public eKeyBehavior m_NoteLine_2(object o)
        {

            doLine = !doLine;
            doLine_type = MyBase.eNoteType.eLine_arrows;
            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }
        static public eKeyBehavior m_NoteLine_3(object o)
        {

            doLine = !doLine;
            doLine_type = MyBase.eNoteType.eLine_dash;
            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }

        static public eKeyBehavior m_NoteLine_4(object o)
        {

            doLine = !doLine;
            doLine_type = MyBase.eNoteType.eLine_dash_arrow;
            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);
            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }

        static public eKeyBehavior m_NoteLine_5(object o)
        {

            doLine = !doLine;
            doLine_type = MyBase.eNoteType.eLine_dash_arrows;
            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }
        /// <summary>
        /// arc1 selects eLine_arc and arc2 selects eLine_arc1, so each menu suffix is one ahead of
        /// the enum name it writes.
        /// </summary>
        static public eKeyBehavior m_NoteLine_arc1(object o)
        {

            doLine = !doLine;
            doLine_type = MyBase.eNoteType.eLine_arc;
            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }
        static public eKeyBehavior m_NoteLine_arc2(object o)
        {

            doLine = !doLine;
            doLine_type = MyBase.eNoteType.eLine_arc1;
            var b = Selected_ButtonHold_2;
            Selected_ButtonHold_2 = null;
            RefreshMe("", b, false);

            RefreshMe("", getTopmostMyPage(), false);
            return eKeyBehavior.Menus_Off;
        }
        //***********************  Testing ***********
        static public string msg2 = "";
        static public int page_test = 1;
        static public bool skip_redraw = false;
        //***********************  Testing ***********
        #endregion
        public static __doThisFirst doThisFirst = new __doThisFirst();

        /// <summary>
        /// Record of one touch event: the view it hit, its point, a scale factor, the action kind,
        /// a debug name and a creation time from MyClk.CurrentRunTime().
        /// </summary>
        public class TouchInfo
        {
            /// <summary>
            /// The numeric values are explicit, 0 through 9, so an eAct converted to or from int
            /// keeps its meaning even if members are reordered.
            /// </summary>
            public enum eAct { Up = 0, Down = 1, Panning = 2, DblClk = 3, RightUp = 4, CtrlUp = 5, ShiftedUp = 6, ShiftedDown = 7, ShiftedPanning = 8, Pinched = 9 };
            public MyView_Stk stk_view;
            public MyPoint    pt;
            public float      scaler;
            public eAct       eDoThis;
            public string     debugName;
            public long       createTime;

            /// <summary>
            /// The compiler fills in the three caller-info parameters at each call site, so the
            /// debug line below names the code that created the touch rather than this constructor.
            /// _scaler defaults to 1.0f for touches that carry no scale.
            /// </summary>
            public TouchInfo(string indent, MyView_Stk stk, MyPoint p, string name, eAct act, float _scaler = 1.0f,
                [System.Runtime.CompilerServices.CallerMemberName] string memberName     = "",
                [System.Runtime.CompilerServices.CallerFilePath]   string sourceFilePath = "",
                [System.Runtime.CompilerServices.CallerLineNumber] int    sourceLineNumber = 0)
            {
                stk_view     = stk;
                pt           = p;
                debugName    = name;
                eDoThis      = act;
                scaler       = _scaler;
                // Stamped at construction, so createTime records when this TouchInfo was built.
                createTime   = MyClk.CurrentRunTime();

                MyDebug.DPrint(DebugStuff.Global.sprintf("{0}TouchInfo::add {1}    at pt: {2}", indent, act.ToString(), pt.ToString()), false, memberName, sourceFilePath, sourceLineNumber);
            }
            public string ToString()
            {
                // Joins the view's named pointer from Dynamics.NamedPtr, the point and the action,
                // with two spaces between each part.
                return (Dynamics.NamedPtr(stk_view) + "  " + pt.ToString() + "  " +  eDoThis.ToString());
            }
        }

        public static object lastControl = null;
        static private MyQueue<string> __keyTouchAnnotate_list = new MyQueue<string>();
        /// <summary>
        /// Set once from DateTime.UtcNow when APP's static fields are initialized.
        /// </summary>
        public static DateTime annotate_timer = DateTime.UtcNow;

        /// <summary>
        /// Mode flags for selection, shapes, brackets, lines and forced gestures; all start false.
        /// </summary>
        static private bool _____doSelectShape = false;
        static public bool ___doHideShapes = false;
        static private bool ___doBrackTop = false;
        static private bool ___doBrackBot = false;
        static private bool ___doLineBot = false;
        static private bool ___doBrackTopLeader = false;
        static private bool ___doBrackBotLeader = false;
        static private bool ___doEllipse = false;
        static private bool ___doEllipseLeader = false;
        static private bool ___doRectangleLeader = false;
        static private bool ___doRectangle = false;
        static private bool ___doLine = false;
        static private bool ___doForcedPalm = false;
        static private bool ___doForcedPan = false;
        static private bool ___doForcedScrollHorz = false;

        /// <summary>
        /// Flags for rename, copy and delete file operations, each false at start.
        /// </summary>
        static private bool ___doFS_Rename = false;
        static private bool ___doFS_Copy = false;
        static private bool ___doFS_Delete = false;

        static private bool ___doForcedScrolling = false;
        static private bool ___doShift = false;
        static private bool ___penOnly = false;

        static public int Sync_Cloud_Cntr = 0;

        static public bool DoSplashScreenOnce = true;

        /// <summary>
        /// Clipboard buffers hold XML text, one per kind of content, and start as empty strings;
        /// ClipBoard_Shapes_pts is a separate point list kept alongside the shapes XML.
        /// </summary>
        static public string ___ClipBoard_xml = "";
        static public string ___ClpBrd_forLatePaste_xml = "";
        static public string ___ClipBoard_Cmt_xml = "";
        static public string ___ClipBoard_eqRow_xml = "";
        static public string ___ClipBoard_multiRow_xml       = "";
        static public string ___ClipBoard_Drawing_xml = "";
        static public MyLinkedList<MyPoint> ClipBoard_Shapes_pts = new MyLinkedList<MyPoint>("");
        static public string ___ClipBoard_Shapes_xml = "";
        // eqRow tools
        static public MyView_Stk? ___Selected_ListRow_Contacts;
        /// <summary>
        /// None of these selection slots is initialized, so each starts null.
        /// </summary>
        static public MyView_Stk? ___Selected_ListRow_Orgs;
        static public MyView_Stk? ___Selected_ListRow_Other_1;
        static public MyView_Stk? ___Selected_ListRow_Other_2;
        static public MyView_Stk? ___Selected_ListRow_Other_3;

        /// <summary>
        /// Held-button slots, all explicitly null at start.
        /// </summary>
        static public MyView_Stk? ___Selected_ButtonHold = null;
        static public MyView_Stk? ___Selected_ButtonHold_1 = null;
        static public MyView_Stk? ___Selected_ButtonHold_2 = null;
        static public MyView_Stk? ___Selected_ButtonHold_3 = null;

        static public MyPage? RowsCopiedFrom_page = null;

        static private Object? _______New_ActiveNode = null;
        static private MyView_Stk? ActiveEq = null;
        static private MyView_Stk? New_ActiveEq = null;

        static public MyBase? LineMode_FirstCell = null;
        static public MyBase? LineMode_SecondCell = null;

        static private MyView_Stk? CurrentActiveView = null;

        static public string CurrentTypedStr = "";

        static public bool StopDrawingTest = false;
        /**********************/
        static MyBase? ___CurrentKeyHighlighted = null;
        static MyBase? ___CurrentKeyHighlighted_1 = null;

        static public bool Rect_MouseMoving_right = true;
        static public bool Rect_MouseMoving_down = true;

        private static bool doResizeOnce = true;
        public static bool doInitOnce = true;
        public static bool doThisOnce = true;
        public static bool MainStarted = false;
        /// <summary>
        /// With these values the 250 ms repeat interval allows four repeats per second, while the
        /// 800 ms highlight interval spans more than three repeat intervals.
        /// </summary>
        static private Int64 keyHightlightInterval_ms = 800;
        static private Int64 keyRepeatInterval_ms     = 250;

        /// <summary>
        /// Timer periods are 500, 100, 250, 10 and 500 ms; the task timer is the shortest at 10 ms,
        /// up to 100 ticks a second.
        /// </summary>
        static private int ProgressTimerInterval_ms = 500;
        public static int StartupTimerInterval_ms = 100;
        static private int BG__TimerInterval_ms = 250;
        public static int TaskTimerInterval_ms = 10;
        static private int CursorTimerInterval_ms = 500;

        private static MyPoint __myAppRelativePt = new MyPoint();
        static public MyForms.MyControl_Panel? Spinner = null;

        static public bool BackgoundStartup = true;
        /// <summary>
        /// Each scheduled time starts as default(DateTime), which is DateTime.MinValue, so it is
        /// earlier than any real clock reading and compares as already past on its first check.
        /// </summary>
        public static DateTime nextPendingSaveTime  = new DateTime();
        public static DateTime nextShareFileCheckTime= new DateTime();
        public static DateTime nextPingToSendTime   = new DateTime();
        public static DateTime nextRefreshTime      = new DateTime();
        /// <summary>
        /// Starts from the kNumSec_AutoSave constant; because this is a non-readonly static, it can
        /// be changed at run time.
        /// </summary>
        public static int AutoSaveSecs = kNumSec_AutoSave;
        public static bool InMainThread = false;
        static public string kMainThreadPrefix = "s:";
        static private bool doBGNameOnce = true;
        static public int idleTickCnt = 0;
        static public int idleTickCnt_last = 0;

        static private int my_tick_cnt = 0;

        public static bool waitForStartupTimer = true;
        public static bool InitTimerAsync_ONCE = true;
        public static int DD__TimeStopped_delta__last = -1;
        public static int kDelta_TargetAquired_sec = 1;
        private static bool kNotShifted = false;
        /**********************/
        public static bool isMonitor = false;
        public static string hw_platform = "";
        public static bool do_hw_platform_once = true;

        /// <summary>
        /// Storage permission starts as true, and the keyboard values start false or 0.
        /// </summary>
        public static bool HaveStoragePermission    = true;
        public static bool DontDisplayPredictive    = false;
        public static bool DontDisplayNonQwerty     = false;
        public static int Qwerty_Height             = 0;
        public static bool DoingKeyboardCalc = false;

        /// <summary>
        /// Debug switches. Most take their starting value from F rather than a literal, so they
        /// share one source for it; the few set to true or false are fixed independently.
        /// </summary>
        public static bool kALL_DEBUG_OFF = false;
        public static bool ___draw_every_box = F;
        public static Object? DoingRotated_Text = null;
        public static bool ___Debug_NoteShapes   = F;
        public static bool ___Debug_AddChild     = F;
        public static bool ___Debug_Cursor       = F;
        public static bool ___Debug_CursorBlink  = F;
        public static bool ___Debug_CursorNext   = F;

        public static string TestPath                 = "none";
        public static bool ____Debug_fromXml          = F;
        public static bool ____Debug_getXml           = F;
        public static bool ___Debug_Dump_Nodes        = true;
        public static bool ___Debug_Dump_GB_Rz_Bars   = F;
        public static bool ______Debug_Allow_DebugCalcs     = F;
        public static bool ___Debug_doCalcSizeLayout_whereFrom  = F;
        public static bool ___Debug_Allow_DebugCalcs_Override    = F;

        //SPECIAL - use these with dump_nodes!!
        public static bool ___Debug_ShowLoc         = F;
        public static bool ___Debug_ShowSetSizeForms = F;
        public static bool ___Debug_ShowSetSize_w_nodes = F; 
        public static bool ___Debug_ShowSetSize_h_nodes = F; 
        public static bool ___Debug_ShowSetSize_h = F; 
        public static bool ___Debug_ShowSetSize_w = F; 
        public static bool ___Debug_ShowLoc_x       = F; 
        public static bool ___Debug_ShowLoc_nodes   = F; 
        public static bool ___Debug_ShowLoc_y       = F; 
        private static bool ___Auto_Close_Menu             = true;
        public static bool ___Debug_FixedSizes        = F;
        public static bool ___Debug_Steps             = F;
        public static bool ___Debug_Equation          = F;
        public static bool Debug_LiveShare            = F;
        public static bool ___Debug_FreeDraw          = F;
        public static bool ___Debug_Paint_Verbose     = F;
        public static bool ______Debug_Paint                = F;
        public static bool ______Debug_Paint_Minimal = F;
        public static bool ___Debug_Refresh           = F;
        public static bool ___Debug_BitmapCache       = F;
        public static bool ___Debug_Highlights        = F;
        public static bool ___Debug_Paint_Minimal_1   = F;
        public static bool ___Debug_Paint_TestLines   = F;
        public static bool ___Debug_ShapeCursor       = F;
        public static bool ___Debug_DrawGrid          = F;
        public static bool Debug_FontsAtInsert       = F;
        public static bool __Debug_FontDefs           = F;
        public static bool __Debug_ShowFontSize       = F;
        public static bool ___Debug_calcSizeLayout_Page  = F;
        public static bool __OutputRealTime           = F;
        public static bool Debug_HTTP_Verbose         = F;
        private static bool __SkipDrawLines = false;
        public static bool __DoingPDF            = F;

        public static bool Enable_ShowTouches = false;
        public static bool Debug_Special = false;
        public static bool Debug_Admin       = F;
        public static bool Debug_Clipboards   = true;

        public static bool Debug_ProtectNestedJiras = F;
        public static bool ___Debug_SendJiraOnAssert         = F;
        public static bool ___PerformanceMode         = F;
        public static bool __Debug_AllowNoTrim        = F;
        public static bool ___Debug_whereFrom         = F;
        public static bool ___Debug_DumpAtPaint       = false;
        public static bool testing                    = false;
        public static bool InFullScreenMode                    = false;
        /********************************************************************/
        private static bool __forceToPortrait = false;
        #region maui_testing
        /// <summary>
        /// Starts at 0 and is a long, the same type that MyClk.CurrentRunTime() values are stored
        /// in elsewhere in this file.
        /// </summary>
        static private long lastTimeUpdated = 0;
        public static string CurrentDevice = " ";
        public static bool DrawScreenShot = false;
        public static bool Restarting = false;
        #endregion //maui_testing
       
        /********************************************************************/
        public static bool GotWindowSize = false;

        public static bool isHomePageOn   = false;

        /// <summary>
        /// Its constructor only writes "First print" to the console; because the static doThisFirst
        /// field holds an instance, the line appears when APP's static fields are initialized.
        /// </summary>
        public class __doThisFirst
        {
            public __doThisFirst()
            {
                MyDebug.myConsoleWrite("First print");
            }
        }

        /// <summary>
        /// Named list type for menu items; the base list is given an empty name string.
        /// </summary>
        public class MyMLL : MyLinkedList<MyMenuItem>
        {
            public MyMLL() : base("") { }
        }
        static public int CurRotDegrees = 0;
        /// <summary>
        /// Describes one menu: a name, an instance number, a lazily created item list and the
        /// dialog that shows it.
        /// </summary>
        public class MenuStruct
        {
            /// <summary>
            /// Shared counter starting at 1, so the first MenuStruct gets instance 1 and the second
            /// gets 2; numbers are not reused.
            /// </summary>
            static private int idx = 1;

            public bool isHelpMenu = false; 
            private int myInstance = 0;
            public string myName = "";
            private MyMLL? ___MenuList = null;
            public MyMenuDialog? MenuList_TopDialog = null;

            public MenuStruct(string name)
            {
                myName     = name;
                myInstance = idx++;
            }
            public string NamedPtr
            {
                get
                {
                    // For a menu named File that is instance 3, this gives Menu_3__File.
                    return DebugStuff.Global.sprintf("Menu_{0}__{1}", myInstance.ToString(), myName);
                }
            }
            public MyMLL MenuList
            {
                get
                {
                    // Created on first read, so callers always get a list rather than null, and
                    // menus that are never read allocate none.
                    if (___MenuList == null ) { ___MenuList = new MyMLL(); }
                    return ___MenuList;
                }
            }
            public bool isMyDiagVisible()
            {
                bool rc = false;
                // False when no dialog has been attached; otherwise whatever the dialog reports.
                if ( MenuList_TopDialog != null) { rc = MenuList_TopDialog.isVisible(); }
                return rc;
            }
            public string ToString()
            {
                return NamedPtr;
            }
        }



        /// <summary>
        ///  START UP TASKS
        /// </summary>
        public class MyToDo
        {
            /// <summary>
            /// Static counter read by the td_number initializer. Field initializers run before
            /// either constructor body, so the first MyToDo is numbered 0 and the next 1.
            /// </summary>
            private static int td_instance = 0;
            public eToDo _myToDo;
            public eBG__ToDo _myBG__ToDo;
            private int td_number = td_instance++;

            public string _myMethodStr = "";
            public uint _myUint;
            /// <summary>
            /// Optional callbacks; ToString names several of them when they are non-null.
            /// </summary>
            public Func<string, bool> _myOKMethod;
            public Func<string, bool> _myCancelMethod;
            public Func<string, bool> _mySuccessMethod;
            public Func<string, MyForms.MyFormType, bool> _mySuccessMethod_1;
            public Func<string, MyForms.MyFormType, bool> _myFailMethod_1;
            public Func<string, string, bool> _myFailMethod;
            public Func<string, MyPoint, long, bool, bool, bool> _myMouseAction;
            public Func<string, object, MyPoint, bool> _myMouseAction_obj;
            public Func<string, int, bool> _myMouseAction_int;
            public string _myIndent = "";
            public string _myWhereFrom;
            public MyBase? _myBase;
            public MyStack? _myRow;
            public MyFileEntry? _myFileEntry;
            public MyFileInfo? _myFileInfo;
            public MyForms.MyFormType _myFormType;
            public MyForms.MyControl_TextBox? _myTB;
            public MyForms.Form_Picker.eDoing _myDoing;
            public eToDo _myToDo_toDo;
            public MenuStruct? _myMenu;
            public MyMenuItem? _myMenuItem;
            public MyPoint? _myPoint;
            public object? _myObject;
            public MyArrayList<string> _myStrList;
            public MyLinkedList<MyBase>? _myBaseList;
            public MyLinkedList<MyLinkedList<MyBase>>? _myNestedList;
            public long _myT;
            public string _myString;
            public string _myString_1;
            private bool ___myB;
            /// <summary>
            /// Property wrapper over ___myB; reads and writes go straight through.
            /// </summary>
            public bool _myB { get { return ___myB; } set { ___myB = value; } }
            public bool _myB1;
            public int _myInt;
            public long _myLongVar;
            public MyForms.eForms _myBackForm;
            public MyForms.eForms _myForm;
            public MyForms.MyControl_ListView? _myList;
            /// <summary>
            /// Run-time stamp set by both constructors and used by ToString to show the elapsed
            /// time.
            /// </summary>
            public long CreatedAt = 0;
            /// <summary>
            /// Background variant: records the task kind and appends itself straight to
            /// APP.BG__ToDoSync_FIFO, with no debug print. Because it is queued inside the
            /// constructor, any fields the caller sets after new, including through an object
            /// initializer, are assigned after the task is already in the queue.
            /// </summary>
            public MyToDo(string indent, eBG__ToDo td)
            {
                _myIndent = indent;
                CreatedAt = MyClk.CurrentRunTime();
                _myBG__ToDo = td;
                APP.BG__ToDoSync_FIFO.Add(this);
            }
            public MyToDo(string indent, eToDo td, bool doPrint = true)
            {
                _myIndent = indent;
                CreatedAt = MyClk.CurrentRunTime();
                _myToDo = td;
                APP.ToDoSync_FIFO__Add(this);
                if (doPrint) ToDo_DebugPrint();
            }
            /// <summary>
            /// Applies the same filter as the overload below, but reports the call site passed in
            /// as m, s and n.
            /// </summary>
            public void ToDo_DebugPrint(string m, string s, int n)
            {
                if((_myToDo       != APP.eToDo.eBM_mouse             && //ignored-ToDos
                      _myToDo       != APP.eToDo.eScrollWheel          &&
                      _myToDo       != APP.eToDo.eAutoSaveFile_Local   &&
                      _myToDo       != APP.eToDo.eRefreshMB             ) || //verbose-ToDos requiring specific debug flag on
                     (_myToDo       == APP.eToDo.eRefreshMB &&    APP.Debug_Refresh
                  &&  _myToDo        != APP.eToDo.eRedrawRow) ||   (_myToDo == APP.eToDo.eRedrawRow && APP.Debug_Refresh))
                {
                    MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0}-ToDoSync_FIFO[{1}]   {2}", _myIndent, APP.ToDoSync_FIFO.Count, ToString()), false, m, s, n);
                }
            }
            public void ToDo_DebugPrint()
            {
                // eBM_mouse, eScrollWheel and eAutoSaveFile_Local are never logged. eRefreshMB is
                // logged only when APP.Debug_Refresh is set, and every other kind, eRedrawRow
                // included, is always logged.
                if((_myToDo       != APP.eToDo.eBM_mouse             && //ignored-ToDos
                      _myToDo       != APP.eToDo.eScrollWheel          &&
                      _myToDo       != APP.eToDo.eAutoSaveFile_Local   &&
                      _myToDo       != APP.eToDo.eRefreshMB             ) || //verbose-ToDos requiring specific debug flag on
                     (_myToDo       == APP.eToDo.eRefreshMB &&    APP.Debug_Refresh
                  &&  _myToDo        != APP.eToDo.eRedrawRow) ||   (_myToDo == APP.eToDo.eRedrawRow && APP.Debug_Refresh))
                {
                    // Passes fixed caller details instead of the real call site, so the logged
                    // location is the same for every caller.
                    MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0}-ToDoSync_FIFO[{1}]   {2}", _myIndent, APP.ToDoSync_FIFO.Count, ToString()), false, "ToDo_DebugPrint", "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_Select.cs", 1413);
                }
            }
            public string namedPtr
            {
                // td_number is unique per instance, so this AddLeading_Hex label tells tasks apart
                // in logs.
                get { return DebugStuff.Global.AddLeading_Hex("ToDo", this.td_number); }
            }
            public string ToString()
            {
                StringBuilder? sb = new StringBuilder();
                sb.Append(namedPtr);
                sb.Append("   since created: ");
                // SinceLast takes its argument by ref, so a copy is passed and CreatedAt stays
                // unchanged however often ToString runs.
                var s = CreatedAt;
                sb.AppendFormat(MyClk.SinceLast(ref s));
                // From here on, only fields holding non-default values are appended, each followed
                // by a comma, so the output grows with what the task carries.
                if (_myToDo != APP.eToDo.none) { sb.AppendFormat("             _myToDo: {0}, ", _myToDo.ToString()); }
                if (_myBG__ToDo != APP.eBG__ToDo.none) { sb.AppendFormat("         _myBG__ToDo: {0}, ", _myBG__ToDo.ToString()); }
                if (APP.isValid(_myMethodStr)) { sb.AppendFormat("        _myMethodStr: {0}, ", _myMethodStr.ToString()); }

                if (_myOKMethod != null) { sb.AppendFormat("         _myOKMethod     , "); }
                if (_myCancelMethod != null) { sb.AppendFormat("     _myCancelMethod     , "); }
                if (_mySuccessMethod != null) { sb.AppendFormat("    _mySuccessMethod     , "); }
                if (_myFailMethod != null) { sb.AppendFormat("       _myFailMethod     , "); }
                if (_myFailMethod_1 != null) { sb.AppendFormat("     _myFailMethod_1     , "); }

                if (_myBase != null) { sb.AppendFormat("             _myBase: {0}, ", _myBase.namedPtr); }
                if (_myFileInfo != null) { sb.AppendFormat("         _myFileInfo: {0}, ", _myFileInfo.ToString()); }
                if (_myFormType != null) { sb.AppendFormat("         _myFormType: {0}, ", _myFormType.NamedPtr); }
                if (_myFileEntry != null) { sb.AppendFormat("        _myFileEntry: {0}, ", _myFileEntry.ToString()); }
                if (_myMenu != null) { sb.AppendFormat("             _myMenu: {0}, ", _myMenu.ToString()); }
                if (_myMenuItem != null) { sb.AppendFormat("         _myMenuItem: {0}, ", _myMenuItem.ToString()); }
                if (_myPoint != null) { sb.AppendFormat("            _myPoint: {0}, ", _myPoint.ToString()); }
                if (_myMouseAction != null) { sb.AppendFormat("      _myMouseAction  {0}, ", _myMouseAction.Method.Name); }
                if (_myMouseAction_int != null) { sb.AppendFormat("  _myMouseAction_int  {0}, ", _myMouseAction_int.Method.Name); }

                if (APP.isValid(_myStrList, 1)) { sb.AppendFormat("          _myStrList: {0}, ", _myStrList.ToString()); }
                if (_myInt != 0) { sb.AppendFormat("              _myInt: {0}, ", _myInt.ToString()); }
                if (_myUint != 0) { sb.AppendFormat("             _myUint: {0}, ", _myUint.ToString()); }
                if (this._myB) { sb.AppendFormat("                _myB: {0}, ", this._myB.ToString()); }
                if (this._myB1) { sb.AppendFormat("               _myB1: {0}, ", this._myB1.ToString()); }
                if (APP.isValid(_myIndent)) { sb.AppendFormat("           _myIndent: {0}, ", _myIndent.ToString()); }
                if (_myLongVar != 0) { sb.AppendFormat("          _myLongVar: {0}, ", _myLongVar.ToString()); }
                if (_myList != null) { sb.AppendFormat("             _myList: {0}, ", _myList.ToString()); }
                if (_myForm != MyForms.eForms.none) { sb.AppendFormat("             _myForm: {0}, ", _myForm.ToString()); }
                if (APP.isValid(_myWhereFrom)) { sb.AppendFormat("        _myWhereFrom: {0}, ", _myWhereFrom.ToString()); }
                return sb.ToString();
            }
            /// <summary>
            /// Appends an undo snapshot to the page that owns _myBase, or to the topmost page when
            /// no base is set. If _myBase has no page, the ?. chain stops and nothing is appended;
            /// there is no fallback to the topmost page in that case.
            /// </summary>
            public void Edits(string indent)
            {
                if (_myBase != null)
                    _myBase?.Get_myPage(false)?.Page_UndoXmlList_Append(indent);
                else
                    APP.getTopmostMyPage()?.Page_UndoXmlList_Append(indent);
            }
        }

        /// <summary>
        /// Holds the items currently being dragged or resized, one static slot per kind, so the
        /// whole app shares a single drag state.
        /// </summary>
        public class DD__DraggedStuff
        {
            /// <summary>
            /// Left null until first use. The ___DraggedPage property creates the get_set wrapper
            /// on demand, and every slot below follows the same pattern.
            /// </summary>
            static get_set<MyLogicalDiagBase> __DraggedPage;
            static get_set<MyLogicalDiagBase> ___DraggedPage
            {
                get
                {
                    if (__DraggedPage == null) { __DraggedPage = new get_set<MyLogicalDiagBase>(); }
                    return __DraggedPage;
                }
            }
            /// <summary>
            /// Read-only view of the slot; changes go through setDraggedPage, which passes the
            /// indent string on to get_set.set.
            /// </summary>
            static public MyLogicalDiagBase? DraggedPage
            {
                get { return ___DraggedPage.get; }
            }
            static public MyLogicalDiagBase? setDraggedPage(string indent, MyLogicalDiagBase? t )
            {
                return ___DraggedPage.set(indent, t);
            }

            static get_set<MyRowNoteResizeBut> __RowNoteResizeBut;
            static get_set<MyRowNoteResizeBut> ___RowNoteResizeBut
            {
                get
                {
                    if (__RowNoteResizeBut == null) { __RowNoteResizeBut = new get_set<MyRowNoteResizeBut>(); }
                    return __RowNoteResizeBut;
                }
            }
            static public MyRowNoteResizeBut? RowNoteResizeBut
            {
                get { return ___RowNoteResizeBut.get; }
            }
            static public MyRowNoteResizeBut? setRowNoteResizeBut(string indent, MyRowNoteResizeBut? t )
            {
                return ___RowNoteResizeBut.set(indent, t);
            }

            
            static get_set<MyResizeButton> __ResizeBut;
            static get_set<MyResizeButton> ___ResizeBut
            {
                get
                {
                    if (__ResizeBut == null) { __ResizeBut = new get_set<MyResizeButton>(); }
                    return __ResizeBut;
                }
            }
            static public MyResizeButton? ResizeBut
            {
                get { return ___ResizeBut.get; }
            }
            static public MyResizeButton? setResizeBut(string indent, MyResizeButton? t )
            {
                return ___ResizeBut.set(indent, t);
            }
            
            static get_set<MyDragButton> __DragBut;
            static get_set<MyDragButton> ___DragBut
            {
                get
                {
                    if (__DragBut == null) { __DragBut = new get_set<MyDragButton>(); }
                    return __DragBut;
                }
            }
            static public MyDragButton? DragBut
            {
                get { return ___DragBut.get; }
            }
            static public MyDragButton? setDragBut(string indent, MyDragButton? t )
            {
                return ___DragBut.set(indent, t);
            }

            static get_set<MyDrawing> __Drawing;
            static get_set<MyDrawing> ___Drawing
            {
                get
                {
                    if (__Drawing == null) { __Drawing = new get_set<MyDrawing>(); }
                    return __Drawing;
                }
            }
            static public MyDrawing? Drawing
            {
                get { return ___Drawing.get; }
            }
            static public MyDrawing? setDrawing(string indent, MyDrawing? t )
            {
                return ___Drawing.set(indent, t);
            }
            
            static get_set<MyCell> __DrawingCell;
            static get_set<MyCell> ___DrawingCell
            {
                get
                {
                    if (__DrawingCell == null) { __DrawingCell = new get_set<MyCell>(); }
                    return __DrawingCell;
                }
            }
            static public MyCell? DrawingCell
            {
                get { return ___DrawingCell.get; }
            }
            static public MyCell? setDrawingCell(string indent, MyCell? t )
            {
                return ___DrawingCell.set(indent, t);
            }

            static public void clearAll(string indent)
            {
                // drag page 
                if (DraggedPage != null)
                {
                    // The page's saved original location and rectangle are cleared before the page
                    // itself is dropped, because after setDraggedPage(null) the DraggedPage
                    // property no longer reaches it.
                    DraggedPage.setmyOriginalLoc(indent, null);
                    DraggedPage.setmyOriginalRect(indent, null);
                    setDraggedPage(indent, null);
                }
                // Each remaining slot is reset only when it holds something, so calling clearAll
                // with nothing dragged makes no set calls for these slots.
                if ( RowNoteResizeBut != null) { setRowNoteResizeBut(indent, null); }

                if (ResizeBut != null) { setResizeBut(indent, null); }

                if (DragBut != null) { setDragBut(indent, null); }

                if (Drawing != null) { setDrawing(indent, null); }

                if (DrawingCell != null) { setDrawingCell(indent, null); }
                // The selection rectangle corners are cleared on every call, whether or not
                // anything was being dragged.
                APP.setselectionRect_TopLt(indent, null);
                APP.setselectionRect_BotRt(indent, null);
            }
        }

        public partial class DD__EquationInfo
        {
            /// <summary>
            /// Label for this instance, stored exactly as given to the constructor.
            /// </summary>
            public string debug_name;


            /// <summary>
            /// Per-instance get_set slots, one per kind of element; the constructor here creates
            /// none of them.
            /// </summary>
            private get_set<MyLogicalDiagWinBase> __LogDiag;
            private get_set<MyDrawing> __Drawing;
            private get_set<MyEqRow> __EqRow;
            private get_set<MyEqRowCmt> __RowCmt;
            private get_set<MyEqRowDrw> __RowDrw;
            private get_set<MyComment> __Comment;
            private get_set<MyPage> __Page;
            private get_set<MyCell> __Cell;
            
            public DD__EquationInfo(string name)
            {
                debug_name = name;
            }
            /// <summary>
            /// Both outputs start false and change only when theRow and Cell are both non-null. A
            /// Cell.myIndex of 1 sets onLeft, 3 sets onRight, and any other index, such as 2,
            /// leaves both false.
            /// </summary>
            public bool getSides(string indent, out bool onLeft, out bool onRight)
            {
                bool rc = false;
                onLeft = false;
                onRight = false;
                if (theRow != null && Cell != null)
                {
                    int idx = Cell.myIndex;
                    if (idx == 1) { onLeft = true; }
                    if (idx == 3) { onRight = true; }
                }
                return rc;
            }
        }
    }
}
