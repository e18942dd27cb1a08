/*
 * Prints the element tree to the debug log and selects elements that fall inside a rectangle. The
 * dump methods do nothing in APP.PerformanceMode and walk children through MyForEach snapshots,
 * lengthening the indent string at each level. Selection begins in SelectNodesInRect: it clears
 * the previous live selection, builds a rectangle from two elements when none is given, and hands
 * it to __SelectInRect_Recurse. That method shifts the rectangle into each child's local
 * coordinates and marks the children it hits. ForceContigousSel then widens the result to whole
 * constructs such as msup or mfrac, and a refresh of the view stack is queued. Drawings use a
 * separate path that selects drawn shapes hit by the rectangle.
 */
namespace EqE_App;

using System;
using Microsoft.Win32;
using System.Security.Cryptography;
using MathNet.Numerics.LinearAlgebra;
using System.Runtime.Intrinsics.Arm;
using System.Text.Json;
using System.Runtime.CompilerServices;
using System.Reflection.PortableExecutable;
using System.Drawing.Printing;
using DebugStuff;
using static DebugStuff.Global;

public abstract partial class MyBase : MyUniveralBase {

    public TMA_Cloud.MyFileInfo fileInfo {
        get { return this.___fileInfo; }
        set { this.___fileInfo = value; }
    }

    /// <summary>
    /// Prints a page's note shapes, then, for a top-level MyView_Stk_Page, dumps each child that
    /// has a corner list and recurses into children flagged dumpThisOne. The recursive calls leave
    /// top at its default of true, so a child only prints its own note shapes if it is a MyPage and
    /// only walks further if it is a MyView_Stk_Page.
    /// </summary>
    public void DumpNoteShapes(String indent, int indent_cnt = 0, bool top = true) {
MyBase mb = this;
        // Both gates must allow output: performance mode must be off and note-shape debugging must
        // be on.
        if(APP.PerformanceMode) return;
        if(!APP.Debug_NoteShapes) return;
        if(this is MyPage) {
            foreach(NoteShape ns in ((MyPage) this).NoteShape_List) {
                MyDebug.DPrint(sprintf("{0} {1}", indent, ns.ToString())); 
            }
        }
        if(top) {
            // getDumpItStr turns the incoming indent into the prefix used for the header line.
            String ind_top = getDumpItStr(indent);
            MyDebug.DPrint(sprintf("{0} cnt {1} ====================== DumpNoteShapes ========================", ind_top, Count)); 
            indent += "    ";
            if(this is MyView_Stk_Page) {
                MyView_Stk_Page? myView_Stk_Page = (MyView_Stk_Page) mb;
                MyForEach<MyBase> mfe = new MyForEach<MyBase>(myView_Stk_Page.ChildListToArray());
                while(mfe.inRange) {
                    MyBase child = mfe.current;
                    // Only children whose corner list passes APP.isValid are dumped, so elements
                    // without note-shape corners stay out of the log.
                    if(APP.isValid(child.NoteShapeCornerList)) {
                        child.DumpIt(indent);
                    }
                    if(child is MyDrawnShape) {
                        MyDebug.DPrint(sprintf("{0} {1}", indent+"  ", ((MyDrawnShape)child).cursorPts?.First()));                         
                    }
                    if(child.dumpThisOne) {
                        // A compressed section keeps its rows in compressedRows, so those rows are
                        // dumped separately with a "Compressed: " marker added to the indent.
                        if(child is MySection && ((MySection)child).isCompressed) {
                            foreach(var ch in ((MySection)child).compressedRows.ToArray()) {
                                ch.DumpNoteShapes(indent + "Compressed: ", 0);
                            }
                        }
                        if(child.HasChildren()) {
                            child.DumpNoteShapes(indent + "    ", 0);
                        }
                    }
                    mfe.next();
                }
            } 
        }
    }
    
