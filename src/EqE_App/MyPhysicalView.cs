/*
 * Draws the app's views onto a CoreGraphics context. The static Renderer_ methods take the
 * graphics object as Object, cast it to CGContext, and stroke or fill rectangles, borders, lines,
 * arcs, arrows, cursors, glyphs, bitmaps and drawn shapes. Many of them wrap their work in
 * SaveState/RestoreState so that colours, widths, dashes, clips and transforms do not leak back to
 * the caller. Line ends come from percent or grid positions (myDrawMe_Line_Cursor,
 * myDrawMe_CalcLineLoc), scaled by grid spacing and DensityFactor. Glyphs pass through
 * Renderer_DrawGlyph, which draws parentheses and brackets itself, hands entities that carry bit
 * or line data to DrawNodeBits and myDrawMe_DrawNodeBits, and otherwise shows font glyphs. Static
 * state holds a font attribute cache and the mouse hover timer; each instance holds only an
 * orientation and a vertical alignment.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Printing;

using AppKit;
using CoreGraphics;
using Foundation;

using DebugStuff;
using static DebugStuff.Global;
using CoreText;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EqE_App {
    /// <summary>
    /// A physical view built from a name and a rectangle size. Its instance side stores stacking
    /// direction and vertical alignment. Everything else is static rendering code that any caller
    /// can use with a CGContext passed as Object.
    /// </summary>
    public class MyPhysicalView : MyPhysViewWrapper {

        /// <summary>
        /// Set by the constructor and replaced by SetOrientation; the shown code does not read it.
        /// </summary>
        public eStkDir myOrientation;
        public eVertAlign myVertAlign;
        public MyView_Stk _myView_Stk;

        //used to help with DEBUG
        private int Width {
            // Reading Width or Height fails the assertion and then yields 0, so neither can be
            // used as a real size inside this class.
            get { MyDebug.DoAssert(false, "Should never use this. It's internal to XAMARIN only"); return 0; }
        }
        private int Height {
            get { MyDebug.DoAssert(false, "Should never use this. It's internal to XAMARIN only"); return 0; }
        }


        /// <summary>
        /// Both members return fixed labels whatever the view's state, so dumps show the same text
        /// for every instance.
        /// </summary>
        public string DumpExtraStuff() { return "    RAW  MyPhysicalView   "; }
        public string NamedPtr { get { return "Top-Level-VS"; } }

        /// <summary>
        /// Only name and rect's size reach the base constructor, so the rectangle's location is
        /// dropped here. dir and vert are kept in the fields.
        /// </summary>
        public MyPhysicalView(string indent, string name, MyRectangle rect, eStkDir dir, eHorzAlign horz, eVertAlign vert)
            : base(name, rect.ToSize()) {

            this.myOrientation = dir; this.myVertAlign = vert;
        }

        public void SetOrientation(eStkDir o) { myOrientation = o; }

        #region DRAW_IMPLEMENTATION: calls the NATIVE OS API to actually draw to UIView

        /// <summary>
        /// Builds seven points for a hump-shaped curve from start_pt to end_pt. X values sit at
        /// fractions 0, 1/12, 1/4, 1/2, 3/4, 11/12 of curveWidth past start_pt.X, then end_pt.X.
        /// The inner Y values are end_pt.Y plus 9/16, 7/8, 1, 7/8 and 9/16 of curveH_at_mid.
        /// Example: width 120, height 16, start (10,50), end (130,50) gives (10,50), (20,59),
        /// (40,64), (70,66), (100,64), (120,59), (130,50). Each term is truncated to int on its
        /// own, so small widths and heights collapse neighbouring points.
        /// </summary>
        public static MyPoint[] myDrawMe_CurvePoints(string indent, float curveWidth, float curveH_at_mid, MyPoint start_pt, MyPoint end_pt) {

            float a = curveWidth*1.0f/12;  //first small segment
            float b = curveWidth*1.0f/4;
            float c = curveWidth*1.0f/2;    //middle point of curve
            float d = curveWidth*3.0f/4;
            float e = curveWidth*11.0f/12;  //last small segment
            // f and g are the heights of the shoulder points; they are measured from end_pt.Y, not
            // start_pt.Y, so a sloped start/end keeps the hump level with the end point.
            float f = curveH_at_mid*9.0f/16.0f;
            float g = curveH_at_mid*(7.0f/8.0f);

            MyPoint[] points = new MyPoint[] {
                new MyPoint(start_pt.X, start_pt.Y),
                new MyPoint((int)(start_pt.X+a), ((int)end_pt.Y + (int)f)),
                new MyPoint((int)(start_pt.X+b), ((int)end_pt.Y + (int)g)),

                new MyPoint((int)(start_pt.X+c), ((int)end_pt.Y + (int)curveH_at_mid)),
                new MyPoint((int)(start_pt.X+d), ((int)end_pt.Y + (int)g)),
                new MyPoint((int)(start_pt.X+e), ((int)end_pt.Y + (int)f)),
                new MyPoint(end_pt.X, end_pt.Y),
            };

            return points;
        }
        /// <summary>
        /// Works out how much one entity grid cell must be stretched to fill the node. scaler_w =
        /// node.myWidth / numCols and scaler_h = node.myHeight / numRows; for example, a 40×60 node
        /// over an 8-column, 12-row entity gives 5 and 5. Both are float divisions, so a zero row
        /// or column count yields infinity (or NaN for a zero node size) rather than an exception.
        /// The button outputs describe the node's bitmap control, if it has one.
        /// </summary>
        public static void myDrawMe_BitmapScaler(string indent, MyNode node, int numRows, int numCols,
            out bool isIconButton, out bool isMenuButton, out bool isCheckBox, out MyForms.MyControl_Button myButton, out float scaler_w, out float scaler_h) {

            // All flags start false and myButton null, so a node without a bitmap button reports
            // plain-bitmap values.
            isIconButton = false; isCheckBox = false; isMenuButton = false; myButton = null;
            MyView_Stk vs = node.Get_myView_Stk(false);
            scaler_h = (float)node.myHeight / (float)numRows;
            scaler_w = (float)node.myWidth / (float)numCols;

            // Each link of the chain may be null. Only a view stack with a bitmap control that
            // owns a button marks the node as an icon button, and only then are the check-box and
            // menu flags copied from that button.
            if (vs != null)
                if (vs.myControl_BitMap != null)
                    if (vs.myControl_BitMap.myButton != null)               //HACK HACK HACK HACK HACK HACK  
                    {
                        myButton = vs.myControl_BitMap.myButton;  //HACK
                        isIconButton = true;
                        if (vs.myControl_BitMap.myButton.isCheckBox)
                            isCheckBox = true;
                        if (vs.myControl_BitMap.myButton.isMenuButton)
                            isMenuButton = true;
                    }       //HACK HACK HACK HACK HACK HACK  
            // Logs the two scalers next to the node's own scaler values, so a mismatch between
            // them can be seen when verbose painting is on.
            if (APP.Debug_Paint_Verbose) MyDebug.DPrint(sprintf("{0}  scaler_w:h  {1}:{2}  node._myAttr.scaler: {3}    node.getMyScaler()  {4}     context_scaler  {5}",
                Dynamics.NamedPtr_rect(indent, node), scaler_w, scaler_h, node._myAttr.scaler, node.getMyScaler(), scaler_w));
        }
        //We need to draw the ucode to the screen. NODE and DEF need to be in sync.
        //NODE height when scaled must equal def height and same for width
        /// <summary>
        /// Draw the Node Entity or Bitmap.
        /// </summary>
        public static bool myDrawMe_DrawNodeBits(string indent, object g, MyRectangle clip_rect, MyNode node, string str, ML.EntityPair ent, MyColor c, Func<Object, bool> resetGraphics) {

            // A black c counts as "no override": line_default stays null and the entity's own
            // colours are used for line drawings. frontColor still starts as c, or black when c is
            // null.
            MyColor line_default = null;
            if (c != MyColors.Black) line_default = c;
            MyColor frontColor = c;
            if (frontColor == null) frontColor = MyColors.Black;

            // clip_rect_used becomes the return value. It is true when an entity with font,
            // image-bit or line data was passed in, or when a lookup of str by name finds an
            // entity. It stays false when neither holds, and then nothing is drawn.
            bool clip_rect_used = false;
            try {
                if (ent != null) {
                    if (ent.getFontUintAry(eFontType.Default) != null || ent._imgBitsAry != null || ent._lineAry_new != null)
                        clip_rect_used = true;
                }
                // The name lookup replaces ent only when the given entity had none of the three
                // data sets. A found entity counts as used even if it carries no drawable data
                // itself.
                if (!clip_rect_used) {
                    if ((ent = ML.getEntityPair_Name(str)) != null) {
                        clip_rect_used = true;
                    }
                }

                if (clip_rect_used && ent != null) {
                    // Column and row counts are the entity's own grid size; they set the scale
                    // from grid cells to node pixels.
                    int numCols = ent.getCols();
                    int numRows = ent.getRows();

                    bool gray_substitute = false;

                    MyPoint loc = null;      //=null means root  
                    bool isIconButton = false, isMenuButton = false, isCheckBox = false;
                    MyForms.MyControl_Button myButton = null;
                    float scaler_w = 0.0f, scaler_h = 0.0f;
                    // The scalers are node size per grid cell, then multiplied by the screen
                    // density below, so a density of 2 doubles both.
                    myDrawMe_BitmapScaler(indent, node, numRows, numCols,
                        out isIconButton, out isMenuButton, out isCheckBox, out myButton, out scaler_w, out scaler_h);
                    //NOTICE: This scaler needs to be unified with the other scaler gets: both scalers are set here (HACK)
                    scaler_w *= DebugStuff.Global.DensityFactor;
                    scaler_h *= DebugStuff.Global.DensityFactor;

                    // The inverse scalers bring the clip corner into the units of the context
                    // after scaleGraphics. With a clip corner of (100,40) and scalers 5 and 5, loc
                    // becomes (20,8), which lands back at (100,40) once multiplied by 5. A zero
                    // scaler makes both inverses infinite.
                    float invScalerW = 1.0f / scaler_w;
                    float invScalerH = 1.0f / scaler_h;

                    loc = new MyPoint(clip_rect.X, clip_rect.Y);
                    // The context is scaled before loc is converted. Every draw below, for fonts
                    // and line arrays alike, works in entity-grid units from this point on.
                    MyView.scaleGraphics(g, scaler_w, scaler_h);
                    loc = new MyPoint(loc.X * invScalerW, loc.Y * invScalerH);

                    // lineToUse is handed to myDrawMe_bitMap. It is 1 unless a branch below raises
                    // it: 2 for tall single-layer line drawings, and 3 on iOS for both line-array
                    // branches.
                    int lineToUse = 1;
                    // Font entities are rendered to a bitmap in frontColor and the node's font
                    // type, then drawn at loc. The time each step takes is stored in MyBase's
                    // drawDelta fields.
                    if (ent.getIsFont()) { //Notice clip_rect is in some kind of mystery unit
                        long t = MyClk.CurrentRunTime();

                        if (gray_substitute) frontColor = MyBase.grayMeOutColor;  //HIGHLIGHT IT BUTTONS pressed can be added maybe make it solid?

                        // getBitmap gets frontColor, which is c or black here, so the caller's
                        // colour reaches the font bitmap even when c is black.
                        object bm = ent.getBitmap(frontColor, node._myFontDef.fontType);

                        MyBase.drawDelta_bitmap2 = MyClk.CurrentRunTime() - t;
                        t = MyClk.CurrentRunTime();

                        // Renderer_DrawBitmap is called without a system image, so it takes its
                        // plain-bitmap route, which flips the context and sizes the image to the
                        // clip box.
                        Renderer_DrawBitmap(indent, g, bm, loc, node);

                        MyBase.drawDelta_phys_1 = MyClk.CurrentRunTime() - t;




                    }
                    else if (ent._lineAry2_new != null) {
                        // Two-layer line entity: _lineAry_new is drawn in frontColor, then
                        // _lineAry2_new is drawn over it in backMultiLayer. A caller colour that
                        // is neither black nor clear is used for both layers; otherwise the
                        // entity's _color and _color2 are.
                        if (APP.isIOS) { lineToUse = 3; }

                        MyColor backMultiLayer=null;
                        if (gray_substitute) {
                            frontColor = MyBase.grayMeOutColor;//HIGHLIGHT IT BUTTONS pressed can be added maybe make it solid?
                            backMultiLayer = MyBase.grayMeOutColor;
                        }
                        else if (line_default != null && line_default != MyColors.Clear) {     //Currently this is only on the cursor of macro buttons:  n! for instance
                            frontColor = line_default;
                            backMultiLayer = line_default;
                        }
                        else {

                            frontColor = ent._color;
                            backMultiLayer = ent._color2;
                        }

                        bool invisible = false;

                        // A deleted node only swaps the front layer's colour; the second layer
                        // keeps the colour picked above, and button state is not consulted.
                        if (node.isDeleted) {
                            frontColor = SysConst.kDef_Button_Deleted_FontColor;
                        }
                        else {

                            // For buttons, the tooltip state function reports visibility and
                            // enablement. Invisible skips both layers. Disabled puts the returned
                            // colour on both layers; if that colour is null or black, the state
                            // function is called once more with the same arguments and its result
                            // is not used.
                            MyView_Stk vs = node.Get_myView_Stk(false);
                            if (vs != null) {



                                if (vs.isFormsButton) {
                                    MyForms.MyControl_Button mc = vs.getMyControlButton();  //button


                                    // Casting to object forces a reference comparison with null,
                                    // so any == operator that MyControl_Button overloads is
                                    // bypassed.
                                    if ((object)mc != null && mc.onToolTip_state_func != null) {
                                        MyButtonTip.ToolTip_Contents tc = mc.onToolTip_state_func(indent, mc, frontColor, null, false);
                                        if (tc.invisible) invisible = true;
                                        else if (tc.disabled) {
                                            if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1}   button is disabled ", indent, mc.NamedPtr));
                                           
                                            frontColor = tc.color;
                                            backMultiLayer = tc.color;

                                            if (frontColor == null || frontColor.Equals(MyColors.Black)) mc.onToolTip_state_func(indent, mc, frontColor, null, false);
                                        }
                                    }
                                }
                                else {
                                    // Nodes without a forms button fall back to their diagram
                                    // button, fetched with false, and follow the same
                                    // invisible/disabled rules with its own state-function
                                    // signature.
                                    MyDiagButton vsb = node.Get_myDiagButton(false); //button
                                    if (vsb != null && vsb.onToolTip_state_func != null) {
                                        MyButtonTip.ToolTip_Contents tc = vsb.onToolTip_state_func(indent, vsb, frontColor, false);
                                        if (tc.invisible) invisible = true;
                                        else if (tc.disabled) {
                                            if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1}   button is disabled ", indent, vsb.namedPtr));
                                            
                                            frontColor = tc.color;
                                            backMultiLayer = tc.color;

                                            if (frontColor == null || frontColor.Equals(MyColors.Black)) vsb.onToolTip_state_func(indent, vsb, frontColor, false);
                                        }
                                    }
                                }
                            }
                        }


                        // Order matters: the second array is drawn after the first, so where they
                        // overlap the backMultiLayer colour ends up on top.
                        if (!invisible) {
                            MyBase.myDrawMe_bitMap(indent, g, loc, ent._lineAry_new, frontColor, node, ent, lineToUse);
                            MyBase.myDrawMe_bitMap(indent, g, loc, ent._lineAry2_new, backMultiLayer, node, ent, lineToUse);
                        }
                    }
                    else if (ent._lineAry_new != null) {
                        // Single-layer line entity. lineToUse becomes 2 when the node's height per
                        // entity row is over 0.75; for example, myH 10 over 12 rows is 0.83, which
                        // gives 2. iOS then forces 3 whatever the ratio.
                        if (node.myH / (float)ent.getRows() > 0.75f)
                            lineToUse = 2;

                        if (APP.isIOS) { lineToUse = 3; }

                        // Colour priority: a caller colour that is neither black nor clear; else
                        // the entity's _color when it is not black; else _color2. Deleted nodes
                        // then replace it with the deleted-button colour.
                        MyColor back = ent._color2;

                        bool invisible = false;
                        if (line_default != null && line_default != MyColors.Clear) {     //Currently this is only on the cursor of macro buttons:  n! for instance
                            back = line_default;
                        }
                        else {
                            if (ent._color != MyColors.Black) back = ent._color;
                        }

                        if (node.isDeleted) {
                            back = SysConst.kDef_Button_Deleted_FontColor;
                        }
                        else {

                            MyView_Stk vs = node.Get_myView_Stk(false);
                            if (APP.Debug_Paint_Verbose) MyDebug.DPrint(sprintf("{0}{1}   vs.Get_myDiagButton() {2}", indent, vs?.namedPtr, node.Get_myDiagButton(false)?.namedPtr));
                            // Unlike the two-layer branch, any button state result overwrites back
                            // and invisible, even when the button is enabled. The diagram button
                            // here is fetched with true rather than false.
                            if (vs != null) {
                                if (vs.isFormsButton) {
                                    MyForms.MyControl_Button mc = vs.getMyControlButton();  //button
                                    if ((object)mc != null && mc.onToolTip_state_func != null) {
                                        MyButtonTip.ToolTip_Contents tc = mc.onToolTip_state_func(indent, mc, back, null, false);
                                        back = tc.color;
                                        invisible = tc.invisible;
                                        
                                        
                                    }
                                }
                                else {
                                    MyDiagButton vsb = node.Get_myDiagButton(true); //button
                                    if (vsb != null && vsb.onToolTip_state_func != null) {
                                        MyButtonTip.ToolTip_Contents tc = vsb.onToolTip_state_func(indent, vsb, back, false);
                                        back = tc.color;
                                        invisible = tc.invisible;
                                        
                                        
                                    }
                                }
                            }
                        }

                        // When no colour survives the steps above, the node's font colour is used,
                        // and black when that is null too, so myDrawMe_bitMap gets a colour in
                        // every case.
                        if (back == null) {
                            if (node._myFontColor != null) {
                                back = node._myFontColor;
                            }
                            else if (back == null) {
                                back = MyColors.Black;
                            }
                        }


                        if (APP.Debug_Paint_Verbose) {
                            MyDebug.DPrint(sprintf("{0}{1} draw from lineAry color: {2}     {3}", indent, ent.namedPtr, node.namedPtr, Dynamics.NamedPtr(node)));
                        }

                        // gray_substitute is set once as false at the top of this block and not
                        // changed, so back keeps the colour chosen above.
                        if (gray_substitute) back = MyBase.grayMeOutColor;
                        
                        if (!invisible) {
                            MyBase.myDrawMe_bitMap(indent, g, loc, ent._lineAry_new, back, node, ent, lineToUse);
                        }
                    }
                }
            }//try
            catch (Exception e) {
                // Any exception is logged with its message and stack trace, then triggers an
                // assertion. The method still returns the flag as it stood when the exception was
                // thrown.
                MyDebug.DPrint_Output(sprintf("{0} message:  {1} ", indent, e.Message));
                MyDebug.DPrint_Output(sprintf("{0}   stack:  {1} ", indent, e.StackTrace), MyDebug.kNoTrim);
                MyDebug.DoAssert(false, "can't fail here: ");
            }

            return clip_rect_used;
        }

        /// <summary>
        /// Turns the shape's percent start and end points into positions inside a rect of the given
        /// width and height (via myPt), then shifts both by rect.loc so they are in the rect's
        /// outer coordinates. The assertion stops hash-mark shapes from being routed here.
        /// </summary>
        public static void myDrawMe_Line_Cursor(string indent, MyRectangle rect, MyDrawnShape shape, out MyPoint start_pt, out MyPoint end_pt, float myScaler = 1.0f) {

            int width = rect.Width, height = rect.Height;

            start_pt = shape.PtPct_Start.myPt(width, height);       //HACK HACK HACK
            end_pt = shape.PtPct_End.myPt(width, height);//HACK HACK HACK

            if (APP.Debug_Paint_Verbose) MyDebug.DPrint_Output(sprintf("{0}{1}        line.PtPct_Start: {2}     start_pt: {3}",
                indent, Dynamics.NamedPtr_rect(shape.myOwner), shape.PtPct_Start.ToString(), end_pt.ToString()))
                    ;
            if (APP.Debug_Paint_Verbose) MyDebug.DPrint_Output(sprintf("{0}{1}          line.PtPct_End: {2}       end_pt: {3}",
                indent, Dynamics.NamedPtr_rect(shape.myOwner), shape.PtPct_End.ToString(), end_pt.ToString()));

            MyDebug.DoAssert(!shape.isHashMark, "Only here for cursors");

            // The offset is applied after the percent conversion, so rect's size sets the span and
            // its location only moves the line.
            start_pt = start_pt + rect.loc;
            end_pt = end_pt + rect.loc;
        }

        //CAUTION: this should be close to the forms version 
        public static void myDrawMe_CalcLineLoc(string indent, MyRectangle rect, MyDrawnShape shape, out MyPoint start_pt, out MyPoint end_pt, float myScaler = 1.0f) {

            // Line ends are worked out one of three ways. With percent points: map them into the
            // rect, add rect's location unless the owner is a view stack (screenshot mode always
            // adds it), then scale by myScaler. With a positive grid width: grid start/end plus
            // rect location, times DensityFactor, and return. Otherwise: grid cell indexes times
            // the drawing's grid spacing, plus the remainder pixels, times DensityFactor, and
            // return. Only the percent route reaches the offset and myScaler steps at the end.
            bool debug_this = false;

            if (shape.PtPct_Start != null) {
                int width = rect.Width, height = rect.Height;

                start_pt = shape.PtPct_Start.myPt(width, height);       //HACK HACK HACK
                end_pt = shape.PtPct_End.myPt(width, height);//HACK HACK HACK

                if (APP.Debug_Paint_Verbose && debug_this) MyDebug.DPrint(sprintf("{0}{1}        line.PtPct_End: {2}       end_pt: {3}",
                    indent, Dynamics.NamedPtr_rect(shape.myOwner), shape.PtPct_End.ToString(), end_pt.ToString()));
            }
            else {
                // Grid-sized shapes already hold their grid points in pixels, so only the rect
                // location and the screen density are applied.
                if (shape.getGrid_W > 0) {
                    start_pt = shape.Pt_Grid_Start + rect.ToLoc();
                    end_pt = shape.Pt_Grid_End + rect.ToLoc();   //HACK HACK HACK

                    start_pt.ScaleBy(DebugStuff.Global.DensityFactor);
                    end_pt.ScaleBy(DebugStuff.Global.DensityFactor);

                    return;
                }
                else {
                    // This route needs the shape's drawing for its spacing. Example: grid X 3 with
                    // spacing 20 is 60 pixels, plus whatever getPixelsFrom_rem gives for the X
                    // remainder; a density of 2 then doubles the total.
                    MyDrawing drawing = shape.Get_myDrawing(false);
                    start_pt = new MyPoint(shape.getGrid_X, shape.getGrid_Y);
                    end_pt = new MyPoint(shape.getGrid_end_X, shape.getGrid_end_Y);   //HACK HACK HACK
             
                    if (APP.Debug_Paint_Verbose && debug_this) MyDebug.DPrint(sprintf("{0}   grid_x/y: {1}       grid_end_pt: {2}",
                        Dynamics.NamedPtr_rect(indent, shape.myOwner), start_pt.ToString(), end_pt.ToString()))
                        ;
                    start_pt.ScaleBy((float)drawing.grid_Spacing);
                    end_pt.ScaleBy((float)drawing.grid_Spacing);
                    //NOTICE: handle grid_xy_rem both += so (0.5, 0.5) rem  + (.33, .33) == (.83, .83)
                    start_pt.X += MyDrawnShape.getPixelsFrom_rem(shape.getGrid_X_rem, drawing.grid_Spacing);
                    start_pt.Y += MyDrawnShape.getPixelsFrom_rem(shape.getGrid_Y_rem, drawing.grid_Spacing);

                    end_pt.X += MyDrawnShape.getPixelsFrom_rem(shape.getGrid_end_X_rem, drawing.grid_Spacing);
                    end_pt.Y += MyDrawnShape.getPixelsFrom_rem(shape.getGrid_end_Y_rem, drawing.grid_Spacing);


                    start_pt.ScaleBy(DebugStuff.Global.DensityFactor);
                    end_pt.ScaleBy(DebugStuff.Global.DensityFactor);
                }

                return;
            }

            // Because the offset is added before myScaler, it is scaled as well. Start (10,5),
            // rect location (100,50) and myScaler 2 give (220,110).
            if (!(shape.myOwner is MyView_Stk) || APP.DrawScreenShot) {
                start_pt = start_pt + rect.ToLoc();   //HACK HACK HACK - do this before or after the scale
                end_pt = end_pt + rect.ToLoc();
            }

            start_pt.ScaleBy(myScaler);
            end_pt.ScaleBy(myScaler);


        }
        /// <summary>
        /// Grid-only version: the drawing comes from the shape, or failing that from its grid. Cell
        /// indexes are multiplied by that drawing's spacing and the remainder pixels are added,
        /// then density is applied. Example: grid (2,1), spacing 25, zero remainders, density 2
        /// gives (100,50). With no drawing found, the raw indexes are only scaled by density.
        /// </summary>
        public static void myDrawMe_CalcLineLoc(string indent, MyDrawnShape shape, out MyPoint start_pt, out MyPoint end_pt, float myScaler = 1.0f) {

            // debug_this is set false here, so the verbose prints below stay off even when verbose
            // painting is on.
            Boolean debug_this = false;

            MyDrawing drawing = shape.Get_myDrawing(false);
            if (drawing == null)
                drawing = shape.myGrid?.Get_myDrawing(false);

            start_pt = new MyPoint(shape.getGrid_X, shape.getGrid_Y);
            end_pt = new MyPoint(shape.getGrid_end_X, shape.getGrid_end_Y);


            if (APP.Debug_Paint_Verbose && debug_this) MyDebug.DPrint(sprintf("{0}  grid x:y {1}:{2}  grid_end x:y {3}:{4}    start:end:  {5}:{6}",
                Dynamics.NamedPtr_rect(indent, shape), shape.getGrid_X, shape.getGrid_Y, shape.getGrid_end_X, shape.getGrid_end_Y, start_pt.ToString(), end_pt.ToString()));


            if (drawing != null) {
                start_pt.ScaleBy((float)drawing.grid_Spacing);
                end_pt.ScaleBy((float)drawing.grid_Spacing);

                //NOTICE: handle grid_xy_rem both += so (0.5, 0.5) rem      + (.33, .33) == (.83, .83)
                start_pt.X += MyDrawnShape.getPixelsFrom_rem(shape.getGrid_X_rem, drawing.grid_Spacing);
                start_pt.Y += MyDrawnShape.getPixelsFrom_rem(shape.getGrid_Y_rem, drawing.grid_Spacing);

                end_pt.X += MyDrawnShape.getPixelsFrom_rem(shape.getGrid_end_X_rem, drawing.grid_Spacing);
                end_pt.Y += MyDrawnShape.getPixelsFrom_rem(shape.getGrid_end_Y_rem, drawing.grid_Spacing);
            }

            if (APP.Debug_Paint_Verbose && debug_this) MyDebug.DPrint(sprintf("{0}      start:end:  {1}:{2}",
                Dynamics.NamedPtr_rect(indent, shape), start_pt.ToString(), end_pt.ToString()));

            start_pt.ScaleBy(DebugStuff.Global.DensityFactor);
            end_pt.ScaleBy(DebugStuff.Global.DensityFactor);

            if (APP.Debug_Paint_Verbose && debug_this) MyDebug.DPrint(sprintf("{0}      start:end:  {1}:{2}",
           Dynamics.NamedPtr_rect(indent, shape), start_pt.ToString(), end_pt.ToString()));


        }
        #region MOUSE UP  
        /// <summary>
        /// Last mouse position and the run time at which it last changed; shared by every caller of
        /// the two methods below.
        /// </summary>
        private static Int32 currentMouse_X = 0;
        private static Int32 currentMouse_Y = 0;
        private static Int64 TimeSinceLastMouseMove = 0; 

        /// <summary>
        /// Only a real change of position restarts the hover timer and re-arms hover reporting;
        /// repeated events at the same point leave the timer running.
        /// </summary>
        public static void handleMouseMove(int x, int y) {

            if (x != currentMouse_X || y != currentMouse_Y) {
                TimeSinceLastMouseMove = MyClk.CurrentRunTime();
                currentMouse_X = x;
                currentMouse_Y = y;
                foundHover = false;
            }
        }
        /// <summary>
        /// Set once a hover has been reported, so the hover is reported only once until the mouse
        /// moves again.
        /// </summary>
        private static bool foundHover = false;
        /// <summary>
        /// Reports a hover when the mouse has been still for more than 500 ms. Because foundHover
        /// is then set, further polling stays silent until handleMouseMove sees a new position.
        /// Before any move, the timer starts at 0, so the first check after half a second of run
        /// time reports the initial position.
        /// </summary>
        public static void checkMouseHover() {
            if (foundHover) return;
            if (MyClk.toMillis(MyClk.CurrentRunTime() - TimeSinceLastMouseMove) > 500) {
                Console.WriteLine("mouse hover: " + currentMouse_X.ToString() + ":" + currentMouse_Y.ToString());
                foundHover = true;
            }
        }
        #endregion



        /// <summary>
        /// Creates a System.Drawing bitmap of w×h with an antialiased Graphics over it. The image
        /// is returned and the Graphics goes out through graphic. Neither is disposed here, so the
        /// caller holds both disposable objects.
        /// </summary>
        public static object getBMandGraphic(string indent, int w, int h, out object graphic) {

            System.Drawing.Bitmap img = new System.Drawing.Bitmap(w, h);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img as System.Drawing.Bitmap);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;



            graphic = g;
            return img;
        }

        /// <summary>
        /// Strokes a closed outline through the rect's four corners. No state is saved, so the line
        /// width and stroke colour stay set on the context afterwards.
        /// </summary>
        public static void Debug_DrawEmptyRect(string indent, CGContext context, MyRectangle rect, int line_width, MyColor line_color) {
            MyDebug.DPrint(sprintf("{0} draw rect: {1}      {2}", indent, rect.ToString(), line_color.ToString()));

            context.SetLineWidth(line_width);
            context.SetStrokeColor(line_color.ToCGColor());
            CGPath path = new CGPath();
            path.AddLines(new CGPoint[] {
                        new CGPoint(rect.Left, rect.Top ),
                        new CGPoint(rect.Right, rect.Top  ),
                        new CGPoint(rect.Right, rect.Bottom),
                        new CGPoint(rect.Left, rect.Bottom  )});
            path.CloseSubpath();
            context.AddPath(path);
            context.DrawPath(CGPathDrawingMode.Stroke);
        }
        public static void Renderer_DrawText(string indent, Object graphics, Object image, MyPoint offset_pt, MyBase node, MySystemImage sysMB = null) {
            CGContext g = (CGContext)graphics;
            g.ShowText("HI");
        }
        /// <summary>
        /// Two routes. With a system image, the offset moves right by sysMB.myX and up by
        /// sysMB.myY, the NSImage is marked flipped, and the image is drawn at sysMB's width and
        /// height, clipped to a circle when round icons are on. Without one, a CGImage (taken from
        /// an NSImage if needed) is drawn into a box the size of the clip bounds, under a vertical
        /// flip. Exceptions are logged, not rethrown.
        /// </summary>
        public static void Renderer_DrawBitmap(string indent, Object graphics, Object image, MyPoint offset_pt, MyBase node, MySystemImage sysMB = null) {
            try {
                CGContext g = (CGContext)graphics;
                if (sysMB != null) { //_SysBM
                    // X is added and Y is subtracted, so a positive myY lifts the image rather
                    // than lowering it.
                    offset_pt = new MyPoint(offset_pt.X + sysMB.myX, offset_pt.Y - sysMB.myY);
                    NSImage bm = (NSImage)image;

                    if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0} {1}  Draw Image at  {2}    sysMB: {3}      bm: {4}:{5}       {6}",
                        indent, node.namedPtr, offset_pt.ToString(),
                        sysMB.myRect_RO.ToString(), bm.Size.Width, bm.Size.Height, sysMB.namedPtr_rect));

                    bm.Flipped = true;
                    g.SaveState();
                    // The circular clip uses myH for both width and height. An icon wider than it
                    // is tall loses whatever lies right of that circle.
                    if (APP.RoundIcons && sysMB.isRound) {
                        if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1}  Draw round Image      at  {2}      for {3}", indent,
                            sysMB?.namedPtr_rect, offset_pt.ToString(), sysMB.Get_myView_Stk(false)?.namedPtr));
                        if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1}  g                         {2}", indent, sysMB?.namedPtr_rect, g.GetClipBoundingBox().ToString()));
                        CGPath path = new CGPath();
                        int x = offset_pt.X; int y = offset_pt.Y;
                        path.AddEllipseInRect(new CGRect(x, y, sysMB.myH, sysMB.myH));

                        g.AddPath(path);
                        g.Clip();

                    }
                    else {
                        if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1}  Draw Image      at  {2}      for {3}", indent,
                            sysMB?.namedPtr_rect, offset_pt.ToString(), sysMB.Get_myView_Stk(false)?.namedPtr));
                    }
                    if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1}  g clipped                 {2}", indent, sysMB?.namedPtr_rect, g.GetClipBoundingBox().ToString()));
                    if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1}  Draw round Image      at  {2}:{3}   {4}:{5}", indent,
                        sysMB?.namedPtr_rect, offset_pt.X, offset_pt.Y,
                        sysMB.myW, sysMB.myH));
                    g.DrawImage(new CGRect(offset_pt.X, offset_pt.Y, sysMB.myW, sysMB.myH), bm.CGImage);

                    // Restoring the state removes the circular clip, so later drawing on the
                    // context is not clipped to the icon.
                    g.RestoreState();
                }
                else {
                    CGImage bm;
                    if (image is NSImage) {
                        bm = ((NSImage)image).CGImage;
                    }
                    else bm = (CGImage)image;

                    int yOFF = offset_pt.Y;
                    // The box is as large as the clip bounds, not the image, so the image is
                    // stretched to fill them. Y is negated because of the flip below: scale(1,-1)
                    // then translate(0,-H) maps y to H−y. With yOFF 30 and H 200, the box spans
                    // −30..170 and lands at 230..30, so the image covers 30..230 from the offset
                    // down, the right way up.
                    MyRectangle myRect = new MyRectangle(offset_pt.X, -yOFF, g.GetClipBoundingBox().Width, g.GetClipBoundingBox().Height);
                    if (APP.Debug_Visibles) MyDebug.DPrint(sprintf("{0} {1}  Draw Image at  {2}    {3}     bm: {4}:{5}    bm.size: {6}",
                        indent, node.namedPtr, offset_pt.ToString(), myRect.ToString(), bm.Width, bm.Height, bm.BytesPerRow));
                    g.SaveState();
                    // Resetting the text matrix keeps the flip applied to the CTM from also
                    // mirroring any text drawn under this state.
                    g.TextMatrix = CGAffineTransform.MakeIdentity();  //prevent vertical flip of UI Text
                    g.ScaleCTM(1, -1);
                    g.TranslateCTM(0, -myRect.H);
                    g.DrawImage(myRect.Rectangle(), bm);

                    g.TextMatrix = CGAffineTransform.MakeIdentity();  //prevent vertical flip of UI Text
                    g.ScaleCTM(1, -1);
                    g.TranslateCTM(0, -myRect.H);

                    g.RestoreState();
                }
            } catch (Exception ce) {
                DebugStuff.Global.DumpException_no_Assert(ce);
                MyDebug.DPrint_Output(sprintf("{0} ", ce.Message));
                MyDebug.DPrint_Output(sprintf("{0} ", ce.StackTrace));
            }
        }

        /// <summary>
        /// Draws the image into the given rectangle as it stands: no flip and no state save, so the
        /// image keeps CoreGraphics' own orientation.
        /// </summary>
        public static void Renderer_DrawBitmap_myBM(string indent, Object graphics, Object image, int X, int Y, int W, int H) {


            MyRectangle rect = new MyRectangle(X, Y, W, H);
            CGContext g = (CGContext)graphics;
            CGImage bm;
            if (image is NSImage) {
                bm = ((NSImage)image).CGImage;
            }
            else bm = (CGImage)image;
            g.DrawImage(rect.Rectangle(), bm);
        }
        /// <summary>
        /// Draws the bitmap's image into rect unchanged; the context state is not saved or altered.
        /// </summary>
        public static void Renderer_DrawBitmap(string indent, Object graphics, MyBitMap bm, MyPoint offset_pt, MyRectangle rect) {
            CGContext g = (CGContext)graphics;
            MyDebug.DPrint(sprintf("{0}  Draw bitmap.ToCGImage at  {1}     {2}", indent, offset_pt.ToString(), rect.ToString()));
            g.DrawImage(rect.Rectangle(), bm.Bitmap);
        }

        /// <summary>
        /// Fills a copy of r, moved by offset_pt, so the caller's rectangle is not changed. A
        /// second colour that is neither null nor clear gives a linear gradient clipped to the
        /// rounded-rect path; otherwise a first colour that is neither null nor clear gives a solid
        /// fill. When neither holds, nothing is drawn.
        /// </summary>
        public static void Renderer_DrawRect(string indent, Object graphics, MyRectangle r,
                MyColor backColor, MyColor backColor_2, eGradientDir gradient,
                MyBase node, MyPoint offset_pt) {

            CGContext g = (CGContext)graphics;

            // The copy keeps the radius and corner selection, so the fill path below is rounded
            // the same way as the source rectangle.
            MyRectangle the_rect = new MyRectangle(r.X, r.Y, r.Width, r.Height, r.Radius, r.WhichCorners);

            if (offset_pt != null) {
                the_rect.X += offset_pt.X;
                the_rect.Y += offset_pt.Y;
            }
            if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1} the_rect: {2}     offset_pt: {3} ",
                indent, node?.namedPtr, the_rect.ToString(), offset_pt.ToString()));


            if (node != null) {
                if (node.debug_stop) {
                    if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1} ", indent, Dynamics.NamedPtr(node)));
                    if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1} ", indent, Dynamics.NamedPtr(node)));
                }
            }

            bool drawn = false;
            // The gradient branch saves and restores state because it clips; the solid branch
            // leaves its fill colour set on the context.
            if (backColor_2 != null && !backColor_2.Equals(MyColors.Clear)) {  //Gradient Draw
                g.SaveState();
                the_rect.RectF();

                //Also this does not draw the boundries correctly
                CGPath path = new CGPath();
                path.AddRoundedRect(the_rect.RectF(), (nfloat)the_rect.Radius, (nfloat)the_rect.Radius);

                g.AddPath(path);
                g.Clip();

                MyPoint p0 = new MyPoint(), p1 = new MyPoint();
                // Gradient direction: horz runs top-left to top-right, fwdDiag top-left to
                // bottom-right, backDiag bottom-right to top-left, and any other value top-left to
                // bottom-left, which is vertical.
                switch (gradient) {
                    case eGradientDir.horz:
                        p0 = new MyPoint(the_rect.TopLeft);
                        p1 = new MyPoint(the_rect.TopRight);
                        break;
                    case eGradientDir.fwdDiag:
                        p0 = new MyPoint(the_rect.TopLeft);
                        p1 = new MyPoint(the_rect.BottomRight);
                        break;
                    case eGradientDir.backDiag:
                        p0 = new MyPoint(the_rect.BottomRight);
                        p1 = new MyPoint(the_rect.TopLeft);
                        break;
                    default:
                        p0 = new MyPoint(the_rect.TopLeft);
                        p1 = new MyPoint(the_rect.BottomLeft);
                        break;
                }
                if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1}     gradient from  {2} >>>>>>> to: {3}       rect {4}     {5}  {6}",
                    indent, Dynamics.NamedPtr(node), p0.ToString(), p1.ToString(), the_rect.ToString(), backColor?.ToString(), backColor_2?.ToString()));

                // Option 0 means the gradient does not extend past its end points. Since the
                // points are rectangle corners, the clipped rectangle is still covered from one
                // colour to the other.
                g.DrawLinearGradient(new CGGradient(CGColorSpace.CreateDeviceRGB(), new CGColor[] { backColor.ToCGColor(), backColor_2.ToCGColor() }), new CGPoint(p0.X, p0.Y), new CGPoint(p1.X, p1.Y), 0);

                g.RestoreState();
                drawn = true;
            }
            else if (backColor != null && !backColor.Equals(MyColors.Clear)) {  //Solid color fill
                if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}Fill rectangle at {1}    {2}     Color(s): {3} -->  {4}   {5}",
                    Dynamics.NamedPtr_rect(indent, node), the_rect.ToLoc().ToString(), Dynamics.NamedPtr(node), backColor.ToString(),
                    backColor_2 != null ? backColor_2.ToString() : "-------",
                    the_rect.ToString()));

                g.SetFillColor(backColor.ToCGColor());
                g.AddPath(the_rect.GetPath());
                g.FillPath();


                drawn = true;
            }
            // The log skips MyNode instances, so per-glyph rectangles do not flood the paint log.
            if (drawn && node != null) {
                if (!(node is MyNode)) { //the FontView is noisy
                    if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}Draw rectangle at   {1}      fill: {2}    {3}      offset_pt: {4}", Dynamics.NamedPtr_rect(indent, node),
                        the_rect.ToLoc().ToString(), backColor?.ToString(), the_rect?.ToString(), offset_pt?.ToString()));
                }
            }
        }

        /// <summary>
        /// Strokes a border on a copy of r moved by offset_pt. The context is saved first and
        /// restored after the try block, so it is put back even when an exception is caught and
        /// logged. Nothing is drawn unless lineColor is set, not clear, and lineWidth is non-zero.
        /// </summary>
        public static void Renderer_DrawBorder(string indent, Object graphics, MyRectangle r,
                MyColor lineColor, int lineWidth, eBorderType borderType, MyBase node, MyPoint offset_pt = null) {

            CGContext g = (CGContext)graphics;
            g.SaveState();
            try {
                MyRectangle the_rect = new MyRectangle(r.X, r.Y, r.Width, r.Height,
                    r.Radius, r.WhichCorners);


                if (offset_pt != null) {
                    the_rect.X += offset_pt.X;
                    the_rect.Y += offset_pt.Y;
                }
                if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0} the_rect: {1}     offset_pt: {2} ",
                    indent, the_rect.ToString(), offset_pt.ToString()));

                if (node.debug_stop) {
                    if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1} ", indent, Dynamics.NamedPtr(node)));
                    if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}{1} ", indent, Dynamics.NamedPtr(node)));
                }

                bool drawn = false;

                if (lineColor != null && !lineColor.Equals(MyColors.Clear) && lineWidth != 0) {
                    // With a border type, weight flags replace the passed width; they are checked
                    // in the order Thick, Mid, Thin, so Thick wins when several are set. With no
                    // border type, the else branch strokes the whole outline using the width the
                    // context already has.
                    if (borderType != eBorderType.none) {    //HERE WE DO CHECK THE borderType !!

                        if ((borderType & eBorderType.Thick) != 0) {
                            lineWidth = SysConst.kBorderLineWidth_Thick;
                        }
                        else if ((borderType & eBorderType.Mid) != 0) {
                            lineWidth = SysConst.kBorderLineWidth_Mid;
                        }
                        else if ((borderType & eBorderType.Thin) != 0) {
                            lineWidth = SysConst.kBorderLineWidth_Thin;
                        }
                        // The rectangle is shrunk by one pixel in width and height, except when
                        // the width is above 1 and both Top and Bottom are set; in that case it
                        // keeps its size.
                        if (lineWidth > 1 && (borderType & eBorderType.Top) != 0 && (borderType & eBorderType.Bottom) != 0) {
                            if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}Draw rectangle:    Adjust the 'rect' to account for line width.", Dynamics.NamedPtr_rect(indent, node)));
                            the_rect = new MyRectangle(the_rect.X, the_rect.Y, the_rect.Width, the_rect.Height, the_rect.Radius, r.WhichCorners);
                        } else {
                            the_rect = new MyRectangle(the_rect.X, the_rect.Y, the_rect.Width - 1, the_rect.Height - 1, the_rect.Radius, r.WhichCorners);
                       }

                        g.SetStrokeColor(lineColor.ToCGColor());
                        // The stroke is half the chosen width: a lineWidth of 3 with no weight
                        // flag draws 1.5.
                        g.SetLineWidth((nfloat)lineWidth / 2);

                        // A full border uses the rounded outline path. Otherwise each requested
                        // side is added as its own two-point subpath, and all of them are stroked
                        // once after the sides are collected.
                        if (MyBase._myBorder_All(borderType)) {
                            g.AddPath(the_rect.GetPath());
                        }
                        else {
                            if (MyBase._myBorder_Top(borderType) || MyBase._myBorder_TopBottom(borderType)) {
                                MyPoint topLeft = the_rect.TopLeft, topRight = the_rect.TopRight;
                                CGPoint[] points = new CGPoint[] {
                                    new CGPoint( topLeft.X, topLeft.Y),
                                    new CGPoint( topRight.X, topRight.Y),
                                };
                                g.AddLines(points);
                            }
                            if (MyBase._myBorder_Bottom(borderType) || MyBase._myBorder_TopBottom(borderType)) {
                                MyPoint bottomLeft = the_rect.BottomLeft, bottomRight = the_rect.BottomRight;
                                CGPoint[] points = new CGPoint[] {
                                    new CGPoint( bottomLeft.X, bottomLeft.Y),
                                    new CGPoint( bottomRight.X, bottomRight.Y),
                                };
                                g.AddLines(points);
                            }
                            if (MyBase._myBorder_Left(borderType) || MyBase._myBorder_LeftRight(borderType)) {
                                MyPoint topLeft = the_rect.TopLeft, bottomLeft = the_rect.BottomLeft;
                                CGPoint[] points = new CGPoint[] {
                                    new CGPoint( topLeft.X, topLeft.Y),
                                    new CGPoint( bottomLeft.X, bottomLeft.Y),
                                };
                                g.AddLines(points);
                            }
                            if (MyBase._myBorder_Right(borderType) || MyBase._myBorder_LeftRight(borderType)) {
                                MyPoint topRight = the_rect.TopRight, bottomRight = the_rect.BottomRight;
                                CGPoint[] points = new CGPoint[] {
                                    new CGPoint( topRight.X, topRight.Y),
                                    new CGPoint( bottomRight.X, bottomRight.Y),
                                };
                                g.AddLines(points);
                            }

                        }
                        g.DrawPath(CGPathDrawingMode.Stroke);
                        drawn = true;

                    }
                    else {
                        g.SetStrokeColor(lineColor.ToCGColor());
                        g.AddPath(the_rect.GetPath());
                        g.DrawPath(CGPathDrawingMode.Stroke);
                        drawn = true;
                    }
                }

                if (drawn) {
                    if (APP.Debug_Paint) MyDebug.DPrint_whereFrom(sprintf("{0}Draw rectangle at   {1}      line: {2}    {3} ",
                          Dynamics.NamedPtr_rect(indent, node), the_rect.ToLoc().ToString(), lineColor.ToString(), the_rect.ToString()));
                }
            } catch (Exception ce) {
                DebugStuff.Global.DumpException_no_Assert(ce);
            }
            g.RestoreState();
        }

        /// <summary>
        /// Linear search of the font cache by exact name and size; null when no entry matches.
        /// </summary>
        private static MyFontStruc_ForDrawing HaveFont(string font_name, int font_size) {
            MyFontStruc_ForDrawing fs = null;
            foreach (MyFontStruc_ForDrawing fsd in font_list) {
                if (fsd.font_name == font_name && fsd.font_size == font_size) {
                    fs = fsd;
                    break;
                }
            }
            return fs;
        }

        /// <summary>
        /// Holds the CoreText string attributes for one font name and size.
        /// ForegroundColorFromContext makes text drawn with them take the context's fill colour, so
        /// one cached entry serves every colour.
        /// </summary>
        private class MyFontStruc_ForDrawing {
            public string font_name;
            public int font_size;

            public CTStringAttributes ctStringAttr;

            public MyFontStruc_ForDrawing(string name, int size) {
                font_name = name; font_size = size;
                ctStringAttr = new CTStringAttributes {
                    ForegroundColorFromContext = true,
                    Font = new CTFont(font_name, font_size),
                };
            }
        }
        /// <summary>
        /// The font cache. Renderer_DrawGlyph adds one entry per new name/size pair, and this class
        /// only ever adds to it.
        /// </summary>
        private static MyArrayList<MyFontStruc_ForDrawing> font_list = new MyArrayList<MyFontStruc_ForDrawing>();

        public static int which = 0;
        /// <summary>A circle in r as it stands, with no owner and no offset.</summary>
        public static void Renderer_DrawCircle(string indent, Object graphics, MyRectangle r, MyColor lineColor, int lineWidth, Boolean filled)
            => Renderer_DrawCircle(indent, graphics, r, lineColor, lineWidth, filled, null, new MyPoint(0, 0));
        /// <summary>
        /// Moves a copy of r by offset_pt and strokes a full 0–360° arc around its centre, with
        /// radius half its height. A 40×20 rectangle gives a radius-10 circle at its centre, not an
        /// ellipse. The stroke colour is lineColor and the state is restored afterwards.
        /// </summary>
        public static void Renderer_DrawCircle(string indent, Object graphics, MyRectangle r, MyColor lineColor,
                int lineWidth, Boolean filled, MyBase mb, MyPoint offset_pt) {

            MyRectangle rect = new MyRectangle(r, null);
            CGContext g = (CGContext)graphics;

            rect.X += offset_pt.X;
            rect.Y += offset_pt.Y;

            g.SaveState();

            g.SetStrokeColor(lineColor.ToCGColor());

            g.SetLineWidth(lineWidth);
            g.AddArc(rect.Center.X, rect.Center.Y, rect.H / 2,
                (float)MyDrawnShape.deg2Radians(0d),
                (float)MyDrawnShape.deg2Radians(360d),
                true
            );
            if (filled) g.SetFillColor(lineColor.ToCGColor());
            g.DrawPath(CGPathDrawingMode.Stroke);

            g.RestoreState();
        }

        /// <summary>
        /// Draws one shape line defined by percent points. The rectangle and offset are copied,
        /// then both are scaled by the owner's view-stack scale factor (1 when there is none); the
        /// shape itself stands in when it has no owner. The scaled offset moves the rectangle, and
        /// myDrawMe_Line_Cursor maps the percent points into it.
        /// </summary>
        public static void Renderer_DrawLine(string indent, Object graphics, MyRectangle r, MyDrawnShape shape,
                MyPoint the_offset_pt, MyColor color, Boolean debug_this = false) {

            CGContext g = (CGContext)graphics;
            g.SaveState();

            MyRectangle rect = new MyRectangle(r, null);
            MyPoint offset_pt = new MyPoint(the_offset_pt);
            MyBase my_base = shape.myOwner;
            if (my_base == null) my_base = shape;


            
            float scalar = 1.0f; MyView_Stk vs = my_base.Get_myView_Stk(false); if (vs != null)  scalar = vs.myViewScaleFactor;  //NOTICE: external sharing me view are not scaled!
            rect.ScaleBy(scalar);
            offset_pt.ScaleBy(scalar);       //HACK so things align properly. We are messing with the base scaler!  --this only happens here. We will need this elsewhere if we mess with the base scaler.

            if (APP.Debug_Paint_Verbose) MyDebug.DPrint(sprintf("{0}Draw Line   rect.Height: {1}",
                Dynamics.NamedPtr_rect(indent, my_base), rect.Height));

            // On Mac the stroke width is halved, and anything not above zero becomes 0.5. A width
            // of 3 draws at 1.5 there, and a width of 0 draws at 0.5 on any platform.
            float sw = shape.StrokeWidth; if (APP.isMAC) { sw /= 2; }
            if (sw <= 0) sw = .5f;
            g.SetLineWidth(sw);
            g.SetStrokeColor(color.ToCGColor());

            // The rectangle is rebuilt at location plus offset with its size kept, so
            // myDrawMe_Line_Cursor's own location shift includes the offset.
            rect = new MyRectangle(rect.loc + offset_pt, rect.ToSize());
            myDrawMe_Line_Cursor(indent, rect, shape, out MyPoint start_pt, out MyPoint end_pt);

            if (APP.Debug_Paint_Verbose || debug_this) MyDebug.DPrint(sprintf("{0}DrawLine  {1} ---> {2}   lineWidth: {3}   offset_pt: {4}",
                indent, start_pt.ToString(), end_pt.ToString(), shape.StrokeWidth, offset_pt.ToString()));

            CGPoint[] points = new CGPoint[] {
                start_pt.ToCGPoint(), end_pt.ToCGPoint(),
            };

            g.AddLines(points);
            g.DrawPath(CGPathDrawingMode.Stroke);

            g.RestoreState();
        }
        /// <summary>
        /// Returns the context's current clip bounds as a MyRectangle, which the caller can use as
        /// the drawable area.
        /// </summary>
        public static MyRectangle Renderer_GetBounds(Object graphics) {
            CGContext g = (CGContext)graphics;
            var bounds = g.GetClipBoundingBox();
            return new MyRectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        /// <summary>
        /// Strokes one straight segment. dashed sets a 6-on, 2-off pattern that starts 2 units in;
        /// round gives round caps. Both settings are undone by the final RestoreState.
        /// </summary>
        public static void Renderer_DrawLine(string indent, Object graphics, MyColor color, int lineWidth,
                MyPoint start, MyPoint end, Boolean dashed = false, Boolean round = false, String name = "") {

            CGContext g = (CGContext)graphics;
            g.SaveState();

            g.SetStrokeColor(color.ToCGColor());

            g.SetLineWidth(lineWidth);
            if (dashed) g.SetLineDash(2, new nfloat[] { 6, 2 });
            if (round) g.SetLineCap(CGLineCap.Round);

            CGPoint[] points = new CGPoint[] {
                new CGPoint(start.X, start.Y),
                new CGPoint(end.X, end.Y),
            };

            if (APP.Debug_Paint_Verbose) MyDebug.DPrint(sprintf("{0}DrawLine  {1} ---> {2}   lineWidth: {3}   {4}",
                indent, start.ToString(), end.ToString(), lineWidth, color.ToString()));

            g.AddLines(points);
            g.DrawPath(CGPathDrawingMode.Stroke);
            g.RestoreState();
        }

        //This is VERY weird code for drawing lines from the Line_Array. This SHOULD be consolidated with the routine below just to draw a line.
        public static void Renderer_DrawLine_Ary(string indent, Object graphics, MyColor color, int lineWidth,
            MyPoint start, MyPoint end, String name = "") {
 
            // A null colour is drawn as black. The colour's channel bytes are then handed to the
            // byte-based overload.
            if(color==null) color = MyColors.Black;
            Renderer_DrawLine_Ary(indent, graphics, color.bR, color.bG, color.bB, color.bA, lineWidth, start, end, name);

        }
        /// <summary>
        /// Strokes a segment in a colour built from the red, green and blue bytes, made opaque. The
        /// line width is set per call and the context state is restored afterwards.
        /// </summary>
        public static void Renderer_DrawLine_Ary(string indent, Object graphics, byte rd, byte gr, byte bl, byte a,
             int lineWidth, MyPoint start, MyPoint end, String debug_name = "") {

            CGContext g = (CGContext)graphics;
            g.SaveState();

            MyColor color = new MyColor(rd, gr, bl, 255);

            g.SetStrokeColor(color.ToCGColor());

            g.SetLineWidth(lineWidth);

            CGPoint[] points = new CGPoint[] {
                new CGPoint(start.X, start.Y),
                new CGPoint(end.X, end.Y),
            };
            g.AddLines(points);
            g.DrawPath(CGPathDrawingMode.Stroke);
            g.RestoreState();
        }

        /// <summary>
        /// Approximates an elliptical arc in rect with one-degree segments. Each segment joins the
        /// ellipse points at degree ii and ii+1 until ii reaches to_deg, so 110→250 and −70→70 each
        /// give 140 segments. All segments are stroked in one path with the given colour and width.
        /// </summary>
        public static void Renderer_DrawArc(string indent, Object graphics, MyColor color, int lineWidth, MyRectangle rect, int from_deg, int to_deg,
            bool fromParens = false) {

            CGContext g = (CGContext)graphics;
            g.SaveState();

            g.SetStrokeColor(color.ToCGColor());

            g.SetLineWidth(lineWidth);

            MyPoint loc_offset = new MyPoint();    //ATTENTION: Something is really wrong here. We assume float = integer. The Renderer_DrawPath and the Draw Paren is where this is used.
            MyArrayList<MyBase.PointPair> pairs = new MyArrayList<MyBase.PointPair>();
            for (int ii = from_deg; ii != to_deg;) {
                MyPoint loc0 = MyBase.Get_Pt_OnEllipse(indent, rect, ii);
                MyPoint loc1 = MyBase.Get_Pt_OnEllipse(indent, rect, ++ii);
                pairs.Add(new MyBase.PointPair((MyPoint)loc0 + loc_offset, (MyPoint)loc1 + loc_offset));
            }


            //IOS Parens does not draw the last 2 parts of the arc segments bc there is only 1 segments added when paren offset is calc'ed


            if (pairs != null) {
                // For parentheses, the four segments after the middle-minus-two segment get the x
                // of that segment's start at both ends. With −70→70, val starts at 68, which
                // covers −2 to −1 degrees, and segments 69–72, which span −1 to 3 degrees, become
                // straight vertical pieces at that x.
                if(fromParens) {
                    int val = pairs.Count / 2 - 2;
                    int x_val = pairs[val].pt0.X;
                    pairs[++val].pt0.X = x_val; pairs[val].pt1.X = x_val;
                    pairs[++val].pt0.X = x_val; pairs[val].pt1.X = x_val;
                    pairs[++val].pt0.X = x_val; pairs[val].pt1.X = x_val;
                    pairs[++val].pt0.X = x_val; pairs[val].pt1.X = x_val;
                    ++val;
                }

                foreach (MyBase.PointPair pairs_PP in pairs) {
                    CGPoint[] points = new CGPoint[] {
                    new CGPoint(pairs_PP.pt0.X, pairs_PP.pt0.Y), new CGPoint(pairs_PP.pt1.X, pairs_PP.pt1.Y),
                    };
                    g.AddLines(points);
                }
                g.DrawPath(CGPathDrawingMode.Stroke);
                g.RestoreState();
            }
        }


        /// <summary>
        /// Draws a filled triangular head pointing at end. angle is the direction from start to
        /// end. The two back corners are measured from a point one unit short of the tip: len back
        /// along that direction, turned by ±π/shapeness. Example: start (0,0), end (100,0), head
        /// length 10 and shapeness 6 put the corners near (90.3, ±5).
        /// </summary>
        public static void Renderer_DrawArrow(string indent, Object graphics, MyColor color, int lineWidth, MyPoint start, 
            MyPoint end, MyBase.eEndType type) {

            double x0 = end.X;
            double y0 = end.Y;
            double x1 = start.X;
            double y1 = start.Y;

            CGContext g = (CGContext)graphics;
            g.SaveState();

            double angle = Math.Atan2(y0 - y1, x0 - x1);
            x0 -= Math.Cos(angle);
            y0 -= Math.Sin(angle);

            int shapeness = SysConst.kDef_Shape_Arrow_Shapeness;
            int len = SysConst.kDef_Shape_Arrow_HeadLen;

            CGPoint[] points = new CGPoint[] {
                end.ToCGPoint(),
                new CGPoint((x0 - len * Math.Cos(angle - Math.PI / shapeness)),
                    (y0 - len * Math.Sin(angle - Math.PI / shapeness))),
                new CGPoint((x0 - len * Math.Cos(angle + Math.PI / shapeness)),
                    (y0 - len * Math.Sin(angle + Math.PI / shapeness)))
            };
            g.AddLines(points);
            g.ClosePath();
            g.SetStrokeColor(color.ToCGColor());
            g.SetFillColor(color.ToCGColor());
            // A zero lineWidth leaves the context's current width in place for the outline.
            if (lineWidth != 0) g.SetLineWidth(lineWidth);

            g.FillPath();
            g.DrawPath(CGPathDrawingMode.FillStroke);

            g.RestoreState();
        }
        /// <summary>
        /// Draws one character into a copy of r. Parentheses become arcs and brackets become lines.
        /// Other entities are drawn from their bit or line data when they have any, and otherwise
        /// as font glyphs. The context is saved at the start and restored on each way out,
        /// including the early return for a string that produces no glyph runs.
        /// </summary>
        public static void Renderer_DrawGlyph(string indent, Object graphics, MyRectangle r,
            string str, MyColor color, MyNode node) {

            CGContext g = (CGContext)graphics;
            g.SaveState();

            MyRectangle rect = new MyRectangle(r.X, r.Y, r.Width, r.Height);
            r = null;

            if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}the_rect: {1} ", Dynamics.NamedPtr_rect(indent, node), rect.ToString()));


            int fntSz = node._myFontDef.fontSize;
            // The font size is scaled by the node's own scaler and truncated: size 12 at scaler
            // 1.5 gives 18.
            fntSz = (int)(fntSz * node._myAttr.scaler);

            FontDef fd = new FontDef(fntSz, node._myFontDef.fontType);
            string sFont = FontMgr.GetFont_Name(fd.fontType);
            // The looked-up font name is replaced by ArialMT, so every glyph drawn here uses that
            // face at the scaled size.
            sFont = "ArialMT";

            // Reuses cached attributes for this name and size, or creates and caches them. Each
            // new size drawn adds one cache entry.
            MyFontStruc_ForDrawing fs = HaveFont(sFont, fntSz);
            if (fs == null) {
                fs = new MyFontStruc_ForDrawing(sFont, fntSz);
                font_list.Add(fs);
            }

            // Only the first glyph run is used for metrics and glyphs. If str needs more than one
            // run, the glyphs of the later runs are not drawn by this method.
            CTLine line = new CTLine(new Foundation.NSAttributedString(str, fs.ctStringAttr));

            var runs = line.GetGlyphRuns();
            if (runs == null || runs.Length == 0) {
                g.RestoreState();
                return;
            }
            var run = runs[0];
            var ctFont = run.GetAttributes().Font;

            nfloat width, ascent, descent;
            NSRange nsr = new NSRange(0, run.GlyphCount);
            run.GetTypographicBounds(nsr, out width, out ascent, out descent);
            var imgBnds = run.GetImageBounds(g, nsr);
            CGFont cgFont = ctFont.ToCGFont();
            var drawingGlyphs = run.GetGlyphs(nsr);


            g.SetFont(cgFont);
            g.SetFontSize(ctFont.Size);
            // A dark grey fill is set as the default; the font-glyph branch below replaces it with
            // the requested colour before drawing.
            g.SetFillColor(.25f, .25f, .25f, 1);

             int X = 0;int Y = 0;
            int W = 0, H = 0;
            //THIS IS THE GLYPH RECT

            ML.EntityPair ent;
            // The node's own entity takes precedence; otherwise the entity is found from str's
            // character code.
            if (node.myEntity != null) ent = node.myEntity;
            else ent = ML.getEntityPair_UCode(str);

            Boolean clipped = false;
            X = rect.X;
            Y = rect.Y;
            W = rect.W; H = rect.H; MyRectangle new_rect = new MyRectangle(X, Y, W, H);
           
            // The context is clipped to the glyph rectangle. Whether that happened is remembered,
            // so the clip is cleared again below only in that case.
            clipped = MyView.clipGraphics(indent, g, new_rect, node);
            if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}Clip this: {1}  {2}", indent, Dynamics.NamedPtr(node), new_rect.ToString()));
           
            if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}: {1}  {2}      color: {3}",
                indent, Dynamics.NamedPtr(node), new_rect.ToString(), color.ToString()));
           
            int line_width = SysConst.kDef_Paren_LineWidth;
            if (ent == Entity.lpar || ent == Entity.rpar) {    //PAREN processing, using arcpath routine (User path is worth exploring but not supported in the SW).
                // Parentheses are drawn as arcs in the rectangle with its left quarter removed. W
                // 20 at X 0 gives an arc box from x 5, 15 wide. The left parenthesis spans
                // 110°–250°, and the right one spans −70°–70° with the middle segments
                // straightened.
                int width_af_space_lrPar = rect.W/4;
                if (ent == Entity.lpar)
                    Renderer_DrawArc(indent, g, color, line_width, new MyRectangle(rect.X + width_af_space_lrPar, rect.Y, rect.W - width_af_space_lrPar, rect.H), 110, 250);
                else if (ent == Entity.rpar)
                    Renderer_DrawArc(indent, g, color, line_width, new MyRectangle(rect.X + width_af_space_lrPar, rect.Y, rect.W - width_af_space_lrPar, rect.H), -70, 70, true);
                // DONT CHANGE THESE VALS
            }
            else if (ent == Entity.lbrack || ent == Entity.rbrack) {
                // Brackets: the vertical bar sits a quarter of the width in from the left, or a
                // quarter plus 3 pixels in from the right. W 20 at X 0 puts it at 5 for a left
                // bracket and at 12 for a right one. Both caps run from 5 to 12 at the top and
                // bottom edges.
                int width_af_space_lrBrack = rect.W / 4;
                int brackCapSkiaOffset = width_af_space_lrBrack +3;
                CGPoint StartPt, EndPt;
                if (ent == Entity.rbrack) {
                    StartPt = new CGPoint(rect.Right - brackCapSkiaOffset, rect.Y);
                    EndPt = new CGPoint(rect.Right - brackCapSkiaOffset, rect.Y + rect.H);
                }
                else {
                    StartPt = new CGPoint(rect.X + width_af_space_lrBrack, rect.Y);
                    EndPt = new CGPoint(rect.X + width_af_space_lrBrack, rect.Y + rect.H);
                }
              	//brack line vertic
                CGPoint[] verticLine = new CGPoint[] { StartPt, EndPt };
                g.SetStrokeColor(color.ToCGColor());
                g.AddLines(verticLine);
                // The vertical bar is stroked on its own, with the width the context already has.
                g.DrawPath(CGPathDrawingMode.Stroke);

                //brack cap horizontal
                StartPt = new CGPoint(rect.X + width_af_space_lrBrack, rect.Y);
                EndPt = new CGPoint(rect.Right - brackCapSkiaOffset, rect.Y);

                CGPoint[] horizLineCapTop = new CGPoint[] { StartPt, EndPt };
                g.AddLines(horizLineCapTop);
                // The width is set after the top cap is added but before the path is stroked.
                // Width applies when the path is stroked, so both caps come out at twice the paren
                // line width.
                g.SetLineWidth(line_width * 2);
                StartPt = new CGPoint(rect.X + width_af_space_lrBrack, rect.Y + rect.H);
                EndPt = new CGPoint(rect.Right - brackCapSkiaOffset, rect.Y + rect.H);

                CGPoint[] horizLineCapBot = new CGPoint[] { StartPt, EndPt };
                g.AddLines(horizLineCapBot);
                g.DrawPath(CGPathDrawingMode.Stroke);

            }
            else if (!DrawNodeBits(indent, g, new_rect, node, str, ent, color)) {
                // No bit picture for this entity: the glyphs are drawn in the font, baseline set
                // by the ascent (held in width, the first out value) in the flipped view.
                g.SetFillColor((color ?? MyColors.Black).ToCGColor());
                // The text matrix is mirrored vertically so that glyphs come out upright in the
                // flipped view.
                g.TextMatrix = new CGAffineTransform(1, 0, 0, -1, 0, 0);
                // The baseline is rect.Y + (H − width − ascent)/2 + width. For H 30, width 12 and
                // ascent 4 that is rect.Y + 19.
                g.ShowGlyphsAtPoint(rect.X, rect.Y + (rect.H - width - ascent) / 2 + width, drawingGlyphs);
            }

            // The clip is cleared only if clipGraphics reported setting one. RestoreState then
            // returns the context to its state on entry.
            if (clipped ) MyView.clearClip(indent, g, null, node);
			g.RestoreState();

        }

        /// <summary>
        /// Hands an entity that has font data, image bits or a line array to myDrawMe_DrawNodeBits
        /// and returns true; any other entity returns false, so the caller draws font glyphs
        /// instead. The clip rectangle is scaled by the screen density first. Save/restore around
        /// the call keeps the scaling done inside from lasting past it.
        /// </summary>
        private static bool DrawNodeBits(string indent, object g, MyRectangle clip_rect, MyNode node, string str, ML.EntityPair ent, MyColor c) {

            if (ent != null) {
                if (ent.getFontUintAry(eFontType.Default) != null || ent._imgBitsAry != null || ent._lineAry_new != null)
                {
                    clip_rect.ScaleBy(DebugStuff.Global.DensityFactor);
                    CGContext gr = (CGContext)g;
                    gr.SaveState();
                    myDrawMe_DrawNodeBits(indent, g, clip_rect, node, str, ent, c, myGraphicsReset);
                    gr.RestoreState();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the context to the state of the last save, then saves again. This undoes any
        /// changes made in between while keeping the save depth the same, so a later RestoreState
        /// still pairs correctly. It always returns false.
        /// </summary>
        public static bool myGraphicsReset(Object g) {
            CGContext gr = (CGContext)g;
            gr.RestoreState();
            gr.SaveState();
            return false;
        }

        /// <summary>
        /// Strokes a cursor outline around a copy of r moved by offset_pt, with optional extras. No
        /// state is saved, so the stroke colour and width stay set on the context afterwards. Every
        /// branch ends with the rectangle outline stroked together with whatever the branch added.
        /// </summary>
        public static void Renderer_DrawingCursor(String indent, Object graphics, MyRectangle r, ShapeCursor cur,
                MyColor lineColor, int lineWidth, MyBase node, MyPoint the_offset_pt, bool diags = false, bool circle = false, bool flipped_cursor = false) {

            CGContext g = (CGContext)graphics;

            MyPoint offset_pt = new MyPoint(the_offset_pt);
            MyRectangle rect = new MyRectangle(r, null);
            rect.X += offset_pt.X;
            rect.Y += offset_pt.Y;

            if (APP.Debug_ShapeCursor) MyDebug.DPrint(sprintf("{0}Draw rectangle at {1}     Color: {2}     {3}    diag: {4}",
                Dynamics.NamedPtr_rect(indent, node), rect.ToLoc().ToString(), lineColor.ToString(), rect.ToString(), diags));

            g.SetStrokeColor(lineColor.ToCGColor());
            g.SetLineWidth(lineWidth);


            // Circle cursor: an arc from 270° to 360° with the clockwise flag set, plus two short
            // strokes from the right-centre point forming an arrowhead a quarter of the height in
            // size. H 40 gives strokes to (−10,+5) and (+5,+10) from that point.
            if (circle) {
                
                g.AddArc(rect.Center.X, rect.Center.Y, rect.H / 2, (float)MyDrawnShape.deg2Radians(270d),
                    (float)MyDrawnShape.deg2Radians(360d), true);
                int arrowsize = rect.H / 4;
                CGPoint[] lineBetweenRightArrow = {
                    new CGPoint(rect.RightCenter.X, rect.RightCenter.Y),
                    new CGPoint(rect.RightCenter.X - arrowsize, rect.RightCenter.Y + arrowsize/2)
                };
                CGPoint[] lineToFrontRightArrow = {
                    new CGPoint(rect.RightCenter.X, rect.RightCenter.Y),
                    new CGPoint(rect.RightCenter.X + arrowsize/2, rect.RightCenter.Y+arrowsize)
                };
                g.AddLines(lineBetweenRightArrow);
                g.AddLines(lineToFrontRightArrow);
            }
            else if (flipped_cursor) {
                // Flipped cursor: a horizontal line across the middle with an arrowhead at each
                // end. Each head's strokes reach a quarter of the height inward and up or down. H
                // 40 gives points 10 in and 10 above or below each end.
                CGPoint[] lefttoright = { rect.LeftCenter.ToCGPoint(), rect.RightCenter.ToCGPoint() };

                g.AddLines(lefttoright);
                int arrowsize = rect.H / 4;

                MyPoint AdjTopArrow = new MyPoint(arrowsize, -arrowsize);
                MyPoint AdjBotArrow = new MyPoint(arrowsize, arrowsize);


                lefttoright = new CGPoint[] { rect.LeftCenter.ToCGPoint(), (rect.LeftCenter + AdjTopArrow).ToCGPoint() };
                g.AddLines(lefttoright);

                lefttoright = new CGPoint[] { rect.LeftCenter.ToCGPoint(), (rect.LeftCenter + AdjBotArrow).ToCGPoint() };
                g.AddLines(lefttoright);

                lefttoright = new CGPoint[] { rect.RightCenter.ToCGPoint(), (rect.RightCenter - AdjTopArrow).ToCGPoint() };
                g.AddLines(lefttoright);

                lefttoright = new CGPoint[] { rect.RightCenter.ToCGPoint(), (rect.RightCenter - AdjBotArrow).ToCGPoint() };
                g.AddLines(lefttoright);
                g.AddPath(rect.GetPath());
            }
            else if (diags) {
                // With diags set, the extra lines come from MyBase.getCursorExtraLines for this
                // rectangle and are added before the outline.
                foreach (MyBase.PointPair pp in MyBase.getCursorExtraLines(indent,rect, diags)) {
                    CGPoint[] lefttoright = { pp.pt0.ToCGPoint(), pp.pt1.ToCGPoint() };
                    g.AddLines(lefttoright);
                }
            }
            g.AddPath(rect.GetPath());
            g.DrawPath(CGPathDrawingMode.Stroke);
        }

        

        /// <summary>
        /// Draws one drawn shape by kind, on a copy of r and the offset, both scaled by the owner's
        /// view-stack factor as in Renderer_DrawLine. Save and restore bracket the method, so its
        /// dashes, caps, rotation and colours do not outlast the call. Grid shapes call this method
        /// again for each of their grid lines, one level deeper.
        /// </summary>
        public static void Renderer_DrawShape(string indent, Object graphics, MyRectangle r, MyDrawnShape shape,  //NOTICE THIS DOES NOT FOLLOW CONVENTIONS
            MyPoint the_offset_pt, MyColor color) {

            CGContext g = (CGContext)graphics;
            g.SaveState();

            MyPoint offset_pt = new MyPoint(the_offset_pt);
            MyRectangle rect = new MyRectangle(r, null); //NOTICE: I don't see any reason to not use the rect as past. Clone (of this type causes issues in CGContextt land).

            MyBase my_base = shape.myOwner;
            if (my_base == null) my_base = shape;

            float scalar = 1.0f; MyView_Stk vs = my_base.Get_myView_Stk(false); if (vs != null) scalar = vs.myViewScaleFactor;  //NOTICE: external sharing me view are not scaled!
            rect.ScaleBy(scalar);
            offset_pt.ScaleBy(scalar);       //HACK so things align properly. We are messing with the base scaler!  --this only happens here. We will need this elsewhere if we mess with the base scaler.

            if (APP.Debug_Paint) MyDebug.DPrint(sprintf("{0}Draw Shape     rect.Height: {1}",
                Dynamics.NamedPtr_rect(indent, my_base), rect.Height));

            // The default stroke is half the shape's width, but at least 1: width 6 draws 3, width
            // 1 draws 1.
            g.SetLineWidth((nfloat)Math.Max(shape.StrokeWidth/2, 1.0f));
            g.SetStrokeColor(color.ToCGColor());

            g.SetLineCap(CGLineCap.Round);  //this has no ability to connect disjoint line segments
            g.SetLineJoin(CGLineJoin.Round);
            // Dotted is 2 on, 2 off; dashed is 2 on, 4 off. The pattern stays on for everything
            // this call draws until the final restore, or until the graph-equation branch resets
            // the state.
            if (shape.isLine_Dotted) {
                nfloat[] dashes = { 2, 2 };
                g.SetLineDash(2, dashes);
            }
            else if (shape.isLine_Dashed) {
                nfloat[] dashes = { 2, 4 };
                g.SetLineDash(2, dashes);
            }
            rect.loc += offset_pt;
            // A rotated shape is drawn about its centre: the origin moves to the centre, the
            // context turns by the shape's angle, and the rectangle is re-centred on the new
            // origin. A rectangle at (100,50) sized 40×20 becomes (−20,−10,40,20) around (120,60).
            if (shape.angleDegrees != 0) {
                MyDebug.DPrint(sprintf("{0}Draw Shape   aDeg: {1}  aRad: {2}   a: {3}   rect.Height: {4}", Dynamics.NamedPtr_rect(indent, my_base), shape.angleDegrees, shape.angleRadians, shape.getAngle, rect.Height));
                g.TranslateCTM(rect.Center.X, rect.Center.Y);
                g.RotateCTM((float)shape.angleRadians);
                rect.X = -rect.W / 2; rect.Y = -rect.H / 2;
            }
            // Shape locations are computed before the switch, so the point lists fetched in each
            // case reflect the current geometry.
            MyBase.calcShapeLocs(indent,shape);//NOTICE: this awks: it does X/Y within routine and then x/y later
            switch (shape.myShape) {
                case MyBase.eDrawMode_Shape.eLine: {
                    // Each line pair may carry its own colour and width. For hash marks, a pair
                    // with its own width is drawn in black. Segments are stroked one at a time
                    // with StrokeLineSegments.
                    MyArrayList<MyBase.PointPair> cursorSet = MyBase.getShapeLineIndicies(indent, shape, null, offset_pt);
                    if (cursorSet == null) break;
                    foreach (MyBase.PointPair pp in cursorSet) {

                        MyColor shape_color = color;
                        nfloat lineW = (nfloat)shape.StrokeWidth;
                        if (pp.color != null) shape_color = pp.color;           //HORIZ_DASHED (cursor dashed)
                        if (pp.lineWidth != 0) {
                            lineW = pp.lineWidth;                            //HORIZ_DASHED (cursor dashed)
                            if (shape.isHashMark || shape.isHashMarkVert) shape_color = MyColors.Black;  //NOTICE: stupid hack so Horiz WB line are visible
                        }
                        g.SetStrokeColor(shape_color.ToCGColor());
                        g.SetLineWidth(lineW);

                        g.SetLineCap(CGLineCap.Round);

                        MyPoint start_pt = new MyPoint(pp.pt0);         //HACK HACK HACK - the color of the WB line should be set in  the proper routine!
                        MyPoint end_pt = new MyPoint(pp.pt1);           //HACK HACK HACK - the color of the WB line should be set in  the proper routine!

                        if (APP.Debug_Paint_Verbose) MyDebug.DPrint(sprintf("{0}DrawLine {1} ---> {2}  rect: {3}   {4}",
                            indent, pp.pt0.ToString(), pp.pt1.ToString(), rect.ToString(), shape.namedPtr));
                        CGPoint[] points = new CGPoint[] {
                            start_pt.ToCGPoint(), end_pt.ToCGPoint(),
                        };
                        g.StrokeLineSegments(points);
                        // End types are tested in the order start, end, both, so only the first
                        // flag that matches draws. start passes the points swapped, which puts the
                        // head at the segment's start point. Renderer_DrawArrow saves and restores
                        // state itself.
                        if(shape.getEndType != MyBase.eEndType.none) {
                            CGPath arrow = new CGPath();
                            MyPoint s = new MyPoint(start_pt.X, start_pt.Y);
                            MyPoint e = new MyPoint(end_pt.X, end_pt.Y);
                            if((shape.getEndType & MyBase.eEndType.start) != 0) {
                            Renderer_DrawArrow(indent, g, shape_color, 2, e, s, shape.getEndType);
                            g.AddPath(arrow);
                            g.FillPath();
                            } else if((shape.getEndType & MyBase.eEndType.end) != 0) {
                                Renderer_DrawArrow(indent, g, shape_color, 2, s, e, shape.getEndType);
                                g.AddPath(arrow);
                                g.FillPath();
                            }else if((shape.getEndType & MyBase.eEndType.both) != 0) {
                                Renderer_DrawArrow(indent, g, shape_color, 2, s, e, shape.getEndType);
                                Renderer_DrawArrow(indent, g, shape_color, 2, e, s, shape.getEndType);
                                g.AddPath(arrow);
                                g.FillPath();
                            }
                            g.DrawPath(CGPathDrawingMode.Stroke);
                         }
                    }
                    break;
                }
                case MyBase.eDrawMode_Shape.eGrid: {    //GENERALLY WE SHOULD PUSH THIS INTO THE SHAPE SETUP AND NOT DO THIS HERE BUT FREE hASH SHAPES BECOME PROBLEMATIC. WE MIGHT BE ABLE TO HANDLE HIS BC THE OFFSET IS IN THE POINTS IN THE PointPair
                    /*Draw Horz, Vert then be done */MyPoint offSet, pptLeft, pptTop, pptRight, pptBottom, gridOrigin;
                    // Gives the grid's offset, its left, top, right and bottom border points, and
                    // its origin; the graph-equation points are shifted by the offset and origin.
                    MyBase.getShapeBorderPts(indent, shape, offset_pt, out offSet, out pptLeft, out pptTop, out pptRight, out pptBottom, out gridOrigin);

                    // ToArray takes a snapshot of each line list, and each child line is drawn
                    // with its own stroke colour through this same method.
                    foreach (MyDrawnShape lines in shape.myLines_horz.ToArray()) {
                        Renderer_DrawShape(indent + "   ", g, rect, lines, offset_pt, lines.StrokeColor);
                    }
                    foreach (MyDrawnShape lines in shape.myLines_vert.ToArray()) {
                        Renderer_DrawShape(indent + "   ", g, rect, lines, offset_pt, lines.StrokeColor);
                    }
                    // The grid's own line pairs are added as separate subpaths and stroked in one
                    // pass with the current colour and width.
                    MyArrayList<MyBase.PointPair> cursorSet = MyBase.getShapeLineIndicies(indent, shape, null, offset_pt);
                        if(cursorSet != null && cursorSet.Count > 0) {
                            foreach (MyBase.PointPair pp in cursorSet) {

                                if(APP.Debug_Paint_Verbose) MyDebug.DPrint_Output(sprintf("{0}DrawLine  {1} ---> {2}   pp.lineWidth: {3}    shape: {4}", indent, pp.pt0.ToString(), pp.pt1.ToString(), pp.lineWidth, shape.namedPtr));

                                CGPoint pt0 = new CGPoint(pp.pt0.X, pp.pt0.Y);
                                CGPoint pt1 = new CGPoint(pp.pt1.X, pp.pt1.Y);

                                CGPoint[] points = new CGPoint[] { pt0, pt1, };

                                g.AddLines(points);
                            }
                            g.DrawPath(CGPathDrawingMode.Stroke);
                        }

                        if(APP.isValid(shape.graphEq_List)) {
                        MyDebug.DPrint(sprintf("{0}have graph equations {1}       count: {2}",indent, shape.namedPtr, shape.graphEq_List.Count));
                        // divider runs from the left border point, as wide as the left-to-right
                        // distance and as tall as their vertical difference. Equation points are
                        // kept only inside it.
                        MyRectangle divider = new MyRectangle(pptLeft,pptRight.X -pptLeft.X,pptRight.Y-pptLeft.Y);
                        //draw divider
                        g.SetLineWidth(0.4f);
                        g.SetStrokeColor(MyColors.LightGrey.ToCGColor());
                        g.AddPath(rect.GetPath());
                        g.DrawPath(CGPathDrawingMode.Stroke);
                        // Restore-then-save resets the context to the state saved on entry: no
                        // dash pattern, no rotation, the caller's colours. Every equation is drawn
                        // from that state, and it is reset again after each one.
                        g.RestoreState();
                        g.SaveState();
                        //draw points of lines
                        foreach (MyDrawnShape.MyGraphEq graphEq in shape.graphEq_List) {
                            MyColor this_color = null;
                            graphEq.eq_box.myDrawMe(indent, g, ref this_color, new MyLinkedList<MyBase.DoLast>(""));
                            bool drawLine = false;
                            // linePts are drawn as joined segments. When there are none, the plain
                            // points list is used and each point becomes a small circle instead;
                            // drawLine being true marks that dot mode.
                            cursorSet = graphEq.linePts;
                            if(APP.isValid(cursorSet) == false) {
                                cursorSet = graphEq.points;
                                drawLine = true;
                            }
                            if(APP.isValid(cursorSet)) {
                                if (APP.Debug_Paint_Verbose) {
                                    MyDebug.DPrint(sprintf("{0}{1} Draw graph points  ptArray: {2}", indent, shape.namedPtr, cursorSet.Count));
                                }

                                MyArrayList<CGPoint> lnPts = new MyArrayList<CGPoint>();
                                foreach (MyBase.PointPair pp in cursorSet) {

                                    MyPoint start_pt = new MyPoint(pp.pt0);     //HACK HACK HACK - the color of the WB line should be set in  the proper routine!
                                    MyPoint end_pt = new MyPoint(pp.pt1);   
                                    // Each pair is moved by the grid offset and then by the grid
                                    // origin, from equation space to the context's coordinates.
                                    start_pt.X += offSet.X; end_pt.X += offSet.X;   //THIS CAN USE POINT MATH
                                    start_pt.Y += offSet.Y; end_pt.Y += offSet.Y;
                                    start_pt += gridOrigin; end_pt += gridOrigin;   //THIS CAN USE POINT MATH

                                    CGPoint point1 = new CGPoint(start_pt.X, start_pt.Y);
                                    CGPoint point2 = new CGPoint(end_pt.X, end_pt.Y);

                                    //first limit to points withing divider rect this avoids drawing swooping lines
                                    if((drawLine == true && divider.Is_In(start_pt)) || divider.Is_In(start_pt) || divider.Is_In(end_pt)) {
                                        //then check if we have an equation without lines ; we should just draw points
                                        if(drawLine) {//no lines
                                            if (APP.Debug_Paint_Verbose) {
                                                MyDebug.DPrint(sprintf("{0}Draw Point  {1}    pp.lineWidth: {2}    shape: {3}", indent, start_pt.ToString(), pp.lineWidth, shape.namedPtr));
                                            }
                                            // Dots are 10×10 circles whose top-left corner is on
                                            // the point, so they sit below and right of it.
                                            g.StrokeEllipseInRect(new MyRectangle(point1.X , point1.Y ,10,10).cgRect());
                                            continue;
                                        }
                                        lnPts.Add(point1);
                                        lnPts.Add(point2);
                                    }

                                }

                                if (APP.Debug_Paint_Verbose) {
                                    MyDebug.DPrint(sprintf("{0}{1} Done Draw graph points  ptArray: {2}", indent, shape.namedPtr, cursorSet.Count));
                                }
                                if(!drawLine) {
                                // Collected segments are stroked in one call, in the equation's
                                // own line width and colour.
                                g.SetLineWidth(graphEq.eq_box.curLine_Thick);
                                g.SetStrokeColor(graphEq.eq_box.curLine_Color.ToCGColor());
                                g.StrokeLineSegments(lnPts.ToArray());
                            }
                                g.RestoreState();
                            g.SaveState();
                            }
                        }
                    }
                    else MyDebug.DPrint(sprintf("{0}{1} No graph points",indent,shape.namedPtr));
                    //Draw corners of table
                    Draw_AdjCornersPts(indent, g, shape, rect);
                    //Draw free draw of table
                    Draw_FreeDrawPts(indent, g, shape, rect);
                    break;
                }
                case MyBase.eDrawMode_Shape.eArc:
                case MyBase.eDrawMode_Shape.eArcCircle: {
                        MyPoint zero_pt = null, ninety_pt = null;
                        // The first fetch, on the shape's own rectangle with no offset, only
                        // supplies reference points: the zero and ninety directions, relative to
                        // the end of the third pair. Fewer than three pairs leaves both null for
                        // getArcAngles to judge.
                        MyArrayList<MyBase.PointPair> cursorSet = MyBase.getShapeLineIndicies(indent, shape, shape.myRect, null);
                        if (cursorSet != null) {

                            if (cursorSet.Count > 2) {
                                zero_pt = new MyPoint(cursorSet[0].pt1 - cursorSet[2].pt1);
                                ninety_pt = new MyPoint(cursorSet[1].pt1 - cursorSet[2].pt1);
                            }

                            if (MyBase.getArcAngles(indent,zero_pt, ninety_pt, out int fromPos, out int toPos)) {
                                g.SetLineCap(CGLineCap.Round);
                                // When the angles are accepted, the pairs are fetched again with
                                // the offset, and one path is drawn from the first pair's start
                                // through every pair's end point.
                                cursorSet = MyBase.getShapeLineIndicies(indent, shape, null, offset_pt);
                                if (cursorSet != null) {

                                    MyBase.PointPair pp0 = cursorSet .First();
                                    g.MoveTo(pp0.pt0.X, pp0.pt0.Y);

                                    foreach (MyBase.PointPair pp in cursorSet) {
                                        MyDebug.DPrint(sprintf("{0}Draw Arc via lines  {1} ---> {2}   pp.lineWidth: {3}    shape: {4}",
                                        indent, pp.pt0.ToString(), pp.pt1.ToString(), pp.lineWidth, shape.namedPtr));

                                        g.AddLineToPoint(pp.pt1.X, pp.pt1.Y);
                                    }
                                    // The path is replaced by its stroked outline before the
                                    // stroke, so what gets drawn is the outline of the polyline at
                                    // the current width.
                                    g.ReplacePathWithStrokedPath();
                                    g.DrawPath(CGPathDrawingMode.Stroke);

                                }
                            }
                        }
                        Draw_FreeDrawPts(indent, g, shape, rect);
                        break;
                }
                case MyBase.eDrawMode_Shape.eImage: {
                        // The image's Y works out to rect.H − rect.Y − rect.H, which is −rect.Y; a
                        // rectangle at Y 30 gives −30. Width and height are kept.
                        MyRectangle imgRect = new MyRectangle(rect.X, rect.H - rect.Y - rect.H, rect.W, rect.H);

                        MySystemImage sysMB = new MySystemImage(indent, "DrawImage", shape.theImage, imgRect, false);
                        MyColor color1  =null;
                        sysMB.myDrawMe(indent, g, ref color1, new MyLinkedList<MyBase.DoLast>(""));

                        Draw_FreeDrawPts(indent, g, shape, rect);
                        break;
                }
                case MyBase.eDrawMode_Shape.eProtractor: {

                        MyRectangle imgRect = new MyRectangle(rect.X, rect.H - rect.Y - rect.H, rect.W, rect.H);

                        // Same placement as eImage, but the picture is the shared protractor image
                        // rather than the shape's own.
                        MySystemImage sysMB = new MySystemImage(indent, "DrawImage", MyForms.ProtractorImage, imgRect, false);
                        MyColor color1 = null;
                        sysMB.myDrawMe(indent, g, ref color1, new MyLinkedList<MyBase.DoLast>(""));

                        Draw_FreeDrawPts(indent, g, shape, rect);
                        break;
                }

                case MyBase.eDrawMode_Shape.eRect:
                case MyBase.eDrawMode_Shape.eSquare:
                case MyBase.eDrawMode_Shape.eTri_R:
                case MyBase.eDrawMode_Shape.eTri_R3060:
                case MyBase.eDrawMode_Shape.eTri_Eq:
                case MyBase.eDrawMode_Shape.eTri_Adj:
                case MyBase.eDrawMode_Shape.eAngle_Adj:
                case MyBase.eDrawMode_Shape.eRect_Adj:
                case MyBase.eDrawMode_Shape.ePoly_Hex:
                case MyBase.eDrawMode_Shape.ePoly_Pent:
                case MyBase.eDrawMode_Shape.ePoly_Oct: {
                        // Polygon-type shapes get their outline pairs computed from the scaled,
                        // offset rectangle. All edges are stroked in one pass before the corner
                        // and free-draw overlays.
                        MyArrayList< MyBase.PointPair> cursorSet = MyBase.getShapeLineIndicies(indent, shape, rect,null);
                        if (cursorSet != null) {
                            foreach (MyBase.PointPair pp in cursorSet) {
                                MyPoint start_pt = new MyPoint(pp.pt0);
                                MyPoint end_pt = new MyPoint(pp.pt1);
                                if (APP.Debug_Paint_Verbose) MyDebug.DPrint(sprintf("{0}DrawLine {1} ---> {2}  rect: {3}   {4}",
                                    indent, pp.pt0.ToString(), pp.pt1.ToString(), rect.ToString(), shape.namedPtr));

                                //HACKTASTIC SKIA Y start here
                                int start_ptY0 = start_pt.Y - rect.Y;
                                start_pt.Y = start_ptY0 + rect.Y;
                                int end_ptY0 = end_pt.Y - rect.Y;
                                end_pt.Y = end_ptY0 + rect.Y;
                                CGPoint[] points = new CGPoint[] {
                                    start_pt.ToCGPoint(), end_pt.ToCGPoint(),
                                };
                                g.AddLines(points);
                            }
                            g.DrawPath(CGPathDrawingMode.Stroke);
                        }
                        Draw_AdjCornersPts(indent, g, shape, rect);
                        Draw_FreeDrawPts(indent, g, shape, rect);
                        break;
                }

                case MyBase.eDrawMode_Shape.eCircle:
                case MyBase.eDrawMode_Shape.eEllipse: {
                        // Circles and ellipses are stroked inside the rectangle, so a non-square
                        // rectangle gives an ellipse.
                        g.StrokeEllipseInRect(rect.cgRect());
                        Draw_FreeDrawPts(indent, g, shape, rect);
                        break;
                }
                case MyBase.eDrawMode_Shape.eUnitCircle: {
                        g.StrokeEllipseInRect(rect.cgRect());
                        MyArrayList<MyBase.PointPair> cursorSet = MyBase.getShapeLineIndicies(indent, shape, rect, null);
                        // Axis arrows come from pairs 0, 4, 8 and 12, so the list must hold at
                        // least 13 pairs. Each arrow is drawn at half the stroke width, with the
                        // head at the pair's second point.
                        Renderer_DrawArrow(indent, g, color, (int)(shape.StrokeWidth/2), cursorSet[0].pt0, cursorSet[0].pt1, MyBase.eEndType.end_arrow_0);
                        Renderer_DrawArrow(indent, g, color, (int)(shape.StrokeWidth / 2), cursorSet[4].pt0, cursorSet[4].pt1, MyBase.eEndType.end_arrow_0);
                        Renderer_DrawArrow(indent, g, color, (int)(shape.StrokeWidth / 2), cursorSet[8].pt0, cursorSet[8].pt1, MyBase.eEndType.end_arrow_0);
                        Renderer_DrawArrow(indent, g, color, (int)(shape.StrokeWidth / 2), cursorSet[12].pt0, cursorSet[12].pt1, MyBase.eEndType.end_arrow_0);
                        if (cursorSet != null) {
                            foreach (MyBase.PointPair pp in cursorSet) {
                                MyColor shape_color = color;
                                // Pairs default to half the shape's stroke width, unlike eLine
                                // which uses the full width; per-pair colour and width overrides
                                // work as in eLine.
                                nfloat lineW = (nfloat)(shape.StrokeWidth /2);
                                if (pp.color != null) shape_color = pp.color;           //HORIZ_DASHED (cursor dashed)
                                if (pp.lineWidth != 0)
                                {
                                    lineW = pp.lineWidth;                            //HORIZ_DASHED (cursor dashed)
                                    if (shape.isHashMark || shape.isHashMarkVert) shape_color = MyColors.Black;  //NOTICE: stupid hack so Horiz WB line are visible
                                }
                                g.SetStrokeColor(shape_color.ToCGColor());
                                g.SetLineWidth(lineW);

                                g.SetLineCap(CGLineCap.Round);
                                MyPoint start_pt = new MyPoint(pp.pt0);         //HACK HACK HACK - the color of the WB line should be set in  the proper routine!
                                MyPoint end_pt = new MyPoint(pp.pt1);           //HACK HACK HACK - the color of the WB line should be set in  the proper routine!
                                if (APP.Debug_Paint_Verbose) MyDebug.DPrint(sprintf("{0}DrawLine {1} ---> {2}  rect: {3}   {4}",
                                    indent, pp.pt0.ToString(), pp.pt1.ToString(), rect.ToString(), shape.namedPtr));
                                CGPoint[] points = new CGPoint[] {
                                start_pt.ToCGPoint(), end_pt.ToCGPoint(),
                                };
                                g.StrokeLineSegments(points);
                                if (APP.Debug_Paint_Verbose) MyDebug.DPrint(sprintf("{0}DrawLine  {1} ---> {2}   pp.lineWidth: {3}    shape: {4}",
                                    indent, pp.pt0.ToString(), pp.pt1.ToString(), pp.lineWidth, shape.namedPtr));
                            }
                        }
                        Draw_FreeDrawPts(indent, g, shape, rect);
                        break;
                }
                case MyBase.eDrawMode_Shape.ePoint: {
                        // A point is a disc filling the rectangle: it is stroked with the shape
                        // colour set above, then filled with the same colour.
                        g.SetFillColor(color.ToCGColor());
                        g.StrokeEllipseInRect(rect.cgRect());
                        g.FillEllipseInRect(rect.cgRect());
                        break;
                }
                case MyBase.eDrawMode_Shape.eFreeDraw: {
                        Draw_FreeDrawPts(indent, g, shape, rect);
                        break;
                }
                case MyBase.eDrawMode_Shape.eTextBox: {
                    break;
                }
                // Any shape kind without a case fails the assertion and draws nothing.
                default: {
                    MyDebug.DoAssert(false, "fixme: handle all drawn shapes, got: " + shape.myShape.ToString());
                    break;
                }

            }
            g.RestoreState();
        }

        /// <summary>
        /// Joins the shape's corner points, moved by the rectangle's location, into one polyline
        /// and strokes it with the context's current settings. A single point adds no segment.
        /// </summary>
        public static void Draw_AdjCornersPts(string indent,CGContext context, MyDrawnShape shape, MyRectangle rect) {
            MyPoint last_pt = null;
            MyArrayList<MyPoint> adj_pts = shape.getGridPoint_AdjCorners_List(indent);
            //paint
            if (adj_pts != null && adj_pts.Count > 0) {
                if (APP.Debug_Paint_Verbose) MyDebug.DPrint(sprintf("{0}have Corner pts",Dynamics.NamedPtr_rect(indent,shape)));
                foreach (MyPoint pt in adj_pts) {
                    MyPoint cur_pt = pt + rect.ToLoc();
                    if (last_pt != null) {
                        CGPoint[] points = new CGPoint[] { last_pt.ToCGPoint(), cur_pt.ToCGPoint(), };
                        context.AddLines(points);
                    }
                    last_pt = cur_pt;
                }
                context.DrawPath(CGPathDrawingMode.Stroke);
            }
        }
        /// <summary>
        /// Strokes the shape's free-draw strokes in their own colour and thickness, with round caps
        /// and the shape's dot or dash pattern (dashed is 2 on, 6 off here). None of this is saved,
        /// so these settings stay on the context for the caller.
        /// </summary>
        public static void Draw_FreeDrawPts(string indent, CGContext context, MyDrawnShape shape, MyRectangle rect) {
            MyPoint last_pt = null;
            context.SetLineCap(CGLineCap.Round);
            context.SetStrokeColor(shape.curFD_Color.ToCGColor());
            context.SetLineWidth((nfloat)shape.curFD_Thick);
            if (shape.isLine_Dotted) {
                nfloat[] dashes = { 2, 2 };
                context.SetLineDash(2, dashes);
            }
            else if (shape.isLine_Dashed) {
                nfloat[] dashes = { 2, 6 };
                context.SetLineDash(2, dashes);
            }
            MyArrayList<MyPoint> cursorSet = shape.getGridPoint_FreeDraw_List(indent);
            if (cursorSet != null && cursorSet.Count > 0) {

                if (APP.Debug_Paint_Verbose) MyDebug.DPrint(sprintf("{0}have FreeDraw pts", Dynamics.NamedPtr_rect(indent, shape)));
                foreach (MyPoint pt in cursorSet) {

                    // An invalid point breaks the line: the next valid point starts a new stroke.
                    // The points A, B, invalid, C, D draw only A–B and C–D.
                    if (pt.IsValid()) {
                        // Free-draw points are stored relative to the shape, so the rectangle's X
                        // and Y are added to place them.
                        MyPoint cur_pt = new MyPoint(pt.X + rect.X, pt.Y + rect.Y);
                        if (last_pt != null) {
                            CGPoint[] points = new CGPoint[] { last_pt.ToCGPoint(), cur_pt.ToCGPoint(), };
                            context.AddLines(points);
                        }
                        last_pt = cur_pt;      //we could check on these for points that are really far apart
                    }
                    else last_pt = null;
                }

                context.DrawPath(CGPathDrawingMode.Stroke);
            }
        }
        #endregion
    }
}
