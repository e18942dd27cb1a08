/*
 * Builds a bottom-docked horizontal strip holding, from left to right, a left resize button, a
 * stretched text footer and a right-docked resize button. The setup*Colors methods each take a
 * primary and secondary color pair from MyGrabBar constants. They push that pair through setColor
 * and setColor_2 onto all three children and onto the footer's parent. Double clicks go to the
 * grab bar passed to the constructor.
 */
using System.Linq;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using DebugStuff;
using EqE_App;
using static DebugStuff.Global;

namespace EqE_App {
	public class MyResizeBar : MyStack {

		public MyResizeButton _myResizeLeft = null!;
		public MyResizeButton _myResizeRight = null!;
		public MyTextField _myFooter = null!;
		MyGrabBar myGrabBar = null!;

		/// <summary>
		/// Precondition: the constructor has created all three children and the footer already has
		/// a parent, since its _myParent is written directly.
		/// </summary>
		void setColor( string indent, MyColor color )
		{
			_myResizeLeft._myBackgroundColor = color;
			_myFooter._myBackgroundColor = color;
			_myResizeRight._myBackgroundColor = color;

			_myFooter._myParent._myBackgroundColor = color;                  // set grabbar color here, so its around the text
		}
		void setColor_2( string indent, MyColor color_2 )
		{
			_myResizeLeft._myBackgroundColor_2 = color_2;
			_myFooter._myBackgroundColor_2 = color_2;
			_myResizeRight._myBackgroundColor_2 = color_2;

			_myFooter._myParent._myBackgroundColor_2 = color_2;
		}

		public void setupEditingColors( string indent )
		{
			setColor( indent, MyGrabBar.kEditingColor );
			setColor_2( indent, MyGrabBar.kEditingColor_2 );
		}
		public void setupReadOnlyColors( string indent )
		{
			setColor( indent, MyGrabBar.kReadOnlyColor );
			setColor_2( indent, MyGrabBar.kReadOnlyColor_2 );
		}
		public void setupSharedMonitorColors( string indent )
		{
			setColor( indent, MyGrabBar.kSharedMonitorColor );
			setColor_2( indent, MyGrabBar.kSharedMonitorColor_2 );
		}
		public void setupSharedEditingColors( string indent )
		{
			// Of the four color setups, only the shared-editing one logs its call site before
			// recoloring.
			MyDebug.DPrint_whereFrom( sprintf( "{0} EditedBy:", indent ) );
			setColor( indent, MyGrabBar.kSharedEditingColor );
			setColor_2( indent, MyGrabBar.kSharedEditingColor_2 );
		}

		public MyResizeBar( string indent, MyGrabBar _gb )
		: base( indent, "resize_bar", null, true, eStkDir.Horz_LeftRight
				, eHorzAlign.Left, eVertAlign.Center ) //no selection, local only
		{
			// May be null; DblClk_handler checks for that before forwarding.
			myGrabBar = _gb;
			_myBackgroundColor = SysConst.kDef_Dialog_BackColor;

			myMargins = new MySize( 0, 3 );
			setDocked_Bottom();
			setMatchedSib_Width();

			setBorderType( eBorderType.All, eBorderType.drawLast, eBorderType.none, eBorderType.none ); //Note that: drawLast sets everything else in the border structure to "none"

			int fontSize_ = SysConst.kDef_Footer_FontSize;

			// Both page-left and page-right touch actions are no-ops, so the buttons only act
			// through the grab bar setup below.
			_myResizeLeft = new MyResizeButton( indent, new MyXml( ML.mo( Entity.ResizeLeft, "" ) ), "Resize-Left", rect: SysConst.kDef_PageNavButtons_Rect,
													new MyTouches( pageLeft: APP.DoNothing
													, pageRight: APP.DoNothing ) );

			_myFooter = new MyTextField( indent, "Resize Footer", " ", rect: null, true,
													new MyTouches( pageLeft: APP.DoNothing
													, pageRight: APP.DoNothing ) );
			// The footer stretches to take up whatever width the two fixed-size buttons leave.
			_myFooter.setIsStretched_w();

			_myResizeRight = new MyResizeButton( indent, new MyXml( ML.mo( Entity.ResizeRight, "" ) ), "Resize-Right", rect: SysConst.kDef_PageNavButtons_Rect,
													new MyTouches( pageLeft: APP.DoNothing
													, pageRight: APP.DoNothing ) );
			_myResizeRight.setDocked_Right();
			_myResizeRight.SetHelpTip( "Resize Panel", null );

			// Initial footer color; any later setColor call replaces it.
			_myFooter._myBackgroundColor = SysConst.kDef_GrabBar_BackColor; //Note: this should be inserted between the buttons so the color is around p_main.Text (i.e. the footer)

			_myResizeLeft._myBorderColor = MyColors.Clear;
			_myResizeRight._myBorderColor = MyColors.Clear;

			_myResizeLeft._myBorderLineWidth = 0;
			_myResizeRight._myBorderLineWidth = 0;

			_myResizeLeft.myToolTips = MyForms.createToolTips( "Resize the page.", "", "", "", "", "", "", "" );
			_myResizeRight.myToolTips = MyForms.createToolTips( "Resize the page.", "", "", "", "", "", "", "" );

			// Both buttons get the same footer-sized box, so the strip stays symmetric.
			MyGrabBar.setupGrabBarButtons( indent, _myResizeLeft, new( SysConst.kDef_Footer_Width, SysConst.kDef_Footer_Height ) );
			MyGrabBar.setupGrabBarButtons( indent, _myResizeRight, new( SysConst.kDef_Footer_Width, SysConst.kDef_Footer_Height ) );

			// The stack runs Horz_LeftRight, so this add order sets the on-screen order.
			myAddChild( indent, _myResizeLeft );
			myAddChild( indent, _myFooter );
			myAddChild( indent, _myResizeRight );
		}

		public void DblClk_handler( string indent )
		{
			if ( myGrabBar != null )
			{
				myGrabBar.DblClk_handler( indent );
			}
		}
		/// <summary>
		/// True only for the left button itself; any other object, including null, reads as
		/// "right".
		/// </summary>
		public bool isLeftResize( MyBase button )
		{
			return button == _myResizeLeft ? true : false;
		} // else it is right
	}

}
