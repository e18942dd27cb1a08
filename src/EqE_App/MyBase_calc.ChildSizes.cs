/*
 * Recomputes widget sizes over a tree of children in four passes: word wrap, growing parents to
 * fit children plus margins, shrinking rows inside a fixed-height parent, and a bottom-up size
 * sum. ChildList_DoMultiLine drives the wrap pass through DoMultiLine_rcrs and, only if some text
 * rewrapped, reruns layout, minimum heights, row alignment, Y positions and vertical centering in
 * that order. ChildList_Expand_rcrs and CalcChildSizes both recurse into children first and then
 * fold the children's finished sizes, margins and inner gaps into the parent. Each recursive pass
 * skips a MyView_Stk marked drawOnTop when it is reached as a child, but still processes one that
 * is the starting widget. nestCnt is shared state: it is raised on entry and lowered on exit, so
 * nested wrap calls get distinct "ML__n__" labels in the debug indent.
 */
using System;
using System.Linq;
using System.Runtime.Intrinsics.Arm;
using static DebugStuff.MyDebug;
using static DebugStuff.Global;
using static EqE_App.APP;

namespace EqE_App
{
    /// <summary>
    /// I created this file to keep the code that does the calculations,
    /// as far away from the code that does everything else as I could
    /// </summary>
    public abstract partial class MyBase
    {
        ///<summary>  
        ///     If the children won't fit the settings of a parent widget, then expand the parents
        /// for example:
        ///     The title of a document is longer than the page width, so expand the page width.
        ///
        /// This calc needs to re-stack the Widget_List when it's done
        ///</summary>
        /// <returns>true if the word wrap changed the layout</returns>

        private bool ChildList_DoMultiLine(string indent)
        {
            // Keep the caller's indent so it can be put back once the nested label has been used.
            String indentZ = indent;
            // nestCnt is raised here and lowered at the end, so its value tracks how deeply wrap
            // calls are nested; the label built from it tells nested calls apart in debug output.
            nestCnt++;
            indent = indent + "ML__" + nestCnt.ToString() + "__:";

            // Local switch for the debug output in this method only; the app-wide debug flags are
            // not consulted here.
            bool debug = false;

            if (debug)
            {
                DPrint($"{indent}call this.DoMultiLine_rcrs: {this.getDumpItStr("")} ");
            }
            // Called with top left true, so this widget is processed even if it is an on-top view
            // that the recursion would otherwise skip.
            bool ret = DoMultiLine_rcrs(indent);
            // The follow-up steps run only when some text actually rewrapped; when nothing
            // changed, the whole relayout is skipped.
            if (ret)
            {
                /* after expanding to clear the new word wrap     */
                CalcSizeLayout(indent, eDebug.Turn_Off, true, false, false, false);

                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}    call this.CalcMinSz_H_bottomUp: ");
                }

