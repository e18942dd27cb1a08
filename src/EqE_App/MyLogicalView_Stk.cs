/*
 * Manages a stack view that hosts other view stacks and controls its own place among its siblings.
 * myLogViewOn lays out a view to be added, picks its top-left point from alignment when none is
 * given, then places it and adds it as a child. BringToFront_Logical and SendBackOneLeve_Logical
 * move this view within the list it sits on. They then move any keyboard, op and virtual-mouse
 * objects found among APP.UserSpace_VS's children to the end of that same list. myResize and
 * myMove store a size, rerun CalcSizeLayout, and myMove can also queue a refresh.
 */
using System;
using System.Linq;
using DebugStuff;
using static DebugStuff.MyDebug;
using static DebugStuff.Global;
using static EqE_App.Dynamics;

namespace EqE_App
{
  /// <summary>
  /// Extends MyStack with a minimized flag, a shape counter, a scale factor and the view stack it
  /// sits on; the edge and corner properties below all read myRect.
  /// </summary>
  public class MyLogicalView_Stk : MyStack
  {
    public bool drawOnTop;
    public bool dontDrawMe;

    /// <summary>
    /// Written only by myMove, and only when it is given a size: true when that size equals
    /// SysConst.kDef_Tile_Size in both W and H, false otherwise.
    /// </summary>
    public bool _minimized;
    public int  NextShape_Num = 1;                // shape data Num on line

    float ___myLogicalViewScaleFactor = (float)1;  public float myLogicalViewScaleFactor    { get { return ___myLogicalViewScaleFactor;    } set{ ___myLogicalViewScaleFactor = value;    } }
    /// <summary>
    /// This is the physical equipvelent that we are on [all coordinates are relative to this guy]
    /// 
    /// PHYSICAL NOTE: this can be null == off screen
    /// </summary>
    MyView_Stk ___viewStk_ImOn = null;             public MyView_Stk viewStk_ImOn            { get { return ___viewStk_ImOn;                } set{ ___viewStk_ImOn = value;                } }

    /// <summary>
    /// These two are built from myLoc_Copy plus myWidth/myHeight, while TopRight and BottomRight
    /// below come from myRect.
    /// </summary>
    public MyPoint _myPhys_TopRight      { get { return myLoc_Copy + new MyPoint( myWidth,            0 ); } }
    public MyPoint _myPhys_BottomRight   { get { return myLoc_Copy + new MyPoint( myWidth, myHeight    ); } }

    public int Bottom  { get { return myRect.Bottom;  } }
    public int Top     { get { return myRect.Top;     } }
    public int Left    { get { return myRect.Left;    } }
    public int Right   { get { return myRect.Right;   } }

    public MyPoint Center       { get { return myRect.Center;        } }

    public MyPoint TopLeft      { get { return myRect.TopLeft;       } }
    public MyPoint TopRight     { get { return myRect.TopRight;      } }
    public MyPoint TopCenter    { get { return myRect.TopCenter;     } }

    public MyPoint BottomLeft   { get { return myRect.BottomLeft;    } }
    public MyPoint BottomRight  { get { return myRect.BottomRight;   } }
    public MyPoint BottomCenter { get { return myRect.BottomCenter;  } }


    /// <summary>
    /// Tags the instance with the myLogView_Stk class bit, sets it to draw on top, and draws every
    /// border side last; the debug line prints only when APP.Debug_Highlights is set.
    /// </summary>
    public MyLogicalView_Stk( string indent, string name, MyRectangle rect, bool read_only, eStkDir dir = eStkDir.Horz_LeftRight, eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Center ) : base( indent, name, rect, read_only, dir, horz, vert )
    {
      myType.SetBit( bClassType.myLogView_Stk);  // Every pane has one of me

      drawOnTop   = true;
      setBorderType( eBorderType.All, eBorderType.drawLast );
      if( APP.Debug_Highlights ){  MyDebug.DPrint( sprintf( "{0}{1} set eBorderType.drawLast", indent, namedPtr ) );  }

    }

