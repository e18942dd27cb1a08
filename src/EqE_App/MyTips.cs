/*
 * Builds two small tooltip panels out of fixed-size buttons and stacks, plus static key-click
 * handlers. The virtual-mouse tip holds left and right click buttons, a drag button and four
 * corner arrow buttons. Its BuildRowStkFlds creates and sizes them all, then calls
 * setPointerDirection, which refills the column so the arrow for the corner stored in
 * APP.DD__VM_whichPoint sits above or below the buttons. setPointerDirection reads the stacks and
 * buttons that the build creates, so the build must run first. The key-prediction tip lays two
 * trigonometry keys side by side, and its static handlers queue a to-do carrying an object rebuilt
 * from the clicked key's XML.
 */
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using System.Numerics;

using DebugStuff;
using static EqE_App.MyBase;
using static EqE_App.ML;
using static DebugStuff.Global;
using static DebugStuff.MyDebug;

namespace EqE_App
{
	public class MyTip_VirtualMouse : MyToolTip
	{
		public MyVM_MoveButton _myVM_DragButton;
		public MyVM_RightClkButton _myVM_RightClkButton;
		public MyVM_LeftClkButton _myVM_LeftClkButton;
		public MyVM_ArrowButton _myVM_ArrowButtonTL;
		public MyVM_ArrowButton _myVM_ArrowButtonTR;
		public MyVM_ArrowButton _myVM_ArrowButtonBL;
		public MyVM_ArrowButton _myVM_ArrowButtonBR;
		public MyButton _myVM_Space;
		
		/// <summary>
		/// arrowRow holds the spacer plus a right-hand arrow so that arrow sits at the right edge.
		/// buttonRow holds the two click buttons. col_stk, the first child of _myHorzStk, receives
		/// the whole layout.
		/// </summary>
		private MyStack arrowRow;
		private MyStack buttonRow;
		private MyStack col_stk;
		
		private MyColor kVM_BorderColor = MyColors.Black;
		private int kVM_BorderWidth = 3;
		
		public MyTip_VirtualMouse(string indent)
			: base(indent, "virtMouse", null)
		{
			skipCalc_XY = true;
			skipMultiLine = true;
		}
		
		/// <summary>
		/// The tip ignores row selection, touch-up and Enter, so these overrides are empty.
		/// </summary>
		public override void newButtonSelected(string indent, MyRowStk rowStk, MyOp.eTouchType touchType) { }
		
		public override void handleTouchUp(string indent, MyRowStk rowStk) { }

		public override void handleEnter(string indent, MyRowStk rowStk) { }


		

