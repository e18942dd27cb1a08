/*
 * Holds the static state that the parts of the partial class APP share, and does no work of its
 * own. Most of the first region is get_set<T> stores behind properties declared in other parts.
 * The rest is plain static fields for start-up and timers, forms and tool tips, and editing, drag
 * and drop and selection. Any code in the process can reach the public fields directly. The nested
 * DD__EquationInfo holds its own per-instance stores in the same get_set style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace EqE_App
{
    /// <summary>
    /// The stores behind APP's properties and the plain state the other parts share.
    /// </summary>
    public static partial class APP
    {
        #region stores of the properties declared in the other parts
        /// <summary>
        /// Each get_set store here backs a property declared in another part of APP, so code
        /// elsewhere reads and writes through that property rather than touching the store.
        /// </summary>
        private static get_set<MyBase> this___ActiveNode;
        /// <summary>
        /// Several bool stores are declared together; each is a separate get_set&lt;bool&gt;
        /// instance, not a shared one.
        /// </summary>
        private static get_set<bool> this___AfterDoneWithInitialization, this___BlinkCursor_On, this___Initialized,
            this___PauseCursorBlink, this___StartupPauseCursorBlink, this___didSomething_inTimer, this___isCursorEnabled,
            this___isCursorOn, this___DD__IgnoreTouchUp, this___Forms_MouseHover_IgnoreNextHoverToolTip;
        private static get_set<MyTip_KeyPred> this___DD__KeyPred_Diag;
        /// <summary>
        /// These point stores keep drag, touch, tool tip and selection-rectangle positions as
        /// MyPoint values between events.
        /// </summary>
        private static get_set<MyPoint> this___DD__KeyPred_OrigDownPt, this___DD__KeyPred_OrigTopLeft, this___DD__VM_OrigDown_rawPt,
            this___DD__VM_OrigTopLeft_raw, this___DD__VM_OrigVirtualDownPt, this___LastPanTouch_Pt, this___MouseTT_atPt,
            this___ShowTouchPt, this___selectionRect_BotRt, this___selectionRect_TopLt;
        private static get_set<eDD__KeyPred> this___DD__KeyPred_State;
        private static get_set<MyEqRowCmt> this___DD__Target_EqRowCmt, this___Selected_EqRowCmt;
        /// <summary>
        /// Both long stores hold tick or time counts, so they are declared as long rather than int.
        /// </summary>
        private static get_set<long> this___DD__TouchHoldDownOccurred_at, this___Forms_Hover_atTicks;
        private static get_set<MyTip_VirtualMouse> this___DD__VM_Diag;
        private static get_set<eDD__VirtualMouse> this___DD__VM_State;
        private static get_set<eDD_VM_whichPoint> this___DD__VM_whichPoint;
        private static get_set<object> this___Forms_Hover_Control;
        private static get_set<MyRectangle> this___Rect_BR_Button, this___Rect_MouseMove, this___Rect_TL_Button, this___lastRect_MouseMove;
        private static get_set<MyCell> this___Selected_Cell;
        private static get_set<MyDrawing> this___Selected_Drawing;
        private static get_set<MyEqRow> this___Selected_EqRow;
        private static get_set<MyComment> this___Selected_MyComment;
        private static get_set<MyTextBox> this___Selected_MyTextBox;
        private static get_set<MyStack> this___Selected_Stack;
        private static get_set<MyTextField> this___Selected_TextField;
        private static get_set<eShowTouchType> this___ShowTouchPt_mod;

        /// <summary>
        /// There are two separate to-do queues, one for the sync path and one prefixed BG__, and
        /// they share no items.
        /// </summary>
        private static MyQueue<MyToDo> ___ToDoSync_FIFO, ___BG__ToDoSync_FIFO;
        private static MyLinkedList<MyView_Stk_Page> ___MainPageList;
        private static MySize ___MyCurrentWindowSize;
        private static MyArrayList<MyBase> ___Pressed_List;
        private static MyLinkedList<MyDialogBase> ___RefreshList;
        private static MyRectangle ___ScreenSize_Rect;
        private static MyLinkedList<MyBase> ___Selected_Row_List, ___Selected_Row_List_forHighlight;
        private static MyView_Stk ___UserSpace_VS;
        /// <summary>
        /// There are two DD__EquationInfo slots, one for the drag source and one for the drag
        /// target, each with its own set of stores.
        /// </summary>
        private static DD__EquationInfo ____DD__Source, ____DD__Target_Info;
        private static string ___center, ___color, ___vert;
        private static MyMainWindow ___myMainWindow;
        private static System.Timers.Timer ___myProgTimer;
        private static MyProject __theMain;
        private static MyEqRowDrw __this___Selected_EqRowDrw;
        private static int ___CurrentPageIdx;
        private static eDD__State ___DD__State;
        private static eDD__StateDraggable ___DD__StateDraggable;
        private static bool ___InsertRowIntoComment, __Drd__hasMouse;
        /// <summary>
        /// The saved window and monitor sizes are kept apart from the public Monitor_Width and
        /// Monitor_Height, so a saved value can differ from the current one.
        /// </summary>
        private static int _saved_Width, _saved_Height, _saved_Monitor_Width, _saved_Monitor_Height;
        /// <summary>
        /// These are public plain fields, not get_set stores, so any code assigns them directly
        /// with no property in between.
        /// </summary>
        public static MyBase ___LB_down, ___DD__DownOnThisNode;
        public static object ___KeyStuff_Presses;
        #endregion

        public partial class DD__EquationInfo
        {
            private get_set<MyCell> this___Cell;
            private get_set<MyComment> this___Comment;
            private get_set<MyDrawing> this___Drawing;
            private get_set<MyEqRow> this___EqRow;
            private get_set<MyLogicalDiagWinBase> this___LogDiag;
            private get_set<MyPage> this___Page;
            private get_set<MyEqRowCmt> this___RowCmt;
            private get_set<MyEqRowDrw> this___RowDrw;
        }

        #region start up, timers, window
        public static Thread myMainThread;
        /// <summary>
        /// Four MyTimerTasks timers are declared here, separate from the System.Timers.Timer kept
        /// in ___myProgTimer.
        /// </summary>
        public static MyTimerTasks.MyTimer myProgressTimer, myStartupTimer, myBG_Timer, myCursorTimer;
        public static long ToDoTimer, ChromeTimer;
        /// <summary>
        /// This starts at 0 before any background initialization step has run.
        /// </summary>
        public static int BackgroundInit_State = 0;
        public static int Monitor_Width, Monitor_Height;
        public static bool crashIt = false;
        public static bool doColor = false;
        /// <summary>The build stamp shown on the About form: four leading characters, then the date.</summary>
        public static string compiledTime = "Rev " + System.IO.File.GetLastWriteTime(typeof(APP).Assembly.Location).ToString("yyyy-MM-dd HH:mm");
        /// <summary>The build's revision step output ("Revision: N" lines), read by the About form.</summary>
        public static string svn_raw = typeof(APP).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "svn")?.Value ?? "";
        private static string rName = "The Math App";
        public static bool Sync_Cloud_Complete = false;
        public static bool DoChatPingNow = false;
        public static bool doWaitingIcon = false;
        public static bool SkipRefreshOnBuild = false;
        #endregion

        #region forms, keyboard, menus, tool tips
        public static MyView_Stk_Page TopLevel_VS;
        public static MyKeyboard CurrentKeyboard;
        public static MyToolTip Current_Menu;
        public static MyOp DD__OpMenu_Diag;
        /// <summary>
        /// The operation menu reason starts as none until a menu is opened for a reason.
        /// </summary>
        public static MyOp.eOMReason DD__OpMenuReason = MyOp.eOMReason.none;
        public static MyForms.MyFormType Current_MonitorPage, Current_myHomePage, Form_WithOpenTTDiag;
        public static MyForms.MyControl_Button MatrixMenuBut, MouseDown_OnButton;
        public static MyPoint Forms_MouseHover_TT_Pt, LB_Down_ForRepeatHandling_pt;
        /// <summary>
        /// Both strings start empty rather than null, so they can be compared or shown without a
        /// null check.
        /// </summary>
        public static string Forms_Hover_atTime = "", Forms_LastTip = "";
        public static bool MouseDownHold_ToolTip = false;
        /// <summary>Hover time before a tool tip shows.</summary>
        public static int HoverTime_ms = 1000;
        public static long keyDownTime_ms = 0;
        public static MyBase CurrentChosenKey;
        #endregion

        #region editor, drag and drop, selection
        /// <summary>
        /// This queue is created at static initialization, so it exists before the first touch
        /// arrives.
        /// </summary>
        public static Queue<TouchInfo> Touch_FIFO = new Queue<TouchInfo>();
        public static OpMenuSequence ClipBoard_xml__Seq;
        public static MyBase lastNewRow;
        public static MyBase SelectionRect_SavedStartRow, DD__LastHightlight, DD__DownOnThisMB;
        public static MyBase DD__Row_Left_lastNode, DD__Row_Right_lastNode;
        public static MyDrawnShape Dragging_Shape, DD__DownOnThisShape, DD__shapeDragging;
        public static MyPage DD__lastTarget_Page;
        public static MyPageDiag PageChanged;
        public static eDD__State DD__PreviousState;
        public static bool DD__OverDrawing, DD__Row_ActiveHighlight, DD__Row_Add, draggable_FirstTimeInState;
        public static int DD__TimeStopped_delta;
        public static long autoSave_timeSinceLast_sec;
        /// <summary>
        /// The loaded page index starts at 0, the first page.
        /// </summary>
        public static int CurrentLoaded_PageIdx = 0;
        public static bool Skip_DD_Clear = false, skipShapeCursorDrawing = false;
        public static bool isTiled = false, isCascaded = false, isSideBySide = false;
        public static MyBase.eNoteType doLine_type;

        /// <summary>
        /// The colour number a locked colour button left for the next touch; 0 when none is armed.
        /// </summary>
        public static int ColorFontOnTouch = 0, ColorCellOnTouch = 0;
        /// <summary>
        /// Each class holds one int constant of -1, which lets the int touch fields above be
        /// compared against eNotActive without an enum cast.
        /// </summary>
        public static class eColorFontOnTouch { public const int eNotActive = -1; }
        public static class eColorCellOnTouch { public const int eNotActive = -1; }
        #endregion

        /// <summary>The signed-in owner, as MyCntx keeps it.</summary>
        public class Current_Login : MyCntx.Current_Login { }
    }
}