    /// <summary>
    /// Returns the sum of the locations of all ancestors of lb; lb's own location is not added.
    /// </summary>
    public static MyPoint CalcGlobalPhysLoc( string indent, MyBase lb )
    {
      MyPoint pt = new MyPoint();
      pt = CalcGlobalPhysLoc_Recurse( indent, lb, pt );
      return pt;
    }

    /// <summary>
    /// Each level adds the parent's myLoc_Copy and recurses on that parent, ending at a node with
    /// no parent. Example: a parent at (10,20) whose own parent at (5,5) has no parent yields the
    /// start point plus (15,25). Both branches add the same value; the MyView_Stk branch just reads
    /// it through a cast.
    /// </summary>
    private static MyPoint CalcGlobalPhysLoc_Recurse( string indent, MyBase lb, MyPoint pt )
    {
      MyPoint result = pt;

      if( lb._myParent != null )
      {
        if( lb._myParent.myType.isMyView_Stk )
        {
          MyView_Stk pV = ( MyView_Stk ) lb._myParent;
          pt    += pV.myLoc_Copy;
          result = CalcGlobalPhysLoc_Recurse( indent + "    ", lb._myParent, pt );
        }
        else
        {
          pt    += lb._myParent.myLoc_Copy;
          result = CalcGlobalPhysLoc_Recurse( indent + "    ", lb._myParent, pt );
        }
      }

      return result;
    }

    public void myLogViewOn( string indent, MyView_Stk view_to_add, MyPoint topLeft_pt = null, eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Bottom )
    {
      indent += "myViewOn: ";

      MyDebug.DPrint( sprintf( "{0}{1}  <<============ {2}", indent, NamedPtr_rect( this ), NamedPtr_rect( view_to_add ) ) );

      // Layout must run first so that mySize_RO and myHeight hold the added view's new size before
      // the alignment arithmetic below uses them.
      view_to_add.CalcSizeLayout( indent ); // let me see what my size is

      MyDebug.DPrint( sprintf( "{0}new size:  {1}          topLeft_pt: {2} ", indent, NamedPtr_rect( view_to_add ), topLeft_pt != null ? topLeft_pt.ToString() : "null" ) );

      // set the placement
      if( topLeft_pt == null )
      {
        // Placement is worked out against this view's own width and height, not the main window's;
        // the main window size is only printed.
        int ww = myWidth;
        int hh = myHeight;
        MyDebug.DPrint( sprintf( "{0} {1} {2} {3}   _myMainWindow: {4}:{5}", indent, horz, vert, view_to_add.mySize_RO.ToString(), MyMainWindow.MyWidth, MyMainWindow.MyHeight ) );
        MyDebug.DPrint( sprintf( "{0} {1} {2} {3}   APP.NavBar: {4}:{5}", indent, horz, vert, view_to_add.mySize_RO.ToString(), ww, hh ) );

        topLeft_pt = new MyPoint();

        // I only do this when nobody has locked up the left, 
        //  someone has a super special thing to do
        if( topLeft_pt.X == 0 )
        {
          switch( horz )
          {
            case eHorzAlign.Left:
              topLeft_pt.X = 0 ;
              break;

            case eHorzAlign.Right:
              // Right places the right edge of the added view at this view's width.
              topLeft_pt.X = ww - view_to_add.mySize_RO.Width;
              break;

            case eHorzAlign.Center:
              // Example: ww = 800 and a child width of 200 give X = 300; an odd difference is
              // truncated by integer division, and a wider child gives a negative X.
              topLeft_pt.X = ( ww - view_to_add.mySize_RO.Width ) / 2;
              MyDebug.DPrint( sprintf( "{0} set topLeft_pt.X:  {1}", indent, topLeft_pt.X ) );
              break;
          }
        }

        if( topLeft_pt.Y == 0 )
        {
          switch( vert )
          {
            case eVertAlign.Bottom:
              // Example: hh = 600 and a child height of 100 give 500, less 50 gives 450; a child
              // taller than hh - 50 is pinned to 0. Vertical cases use myHeight while horizontal
              // cases use mySize_RO.Width.
              topLeft_pt.Y = hh - view_to_add.myHeight;
              topLeft_pt.Y -= 50;  // allow for checkBoxes to be pressed
              if( topLeft_pt.Y < 0 )
              { topLeft_pt.Y =  0; }

              MyDebug.DPrint( sprintf( "{0} set topLeft_pt.Y:  {1}", indent, topLeft_pt.Y ) );
              break;

            case eVertAlign.Top:
              topLeft_pt.Y = 0;
              break;

            case eVertAlign.Center:
              // Unlike Bottom, this is not clamped, so a child taller than this view gets a
              // negative Y.
              topLeft_pt.Y = ( hh - view_to_add.myHeight ) / 2;
              MyDebug.DPrint( sprintf( "{0} set topLeft_pt.Y:  {1}", indent, topLeft_pt.Y ) );
              break;
          }
        }
      }

      // set the given topLeft_pt
      MyPoint loc = new MyPoint( topLeft_pt );
      MyDebug.DPrint( sprintf( "{0}{1}      topLeft: {2}        {3}       this.Count {4}", indent, Dynamics.NamedPtr( view_to_add ), topLeft_pt.ToString(), NamedPtr( view_to_add ), Count ) );

      // set the placement on this view
      view_to_add.setMyLoc( indent, loc );

      // The location is set before the child is added, so the child is never on the list without a
      // position.
      myAddChild( indent, view_to_add, false );

      MyDebug.DPrint( sprintf( "{0}{1}",  indent, NamedPtr_rect( view_to_add ) ) );
    }

