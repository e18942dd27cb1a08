/*
 * Holds one page of the editor: a top-down stack whose children are sections, whose children are
 * rows, plus the page's note-shape annotations and its undo history. Note shapes (brackets,
 * ellipses, rectangles, lines and leaders) are anchored by corners to elements. loadNoteShapeMBs
 * copies those corners onto the elements before each serialization, and clrNoteShape_Corners
 * removes them afterwards. Page_UndoXmlList_Append is called before edits and snapshots the page
 * as XML into a linear list; undo and redo move an index over that list, and UndoXml_loadFrom
 * rebuilds the page from the indexed snapshot. Page and panel XML also feed PDF creation, which is
 * queued as a to-do and reports back through pdfMakeFinished. Bulk operations compress or expand
 * sections and show or close row notes, each taking an undo snapshot first.
 */
using System;
using System.IO;
using MathNet.Numerics.LinearAlgebra;
using TMA_Cloud;
using DebugStuff;
using static DebugStuff.Global;
using static EqE_App.APP;
using static EqE_App.SysConst;
using System.Linq;
using System.Drawing.Printing;
using static EqE_App.MyBase;

namespace EqE_App
{
    /// <summary>
    /// A vertical, left- and top-aligned stack. Most methods here cast or walk its direct children
    /// as sections and their children as rows, so the page relies on that two-level layout.
    /// </summary>
    public class MyPage : MyStack
    {
        /// <summary>
        /// Static counter shared by all pages. Each new page reads the current value for its own
        /// myInstance and then increments it, so pages are numbered 1, 2, 3 in creation order.
        /// </summary>
        public static int myPageInstance = 1;
        public int myInstance = myPageInstance++;
        /// <summary>
        /// Debug label made from the prefix and this page's instance number.
        /// </summary>
        public String SS_NamedPtr { get { return AddLeading_Hex("MyPage_scPg_", myInstance); } }
        /// <summary>
        /// Incremented on every NoteShapes_fromCorners call.
        /// </summary>
        public int call_cnt = 0;


        /// <summary>
        /// One undo snapshot: the serialized page XML, a hidden flag and the scale to restore when
        /// the step is loaded.
        /// </summary>
        public class SavedSteps
        {
            /// <summary>
            /// Static, so numbering runs across all steps of all pages; copies also draw a fresh
            /// number.
            /// </summary>
            static int instance = 1;

            private int myInstance;
            public string namedPtr { get { return AddLeading_Hex("Step_", myInstance); } }

            public string xml;
            public bool isHidden;
            public float scale;

            /// <summary>
            /// Copy constructor. It takes xml, isHidden and scale from the source but gets its own
            /// instance number, so the copy has a different namedPtr.
            /// </summary>
            public SavedSteps(SavedSteps step)
            {
                myInstance = instance++;
                isHidden = step.isHidden;
                this.xml = step.xml;
                this.scale = step.scale;
            }
            public SavedSteps(string xml, float scale = 1.0f, bool hidden = false)
            {
                myInstance = instance++;
                this.isHidden = hidden;
                this.xml = xml;
                this.scale = scale;
            }
            /// <summary>
            /// Builds the step's XML fragment. The scale element is written only when the scale is
            /// neither 1 nor zero; for example, 1.5 gives a float element followed by the message
            /// element, while 1.0 gives only the message. If xml is not valid it adds nothing, so
            /// the result can be an empty string.
            /// </summary>
            public string getXml()
            {
                string step = "";

                step += isNotEqual_1f(scale) && !isEqualZero(scale) ? CloudML.float_(scale) : "";

                step += isValid(xml) ? CloudML.msg_xml(xml) : "";
                return step;
            }
        }

        public int currentStep_zeroBased = -1;

        public MyLogicalDiagWinBase ___myLogDiagWinBase;
        /// <summary>
        /// The diagram window that owns this page. getPanelXml reads the sibling pages from it when
        /// it is a MyPageDiag.
        /// </summary>
        public MyLogicalDiagWinBase myLogDiagWinBase
        {
            get { return ___myLogDiagWinBase; }
            set { ___myLogDiagWinBase = value; }
        }

        /// <summary>
        /// Remembers the most recent non-null value given to temp_NoteShape. Setting temp_NoteShape
        /// to null leaves this unchanged.
        /// </summary>
        public NoteShape temp_NoteShape__last;
        private NoteShape __temp_NoteShape = null;
        /// <summary>
        /// The provisional non-leader shape shown while the user is still drawing. It is set by
        /// __AddNoteShape in temp mode, and cleared when a shape is committed or another temp kind
        /// starts.
        /// </summary>
        public NoteShape temp_NoteShape
        {
            get { return __temp_NoteShape; }
            set
            {
                if (Debug_NoteShapes)
                {
                    if (value == null) { MyDebug.DPrint_whereFrom($"setting temp_NoteShape: {"Null"}"); }
                    else { MyDebug.DPrint_whereFrom($"setting temp_NoteShape: {value}"); }
                }
                // Only non-null values update the "last" copy, so a clear does not erase the
                // record of the previous shape.
                if (value != null)
                {
                    temp_NoteShape__last = value;
                }
                __temp_NoteShape = value;
            }
        }
        public NoteShape __active_temp_NoteShape = null;
        /// <summary>
        /// The shape started by AddActiveNoteShape at the press point. While it is set,
        /// __AddNoteShape takes its instance number in preference to the other two temp fields.
        /// </summary>
        public NoteShape active_temp_NoteShape
        {
            get { return __active_temp_NoteShape; }
            set
            {
                if (Debug_NoteShapes)
                {
                    if (value == null) { MyDebug.DPrint_whereFrom($"setting active_temp_NoteShape: {"Null"}"); }
                    else { MyDebug.DPrint_whereFrom($"setting active_temp_NoteShape: {value}"); }
                }
                __active_temp_NoteShape = value;
            }
        }
        private NoteShape ___active_temp_EllipseLeader = null;
        /// <summary>
        /// The leader being placed. Its activePt follows the pointer until
        /// AddNoteLeader_tempAttached or AddNoteLeader gives it an end corner. The add methods in
        /// this class leave at most one of the three temp fields set.
        /// </summary>
        public NoteShape active_temp_leader
        {
            get { return ___active_temp_EllipseLeader; }
            set
            {
                if (Debug_NoteShapes)
                {
                    if (value == null) { MyDebug.DPrint_whereFrom($"setting active_temp_leader: {"Null"}"); }
                    else { MyDebug.DPrint_whereFrom($"setting active_temp_leader: {value}"); }
                }
                ___active_temp_EllipseLeader = value;
            }
        }

        /// <summary>
        /// Last non-null end element passed to AddNoteLeader_tempAttached. It is recorded even when
        /// no leader is active.
        /// </summary>
        public MyBase endMB__last = null;

        /// <summary>
        /// Committed note shapes of this page. AddNoteShape appends to it, DeleteSelectedNoteShapes
        /// and loadNoteShapeMBs remove from it, and NoteShapes_fromCorners can rebuild it from the
        /// corners on elements.
        /// </summary>
        public MyLinkedList<NoteShape> NoteShape_List = new MyLinkedList<NoteShape>("");
        /// <summary>
        /// Shapes marked for deletion. get_NoteShapesInSelected fills or toggles it, and
        /// DeleteSelectedNoteShapes consumes it and empties it.
        /// </summary>
        public MyArrayList<NoteShape> selectedNoteShape_List = new MyArrayList<NoteShape>();
        /// <summary>
        /// Returns the widest section content width, or 0 when the page has no sections. foreach
        /// casts every child to MySection, so a child of another type would throw.
        /// </summary>
        public int getContentWidth(string indent)
        {
            int contentWidth = 0;

            foreach (MySection S in ChildListToArray())
            {
                int w = S.getContentWidth(indent);

                if (contentWidth < w)
                {
                    contentWidth = w;
                }
            }

            return contentWidth;
        }
        /// <summary>
        /// Gathers the drawing of each drawing row, in row order. When the row list fails the
        /// isValid check, the result is an empty list.
        /// </summary>
        public MyLinkedList<MyDrawing> Get_Drawings(string indent)
        {
            MyLinkedList<MyBase> rowsList = getVisibleRowList();

            MyLinkedList<MyDrawing> drwList = new MyLinkedList<MyDrawing>("");
            if (isValid(rowsList, 1))
            {
                foreach (MyBase mb in rowsList.ToArray())
                {
                    if (mb is MyEqRowDrw)
                    {
                        drwList.Add((mb as MyEqRowDrw).GetChild_myDrawing());
                    }
                }
            }
            return drwList;
        }
        /// <summary>
        /// Hands each drawing row's drawing to MyView_Stk.doDrawingMax_H_Resize. Other row kinds
        /// are skipped.
        /// </summary>
        public void SetMaxSize_Drawings(string indent)
        {
            MyLinkedList<MyBase> rowsList = getVisibleRowList();


            if (isValid(rowsList, 1))
            {
                foreach (MyBase mb in rowsList.ToArray())
                {
                    if (mb is MyEqRowDrw)
                    {
                        MyView_Stk.doDrawingMax_H_Resize(indent, (mb as MyEqRowDrw).GetChild_myDrawing());
                    }
                }
            }
        }
        /// <summary>
        /// Clears the selected drawn shapes inside every drawing row; clearSelections relies on
        /// this.
        /// </summary>
        public void Clr_Selected_Shapes(string indent)
        {
            MyLinkedList<MyBase> rowsList = getVisibleRowList();

            if (isValid(rowsList, 1))
            {
                foreach (MyBase mb in rowsList.ToArray())
                {
                    if (mb is MyEqRowDrw)
                    {
                        (mb as MyEqRowDrw).GetChild_myDrawing().Sel_DrawnShapes__Clr(indent);
                    }
                }
            }
        }

        /// <summary>
        /// Appends to foundNS_list every committed shape that has any of its five corners anchored
        /// on mb, and returns true if at least one was added. The list is not cleared first, so
        /// callers pass a fresh one. If NoteShape_List fails isValid, the method returns false and
        /// leaves the list untouched.
        /// </summary>
        public bool isNoteShape_MB(string indent, MyBase mb, MyArrayList<NoteShape> foundNS_list)
        {
            if (!isValid(NoteShape_List)) return false;

            bool found = false;

            foreach (NoteShape ns in NoteShape_List.ToArray())
            {
                // Each corner is checked with ?. because line shapes leave right and bottom null,
                // and only leaders have an endPt.
                if ((ns.left?.theMB == mb) || (ns.top?.theMB == mb) || (ns.right?.theMB == mb) || (ns.bottom?.theMB == mb) || (ns.endPt?.theMB == mb))
                {
                    foundNS_list.Add(ns);
                    found = true;
                }
            }

            return found;
        }
        /// <summary>
        /// Removes every committed shape that is also in the selection list. It autosaves once if
        /// anything was removed and then empties the selection. When NoteShape_List fails isValid,
        /// nothing happens and the selection is left as it is.
        /// </summary>
        public void DeleteSelectedNoteShapes(string indent)
        {
            bool found = false;

            if (isValid(NoteShape_List))
            {
                if (Debug_NoteShapes) { MyDebug.DPrint(sprintf("{0} find NoteShapes NoteShape_List {1}   and on selectedNoteShape_List {2}", indent, this.NoteShape_List.Count, this.selectedNoteShape_List.Count)); }
                // Iterates over a ToArray copy so that Remove can change NoteShape_List inside the
                // loop.
                foreach (NoteShape ns in NoteShape_List.ToArray())
                {
                    if (Debug_NoteShapes) { MyDebug.DPrint(sprintf("{0} ary.current {1}", indent, ns.ToString())); }

                    if (selectedNoteShape_List.Contains(ns))
                    {
                        if (Debug_NoteShapes) { MyDebug.DPrint(sprintf("{0} this.NoteShape_List.Remove {1}", indent, ns.ToString())); }
                        NoteShape_List.Remove(ns);
                        if (Debug_NoteShapes) { MyDebug.DPrint(sprintf("{0} NoteShapes NoteShape_List {1}   and on selectedNoteShape_List {2}", indent, this.NoteShape_List.Count, this.selectedNoteShape_List.Count)); }

                        found = true;
                    }
                }

                if (found)
                {
                    // The autosave runs only when at least one shape was actually removed.
                    DoAutoSave_Local(indent, null);
                }

                // The selection is emptied even when none of its shapes were found in the
                // committed list.
                selectedNoteShape_List.ClearList();
            }
        }
        /// <summary>
        /// Has two modes. With topmost, each shape attached to that element is toggled: selected
        /// ones are deselected and the rest are added, so a second click undoes the first. Without
        /// topmost, the selection is rebuilt from scratch from every selected element in the
        /// flattened page. Both paths refresh, but the toggle path refreshes only if a shape was
        /// found.
        /// </summary>
        public void get_NoteShapesInSelected(string indent, MyBase topmost = null)
        {
            if (topmost != null)
            {
                MyArrayList<NoteShape> nsList = new MyArrayList<NoteShape>();
                if (this.isNoteShape_MB(indent, topmost, nsList))
                {
                    if (isValid(nsList))
                    {
                        foreach (NoteShape ns in nsList.ToArray())
                        {
                            // Example: the element anchors shapes A and B, and A is already
                            // selected; after this loop A is removed and B is added.
                            if (selectedNoteShape_List.Contains(ns))
                            {
                                selectedNoteShape_List.Remove(ns);
                            }
                            else
                            {
                                selectedNoteShape_List.Add(ns);
                            }

                        }
                    }
                    RefreshMe(indent, topmost);
                }
            }
            else
            {
                selectedNoteShape_List.ClearList();
                MyDebug.DPrint(sprintf("{0} clear selectedNoteShape_List", indent));

                MyArrayList<MB_CursorEntry> finalList = new MyArrayList<MB_CursorEntry>();

                // FlatListForCursor flattens the page tree into cursor entries; each entry's _this
                // is the element to test.
                FlatListForCursor(indent, this, ref finalList, 0);

                foreach (MB_CursorEntry ice in finalList.ToArray())
                {
                    MyBase s = ice._this;
                    if (s.isSelected)
                    {
                        MyDebug.DPrint(sprintf("{0} selectedNoteShape_List  mb selected: {1}", indent, s.namedPtr));

                        MyArrayList<NoteShape> nsList = new MyArrayList<NoteShape>();
                        if (this.isNoteShape_MB(indent, s, nsList))
                        {
                            if (isValid(nsList))
                            {
                                foreach (NoteShape ns in nsList.ToArray())
                                {
                                    // A shape anchored on several selected elements is reached
                                    // more than once, so it is added only the first time.
                                    if (!selectedNoteShape_List.Contains(ns))
                                    {
                                        selectedNoteShape_List.Add(ns);

                                        MyDebug.DPrint(sprintf("{0} selectedNoteShape_List << {1}", indent, ns.namedPtr));
                                    }
                                }
                            }
                        }

                    }
                }
                RefreshMe(indent, topmost);
            }
        }

