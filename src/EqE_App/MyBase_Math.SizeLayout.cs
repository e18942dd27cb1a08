/*
 * Recomputes the size and layout of a tree of MyBase nodes, scales that tree, and provides the
 * debug timing that goes with both. The CalcSizeLayout entry points all lead to doCalcSizeLayout,
 * which runs the layout pass in a fixed order: row labels, rectangle owners, min-size resets, min
 * heights then widths, margin expansion, the DoCalcAll_Recurse pass, vertical centering, drawing
 * XYs, multiline wrap, section Ys within pages, and finally saving pre-scaled rectangles. During
 * the pass, global APP debug flags are changed and then restored on the normal path. Static
 * timeFor_* counters are zeroed at the start of each pass, filled by addCurTime, and printed by
 * DumpPerformanceMetrics. ScaleMe walks the same tree and pushes a scale factor into sizes,
 * locations, fixed scalers and zoom scalers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using DebugStuff;

namespace EqE_App
{
    public abstract partial class MyBase : MyUniveralBase
    {
        /// <summary>
        /// Inserts item at the cursor through InsertAtCursor_skipSave, then auto-saves the page
        /// diag that owns mb. The save is a separate step because the insert call itself skips
        /// saving. An item whose element is "mrow_wrapper" is passed with skipWrapper set to true,
        /// and that flag is what the debug line prints as strip_wrapper.
        /// </summary>
        public static void pasteInsertAt_MB(string indent, MyBase item, MyBase mb, bool left, bool right)
        {
            bool skipWrapper = false;
            if (item._myXmlElement == "mrow_wrapper") skipWrapper = true;
            MyDebug.DPrint($"{indent}{item?.namedPtr}          strip_wrapper:  {skipWrapper}");
            APP.InsertAtCursor_skipSave(indent, item, mb, skipWrapper);
            APP.DoAutoSave_Local(indent, mb.Get_myPageDiag());
        }

        /// <summary>
        /// Recomputes layout starting from the enclosing view stack rather than from this node. It
        /// does nothing when Get_myView_Stk returns null.
        /// </summary>
        public void resizeMe(string indent)
        {
            MyView_Stk myView_Stk = Get_myView_Stk();
            myView_Stk?.CalcSizeLayout(indent);
        }
        /// <summary>
        /// Runs Calc_Ys on this node and then on its descendants, adding each Calc_Ys duration to
        /// the shared static timeFor_Calc_Ys. The top flag is true only for the outermost call, so
        /// the total elapsed time is printed once and not at every level.
        /// </summary>
        public void DoCalc_Ys_Small_Recurse(string indent, bool top = true)
        {
            bool prt = false;

            long startTime = APP.getFreeRunClkCurrent();
            long curTime = startTime;

            // A resize bar gets no Y calculation, and nothing below it is visited.
            if (this is MyResizeBar)
            {
                return;
            }

            long endTime = APP.getFreeRunClkCurrent();
            if (prt)
                MyDebug.DPrint($"{indent}{namedPtr}  here for: ");

            this.Calc_Ys(indent, true);
            endTime = APP.getFreeRunClkCurrent();
            timeFor_Calc_Ys += (endTime - curTime);
            curTime = endTime;



            string holdIndent = indent;
            indent = indent + "   ";
            // A section computes its own Ys, but its children are not visited from here.
            if (this is MySection)
            {
                return;
            }

            MyForEach<MyBase> iter;
            iter = new MyForEach<MyBase>(this.ChildListToArray(), false);
            while (iter.inRange)
            {
                MyBase item = iter.current;

                // MyNode children are skipped completely: neither they nor their descendants get
                // Calc_Ys from this walk.
                if (item is MyNode)
                {
                }
                else
                {
                    item.DoCalc_Ys_Small_Recurse(indent + "|  ", false);
                }
                iter.next();
            }

            if (APP.PerformanceMetrics)
            {
                if (top)
                {
                    MyDebug.DPrint($"{indent}time for      DoCalc_Recurse  Calc_Ys {MyClk.calcDeltaTime(ref startTime)}");
                }
            }

            indent = holdIndent;
        }
        /// <summary>
        /// Zeroes all nine static timing counters. doCalcSizeLayout calls this at the start of each
        /// pass, so the totals printed by DumpPerformanceMetrics cover only that pass.
        /// </summary>
        private static void initPerformanceMetrics(string indent)
        {
            timeFor_CalcMatchedSizes = 0; timeFor_ChildList_Expand = 0;
            timeFor_CalcStretchedSizes = 0; timeFor_CalcDockedRight = 0;
            timeFor_CalcDockedLeft = 0; timeFor_ChildList_Shrink = 0;
            timeFor_Calc_Xs = 0; timeFor_Calc_Ys = 0; 
            timeFor_ChildList_DoMultiLine = 0;
        }
        /// <summary>
        /// Prints every timing counter when APP.PerformanceMetrics is on. The caller attributes are
        /// forwarded to DPrint, so the output is attributed to the method that called this one.
        /// </summary>
        private static void DumpPerformanceMetrics(string indent, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (APP.PerformanceMetrics)
            {
                MyDebug.DPrint($"{indent}time for              CalcMatchedSizes {MyClk.myFormatedTime(timeFor_CalcMatchedSizes)}", false, memberName, sourceFilePath, sourceLineNumber);
                MyDebug.DPrint($"{indent}time for              ChildList_Expand {MyClk.myFormatedTime(timeFor_ChildList_Expand)}", false, memberName, sourceFilePath, sourceLineNumber);
                MyDebug.DPrint($"{indent}time for            CalcStretchedSizes {MyClk.myFormatedTime(timeFor_CalcStretchedSizes)}", false, memberName, sourceFilePath, sourceLineNumber);
                MyDebug.DPrint($"{indent}time for               CalcDockedRight {MyClk.myFormatedTime(timeFor_CalcDockedRight)}", false, memberName, sourceFilePath, sourceLineNumber);
                MyDebug.DPrint($"{indent}time for                CalcDockedLeft {MyClk.myFormatedTime(timeFor_CalcDockedLeft)}", false, memberName, sourceFilePath, sourceLineNumber);
                MyDebug.DPrint($"{indent}time for              ChildList_Shrink {MyClk.myFormatedTime(timeFor_ChildList_Shrink)}", false, memberName, sourceFilePath, sourceLineNumber);
                MyDebug.DPrint($"{indent}time for                       Calc_Xs {MyClk.myFormatedTime(timeFor_Calc_Xs)}", false, memberName, sourceFilePath, sourceLineNumber);
                MyDebug.DPrint($"{indent}time for                       Calc_Ys {MyClk.myFormatedTime(timeFor_Calc_Ys)}", false, memberName, sourceFilePath, sourceLineNumber);
                MyDebug.DPrint($"{indent}time for         ChildList_DoMultiLine {MyClk.myFormatedTime(timeFor_ChildList_DoMultiLine)}", false, memberName, sourceFilePath, sourceLineNumber);
            }
        } 
        /// <summary>
        /// Recalculates layout while keeping the current horizontal placement. It records each
        /// child's myX in list order, runs a full CalcSizeLayout with the thread check skipped,
        /// scales through ScaleMe, and then writes the recorded X values and this node's saved
        /// location back. The restore loop indexes the saved array by position, so the child list
        /// must keep the same order and count across the recalculation.
        /// </summary>
        public bool Re_CalcSizeLayout(string indent, eDebug debug_action = eDebug.Turn_Off, bool skipResetMins = false, bool skipPrescaledValues = false, bool forceMins = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {

            MyLL_MyBase myChildrenList = get_MyChildrenList();
            List<int> x_values = new List<int>();
            int cnt = 0;
            foreach (MyBase item in myChildrenList)
            {
                x_values.Add(item.myX);
                ++cnt;
            }

            // The location is captured before layout and put back with setMyLoc after layout and
            // scaling.
            MyPoint savLoc = myLoc_Copy;
            // The caller's skipResetMins is overridden here, so minimum sizes are always reset on
            // this path.
            skipResetMins = false;
            bool skipVerifyUIThread = true;
            bool skip_xys = false;
            bool ret = CalcSizeLayout(indent, debug_action, skipResetMins, skipPrescaledValues, forceMins, skipVerifyUIThread, skip_xys, memberName, sourceFilePath, sourceLineNumber);
            // cnt is reset so that it can index the saved X array during the restore loop.
            cnt = 0;
            if (debug_action == eDebug.Turn_On)
            {
                DumpAll(indent + "before-re_calc: ");
            }
            // The as-cast gives null on any type other than MyStack, and scaledBy then prints empty.
            MyDebug.DPrint($"{indent}{namedPtr} (this as MyStack).scaledBy {(this as MyStack)?.scaledBy}");

            // Has an effect only when this node is a MyStack, using its own scaledBy. Because
            // ScaleMe runs as the top call, this node's location is not scaled, but its
            // descendants' locations are.
            ScaleMe(indent);

            // Example: if the children were at X 0, 40 and 95 before the recalculation, they are
            // set back to 0, 40 and 95 whatever the layout and scaling produced.
            int[] temp = x_values.ToArray();
            foreach (MyBase item in myChildrenList)
            {
                item.myLoc_X = temp[cnt++];
            }
            setMyLoc(indent, savLoc);

            if (debug_action == eDebug.Turn_On)
            {
                DumpAll(indent + "after-re_calc: ");
            }
            return ret;
        }
        /// <summary>
        /// Lays out this node and, if its height changed and it is not itself the view stack,
        /// re-lays out the whole enclosing view stack so the content around it can follow. For
        /// example, a height change from 20 to 32 triggers the view-stack pass, while 20 staying 20
        /// does not.
        /// </summary>
        public bool CalcSizeLayout_cell(string indent, eDebug debug_action = eDebug.Turn_Off)
        {

            int save_h = myH;
            bool ret = CalcSizeLayout(indent, debug_action);
            if (!(this is MyView_Stk))
                if (save_h != myH)
                    Get_myView_Stk()?.CalcSizeLayout(indent, debug_action);
            if (this is MyPageDiag && !(this as MyPageDiag).isCalculatedLayout)
            {
                (this as MyPageDiag).isCalculatedLayout = true;
            }
            return ret;
        }
        /// <summary>
        /// Goes straight to doCalcSizeLayout, so there is no main-thread check and no leave-timing
        /// print. For that reason it increments CalcSizeLayout_Counter itself. skipResets becomes
        /// skipResetMins, pre-scaled values are saved, and drawing XYs are computed.
        /// </summary>
        public bool CalcSizeLayout_NoThreadChk(string indent, eDebug debug_action = eDebug.Turn_Off, bool skipResets = false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            CalcSizeLayout_Counter++;
            return doCalcSizeLayout(indent, debug_action, skipResets, false, false, false, m, s, n);
        }
        /// <summary>
        /// Runs a full, thread-checked layout with skip_xys set to true, so CalcDrawing_XYs is not
        /// run in that pass.
        /// </summary>
        public bool CalcSizeLayout_skip_XYs(string indent, eDebug debug_action = eDebug.Turn_Off, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
         
            bool ret = CalcSizeLayout(indent, debug_action, false, false, false, false, true, m, s, n);

            return ret;
        }
        /// <summary>
        /// The main layout entry point. Unless skipVerifyUIThread is set, it checks that it is on
        /// the main thread; on the wrong thread it prints a warning twenty times and raises
        /// DoAssert before still running the layout.
        /// </summary>
        public bool CalcSizeLayout(string indent, eDebug debug_action = eDebug.Turn_Off, bool skipResetMins = false, bool skipPrescaledValues = false, bool forceMins = false, bool skipVerifyUIThread = false, bool skip_xys = false, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
        {
            long startTime = MyClk.CurrentRunTime();

            CalcSizeLayout_Counter++;

            if (!skipVerifyUIThread)
                if (!MyDebug.VerifyMainThread(indent))
                {
                    for (int i=0;i<20;i++)
                        MyDebug.DPrint($"{indent}  ASSERT:   Wrong thread, crash here");
                    MyDebug.DoAssert(false, "Wrong thread, crash here");
                }

            bool ret = doCalcSizeLayout(indent, debug_action, skipResetMins, skipPrescaledValues, forceMins, skip_xys, m, s, n);

            // The leave line reads APP.Debug_Allow_DebugCalcs after doCalcSizeLayout has restored
            // it, so it reflects the caller's setting and not the one used during the pass.
            if (APP.Debug_Allow_DebugCalcs)
            {
                string time_stamp = MyClk.myFormatedTime_ticks(MyClk.calcDeltaTime_ticks(startTime));
                MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-70}======================= CalcSizeLayout Leave ==== {time_stamp} ====== ");
            }
            return ret;
        }
        /// <summary>
        /// Runs one layout pass in the order given in the file overview. Exceptions are caught,
        /// written to output with their stack traces, and not rethrown.
        /// </summary>
        private bool doCalcSizeLayout(string indent, eDebug debug_action = eDebug.Turn_Off, bool skipResetMins = false, bool skipPrescaledValues = false, bool forceMins = false, bool skip_xys = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            long startTime = MyClk.CurrentRunTime();
            long savStartTime = startTime;
            // The page diag is marked as calculated before any layout work. The flag is therefore
            // set even when an exception is caught later in the pass.
            if (this is MyPageDiag && !(this as MyPageDiag).isCalculatedLayout)
            {
                (this as MyPageDiag).isCalculatedLayout = true;
            }

            if (APP.Debug_doCalcSizeLayout_whereFrom)
            {
                if (Get_myPageDiag() != null)
                    MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this), -70}======================= CalcSizeLayout Enter ==========", MyDebug.kDeepStack);
            }

            bool retChanged = false;
            bool skipChildren = false;

            // Row labels are refreshed before any sizing step. A page refreshes its own labels, a
            // page diag refreshes each of its pages, and a non-empty view stack refreshes every
            // page of each page-diag child.
            if (this is MyPage)
            {
                (this as MyPage).DoRowLabels(indent);
            }
            else if (this is MyPageDiag)
            {
                MyBase[] temp = (this as MyPageDiag)._myPageList.ToArray();
                MyForEach<MyBase> c_iter = new MyForEach<MyBase>(temp);
                while (c_iter.inRange)
                {
                    (c_iter.current as MyPage).DoRowLabels(indent);
                    c_iter.next();
                }
            }
            else if (this is MyView_Stk  && (this as MyView_Stk).Count > 0)
            {
                {
                    MyForEach<MyBase> c_iter = new MyForEach<MyBase>((this as MyView_Stk).ChildListToArray());
                    while (c_iter.inRange)
                    {
                        if (c_iter.current is MyPageDiag)
                        {
                            MyBase[] temp = (c_iter.current as MyPageDiag)._myPageList.ToArray();
                            MyForEach<MyBase> c2_iter = new MyForEach<MyBase>(temp);
                            while (c2_iter.inRange)
                            {
                                (c2_iter.current as MyPage).DoRowLabels(indent);
                                c2_iter.next();
                            }
                        }
                        c_iter.next();
                    }
                }
            }
            try
            {
                // A page inside a cascaded page diag still goes through min sizing and
                // DoCalcAll_Recurse. It then skips centering, drawing XYs, multiline wrap and
                // section Ys.
                bool nonCascade_Skip = false;
                if (this is MyPage && (this as MyPage).Get_myPageDiag() != null
                     && (this as MyPage).Get_myPageDiag().isCascaded)
                {
                    nonCascade_Skip = true;
                    MyDebug.DPrint($"{indent}{namedPtr,-70} MyPage is Cascaded");
                }

                // These global debug flags are captured so they can be restored after the pass,
                // because the branches below and APP.Debug_calcSizeLayout_Page may change them.
                bool saveDebug = APP.Debug_Allow_DebugCalcs;
                bool saveDebugDPrint = MyDebug.IsDebugDPrintsEnabled();
                long savFreeRun = APP.getFreeRunClkCurrent();
                bool saveLocX = APP.___Debug_ShowLoc_x;
                bool saveLocY = APP.___Debug_ShowLoc_y;
                bool saveSetWn = APP.___Debug_ShowSetSize_w_nodes;
                bool saveSetHn = APP.___Debug_ShowSetSize_h_nodes;
                bool saveSetH = APP.___Debug_ShowSetSize_h;
                bool saveSetW = APP.___Debug_ShowSetSize_w;
                
                // The settings are checked in order of precedence. PerformanceMode silences debug
                // prints and keeps the state returned by Disable_DebugDPrints for the later
                // restore. Otherwise the override forces calc and width tracing. Otherwise
                // debug_action decides.
                if (APP.PerformanceMode)
                {
                    saveDebugDPrint = MyDebug.Disable_DebugDPrints(indent);
                }
                else if (APP.Debug_Allow_DebugCalcs_Override)
                {
                    APP.___Debug_Allow_DebugCalcs = true;
                    APP.___Debug_ShowSetSize_w = true;
                }
                else
                switch (debug_action)
                {
                    case eDebug.Leave_Alone:
                        break;
                    case eDebug.Turn_On:
                        APP.___Debug_Allow_DebugCalcs = true;
                        break;
                    case eDebug.Turn_Off:
                        APP.___Debug_Allow_DebugCalcs = false;
                        break;
                }

                bool isUserSpacerView = this.Get_myView_Stk() == APP.UserSpace_VS;
                // Sets each rectangle's owner across the whole subtree before any size is
                // computed.
                this.DoCalcAll_SetRectOwner(indent);

                if (APP.Debug_calcSizeLayout_Page)
                {
                    APP.___Debug_Allow_DebugCalcs = true;
                }
                if (APP.Debug_Allow_DebugCalcs)
                {
                    MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this),-70}======================= CalcSizeLayout Enter ========== {debug_action}    debug_state: {saveDebugDPrint}        from: {memberName}({sourceLineNumber})", MyDebug.kDeepStack);
                }
                // A keyboard is laid out only while APP.DoingKeyboardCalc is set; otherwise the
                // pass ends here and returns false.
                if (this is MyKeyboard && !APP.DoingKeyboardCalc)
                {

                   if (APP.Debug_Allow_DebugCalcs)
                    {
                        MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-70}======================= CalcSizeLayout leave for keyboard ========== ");
                    }
                    return false;
                }
                initPerformanceMetrics(indent);
                // Minimum sizes and locations are reset only when neither skipResetMins nor the
                // skipMultiLine member is set.
                if (!skipResetMins && !skipMultiLine)
                {
                    this.ResetSizeLocMins(indent, forceMins);
                }
                if (APP.PerformanceMetrics)
                {
                    MyDebug.DPrint($"{indent}time for          ResetSizeLocMins {MyClk.calcDeltaTime(ref savStartTime)}");
                }

                bool skipSpaceCheck = false;

                // The fixed maximum height and width bound the minimum-size passes. The height
                // pass runs before the width pass.
                int userWidth = fixedMax_W();
                int userHeight = fixedMax_H();

                CalcMinSz_H(indent, userHeight);
                // The time for both minimum-size passes and for margin expansion is added to the
                // single timeFor_ChildList_Expand counter.
                addCurTime(ref savStartTime, ref timeFor_ChildList_Expand);

                CalcMinSz_W_rcrs(indent, userWidth);
                addCurTime(ref savStartTime, ref timeFor_ChildList_Expand);

                (this as MyStack)?.ClrChildren_fixedTemp(indent);

                ExpandForMargins_rcrs(indent);
                addCurTime(ref savStartTime, ref timeFor_ChildList_Expand);


                timesCalled = 1;
                DoCalcAll_Recurse(indent, skipResetMins, skipSpaceCheck, nonCascade_Skip);
                if (!nonCascade_Skip)
                {
                    CenterChild_v_recur(indent, APP.Debug_Allow_DebugCalcs);
                    if (!skip_xys)
                        CalcDrawing_XYs(indent, APP.Debug_Allow_DebugCalcs);
                    // Multiline wrapping is tried only when minimum sizes were reset in this pass
                    // and this node is a MyStack.
                    if (!skipResetMins)
                    {
                        if (this is MyStack)
                        {
                            if (APP.Debug_Allow_DebugCalcs)
                            {
                                MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(this)}  check if can do DoMultiline_Wrap: ");

                            }
                            DoMultiline_Wrap(indent, this as MyStack);
                        }
                    }

                    // Section Ys are computed by page: a page diag does all its pages, and a view
                    // stack whose first child is a page diag does every page of each page-diag
                    // child. Any other node does only its enclosing page, if it has one.
                    if (this is MyPageDiag)
                    {
                        MyBase[] temp = (this as MyPageDiag)._myPageList.ToArray();
                        MyForEach<MyBase> c_iter = new MyForEach<MyBase>(temp);
                        while (c_iter.inRange)
                        {
                            (c_iter.current as MyPage).DoCalc_Ys_Sec_inPage(indent, APP.Debug_Allow_DebugCalcs);
                            c_iter.next();
                        }
                    }
                    else if (this is MyView_Stk)
                    {
                        // Only the first child decides whether the view stack's pages are visited.
                        if ((this as MyView_Stk).Count > 0 && (this as MyView_Stk).ChildFirst() is MyPageDiag)
                        {
                            MyForEach<MyBase> c_iter = new MyForEach<MyBase>((this as MyView_Stk).ChildListToArray());
                            while (c_iter.inRange)
                            {
                                if (c_iter.current is MyPageDiag)
                                {
                                    MyBase[] temp = (c_iter.current as MyPageDiag)._myPageList.ToArray();
                                    MyForEach<MyBase> c2_iter = new MyForEach<MyBase>(temp);
                                    while (c2_iter.inRange)
                                    {
                                        (c2_iter.current as MyPage).DoCalc_Ys_Sec_inPage(indent, APP.Debug_Allow_DebugCalcs);
                                        c2_iter.next();
                                    }
                                }
                                c_iter.next();
                            }
                        }
                    }
                    else
                    {
                        {
                            this.Get_myPage()?.DoCalc_Ys_Sec_inPage(indent, APP.Debug_Allow_DebugCalcs);
                        }
                    }
                }



                // Debug prints are restored to the state captured before the pass, and then the
                // pass's timing is printed.
                MyDebug.Restore_DebugDPrints(indent, saveDebugDPrint);
                DumpPerformanceMetrics(indent);

                string time_stamp = MyClk.myFormatedTime_ticks(MyClk.calcDeltaTime_ticks(startTime));
                if (this == APP.UserSpace_VS && APP.Debug_Allow_DebugCalcs)
                {
                    MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr(this)}     calcSizeLayout took: {time_stamp}   ", MyDebug.kDeepStack);

                }
                // The debug flags saved before the pass are written back here, on the normal path.
                APP.___Debug_Allow_DebugCalcs = saveDebug;
                APP.___Debug_ShowLoc_x = saveLocX;
                APP.___Debug_ShowLoc_y = saveLocY;
                APP.___Debug_ShowSetSize_w_nodes = saveSetWn;
                APP.___Debug_ShowSetSize_h_nodes = saveSetHn;
                APP.___Debug_ShowSetSize_h = saveSetH;
                APP.___Debug_ShowSetSize_w = saveSetW;

                // Unless the caller opts out, every node's rectangle is recorded as its pre-scaled
                // rectangle after layout, in preorder.
                if (!skipPrescaledValues)
                {
                    SavePreScaledValues(indent);
                }
            }
            catch (Exception ex)
            {
                MyDebug.DPrint_Output($"{indent} msg: {ex.Message}");
                MyDebug.DPrint_Output($"{indent} stk: {ex.StackTrace}");
                DebugStuff.Global.DumpException(ex);
            }
            return retChanged;
        }


        /// <summary>
        /// Returns the indent followed by the object's name, left-aligned and padded to 40
        /// characters.
        /// </summary>
        public static string Indent_NamedPtr(string indent, object obj)
        {
            return DebugStuff.Global.sprintf("{0}{1, -40} ", indent, Dynamics.NamedPtr(obj));
        }
        /// <summary>
        /// Adds the time elapsed since time to timeFor and moves time forward to now, so
        /// consecutive calls measure back-to-back intervals. For example, time 100 and now 130 add
        /// 30 to timeFor and set time to 130.
        /// </summary>
        private static void addCurTime(ref long time, ref long timeFor)
        {
            long endTime = APP.getFreeRunClkCurrent();
            timeFor += (endTime - time);
            time = endTime;
        }


        public void SavePreScaledValues(string indent)
        {
            SavePreScaled_recur(indent);
        }
        /// <summary>
        /// Records the pre-scaled rectangle for this node first and then for each child,
        /// recursively.
        /// </summary>
        public void SavePreScaled_recur(string indent)
        {
            SetPreScaledRect(indent);

            MyForEach<MyBase> iter;
            iter = new MyForEach<MyBase>(ChildListToArray());
            while (iter.inRange)
            {
                iter.current.SavePreScaled_recur(indent + "    ");
                iter.next();
            }
        }

        public void SetPinchScaleReturn(string indent, float scaler)
        {
            if (APP.Debug_EqEditTouches)
            {
                MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this),-40} setting PinchScaleReturn: {scaler} --------------------------------------------");
            }
            PinchScaleReturn = scaler;
        }
        /// <summary>
        /// Scales only a MyStack, by its own scaledBy, as a top-level call, so this node's location
        /// stays put.
        /// </summary>
        public void ScaleMe(string indent, bool debug_this = false)
        {
            if (this is MyStack)
            {
                float newSize = (this as MyStack).scaledBy;
                ScaleMe(indent, newSize, true, debug_this);
            }
        }
        /// <summary>
        /// Applies scaler across the subtree. Stacks store it in scaledBy, except drawings,
        /// equation row drawings and page diags; other node types take it through SetFixedScaler.
        /// Sizes are scaled for every node except drawings and keyboards, and locations are scaled
        /// for descendants only.
        /// </summary>
        public void ScaleMe(string indent, float scaler, bool top = true, bool debug_this = false)
        {

            // Keyboards and keys return before anything else, so nothing beneath them is scaled
            // either.
            if (this is MyKeyboard)
                return;

            if (this is MyKey)
                return;
            
            if (this is MyStack)
            {
                if (!(this is MyDrawing) && !(this is MyEqRowDrw) && !(this is MyPageDiag))
                    (this as MyStack).scaledBy = scaler;
            }
            else
                SetFixedScaler(indent, scaler);

            indent = indent + "|    ";
            if (debug_this && top)
                MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this),-40} Enter Recurse: scaler: {scaler} --------------------------------------------");
            if (this is MyKeyboard || this is MyDrawing)
            {; }
            else ScaleMySize(indent, scaler, debug_this);
            // An mfenced element also scales its attribute data, and this code casts it to MyStack
            // to do so.
            if (this._myXmlElement == "mfenced")
            {
                _myAttr.setScaler_mfence(indent, scaler, (MyStack)this);
            }
            if (debug_this)
                MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} after ScaleMySize        myPreScaledRect: {myPreScaledRect.ToString()}");
            // The top node keeps its location, and a scrollable page keeps its location even as a
            // descendant.
            if (!top)
            {
                if (this is MyScrollablePage)
                { }
                else ScaleMyLoc(indent, scaler, debug_this);
            }

            // A drawing scales its grid and passes the zoom scaler to the children of any text-box
            // shape it contains.
            if (this is MyDrawing)
            {
                MyDrawing myDrw = (MyDrawing)this;
                myDrw.setGrid_Scaler(indent, scaler);
                MyForEach<MyBase> d_iter = new MyForEach<MyBase>(myDrw.ChildListToArray());
                while (d_iter.inRange)
                {
                    if (d_iter.current is MyDrawnShape)
                    {
                        MyDrawnShape shape = (MyDrawnShape)d_iter.current;
                        if (shape.myShape == eDrawMode_Shape.eTextBox)
                        {
                            shape.SetKids_myZoomScaler(scaler);
                        }
                    }
                    d_iter.next();
                }
            }

            MyForEach<MyBase> iter;
            iter = new MyForEach<MyBase>(ChildListToArray());
            while (iter.inRange)
            {
                MyBase item = iter.current;
                // Grab bars, resize bars, diagram buttons and shape buttons are not scaled, and
                // neither are their subtrees.
                if (item is MyGrabBar || item is MyResizeBar || item is MyDiagButton || item is MyShapeButton)
                { }
                else
                {
                    item.ScaleMe(indent + "    ", scaler, false, debug_this);
                    // For a right cell, the row note held by a row button is used in place of a
                    // direct row-note child. That note is scaled, and its open, close and
                    // empty-open buttons receive the scaler as their fixed scaler.
                    if (item is MyCell && (item as MyCell).isRightCell)
                    {
                        MyRowNote? rownote = item.GetChild_myRowNote();
                        MyRowButton? rowbutton = item.GetChild_myRowButton();
                        if (rowbutton != null)
                            rownote = rowbutton.myRowNote;
                        if (rownote != null)
                        {
                            rownote.ScaleMe(indent + "    ", scaler, false, debug_this);
                            rownote.myOpenBut._myFixedScaler = scaler;
                            rownote.myCloseBut._myFixedScaler = scaler;
                            rownote.myOpenBut_empty._myFixedScaler = scaler;
                        }
                    }
                }
                iter.next();
            }

            // A node sets its zoom scaler only after all of its children have been scaled.
            if (this is MyNode)
                (this as MyNode).SetZoomScaler(indent, scaler);

        }
        /// <summary>
        /// Runs Calc_Xs and then Calc_Ys on this node before doing the same for each child, in
        /// preorder.
        /// </summary>
        public void calc_Xs_Yz(string indent)
        {
            Calc_Xs(indent);
            Calc_Ys(indent);
            if (this.HasChildren())
            {
                MyForEach<MyBase> iter;
                iter = new MyForEach<MyBase>(ChildListToArray());
                while (iter.inRange)
                {
                    iter.current.calc_Xs_Yz(indent + "   ");
                    iter.next();
                }
            }
        }
        /// <summary>
        /// Casts myRect to MyRectangle and sets this node as its owner, then does the same for
        /// every descendant.
        /// </summary>
        private void DoCalcAll_SetRectOwner(string indent)
        {
            (myRect as MyRectangle).owner = this;
            if (this.HasChildren())
            {
                MyForEach<MyBase> iter;
                iter = new MyForEach<MyBase>(ChildListToArray());
                while (iter.inRange)
                {
                    MyBase item = iter.current;
                    item.DoCalcAll_SetRectOwner(indent + "   ");
                    iter.next();
                }
            }
        }
    }
}