    /// <summary>
    /// Here the primary purpose is to put this guy up front
    /// but the keyboard and tooltip can also be here
    /// but they need to be in front of this guy
    /// </summary>
    public bool BringToFront_Logical( string indent, bool debug_this = false )
    {
      bool result = false;

      try
      {
        // Does nothing and returns false when this view is on no list or is already last on it.
        if( List_Im_On != null && ( myIndex != ( List_Im_On.Count - 1 ) ) )
        {
          int  oldMyIndex = myIndex;
          var  myList     = List_Im_On;

          // for the logical screen clump together these 3 objects at the front

          if( debug_this )
          {
            DPrint_whereFrom( sprintf( "{0} push this {1}  to the end of {2}  for logical version", indent, NamedPtr_rect( this ), List_Im_On.namedPtr ) );
          }
          // List_Im_On is saved into myList beforehand, and the re-add uses that saved reference;
          // removing and appending moves this view to the end.
          RemoveMe( indent, debug_this );
          myList.AddLast( this );

          MyKeyboard    keyboard = null;
          MyOp          op       = null;
          MyTip_VirtualMouse virtMouse = null;

          // figure out what keyboard, torltip are in the list
          myList.ToArray();
          // The scan runs over APP.UserSpace_VS's children, not over myList; if several objects of
          // one type exist, the last one seen is the one kept.
          var lbit = new MyForEach< MyBase >( APP.UserSpace_VS.ChildList() );
          while( MyForEach< MyBase >.iterate( out MyBase lb, ref lbit ) )
          {
            if( debug_this )
            {
              MyDebug.DPrint( sprintf( "{0} on UserSpace_VS list: {1}", indent, NamedPtr_rect( lb ) ) );
            }

            if( lb is MyKeyboard )
            {
              keyboard = ( MyKeyboard ) lb;
            }

            if( lb is MyOp )
            {
              op = ( MyOp ) lb;
            }

            if( lb is MyTip_VirtualMouse )
            {
              virtMouse = ( MyTip_VirtualMouse ) lb;
            }
          }

          if( debug_this )
          {
            MyDebug.DPrint( sprintf( "{0} on UserSpace_VS list: keyboard  '{1}'", indent, NamedPtr_rect( keyboard ) ) );
            MyDebug.DPrint( sprintf( "{0} on UserSpace_VS list: ToolTip   '{1}'", indent, NamedPtr_rect( op ) ) );
            MyDebug.DPrint( sprintf( "{0} on UserSpace_VS list: VirtMouse '{1}'", indent, NamedPtr_rect( virtMouse ) ) );
          }

          // make sure keyboard is above this on the common list
          if( keyboard != null )
          {
            // Re-adding in the order keyboard, op, virtMouse leaves the virtual mouse last, with
            // all three after this view on myList.
            keyboard.RemoveMe( indent, debug_this );
            myList.AddLast( keyboard );
          }

          // make sure toolTip is above this on the common list
          if( op != null )
          {
            op.RemoveMe( indent, debug_this );
            myList.AddLast( op );
          }

          // make sure virtMouse is above this on the common list
          if( virtMouse != null )
          {
            virtMouse.RemoveMe( indent, debug_this );
            myList.AddLast( virtMouse );
          }

          // change means we updated the 
          // tree and we should do a refresh
          if( myIndex != oldMyIndex )
          {
            // Compares the final index, after the helper objects have moved, with the index before
            // the call.
            result = true;
          }
        }
      }
      catch( Exception e )
      {
        // Exceptions are dumped and swallowed, and result stays false because it is only set after
        // every step has finished.
        DumpException( e, "" );
      }
      return result;
    }