        /// <summary>
        /// Computes the bounding rectangle of selected stacks, nodes and drawn shapes, first from
        /// the flattened page tree and then from Selected_Shapes. Each out parameter receives the
        /// element that last pushed that edge outward. Returns null when any edge element is
        /// missing or the right edge stayed at 0.
        /// </summary>
        public MyRectangle get_CornersOfSelections(string indent,
                out MyBase left, out MyBase top, out MyBase right, out MyBase bottom)
        {
            bool debug_this = false;
            left = null;
            top = null;
            right = null;
            bottom = null;


            // Sentinels. The top-left starts at 100000, so any smaller coordinate replaces it; the
            // bottom-right starts at 0, so any positive far edge replaces it. Only positions below
            // 100000 on an axis can set left or top.
            MyPoint topLeft_pt = new MyPoint(100000, 100000);
            MyPoint botRight_pt = new MyPoint(0, 0);

            MyArrayList<MB_CursorEntry> finalList = new MyArrayList<MB_CursorEntry>();

            FlatListForCursor(indent, this, ref finalList, 0);

            foreach (MB_CursorEntry ice in finalList.ToArray())
            {
                MyBase mb = ice._this;
                if (
                    (mb is MyStack) || (mb is MyNode) || (mb is MyDrawnShape))
                {
                    if (mb.isSelected)
                    {
                        // The position is the offset from CalcLogical_LocOffset plus the element's
                        // own location, so every element is compared in the same logical space.
                        MyPoint pt = CalcLogical_LocOffset(indent, mb);
                        pt += mb.myLoc_Copy;

                        if (debug_this) { MyDebug.DPrint($"{indent}                              mb: {mb.namedPtr}     rel_pt: {pt.ToString()}  {mb.mySize_RO.ToString()}"); }

                        if (topLeft_pt.X > pt.X)
                        {
                            topLeft_pt.X = pt.X;
                            left = mb;
                            if (debug_this) { MyDebug.DPrint($"{indent} use mb:    left: {mb.namedPtr} "); }
                        }
                        if (topLeft_pt.Y > pt.Y)
                        {
                            topLeft_pt.Y = pt.Y;
                            top = mb;
                            if (debug_this) { MyDebug.DPrint($"{indent} use mb:     top: {mb.namedPtr} "); }
                        }
                        // Worked example: selections at (10,20) with size 30x5 and at (50,5) with
                        // size 10x40. The first sets left=10 and top=20 and a far corner of
                        // (40,25). The second lowers top to 5 and pushes the far corner to
                        // (60,45). The result is a rectangle at (10,5) of size 50x40.
                        if (botRight_pt.X < pt.X + mb.myW)
                        {
                            botRight_pt.X = pt.X + mb.myW;
                            right = mb;
                            if (debug_this) { MyDebug.DPrint($"{indent} use mb:   right: {mb.namedPtr} "); }
                        }

                        if (botRight_pt.Y < pt.Y + mb.myH)
                        {
                            botRight_pt.Y = pt.Y + mb.myH;
                            bottom = mb;
                            if (debug_this) { MyDebug.DPrint($"{indent} use mb:  bottom: {mb.namedPtr} "); }
                        }

                        if (debug_this) { MyDebug.DPrint($"{indent}  topLeft_pt: {topLeft_pt.ToString()} "); }
                        if (debug_this) { MyDebug.DPrint($"{indent} botRight_pt: {botRight_pt.ToString()} "); }
                    }
                    else
                    {
                        if (debug_this) { MyDebug.DPrint($"{indent}            not selected     mb: {mb.namedPtr}"); }
                    }
                }
            }

            // Elements already counted in the first pass may be visited again here. That is
            // harmless, because only strictly further edges replace the current values.
            if (Selected_Shapes is MyArrayList<MyBase> et)
            {
                if (isValid(et, 1))
                {
                    if (debug_this) { MyDebug.DPrint($"{indent}check Selected_DrawnShapes  {et.Count}"); }

                    foreach (MyBase mb in et)
                    {
                        if (mb is MyStack || mb is MyNode || mb is MyDrawnShape)
                        {

                            MyPoint pt = CalcLogical_LocOffset(indent, mb);
                            pt += mb.myLoc_Copy;
                            if (debug_this) { MyDebug.DPrint($"{indent}                              mb: {mb.namedPtr}     rel_pt: {pt.ToString()}  {mb.mySize_RO.ToString()}"); }

                            if (topLeft_pt.X > pt.X)
                            {
                                topLeft_pt.X = pt.X;
                                left = mb;
                                if (debug_this) { MyDebug.DPrint_eyeCatcher($"{indent} use mb:    left: {mb.namedPtr} "); }
                            }
                            if (topLeft_pt.Y > pt.Y)
                            {
                                topLeft_pt.Y = pt.Y;
                                top = mb;
                                if (debug_this) { MyDebug.DPrint_eyeCatcher($"{indent} use mb:     top: {mb.namedPtr} "); }
                            }
                            if (botRight_pt.X < pt.X + mb.myW)
                            {
                                botRight_pt.X = pt.X + mb.myW;
                                right = mb;
                                if (debug_this) { MyDebug.DPrint_eyeCatcher($"{indent} use mb:   right: {mb.namedPtr} "); }
                            }

                            if (botRight_pt.Y < pt.Y + mb.myH)
                            {
                                botRight_pt.Y = pt.Y + mb.myH;
                                bottom = mb;
                                if (debug_this) { MyDebug.DPrint_eyeCatcher($"{indent} use mb:  bottom: {mb.namedPtr} "); }

                            }

                            if (debug_this) { MyDebug.DPrint($"{indent}  topLeft_pt: {topLeft_pt.ToString()} "); }
                            if (debug_this) { MyDebug.DPrint($"{indent} botRight_pt: {botRight_pt.ToString()} "); }

                        }
                    }
                }
            }

            MyRectangle rect = null;
            // Only stacks, nodes and drawn shapes are ever assigned to the four outs, so this
            // effectively requires that every edge was found.
            if (
            (left is MyStack || left is MyNode || left is MyDrawnShape)
            && (top is MyStack || top is MyNode || top is MyDrawnShape)
            && (right is MyStack || right is MyNode || right is MyDrawnShape)
            && (bottom is MyStack || bottom is MyNode || bottom is MyDrawnShape))
            {
                // A right edge still at 0 means nothing extended past the origin, and no rectangle
                // is produced.
                if (botRight_pt.X != 0)
                {
                    MySize size = new MySize(botRight_pt.X - topLeft_pt.X, botRight_pt.Y - topLeft_pt.Y);
                    rect = new MyRectangle(topLeft_pt, size);
                }
                else
                {
                    if (debug_this) { MyDebug.DPrint($"{indent} No valid rect: "); }
                }
            }
            else
            {
                if (debug_this) { MyDebug.DPrint($"{indent} No valid rect: "); }
            }

            return rect;
        }
        /// <summary>
        /// Copies the corners onto elements, rebuilds NoteShape_List from those corners, then
        /// clears the corners again. loadNoteShapeMBs must run first, because
        /// NoteShapes_fromCorners reads the corner lists held on the elements.
        /// </summary>
        public void reLoadNoteShapes(string indent)
        {
            loadNoteShapeMBs(indent);
            NoteShapes_fromCorners(indent, NoteShape_List);

            foreach (NoteShape ns in NoteShape_List)
            {
                if (Debug_NoteShapes) { MyDebug.DPrint($"{indent} NoteShape:  {ns.ToString()}"); }
            }
            clrNoteShape_Corners(indent);
        }

        /// <summary>
        /// Clears all corner lists, then registers every corner of every committed shape with its
        /// anchoring element through NoteShapeCornerListAdd. Afterwards, for each corner collected
        /// in the static NSC_NotFoundList, every shape touching that corner's element is dropped
        /// from NoteShape_List. The return value counts the shapes walked, including any removed
        /// afterwards.
        /// </summary>
        public int loadNoteShapeMBs(string indent)
        {
            if (Debug_NoteShapes) { MyDebug.DPrint_whereFrom($"{indent} this.NoteShape_List: {this.NoteShape_List.Count}"); }

            // A new list is made on each call, so only corners from this pass are examined. The
            // list is static on MyBase and therefore shared by all pages.
            MyBase.NSC_NotFoundList = new MyLinkedList<NoteShape_corner>("");

            clrNoteShape_Corners(indent);

            DumpNoteShapes($"{indent} after clrNoteShapes");

            int NS_cnt = 0;
            foreach (NoteShape ns in NoteShape_List.ToArray())
            {
                NS_cnt++;
                var ForTracing = ns.type;
                MyBase l = ns.left != null ? ns.left.theMB : null;
                MyBase t = ns.top != null ? ns.top.theMB : null;
                MyBase r = ns.right != null ? ns.right.theMB : null;
                MyBase b = ns.bottom != null ? ns.bottom.theMB : null;
                MyBase e = ns.endPt != null ? ns.endPt.theMB : null;

                // Each non-null anchor receives its own corner object, so one element can hold
                // corners of many shapes.
                if (l != null) { l.NoteShapeCornerListAdd(indent, ns.left); }
                if (t != null) { t.NoteShapeCornerListAdd(indent, ns.top); }
                if (r != null) { r.NoteShapeCornerListAdd(indent, ns.right); }
                if (b != null) { b.NoteShapeCornerListAdd(indent, ns.bottom); }
                if (e != null) { e.NoteShapeCornerListAdd(indent, ns.endPt); }
            }

            if (NSC_NotFoundList.Count != 0)
            {
                if (Debug_NoteShapes) { MyDebug.DPrint($"{indent} NSC_NotFoundList.Count {NSC_NotFoundList.Count}"); }
                foreach (NoteShape_corner nsc in NSC_NotFoundList)
                {
                    if (Debug_NoteShapes) { MyDebug.DPrint($"{indent} NSC_NotFoundList: {nsc.namedPtr}"); }
                    // search all of the NoteShape_Lists and remove this one
                    foreach (MyBase.NoteShape ns in NoteShape_List.ToArray())
                    {
                        if (Debug_NoteShapes) { MyDebug.DPrint($"{indent} NoteShape_List: {ns.ToString()}"); }
                        // Matching is by anchoring element, not by corner identity, so every shape
                        // with any corner on that element is removed.
                        if ((
                               (ns.left != null && ns.left.theMB == nsc.theMB) || (ns.top != null && ns.top.theMB == nsc.theMB)
                            || (ns.right != null && ns.right.theMB == nsc.theMB) || (ns.bottom != null && ns.bottom.theMB == nsc.theMB)
                            || (ns.endPt != null && ns.endPt.theMB == nsc.theMB)))
                        {
                            if (Debug_NoteShapes) { MyDebug.DPrint($"{indent} Remove this NoteShape as one point is deleted: {ns.ToString()}"); }
                            if (this.NoteShape_List.Contains(ns))
                            {
                                this.NoteShape_List.Remove(ns);
                            }
                            // Clears the whole corner list of every element the removed shape
                            // touched, not only the corners of that shape.
                            if (ns.left != null) { ns.left.theMB?.clrNoteShape_Corners(indent); }
                            if (ns.top != null) { ns.top.theMB?.clrNoteShape_Corners(indent); }
                            if (ns.right != null) { ns.right.theMB?.clrNoteShape_Corners(indent); }
                            if (ns.bottom != null) { ns.bottom.theMB?.clrNoteShape_Corners(indent); }
                            if (ns.endPt != null) { ns.endPt.theMB?.clrNoteShape_Corners(indent); }
                        }
                    }
                }
            }
            else
            {
                if (Debug_NoteShapes) { MyDebug.DPrint($"{indent} NSC_NotFoundList.Count is zero"); }

            }
            return NS_cnt;
        }