    /// <summary>
    /// Dumps a single level of children with no recursion. The caller attributes fill memberName
    /// and sourceLineNumber, so the header records where the dump was requested from. Drawn shapes
    /// also list every cursor point.
    /// </summary>
    public void DumpChildren(String indent, int indent_cnt = 0, bool top = true, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) {
        if(APP.PerformanceMode) return;
        if(HasChildren()) {
            MyDebug.DPrint(sprintf("{0} ====================== DumpChildren ================ from: {1}({2}) ====================================", indent, memberName, sourceLineNumber)); 
            MyForEach<MyBase> mfe = new MyForEach<MyBase>(ChildListToArray());
            while(mfe.inRange) {
                MyBase child = mfe.current;
                child.DumpIt(indent);
                if(child is MyDrawnShape) {
                    MyDebug.DPrint(sprintf("{0} {1}", indent+"  ", ((MyDrawnShape)child).cursorPts?.First()));                         
                    foreach(ShapeCursor sca in ((MyDrawnShape)child).cursorPts) {
                        MyDebug.DPrint(sprintf("{0} {1}", indent+"  ", sca.ToString()));                         
                    }
                }
                mfe.next();
            }
        }

    }

    /// <summary>
    /// Prints the whole subtree. At the top level it first dumps a page's note shapes and a header,
    /// and for a MyView_Stk_Page it walks the children with top-level recursion. After that it
    /// always walks its own children, recursing with top set to false and the depth count increased
    /// by one.
    /// </summary>
    public void DumpAll(String indent, int indent_cnt = 0, bool top = true, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) {
        MyBase mb = this;
        if(APP.PerformanceMode) return;
        if(top) {
            if(this is MyPage) {
                ((MyPage) this).DumpNoteShapes(indent, 0, true);
            }
            var xxx = "";
            namedPtr.Contains("Lbl_2_");
            String ind_top = getDumpItStr(indent);
            MyDebug.DPrint_whereFrom(sprintf("{0} ====================== DumpAll ================ from: {1}({2}) ====================================", indent, memberName, sourceLineNumber)); 
            MyDebug.DPrint(sprintf("{0} {1}  cnt {2} ====================== DumpAll ====================================================", ind_top, xxx, Count)); 
            indent += "    ";
            if(this is MyView_Stk_Page) {
                MyView_Stk_Page? myView_Stk_Page = (MyView_Stk_Page) mb;
                MyForEach<MyBase> mfe = new MyForEach<MyBase>(myView_Stk_Page.ChildListToArray());
                while(mfe.inRange) {
                    MyBase child = mfe.current;
                    if(child.dumpThisOne) {
                        child.DumpIt(indent);
                    }
                    if(child is MyDrawnShape) {
                        MyDebug.DPrint(sprintf("{0} {1}", indent+"  ", ((MyDrawnShape)child).cursorPts?.First()));                         
                    }
                    if(child.dumpThisOne) {
                        if(child is MySection && ((MySection)child).isCompressed) {
                            foreach(var ch in ((MySection)child).compressedRows.ToArray()) {
                                ch.DumpAll(indent + "Compressed: ", 0);
                            }
                        }
                        if(child.HasChildren()) {
                            child.DumpAll(indent + "    ", 0);
                        }
                    }
                    mfe.next();
                }
            }
        }
        MyForEach<MyBase> mfe2 = new MyForEach<MyBase>(ChildListToArray());
        while(mfe2.inRange) {
            bool parenMade = false;
            MyBase child = mfe2.current;
            if(child.dumpThisOne) {
                // DumpIt reports through parenMade whether it already opened a bracketed group for
                // this child. That result decides below whether the child's subtree is printed
                // again here.
                child.DumpIt(indent, out parenMade);
            }
            // Line objects attached to a child are printed just under it, with two extra spaces of
            // indent.
            if(APP.isValid(child._myLineList, 1)) {
                foreach(var lin in child._myLineList.ToArray()) {
                    lin.DumpIt(indent + "  ");
                }
            }
            if(child.dumpThisOne) {
                // A subtree is descended only when the child has children and either
                // APP.Debug_DumpAll is set or DumpIt did not open a group for it.
                if((APP.Debug_DumpAll || !parenMade)&& child.Count != 0) {
                    String middle = "  ";
                    // Depth parity picks the marker, so nested levels alternate between "|" and a
                    // blank; for example indent_cnt 0 gives "|" and 1 gives two spaces. A drawing
                    // ("d") or a row note ("n") overrides it, and the later assignment wins.
                    if (indent_cnt%2 == 0) middle = "|";
                    if(child is MyDrawing) middle = "d";
                    if(child._myXmlElement == "my_row_note") middle = "n";
                    child.DumpAll(indent + middle+" ", indent_cnt+1, false);
                }
            }
            mfe2.next();
        }
 
    }