    public bool SendBackOneLeve_Logical( string indent, bool debug_this = false )
    {
      bool result = false;

      try
      {
        // Does nothing and returns false when this view is on no list or is already first.
        if( List_Im_On != null && ( myIndex != 0 ) )
        {
          int  oldMyIndex = myIndex;
          var  myList     = List_Im_On;

          if( debug_this )
          {
            DPrint_whereFrom( sprintf( "{0} send back one level  {1} ", indent, NamedPtr_rect( this ) ) );
          }

          int  iGood =  RemoveMe( indent, debug_this );
          // Reinserts this view one position before the index that RemoveMe reports, so it steps
          // back one place; the helper objects are then moved to the end as in
          // BringToFront_Logical.
          myList.InsertAt( this, iGood - 1 );

          MyKeyboard    keyboard = null;
          MyOp          op       = null;
          MyTip_VirtualMouse virtMouse = null;

          // figure out what keyboard, torltip are in the list
          myList.ToArray();
          var lbit = new MyForEach< MyBase >( APP.UserSpace_VS.ChildList() );
          while( MyForEach< MyBase >.iterate( out MyBase lb, ref lbit ) )
          {
            if( debug_this )
            {
              MyDebug.DPrint( sprintf( "{0} on UserSpace_VS list: {1}", indent, NamedPtr_rect( lb ) ) );
            }

            if( lb is MyKeyboard )
            {
              keyboard = ( MyKeyboard ) lb;
            }

            if( lb is MyOp )
            {
              op = ( MyOp ) lb;
            }

            if( lb is MyTip_VirtualMouse )
            {
              virtMouse = ( MyTip_VirtualMouse ) lb;
            }
          }

          if( debug_this )
          {
            MyDebug.DPrint( sprintf( "{0} on UserSpace_VS list: keyboard  '{1}'", indent, NamedPtr_rect( keyboard ) ) );
            MyDebug.DPrint( sprintf( "{0} on UserSpace_VS list: ToolTip   '{1}'", indent, NamedPtr_rect( op ) ) );
            MyDebug.DPrint( sprintf( "{0} on UserSpace_VS list: VirtMouse '{1}'", indent, NamedPtr_rect( virtMouse ) ) );
          }

          // make sure keyboard is above this on the common list
          if( keyboard != null )
          {
            keyboard.RemoveMe( indent, debug_this );
            myList.AddLast( keyboard );
          }

          // make sure toolTip is above this on the common list
          if( op != null )
          {
            op.RemoveMe( indent, debug_this );
            myList.AddLast( op );
          }

          // make sure virtMouse is above this on the common list
          if( virtMouse != null )
          {
            virtMouse.RemoveMe( indent, debug_this );
            myList.AddLast( virtMouse );
          }

          // change means we updated the 
          // tree and we should do a refresh
          if( myIndex != oldMyIndex )
          {
            // The index check runs after the helpers are re-appended, and moving a helper that sat
            // before this view can also shift myIndex.
            result = true;
          }
        }
      }
      catch( Exception e )
      {
        // As in BringToFront_Logical, an exception is logged and the call returns false.
        DumpException( e, "" );
      }
      return result;
    }


    /// <summary>
    /// come back and recalc the entire thing
    /// </summary>
    public void myReCalc_ReLoad( string indent )
    {
      // Layout runs before the refresh request so that the refresh sees the recalculated sizes.
      CalcSizeLayout( indent ); // come into play here.
      APP.RefreshMe( indent, this );
    }