        /// <summary>
        /// Recursively collects, in tree order and without duplicates, every element whose corner
        /// list passes isValid. A right cell also contributes the corner-bearing elements returned
        /// by getRowNoteMBs. A compressed section's compressedRows are walked as well as its
        /// children. The indent grows only to nest debug output.
        /// </summary>
        public static void getNoteShapeMBs(string indent, MyBase mb, MyArrayList<MyBase> list)
        {
            if (isValid(mb.NoteShapeCornerList))
            {
                if (!list.Contains(mb))
                {
                    if (Debug_NoteShapes) { MyDebug.DPrint($"{indent} Add: {mb.namedPtr}"); }

                    list.Add(mb);
                }
            }

            // Row-note elements are reached through the right cell rather than through the normal
            // child walk below.
            if (mb is MyCell && (mb as MyCell).isRightCell)
            {
                MyArrayList<MyBase> listR = (mb as MyCell).getRowNoteMBs(indent);
                if (isValid(listR, 1))
                {
                    foreach (MyBase mbr in listR.ToArray())
                    {
                        if (isValid(mbr.NoteShapeCornerList))
                        {
                            if (!list.Contains(mbr))
                            {
                                if (Debug_NoteShapes) { MyDebug.DPrint($"{indent} Add: {mb.namedPtr}"); }
                                list.Add(mbr);
                            }
                        }
                    }
                }
            }

            // Rows held in compressedRows are visited separately so that their corners are still
            // collected while the section is compressed.
            if (mb is MySection && (mb as MySection).isCompressed)
            {
                foreach (MyBase m in (mb as MySection).compressedRows.ToArray())
                {
                    getNoteShapeMBs(indent + "--Compressed--", m, list);
                }
            }

            if (mb.HasChildren())
            {
                foreach (MyBase m in mb.ChildListToArray())
                {
                    getNoteShapeMBs(indent + "    ", m, list);
                }
            }
        }



        /// <summary>
        /// Sort comparer for corners. Corners are ordered by shape type, then by shape instance,
        /// then by which corner, so that all corners of one shape end up adjacent. For example,
        /// (ellipse, 7, left) sorts before (ellipse, 7, top), which sorts before (ellipse, 9,
        /// left).
        /// </summary>
        public static int CompareNoteShapes(object n1, object n2)
        {
            // return value -1 if n1 < n2;
            // return value 0 ... n1 == n2
            // return value  1 if n1 > n2

            MyBase.NoteShape_corner ns1 = (NoteShape_corner)n1;
            MyBase.NoteShape_corner ns2 = (NoteShape_corner)n2;

            // Asserts when both arguments are the same object.
            MyDebug.DoAssert(n1 != n2, sprintf("Comparing the same NS Corner: {0}", ns1.ToString()));

            // sort by NoteShape type

            if (ns1.type < ns2.type) return -1;
            if (ns1.type > ns2.type) return 1;

            // sort by instance of NoteShape

            if (ns1.NS_instance < ns2.NS_instance) return -1;
            if (ns1.NS_instance > ns2.NS_instance) return 1;


            if (ns1.which < ns2.which) return -1;
            if (ns1.which > ns2.which) return 1;

            // Reaching this point means two distinct corners share type, instance and role; it is
            // reported, and 0 is returned.
            MyDebug.DPrint_eyeCatcher("should never have equal copies of NoteShapes: " + ns1.ToString());
            MyDebug.DPrint_eyeCatcher("should never have equal copies of NoteShapes: " + ns2.ToString());

            return 0;
        }

        /// <summary>
        /// Rebuilds the given list from corners that are currently attached to elements. It merges
        /// every element's corners into one sorted list, then consumes them in groups: four for box
        /// types, two for line types and five for leader types. Each group becomes a NoteShape.
        /// Corners are cleared at the end, so loadNoteShapeMBs must be called before this.
        /// </summary>
        public void NoteShapes_fromCorners(string indent, MyLinkedList<NoteShape> ___NoteShape_List)
        {
            bool debug_this = Debug_NoteShapes;
            call_cnt++;
            if (debug_this) { MyDebug.DPrint_whereFrom($"{indent}Clear NoteShape_List.Count:   {NoteShape_List.Count}", MyDebug.kDeepStack); }

            // The target is emptied first, so a shape whose corners were not loaded onto elements
            // is dropped from it.
            ___NoteShape_List.Clear(indent);

            MyLinkedList<NoteShape_corner> ms = new MyLinkedList<NoteShape_corner>("");

            MyArrayList<MyBase> mbList = new MyArrayList<MyBase>();
            getNoteShapeMBs(indent, this, mbList);

            if (isValid(mbList, 1))
            {
                // loop on list of NS_leads to find all parts of the NS_leader
                // add them to the corner list
                foreach (MyBase mb in mbList.ToArray())
                {
                    if (debug_this) { MyDebug.DPrint($"{indent} NoteShapeMBs: {mb.namedPtr}   NoteShapeCornerList.Count: {mb.NoteShapeCornerList.Count} "); }

                    if (debug_this)
                    {
                        foreach (NoteShape_corner nsc in mb.NoteShapeCornerList)
                        {
                            MyDebug.DPrint($"{indent} NoteShapeMBs: {mb.namedPtr}   NoteShapeCorner: {nsc.ToString()} ");
                        }
                    }

                    foreach (NoteShape_corner nsc in mb.NoteShapeCornerList.ToArray())
                    {
                        // A corner reachable through two elements is inserted only once.
                        if (ms.Contains(nsc))
                        {
                            MyDebug.DPrint_eyeCatcher($"{indent} already on list: {mb.namedPtr} ");
                        }
                        else
                        {
                            bool onlyThis = true;
                            // AddSort keeps ms ordered with CompareNoteShapes as each corner
                            // arrives, so no separate sort is needed.
                            ms.AddSort(nsc, CompareNoteShapes, 0, onlyThis);
                        }
                    }
                }

                bool tryit = true;
                // ms list should be in order  type, NS_instance, which   (left, top, right, bottom, endPt)

                for (int i = 0; i < ms.Count;)
                {
                    NoteShape_corner left = null;
                    NoteShape_corner top = null;
                    NoteShape_corner right = null;
                    NoteShape_corner bottom = null;
                    NoteShape_corner endPt = null;

                    // The first corner of each group is taken as left. A type not listed in the
                    // switch consumes just that one corner.
                    left = ms.AtIndex(i++);
                    switch (left.type)
                    {
                        case eNoteType.eBrackTop:
                        case eNoteType.eBrackBot:
                        case eNoteType.eEllipse:
                        case eNoteType.eRectangle:
                        case eNoteType.eLineBot:
                            // Needs top, right and bottom after left. Example: with Count 8 and
                            // left read at index 4, i is 5 and 5+3=8, so indexes 5, 6 and 7 are
                            // used. With fewer corners left, the lone left is skipped.
                            if (i + 3 <= ms.Count)
                            {

                                top = ms.AtIndex(i++);
                                if (top.type != left.type || top.NS_instance != left.NS_instance)
                                {
                                    // On a mismatch, i steps back so the mismatching corner starts
                                    // the next group. break leaves only the switch, so the partial
                                    // shape is discarded and the loop goes on.
                                    i--;
                                    tryit = false;
                                    break;
                                }
                                right = ms.AtIndex(i++);
                                if (right.type != left.type || right.NS_instance != left.NS_instance)
                                {
                                    i--;
                                    tryit = false;
                                    break;
                                }
                                bottom = ms.AtIndex(i++);
                                if (bottom.type != left.type || bottom.NS_instance != left.NS_instance)
                                {
                                    i--;
                                    tryit = false;
                                    break;
                                }

                                NoteShape ns = new NoteShape(left.type, left, top, right,
                                            bottom, left.NS_instance);
                                if (debug_this) { MyDebug.DPrint($"{indent}adding NoteShape_List: {ns.ToString()}"); }
                                ___NoteShape_List.Add(ns);
                            }
                            break;

                        case eNoteType.eLine:
                        case eNoteType.eLine_arrow:
                        case eNoteType.eLine_arrows:
                        case eNoteType.eLine_arc:
                        case eNoteType.eLine_dash:
                        case eNoteType.eLine_dash_arrow:
                        case eNoteType.eLine_dash_arrows:

                            // Lines need one more corner, stored as top; right and bottom stay
                            // null.
                            if (i + 1 <= ms.Count)
                            {

                                top = ms.AtIndex(i++);
                                if (top.type != left.type || top.NS_instance != left.NS_instance)
                                {
                                    i--;
                                    tryit = false;
                                    break;
                                }

                                NoteShape ns = new NoteShape(left.type, left, top, null, null, left.NS_instance);
                                if (debug_this) { MyDebug.DPrint($"{indent}adding NoteShape_List: {ns.ToString()}"); }
                                ___NoteShape_List.Add(ns);
                            }
                            break;

                        case eNoteType.eBrackTop_leader:
                        case eNoteType.eBrackBot_leader:
                        case eNoteType.eEllipse_leader:
                        case eNoteType.eRectangle_leader:
                            // Leaders need top, right, bottom and endPt after left, five corners
                            // in all.
                            if (i + 4 <= ms.Count)
                            {

                                top = ms.AtIndex(i++);
                                if (top.type != left.type || top.NS_instance != left.NS_instance)
                                {
                                    i--;
                                    tryit = false;
                                    break;
                                }
                                right = ms.AtIndex(i++);
                                if (right.type != left.type || right.NS_instance != left.NS_instance)
                                {
                                    i--;
                                    tryit = false;
                                    break;
                                }
                                bottom = ms.AtIndex(i++);
                                if (bottom.type != left.type || bottom.NS_instance != left.NS_instance)
                                {
                                    i--;
                                    tryit = false;
                                    break;
                                }

                                endPt = ms.AtIndex(i++);
                                if (endPt.type != left.type || endPt.NS_instance != left.NS_instance)
                                {
                                    i--;
                                    tryit = false;
                                    break;
                                }

                                NoteShape ns = new NoteShape(left.type, left, top, right,
                                            bottom, endPt, left.NS_instance);
                                if (debug_this) { MyDebug.DPrint($"{indent}adding NoteShape_List: {ns.ToString()}"); }
                                ___NoteShape_List.Add(ns);
                            }
                            break;
                    }
                }
                removeWarning(tryit);

            }

            // Clears the per-element corner lists so they do not persist after the rebuild.
            clrNoteShape_Corners(indent);
        }