		/// <summary>
		/// Clears the column and refills it for one corner. A which of none keeps the stored
		/// corner, and a stored none becomes topLeft, so a call with no argument always lays out
		/// some corner. Left corners add their arrow directly, so it stays at the column's left.
		/// Right corners place it after _myVM_Space in arrowRow: the spacer's 1.5 click widths plus
		/// the arrow's 0.5 fill the row's 2 click widths.
		/// </summary>
		public void setPointerDirection(string indent, APP.eDD_VM_whichPoint which = APP.eDD_VM_whichPoint.none)
		{
			col_stk.ChildClearAll(indent);
			if (which != APP.eDD_VM_whichPoint.none)
			{
				APP.DD__setVM_whichPoint(indent, which);
			}
			if (APP.DD__VM_whichPoint == APP.eDD_VM_whichPoint.none)
			{
				APP.DD__setVM_whichPoint(indent, APP.eDD_VM_whichPoint.topLeft);
			}

			// All four arrows get the same size in BuildRowStkFlds, so the bottom-right arrow's
			// height also serves for a top arrow.
			int TL_H = _myVM_ArrowButtonBR.myH;
			int LC_H = _myVM_LeftClkButton.myH;
			
			bool do_invert = false;
			switch (APP.DD__VM_whichPoint)
			{
				default:
					break;
					
				case APP.eDD_VM_whichPoint.topLeft:
					col_stk.myAddChild(indent, _myVM_ArrowButtonTL);
					col_stk.myAddChild(indent, buttonRow);
					col_stk.myAddChild(indent, _myVM_DragButton);
					break;
					
				case APP.eDD_VM_whichPoint.topRight:
					arrowRow.ClearList(indent, resetTouches: false);
					arrowRow.myAddChild(indent, _myVM_Space);
					arrowRow.myAddChild(indent, _myVM_ArrowButtonTR);
					col_stk.myAddChild(indent, arrowRow);
					col_stk.myAddChild(indent, buttonRow);
					col_stk.myAddChild(indent, _myVM_DragButton);
					break;
					
				case APP.eDD_VM_whichPoint.bottomLeft:
					col_stk.myAddChild(indent, buttonRow);
					col_stk.myAddChild(indent, _myVM_DragButton);
					col_stk.myAddChild(indent, _myVM_ArrowButtonBL);
					
					do_invert = true;
					break;
					
				case APP.eDD_VM_whichPoint.bottomRight:
					arrowRow.ClearList(indent, resetTouches: false);
					arrowRow.myAddChild(indent, _myVM_Space);
					arrowRow.myAddChild(indent, _myVM_ArrowButtonBR);
					col_stk.myAddChild(indent, buttonRow);
					col_stk.myAddChild(indent, _myVM_DragButton);
					col_stk.myAddChild(indent, arrowRow);
					
					do_invert = true;
					break;
				
			}
			
			// Top corners stack arrow, click row, drag; bottom corners stack click row, drag,
			// arrow. Example: with kVirtualMouseButton_WH at 80, the arrow is 40 high and the
			// click row 80. The top layout then puts the click row at 40 and the drag button at
			// 120, and the bottom layout puts them at 0 and 80.
			int y_off_for_buttonRow, y_off_for_dragButton;
			if (do_invert == false)
			{
				y_off_for_dragButton = TL_H + LC_H;
				y_off_for_buttonRow = TL_H;
			}
			else
			{
				y_off_for_dragButton = LC_H;
				y_off_for_buttonRow = 0;
			}
			
			buttonRow.myLoc_Y = y_off_for_buttonRow;
			_myVM_DragButton.myLoc_Y = y_off_for_dragButton;
		}


