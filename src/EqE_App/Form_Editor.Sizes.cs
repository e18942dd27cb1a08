/*
 * Lays out the equation editor form and supplies its hover help. InitDiag sizes the form to the
 * main window and calls CalcFormSizes. CalcFormSizes caches the long and short sides in Previous_W
 * and Previous_H and does no work while they are unchanged. OnResize only stretches the editor
 * view's rows to the long side. getContentsEditButtons enables or disables edit buttons from the
 * top page's file state, and doEquationToolTips picks text for the element under the hover point.
 * getNextKeyboard cycles to the next keyboard enabled in settings, and getKeyboardName labels
 * indices for the log.
 */
using static DebugStuff.MyDebug;
using DebugStuff;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using TMA_Cloud;
using static EqE_App.MyForms;
using ToolTip_Contents = EqE_App.MyButtonTip.ToolTip_Contents;
namespace EqE_App
{
    public partial class MyForms
    {


        public partial class Form_Editor : MyFormType
        {
            #region Buttons and ToolTips
            /// <summary>
            /// Builds tooltip contents for an edit button from the file shown on the topmost page.
            /// The button starts enabled. It stays enabled if there is no topmost page or that page
            /// has no file. getTips only controls whether text is filled in; the disabled flag and
            /// colour are set either way, so callers can ask for state alone.
            /// </summary>
            public static MyButtonTip.ToolTip_Contents getContentsEditButtons(string indent,
                MyControl_Button button, bool getTips)
            {
                // Seeds the contents with the button's own tooltips; the remaining slots start
                // null and are filled below only in the cases that need them.
                ToolTip_Contents contents = new MyButtonTip.ToolTip_Contents(indent, button, button.myToolTips, null, null, null, null, null, null, null);
                contents.disabled = false;
                bool debug_on = false;

                MyPageDiag topmostPageDiag = APP.getTopmostPageDiag();
                if (topmostPageDiag == null)
                {
                    return contents;
                }
                MyFileInfo fileInfo = topmostPageDiag.fileInfo;
                if (fileInfo == null)
                {
                    return contents;
                }

                // Each file flag is read once up front, so the branches below test plain locals
                // rather than calling into fileInfo again.
                bool fileInfo_readOnly = fileInfo.isReadOnly("");
                bool fileInfo_sharefile_dir = fileInfo.isInShareFileDir;
                bool fileInfo_groupfile_dir = fileInfo.isInGroupDir();
                bool fileInfo_root_dir = fileInfo.is_Root_Dir;
                bool fileInfo_shared = fileInfo.isShared;
                // Ownership is a plain comparison of the owner name with the current login's user
                // name.
                bool fileInfo_my_file = fileInfo.Owner == MyCntx.Current_Login.UserName;
                bool imEditing = true;

                if (debug_on) DPrint($"{indent} {button.NamedPtr}    filename      {fileInfo.FileName} ");
                if (debug_on) DPrint($"{indent} {button.NamedPtr}    readOnly      {fileInfo_readOnly} ");
                if (debug_on) DPrint($"{indent} {button.NamedPtr}    sharefile_dir {fileInfo_sharefile_dir} ");
                if (debug_on) DPrint($"{indent} {button.NamedPtr}    groupfile_dir {fileInfo_groupfile_dir} ");
                if (debug_on) DPrint($"{indent} {button.NamedPtr}    root_dir      {fileInfo_root_dir} ");
                if (debug_on) DPrint($"{indent} {button.NamedPtr}    shared        {fileInfo_shared} ");
                if (debug_on) DPrint($"{indent} {button.NamedPtr}    my_file       {fileInfo_my_file} ");

                // Someone else holds the file only when EditedBy is valid and names a different
                // user; an empty or invalid EditedBy leaves imEditing true.
                if (APP.isValid(topmostPageDiag.fileInfo.EditedBy) && topmostPageDiag.fileInfo.EditedBy != MyCntx.Current_Login.UserName)
                {
                    imEditing = false;
                }


                String ste_Name = topmostPageDiag.fileInfo.FileName;

                /* ====================================================================================================
~ * Is being shared 
~ */
                if (fileInfo_sharefile_dir)
                {
                    // The current user holds the edit, so the button stays enabled and the tip
                    // explains how to give the privilege back.
                    if (imEditing)
                    {
                        if (getTips) contents.strs_1 = createToolTips(ste_Name + " is being shared by " + topmostPageDiag.fileInfo.Owner, "Currently edited by me. ");

                        if (getTips) contents.stack_1 = MyForms.setTxt_Icons_MyStk(indent, "  To return our edit privilege, click [ ", Entity.EditOff_lg, " ]");
                    }
                    else
                    {

                        // Another user holds the edit, so the button is greyed and disabled, and
                        // the tip names the current editor and how to request the privilege.
                        contents.color = SysConst.kDef_Button_Disabled_FontColor;
                        contents.disabled = true;
                        if (getTips) contents.strs_1 = createToolTips("Disabled: ", ste_Name + " is being shared by " + topmostPageDiag.fileInfo.Owner, "Currently edited by: " + topmostPageDiag.fileInfo.EditedBy + " ");

                        if (getTips) contents.stack_1 = MyForms.setTxt_Icons_MyStk(indent, "  To request edit privilege, click [ ", Entity.EditReq_lg, " ]");
                    }
                }
                else if (fileInfo_readOnly)
                {
                    // Outside the share directory, a read-only file disables the button whatever
                    // the ownership.
                    contents.color = SysConst.kDef_Button_Disabled_FontColor;
                    contents.disabled = true;
                    if (getTips) contents.strs_1 = createToolTips("Disabled: ", ste_Name + " is read only and owned by ", topmostPageDiag.fileInfo.Owner);
                }
                /* ====================================================================================================
~   * Is Mine 
~   */
                else if (fileInfo_my_file)
                {
                    // Owned files only get text when they are shared; an owned, unshared file
                    // returns the enabled default with no text.
                    if (fileInfo_shared)
                    {
                        if (getTips) contents.strs_1 = createToolTips(ste_Name + " is owned by me and is being shared.");
                        if (getTips) contents.stack_1 = MyForms.setTxt_Icons_MyStk(indent, "  Setting the [ ", Entity.ShareFileNot, " ] will disable sharing for this file.");
                    }
                }

                if (debug_on) DPrint($"{indent} {button.NamedPtr}     {fileInfo.FileName}     returns    {(contents.disabled ? "Is Disabled" : "")}  ");
                return contents;
            }