        /// <summary>
        /// Starts a shape at the press point on downOn_mb with type doLine_type, and clears the
        /// other two temp fields. Nothing happens when no element is under the pointer.
        /// </summary>
        public void AddActiveNoteShape(string indent, MyBase downOn_mb, MyPoint curPt)
        {
            if (downOn_mb == null) return;

            eNoteType type = doLine_type;

            active_temp_NoteShape = new NoteShape(type, downOn_mb, curPt);
            temp_NoteShape = null;
            active_temp_leader = null;

        }
        /// <summary>
        /// Moves the active leader's floating point to touchedPt and detaches its end corner, so
        /// the leader is drawn to a free point. Nothing happens when no leader is active.
        /// </summary>
        public void AddNoteLeader_temp(string indent, MyPoint touchedPt)
        {
            MyBase.eNoteType type = eNoteType.eEllipse_leader;

            if (APP.doBrackTopLeader)
            {
                type = eNoteType.eBrackTop_leader;
            }
            else
        if (APP.doBrackBotLeader)
            {
                type = eNoteType.eBrackBot_leader;
            }
            else
        if (APP.doEllipseLeader)
            {
                type = eNoteType.eEllipse_leader;
            }
            else
        if (APP.doRectangleLeader)
            {
                type = eNoteType.eRectangle_leader;
            }
            removeWarning(type);

            MyBase.NoteShape ns;
            ns = this.active_temp_leader;

            if (ns == null) return;

            ns.activePt = touchedPt;
            MyDebug.DPrint($"{indent}adding activePt : {ns.ToString()}");
            ns.endPt = null;

        }
        /// <summary>
        /// Attaches the active leader's end to endMB as a provisional end corner without committing
        /// the shape. The type follows the bracket, ellipse or rectangle leader flags and defaults
        /// to an ellipse leader. The corner reuses the instance shared by the leader's other
        /// corners.
        /// </summary>
        public void AddNoteLeader_tempAttached(string indent, MyBase endMB)
        {
            MyBase.eNoteType type = eNoteType.eEllipse_leader;

            if (APP.doBrackTopLeader)
            {
                type = eNoteType.eBrackTop_leader;
            }
            else
        if (APP.doBrackBotLeader)
            {
                type = eNoteType.eBrackBot_leader;
            }
            else if (APP.doEllipseLeader)
            {
                type = eNoteType.eEllipse_leader;
            }
            else
        if (APP.doRectangleLeader)
            {
                type = eNoteType.eRectangle_leader;
            }

            // Recorded before the active-leader check, so it updates even when no leader is
            // active.
            if (endMB != null)
            {
                this.endMB__last = endMB;
            }
            MyBase.NoteShape ns;
            ns = this.active_temp_leader;

            if (ns == null) return;

            // Zero means no corner has been seen yet. The first non-null corner sets inst, and
            // each later one is asserted to match; for example, left 12 and top 12 give inst 12.
            int inst = 0; // all corners must have the same 'inst'

            if (ns.left != null)
            {
                int t = ns.left.NS_instance;
                if (inst == 0) inst = t;
                else MyDebug.DoAssert((inst == t), "All instances of corners in an NS must be the same: " + ns.ToString());
            }
            if (ns.top != null)
            {
                int t = ns.top.NS_instance;
                if (inst == 0) inst = t;
                else MyDebug.DoAssert((inst == t), "All instances of corners in an NS must be the same: " + ns.ToString());
            }
            if (ns.right != null)
            {
                int t = ns.right.NS_instance;
                if (inst == 0) inst = t;
                else MyDebug.DoAssert((inst == t), "All instances of corners in an NS must be the same: " + ns.ToString());
            }
            if (ns.bottom != null)
            {
                int t = ns.bottom.NS_instance;
                if (inst == 0) inst = t;
                else MyDebug.DoAssert((inst == t), "All instances of corners in an NS must be the same: " + ns.ToString());
            }
            // At least one of the four corners must exist, otherwise the end corner would carry
            // instance 0.
            MyDebug.DoAssert((inst != 0), "Must have created a valid instance of NS prior to this: " + ns.ToString());


            // At this point we have the right NS_instance
            //    Trust type does not need to be checked.
            //    Left, top, right, bottom.  Use Left/right or top/bottom to determine rect draw

            MyBase.NoteShape_corner endPt = new MyBase.NoteShape_corner(type, eNoteWhich.eEndPt, inst, endMB);

            // Clearing activePt ends the free-floating drawing now that the end has an element.
            ns.activePt = null;
            ns.endPt = endPt;

            MyDebug.DPrint($"{indent}adding endPt: {ns.ToString()}");

        }
        /// <summary>
        /// Attaches the end corner like AddNoteLeader_tempAttached, then takes an undo snapshot and
        /// commits the leader through AddNoteShape. The snapshot comes first so that undo returns
        /// to the page without the leader. endMB is dereferenced, so it must not be null.
        /// </summary>
        public void AddNoteLeader(string indent, MyBase endMB)
        {


            MyBase.eNoteType type = eNoteType.eEllipse_leader;

            if (APP.doBrackTopLeader)
            {
                type = eNoteType.eBrackTop_leader;
            }
            else
        if (APP.doBrackBotLeader)
            {
                type = eNoteType.eBrackBot_leader;
            }
            else if (APP.doEllipseLeader)
            {
                type = eNoteType.eEllipse_leader;
            }
            else
        if (APP.doRectangleLeader)
            {
                type = eNoteType.eRectangle_leader;
            }


            MyBase.NoteShape ns;
            ns = this.active_temp_leader;

            if (ns == null) return;

            int inst = 0; // all corners must have the same 'inst'

            if (ns.left != null)
            {
                int t = ns.left.NS_instance;
                if (inst == 0) inst = t;
                else MyDebug.DoAssert((inst == t), "All instances of corners in an NS must be the same: " + ns.ToString());
            }
            if (ns.top != null)
            {
                int t = ns.top.NS_instance;
                if (inst == 0) inst = t;
                else MyDebug.DoAssert((inst == t), "All instances of corners in an NS must be the same: " + ns.ToString());
            }
            if (ns.right != null)
            {
                int t = ns.right.NS_instance;
                if (inst == 0) inst = t;
                else MyDebug.DoAssert((inst == t), "All instances of corners in an NS must be the same: " + ns.ToString());
            }
            if (ns.bottom != null)
            {
                int t = ns.bottom.NS_instance;
                if (inst == 0) inst = t;
                else MyDebug.DoAssert((inst == t), "All instances of corners in an NS must be the same: " + ns.ToString());
            }
            MyDebug.DoAssert((inst != 0), "Must have created a valid instance of NS prior to this: " + ns.ToString());

            // At this point we have the right NS_instance
            //    Trust type does not need to be checked.
            //    Left, top, right, bottom.  Use Left/right or top/bottom to determine rect draw

            MyBase.NoteShape_corner endPt = new MyBase.NoteShape_corner(type, eNoteWhich.eEndPt, inst, endMB);

            ns.activePt = null;
            ns.endPt = endPt;

            if (Debug_NoteShapes)
            {
                MyDebug.DPrint(sprintf("{0}endMB: {1}", indent, endMB.namedPtr));
            }

            // The snapshot is taken on the page that holds endMB.
            endMB.Get_myPage(false).Page_UndoXmlList_Append(indent);
            AddNoteShape(indent, ns);
        }
        /// <summary>
        /// Temporary two-anchor form, as used for lines.
        /// </summary>
        public void AddNoteShapeTemp(string indent,
            MyBase left, MyBase top)
        {

            __AddNoteShape(indent, left, top, null, null, true);
        }
        /// <summary>
        /// Temporary four-anchor form, as used for boxes and leaders.
        /// </summary>
        public void AddNoteShapeTemp(string indent,
                    MyBase left, MyBase top,
                    MyBase right, MyBase bottom)
        {

            __AddNoteShape(indent, left, top, right, bottom, true);
        }
        /// <summary>
        /// Commit form. When any drawing-mode flag is set, that flag overrides the type argument.
        /// </summary>
        public void AddNoteShape(string indent,
            MyBase left, MyBase top,
            MyBase right, MyBase bottom,
            MyBase.eNoteType type = MyBase.eNoteType.eRectangle,
            MyRowNote rn = null)
        {
            __AddNoteShape(indent, left, top, right, bottom, false, type, rn);
        }

        /// <summary>
        /// Shared worker for the temp and commit paths. The mode flags pick the type in a fixed
        /// priority order, and the type argument stays only when no flag is set. In temp mode it
        /// fills one of the temp fields. In commit mode it validates the anchors, takes an undo
        /// snapshot and adds the shape.
        /// </summary>
        void __AddNoteShape(string indent, MyBase left, MyBase top, MyBase right, MyBase bottom, bool temp,
                MyBase.eNoteType type = MyBase.eNoteType.eRectangle, MyRowNote rn = null)
        {

            MyBase.NoteShape ns = null;

            // Left is the minimum anchor for every shape kind.
            if (left == null) return;

            if (doBrackTop) { type = MyBase.eNoteType.eBrackTop; }
            else if (doBrackBot) { type = MyBase.eNoteType.eBrackBot; }
            else if (doLineBot) { type = MyBase.eNoteType.eLineBot; }
            else if (doEllipse) { type = MyBase.eNoteType.eEllipse; }
            else if (doRectangle) { type = MyBase.eNoteType.eRectangle; }
            else if (doBrackTopLeader) { type = MyBase.eNoteType.eBrackTop_leader; }
            else if (doBrackBotLeader) { type = MyBase.eNoteType.eBrackBot_leader; }
            else if (doEllipseLeader) { type = MyBase.eNoteType.eEllipse_leader; }
            else if (doRectangleLeader) { type = MyBase.eNoteType.eRectangle_leader; }
            else if (doLine) { type = doLine_type; }

            {
                MyDebug.DPrint_whereFrom($"{indent}do the Add Note Shape {type.ToString()}");
            }

            // The instance comes from whichever temp shape exists. Because the assignments run in
            // order, active_temp_NoteShape wins over the leader, and the leader wins over
            // temp_NoteShape. It is 0 when none is set.
            int inst = 0;

            if (this.temp_NoteShape != null) { inst = this.temp_NoteShape.myInstance; }
            if (this.active_temp_leader != null) { inst = this.active_temp_leader.myInstance; }
            if (this.active_temp_NoteShape != null) { inst = this.active_temp_NoteShape.myInstance; }

            if (temp)
            {
                ns = new MyBase.NoteShape(type, left, top, right, bottom, inst);
                // A leader preview needs all four box anchors before its floating end can be
                // placed.
                if (APP.doNoteLeader)
                {
                    if (top == null || right == null || bottom == null) return;

                    MyPoint pt;
                    MyBase ptMB;

                    ptMB = right;

                    // The floating end starts at the centre of the right anchor, offset by
                    // (200,-200). Example: the right anchor at logical (100,300) with size 40x20
                    // has its centre at (120,310), so activePt becomes (320,110).
                    pt = CalcLogical_LocOffset(indent, ptMB);
                    pt += ptMB.myLoc_Copy;
                    pt += new MyPoint(ptMB.myW / 2, ptMB.myH / 2);


                    ns.activePt = pt + new MyPoint(200, -200);
                    this.active_temp_leader = ns;
                    this.temp_NoteShape = null;
                    this.active_temp_NoteShape = null;

                    if (Debug_NoteShapes) { MyDebug.DPrint_whereFrom($"{indent}adding active_temp_EllipseLeader: {ns.ToString()}"); }

                }
                else
                {
                    // Other temp shapes need at least two anchors.
                    if (top == null) return;

                    this.temp_NoteShape = ns;
                    this.active_temp_leader = null;
                    this.active_temp_NoteShape = null;

                    if (Debug_NoteShapes) { MyDebug.DPrint_whereFrom($"{indent}adding Shape : {ns.ToString()}"); }
                }
            }
            else
            {
                // Line kinds, or line mode, need only two anchors; every other type needs all
                // four.
                if (doLine || (type == MyBase.eNoteType.eLine) || (type == MyBase.eNoteType.eLine_arrow) || (type == MyBase.eNoteType.eLine_dash)
                        || (type == MyBase.eNoteType.eLine_arrows) || (type == MyBase.eNoteType.eLine_arc) || (type == MyBase.eNoteType.eLine_dash_arrow))
                {
                    if (left == null || top == null) return;
                }
                else
                {
                    if (left == null || top == null || right == null || bottom == null) return;

                }
                // Cells are replaced by their node child. Only left and top are converted.
                if (left is MyCell) left = (left as MyCell).GetChild_myNode();
                if (top is MyCell) top = (top as MyCell).GetChild_myNode();

                    ns = new MyBase.NoteShape(type, left, top, right, bottom, inst);
                // The snapshot precedes AddNoteShape so that undo removes the new shape. The ?.
                // skips the snapshot when left has no page.
                left.Get_myPage(false)?.Page_UndoXmlList_Append(indent);

                AddNoteShape(indent, ns);
            }
        }
        /// <summary>
        /// Commits a finished shape. It clears all three temp fields and the floating point,
        /// appends the shape, opens the row note of every row the shape is anchored in, and
        /// autosaves. It does not check for duplicates.
        /// </summary>
        public void AddNoteShape(string indent, MyBase.NoteShape ns)
        {
            temp_NoteShape = null;
            active_temp_NoteShape = null;
            active_temp_leader = null;

            if (Debug_NoteShapes) { MyDebug.DPrint($"{indent}adding NoteShape_List: {ns.ToString()}"); }
            ns.activePt = null;

            NoteShape_List.Add(ns);
            getRowNote(ns.left)?.do_myOpen(indent, true);
            getRowNote(ns.right)?.do_myOpen(indent, true);
            getRowNote(ns.top)?.do_myOpen(indent, true);
            getRowNote(ns.bottom)?.do_myOpen(indent, true);
            getRowNote(ns.endPt)?.do_myOpen(indent, true);

            DoAutoSave_Local(indent, null);
        }

