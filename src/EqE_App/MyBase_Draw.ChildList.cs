/*
 * Paints one node of the view tree and its descendants onto a graphics object in layers: clip, the
 * node's own drawing, its children, then deferred borders, cursors, bars, shapes and a final
 * border on top. Rows that MyBitmapCache.getBCRow links to a cache are drawn once into an
 * offscreen CoreGraphics bitmap. That bitmap is kept as an NSImage keyed by the row's XML, size
 * and indices, and is pasted on later paints without drawing the children again. State is shared
 * through the ref backColorOverride and the draw_LastList of DoLast entries; drawing calls that
 * receive the list may add to it, and pages, some stacks, keyboards and the top-level call empty
 * it. Many APP flags steer the path, including debug switches that are saved on entry and restored
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using DebugStuff;
using System.Runtime.CompilerServices;
using System.Drawing.Text;
using static DebugStuff.Global;

namespace EqE_App
{
    public abstract partial class MyBase : MyUniveralBase
    {
        /// <summary>
        /// g is the current graphics target; during a cache re-draw it is swapped for an offscreen
        /// bitmap graphic and swapped back before the deferred passes. top is true only for the
        /// outermost call, which is the one that draws queued eCursor entries. backColorOverride is
        /// passed by ref, so a page color picked up here, and the reset to null after each branch
        /// child, reach the caller.
        /// </summary>
        public static void doDrawChildList_recurse(string indent, object g, MyBase _this_,
            ref MyColor backColorOverride,  bool top,  bool local_g, MyLinkedList<DoLast> draw_LastList) {

            if (APP.Debug_Paint_Verbose)DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  _this_:   {1}",indent, _this_.namedPtr));
            // An invisible node returns before any clip, cache or child work, so nothing below it
            // is drawn either.
            if (!_this_.Get_MyIsVisible()) {
                if (APP.Debug_Paint_Verbose)DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  _this_ not visible:   {1}", indent, _this_.namedPtr));
                return;
            }
            // These values are written back at the end of the method, undoing the changes made to
            // the debug flags while this node is drawn.
            bool Debug_Paint_save = APP.Debug_Paint;
            bool Debug_Paint_Verbose_save = APP.Debug_Paint_Verbose;
            if (_this_ == null) {
                return;
            }
            long outClkTime = 0;

            if (APP.isMAC && APP.CurrentKeyboard != null && _this_ is MyResizeBar) {
                //  KLUDGE: currently, the keyboard is drawn BEFORE the page. BUT PageDiag is stored relative to Mypage.
                //    the win is that you can scroll/zoom the PageDiag normally. And the keyboard needs to be fixed.
                //      But because the page is drawn after the keyboard, we can get overlaps. And ONLY for the use case of:
                //            Drawing on a page. And this is a problem, since it masks the drawing.
                //                  Kludge here is to see if currentKeyboard is set. This is set only for the currently focused page.
                DebugStuff.MyDebug.DPrint(Global.sprintf("{0}Kludge since page is drawn AFTER keyboard is drawn:     {1}", indent,
                    Dynamics.NamedPtr_rect(_this_)));
                return;
            }

            // OptimizedDrawMe decides whether this node needs drawing at all; a false result ends
            // the call before any clip or cache state is touched.
            if (!OptimizedDrawMe(indent, _this_))
                return;

            if (!DebugStuff.MyDebug.IsDebugDPrintsEnabled() && APP.Debug_Paint)
                if (APP.Debug_Paint) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}Debug disabled:     {1}", indent, Dynamics.NamedPtr_rect(_this_)));

            bool local_clip = false;
            // The logical offset turns the node's own rectangle into drawing coordinates; it is
            // reused below for the clip rectangle.
            MyPoint offset_pt = CalcLogical_LocOffset(indent, _this_);

            if (_this_ is MyLogicalDiagBase || _this_ is MyView_Stk || _this_ is MyDrawing || _this_ is MyScrollablePage) {
                //   this is a VS, or diagram sized by VS, or scalable diagram sized by myScaleFactor
                MyRectangle r_vs1 = _this_.myRect_RO;
                // Example: rectangle (5,10,100,40) with offset (20,30) gives a clip of
                // (25,40,100,40); only the position moves, the size is kept.
                int x = r_vs1.X + offset_pt.X;
                int y = r_vs1.Y + offset_pt.Y;
                int w = r_vs1.W;
                int h = r_vs1.H;
                MyRectangle myRect_clip = new MyRectangle(x, y, w, h);
                // local_clip records whether a clip was set here, so that it is cleared once this
                // node and its children are done.
                local_clip = MyView.clipGraphics(indent, g, myRect_clip, myOwner: _this_);
            }

            // Holds the point returned by myDrawMe; it is later used as the offset for the border
            // drawn last, and the MyPage section saves and restores it around its own use.
            MyPoint drawMeClip = null;

            MyPageDiag pageDiag = _this_.Get_myPageDiag(false);
            // A page diagram whose layout is not yet calculated is not drawn at all, and neither
            // are its children.
            if (pageDiag != null && !pageDiag.isCalculatedLayout) {
                if (APP.Debug_Paint_Minimal)DebugStuff.MyDebug.DPrint(Global.sprintf("{0}isCalculatedLayout is false, don't draw it:  {1}", indent, Dynamics.NamedPtr_rect(_this_)));
                return;
            }

            if (_this_.Get_myPage(false) != null)
            {
                // if lpage has a color, it overrides the passed in backColorOverride, use that. Else use overridden color
                MyColor page_backgroundColor = MyPage.getCurrentBackColor(_this_);
                // A page background color replaces whatever color came in from the caller; when
                // the page has none, the incoming value is kept.
                if (page_backgroundColor != null)
                {
                    backColorOverride = page_backgroundColor;
                }
            }

            object bmMyControl_BitMap = null;
            object myGraphicOut = null;
            MyPoint offset_pt_bm = new MyPoint();
            bool didDrawFromBM = false;
            // outer_g keeps the caller's graphic, so cached images are pasted there rather than
            // into the offscreen bitmap, and g can be put back afterwards.
            object outer_g = g;
            // getBCRow returns the cache entry and, through outRowDrw, the row it belongs to; a
            // null cache sends drawing down the plain myDrawMe path below.
            MyBitmapCache? myBC = MyBitmapCache.getBCRow(_this_, out var outRowDrw);
            // The row's XML acts as the cache key: a change in it makes the stored bitmap stale.
            var xml_eqrow = outRowDrw?.getXml(indent);

            if (myBC != null) {
                // A row with width or height of 1 or less has nothing to show, so the call returns
                // without drawing it or its children.
                if (myBC.myRow.myW <= 1 || myBC.myRow.myH <= 1) {
                    if (APP.Debug_BitmapCache) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}nothing to draw as W==1:    {1} ", indent, myBC.myRow.namedPtr_rect));
                    return;
                }
                bool save_Debug_Paint = APP.___Debug_Paint;
                bool save_Debug_Paint_Minimal = APP.___Debug_Paint_Minimal;
                bool save_Debug_Paint_Verbose = APP.___Debug_Paint_Verbose;
                bool reset_Debug_Paint = false;
                // Bars and keyboards silence the three debug paint flags while they are drawn
                // through the cache; the saved values are put back after a re-draw.
                if (_this_ is MyResizeBar || _this_ is MyScrollBar || _this_ is MyGrabBar || _this_ is MyKeyboard) {
                    indent += " -^^^^ ";
                    reset_Debug_Paint = true;
                    APP.___Debug_Paint = false;
                    APP.___Debug_Paint_Minimal = false;
                    APP.___Debug_Paint_Verbose = false;
                }

                if (APP.Debug_BitmapCache) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} {1} ", indent, outRowDrw.namedPtr_rect));
                xml_eqrow = outRowDrw.getXml(indent);

                // offset relative to page, or to somewhere before that.
                offset_pt_bm = CalcLogical_LocOffset(indent, outRowDrw);
                // The row's own Y is added to its logical offset. Example: offset (10,200) and myY
                // 35 place the bitmap at (10,235).
                offset_pt_bm.Y += outRowDrw.myY;
                if (APP.Debug_BitmapCache) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} xml_eqrow: {1} ", indent, xml_eqrow));

                bool invalidBM = false;   // invalidate if rot/flip, underlying state change, etc. 
                // The stored bitmap is reused only if it exists and its XML, width, height, row
                // index and parent row index all still match. For example, a row moved from index
                // 3 to 4 falls through to a re-draw.
                if (myBC.myGraphicsBM != null
                       && myBC.myGraphicsBM_forXml == xml_eqrow
                       && myBC._W == outRowDrw.myW
                       && myBC._H == outRowDrw.myH
                       && !invalidBM
                       && myBC.myGraphicsBM_forMyIdx == outRowDrw.myIndex
                       && myBC.myGraphicsBM_forParIdx == outRowDrw._myParent.myIndex
                    ) {
                    // note that Renderer_DrawBitmap_myBM will stretch the BM to the specified size
                    indent += "GotBM: ";
                    // DrawingToBM false tells later drawing that output is going to the real
                    // graphic, not into the bitmap.
                    myBC.DrawingToBM = false;
                    if (APP.Debug_BitmapCache && myBC.myGraphicsBM == null) DebugStuff.MyDebug.DPrint_Output(Global.sprintf("{0}myBC.myGraphicsBM not created", indent));

                    long temp_time = MyClk.CurrentRunTime_millis();
                    var scale_bm = 1f;
                    // With scale_bm at 1 the image is drawn at exactly the row's width and height.
                    MyPhysicalView.Renderer_DrawBitmap_myBM(indent, outer_g, myBC.myGraphicsBM, offset_pt_bm.X, offset_pt_bm.Y,
                        (int)(outRowDrw.myW * scale_bm), (int)(outRowDrw.myH * scale_bm));
                    if (APP.Debug_BitmapCache) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} {1} *********** Renderer_DrawBitmap_myBM at  offset_pt_bm:  {2}:{3}     {4}:{5}",
                       indent, outRowDrw.namedPtr, offset_pt_bm.X, offset_pt_bm.Y, outRowDrw.myW, outRowDrw.myH));
                    // When the active node lies inside the cached row, CheckDrawCursor is called
                    // on top of the pasted image.
                    if (myBC.isIn(indent, APP.ActiveNode)) {
                        outRowDrw.CheckDrawCursor(indent, g, draw_LastList, true);
                    }
                    // Setting this flag skips the child loop below, since the pasted image already
                    // holds the children.
                    didDrawFromBM = true;
                }
                else {
                    // Re-draw path: the bitmap is missing or stale, so the row is drawn again into
                    // a fresh offscreen graphic.
                    indent = indent.Replace(">>>>>>:", ">>>>>>: DrawBM: ");
                    if (APP.Debug_BitmapCache) {
                        DebugStuff.MyDebug.DPrint(Global.sprintf("{0} Re-draw: {1}  ", indent, outRowDrw.namedPtr_rect));
                        if (myBC.myGraphicsBM != null) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} Re-draw:  (myBC.myGraphicsBM != null)", indent));
                        else if (myBC.myGraphicsBM_forXml != xml_eqrow) {
                            DebugStuff.MyDebug.DPrint(Global.sprintf("{0} Re-draw: {1}  eq_row.myGraphicsBM_forXml: {2}", indent, outRowDrw.namedPtr, myBC.myGraphicsBM_forXml), DebugStuff.MyDebug.kNoTrim);
                            DebugStuff.MyDebug.DPrint(Global.sprintf("{0} Re-draw: {1}                   xml_eqrow: {2}", indent, outRowDrw.namedPtr, xml_eqrow), DebugStuff.MyDebug.kNoTrim);
                        }
                        else DebugStuff.MyDebug.DPrint(Global.sprintf("{0} Re-draw: {1}", indent, outRowDrw.namedPtr));
                    }
                    // The old bitmap is cleared and the new size is recorded before a bitmap of
                    // that size is requested.
                    myBC.clrMyGraphicsBM(indent);
                    myBC._W = outRowDrw.myW;
                    myBC._H = outRowDrw.myH;

                    // getBMandGraphic returns the bitmap object and, through myGraphicOut, the
                    // graphic that draws into it.
                    bmMyControl_BitMap = MyForms.MyControl_BitMap.getBMandGraphic(indent, myBC._W, myBC._H, out myGraphicOut);
                    // The clip state of the outer graphic is pushed here and popped once g is
                    // switched back after the child loop.
                    MyView.push_clipGraphics(indent, g);
                    g = myGraphicOut;
                    // The clip uses bitmap-local coordinates starting at (0,0) and the row's size;
                    // this step is skipped on iOS.
                    if (!APP.isIOS) MyView.clipGraphics(indent, g, new MyRectangle(0, 0, outRowDrw.myW, outRowDrw.myH), outRowDrw);
                    myBC.DrawingToBM = true;

                    if (APP.Debug_BitmapCache) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} Re-draw: {1}    Got and clipped graphic  ", indent, outRowDrw.namedPtr));
                    // In bitmap-cache debug mode the row background is set to green.
                    if (APP.Debug_BitmapCache) outRowDrw._myBackgroundColor = MyColors.Green;
                    if (APP.Debug_BitmapCache) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} Re-draw: {1}    before myDrawMe", indent, outRowDrw.namedPtr));
                    int save_outRowDrw_myY = outRowDrw.myY;
                    // While the row draws itself into the bitmap its Y is set to 0, so it lands at
                    // the bitmap's top; its page position is applied only when the image is
                    // pasted, and the real Y is restored right after.
                    outRowDrw.myLoc_Y = 0;
                    drawMeClip = _this_.myDrawMe(indent, g, ref backColorOverride, draw_LastList);
                    outRowDrw.myLoc_Y = save_outRowDrw_myY;

                    if (APP.Debug_BitmapCache) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} Re-draw: {1}    after myDrawMe", indent, outRowDrw.namedPtr));
                    if (APP.Debug_BitmapCache) {
                        // In bitmap-cache debug mode the offscreen context is turned into an
                        // NSImage at this point, right after the row has drawn itself.
                        var cgI = (myGraphicOut as CoreGraphics.CGBitmapContext).ToImage();
                        bmMyControl_BitMap = new AppKit.NSImage(cgI, new CoreGraphics.CGSize(cgI.Width, cgI.Height));
                    }

                    if (reset_Debug_Paint) {
                        APP.___Debug_Paint = save_Debug_Paint;
                        APP.___Debug_Paint_Minimal = save_Debug_Paint_Minimal;
                        APP.___Debug_Paint_Verbose = save_Debug_Paint_Verbose;
                    }
                }

                // isSomethingHighlighted is called for cached rows on both the paste and the
                // re-draw path.
                isSomethingHighlighted(indent, outRowDrw, draw_LastList);
            }
            else {
                // Nodes without a cache draw themselves straight onto g.
                drawMeClip = _this_.myDrawMe(indent, g, ref backColorOverride, draw_LastList);
            }

            MyBase drawBorderLast = null;
            // Collects bar-type children that have their own children; they are drawn after the
            // deferred borders, so they sit above the content.
            var draw_MB_LastList = new MyLinkedList<MyBase>("");
            // The decision about the final border is made here, before the children draw, and
            // acted on near the end of the method.
            if (_myBorder_DrawLast(_this_._myBorderType))  // _this_ is MyCell cell in some cases
                {
                if (!APP.SkipDrawLines) drawBorderLast = _this_;   // can't do skip now until after the loop. Codepath of Hilight then unhighlight doesn't work
                else if (!(_this_ is MySection)) drawBorderLast = _this_;
            }

            // A pasted bitmap already contains the children, so only debug output runs; otherwise
            // every child is visited in index order.
            if (didDrawFromBM)
            {
                if (APP.Debug_BitmapCache) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} DONE                                                                  ------ g.hash {1}   g.clip {2}",
                    indent,
                    g.GetHashCode(),
                    MyPhysicalView.Renderer_GetBounds(g).ToString()));
            }
            else {
                for (int i = 0; i < _this_.Count; i++) {
                    MyBase child_n = _this_.ChildAt(i);

                    bool forPDF = false;
                    // During PDF output, resize buttons are left out of the drawing.
                    if (APP.DoingPDF) {
                        //   these prevent the resizebuttons from partial print to VS
                        if (child_n is MyResizeButton
                            || child_n is MyDrawingResizeBut
                            || child_n is MyDrawingAutoRszBut
                            ) forPDF = true;
                    }

                    bool toolTipInvisible = false;
                    //   used for Find Next, so it doesn't draw on the Options diag which replaced this
                    if (child_n is MyDiagButton) {
                        MyDiagButton diagButton = (MyDiagButton)child_n;
                        // The tooltip state function is asked with doToolTip false, and its
                        // invisible result decides whether this button is drawn.
                        if (diagButton.onToolTip_state_func != null) {
                            bool doToolTip = false;
                            toolTipInvisible = diagButton.onToolTip_state_func(indent, diagButton, null, doToolTip).invisible;
                            if (APP.Debug_Paint) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1}  invisible: {2}", indent, Dynamics.NamedPtr(child_n), toolTipInvisible));
                        }
                    }

                    if (!forPDF && !toolTipInvisible) {
                        // Branch children are either deferred, if they are grab or resize bars, or
                        // handed on with a deeper indent; leaf children draw themselves directly.
                        if (child_n.HasChildren())
                            if (child_n is MyGrabBar || child_n is MyResizeBar
                                || child_n is MyDrawingResizeBut || child_n is MyDrawingAutoRszBut
                                ) {
                                if (APP.Debug_Paint) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1}  draw_MB_LastList", indent, Dynamics.NamedPtr(child_n)));
                                draw_MB_LastList.Add(child_n);
                            }
                            else {
                                APP.getFreeRunClkCurrent();

                                bool skipForUncalculated = false;
                                // A child page diagram whose layout is not yet calculated is
                                // skipped, but backColorOverride is still reset after it.
                                if (child_n is MyPageDiag && !(child_n as MyPageDiag).isCalculatedLayout)
                                {
                                    DebugStuff.MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}skip as not calculated yet  isCalculatedLayout:  {1}", indent, Dynamics.NamedPtr(child_n)));
                                    skipForUncalculated = true;
                                }
                                if (!skipForUncalculated)
                                    DrawChildList_recurse(indent + "    ", g, child_n, ref backColorOverride, 
                                        false, false, draw_LastList);

                                // The override is cleared after each branch child, so a color
                                // picked up inside one subtree reaches neither later siblings nor
                                // the caller.
                                backColorOverride = null;
                            }
                        else   //  child_n is leaf 
                        {
                            APP.getFreeRunClkCurrent();
                            // Leaves are drawn with the parent's indent and the same shared
                            // deferred list.
                            child_n.myDrawMe(indent, g, ref backColorOverride, draw_LastList);
                        }
                    }
                }
            }

            //  convert to Bitmap. Note that clipping is LIMITED TO THE INITIAL VS (BM will not be clipped to parents VS)
            if (myBC != null && outRowDrw != null)
                if (myBC.myGraphicsBM == null) {
                    indent = indent.Replace(">>>>>>: DrawBM: ", ">>>>>>:");
                    // Reached after a re-draw: the offscreen context is snapshotted to an NSImage
                    // and stored with the row's XML and size, so the match test above can reuse it
                    // on later paints.
                    var cgI = (myGraphicOut as CoreGraphics.CGBitmapContext).ToImage();
                    bmMyControl_BitMap = new AppKit.NSImage(cgI, new CoreGraphics.CGSize(cgI.Width, cgI.Height));
                    DebugStuff.MyDebug.DoAssert(bmMyControl_BitMap != null, "MUST have valid bitmap saved here");
                    myBC.setMyGraphicsBM(indent, bmMyControl_BitMap, xml_eqrow, myBC._W, myBC._H);
                    // Clearing DrawingToBM marks that drawing is no longer going into the bitmap.
                    myBC.DrawingToBM = false;

                    if (APP.Debug_BitmapCache) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} {1} *********** Renderer_DrawBitmap_myBM at  offset_pt_bm:  {2}     {3}:{4}",
                        indent, outRowDrw.namedPtr, offset_pt_bm.ToString(), outRowDrw.myW, outRowDrw.myH));

                    // Unlike the cached paste above, this first paste is moved up by one pixel.
                    long time_stretch = MyClk.CurrentRunTime_millis();
                    var scale_bm = 1f;

                    //   experimental fix for blurry eq_rows at 1.2,1.5, etc. scale
                    MyPhysicalView.Renderer_DrawBitmap_myBM(indent, outer_g, myBC.myGraphicsBM, 
                        offset_pt_bm.X, offset_pt_bm.Y - 1,
                        (int)(outRowDrw.myW * scale_bm), (int)(outRowDrw.myH * scale_bm));
                    if (APP.Debug_BitmapCache) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}Renderer_DrawBitmap_myBM  took: {1,5} ms  for {2}", indent,
                        (MyClk.CurrentRunTime_millis() - time_stretch),
                        outRowDrw.namedPtr));
                }

            // Only true after a re-draw; the caller's graphic is restored and the clip pushed
            // before drawing into the bitmap is popped.
            if (g != outer_g) {
                g = outer_g;
                MyView.pop_clipGraphics(indent, g);
            }

            // An exact 500 by 500 size ends the call here, after the children but before the
            // deferred borders, shapes and last border; any local clip is cleared first.
            if (_this_.myW == 500 && _this_.myH == 500) {
                if (APP.Debug_Paint_Minimal) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1}  don't draw un-calc'd VS: ", indent, _this_.namedPtr_rect));
                if (local_clip) {
                    MyView.clearClip(indent, g, null, _this_);
                }
                return;
            }

            //-------------------------------------------------------------------------------  draw me

            if (_this_ is MyPage) {
                // drawMeClip is borrowed as scratch for shape offsets and restored at the end of
                // this block, because the last border needs the original value.
                MyPoint save_drawMeClip = drawMeClip;
                var draw_List = (_this_ as MyPage).Get_Drawings(indent);
                if (APP.isValid(draw_List)) {
                    // Arrays are copied before looping so that toggling a selection can change the
                    // underlying lists during iteration.
                    var all_list = draw_List.ToArray();
                    foreach (MyDrawing drawing in all_list) {
                        if (drawing.Selected_Shapes.Count > 0) {
                            // Selected drawn shapes whose hasParent is false are toggled through
                            // Selected_DrawnShapes__Toggle before any cursors are drawn.
                            foreach (MyBase shape in drawing.Selected_Shapes.ToArray())
                                if (shape is MyDrawnShape && !(shape as MyDrawnShape).hasParent)
                                    drawing.Selected_DrawnShapes__Toggle(indent, shape as MyDrawnShape);
                            foreach (MyBase shape in drawing.Selected_Shapes.ToArray()) {
                                if (shape is MyDrawnShape) {
                                    MyDrawnShape tShape = (MyDrawnShape)shape;
                                    drawMeClip = CalcLogical_LocOffset(indent, tShape);

                                    //   need specialized offset for undrawn hashmarks
                                    var adjOffsetshape_pt = new MyPoint(drawMeClip);
                                    // Hash marks reuse the savedOffset_pt their parent stored
                                    // during an earlier pass; every other shape stores its own
                                    // offset here for its children to use.
                                    if ((tShape.isHashMark || tShape.isHashMarkVert) && tShape._myParent != null) {
                                        adjOffsetshape_pt = (tShape._myParent as MyDrawnShape).savedOffset_pt;
                                    }
                                    else {
                                        tShape.savedOffset_pt = drawMeClip;
                                    }

                                    //  Freehand draw doesn't show the controls - it MOVES them
                                    if (APP.DD__isStateDraggable(APP.eDD__StateDraggable.freeDraw)) {
                                        tShape.DrawShapeCursors(indent, tShape.myRect_RO, adjOffsetshape_pt, g, true);
                                    }
                                    else {
                                        tShape.DrawShapeCursors(indent, tShape.myRect_RO, adjOffsetshape_pt, g, false);
                                    }
                                }
                            }
                        }
                    }
                }
          
                // If APP holds a mouse-move rectangle, it is outlined on the page with the
                // selection color and width, with no offset added.
                if (APP.Rect_MouseMove != null) {
                    if (APP.Debug_Paint) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  draw Rect_MouseMove: {1}",
                       indent, APP.Rect_MouseMove.ToString()));
                    MyPhysicalView.Renderer_DrawBorder(indent, g, APP.Rect_MouseMove,
                        SysConst.kDef_SelectedRect_Color, SysConst.kDef_SelectRect_LineWidth,
                        eBorderType.All, _this_, new MyPoint());
                }
                // A shape being dragged gets the same offset handling as the selected shapes, and
                // its cursors are drawn only outside freeDraw state.
                if (APP.Dragging_Shape != null) {
                    MyDrawnShape dShape = APP.Dragging_Shape;
                    drawMeClip = CalcLogical_LocOffset(indent, dShape);

                    //   need specialized offset for undrawn hashmarks
                    var adjOffsetshape_pt = new MyPoint(drawMeClip);
                    if ((dShape.isHashMark || dShape.isHashMarkVert) && dShape._myParent != null) {
                        adjOffsetshape_pt = (dShape._myParent as MyDrawnShape).savedOffset_pt;
                    }
                    else {
                        dShape.savedOffset_pt = drawMeClip;
                    }

                    //   dshape cursors are only drawn if they are NOT draggable
                   if (!APP.DD__isStateDraggable(APP.eDD__StateDraggable.freeDraw)) 
                        dShape.DrawShapeCursors(indent, dShape.myRect_RO, adjOffsetshape_pt, g, false); 
                }
                drawMeClip = save_drawMeClip;
            }

            //  handle the deferred Draw_Last
            //              .. so the text won't cover the borders of the shapes in the page
            if (_this_ is MyPage || (_this_ is MyView_Stk
                && ((_this_ as MyView_Stk).isFormsButton || (_this_ as MyView_Stk).isListRowStkVS)
                || _this_ is MyKeyboard)) {
                // Only border-kind entries are drawn and removed here, with the highlight line
                // width; eCursor entries remain in the list for the top-level pass.
                if (draw_LastList.Count != 0) {
                    // Iterating over a copy lets Remove run on the shared list inside the loop.
                    var lis2 = draw_LastList.ToArray();
                    foreach (DoLast lis in lis2) {
                        var _myBase = lis._myBase;
                        var arow_offset_pt = CalcLogical_LocOffset(indent, _myBase);
                        if (APP.Debug_Paint) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1}  drawing last borders  {2} {3}    offset: {4}",
                            indent, Dynamics.NamedPtr_rect(_myBase), SysConst.kHighlight_Border_LineWidth, lis._color.ToString(), arow_offset_pt.ToString()));
                        switch (lis._doLast) {
                            case DoLast.eDoLast.eBorderRect:
                                draw_LastList.Remove(lis);
                                MyPhysicalView.Renderer_DrawBorder(indent, g, lis._rect, lis._color, SysConst.kHighlight_Border_LineWidth,
                                    eBorderType.All, _myBase, new MyPoint(arow_offset_pt));
                                break;
                            case DoLast.eDoLast.eBorderAll:
                                draw_LastList.Remove(lis);
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                     eBorderType.All, _myBase, new MyPoint(arow_offset_pt));
                                break;
                            // The no-bottom form draws the top edge plus the left and right edges;
                            // the no-top form draws the bottom edge plus the sides.
                            case DoLast.eDoLast.eBorderAllNoBottom:
                                draw_LastList.Remove(lis);
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                     eBorderType.Top, _myBase, new MyPoint(arow_offset_pt));
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                     eBorderType.LeftRight, _myBase, new MyPoint(arow_offset_pt));
                                break;
                            case DoLast.eDoLast.eBorderAllNoTop:
                                draw_LastList.Remove(lis);
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                      eBorderType.Bottom, _myBase, new MyPoint(arow_offset_pt));
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                     eBorderType.LeftRight, _myBase, new MyPoint(arow_offset_pt));
                                break;
                            // Thick, top-bottom, bottom and top entries add the Thick flag; left
                            // and right entries draw a single edge without it.
                            case DoLast.eDoLast.eBorderThick:
                                draw_LastList.Remove(lis);
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                    eBorderType.Top | eBorderType.Bottom | eBorderType.Left | eBorderType.Right | eBorderType.Thick, _myBase, new MyPoint(arow_offset_pt));
                                break;
                            case DoLast.eDoLast.eBorderTopBottom:
                                draw_LastList.Remove(lis);
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                      eBorderType.Top | eBorderType.Bottom | eBorderType.Thick, _myBase, new MyPoint(arow_offset_pt));
                                break;
                            case DoLast.eDoLast.eBorderBottom:
                                draw_LastList.Remove(lis);
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                      eBorderType.Bottom | eBorderType.Thick, _myBase, new MyPoint(arow_offset_pt));
                                break;
                            case DoLast.eDoLast.eBorderLeft:
                                draw_LastList.Remove(lis);
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                     eBorderType.Left, _myBase, new MyPoint(arow_offset_pt));
                                break;
                            case DoLast.eDoLast.eBorderRight:
                                draw_LastList.Remove(lis);
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                     eBorderType.Right, _myBase, new MyPoint(arow_offset_pt));
                                break;
                            case DoLast.eDoLast.eBorderTop:
                                draw_LastList.Remove(lis);
                                MyPhysicalView.Renderer_DrawBorder(indent, g, _myBase.myRect_RO, lis._color, SysConst.kHighlight_Border_LineWidth,
                                     eBorderType.Top | eBorderType.Thick, _myBase, new MyPoint(arow_offset_pt));
                                break;
                        }
                    }
                }
            }

            if (top) {
                if (draw_LastList.Count != 0) {  //  when everyone has removed all the cells, it draweds again, but this is empty and crashes
                    if (APP.Debug_Paint) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}{1}  drawing last cursor   parent: {2}", indent, Dynamics.NamedPtr_rect(_this_), _this_._myParent?.namedPtr));
                    // Only the outermost call draws queued cursors, after all borders, and removes
                    // each one from the shared list as it goes.
                    var lis2 = draw_LastList.ToArray();
                    foreach (DoLast lis in lis2) {
                        var _myBase = lis._myBase;
                        var arow_offset_pt = CalcLogical_LocOffset(indent, _myBase);
                        if (lis._doLast == DoLast.eDoLast.eCursor) {
                            draw_LastList.Remove(lis);
                            DrawCursor(indent, g, _myBase);
                        }
                    }
                }
            }

            if (draw_MB_LastList != null) {
                // Deferred bars are drawn after the page content and borders, each with a "****"
                // indent marker.
                foreach (MyBase scr_node in draw_MB_LastList) {
                    if (APP.Debug_Paint) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}Draw Last List ", Dynamics.NamedPtr_rect(indent, scr_node)));
                    DrawChildList_recurse(indent + "****", g, scr_node, ref backColorOverride, false, false);
                }
            }
            else if (APP.Debug_Paint) {
                DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  draw_MB_LastList is null", indent));
            }

            if (_this_ is MyPageDiag || _this_ is MyView_Stk) {
                if (_this_ is MyPageDiag) {
                    // A page diagram gets a 2-wide outline in the content panel color at its
                    // logical offset.
                    MyPhysicalView.Renderer_DrawBorder(indent, g, _this_.myRect_RO, SysConst.kContentPnl_BorderColor
                        , 2, eBorderType.All
                        , _this_, new MyPoint(CalcLogical_LocOffset(indent, _this_)));   //  lines view's border
                }
            }

            // Note shapes are drawn after everything else on the page except the node's shape
            // list, cell list and last border.
            if (_this_ is MyPage)
                DrawNoteShapes(indent, g, _this_ as MyPage);   //   put this on top

            // Each node then draws its own shape list and cell list, after the children and
            // deferred items.
            _this_.Draw_myShapeList(indent, g);
            _this_.Draw_myCells_List(indent, g);

            // redraw this border so it is drawn last, not buried by innner borders
            if (drawBorderLast != null && drawBorderLast._myBorderLineWidth != 0) {
                int borderWidth = drawBorderLast._myBorderLineWidth;
                if (APP.Debug_Paint_Verbose) {
                    if (drawBorderLast != null && drawBorderLast._myBorderLineWidth != 0) {
                        DebugStuff.MyDebug.DPrint(Global.sprintf("{0} --- draw border last:      drawBorderLast._myBorderLineWidth {1}", Dynamics.NamedPtr_rect(indent, drawBorderLast),
                            drawBorderLast._myBorderLineWidth));
                    }
                    else {
                        DebugStuff.MyDebug.DPrint(Global.sprintf("{0} --- is Selected draw border: ", Dynamics.NamedPtr_rect(indent, drawBorderLast)));
                    }
                }
                var borderType = drawBorderLast._myBorderType;
                MyColor myColor = null;
                // The color comes from _this_ and not from drawBorderLast; when it is null, no
                // final border is drawn.
                myColor = _this_._myBorderColor;
                if (APP.Debug_Paint_Verbose) DebugStuff.MyDebug.DPrint(Global.sprintf("{0} ----------- fromStyle_borderColor == null {1}     borderType {2}", Dynamics.NamedPtr_rect(indent, drawBorderLast),
                    myColor.ToString(), borderType));
                if (myColor != null) {
                    if (APP.Debug_Paint_Verbose) DebugStuff.MyDebug.DPrint(Global.sprintf("{0}Draw border Last {1}    offset: {2}       {3}     {4}",
                        Dynamics.NamedPtr_rect(indent, _this_), myColor.ToString(),
                        drawMeClip.ToString(),
                        borderWidth, borderType));
                    var r = drawBorderLast.myRect_RO.ToSize();
                    MyRectangle r2 = new MyRectangle((MyRectangle)drawBorderLast.myRect_RO, null);
                    var clkDelta = MyClk.CurrentRunTime();
                    // Only a positive width draws; the border uses the node's own rectangle and
                    // the offset returned by myDrawMe.
                    if (borderWidth > 0)
                        MyPhysicalView.Renderer_DrawBorder(indent, g, r2, myColor, borderWidth, borderType,
                            drawBorderLast, drawMeClip);
                    // The time spent drawing this border is stored in drawDelta_border.
                    drawDelta_border = MyClk.CurrentRunTime() - clkDelta;
                }
            }


            // The clip set at the start for diagrams, stacks, drawings and scrollable pages is
            // cleared only after everything else for this node is drawn.
            if (local_clip) {
                MyView.clearClip(indent, g, null, _this_);
            }

            //   this is useful for debugging draw problems
            if (APP.Debug_Paint_TestLines && _this_ is MyDrawing) {
                DebugStuff.MyDebug.DPrint_Output(Global.sprintf("{0} {1} Draw test DarkOrange line 3    {2}", indent, _this_?.namedPtr, _this_.myRect.ToString()));
                // In test-lines mode a drawing gets a dark orange diagonal from bottom-left to
                // top-right and a black horizontal line through its middle, both at its logical
                // offset.
                MyPhysicalView.Renderer_DrawLine(indent, g, MyColors.DarkOrange, 3,
                    CalcLogical_LocOffset(indent, _this_) + _this_.myRect.BottomLeft,
                    CalcLogical_LocOffset(indent, _this_) + _this_.myRect.TopRight);

                DebugStuff.MyDebug.DPrint(Global.sprintf("{0} {1} Draw test black line {2}", indent, _this_?.namedPtr, _this_.myRect.ToString()));
                MyPhysicalView.Renderer_DrawLine(indent, g, MyColors.Black, 2,
                    CalcLogical_LocOffset(indent, _this_) + _this_.myRect.LeftCenter,
                    CalcLogical_LocOffset(indent, _this_) + _this_.myRect.RightCenter);
            }

            // The debug paint flags are put back to the values saved on entry.
            APP.___Debug_Paint = Debug_Paint_save;
            APP.___Debug_Paint_Verbose = Debug_Paint_Verbose_save;
            if (outClkTime != 0)
                DebugStuff.MyDebug.DPrint(Global.sprintf("{0}    ------------ took  {1}    {2, 3} ms       ",
                    indent, _this_.namedPtr,
                    (MyClk.CurrentRunTime_millis() - outClkTime)));
        }
    }

}
