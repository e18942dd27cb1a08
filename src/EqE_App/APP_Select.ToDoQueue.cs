using static DebugStuff.Global;
using DebugStuff;
using static EqE_App.MyForms;
using MathNet.Numerics.LinearAlgebra;
using System.Runtime.CompilerServices;
using TMA_Cloud;

namespace EqE_App;

using static EqE_App.APP;

public static partial class APP
{
#region My Flags

	/// <summary>
	/// The setter stores doStickyButton's result rather than value itself, so the flag stays in
	/// step with what the button reports. Every flag below up to doForcedScrolling follows this
	/// pattern with its own button.
	/// </summary>
	static public bool doBrackBot
	{
		get => ___doBrackBot;
		set =>
			___doBrackBot = doStickyButton(Form_Editor._myBracketBotBut, value);
	}

	static public bool doLineBot
	{
		get => ___doLineBot;
		set =>
			___doLineBot = doStickyButton(Form_Editor._myLineBotBut, value);
	}

	static public bool doBrackTopLeader
	{
		get => ___doBrackTopLeader;
		set =>
			___doBrackTopLeader = doStickyButton(Form_Editor._myBracketTopLeaderBut, value);
	}

	static public bool doBrackBotLeader
	{
		get => ___doBrackBotLeader;
		set =>
			___doBrackBotLeader = doStickyButton(Form_Editor._myBracketBotLeaderBut, value);
	}

	static public bool doEllipse
	{
		get => ___doEllipse;
		set =>
			___doEllipse = doStickyButton(Form_Editor._myEllipseBut, value);
	}

	static public bool doEllipseLeader
	{
		get => ___doEllipseLeader;
		set =>
			___doEllipseLeader = doStickyButton(Form_Editor._myEllipseLeaderBut, value);
	}

	static public bool doRectangleLeader
	{
		get => ___doRectangleLeader;
		set =>
			___doRectangleLeader = doStickyButton(Form_Editor._myRectangleLeaderBut, value);
	}

	static public bool doRectangle
	{
		get => ___doRectangle;
		set =>
			___doRectangle = doStickyButton(Form_Editor._myRectangleBut, value);
	}

	static public bool doLine
	{
		get => ___doLine;
		set =>
			___doLine = doStickyButton(Form_Editor._myLineBut, value);
	}

	/// <summary>
	/// This setter shares _myPanBut with doForcedPan, so both setters drive the same sticky button.
	/// </summary>
	static public bool doForcedPalm
	{
		get => ___doForcedPalm;
		set =>
			___doForcedPalm = doStickyButton(Form_Editor._myPanBut, value);
	}

	static public bool doForcedPan
	{
		get => ___doForcedPan;
		set =>
			___doForcedPan = doStickyButton(Form_Editor._myPanBut, value);
	}

	/// <summary>
	/// The horizontal scroll button is kept separate from the vertical one that doForcedScrolling
	/// drives.
	/// </summary>
	static public bool doForcedScrollHorz
	{
		get => ___doForcedScrollHorz;
		set =>
			___doForcedScrollHorz = doStickyButton(Form_Editor._myScrollHorzBut, value);
	}

	/// <summary>
	/// These three file flags drive buttons on Form_Picker instead of Form_Editor.
	/// </summary>
	static public bool doFS_Rename
	{
		get => ___doFS_Rename;
		set =>
			___doFS_Rename = doStickyButton(Form_Picker._myFsRenameBut, value);
	}

	static public bool doFS_Copy
	{
		get => ___doFS_Copy;
		set =>
			___doFS_Copy = doStickyButton(Form_Picker._myFsCopyBut, value);
	}

	static public bool doFS_Delete
	{
		get => ___doFS_Delete;
		set =>
			___doFS_Delete = doStickyButton(Form_Picker._myFsDeleteBut, value);
	}

	/// <summary>
	/// This setter follows the same button pattern as the flags above. It also writes a debug line
	/// recording the stored result, which is what doStickyButton returned and not necessarily the
	/// value that was assigned.
	/// </summary>
	static public bool doForcedScrolling
	{
		get => ___doForcedScrolling;
		set
		{
			___doForcedScrolling = doStickyButton(Form_Editor._myScrollVertBut, value);
			sprintf("Set doForcedScrolling  to {0}", ___doForcedScrolling).df();
		}						
	}