        /// <summary>
        /// Finds the row note of the row that holds the corner's element. The row's own row note is
        /// preferred, otherwise the one on its row button is used. Returns null for a missing
        /// corner, element or row.
        /// </summary>
        public MyRowNote getRowNote(MyBase.NoteShape_corner nsc)
        {
            if (nsc == null || nsc.theMB == null) return null;
            MyEqRow row = nsc.theMB.Get_myEqRow(false);
            if (row == null) return null;

            MyRowNote rn = row.GetChild_myRowNote();
            if (rn != null) return rn;

            return row.GetChild_myRowButton().myRowNote;
        }
        /// <summary>
        /// Walks the rows in order and returns the first one whose top is below the diagram height,
        /// or the last row if none is. Example: diagram height 500, parent at Y -200, section at Y
        /// 0, rows at 600, 700 and 800; the adjusted tops are 400, 500 and 600, so the third row is
        /// returned. Returns null when there are no rows.
        /// </summary>
        public MyBase getLastVisibleRow(string indent, out    MyLinkedList<MyBase> rowsList)
        {
            DumpAll($"{indent}", 0);

            // The top is compared as row Y plus section Y plus the parent's location, in the
            // diagram's frame.
            int mylH = Get_myPageDiag(false).myH;

            rowsList = getRowsAsList(indent);

            MyBase row = null;
            foreach (MyBase mb in rowsList)
            {
                row = mb;
                if (row.myY + row._myParent.myY + this._myParent.myLoc_Y > mylH)
                {
                    break;
                }
            }
            return row;
        }
        /// <summary>
        /// Returns the first row whose adjusted top is at or below 0, that is, not scrolled off
        /// above. If every row is above, the last row is returned.
        /// </summary>
        public MyBase getFirstVisibleRow(string indent, out MyLinkedList<MyBase> rowsList)
        {
            DumpAll($"{indent}", 0);

            int mylH = Get_myPageDiag(false).myH;

            rowsList = getRowsAsList(indent);

            MyBase row = null;
            foreach (MyBase mb in rowsList)
            {
                row = mb;
                if (row.myY + row._myParent.myY + this._myParent.myLoc_Y >= 0)
                {
                    break;
                }
            }
            return row;
        }

        /// <summary>
        /// Counts compressed sections. Every child is cast to MySection, so the page must contain
        /// only sections.
        /// </summary>
        public int GetCompressedSections_Cnt()
        {
            int cnt = 0;
            foreach (MyBase mb in this.ChildListToArray())
            {
                MySection ms = (MySection)mb;
                if (ms.isCompressed) cnt++;
            }
            return cnt;
        }
        public void DoRowLabels00(string indent)
        {
        }
        public void DoRowLabels(string indent)
        {
            foreach (MySection ms in this.ChildListToArray())
            {
                ms.DoRowLabels(indent);
            }
        }
        /// <summary>
        /// Takes an undo snapshot, then compresses every section and relabels its rows. It then
        /// re-zooms at the current zoom, restacks the section Ys and autosaves. The Y pass comes
        /// after compression because compressing changes the section heights.
        /// </summary>
        public void CompressAll(string indent)
        {
            Page_UndoXmlList_Append(indent);

            doHideShapes = false;
            Selected_ButtonHold_2 = null;

            foreach (MySection ms in this.ChildListToArray())
            {
                // Reset for every section before it is compressed.
                ms.showRowCnt = 0;
                ms.CompressMe(indent);
                ms.DoRowLabels(indent);
            }

            MyForms.Form_Editor.zoomDiagWin(indent, this.Get_myView_Stk(false), new MyPoint(),
                MyForms.Form_Editor.currentZoom, false);


            this.DoCalc_Ys_Sec_inPage(indent, false);
            MyForms.Form_Picker.AutoSaveFileAsync_Loc(indent, this.Get_myPageDiag(false));
        }
        /// <summary>
        /// Expands and relabels only the sections that are compressed, but showRowCnt is reset for
        /// all of them. The re-zoom, Y pass and autosave follow as in CompressAll.
        /// </summary>
        public void UnCompressAll(string indent)
        {
            Page_UndoXmlList_Append(indent);

            doHideShapes = false;
            Selected_ButtonHold_2 = null;

            foreach (MySection ms in this.ChildListToArray())
            {
                ms.showRowCnt = 0;
                if (ms.isCompressed)
                {
                    ms.UnCompressMe(indent);
                    ms.DoRowLabels(indent);
                }
            }

            MyForms.Form_Editor.zoomDiagWin(indent, this.Get_myView_Stk(false), new MyPoint(),
                MyForms.Form_Editor.currentZoom, false);

            this.DoCalc_Ys_Sec_inPage(indent, false);
            MyForms.Form_Picker.AutoSaveFileAsync_Loc(indent, this.Get_myPageDiag(false));
        }

        /// <summary>
        /// Sums the per-section visible row-note counts.
        /// </summary>
        public int GetVisibleRowNotes_Cnt()
        {
            int cnt = 0;
            foreach (MySection ms in this.ChildListToArray())
            {
                cnt += ms.GetVisibleRowNotes_Cnt();
            }
            return cnt;
        }
        /// <summary>
        /// Takes an undo snapshot and opens the row notes in every section, then autosaves. Unlike
        /// compression, it does not re-zoom or restack Ys here.
        /// </summary>
        public void ShowAllRowNotes(string indent)
        {
            Page_UndoXmlList_Append(indent);

            doHideShapes = false;
            Selected_ButtonHold_2 = null;

            {
                foreach (MySection ms in this.ChildListToArray())
                {
                    ms.ShowAllRowNotes(indent);
                }
            }
            MyForms.Form_Picker.AutoSaveFileAsync_Loc(indent, this.Get_myPageDiag(false));

        }
        /// <summary>
        /// The counterpart of ShowAllRowNotes, closing the row notes of every section.
        /// </summary>
        public void CloseAllRowNotes(string indent)
        {
            Page_UndoXmlList_Append(indent);

            doHideShapes = false;
            Selected_ButtonHold_2 = null;

            {

                foreach (MySection ms in this.ChildListToArray())
                {
                    ms.CloseAllRowNotes(indent);
                }
            }

            MyForms.Form_Picker.AutoSaveFileAsync_Loc(indent, this.Get_myPageDiag(false));

        }


        /// <summary>
        /// Sets the page class bit so that checks against myType recognise this stack as a page.
        /// </summary>
        public MyPage(string indent, MyRectangle rect) : base(indent, "-MyPage-myStk-", null, false,
            eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top)
        {
            myType.SetBit(bClassType.myPage);
        }
        /// <summary>
        /// Returns every child of every section in order, with no visibility test, which is the
        /// same result as getRowsAsList.
        /// </summary>
        public MyLinkedList<MyBase> getVisibleRowList()
        {
            MyLinkedList<MyBase> visibleRows = new MyLinkedList<MyBase>("");

            if (this.HasChildren())
            {
                foreach (MyBase mb in this.ChildListToArray())
                {
                    // must foreach through each Level-0-MySection
                    foreach (MyBase m in mb.ChildListToArray())
                    {
                        // add children of section to get a list of visible rows
                        visibleRows.Add(m);
                    }
                }
            }
            return visibleRows;
        }


        /// <summary>
        /// Only section children are relabelled; other children are skipped.
        /// </summary>
        public void reorderLabels(string indent)
        {
            if (HasChildren())
            {
                foreach (MyBase mb in this.ChildListToArray())
                {
                    if (mb is MySection) (mb as MySection).reorderLabels(indent);
                }
            }
        }


        /// <summary>
        /// Stacks the sections top-down. Each section's Y is the running total, which then grows by
        /// its height plus the inner margin, and each section lays out its own rows. The parent,
        /// and the grandparent, are then sized to the sum of section heights plus 200, unless they
        /// are scrollable pages. Example: heights 100 and 50 with margin 10 give Ys 0 and 110 and a
        /// height of 350.
        /// </summary>
        public void DoCalc_Ys_Sec_inPage(string indent, bool debug_this = false)
        {
            if (this == null)
            {
                MyDebug.DPrint($"{indent}  not a page:  {this.namedPtr}");
                return;
            }
            if (debug_this) { MyDebug.DPrint($"{indent}  here for:  {this.namedPtr}"); }

            // _H the current height top hold the visible rows
            // _R the current require height for the visible rows AND the invisible rows
            int total_int = 0;
            int total_loc = 0;
            foreach (MyBase mb in this.ChildListToArray())
            {
                if (debug_this) { MyDebug.DPrint($"{indent}{mb.getDumpItStr("")}"); }
                mb.Set_Y_MinChk(indent, total_loc);

                total_loc += mb.myH + myInnerMargins.H;
                if (mb is MySection)
                {
                    (mb as MySection).DoCalc_Ys_1_Level(indent + "|  ", debug_this);
                }
                total_int += mb.myH;
            }
            // The height given to the parents does not include the margins, only the raw section
            // heights plus a fixed 200.
            total_int += 200;

            if (debug_this) { MyDebug.DPrint($"{indent} _H  {total_int} "); }

            // A scrollable page is not resized, so its own size does not follow the content
            // height.
            if (_myParent != null && _myParent is not MyScrollablePage)
            {
                _myParent.Set_Height(indent, total_int);
                if (_myParent._myParent != null && _myParent._myParent is not MyScrollablePage)
                {
                    _myParent._myParent.Set_Height(indent, total_int);
                }
            }
        }

        /// <summary>
        /// Returns the last row of the last section, or null when there are no rows.
        /// </summary>
        public MyBase getLastEqRow(string indent)
        {
            MyLinkedList<MyBase> rowsList = getRowsAsList(indent);

            if (isValid(rowsList, 1)) return rowsList.Last();

            return null;
        }
        public MyLinkedList<MyBase> getRowsAsList(string indent)
        {
            MyLinkedList<MyBase> rowsList = new MyLinkedList<MyBase>("");

            foreach (MyBase mb in this.ChildListToArray())
            {
                // must foreach through each Level-0-MySection
                foreach (MyBase m in mb.ChildListToArray())
                {
                    rowsList.Add(m);

                }
            }

            return rowsList;
        }

        /// <summary>
        /// Count of stored undo steps.
        /// </summary>
        public int UndoXmlList_Count { get { return UndoXmlList.Count; } } 

        /// <summary>
        /// Linear undo history. undoFifo_idx points at the step currently shown, and adding a new
        /// step drops every step after that index.
        /// </summary>
        private MyLinkedList<SavedSteps> UndoXmlList = new MyLinkedList<SavedSteps>("");

        public bool inRange_undoFifo_idx { get { return inRange_UndoXmlList(undoFifo_idx); } }

        /// <summary>
        /// False for any index when the list is empty, so an index of -1 is always out of range.
        /// </summary>
        public bool inRange_UndoXmlList(int idx)
        { return (UndoXmlList_Count > 0 && idx >= 0 && idx < UndoXmlList_Count); }

        public SavedSteps UndoXmlList_at(int idx)
        {
            if (!inRange_UndoXmlList(idx)) return null;
            return UndoXmlList.AtIndex(idx); 
        }