            /// <summary>
            /// Shows a tooltip for the editor element under the last hover point. It finds the
            /// topmost base there, reduces it to the first text-bearing element it belongs to, then
            /// picks the text by that element's type. Each branch that shows a tip also refreshes
            /// the view so the tip is drawn.
            /// </summary>
            public static void doEquationToolTips(string indent, MyView_Stk myVS, MyPoint lastHoverPt)
            {
                MyPoint origin = new MyPoint();
                MyBase foundTopMostBase = myVS.FindTopMost_myBase(indent, lastHoverPt, ref origin, out ShapeCursor foundTopMostKind, false, false);

                // Nothing under the pointer means there is nothing to explain, so no tooltip is
                // shown.
                if (foundTopMostBase == null)
                {
                    if (APP.Debug_Hover) DPrint($"{indent}{_this_.NamedPtr}   topMostBase is null");
                    return;
                }

                if (APP.Debug_Hover) DPrint($"{indent}{_this_.NamedPtr}   lastHoverPt {lastHoverPt.ToString()}   topMostBase: {foundTopMostBase?.namedPtr}");

                MyStack foundTopMostText = null;
                // The lookups run in a fixed order: row stack, diagram button, equation label, row
                // button, row note, cell. The first non-null result wins, so reordering them
                // changes which tip a nested element gets.
                if (foundTopMostText == null) { foundTopMostText = foundTopMostBase.Get_myRowStk(false); }
                if (foundTopMostText == null) { foundTopMostText = foundTopMostBase.Get_myDiagButton(false); }
                if (foundTopMostText == null) { foundTopMostText = foundTopMostBase.Get_myEqLabel(false); }
                if (foundTopMostText == null) { foundTopMostText = foundTopMostBase.Get_myRowButton(false); }
                if (foundTopMostText == null) { foundTopMostText = foundTopMostBase.Get_myRowNote(false); }
                if (foundTopMostText == null) { foundTopMostText = foundTopMostBase.Get_myCell(false); }

                if (foundTopMostText == null)       // no valid buttons yet 
                {
                    return;
                }             // no valid buttons yet 
                // Places the tip right of the pointer by the element's height and 20 units above
                // it. For example, a hover at (100, 200) over an element with myH 30 gives (130,
                // 180).
                MyPoint setPoint = new MyPoint(lastHoverPt.X + foundTopMostText.myH, lastHoverPt.Y - 20);



                // Diagram buttons are handled first because their text can come from a per-button
                // state function rather than from fixed strings.
                if (foundTopMostText is MyDiagButton)
                {
                    MyRowButton foundTopMostRowButton = foundTopMostText as MyRowButton;
                    // The cast yields null unless the diagram button is also a row button, so this
                    // block runs only for row buttons whose child node is an entity.
                    if (foundTopMostRowButton != null && foundTopMostRowButton.GetChild_myNode().isEntity())
                    {
                        // The entity on the button decides the wording. When it is lt_ the tip
                        // offers to hide the note and its connected shapes; any other entity gets
                        // the show wording.
                        if (foundTopMostRowButton.GetChild_myNode().getMyEntity() == Entity.lt_)
                        {
                            myToolTip_turnOn(indent, setPoint, myVS, createToolTips("Click this button to hide ", "the Equation Note.", "Any connected shapes ", "will also be hidden."));
                        }
                        else
                        {
                            myToolTip_turnOn(indent, setPoint, myVS, createToolTips("Click this button to show ", "the Equation Note.", "Any connected shapes ", "will also be shown."));
                        }
                        APP.RefreshMe(indent, myVS);
                    }

                    MyDiagButton foundTopMostDiagButton = foundTopMostText as MyDiagButton;
                    // When the button has a state function, it builds the tip instead. Passing
                    // update true asks for current state. A valid result replaces any tip shown
                    // above and ends the method; an invalid one leaves the earlier tip, if any, in
                    // place.
                    if (foundTopMostDiagButton.onToolTip_state_func != null)
                    {

                        bool update = true;
                        ToolTip_Contents contents = foundTopMostDiagButton.onToolTip_state_func(indent, foundTopMostDiagButton, MyColors.Black, update);
                        if (contents.isValid)
                        {
                            myToolTip_turnOn(indent, setPoint, myVS, null, contents);
                            APP.RefreshMe(indent, myVS);
                            return;
                        }
                    }
                }
                else
                {
                    // For all other elements, the enclosing row, comment row, drawing row and
                    // section base are looked up, so the tips can name the section and equation.
                    foundTopMostText.Get_Parents(indent, out MyEqRow foundTopMostRow, out MyEqRowCmt foundTopMost_commentRow, out MyEqRowDrw foundTopMost_drawRow, out MyBase foundTopMost_sectionBase);
                    MyEqLabel foundTopMost_EqLabel = null;
                    // The equation label comes from the section base when there is one. It stays
                    // null otherwise, and the null-conditional reads below then add nothing to the
                    // text.
                    if (foundTopMost_sectionBase != null) { foundTopMost_EqLabel = foundTopMost_sectionBase.GetChild_myEqLabel(); }

                    // Balance cells get a tip about the context menu and horizontal dragging,
                    // naming the selected equation and the section from the label found above.
                    if (foundTopMostText is MyCell && (foundTopMostText as MyCell).isBalanceCell)
                    {
                        myToolTip_turnOn(indent, setPoint, myVS,
                            createToolTips("Right-Click to open a Context Menu ",
                            "with Equation [" + foundTopMost_EqLabel?.ChildFirst().ASCII_Math + "] selected.",
                            "Or touch and drag, right and left, to position",
                            "the equations in Section [" + foundTopMost_EqLabel?.GetChild_myNode().ASCII_Math + "] for clarity.",
                            "Hold the [ Shift ] key down for All rows in All sections."));
                        APP.RefreshMe(indent, myVS);
                    }
                    else if (foundTopMostText is MyEqLabel)
                    {
                        // A label on the section base with index 0 is the section's own label, so
                        // clicking it expands or collapses the section. The wording follows
                        // isCompressed: a compressed section offers Expand. Labels at other
                        // indices select their equation.
                        if (foundTopMost_sectionBase.myIndex == 0)
                        {
                            MySection foundTopMost_section = foundTopMost_sectionBase.Get_mySection(false);
                            myToolTip_turnOn(indent, setPoint, myVS,
                                createToolTips("Click this label to ",
                                        (foundTopMost_section.isCompressed ? "Expand" : "Collapse") + " Section [" + (foundTopMostText as MyEqLabel).GetChild_myNode().ASCII_Math + "].",
                                        "Shift-Lock or Shift-Key down Selects the Row."));
                        }
                        else
                        {
                            myToolTip_turnOn(indent, setPoint, myVS,
                                createToolTips("Click this label to ",
                                    "select equation [" + (foundTopMostText as MyEqLabel).ChildFirst().ASCII_Math + "]."));
                        }
                        APP.RefreshMe(indent, myVS);
                    }
                    else if (foundTopMostText is MyRowNote)
                    {
                        // Row notes get fixed guidance on editing, the note menu and pasting, with
                        // the platform's command key name filled in from kCmdCtrl.
                        myToolTip_turnOn(indent, setPoint, myVS,
                            createToolTips("Click to edit this field or",
                                "Right-click to open the Note menu to show",
                                "text choices based on previous edits",
                                "using the Equation context menu.",
                                "Paste (" + kCmdCtrl + "-V) will also add notes."));
                        APP.RefreshMe(indent, myVS);
                    }
                    else if (foundTopMostText.myToolTips != null)
                    {
                        // Any other element shows its own tooltip list, but only when the first
                        // entry is valid; otherwise no tip appears.
                        if (APP.isValid(foundTopMostText.myToolTips[0]))
                        {
                            myToolTip_turnOn(indent, setPoint, myVS, foundTopMostText.myToolTips);
                            APP.RefreshMe(indent, myVS);
                        }
                    }
                }

            }
            #endregion


