/*
 * Keeps a navigation stack of form instances, with a cursor index into it, and puts the chosen
 * form onto the single physical page view. It also finds which nested control lies under a point,
 * converts points into control-relative coordinates, and stores hover and tooltip state. OpenForm
 * is the main path: it clears menus and messages, pushes the form with setNewTop, and attaches it
 * with OpenForm_Physical. It then sizes the form with resizeFormPhysical. getPrev and getNext only
 * move the index. getTop reads the entry at the index, or the last entry when the index is at or
 * past the end. The state values live in lazily created get_set wrappers whose setters take an
 * indent string.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CoreGraphics;
using System.Runtime.InteropServices;
using AppKit;
using Foundation;

using DebugStuff;
using static DebugStuff.Global;



namespace EqE_App
{
	public partial class MyForms
	{

		/// <summary>
		/// The compiler fills in the caller's line number when the argument is omitted, so a call
		/// with no arguments returns the line it is written on.
		/// </summary>
		public static int __LINE__([CallerLineNumber] int lineNumber = 0)         { return lineNumber; }
		/// <summary>
		/// Returns the source file path of the calling code, filled in by the compiler when no
		/// argument is passed.
		/// </summary>
		public static string __FILE__([CallerFilePath] string fileName = "")      { return fileName; }
		/// <summary>
		/// Returns the name of the calling member, filled in by the compiler when no argument is
		/// passed.
		/// </summary>
		public static string __METHOD__([CallerMemberName] string name = "")      { return name; }


		public string test_method() {  
			// Only an exact empty string gives ""; a null test_name is not equal to "" and so
			// returns "1".
			if( test_name == "" ) return "";
			else return "1";
		}


		/// <summary>
		/// Uses reflection to list every public and non-public, static and instance field declared
		/// on Form_Signin, printing the count and then each name; the return value is always empty.
		/// </summary>
		public static string dumpInstanceNames()
		{
			FieldInfo[] fields = typeof( MyForms.Form_Signin).GetFields(
				BindingFlags.Static|BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
			MyDebug.myConsoleWrite( "  ============ fields count: " + fields.Length.ToString() );
			foreach( FieldInfo fi in fields ) {
				MyDebug.myConsoleWrite( "         : " + fi.Name );
			}
			return "";
		}

		/// <summary>
		/// Orders controls top to bottom, then left to right: y decides first and x only breaks
		/// ties. For example, (x=5,y=10) against (x=2,y=10) has equal y and 5 &gt; 2, so it returns
		/// 1 and the second control sorts first. Both arguments must be sortedControl, or the casts
		/// throw.
		/// </summary>
		public static int CompareControl( object n1, object n2 )
		{
			MyForms.sortedControl ctl1 = (MyForms.sortedControl)n1;
			MyForms.sortedControl ctl2 = (MyForms.sortedControl)n2;

			if( ctl1.y < ctl2.y )        { return -1; }
			if( ctl1.y > ctl2.y )        { return 1; }
			if( ctl1.x < ctl2.x )        { return -1; }
			if( ctl1.x > ctl2.x )        { return 1; }
			return 0;
		}


		/// <summary>
		/// Prints the tree depth first: each control's line, then optionally its vs data, then its
		/// children, recursing through ctl.list until a list is empty. The caller information is
		/// captured once and passed down, so nested lines report the original caller. The same
		/// indent string is handed to each level.
		/// </summary>
		public static void dumpSortedControl( string indent, MyLinkedList<sortedControl> list, bool dumpVSs=false,
				[CallerMemberName] string m="", [CallerFilePath] string s="", [CallerLineNumber] int n=0 )
		{
			if( list.Count != 0 ) {
				foreach( sortedControl ctl in list ) {
					// The optional str0 header is printed only when APP.isValid accepts it, and
					// without the caller details.
					if( APP.isValid( ctl.str0 ) ) { MyDebug.DPrint( sprintf( "{0}", ctl.str0 ) ); }
					MyDebug.DPrint( sprintf( "{0}{1}", "", ctl.str ), false, m, s, n );

					if( dumpVSs ) {
						// vs and each entry of vs_ary are dumped with different indent padding so
						// the two groups can be told apart in the output.
						ctl.vs?.DumpAll( indent+"                            " );
						if( ctl.vs_ary != null ) {
							foreach( var vs in ctl.vs_ary ) { vs.DumpAll( indent+"       " ); }
						}
					}

					dumpSortedControl( indent, ctl.list, dumpVSs, m, s, n );
				}
			}
		}

		/// <summary>
		/// Returns the deepest control found under pt, or null when the start control does not
		/// contain it.
		/// </summary>
		public static object GetControlAtPt( string indent, object control, MyPoint pt )
		{
			object ret = null;
			GetControlAtPt_recur( indent, control, pt, ref ret );
			return ret;
		}

		/// <summary>
		/// Returns true only when a visible leaf control (label, button, text box, text editor or
		/// bitmap) contains pt, and that stops the whole search. A form or visible panel that
		/// contains pt is stored in ret and then searched through its Subviews. Before that, pt is
		/// shifted into the container's local coordinates; for example, a form at X=100,Y=0 turns
		/// (150,40) into (50,40). A list view is stored in ret but not searched, and it returns
		/// false, so a later sibling can replace it.
		/// </summary>
		private static bool GetControlAtPt_recur( string indent, object control, MyPoint pt, ref object ret )
		{
			if( control == null ) {
				MyDebug.DPrint( sprintf( "{0} (control == null)   {1}", indent, pt.ToString() ) );
				return false;
			}

			MyRectangle rr = new MyRectangle();
			NSView view_to_recur = null;
			MyPoint new_pt = new MyPoint();

			if( control is MyForms.MyFormType ) {
				MyForms.MyFormType fm = (MyForms.MyFormType)control;
				rr = fm.myRect;
				if( debug_ControlAtPt )
					MyDebug.DPrint( sprintf( "{0}check: {1} in {2}      for {3}", indent, pt.ToString(), rr.ToString(), fm.NamedPtr ) );
				// A form is not checked for visibility, and a form that misses the point ends the
				// search on this branch at once.
				if( rr != null && rr.Is_In( pt ) ) {
					ret = fm;
					view_to_recur = fm;
					new_pt = new MyPoint( (pt.X - rr.X), (pt.Y - rr.Y) );
					if( debug_ControlAtPt )
						MyDebug.DPrint( sprintf( "{0}ret: {1} ", indent, fm?.NamedPtr ) );
				}
				else return false;
			}
			else if( control is MyForms.MyControl_Panel ) {
				MyForms.MyControl_Panel ctrl = (MyForms.MyControl_Panel)control;
				rr = ctrl.myRect;
				if( debug_ControlAtPt )
					MyDebug.DPrint( sprintf( "{0}check: {1} in {2}      for {3}", indent, pt.ToString(), rr.ToString(), ctrl.NamedPtr ) );
				// A panel that misses the point or is hidden leaves view_to_recur null, so the
				// method falls through and returns false.
				if( rr != null && rr.Is_In( pt ) && ctrl.isVisible() ) {
					ret = ctrl;
					view_to_recur = ctrl;
					new_pt = new MyPoint( (pt.X - rr.X), (pt.Y - rr.Y) );
					if( debug_ControlAtPt )
						MyDebug.DPrint( sprintf( "{0}ret: {1} ", indent, ctrl?.NamedPtr ) );
				}
			}
			else if( control is MyForms.MyControl_ListView ) {
				MyForms.MyControl_ListView ctrl = (MyForms.MyControl_ListView)control;
				rr = ctrl.myRect;
				if( debug_ControlAtPt )
					MyDebug.DPrint( sprintf( "{0}check: {1} in {2}      for {3}", indent, pt.ToString(), rr.ToString(), ctrl.NamedPtr ) );
				if( rr.Is_In( pt ) && ctrl.isVisible() ) {
					ret = ctrl;
					if( debug_ControlAtPt )
						MyDebug.DPrint( sprintf( "{0}ret: {1} ", indent, ctrl?.NamedPtr ) );
				}
			}
			else if( control is MyForms.MyControl_Label ) {
				MyForms.MyControl_Label ctrl = (MyForms.MyControl_Label)control;
				if( debug_ControlAtPt )
					MyDebug.DPrint( sprintf( "{0}check: {1} in {2}      for {3}", indent, pt.ToString(), rr.ToString(), ctrl.NamedPtr ) );
				rr = ctrl.myRect;
				if( rr.Is_In( pt ) && ctrl.isVisible() ) {
					ret = ctrl;
					if( debug_ControlAtPt )
						MyDebug.DPrint( sprintf( "{0}ret: {1} ", indent, ctrl?.NamedPtr ) );
					return true;
				}
			}
			else if( control is MyForms.MyControl_Button ) {
				MyForms.MyControl_Button ctrl = (MyForms.MyControl_Button)control;
				rr = ctrl.myRect;
				if( debug_ControlAtPt )
					MyDebug.DPrint( sprintf( "{0}check: {1} in {2}      for {3}", indent, pt.ToString(), rr.ToString(), ctrl.NamedPtr ) );
				if( rr.Is_In( pt ) && ctrl.isVisible() ) {
					ret = ctrl;
					if( debug_ControlAtPt )
						MyDebug.DPrint( sprintf( "{0}ret: {1} ", indent, ctrl?.NamedPtr ) );
					return true;
				}
			}
			else if( control is MyForms.MyControl_TextBox ) {
				MyForms.MyControl_TextBox ctrl = (MyForms.MyControl_TextBox)control;
				rr = ctrl.myRect;
				if( debug_ControlAtPt )
					MyDebug.DPrint( sprintf( "{0}check: {1} in {2}      for {3}", indent, pt.ToString(), rr.ToString(), ctrl.NamedPtr ) );
				if( rr.Is_In( pt ) && ctrl.isVisible() ) {
					ret = ctrl;
					if( debug_ControlAtPt )
						MyDebug.DPrint( sprintf( "{0}ret: {1} ", indent, ctrl?.NamedPtr ) );
					return true;
				}
			}
			else if( control is MyForms.MyControl_TextEditor ) {
				MyForms.MyControl_TextEditor ctrl = (MyForms.MyControl_TextEditor)control;
				rr = ctrl.myRect;
				if( debug_ControlAtPt )
					MyDebug.DPrint( sprintf( "{0}check: {1} in {2}      for {3}", indent, pt.ToString(), rr.ToString(), ctrl.NamedPtr ) );
				if( rr.Is_In( pt ) && ctrl.isVisible() ) {
					ret = ctrl;
					if( debug_ControlAtPt )
						MyDebug.DPrint( sprintf( "{0}ret: {1} ", indent, ctrl?.NamedPtr ) );
					return true;
				}
			}
			else if( control is MyForms.MyControl_BitMap ) {
				MyForms.MyControl_BitMap ctrl = (MyForms.MyControl_BitMap)control;
				rr = ctrl.myRect;
				if( debug_ControlAtPt )
					MyDebug.DPrint( sprintf( "{0}check: {1} in {2}      for {3}", indent, pt.ToString(), rr.ToString(), ctrl.NamedPtr ) );
				if( rr.Is_In( pt ) && ctrl.isVisible() ) {
					ret = ctrl;
					if( debug_ControlAtPt )
						MyDebug.DPrint( sprintf( "{0}ret: {1} ", indent, ctrl?.NamedPtr ) );
					return true;
				}
			}
			else {
				if( debug_ControlAtPt )
					MyDebug.DPrint( sprintf( "{0}not found: ", indent ) );
			}

			// Children are tried in Subviews order; the first child that returns true ends the
			// loop. Otherwise ret keeps the last container match.
			if( view_to_recur != null ) {
				foreach( var ctl in view_to_recur.Subviews ) {
					if( GetControlAtPt_recur( indent + "    ", ctl, new_pt, ref ret ) ) {
						return true;
					}
				}
			}

			return false;
		}



		/// <summary>
		/// Converts pt into the coordinate space of control by subtracting the offsets of the
		/// panels that enclose it.
		/// </summary>
		public static MyPoint ptRelativeToControl( string indent, object control, MyPoint pt )
		{
			return ptRel_ToControl_recur( indent, control, pt );
		}

		/// <summary>
		/// Each step takes the control's myPanel, subtracts that panel's myX/myY, and repeats from
		/// the panel. The walk stops when the type is not in the list (forms are not) or when
		/// myPanel is null. Example: (200,120) with a panel at (30,20) inside a panel at (10,5)
		/// gives (170,100) and then (160,95).
		/// </summary>
		private static MyPoint ptRel_ToControl_recur( string indent, object control, MyPoint newPt )
		{
			if( control == null ) { return newPt; }
			MyForms.MyControl_Panel panelPtr = null;

			if( control is MyForms.MyControl_Panel )          { panelPtr = ( (MyForms.MyControl_Panel)control ).myPanel; }
			else if( control is MyForms.MyControl_ListView )  { panelPtr = ( (MyForms.MyControl_ListView)control ).myPanel; }
			else if( control is MyForms.MyControl_Label )     { panelPtr = ( (MyForms.MyControl_Label)control ).myPanel; }
			else if( control is MyForms.MyControl_Button )    { panelPtr = ( (MyForms.MyControl_Button)control ).myPanel; }
			else if( control is MyForms.MyControl_TextBox )    { panelPtr = ( (MyForms.MyControl_TextBox)control ).myPanel; }
			else if( control is MyForms.MyControl_TextEditor ) { panelPtr = ( (MyForms.MyControl_TextEditor)control ).myPanel; }
			else if( control is MyForms.MyControl_BitMap )    { panelPtr = ( (MyForms.MyControl_BitMap)control ).myPanel; }

			if( panelPtr != null ) {
				if( APP.Debug_Hover ) {
					MyDebug.DPrint( sprintf( "{0} {1}     {2}", indent, newPt.ToString(), panelPtr.NamedPtr_rect ) );
				}

				newPt = new MyPoint( (newPt.X - panelPtr.myX), (newPt.Y - panelPtr.myY) );

				newPt = ptRel_ToControl_recur( indent, panelPtr, newPt );
			}

			return newPt;
		}


		/// <summary>
		/// Created on first access. The APP.Debug_Hover value is passed to the wrapper only at that
		/// moment.
		/// </summary>
		private static get_set<long> ___lastHoverTimeHandled
		{
			get {
				if( this___lastHoverTimeHandled == null ) {
					this___lastHoverTimeHandled = new get_set<long>( APP.Debug_Hover );
				}
				return this___lastHoverTimeHandled;
			}
		}
		public static long lastHoverTimeHandled { get { return ___lastHoverTimeHandled.get; } }
		/// <summary>
		/// Stores t through the wrapper and returns whatever the wrapper's set returns.
		/// </summary>
		public static long setlastHoverTimeHandled( string indent, long t )
		{
			long ret0 = ___lastHoverTimeHandled.set( indent, t );

			return ret0;
		}


		// Returns the newly created rectangle
		public static MyRectangle getRectFrom_Pts( MyPoint pt0, MyPoint pt1 )
		{
			return MyRectangle.getRectFor2Pts( pt0, pt1 );
		}

		/// <summary>
		/// Lazily created like the hover-time wrapper, with APP.Debug_Hover passed in at creation.
		/// </summary>
		private static get_set<bool> ___myToolTipIsOn
		{
			get {
				if( this___myToolTipIsOn == null ) {
					this___myToolTipIsOn = new get_set<bool>( APP.Debug_Hover );
				}
				return this___myToolTipIsOn;
			}
		}
		public static bool myToolTipIsOn { get { return ___myToolTipIsOn.get; } }
		public static bool setmyToolTipIsOn( string indent, bool t )
		{
			bool ret0 = ___myToolTipIsOn.set( indent, t );

			// Turning the tooltip on records the current run time in ToolTipOn_At; turning it off
			// resets that time to 0.
			if( t ) { ToolTipOn_At = MyClk.CurrentRunTime(); }
			else ToolTipOn_At = 0;
			return ret0;
		}

		/// <summary>
		/// Removes the given instance from the stack and prints the resulting stack;
		/// Form_CurrentStack_Index is not changed here, so callers such as setNewTop adjust it
		/// themselves.
		/// </summary>
		public static void remove_Form_CurStk( string indent, MyFormType form )
		{
			___Form_CurrentStack.Remove( form );
			string cs = get_CurrentStack();
			MyDebug.DPrint_whereFrom( sprintf( "{0} Form_CurrentStack.RemoveAt( {1} )        {2} ", indent, form.theType, cs ) );
		}


		/// <summary>
		/// The stack cursor, lazily created with the wrapper's default constructor.
		/// </summary>
		private static get_set<int> ___Form_CurrentStack_Index
		{
			get {
				if( this___Form_CurrentStack_Index == null ) {
					this___Form_CurrentStack_Index = new get_set<int>();
				}
				return this___Form_CurrentStack_Index;
			}
		}
		public static int Form_CurrentStack_Index
		{
			get { return ___Form_CurrentStack_Index.get; }
		}
		public static int setForm_CurStack_Index( string indent, int t )
		{
			return ___Form_CurrentStack_Index.set( indent, t );
		}

		/// <summary>
		/// Builds a one-line picture of the stack with the entry at the cursor in parentheses. For
		/// example, three forms A,B,C with index 1 give "  Cnt:
		/// 3--&gt;&gt;A--&gt;&gt;(B)--&gt;&gt;C".
		/// </summary>
		public static string get_CurrentStack()
		{
			string str = sprintf( "  Cnt: {0}", ___Form_CurrentStack.Count.ToString() );
			int indx = 0;
			foreach( MyFormType item in ___Form_CurrentStack.ToArray() ) {
				if( Form_CurrentStack_Index == indx ) { str += "-->>(" + item.theType.ToString() + ")"; }
				else { str += "-->>" + item.theType.ToString(); }
				++indx;
			}
			return str;
		}

		/// <summary>
		/// Gives every stacked form the new size and reruns InitDiag, so a form revisited by
		/// navigation already fits the window. The loop walks a ToArray snapshot of the stack.
		/// </summary>
		public static void resize_CurrentStack( string indent, MySize new_sz )
		{
			string stk = get_CurrentStack();
			MyDebug.DPrint( sprintf( "{0} init all forms on stack for better navigation {1}", indent, new_sz.ToString() ) );
			foreach( MyFormType item in ___Form_CurrentStack.ToArray() ) {
				// give the form window vars a size
				item.W = new_sz.W;
				item.H = new_sz.H;

				item.InitDiag( indent );


				// For the editor, a maximized grab bar on the topmost page's diag gets
				// _my_Max(null) after the resize.
				if( item.theType == eForms.eForm_Editor ) {
					MyPage mp = APP.getTopmostMyPage();
					if( mp != null ) {
						MyPageDiag mpd = mp.Get_myPageDiag();
						if( mpd != null && mpd.myGrabBar.isMaximized ) {
							mpd.myGrabBar._my_Max( null );
						}
					}
				}
			}
		}


		public static void OpenForm( string indent, MyFormType formDialog, int pageNumInForm=0,
				bool fromNavButton=false, bool SkipRefresh=false, bool alternate_form=false )
		{
			string form = getFormText( formDialog );
			MyDebug.DPrint_whereFrom( sprintf( "{0}  {1}    '{2}'      this: {3}        ", indent, formDialog.theType, form, formDialog.Name ) );
			MyDebug.DPrint( sprintf( "{0} size:  {1}:{2} ", indent, MyMainWindow.MyWidth, MyMainWindow.MyHeight ) );
			APP.AllMenus_Off_noRefresh( indent );
			TurnMsgs_Off_allForms( indent, true );

			// if 2 or more waiting boxes, only displaying one is needed
			if( getTop( indent ) == eForms.eForm_Waiting && formDialog.theType == eForms.eForm_Waiting  ) {
				MyDebug.DPrint( sprintf( "{0} which  {1} is already on top, skip re-open", indent, formDialog.theType.ToString() ) );
				return;
			}


			setIsOpenFor( indent, formDialog, true );

			// A navigation button has already moved the index with getPrev/getNext, so the stack
			// is left as it is; otherwise the form is pushed unless it is already the top.
			if( !fromNavButton && getTop( indent ) != formDialog.theType ) { setNewTop( indent, formDialog ); }

			MyDebug.DPrint( sprintf( "{0}Form_CurrentStack.Add: {1}      Form_CurrentStack: {2}", indent, formDialog.Name, get_CurrentStack() ) );

			int myWidth = (int)( (System.Runtime.InteropServices.NFloat)MyMainWindow.MyWidth - ((AppKit.NSView)formDialog).Frame.Width );
			myWidth /= 2;
			formDialog.myRect.X = ( myWidth );
			formDialog.myRect.Y = ( 0 );


			OpenForm_Physical( indent, formDialog, SkipRefresh );

			setTipsButtonIcon( indent, formDialog.theType );
			formDialog.doReopenStuff( indent, alternate_form );

			bool setTop = true;
			resizeFormPhysical( indent, formDialog, setTop );


			if( APP.isSmallDevice() ) {
				// Do not close any widget which may have been opened to support displayed task
			};
		}


		/// <summary>
		/// Gives the form a rectangle at origin 0,0, sized from APP.TopLevel_VS when it is set,
		/// else from the physical view's frame. Other subviews are then detached, and the form is
		/// added and queued for the open-form to-do.
		/// </summary>
		public static void OpenForm_Physical( string indent, MyFormType formDialog, bool SkipRefresh=false )
		{
			var fr = ((AppKit.NSView)formDialog).Frame;
			int x = 0;
			int y = 0;
			int width, height;

			if( APP.TopLevel_VS != null ) {
				CoreGraphics.CGRect wh = APP.TopLevel_VS.myRect.cgRect();
				height = (int)wh.Height;
				width = (int)wh.Width;
			}
			else {
				width = (int)MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__.Frame.Width;
				height = (int)MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__.Frame.Height;
			}
			var zr = new CoreGraphics.CGRect( (float)x, (float)y, (float)width, (float)height );

			formDialog.myRect = new MyRectangle(
				zr.X, zr.Y, zr.Width, zr.Height );

			// remove any open forms
			foreach( var vw0 in MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__.Subviews.ToArray() ) {
				// Subviews are visited in order, and those before the form are removed. If the
				// form is already attached, it is just unhidden and the method returns, skipping
				// the panel unhide, DumpMe, AddSubview and the eOnFormOpen to-do.
				if( vw0 == formDialog ) { vw0.Hidden = false; return; }
				else { vw0.RemoveFromSuperview(); }
			}

			// unhide background pnls
			if( formDialog.theType != eForms.eForm_Waiting ) {	// Editoer does it's own thing re PnlBrdrs
				formDialog._myContentPnlBrdr.Hidden = false;
				formDialog._myContentPnl.Hidden = false;
			}
			formDialog.Hidden = false;

			formDialog.DumpMe( indent );


			MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__.AddSubview( formDialog );


			APP.addMyToDo( indent, APP.eToDo.eOnFormOpen, formDialog );
		}

		public static MyFormType getTopInstance( string indent="" )
		{
			return getForm( getTop( indent ) );
		}

		/// <summary>
		/// Steps the cursor back one place and returns that form type. At index 0 or below, it pins
		/// the index to 0 and returns the first entry's type, or eForm_Signin when First() yields
		/// null.
		/// </summary>
		public static eForms getPrev( string indent )
		{
			MyDebug.DPrint( sprintf( "{0}           Form_CurrentStack: {1}", indent, get_CurrentStack() ) );
			if( Form_CurrentStack_Index > 0 ) {
				setForm_CurStack_Index( indent, Form_CurrentStack_Index - 1 );
				return ___Form_CurrentStack.AtIndex( Form_CurrentStack_Index ).theType;
			}

			MyDebug.DPrint( sprintf( "{0} Form_CurrentStack Use first: {1}", indent, get_CurrentStack() ) );
			setForm_CurStack_Index( indent, 0 );
			eForms ret = ___Form_CurrentStack.First()?.theType ?? eForms.eForm_Signin;
			return ret;
		}

		/// <summary>
		/// Steps the cursor forward one place and returns that form type. At the end, it pins the
		/// index to Count-1 and returns the last entry's type, or eForm_Signin when Last() yields
		/// null. On an empty stack that sets the index to -1.
		/// </summary>
		public static eForms getNext( string indent )
		{
			MyDebug.DPrint( sprintf( "{0}          Form_CurrentStack: {1}", indent, get_CurrentStack() ) );
			if( Form_CurrentStack_Index < ___Form_CurrentStack.Count - 1 ) {
				setForm_CurStack_Index( indent, Form_CurrentStack_Index + 1 );
				return ___Form_CurrentStack.AtIndex( Form_CurrentStack_Index ).theType;
			}

			MyDebug.DPrint( sprintf( "{0} Form_CurrentStack Use Last: {1}", indent, get_CurrentStack() ) );
			setForm_CurStack_Index( indent, ___Form_CurrentStack.Count - 1 );
			eForms ret = ___Form_CurrentStack.Last()?.theType ?? eForms.eForm_Signin;
			return ret;
		}

		/// <summary>
		/// Pushes form as the new top, dropping any forward history above the cursor. Example:
		/// stack [A,B,C] at index 0 and opening D removes C and B, sets the index to 1 and adds D,
		/// giving [A,D].
		/// </summary>
		public static void setNewTop( string indent, MyFormType form )
		{
			bool debug_ = false;

			if( debug_ ) MyDebug.DPrint( sprintf( "{0} {1}  Form_CurrentStack: {2}", indent, form.NamedPtr, get_CurrentStack() ) );
			eForms curTp = getTop( indent );
			// A waiting form on top is discarded first, and the index steps back with it, so it
			// never stays in the history.
			if( curTp == eForms.eForm_Waiting ) {
				remove_Form_CurStk( indent, getTopInstance( indent ) );
				setForm_CurStack_Index( indent, Form_CurrentStack_Index - 1 );
			}


			if( debug_ ) { MyDebug.DPrint( sprintf( "{0} Form_CurrentStack: {1}", indent, get_CurrentStack() ) ); }

			// Removes entries from the end until the cursor points at the last one.
			while( Form_CurrentStack_Index < ___Form_CurrentStack.Count - 1 ) {
				removeAt_Form_CurStk( indent, ___Form_CurrentStack.Count-1 );
			}

			if( debug_ ) { MyDebug.DPrint( sprintf( "{0} Form_CurrentStack: {1}", indent, get_CurrentStack() ) ); }

			curTp = getTop( indent );
			if( debug_ ) MyDebug.DPrint( sprintf( "{0} eform: {1}     form.theType: {2}", indent, curTp, form.theType ) );
			if( curTp != form.theType ) {
				if( debug_ ) MyDebug.DPrint( sprintf( "{0} ___Form_CurrentStack.Count: {1}", indent, ___Form_CurrentStack.Count ) );
				// The index is set to the old count before the add, so it points at the new
				// entry's position.
				setForm_CurStack_Index( indent, ___Form_CurrentStack.Count );
				add_Form_CurStk( indent, form );
				if( debug_ ) MyDebug.DPrint( sprintf( "{0} ___Form_CurrentStack.Count: {1}", indent, ___Form_CurrentStack.Count ) );
				int cnt = ___Form_CurrentStack.Count;
			}
			if( debug_ ) { MyDebug.DPrint( sprintf( "{0} Form_CurrentStack: {1}", indent, get_CurrentStack() ) ); }
		}

		// Form_CurrentStack can shrink when traversing next/previous, so get the last created for current form
		public static eForms getTop( string indent )
		{
			MyFormType formDialog = ___Form_CurrentStack.Last();
			if( formDialog == null ) { return eForms.none; }
			eForms ret;
			if( Form_CurrentStack_Index < ___Form_CurrentStack.Count-1 && Form_CurrentStack_Index>=0 ) {
				ret = ___Form_CurrentStack.AtIndex( Form_CurrentStack_Index ).theType;
			}
			else { ret = formDialog.theType; }

			return ret;
		}

        /// <summary>
        /// Anything that is not a MyFormType is ignored. A form's myRect is set to the physical
        /// view's full size at 0,0, and top only appears in the printed line.
        /// </summary>
        public static void resizeFormPhysical( string indent, object control, bool top=true )
		{
            MyRectangle rect = new MyRectangle();
			string nme = "";
			string id = "";
			MyFormType fm = null;
			NSView posFrame = null;

			// A form fills the one physical view, at its origin.
			fm = control as MyFormType;
			if( fm == null ) { return; }
			nme = fm.Name;
			id = fm.theType.ToString();
			posFrame = MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__;
			rect = new MyRectangle( 0, 0, (int)posFrame.Frame.Width, (int)posFrame.Frame.Height );
			MyDebug.DPrint( sprintf( "{0}{1} {2}  top: {3}  rect: {4}", indent, id, nme, top, rect ) );
			fm.myRect = rect;
		}

	}
}