        /// <summary>
        /// Created on first use with -1, meaning no step yet; the Debug_Undo flag is passed to it
        /// as well.
        /// </summary>
        get_set<int> _____undoFifo_idx = null;
        get_set<int> ___undoFifo_idx { get { if (_____undoFifo_idx == null) _____undoFifo_idx = new get_set<int>(-1, Debug_Undo); return _____undoFifo_idx; } }
        public int undoFifo_idx { get { return ___undoFifo_idx.get; } }
        public int set_undoFifo_idx(string indent, int t)
        { return ___undoFifo_idx.set(indent, t); }
        /// <summary>
        /// The last XML added, used to skip a snapshot identical to the previous one.
        /// </summary>
        public string last_undo_xml = "";

        /// <summary>
        /// Clamps at the last index. With an empty list the clamp gives -1.
        /// </summary>
        public void inc_undoFifo_idx(string indent)
        {
            int t = undoFifo_idx + 1;
            if (t >= UndoXmlList_Count) { t = UndoXmlList_Count - 1; }
            ___undoFifo_idx.set(indent, t);
        }
        /// <summary>
        /// Clamps at 0, so undo at the first step keeps reloading step 0. Even from -1 the result
        /// is 0.
        /// </summary>
        public void dec_undoFifo_idx(string indent)
        {
            int t = undoFifo_idx - 1;
            if (t < 0) { t = 0; }
            ___undoFifo_idx.set(indent, t);
        }


        /// <summary>
        /// Appends a snapshot. Invalid XML and XML identical to the previous snapshot are ignored.
        /// Steps after the current index are dropped first, then the new one is appended and
        /// becomes current. Example: with 5 steps and index 2, steps 4 and 3 are removed, the new
        /// step lands at index 3 and the count becomes 4.
        /// </summary>
        public void UndoXmlList__Add(string indent, string xml)
        {
            if (!isValid(xml)) return;

            if (xml.CompareTo(this.last_undo_xml) == 0)
            {
                if (Debug_Undo) { MyDebug.DPrint_Output($"{indent} duplicate xml"); }
                return;
            }

            last_undo_xml = xml;

            // Dropping the redo tail keeps the history linear: after a new edit, the undone steps
            // can no longer be redone.
            while (undoFifo_idx < UndoXmlList.Count - 1)
            {
                if (UndoXmlList.Count <= 0) break;

                int lastStep = UndoXmlList.Count - 1;
                if (Debug_Undo) { MyDebug.DPrint($"{indent} remove idx: {lastStep}"); }
                UndoXmlList.Remove(lastStep);
            }
            Dump_UndoXmlList(indent);

            UndoXmlList.Add(new SavedSteps(xml));
            // The index always ends on the step just added.
            set_undoFifo_idx(indent, UndoXmlList.Count - 1);
        }
        /// <summary>
        /// Snapshots the current page, including cursor and arrow-end data, between the makingXml
        /// and doneMakingXml calls, and adds it to the history. Callers invoke this before changing
        /// the page.
        /// </summary>
        public void Page_UndoXmlList_Append(string indent)
        {
            bool need_cursor = true;
            bool need_arrow_end = true;
            MyBase xml_focus = APP.ActiveNode;

            {
                OpMenuSequence.makingXml(indent);
                string xml = getXml_MyPage(indent, "", need_cursor, need_arrow_end);

                if (Debug_Undo) { DumpAll(indent + "making undo-xml: "); }
                if (Debug_Undo) { MyDebug.DPrint($"{indent}xml: {xml}", MyDebug.kNoTrim); }

                OpMenuSequence.doneMakingXml(indent);

                if (Debug_Undo)
                {
                    MyPageDiag pd = Get_myPageDiag(false);
                    MyDebug.DPrint($"{indent}Panel current Page {pd.curPageIdx}");
                    MyDebug.DPrint_whereFrom($"{indent}undo_xml: {this.namedPtr}");
                }

                MyPage pg = APP.getTopmostMyPage();
                UndoXmlList__Add(indent, xml);

            }
        }

        /// <summary>
        /// True while the index points at a stored step.
        /// </summary>
        public bool UndoXml_Can_Undo(MyForms.MyControl_Button but = null)
        {
            return inRange_undoFifo_idx;
        }
        /// <summary>
        /// True only while a stored step exists after the current index.
        /// </summary>
        public bool UndoXml_Can_Redo()
        {
            return (undoFifo_idx + 1) < UndoXmlList_Count;
        }
        /// <summary>
        /// Example: with steps A, B and C, index 2 and the page edited to D, undo stores D at index
        /// 3, moves back to 2 and loads C; redo then loads D. If the page still equals C, the
        /// duplicate check skips the store and undo goes straight to B. Passing loseCurrent skips
        /// storing the current page.
        /// </summary>
        public void UndoXml_doUndo_fmBut(string indent, bool loseCurrent = false)
        {
            if (inRange_undoFifo_idx || (!loseCurrent && (undoFifo_idx == UndoXmlList.Count)))
            {
                if (Debug_Undo) { MyDebug.DPrint($"{indent} {this.namedPtr}  Undo at undoFifo_idx: {undoFifo_idx}"); }

                // When undoing from the newest step, the current page is saved first so that redo
                // can return to it; the index then points at that step (the page shown).
                if (!loseCurrent && (undoFifo_idx == UndoXmlList.Count - 1))
                {
                    bool need_cursor = true;
                    bool need_arrow_end = true;

                    if (Debug_Undo) { MyDebug.DPrint($"{indent} Add saved page for the Redo to get back here"); }

                    OpMenuSequence.makingXml(indent);
                    string xml = getXml_MyPage(indent, "", need_cursor, need_arrow_end);
                    OpMenuSequence.doneMakingXml(indent);

                    if (Debug_Undo) { MyDebug.DPrint($"{indent} xml for last saved page: {xml}", MyDebug.kNoTrim); }

                    UndoXmlList__Add(indent, xml);
                }

                // The cursor is turned off before the children are replaced by the reload.
                TurnCurrentCursorOff(indent);

                // The index moves back one and that step is loaded, so it keeps pointing at the page
                // shown and redo (inc, load) returns to the next one. dec_undoFifo_idx clamps at 0,
                // so repeated undo at the start reloads step 0.
                dec_undoFifo_idx(indent);
                UndoXml_loadFrom(indent);

                RefreshMe(indent, APP.UserSpace_VS);
            }
        }
        /// <summary>
        /// Returns the read-only colour for a grab bar on a page the editor reports as not
        /// editable. In every other case it returns null.
        /// </summary>
        public static MyColor getCurrentBackColor(MyBase _this_)
        {
            MyColor color = null;
            MyPage pg = _this_.Get_myPage(false);

            if (pg != null && _this_ is MyGrabBar)
            {
                if (!MyForms.Form_Editor.isPageEditable("", pg))
                {
                    color = SysConst.kDef_ReadOnly_Color;
                }
            }
            return color;
        }
        /// <summary>
        /// Moves one step forward and reloads it. When no later step exists, only a debug line is
        /// printed.
        /// </summary>
        public void UndoXml_List_Redo(string indent)
        {
            Dump_UndoXmlList(indent);

            if (UndoXml_Can_Redo())
            {
                TurnCurrentCursorOff(indent);

                inc_undoFifo_idx(indent);

                UndoXml_loadFrom(indent);
                return;
            }

            MyDebug.DPrint($"{indent} nothing to pop");
        }
        public void Dump_UndoXmlList(string indent)
        {
            if (!Debug_Undo) return;

            if (UndoXmlList.Count > 0)
            {
                foreach (SavedSteps step in UndoXmlList.ToArray())
                {
                    MyDebug.DPrint($"{indent}          UndoXmlList[ {UndoXmlList.IndexOf(step)} ]: {step.namedPtr} ");
                }
            }
        }
        /// <summary>
        /// Rebuilds the page from the step at the current index. It parses the XML, clears the
        /// children, recreates them with MakeFromXml and re-finds sequence markers. It then applies
        /// the step's scale, relays out, clears the selection, restores the focus and re-zooms. If
        /// the step XML is invalid it returns early without refreshing.
        /// </summary>
        public void UndoXml_loadFrom(string indent)
        {
            if (inRange_undoFifo_idx)
            {
                SavedSteps step = UndoXmlList.AtIndex(undoFifo_idx);
                if (Debug_Undo) { MyDebug.DPrint($"{indent}{this.namedPtr}     UndoXmlList[ {undoFifo_idx} ] edit: {step?.namedPtr} "); }

                string xml = UndoXmlList_at(undoFifo_idx).xml;

                if (!isValid(xml)) { return; }

                if (!isValid(xml))
                {
                    MyDebug.DoAssert(false, "if there's something on the fifo, (i.e. count > 0), then MUST get an xml off");
                }

                if (Debug_Undo)
                {
                    MyDebug.DPrint($"{indent}UndoFifoList[ {undoFifo_idx} ] xml: {xml} ", MyDebug.kNoTrim);

                    if (xml.Contains(MyAttrs.str___my_cursor_lt) || xml.Contains(MyAttrs.str___my_cursor_rt))
                    {
                        MyDebug.DPrint($"{indent} found my_cursor ");
                    }
                }

                System.Xml.XmlElement xmle = ML.Get_XmlDocElement(indent, xml, false, false, false);

                // The old children must be removed first, or MakeFromXml would add the rebuilt
                // content alongside them.
                ChildClearAll(indent);

                bool read_only = false;
                bool check_readOnly = true;
                bool set_cursor = true;
                MyBase active_focus = null;

                ML.MakeFromXml(indent, xmle, this, false, null, ref read_only, check_readOnly, ref active_focus, false, false, set_cursor);
                // The scale, layout and selection clearing below act on APP.getTopmostMyPage(),
                // not on this.
                MyPage pg = APP.getTopmostMyPage();

                if (Debug_Undo) { DumpAll(indent + "after make from undo xml: "); }

                if (MyOp.SeqList.Count > 0)
                {
                    find_SeqMBs_recur(indent);
                }
                SavePreScaled_recur(indent);

                {
                    if (step != null)
                    {
                        // Steps added by UndoXmlList__Add carry the default scale 1.0, so loading
                        // one sets currentScale to 1.0.
                        pg.currentScale = step.scale;
                    }
                    pg.ScaleMe(indent, pg.currentScale, true);

                    // this does not really force just a full relayouyt (but does check for bmp dirty)
                    // do not force the delete of all bitmaps
                    pg.CalcSizeLayout(indent, eDebug.Turn_Off, false, true, //ForceDirty
                                false, false, false);
                    pg.ForceClrIsSelected_recur(indent, null);

                    // MakeFromXml reports the focused element through the ref argument, and it
                    // becomes the active node again.
                    if (active_focus != null)
                    {
                        APP.Set_NewActiveNode(indent, active_focus);
                    }
                }

                MyForms.Form_Editor.zoomDiagWin_Current(indent, true);
                RefreshMe(indent, this); // needed the paper sometimes not there with "think about independent at each level"
                return;
            }
            {
                // An out-of-range index only prints a message and then refreshes.
                MyDebug.DPrint($"{indent} invalid undoFifo_idx");
            }

            RefreshMe(indent, this);
        }

