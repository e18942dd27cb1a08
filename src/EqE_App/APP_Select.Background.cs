using static DebugStuff.Global;
using System;
using System.Timers;
using System.Runtime.CompilerServices;
using DebugStuff;
using M = MathNet.Numerics.LinearAlgebra.Matrix<double>;

namespace EqE_App
{
    public static partial class APP
    {
		//      _ToDo_FIFO
		public static void addMyToDo_wMultChk
          (string indent, APP.eToDo td,
           [CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
        {
            // Only the newest queued item can be merged into. With an empty queue the new to-do is
            // always queued as its own item.
            if (ToDoSync_FIFO.Count > 0)
            {
                MyToDo todo = ToDoSync_FIFO.Last(out int lastIndex);
                if (todo._myToDo == td && lastIndex != -1)
                {
                    switch (td)
                    {
                        // Only these two key kinds are grouped. Repeated presses become a count on
                        // the one queued item instead of separate items.
                        case eToDo.eButton_BackSpace:
                        case eToDo.eButton_Delete:
                            {
                                // A count of zero or less means the item has not been grouped
                                // before, so it counts as one press before this one is added. For
                                // example, 0 becomes 1 and then 2 after the second press, and a
                                // later press makes it 3.
                                if (todo._myInt <= 0)
                                    todo._myInt = 1;
                                todo._myInt++;
                                MyDebug.DPrint(
                                    sprintf($"{indent}ToDoSync_FIFO inc the count on the existing item: {todo.ToString()}"),
                                    false);
                                // Returning here skips addMyToDo, so the press is recorded only
                                // through the count.
                                return;
                            }
                    }
                    // The newest item has the same kind but it is not one that is grouped, so
                    // control falls through and the new to-do is queued separately.
                    MyDebug.DPrint(
                        sprintf($"{indent}not an item we group: {todo.ToString()}"),
                        false);
                }
                else
                {
                    MyDebug.DPrint(
                        sprintf($"{indent}ToDoSync_FIFO not a char: {todo._myToDo}   {todo._myBase?.namedPtr}"),
                        false);
                }
            }

            // This is reached whenever no grouping happened: the queue is empty, the kind differs,
            // or the kind is not grouped.
            addMyToDo(indent, td);
        }


        /// <summary>
        /// Keeps at most one trailing entry for a given to-do kind and handler. A new event
        /// replaces a matching newest entry instead of stacking behind it.
        /// </summary>
        public static void addToDoEvent_wDupChk
          (string indent, APP.eToDo td, System.Func<string, MyPoint, long, bool, bool, bool> method, MyPoint pt, long tm = 0, bool b = false, bool b1 = false,
           [CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
        {
			if (ToDoSync_FIFO.Count > 0)
            {
                MyToDo todo = ToDoSync_FIFO.Last(out int lastIndex);
                // Both the to-do kind and the handler delegate must match. Delegate equality
                // compares the target and the method, so the same handler bound to another object
                // does not count as a duplicate.
                if (todo._myToDo == td
                    && todo._myMouseAction == method)
                {
                    MyDebug.DPrint(
                        sprintf($"{indent}ToDoSync_FIFO remove {todo.ToString()}"),
                        false);

                    // The older entry is dropped before the new one is queued, so the queue keeps
                    // the newest point and time for that event.
                    ToDoSync_FIFO.RemoveAt(lastIndex);
                }
                else
                {
                    MyDebug.DPrint(
                        sprintf($"{indent}ToDoSync_FIFO not duplicate: {todo._myToDo}   {todo._myMouseAction?.GetHashCode()}"),
                        false);
                    MyDebug.DPrint(
                        // just like the line above but use the "event" hashcodes (which will be different)
                        sprintf($"{indent}ToDoSync_FIFO not duplicate: {td}   {method?.GetHashCode()}"),
                        false);

                }
            }

            // The caller's member, file and line are passed on, so the queued item reports the
            // original caller and not this helper.
            addMyToDo(indent, td, method, pt, tm, b, m, p, l);
        }


        /// <summary>
        /// Merges consecutive character to-dos into one queued item, so several typed characters
        /// are handled as one math fragment.
        /// </summary>
        public static void addMyToDo_combine_char
          (string indent, APP.eToDo td, MyBase mbase,
           [CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
        {
            if (ToDoSync_FIFO.Count > 0)
            {
                MyToDo todo = ToDoSync_FIFO.Last(out int lastIndex);

                // Merging needs both the newest item and the new to-do to be characters, and the
                // newest item must already hold a base.
                if (todo._myToDo == eToDo.eButton_Char
                    && td == eToDo.eButton_Char
                    && todo._myBase != null
                    && lastIndex != -1)
                {
                    // If the item already holds a wrapper, the new character is added as another
                    // child of that wrapper.
                    if (todo._myBase._myXmlElement == "mrow_wrapper")
                    {
						todo._myBase.myAddChild(indent, mbase, false);
					}
                    else
                    if (todo._myBase is MyNode)
                    {   // Wrap it with a "mrow_wrapper"
                        // A single node is replaced by a new wrapper built from the XML of the old
                        // node followed by the new one, so the original order is kept.
                        todo._myBase = ML.MakeFromXml_leave_mrow_wrapper(indent,
                            ML.mrow_wrapper(todo._myBase.getXml(indent) + mbase.getXml(indent)), false);
                    }

                    MyDebug.DPrint(
                        sprintf($"{indent}ToDoSync_FIFO modify:     too: {todo.ToString()}"),
                        false);

                    // The method returns even when the held base is neither a wrapper nor a
                    // MyNode. In that case mbase is not merged or queued by this call.
                    return;
                }
                else
                {
                    MyDebug.DPrint(
                        sprintf($"{indent}ToDoSync_FIFO not a char: {todo._myToDo}   {todo._myBase?.namedPtr}"),
                        false);
                }
            }

            // When nothing was merged, a fresh MyToDo is built and given mbase.
            var todoItem = new MyToDo(indent, td);
            todoItem._myBase = mbase;
        }


        /// <summary>
        /// Sums scroll deltas into the newest queued item of the same kind instead of queuing one
        /// item per wheel step.
        /// </summary>
        public static void addMyToDo_combineScroll_Editor
          (string indent, APP.eToDo td, int delta,
           [CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
        {
            if (ToDoSync_FIFO.Count > 0)
            {
                MyToDo todo = ToDoSync_FIFO.Last(out int lastIndex);

                // The check compares only the to-do kind with td, not the target form. For
                // example, pending deltas of 3 and then -1 leave _myInt at 2.
                if (td == todo._myToDo)
                {
                    todo._myInt += delta;
                    todo.ToDo_DebugPrint(m, p, l);
                    return;
                }
            }

            // A new item is always queued as a wheel scroll for the editor form, whatever td was
            // passed, and the delta is its starting amount.
            APP.addMyToDo
              (indent, eToDo.eScrollWheel, MyForms.eForms.eForm_Editor, delta);
        }


        /// <summary>
        /// The queue is created on first access, so callers never see null.
        /// </summary>
        public static MyQueue<APP.MyToDo> ToDoSync_FIFO
        {
            get
            {
                if (___ToDoSync_FIFO == null)
                {
                    ___ToDoSync_FIFO = new MyQueue<APP.MyToDo>();
                }

                return ___ToDoSync_FIFO;
            }
        }

        /// <summary>
        /// Every to-do passes through here. Logging is filtered, but the item itself is always
        /// appended.
        /// </summary>
        private static void ToDoSync_FIFO__Add(MyToDo _todo)
        {
            // some things just clutter the output
            // skip them in the ToDo Debug_Print
            if (    ( _todo._myToDo != eToDo.eBM_mouse      // most of these are uninteresting mouse position things
                        && _todo._myToDo != eToDo.eDoNothing     // This should not really happen, but known interestingness
                    )

                    &&  // Conditional stuff
                        //  Screen-redraw stuff
                        ( _todo._myToDo != eToDo.eRefreshMB 
                               || ( _todo._myToDo == eToDo.eRefreshMB && Debug_Refresh)
                        ) 
                        &&  ( _todo._myToDo != eToDo.eRedrawRow
                                    || ( _todo._myToDo == eToDo.eRedrawRow && Debug_Refresh)
                        ) 
					)
			{
				//  Somewhere this gets reset to false, make sure it is set 
				bool b = ___Debug_whereFrom;
				// The where-from flag is forced on so this line always shows its caller. The saved
				// value is put back right after, so the flag's state outside this method is
				// unchanged.
				___Debug_whereFrom = true;

                MyDebug.DPrint_whereFrom(
                    sprintf(
                        $"{_todo._myIndent} ====== ToDoSync_FIFO[ {ToDoSync_FIFO.Count} ] <<=======  {_todo.ToString()}" ),
                    false);

                ___Debug_whereFrom = b;
			}

            // Adding happens after the log line, so the count printed above is the size of the
            // queue before this item.
            ToDoSync_FIFO.Add(_todo);
        }

        /// <summary>
        /// This background queue is filled elsewhere and read only by BG__HandleToDoTasks. It is
        /// created the first time it is used.
        /// </summary>
        private static MyQueue<MyToDo> BG__ToDoSync_FIFO
        {
            get
            {
                if (___BG__ToDoSync_FIFO == null)
                {
                    ___BG__ToDoSync_FIFO = new MyQueue<APP.MyToDo>();
                }

                return ___BG__ToDoSync_FIFO;
            }
        }

		/// <summary>
		/// Selects the chat message that holds the given text item.
		/// </summary>
		public static eKeyBehavior DoSelectTF(object o)
        {
            string indent = "DoSelectTF: ";

			// The explicit cast throws if o is not a MyBase. A null o stays null and is skipped
			// below.
			MyBase? btnText = (MyBase)o;
			MyDebug.DPrint(
                sprintf($"{indent} {Dynamics.NamedPtr(o)}    tf: {Dynamics.NamedPtr(btnText)}"));

			if (btnText != null)
			{
                // The message found is cast to MyStack before it is selected, so it must be a
                // MyStack or the cast throws.
                MyBase? lastNode = btnText.Get_myChatMsg();
                if (lastNode != null)
                    Set_Selected(indent, (MyStack)lastNode);
			}

            // This always reports DoNothing, whether or not anything was selected.
            return eKeyBehavior.DoNothing;
		}
		/// <summary>
		/// Only logs the call and returns EverythingOff for the caller to act on.
		/// </summary>
		public static eKeyBehavior EverythingOff(object o)
        {
            MyDebug.DPrint(sprintf($"EverythingOff"));
            return eKeyBehavior.EverythingOff;
        }

        /// <summary>
        /// Runs every queued touch, oldest first, and returns true if at least one was handled.
        /// </summary>
        public static bool HandleTouches(string indent)
        {
            bool did_work = false;
            indent = kMainThreadPrefix + indent;

            // Touch handlers change view state, so they must run on the synced main thread and not
            // from the event that queued them.
            MyDebug.DoAssert( InMainThread, "Only do this from sync'd thread. Not from an Event");
            while (Touch_FIFO.Count != 0)
            {
                did_work = true;

				TouchInfo t = Touch_FIFO.Dequeue();
				if (Debug_Hover)
                    MyDebug.DPrint(sprintf(
                        $"{indent}Handle touches {t.eDoThis.ToString()} hover-test pt: {t.pt.ToString()}      {Dynamics.NamedPtr(t.stk_view)}")
                    );

                // Always true, so every touch-up is passed on to be handled.
                bool handle_event = true;

                // Each action goes to its own handler on the view stored in the touch. Only the
                // panning actions also pass the creation time, and only pinch passes the scale.
                switch (t.eDoThis)
                {
                    case TouchInfo.eAct.Up:
						t.stk_view.TouchUp_Event( 
                                kMainThreadPrefix + "TchUp: ",  t.pt, handle_event);
                        break;
                    case TouchInfo.eAct.Down:
                        t.stk_view.TouchDown_Event(
                                kMainThreadPrefix + "TchDown: ", t.pt);
                        break;
                    case TouchInfo.eAct.Panning:
                        t.stk_view.Panning_Event(
                                kMainThreadPrefix + "Panning: ", t.pt, t.createTime);
                        break;

                    case TouchInfo.eAct.Pinched:
                        t.stk_view.Pinched_Event(
                                kMainThreadPrefix + "Pinched: ", t.pt, t.scaler);
                        break;

                    case TouchInfo.eAct.DblClk:
                        t.stk_view.DblClk_Event(
                                kMainThreadPrefix + "DblClk: ", t.pt);
                        break;

                    case TouchInfo.eAct.RightUp:
                        t.stk_view.TouchUpRight_Event(
                                kMainThreadPrefix + "Right: ", t.pt);
                        break;

                    case TouchInfo.eAct.CtrlUp:
                        t.stk_view.TouchCtrlUp_Event(
                                kMainThreadPrefix + "CtrlUp: ", t.pt);
                        break;
                    case TouchInfo.eAct.ShiftedUp:
                        t.stk_view.TouchUpShifted_Event(
                                kMainThreadPrefix + "Shifted: ", t.pt);
                        break;
                    case TouchInfo.eAct.ShiftedDown:
                        t.stk_view.TouchShiftedDown_Event(
                                kMainThreadPrefix + "ShiftedDown: ", t.pt);
                        break;
                    case TouchInfo.eAct.ShiftedPanning:
                        t.stk_view.PanningShifted_Event(
                                kMainThreadPrefix + "ShiftedPanning: ", t.pt, t.createTime);
                        break;

                    default:
                        // A new action kind that is not listed here is reported through the assert
                        // and otherwise skipped.
                        MyDebug.DoAssert( false, "Must handle all DoThis types: " + t.eDoThis.ToString());
                        break;
                }
            }
            return did_work;
        }

		/// <summary>
		/// Like the two flags below, this holder is created lazily with debug output for it turned
		/// off. Reads go through the public property and writes go through the set method with an
		/// indent.
		/// </summary>
		private static get_set<bool> ___BlinkCursor_On
        {
            get
            {
                if (this___BlinkCursor_On == null)
                {
					this___BlinkCursor_On = new get_set<bool>(get_set<bool>.kDontDebugThis);
				}

                return this___BlinkCursor_On;
            }
        }
        public static bool BlinkCursor_On
        {
            get => ___BlinkCursor_On.get;
        }
        /// <summary>
        /// Returns whatever the holder's set call returns.
        /// </summary>
        public static bool setBlinkCursor_On(string indent, bool t)
        {
            return ___BlinkCursor_On.set(indent, t);
        }

		private static get_set<bool> ___PauseCursorBlink
        {
            get
            {
                if (this___PauseCursorBlink == null)
                {
					this___PauseCursorBlink = new get_set<bool>(get_set<bool>.kDontDebugThis);
				}

                return this___PauseCursorBlink;
            }
        }
        public static bool PauseCursorBlink
        {
            get => ___PauseCursorBlink.get;
        }
        public static bool setPauseCursorBlink(string indent, bool t)
        {
            return ___PauseCursorBlink.set(indent, t);
        }

		private static get_set<bool> ___StartupPauseCursorBlink
        {
            get
            {
                if (this___StartupPauseCursorBlink == null)
                {
					this___StartupPauseCursorBlink = new get_set<bool>(get_set<bool>.kDontDebugThis);
				}

                return this___StartupPauseCursorBlink;
            }
        }
        public static bool StartupPauseCursorBlink
        {
            get => ___StartupPauseCursorBlink.get;
        }
        public static bool setStartupPauseCursorBlink(string indent, bool t)
        {
            return ___StartupPauseCursorBlink.set(indent, t);
        }

        /// <summary>
        /// Sets the text of one of four message labels on the top form.
        /// </summary>
        public static void UpdateWaitingMsg(string indent, int whichMsg, string newMsg)
        {
            MyForms.MyFormType? top = MyForms.getTopInstance(indent);
            if (top != null)
            {
                MyDebug.DPrint(sprintf($"{indent}{top.NamedPtr}  {newMsg}"));

                // Maps whichMsg onto labels 1 to 4 in a cycle: 1 to 4 stay the same, 5 maps to 1
                // and 6 maps to 2. For 0 the expression is (-1 % 4) + 1 = 0, because C# keeps the
                // sign of the dividend, so it reaches default and no label changes.
                switch ((whichMsg - 1) % 4 + 1)
                {
                    default:
                        break;
                    case 1:
                        top._myMsgLbl_1.myText = newMsg;
                        break;
                    case 2:
                        top._myMsgLbl_2.myText = newMsg;
                        break;
                    case 3:
                        top._myMsgLbl_3.myText = newMsg;
                        break;
                    case 4:
                        top._myMsgLbl_4.myText = newMsg;
                        break;
                }
            }
            else
                MyDebug.DPrint(sprintf($"{indent}no form open?????"));
        }

        /// <summary>
        /// Holds the dialogs registered with addRefreshTimer. The list is created empty the first
        /// time it is used.
        /// </summary>
        private static MyLinkedList<MyDialogBase> RefreshList
        {
            get
            {
                if (___RefreshList == null)
                {
                    ___RefreshList = new MyLinkedList<MyDialogBase>("");
                }

                return ___RefreshList;
            }
        }
        public static void addRefreshTimer(string indent, MyDialogBase diag)
        {
            RefreshList.Add(diag);
        }
        public static void removeRefreshTimer(string indent, MyDialogBase diag)
        {
            RefreshList.Remove(diag);
        }

		/// <summary>
		/// The timer's interval is 1000 ms, so it fires about once a second after Start. It is
		/// created lazily and is not started here.
		/// </summary>
		public static System.Timers.Timer myProgTimer
        {
            get
            {
                if (___myProgTimer == null)
			    {
                    ___myProgTimer = new System.Timers.Timer(1000);
                }

                return ___myProgTimer;
            }
        }

        public static void killProgTimer()
        {
            // The property always builds a timer, so this check always passes and Stop is always
            // called.
            if (myProgTimer != null)
                myProgTimer.Stop();
        }

        /// <summary>
        /// Runs on a System.Timers thread pool thread, not the main thread. It only prints a marker
        /// line.
        /// </summary>
        private static void MyProgTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            MyDebug.DPrint_Output(sprintf($" ============= MyProgTimer_Elapsed ==================================================================")
                );
        }
        /// <summary>
        /// Stops the timer before attaching the handler and starting it again.
        /// </summary>
        public static void BackgroundMethod(string indent)
        {

            killProgTimer();
            myProgTimer.Elapsed += MyProgTimer_Elapsed;
            myProgTimer.Start();
        }


        /// <summary>
        /// Sets top to the top form in every case. Returns true only when such a form exists and
        /// its current top menu is visible.
        /// </summary>
        public static bool isCheckTopForMenu(string indent, out MyForms.MyFormType? top)
        {
            top = MyForms.getTopInstance("");
            if (top != null)
            {
                var menu = CurrentTopMenu(indent);
                if (menu != null && menu.isMyDiagVisible())
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Key to-dos go to the visible menu first. The return value is true whenever a menu is
        /// visible, even for keys with no case here, so the caller treats the key as used.
        /// </summary>
        public static bool menuControl(string indent, APP.eToDo todo)
        {
            bool did_work = false;

            try
            {
                var menu = CurrentTopMenu(indent);
                if (menu != null && menu.isMyDiagVisible())
                {
                    did_work = true;
                    MyMenuItem.DumpAll_menus(indent);

                    switch (todo)
                    {
                        case eToDo.eButton_Up:
                            MyMenuDialog.getNext_MMI_Up(indent, menu);
                            break;
                        case eToDo.eButton_Down:
                            MyMenuDialog.getNext_MMI_Down(indent, menu);
                            break;
                        case eToDo.eButton_Left:
                            // Left closes the deepest open submenu.
                            MyMenuDialog.turnOffDeepest(indent, menu);
                            break;
                        case eToDo.eButton_Right:
                            {
                                MyMenuItem? item =
                                    MyMenuDialog.getDeepestItem(indent, menu, out MyMenuDialog _deep_menu);

                                // Right does something only when the deepest item has a submenu.
                                // It opens the submenu through the item's up action and then
                                // highlights the submenu's first button.
                                if (item != null && item.hasSubMenu)
                                {
                                    item.myMethod.onUp(item);
                                    MyMenuDialog sub = item.mySubMenuDiag;
                                    MyMenuItem pick = sub._myStackOfButtons.First();
                                    sub.itemHighlighted = pick;
                                    sub.refreshMe_BM(indent, nameof(menuControl));
                                }
                                break;
                             }
                        case eToDo.eButton_Enter:
                        case eToDo.eButton_Space:
                            {
                                MyDebug.DPrint_whereFrom(sprintf($"{indent} "));

                                MyMenuItem? item =
                                    MyMenuDialog.getDeepestItem(indent, menu, out MyMenuDialog _dest_menu);

                                if (item != null)
                                {
                                    // Enter and Space run the deepest item's action. The key
                                    // behavior it returns is then applied.
                                    eKeyBehavior kb = item.myMethod.onUp(item);

                                    ProcessKeyBehaviorRet(indent, kb);
                                    item.refreshMe_BM(indent, nameof(menuControl));
                                }
                                break;
                             }
                    }

                    // The whole top form is redrawn after any menu key so the highlight changes
                    // show.
                    MyForms.getTopInstance(indent)?.refreshMe(indent);
                }
            }
            catch (Exception ex)
            {
				// Exceptions are dumped and not rethrown. If the menu was already found visible,
				// did_work stays true.
				Global.DumpException(ex);
			}

            return did_work;
        }

        /// <summary>
        /// Runs the background chores on every call, then takes at most one item from the
        /// background queue.
        /// </summary>
        public static bool BG__HandleToDoTasks()
        {
            bool did_work = false;

            // handle timers and things
            MiscTasks_background();

            // An empty queue returns false only after the background chores have run.
            if (BG__ToDoSync_FIFO.Count == 0)
            {
                return did_work;
            }

            bool do_stuff = true;

            MyToDo todo = BG__ToDoSync_FIFO.Dequeue();
			string indent = todo._myIndent;
            // This replaces the queued indent, so log lines are prefixed with the item's name and
            // not its original indent.
            indent = todo.namedPtr + ": ";

            if (do_stuff 
                    && todo._myBG__ToDo != eBG__ToDo.eDoNothing)
            {
                MyDebug.DPrint(sprintf($"{indent}Process BG__HandleToDoTasks =======  {todo.ToString()} ==============================================================================="));
            }
            // From this point the item counts as handled, unless an exception clears the flag
            // below.
            did_work = true;

            try
            {
                switch (todo._myBG__ToDo)
                {
                    // Keyboard setup is split into steps. Each step queues the next one, so the
                    // work is spread over later calls: Init_Keyboards, then steps 0 to 3, and
                    // finally the foreground UI start to-do.
                    case eBG__ToDo.eInit_Keyboards:
                        MyKeyboard.Init_Keyboards(indent);
                        addMyToDo(indent, eBG__ToDo.eInit_Keyboards0);
                        break;
                    case eBG__ToDo.eInit_Keyboards0:
                        MyKeyboard.Init_Keyboards0(indent);
                        addMyToDo(indent, eBG__ToDo.eInit_Keyboards1);
                        break;
                    case eBG__ToDo.eInit_Keyboards1:
                        MyKeyboard.Init_Keyboards1(indent);
                        addMyToDo(indent, eBG__ToDo.eInit_Keyboards2);
                        break;
                    case eBG__ToDo.eInit_Keyboards2:
                        MyKeyboard.Init_Keyboards2(indent);
                        addMyToDo(indent, eBG__ToDo.eInit_Keyboards3);
                        break;
                    case eBG__ToDo.eInit_Keyboards3:
                        MyKeyboard.Init_Keyboards3(indent);
                        addMyToDo(indent, eToDo.eUI_Init_start);
                        break;
                    case eBG__ToDo.eSync_Cloud:
                        getFilePicker(indent).UpdateCloudFileList(indent+"eUpdateCldDir: ");
                        // The completion flag is set only after the cloud file list update returns
                        // without throwing.
                        Sync_Cloud_Complete = true;
                        break;


                    // these are the "starter" things for table-driven events
                    case eBG__ToDo.eBackground_Ping:
                        // Ping does no work. eDoNothing and any kind not listed here also leave
                        // the switch without effect.
                        break;
                }
            }
            catch (Exception ex)
            {
                Global.DumpException(ex);
                // A failed item returns false, and any next step it would have queued is not
                // added.
                did_work = false;
            }


			if (do_stuff 
                    && todo._myBG__ToDo != eBG__ToDo.eDoNothing)
            {
                MyDebug.DPrint(sprintf($"{indent}   Done ===========================  {todo.ToString()} ==============================================================================="));
            }

            return did_work;
        }



	}
}
