using static System.Net.Mime.MediaTypeNames;
using DebugStuff;
using static EqE_App.APP;
using System;
using System.Runtime.CompilerServices;
using APP = EqE_App.APP;
using Global = DebugStuff.Global;


namespace EqE_App
{
    /// <summary>
    /// A starting MyBase class for MyDialog,  and other controls.
    /// </summary>
    public abstract partial class MyBase : MyUniveralBase
    {
        /// <summary>
        /// Raise each match-max-left node to the max height of the siblings that follow it.
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="debug_this"></param>
        void MatchMaxSiblings_left(string indent, bool debug_this = false)
        {
            MyBase[] kids = ChildListToArray();
            foreach (MyBase mb in kids.ForEach())
            {
                // Only nodes whose symbol is a match-max-left marker are raised. Despite the
                // method name, the height comes from the siblings after the marker, since
                // getMaxHeight_from is called with kRight false.
                if (mb is MyNode && ML.isMatchMax_Left((mb as MyNode).myUChar))
                {
                    if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Match the max height of all nodes/stks to left", indent, mb.namedPtr));
                    bool kRight = false;
                    // Heights only ever grow here. If no sibling follows the marker, max_h is 0
                    // and the node keeps its height.
                    int max_h = getMaxHeight_from(indent, mb, kRight, debug_this);
                    if (max_h > mb.myH) mb.Set_Height(indent, max_h);
                }
                // The indent grows on every child, not only on matches, so it only shifts the
                // debug output.
                indent += "  ";
            }
        }//end func Method

        /// <summary>
        /// Raise each match-max-right node to the max height of the siblings that follow it, up to the row note/button.
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="debug_this"></param>
        void MatchMaxSiblings_right(string indent, bool debug_this = false)
        {
            MyBase[] kids = ChildListToArray();
            foreach (MyBase mb in kids.ForEach())
            {
                // Same as the left pass, but the scan stops at the first MyRowNote or MyRowButton,
                // so a note or button never sets the marker's height.
                if (mb is MyNode && ML.isMatchMax_Right((mb as MyNode).myUChar))
                {
                    if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Match the max height of all nodes/stks to right", indent, mb.namedPtr_rect));
                    bool kRight = true;
                    int max_h = getMaxHeight_from(indent, mb, kRight, debug_this);
                    if (max_h > mb.myH) mb.Set_Height(indent, max_h);
                }
                indent += "  ";
            }
        }//end func Method

