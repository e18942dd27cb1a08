/*
 * Holds the static drag/drop state of APP: the current drop targets, the source and target info
 * objects, the node touched down on, the drag state with its draggable sub-state, and the
 * virtual-mouse and key-pred dialogs with their anchor points. Most values sit in get_set wrappers
 * that are created on first use. Each is read through a getter property and written through a
 * DD__set method that passes the indent and a caller name and location to the wrapper. Setting a
 * drawing or comment target also refreshes DD__Target_Info and the last target page.
 * DD__Target_Type reads the targets in a fixed priority, and every DD__haveSelections overload
 * funnels into one full version that reads the page's multi-selection list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DebugStuff;

namespace EqE_App
{
public static partial class APP
{
//
//=============================================================================
//
// DragDrop methods and members
//
// Description:: MouseDownOrTouch, with Target, start shift/drag/drop & can 
//                  do operations involving Selections and touch or diagram
//
// Naming Conventions:: "VM" - touched on virtual mouse menu thing   
//

// DD__setTarget_EqRowDrw routine
//  
// Description:: ALSO has setAll routine!!
//
public static MyEqRowDrw DD__setTarget_EqRowDrw   (string indent, MyEqRowDrw t)  
{
// The wrapper stores t, and whatever its set returns is passed back to the caller unchanged.
MyEqRowDrw return_obj =        ___DD__Target_EqRowDrw.set(indent, t, false, "DD__setTarget_EqRowDrw", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",420);
// Only a non-null target refreshes DD__Target_Info and DD__lastTarget_Page; clearing the target to
// null leaves both as they were, so the last page outlives the target.
if (t != null) { DD__Target_Info.setAll(indent, t); DD__lastTarget_Page = DD__Target_Info.Page;}

return return_obj;
}

/// <summary>
/// Built on first access, so reads through this property never see a null wrapper.
/// </summary>
private static get_set<MyEqRowCmt> ___DD__Target_EqRowCmt
{
	get{ if (this___DD__Target_EqRowCmt == null) { this___DD__Target_EqRowCmt = new get_set<MyEqRowCmt>();} return this___DD__Target_EqRowCmt; }
}

/// <summary>
/// Read-only by design; writes go through DD__setTarget_EqRowCmt so that DD__Target_Info stays in
/// step with the target.
/// </summary>
public static MyEqRowCmt DD__Target_EqRowCmt
{
	get { return ___DD__Target_EqRowCmt.get;   }
}

public static MyEqRowCmt DD__setTarget_EqRowCmt   (string indent, MyEqRowCmt t)
{
MyEqRowCmt return_obj =         ___DD__Target_EqRowCmt.set(indent, t, false, "DD__setTarget_EqRowCmt", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",432);
if (t != null) { DD__Target_Info.setAll(indent, t); DD__lastTarget_Page = DD__Target_Info.Page;}

return return_obj;
}

	/// <summary>
	/// The checks run in order and the first match wins. Example: with a valid selection list and a
	/// drawing row both set, the result is Selection. But if the operator menu is doing a row with
	/// replace-in-selection on and a row is set, Row wins even over the selection.
	/// </summary>
	public static eDD__Target_Type DD__Target_Type
	{
		get
		{
		
			// Has to do with modal-ity for selections
			//
			//     in Modus-Normalus - the selections are all respected
			//     in OPMenu and ReplaceInSelection - 
			//                 the selections are all respected, unless not in the one SELECTEDROW
			//
		
		if (DD__OPMenu_Doing_row && DD__OPMenu_ReplaceInSel)// if in Operator Menu and R_In_S Enabled
		{
			if (DD__Target_EqRow != null)                      // have non-null row
			{
				
				return eDD__Target_Type.Row;
			}
		}
		
		if (APP.isValid(DD__Target_SelList))
		{
			return eDD__Target_Type.Selection;
		}
		
		if (DD__Target_EqRowDrw != null)       { return eDD__Target_Type.Drawing; }// EqRow drawing fill FIRST
		if (DD__Target_MB       != null)       { return eDD__Target_Type.MB;      }
		if (DD__Target_EqRow    != null)       { return eDD__Target_Type.Row;     }
		// A comment row also reports Row, so callers cannot tell it from an equation row by this
		// type alone.
		if (DD__Target_EqRowCmt != null)       { return eDD__Target_Type.Row;     }
		if (DD__Target_DrwTextBox  != null)     { return eDD__Target_Type.DrwTxtBox; }
		if (DD__Target_GraphGrid  != null)     { return eDD__Target_Type.DrwGraphGrid; }
		


		// Reached only when no target of any kind is set.
		return eDD__Target_Type.none;
		}
	}

	/// <summary>
	/// Each overload discards the outputs it does not expose. The full version resets nonCell
	/// itself, so the false passed here has no effect on the result.
	/// </summary>
	static public bool DD__haveSelections(string indent, out MyLinkedList<MyLinkedList<MyBase>> list, MyPage page)
	{
		bool nonCell=false;
		MyBase dummy;
		return DD__haveSelections(indent, out list, out dummy, page, ref nonCell);
	}

	static public bool DD__haveSelections(string indent, MyPage page)
	{
		bool nonCell=false;
		MyLinkedList<MyLinkedList<MyBase>> listy;
		MyBase dummy;
		return DD__haveSelections(indent, out listy, out dummy, page, ref nonCell);
	}

	static public bool DD__haveSelections(string indent, MyPage page, ref bool nonCell)
	{
		MyLinkedList<MyLinkedList<MyBase>> l;
		MyBase b;
		return DD__haveSelections(indent, out l, out b, page, ref nonCell);
	}

	static public bool DD__haveSelections(string indent, out MyLinkedList<MyLinkedList<MyBase>> list, MyPage page, ref bool nonCell)
	{
		MyBase dummy;
		return DD__haveSelections(indent, out list, out dummy, page, ref nonCell);
	}

/// <summary>
/// Runs the same selection lookup, then scans every selected item; haveCopied turns true if any
/// item is a MyNode flagged isCopied. The returned bool is the plain selection result and is not
/// changed by the scan.
/// </summary>
static public bool DD__haveSel_notCopied(string indent, out MyLinkedList<MyLinkedList<MyBase>> list, MyPage page, out bool haveCopied)
{
	haveCopied = false;
	
	bool nonCell=false;
	
	bool returnVal=  DD__haveSelections(indent, out list, out MyBase dummy, page, ref nonCell);
	
	if (returnVal)
	{
		// Repeats the validity test on list before iterating, although returnVal already came from
		// a selection check.
		if (APP.isValid(list))
		{
			foreach (MyLinkedList<MyBase> l in list)
			{
				foreach (MyBase b in l)
				{
					if ((b is MyNode) && ((b as MyNode).isCopied)) { haveCopied = true;}
				}
			}
		}
	}

	return returnVal;
}


	static public bool DD__haveSelections(string indent, out MyLinkedList<MyLinkedList<MyBase>> list, out MyBase row, MyPage page)
	{
		bool nonCell=false;
		return DD__haveSelections(indent, out list, out row, page, ref nonCell);
	}

/// <summary>
/// Checks for selections - if page is null try the source row's page. nonCell
/// is TRUE if a selected item has a multi-line text field
/// </summary>
/// <returns><c>true</c>, if selections were found, <c>false</c> otherwise.</returns>
/// <param name="list">List.</param>
/// <param name="page">Page.</param>
/// <param name="nonCell">If set to <c>true</c> non cell.</param>
	static public bool DD__haveSelections(string indent, out MyLinkedList<MyLinkedList<MyBase>> list, out MyBase row, MyPage page, ref bool nonCell)
	{
		// All outputs are reset first, so every exit leaves them defined. nonCell is overwritten
		// here, not combined with the caller's value.
		nonCell = false;
	
		bool returnVal=  false;
	
		list = null;
		row = null;
	
		if (page == null)
		{
			// With no page given, the source row's page is used. If the source has no row, page
			// stays null and the method returns false with list and row null.
			page = APP.DD__Source.theRow?.Get_myPage();
		}
	
		if (page != null)
		{
		
			list = page.getMultiSelectionList(indent);
		
			returnVal = APP.isValid(list);
		
			if (returnVal)
			{
			
				foreach (MyLinkedList<MyBase> l in list)
				{
					foreach (MyBase b in l)
					{
						// One selected item with a multi-line text field anywhere in the list is
						// enough to set nonCell.
						if (b.Get_myMultiLineTF() != null)
						{
						
							nonCell = true;
						}
					}
				}

				// The row comes from the first item of the first inner list. It tries a row note,
				// then an equation row, then a comment row, and stays null if none applies.
				row = list?.First()?.First()?.Get_myRowNote();
	
				if (row == null) { row = list?.First()?.First()?.Get_myEqRow();}
				if (row == null) { row = list?.First()?.First()?.Get_myEqRowCmt();}
			}
		}
	
		if (returnVal)
		{
			// Logs the outer count and the first inner list's count, for example "got selections:
			// 2x3".
			MyDebug.DPrint(Global.sprintf("{0} got selections: {1}x{2}", indent, list.Count, list.First().Count), debugAuditMe: false);
		}
		
		return returnVal;
	}
	

/// <summary>
/// Created on first read with the label "Source--", so DD__Source is never null for callers.
/// </summary>
public static DD__EquationInfo DD__Source
{
	get
	{
		if (____DD__Source == null) { ____DD__Source = new DD__EquationInfo("Source--");}
		 return ____DD__Source;
	}
}

public static DD__EquationInfo DD__Target_Info
{
	get 
	{
		if (____DD__Target_Info == null) { ____DD__Target_Info = new DD__EquationInfo("Target--");}
		return ____DD__Target_Info;
	}
}

/// <summary>
/// When DD__Debug is on, each assignment logs where it was called from, which helps trace who
/// changed the touched-down node.
/// </summary>
public static MyBase DD__DownOnThisNode
{
	get { return APP.___DD__DownOnThisNode; }
	set
	{
		if (APP.DD__Debug)
		{
			MyDebug.DPrint_whereFrom(Global.sprintf("setting too: {0} ", value?.ToString()), false);
		}
		
		APP.___DD__DownOnThisNode = value;
	}
}

public static int DD__delta_inc_ms {  get { return ms_1_sec; } }

public static bool DD__isStateDraggable(eDD__StateDraggable state)
{
	return ___DD__StateDraggable == state;
}

public static string DD__getStateDraggableStr
{
	get { return ___DD__StateDraggable.ToString();}
}

public static eDD__StateDraggable DD__getStateDraggable
{
	get { return ___DD__StateDraggable;}
}

/// <summary>
/// Does nothing when the state is unchanged. The first-time flag is therefore raised only on an
/// actual change into freeDraw, drawingTextBoxShape or drawingCell.
/// </summary>
public static void DD__setStateDraggable (string indent, eDD__StateDraggable state)
{
	if (___DD__StateDraggable != state)
	{
		string oldStr = DD__getStateDraggableStr;
	
		___DD__StateDraggable=state;

		if (state == eDD__StateDraggable.freeDraw)
		{
			draggable_FirstTimeInState= true;
			// Entering freeDraw drops any current free-draw shape, so the next stroke starts a new
			// shape.
			MyDrawnShape.currentFreeDrawShape = null;
		}
		else if (state == eDD__StateDraggable.drawingTextBoxShape || state == eDD__StateDraggable.drawingCell) { draggable_FirstTimeInState= true; }
	
		if (APP.DD__Debug)
		{
			MyDebug.DPrint_whereFrom(Global.sprintf("{0} setting DD__StateDraggable: {1}          prev: {2}", indent, state.ToString(), oldStr), false);
		}
	}
}

private static get_set<bool> ___DD__IgnoreTouchUp
{
	get{ if (this___DD__IgnoreTouchUp == null) { this___DD__IgnoreTouchUp = new get_set<bool>();} return this___DD__IgnoreTouchUp; }
}

public static bool DD__IgnoreTouchUp
{
get { return ___DD__IgnoreTouchUp.get;  }
}

public static bool DD__setIgnoreTouchUp (string indent, bool t)
{
	return ___DD__IgnoreTouchUp.set(indent, t, false, "DD__setIgnoreTouchUp", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",737);
}

public static bool DD__isState(eDD__State state)
{
	return ___DD__State == state;
}

public static eDD__State DD__getState
{
	get { return ___DD__State;}
}

public static string DD__getStateStr
{
	get { return ___DD__State.ToString();}
}

/// <summary>
/// Acts only on a change, so setting the same state twice neither overwrites DD__PreviousState nor
/// restarts the touch-hold timer. atPt may be null and is passed on to setMouseTT_atPt as it is.
/// </summary>
public static void DD__setState(string indent, eDD__State state, MyPoint atPt = null)
{
	if (___DD__State != state)
	{
		// Captured before the overwrite, in the shortened form from DD__currentStateStr (DownOn_
		// becomes Dn_).
		string prevState = DD__currentStateStr;
		
		DD__PreviousState = ___DD__State;
		
		___DD__State=state;
		

		if (APP.DD__Debug)
		{
			DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0} setting DD__State: {1}          prev: {2}", indent, state.ToString(), prevState), debugAuditMe: false);
		}

		// force the state of the draggable
		if (state == eDD__State.Idle) { DD__setStateDraggable(indent, eDD__StateDraggable.Idle); }
		
		// touch and hold - specific to touch ...
		
		if (state == eDD__State.NeedTarget		||
			state == eDD__State.DownOn_Node		||
			state == eDD__State.DownOn_EqLabel	||
			state == eDD__State.DownOn_EqCell  ||
			state == eDD__State.DownOn_RN_Resize
			)
		{
			// Touch-hold timing starts only when useTouchHold_ToolTips is on. It records the
			// free-running clock at the moment of entering a down or need-target state.
			if (useTouchHold_ToolTips)
			{
				DD__setTouchHoldDownAt(indent, APP.getFreeRunClkCurrent());
				setMouseTT_atPt(indent, atPt);
			}	
		}
	}
}


/// <summary>
/// Thin wrappers giving each enum a named ToString, which callers can pass where a method is
/// expected.
/// </summary>
public static string eDD__State_ToString(eDD__State n)
{
	return n.ToString();
}

public static string eDD__StateDraggable_ToString(eDD__StateDraggable n)
{
	return n.ToString();
}

public static string eDD__VirtualMouse_ToString(eDD__VirtualMouse n)
{
	return n.ToString();
}

public static string eDD__Target_Type_ToString(eDD__Target_Type n)
{
	return n.ToString();
}




/// <summary>
/// Virtual-mouse sub-state, reset to none every time DD__setVM_Diag runs.
/// </summary>
private static get_set<eDD__VirtualMouse> ___DD__VM_State
{
	get{ if (this___DD__VM_State == null) { this___DD__VM_State = new get_set<eDD__VirtualMouse>();} return this___DD__VM_State; }
}

public static eDD__VirtualMouse DD__VM_State
{
	get { return  ___DD__VM_State.get;    }
}

public static eDD__VirtualMouse DD__setVM_State(string indent, eDD__VirtualMouse t)
{
	return   ___DD__VM_State.set(indent, t, false, "DD__setVM_State", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",814);
}


private static get_set<MyPoint> ___DD__VM_OrigVirtualDownPt
{
	get{ if (this___DD__VM_OrigVirtualDownPt == null) { this___DD__VM_OrigVirtualDownPt = new get_set<MyPoint>();} return this___DD__VM_OrigVirtualDownPt; }
}

public static MyPoint DD__VM_OrigVirtualDownPt
{
	get { return ___DD__VM_OrigVirtualDownPt.get;    }
}

public static MyPoint DD__setVM_OrigVirtualDownPt   (string indent, MyPoint t)
{
	return  ___DD__VM_OrigVirtualDownPt.set(indent, t, false, "DD__setVM_OrigVirtualDownPt", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",819);
}


/// <summary>
/// Constructed with false, unlike the virtual down-point wrapper above; the same holds for the raw
/// top-left wrapper.
/// </summary>
private static get_set<MyPoint> ___DD__VM_OrigDown_rawPt
{
	get{ if (this___DD__VM_OrigDown_rawPt == null) { this___DD__VM_OrigDown_rawPt = new get_set<MyPoint>(false);} return this___DD__VM_OrigDown_rawPt; }
}

public static MyPoint DD__VM_OrigDown_rawPt
{
	get { return ___DD__VM_OrigDown_rawPt.get;    }
}
public static MyPoint DD__setVM_OrigDown_rawPt   (string indent, MyPoint t)
{
	return  ___DD__VM_OrigDown_rawPt.set(indent, t, false, "DD__setVM_OrigDown_rawPt", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",824);
}

private static get_set<MyPoint> ___DD__VM_OrigTopLeft_raw
{
	get{ if (this___DD__VM_OrigTopLeft_raw == null) { this___DD__VM_OrigTopLeft_raw = new get_set<MyPoint>(false);} return this___DD__VM_OrigTopLeft_raw; }
}

public static MyPoint DD__VM_OrigTopLeft_raw
{
	get { return ___DD__VM_OrigTopLeft_raw.get;    }
}
public static MyPoint DD__setVM_OrigTopLeft_raw   (string indent, MyPoint t)
{
	return  ___DD__VM_OrigTopLeft_raw.set(indent, t, false, "DD__setVM_OrigTopLeft_raw", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",829);
}


/// <summary>
/// The virtual mouse counts as active exactly while a dialog is stored, so passing null to
/// DD__setVM_Diag ends it.
/// </summary>
public static bool isDoing_VirtualMouse  {   get { return DD__VM_Diag != null;   } }

private static get_set<MyTip_VirtualMouse> ___DD__VM_Diag {
	get{ if (this___DD__VM_Diag == null) { this___DD__VM_Diag = new get_set<MyTip_VirtualMouse>();} return this___DD__VM_Diag; }
}

	public static MyTip_VirtualMouse DD__VM_Diag
{
	get { return ___DD__VM_Diag.get;                   }
}

/// <summary>
/// Before storing the dialog, all three anchor points are cleared and the state is reset to none. A
/// new or cleared dialog therefore never inherits points from an earlier one.
/// </summary>
public static MyTip_VirtualMouse DD__setVM_Diag   (string indent, MyTip_VirtualMouse t)
{
DD__setVM_OrigVirtualDownPt(indent, null); DD__setVM_OrigDown_rawPt (indent, null); DD__setVM_OrigTopLeft_raw(indent, null);
DD__setVM_State(indent,eDD__VirtualMouse.none);

return ___DD__VM_Diag.set(indent, t, false, "DD__setVM_Diag", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",841);
}

private static get_set<eDD_VM_whichPoint> ___DD__VM_whichPoint
{
	get{ if (this___DD__VM_whichPoint == null) { this___DD__VM_whichPoint = new get_set<eDD_VM_whichPoint>();} return this___DD__VM_whichPoint; }
}

public static eDD_VM_whichPoint DD__VM_whichPoint
{
	get { return   ___DD__VM_whichPoint.get;        }
}

public static eDD_VM_whichPoint DD__setVM_whichPoint(string indent, eDD_VM_whichPoint t)
{
	return   ___DD__VM_whichPoint.set(indent, t, false, "DD__setVM_whichPoint", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",847);
}

/// <summary>
/// Builds a point one unit outside the chosen corner of the dialog; bottom corners are also raised
/// by half the button size. Example: with a button size of 40 and a bottom-left corner at
/// (100,200), the point is (99,181). Any other value falls to the top-left corner. DD__VM_Diag must
/// be non-null before this is read.
/// </summary>
public static MyPoint DD__VM_CurrentVirtualPt
{
	get
	{
		MyPoint pt = null;
		
		int heightSetting = SysConst.kVirtualMouseButton_WH / 2;
		
		switch (DD__VM_whichPoint)
		{
			case eDD_VM_whichPoint.topLeft:
			default:
			{
				pt = new MyPoint(APP.DD__VM_Diag.TopLeft.X -1,
				                 APP.DD__VM_Diag.TopLeft.Y  -1);
				
			}	break;
			
			case eDD_VM_whichPoint.topRight:
			{
				pt = new MyPoint(APP.DD__VM_Diag.TopRight.X+1,
				                 APP.DD__VM_Diag.TopRight.Y -1);
			} break;
			
			case eDD_VM_whichPoint.bottomLeft:
			{
				pt = new MyPoint(APP.DD__VM_Diag.BottomLeft.X  -1,
				                 APP.DD__VM_Diag.BottomLeft.Y  + 1 - heightSetting);
			}   break;
				
			case eDD_VM_whichPoint.bottomRight:
			{
				
				pt = new MyPoint(APP.DD__VM_Diag.BottomRight.X +1,
				                 APP.DD__VM_Diag.BottomRight.Y + 1 - heightSetting);
			}   break;
		}
				
		// The first format argument is the virtual-mouse state, not an indent.
		MyDebug.DPrint_whereFrom(Global.sprintf("{0}     APP.DD__VM_whichPoint: {1}    virtual-point: {2}",
		                                           DD__VM_State, DD__VM_whichPoint, pt.ToString()), debugAuditMe: false);
		return pt;
	}
}

/// <summary>
/// Key-pred state and anchors mirror the virtual-mouse ones. Unlike DD__setVM_Diag, however,
/// setting the key-pred dialog does not clear them.
/// </summary>
private static get_set<eDD__KeyPred> ___DD__KeyPred_State
{
	get{ if (this___DD__KeyPred_State == null) { this___DD__KeyPred_State = new get_set<eDD__KeyPred>();} return this___DD__KeyPred_State; }
}

public static eDD__KeyPred DD__KeyPred_State
{
	get { return  ___DD__KeyPred_State.get; }
}

public static eDD__KeyPred DD__setKeyPred_State(string indent, eDD__KeyPred t)
{
	return  ___DD__KeyPred_State.set(indent, t, false, "DD__setKeyPred_State", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",889);
}

private static get_set<MyPoint> ___DD__KeyPred_OrigDownPt
{
	get{ if (this___DD__KeyPred_OrigDownPt == null) { this___DD__KeyPred_OrigDownPt = new get_set<MyPoint>();} return this___DD__KeyPred_OrigDownPt; }
}


public static MyPoint DD__KeyPred_OrigDownPt
{
	get { return ___DD__KeyPred_OrigDownPt.get;    }
}
public static MyPoint DD__setKeyPred_OrigDownPt   (string indent, MyPoint t)
{
	return  ___DD__KeyPred_OrigDownPt.set(indent, t, false, "DD__setKeyPred_OrigDownPt", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",894);
}

private static get_set<MyPoint> ___DD__KeyPred_OrigTopLeft
{
	get{ if (this___DD__KeyPred_OrigTopLeft == null) { this___DD__KeyPred_OrigTopLeft = new get_set<MyPoint>();} return this___DD__KeyPred_OrigTopLeft; }
}

public static MyPoint DD__KeyPred_OrigTopLeft
{
	get { return ___DD__KeyPred_OrigTopLeft.get;    }
}

public static MyPoint DD__setKeyPred_OrigTopLeft   (string indent, MyPoint t)
{
	return  ___DD__KeyPred_OrigTopLeft.set(indent, t, false, "DD__setKeyPred_OrigTopLeft", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",899);
}
private static get_set<MyTip_KeyPred> ___DD__KeyPred_Diag
{
	get{ if (this___DD__KeyPred_Diag == null) { this___DD__KeyPred_Diag = new get_set<MyTip_KeyPred>();} return this___DD__KeyPred_Diag; }
}


public static MyTip_KeyPred DD__KeyPred_Diag
{
   get { return ___DD__KeyPred_Diag.get;        }
}

public static MyTip_KeyPred DD__setKeyPred_Diag(string indent, MyTip_KeyPred t)
{
	return ___DD__KeyPred_Diag.set(indent, t, false, "DD__setKeyPred_Diag", "/Users/garnetia/TMA/__nTrunk__/Shared/zCore/CoreLayout/APP_DragDrop.cs",904);
}

		public static string DD__currentStateStr
		{
			get { return ToString(___DD__State); }
		}

		/// <summary>
		/// Only the DownOn_ states are rewritten, for example DownOn_EqCell becomes Dn_EqCell.
		/// Every other value, including ShapesSelected and any not listed, returns its plain enum
		/// name.
		/// </summary>
		public static string ToString(eDD__State state)
		{
			switch(state)
			{
				            case eDD__State.Idle:
				            case eDD__State.NeedTarget:
				            case eDD__State.Dragging:
				return state.ToString();
				            	
				            case eDD__State.DownOn_EqLabel:
				            case eDD__State.DownOn_EqCell:
				            case eDD__State.DownOn_RN_Resize:
				            case eDD__State.DownOn_Node:
				            case eDD__State.DownOn_SelectRect_TL:
				            case eDD__State.DownOn_SelectRect_BR:
				return state.ToString().Replace("DownOn_", "Dn_");
				 
				            case eDD__State.ShapesSelected:
				return state.ToString();

				default:
							return state.ToString();
			}
		}
}
}
