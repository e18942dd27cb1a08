/*
 * Defines the dialog-side building blocks of the editor's view tree: a current-dialog holder with
 * an undo stack, button subclasses that differ in their corner masks, the corner overlay squares,
 * abstract dialog bases, and a page stack view. CornerMask turns a bit set into up to four
 * MyOverLayer objects and later sizes them from a rectangle's radius. The dialog bases add title,
 * page-label and fake-touch helpers that talk to the grab bar and to the shared APP touch queue.
 * MyView_Stk_Page places child views by alignment, walks parent chains to total up locations, and
 * queues at most one pending editor refresh at a time.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection.Metadata;
using DebugStuff;
using MathNet.Numerics.LinearAlgebra.Single;
using System.Reflection.Emit;
using System.Numerics;
using System.Diagnostics.Metrics;
using System.ComponentModel.Design;
using System.Linq;
using System.ComponentModel.Design.Serialization;
using System.Net.Mime;
using MathNet.Numerics.Statistics;
using static DebugStuff.MyDebug;


namespace EqE_App
{
	/// <summary>
	/// Holds one current dialog of type T and keeps the ones it replaced on a stack, so the
	/// previous dialog can be brought back.
	/// </summary>
	public class MyDiagInstance<T>
	{
		public MyDiagInstance()
		{
		}


		private T _Cur_Diag;
		/// <summary>
		/// Setting a non-null value pushes the current dialog, if there is one, before replacing
		/// it; setting null pops the last pushed dialog back in, so sets and null-resets pair up
		/// like push and pop.
		/// </summary>
		public T theDiag
		{ get { return _Cur_Diag; } 
		  set
			{
				// push the what is current:
				if (value == null)
				{
					// restore to prev
					_Cur_Diag = myDiagStack.Pop();
				}
				else
				{
					// The first dialog ever set is not pushed, because there is nothing current
					// yet.
					if (_Cur_Diag != null)
					{
						myDiagStack.Push(_Cur_Diag);
					}
					DebugStuff.MyDebug.DPrint($"Setting dialog here: ");
					_Cur_Diag = value;
				}
			}
		}

		/// <summary>
		/// Stack of dialogs displaced by earlier sets; only the theDiag setter touches it.
		/// </summary>
		private MyStackList<T> myDiagStack = new MyStackList<T>();
	}


	public class MyDragButton : MyDiagButton
	{
		public MyDragButton(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
	: base(indent, xml, debug_name, rect, act)
		{

		}

		/// <summary>
		/// Defaults to true for every new drag button.
		/// </summary>
		public bool isVerticalDrag = true;
	}

	public class MyDrawingResizeBut : MyDiagButton
	{
		public MyDrawingResizeBut(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
	: base(indent, xml, debug_name, rect, act)
		{

		}

		public bool isVerticalDrag = true;
	}
	public class MyDrawingAutoRszBut : MyDiagButton
	{
		public MyDrawingAutoRszBut(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
	: base(indent, xml, debug_name, rect, act)
		{

		}
	}

	public class MyResizeButton : MyDiagButton
	{
		public MyResizeButton(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
	: base(indent, xml, debug_name, rect, act)
		{

		}
	}

	public class MyRowNoteResizeBut : MyDiagButton
	{
		public MyRowNoteResizeBut(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
	: base(indent, xml, debug_name, rect, act)
		{

		}
	}


	public class MyVM_ArrowButton : MyDiagButton
	{
		public MyVM_ArrowButton(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
	: base(indent, xml, debug_name, rect, act)
		{

		}
	}


	/// <summary>
	/// Button whose mask covers the top-left and top-right corners, with WhichCorners set to 12.
	/// </summary>
	public class MyVM_MoveButton : MyDiagButton
	{
		public MyVM_MoveButton(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
	: base(indent, xml, debug_name, rect, act)
		{
			// master
			maskingLayers = new CornerMask(this, CornerMask.kTopLeft | CornerMask.kTopRight);

			// put radius in..
			myRect.WhichCorners = 12;
		}
	}

	/// <summary>
	/// Masks every corner but the top right, with WhichCorners set to 1 less than the left-click
	/// button's, here 2.
	/// </summary>
	public class MyVM_RightClkButton : MyDiagButton
	{
		public MyVM_RightClkButton(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
	: base(indent, xml, debug_name, rect, act)
		{
			// master
			maskingLayers = new CornerMask(this, CornerMask.kTopLeft | CornerMask.kBotLeft | CornerMask.kBotRight);

			// put radius in..
			myRect.WhichCorners = 2;
		}
	}

	/// <summary>
	/// Masks every corner but the top left, with WhichCorners set to 1.
	/// </summary>
	public class MyVM_LeftClkButton : MyDiagButton
	{
		public MyVM_LeftClkButton(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
	: base(indent, xml, debug_name, rect, act)
		{
			// master
			maskingLayers = new CornerMask(this, CornerMask.kTopRight | CornerMask.kBotLeft | CornerMask.kBotRight);

			// put radius in..
			myRect.WhichCorners = 1;
		}
	}

	/// <summary>
	/// One square overlay drawn over a single corner of its owner; its rect stays unset until
	/// CornerMask.SetupLayerLocs fills it in.
	/// </summary>
	public class MyOverLayer
	{
		public CornerMask fourCorners;
		public eBorderType borderType;

		public MyRectangle rect;
		public MyOverLayer(string indent, string name, eBorderType b1, eBorderType b2, CornerMask _fourCorners)
		{
			fourCorners = _fourCorners;
			// The two edge flags are OR-ed, so a top-left layer carries both Top and Left.
			borderType = b1 | b2;
		}
	}

	/// <summary>
	/// Bit flags select corners, and each selected corner gets its own MyOverLayer; the lowest bit
	/// 0b1 is not used by any corner.
	/// </summary>
	public class CornerMask
	{
		public static int kTopLeft  = 0b10;
		public static int kTopRight = 0b100;
		public static int kBotLeft  = 0b1000;
		public static int kBotRight = 0b10000;


		/// <summary>
		/// The stack view these corner layers belong to, set on every setMask call.
		/// </summary>
		public MyStack overlayed;

		public MyOverLayer LayerTopLeft;
		public MyOverLayer LayerTopRight;
		public MyOverLayer LayerBotLeft;
		public MyOverLayer LayerBotRight;

		/// <summary>
		/// With the default which of 0 no layers are created; only the owner is recorded.
		/// </summary>
		public CornerMask(MyStack _this_, int which=0)
		{
			setMask(_this_, which);
		}

		/// <summary>
		/// Each corner whose bit is set in which gets a fresh layer; a corner whose bit is clear
		/// keeps whatever layer it already had.
		/// </summary>
		public void setMask(MyStack _this_, int which)
		{
			overlayed = _this_;
			if ((which & kTopLeft) > 0)
			{
				LayerTopLeft = new MyOverLayer("", "layerTL", eBorderType.Top, eBorderType.Left, this);
			}

			if ((which & kTopRight) > 0)
			{
				LayerTopRight = new MyOverLayer("", "layerTR", eBorderType.Top, eBorderType.Right, this);
			}

			if ((which & kBotLeft) > 0)
			{
				LayerBotLeft = new MyOverLayer("", "layerBL", eBorderType.Bottom, eBorderType.Left, this);
			}

			if ((which & kBotRight) > 0)
			{
				LayerBotRight = new MyOverLayer("", "layerBR", eBorderType.Bottom, eBorderType.Right, this);
			}

		}

		/// <summary>
		/// Places a rad-by-rad square in each existing corner layer, flush with the corner of rect.
		/// </summary>
		public void SetupLayerLocs(string indent, MyRectangle rect)
		{
			// A radius of 0 or less leaves every layer rect as it was, which for a new mask means
			// unset.
			if (rect.Radius > 0)
			{
				int rad = rect.Radius;
				int x = rect.X;
				int y = rect.Y;
				if (LayerTopLeft != null)
				{
					LayerTopLeft.rect = new MyRectangle(new MyPoint(x, y), rad, rad);
				}

				if (LayerTopRight != null)
				{
					// For X=10, Y=20, W=100, H=40 and radius 8, the top-right square starts at
					// (102, 20), the bottom-left at (10, 52) and the bottom-right at (102, 52).
					LayerTopRight.rect = new MyRectangle(new MyPoint(x + rect.W - rad, y), rad, rad);
				}

				if (LayerBotLeft != null)
				{
					LayerBotLeft.rect = new MyRectangle(new MyPoint(x, y + rect.H - rad), rad, rad);
				}

				if (LayerBotRight != null)
				{
					LayerBotRight.rect = new MyRectangle(new MyPoint(x + rect.W - rad, y + rect.H - rad), rad, rad);
				}
			}
		}

	}


	/// <summary>
	/// Base for dialog buttons: both constructors apply the default button font size to the
	/// children and start with ButtonType none.
	/// </summary>
	public class MyDiagButton : MyButton
	{
		public eDiagCheckBoxType ButtonType;

		public MyBase misc_MyBase;

		public string DumpExtraStuff() { return ""; }

		public MyDiagButton(string indent, string str, string debug_name, MyRectangle rect, MyTouches act)
					: base(indent, str, debug_name, rect, act, eHorzAlign.Center)
		{
			SetChildren_FontSize(indent, SysConst.kDef_Button_FontSize);
			ButtonType = eDiagCheckBoxType.none;
		}

		public MyDiagButton(string indent, MyXml xml, string debug_name, MyRectangle rect, MyTouches act)
			: base(indent, xml, debug_name, rect, act)
		{
			// Only logs when the font-size debug switch is on; the size is applied either way.
			if (APP.Debug_ShowFontSize)
			{
				MyDebug.DPrint_whereFrom(Global.sprintf($"{indent}{Dynamics.NamedPtr(this)} set font size: {SysConst.kDef_Button_FontSize} "));
			}
			SetChildren_FontSize(indent, SysConst.kDef_Button_FontSize);
			ButtonType = eDiagCheckBoxType.none;
		}


		/// <summary>
		/// Returns false when the button's tooltip-state function reports it disabled, and true
		/// otherwise, including when no such function is set.
		/// </summary>
		public bool handleEnableCheck(string indent, bool sendMsg = true)
		{
			// first check if diag has a function
			if (onToolTip_state_func != null)
			{
				bool vis = false;
				// The function is asked for state with visibility false, so only the disabled flag
				// of the returned contents is used here.
				MyButtonTip.ToolTip_Contents myTickState = onToolTip_state_func(indent, this, null, vis);
				if (myTickState.disabled == true)
				{
					// Callers that only need the answer pass sendMsg false to avoid the message
					// box.
					if (sendMsg)
					{
						APP.SendMsgBox_OK(indent, "Button is Disabled here.");
					}
					return false;
				}
			}
			return true;   // not disabled
		}


		////////////////////////////////
		public override bool isEqualTo(string indent, MyBase n)
		//////////////////////////////
		{
			// Types must match exactly, so a subclass instance never equals its base-class
			// counterpart even with identical contents.
			if (GetType() != n.GetType())
				return false;

			// The deeper comparison runs with a deeper indent, used only for logging.
			if (isEqualTo_recurse(indent + "    ", n) == false)
				return false;

			return true;
		}




	}  // class MyDiagButton







	/// <summary>
	/// Logical dialog window that adds a grab bar, a resize bar, saved size and location, and
	/// file-name and page title helpers.
	/// </summary>
	public abstract class MyLogicalDiagWinBase : MyLogicalDiagBase
	{
		private MyGrabBar ___myGrabBar;
		public MyGrabBar myGrabBar
		{
			get
			{
				return ___myGrabBar;
			}
			set
			{
				___myGrabBar = value;
			}
		}


		public MyResizeBar myResizeBar;
		public MySize _prevSize;
		public MyPoint _prevLoc;
		/// <summary>
		/// Builds the title text from the file name plus, when a modified time is known, four
		/// spaces and that time as a local short time string.
		/// </summary>
		public string FilenameDate__title
		{
			get
			{
				DateTime thedate = new DateTime();

				if (this.fileInfo != null)
				{
					thedate = fileInfo.Modified;
				}

				string str = this.filename;
				// A default DateTime marks "no date", so a missing fileInfo yields only the file
				// name.
				if (thedate != new DateTime())
				{
					str += "    " + thedate.ToLocalTime().ToShortTimeString();
				}

				return str;
			}
		}

		public string filename
		{
			get
			{
				if (this.fileInfo != null)
				{
					return fileInfo.FileName;
				}
				// Fallback text used whenever fileInfo is null.
				return "no-file-name";
			}
		}

		public MyLogicalDiagWinBase(string indent, string name, MyRectangle rect, eStkDir dir = eStkDir.Horz_LeftRight,
													eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Center)
		: base(indent, name, rect, dir, horz, vert)
		{
		}

		public bool dragAllowed = true;


		/// <summary>
		/// Formats the page label, for example page 3 of 10 becomes "Page-3 of 10", and hands it to
		/// the grab bar.
		/// </summary>
		public void setCurrentPageTitle(string indent, int pageNumber, int pageCount)
		{
			MyDebug.DPrint_whereFrom(Global.sprintf($"{indent} page {pageNumber}   of    {pageCount}"));

			setPageXofY(indent, Global.sprintf($"Page-{pageNumber} of {pageCount}"));
			return;
		}


		/// <summary>
		/// Needs myGrabBar to be set before any page label can be shown.
		/// </summary>
		public void setPageXofY(string indent, string str)
		{
			myGrabBar.PageXofY = str;
		}

		public string getTitle()
		{
			return myGrabBar.getFileNameFromTitle();
		}

		////////////////////
		/// <param name="indent"></param>
		public void processKey_Tab(string indent)
		//////////////////
		{
		}

		//////////////////////
		public void processKey_Enter(string indent)
		////////////////////
		{
		}


	}


	/// <summary>
	/// Root of the logical dialogs: marks the view as a logical dialog and routes access to the
	/// original rectangle through one shared get_set wrapper.
	/// </summary>
	public abstract class MyLogicalDiagBase : MyLogicalView_Stk
	{
		public abstract bool Init_Dialog(string indent);

		//*************************************
		// I WANT EVERYBODY TO CALL THROUGH THIS MYSELF TO ENSURE SOMEBODY ELSE DOESN'T CHANGE MYORIGINALRECT:
		//*************************************
		public get_set<MyRectangle> this___myOriginalRect;
		/// <summary>
		/// Creates the wrapper on first use, so reads and writes always reach the same instance.
		/// </summary>
		public get_set<MyRectangle> ___myOriginalRect
		{
			get
			{
				if (this.this___myOriginalRect == null)
				{
					this.this___myOriginalRect = new get_set<MyRectangle>();
				}
				return this.this___myOriginalRect;
			}

		}

		public MyRectangle myOriginalRect { get { return ___myOriginalRect.get; } }

		/// <summary>
		/// Writes go through the wrapper's set with the caller's indent; t defaults to null.
		/// </summary>
		public MyRectangle setmyOriginalRect(string indent, MyRectangle t = null)
		{
			return ___myOriginalRect.set(indent, t);
		}

		public int KeyboardToPop = -1;  // only turn on keyboard if this is popped

		public string Name;
		public MyLogicalDiagBase(string indent, string name, MyRectangle rect, eStkDir dir = eStkDir.Horz_LeftRight,
													eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Center)
			: base(indent, name, rect, true, dir, horz, vert)
		{
			// Flags the type so other code can recognise logical dialogs by bit.
			myType.SetBit(bClassType.myLogDialog);
			Name = name;
		}



		//////////////////////////////////////
		public static void PutCursorInField(string indent, MyView_Stk diag, MyTextField tf)
		////////////////////////////////////
		{
			// put cursor inside this text field
			bool log_on = false;
			// Location of the text field as computed by CalcLogical_LocOffset; the field's own
			// location is added next.
			MyPoint loc = CalcLogical_LocOffset(indent, tf, ref log_on);
			loc += tf.myLoc_Copy;
			// A 10-by-10 inset puts the simulated tap inside the field rather than on its top-left
			// edge.
			loc += new MyPoint(10, 10);

			// tap inside this textfield
			APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, diag, loc, "TouchUp",
				APP.TouchInfo.eAct.Up, 1f));
			// The touch is only queued here; it acts when the touch queue is next processed.
			MyDebug.DPrint($"{indent} add fake touch at: {loc.ToString()}        name: {Dynamics.NamedPtr(tf)}");

		}
	}

	/// <summary>
	/// Non-logical counterpart of MyLogicalDiagWinBase, built on MyDialogBase and carrying its own
	/// grab bar, resize bar, title and saved size and location fields.
	/// </summary>
	public abstract class MyDiagWinBase : MyDialogBase
	{
		public MyDiagWinBase(string indent, string name, MyRectangle rect, eStkDir dir = eStkDir.Horz_LeftRight,
													eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Center)
			: base(indent, name, rect, dir, horz, vert)
		{

		}

		public string savedTitle;

		public MyGrabBar myGrabBar;
		public MyResizeBar myResizeButton;
		public MySize _prevSize;
		public MyPoint _prevLoc;

		/// <summary>
		/// Reads the title through the grab bar, so myGrabBar must be set first.
		/// </summary>
		public string getTitle()
		{
			return myGrabBar.getFileNameFromTitle();

		}

		public bool dragAllowed = true;

		////////////////////
		/// <param name="indent"></param>
		public void processKey_Tab(string indent)
		//////////////////
		{
		}

		//////////////////////
		public void processKey_Enter(string indent)
		////////////////////
		{
		}

	}  // end of class MyDigWin



	/// <summary>
	/// Base for stack dialogs; subclasses supply initialisation, size and location, and a step to
	/// run after that calculation.
	/// </summary>
	public abstract class MyDialogBase : MyView_Stk
	{
		public abstract bool Init_Dialog(string indent);
		public abstract void Set_DialogSizeAndLoc(string indent);
		public abstract void DoAfterSizeLocCalc(string indent);


		public string Name;
		public MyDialogBase(string indent, string name, MyRectangle rect, eStkDir dir = eStkDir.Horz_LeftRight,
													eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Center)
			: base(indent, name, rect, true, dir, horz, vert)
		{
			// Marks the type as a dialog and stretches its width.
			myType.SetBit(bClassType.myDialog);
			setIsStretched_w();
			Name = name;
		}



		//////////////////////////////////////
		public static void PutCursorInField(string indent, MyView_Stk diag, MyTextField tf)
		////////////////////////////////////
		{
			// put cursor inside this text field
			bool log_on = false;
			// Same fake-touch steps as MyLogicalDiagBase.PutCursorInField: field offset plus field
			// location plus a 10-by-10 inset.
			MyPoint loc = CalcLogical_LocOffset(indent, tf, ref log_on);
			loc += tf.myLoc_Copy;
			loc += new MyPoint(10, 10);

			// tap inside this textfield
			APP.Touch_FIFO.Enqueue(new APP.TouchInfo(indent, diag, loc, "TouchUp",
				APP.TouchInfo.eAct.Up, 1f));
			MyDebug.DPrint($"{indent} add fake touch at: {loc.ToString()}        name: {Dynamics.NamedPtr(tf)}");

		}


	}  // end class MyDialogBase



	/// <summary>
	/// Page-level stack view drawn on top with a full border drawn last; it shares one static
	/// physical view and owns a scroll view.
	/// </summary>
	public class MyView_Stk_Page : MyStack
	{
		public MyView_Stk_Page(string indent, string name, MyRectangle rect, bool read_only, eStkDir dir = eStkDir.Horz_LeftRight,
													eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Center)
			: base(indent, name, rect, read_only, dir, horz, vert)
		{
			myType.SetBit(bClassType.myView_Stk);
			drawOnTop = true;

			// Only the first page creates the physical view; later pages reuse it, and the setter
			// would ignore a second value anyway.
			if (__THE_ONLY_PHYS_VIEW__ == null)
			{
				__THE_ONLY_PHYS_VIEW__ = new MyPhysicalView(indent, name, rect, dir, horz, vert);
			};

			_myScrollView = new MyScrollView("", "", null);

			setBorderType(eBorderType.All, eBorderType.drawLast);

			if (APP.Debug_Highlights)
			{
				MyDebug.DPrint($"{indent}{namedPtr} set eBorderType.drawLast");
			}
		}


		/// <summary>
		/// Queues a refresh task for the editor form unless one is already waiting.
		/// </summary>
		public void DoSyncRefreshAdd(string indent, MyBase drawMB)
		{
			// Any pending task already refreshes the whole editor, so adding a second one would
			// only repeat that work.
			if (MyView_Stk.RefreshList.Count > 0)
			{
				if (APP.Debug_Refresh)
				{
					MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr(MyForms.Form_Editor._this_)}      RefreshList.Count: {MyView_Stk.RefreshList.Count} , DON'T add another as this refreshes the whole Editor");
				}
				return;
			}

			MyView_Stk.MyRefreshTask mrt = new MyView_Stk.MyRefreshTask(MyForms.Form_Editor._this_, drawMB);
			if (APP.Debug_Refresh)
			{
				MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr(MyForms.Form_Editor._this_)}  {mrt.namedPtr}    RefreshList.Count: {MyView_Stk.RefreshList.Count}");
			}
			// The task is queued before the semaphore is signalled, so the handler woken by
			// addItem finds it waiting.
			MyView_Stk.RefreshList.Enqueue(mrt);
			MyToDoSemaphore.addItem(indent, MyToDoSemaphore.eWhatAction.task);

		}


		public void MyLayoutPhysical(string indent, MyRectangle rect)
		{
			// Only checks that a real width has been set; no layout happens here.
			MyDebug.DoAssert(rect.ToSize().Width != 1, $"Must have actual size here");
		}



		public MyView_Stk viewStk_ImOn
		{
			get
			{
				return ___viewStk_ImOn;
			}
			set
			{
				___viewStk_ImOn = value;
			}
		}



		//////////////////////////
		public MyPoint _myPhys_TopRight
		////////////////////////
		{
			get
			{
				// Page location shifted right by its width; _myPhys_BottomRight adds the height as
				// well.
				return myLoc_Copy + new MyPoint(this.myWidth, 0);
			}
		}

		/////////////////////////////
		public MyPoint _myPhys_BottomRight
		///////////////////////////////
		{
			get
			{
				return myLoc_Copy + new MyPoint(this.myWidth, this.myHeight);
			}
		}


		private static MyPhysicalView __VIEW__;
		/// <summary>
		/// Write-once static: the first non-null value sticks and later sets are ignored.
		/// </summary>
		public static MyPhysicalView __THE_ONLY_PHYS_VIEW__
		{
			get
			{
				return __VIEW__;
			}
			set
			{
				if (__VIEW__ == null)
				{
					__VIEW__ = value;
				}
			}
		}


		/// <summary>
		/// Starts at 1 for each new page.
		/// </summary>
		public int NextShape_Num = 1;

		public bool drawOnTop;
		public bool dontDrawMe;

		private MyView_Stk ___viewStk_ImOn;
		public MyScrollView _myScrollView;

		//////////////
		public void Dump_VS(string indent)
		////////////////
		{
			string str = Dynamics.NamedPtr(this);

			MyDebug.DPrint($"{indent}{str}: =============================================");
		}



		///////////////////////
		public int Bottom
		/////////////////////
		{
			// These edge and point properties read straight from myRect.
			get
			{
				int res = myRect.Bottom;
				return res;
			}
		}


		public int Top
		{
			get
			{
				int res = myRect.Top;
				return res;
			}
		}

		public int Left
		{
			get
			{
				int res = myRect.Left;
				return res;
			}
		}


		///////////////////////
		public int Right
		/////////////////////

		{
			get
			{
				int res = myRect.Right;
				return res;
			}
		}


		public MyPoint Center
		{
			get
			{
				MyPoint res = myRect.Center;
				return res;
			}
		}

		public MyPoint TopLeft
		{
			get
			{
				MyPoint res = myRect.TopLeft;
				return res;

			}
		}

		public MyPoint TopRight
		{
			get
			{
				MyPoint res = myRect.TopRight;
				return res;

			}
		}

		public MyPoint TopCenter
		{
			get
			{
				MyPoint res = myRect.TopCenter;
				return res;

			}
		}

		public MyPoint BottomLeft
		{
			get
			{
				MyPoint res = myRect.BottomLeft;
				return res;

			}
		}

		public MyPoint BottomRight
		{
			get
			{
				MyPoint res = myRect.BottomRight;
				return res;
			}
		}

		public MyPoint BottomCenter
		{
			get
			{
				MyPoint res = myRect.BottomCenter;
				return res;
			}
		}




		/// <summary>
		/// Adds up the locations of every ancestor of lb; lb's own location is not part of the sum.
		/// </summary>
		public static MyPoint CalcGlobalPhysLoc(string indent, MyBase lb)
		{
			MyPoint pt = new MyPoint();
			return CalcGlobalPhysLoc_Recurse(indent, lb, pt);
		}

		/// <summary>
		/// For a parent at (5, 5) inside a root at (100, 50), the sum is (105, 55); a node without
		/// a parent returns pt unchanged.
		/// </summary>
		private static MyPoint CalcGlobalPhysLoc_Recurse(string indent, MyBase lb, MyPoint pt)
		{
			MyPoint ret = pt; // initialized this way in case this is null
			if (lb._myParent != null)
			{
				// Both branches add the parent's myLoc_Copy and recurse; a parent flagged as a
				// stack view is read through a MyView_Stk cast.
				if (lb._myParent.myType.isMyView_Stk)
				{
					pt += ((MyView_Stk)lb._myParent).myLoc_Copy;
					ret = CalcGlobalPhysLoc_Recurse(indent + "    ", lb._myParent, pt);

				}
				else
				{
					pt += lb._myParent.myLoc_Copy;
					ret = CalcGlobalPhysLoc_Recurse(indent + "    ", lb._myParent, pt);
				}
			}
			return ret;
		}





		////////////////////
		public void myLogViewOn(string indent, MyView_Stk view_to_add, MyPoint topLeft_pt = null,
						eHorzAlign horz = eHorzAlign.Center, eVertAlign vert = eVertAlign.Bottom)
		//////////////////
		{
			// Tags the log lines of this call.
			indent += "myViewOn: ";

			MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this)}  <<============ {Dynamics.NamedPtr_rect(view_to_add)}");

			// The view's size is recalculated first, because the placement below depends on its
			// width and height.
			view_to_add.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false); // new size for message..


			MyDebug.DPrint($"{indent}new size:  {Dynamics.NamedPtr_rect(view_to_add)}          topLeft_pt: {(topLeft_pt != null ? topLeft_pt.ToString() : "null")} ");

			// When no point is given, the view is placed by horz and vert inside this page's width
			// and height.
			if (topLeft_pt == null)
			{
				int wClient = this.myWidth;
				int hClient = this.myHeight;

				MyDebug.DPrint($"{indent} {horz} {vert} {view_to_add.mySize_RO.ToString()}   _myMainWindow: {MyMainWindow.MyWidth}:{MyMainWindow.MyHeight}");
				MyDebug.DPrint($"{indent} {horz} {vert} {view_to_add.mySize_RO.ToString()}   APP.NavBar: {wClient}:{hClient}");

				topLeft_pt = new MyPoint();


				if (topLeft_pt.X == 0)
				{
					switch (horz)
					{
						case eHorzAlign.Left:
							topLeft_pt.X = 0;
							break;

						case eHorzAlign.Right:
							// Right puts the right edge of the view at the client width, so the
							// view sits flush right.
							topLeft_pt.X = wClient - view_to_add.mySize_RO.Width;
							break;

						case eHorzAlign.Center:
							// With a client width of 800 and a view width of 300, X becomes 250.
							topLeft_pt.X = (wClient - view_to_add.mySize_RO.Width) / 2;
							MyDebug.DPrint($"{indent} set topLeft_pt.X:  {topLeft_pt.X}");

							break;
					}
				}


				if (topLeft_pt.Y == 0)
				{
					switch (vert)
					{
						// With a client height of 600 and a view height of 200, Y becomes 600 -
						// 200 - 50 = 350.
						case eVertAlign.Bottom:
							topLeft_pt.Y = hClient - view_to_add.myHeight;
							topLeft_pt.Y -= (50); // make it pop out from bottom a little
							// A view taller than the space left above the 50-pixel lift is pinned
							// to the top instead of getting a negative Y.
							if (topLeft_pt.Y < 0)
								topLeft_pt.Y = 0;

							MyDebug.DPrint($"{indent} set topLeft_pt.Y:  {topLeft_pt.Y}");

							break;

						case eVertAlign.Top:
							topLeft_pt.Y = 0;
							break;

						case eVertAlign.Center:
							// With the same 600 and 200, Y becomes 200.
							topLeft_pt.Y = (hClient - view_to_add.myHeight) / 2;

							MyDebug.DPrint($"{indent} set topLeft_pt.Y:  {topLeft_pt.Y}");
							break;
					}
				}
			}

			// A fresh MyPoint is built from the chosen point before it is handed to setMyLoc.
			topLeft_pt = new MyPoint(topLeft_pt);
			MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(view_to_add)}      topLeft: {topLeft_pt.ToString()}        {Dynamics.NamedPtr(view_to_add)}       this.Count {this.Count}");
			view_to_add.setMyLoc(indent, topLeft_pt);
			// The location is set before the view is added as a child.
			myAddChild(indent, view_to_add);
			MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(view_to_add)}");

		}

		///////////////////////////////////////
		public void BringToFront_logical(string indent, MyLogicalDiagWinBase ldb, bool debug_this = false)
		/////////////////////////////////////
		{
			MyView_Stk userSpace = APP.UserSpace_VS;

			if (userSpace.ChildList().Contains(ldb))
			{
				// Removes the dialog by its index, then adds it back through myAddChild with 0 as
				// the position argument.
				userSpace.ChildRemove(ldb.myIndex);
				userSpace.myAddChild(indent, ldb, false, 0, debug_this);
			}
		}


	}  // class MyView_Stk_Page

	// END of Editor MyDialogViews.cs
}