		/// <summary>
		/// Creates the stacks, then every button with a placeholder 11 × 11 rectangle and
		/// do-nothing touches, and gives each its real fixed size below. The cast of _myHorzStk's
		/// first child needs createStacks to leave a MyStack there.
		/// </summary>
		public override bool BuildRowStkFlds(string indent)
		{
			createStacks(indent);
			col_stk = (MyStack)_myHorzStk.ChildFirst();
			
			
			// Click buttons are three quarters of kVirtualMouseButton_WH wide and the full value
			// high; for example, 80 gives 60 × 80.
			int whole_WH = (int)(SysConst.kVirtualMouseButton_WH * 0.75f);
			int whole_H = SysConst.kVirtualMouseButton_WH;
			int half_H = whole_H;
			
			_myVM_ArrowButtonTL = new MyVM_ArrowButton(indent, new MyXml(mo(Entity.MouseTL)), "Arrow", new MyRectangle(11, 11), new MyTouches(APP.DoNothing, APP.DoNothing));
			_myVM_ArrowButtonTR = new MyVM_ArrowButton(indent, new MyXml(mo(Entity.MouseTR)), "Arrow", new MyRectangle(11, 11), new MyTouches(APP.DoNothing, APP.DoNothing));
			_myVM_ArrowButtonBL = new MyVM_ArrowButton(indent, new MyXml(mo(Entity.MouseBL)), "Arrow", new MyRectangle(11, 11), new MyTouches(APP.DoNothing, APP.DoNothing));
			_myVM_ArrowButtonBR = new MyVM_ArrowButton(indent, new MyXml(mo(Entity.MouseBR)), "Arrow", new MyRectangle(11, 11), new MyTouches(APP.DoNothing, APP.DoNothing));
			_myVM_LeftClkButton = new MyVM_LeftClkButton(indent, new MyXml(mo(Entity.EmptySpace)), "LeftClk", new MyRectangle(11, 11), new MyTouches(APP.DoNothing, APP.DoNothing));
			_myVM_RightClkButton = new MyVM_RightClkButton(indent, new MyXml(mo(Entity.EmptySpace)), "RightClk", new MyRectangle(11, 11), new MyTouches(APP.DoNothing, APP.DoNothing));
			_myVM_DragButton = new MyVM_MoveButton(indent, new MyXml(mo(Entity.EmptySpace)), "Drag", new MyRectangle(11, 11), new MyTouches(APP.DoNothing, APP.DoNothing));
			
			_myVM_Space = new MyDiagButton(indent, new MyXml(mo(Entity.EmptySpace)), "empty", new MyRectangle(11, 11), new MyTouches(APP.DoNothing, APP.DoNothing));
			
			MyDebug.DPrint(sprintf("{0} _myVM_DragButton: {1}", _myVM_DragButton.namedPtr, _myVM_DragButton.myRect.ToString()));
			
			
			#region Setup everything, sizes, fonts, colors...
			
			bool hasBorder = true;
			int w, h;
			int kRadius;
			
			// The drag button spans two click widths, 120 × 80 for 80. The corner radius is a
			// third of a click width, 20 there, and the click buttons share it.
			w = whole_WH * 2;
			h = whole_H;
			kRadius = (int)(whole_WH / 3);
			setupButton(_myVM_DragButton, new MySize(w, h), SysConst.kDef_Dialog_BackColor, hasBorder);
			_myVM_DragButton.SetRadius(kRadius);
			
			w = whole_WH;
			h = whole_H;
			setupButton(_myVM_RightClkButton, new MySize(w, h), SysConst.kDef_Dialog_BackColor, hasBorder);
			_myVM_RightClkButton.SetRadius(kRadius);
			
			setupButton(_myVM_LeftClkButton, new MySize(w, h), SysConst.kDef_Dialog_BackColor, hasBorder);
			_myVM_LeftClkButton.SetRadius(kRadius);
			_myVM_LeftClkButton.SetChildren_FontColor(indent, SysConst.kDef_OpMenu_BackColor);
			_myVM_RightClkButton.SetChildren_FontColor(indent, SysConst.kDef_OpMenu_BackColor);
			_myVM_DragButton.SetChildren_FontColor(indent, SysConst.kDef_OpMenu_BackColor);
			
			
            // Arrows are half a click button each way, 30 × 40 for 80, with no background or
            // border. The spacer is 1.5 click widths, 90 × 40.
            w = (int)(whole_WH * 0.5f);
            h = (int)(whole_H * 0.5f);
            setupButton(_myVM_ArrowButtonTL, new MySize(w, h), null);
            setupButton(_myVM_ArrowButtonTR, new MySize(w, h), null);
            setupButton(_myVM_ArrowButtonBL, new MySize(w, h), null);
            setupButton(_myVM_ArrowButtonBR, new MySize(w, h), null);
            
            w = (int)(whole_WH * 1.5f);
            setupButton(_myVM_Space, new MySize(w, h), null);

            // Top arrows sit at Y 0 and bottom arrows under two full button heights, 160 for 80.
            _myVM_ArrowButtonTL.myLoc_Y = 0;
            _myVM_ArrowButtonTR.myLoc_Y = 0;
            _myVM_ArrowButtonBL.myLoc_Y = whole_H + whole_H;
            _myVM_ArrowButtonBR.myLoc_Y = whole_H + whole_H;

            w = whole_WH + whole_WH;
            h = (int)(whole_WH * 0.5f);
            arrowRow = new MyStack(indent, "arrows_horz", new MyRectangle
                                   (
                                       pt: new MyPoint(0,0),
                                       sz: new MySize(w, h)
                                   ), true, eStkDir.Horz_LeftRight);
            arrowRow.Set_fixed_Size(indent, null);
            
            w = whole_WH + whole_WH;
            h = whole_WH;
            buttonRow = new MyStack(indent, "inner_horz", new MyRectangle
                                    (
                                        pt: new MyPoint(0, 0),
                                        sz: new MySize(w, h)
                                    ), true, eStkDir.Horz_LeftRight);
            buttonRow.Set_fixed_Size(indent, null);
            
            // The right click button sits one click width to the right of the left one.
            buttonRow.myAddChild(indent, _myVM_LeftClkButton);
            buttonRow.myAddChild(indent, _myVM_RightClkButton);
            _myVM_LeftClkButton.myLoc_X = 0;
            _myVM_LeftClkButton.myLoc_Y = 0;
            _myVM_RightClkButton.myLoc_X = whole_WH;
            _myVM_RightClkButton.myLoc_Y = 0;

            // Column size: two click widths wide, and arrow + drag + click heights tall, which
            // fits every corner layout. The fixed sizes are read, as the layout that applies them
            // has not run yet.
            w = _myVM_LeftClkButton.getfixed_Size().W * 2;
            h = _myVM_ArrowButtonTL.getfixed_Size().H + _myVM_DragButton.getfixed_Size().H
                    + _myVM_LeftClkButton.getfixed_Size().H;

            // Only the buttons draw borders and backgrounds; the outer stacks and the tip itself
            // get none.
            _myHorzStk._myBorderLineWidth = 0;
            col_stk._myBorderLineWidth = 0;
            _myBorderLineWidth = 0;
            
            _myHorzStk._myBackgroundColor = null;
            col_stk._myBackgroundColor = null;
            _myBackgroundColor = null;
            
            MySize MyTip_VirtualMouse_sz = new MySize(w, h);
            col_stk.Set_fixed_Size(indent, MyTip_VirtualMouse_sz);
            
            // The corner is stored first because the call below passes none and so reads the
            // stored corner. This makes each build start at topLeft, whatever was stored before.
            APP.DD__setVM_whichPoint(indent, APP.eDD_VM_whichPoint.topLeft);
            setPointerDirection(indent);
            _myHorzStk.DumpAll(indent, 0);
			
			#endregion 	// Setup everything, sizes, fonts, colors...
			
			return true;
		
			// Applies the background color, plus the class border when hasBorder is set or no
			// border otherwise. It makes sz both the minimum and the fixed size, so the button
			// holds that size.
			void setupButton(MyStack but, MySize sz, MyColor color, bool hasBorder = false)
			{
			    but._myBackgroundColor = color;
			    if (hasBorder == true)
			    {
			        but._myBorderColor = kVM_BorderColor;
			        but._myBorderLineWidth = kVM_BorderWidth;
			    }
			    else
			    {
			        but._myBorderColor = null;
			        but._myBorderLineWidth = 0;
			    }
			    but.Set_fixed_MinSize(indent, sz);
			    but.Set_fixed_Size(indent, sz);
			    
			    but.SetChildSingleNodeSize(indent, null, null);
			}
		}
	}
	
	
	/// <summary>
	/// Two keys, Sin and Sinh, sit in one row inside a tip fixed at two key widths by one key
	/// height. For example, a key width of 50 gives 50 × 50 keys at X 0 and 50 in a 100 × 50 tip.
	/// </summary>
	public class MyTip_KeyPred : MyToolTip
	{
		private MyStack buttonRow;
		public MyKey _myKP_Key_0;
		public MyKey _myKP_Key_1;
		