                // Minimum heights are rebuilt from the leaves upward after the wrap has changed
                // how many lines some children occupy.
                CalcMinSz_H_bottomUp(indent, debug); /* this optimizes things for a window change */
                                                     /* This could have a problem with text wrap */

                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}    call this.Calc_Ys: ");
                }

                // A row note is re-aligned through the row returned by Get_myEqRow; the
                // null-conditional call skips this when there is no such row.
                if (this is MyRowNote)
                {
                    this.Get_myEqRow()?.AlignChild_h(indent, debug);       /* re-align the items because it's artificially wider.     */
                }
                if (this is MyEqRowCmt)
                {
                    // The type test just above means the cast cannot give null, so the
                    // null-forgiving operator is sound here.
                    MyEqRowCmt rowCmt = this as MyEqRowCmt;
                    rowCmt!.Comment.AlignChild_w(indent, debug);
                }

                // Y positions are placed after the height and alignment steps above, then children
                // are centered vertically as the last step.
                Calc_Ys(indent);

                CenterChild_v_recur(indent, debug);
            }

            nestCnt--;
            indent = indentZ;

            // True when this widget, one of its direct wrapping children, or any deeper descendant
            // rewrapped.
            return ret;
        }

        /// <summary>
        /// Walks the tree and lets each MyMultiLineStk rewrap its text. ret collects changes
        /// reported by recursive calls, while itaChg collects rewraps done at this level, on this
        /// widget or on a direct child.
        /// </summary>
        private bool DoMultiLine_rcrs(string indent, bool top = true)
        {
            bool ret = false;
            bool itaChg = false;
            // An on-top view is skipped only when reached as a child (top false); when it is the
            // starting widget it is still processed.
            if (!top && myType.isMyView_Stk)
            {
                if (((MyView_Stk)this).drawOnTop)
                {
                    DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  Skip the calc on this");
                    return ret;
                }
            }

            bool debug = false;
            
            if (this.HasChildren())
            {
                // Leaves and MyNode subtrees are not searched, so both return false.
                if (!(this is MyNode))
                {
                    if (debug) DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}      Count: {Count}");

                    if (this is MyMultiLineStk)
                    {
                        if (debug)
                        {
                            DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  call handleWordWrap");
                        }
                        // When this widget is a wrapping stack itself, it rewraps first and, if
                        // the wrap changed, its own layout is recalculated before its children are
                        // visited.
                        if (((MyMultiLineStk)this).handleWordWrap(indent))     /* doesn't re-do or re-do properly  */
                        {

                            itaChg = true;
                            this.CalcSizeLayout(indent, eDebug.Turn_Off, true, false, false, false);
                            if (debug) DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}     setting changed = true"); ;
                        }
                    }

                    // MyForEach walks the array from ChildListToArray using inRange, current and
                    // next.
                    MyForEach<MyBase> cli = new MyForEach<MyBase>(ChildListToArray());
                    while (cli.inRange)
                    {
                        MyBase child = cli.current;
                        if (debug)
                        {
                            DPrint($"{indent}{Dynamics.NamedPtr_rect(child),-40}");
                        }

                        // A wrapping child is rewrapped and relaid out but not recursed into;
                        // because of the else-if, its own children are not visited by this pass.
                        if (child is MyMultiLineStk)      /* doesn't re-do or re-do properly  */
                        {

                            if (debug)
                            {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(child),-40}  call handleWordWrap");
                            }
                            if (((MyMultiLineStk)child).handleWordWrap(indent))
                            {
                                bool _useHandleW = true;
                                child.CalcSizeLayout(indent, eDebug.Turn_Off, _useHandleW, false, false, false);
                                if (debug) DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}     setting changed = true");
                                itaChg = true;
                            }
                        }
                        else if (child.HasChildren())
                        {
                            // Deeper children get a longer indent and top false, so on-top views
                            // among them are skipped.
                            if (child.DoMultiLine_rcrs(indent + "    ", false))
                            {
                                ret = true;
                                if (debug) DPrint($"{indent}{Dynamics.NamedPtr_rect(child),-40}     setting changed = true");
                            }
                        }

                        cli.next();
                    }
                }
            }

            if (debug) DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}     return changed: {ret}");
            
            // Both flags are plain bools already computed, so the non-short-circuit OR simply
            // merges the two change sources.
            return ret | itaChg;
        }
        /*******************************************************************/
        /// <summary>
        /// the width is dynamic
        /// This might need to know that the window/component is safe.
        /// </summary>
        private bool ExpandForMargins_rcrs(string indent)
        {
            // Starts the expand pass with top true, so the starting widget is processed even if it
            // is an on-top view.
            return ChildList_Expand_rcrs(indent);
        }
        private bool ChildList_Expand_rcrs(string indent, bool top = true)
        {
            bool ret = false;

            // Debug output turns on if either app flag is set.
            bool debug = APP.Debug_Allow_DebugCalcs;
            debug = debug || APP.Debug_FixedSizes;

            if (!top && myType.isMyView_Stk)
            {
                if (((MyView_Stk)this).drawOnTop) return ret;
            }

            if (debug)
            {
                DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  {getDumpItStr("")}");
            }
            // Drawn shapes are excluded from expansion unless their shape mode is a text box;
            // leaves and MyNode widgets are excluded as well.
            bool  IsScToDrawing = (this is MyDrawnShape && !(((MyDrawnShape)this).myShape == MyBase.eDrawMode_Shape.eTextBox));
            if (this.HasChildren() && !(this is MyNode) && !IsScToDrawing)     /* here to check on window sizes to margins */
            {
                // Both running totals start at the margin on both sides. Example, horizontal:
                // margins 5x3, inner width gap 2, children 40x10 and 30x12 give cur_w 10, then
                // 10+40+0=50, then 50+30+2=82, and cur_h 6, then max(6,16)=16, then max(16,18)=18.
                int cur_w = 2 * this.myMargins.Width;
                int cur_h = 2 * this.myMargins.Height;
                int lastWidth_inner = 0;
                int lastHeight_inner = 0;

                indent = indent + "    ";
                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}   height: {cur_h}  AAAAAAAAAAAAAAAAAAAAAAAAA");

                }

                MyForEach<MyBase> cli = new MyForEach<MyBase>(this.ChildListToArray());
                while (cli.inRange)
                {
                    MyBase wdg = cli.current;
                    if ((wdg).HasChildren())
                    {
                        // Children are expanded first, so their sizes are already final when they
                        // are added into this widget's totals; the child's return value is
                        // ignored.
                        _ = (wdg).ChildList_Expand_rcrs(indent + "    ", false);
                    }

                    if (debug)
                    {
                        DPrint($"{indent}{Dynamics.NamedPtr_rect(wdg),-40}   height: {cur_h}  BBBBBBBBBBBBBBBBBBBBBBBBB");

                    }
                    if (myOrientation.Equals(eStkDir.Horz_LeftRight))
                    {
                        // With ignoreMinSizeCalc_w set, horizontal children add nothing, so both
                        // totals stay at the margin-only values.
                        if (!ignoreMinSizeCalc_w)
                        {
                            cur_w = cur_w + (wdg).myWidth + lastWidth_inner;

                            // A scrollable page child does not raise the row height; it counts
                            // only while cur_h is still zero, which needs zero vertical margins
                            // and nothing counted before it.
                            if (!(wdg).isScrollablePage)
                            {
                                cur_h = Math.Max(cur_h, (wdg).myHeight + 2 * this.myMargins.Height);
                            }
                            else if (cur_h == 0)
                            {
                                cur_h = (wdg).myHeight + 2 * this.myMargins.Height;
                            }

                            if (debug) DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  lb: {Dynamics.NamedPtr_rect(wdg)}     new width: {cur_w}   width_inner: {lastWidth_inner}  height: {cur_h}   this.myMargins: {this.myMargins.ToString()}"); ;
                        }
                    }
                    else   /* vertical orientation */
                    {
                        if (debug)
                        {
                            DPrint($"{indent}{Dynamics.NamedPtr_rect(wdg),-40}   height: {cur_h}  CCCCCCCCCCCCCCCCCCCCCCCCC");

                        }
                        /* ignoreMinSizeCalc_h is for the MyScContainer/MyDrawing size, or a scrolling page   */
                        if (!(ignoreMinSizeCalc_h_forScContainer || this is MyDrawing))
                        {
                            // Vertically, the width is the widest child plus both side margins,
                            // and heights are summed with the inner gap between children.
                            cur_w = Math.Max(cur_w, wdg.myWidth + 2 * this.myMargins.Width);
                            cur_h = cur_h + wdg.myHeight + lastHeight_inner;
                            if (debug) DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} lb: {Dynamics.NamedPtr_rect(wdg)}  height_inner: {lastHeight_inner}   new height: {cur_h}     width: {cur_w}"); ;
                        }
                        else if (debug)
                        {
                            DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} lb: {Dynamics.NamedPtr_rect(wdg)}  ignoreMinSizeCalc_h");
                        }
                    }
                    if (debug)
                    {
                        DPrint($"{indent}{Dynamics.NamedPtr_rect(wdg),-40}   height: {cur_h}  DDDDDDDDDDDDDDDDDDDDDDDDD");

                    }

                    // Both totals start from margins and only grow by sizes and gaps, so a
                    // negative height here means a negative size or margin came in.
                    DoAssert(cur_h >= 0, "can't have negative h here");

                    // The inner gap is picked up after each child and added before the next one,
                    // so it falls only between children, never before the first.
                    lastWidth_inner = myInnerMargins.Width;
                    lastHeight_inner = myInnerMargins.Height;
                    cli.next();
                }
                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}   height: {cur_h}  EEEEEEEEEEEEEEEEEEEEEEEEE");

                }

                // Width is only ever grown here, never shrunk. A fixed width above 1 replaces the
                // computed one, and a fixed height above 1 is kept; 0 or 1 counts as not fixed.
                // Example: fixed (0,50) with cur_w 120 gives 120x50.
                if (cur_w > myWidth)
                {
                    if (_fixed_Size != null)
                    {
                        int newWidth = cur_w;
                        if (_fixed_Size.W > 1)
                        {
                            newWidth = _fixed_Size.W;
                        }
                        if (_fixed_Size.H > 1)
                        {
                            this.Set_mySize(indent, new MySize(newWidth, _fixed_Size.H));
                        }
                        else
                        {
                            this.Set_mySize(indent, new MySize(newWidth, this.myHeight));
                        }
                    }
                    else
                    {
                        /* expand the width to the children  */
                        setMySize_MinChk(indent, new MySize(cur_w, this.myHeight));
                    }

                    // Children are given cur_w even when a fixed width chose a different size for
                    // this widget.
                    this.setChildrenSize_w(indent, cur_w);

                    if (debug)
                    {
                        DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} width: {cur_w}");
                    }
                    if (debug)
                    {
                        DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} Set ChildrenSize: {cur_w}");
                    }
                }

                // Unlike width, height is changed on any difference, so it can shrink as well as
                // grow; a fixed height above 1 takes precedence over the computed one.
                if (cur_h != myHeight)
                {
                    if (_fixed_Size != null && _fixed_Size.H > 1)
                    {
                        this.Set_mySize(indent, new MySize(myWidth, _fixed_Size.H));
                        this.setChildrenSize_h(indent, _fixed_Size.H);
                    }
                    else
                    {
                        /* expand the height to the parent  */
                        setMySize_MinChk(indent, new MySize(myWidth, cur_h));
                        this.setChildrenSize_h(indent, cur_h);

                    }

                }

                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}{this.myOrientation} new ------------------------------");
                }

                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} height: {cur_h} ");
                }
                // After sizing, a horizontal row aligns its children in height, while other
                // orientations align children to the width below; the user-space root view is left
                // out of that width alignment.
                if (myOrientation == eStkDir.Horz_LeftRight)
                {
                    int aligned_children_h = AlignChild_h(indent, debug);
                    cur_h = Math.Max(aligned_children_h, cur_h);

                    if (debug)
                    {
                        DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} height: {cur_h}  aligned_children_h: {aligned_children_h}");
                    }
                }
                else if (this != APP.UserSpace_VS)
                {
                    indent = indent + "|    ";
                    AlignChild_w(indent, debug);                        /* alling children to the parents width:  centering, or side to side */

                    if (this is MySection)
                    {
                        ((MySection)this).AlignColumns(indent, debug);  /* special columns alignment for scrolling pages */
                    }
                    if ((this is MyKeyboard) && ((MyKeyboard)this).alignColumns != MyBase.eDoForEach.ignore)
                    {
                        if (debug)
                        {
                            DPrint($"{indent}AlignColumns  num_rows: {Count}      for {Dynamics.NamedPtr_rect(this)} ");
                        }
                        // Keyboards whose alignColumns setting is not ignore line up their keys in
                        // columns, taking the column count from the Count of ChildAt(1).
                        AlignColumns(indent, ((MyKeyboard)this).alignColumns, this.ChildAt(1).Count, 1, debug);

                        if (debug)
                        {
                            DPrint($"{indent}after AlignColumns  num_rows: {Count}      for {Dynamics.NamedPtr_rect(this)} ");
                        }
                        if (debug)
                        {
                            DPrint($"{indent}after AlignColumns  num_rows: {Count}      for {Dynamics.NamedPtr_rect(this.ChildFirst())}    this.myMargins.Width {myMargins.Width}");
                        }
                    }
                    // A table, or a row directly inside a table, aligns columns using Count as the
                    // row count and the first child's Count as the column count.
                    if ((this is MyTable) || ((this._myParent is MyTable)))
                    {
                        /* columns can span, but rows can't */
                        AlignColumns(indent, Count, this.ChildFirst().Count, 0, debug);
                    }
                }

            }

            return ret;
        }

        /// <summary>
        /// Shrinking is refused when Get_myOp returns non-null. It runs only when this widget, or
        /// else its parent, has a fixed height that is not zero; the &amp;&amp; chain evaluates the
        /// parent checks before starting the shrink.
        /// </summary>
        private bool ChildList_Shrink(string indent)
        {   /* have to be able to shrink childern.  If they can't shrink their children  */
            if (this.Get_myOp() != null)
                return false;

            if (this._fixed_Size != null && this._fixed_Size.H != 0)
                return ChildShrink_rcrs(indent);
            else
                return this.hasParent && _myParent._fixed_Size != null && _myParent._fixed_Size.H != 0 && ChildShrink_rcrs(indent);
        }

        /// <summary>
        /// This method does not call itself; it hands rows to ShrinkChild_h_horz and returns
        /// whether that reported a change. On-top child views, leaves, MyNode widgets and the
        /// user-space root are left alone.
        /// </summary>
        private bool ChildShrink_rcrs(string indent, bool top = true)
        {
            bool ret = false;
            bool debug = APP.Debug_Allow_DebugCalcs;
            if (!top && myType.isMyView_Stk)
            {
                if (((MyView_Stk)this).drawOnTop) return ret;
            }

            if (debug)
            {
                DPrint($"{indent}{Dynamics.NamedPtr(this),-40}");
            }

            if (this.HasChildren() && !(this is MyNode) && this != APP.UserSpace_VS)
            {
                // Any orientation other than the two vertical ones is treated as a row and may
                // have its children's widths shrunk.
                if (myOrientation != eStkDir.Vert_TopDown && myOrientation != eStkDir.Vert_BotUp)
                {
                    if (this.ShrinkChild_h_horz(indent + "-   ", debug))
                    {
                        ret = true;
                    }
                }
            }

            if (debug)
            {
                DPrint($"{indent}{Dynamics.NamedPtr(this),-40} returns: {ret}");
            }

            return ret;
        }

        /// <summary>
        /// CalcMinSize for a root, and the widths of all the children
        /// </summary>
        private int CalcChildSizes(string indent, bool top = true)
        {
            // Debug output here follows APP.Debug_Allow_DebugCalcs only.
            bool debug = APP.Debug_Allow_DebugCalcs;
            if (!top && myType.isMyView_Stk)
            {
                if (((MyView_Stk)this).drawOnTop) return 0;
            }

            indent = indent + "-    ";
            int ret_w = 0;
            int ret_h = 0;

            // A leaf reports its current size unchanged; only composite widgets sum their
            // children.
            if (!this.HasChildren())
            {
                ret_w = this.myW;
                ret_h = this.myH;
                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} A. Setting ret_w: {ret_w}        fixedMin: {_fixed_MinSize.ToString()}");
                }
            }
            else
            {
                int my_x_margin = this.myMargins.Width;
                // Inner margins start at zero and are set after each child, so a gap is added only
                // between children. Example, vertical: margins 4x2, inner height gap 3, children
                // 50x20 and 60x30 give ret_w max(50,60)+8=68 and ret_h 20+3+30+4=57.
                int my_x_inner_margin = 0;
                int my_y_margin = this.myMargins.Height;
                int my_y_inner_margin = 0;

                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} Setting my_x_margin: {my_x_margin}    {Dynamics.NamedPtr(this)}     ret_w: {ret_w}    child count: {Count}");
                }

                String old_indent = indent;
                indent = indent + "    ";

                MyBase[] wg_arr = this.ChildListToArray();
                if (APP.isValid(wg_arr))
                {
                    foreach (MyBase wdg in wg_arr)
                    {
                        if (debug)
                        {
                            DPrint($"{indent}{Dynamics.NamedPtr_rect(wdg),-40} call CalcMinSz_W_rcrs for {Dynamics.NamedPtr_rect(wdg)}");
                        }

                        // Children are sized first, so their myW and myH hold fresh values when
                        // they are folded into this widget's totals.
                        wdg.CalcChildSizes(indent + "||||: ", false);
                        if (myOrientation.Equals(eStkDir.Horz_LeftRight))
                        {
                            // Horizontally, height is the tallest child and widths are summed with
                            // gaps; vertically, the roles swap.
                            ret_h = Math.Max(ret_h, wdg.myH);
                            ret_w = ret_w + my_x_inner_margin;

                            if (debug)
                            {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(wdg),-40}  C. Setting ret_w: {ret_w}   my_x_inner_margin: {my_x_inner_margin}", false);
                            }

                            ret_w = ret_w + wdg.myW;

                            if (debug)
                            {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(wdg),-40}  D. Setting ret_w: {ret_w}", false);
                            }

                            my_x_inner_margin = myInnerMargins.Width;
                        }
                        else
                        {
                            ret_w = Math.Max(ret_w, wdg.myW);
                            ret_h = ret_h + my_y_inner_margin;

                            if (debug)
                            {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(wdg),-40}  C. Setting ret_w:h  {ret_w}:{ret_h}   my_x_inner_margin: {my_y_inner_margin}");
                            }

                            ret_h = ret_h + wdg.myH;
                            if (debug)
                            {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(wdg),-40}  D. Setting ret_h: {ret_h}");
                            }
                            my_y_inner_margin = myInnerMargins.Height;
                            if (debug)
                            {
                                DPrint($"{indent}{Dynamics.NamedPtr_rect(wdg),-40}  E. Setting ret_h: {ret_h}");
                            }

                        }

                    }
                }

                indent = old_indent;
                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  F. ret_w:h {ret_w}:{ret_h}  ");
                }

                // Margins are added on both sides once all children have been counted.
                ret_w = ret_w + (my_x_margin * 2);

                ret_h = ret_h + (my_y_margin * 2);

                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  type: {this.GetType()}   {this._myXmlElement}");
                }
                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  F.1 Setting ret_w:h {ret_w}:{ret_h}  ");
                }

                // A zero total, such as with no valid children and zero margins, falls back to the
                // current size instead of collapsing to zero.
                if (ret_w == 0)
                    ret_w = this.myWidth;
                if (ret_h == 0)
                    ret_h = this.myHeight;
                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr(this),-40}  H.0 Setting ret_w:h {ret_w}:{ret_h}");
                }

            }

            if (!ignoreMinSizeCalc_w)
            {
                // The width is pushed to the children unless ignoreMinSizeCalc_w is set, while the
                // height below is always pushed.
                this.setChildrenSize_w(indent, ret_w);

                if (debug)
                {
                    DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  I. Set ChildrenSize_w: {ret_w}");
                }
            }
            this.setChildrenSize_h(indent, ret_h);
            if (debug)
            {
                DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  I. Set ChildrenSize_h: {ret_h}");
            }
            if (debug)
            {
                DPrint($"{indent}{Dynamics.NamedPtr(this),-40}  return {ret_w.ToString()}");
            }
            // A zero width is only reported in the output; it is still returned.
            if (ret_w == 0)
            {
                DPrint($"{indent}{Dynamics.NamedPtr(this),-40}  Can't be zero here B.");
            }

            // Only the width is returned; the height reaches callers only through
            // setChildrenSize_h.
            return ret_w;
        }
    }
}