	/// <summary>
	/// This flag is not tied to any button. Turning shift off clears both highlighted-key
	/// references, so no key stays highlighted after release. Setting it to true leaves those
	/// references as they are.
	/// </summary>
	static public bool doShift
	{
		get => ___doShift;
		set
		{
			___doShift = value;
			if (!___doShift)
			{
				CurrentKeyHighlighted = null;
				CurrentKeyHighlighted_1 = null;
			}
		}
	}

	/// <summary>
	/// When pen-only is on, Selected_ButtonHold_3 takes the pen button's myVS. If
	/// Form_Editor._myPenBut is null, the ?. yields null, so the hold ends up cleared, just as it
	/// is when pen-only is turned off.
	/// </summary>
	static public bool penOnly
	{
		get => ___penOnly;
		set
		{
			___penOnly = value;
			sprintf("Set penOnly            to {0}", ___penOnly).df();

			if (___penOnly) Selected_ButtonHold_3 = Form_Editor._myPenBut?.myVS;
			else            Selected_ButtonHold_3 = null;
		}
	}


	/// <summary>
	/// Maps four eToDo kinds to display labels. Any other value falls through the switch and
	/// returns the empty string that note starts with.
	/// </summary>
	public static string getNote(eToDo todo)
	{
		string note = "";
		switch (todo)
		{

		case eToDo.eDistributive: note = "Distributive"; break;

		case eToDo.eCombineMult:  note = "Combine Mult"; break;

		case eToDo.eCombineAdd:   note = "Combine Additive"; break;

		case eToDo.eCleanup:      note = "Cleanup"; break;
		}
		return note;
	}
#endregion	// My Flags