    /// <summary>
    /// Prints a header that includes ASCII_Math and the element count. For a MyView_Stk_Page it
    /// then prints only the direct children, with no recursion.
    /// </summary>
    public void DumpTopLayer(String indent, int indent_cnt = 0, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) {
        if(APP.PerformanceMode) return;
        String ind_top = getDumpItStr(indent);
        MyDebug.DPrint_whereFrom(sprintf("{0} {1}  cnt {2} ====================== DumpAll ================ from: {3}({4}) ====================================", ind_top, this.ASCII_Math, Count, memberName, sourceLineNumber)); 
        indent += "    ";
        if(this is MyView_Stk_Page) {
            MyView_Stk_Page vsp = (MyView_Stk_Page)this;
            vsp.ChildList().ToArray();
            // The init/iterate pair steps through ChildList. iterate hands out each element in mb
            // and returns false once the list is exhausted.
            MyForEach<MyBase>.init(out MyForEach<MyBase> mfe, vsp.ChildList(), false);
            while(MyForEach<MyBase>.iterate(out MyBase mb, ref mfe)) {
                mb.DumpIt(indent);
            }         
        }
    }
    /// <summary>
    /// When APP.DD__haveSelections finds selection groups on the page, each selected element is
    /// checked for enclosing constructs that should be selected as a whole. Holding shift skips
    /// this, which allows non-contiguous selections. A fresh handledFunc_List is built for each
    /// call.
    /// </summary>
    public bool ForceContigousSel(String indent, MyPage page, bool shifted, bool debug_this) {
        bool haveFunction = false;
        if(APP.DD__haveSelections(indent, out MyLinkedList<MyLinkedList<MyBase>> lists, page)) {
            if(shifted){
                MyDebug.DPrint(sprintf("{0} shifted  allow non-contiguous selections ", indent));                         
                return haveFunction;
            }
            MyLinkedList<MyBase> handledFunc_List = new MyLinkedList<MyBase>(); // keep track of functions already done
            hasFunction(indent, lists, handledFunc_List);
       }
       return haveFunction;
    }
        
