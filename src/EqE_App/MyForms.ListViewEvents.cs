using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

#if isMACOS
using AppKit;
using Foundation;
#elif isWINDOZE
using System.Windows.Forms;
#elif __ANDROID__
#elif __LINUX__
using Microsoft.VisualBasic;
#endif

using DebugStuff;

using TMA_Cloud;

using static System.Net.Mime.MediaTypeNames;
using MathNet.Numerics;


namespace EqE_App
{
    public partial class MyForms
    {
        #region Colors

        #endregion Colors

        #region MyControl_ListView

        #region MyControl_ListView - Scroll Panel

        public partial class MyControl_ListView : MyControl_Panel
        {
            #region List_OrgPtDown
            MyPoint List_OrgPtDown
            {
                get
                {
                    return this.___List_OrgPtDown;
                }
                set
                {
                    this.___List_OrgPtDown = value;
                }
            }
            #endregion List_OrgPtDown

            #region List_Panning
            public bool List_Panning
            {
                get
                {
                    return this.___List_Panning;
                }

                set
                {
                    this.___List_Panning = value;
                }
            }
            #endregion List_Panning

            #region List_SelectedRow
            //  The selected row is 0-based - 'top' row is 0

            get_set<int> ___List_SelectedRow
            {
                get
                {
                    if ( this___List_SelectedRow == null )
                    {
                        this.this___List_SelectedRow = new get_set<int>();
                        this.___List_SelectedRow.set_w_this( "", -1 );
                    }

                    return this___List_SelectedRow;
                }
            }

            public int List_SelectedRow
            {
                get
                {
                    return ___List_SelectedRow.get;
                }
            }

            public int setList_SelectedRow( string indent, int t )
            {
                int old_val = ___List_SelectedRow.set_w_this( indent, t, this );

                doOnSelected( t );

                return old_val;
            }
            #endregion List_SelectedRow

            #region MyLinkedList<object> - obj_ary

            public MyLinkedList<object> obj_ary
            {
                get
                {
                    if ( ___obj_ary == null )
                    {
                        ___obj_ary = new MyLinkedList<object>( "" );
                    }

                    return ___obj_ary;
                }
            }
            #endregion MyLinkedList<object> - obj_ary

            #region List Mouse events