            public void dumpSidePanel(string indent)
            {
            }




            /// <summary>
            /// Connection changes are passed straight to the shared base handling.
            /// </summary>
            public override void doConnected(string indent, bool connected)
            {
                doConnectedBase(indent, connected);
            }

            /// <summary>
            /// Always forces landscape and never portrait, and returns true so the forced layout
            /// applies.
            /// </summary>
            public override bool HasForcedLayout(out bool forceToPortrait, out bool forceToLandscape)
            {
                forceToLandscape = true;
                forceToPortrait = false;
                return true;
            }

            /// <summary>
            /// First-time setup: sizes the form to the main window, adds the copy and paste buttons
            /// to the header, computes the panel layout, redraws the editor, then applies the
            /// current cloud connection state. Sizes are computed before the redraw so the editor
            /// draws at its final size.
            /// </summary>
            public override void InitDiag(string indent)
            {
                MyDebug.DPrint($"{indent} ");

                set_W(MyMainWindow.MyWidth);
                set_H(MyMainWindow.MyHeight);
                DPrint($"{indent}     MyMainWindow:         {MyMainWindow.MyWidth}:{MyMainWindow.MyHeight} ");


                addControl(indent, _this_._myHeaderPnl, _myCopyBut);
                addControl(indent, _this_._myHeaderPnl, _myPasteBut);

                DPrint($"{indent}     this sizes:         {NamedPtr}  {___myRect.ToString()} ");
                /*   -------   setting the sizes of the panels    -------*/

                CalcFormSizes(indent);

                DPrint($"{indent}     _myMainPnl:         {_myMainPnl.myRect.ToString()} ");
                DPrint($"{indent}     _myContentPnlBrdr:  {_myContentPnlBrdr.myRect.ToString()} ");
                DPrint($"{indent}     _myContentPnl:      {_myContentPnl.myRect.ToString()} ");
                DPrint($"{indent}       _myEditorPB:      {_myEditorPB.myRect.ToString()} ");


                _myEditorPB.refreshMe_BM(indent);

                // Connection state is read at setup from the cloud user check, so the form starts
                // showing whether the user is online.
                doConnected(indent, TMA_Cloud.xCloud.isConnected_User(null));
            }