    /// <summary>
    /// Visits every element of every selection group and tests it against each construct name in
    /// turn. The result turns true if any funcCheck widened the selection. One element can trigger
    /// several names: for example, x inside an msup that is itself inside an mfrac can match both.
    /// </summary>
    public bool hasFunction(String indent, MyLinkedList<MyLinkedList<MyBase>> lists, MyLinkedList<MyBase> handledFunc_List, bool debug_this = false) {
        bool haveFunction = false;
        MyDebug.DPrint(sprintf("{0} =============================================================================================================", indent));                         
        MyDebug.DPrint(sprintf("{0} =============================================================================================================", indent));                         
        
        MyForEach<MyLinkedList<MyBase>> lmfe = new MyForEach<MyLinkedList<MyBase>>(lists.ToArray());
        while(lmfe.inRange) {
            MyLinkedList<MyBase> sg = lmfe.current;
            MyForEach<MyBase> mfe =new MyForEach<MyBase>(sg.ToArray());
            while(mfe.inRange) {
                MyBase mb = mfe.current;  // at a selected element
                // Each test may select a whole construct through setIsSelected_recur, so later
                // tests in this loop already see the widened selection.
                if(mb.funcCheck(indent, lists, handledFunc_List, "mtable")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "msup")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "msup_nc")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "msub")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "msubsup")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "mover")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "munder")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "mover")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "munderover")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "mroot")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "mfrac")) haveFunction = true;
                if(mb.funcCheck(indent, lists, handledFunc_List, "mstacked")) haveFunction = true;
                mfe.next();
            }
            MyDebug.DPrint(sprintf("{0} =============================================================================================================", indent));                         
            lmfe.next();
        }
        MyDebug.DPrint(sprintf("{0} =============================================================================================================", indent));                         
        MyDebug.DPrint(sprintf("{0} =============================================================================================================", indent));                         
        return haveFunction;
    }

    /// <summary>
    /// Looks up the element that Get_ParentWithElement returns for this node and the given name,
    /// and records it once in handledFunc_List. It selects the whole construct recursively if any
    /// selected element lies outside it, or if MyStack.chkSG_ChildrenSelected reports its children
    /// selected. Returns true only when it widened the selection.
    /// </summary>
    public bool funcCheck(String indent, MyLinkedList<MyLinkedList<MyBase>> lists, MyLinkedList<MyBase> handledFunc_List, String element, bool debug_this = false) {
        bool isFunc = false;
        MyBase? mbFunc;
        if((mbFunc = Get_ParentWithElement(this, element)) != null) {
            if(!handledFunc_List.Contains(mbFunc)) {
                handledFunc_List.Add(mbFunc);
            }
            // The as cast yields null when the construct is not a MyStack.
            bool grp = MyStack.chkSG_ChildrenSelected(indent, mbFunc as MyStack);
            if(haveSelectionNotIn(indent, lists, mbFunc) || grp) {
                MyDebug.DPrint(sprintf("{0} Selecting part of a 'function' and something else. get all of it.", indent));
                mbFunc.setIsSelected_recur(indent);
                isFunc = true;
            }
        }
        return isFunc;
    }

    /// <summary>
    /// Wraps a superscript base in parentheses when the base has more than one node, its last node
    /// is not a digit, and it is not already enclosed. For example, a base a+b has three nodes and
    /// ends in b, so it becomes (a+b). A base ending in 2 is left as it is, and so is (a+b), which
    /// already starts with lpar and ends with rpar.
    /// </summary>
    public bool funcCheck_autoParens(String indent, String element, bool debug_this = false) {
        bool foundOne = false;
        MySup? msup = Get_mySup();
        if (msup != null && msup._base.numberOfNodes(indent) > 1 ) {
            MyLinkedList<MyNode> llNodes = new MyLinkedList<MyNode>();
            msup._base.getListOfNodes(indent, llNodes, true);
            if(APP.isValid(llNodes, 1) && !llNodes.Last().isNumber_Digit) {
                // Parentheses are added unless the base both starts with a left paren and ends
                // with a right paren.
                if(!llNodes.First().isLPar || !llNodes.Last().isRPar) {
                    MyBase? lp = ML.MakeFromXml(indent, ML.mo(Entity.lpar, ""));
                    MyBase? rp = ML.MakeFromXml(indent, ML.mo(Entity.rpar, ""));
                    // The left paren is added with index 0 and the right paren with -1, so the
                    // base nodes end up between them.
                    msup._base.myAddChild(indent, lp, true, 0, false);
                    msup._base.myAddChild(indent, rp, false, -1, false);
                }
            }
        }
        return foundOne;
    }

    /// <summary>
    /// Returns true as soon as a selected element has no ancestor with mb's element name, or has
    /// one that is a different instance than mb. It returns false only when every selected element
    /// lies inside mb, and also when the lists are empty. For example, a selection of x inside an
    /// msup plus y outside it gives true at y.
    /// </summary>
    public bool haveSelectionNotIn(String indent, MyLinkedList<MyLinkedList<MyBase>> lists, MyBase mb, bool debug_this = false) {
        MyForEach<MyLinkedList<MyBase>> lmfe = new MyForEach<MyLinkedList<MyBase>>(lists.ToArray());
        while(lmfe.inRange) {
            MyLinkedList<MyBase> sg = lmfe.current;
            MyForEach<MyBase> mfe =new MyForEach<MyBase>(sg.ToArray());
            while(mfe.inRange) {
                // if the selection list has an element that is not the same element type as mb, then we do not want to change anything since that would break the expression
                MyBase? mEq;
                if((mEq = Get_ParentWithElement(mfe.current, mb._myXmlElement)) == null) return true;
                if(mEq != mb) {
                    return true;
                }
                mfe.next();
            }
            lmfe.next();
        }
        return false;
    }

    /// <summary>
    /// Selection between two elements: the rectangle is passed as null so that it gets computed
    /// from mb1 and mb2, and shift is treated as not held.
    /// </summary>
    public bool SelectNodesInRect(String indent, MyBase? mb1, eCursorLoc mb1_cursor, MyBase? mb2, bool noRefresh, bool debug_this) {
        return SelectNodesInRect(indent, null, mb1, mb1_cursor, mb2, false, noRefresh, debug_this);
    }
 
    public bool SelectNodesInRect(String indent, MyRectangle? _rect_MouseMove, MyBase? mb1, eCursorLoc mb1_cursor, MyBase? mb2, bool shifted, bool noRefresh, bool debug_this) {
        debug_this = false;
        APP.DD__setSource_SelList(indent, null);
        // Every previously live element is popped and cleared recursively, so a new selection
        // never adds to the old one.
        while(LiveSelection_List.Count != 0) {
            LiveSelection_List.Pop().clrIsSelected_recur(indent);
        }
        // The selection corners stored in APP become null when no mouse rectangle was supplied.
        APP.setselectionRect_TopLt(indent, _rect_MouseMove?.TopLeft);
        APP.setselectionRect_BotRt(indent, _rect_MouseMove?.BottomRight);
        // After the reset above, only APP.Debug_Selection decides whether this call logs.
        debug_this |= APP.Debug_Selection;
        if(_rect_MouseMove == null) {
            if(debug_this) MyDebug.DPrint(sprintf("{0}ActivePanning: call SelectNodesInRect between 2 nodes: {1} : {2}", indent, Dynamics.NamedPtr(mb1), Dynamics.NamedPtr(mb2))); 
        } else {
            if(debug_this) MyDebug.DPrint(sprintf("{0}ActivePanning: call SelectNodesInRect in _rect_MouseMove: {1}", indent, _rect_MouseMove)); 
        }
     
        bool foundS = false; 
    
        // Selection only happens when the owning view stack is a MyView_Stk. Otherwise nothing is
        // selected, but a refresh is still queued.
        if(Get_myView_Stk() is MyView_Stk _mvs) {
            if(_rect_MouseMove == null) { 
                if(debug_this) MyDebug.DPrint(sprintf("{0}Here: A.1", indent));
                bool rslt = false;
                // In this branch mb1 and mb2 are dereferenced, so both must be non-null.
                // CalcLoc_Recurse converts each top-left into the absolute position used for the
                // rectangle.
                MyPoint absLoc1 = CalcLoc_Recurse(indent, mb1, mb1.myTopLeft, ref rslt, false, false);
                MyPoint absLoc2 = CalcLoc_Recurse(indent, mb2, mb2.myTopLeft, ref rslt, false, false);

                int mb1_W = mb1.myW;
                int mb2_W = mb2.myW;
                // A stack with its cursor on the left contributes zero width, so the rectangle
                // stops at its left edge instead of spanning it.
                if(mb1 is MyStack && mb1_cursor == eCursorLoc.Left) mb1_W = 0;
                MyPoint a_BottomRt = new MyPoint(absLoc1.X + mb1_W, absLoc1.Y + mb1.myH);
                MyPoint b_BottomRt = new  MyPoint(absLoc2.X + mb2_W, absLoc2.Y + mb2.myH);
                // The bounding box of both elements is used. For example, (10,20) with w30 h10 and
                // (50,15) with w20 h12 give left 10, right 70, top 15 and bottom 30, so the
                // rectangle is (10,15,60,15).
                int left = Math.Min(absLoc1.X, absLoc2.X);
                int right = Math.Max(a_BottomRt.X, b_BottomRt.X);
                int top = Math.Min(absLoc1.Y, absLoc2.Y);
                int bot = Math.Max(a_BottomRt.Y, b_BottomRt.Y);
                _rect_MouseMove = new MyRectangle(left, top, right-left, bot-top);
            }

            if(debug_this) MyDebug.DPrint(sprintf("{0}  ======================== _Rect_MouseMove: {1}", indent, _rect_MouseMove)); 
            MyRectangle rect_MouseMove = _rect_MouseMove;
    // selection will be for columns and rows. Need both this .. and parent, to deal with functions within the selection
       
            foundS = __SelectInRect_Recurse(indent, rect_MouseMove, debug_this);
            // Widening to whole constructs needs mb1 to find the page, so it is skipped when no
            // start element was given.
            if (mb1 != null) {
                _mvs?.ForceContigousSel(indent, mb1.Get_myPage(), shifted, debug_this);                
            }
        }
        
        // The view stack refresh is queued whether or not anything was selected.
        APP.addMyToDo(indent, APP.eToDo.eRefreshMB, (MyBase)Get_myView_Stk());
        return foundS;
    }
 
    
