using System;
using System.Linq;

using DebugStuff;
using MathNet.Numerics;

namespace EqE_App
{
    public abstract partial class MyBase : MyUniveralBase
    {
        #region Draw
        public static void DrawNoteShape(string indent,
                                         object? g,
                                         MyBase.NoteShape ns,
                                         MyPage page,
                                         bool check_if_delete = true,
                                         bool debug_this = false)
            {
            string orig_indent = indent;
            MyRectangle? noteRect, refRect;
            MyPoint? fromPt, toPt;

            MyBase.eNoteType noteType;
            noteType = ns.type;

            MyBase? left_mb, top_mb, right_mb, bottom_mb, endPt_mb;

            indent = orig_indent + noteType.ToString() + ": ";


            noteRect = null;

            fromPt = null;
            toPt = null;
            if (debug_this) { MyDebug.DPrint($"{indent} draw this: {ns.namedPtr}"); }


            left_mb = ns.left?.theMB;
            top_mb = ns.top?.theMB;
            right_mb = ns.right?.theMB;
            bottom_mb = ns.bottom?.theMB;
            endPt_mb = ns.endPt?.theMB;

            if (!isVisibleForNoteShape(indent, left_mb, debug_this)) { return; }
            if (!isVisibleForNoteShape(indent, top_mb, debug_this)) { return; }
            if (!isVisibleForNoteShape(indent, right_mb, debug_this)) { return; }
            if (!isVisibleForNoteShape(indent, bottom_mb, debug_this)) { return; }
            if (!isVisibleForNoteShape(indent, endPt_mb, debug_this)) { return; }
            if (left_mb != null && left_mb.isDeleted) { return; }
            if (top_mb != null && top_mb.isDeleted) { return; }
            if (right_mb != null && right_mb.isDeleted) { return; }
            if (bottom_mb != null && bottom_mb.isDeleted) { return; }
            if (endPt_mb != null && endPt_mb.isDeleted) { return; }

            #region == check_if_delete ==
            if (check_if_delete && endPt_mb == null)
                {
                noteType = ns.type;
                switch (noteType)
                    {
                    case MyBase.eNoteType.eBrackTop:
                    case MyBase.eNoteType.eBrackBot:
                    case MyBase.eNoteType.eEllipse:
                    case MyBase.eNoteType.eRectangle:
                    case MyBase.eNoteType.eLineBot:
                        if (left_mb == null || left_mb.Get_myPage(false) == null) { return; }
                        if (top_mb == null || top_mb.Get_myPage(false) == null) { return; }
                        if (right_mb == null || right_mb.Get_myPage(false) == null) { return; }
                        if (bottom_mb == null || bottom_mb.Get_myPage(false) == null) { return; }
                        break;

                    case MyBase.eNoteType.eBrackTop_leader:
                    case MyBase.eNoteType.eBrackBot_leader:
                    case MyBase.eNoteType.eEllipse_leader:
                    case MyBase.eNoteType.eRectangle_leader:
                        if (left_mb == null || left_mb.Get_myPage(false) == null) { return; }
                        if (top_mb == null || top_mb.Get_myPage(false) == null) { return; }
                        if (right_mb == null || right_mb.Get_myPage(false) == null) { return; }
                        if (bottom_mb == null || bottom_mb.Get_myPage(false) == null) { return; }
                        if (endPt_mb == null || endPt_mb.Get_myPage(false) == null) { return; }
                        break;

                    case MyBase.eNoteType.eLine:
                    case MyBase.eNoteType.eLine_arrow:
                    case MyBase.eNoteType.eLine_arrows:
                    case MyBase.eNoteType.eLine_arc:
                    case MyBase.eNoteType.eLine_dash:
                    case MyBase.eNoteType.eLine_dash_arrow:
                    case MyBase.eNoteType.eLine_dash_arrows:
                        if (left_mb == null || left_mb.Get_myPage(false) == null) { return; }
                        if (top_mb == null || top_mb.Get_myPage(false) == null) { return; }
                        break;


                    }
                }
            #endregion

            MyPoint leftSide = new MyPoint();
            MyPoint top = new MyPoint();
            MyPoint left = new MyPoint();
            MyPoint right = new MyPoint();
            MyPoint bottom = new MyPoint();
            MyPoint endPoint = new MyPoint();
            MyPoint inner_bot_rt = new MyPoint();

            MyBase? mb;
            mb = left_mb;
            if (mb != null)
                {
                leftSide = CalcLogical_LocOffset(indent, mb, false) + mb.myLoc_Copy
                         + new MyPoint(mb.myW / 2, mb.myH / 2);
                if (debug_this) { MyDebug.DPrint($"{indent}{mb.namedPtr_rect} left center: {leftSide.ToString()}"); }
                }
            mb = top_mb;
            if (mb != null)
                {
                top = CalcLogical_LocOffset(indent, mb, false) + mb.myLoc_Copy
                    + new MyPoint(mb.myW / 2, mb.myH / 2);
                if (debug_this) { MyDebug.DPrint($"{indent}{mb.namedPtr_rect}  top center: {top.ToString()}"); }
                }
            mb = left_mb;
            if (mb != null)
                {
                left = CalcLogical_LocOffset(indent, mb, false) + mb.myLoc_Copy;
                if (debug_this) { MyDebug.DPrint($"{indent}{mb.namedPtr_rect}        left: {left.ToString()}"); }
                }
            mb = top_mb;
            if (mb != null)
                {
                right = CalcLogical_LocOffset(indent, mb, false) + mb.myLoc_Copy;
                if (debug_this) { MyDebug.DPrint($"{indent}{mb.namedPtr_rect}         top: {right.ToString()}"); }
                }
            mb = right_mb;
            if (mb != null)
                {
                bottom = CalcLogical_LocOffset(indent, mb, false) + mb.myLoc_Copy
                       + new MyPoint(mb.myW, 0);
                if (debug_this) { MyDebug.DPrint($"{indent}{mb.namedPtr_rect}       right: {bottom.ToString()}"); }
                }
            mb = bottom_mb;
            if (mb != null)
                {
                endPoint = CalcLogical_LocOffset(indent, mb, false) + mb.myLoc_Copy
                         + new MyPoint(0, mb.myH);
                if (debug_this) { MyDebug.DPrint($"{indent}{mb.namedPtr_rect}      bottom: {endPoint.ToString()}"); }
                }
            mb = endPt_mb;
            if (mb != null)
                {
                inner_bot_rt = CalcLogical_LocOffset(indent, mb, false) + mb.myLoc_Copy
                             + new MyPoint(mb.myW / 2, mb.myH / 2);
                if (mb is MyDrawnShape) 
                    {
                    foreach (ShapeCursor shc in (mb as MyDrawnShape)!.cursorPts)
                        {
                        if (shc.cursor == MyBase.eShapeCursor.moveMe)
                            {
                            inner_bot_rt.X += shc.rect.X + shc.rect.W/2; ;
                            inner_bot_rt.Y += shc.rect.Y + shc.rect.W/2; ;
                            break;
                            }
                        }
                    }

                if (debug_this) { MyDebug.DPrint($"{indent}{mb.namedPtr_rect} have endPt: {inner_bot_rt.ToString()}"); }
                }

            page = getNonNull(endPt_mb, left_mb)?.Get_myPage(false);
            if (page == null) { return; }

#region draw boxes    
#if true
            if (APP.doSelectShape)
            {
                mb = left_mb;
                if (mb != null) { MyPhysicalView.Renderer_DrawBorder(indent, g, new MyRectangle(left, mb.myRect.ToSize()), MyColors.DarkOrange, 2, eBorderType.All, mb); }
                mb = top_mb;
                if (mb != null) { MyPhysicalView.Renderer_DrawBorder(indent, g, new MyRectangle(right, mb.myRect.ToSize()), MyColors.DarkOrange, 2, eBorderType.All, mb); }
                mb = right_mb;
                if (mb != null) { MyPhysicalView.Renderer_DrawBorder(indent, g, new MyRectangle(bottom - new MyPoint(mb.myW, 0), mb.myRect.ToSize()), MyColors.DarkOrange, 2, eBorderType.All, mb); }
                mb = bottom_mb;
                if (mb != null) { MyPhysicalView.Renderer_DrawBorder(indent, g, new MyRectangle(endPoint - new MyPoint(0, mb.myH), mb.myRect.ToSize()), MyColors.DarkOrange, 2, eBorderType.All, mb); }
                mb = endPt_mb;
                if (mb != null) { MyPhysicalView.Renderer_DrawBorder(indent, g, new MyRectangle(inner_bot_rt, mb.myRect.ToSize()), MyColors.DarkOrange, 2, eBorderType.All, mb); }
                }
#endif
#endregion draw


            MyColor noteColor = MyColors.NoteShapeColor;
            int lineWd = SysConst.kDef_NoteShape_LineWidth;

            eNoteType noteSymType = ns.type;

            #region set note boundrys
            if (left != null || right != null || bottom != null || endPoint != null)
                {
                noteRect = new MyRectangle(left.X, right.Y, bottom.X - left.X, endPoint.Y - right.Y);
                if (debug_this) { MyDebug.DPrint($"{indent}   left_actual_pt  {left?.ToString()} "); }
                if (debug_this) { MyDebug.DPrint($"{indent}    top_actual_pt  {right?.ToString()} "); }
                if (debug_this) { MyDebug.DPrint($"{indent}  right_actual_pt  {bottom?.ToString()} "); }
                if (debug_this) { MyDebug.DPrint($"{indent} bottom_actual_pt  {endPoint?.ToString()} "); }

                toPt = new MyPoint(noteRect!.Center.X, noteRect!.Center.Y);

                }
            #endregion set note boundry

            if (ns.type == MyBase.eNoteType.eBrackTop_leader ||
                ns.type == MyBase.eNoteType.eBrackBot_leader ||
                ns.type == MyBase.eNoteType.eEllipse_leader ||
                ns.type == MyBase.eNoteType.eRectangle_leader)
                {
                if (noteRect == null || noteRect.W <= 0 || noteRect.H <= 0) { return; }

                #region : draw refShape reference_lines
                if (debug_this) { MyDebug.DPrint($"{indent} draw eXXX_leader    endPt_mb {endPt_mb?.ToString()}   endPt {inner_bot_rt?.ToString()}       ns: {ns.ToString()}"); }

                if (APP.isNonZero(ns.activePt))
                    {
                    lineWd = 1;
                    noteColor = MyColors.Gray;

                    fromPt = new MyPoint(ns.activePt);
                    toPt = new MyPoint(noteRect!.Center.X, noteRect!.Center.Y);

                    int ms;
                    ms = getCenterToEdge(indent, noteRect, fromPt!);
                    shortenLines(indent, ref fromPt, ref toPt, 0, ms);

                    if (debug_this) { MyDebug.DPrint($"{indent} draw eEllipse_leader temp line  {fromPt!.ToString()} -->> {noteRect!.Center.ToString()}"); }
                    }
                else if (APP.isNonZero(inner_bot_rt))
                    {
                    int mla, mlb;
                    mla = mlb = 0;


                    MyRectangle c_a;
                    if (endPt_mb is MyDrawnShape)
                        {
                        fromPt = new MyPoint(inner_bot_rt!.X, inner_bot_rt!.Y);
                        refRect = noteRect;
                        }
                    else
                        {
                        fromPt = CalcLogical_LocOffset(indent, endPt_mb!, false);
                        fromPt.X += endPt_mb!.myX;
                        fromPt.Y += endPt_mb!.myY;
                        fromPt += new MyPoint(endPt_mb!.myW / 2, endPt_mb!.myH / 2);
                        refRect = new MyRectangle(fromPt.X, fromPt.Y, endPt_mb!.myW, endPt_mb!.myH);
                        }
                    toPt = new MyPoint(noteRect!.Center.X, noteRect!.Center.Y);

                    if (debug_this) { MyDebug.DPrint($"{indent} draw shape.._leader      line  {fromPt!.ToString()} -->> {toPt.ToString()}"); }

                    c_a = new MyRectangle(toPt.X + noteRect!.W / 2, toPt.Y + noteRect!.H / 2, noteRect!.W, noteRect!.H);
                    mla = getCenterToEdge(indent, refRect, c_a.Center);
                    mlb = getCenterToEdge(indent, c_a, refRect.Center);

                    shortenLines(indent, ref fromPt, ref toPt, mla, mlb);
                    }
                #endregion 
                }
            else if (ns.type == MyBase.eNoteType.eLine ||
                     ns.type == MyBase.eNoteType.eLine_arrow ||
                     ns.type == MyBase.eNoteType.eLine_arrows ||
                     ns.type == MyBase.eNoteType.eLine_arc ||
                     ns.type == MyBase.eNoteType.eLine_dash ||
                     ns.type == MyBase.eNoteType.eLine_dash_arrow ||
                     ns.type == MyBase.eNoteType.eLine_dash_arrows)
                {
                #region : draw line refShape reference_lines
                if (APP.isNonZero(inner_bot_rt))
                    {
                    lineWd = 1;
                    noteColor = MyColors.Gray;

                    fromPt = new MyPoint(inner_bot_rt.X + endPt_mb!.myW / 2, inner_bot_rt.Y + endPt_mb!.myH / 2);
                    toPt = new MyPoint(ns.activePt);

                    MyPoint ptc;
                    ptc = CalcLogical_LocOffset(indent, endPt_mb!, false) + endPt_mb!.myLoc_Copy;
                    ptc.X += endPt_mb!.myW / 2;
                    ptc.Y += endPt_mb!.myH / 2;
                    MyRectangle tv;
                    tv = new MyRectangle(ptc.X, ptc.Y, endPt_mb!.myW, endPt_mb!.myH);

                    int mv;
                    mv = getCenterToEdge(indent, tv, toPt);
                    shortenLines(indent, ref fromPt, ref toPt, mv, 0);

                    if (debug_this) { MyDebug.DPrint($"{indent} here, no target yet:  {ns.ToString()} "); }
                    }
                else
                    {
                    fromPt = CalcLogical_LocOffset(indent, left_mb!, false) + left_mb!.myLoc_Copy;
                    MyRectangle tv;

                    tv = new MyRectangle(fromPt.X, fromPt.Y, left_mb!.myW, left_mb!.myH);
                    fromPt.X += left_mb!.myW / 2;
                    fromPt.Y += left_mb!.myH / 2;

                    toPt = CalcLogical_LocOffset(indent, top_mb!, false) + top_mb!.myLoc_Copy;
                    MyRectangle tw;
                    tw = new MyRectangle(toPt.X, toPt.Y, top_mb!.myW, top_mb!.myH);
                    toPt.X += top_mb!.myW / 2;
                    toPt.Y += top_mb!.myH / 2;

                    int min, mix;
                    min = getCenterToEdge(indent, tv, toPt);
                    mix = getCenterToEdge(indent, tw, fromPt);

                    shortenLines(indent, ref fromPt, ref toPt, min, mix);
                    }
                #endregion
                }
            else
                {
                noteRect = new MyRectangle(left.X, right.Y, bottom.X - left.X, endPoint.Y - right.Y);
                if (noteRect.W <= 0 || noteRect.H <= 0) { return; }
                }

            #region hilighted selected_shape
            if (APP.doSelectShape && page.selectedNoteShape_List.Contains(ns))
                {
                noteColor = MyColors.Red;
                lineWd *= 2;
                }
            #endregion
            noteSymType = ns.type;

            switch (noteSymType)
                {
                case MyBase.eNoteType.eBrackTop:
                case MyBase.eNoteType.eBrackBot:
                case MyBase.eNoteType.eEllipse:
                case MyBase.eNoteType.eRectangle:
                case MyBase.eNoteType.eLineBot:
                    DrawNoteShape_base(indent, g, ns, noteRect!, noteColor, lineWd);
                    break;

                #region generic line transition/connect
                case MyBase.eNoteType.eEllipse_leader:
                    DrawNoteShape_base(indent, g, ns, noteRect!, noteColor, lineWd);

                    double ra, rb;
                    ra = noteRect!.W / 2f + expand_WH_ellipse;
                    rb = noteRect!.H / 2f + expand_WH_ellipse;
                    bool iBOY;
                    iBOY = fromPt!.Y > noteRect!.Center.Y;

                    double theta, theta_0, theta_t;
                    theta = -Math.Atan2(fromPt.Y - toPt!.Y, fromPt.X - toPt.X);
                    if (theta < 0) { theta = 2 * Math.PI + theta; }
                    theta_0 = (noteRect.Center.Y - rb * Math.Sin(-theta));
                    if (APP.isMAC || APP.isIOS)
                        {
                        if (!iBOY) { theta_0 = (noteRect.Center.Y + rb * Math.Sin(-theta)); }
                        toPt = new MyPoint(noteRect.Center.X + ra * Math.Cos(-theta), (int)(theta_0));
                        }

                    MyPhysicalView.Renderer_DrawLine(indent, g, noteColor, lineWd, fromPt, toPt);
                    MyPhysicalView.Renderer_DrawArrow(indent, g, noteColor, lineWd, fromPt, toPt, MyBase.eEndType.end_arrow_0); // draw arrowhead to refShape

                    break;
                case MyBase.eNoteType.eRectangle_leader:
                    DrawNoteShape_base(indent, g, ns, noteRect!, noteColor, lineWd);

                    MyPoint xc;
                    xc = new MyPoint(toPt);
                    theta_0 = -MathNet.Numerics.Trig.RadianToDegree(Math.Atan2(fromPt!.Y - toPt!.Y, fromPt.X - toPt.X));
                    if (theta_0 < 0) { theta_0 = 360 + theta_0; }
                    theta_t = MathNet.Numerics.Trig.RadianToDegree(MathNet.Numerics.Trig.Atan((double)noteRect!.H / noteRect!.W));
                    if (theta_t < 0) { theta_t = -theta_t; }

                    bool C01_ul = false,
                         C02_dl = false,
                         C03_dr = false,
                         C04_rt = false;

                    if (theta_t < theta_0 && theta_0 <= 180 - theta_t) { C04_rt = true; }
                    else if (180 - theta_t < theta_0 && theta_0 <= 180 + theta_t) { C01_ul = true; }
                    else if (180 + theta_t < theta_0 && theta_0 <= 360 - theta_t) { C03_dr = true; }
                    else if (360 - theta_t < theta_0 || theta_0 <= theta_t) { C02_dl = true; }

                    if (C04_rt) { xc.Y = noteRect.Top - expand_H; }
                    if (C01_ul) { xc.X = noteRect.Left - expand_W; }
                    if (C03_dr) { xc.Y = noteRect.Bottom + expand_H; }
                    if (C02_dl) { xc.X = noteRect.Right + expand_W; }

                    MyPhysicalView.Renderer_DrawLine(indent, g, noteColor, lineWd, fromPt, xc);
                    MyPhysicalView.Renderer_DrawArrow(indent, g, noteColor, lineWd, fromPt, xc, MyBase.eEndType.end_arrow_0); // draw arrowhead to refShape

                    break;
                case MyBase.eNoteType.eBrackTop_leader:
                    DrawNoteShape_base(indent, g, ns, noteRect!, noteColor, lineWd);
                    MyPoint bNo_r = new MyPoint(toPt);
                    bNo_r.Y = noteRect!.Top - expand_H;
                    MyPhysicalView.Renderer_DrawLine(indent, g, noteColor, lineWd, fromPt, bNo_r);
                    MyPhysicalView.Renderer_DrawArrow(indent, g, noteColor, lineWd, fromPt, bNo_r, MyBase.eEndType.end_arrow_0);
                    break;
                case MyBase.eNoteType.eBrackBot_leader:
                    DrawNoteShape_base(indent, g, ns, noteRect!, noteColor, lineWd);
                    MyPoint bNo_r2 = new MyPoint(toPt);
                    bNo_r2.Y = noteRect!.Bottom + expand_H;
                    MyPhysicalView.Renderer_DrawLine(indent, g, noteColor, lineWd, fromPt, bNo_r2);
                    MyPhysicalView.Renderer_DrawArrow(indent, g, noteColor, lineWd, fromPt, bNo_r2, MyBase.eEndType.end_arrow_0);
                    break;
                #endregion

                #region draw line types
                case MyBase.eNoteType.eLine:
                    MyPhysicalView.Renderer_DrawLine(indent, g, noteColor, lineWd, fromPt, toPt);
                    break;
                case MyBase.eNoteType.eLine_dash:
                    bool dash_this = true;
                    MyPhysicalView.Renderer_DrawLine(indent, g, noteColor, lineWd, fromPt, toPt, dash_this);
                    break;
                case MyBase.eNoteType.eLine_arrow:
                    MyPhysicalView.Renderer_DrawLine(indent, g, noteColor, lineWd, fromPt, toPt);
                    MyPhysicalView.Renderer_DrawArrow(indent, g, noteColor, lineWd, fromPt, toPt, MyBase.eEndType.end_arrow_0);
                    break;
                case MyBase.eNoteType.eLine_arrows:
                    MyPhysicalView.Renderer_DrawLine(indent, g, noteColor, lineWd, fromPt, toPt);
                    MyPhysicalView.Renderer_DrawArrow(indent, g, noteColor, lineWd, fromPt, toPt, MyBase.eEndType.end_arrow_0);
                    MyPhysicalView.Renderer_DrawArrow(indent, g, noteColor, lineWd, toPt, fromPt, MyBase.eEndType.end_arrow_0);
                    break;
                case MyBase.eNoteType.eLine_arc:
                    int arc_wd = 50, al, ma;

                    if (APP.isMAC || APP.isIOS)
                        {
                        arc_wd = 25;
                        }

                    al = (int)(arc_wd * 0.25);
                    ma = (int)(arc_wd * 0.9);
                    MyPhysicalView.Renderer_DrawArc(indent, g, noteColor, lineWd, new MyRectangle(fromPt!.X - al, fromPt.Y - ma, toPt!.X - fromPt.X + al, arc_wd), 190, 350);
                    break;
                case MyBase.eNoteType.eLine_dash_arrow:
                    bool dash_t = true;
                    MyPhysicalView.Renderer_DrawLine(indent, g, noteColor, lineWd, fromPt, toPt, dash_t);
                    MyPhysicalView.Renderer_DrawArrow(indent, g, noteColor, lineWd, fromPt, toPt, MyBase.eEndType.end_arrow_0);
                    break;
                case MyBase.eNoteType.eLine_dash_arrows:
                    bool dash_this_also = true;
                    MyPhysicalView.Renderer_DrawLine(indent, g, noteColor, lineWd, fromPt, toPt, dash_this_also);
                    MyPhysicalView.Renderer_DrawArrow(indent, g, noteColor, lineWd, fromPt, toPt, MyBase.eEndType.end_arrow_0);
                    MyPhysicalView.Renderer_DrawArrow(indent, g, noteColor, lineWd, toPt, fromPt, MyBase.eEndType.end_arrow_0);
                    break;
                    #endregion
                }

            }

