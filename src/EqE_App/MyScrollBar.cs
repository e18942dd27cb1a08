/*
 * MyScrollBar is a vertical stack used as the slide bar. MyScrollContainer is a horizontal stack
 * that owns a MyScrollablePage for its content. It sends every add, remove, clear and ChildLast
 * call on to that page, so content never sits in the container itself. The static NO_SCROLL_BAR is
 * read only in the constructor. While it is true, the bar is built and sized but never added.
 */
using System.Linq;
using DebugStuff;

namespace EqE_App {
	public class MyScrollBar : MyStack {
		/// <summary>
		/// Shared counter: each new bar takes the next number, used only in SS_NamedPtr.
		/// </summary>
		private static int instanceCtr = 1;
		private int myInstance = instanceCtr++;
		public string SS_NamedPtr => Global.AddLeading_Hex( "vBar", myInstance );

		public MyScrollBar( string indent, MyRectangle rect )
		: base( indent, "vBar", rect, true, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top ) //no selection, local only
		{
		}
	}
	public class MyScrollContainer : MyStack {

		public MyScrollBar _theSlideBar = default!;
		private static int instanceCtr = 1;
		private int myInstance = instanceCtr++;
		public MyScrollablePage _theScrollableStk = default!;
		public string SS_NamedPtr => Global.AddLeading_Hex( this.LB_NamedPtr, myInstance );

		static public bool NO_SCROLL_BAR = true;

		public MyScrollContainer( string indent, string _name, MyRectangle rect, int margin_y = 1 )
		: base( indent, _name, new MyRectangle( rect, null ), false, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Top )
		{
			myType.SetBit( bClassType.myScrollBar );
			myMargins = new MySize( 4, 0 );
			LB_NamedPtr = _name;

			ignoreMinSizeCalc_h_forScContainer = true;         //Oct 5th 2024

			_theScrollableStk = new MyScrollablePage( indent );
			_theScrollableStk.myMargins = new MySize( 0, margin_y );                 //this is the component had which had the triangles
			_theScrollableStk.isScrollable = true;
			_theScrollableStk.setIsStretched_w(); //added 2023-05-17

			// Uses base.myAddChild because this class's own myAddChild hides it and would add the
			// page into itself.
			base.myAddChild( indent, _theScrollableStk );

			int debugWidth = 10;
			_theSlideBar = new MyScrollBar( indent, new MyRectangle( debugWidth, 100 ) );
			_theSlideBar.myMargins = new MySize( 1, 1 ); //increased from 0,1 on 5/5/23
			// Width is twice the horizontal margin plus the button size, so with margin 1 that is
			// 2 + kDef_UpDownButton_Size. A height of 1 is fine because setIsStretched_h stretches
			// it.
			_theSlideBar.Set_fixed_Size( indent, new MySize( _theSlideBar.myMargins.Width * 2 + SysConst.kDef_UpDownButton_Size, 1 ) );
			_theSlideBar.setDocked_Right();
			_theSlideBar.setIsStretched_h();
			_theSlideBar._myBorderColor = MyColors.Black;
			_theSlideBar._myBorderLineWidth = 1;

			if ( !NO_SCROLL_BAR )
			{
				base.myAddChild( indent, _theSlideBar );
			}
		}
		public void ClearContents( string indent )
		{
			_theScrollableStk.ChildClearAll( indent );
		}
		public MyBase ChildLast()
		{
			return _theScrollableStk.ChildLast();
		}
		/// <summary>
		/// insert and original_idx are ignored here; the item is always appended to the scrollable
		/// page.
		/// </summary>
		public void myAddChild( string indent, MyBase lb, bool insert = false, int original_idx = -1 )
		{
			_theScrollableStk.myAddChild( indent, lb );
		}
		public void myAddChild( string indent, MyPage page, bool insert = false, int original_idx = -1 )
		{
			_theScrollableStk.myAddChild( indent, page );
			// Pages also get linked to whatever logical dialog window this container resolves at
			// add time.
			MyLogicalDiagWinBase? myLogDiagWin = Get_myLogDiagWin();
			page.myLogDiagWinBase = myLogDiagWin!;  
		}

		public int myRemoveChild( string indent, MyBase lb )
		{
			return _theScrollableStk.ChildRemove( lb );
		}
		public MyStack getScrollableStk()
		{
			return _theScrollableStk;
		}
		/// <summary>
		/// Returns the same object as getScrollableStk.
		/// </summary>
		public MyStack getContentPage()
		{
			return _theScrollableStk;
		}
		/// <summary>
		/// Only logs the click and reports DoNothing.
		/// </summary>
		eKeyBehavior _my_Width( object o )
		{
			var indent = MyDebug.GetIndent();
			MyDebug.DPrint( $"{indent}Clicked" );
			return eKeyBehavior.DoNothing;
		}
	}
}
