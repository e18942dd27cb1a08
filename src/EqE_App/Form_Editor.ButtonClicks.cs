/*
 * Shows and hides the editor form's on-screen keyboard and handles the clicks from its header and
 * tool buttons. SetKeyboard lays the current keyboard out to the width beside the side-button
 * panel, puts its panel near the bottom with a per-platform margin, and shrinks the editor and
 * each page to the space above it. Before a page is shrunk, its rectangle is pushed; when a
 * visible keyboard is turned off, the rectangle is popped back. Most button handlers first require
 * a page through pageCk, several hide the keyboard before acting, and the tabs and cascade buttons
 * queue their work through APP.addMyToDo. AppendToThisFileAsync copies the current page, or all of
 * its diagram's pages, into the first panel of another file's project and saves that file.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using DebugStuff;
using MathNet.Numerics.LinearAlgebra;
using TMA_Cloud;

namespace EqE_App
{
    public partial class MyForms
    { 
        public partial class Form_Editor : MyFormType
        {
            //=================================
            public static void dumpKeyboardName(string indent )
            {
                // Prints each keyboard index constant with its label, one per line, so a
                // keyboard's myWhich value seen in other debug output can be matched to a
                // keyboard.
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_qwerty              {MyKey.KybrdIdx_qwerty}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_QWERTY              {MyKey.KybrdIdx_QWERTY}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Matrix              {MyKey.KybrdIdx_Matrix}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Trig                {MyKey.KybrdIdx_Trig}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Calc                {MyKey.KybrdIdx_Calc}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Chem                {MyKey.KybrdIdx_Chem}");
                
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Greek               {MyKey.KybrdIdx_Greek}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Conv_0              {MyKey.KybrdIdx_Conv_0}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Units_lg_0          {MyKey.KybrdIdx_Units_1}");

                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Arrow               {MyKey.KybrdIdx_Arrow}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Sym                 {MyKey.KybrdIdx_Sym}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_SetEquality         {MyKey.KybrdIdx_SetEquality}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_SymSimple           {MyKey.KybrdIdx_SymSimple}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Predictive          {MyKey.KybrdIdx_Predictive}");

                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_Greek1              {MyKey.KybrdIdx_Greek1}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_UnitsStandardVolume {MyKey.KybrdIdx_UnitsStandardVolume}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_UnitsMetric         {MyKey.KybrdIdx_UnitsMetric}");
                MyDebug.DPrint($"{indent}   MyKey.KybrdIdx_UnitsMetricVolume   {MyKey.KybrdIdx_UnitsMetricVolume}");

            }
            /// <summary>
            /// on_off true lays out and shows APP.CurrentKeyboard and shrinks the editor; false
            /// restores the editor and pages. The off path returns early when the keyboard panel is
            /// already hidden, so page rectangles are popped only after a visible keyboard is
            /// hidden. The on path returns early when there is no current keyboard, leaving
            /// everything unchanged.
            /// </summary>
            public override void SetKeyboard(string indent, bool on_off )
            {   
                // All debug printing in this method is gated on this one flag, so it can be turned
                // on without changing layout behaviour.
                bool doDebug = APP.Debug_Keyboards;
                if( APP.CurrentKeyboard != null && doDebug )
                    MyDebug.DPrint($"{indent} {Dynamics.NamedPtr(APP.CurrentKeyboard)}");
                // Top y of the keyboard panel, which also becomes the editor's new height on the
                // on path; it stays 0 on the off path, where it is not read.
                int AboveKB_newH = 0;
                if (!on_off)
                {
                    // A saved height of 0 or less means none was recorded, and the editor height
                    // is left for the later set_H to handle.
                    if (saved_EditorPB_H > 0)
                    {
                       _myEditorPB.set_H(saved_EditorPB_H);
                    }

                    // The saved-height restore above still runs before this early return, even
                    // when the keyboard was not showing.
                    if ( _myKeyboardPnl.isVisible() )
                    {
                        _myKeyboardPnl.setVisible(indent, false);
                    }
                    else
                    {
                        return;
                    }

                }//just turning kb off
                else// on
                if (APP.CurrentKeyboard == null)
                {
                    // Turning on with no keyboard selected has nothing to lay out, so neither the
                    // editor nor the pages are resized.
                    return;
                }
                else
                {
                    if( doDebug ) 
                        APP.CurrentKeyboard.DumpAll($"{indent}Before doing new kb: ");
                    // Width available to the keyboard, e.g. main panel 1200 minus side buttons 80
                    // gives 1120; on an iOS phone 50 more is taken off, giving 1070.
                    int panel_w = _myMainPnl.myW - _mySideButPnl.myW ;
                    if( APP.isIOS && APP.isPhone )
                        panel_w -= 50;
                    // Height below the header; the keyboard's top y is later measured down from
                    // this.
                    int panel_h = _myMainPnl.myH - _myHeaderPnl.myH ;
                    APP.CurrentKeyboard.SetPinchScaleReturn(indent, 0.0f);
                    long aT = MyClk.CurrentRunTime();
                    // The flag is true only while setMyVS measures the keyboard, so code reached
                    // during that call can tell a keyboard layout is in progress.
                    APP.DoingKeyboardCalc = true;
                    bool reCalcCurLoc     =  false;
                    reCalcCurLoc     =  true;
                    _myKeyboardPB.setMyVS(indent, APP.CurrentKeyboard, this, eDebug.Turn_Off, reCalcCurLoc);
                    APP.DoingKeyboardCalc = false;
                    // Marks that this keyboard has been measured at least once.
                    APP.CurrentKeyboard.BeenCalced = true;
                    // Measures the elapsed time of the layout pass, starting from aT.
                    MyClk.calcDeltaTime(ref aT);

                    int kbWidth = APP.CurrentKeyboard.ChildFirst().myWidth;
                    if( doDebug )  MyDebug.DPrint($"{indent}  panel_w {panel_w} " );
                    if (panel_w < kbWidth)
                    {
                        float theRatio = (float)panel_w / (float)kbWidth;
                        if ( doDebug )  MyDebug.DPrint($"{indent}  myRect.W: {panel_w}    keyboard.myWidth: {kbWidth}" );

                    }
                    int rowHeight = 0;
                    int keyboardHeight = 0;
                    // Total height of the keyboard rows; it becomes the keyboard's and the
                    // keyboard panel's height.
                    rowHeight      = APP.CurrentKeyboard.getRowHeights(indent     );
                    // keyboardHeight is still 0 here, so on isDrd the view is exactly rowHeight
                    // tall; on other platforms it gets 100 extra.
                    if( APP.isDrd )
                    {
                        _myKeyboardPB.myVS.Set_Height( indent, rowHeight + keyboardHeight );
                    }else
                    {
                        _myKeyboardPB.myVS.Set_Height( indent, rowHeight + 100 );
                    }
                    // The keyboard sits at the origin of its panel and spans its full width, with
                    // the row height as its height.
                    APP.CurrentKeyboard.setMyLoc( indent, new MyPoint(0,0) );
                    APP.CurrentKeyboard.Set_Width(indent, panel_w);
                    APP.CurrentKeyboard.Set_Height(indent, rowHeight);
                    // Puts the keyboard bottom at the bottom of the area below the header, then
                    // the platform margin lifts it. Example: panel_h 900, rowHeight 300 gives 600,
                    // and on isWin the 100 margin gives 500.
                    AboveKB_newH = panel_h - rowHeight;
                    // isDrd margins are based on the key width K: phones lose 40, others 1.5K, and
                    // isCrm takes a further 0.75K. A non-phone isCrm device therefore loses about
                    // 2.25K, with each term truncated to int separately.
                    if (  APP.isDrd )
                    {
                        if ( APP.isPhone )
                        {
                            AboveKB_newH -= 40;
                        }
                        else
                        {
                            AboveKB_newH -= (int)(SysConst.kDefLayout_Key_Width*1.5);
                        }

                        if( APP.isCrm ) AboveKB_newH -= (int)( SysConst.kDefLayout_Key_Width * 0.75f );


                    }
                    else
                    if ( APP.isIOS )
                    {
                        if( APP.isPhone )
                        {
                            AboveKB_newH -= 10;
                        }
                        else
                        {
                            AboveKB_newH -= 40;
                        }
                    }
                    else
                    if ( APP.isMAC )
                    {
                        AboveKB_newH -= (int)(SysConst.kDefLayout_Key_Width*0.75);
                    }
                    else
                    if ( APP.isLnx )
                    {
                        // isLnx is tested before isWin, so a platform with both flags takes this
                        // branch; both give the same 100. When no platform flag matches, no margin
                        // is applied.
                        AboveKB_newH -= 100;
                    }
                    else 
                    if ( APP.isWin )
                    {
                        AboveKB_newH -= 100;
                    }

                    if( doDebug )   MyDebug.DPrint($"{indent}{getKeyboardName(APP.CurrentKeyboard.myWhich)} use y:  {AboveKB_newH}    editorPnl_h: {panel_h}    h: {rowHeight}   ");

                    // Set Keybaord panel 
                    if( doDebug )   MyDebug.DPrint($"{indent} set keyboardPnl:  panel_w {panel_w}" );
                    // The keyboard panel starts just right of the side-button panel, at the
                    // computed top y.
                    _myKeyboardPnl.myRect = new MyRectangle(_mySideButPnl.myW, AboveKB_newH, panel_w, rowHeight);

                    if( doDebug )   MyDebug.DPrint($"{indent} set keyboardPnl: {_myKeyboardPnl.myRect.ToString()}");
                    // The keyboard PB fills the panel from its own origin, at the panel's width
                    // and the row height.
                    _myKeyboardPB.myRect_noCalc = new MyRectangle(0,0,panel_w,rowHeight);
                    _myKeyboardPnl.setVisible(indent, true);

                    // For the Trig, Chem, Chem2 and Calc keyboards, the handler for the keyboard's
                    // lastKey is run again, and the generic fixed-size relayout below is skipped.
                    bool hit = false;
                    if ( APP.CurrentKeyboard.myWhich == MyKey.KybrdIdx_Trig )
                    {
                        MyKey.TrigFuncKey_Clicked( APP.CurrentKeyboard.lastKey );
                        hit = true;
                    }
                    if ( APP.CurrentKeyboard.myWhich == MyKey.KybrdIdx_Chem )
                    {
                        MyKey.periodicKey_Clicked( APP.CurrentKeyboard.lastKey );
                        hit = true;
                    }
                    if ( APP.CurrentKeyboard.myWhich == MyKey.KybrdIdx_Chem2 )
                    {
                        MyKey.periodicKey_Clicked( APP.CurrentKeyboard.lastKey );
                        hit = true;
                    }
                    if ( APP.CurrentKeyboard.myWhich == MyKey.KybrdIdx_Calc )
                    {
                        MyKey.CalcEntityKey_Clicked( APP.CurrentKeyboard.lastKey );
                        hit = true;
                    }
                    
                    // Other keyboards get fixed key sizes for panel_w and a full relayout. This
                    // pass is bracketed by DoingKeyboardCalc in the same way as the first
                    // measuring pass.
                    if ( !hit )
                    {
                        if( doDebug ) _myKeyboardPB.myVS.DumpAll($"{indent}Before fixed sizes: ");
                        APP.CurrentKeyboard.KB_SetFixedSizesAll(indent, panel_w, 0);
                        APP.DoingKeyboardCalc = true;
                        APP.CurrentKeyboard.Re_CalcSizeLayout(indent, eDebug.Turn_Off);
                        APP.DoingKeyboardCalc = false;
                    }

                    // Row centering runs only when the view really is a MyKeyboard.
                    if( _myKeyboardPB.myVS is MyKeyboard )
                    {
                        (_myKeyboardPB.myVS as MyKeyboard ).centerRows(indent);
                    }

                    // The rows are measured again once fitted to the panel width (the first
                    // opening measured them unfitted), so the panel ends where it did before
                    // and every opening puts the keyboard at the same place.
                    int fitted_h = APP.CurrentKeyboard.getRowHeights(indent);
                    // Example: rowHeight 300 and fitted_h 260 move the top down by 40, so the
                    // panel is then 260 tall and its bottom edge stays where it was.
                    AboveKB_newH += rowHeight - fitted_h;
                    _myKeyboardPnl.myRect = new MyRectangle(_mySideButPnl.myW, AboveKB_newH, panel_w, fitted_h);

                    if( doDebug ) APP.CurrentKeyboard.DumpAll($"{indent}kb-clicked: ");


                }//just turning kb on

                // Both the on and off paths pass this to set_H.
                bool keepHcurrent = true;
                if (on_off)
                {
                    // The editor is made as tall as the keyboard's top y, so it ends where the
                    // keyboard begins.
                    int newEditorPB_H = AboveKB_newH;
                    if( doDebug ) MyDebug.DPrint($"{indent}{NamedPtr} newH y:  {newEditorPB_H}    this.myRect.H: {myRect.H}   _myKeyboardPnl.myH: {_myKeyboardPnl.myH}    _myHeaderPnl.myH: {_myHeaderPnl.myH}");
                    // On iOS the editor PB height is left as it is; only the pages below are
                    // resized.
                    if (!APP.isIOS)
                    {
                       _myEditorPB.set_H(newEditorPB_H, keepHcurrent);

                    }

                    _myKeyboardPnl.myBackColor = SysConst.kKeyboard_BackColor;
                    _myKeyboardPB.myBackColor  = SysConst.kKeyboard_BackColor;

                    // Walks an array copy of the editor view's children, the pages. Each page's
                    // current rectangle is pushed before its height is forced to the space above
                    // the keyboard. The off branch pops the same rectangles in the same way.
                    MyForEach<MyBase> _fe = new MyForEach<MyBase>(_myEditorPB.myVS.ChildListToArray(), false);
                    while( _fe.inRange )
                    {
                        MyBase mb = _fe.current; // its a page
                        MyRectangle orgRect = mb.myRect_RO;
                        mb.PushRect(indent);
                        int windowBorder = 0;
                        // not exactly what alining with the header but good enough
                        mb.Set_fixed_Height( indent, newEditorPB_H - windowBorder );
                        // windowBorder is 0, so the fixed height and the current height are both
                        // set to newEditorPB_H; the fixed value keeps later layout from growing
                        // the page back under the keyboard.
                        mb.Set_Height( indent, newEditorPB_H - windowBorder );
                        if( doDebug ) MyDebug.DPrint($"{indent} mb: {mb.namedPtr}        newH-windowBorder:  {newEditorPB_H - windowBorder}"); 
                        if( doDebug ) MyDebug.DPrint($"{indent} orgRect: {orgRect.ToString()}        page:  {mb.namedPtr_rect}");

                        _fe.next();
                    }///

                    _myKeyboardPnl.setVisible(indent, true);
                    if( doDebug ) MyDebug.DPrint($"{indent} editor.myH:  {_myEditorPB.myH}");
                    if( doDebug ) MyDebug.DPrint($"{indent}  :  {_myKeyboardPnl.myY}   H: {_myKeyboardPnl.myH}");
                    if( doDebug ) MyDebug.DPrint($"{indent}  APP.CurrentKeyboard.myHeight:  {APP.CurrentKeyboard.myHeight}")  ;

                    // The form is redrawn after the pages are resized; on isMAC the keyboard panel
                    // is also raised above the other controls.
                    refreshMe(indent);
                    if ( APP.isMAC )
                        _myKeyboardPnl.bringToFront( indent );
                }//just turning kb  on
                else
                {
                    // When turning off, the editor goes back to the full content panel height.
                    _myEditorPB.set_H(_myContentPnl.myH, keepHcurrent);

                    MyForEach<MyBase> _fe = new MyForEach<MyBase>(_myEditorPB.myVS.ChildListToArray(), false);
                    while( _fe.inRange )
                    {
                        MyBase mb = _fe.current; // its a page
                        MyRectangle orgRect = mb.myRect_RO;
                        // Restores the rectangle that the on path pushed for this page.
                        mb.PopRect(indent);
                        if ( doDebug ) MyDebug.DPrint($"{indent} orgRect: {orgRect.ToString()}        page:  {mb.namedPtr_rect}");

                        _fe.next();
                    }///

                    if (_myKeyboardPnl.isVisible())
                    {
                        _myKeyboardPnl.setVisible(indent, false);
                        refreshMe(indent);
                    }
                    // The editor view is laid out again for its restored size, using the skip_XYs
                    // variant of the size layout.
                    _myEditorPB.myVS.CalcSizeLayout_skip_XYs(indent, eDebug.Turn_Off);

                }

            }//SetKeyboard

            /// <summary>
            /// Static value backed by ___SavedKeyboard_y; every assignment prints a trace that
            /// includes the calling location.
            /// </summary>
            public static int SavedKeyboard_y 
            { 
                get => ___SavedKeyboard_y; 
                set { ___SavedKeyboard_y = value; MyDebug.DPrint_whereFrom($"Setting too: {value}" ); }   
            } 

            /// <summary>
            /// Scrolls the topmost page's diagram window vertically by delta; with no topmost page,
            /// null is passed as the window.
            /// </summary>
            public override void doScrollWheel( string indent, int delta ) 
            {
                MyPage tmp = APP.getTopmostMyPage();
                MyView_Stk.doScrollPage_vert(indent,delta, tmp?.Get_myLogDiagWin((false)) );
            }///
            /// <summary>
            /// Like doScrollWheel, but scrolls the selection rectangle. The saved start row is
            /// passed so the selection stays anchored there, and doing_up gives the direction.
            /// </summary>
            public static  void doScrollWheelSelectRect( string indent, int delta,  bool doing_up )
            {
                MyBase tmpsaved_starRow = APP.SelectionRect_SavedStartRow;  
                MyPage tmp = APP.getTopmostMyPage();
                MyView_Stk.doScrollPage_SelectRect( indent, delta, tmpsaved_starRow, tmp?.Get_myLogDiagWin((false)), doing_up); 
           }///


            /// <summary>
            /// Asks the cloud whether a user is connected (argument null) and updates the form's
            /// connected state from the answer.
            /// </summary>
            public override void doReopenStuff( string indent, bool alternate )
            {   
                bool _isConnected = TMA_Cloud.xCloud.isConnected_User(null);
                doConnected( indent, _isConnected) ;
            }//doReopenStuff

            //======================================================================================
            public static void cancelBut( string indent  )
            {   MyDebug.DPrint($"Editor button clicked: ");
                // Closes the editor form by popping it off the form stack.
                CloseForm_DoPop( eForms.eForm_Editor );
            }

            public static void PN_Clk__mainPnl( string indent ) {  } // do nothing here
            public static void PN_Clk__iconWait( string indent ) {  } // do nothing here



            /// <summary>
            /// The keyboard is hidden first, so pages regain their pushed rectangles before going
            /// back.
            /// </summary>
            public static void BT_Clk__backBut( string indent  )
            {
                _this_.SetKeyboard(indent, false);
                doBackButton( indent, _this_.theType );
            }
            public static void PN_Clk__waitPnl( string indent ) {  } // do nothing here
            public static void PN_Clk__msgIcon( string indent ) {  } // do nothing here
            public static void PN_Clk__msgPnl( string indent ) {  } // do nothing here
            /// <summary>
            /// After hiding the keyboard, passes a fresh indent from GetIndent instead of the
            /// incoming one.
            /// </summary>
            public static void BT_Clk__connectedBut( string indent  ) 
            {
                _this_.SetKeyboard(indent, false);
                doConnectedButton( DebugStuff.MyDebug.GetIndent( ), _this_.theType);
            }


            /// <summary>
            /// Unlike back and connected, the menu action runs before the keyboard is hidden.
            /// </summary>
            public static void BT_Clk__hamburgerBut( string indent  )
            {
                doHamburgerButton( indent, _this_.theType );
                _this_.SetKeyboard(indent, false);
            }
            /// <summary>
            /// Needs a page. The cursor is turned off and selections are cleared, then a do-nothing
            /// delay and the eTabs to-do are queued in that order, so the tabs action runs later
            /// from the queue rather than inside this click.
            /// </summary>
            public static void BT_Clk__tabsBut( string indent  ) 
            {
                MyDebug.DPrint($"{indent} clicked ");
                if( !pageCk( indent ) ) 
                    return; 

                APP.TurnCurrentCursorOff( indent );
                APP.ClearSelections( indent );
                APP.addDoNothingDelay(indent);
                APP.addMyToDo( indent, APP.eToDo.eTabs );
            }
            /// <summary>
            /// Hides the keyboard, then opens the file picker for this form's type.
            /// </summary>
            public static void BT_Clk__openPickerBut( string indent  ) 
            {   
                _this_.SetKeyboard(indent, false);
                doOpenFilePicker( _this_.theType );
            }
            /// <summary>
            /// Hides the keyboard before the page and permission guard, then runs the row color
            /// action; every path returns false.
            /// </summary>
            public static bool BT_Clk__rowColorsBut( string indent  ) 
            {
                _this_.SetKeyboard(indent, false);
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return false; 

                Button_RowColors(indent);
                return false;
                }
            public static bool BT_Clk__cellColorsBut( string indent  ) 
            {
                _this_.SetKeyboard(indent, false);
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return false; 

                Button_CellColors( indent );
                return false;
            }
            public static bool BT_Clk__fontColorsBut( string indent  ) 
            {   
                _this_.SetKeyboard(indent, false);
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return false; 

                Button_FontColors( indent );
                return false;
            }
            /// <summary>
            /// Unlike the color buttons, this does not hide the keyboard before opening the note
            /// shapes.
            /// </summary>
            public static bool BT_Clk__shapesBut( string indent  ) 
            {
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return false; 
                Button_NoteShapes(indent);
                return false;
            }

            /// <summary>
            /// Starts the note line action through APP.m_NoteLine_1; it returns false on every
            /// path.
            /// </summary>
            public static bool BT_Clk__lineShapeBut( string indent  ) 
            {
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return false; 
                APP.m_NoteLine_1(indent);

                return false;
            }

            /// <summary>
            /// Passes the form instance itself, not its type as the other do…Button calls do.
            /// </summary>
            public static void BT_Clk__contactsBut( string indent  ) 
            {
                doContactsButton( DebugStuff.MyDebug.GetIndent( ), _this_);
            }
            /// <summary>
            /// The page check comes first, so without a page the keyboard stays visible.
            /// </summary>
            public static void BT_Clk__pdfBut( string indent  ) 
            {
                if( !pageCk( indent ) ) 
                    return;
                _this_.SetKeyboard(indent, false);
                Button_Pdf( indent );
            }
            /// <summary>
            /// Builds a .png name from the topmost page, captures the screen into the Pngs
            /// documents folder and puts that file on the system clipboard. It then reports success
            /// only when the file exists afterwards.
            /// </summary>
            public static void BT_Clk__cameraBut( string indent  ) 
            {
                if( !pageCk( indent ) ) 
                    return;
                _this_.SetKeyboard(indent, false);
                string filename;
                string pathname;
                APP.getTopmostMyPage().getFilename(indent , out filename, out pathname, ".png");
                string outFilename = Path.Combine( MyFileSystem.kTMA_MyDocs_Path__Pngs, filename );
                Form_BugReport.CaptureScreenShot( indent, outFilename );
                Global.Set_SysClipboard_file( indent, outFilename );

                // loc is the folder text shown in the message.
                string loc = MyFileSystem.getMyDocs_topName() + SysConst.kSeparatorStr + "ScreenShot";
                string end = "";
                // The clipboard line is added only when isWin is set and isLnx is not.
                if( APP.isWin && !APP.isLnx )
                    end  = "And on the clipboard for paste into a text or email.";

                if( MyFileSystem.MyFileExists(indent, outFilename ) )
                {
                    APP.SendMsgBox_OK( indent, filename, "has been saved in", loc, end);
                }
                else
                APP.SendMsgBox_OK( indent, "File was not saved", "Please send Bug Report");
            }
            public static void BT_Clk__deleteBut( string indent  ) 
            {
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return; 

                Button_DelSel( indent );
            }

            public static void BT_Clk__delDeleteBut( string indent  ) 
            {
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return; 

                Button_DelDelSel( indent );
            }
            /// <summary>
            /// Clears the top and bottom selection rectangle and opens the op menu for a matrix.
            /// Only when the menu opens does the drag state move to NeedTarget with op_menu as the
            /// draggable, so the next target pick places the matrix.
            /// </summary>
            public static void BT_Clk__matrixBut( string indent  ) 
            {
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return; 

                APP.clrSelRect_TopBottom(indent);
               
                MyOp.DD__setOpMenuReason( indent, MyOp.eOMReason.matrix);
                if( APP.DD__OpMenu_Open( indent, null, true) )
                {
                    APP.DD__setState(indent, APP.eDD__State.NeedTarget);
                    APP.DD__setStateDraggable(indent, APP.eDD__StateDraggable.op_menu);
                }
            }
            /// <summary>
            /// Same queued pattern as the tabs button, with eCascade as the to-do.
            /// </summary>
            public static void BT_Clk__cascadeBut( string indent  ) 
            {
                MyDebug.DPrint($"{indent} clicked ");
                if( !pageCk( indent ) ) 
                    return; 

                APP.TurnCurrentCursorOff( indent );
                APP.ClearSelections( indent );
                APP.addDoNothingDelay(indent);
                APP.addMyToDo( indent, APP.eToDo.eCascade );
            }
            //======================================================================================
            public static void AppendToThisFileAsync(string indent, MyFileInfo fileToAppendTo)
            {
                // Reads the static whatToAppend and pageToAppend, which must be set before the
                // call; whatToAppend equal to kAllPages appends the whole diagram, and any other
                // value appends only the page.
                bool doAllPages = (whatToAppend == kAllPages);
                // With no page, only a debug line is printed and nothing is saved.
                if ( pageToAppend == null)
                {
                    MyDebug.DPrint($"{indent}no page or MyFileInfo, nothing to save too" );
                    return;
                }

                // A null file shows "No file open" and a read-only one shows the read-only text;
                // in both cases nothing is changed.
                if (fileToAppendTo == null || fileToAppendTo.isReadOnly("") )
                {
                    string sendme1 = $"Save not allowed";
                    string sendme2 = $"on read-only file";
                    if (fileToAppendTo == null )
                        sendme2 = $"No file open";
                    APP.SendMsgBox_OK(indent, sendme1,sendme2, myDoNothing_OK);
                    return;
                }

                MyPageDiag tmpPD = pageToAppend.Get_myPageDiag(false);

                // Clears the selection flags across the source diagram before its pages are
                // serialized or moved.
                tmpPD.ForceClrIsSelected_recur(  indent ); //force clr who cares 

                // The target file's project is loaded, and pages are added to its first panel's
                // page list.
                MyProject thePropject = MyFilePicker.getProjectFromFile(indent, fileToAppendTo );
                var myPanelDiag = thePropject.PanelList.First();// aways use first one?

                MyDebug.DPrint($"{indent}Before append:  page count: {myPanelDiag._myPageList.Count}" );
                thePropject.DumpAll(indent + "Before append: ");

                var pagesToAppend = new MyLinkedList<MyPage>("");
                // For all pages, the source diagram is written to XML and the text is handed to
                // ML.MakeFromXml, whose result is cast to MyPageDiag; its pages are the ones
                // appended. The single-page path appends the live pageToAppend object itself.
                if (doAllPages)
                {
                    var tmpS = tmpPD.getPageDiagXml(indent, fileToAppendTo.FileName, null);
                    MyPageDiag pd = ((MyPageDiag)ML.MakeFromXml(indent, tmpS));
                    foreach (MyPage mp in pd._myPageList)
                    {
                        pagesToAppend.Add(mp);
                    }
                }
                else
                {
                    pagesToAppend.Add(pageToAppend);
                }
                 
                // Each page is asserted not to be on the target list yet, so one page object is
                // never listed twice. A local auto-save of the target project's window follows.
                if (APP.isValid(pagesToAppend))
                {
                    foreach (var item in pagesToAppend)
                    {
                        MyDebug.DoAssert(!myPanelDiag._myPageList.Contains(item),"CANNOT be on list already: " + item.namedPtr);
                        myPanelDiag._myPageList.Add(item);

                    }

                    APP.DoAutoSave_Local(indent, thePropject.myLogDiagWinBase );
                }

                MyDebug.DPrint($"{indent}After append:  page count: {myPanelDiag._myPageList.Count}" );
                thePropject.DumpAll(indent + "After append: ");

                // now need to save
                string theTextToSave = myPanelDiag.getPageDiagXml(
                        indent, fileToAppendTo.FileName, null);
                Form_Picker.doTheSave(indent, fileToAppendTo, theTextToSave);

            }
            /// <summary>
            /// Toggles pen-only mode. Turning it off clears the selected button, and both the form
            /// and its header are redrawn so the new state shows; it always returns false.
            /// </summary>
            public static bool BT_Clk__PenBut( string indent  )
            {   
                APP.penOnly = !APP.penOnly;
                if (!APP.penOnly)
                {
                APP.setSelected_Button(indent,null);
                }
                _this_.refreshMe(indent);
                _this_.refreshHeader(indent);
                return false;
            }
            /// <summary>
            /// Records a touch annotation, runs the duplicate action, then clears all XML
            /// clipboards. The group and red-line buttons below follow the same order.
            /// </summary>
            public static void BT_Clk__duplicateBut( string indent  )
            {
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return; 

                APP.touchAnnotate_Add(indent, "Dupliacate Row removing Red-lined symbols" );
                Button_DupLine( indent );
                APP.Clr_AllClipBoards_xml(indent, true);

            }
            public static void BT_Clk__ReplRedLineBut( string indent  )
            {
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return; 

                APP.touchAnnotate_Add(indent, "Calculate and replace with Red-lined symbols" );
                Button_ReplRedLine( indent );
                APP.Clr_AllClipBoards_xml(indent, true);

            }
            public static bool  BT_Clk__groupBut( string indent  )
            {
                if( !pageCk( indent ) && CheckHavePermission( indent, false ) ) return false; 

                APP.touchAnnotate_Add(indent, "Group rows into a new section" );
                Button_Group( indent );
                APP.Clr_AllClipBoards_xml(indent, true);
                return false;
            }
            /// <summary>
            /// Needs a page; it records an annotation and toggles the virtual mouse.
            /// </summary>
            public static bool BT_Clk__mouseBut( string indent  )
            {
                if( !pageCk( indent ) ) return false; 

                APP.touchAnnotate_Add(indent, "Virtual Mouse On/Off" );
                Button_Mouse( indent );
                return false;
            }
            /// <summary>
            /// Home also resets APP.doShift after moving; the End, Left and Right handlers leave it
            /// as it is.
            /// </summary>
            public static bool BT_Clk__arrowHomeBut( string indent  )
            {
                if( !pageCk( indent ) ) return false; 

                MyKey.My_KeyHome( indent );
                APP.doShift = false;
                return false;
            }
            public static bool BT_Clk__arrowEndBut( string indent  )
            {
                if( !pageCk( indent ) ) return false; 

                MyKey.My_KeyEnd( indent );
                return false;
            }

            /// <summary>
            /// Each arrow button needs a page, moves through the matching MyKey call and returns
            /// false.
            /// </summary>
            public static bool BT_Clk__arrowLeftBut( string indent  )
            {
                if( !pageCk( indent ) ) return false; 

                MyKey.My_KeyLeft( indent );
                return false;
            }
            public static bool BT_Clk__arrowRightBut( string indent  )
            {
                if( !pageCk( indent ) ) return false; 

                MyKey.My_KeyRight( indent );
                return false;
            }


            //=================================
        }///class
    } //MyForms
} //namespace