        public void find_SeqMBs(string indent)
        {
            if (MyOp.SeqList.Count > 0)
            {
                find_SeqMBs_recur(indent);
            }
        }
        /// <summary>
        /// Marks every element of the current multi-selection as copied.
        /// </summary>
        public bool ChgSelectArray_2_Copied(string indent)
        {
            MyLinkedList<MyLinkedList<MyBase>> l = this.SelectedNodeArray_all;
            bool did = this.ChgSelectArray_2(indent, eSelectType.copied, l, out MyBase row);
            return did;
        }
        /// <summary>
        /// Marks the given lists as deleted. Stacks flagged noDelete keep their state.
        /// </summary>
        public bool ChgSelectArray_2_Delete(string indent, MyLinkedList<MyLinkedList<MyBase>> lists, out MyBase row_NA)
        {
            bool did = ChgSelectArray_2(indent, eSelectType.deleted, lists, out row_NA);
            return did;
        }
        public bool ChgSelectArray_2(string indent, eSelectType selectType,
                                    out MyLinkedList<MyLinkedList<MyBase>> lists,
                                    out MyBase row)
        {
            lists = this.SelectedNodeArray_all;
            bool did = this.ChgSelectArray_2(indent, selectType, lists, out row);
            return did;
        }
        /// <summary>
        /// Re-marks every element in every list with selectType after clearing its selection,
        /// skipping noDelete stacks when deleting. row receives the equation row, or comment row,
        /// of the last element changed. Returns true if anything changed, and false at once when
        /// the lists fail isValid.
        /// </summary>
        public bool ChgSelectArray_2(string indent, eSelectType selectType,
                                    MyLinkedList<MyLinkedList<MyBase>> lists,
                                    out MyBase row)
        {
            bool didSomething = false;
            row = null;

            if (!isValid(lists))
            {
                MyDebug.DPrint($"{indent}this.SelectedNodeArray_Row is invalid ");
                return didSomething;
            }

            {
                MyDebug.DPrint_whereFrom($"{indent}list count: {lists.Count}   change to: {selectType}");
            }

            foreach (MyLinkedList<MyBase> llmb in lists)
            {
                foreach (MyBase mb in llmb)
                {
                    bool okToChangeState = true;
                    if (selectType == eSelectType.deleted && (mb is MyStack) && (mb as MyStack).noDelete)
                        okToChangeState = false;

                    if (okToChangeState)
                    {
                        didSomething = true;
                        mb.clrIsSelected();
                        mb.setMeSelected(indent, selectType);

                        row = mb.Get_myEqRow(false);
                        if (row == null)
                        {
                            row = mb.Get_myEqRowCmt(false);
                        }

                        MyDebug.DPrint($"{indent}doing setSelectedOrDeleted: {Dynamics.NamedPtr((object)mb)}");
                    }
                }
            }

            return didSomething;
        }
        /// <summary>
        /// Leaves the selection rectangle in place during the listed drag states, then clears
        /// drawn-shape selections and every element's selected flag. It returns false on every
        /// path.
        /// </summary>
        public bool clearSelections(string indent)
        {
            // don't want to eliminate a block selection if dragging the block
            //
            // will need to redo when the drag is completed

            if (!(APP.DD__isState(APP.eDD__State.DownOn_SelectRect_TL)
                || APP.DD__isState(APP.eDD__State.DownOn_SelectRect_BR)
                || APP.DD__isState(APP.eDD__State.Dragging)
                || APP.DD__isState(APP.eDD__State.Dragging_TL)
                || APP.DD__isState(APP.eDD__State.Dragging_BR)

                || APP.DD__isStateDraggable(APP.eDD__StateDraggable.selectRect_TL)
                || APP.DD__isStateDraggable(APP.eDD__StateDraggable.selectRect_TL)
            ))
            {
                APP.clrSelRect_TopBottom(indent);
            }

            Clr_Selected_Shapes(indent);
            this.ForceClrIsSelected_recur(indent, null);

            return false;
        }

        /// <summary>
        /// Builds the output name from the panel's filename attribute, or a placeholder, and the
        /// current time. For example, "notes.tma" for user name u and stamp T becomes
        /// "u___notes_tma____T.pdf". nickname ends as the login nickname, three underscores, the
        /// original name, two underscores and the stamp, with no extension.
        /// </summary>
        public void getFilename(string indent, out string filename, out string nickname, string filetype = ".pdf")
        {
            getXml(indent);
            filename = "___unknown_filename___";
            MyPageDiag pd = Get_myPageDiag(false);

            if (pd != null)
            {
                filename = pd.filename_attr;
            }

            string timeStamp = TMA_Cloud.MyTime.Format_forFileName(DateTime.Now);
            filename = filename.Replace(".tma", "_tma__");

            string orgName = filename;
            filename = sprintf("{0}___{1}__{2}{3}", MyCntx.Current_Login.UserName, filename, timeStamp, filetype);
            nickname = MyCntx.Current_Login.NickName;
            nickname = sprintf("{0}___{1}__{2}", MyCntx.Current_Login.NickName, orgName, timeStamp);
        }

        /// <summary>
        /// Resolves the page's diagram and forwards to the full overload.
        /// </summary>
        public static bool _getPdfFromCloud(string indent, string page_list_xml, MyPage page,
                                            string filename)
        {
            MyPageDiag pd = page.Get_myPageDiag(false);
            return _getPdfFromCloud(indent, page_list_xml, page, pd, filename);
        }
        /// <summary>
        /// Writes the PDF for page_list_xml under the PDFs folder. On success it shows the finished
        /// message; on failure it closes any open message and shows an error box. Invalid XML does
        /// nothing. It returns true on every path, so callers cannot tell success from this value.
        /// </summary>
        public static bool _getPdfFromCloud(string indent, string page_list_xml, MyPage page, MyPageDiag panel,
                                            string filename)
        {
            if (isValid(page_list_xml))
            {
                string directory = Path.Combine(MyFileSystem.kTMA_MyDocs_Path__PDFs, filename);

                if (MyPDF.MakePdf_toFile(indent, page_list_xml, filename, directory))
                {
                    MyDebug.DPrint($"{indent} after CreatePDF");

                    // in the failed case of the PDF make it can have an error box on the screen that needs to be closed
                    {
                        MyForms.getTopInstance(indent);
                    }
                    MyPage.pdfMakeFinished(indent, filename);
                }
                else
                {
                    // else failed case to make PDF
                    MyDebug.DPrint($"{indent} after CreatePDF");
                    MyForms.MyFormType _this_ = MyForms.getTopInstance(indent);

                    if (_this_.isMsgOpen(indent))
                    {
                        _this_.TurnMsg_Off(indent);
                    }
                    MyForms.OpenMsgBox_OKBut(indent, "PDF failed to create", null);
                }
            }

            return true;
        }

        /// <summary>
        /// Wraps the XML in a list, computes a file name and queues an eMakePDF to-do carrying the
        /// XML, the name and the page. Invalid XML queues nothing.
        /// </summary>
        public static void startTheMake(string indent, string xml, MyPage page)
        {
            if (isValid(xml))
            {
                xml = ML.list(xml, "");

                page.getFilename(indent, out string filename, out string nickname, ".pdf");

                MyFileSystem.kTMA_MyDocs_remove_Base(MyFileSystem.kTMA_MyDocs_Path__PDFs);

                if (APP.isWin) { string t = MyFileSystem.kTMA_MyDocs_Path__PDFs; }

                addMyToDo(indent, eToDo.eMakePDF, xml, filename, page);
            }
        }
        /// <summary>
        /// Set by pdfMakeFinished and read by OpenPDF, which runs later as the message-box
        /// callback.
        /// </summary>
        public static string full_pdf_path = "";
        /// <summary>
        /// On Windows, starts the file through the shell so that its associated program opens it.
        /// Elsewhere, it runs the open command with the path as its argument.
        /// </summary>
        public static bool OpenPDF(string na)
        {
            System.Diagnostics.ProcessStartInfo psi = isWin
                ? new System.Diagnostics.ProcessStartInfo(full_pdf_path) { UseShellExecute = true }
                : new System.Diagnostics.ProcessStartInfo("open");
            if (!isWin) psi.ArgumentList.Add(full_pdf_path);
            System.Diagnostics.Process.Start(psi);

            return true;
        }


        /// <summary>
        /// Shows where the PDF was written. Windows displays the full folder path and other
        /// platforms the path with its base removed. Windows and Mac get an Open PDF button wired
        /// to OpenPDF, and other platforms only Cancel.
        /// </summary>
        public static void pdfMakeFinished(string indent, string filename)
        {
            string _dir = MyFileSystem.kTMA_MyDocs_remove_Base(MyFileSystem.kTMA_MyDocs_Path__PDFs);
            if (isWin) { _dir = MyFileSystem.kTMA_MyDocs_Path__PDFs; }

            full_pdf_path = Path.Combine(MyFileSystem.kTMA_MyDocs_Path__PDFs, filename);
            if (isWin || isMAC)
                MyForms.Form_Editor._this_.TurnMsg_On(indent, filename,
                    "PDF created in ", _dir, null,
                    defaultMsg_OK, OpenPDF, false, "Open PDF");
            else
                MyForms.Form_Editor._this_.TurnMsg_On(indent, filename,
                    "PDF created in ", _dir, null,
                    defaultMsg_OK, null, false, "Cancel");
        }

        /// <summary>
        /// Queues a PDF of every page in the topmost page's panel.
        /// </summary>
        public static bool _printWholeFile(string indent)
        {
            MyPage page = APP.getTopmostMyPage();
            MyPageDiag pd = page?.Get_myPageDiag(false);
            string xml = MyPage.getPanel_Xml_for_pdf(indent, pd);

            startTheMake(indent, xml, page);
            return true;
        }

        /// <summary>
        /// Queues a PDF of the topmost page alone. page is dereferenced, so a topmost page must
        /// exist.
        /// </summary>
        public static bool _printPageOnly(string indent)
        {
            MyPage page = APP.getTopmostMyPage();
            page?.Get_myPageDiag(false);
            string xml = page.getPage_Xml_for_pdf(indent);

            startTheMake(indent, xml, page);
            return true;
        }

        /// <summary>
        /// Serializes each section for PDF output, omitting shapes when doHideShapes is set, and
        /// wraps the result as a bookmarked page object. Corners are loaded before and cleared
        /// after, like getXml_MyPage.
        /// </summary>
        public string getPage_Xml_for_pdf(string indent)
        {
            string xml = "";

            loadNoteShapeMBs(indent);

            foreach (MyBase pg_xml in this.ChildListToArray())
            {
                if (doHideShapes)
                {
                    xml += pg_xml.getXml(indent, ML.eGetXml.no_shapes);
                }
                else
                {
                    xml += ML.getXml(indent, pg_xml, false, false, false, false, false);
                }
            }

            xml = ML.obj(ML.my_page(xml, MyPage.kBookmark_attr), "");

            if (Debug_NoteShapes)
            {
                MyDebug.DPrint($"{indent} page_xml: {ML.list(xml, "")}",
                    MyDebug.kNoTrim);
            }

            this.clrNoteShape_Corners(indent);
            return xml;
        }