	public static MyToDo addMyToDo(string indent, eToDo td,
								string str, MyBase mb, bool b, object obj,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
	{
		MyToDo todo = new MyToDo(indent, td, doPrint:false)
			{ _myString = str, 
			  _myBase    = mb, 
			  _myB       = b, 
			  _myObject  = obj };
		todo.ToDo_DebugPrint(m,p,l);
		return todo;
	}
	public static MyToDo addMyToDo(string indent, eToDo td,
								string str, MyForms.MyFormType form, int rowNum, object? sender,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
	{
		var td_0 = new MyToDo(indent, td, doPrint:false);

		td_0._myMethodStr = str;
		td_0._myFormType  = form;
		td_0._myInt       = rowNum;
		td_0._myObject    = sender;

		// The for(;;) body always ends in break, so it runs at most once; the loop form only gives
		// the null check a way out. Example: Next() returns an entry whose method string is
		// "A_TB_Chngd_B" and the new item has the same string, so Dequeue() is called. An entry
		// with "C_TB_Chngd_B" would be left alone.
		if (td_0._myToDo == eToDo.eFormEventMethod
		&& ToDoSync_FIFO.Count > 0
		&& isValid(td_0._myMethodStr) && td_0._myMethodStr.Contains("_TB_Chngd_")) for (; ; )
		{
			var td_1 = ToDoSync_FIFO.Next(); if (td_1 is null) break;
			
			if (td_1._myMethodStr == td_0._myMethodStr)
			{
					MyDebug.DPrint(sprintf("{0} skip {1} since we only need on change check, it will check the last value", td_0._myIndent, td_0._myToDo, ToDoSync_FIFO.Count));
					ToDoSync_FIFO.Dequeue();
			}
			break;
		}
		return td_0;
	}
	/// <summary>
	/// Sets the method string, the form and the index, but neither prints nor returns the item.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td,
								string str, MyForms.eForms theForm, int i,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
	{
		var td_0 = new MyToDo(indent, td, doPrint:false);

		td_0._myMethodStr = str;
		td_0._myForm     = theForm;
		td_0._myInt      = i;
	}
	/// <summary>
	/// This is the success-callback variant. The next overloads add a fail callback and up to two
	/// strings in the same way.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td,
								System.Func<string, bool> success,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _mySuccessMethod     = success }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td,
								System.Func<string, bool> success,
								System.Func<string, string, bool> fail,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _mySuccessMethod     = success,
													_myFailMethod        = fail }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td,
								string str,
								System.Func<string, bool> success,
								System.Func<string, string, bool> fail,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myString            = str,
													_mySuccessMethod     = success,
													_myFailMethod        = fail }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// The _v variant stores its callbacks in the _1 fields, whose signatures also take a
	/// MyFormType. It records _this_ as the item's form type.
	/// </summary>
	public static void addMyToDo_v(string indent, eToDo td,
								string str,
								string str1,
								System.Func<string, MyForms.MyFormType, bool> success,
								System.Func<string, MyForms.MyFormType, bool> fail,
								MyForms.MyFormType _this_,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myString            = str,
													_myString_1          = str1,
													_mySuccessMethod_1   = success,
													_myFailMethod_1      = fail,
													_myFormType          = _this_ 
												  }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td,
								string str,
								string str1,
								System.Func<string, bool> success,
								System.Func<string, string, bool> fail,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myString            = str,
													_myString_1          = str1,
													_mySuccessMethod     = success,
													_myFailMethod        = fail }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td,
								string str,
								string str1,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myString            = str,
													_myString_1          = str1
												  }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// List variant: it keeps the string list, the OK and cancel callbacks, and whereFrom together
	/// on one item.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td,
								MyArrayList<string> list,
								System.Func<string, bool> ok,
								System.Func<string, bool> cancel,
								string whereFrom,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myStrList           = list,
													_myOKMethod          = ok,
													_myCancelMethod      = cancel,
													_myWhereFrom         = whereFrom
												  }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// Both of these overloads store the method in _myMouseAction_int. This one supplies an int,
	/// and the next one supplies a point instead.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td,
								System.Func<string, int, bool> method, int i,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myMouseAction_int   = method, _myInt  = i }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td,
								System.Func<string, int, bool> method, MyPoint pt,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myMouseAction_int   = method, _myPoint = pt }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// time and b default to 0 and false. The overload below that also takes b1 needs every
	/// argument, so calls that omit time resolve here.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td,
								System.Func<string, MyPoint, long, bool, bool, bool> method,
								MyPoint pt, long time = 0, bool b  = false,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myMouseAction       = method, 
																				   _myPoint = pt, 
																				   _myT = time, 
																				   _myB = b }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// addMyToDo2 carries only an object and a point. addMyToDo1 adds a callback, stored in
	/// _myMouseAction_obj, that takes both of them.
	/// </summary>
	public static void addMyToDo2(string indent, eToDo td, object obj, MyPoint pt,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myObject = obj, _myPoint = pt }.ToDo_DebugPrint(m,p,l);	 }
	public static void addMyToDo1(string indent, eToDo td, System.Func<string, object, MyPoint, bool> method, object obj, MyPoint pt,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myMouseAction_obj = method, _myObject = obj, _myPoint = pt }.ToDo_DebugPrint(m,p,l);	 }
	public static void addMyToDo(string indent, eToDo td,
								System.Func<string, MyPoint, long, bool, bool, bool> method,
								MyPoint pt, long time, bool b, bool b1,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myMouseAction       = method, 
																				   _myPoint = pt, 
																				   _myT = time, 
																				   _myB = b, 
																				   _myB1 = b1 }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// Like the five-value mouse overload above, except that it leaves _myT unset and skips the
	/// debug print.
	/// </summary>
	public static void addMyToDo_noDPrint(string indent, eToDo td,
								System.Func<string, MyPoint, long, bool, bool, bool> method,
								MyPoint pt, bool b, bool b1,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myMouseAction       = method, 
																				   _myPoint = pt, 
																				   _myB = b, 
																				   _myB1 = b1 }; }


	/// <summary>
	/// Per-platform count of eDoNothing items used as a delay. MyDevice.OnPlatform picks one of the
	/// four values.
	/// </summary>
	static int doNothingDelayCnt => MyDevice.OnPlatform<int>(2, 75, 1, 1);

	public static void addDoNothingDelay(string indent)
	{
		// Each item is added without a debug print, so even the 75-item delay writes nothing to
		// the log.
		for (int i = 0; i < doNothingDelayCnt; i++)
			addMyToDo_noDPrint(indent, eToDo.eDoNothing);
	}
	public static void addDoNothingDelay_secs(string indent, int seconds)
	{
		// Adds one eDoNothing_1sec item per second, so zero or negative seconds add nothing. The
		// call resolves to the plain (indent, td) overload, which does not print.
		for (int i = 0; i < seconds; i++)
			addMyToDo(indent, eToDo.eDoNothing_1sec);
	}

	public static void addMyToDo(string indent, eBG__ToDo td)
		{ new MyToDo(indent, td); }
	public static void addMyToDo_str(string indent, eBG__ToDo td, string str)
		{ new MyToDo(indent, td) { _myString = str }; }

	public static void addMyToDo_noDPrint(string indent, eToDo td)
		{ new MyToDo(indent, td, doPrint: false); }
	public static void addMyToDo(string indent, eToDo td, MyForms.Form_Picker.eDoing doing,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myDoing = doing
												  }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// Minimal overload. C# prefers a candidate that needs no defaulted optional parameters, so
	/// two-argument calls with an eToDo land here rather than on a Caller-attributed overload.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td)
		{ new MyToDo(indent, td, doPrint: false); }
	public static void addMyToDo(string indent, eToDo td, eToDo _td)
		{ new MyToDo(indent, td, doPrint: false) { _myToDo_toDo = _td }; }
	public static void addMyToDo(string indent, eToDo td, string str)
		{ new MyToDo(indent, td, doPrint: false) { _myString    = str }.ToDo_DebugPrint(); }
	public static void addMyToDo(string indent, eToDo td, MyFileInfo fi)
		{ new MyToDo(indent, td, doPrint: false) { _myFileInfo  = fi }.ToDo_DebugPrint(); }
	public static void addMyToDo(string indent, eToDo td, int i,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myInt       = i }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, uint i,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myUint      = i }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, bool b,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myB         = b }.ToDo_DebugPrint(m,p,l); }

	/// <summary>
	/// The page comes from mbase when one is given, and from the topmost page otherwise. A base
	/// that has no page also falls back to the topmost one.
	/// </summary>
	public static void DoAutoSave_Local(string indent, MyBase? mbase = null,
									[CallerMemberName] string m = "", [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
	{
		var page = mbase is not null
		          ? mbase.Get_myPageDiag()
		          : getTopmostPageDiag();
		if (page is null)
		     page = getTopmostPageDiag();

		if (page is null || page is null)
		{
			"{0} invalid Page Diag for saving, likely not on a page yet: {1}".df(indent, page?.namedPtr);
	return;
		}
		// Queues work only while autosave is enabled. The MyBase overload below drops the item if
		// the last queued entry is already an autosave of the same page, so repeated edits
		// collapse into one save.
		if (AutoSaveEnabled) 
			addMyToDo(indent, eToDo.eAutoSaveFile_Local, page, m,s,n);
	}

	/// <summary>
	/// Redraws the row that holds mb when there is one, and otherwise refreshes mb itself. A null
	/// mb queues nothing.
	/// </summary>
	public static void addToDo_RedrawRow(string indent, MyBase? mb,
											[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
	{
		if (mb is null) return;

		var zRow = mb?.Get_MyRow(indent);
		// Both paths go through the MyBase overload, which casts the row back to MyStack for
		// eRedrawRow.
		if (zRow is not null)
			addMyToDo(indent, eToDo.eRedrawRow, zRow, m,p,l);
		else
			addMyToDo(indent, eToDo.eRefreshMB, mb!, m,p,l);
	}

	/// <summary>
	/// This overload handles base-targeted work and drops redundant items before it builds one.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td, MyBase mbase,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
	{
		// Example: the last entry is eAutoSaveFile_Local for page A, so another autosave for A
		// returns here, while one for page B goes ahead. Only the last entry is compared, so an
		// autosave of A that sits further back in the queue is not found.
		if (td == eToDo.eAutoSaveFile_Local)
		{
			var last = ToDoSync_FIFO.Last(out int _);
			if (last is not null && last._myToDo == td && last._myBase == mbase) return;
		}

		// Consecutive back gestures collapse to one item, whatever their base. The Count guard
		// keeps Last from being read on an empty queue, while the autosave check above relies on a
		// null result instead.
		if (td == eToDo.eBM_mouseBack && ToDoSync_FIFO.Count > 0
		&&  ToDoSync_FIFO.Last(out int _)._myToDo == eToDo.eBM_mouseBack)
		{
			MyDebug.DPrint_Output(sprintf("{0}skip duplicate eBM_mouseBack ", indent));
			return;
		}

		var todo = new MyToDo(indent, td, doPrint:false);

		// eRedrawRow items keep the base in _myRow as a MyStack. The cast throws
		// InvalidCastException for any other non-null MyBase, so callers must pass a row, as
		// addToDo_RedrawRow does.
		if (td == eToDo.eRedrawRow)
			 todo._myRow    = (MyStack)mbase;
		else todo._myBase  = mbase;
		
		if (td  != eToDo.eAutoSaveFile_Local 
		&&  td  != eToDo.eRefreshMB 
		&&  td  != eToDo.eRedrawRow 
		&&  Debug_Refresh)
		{
			MyDebug.DPrint_whereFrom(sprintf("{0} ===== ToDoSync_FIFO[{1}]   {2}     {3}     MB: '{4}'",
						indent, ToDoSync_FIFO.Count, MyClk.SinceLast(ref ToDoTimer), todo.ToString(), mbase?.namedPtr), false, m,p,l);
		}
	}
	public static void addMyToDo(string indent, eToDo td, MyForms.MyControl_TextBox myTextBox,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myTB = myTextBox }.ToDo_DebugPrint(m,p,l); }

	public static void addMyToDo(string indent, eToDo td, MyBase mbase, bool b,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myBase      = mbase,
												   _myB          = b }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo_noDP(string indent, eToDo td, MyBase mbase, bool b,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ var td_2 = new MyToDo(indent, td, doPrint: false);
				td_2._myBase      = mbase;
				td_2._myB         = b; }
	public static void addMyToDo(string indent, eToDo td, MyBase mbase, int i,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myBase      = mbase,
												   _myInt       = i }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// The XML overloads pair the XML string with a MyFileInfo. The wider form further down also
	/// attaches a base.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td, string xml, MyFileInfo fi,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myString    = xml,
												   _myFileInfo  = fi }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo_noDP(string indent, eToDo td, string xml, MyFileInfo fi,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ var td_2 = new MyToDo(indent, td, doPrint: false);
				td_2._myString    = xml;
				td_2._myFileInfo  = fi; }
	public static void addMyToDo(string indent, eToDo td, string xml, MyFileInfo fi, MyBase mb,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myString    = xml,
												   _myFileInfo  = fi,
												   _myBase      = mb }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// Keeps the XML in _myString and the extra string, when one is given, in _myString_1, next to
	/// the base.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td, string initXml_xml, MyBase mbase,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0) 
		{ new MyToDo(indent, td, doPrint: false) { _myString      = initXml_xml,
													_myBase       = mbase
												  }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, string initXml_xml, string str_1, MyBase mbase,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0) 
		{ new MyToDo(indent, td, doPrint: false) { _myString      = initXml_xml,
													_myString_1    = str_1,
													_myBase       = mbase
												  }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, MyPoint pt,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myPoint = pt }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// These point overloads each add one trailing field: the int, then b, then b1.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td, MyBase mbase, MyPoint pt, int i,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myBase = mbase, _myPoint = pt, _myInt = i }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, MyBase mbase, MyPoint pt, int i, bool b,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myBase = mbase, _myPoint = pt, _myInt = i, _myB = b }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, MyBase mbase, MyPoint pt, int i, bool b, bool b1,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myBase = mbase, _myPoint = pt, _myInt = i, _myB = b, _myB1 = b1 }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// Stores a list of lists of bases in _myNestedList, alongside the base itself.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td, MyBase mbase, MyLinkedList<MyLinkedList<MyBase>> list,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myBase = mbase, _myNestedList = list }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, MyLinkedList<MyBase> list,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myBaseList = list }.ToDo_DebugPrint(m,p,l); }
	/// <summary>
	/// In the form overloads, _myB records fromNavButton and _myInt records the page number within
	/// the form.
	/// </summary>
	public static void addMyToDo(string indent, eToDo td, MyForms.eForms theForm,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myForm = theForm }.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, MyForms.MyFormType theFormType,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myFormType = theFormType}.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, MyForms.eForms theForm, bool fromNavButton,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myForm = theForm, _myB = fromNavButton}.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, MyForms.eForms theForm, int pageNumInForm, bool fromNavButton,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myForm = theForm, _myInt = pageNumInForm, _myB = fromNavButton}.ToDo_DebugPrint(m,p,l); }
	public static void addMyToDo(string indent, eToDo td, MyForms.eForms theForm, int pageNumInForm,
									[CallerMemberName] string m = "", [CallerFilePath] string p = "", [CallerLineNumber] int l = 0)
		{ new MyToDo(indent, td, doPrint: false) { _myForm = theForm, _myInt = pageNumInForm}.ToDo_DebugPrint(m,p,l); }
}