            public void LV_doMouseUp( string indent
                                      , MyPoint newPT
                                      , MyPoint rawPT
                                      , Int64   deltaTM
                                      , bool    rightButton
                                      , int     scrollBy )
            {
                MyControl_BitMap myBM_Child = this.getMyBM_Child();

                int _X = newPT.X;
                int _Y = newPT.Y;

                APP.m_CloseMenus( null );

                this.setDownOnListRowStk( indent, null );

                if ( List_Panning )
                {
                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}   Last Panning Point   raw: {2}"
                                                                , indent
                                                                , myBM_Child.NamedPtr
                                                                , rawPT.ToString() ) );
                }
                else if ( ! APP.doForcedScrollHorz )
                {
                    MyRowStk rowStk;

                    var    row   = getRowAt( indent, myBM_Child, _Y, out rowStk );

                    if ( row < 0 )
                    {
                        DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}   Invalid Row, ignore touch"
                                                                        , indent
                                                                        , myBM_Child.NamedPtr ) );

                        return;
                    }

                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}   Clicked Row: {2}   this.highlightSelectedRow {3}"
                                                                    , indent
                                                                    , myBM_Child.NamedPtr
                                                                    , row
                                                                    , this.highlightSelectedRow ) );

                    if ( rightButton )
                    {
                        MyEvent.callEventMethod( indent
                                                 , MyEvent.makeEventName( myForm.theType, kListView_Name, kRightClk_Name, Name )
                                                 , myBM_Child
                                                 , new MyEventArgs( MyEventArgs.eEventType.eListView_Row, row )
                                                 , myForm );
                    }
                    else
                    {
                        bool doneOnRowButton = false;

                        if ( rowStk != null )
                        {
                            MyPoint pt_upOnRow   = new MyPoint( _X, _Y );  //  raw 
                            MyPoint pt_fixScroll = new MyPoint( _X, _Y - scrollBy );

                            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1} Clicked Row Button: {2}   at pt: {3}"
                                                                    , indent + "Selected-RowStk: "
                                                                    , NamedPtr
                                                                    , row
                                                                    , pt_upOnRow.ToString() ) );

                            MyPoint top_leftUnused = new MyPoint();

                            MyBase child_onRow = rowStk?.Is_InChild( indent
                                                                     , pt_fixScroll  //  not raw
                                                                     , ref top_leftUnused 
                                                                     , out ShapeCursor shapeCursor
                                                                     , false     // ancestry_set_flag
                                                                     , false     // bool parentIs_myHamburger
                                                                     , false     // testBK_Flag
                                                                     , false     // clearIsHere 
                                                                     , null ) as MyBase;
                                                 
                            if ( child_onRow != null )
                            {
                                //  Check if over a button: Edit, Cut, Copy, Paste

                                MyDiagButton diagButton = child_onRow.Get_myDiagButton();

                                if ( diagButton != null )
                                {
                                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1} Clicked Row Button: {2}   at pt: {3}"
                                                                            , indent + "Selected-RowStk: "
                                                                            , NamedPtr
                                                                            , row
                                                                            , pt_upOnRow.ToString() ) );
                                    {
                                        if ( diagButton.ButtonClick_Action != null )
                                        {
                                            rowStk.buttonClicked = diagButton;

                                            diagButton.ButtonClick_Action.onUp( rowStk );
                                            doneOnRowButton      = true;
                                        }
                                    }
                                }
                            }
                        }

                        if ( ! doneOnRowButton )
                        {
                            bool didTheSinglePress = doTheSinglePress( indent, row, deltaTM );

                            if ( didTheSinglePress )
                            {
                                for ( int i = 0; i < 5; i++ )
                                {
                                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1} Processed Single Click Row: {2}"
                                                                                , indent
                                                                                , NamedPtr
                                                                                , row ) );
                                }
                            }
                            else //  not a 'SinglePress' row
                            {
                                this.mySelectedRowNum = row;

                                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1} Clicked Row: {2}"
                                                                            , indent
                                                                            , NamedPtr
                                                                            , row ) );

                                if ( APP.doDoubleClickOnSingle && doDoubleClick != null )
                                {
                                    //  Single selection - is translated to a double click
                                    doDoubleClick( this );
                                }
                                else
                                {
                                    MyEvent.callEventMethod( indent
                                                             , MyEvent.makeEventName( myForm.theType, kListView_Name, kClick_Name, Name )
                                                             , myBM_Child
                                                             , new MyEventArgs( MyEventArgs.eEventType.eListView_Row, row )
                                                             , myForm );

                                }
                            }
                        }
                    }

                    this.refreshMe_BM( indent );
                }

                List_OrgPtDown   = null;

                this.List_Org_Y   = -1;

                if ( List_Panning )
                {
                    this.getMyBM_Child()?.myVS?.setLastScrollBy( indent, myBM_Child.myVS.myScrollBy );
                }                          

                this.List_Panning = false;

                myBM_Child.refreshMe_BM( indent );
            }

            int getDistToTop( string indent )
            {
                int distToTop = 0;

                var myBM_Child = getMyBM_Child();
                if ( myBM_Child == null )
                    return distToTop;    
                
                var myView_Stk = myBM_Child.myVS;

                if ( myView_Stk == null ) 
                    return distToTop;

                var distFromBottom = myView_Stk.myH - myBM_Child.myH;

                if ( APP.isWin || APP.isLnx || APP.isDrd )
                {
                    distFromBottom = 0;
                }
                else
                {
                    if ( distFromBottom > 0 )
                    {
                        distToTop = distFromBottom;
                    }
                }

                return distToTop;
            }

            public int getRowAt( string                 indent
                                 , MyControl_BitMap     myBM
                                 , int                  _Y
                                 , out MyRowStk         rowStk )
            {
                bool myDebugFlag = false;

                int row = -1;

                var myView_Stk = myBM.myVS;

                rowStk = null;

                string cellContents = "not-found";

                if ( myView_Stk != null )
                {
                    int scrollBy = myView_Stk.myScrollBy;

                    if ( myView_Stk.Count > 0 )
                    {
                        var rows = myView_Stk.ChildListToArray();

                        row = 0;

                        if ( APP.isValid( rows ) )
                        {
                            if ( myDebugFlag )
                            {
                                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}[{1}]     {2}    Y: {3}   scrolledBy {4}"
                                                            , indent
                                                            , row
                                                            , myRect.ToString()
                                                            , _Y
                                                            , scrollBy ) );
                            }

                            if ( myDebugFlag )
                            {
                                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}[{1}]     rows.Length {2}    {3}"
                                                            , indent
                                                            , row
                                                            , rows.Length
                                                            , myBM.NamedPtr ) );

                                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}[{1}]     rows.Length {2}    {3}"
                                                            , indent
                                                            , row
                                                            , rows.Length
                                                            , myView_Stk.namedPtr ) );
                            }

                            foreach ( var child in rows )
                            {
                                MyPoint locPT = child.myLoc_Copy;

                                int distFromBottom= locPT.Y + scrollBy;

                                string innerText = ML.myInnerText( indent, child.ChildFirst() );

                                if ( myDebugFlag )
                                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}[{1}]  {2}    is:  {3} <= {4} <= {5}     {6}"
                                                                , indent
                                                                , row
                                                                , locPT.ToString()
                                                                , distFromBottom
                                                                , _Y
                                                                , distFromBottom + child.myHeight
                                                                , innerText ) );

                                if ( ( ( distFromBottom <= _Y )
                                       && ( _Y <= distFromBottom + child.myHeight )
                                      )
                                   )
                                {
                                    rowStk      = ( MyRowStk ) child;
                                    cellContents= innerText;

                                    if ( ! myDebugFlag )
                                    {
                                        break;
                                    }

                                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}[{1}]     found: {2} "
                                                                        , indent
                                                                        , row
                                                                        , child.namedPtr ) );
            
                                    break;
                                }

                                row++;
                            }
                        }

                        if ( row >= rows.Length )
                        {
                            row = -1;
                        }
                    }
                    else
                    {
                        //  No rows

                        if ( myDebugFlag )
                            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} list count == 0    {1} "
                                                                , indent
                                                                , row ) );
                    }
                }

                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}         row: {2}    rowStk: '{3}'    content: {4}"
                                                            , indent
                                                            , myBM.NamedPtr
                                                            , row
                                                            , rowStk?.ToString()
                                                            , cellContents ) );

                return row;
            }

            public void LV_doMouseDown( string indent
                                        , MyPoint newPT )
            {
                MyControl_BitMap myBM_Child = this.getMyBM_Child();
                
                var _Y = newPT.Y;

                MyRowStk rowStk;

                var row = getRowAt( indent, myBM_Child, _Y, out rowStk );

                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}     raw: {2}    row: {3}"
                                                            , indent
                                                            , myBM_Child.NamedPtr
                                                            , newPT.ToString()
                                                            , row ) );
    
                if ( ! APP.doForcedScrollHorz )
                {
                    this.setDownOnListRowStk( indent, rowStk );
                }

                this.refreshMe_BM( indent );

                List_OrgPtDown = new MyPoint( newPT );

                List_Org_Y = myBM_Child.myVS.myLoc_Y;

                List_Panning = false;
            }
            
            public void LV_doMousePanning( string indent
                                           , MyPoint newPT, int delta = -1 )
            {                       
                MyControl_BitMap myBM_Child = this.getMyBM_Child();

                if ( myBM_Child == null || myBM_Child.myVS == null )
                {
                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}  myBM is null" 
                                                                , indent
                                                                , NamedPtr ) );
                    return;
                }

                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}   dragging in a list: {2}"
                                                            , indent
                                                            , NamedPtr
                                                            , myBM?.NamedPtr ) ); 

                int _Y = 0;

                if ( ! (newPT is null ) )
                {
                    var _objY          = newPT.Y;
                    int lastMouseMoveY = 0;

                    if ( List_OrgPtDown != null )
                    {
                        DebugStuff.MyDebug.DPrint_Output( DebugStuff.Global.sprintf( "{0}{1}   List_OrgPtDown: {2}   List_Org_Y {3}     newPT: {4}    myBM.myVS.lastScrollBy: {5}"
                                                    , indent
                                                    , NamedPtr
                                                    , List_OrgPtDown.ToString()
                                                    , List_Org_Y
                                                    , newPT.ToString()
                                                    , myBM_Child.myVS.lastScrollBy ) );

                        lastMouseMoveY = _objY - List_OrgPtDown.Y;

                        lastMouseMoveY += myBM_Child.myVS.lastScrollBy; 
                    }
                    else
                    {
                        DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}       List_OrgPtDown: null    newPT: {2}"
                                                                    , indent
                                                                    , NamedPtr
                                                                    , newPT.ToString() ) );

                        List_OrgPtDown  = new MyPoint( newPT );
                        List_Org_Y      = myBM_Child.myVS.myScrollBy;

                        return;
                    }

                    var absMove = Math.Abs( lastMouseMoveY );

                    if ( absMove <= 2 )
                    {
                        DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}     deltaY {2}   ignore minor panning"
                                                                    , indent
                                                                    , NamedPtr
                                                                    , lastMouseMoveY ) );
                        return;
                    }

                    List_Panning = true;

                    _Y = List_Org_Y + lastMouseMoveY;

                    DebugStuff.MyDebug.DPrint_Output( DebugStuff.Global.sprintf( "{0}{1}   List_Org_Y {2}    delta {3}   _Y {4}      List_OrgPtDown: {5} *****************************************************************"
                                                                , indent
                                                                , myBM_Child.NamedPtr
                                                                , List_Org_Y
                                                                , lastMouseMoveY
                                                                , _Y
                                                                , List_OrgPtDown.ToString() ) );
                }
                else
                {
                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}  Doing scroll wheel. ", indent, NamedPtr ) ); 
                    
                    MyForms.MyFormType.doListNavigation( indent, myForm.theType, this, APP.eToDo.none, -delta/60 );

                    _Y = myBM_Child.myVS.myScrollBy;
                }

                DebugStuff.MyDebug.DPrint_Output( DebugStuff.Global.sprintf( "{0} _Y {1}", indent, _Y ) );

                int max_Delta = -(my_ViewStk.myH - 100);

                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} _Y {1}    max_Delta {2}"
                                                            , indent
                                                            , _Y
                                                            , max_Delta ) );

                _Y = Math.Max( _Y, max_Delta );

                myBM_Child.myVS.setScrollBy( indent, _Y );
                myBM_Child.myVS.setUseExistingBM( indent );  //  Use existing BM, do not constitute a new one

                this.refreshMe_BM( indent );

                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}  {1}   myBM: '{2}'    myListView: '{3}'"
                                                            , indent
                                                            , NamedPtr
                                                            , myBM?.NamedPtr
                                                            , NamedPtr ) );

                myBM_Child.refreshMe_BM( indent ); 
            }

            public void sendForcedScrollingEnabledMsg( string indent )
            {
                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}     this.doForcedScrolling"
                                                                , indent
                                                                , myBM?.NamedPtr ) );

                APP.SendMsgBox_OK( indent, "Touch-scrolling is set"
                                           , "Please clear to use mouse clicks:"
                                           , MyFormType.myDoNothing_OK );
            }

            public bool checkForcedScrolling( string indent )
            {
                return false;
            }

            public void LV_doMouseDblClk( string indent, MyPoint newPT )
            {
                try
                {
                    MyControl_BitMap myBM_Child = this.getMyBM_Child();

                    if ( checkForcedScrolling( indent ) )
                    {
                        //  Touch-scrolling overrules the use of double-taps

                        return;
                    }

                    int _X = newPT.X;
                    int _Y = newPT.Y;

                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}     x:y {2}:{3}"
                                                                , indent
                                                                , myBM_Child?.NamedPtr
                                                                , _X
                                                                , _Y ) );

                    MyRowStk rowStk;

                    this.setList_SelectedRow( indent, this.getRowAt( indent, myBM_Child, _Y, out rowStk ) );

                    this.setDownOnListRowStk( indent, null );

                    doDoubleClick.Invoke( this );

                    myBM_Child.refreshMe_BM( indent );
                }
                catch ( Exception e )
                {
                    DebugStuff.Global.DumpException( e );
                }
            }
            #endregion List Mouse events

            public void refresh_list( string indent )
            {
                APP.RefreshMe( indent, my_ViewStk, false );
            }

            public void clearSelection( string indent )
            {
                if ( this.multiRowSelect.Count > 0 )
                {
                    this.multiRowSelect.ClearList();

                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}  refresh the list: multiRowSelect is clear"
                                                                , indent ) );
                }

                this.setDownOnListRowStk( indent, null );
                this.setList_SelectedRow( indent, -1 );
            
                myRefresh( "" ); 
            }

            public MyArrayList<MyRowStk> multiRowSelect
            {
                get
                {
                    if ( this.___multiRowSelect == null )
                    {
                        this.___multiRowSelect = new MyArrayList<MyRowStk>();
                    }

                    return this.___multiRowSelect;
                }
            }

            public bool doTheSinglePress( string indent, int row, long downDeltaTicks )
            {
                bool ret_val = false;

                if ( row < 0 )
                {
                    DebugStuff.MyDebug.DPrint_eyeCatcher(
                                                 DebugStuff.Global.sprintf( "{0}Invalid row: {1}"
                                                                , indent
                                                                , row ) );
                    return true;
                }

                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}selection changed: {1}        ignore    multiRowSelect.Count: {2}"
                                                           , indent
                                                           , row
                                                           , this.multiRowSelect.Count ) );
                
                if ( hasChildren() )
                {
                    MyControl_BitMap myBM_Child = ( MyControl_BitMap ) this.firstChild();

                    var rowVS = myBM_Child.myVS;

                    if ( rowVS.HasChildren() 
                            && rowVS.Count > row )
                    {
                        var rowStk      = ( MyRowStk ) rowVS.AtIndex(row);

                        if ( MyClk.isValid( downDeltaTicks ) )
                        {
                            var delta_sec   = MyClk.toSeconds( downDeltaTicks );

                            if ( delta_sec >= 1 
                                 || this.multiRowSelect.Count > 0 )
                            {
                                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} delta_sec: {1}    multiRowSelect.Count: {2}"
                                                            , indent
                                                            , delta_sec
                                                            , this.multiRowSelect.Count ) );

                                if ( ! this.multiRowSelect.Contains( rowStk ) )
                                {
                                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} multiRowSelect <<<<<<<< [{1}]   {2} "
                                                                , indent
                                                                , row
                                                                , rowStk.namedPtr ) );

                                    this.multiRowSelect.Add( rowStk );
                                }

                                this.setList_SelectedRow( indent, -1 );
                                this.setDownOnListRowStk( indent, null );

                                ret_val = true;
                            }
                            else
                            {
                                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} delta_sec: {1}    multiRowSelect.Count: {2}"
                                                            , indent
                                                            , delta_sec
                                                            , this.multiRowSelect.Count ) );

                                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}selection: {1}    rowVS: {2}"
                                                                    , indent
                                                                    , row
                                                                    , rowVS.namedPtr ) );
                                {
                                    this.setSelectedListRowStk( indent, rowStk );
                                }
                            }
                        }

                        myRefresh( "" );
                    }
                }
                else
                {
                    DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}selection row out of range {1}"
                                                               , indent
                                                               , row ) );
                }

                DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}Returns: {1}"
                                                           , indent
                                                           , ret_val ) );
                return ret_val;
            }

            #region DownOnListRowStk
            get_set<MyRowStk> ___DownOnListRowStk
            {
                get
                {
                    if ( this___DownOnListRowStk == null )
                    {
                        this.this___DownOnListRowStk = new get_set<MyRowStk>();
                    }

                    return this___DownOnListRowStk;
                }
            }

            public MyRowStk DownOnListRowStk
            {
                get
                {
                    return ___DownOnListRowStk.get;
                }
            }

            public MyRowStk setDownOnListRowStk( string indent, MyRowStk t )
            {
                return ___DownOnListRowStk.set( indent, t );
            }
            #endregion DownOnListRowStk

            #region SelectedListRowStk
            get_set<MyRowStk> ___SelectedListRowStk
            {
                get
                {
                    if ( this___SelectedListRowStk == null )
                    {
                        this.this___SelectedListRowStk = new get_set<MyRowStk>();
                    }

                    return this___SelectedListRowStk;
                }
            }

            public MyRowStk SelectedListRowStk
            {
                get
                {
                    return ___SelectedListRowStk.get;
                }
            }

            public MyRowStk setSelectedListRowStk( string indent, 
                                                   MyRowStk t, 
                                                   [CallerMemberName] string m = "",
                                                   [CallerFilePath] string s = "",
                                                   [CallerLineNumber] int n = 0 )
            {
                return null;
            }

            #endregion SelectedListRowStk
        }
        #endregion MyControl_ListView - Scroll Panel

        #endregion MyControl_ListView

        #region 

        #region MyForms - class MyControl_TextEditor

        public class MyControl_TextEditor : MyControl_TextBox
        {
            public MyControl_TextEditor( string indent, eForms which, Forms_Attribute attr, MyFormType theForm )
                : base( indent, which, attr, theForm )
            {
                isMultiLine = true;
            }
        }

        #endregion MyForms - class MyControl_TextEditor

        #region MyForms - class MyControl_TextBox

        public partial class MyControl_TextBox : MyControl_BitMap
        {
            public bool        isMultiLine  = false;
            public bool        isExpand     = false;
            public bool        isPasswordTB = false;
            public MyComment   myTextBox_w  = null; 

            public MyTextBox   ___myTextBox = null;
            public bool didInitOnce = false;

            private MyView_Stk ___TextBox_VS = null;

            public bool myFocus = false;
            public bool forceLowerCase  = false;
            public bool isTextBox       = false;

            string ___hiddenText = "";

            MyStackList<string> charStack_pre = new MyStackList<string>();
            MyStackList<string> charStack_post = new MyStackList<string>();

            bool ____showPW = true;
            
            string ___myPlaceholder = " ";

            public override bool IsFlipped
            {
                get
                {
                    return true;
                }
            }

            #region MyControl_TextBox - Constructors and Destructors

            public MyControl_TextBox( string indent,
                                      eForms which, 
                                      Forms_Attribute attr, 
                                      MyFormType theForm )
                : base( indent, which, attr.name, attr.img, theForm 
                , MyControl_BitMap.kSkip_AddInstance )
            {
                myForm  = theForm;

                if ( attr.pw == "true" )
                {
                    isPasswordTB = true;
                }

                myRect.owner = this;
                whichEForm = which;
                Name = attr.name;
                isFormsTextBox = true;

                fontSize   = SysConst.kDef_TextBox_FontSize;
                myRect     = SysConst.kDef_Form_Rect;

                myBackColor = SysConst.kDef_Form_Text_BackColor;
                myTextColor = SysConst.kDef_Form_Text_FontColor;

                MyForms.InstanceName.Add_InstanceName( attr.name, this, which, theForm );
            }
            #endregion MyControl_TextBox - Constructors and Destructors

            public void clearBorder()
            {
                myVS?.setBorderType(    eBorderType.none, 
                                        eBorderType.none, 
                                        eBorderType.none, 
                                        eBorderType.none );

                myVS?.ChildFirst()?.setBorderType(    eBorderType.none, 
                                                      eBorderType.none, 
                                                      eBorderType.none, 
                                                      eBorderType.none );

                myVS?.ChildFirst()?.ChildFirst()?.setBorderType(    eBorderType.none,
                                                                    eBorderType.none,
                                                                    eBorderType.none,
                                                                    eBorderType.none );

                myVS?.ChildFirst()?.ChildFirst()?.ChildFirst()?.setBorderType( eBorderType.none, 
                                                                                eBorderType.none, 
                                                                                eBorderType.none, 
                                                                                eBorderType.none );
            }

            public void moveResize( string indent = "" )
            {
                indent = $"mRz1[{moveResize_Counter++}]" + indent;

                var myRect_ = myRect;
                
                moveResizeControl( indent, this, myRect_ );
            }

            public MyStack getTextStack()
            {
                MyStack ret_val = null;

                var _myNode = getMyVS()?.GetChild_myNode();
                if ( _myNode != null )
                {
                    ret_val = ( MyStack ) _myNode._myParent;
                }

                return ret_val;
            }

            public void set__myText( string str )
            {
                myText = str;
            }
            
            public string obscureText( string cleanTxt )
            {
                string retValue = " ";

                if ( cleanTxt != " " && cleanTxt != null )
                {
                    retValue = "";

                    for ( int loop = 0; loop < cleanTxt.Length; loop++ )
                    {
                        retValue += "*";
                    }
                }

                return retValue;
            }

            public string hiddenText
            {
                get
                {
                    return this.___hiddenText;
                }
                set
                {
                    this.___hiddenText = value;

                    if ( APP.isValid( this.___hiddenText ) 
                            && this.___hiddenText.Contains( "*" ) )
                    {
                        this.___hiddenText = this.___hiddenText.Replace( "*", "" );
                    }
                }
            }

            public string myTextRaw
            {
                get
                {
                    return hiddenText;
                }
            }

            public string myText 
            {
                get
                {
                    string retValue = DebugStuff.Global.cleanText( hiddenText );

                    if ( ! APP.Remove_Placeholders )
                    {
                        if ( APP.isValid( retValue ) && retValue.Equals( myPlaceholder ) )
                        {
                            retValue = "";
                            return retValue;
                        }
                    }

                    if ( APP.isValid( retValue ) )
                    {
                        DebugStuff.MyDebug.DoAssert( ! retValue.Contains( "*" ), "Cannot save a * here" );
                    }

                    return retValue;
                }
                set
                {
                    #region myText - initialized when the pageDiagram/callingPage is changed

                    string indent = "__SetText: ";

                    string cleanValue = value;

                    if ( value != null && value == "" )
                    {
                        //  The text box cannot have no displayed text,
                        //      else the editor will crash

                        cleanValue = " ";
                    }

                    if ( value != null && value.Contains( "*" ) )
                    {
                        //  do not allow the set for obscured text

                        return;
                    }

                    hiddenText = cleanValue;
                       
                    mySet_Text( indent, hiddenText );

                    #endregion myText - initialized when the pageDiagram/callingPage is changed
                }
            }
            
            public MyTextBox myTextBox
            {
                get
                {
                    return this.___myTextBox;
                }
                set
                {
                    this.___myTextBox = value;
                }
            }

            public void initTextBox ( string            indent
                                    , MyFormType        theForm
                                    , string            placeholder = null )
            {
                if ( didInitOnce ) return;

                didInitOnce = true;

                if ( ! APP.Remove_Placeholders )
                {
                    if ( APP.isValid( placeholder ) )
                    {
                        myPlaceholder       = placeholder;
                    }
                }

                setMyVS( indent, TextBox_VS, theForm );

                myTextBox = ( MyTextBox ) ML.MakeFromXml( indent, ML.my_textbox( ML.mo(" ", ""), "" ) );

                TextBox_VS.Set_mySize( indent, mySize );
                TextBox_VS.Set_fixed_Size( indent );

                TextBox_VS.setMyVertAlign( eVertAlign.Center );
                myTextBox.setMyVertAlign( eVertAlign.Center );

                this.___myVS.myAddChild( indent, myTextBox );

                myTextBox.myControl_TextBox = this;
              
                myText = " ";

                APP.setSelected_MyTextBox( indent, null );

                ProcPlcHolder_Unfocus( indent );
            }

            public void setHorzAlign( eHorzAlign horz )
            {
                this.TextBox_VS?.setMyHorzAlign( horz );
                myTextBox?.setMyHorzAlign( horz );
            }

            public void initTextBox_wrapped ( string indent
                                            , MyFormType theForm
                                            , string placeholder = null )
            {
                if ( didInitOnce ) return;

                didInitOnce = true;

                if ( !APP.Remove_Placeholders )
                {
                    if ( APP.isValid( placeholder ) )
                    {
                        myPlaceholder = placeholder;
                    }
                }

                setMyVS( indent, TextBox_VS, theForm );

                myTextBox_w = ( MyComment ) ML.MakeFromXml(indent, CloudML.kEmptyCmt );

                myTextBox_w.Set_mySize( indent, mySize );
                myTextBox_w.Set_fixed_Size( indent );

                myTextBox_w.ChildFirst().Set_mySize( indent, mySize );
                myTextBox_w.ChildFirst().Set_fixed_Size( indent );

                TextBox_VS.setMyVertAlign( eVertAlign.Center );

                myTextBox?.setMyVertAlign( eVertAlign.Center );
                myTextBox_w?.setMyVertAlign( eVertAlign.Top );

                if ( myTextBox != null )
                {
                    this.___myVS.myAddChild( indent, myTextBox );

                    myTextBox.myControl_TextBox = this;
              
                    myText = " ";

                    APP.setSelected_MyTextBox( indent, null );
                }
                else if ( myTextBox_w != null )
                {
                    this.___myVS.myAddChild( indent, this.myTextBox_w );

                    APP.setSelected_MyTextBox( indent, null );
                }

                ProcPlcHolder_Unfocus( indent );
            }
        }

        #endregion MyForms - class MyControl_TextBox

        #endregion
    }
}