// because of the way mouse down is used, the rect of interest is relative to the original myLoc_Copy, so for recursive search, the rect needs to be moved to 0,0 before starting
// after that ok to not do the relative calc since both rect and MyLoc_Copy are relative to current locations    
    
    private bool __SelectInRect_Recurse(String indent, MyRectangle _rect_MouseMove, bool debug_this = false, bool top = true) {   
        // Only the outermost call shifts the rectangle by this element's myLoc_Copy. Nested calls
        // receive a rectangle that is already local. For example, (100,50) with myLoc_Copy (40,10)
        // becomes (60,40).
        if(top) {
            _rect_MouseMove = new MyRectangle(_rect_MouseMove.ToLoc() - myLoc_Copy, _rect_MouseMove.ToSize());
        }
        bool foundSel = false;

        MyCell? lb = Get_myCell();
        MyDrawing? lbd = Get_myDrawing();
        if(debug_this) MyDebug.DPrint(sprintf("{0} this: {1}    count: {2}     rect: {3}",  indent, namedPtr, Count, _rect_MouseMove));            

        if(Count != 0) {
           
            foreach(MyBase lb1 in ChildListToArray()) {
                if(debug_this) MyDebug.DPrint(sprintf("{0}{1,-40}       ForEach: check: {2}    rect: {3}",  indent, Dynamics.NamedPtr(this), Dynamics.NamedPtr_rect(lb1), _rect_MouseMove));            

                // Labels, grab bars and resize bars are never selected, even when the rectangle
                // covers them.
                if(!(lb1 is MyEqLabel)  && !(lb1 is MyGrabBar) && !(lb1 is MyResizeBar) && (lb1.IntersectsWith(_rect_MouseMove))) {            
                    if(debug_this) MyDebug.DPrint(sprintf("{0}{1,-40}       ForEach: IntersectsWith lb: {2}    rect: {3}", indent, Dynamics.NamedPtr(this), Dynamics.NamedPtr_rect(lb1), _rect_MouseMove));
                
                    bool hasSelectionOut = false;
            
                    // A fence node is selected together with its descendants, while every other
                    // element is selected alone.
                    if(lb1 is MyNode && ((MyNode)lb1).isAFenceNode(indent)) {
                        lb1.DoSetSelected_Recur(indent, eSelectType.selected, hasSelectionOut);
                    } else {
                        lb1.DoSetSelected(indent, eSelectType.selected, hasSelectionOut);
                    }
                    // Only children that have children of their own are searched deeper.
                    if(lb1.Count != 0){
    // _rect_MouseMove is relative to top-left of the drawing area, the lb1.myLoc_Copy relative to the logical loc 
                        MyPoint rel_pt = _rect_MouseMove.ToLoc() - lb1.myLoc_Copy;
                        if(debug_this) MyDebug.DPrint(sprintf("{0}{1,-40}       ForEach: new rel_pt: {2}    lb.myLoc_Copy: {3}", indent, namedPtr, rel_pt, lb1.myLoc_Copy));
                        var rectr = new MyRectangle(rel_pt, _rect_MouseMove.ToSize());
                        // Passing false stops the nested call from shifting the already-local
                        // rectangle a second time.
                        bool top_selectIn = false;
                        if(lb1.__SelectInRect_Recurse(indent + " -- ", rectr, debug_this, top_selectIn)) {
                            foundSel = true;
                        }
                    }
                }
            }
            // After the children are handled, a table checks whether its selection should cover
            // the whole table.
            if(this is MyTable) {
                ((MyTable) this).checkSel_WholeTable(indent);
            }
        }
        return foundSel;
    }
 

    /// <summary>
    /// Selects shapes within this element's drawing, then refreshes this element so the selection
    /// shows.
    /// </summary>
    public bool SelectNodesIn_Drawing(String indent, MyRectangle _rect_MouseMove) {
        bool rslt = __SelectIn_Drawing(indent, _rect_MouseMove);
        APP.RefreshMe(indent + "_8_::", this, false);
        return rslt;
    }
    /// <summary>
    /// Clears the drawing's previous shape selection and moves the rectangle into drawing
    /// coordinates. It then registers the drawing as the selected one in APP and adds each drawn
    /// shape whose Is_In_Cursor reports a hit; other kinds of children are ignored.
    /// </summary>
    private bool __SelectIn_Drawing(String indent, MyRectangle _rect_MouseMove) {
        bool debug_this = false;
        bool rslt = false;
        MyDrawing? selDrawing = Get_myDrawing();
        selDrawing?.Sel_DrawnShapes__Clr(indent);
        MyPoint off = CalcLogical_LocOffset(indent, selDrawing, false);  
        // Subtracting the logical offset maps the rectangle into the drawing's frame. For example,
        // (120,80) with offset (100,60) becomes (20,20).
        MyRectangle rect_MouseMove = new MyRectangle(_rect_MouseMove.loc - off, _rect_MouseMove.ToSize());
        if(selDrawing != null) {
            APP.setSelected_Drawing(indent, selDrawing);
            if(selDrawing.Count != 0) {
                foreach(var mb in selDrawing.ChildListToArray()) {
                    if(debug_this) MyDebug.DPrint(sprintf("{0}{1,-40} check if IntersectsWith: {2}", indent, Dynamics.NamedPtr(mb), rect_MouseMove)); 
                
                    if(mb is MyDrawnShape ) {
                    if(debug_this) MyDebug.DPrint(sprintf("{0} is {1}  in this shape {2}",  indent, rect_MouseMove, Dynamics.NamedPtr_rect(mb))); 
                        if(((MyDrawnShape)mb).Is_In_Cursor(indent, rect_MouseMove, out ShapeCursor cCursor)) {
                            if(debug_this) MyDebug.DPrint(sprintf("{0}{1,-40} IntersectsWith: {2}", indent, Dynamics.NamedPtr(mb), rect_MouseMove)); 
                            selDrawing.Selected_DrawnShapes__Add(indent, mb);
                        }
                    } else {
                        if(debug_this) MyDebug.DPrint(sprintf("{0} not a MyDrawnShape: {1}", indent, mb.namedPtr)); 
                    }
                }
            } else {
                if(debug_this) MyDebug.DPrint(sprintf("{0} drawing is empty", indent)); 
                
            }
        } else {
            if(debug_this) MyDebug.DPrint(sprintf("{0} drawing is null", indent)); 
        }
        return rslt;
    }

    /// <summary>
    /// Hit testing relies on myRect, so it is only correct when myRect and the rectangle share the
    /// same coordinate frame.
    /// </summary>
    public bool IntersectsWith(MyRectangle rect) {
        return myRect.IntersectsWith(rect);
    }
    public bool Is_In(String indent, MyPoint pt) {
        return myRect.Is_In(pt);
    }


    /// <summary>
    /// Convenience overload that discards the extra out value and passes null for the final
    /// argument.
    /// </summary>
    public object? Is_InChild(String indent,MyPoint pt, ref MyPoint rel_pt_out, bool force_first, 
        bool doingFreeDraw, bool doingFreeDraw_erase, bool debug_this) {
        return Is_InChild(indent, pt, ref rel_pt_out, out _, force_first, doingFreeDraw, doingFreeDraw_erase, debug_this, null);
    }

}