    public void myResize( string indent, MySize newSize )
    {
      var  old_mySize_RO = mySize_RO;

      MyDebug.DPrint( sprintf( "{0}{1}           Resize too:  {2}", indent, NamedPtr_rect( this ), newSize.ToString() ) );
      // Sizes of 1 or less are raised to 2 on each axis separately; for example, 0×50 becomes
      // 2×50. The same newSize object is then stored.
      if( newSize.Width <= 1 )
      {
        newSize.SetWidth( 2, "Avoid minimum" );
      }

      if( newSize.Height <= 1 )
      {
        newSize.SetHeight( 2, "Avoid minimum" );
      }
      // The fixed size and the current size are both set before layout, so CalcSizeLayout works
      // from the new size.
      Set_fixed_Size( indent, newSize );
      Set_mySize( indent, newSize );
      MyDebug.DPrint( sprintf( "{0}{1}    set newSize: {2}", indent, NamedPtr_rect( this ), newSize.ToString() ) );

      CalcSizeLayout( indent );

      MyDebug.DPrint( sprintf( "{0}{1}           ", indent, NamedPtr_rect( this ) ) );
    }

    public void myMove( string indent, MyPoint top_left_pt, MySize newSize = null, bool noRecalc = false, bool noRefresh = false, bool debug_this = false )
    {
      indent += GetIndent();
      MyView_Stk old__viewStk_ImOn = viewStk_ImOn;

      if( debug_this ){ MyDebug.DPrint_whereFrom( sprintf( "{0}{1}  noRecalc: {2}   from: {3}   too:  {4}  {5}  current__viewStk_ImOn:  {6}", indent, NamedPtr( this ), noRecalc, myLoc_Copy.ToString(), top_left_pt.ToString(), ( newSize != null ) ? newSize.ToString() : "-null-", NamedPtr( old__viewStk_ImOn ) ) ); }
      // The grab bar, if this view has one, is told before any size change; newSize may still be
      // null at this point.
      MyGrabBar grabBar = GetChild_myGrabBar();
      grabBar?.ProcessBeforeResize( indent, newSize, true );

      // With no newSize the current size is kept, so the call only moves the view.
      MySize newSizeOrigSize = mySize_RO;
      if( newSize != null )
      {
        if( newSize.W != SysConst.kDef_Tile_Size.W || newSize.H != SysConst.kDef_Tile_Size.H )
        {
          _minimized = false;
        }
        else
        {
          _minimized = true;
        }

        newSizeOrigSize = newSize;
        Set_fixed_Size( indent, newSize );
        Set_mySize( indent, newSize );

        if( debug_this ){ MyDebug.DPrint( sprintf( "{0}{1}    set newSize: {2}", indent, NamedPtr_rect( this ), newSize.ToString() ) ); }
      }

      // The clamp to 2 below changes only this rectangle copy; a size of 1 or less already passed
      // to Set_mySize is stored as is.
      MyRectangle myRect_copy = new MyRectangle( top_left_pt, newSizeOrigSize );

      if( myRect_copy.Width <= 1 ){ myRect_copy.Width = 2; }

      if( myRect_copy.Height <= 1 ){ myRect_copy.Height = 2; }

      if( debug_this ){ MyDebug.DPrint( sprintf( "{0}{1}  too:  {2}", indent, NamedPtr( this ), myRect_copy.ToString() ) ); }
      // myRect is replaced in full, both position and size, after the clamp.
      myRect = myRect_copy;

      // Callers making several changes can pass noRecalc to skip the layout pass here.
      if( !noRecalc )
      {
        MyDebug.DPrint_whereFrom( sprintf( "{0}this.CalcSizeLayout: {1}", indent, Dynamics.NamedPtr( this ) ) );
        CalcSizeLayout( indent );             // come into play here.
      }

      // debug prints
      if( debug_this ){ DumpAll( indent, 0 ); }

      // The refresh is queued for all of APP.UserSpace_VS rather than for this view alone;
      // noRefresh skips it.
      if( !noRefresh ){ APP.addMyToDo( indent, APP.eToDo.eRefreshMB, APP.UserSpace_VS ); }
    }
  }
}
