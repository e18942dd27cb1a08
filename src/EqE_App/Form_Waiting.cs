/*
 * Defines a single shared waiting form. Its layout is a short XML tree of three nested panels, and
 * every control accessor looks its control up by name against that one shared instance.
 * makeInstance must run before the accessors or refreshMe do useful work, because each lookup
 * passes ___inst and refreshMe skips its refresh while that is null. Layout runs through
 * FixLayoutOrder, which reloads the common control fields and then calls CalcFormSizes.
 * CalcFormSizes sizes the main panel for a forced landscape layout, hides the content border and
 * paints the main panel in the header colour. Closing goes through the static TurnOff_WaitingMsg,
 * which acts on WaitingForm rather than ___inst, and most event hooks are empty.
 */
using System;

using CoreGraphics;
using AppKit;




namespace EqE_App
{
public partial class MyForms
{
public partial class Form_Waiting : MyFormType
{
	/// <summary>
	/// Holds the one form that makeInstance creates. Every control accessor and refreshMe read this
	/// field, so they work on this object whichever instance they are called through.
	/// </summary>
	private static Form_Waiting ___inst = null;

	/// <summary>
	/// Separate from ___inst and not assigned anywhere in this class; TurnOff_WaitingMsg acts only
	/// while this is non-null.
	/// </summary>
	public static Form_Waiting WaitingForm = null;

	/// <summary>
	/// Layout tree returned by getXmlStr: mainPnl contains contentPnlBrdr, which contains
	/// contentPnl. These three are the only control names in it, although the accessors below ask
	/// for many more.
	/// </summary>
	private static string __xml_str__  =
		"<class name=\"Form_Waiting\">" +
		"   <class  type=\"Panel\" name=\"mainPnl\"                                  >" +
		"       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >" +
		"           <class  type=\"Panel\" name=\"contentPnl\"                       >" +
		"           </class>" + // contentPnl
		"       </class>" + // contentPnlBrdr
		"   </class>" + // mainPnl
		" </class>";    // window
						// ---------------------------------------------

	public static bool haveInstance()
	{
		// True once makeInstance has run; it does not reflect whether WaitingForm is set.
		return ___inst != null;
	}


	public static void makeInstance(string indent)
	{
		// Guards the single instance: a second call, whatever indent it passes, neither creates a
		// new form nor rebuilds the controls of the existing one.
		if (___inst == null) //                                                         <<<<<<<<  Singleton
		{
			___inst   = new Form_Waiting(); //                                             <<<<<<<<  Singleton
			// ___inst is set on the line before, so any code run by this build that reads ___inst
			// or _this_ sees the new form instead of null.
			StartBuildForm_Instance(indent, ___inst, true); //                    <<<<<<<<  Singleton
		}
	}

	/// <summary>
	/// Read-only view of ___inst; it returns null until makeInstance has run.
	/// </summary>
	public static Form_Waiting _this_   //                                                 <<<<<<<<  Singleton
	{
		get {
			return ___inst;
		} //                                                         <<<<<<<<  Singleton
	}


	/// <summary>
	/// Passes the form's enum identity to the base type; the controls are built later by
	/// StartBuildForm_Instance in makeInstance, not here.
	/// </summary>
	public Form_Waiting() : base(eForms.eForm_Waiting)
	{
	}


	// -----------------------------------------
	// properties
	// -----------------------------------------