		private MyColor kVM_BorderColor = MyColors.Black;
		private int kVM_BorderWidth = 2;
		
		public MyTip_KeyPred(string indent)
			: base(indent, "KeyPred", null)
		{
			skipCalc_XY = true;
			skipMultiLine = true;
		}

		public override void newButtonSelected(string indent, MyRowStk rowStk, MyOp.eTouchType touchType) { }
		
		public override void handleTouchUp(string indent, MyRowStk rowStk) { }

		public override void handleEnter(string indent, MyRowStk rowStk) { }
		
		
		public override bool BuildRowStkFlds(string indent)
		{
			int w, h;
			
			MyTouches dummy_touches = new MyTouches(APP.DoNothing, APP.DoNothing);
			
			int kBut = SysConst.kDefLayout_Key_Width;
			
			int half_H = kBut;

			MyRectangle dummy_rect = new MyRectangle(11, 11);
			
			_myKP_Key_0 = new MyKey(indent, new MyXml(mo(Entity.Sin)), dummy_rect, dummy_touches, MyKey.eKeySz.e1);
			_myKP_Key_1 = new MyKey(indent, new MyXml(mo(Entity.Sinh)), dummy_rect, dummy_touches, MyKey.eKeySz.e1);
			
			_myKP_Key_0.SetChildren_FontSize(indent, SysConst.kTrigonometry_FontSize);
			_myKP_Key_1.SetChildren_FontSize(indent, SysConst.kTrigonometry_FontSize);
			
			#region Setup everything, sizes, fonts, colors...
			
			bool hasBorder = true;
			
			int kHorzSp = kBut;
			w = kBut;
			h = half_H;
			setupButton(_myKP_Key_0, new MySize(w, h), SysConst.kDef_Dialog_BackColor, hasBorder);
			setupButton(_myKP_Key_1, new MySize(w, h), SysConst.kDef_Dialog_BackColor, hasBorder);

			
			w = kBut + kBut;
			h = kBut;

			buttonRow = new MyStack(indent, "inner_horz", new MyRectangle
			                        (
			                       		pt: new MyPoint(0, 0),
			                       		sz: new MySize(w * 4, h)
			                       	), true, eStkDir.Horz_LeftRight);
			buttonRow.Set_fixed_Size(indent, null);
			
			Set_fixed_Size(indent, new MySize(w, h));

			buttonRow.myAddChild(indent, _myKP_Key_0);
			buttonRow.myAddChild(indent, _myKP_Key_1);
			myAddChild(indent, buttonRow);
			
			_myKP_Key_0.myLoc_X = 0;
			_myKP_Key_0.myLoc_Y = 0;
			_myKP_Key_1.myLoc_X = kHorzSp;
			_myKP_Key_1.myLoc_Y = 0;
			_myBorderLineWidth = 0;
			_myBackgroundColor = null;
			
			DumpAll(indent, 0);
			
			#endregion 	// Setup everything, sizes, fonts, colors...
			
			return true;
		
			// Works like the virtual mouse's setupButton with a border width of 2 and without the
			// child node sizing step.
			void setupButton(MyStack but, MySize sz, MyColor color, bool hasBorder = false)
			{
			    but._myBackgroundColor = color;
			    if (hasBorder == true)
			    {
			        but._myBorderColor = kVM_BorderColor;
			        but._myBorderLineWidth = kVM_BorderWidth;
			    }
			    else
			    {
			        but._myBorderColor = null;
			        but._myBorderLineWidth = 0;
			    }
			    but.Set_fixed_MinSize(indent, sz);
			    but.Set_fixed_Size(indent, sz);
			}
		}
		
		
		/// <summary>
		/// The left parenthesis, bracket and brace handlers work alike and differ only in the to-do
		/// kind they queue. o must be a MyBase or the cast throws. The key's name label is passed
		/// where an indent goes, the key's content is rebuilt into a new object that rides on the
		/// queued to-do, and the keyboard stays open.
		/// </summary>
		public static eKeyBehavior MyLPar_Clicked(object o)
		{
			MyKey key = ((MyBase)o).Get_myKey();
			string s1 = sprintf("{0} clicked: ", Dynamics.NamedPtr(key));
			MyBase del = MyKey_Clicked_base(s1, key);
			APP.addMyToDo(s1, APP.eToDo.eButton_LeftParen, del);
			return eKeyBehavior.LeaveKeyboard_On;
		}
		public static eKeyBehavior MyLBrack_Clicked(object o)
		{
			MyKey key = ((MyBase)o).Get_myKey();
			string s1 = sprintf("{0} clicked: ", Dynamics.NamedPtr(key));
			MyBase del = MyKey_Clicked_base(s1, key);
			APP.addMyToDo(s1, APP.eToDo.eButton_LeftBrack, del);
			return eKeyBehavior.LeaveKeyboard_On;
		}
		public static eKeyBehavior MyLBrace_Clicked(object o)
		{
			MyKey key = ((MyBase)o).Get_myKey();
			string s1 = sprintf("{0} clicked: ", Dynamics.NamedPtr(key));
			MyBase del = MyKey_Clicked_base(s1, key);
			APP.addMyToDo(s1, APP.eToDo.eButton_LeftBrace, del);
			return eKeyBehavior.LeaveKeyboard_On;
		}
		/// <summary>
		/// Serializes the key's first child to XML and builds a fresh object from it. The
		/// isForDoubleKey value passed by ref is dropped after the call.
		/// </summary>
		public static MyBase MyKey_Clicked_base(string indent, MyKey MyKey_Clicked___key)
		{
			string key_xml = ML.getXml(indent, MyKey_Clicked___key.ChildFirst(), true);
			bool isForDoubleKey = false;
			MyBase del = MakeFromXml(indent, key_xml, false, null, ref isForDoubleKey);
			
			return del;
		}
	}
	
	
}
