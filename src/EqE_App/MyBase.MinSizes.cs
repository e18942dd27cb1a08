/*
 * Lays out a tree of MyBase elements in several recursive passes. DoCalcAll_Recurse runs a fixed
 * sequence of size, shrink, dock and position passes on one element and then repeats them on each
 * child that is not a MyNode. ResetSizeLocMins walks the tree first and puts locations and sizes
 * back to starting values: margin offsets, scaled original node sizes, fixed sizes taken from the
 * parent, or 1x1. CalcMinSz_W_rcrs works bottom-up to find each element's minimum width under an
 * inherited maximum, and stores both the raw width and the capped width on the way back up. Every
 * pass swallows its own exceptions and writes details to the debug log, so a failure in one branch
 * does not stop the rest of the tree.
 */
using System;


namespace EqE_App;

public abstract partial class MyBase : MyUniveralBase
{
    /// <summary>
    /// Applies the layout passes to this element, then recurses into its children. isCascaded is
    /// passed down unchanged, so a cascaded walk stops at every nested MySection it reaches.
    /// skipResetMins is only forwarded to the children.
    /// </summary>
    private void DoCalcAll_Recurse(string indent, bool skipResetMins, bool top = true, bool isCascaded = false)
    {
        // When isCascaded is set, any MySection returns at once, including the one the walk
        // started on. Neither it nor its subtree is recalculated in that walk.
        if (isCascaded && this is MySection) //Cascaded quick fix!
        {
            return;
        }

        // Label widths on a page are matched before any size pass below runs. The matched and
        // stretched calculations therefore start from the aligned label widths.
        if (this is MyPage)
        {
            (this as MyPage)!.matchLabelWidths(indent);
        }

        // For profiling, sorry.
        APP.getFreeRunClkCurrent(); //start
        // The clock is read twice and both results are discarded. Only the calls themselves happen
        // here.
        APP.getFreeRunClkCurrent(); //pause
        // lb is declared outside the try so the catch block can log which child was being
        // processed. It is still null if the failure happened in this element's own passes, before
        // the child loop started.
        MyBase lb = null;

        try
        {
            // timesCalled is shared across all calls and post-incremented, so the first call is
            // tagged "calcRcr{0}". The tag goes in front of the indent in every debug line of the
            // passes below, which lets one recursion step be picked out in the log.
            string calcIndent = "calcRcr{" + timesCalled++ + "}" + indent;

            // The order matters. Matched sizes are computed first, then stretched sizes, then the
            // child list is shrunk, and only after that are right-docked items placed against the
            // resulting widths.
            CalcMatchedSizes(calcIndent);
            CalcStretchedSizes(calcIndent);
            ChildList_Shrink(calcIndent);
            CalcDockedRight(calcIndent);

            // Positions are computed only after the sizes above are settled. X is done before Y.
            Calc_Xs(calcIndent, true);
            Calc_Ys(calcIndent, true);

            // Stretching runs a second time here, now against the positions and shrunk sizes
            // produced above. The first pass at 31 ran before those existed.
            CalcStretchedSizes(calcIndent); // retained for final resize

            // Left docking comes last, after the final stretch, so it sees the final widths.
            CalcDockedLeft(calcIndent);

            // The children are copied to an array before the loop. The recursion therefore walks a
            // snapshot, not the live child list.
            MyBase[] ary = ChildListToArray();
            if (APP.isValid(ary))
            {
                for (int i = 0; i < ary.Length; i++)
                {
                    // lb is set before the recursive call. If that call throws and the exception
                    // escapes to here, the log below names that child.
                    lb = ary[i];
                    // MyNode children get no recursive call at all. The child's indent grows by "|
                    // " and top is false for it.
                    if (lb is not MyNode) // don't recurse into this,
                        //       so we skip the node-resize step there
                        lb.DoCalcAll_Recurse(indent + "|  ", skipResetMins, false, isCascaded);
                }
            }
        }
        catch (Exception e)
        {
            // The exception is dumped, then this element and the child being processed are logged
            // (lb?.namedPtr allows for lb being null), and then the whole subtree is dumped. The
            // method then returns normally, so a caller's loop goes on with the next sibling.
            DebugStuff.Global
                .DumpException(e, "", "DoCalcAll_Recurse",
                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                    880);
            DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0} this: {1} ", new object[] { indent, namedPtr }), false,
                "DoCalcAll_Recurse",
                "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                881);
            DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0}   lb: {1} ", new object[] { indent, lb?.namedPtr }),
                false, "DoCalcAll_Recurse",
                "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                882);
            DumpAll(indent + "Exception: ", 0, true, "DoCalcAll_Recurse",
                "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                883);
        }
    }

    /////////////////////////////////////////////////////////////////////////
    //
    //    This is used to clear the "last calculated" values out,
    //         So we can start fresh on resize, etc..
    private void ResetSizeLocMins(string indent, bool forceMins, bool top = true)
    {
        // Kept as a typed alias so the MyNode branch below can cast it.
        MyBase thisob = this;

        try
        {
            // show only controls the debug printing. It has no effect on any size or location.
            bool show = APP.Debug_Allow_DebugCalcs;
            // Only nested calls can be skipped. A drawOnTop view-stack reached through recursion
            // returns before its location, size or children are touched, while the top call is
            // never skipped here.
            if (top == false)
            {
                if (this.myType.isMyView_Stk && (this as MyView_Stk).drawOnTop)
                {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1,-40} Skip the calc on this", new object[] { indent, Dynamics.NamedPtr_rect(this) })
                        , false, "ResetSizeLocMins",
                        "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                        904);
                    return;
                }
            }
            else
            {
                // The top call gets its own prefix, and nested calls inherit it through the indent
                // passed to them.
                indent += "ResetAll: ";
                if (show)
                {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf(
                            "{0}{1,-40} Top ========================================: ", new object[] { indent, Dynamics.NamedPtr_rect(this) }),
                        false, "ResetSizeLocMins",
                        "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                        911);
                }
            }

            if (show)
            {
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} {1}                  Doing ResetSizeLocMins:", new object[] { indent, namedPtr }),
                    false, "ResetSizeLocMins",
                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                    914);
            }

            // Multi-line stacks are passed to DoMultiline_UnwrapSection before any location or
            // size reset below.
            if (this is MyMultiLineStk)
            {
                DoMultiline_UnwrapSection(indent, this as MyMultiLineStk);
            }
            
            // Single-node-size stacks return here. Their location and size are left as they are,
            // and none of their children are reset.
            if (this is MyStack && (this as MyStack).isSingleNodeSize)
            {
                if (show)
                {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1,-40} done here: ", new object[] { indent, Dynamics.NamedPtr_rect(this) }),
                        false, "ResetSizeLocMins",
                        "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                        929);
                }

                return;
            }

            // The location resets to the parent's margin offset, for example margins 8x4 give
            // (8,4), or to the origin when there is no parent or the parent has no margins.
            // View-stacks, diagram pages, scrollable pages, logical diagrams and anything with
            // skipCalc_XY keep their location. This repeats what the parent's child loop further
            // down has already set.
            if (this is not MyView_Stk && this is not MyPageDiag && this is not MyScrollablePage &&
                this is not MyLogicalDiagBase && skipCalc_XY == false)
            {
                if (hasParent && _myParent.myMargins != null)
                    setMyLoc(indent, new MyPoint(_myParent.myMargins.Width, _myParent.myMargins.Height));
                else
                    setMyLoc(indent, new MyPoint());
            }

            // Drawings return after the location step. Their size and all of their children are
            // left untouched.
            if (this is MyDrawing)
                return;

            // The temporary fixed size is cleared first. Only the branches below that call
            // Set_fixed_Size_Temp again set a new one, so any other element ends this method
            // without one.
            Set_fixed_Size_Temp(indent, null);

            // Nodes go back to their original size times their scaler, with each side truncated
            // and clamped to at least 2. For example, an original of 100x40 at scaler 0.5 becomes
            // 50x20, while a scaled side of 0.9 truncates to 0 and becomes 2.
            if (this is MyNode)
            {
                float scaler = (thisob as MyNode).getMyScaler();
                int h = Math.Max(2, (int)((myOriginalSize.Height) * scaler));
                int w = Math.Max(2, (int)((myOriginalSize.Width) * scaler));
                // Height is set before width.
                Set_Height(indent, h);
                Set_Width(indent, w);

                if (show)
                {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf(
                            "{0}{1,-40} setting to original height: {2}:{3}", new object[] { indent, Dynamics.NamedPtr_rect(this), w, h }),
                        false, "ResetSizeLocMins",
                        "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                        963);
                }
            }
            else if (this is not MyView_Stk && this is not MyPageDiag && skipCalc_XY == false)
            {
                if (show)
                {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf(
                            "{0}{1,-40} : {2}       this.fixed: {3}     this.par.fixed: {4}",
                            new object[]
                            {
                                indent, Dynamics.NamedPtr_rect(this), Dynamics.NamedPtr_rect(_myParent),
                                getfixed_Size()?.ToString(), _myParent.getfixed_Size()?.ToString()
                            }),
                        false, "ResetSizeLocMins",
                        "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                        969);
                }

                // The branches below read _myParent's fixed size and margins, so a parent is
                // required here.
                DebugStuff.MyDebug.DoAssert(_myParent != null,
                    $"C. must have parent here: {Dynamics.NamedPtr_rect(this)}", "ResetSizeLocMins",
                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                    975);
                // This branch is taken when the parent has a fixed size and this element either
                // has none, or is width-matched with a fixed width of 0, or is height-matched with
                // a fixed height of 0.
                if (_myParent.getfixed_Size() != null &&
                    (getfixed_Size() == null || // Not fixed width/height
                     (isMatchedSib_Width &&
                      getfixed_Size().W == 0) ||
                     (getfixed_Size() == null || (isMatchedSib_Height && getfixed_Size().H == 0))))
                {
                    if (show)
                    {
                        DebugStuff.MyDebug.DPrint(
                            DebugStuff.Global.sprintf(
                                "{0}{1,-40} parent: {2}     parent's fixed size: {3}          this fixed min: {4}        {5} {6}",
                                new object[]
                                {
                                    indent, Dynamics.NamedPtr_rect(this), Dynamics.NamedPtr_rect(_myParent),
                                    _myParent.getfixed_Size().ToString(), _fixed_MinSize.ToString(),
                                    isMatchedSib_Width ? "Matched_Width" : "",
                                    isMatchedSib_Height ? "Matched_Height" : ""
                                }), false,
                            "ResetSizeLocMins",
                            "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                            981);
                    }

                    // The new size starts from this element's fixed minimum. Each matched axis is
                    // then replaced by the parent's fixed size less its margin on both sides.
                    int new_w = _fixed_MinSize.Width;
                    int new_h = _fixed_MinSize.Height;
                    if (isMatchedSib_Width)
                    {
                        // For example, a parent fixed at 300 wide with a margin width of 10 gives
                        // new_w = 300 - 20 = 280.
                        new_w = _myParent.getfixed_Size().Width - _myParent.myMargins.Width * 2;
                    }

                    if (isMatchedSib_Height)
                    {
                        new_h = _myParent.getfixed_Size().Height - _myParent.myMargins.Height * 2;
                    }

                    if (show)
                    {
                        DebugStuff.MyDebug.DPrint(
                            DebugStuff.Global.sprintf(
                                "{0}{1,-40} new w:h  {2}:{3}", new object[] { indent, Dynamics.NamedPtr_rect(this), new_w, new_h }), false,
                            "ResetSizeLocMins",
                            "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                            995);
                    }

                    // Keyboard rows are left without a temporary fixed size, even though new_w and
                    // new_h were computed for them.
                    if (this is MyKeyboard.MyKeyboardRow == false)
                        Set_fixed_Size_Temp(indent, new MySize(new_w, new_h));

                    if (show)
                    {
                        DebugStuff.MyDebug.DPrint(
                            DebugStuff.Global.sprintf("{0}{1,-40}", new object[] { indent, Dynamics.NamedPtr_rect(this) }), false,
                            "ResetSizeLocMins",
                            "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                            1004);
                    }
                }
                else if (getfixed_Size() != null)
                {
                    // An element with its own fixed size gets that size copied into the temporary
                    // fixed size. Keyboard rows and keys are excluded and stay cleared.
                    if (this is MyKeyboard.MyKeyboardRow == false && this is MyKey == false)
                    {
                        Set_fixed_Size_Temp(indent, getfixed_Size());
                    }

                    if (show)
                    {
                        DebugStuff.MyDebug.DPrint(
                            DebugStuff.Global.sprintf("{0}{1,-40}", new object[] { indent, Dynamics.NamedPtr_rect(this) }), false,
                            "ResetSizeLocMins",
                            "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                            1011);
                    }
                }
                else
                {
                    // With no fixed size from this element or its parent, the size drops to 1x1
                    // through the minimum-checking setter. The min-size passes later grow it back
                    // from its content.
                    setMySize_MinChk(indent, new MySize(1, 1));
                    if (show)
                    {
                        DebugStuff.MyDebug.DPrint(
                            DebugStuff.Global.sprintf(
                                "{0}{1,-40}  Setting to min", new object[] { indent, Dynamics.NamedPtr_rect(this) }), false, "ResetSizeLocMins",
                            "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                            1016);
                    }
                }
            }

            //------------------ Keep recursion going --------------------
            if (HasChildren() == true)
            {
                if (show)
                {
                    DebugStuff.MyDebug.DPrint(
                        DebugStuff.Global.sprintf("{0}{1,-40}  has children", new object[] { indent, Dynamics.NamedPtr_rect(this) }), false, "ResetSizeLocMins",
                        "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                        1022);
                }

                // The children are copied to an array first, and the loop walks that snapshot.
                var ary = new MyForEach<MyBase>(ChildListToArray(), false);
                while (ary.inRange)
                {
                    MyBase lb = ary.current;

                    // Each child's location is reset to this element's margin offset, using the
                    // same type exclusions as the self-reset above. The child's own call then sets
                    // the same point again from _myParent.myMargins.
                    if (lb is not MyView_Stk && lb is not MyPageDiag && lb is not MyScrollablePage &&
                        lb is not MyLogicalDiagBase && lb.skipCalc_XY == false)
                    {
                        if (myMargins != null)
                        {
                            lb.setMyLoc(indent, new MyPoint(myMargins.Width, myMargins.Height)); //keep
                        }
                        else
                        {
                            lb.setMyLoc(indent, new MyPoint());
                        }
                    }

                    // The recursive call gets top = false, so nested drawOnTop view-stacks are
                    // skipped. forceMins is passed down unchanged.
                    lb.ResetSizeLocMins(indent + "-   ", forceMins, false);
                    if (show)
                    {
                        DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1,-40}  Reset: {2}",
                                new object[] { indent, Dynamics.NamedPtr_rect(this), Dynamics.NamedPtr_rect(lb) }),
                            false, "ResetSizeLocMins",
                            "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                            1038);
                    }

                    ary.next();
                }
            }

            //-----------------------------------------------------------
        }
        catch (Exception ee)
        {
            // The exception is logged without an assert. The rest of this subtree is not reset,
            // but the parent's loop carries on with the next sibling.
            DebugStuff.Global.DumpException_no_Assert(ee, "", "ResetSizeLocMins",
                "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                1044);
        }
    }

    //------------------------------------------------
    //    CalcMinSizes_W_rcrs - Calc os - width
    //    recursive to get the minimum size of all objects.
    // This has to be a deep recursive look,
    // because the page should really only become as small
    //      in size as the of the smallest packed node on the
    //      line.
    private int CalcMinSz_W_rcrs(string indent, int stkMax_W, bool top = true)
    {
        // The first assignment is immediately overwritten, so width debugging follows
        // ___Debug_ShowSetSize_w alone.
        bool show = APP.Debug_Allow_DebugCalcs;
        show = APP.___Debug_ShowSetSize_w;
        // A nested drawOnTop view-stack returns 0. It adds nothing to a horizontal parent's sum
        // and never raises a vertical parent's maximum, and its own widths are not set.
        if (top == false)
        {
            if (this.myType.isMyView_Stk && (this as MyView_Stk).drawOnTop)
            {
                if (show)
                {
                    DebugStuff.MyDebug.DPrint(
                        DebugStuff.Global.sprintf(
                            "{0}{1,-40}     Skip the calc on this", new object[] { indent, Dynamics.NamedPtr_rect(this) }), false,
                        "CalcMinSz_W_rcrs",
                        "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                        1060);
                }

                return 0;
            }
        }

        indent = indent + "-    ";

        if (show)
        {
            DebugStuff.MyDebug.DPrint(
                DebugStuff.Global.sprintf("{0}{1,-40}   stkMax_W: {2}", new object[] { indent, Dynamics.NamedPtr_rect(this), stkMax_W }), false, "CalcMinSz_W_rcrs",
                "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                1068);
        }

        // ret_w is the raw width that gets stored as the children size. ret_w_chk is the capped
        // width that is both applied and returned.
        int ret_w = 0;
        int ret_w_chk = 0;
        // The inherited cap and this element's fixed maximum combine. When both are positive the
        // smaller wins; when only one is positive, that one is used. For example, 200 and 150 give
        // 150, and 0 and 150 give 150. When neither is positive, stkMax_W stays as it is and no
        // cap applies.
        int fmax_w = fixedMax_W();
        if (stkMax_W > 0 || fmax_w > 0)
        {
            stkMax_W = (stkMax_W > 0 && fmax_w > 0) ? Math.Min(stkMax_W, fmax_w) : Math.Max(stkMax_W, fmax_w);
        }

        if (show)
        {
            DebugStuff.MyDebug.DPrint(
                DebugStuff.Global.sprintf("{0}{1,-40}   stkMax_W: {2}", new object[] { indent, Dynamics.NamedPtr_rect(this), stkMax_W }), false, "CalcMinSz_W_rcrs",
                "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                1076);
        }

        //---------------------------------------------------------
        //           Count - leaf
        if (this.HasChildren() == false)
        {
            // A leaf's width is its current width, capped when a cap exists. For example, myWidth
            // 80 under a cap of 60 gives 60.
            if (stkMax_W > 0)
            {
                ret_w = Math.Min(stkMax_W, myWidth);
            }
            else
            {
                ret_w = myWidth;
            }

            ret_w_chk = ret_w;
            if (show)
            {
                DebugStuff.MyDebug.DPrint(
                    DebugStuff.Global.sprintf("{0}{1,-40} A. Setting ret_w: {2}        fixedMin: {3}   myWidth: {4}",
                        new object[] { indent, Dynamics.NamedPtr_rect(this), ret_w_chk, _fixed_MinSize.ToString(), myWidth }), false,
                    "CalcMinSz_W_rcrs",
                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                    1091);
            }

            // Blank nodes, whose myUChar is null or empty, store the full cap as their raw width
            // but still return their capped current width. For example, a cap of 200 and myWidth
            // 30 give ret_w 200 and ret_w_chk 30.
            if ((this as MyNode) != null)
            {
                if (((this as MyNode)!.myUChar == "" || (this as MyNode)!.myUChar == null) && stkMax_W > 0)
                {
                    // Make blank spots as wide as the containing stack
                    // because width manipulation doesn't typically affect the height
                    ret_w = stkMax_W;

                    ret_w_chk = Math.Min(stkMax_W, myWidth);
                    if (show)
                    {
                        DebugStuff.MyDebug.DPrint(
                            DebugStuff.Global.sprintf("{0}{1,-40} B. Setting ret_w: {2}",
                                new object[] { indent, Dynamics.NamedPtr_rect(this), ret_w_chk }), false, "CalcMinSz_W_rcrs",
                            "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                            1104);
                    }
                }
            }
        }

        //---------------------------------------------------------
        //          This has children -- Stack
        else
        {
            // w collects the children's widths. stretchCount counts width-stretched children in
            // left-to-right stacks, and stretchCount_h counts bottom-stretched children in
            // vertical stacks.
            int w = 0;
            int stretchCount = 0;
            int stretchCount_h = 0;

            int ret_w_temp;
            // The outer margin is added on both sides at the end. The inner gap starts at 0 so
            // that no gap comes before the first counted child.
            int my_x_margin = myMargins.Width;
            int my_x_inner_margin = 0;

            if (show)
            {
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf(
                        "{0}{1,-40} Setting my_x_margin: {2}    {3}  child count: {4}",
                        new object[] { indent, Dynamics.NamedPtr_rect(this), my_x_margin, Dynamics.NamedPtr(this), this.Count }),
                    false, "CalcMinSz_W_rcrs",
                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                    1124);
            }

            string indent_cached = indent;
            indent = indent + "  ";
            MyBase[] ary1 = this.ChildListToArray();
            if (APP.isValid(ary1))
            {
                foreach (MyBase lb in ary1)
                {
                    // Stretch counting uses the orientation of the child's parent, and only
                    // vertical orientations count a bottom stretch.
                    if (lb.isStretched_Bottom)
                    {
                        if (lb._myParent.myOrientation == eStkDir.Vert_TopDown ||
                            lb._myParent.myOrientation == eStkDir.Vert_BotUp)
                        {
                            stretchCount_h = stretchCount_h + 1;
                        }
                    }

                    if (lb.isStretched_Width)
                    {
                        if (lb._myParent.myOrientation == eStkDir.Horz_LeftRight)
                        {
                            // A width-stretched child in a left-to-right stack that is also docked
                            // right is logged twice and then fails the assert.
                            stretchCount = stretchCount + 1;
                            // can't have both strecthed and docked
                            if (lb.isDocked_Right)
                            {
                                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf(
                                        "{0} Can't be both stretched AND docked on the right. ", new object[] { Dynamics.NamedPtr(lb) }), false,
                                    "CalcMinSz_W_rcrs",
                                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                                    1142);
                                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf(
                                    "{0} lb._myAttr hash: {1} ", new object[] { Dynamics.NamedPtr(lb), lb._myAttr.GetHashCode() }), false,
                                    "CalcMinSz_W_rcrs",
                                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                                    1143);
                                DebugStuff.MyDebug.DoAssert(!lb.isDocked_Right,
                                    "Can't be both stretched AND docked on the right. Only makes sense to dock left (default) and stretch to the right.",
                                    "CalcMinSz_W_rcrs",
                                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                                    1145);
                            }
                        }
                    }

                    // The assert is checked after every child, so it fires as soon as a second
                    // stretched child in the same direction is counted.
                    DebugStuff.MyDebug.DoAssert(
                        (stretchCount <= 1) && (stretchCount_h <= 1),
                        $@"Can't have more than one stretched item in any given stack: {Dynamics.NamedPtr_rect(lb)}",
                        "CalcMinSz_W_rcrs",
                        "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                        1148);

                    if (show)
                    {
                        DebugStuff.MyDebug.DPrint(
                            DebugStuff.Global.sprintf("{0}{1,-40} call CalcMinSz_W_rcrs for {1}",
                                new object[] { indent, Dynamics.NamedPtr_rect(lb) }), false,
                            "CalcMinSz_W_rcrs",
                            "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                            1152);
                    }

                    // Every child is recursed into, whatever the orientation, so every
                    // descendant's width gets set. The child receives the larger of its own fixed
                    // maximum and this cap, and then takes the smaller of that and its own maximum
                    // when both are positive. For example, a cap of 150 with a child maximum of
                    // 100 ends at 100.
                    ret_w_temp = lb.CalcMinSz_W_rcrs(indent ?? "", Math.Max(lb.fixedMax_W(), stkMax_W), false);
                    // Left-to-right stacks add child widths with inner gaps between them. For
                    // example, children of 40, 50 and 30 with an inner gap of 5 give 130. With
                    // ignoreMinSizeCalc_w set, the children are not summed and w stays 0. Every
                    // other orientation takes the widest child.
                    if (myOrientation == eStkDir.Horz_LeftRight)
                    {
                        if (ignoreMinSizeCalc_w == false)
                        {
                            w += my_x_inner_margin;
                            if (show)
                            {
                                DebugStuff.MyDebug.DPrint(
                                    DebugStuff.Global.sprintf(
                                        "{0}{1,-40}  C. Setting w: {2}   min_w: {3}   my_x_inner_margin: {4}",
                                        new object[] { indent, Dynamics.NamedPtr_rect(lb), w, ret_w_temp, my_x_inner_margin }), false,
                                    "CalcMinSz_W_rcrs",
                                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                                    1160);
                            }

                            w = w + ret_w_temp;
                            if (show)
                            {
                                DebugStuff.MyDebug.DPrint(
                                    DebugStuff.Global.sprintf(
                                        "{0}{1,-40}  D. Setting w: {2}   min_w: {3}",
                                        new object[] { indent, Dynamics.NamedPtr_rect(lb), w, ret_w_temp }), false, "CalcMinSz_W_rcrs",
                                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                                    1163);
                            }

                            // The gap is set after the first child is added, so later children
                            // each get one gap in front of them and the last child gets none after
                            // it.
                            my_x_inner_margin = myInnerMargins.Width;
                        }
                    }
                    else
                    {
                        w = Math.Max(w, ret_w_temp);
                        if (show)
                        {
                            DebugStuff.MyDebug.DPrint(
                                DebugStuff.Global.sprintf(
                                    "{0}{1,-40}  E. Setting w: {2}  my children: {3}",
                                    new object[] { indent, Dynamics.NamedPtr_rect(lb), w, ret_w_temp }), false, "CalcMinSz_W_rcrs",
                                "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                                1170);
                        }
                    }
                }
            }

            indent = indent_cached;

            // The outer margin is counted on both sides. For example, w = 130 with a margin width
            // of 10 gives ret_w = 150.
            ret_w = w + my_x_margin * 2;
            if (show)
            {
                DebugStuff.MyDebug.DPrint(
                    DebugStuff.Global.sprintf("{0}{1,-40}  type: {2}   {3}",
                        new object[] { indent, Dynamics.NamedPtr_rect(this), GetType(), _myXmlElement }), false, "CalcMinSz_W_rcrs",
                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                    1178);
            }

            if (show)
            {
                DebugStuff.MyDebug.DPrint(
                    DebugStuff.Global.sprintf("{0}{1,-40}  F. Setting children_w: {2}   my_x_margin: {3}",
                        new object[] { indent, Dynamics.NamedPtr_rect(this), ret_w, my_x_margin }), false,
                    "CalcMinSz_W_rcrs",
                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                    1179);
            }

            // w is reused here to hold the capped width. ret_w stays uncapped, so a cap of 120
            // gives ret_w_chk = 120 while the children size keeps 150.
            if (stkMax_W > 0)
            {
                w = Math.Min(stkMax_W, ret_w);
                if (show)
                {
                    DebugStuff.MyDebug.DPrint(
                        DebugStuff.Global.sprintf(
                            "{0}{1,-40}  G. Setting ret_w: {2}  fixed_MinSize: {3}",
                            new object[] { indent, Dynamics.NamedPtr_rect(this), w, _fixed_MinSize?.ToString() }), false, "CalcMinSz_W_rcrs",
                        "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                        1186);
                }
            }

            // With no cap, the returned width is the full children width plus margins.
            ret_w_chk = stkMax_W > 0 ? w : ret_w;
            if (show)
            {
                DebugStuff.MyDebug.DPrint(
                    DebugStuff.Global.sprintf("{0}{1,-40}  H. Setting ret_w: {2}",
                        new object[] { indent, Dynamics.NamedPtr(this), ret_w_chk }), false, "CalcMinSz_W_rcrs",
                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                    1191);
            }
        }

        // This fires for a leaf of width 0, or for a stack whose children and margins sum to 0,
        // unless a blank node's cap already set the value.
        DebugStuff.MyDebug.DoAssert((ret_w_chk != 0),
            indent + " width  Can't be zero here " + Dynamics.NamedPtr(this), "CalcMinSz_W_rcrs",
            "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
            1196);

        // Drawn shapes still return their width but store nothing on themselves.
        if (this is not MyDrawnShape)
        {
            // With ignoreMinSizeCalc_w set, neither the children size nor the width is stored. The
            // value is still returned, so the parent uses it.
            if (ignoreMinSizeCalc_w == false)
            {
                // The children size receives the uncapped width. The element's own width receives
                // the capped width through the aspect-checking setter, and only when the element
                // is not width-stretched; stretched widths are left for the stretch passes.
                setChildrenSize_w(indent, ret_w);
                if (show)
                {
                    DebugStuff.MyDebug.DPrint(
                        DebugStuff.Global.sprintf("{0}{1,-40}  I. Set ChildrenSize: {2}",
                            new object[] { indent, Dynamics.NamedPtr_rect(this), ret_w }), false, "CalcMinSz_W_rcrs",
                        "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                        1206);
                }

                if (!isStretched_Width)
                {
                    if (show)
                    {
                        DebugStuff.MyDebug.DPrint(
                            DebugStuff.Global.sprintf("{0}{1,-40}  call Set_Width_aspectChk  ret_w: {2}",
                                new object[] { indent, Dynamics.NamedPtr(this), ret_w_chk.ToString() }), false,
                            "CalcMinSz_W_rcrs",
                            "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                            1223);
                    }

                    Set_Width_aspectChk(indent, ret_w_chk);
                }
            }

            if (show)
            {
                DebugStuff.MyDebug.DPrint(
                    DebugStuff.Global.sprintf(
                        "{0}{1,-40}  return {2}", new object[] { indent, Dynamics.NamedPtr(this), ret_w_chk.ToString() }), false,
                    "CalcMinSz_W_rcrs",
                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                    1227);
            }

            // This second zero check only logs, unlike the assert above.
            if (ret_w_chk == 0)
            {
                DebugStuff.MyDebug.DPrint(
                    DebugStuff.Global.sprintf("{0}{1,-40}  Can't be zero here B.",
                        new object[] { indent, Dynamics.NamedPtr(this) }), false, "CalcMinSz_W_rcrs",
                    "/Users/devuser/TMA/__nTrunk__/Shared/zCore/CoreCtrls/MyBase_calc.cs",
                    1228);
            }
        }

        // The parent adds this value or takes its maximum, so every width is computed from the
        // leaves up.
        return ret_w_chk;
    }

    //-------------------------------------------------------

    private int CalcMinSz_H(string indent, int stkMax_H)
    {
        // ret starts at 0 and the recursive height pass fills it through the ref parameter. The
        // walk starts with top = true, so the root itself is never skipped.
        int ret = 0;
        CalcMinSz_H_rcrs(indent, stkMax_H, ref ret, true);
        return ret;
    }
}