        //For testing purpose, whether this page is single panel with a single page and no steps or not 
        public static bool haveSinglePagesAndNoSteps_for_pdf(string indent, MyPageDiag panel)
        {
            // Only the page count is checked; the result is true exactly when the panel holds one
            // page.
            if (panel != null && isValid(panel._myPageList, 1) && panel._myPageList.Count == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Concatenates the PDF XML of each page in the panel, or returns empty for a null panel or
        /// an invalid page list.
        /// </summary>
        public static string getPanel_Xml_for_pdf(string indent, MyPageDiag panel)
        {
            string xml = "";

            if (panel != null && isValid(panel._myPageList, 1))
            {
                foreach (MyPage page in panel._myPageList)
                {
                    string pg_xml = page.getPage_Xml_for_pdf(indent);
                    xml += pg_xml;
                }
            }
            return xml;
        }
        /// <summary>
        /// The scroll offset is the myLoc_Y of the enclosing scrollable page, or 0 when there is
        /// none.
        /// </summary>
        public int getScrollBy_Y
        {
            get
            {
                MyScrollablePage sp = Get_myScrollablePage(false);
                if (sp != null)
                {
                    return sp.myLoc_Y;
                }
                return 0;
            }
        }
        /// <summary>
        /// Write-only counterpart of getScrollBy_Y; it does nothing when no scrollable page
        /// encloses this one.
        /// </summary>
        public int setScrollBy_Y
        {
            set
            {
                MyScrollablePage sp = Get_myScrollablePage(false);
                if (sp != null)
                {
                    sp.myLoc_Y = value;
                }
            }
        }

        /// <summary>
        /// Recalculates graphs on each page of the list; a null or invalid list does nothing.
        /// </summary>
        public static void reCalcGraphs(string indent, MyLinkedList<MyPage> _pageList = null)
        {
            if (isValid(_pageList, 1))
            {
                foreach (MyPage page in _pageList)
                {
                    page.reCalcGraphs(indent);
                }
            }
        }
        /// <summary>
        /// Serializes each page without cursor or arrow data, wraps each as an object, and wraps
        /// the whole list as a project that carries the current page index. An empty list still
        /// yields the project wrapper.
        /// </summary>
        public static string getPanelXml(string indent,
            MyLinkedList<MyPage> _pageList = null,
            string filename = "",
            int cur_pg_idx = 0)
        {
            string xml = "";

            {
                if (isValid(_pageList, 1))
                {
                    foreach (MyPage page in _pageList)
                    {
                        string pg_xml = page.getXml_MyPage(indent, filename, false, false);

                        xml += ML.obj(pg_xml, "");
                    }
                }
            }
            return ML.my_project(ML.list(xml, ""), MyAttrs.attr___my_page(cur_pg_idx));
        }
        /// <summary>
        /// Same output built from this page's own diagram. The current page index defaults to 1
        /// here when the owner is not a MyPageDiag, whereas the static form defaults to 0.
        /// </summary>
        public string getPanelXml(string indent)
        {
            string xml = "";
            int cur_pg_idx = 1;
            if (this.myLogDiagWinBase != null && this.myLogDiagWinBase is MyPageDiag)
            {
                MyPageDiag pd = (MyPageDiag)myLogDiagWinBase;
                {
                    if (isValid(pd._myPageList, 1))
                    {
                        foreach (MyPage page in pd._myPageList)
                        {
                            string pg_xml = page.getXml_MyPage(indent, pd.filename, false, false);

                            xml += ML.obj(pg_xml, "");
                        }
                    }
                }
                cur_pg_idx = pd.curPageIdx;
            }

            return ML.my_project(ML.list(xml, ""), MyAttrs.attr___my_page(cur_pg_idx));
        }

        public void clearBitmapCache(string indent) // only clears child bitmaps and does not bitmap its self
        {
            foreach (MyBase mb in this.ChildListToArray())
            {
                foreach (MyBase m in mb.ChildListToArray())
                {
                    MyBitmapCache.ClearGraphicsBM(indent, m);
                }
            }
        }
        /// <summary>
        /// Recalculates graphs only in drawing rows; a row without a drawing is skipped.
        /// </summary>
        public void reCalcGraphs(string indent)
        {
            foreach (MyBase mb in this.ChildListToArray())
            {
                foreach (MyBase m in mb.ChildListToArray())
                {
                    if (m is MyEqRowDrw)
                    {
                        (m as MyEqRowDrw).GetChild_myDrawing()?.reCalcGraphs(indent);
                    }
                }
            }
        }
        /// <summary>
        /// The leading space lets the attribute be appended directly inside an opening tag.
        /// </summary>
        public static string kBookmark_attr = @" bookmark=""True""";
        /// <summary>
        /// Serializes this page. It attaches the corners, serializes each section with the cursor
        /// and arrow flags, then clears the corners. It fills the page attributes and, when arrow
        /// ends are wanted, prepends the sequence list. The result is wrapped and checked by
        /// parsing, with a failed parse reported and asserted. The XML is returned either way.
        /// </summary>
        public string getXml_MyPage(
            string indent,
            string filename = "",
            bool need_cursor = false,
            bool need_arrow_end = false
        )
        {
            MyBase[] baseList = this.ChildListToArray();

            MyDebug.DoAssert(isValid(baseList), "Cannot have a fully blank project, likely deleted last section");

            ML.eGetXml eFlags = ML.eGetXml.none;

            // The debug flag is saved and restored so that any change made during serialization
            // does not outlast this call.
            bool save_debug_mode = APP.____Debug_getXml;
            if (need_cursor)
            {
                eFlags |= ML.eGetXml.need_cursor;
            }
            if (need_arrow_end)
            {
                eFlags |= ML.eGetXml.need_arrow_end;
            }

            loadNoteShapeMBs(indent);

            string xml = "";
            foreach (MyBase mb in baseList)
            {
                string r_xml = ML.getXml(indent, mb, eFlags);

                xml += r_xml;
            }

            APP.____Debug_getXml = save_debug_mode;

            if (APP.Debug_NoteShapes)
            {
                // count pt-ids
                int num_note_shape_corners = 0;
                string search_xml = xml;

                // Each pass cuts the string just past the found marker; for example, "aNS@bNS@"
                // counts 2.
                while (search_xml.Contains("NS@"))
                {
                    num_note_shape_corners++;

                    search_xml = search_xml.Remove(
                                0, search_xml.IndexOf("NS@")
                                + 3);
                }
                MyDebug.DPrint($"{indent}num_note_shape_corners: {num_note_shape_corners}");
            }

            this.clrNoteShape_Corners(indent);


            if (this._myParent != null)
            {
                // The scroll offset is recorded only when the page has a parent.
                _myAttr.page_y = this.getScrollBy_Y;
                long t = _myAttr.page_y;
            }
            _myAttr.filename = filename;

            // read_only is only ever set to true here; a page that is not read-only leaves the
            // attribute as it was.
            if (isReadOnly)
                _myAttr.read_only = true;

            if (need_arrow_end)
            {
                xml = OpMenuSequence.getXml_seqList() + xml;
            }
            xml = ML.my_page(xml, _myAttr.ToString(false, false, false, true));

            if (ML.Get_XmlDocElement(indent, new MyXml(xml), true, false) == null)
            {
                MyDebug.DPrint_whereFrom($"{indent}Invalid xml");
                MyDebug.DPrint($"{indent}Invalid xml: {xml}", MyDebug.kNoTrim);
                MyDebug.DoAssert(false, "Invalid xml");
            }
            return xml;
        }

        /// <summary>
        /// Builds a page from XML without attaching it to any diagram. Returns null when nothing is
        /// produced.
        /// </summary>
        public static MyPage MakePageFromXml(string indent, string xml, bool read_only = false)
        {
            // DON'T HAVE A DIAG TO ADD IT TO

            bool check_readOnly = false;
            bool set_cursor = true;

            MyBase dummy = null;
            MyPage pg = (MyPage)ML.MakeFromXml(indent, xml,
                read_only, null, ref check_readOnly, set_cursor, false, false, ref dummy);
            if (pg == null)
            {
                return null;
            }

            return pg;

        }

        /// <summary>
        /// First list of the multi-selection, or null when there is no valid selection.
        /// </summary>
        public MyLinkedList<MyBase> SelectedArray_Cell_first
        {
            get
            {
                MyLinkedList<MyLinkedList<MyBase>> multiSelect;

                multiSelect = getMultiSelectionList("internal: ");

                if (!isValid(multiSelect)) return null;

                return multiSelect.First();
            }
        }
        /// <summary>
        /// The whole multi-selection, or null when the lists fail isValid.
        /// </summary>
        public MyLinkedList<MyLinkedList<MyBase>> SelectedNodeArray_all
        {
            get
            {
                MyLinkedList<MyLinkedList<MyBase>> multiSelect;

                multiSelect = getMultiSelectionList("internal: ");

                if (!isValid(multiSelect)) return null;

                return multiSelect;
            }
        }
        /// <summary>
        /// Same as the full overload, but discards the row and cell outputs and dumps the lists.
        /// </summary>
        public MyLinkedList<MyLinkedList<MyBase>> getMultiSelectionList(string indent)
        {
            MyLinkedList<MyLinkedList<MyBase>> lists;
            lists = getMultiSelectionList(indent, out MyBase row, out MyBase cell_or_Cmt);

            APP.DumpLists(indent, lists);

            return lists;
        }
        /// <summary>
        /// Scans rows in order until one yields selections. Comment rows are checked through their
        /// comment, and equation rows through the left cell, the right cell and the right cell's
        /// row note. Once row is set, later rows are skipped. It returns early unless
        /// doSpecialEditMode is on or the row is the drag source row.
        /// </summary>
        public MyLinkedList<MyLinkedList<MyBase>> getMultiSelectionList(string indent, out MyBase row, out MyBase cell_or_Cmt)
        {
            bool debug_this = false;

            debug_this = debug_this || Debug_Selection;

            if (debug_this) { MyDebug.DPrint($"{indent} {this.namedPtr}"); }

            MyLinkedList<MyLinkedList<MyBase>> lists = null;

            row = null;
            cell_or_Cmt = null;

            // check if row is selected, but get list of MyBase inside row

            if (isValid(this.ChildListToArray()))
            {
                foreach (MyBase mb in this.ChildListToArray())
                {
                    if (debug_this) { MyDebug.DPrint($"{indent} {mb.namedPtr}"); }

                    if (isValid(mb.ChildListToArray()))
                    {
                        // Created as soon as a section has children, so a page with rows returns a
                        // list object even when nothing is selected.
                        if (lists == null)
                            lists = new MyLinkedList<MyLinkedList<MyBase>>("");

                        foreach (MyBase m in mb.ChildListToArray())
                        {
                            if (debug_this) { MyDebug.DPrint($"{indent} {m.namedPtr}"); }

                            if (m is MyEqRowCmt)
                            {
                                if (row == null)
                                {
                                    MyComment cmt = (m as MyEqRowCmt).Comment;

                                    if (cmt != null)
                                    {
                                        if (debug_this) { MyDebug.DPrint($"{indent} check Comment {cmt.namedPtr}"); }

                                        MyLinkedList<MyBase> list = null;
                                        cmt.getSelections(indent, lists, ref list, false, debug_this);
                                        if (isValid(lists))
                                        {
                                            if (cell_or_Cmt == null)
                                                cell_or_Cmt = cmt;
                                            row = m;
                                            if (!doSpecialEditMode && row != DD__Source.theRow)
                                            {
                                                return lists;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (m is MyEqRow)
                            {
                                if (row == null)
                                {
                                    {
                                        // Equation rows missing either cell are skipped entirely.
                                        if ((m as MyEqRow).LeftCell != null && (m as MyEqRow).RightCell != null)
                                        {
                                            if (debug_this) { MyDebug.DPrint($"{indent} check LeftCell {(m as MyEqRow).LeftCell.namedPtr}"); }

                                            MyLinkedList<MyBase> list = null;
                                            (m as MyEqRow).LeftCell.getSelections(indent, lists, ref list, false, debug_this);
                                            if (isValid(lists))
                                            {
                                                // The left cell is preferred for cell_or_Cmt; the
                                                // right cell is used only when the left gave
                                                // nothing.
                                                cell_or_Cmt = ((MyEqRow)m).LeftCell;
                                            }

                                            if (debug_this) { MyDebug.DPrint($"{indent} check RightCell {((MyEqRow)m).RightCell.namedPtr}"); }
                                            list = null;
                                            (m as MyEqRow).RightCell.getSelections(indent, lists, ref list, false, debug_this);
                                            if (isValid(lists))
                                            {
                                                if (cell_or_Cmt == null)
                                                    cell_or_Cmt = ((MyEqRow)m).RightCell;
                                                row = m;
                                                if (!doSpecialEditMode && row != DD__Source.theRow)
                                                {
                                                    return lists;
                                                }
                                            }

                                            MyRowNote rn = (m as MyEqRow).RightCell.GetChild_myRowNote();
                                            if (rn != null)
                                            {
                                                rn.getSelections(indent, lists, ref list, false, debug_this);
                                                if (isValid(lists))
                                                {
                                                    if (cell_or_Cmt == null)
                                                        cell_or_Cmt = ((MyEqRow)m).RightCell;
                                                    row = m;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return lists;
        }

        /// <summary>
        /// Finds the widest label that is the first child of a row, then sets every such label to
        /// that width. Example: widths 40, 55 and 30 all become 55. Nothing changes when no label
        /// is found.
        /// </summary>
        public void matchLabelWidths(string indent)
        {
            bool debug_this = false;
            if (debug_this) { MyDebug.DPrint($"{indent} {this.namedPtr}"); }

            int maxWidth = 0;
            foreach (MyBase mb in this.ChildListToArray())
            {
                if (debug_this) { MyDebug.DPrint($"{indent}Get Max:  {mb.namedPtr}"); }

                foreach (MyBase m in mb.ChildListToArray())
                {
                    if (debug_this) { MyDebug.DPrint($"{indent}Get Max:  {m.namedPtr}"); }

                    MyBase c = m.ChildFirst();
                    if (c is MyEqLabel)
                    {
                        maxWidth = Math.Max(maxWidth, c.myW);
                    }
                }
            }

            if (maxWidth > 0)
            {
                foreach (MyBase mb in this.ChildListToArray())
                {
                    if (debug_this) { MyDebug.DPrint($"{indent}set Max:  {mb.namedPtr}"); }

                    foreach (MyBase m in mb.ChildListToArray())
                    {
                        if (debug_this) { MyDebug.DPrint($"{indent}set Max:  {m.namedPtr}"); }

                        MyBase c = m.ChildFirst();
                        if (c is MyEqLabel)
                        {
                            c.Set_Width(indent, maxWidth);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Prints each section with its compressed flag, casting every child to MySection.
        /// </summary>
        public void DumpSections(string indent)
        {
            int i = 0;
            foreach (MyBase mb in this.ChildListToArray())
            {
                MyDebug.DPrint($"{indent}Sections[{i++}]:    {mb.namedPtr}        compressed: {(mb as MySection).isCompressed}");
            }
        }

    }
}