        /// <summary>
        /// Get the max_h from a parent level.  
        /// Go until you don't get to _lb, then from there scan the same level.  kRight stops at 
        /// the row.button.  
        /// </summary>
        /// <param name="_lb">Lookahead bottom</param>
        /// <param name="indent"></param>
        /// <param name="kRight">True/False, if to stop at the rowButton or not</param>
        /// <param name="debug_this"></param>
        int getMaxHeight_from(string indent, MyBase _lb, bool kRight, bool debug_this = false)
        {
            int max_h = 0;
            bool ok_to_search = false;

            // Both branches only count children that come after _lb, and _lb itself is never
            // counted. If _lb is not a direct child, the result is 0.
            if (kRight)
            {
                foreach (MyBase mb in ChildListToArray().ForEach())
                {//loop without dups.
                    // The break comes before the ok_to_search check, so a note or button that
                    // comes before _lb ends the scan early and the result stays 0.
                    if (mb is MyRowNote || mb is MyRowButton) break;
                    if (ok_to_search)
                    {
                        max_h = Math.Max(mb.myH, max_h);
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} max_h: {2}", indent, mb.namedPtr, max_h));
                    }
                    //start searching here
                    if (mb == _lb)
                    {
                        ok_to_search = true;
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Found It: ", indent, mb.namedPtr));
                    }
                }
            }
            else
            {
                // MyForEach walks the same child array. The extra arguments are passed as they
                // stand, and the loop steps only through next().
                MyForEach<MyBase> loop = new MyForEach<MyBase>(ChildListToArray(), true, -1);
                while (loop.inRange)
                {//loop without dups.
                    MyBase mb = loop.current;

                    if (ok_to_search)
                    {
                        max_h = Math.Max(mb.myH, max_h);
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} max_h: {2}", indent, mb.namedPtr, max_h));
                    }
                    //start searching here
                    if (mb == _lb)
                    {
                        ok_to_search = true;
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Found It: ", indent, mb.namedPtr));
                    }
                    // Without this call the while loop would never end, because inRange is the
                    // only exit.
                    loop.next();
                }
            }//end else
            return max_h;
        }//end func Method

        /// <summary>
        /// MatchParen_H:
        /// if a stack, then search all children for enclosing parenthesis, they each must have the same height, so expand the smaller ones to match.
        /// </summary>
        void MatchParen_H(string indent, bool debug_this = false)
        { //must not cross row boundaries.

            if (this is MyStack)
            {
                // Each bracket kind gets its own fresh list, so a "(" can never pair with a "]" or
                // "}". Round, curly and square brackets are matched independently.
                MyLinkedList<MatchedEntities> list = new MyLinkedList<MatchedEntities>("");
                MatchParen_H(indent, Entity.lpar, Entity.rpar, list, debug_this);

                list = new MyLinkedList<MatchedEntities>("");
                MatchParen_H(indent, Entity.lbrace, Entity.rbrace, list, debug_this);

                list = new MyLinkedList<MatchedEntities>("");
                MatchParen_H(indent, Entity.lbrack, Entity.rbrack, list, debug_this);
            }
        }//end func Method
        void MatchParen_H(string indent, ML.EntityPair leftEnt, ML.EntityPair rightEnt, MyLinkedList<MatchedEntities> list, bool debug_this = false)
        {
            if (!(this is MyStack)) return; //only stacks.
            // These stack types never take part in bracket matching, and neither do their
            // children, because the return comes before the recursion.
            if (this is MySection ||
                this is MyPage ||
                this is MyPageDiag ||
                this is MyEqLabel ||
                this is MyEqRow ||
                this is MyEqRowCmt ||
                this is MyEqRowDrw ||
                 this is MyRowNote) return; //skip some.

            indent += "  ";

            // One list is shared down the recursion, so a left bracket inside a nested stack can
            // pair with a right bracket in its parent or in a sibling stack.
            foreach (MyBase mb in ChildListToArray().ForEach())
            {
                if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Check:  {2}", indent, Dynamics.NamedPtr(this), mb.namedPtr));
                if (mb is MyNode)
                {
                    if ((mb as MyNode).isEntity(leftEnt))
                    {
                        // Each left bracket adds an open entry with a null right. Entries stay in
                        // source order.
                        list.Add(new MatchedEntities(mb, null));
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Found Left:  {2}", indent, Dynamics.NamedPtr(this), mb.namedPtr));
                    }
                    else if ((mb as MyNode).isEntity(rightEnt))
                    {
                        // keep checking, need to traverse the list.
                        if (list.Count == 0)
                        {
                            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Mismatched:  {2}       list.Count: {3}", indent, Dynamics.NamedPtr(this), mb.namedPtr, list.Count));
                            return;  //mismatched.
                        }
                        int ii = list.Count - 1;
                        MatchedEntities match = null;
                        // This scans from the newest entry backwards for the nearest one that is
                        // still open. It works like a stack, so "( ( ) )" pairs the inner brackets
                        // first.
                        for (; ii >= 0; --ii)
                        {
                            match = list.AtIndex(ii);
                            if (match.right == null) break;
                        }
                        // The check is needed because the loop leaves match at the oldest entry
                        // when every entry is already closed.
                        if (match != null && match.right == null)
                        {
                            match.right = mb;
                            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Found Right:  {2}", indent, Dynamics.NamedPtr(this), mb.namedPtr));
                        }
                        else
                        {
                            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Mismatched {2}   no empty found, all already contain a RightEnt", indent, Dynamics.NamedPtr(this), mb.namedPtr));
                            // One extra right bracket aborts the rest of this stack, including the
                            // height pass.
                            return;  //missing left, already found.
                        }

                    }//end else if
                }
                else if (mb.HasChildren())
                {
                    // The callee runs its own height pass over the same shared list, so pairs
                    // found lower down are checked again at each level above.
                    mb.MatchParen_H(indent + "   ", leftEnt, rightEnt, list, debug_this);
                }
            } // end for
            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} here list.Count:  {1}", indent, list.Count));

            //this is a stack
            foreach (MatchedEntities matched in list)
            {
                // Pairs that are still open are skipped. A left bracket with no right bracket
                // never has its height changed.
                if (matched.left != null && matched.right != null)
                {
                    if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} matched.left:  {1}", indent, matched.left.namedPtr));
                    //now search everything between the two, and see if any are taller than the page, count the max height.
                    int max_h_inner = 0;
                    bool ok_to_search = false;
                    // This only scans this stack's own direct children. If either bracket of a
                    // pair sits in a different stack, the scan finds nothing between them, and
                    // max_h_inner stays 0 or picks up the wrong range.
                    foreach (MyBase mb in ChildListToArray().ForEach())
                    {//loop without dups.
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} mb:  {1}", indent, mb.namedPtr));
                        if (ok_to_search)
                        {
                            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} found one in between parens:  {1}", indent, mb.namedPtr));
                            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} max_h_inner {1}    mb.myH:  {2}", indent, max_h_inner, mb.myH));
                            // The right bracket ends the range, so neither bracket's own height is
                            // included.
                            if (matched.right == mb) break;
                            if (max_h_inner < mb.myH) max_h_inner = mb.myH;
                        }
                        else if (matched.left == mb)
                        {
                            ok_to_search = true;
                        }

                    }//end foreach loop

                    // A pair with nothing between it, such as "()", or content only 1 high, leaves
                    // the brackets unchanged. Both brackets get the same height, even if that
                    // makes one of them smaller.
                    if (max_h_inner > 1)
                    {
                        matched.left.Set_Height(indent, max_h_inner);
                        matched.right.Set_Height(indent, max_h_inner);
                    }
                }//end if.
            }//end foreach
        }//end func Method

        /// <summary>
        /// Center the children vertically again, after we have recalculated others.    
        /// these are found located else-where.
        /// whenever we change the size, we have to relocate the cells!  Oops.
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="debug_this"></param>
        void CenterChild_v_recur(string indent, bool debug_this)
        {
            // The caller's flag is ignored and replaced by the global keyboard debug switch.
            debug_this = APP.Debug_Keyboards;
            if (debug_this) DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40} Center my children vertically:", indent, Dynamics.NamedPtr_rect(this)));
            string old_indent = indent;
            indent = indent + "    ";

            foreach (MyBase mb in ChildListToArray().ForEach())
            {
                // Only children of left-to-right stacks are centred. Top or bottom alignment and
                // bottom docking are left alone, but the recursion below still runs for those
                // children.
                if (myOrientation == eStkDir.Horz_LeftRight && mb.myVertAlign != eVertAlign.Bottom && mb.myVertAlign != eVertAlign.Top && mb.isDocked_Bottom == false) //dont touch ones that were set.
                {
                    // _myParent is this stack, so the centring uses the full height, margins
                    // included.
                    int parentHeight = mb._myParent.myH;

                    if (mb.myHeight != parentHeight)
                    {
                        // Example: a parent 30 high and a child 11 high gives top = 9. Integer
                        // division puts the odd pixel below the child. A child taller than its
                        // parent gets a negative Y.
                        int new_Top = (parentHeight - mb.myHeight) / 2;
                        // skipCalc_XY children keep the Y they were given, but their children are
                        // still visited.
                        if (mb.skipCalc_XY == false) mb.myLoc_Y = new_Top;
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} center vertically: new_y {2}", indent, Dynamics.NamedPtr_rect(mb), new_Top));
                    }
                    else
                    {
                        if (mb.skipCalc_XY == false) mb.myLoc_Y = 0;
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} center vertically: new_y {2}", indent, Dynamics.NamedPtr_rect(mb), 0));
                    }

                }
                if (mb.HasChildren())
                {
                    mb.CenterChild_v_recur(indent + "   |", debug_this);
                }

            } //end for
            // Restoring indent has no effect on the caller, because strings are passed by value.
            indent = old_indent;
        }//end func Method

        /// <summary>
        /// Drawing is readonly; so need to layout the cell/lines prior to doing any recalcs of up and down.
        /// </summary>
        void CalcDrawing_XYs(string indent, bool debug_this)
        {//drawing cells/line sizes are readonly.  so...
            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Layout drawing cells/lines: {2}", indent, Dynamics.NamedPtr_rect(this), Count));
            string old_indent = indent;
            indent = indent + "    ";

            foreach (MyBase mb in ChildListToArray().ForEach())
            {
                if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} In Loop: {2}", indent, Dynamics.NamedPtr_rect(mb), mb.Count));
                // Drawings lay themselves out. Cells and equation rows are not searched, so
                // drawings inside them are not handled by this pass.
                if (mb is MyDrawing)
                {
                    (mb as MyDrawing).calc_XYWHs(indent, mb as MyDrawing);
                }
                else if (!(mb is MyCell) && !(mb is MyEqRow) && !(mb is MyEqRowCmt) && mb.HasChildren())
                    mb.CalcDrawing_XYs(indent + "   |", debug_this);
            } //end for

            indent = old_indent;
        }//end func Method

        bool ShrinkChild_h_horz(string indent, bool debug_this)
        {//once we recalc the y's, then shrink the x's for the children
            bool anyChanged = false;
            // Drawings keep their sizes, so this reports no change for them.
            if (this is MyDrawing) return anyChanged; //"drawings" are readonly 

            DebugStuff.MyDebug.DoAssert(this.myOrientation == eStkDir.Horz_LeftRight, "only check horizontal stacks here: " + Dynamics.NamedPtr(this));
            string old_indent = indent;
            indent = indent + "    ";
            int p_h = 0;
            foreach (MyBase mb in ChildListToArray().ForEach())
            {
                if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1}   child: {2}", indent, Dynamics.NamedPtr_rect(this), Dynamics.NamedPtr_rect(mb)));
                // Children can only be lowered to the inner height, and never raised. Example:
                // height 40 with margin height 3 gives a cap of 34, so a child 38 high drops to 34
                // and a child 20 high stays 20. If margins use up all the height, nothing changes.
                if (myHeight - myMargins.Height * 2 > 0) //still have some height left.
                {
                    int new_h = Math.Min(myHeight - (myMargins.Height * 2), mb.myHeight);
                    // The return value decides anyChanged. The call may keep the aspect ratio and
                    // refuse or adjust the new height.
                    if (mb.Set_Height_aspectChk(indent, new_h))
                    {
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}h: {1}   for {2}      {3}    fixed: '{4}'"
                            , indent
                            , new_h
                            , Dynamics.NamedPtr_rect(mb)
                            , namedPtr
                            , _fixed_Size?.ToString()
                            ));
                        anyChanged = true; //get one that is not centered
                    }
                }

                // p_h is summed but never read.
                p_h += mb.myW;
            }
            indent = old_indent;
            return anyChanged;
        }//end func Method

        /// <summary>
        /// This will adjust the column cells so the row widths are all equal.
        /// this is called right after AlignColumns, which will adjust all columns to fit the widest.
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="debug_this"></param>
        void FixRowWidthsForMaxRow(string indent, bool debug_this)
        {
            // Only vertical (non-horizontal) stacks that are not nodes are handled. Each child is
            // expected to be a row stack.
            if (myOrientation != eStkDir.Horz_LeftRight && myType.isMyNode == false)  //so far we only look for vertical stacks.
            {
                int new_w = 0;
                indent = indent + "    ";

                foreach (MyBase mb in ChildListToArray().ForEach()) //calc all
                { //scan all children/kids v_stk, should all be horz stk rows
                    int prevW = 0; int width = 0;
                    if (mb is MyStack)
                    {
                        MyStack stk = mb as MyStack;
                        // Row width is outer margins plus children, with inner margins between
                        // them only. Example: margin 2, children 10 and 20, inner margin 4 gives
                        // 2*2+10+4+20 = 38.
                        width = stk.myMargins.Width * 2;  //margins on both sides
                        MyBase[] stkKids = stk.ChildListToArray();
                        if (APP.isValid(stkKids))
                        {
                            foreach (MyBase m in stkKids)
                            {
                                width += prevW + m.myWidth;
                                prevW = stk.myInnerMargins.Width;
                            }//end for each child.
                        }
                    }

                    // Children that are not stacks count as width 0.
                    if (new_w < width) new_w = width;
                } //end for

                // Only the first child's width is compared, so if the first row is already as wide
                // as new_w, nothing is widened, even when other rows are narrower. ChildFirst must
                // exist here.
                if (new_w > ChildFirst().myWidth) //expand all, if needed.
                {
                    foreach (MyBase mb in ChildListToArray().ForEach()) //calc all
                    {
                        // Node children keep their natural width. Only row stacks are stretched.
                        if (!(mb is MyNode))
                            mb.Set_Width(indent, new_w);
                    } //end for
                }
            }
        }//end func Method

        public void RematchChild_forHorz(string indent, bool debug_this)
        {
            //rematch the children to match the parents
            if (myOrientation != eStkDir.Horz_LeftRight && myType.isMyNode == false)  //so far we only look for vertical stacks.
            {
                // Children are set to this stack's inner width. This only runs on non-horizontal
                // stacks.
                int new_w = myWidth - myMargins.Width * 2;
                string old_indent = indent;
                indent = indent + "    ";

                foreach (MyBase mb in ChildListToArray().ForEach())
                {
                    if (!(mb is MyNode) && mb.myWidth != new_w)
                    {
                        mb.Set_Width_aspectChk(indent, new_w);

                        // Children only recurse when their own width changed, so subtrees that
                        // already match are not visited.
                        mb.RematchChild_forHorz(indent + "    ", debug_this);
                    }

                }//end for

                indent = old_indent;
                // Right-docked items are moved again after the widths change, because they depend
                // on the final width.
                DoDockedRight_recurse(indent, true);
            }
        }//end func Method

        /// <summary>
        /// Rematch the heights of the children of a horizontal stack to its inner height.
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="debug_this"></param>
        private void RematchChild_forVert(string indent, bool debug_this)
        {

            if (myOrientation == eStkDir.Horz_LeftRight)
            {
                if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40}   Resize:", indent, Dynamics.NamedPtr_rect(this)));

                // Children are set to the inner height, which is the height minus the top and
                // bottom margins.
                int new_h = myHeight - myMargins.Height * 2;
                if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40}   child_height  {2}", indent, Dynamics.NamedPtr_rect(this), new_h));
                int prev_h = ChildrenSize_H, child_hh = 0;
                foreach (MyBase mb in ChildListToArray().ForEach()) //calc all
                {
                    // Centred children and nodes keep their own height, because the centring pass
                    // positions them.
                    if (mb.myVertAlign != eVertAlign.Center && !(mb is MyNode) && mb.myHeight != new_h)
                    {
                        mb.Set_Height_aspectChk(indent, new_h);
                        child_hh = Math.Max(child_hh, new_h);

                        mb.RematchChild_forVert(indent + "    ", debug_this);
                    }
                } //end for each

                // child_hh stays 0 when no child was resized. A nonzero prev_h then makes this
                // reset the stored children height to 0.
                if (child_hh != prev_h)  //need to reset own height as well as all children
                {
                    setChildrenSize_h(indent, child_hh);
                    if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} fixing child size H:  {2}", indent, Dynamics.NamedPtr_rect(this), child_hh));
                }
                DoDockedRight_recurse(indent, true);
            }//end if horzStack
        }//end func Method

        /// <summary>    Rematch the Colum Widths for multiline stacks.
        /// </summary>
        void AlignColumns(string indent, int num_rows, int num_cols, int first_row, bool debug_this)
        {
            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Here A", indent, Dynamics.NamedPtr_rect(this)));
            // max_col_w is never used. maxColumn_width holds the result.
            MyArrayList<int> max_col_w = new MyArrayList<int>();
            int[] maxColumn_width = new int[num_cols];

            for (int i = 0; i < maxColumn_width.Length; ++i) maxColumn_width[i] = 0;
            int inner_margin_w = myInnerMargins.Width;
            int actual_children_Count = 0;

            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} Here B         max_col_w.Length: {2}", indent, Dynamics.NamedPtr_rect(this), maxColumn_width.Length));
            // find max col sizes for each row\col
            eStkDir stk_dir = eStkDir.invalid;
            eHorzAlign stk_align = eHorzAlign.invalid;
            foreach (MyBase mb in ChildListToArray().ForEach())
            {
                if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40}       {2} ================ get the max column width for each column ============", indent, Dynamics.NamedPtr_rect(this), Dynamics.NamedPtr_rect(mb)));
                // The increment only runs for stacks, because && short-circuits. This counts only
                // the first num_rows stack children. The second loop below counts differently.
                if (mb is MyStack && actual_children_Count++ < num_rows)//only do the first n rows
                {
                    if (stk_dir == eStkDir.invalid)
                    {
                        stk_dir = mb.myOrientation;
                        stk_align = mb.myHorzAlign;
                    }
                    else
                    {
                        // The first row's horizontal alignment becomes the reference, and every
                        // later row must match it.
                        DebugStuff.MyDebug.DoAssert(mb.myHorzAlign == stk_align, "can only align horizontal stacke with the same alignement: " + Dynamics.NamedPtr(mb));
                    }

                    // Rows shorter than num_cols only affect the columns they have. Extra cells
                    // past num_cols are ignored.
                    int stk_size = Math.Min(maxColumn_width.Length, mb.Count);
                    for (int i = 0; i < stk_size; ++i) //do only the row columns
                    {
                        MyBase mj = mb.ChildAt(i);
                        maxColumn_width[i] = Math.Max(maxColumn_width[i], mj.myWidth);
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}lb.Count: {1}     i: {2}   for {3}      max_col_w[{4}] {5}", indent, mb.Count, i, Dynamics.NamedPtr_rect(mj), i, maxColumn_width[i]));
                    }
                }
            }//end for

            int row_width_min = myMargins.Width * 2;
            int margin = 0;
            for (int i = 0; i < maxColumn_width.Length; ++i)
            {
                // The inner margin is added between columns only, not before the first one.
                // Example: margin 2, columns 10 and 15, inner margin 3 gives 4+10+3+15 = 32.
                row_width_min = row_width_min + maxColumn_width[i] + margin;
                if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40}  mx_1: {1}     for {2}", indent, Dynamics.NamedPtr_rect(this), maxColumn_width[i]));
                margin = inner_margin_w; // after 1st column
            }
            // This debug line prints (num_cols+1) inner margins, but the total above uses
            // num_cols-1.
            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40} {2}*inner_margin_w: {3}", indent, Dynamics.NamedPtr_rect(this), (num_cols + 1), (num_cols + 1) * inner_margin_w));
            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40}  row_width_min: {2}", indent, Dynamics.NamedPtr_rect(this), row_width_min));
            // set the minimum cell sizes
            if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40}  set cell sizes {2}", indent, Dynamics.NamedPtr_rect(this), row_width_min));
            actual_children_Count = 0;
            foreach (MyBase mb in ChildListToArray().ForEach())
            {
                // Here every child is counted, stack or not, so a child that is not a stack uses
                // up one of the num_rows slots. The first loop only counts stacks.
                if (actual_children_Count++ < num_rows && mb is MyStack)
                {
                    for (int i = 0; i < maxColumn_width.Length; ++i)
                        if (debug_this) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1,-40}  mx_1: {2}", indent, Dynamics.NamedPtr_rect(mb), maxColumn_width[i]));

                    // The row gets the table width without the outer margins. Sizes set here are
                    // minimums and are not used to shrink anything.
                    mb.setMySize_MinChk(indent, new MySize(row_width_min - myMargins.Width * 2, mb.myHeight));

                    int stk_size = Math.Min(maxColumn_width.Length, mb.Count);
                    for (int i = 0; i < stk_size; ++i) //do only the row columns
                    {
                        MyBase mk_child = mb.ChildAt(i);
                        mk_child.setMySize_MinChk(indent, new MySize(maxColumn_width[i], mk_child.myHeight));
                    }
                }
            }
            // The stack only grows when the widest row doesn't fit, and then pushes the new inner
            // width down to its children.
            if (myWidth < row_width_min)
            {
                setMySize_MinChk(indent, new MySize(row_width_min, myHeight));
                RematchChild_forHorz(indent, debug_this);
            }
            // This must run after RematchChild_forHorz, so rows are widened against fully expanded
            // children.
            FixRowWidthsForMaxRow(indent, debug_this); //repeating above code, since the RematchChild_forHorz needs to be fully expanded first   4 Dec 2024 
        }//end func Method

        void DoMultiline_UnwrapSection(string indent, MyMultiLineStk multiStk)
        {
            DoMultiLine_unwrap(indent, multiStk);
        }//end func Method

        /// <summary>
        /// word level wrapping: DoMultilineCalc, calls each of its embedded kids 
        /// to see if they have rows that are too wide.  If so we wrap them.
        /// multiline kids must be a parent 2 levels above the multiline stack
        /// The multiline kids, need to call the definitions and the otherLetters etc.
        /// </summary>
        /// <returns></returns>
        private static bool DoMultiline_Wrap(string indent, MyStack stk)
        {
            bool debug_message = APP.Debug_WordWrap;
            bool AnyRowChanged = false;
            if (stk != null)
            {
                foreach (MyBase mb in stk.ChildListToArray().ForEach())
                {  //go thorugh all, find the first,third level parent
                    if (mb is MyStack)
                    {
                        // These row types are wrapped themselves and are not searched further.
                        // Other stacks with children are searched recursively.
                        if (mb is MyEqRowCmt || mb is MyRowNote || mb is MyHelpRow || mb is MyMultiLineStk)
                        {
                            if (debug_message) DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}  Do the word wrap", indent, Dynamics.NamedPtr(mb)));
                            // The result is overwritten on each match, so it only reports the last
                            // wrapped row.
                            AnyRowChanged = mb.ChildList_DoMultiLine(indent);  //weird routine returns true if any line caused a wrap.  4 Dec 2024
                            if (AnyRowChanged)
                            {
                                // After a wrap, Ys are recalculated and centring is redone from
                                // the grandparent. stk must have a parent here.
                                stk._myParent.DoCalc_Ys_Small_Recurse(indent, true);       //This will cause ShrinkImageInstances_Height to shrink.
                                stk._myParent.CenterChild_v_recur(indent, APP.Debug_Allow_DebugCalcs);
                            }
                        }
                        else if (mb.HasChildren())
                        {
                            // The result of the nested call is thrown away, so wraps deeper down
                            // are not reported to the caller.
                            DoMultiline_Wrap(indent + "    ", mb as MyStack);
                        }
                        else if (debug_message)
                            DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1} skip the wordWrap", indent, Dynamics.NamedPtr(mb)));
                    }
                } //end foreach
            }
            return AnyRowChanged;
        }//end func Method

        /// <summary>
        /// put multiline back together:  the xml element has changed label value.  so loop thorugh the "multiline_tf" parent
        /// and put the elements back into the xml correctly
        /// </summary>
        /// <param name="indent"></param>
        private static void DoMultiLine_unwrap(string indent, MyMultiLineStk multiStk)
        {
            bool debug_message = APP.Debug_Allow_DebugCalcs;
            if (debug_message) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}DoMultiLine_unwrap: {1} ", indent, multiStk.getDumpItStr("")));
            // With zero or one line there is nothing to join.
            if ((multiStk as MyBase).Count > 1)
            {//first one is past.. so skip it
                // Every child must be a MyMultiLineTF, or the cast throws. All wrapped content is
                // moved back into the first line.
                MyMultiLineTF firstChild = (MyMultiLineTF)(multiStk as MyBase).ChildFirst();
                // The loop runs over an array copy, so removing children inside it does not
                // disturb the loop.
                foreach (MyBase mb0 in multiStk.ChildListToArray().ForEach())
                {
                    MyMultiLineTF mlt = (MyMultiLineTF)mb0;
                    if (debug_message) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}mlt: {1} ", indent, mlt.namedPtr));
                    if (mlt != firstChild)
                    {
                        if (debug_message) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}mlt: {1} ", indent, mlt.namedPtr));
                        foreach (MyBase mb in mlt.ChildListToArray().ForEach())
                        {
                            if (debug_message) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}mb: {1}   _myXmlElement: {2}     Count: {3}", indent, mb.namedPtr, mb._myXmlElement, mb.Count));
                            // Wrapper and multiline elements are not moved. They are removed
                            // together with their line below.
                            if (mb._myXmlElement != "mrow_wrapper" && mb._myXmlElement != "my_multiline")
                            {
                                mb.RemoveMe(indent, false);
                                // The order is kept: each later line's items go to the end of the
                                // first line, in sequence.
                                firstChild.myAddChild(indent, mb, false);
                            }

                        }//end foreach mb

                        mlt.RemoveMe(indent, false);
                    }//end if
                }//end foreach mt
            }//end if count
        }//end func Method
    }//end class
}//end namespace
