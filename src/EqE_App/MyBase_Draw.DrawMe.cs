/*
 * Paints one element of the view tree into the graphics object `g` and returns the element's
 * drawing offset, or null when the element is not drawn at all. The method first rules out
 * elements that cannot or should not be drawn, then resolves the fill and font colors. Next it
 * chooses a highlight from an ordered chain of application-state tests, where the first match
 * wins, and paints the fill. After that it draws the element's own border and then a shape, a
 * glyph or a strike-through line. Highlight borders are not painted here; they are queued on the
 * caller's `draw_LastList`, which is also passed to `CheckDrawCursor`. Per-call timing fields are
 * reset at the start and reported at the end when performance testing is on.
 */
using System;
using System.Linq;

using DebugStuff;

namespace EqE_App
{
    public abstract partial class MyBase : MyUniveralBase
    {
        /// <summary>
        /// Returns null when nothing is drawn and the computed offset otherwise. Callers can
        /// therefore tell a skipped element from a drawn one. `backColorOverride` is not read in
        /// this body. `draw_LastList` collects the border work that is deferred.
        /// </summary>
        public MyPoint doMyDrawMe(string indent, object g, ref MyColor backColorOverride, MyLinkedList<MyBase.DoLast> draw_LastList)
        {

            MyBase inst = this as MyBase;

            // An element whose width and height are both exactly 500 is skipped; the debug text
            // labels such an element un-calculated. Returning null here also skips the offset
            // calculation further down.
            if (myW == 500 && myH == 500)
            {
                if (APP.Debug_Paint_Minimal) MyDebug.DPrint(Global.sprintf("{0}{1}  don't draw un-calc'd VS: ", indent, namedPtr_rect));
                return null;
            }

            if (Get_MyIsVisible() == false)
            {
                if (APP.Debug_Paint) MyDebug.DPrint(Global.sprintf("{0}{1}  Not visible, don't draw", indent, namedPtr_rect));
                return null;
            }
            // A page whose diagnostic object is marked as cascaded is skipped entirely. A page
            // with no diagnostic object carries on drawing.
            if (this is MyPage)
            {
                MyPageDiag pageDiag = (this as MyPage).Get_myPageDiag();
                if (pageDiag != null)
                {
                    if (pageDiag.isCascaded)
                    {
                        if (APP.Debug_Paint) MyDebug.DPrint(Global.sprintf("{0}{1}  isCascaded, don't draw", indent, namedPtr_rect));
                        return null;
                    }
                }
            }
            // The rectangle used for the fill, the element's own border and the debug outlines. It
            // is built from the copied location, the size, the current radius and the corner
            // selection of `myRect`.
            MyRectangle myUseRect = new MyRectangle(myLoc_Copy, mySize_RO, GetRadius(), myRect.WhichCorners);

            // These per-call timing fields are zeroed on every draw, so the performance print at
            // the end reports only this call. `drawDelta_phys_3` and `drawDelta_dprint` are not
            // reset here and keep accumulating across calls.
            drawDelta_phys_1 = 0;
            drawDelta_phys_2 = 0;
            drawDelta_rect_border = 0;
            drawDelta_rect_fill = 0;
            drawDelta_line = 0;
            drawDelta_glyph = 0;
            drawDelta_bitmap1 = 0;
            drawDelta_bitmap2 = 0;
            drawDelta_bitmap3 = 0;
            drawDelta_border = 0;

            long curTime = MyClk.CurrentRunTime();

            bool doDebugPrint = false;

            // Even with paint debugging on, offset-calculation tracing is enabled only for
            // elements whose name contains one of these three substrings. This keeps the output
            // small.
            if (APP.Debug_Paint)
            {
                if (namedPtr.Contains("_loginBut") || namedPtr.Contains("EqRow") || namedPtr.Contains("Sec_____1"))
                {
                    doDebugPrint = true;
                }
            }
            // The offset from logical to drawn position. It is applied to every render call below
            // and is the method's return value.
            MyPoint offset_pt = CalcLogical_LocOffset(indent, this, doDebugPrint);

            // When producing a PDF, resize buttons of all three kinds return their offset without
            // painting anything.
            if (APP.DoingPDF)
            {
                if (this is MyResizeButton || this is MyDrawingResizeBut || this is MyDrawingAutoRszBut)
                {
                    return offset_pt;
                }
            }

            bool had_back = false;
            // The style's back color is used when present; otherwise `fill_color` falls back to
            // `_myBackgroundColor` further down.
            MyColor backColor = Get_BackColor(out had_back);
            // Font color is resolved in order. It is the style color first, then the node's own
            // `_myFontColor`, then a default. The default is dimmed in the special edit mode when
            // the element belongs to an equation row.
            MyColor fontColor = Get_FontColor(indent);
            if (fontColor == null)
            {
                fontColor = (this as MyNode) != null ? (this as MyNode)._myFontColor : null;
                if (fontColor == null)
                {
                    if (APP.doSpecialEditMode_exceptCBs_and_Shifted && Get_myEqRow() != null)
                    {
                        fontColor = SysConst.kDef_Node_FontColor_Dim;
                    }
                    else
                    {
                        fontColor = SysConst.kDef_Node_FontColor;
                    }
                }
            }

            if (APP.Debug_Paint_Verbose) MyDebug.DPrint(Global.sprintf("{0} {1} fromStyle_back: {2}", indent, Dynamics.NamedPtr(this), backColor != null ? backColor.ToString() : null));

            bool special__CB_highlight = false;

            MyColor highlight_fill_color = null;
            MyColor highlight_border_color = null;
            bool if_highlight_fill = false;
            bool if_highlight_border = false;
            bool if_borderAll = false;
            bool if_borderTopOnly = false;
            bool if_borderBottomOnly = false;

            // An image element draws its bitmap at the offset before the fill and highlight logic
            // runs. Without a loaded image only a debug message is emitted and drawing continues.
            if (this is MySystemImage)
            {
                if (APP.Debug_Paint) MyDebug.DPrint(Global.sprintf("{0}{1}  Draw the picture in the bitmap       offset_pt: {2}", indent, namedPtr, offset_pt.ToString()));
                if ((this as MySystemImage).theImage != null)
                {
                    if (APP.Debug_Paint) MyDebug.DPrint(Global.sprintf("{0}  Have a valid image", indent));

                    MyPhysicalView.Renderer_DrawBitmap(indent, g, ((MySystemImage)this).theImage, new MyPoint(offset_pt), Get_myView_Stk(), this as MySystemImage);

                    if (APP.Debug_Paint_TestLines)
                    {
                        MyDebug.DPrint_Output(Global.sprintf("{0} {1} Draw test Green line 3    {2}", indent, this != null ? namedPtr : null, myRect.ToString()));
                        MyPhysicalView.Renderer_DrawLine(indent, g, MyColors.Green, 3, myRect.BottomLeft, myRect.TopRight);
                    }

                }
                else
                {
                    MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}  Do not have a valid image yet", indent));
                }
            }
            bool had_background = true;
            bool isSpecialButton = false;
            MyRectangle specialRect = null;
            bool isSpecialGrey = false;
            if (this is MyView_Stk)
            {
                had_background = !((MyView_Stk)this).isClearBackground;
            }
            // Style back color takes precedence over the element's background color.
            MyColor fill_color = backColor != null ? backColor : _myBackgroundColor;
            had_background = true;