        public static void DrawNoteShape_base(string indent, object? g, MyBase.NoteShape ns, MyRectangle rect, MyColor c, int lineWidth)
            {
                {
                MyBase.eNoteType shapeType;
                shapeType = ns.type;

                switch (shapeType)
                    {
                    case MyBase.eNoteType.eRectangle_leader:
                    case MyBase.eNoteType.eRectangle:
                        {
                        MyPoint aha_o, bo, lower_o, co;

                        aha_o = rect.TopLeft + new MyPoint(-expand_W, -expand_H);
                        bo = rect.TopRight + new MyPoint(expand_W, -expand_H);
                        lower_o = rect.BottomLeft + new MyPoint(-expand_W, expand_H);
                        co = rect.BottomRight + new MyPoint(expand_W, expand_H);

                        MyPhysicalView.Renderer_DrawLine(indent, g, c, lineWidth, aha_o, bo);
                        MyPhysicalView.Renderer_DrawLine(indent, g, c, lineWidth, bo, co);
                        MyPhysicalView.Renderer_DrawLine(indent, g, c, lineWidth, co, lower_o);
                        MyPhysicalView.Renderer_DrawLine(indent, g, c, lineWidth, lower_o, aha_o);
                        break;
                        }
                    case MyBase.eNoteType.eBrackTop:
                    case MyBase.eNoteType.eBrackTop_leader:
                        {
                        if (!APP.doSelectShape)
                            {
                            lineWidth *= 2;
                            }
                        MyPoint bha_o, leftEnd, rightEnd, c_d, rightTick;
                        bha_o = new MyPoint(0, 10);
                        leftEnd = rect.TopLeft + new MyPoint(-expand_W, -expand_H);
                        rightEnd = rect.TopRight + new MyPoint(expand_W, -expand_H);
                        c_d = leftEnd + bha_o;
                        rightTick = rightEnd + bha_o;

                        MyPhysicalView.Renderer_DrawLine(indent, g, c, lineWidth, leftEnd, c_d);
                        MyPhysicalView.Renderer_DrawLine(indent, g, c, lineWidth, rightEnd, rightTick);
                        MyPhysicalView.Renderer_DrawLine(indent, g, c, lineWidth, leftEnd, rightEnd);
                        break;
                        }
                    case MyBase.eNoteType.eBrackBot:
                    case MyBase.eNoteType.eBrackBot_leader:
                    case MyBase.eNoteType.eLineBot:
                        {
                        if (!APP.doSelectShape)
                            {
                            lineWidth *= 2;
                            }
                        MyPoint d1_o, e_o, f_o, g_o;

                        d1_o = new MyPoint(0, -10);
                        e_o = rect.BottomLeft + new MyPoint(-expand_W, expand_H);
                        f_o = rect.BottomRight + new MyPoint(expand_W, expand_H);
                        g_o = e_o + d1_o;

                        if (ns.type != MyBase.eNoteType.eLineBot)
                            {
                            MyPhysicalView.Renderer_DrawLine(indent, g, c, lineWidth, e_o, g_o);
                            MyPhysicalView.Renderer_DrawLine(indent, g, c, lineWidth, f_o, f_o + d1_o);
                            }
                        MyPhysicalView.Renderer_DrawLine(indent, g, c, lineWidth, e_o, f_o);
                        break;

                        }
                    case MyBase.eNoteType.eEllipse:
                    case MyBase.eNoteType.eEllipse_leader:
                        MyRectangle nd;
                        nd = new MyRectangle(rect.X - expand_WH_ellipse, rect.Y - expand_WH_ellipse, rect.W + expand_WH_ellipse * 2, rect.H + expand_WH_ellipse * 2);
                        MyPhysicalView.Renderer_DrawCircle(indent, g, nd, c, lineWidth, false);
                        break;
                    case MyBase.eNoteType.eLine:
                    case MyBase.eNoteType.eLine_arrow:
                    case MyBase.eNoteType.eLine_arrows:
                    case MyBase.eNoteType.eLine_arc:
                    case MyBase.eNoteType.eLine_arc1:
                    case MyBase.eNoteType.eLine_dash:
                    case MyBase.eNoteType.eLine_dash_arrow:
                    case MyBase.eNoteType.eLine_dash_arrows:
                        break;
                    }
                }
    }


        #endregion Draw

        }// class MyBase
    }// namespace