	public override MyForms.MyControl_Panel mainPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("mainPnl"), ___inst); }
	/// <summary>
	/// Like mainPnl just above, each accessor names its control through __METHOD__, looks it up
	/// with getInstance against ___inst and casts the result to the expected control type. A found
	/// object of another type makes the cast throw InvalidCastException.
	/// </summary>
	public override MyForms.MyControl_Panel headerPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("headerPnl"), ___inst); }
	public override MyForms.MyControl_Button backBut() { return (MyForms.MyControl_Button)getInstance(__METHOD__("backBut"), ___inst); }
	public override MyForms.MyControl_Button forwardBut() { return (MyForms.MyControl_Button)getInstance(__METHOD__("forwardBut"), ___inst); }
	public override MyForms.MyControl_Button iconBut() { return (MyForms.MyControl_Button)getInstance(__METHOD__("iconBut"), ___inst); }
	public override MyForms.MyControl_Button connectedBut() { return (MyForms.MyControl_Button)getInstance(__METHOD__("connectedBut"), ___inst); }
	public override MyForms.MyControl_Button helpBut() { return (MyForms.MyControl_Button)getInstance(__METHOD__("helpBut"), ___inst); }
	public override MyForms.MyControl_Button tipsBut() { return (MyForms.MyControl_Button)getInstance(__METHOD__("tipsBut"), ___inst); }
	public override MyForms.MyControl_Panel contentPnlBrdr() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("contentPnlBrdr"), ___inst); }
	public override MyForms.MyControl_Panel contentPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("contentPnl"), ___inst); }
	public override MyForms.MyControl_Panel keyboardPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("keyboardPnl"), ___inst); }
	public override MyForms.MyControl_BitMap keyboardPB() { return (MyForms.MyControl_BitMap)getInstance(__METHOD__("keyboardPB"), ___inst); }
	public override MyForms.MyControl_Panel draggablePnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("draggablePnl"), ___inst); }
	public override MyForms.MyControl_Panel draggableInnerPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("draggableInnerPnl"), ___inst); }

	public override MyForms.MyControl_Label draggableMsgLbl_1() { return (MyForms.MyControl_Label)getInstance(__METHOD__("draggableMsgLbl_1"), ___inst); }

	public override MyForms.MyControl_Label draggableMsgLbl_2() { return (MyForms.MyControl_Label)getInstance(__METHOD__("draggableMsgLbl_2"), ___inst); }

	public override MyForms.MyControl_Panel diagPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("diagPnl"), ___inst); }
	public override MyForms.MyControl_Panel diagInnerPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("diagInnerPnl"), ___inst); }
	public override MyForms.MyControl_Label diagMsgLbl_1() { return (MyForms.MyControl_Label)getInstance(__METHOD__("diagMsgLbl_1"), ___inst); }
	public override MyForms.MyControl_Panel helpPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("helpPnl"), ___inst); }
	public override MyForms.MyControl_Panel helpBorderPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("helpBorderPnl"), ___inst); }
	public override MyForms.MyControl_Panel helpInnerPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("helpInnerPnl"), ___inst); }
	public override MyForms.MyControl_Button helpContentsBut() { return (MyForms.MyControl_Button)getInstance(__METHOD__("helpContentsBut"), ___inst); }
	public override MyForms.MyControl_Panel msgPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("msgPnl"), ___inst); }
	public override MyForms.MyControl_Panel msgBorderPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("msgBorderPnl"), ___inst); }
	public override MyForms.MyControl_Panel msgInnerPnl() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("msgInnerPnl"), ___inst); }
	public override MyForms.MyControl_Panel msgIcon() { return (MyForms.MyControl_Panel)getInstance(__METHOD__("msgIcon"), ___inst); }
	public override MyForms.MyControl_Label msgLbl_5() { return (MyForms.MyControl_Label)getInstance(__METHOD__("msgLbl_5"), ___inst); }
	public override MyForms.MyControl_Label msgLbl_4() { return (MyForms.MyControl_Label)getInstance(__METHOD__("msgLbl_4"), ___inst); }
	public override MyForms.MyControl_Label msgLbl_3() { return (MyForms.MyControl_Label)getInstance(__METHOD__("msgLbl_3"), ___inst); }
	public override MyForms.MyControl_Label msgLbl_2() { return (MyForms.MyControl_Label)getInstance(__METHOD__("msgLbl_2"), ___inst); }
	public override MyForms.MyControl_Label msgLbl_1() { return (MyForms.MyControl_Label)getInstance(__METHOD__("msgLbl_1"), ___inst); }
	public override MyForms.MyControl_Button msgCancelBut() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgCancelBut"), ___inst); }
	public override MyForms.MyControl_Button msgOKBut() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgOKBut"), ___inst); }
	public override MyForms.MyControl_Button msgBut_1() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgBut_1"), ___inst); }
	public override MyForms.MyControl_Button msgBut_2() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgBut_2"), ___inst); }
	public override MyForms.MyControl_Button msgBut_3() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgBut_3"), ___inst); }
	public override MyForms.MyControl_Button msgBut_4() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgBut_4"), ___inst); }
	public override MyForms.MyControl_Button msgBut_5() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgBut_5"), ___inst); }
	public override MyForms.MyControl_Button msgBut_6() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgBut_6"), ___inst); }
	public override MyForms.MyControl_Button msgBut_7() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgBut_7"), ___inst); }
	public override MyForms.MyControl_Button msgBut_8() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgBut_8"), ___inst); }
	public override MyForms.MyControl_Button msgCustomBut_0() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgCustomBut_0"), ___inst); }
	public override MyForms.MyControl_Button msgCustomBut_1() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgCustomBut_1"), ___inst); }
	public override MyForms.MyControl_Button msgCustomBut_2() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgCustomBut_2"), ___inst); }
	public override MyForms.MyControl_Button msgCustomBut_3() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgCustomBut_3"), ___inst); }
	public override MyForms.MyControl_Button msgCustomBut_4() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgCustomBut_4"), ___inst); }
	public override MyForms.MyControl_Button msgCustomBut_5() { return (MyForms.MyControl_Button)getInstance(__METHOD__("msgCustomBut_5"), ___inst); }

	// -------- methods ------------------------------------------------



	public override string getXmlStr()
	{
		// Returns the static layout string, which is the same for every instance.
		return __xml_str__;
	}



	public override void InitDiag(string indent)
	{
	}


	/// <summary>
	/// Has no body, so the message passed in is ignored and nothing on screen changes.
	/// </summary>
	public void setMsg(string msg)
	{
	}


	public void clrMsg()
	{
	}


	public static void TurnOff_WaitingMsg()
	{
		// WaitingForm, not ___inst, decides whether anything is closed; when it is null the call
		// does nothing.
		if (WaitingForm != null) {

			DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}here", ""));

			// Hands the form's type value to CloseForm_DoPop with a fixed two-space indent.
			CloseForm_DoPop("  ", WaitingForm.theType);
		}
	}


	public override void SetKeyboard(string indent, bool on_off)
	{
		// Delegates to the shared MyForms.SetKeyboard and passes this form as the one to act on.
		MyForms.SetKeyboard(indent, this, on_off);
	}


	public override void CalcFormSizes(string indent, int y_offset)
	{
		try {
			// Fills the cached control fields read below, including _myMainPnl and
			// _myContentPnlBrdr.
			loadCommonControlPtrs(indent);

			bool forceToPortrait;
			bool forceToLandscape;
			// HasForcedLayout here yields forceToPortrait false and forceToLandscape true, so
			// getRect_MainPnl always receives a landscape request.
			HasForcedLayout(out forceToPortrait, out forceToLandscape);                                         // 13sep2018

			// Without a main panel there is nothing to size, so the method returns before it
			// touches the content border or the colour.
			if (_myMainPnl == null) { return; }

			_myMainPnl.myRect = getRect_MainPnl(indent, null, forceToPortrait, forceToLandscape);

			// The content border is hidden on every sizing pass.
			_myContentPnlBrdr.setVisible(indent, false, "");

			MyRectangle offset_point = MyForms.MyFormType.centerControl(indent, new MySize(_myMainPnl.myW, _myMainPnl.myH - SysConst.kHeaderPanel_H), _myMainPnl.myRect.ToSize());

			offset_point.Y = SysConst.kHeaderPanel_H;

			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}_myMainPnl.myRect: {1}         main: {2}:{3}",
												indent, _myMainPnl.myRect.ToString(), _myMainPnl.myW, _myMainPnl.myH));

			// The main panel takes the default header background colour, the same colour
			// setHeaderNotConnected gives the header.
			_myMainPnl.myBackColor = SysConst.kDef_HeaderPnl_BackColor;
		}
		catch (Exception e) {
			// Any exception during sizing is dumped and swallowed, and whatever was set before it
			// stays in place.
			DebugStuff.Global.DumpException(e, indent);
		}
	}


	/// <summary>
	/// Draws integers in [min, max) until one is not yet in uniqueGridYs, records it there and
	/// returns it, so all calls share one pool of used values. Example: min 0 and max 3 give at
	/// most three distinct results. Once the list holds max - min entries, the loop stops after a
	/// single draw and returns that value without adding it. uniqueGridYs must hold a list before
	/// the first call.
	/// </summary>
	public static int getUniqueRandomGridPt(Random rand, int min, int max)
	{
		int y;

		do {
			// Random.Next excludes its upper bound, so max itself is never returned.
			y = rand.Next(min, max);
			if (!uniqueGridYs.Contains(y)) {
				uniqueGridYs.Add(y);
				break;
			}
		}
		while (uniqueGridYs.Count < max - min);
		return y;
	}

	/// <summary>
	/// Shared by all callers. It has no initializer here, and getUniqueRandomGridPt only adds to it
	/// and never clears it.
	/// </summary>
	public static MyArrayList<int> uniqueGridYs;



	public override void clearListSelections(string indent)
	{
	}


	public override void OnFormClose(string indent)
	{
	}


	// ------------------------------
	public override void OnFormOpen(string indent)
	{
		// Opening only logs the form's name; nothing is reset or shown.
		DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}", indent, NamedPtr));
	}


	// -------------------------
	public override void futureMethod_0(string indent)
	{
	}


	/// <summary>
	/// This form has no hamburger button, so callers get null.
	/// </summary>
	public override MyControl_Button get_myHamburgerBut() { return null; }


	// --------------------------
	public override void doOnSelected(string indent, MyControl_ListView list, int row)
	{
	}


	public override void doConnected(string indent, bool connected)
	{
	}


	public override void doReopenStuff(string indent, bool alternate)
	{
	}


	public override void doScrollWheel(string indent, int delta)
	{
	}


	public override void drdBackButtonPress(string indent)
	{
	}


	public override void DumpMe(string indent)
	{
	}



	//
	// Help Screen info
	public override void getExtraHelpStk(string indent, MyLinkedList<HelpInfo> help_list)
	{
	}


	public override void FixLayoutOrder(string indent)
	{
		// Reloads the control fields so that _myMainPnl is current before the next lines read it.
		loadCommonControlPtrs(indent);

		DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} A.0", NamedPtr));

		MyRectangle offset_point = MyForms.MyFormType.centerControl(indent, new MySize(_myMainPnl.myW, _myMainPnl.myH), _myMainPnl.myRect.ToSize());

		offset_point.Y = 80;
		DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} A.1", NamedPtr));

		// CalcFormSizes reloads the control fields again and does the actual sizing and colouring
		// of the main panel.
		CalcFormSizes(indent, 0);
	}


	// -------------------------------------------------------------------------------
	// --------------------------
	public override bool HasForcedLayout(out bool forceToPortrait, out bool forceToLandscape)
	{
		// Uses the base default, which forces landscape, not portrait, and reports a forced
		// layout.
		return defaultForcedLayout(out forceToPortrait, out forceToLandscape);
	}


	public override bool ProcessKey(string indent, APP.MyToDo td)
	{
		// Every key is reported as not handled by this form.
		return false;
	}


	public override void refreshMe(string indent)
	{
		DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} ", indent, Name));

		// Goes through _this_ rather than this; the null-conditional call means a refresh before
		// makeInstance does nothing beyond the log line.
		_this_?.baseMyRefresh(indent);
	}


	public static void BT_Clk__testBut(string indent)
	{
		// Starts a bug report with a null argument; the indent is not used.
		APP.m_CreateBugReport(null);
	}


	public static void PN_Clk__contentPnl(string indent)
	{
	}
}
}

}