            // The highlight chain runs in this order: pressed key, chosen key, text box, tooltip,
            // and then a nested set of tests. Only the first matching branch sets the highlight
            // flags and colors.
            if (APP.isHighlightedKey(indent, this))
            {
                highlight_fill_color = SysConst.kDef_Key_Pressed_BackColor;
                if_highlight_fill = true;
                // A highlighted key counts as a special button, which on a phone gets a scaled
                // fill rectangle. Elements tied to a move, right-click or left-click button are
                // excluded from this.
                isSpecialButton = true;
                if (Get_myVM_MoveButton() != null) isSpecialButton = false;
                if (Get_myVM_RightClkButton() != null) isSpecialButton = false;
                if (Get_myVM_LeftClkButton() != null) isSpecialButton = false;
                if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
            }
            else if (APP.isChosenKey(indent, this))
            {
                // A chosen key gets both a pressed-color fill and a full border of the same color.
                highlight_fill_color = SysConst.kDef_Key_Pressed_BackColor;
                if_highlight_border = true;

                if_borderAll = true;
                highlight_border_color = SysConst.kDef_Key_Pressed_BackColor;
                if_highlight_fill = true;
                if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
            }
            else if (APP.isHighlightedTextBox(indent, this))
            {
                if_highlight_fill = true;
                // A highlighted text box fills with its own background color. The highlight only
                // repaints that color; it does not change it.
                highlight_fill_color = _myBackgroundColor;
                if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
            }
            else if (APP.isHighlighted_ToolTip(indent, this, out bool toolTipHighlighted, out bool toolTipFontHighlighted))
            {
                // Font highlighting adds a black border. No border side flag is set, so the border
                // is queued as top and bottom.
                if (toolTipFontHighlighted)
                {
                    if_highlight_border = true;
                    if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0} is highlighted ", Dynamics.NamedPtr(indent, this)));
                    highlight_border_color = MyColors.Black;
                }
                if (toolTipHighlighted)
                {
                    highlight_fill_color = MyColors.ConnectedBack;
                }
                // The fill flag is always set for a tooltip highlight. A fill is painted only when
                // `toolTipHighlighted` supplied `ConnectedBack`, because the fill step needs a
                // non-null `highlight_fill_color`.
                if_highlight_fill = true;
                if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
            }
            else if (APP.Selected_Cell != this || APP.Selected_Cell.isBalanceCell)
            {
                // A highlighted equation-row comment suppresses every highlight below it.
                if (!APP.isHighlightedEqRowCmt(indent, this, out _))
                {
                    if (APP.isHighlightedStack(indent, this))
                    {
                        bool did_not_highlight = false;
                        // A highlighted stack inside a text-box drawn shape is not highlighted.
                        // The other two branches are a pressed-stack color for non-text-fields and
                        // the existing fill color for text fields.
                        if (_myParent is MyDrawnShape && (_myParent as MyDrawnShape).myShape == eDrawMode_Shape.eTextBox)
                        {
                            did_not_highlight = true;
                            if (APP.ActiveNode != null)
                            {
                                MyPoint tmpPt = CalcLoc_nested(indent, APP.ActiveNode);
                                if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0} not highlighted Not in Drawing       active node: {1}", Dynamics.NamedPtr_rect(indent, this), tmpPt != null ? tmpPt.ToString() : null));
                            }
                            else
                            {
                                if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0} not highlighted Not in Drawing", Dynamics.NamedPtr_rect(indent, this)));
                            }
                        }
                        else if (this as MyTextField == null)
                        {
                            highlight_fill_color = SysConst.kDef_Stk_Pressed_BackColor;
                        }
                        else
                        {
                            highlight_fill_color = fill_color;
                        }
                        if (did_not_highlight == false)
                        {
                            if_highlight_fill = true;
                            if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
                        }
                    }
                    else if (APP.isHighlighted(this))
                    {
                        bool highlight_node = false;
                        // `highlight_node` becomes true only when the selected cell is a right
                        // cell with both a row note and a row button, and the active node has a
                        // row note.
                        if (APP.Selected_Cell != null && APP.Selected_Cell.isRightCell)
                        {
                            if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0} is highlighted: rightCell ", Dynamics.NamedPtr(indent, this)));
                            MyRowNote rowNote = APP.Selected_Cell.GetChild_myRowNote();
                            MyRowButton rowBut = APP.Selected_Cell.GetChild_myRowButton();
                            if (rowNote != null && rowBut != null && APP.ActiveNode != null && APP.ActiveNode.Get_myRowNote() != null)
                            {
                                if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0} is highlighted: Row Note", Dynamics.NamedPtr(indent, this)));
                                highlight_node = true;
                            }
                        }
                        // The selected-row border is queued only when no cell is selected. For
                        // example, with `Selected_Cell` null, a highlighted element gets a full
                        // border in `Selected_RowBorder_Color`.
                        if (highlight_node == false && APP.Selected_Cell == null)
                        {
                            if_highlight_border = true;
                            if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0} is highlighted ", Dynamics.NamedPtr(indent, this)));
                            if_borderAll = true;
                            highlight_border_color = SysConst.Selected_RowBorder_Color;
                            if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
                        }
                    }
                    else if (APP.isHighlightedButton(indent, this, out _, out bool hasFocus))
                    {
                        // A highlighted button always gets a light grey full border. Only a
                        // focused button also gets the pressed fill.
                        if (hasFocus)
                        {
                            highlight_fill_color = SysConst.kDef_Key_Pressed_BackColor;
                            if_highlight_fill = true;
                        }
                        if_borderAll = true;
                        highlight_border_color = MyColors.LightGrey;
                        if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
                    }
                    else if (APP.isButtonHoldHighlightedList(this))
                    {
                        highlight_fill_color = SysConst.kDef_Key_Pressed_BackColor;
                        if_highlight_fill = true;
                        if_borderAll = true;
                        highlight_border_color = MyColors.DarkGray;
                        if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
                    }
                    else if (this is MyView_Stk)
                    {
                        // A stack that represents a menu item gets a dark gray full border while
                        // the menu dialog reports that item as highlighted.
                        MyMenuItem mni = ((MyView_Stk)inst).Get_myMenuItem();
                        if (mni != null)
                        {
                            if (MyMenuDialog.isHighlightedItem(mni))
                            {
                                if_highlight_border = true;
                                if_borderAll = true;
                                highlight_border_color = MyColors.DarkGray;
                                if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
                            }
                        }
                    }
                    else if (this is MyRowStk)
                    {
                        MyRowStk myRowStk = (MyRowStk)this;
                        MyForms.MyControl_ListView myLV = myRowStk.myListView;
                        if (myLV != null)
                        {
                            // No list-row highlight is applied while the list is panning.
                            if (!myLV.List_Panning)
                            {
                                // The row gets a black full border when it appears in the list's
                                // multi-row selection. The loop stops at the first match.
                                MyRowStk[] multi_row_select = myLV.multiRowSelect.ToArray();
                                MyBase[] temp = multi_row_select;
                                if (APP.isValid(temp))
                                {
                                    for (int i = 0; i < multi_row_select.Length; i++)
                                    {
                                        if (multi_row_select[i] == myRowStk)
                                        {
                                            if_borderAll = true;
                                            highlight_border_color = MyColors.Black;
                                            if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
                                            break;
                                        }
                                    }
                                }
                                // For the row the pointer went down on, `fill_color` itself is
                                // replaced rather than `highlight_fill_color`. The base fill below
                                // is therefore painted in the selected color.
                                if (myLV.DownOnListRowStk == myRowStk)
                                {
                                    fill_color = SysConst.kDef_ListRow_BackColor_selected;
                                    if_highlight_fill = true;
                                    if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
                                }
                                // In a picker form, the picker's current row gets a `GhostWhite1`
                                // border. In any other list, the list's selected row gets the
                                // selected-row fill instead.
                                if (myLV.myForm != null && myLV.myForm is MyForms.Form_Picker)
                                {
                                    MyFilePicker myPicker = APP.getFilePicker(indent);
                                    if (myPicker != null)
                                    {
                                        if (myRowStk.myRow == myPicker.getCurrentRowFromList(indent))
                                        {
                                            if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));

                                            if_borderAll = true;
                                            highlight_border_color = MyColors.GhostWhite1;
                                        }
                                    }
                                }
                                else if (myLV.List_SelectedRow == myRowStk.myRow)
                                {
                                    if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0}color: {1}          is highlighted ", Dynamics.NamedPtr_rect(indent, this), fill_color != null ? fill_color.ToString() : null));
                                    highlight_fill_color = SysConst.kDef_ListRow_BackColor_selected;
                                    if_highlight_fill = true;
                                }
                            }
                        }
                    }
                }
            }
            if (special__CB_highlight == false)
            {
                if (had_background || if_highlight_fill)
                {
                    // The fill step runs when there is a visible base fill or any highlight fill
                    // color. `&&` binds tighter than `||`, so a Clear or null base color still
                    // enters when a highlight color exists.
                    if (fill_color != null && !fill_color.Equals(MyColors.Clear) || highlight_fill_color != null)
                    {
                        MyRectangle useRect_fill = myUseRect;
                        // On a phone, a special button's fill rectangle is resized by
                        // `scaleForTargetHighlight`.
                        if (APP.isPhone)
                        {
                            if (isSpecialButton)
                            {
                                useRect_fill = scaleForTargetHighlight(useRect_fill);
                            }
                        }
                        long start_fill = MyClk.CurrentRunTime();

                        // Round elements take a radius of half the height. For example, H = 30
                        // gives radius 15, so the short ends become full semicircles.
                        if (isRound)
                        {
                            useRect_fill.Radius = useRect_fill.H / 2;
                        }
                        // In a PDF with line drawing skipped, the single-equation back color is
                        // swapped for white. This happens before the base fill is painted.
                        if (APP.SkipDrawLines && APP.DoingPDF)
                        {
                            if (fill_color != null && fill_color.Equals(SysConst.kDef_SingleEq_BackColor))
                            {
                                fill_color = MyColors.White;
                            }

                        }
                        if (had_background && fill_color != null && !fill_color.Equals(MyColors.Clear))
                        {

                            MyPhysicalView.Renderer_DrawRect(indent, g, useRect_fill, fill_color, null, _myGradientDirection, this, new MyPoint(offset_pt));

                        }
                        // The highlight fill is painted after the base fill, so it covers the base
                        // color in the same rectangle.
                        if (if_highlight_fill && highlight_fill_color != null)
                        {
                            if (specialRect != null) useRect_fill = specialRect;

                            if (APP.Debug_Highlights || APP.Debug_Paint_Minimal) MyDebug.DPrint(Global.sprintf("{0} is highlighted filled: {1}", Dynamics.NamedPtr(indent, this), namedPtr));
                            MyPhysicalView.Renderer_DrawRect(indent, g, useRect_fill, highlight_fill_color, null, _myGradientDirection, this, new MyPoint(offset_pt));
                        }
                        // The time covers both fills and is reported as "fill" in the performance
                        // print.
                        drawDelta_rect_fill = MyClk.CurrentRunTime() - start_fill;
                    }

                }
                // Highlight borders are queued on `draw_LastList` as `DoLast` entries rather than
                // painted here. The variants are tried in this order: all sides, top only, bottom
                // only, and otherwise top and bottom.
                if (if_highlight_border || if_borderAll)
                {
                    if (if_borderAll)
                    {
                        Add_draw_last(indent, draw_LastList, new MyBase.DoLast(this, DoLast.eDoLast.eBorderAll, highlight_border_color, null));
                    }
                    else if (if_borderTopOnly)
                    {
                        Add_draw_last(indent, draw_LastList, new MyBase.DoLast(this, DoLast.eDoLast.eBorderTop, highlight_border_color, null));
                    }
                    else if (if_borderBottomOnly)
                    {
                        if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0} Border is highlighted: bottomOnly ", Dynamics.NamedPtr(indent, this)));
                        Add_draw_last(indent, draw_LastList, new MyBase.DoLast(this, DoLast.eDoLast.eBorderBottom, highlight_border_color, null));
                    }
                    else
                    {
                        if (APP.Debug_Highlights) MyDebug.DPrint(Global.sprintf("{0} Border is highlighted: top bottom ", Dynamics.NamedPtr(indent, this)));
                        Add_draw_last(indent, draw_LastList, new MyBase.DoLast(this, DoLast.eDoLast.eBorderTopBottom, highlight_border_color, null));
                    }
                }
            }



            // The element's own configured border is painted immediately whenever it has a
            // non-zero width and a color. This is independent of any highlight.
            if (_myBorderLineWidth != 0 && _myBorderColor != null)
            {
                MyColor myBorderColor = _myBorderColor;
                MyPhysicalView.Renderer_DrawBorder(indent, g, myUseRect, myBorderColor, _myBorderLineWidth, _myBorderType, this, new MyPoint(offset_pt));
            }

            // A drawing container gets no shape or glyph here. Its fill and borders above still
            // apply.
            if (!(this is MyDrawing))
            {
                if (this is MyDrawnShape)
                {
                    if (APP.Debug_Paint) MyDebug.DPrint(Global.sprintf("{0}    offset_pt: {1}      {2}", indent, offset_pt.ToString(), namedPtr));
                    MyDrawnShape shape = this as MyDrawnShape;
                    MyPoint use_offset_pt = offset_pt;
                    // A hash mark reuses the offset its parent shape saved when that parent was
                    // drawn, so the parent must be drawn first in the pass. Every other shape
                    // saves its own offset for its children.
                    if ((shape.isHashMark || shape.isHashMarkVert) && shape._myParent != null)
                    {
                        use_offset_pt = (shape._myParent as MyDrawnShape).savedOffset_pt;
                    }
                    else
                    {
                        shape.savedOffset_pt = offset_pt;
                    }
                    // Both opaque black and fully transparent black strokes become
                    // `MyColors.Black`. A highlight border color then overrides the stroke
                    // entirely.
                    MyColor strokeColor = shape.StrokeColor;
                    if (strokeColor.A == byte.MaxValue && strokeColor.R == 0 && strokeColor.G == 0 && strokeColor.B == 0)
                    {
                        strokeColor = MyColors.Black;
                    }
                    if (strokeColor.A == 0 && strokeColor.R == 0 && strokeColor.G == 0 && strokeColor.B == 0)
                    {
                        strokeColor = MyColors.Black;
                    }
                    if (highlight_border_color != null)
                    {
                        strokeColor = highlight_border_color;
                    }
                    MyPhysicalView.Renderer_DrawShape(indent, g, myUseRect, shape, use_offset_pt, strokeColor);
                    // An arc circle also gets a dashed red line of width 2. It runs from the
                    // shape's center to its first adjusted corner grid point, which is made
                    // absolute by adding the rect location. Both ends are shifted right by
                    // `kDef_DrawingMoveCursorSize`. `First()` needs that list to be non-empty.
                    if (shape.myShape == eDrawMode_Shape.eArcCircle)
                    {
                        MyPoint line1Pt1 = shape.myRect.Center;
                        line1Pt1.X += SysConst.kDef_DrawingMoveCursorSize;
                        MyPoint line1Pt2 = shape.gridPoint_AdjCorners_List.First().myPt(shape.myRect.W, shape.myRect.H);
                        line1Pt2 += shape.myRect.loc;
                        line1Pt2.X += SysConst.kDef_DrawingMoveCursorSize;
                        bool _dash = true;
                        MyPhysicalView.Renderer_DrawLine(indent, g, MyColors.Red, 2, line1Pt1, line1Pt2, _dash);
                    }
                    // In box-debug or grid-debug mode each shape gets a 1-pixel red outline at its
                    // shape offset. Grid shapes are also logged.
                    if (APP.draw_every_box || APP.Debug_Grid)
                    {
                        if (this as MyDrawnShape != null)
                        {
                            if ((this as MyDrawnShape).isGrid)
                            {
                                MyDebug.DPrint(Global.sprintf("{0} shape: {1}   ", indent, shape.namedPtr_rect));
                            }
                        }
                        MyPhysicalView.Renderer_DrawBorder(indent, g, myUseRect, MyColors.Red, 1, eBorderType.All, this, use_offset_pt);
                    }
                }
                else if (this is MyNode)
                {
                    MyNode myNode = this as MyNode;
                    if (myNode.myUChar != null)
                    {
                        string str = myNode.myUChar;
                        MyTextField myTextField = myNode.Get_myTextField();
                        // A starred text field shows one asterisk per character after trimming
                        // spaces. For example, " abc " becomes "***". An all-space value becomes a
                        // single space, so something is still drawn.
                        if (myTextField != null && myTextField.isStarred)
                        {
                            str = str.Trim(' ');
                            int len = str.Length;
                            str = "";
                            if (len != 0)
                            {
                                for (; len > 0; len--)
                                {
                                    str += "*";
                                }
                            }
                            else
                            {
                                str = " ";
                            }
                        }
                        // The glyph is drawn unless this node is the active node and still holds
                        // the empty-box code.
                        if (this != APP.ActiveNode || !myNode.myUChar.Equals(Entity.EmptyBox.getUCode()))
                        {
                            MyRectangle myUseRect_RO = myRect_RO;
                            if (isSpecialGrey)
                            {
                                myUseRect_RO = scaleForTargetHighlight(myUseRect_RO);
                            }
                            MyPoint use_offset_pt = new MyPoint(offset_pt);
                            MyDrawnShape drw = Get_myDrawnShape();
                            MyDrawing drn = Get_myDrawing();
                            if (drw != null && drn != null)
                            {
                                // A hash-mark node is placed from the parent shape's saved offset
                                // plus the start point of its line, then moved left by the mark's
                                // width. A horizontal hash mark is also moved up by
                                // `kHashLineLength` times `grid_Spacing` divided by 3.
                                if (drw.isHashMark || drw.isHashMarkVert)
                                {
                                    MyPhysicalView.myDrawMe_CalcLineLoc(indent, drw, out MyPoint sPt, out _);
                                    use_offset_pt = new MyPoint((drw._myParent as MyDrawnShape).savedOffset_pt);
                                    if (APP.Debug_Paint_Verbose) MyDebug.DPrint(Global.sprintf("{0}use_offset_pt: {1}      {2}", indent, use_offset_pt.ToString(), namedPtr));
                                    use_offset_pt += sPt;
                                    if (APP.Debug_Paint_Verbose) MyDebug.DPrint(Global.sprintf("{0}use_offset_pt: {1} shape.myW  {2}    {3}", indent, use_offset_pt.ToString(), drw.myW, namedPtr));
                                    if (drw.isHashMarkVert)
                                    {
                                        use_offset_pt = new MyPoint(use_offset_pt.X - drw.myW, use_offset_pt.Y);
                                    }
                                    else if (drw.isHashMark)
                                    {
                                        use_offset_pt = new MyPoint(use_offset_pt.X - drw.myW, use_offset_pt.Y - MyDrawnShape.kHashLineLength * drn.grid_Spacing / 3);
                                    }
                                    if (APP.Debug_Paint_Verbose) MyDebug.DPrint(Global.sprintf("{0}use_offset_pt: {1}      {2}", indent, use_offset_pt.ToString(), namedPtr));
                                }
                            }
                            long debugTime2 = MyClk.CurrentRunTime();
                            // The offset is added into the glyph rectangle here. From this point
                            // the rectangle already carries the final position.
                            MyRectangle useRect = new MyRectangle(myUseRect_RO.X + use_offset_pt.X, myUseRect_RO.Y + use_offset_pt.Y, myUseRect_RO.W, myUseRect_RO.H);
                            use_offset_pt = new MyPoint(0, 0);

                            bool do_draw = true;

                            // With line drawing skipped, an empty box is hidden when it has a
                            // comment. It is also hidden when it sits in a left, right or balance
                            // cell without a row note. In a PDF it is always hidden.
                            if (isEmptyBox && APP.SkipDrawLines)
                            {
                                if (Get_myComment() != null)
                                {
                                    do_draw = false;
                                }
                                else
                                {
                                    MyCell myCell = Get_myCell();
                                    if (myCell != null)
                                    {
                                        if (Get_myRowNote() == null)
                                        {
                                            if (myCell.isLeftCell || myCell.isRightCell || myCell.isBalanceCell)
                                            {
                                                do_draw = false;
                                            }
                                        }
                                    }
                                }
                                if (APP.DoingPDF)
                                {
                                    do_draw = false;
                                }
                            }
                            if (do_draw)
                            {
                                MyPhysicalView.Renderer_DrawGlyph(indent, g, useRect, str, fontColor, (MyNode)this);
                            }
                            if (APP.Debug_Paint_TestLines)
                            {
                                MyDebug.DPrint(Global.sprintf("{0} {1} Draw test Yellow line 1   useRect: {2}", indent, this != null ? namedPtr : null, useRect.ToString()));
                                MyPhysicalView.Renderer_DrawLine(indent, g, MyColors.Yellow, 1, useRect.BottomLeft, useRect.TopRight);
                            }
                            // Glyph timing covers the offset adjustment, the drawing and the test
                            // line.
                            drawDelta_glyph = MyClk.CurrentRunTime() - debugTime2;
                        }
                    }

                }
            }
            // A deleted element is struck through with a line at least 1 wide in the deleted-line
            // color, unless `no_redLineDelete` is set. The line runs from (0,50) to (100,50), or
            // from (20,20) to (80,80) for the plus and minus entities.
            if (isDeleted == true && no_redLineDelete == false)
            {
                MyPoint_Rel pt1_Rel = new MyPoint_Rel(0, 50);
                MyPoint_Rel pt2_Rel = new MyPoint_Rel(100, 50);
                if (isEntity(Entity.minus) || isEntity(Entity.Minus) || isEntity(Entity.Plus) || isEntity(Entity.plus))
                {
                    pt1_Rel = new MyPoint_Rel(20, 20);
                    pt2_Rel = new MyPoint_Rel(80, 80);
                }
                MyPhysicalView.Renderer_DrawLine(indent, g, myUseRect, new MyDrawnShape(indent, this, pt1_Rel, pt2_Rel, Math.Max(1, SysConst.kDef_LineWidth_Deleted), SysConst.kDef_LineColor_Deleted), offset_pt, SysConst.kDef_LineColor_Deleted, false);
            }

            if (this is MyNode)
            {
                // Debug outlines use `nodeBoxColor` and `draw_every_box_node` for nodes, and
                // `stackBoxColor` and `draw_every_box` for everything else. Ellipse elements are
                // skipped. The node branch also calls `setBorderType` on the node on every draw.
                if (APP.draw_every_box_node)
                {
                    setBorderType(eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);
                    MyColor myBorderColor = APP.nodeBoxColor;
                    if (isEclipse == false)
                    {
                        long start = MyClk.CurrentRunTime();
                        MyPhysicalView.Renderer_DrawBorder(indent, g, myUseRect, myBorderColor, 1, eBorderType.All, this, offset_pt);
                        drawDelta_border = MyClk.CurrentRunTime() - start;
                    }
                }
            }
            else
            {
                if (APP.draw_every_box)
                {
                    MyColor myBorderColor = APP.stackBoxColor;
                    if (isEclipse == false)
                    {
                        long start = MyClk.CurrentRunTime();
                        MyPhysicalView.Renderer_DrawBorder(indent, g, myUseRect, myBorderColor, 1, eBorderType.All, this, offset_pt);
                        drawDelta_border = MyClk.CurrentRunTime() - start;
                    }

                }
            }
            // Cursor drawing receives the same deferred list as the highlight borders.
            CheckDrawCursor(indent, g, draw_LastList);

            // Prints this call's timings, then adds the two physical-draw times to the running
            // `drawDelta_phys_3` total. The time spent printing is added to `drawDelta_dprint`, so
            // the debug cost can be separated from the draw cost.
            if (APP.Debug_PerformanceTesting)
            {
                long start_dprint = MyClk.CurrentRunTime();
                string my_indent = indent + Dynamics.NamedPtr(this);
                MyDebug.DPrint(Global.sprintf("{0,-90} total: {1}    fill: {2}   glyph: {3}   bitmap1: {4}   bitmap2: {5}       phys_1: {6}    phys_2: {7}     method execution time", my_indent, MyClk.calcDeltaTime_ticks(curTime), MyClk.myFormatedTime_ticks(drawDelta_rect_fill), MyClk.myFormatedTime_ticks(drawDelta_glyph), MyClk.myFormatedTime_ticks(drawDelta_bitmap1), MyClk.myFormatedTime_ticks(drawDelta_bitmap2), MyClk.myFormatedTime_ticks(drawDelta_phys_1), MyClk.myFormatedTime_ticks(drawDelta_phys_2)));
                drawDelta_phys_3 += drawDelta_phys_1;
                drawDelta_phys_3 += drawDelta_phys_2;
                drawDelta_dprint += MyClk.CurrentRunTime() - start_dprint;
            }
            return offset_pt;
        }
    }
}