            /// <summary>
            /// Stretches the editor and its rows to the window's longer side, matching the forced
            /// landscape layout. For example, a 768 by 1024 window sets every width to 1024.
            /// </summary>
            public void OnResize(string indent)
            {
                int big = Math.Max(MyMainWindow.MyWidth, MyMainWindow.MyHeight);
                int small = Math.Min(MyMainWindow.MyWidth, MyMainWindow.MyHeight);
                _myEditorPB.set_W(big);
                DPrint_whereFrom($"{indent}Form_Editor:       {big}:{small}  myVS: {_myEditorPB.NamedPtr}");

                // Only the view's first child and that child's direct children are resized; with
                // no first child only the editor width changes.
                MyBase myVS_Child = _myEditorPB.myVS.ChildFirst();
                if (myVS_Child != null)
                {
                    myVS_Child.Set_fixed_Width(indent, big);
                    MyBase[] children = myVS_Child.ChildListToArray();
                    if (APP.isValid(children))
                    {
                        foreach (MyBase child_Base in children)
                        {
                            child_Base.Set_Width(indent, big);
                        }
                    }
                }
            }

            public static void setIfButtonIsDisabled(string indent, [CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
            {
            }


            /// <summary>
            /// Computes the panel and button layout for the current user space. Width and height
            /// are reduced to longer and shorter sides, so a 1024 by 768 space and a 768 by 1024
            /// space count as the same size. The method returns early when that pair matches the
            /// one stored by the last full pass; clear Previous_W and Previous_H to force a
            /// recompute.
            /// </summary>
            public override void CalcFormSizes(string indent, int y_offset = 0)
            {
                DPrint($"{indent}Form_Editor:       {MyMainWindow.MyWidth}:{MyMainWindow.MyHeight} ");

                int big = Math.Max(APP.UserSpace_VS.myWidth, APP.UserSpace_VS.myHeight);
                int small = Math.Min(APP.UserSpace_VS.myWidth, APP.UserSpace_VS.myHeight);

                if (Previous_W == big && Previous_H == small)
                {
                    DPrint($"{indent}Form_Editor size already set:  {big}:{small} ");
                    return;
                }

                // The new sizes are stored before the layout work, so a repeat call with the same
                // sizes returns at the check above.
                Previous_W = big;
                Previous_H = small;

                SetupMsgAndHdrPnls(indent, false);

                // Places the op-menu and hide-lines buttons right to left, starting one button
                // width left of the tooltip button. For example, a tooltip button at x 900 with
                // width 40 starts at 860. A 40-wide op-menu button with margin 5 then moves the
                // next position to 815. Missing buttons take no space.
                if (!APP.Debug_is_NOT_Phone)
                {
                    int btn_x = _myToolTipBut.myX - _myToolTipBut.myW;
                    if (_myOpMenuBut != null)
                    {
                        _myOpMenuBut.set_X(btn_x); btn_x -= (_myOpMenuBut.myW + SysConst.kButtonMargin_X);
                    }
                    if (_myHideLinesBut != null)
                    {
                        _myHideLinesBut.set_X(btn_x); btn_x -= (_myHideLinesBut.myW + SysConst.kButtonMargin_X);
                    }
                }

                _myKeyboardPnl.bringToFront(indent, "");

                int x, y, w, h;
                x = 0;
                // The header height is multiplied by zero, so the content panel keeps y = 0 and
                // its current width and height.
                y = 0 * SysConst.kHeaderPanel_H;
                w = _myContentPnl.myW;
                h = _myContentPnl.myH;
                _myContentPnl.myRect = new MyRectangle(x, y, w, h);

                // Phones get a side panel two header heights wide for two icon columns; other
                // devices get one column's width. Both are as tall as the short side.
                if (APP.isPhone)
                {
                    _mySideButPnl.myRect = new MyRectangle(0, 0, SysConst.kHeaderPanel_H * 2, small);
                }
                else
                {
                    _mySideButPnl.myRect = new MyRectangle(0, 0, SysConst.kHeaderPanel_H, small);
                }
                // The navigation area starts right of the side panel. Its width subtracts only
                // half the side panel's width, because division binds before subtraction. For
                // example, content width 1000 and side width 40 give x 40 and width 980.
                MyRectangle navRect = new MyRectangle(_mySideButPnl.myW, 0, w - _mySideButPnl.myW / 2, h);

                DPrint($"{indent}     this sizes:         {_myEditorPB.NamedPtr}  {navRect.ToString()} ");
                _myEditorPB.myRect = navRect;
                // Binds the editor to the shared user space view after its rectangle is set, so
                // the view uses the new bounds.
                _myEditorPB.setMyVS(indent, APP.UserSpace_VS, _this_, eDebug.Turn_Off, false);

                int buttonIndex = 0;
                x = SysConst.kMargin_X;
                y = 0;
                w = SysConst.kVirtualMouseButton_WH;
                h = SysConst.kVirtualMouseButton_WH;
                // Stacks side panel icons from the top, each sized to the virtual mouse button
                // square. Off a phone, every icon uses the margin column and y advances each time.
                // On a phone, even indices go to the left column and odd ones to the right, and y
                // only advances after an odd index. So icons 0 and 1 share y 0 and icon 2 starts
                // the next row at kHeaderButton_W.
                foreach (MyControl_Button theButton in mySidePanelIconList)
                {
                    // Off a phone, the first test is true and buttonIndex is never incremented, so
                    // the parity test never runs there.
                    if (!APP.isPhone || buttonIndex % 2 == 0)
                    {
                        x = SysConst.kMargin_X;
                    }
                    else
                    {
                        x = SysConst.kVirtualMouseButton_WH + SysConst.kMargin_X * 3;
                    }
                    theButton.myRect_noCalc = new MyRectangle(x, y, w, h);
                    theButton.myVS.SetChildSingleNodeSize(indent, new MySize(w, h));
                    if (APP.isPhone)
                    {
                        // The index is advanced here, after its parity was used for x, so a
                        // left-column icon skips the y step and its partner lands on the same row.
                        if (buttonIndex++ % 2 == 0)
                        {
                            continue;
                        }
                    }
                    y += SysConst.kHeaderButton_W;
                }



                DumpMe(indent);
                dumpSidePanel(indent);

                _mySideButPnl.drawPanelBorderRight = true;


                APP.UserSpace_VS.debug_IsEditorPage = true;
                DPrint($"{indent}Form_Editor moving the editor window: {editorPB().myY}   to  {0} ");

                _myHeaderPnl.bringToFront(indent, "");

                // The content panel is recalculated after the header is brought to the front and
                // the side panel and editor are placed.
                reCalc_ContentPnl(indent);

                // The keyboard panel spans the full long side and is hidden; it is shown again
                // through SetKeyboard only when a keyboard is already chosen.
                _myKeyboardPnl.myRect = new MyRectangle(0, 0, big, _myKeyboardPnl.myH);
                _myKeyboardPnl.setVisible(indent, false, "");
                if (APP.CurrentKeyboard != null)
                {
                    SetKeyboard(indent, true);
                }
            }


            /// <summary>
            /// Switches to the next keyboard enabled in settings, stepping right or left from the
            /// current one and wrapping at both ends. With no current keyboard it starts from -1.
            /// Stepping right then reaches index 0 first, and stepping left wraps to the last
            /// index. Any exception is logged and swallowed, so a failed switch leaves the current
            /// keyboard unchanged.
            /// </summary>
            public static void getNextKeyboard(string indent, bool getRight = true)
            {
                {
                    try
                    {
                        bool isNarrow = APP.isSmallDevice();
                        bool hasKeyboard = APP.hasKeyboard;
                        int nextKeyboard = 0;
                        if (APP.CurrentKeyboard != null)
                        {
                            nextKeyboard = APP.CurrentKeyboard.myWhich;
                        }
                        else
                        {
                            nextKeyboard = -1;
                        }
                        dumpKeyboardName(indent);
                        int tries = 0;  // each keyboard once: with none enabled the loop would never end
                        DPrint($"{indent} [{nextKeyboard}] {(getRight ? "getRight" : "getLeft")} {(isNarrow ? "isNarrow" : "not-Narrow")} {(hasKeyboard ? "hasKeyboard" : "no-Keyboard")} {Dynamics.NamedPtr(APP.CurrentKeyboard)}      MyKey.numKeyboards {MyKey.numKeyboards} =======================================================================================");

                        // Each step tests the index against the keyboard types in turn and turns
                        // on the first one that is enabled, then breaks out. Indices that match no
                        // enabled type just advance.
                        do
                        {
                            if (getRight)
                            {
                                // Wraps past the last index back to 0. With five keyboards, index
                                // 4 stepping right becomes 0.
                                nextKeyboard += 1;
                                if (nextKeyboard >= MyKey.numKeyboards)
                                {
                                    nextKeyboard = 0;
                                }
                            }
                            else                // get Left
                            {
                                // Wraps below 0 to the last index. With five keyboards, index 0
                                // stepping left becomes 4.
                                nextKeyboard -= 1;
                                if (nextKeyboard < 0)
                                {
                                    nextKeyboard = MyKey.numKeyboards - 1;
                                }
                            }

                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");

                            if (nextKeyboard == MyKey.KybrdIdx_Arrow && MyForms.Form_Settings.isCkd_KybrdArrows)
                            {
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }
                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                            if (nextKeyboard == MyKey.KybrdIdx_qwerty && MyForms.Form_Settings.isCkd_Kybrdqwerty)
                            {
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }
                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                            if (nextKeyboard == MyKey.KybrdIdx_Trig
                                && MyForms.Form_Settings.isCkd_KybrdTrig)
                            {
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }

                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                            if (nextKeyboard == MyKey.KybrdIdx_Calc && MyForms.Form_Settings.isCkd_KybrdCalc)
                            {
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }

                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                            // The chemistry keyboard has its own nested check, but the effect
                            // matches the others: it is turned on only when enabled in settings.
                            if (nextKeyboard == MyKey.KybrdIdx_Chem)
                            {
                                if (MyForms.Form_Settings.isCkd_KybrdChem)
                                {
                                    APP.Keyboard_On(nextKeyboard, false);
                                    break;
                                }

                            }
                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                            if (nextKeyboard == MyKey.KybrdIdx_Greek
                                && MyForms.Form_Settings.isCkd_KybrdGreek)
                            {
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }


                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                            if (nextKeyboard == MyKey.KybrdIdx_Conv_0 && MyForms.Form_Settings.isCkd_KybrdConv_Dist)
                            {
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }

                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                            if (nextKeyboard == MyKey.KybrdIdx_Conv_1 && MyForms.Form_Settings.isCkd_KybrdConv_Vol)
                            {
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }

                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                            if (nextKeyboard == MyKey.KybrdIdx_Units_1 && MyForms.Form_Settings.isCkd_KybrdUnits)
                            {
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }

                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                            if (nextKeyboard == MyKey.KybrdIdx_Sym && MyForms.Form_Settings.isCkd_KybrdSymbols)
                            {
                                DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }

                            DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");
                            if (nextKeyboard == MyKey.KybrdIdx_SetEquality && MyForms.Form_Settings.isCkd_KybrdSetEquality)
                            {
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }

                            if (nextKeyboard == MyKey.KybrdIdx_Phys_0 && MyForms.Form_Settings.isCkd_KybrdPhys_1)
                            {
                                APP.Keyboard_On(nextKeyboard, false);
                                break;
                            }
                        } while ((nextKeyboard != MyKey.KybrdIdx_Phys_1 || !MyForms.Form_Settings.isCkd_KybrdPhys_2) && ++tries < MyKey.numKeyboards);
                        // This check only passes when the loop stopped on an enabled Phys_1; after
                        // a break on another keyboard the index differs, so nothing is turned on
                        // twice.
                        if (nextKeyboard == MyKey.KybrdIdx_Phys_1 && MyForms.Form_Settings.isCkd_KybrdPhys_2)
                        {
                            APP.Keyboard_On(nextKeyboard, false);
                        }
                        DPrint($"{indent} [ {nextKeyboard} ]  {getKeyboardName(nextKeyboard)}");


                    }
                    catch (Exception ex)
                    {
                        DPrint($"{indent} failed: " + ex.Message);
                        DPrint($"{indent} failed: " + ex.StackTrace);
                        DebugStuff.Global.DumpException_no_Assert(ex, "");
                    }
                }
            }

            /// <summary>
            /// Maps a keyboard index to a readable label for debug output. Tests run in order and
            /// the first match wins; an index matching none gives "unknown-" plus the number, such
            /// as "unknown-42".
            /// </summary>
            public static string getKeyboardName(int which)
            {
                if (which == MyKey.KybrdIdx_NavOnly) return "MyKey.KybrdIdx_NavOnly";
                if (which == MyKey.KybrdIdx_NavOnly1) return "MyKey.KybrdIdx_NavOnly1";
                if (which == MyKey.KybrdIdx_qwerty) return "MyKey.KybrdIdx_qwerty";
                if (which == MyKey.KybrdIdx_QWERTY) return "MyKey.KybrdIdx_QWERTY";
                if (which == MyKey.KybrdIdx_Matrix) return "MyKey.KybrdIdx_Matrix";
                if (which == MyKey.KybrdIdx_Trig) return "MyKey.KybrdIdx_Trig";
                if (which == MyKey.KybrdIdx_Calc) return "MyKey.KybrdIdx_Calc";
                if (which == MyKey.KybrdIdx_Chem) return "MyKey.KybrdIdx_Chem";
                if (which == MyKey.KybrdIdx_Greek) return "MyKey.KybrdIdx_Greek";
                if (which == MyKey.KybrdIdx_Conv_0) return "MyKey.KybrdIdx_Conv_0";
                if (which == MyKey.KybrdIdx_Units_1) return "MyKey.KybrdIdx_Units_lg_0";
                if (which == MyKey.KybrdIdx_Arrow) return "MyKey.KybrdIdx_Arrow";
                if (which == MyKey.KybrdIdx_Sym) return "MyKey.KybrdIdx_Sym";
                if (which == MyKey.KybrdIdx_SetEquality) return "MyKey.KybrdIdx_SetEquality";
                if (which == MyKey.KybrdIdx_SymSimple) return "MyKey.KybrdIdx_SymSimple";
                if (which == MyKey.KybrdIdx_Predictive) return "MyKey.KybrdIdx_Predictive";
                if (which == MyKey.KybrdIdx_Greek1) return "MyKey.KybrdIdx_Greek1";
                if (which == MyKey.KybrdIdx_UnitsStandardVolume) return "MyKey.KybrdIdx_UnitsStandardVolume";
                if (which == MyKey.KybrdIdx_UnitsMetric) return "MyKey.KybrdIdx_UnitsMetric";
                if (which == MyKey.KybrdIdx_UnitsMetricVolume) return "MyKey.KybrdIdx_UnitsMetricVolume";
                return $"unknown-{which}";

            }
        }

    }
}
