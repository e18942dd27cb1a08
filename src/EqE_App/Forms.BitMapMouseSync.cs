/*
 * Handles mouse input for a bitmap-backed AppKit view, splitting each gesture into an immediate
 * handler and a "_sync" handler that runs later on the main thread. The immediate handlers (leave,
 * hover) only queue work on APP's to-do list, passing a delegate together with the point and the
 * current run time. The sync handlers route by the control's kind flags (label, list view, button,
 * editor page or text box, keyboard) to list-view, button or view-stack methods. List views get
 * points converted to global coordinates, while view stacks get points divided by the view scale
 * factor. Most handlers return early while a pinch is active, and several share
 * HoverTouchTimer_Triggered, lastHoverControl and APP's drag/drop and hover state. The sync
 * handlers catch exceptions, log them and still return true.
 */
using AppKit;
using System;

namespace EqE_App {
    public partial class MyForms {

  public partial class MyControl_BitMap : NSView {
    /// <summary>
    /// Hover, tooltip and last-touched list view are cleared before the readiness check, so a leave
    /// always tears them down, even during startup. The per-control work is deferred to
    /// BM_doMouseLeave_sync, and only when doTouchEvents is true.
    /// </summary>
    public void BM_doMouseLeave( string indent, MyPoint pt) {
      EqE_App.APP.Forms_MouseHover_Stop(indent);
      MyForms.myToolTip_turnOff(indent);
      MyForms.theLastListViewTouched = null;
      if (!DebugStuff.Global.isGlobalReady) return; // may not be initialized in the early stages
      if ( APP.Debug_Hover) {
        DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} sawMouseLeave:   {1}", indent, pt.ToString()));
      }
      if ( this.doTouchEvents == false) {
      } else {
        // The delegate has the same five-argument shape (indent, point, time, two flags) as the
        // other sync handlers. The run time captured here lets the sync side log how long the
        // event waited in the queue.
        EqE_App.APP.addMyToDo( indent, APP.eToDo.eBM_mouse, new Func<string, MyPoint, long, bool, bool, bool>( this.BM_doMouseLeave_sync), pt, MyClk.CurrentRunTime());
      }
    }
    /// <summary>
    /// Runs from the to-do queue after BM_doMouseLeave. Latency is logged before the readiness
    /// check, so early queued leaves still show up in hover debugging.
    /// </summary>
    public bool BM_doMouseLeave_sync( string indent, MyPoint pt, long tm, bool na, bool na1) {
      if ( APP.Debug_Hover) {
        DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} pt: {1}        ms to sync: {2}", indent, pt.ToString(), MyClk.calcDeltaTime_ms( tm)));
      }
      if (!DebugStuff.Global.isGlobalReady) return true; // may not be initialized in the early stages
      // Everything past this point touches shared UI state, so it is asserted to be on the main
      // thread rather than on the event path.
      DebugStuff.MyDebug.DoAssert( APP.InMainThread, "Must be in the main thread here, vs. an Event");
      if (MyView_Stk.ActivePinching) {
        EqE_App.APP.Forms_MouseHover_Stop(indent);
        DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} ActivePinching, ignore the MouseDrag", indent));
        return true;
      }
      // Clears the control under the mouse once the deferred leave is processed, unless the
      // pointer has already entered another control.
      if (mouseOverThisBM == this) mouseOverThisBM = null;
      return true;
    }
    /// <summary>
    /// Shows tooltips on hover in two phases. If a tooltip is already showing, the pointer is
    /// checked for having moved far enough to hide it. Otherwise, at most one hover-sync request is
    /// queued per 250 ms window. Nothing happens before global setup, while the ignore-next-hover
    /// flag is set, or when doTouchEvents is false.
    /// </summary>
    public void BM_doMouseHover( string indent, MyPoint pt) {
      if (!DebugStuff.Global.isGlobalReady) {
        if ( APP.Debug_Hover) {
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} !Global.isGlobalReady", indent));
        }
        return; // may not be initialized yet
      }
      if (EqE_App.APP.Forms_MouseHover_IgnoreNextHoverToolTip) {
        if (APP.Debug_Hover) {
          DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} Forms_MouseHover_IgnoreNextHoverToolTip set unexpectedly {1}", indent, MyForms.getTop(indent)));
        }
        return; // this should never be possible
      }
      if (this.doTouchEvents == false) {
      } else {
        if (MyView_Stk.ActivePinching) {
          EqE_App.APP.Forms_MouseHover_Stop(indent);
          DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ActivePinching, ignore the MouseDrag", indent));
          return;
        }
        if (myToolTipIsOn) {
          if (APP.Debug_Hover) {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} myToolTipsIsOn", indent));
          }
          // The tooltip anchor and the current point are turned into a rectangle. Its width plus
          // height is a Manhattan distance, so if kHeaderButton_H were 20, a move of 25 across and
          // 20 down (45 > 40) would hide the tooltip.
          MyRectangle tt_dist = getRectFrom_Pts( EqE_App.APP.Forms_MouseHover_TT_Pt, pt);
          if (Math.Abs( tt_dist.Width) + Math.Abs( tt_dist.Height) > SysConst.kHeaderButton_H*2) {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} turn off as we've moved: {1}", indent, tt_dist.ToString()));
            myToolTip_turnOff(indent);
          }
          // Returns even when the tooltip was just turned off, so no new tooltip is queued on the
          // same event.
          return; // ignore this one as already on
        }
        // The copy is passed by ref. Whatever the call leaves in hoverTm is stored as the new
        // lastHoverTimeHandled when more than 250 ms have passed.
        long hoverTm = lastHoverTimeHandled;
        if (MyClk.calcDeltaTime_ms( ref hoverTm) > 250) {   // wait 250 milliseconds, then do a tooltip
          setlastHoverTimeHandled( indent, hoverTm);
          if ( APP.Debug_Hover) {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1}  APP.addMyToDo1  BM_doMouseHover_sync", indent, NamedPtr));
          }
          // Queues the static BM_doMouseHover_sync, passing this control as an object so the sync
          // side can decide whether button hover applies.
          EqE_App.APP.addMyToDo1( indent, EqE_App.APP.eToDo.eBM_mouse, new Func<string, object, MyPoint, bool>( BM_doMouseHover_sync), this, pt);
        }
        // Seeds the timestamp if it is still zero, so later deltas are measured from now rather
        // than from zero.
        if (lastHoverTimeHandled == 0) {
          setlastHoverTimeHandled( indent, MyClk.CurrentRunTime());
        }
      }
    }
    /// <summary>
    /// Shift-modified release; same path as a normal release with shifted set.
    /// </summary>
    public bool BM_doMouseShifted_sync( string indent, MyPoint pt, long timeDownDelta, bool rightButton, bool ctrlDown) {
      return BM_doMouseUp_sync( indent, pt, timeDownDelta, rightButton, ctrlDown, shifted: true);
    }
    public bool BM_doMouseUp_sync( string indent, MyPoint pt, long timeDownDelta, bool rightButton, bool ctrlDown) {
      return BM_doMouseUp_sync( indent, pt, timeDownDelta, rightButton, ctrlDown, false);
    }
    /// <summary>
    /// Common release handler. It clears the saved selection start row, drops out during a pinch,
    /// closes menus under the conditions below, hides diagnostics and hover, and consumes the
    /// hover-touch flag. It then dispatches on control kind in a fixed order: label, list view,
    /// button, then the view stack. A control with several kind flags takes the first match.
    /// </summary>
    public bool BM_doMouseUp_sync( string indent, MyPoint pt, long timeDownDelta, bool rightButton, bool ctrlDown, bool shifted) {
      bool bReturn = true;
      try {
        APP.SelectionRect_SavedStartRow = null;
        if (EqE_App.APP.Debug_Hover) {
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}hover-test pt: {1}", indent, pt.ToString()));
        }
        if (MyView_Stk.ActivePinching) {
          EqE_App.APP.DD__Clear(indent);
          EqE_App.APP.Forms_MouseHover_Stop(indent);
          DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ActivePinching, ignore the MouseDrag", indent));
          return bReturn;
        }
        // Menus close only when this is not a menu button, no drag/drop target is awaited, no
        // op-menu replace is in progress, drag/drop clearing is not being skipped, and both
        // color-on-touch modes are active.
        if (!isMenuButton && EqE_App.APP.DD__isState( APP.eDD__State.NeedTarget) == false && EqE_App.APP.DD__OPMenu_DoingReplace(null) == false
          && EqE_App.APP.Skip_DD_Clear == false && EqE_App.APP.ColorFontOnTouch != EqE_App.APP.eColorFontOnTouch.eNotActive && EqE_App.APP.ColorCellOnTouch != EqE_App.APP.eColorCellOnTouch.eNotActive) {
          APP.AllMenus_Off(indent);
        }
        DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}            raw: {2}", indent, NamedPtr, pt.ToString()));
        MyForms.TurnDiags_Off_allForms(indent);
        EqE_App.APP.Forms_MouseHover_Stop(indent);
        if ( HoverTouchTimer_Triggered) {
          // The flag is cleared here whatever set it, so a following double click is not swallowed
          // as hover-generated.
          HoverTouchTimer_Triggered = false; // could be from a selectRect, but has to be consumed here
        }
        if (this.isFormsLabel != false) {
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} LB_doLabel_Clicked", indent));
          APP.DD__Clear(indent);
          MyForms.LB_doLabel_Clicked( indent, this.myLabel);
          APP.Key_HighLight_TurnOff(indent);
        } else if (isListView == true) {
          DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} raw: {1}", indent, pt.ToString()));
          // The list view receives both the global point and the raw point, plus the current
          // scroll offset, so it can map the release to a row.
          MyPoint tpt = myVS.myConvertToGlobal(indent, pt);
          DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} this: {1}   this.myVS: {2}", indent, NamedPtr, myVS?.namedPtr));
          DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0} this: {1}   this.myVS.scrollBy: {2}", indent, NamedPtr, myVS.myScrollBy));
          APP.DD__Clear(indent);
          myListView?.LV_doMouseUp( indent, tpt, pt, timeDownDelta, rightButton, myVS.myScrollBy);
        } else if (this.isFormsButton != false) {
          lastHoverControl = null;
          APP.Speak_clear(indent);
          MyForms.BT_doButton_Clicked( indent, this.myButton, pt);
          // The drag/drop clear is queued rather than done inline, after the click handler has
          // run. It is skipped for the shift, hamburger and matrix buttons, and under the same
          // skip and color-on-touch conditions as the menu close above.
          if (this.myButton != MyForms.Form_Editor._myShiftBut && this.myButton != MyForms.Form_Editor._myHamburgerBut
              && this.myButton != MyForms.Form_Editor._myMatrixBut && this.myButton != APP.MatrixMenuBut && !APP.Skip_DD_Clear && APP.ColorFontOnTouch != APP.eColorFontOnTouch.eNotActive && APP.ColorCellOnTouch != APP.eColorCellOnTouch.eNotActive) {
            APP.addMyToDo( indent, APP.eToDo.eDD_Clear);
          }
          APP.Key_HighLight_TurnOff(indent);
        } else {
          // With no view stack, a touch on the editor's header panel acts as the escape button.
          // Any other such touch is ignored.
          if (this.myVS == null) {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}          myVS == null           {1}", indent, NamedPtr));
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} A: {1}", indent, NamedPtr));
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} B: {1}", indent, myPanel?.NamedPtr));
            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} C: {1}", indent, myPanel?.myPanel?.NamedPtr));
            if (this.myPanel == MyForms.Form_Editor._this_._myHeaderPnl) {
              DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} treat header touches as escape key", indent));
              MyForms.Form_Editor.BT_Clk__escapeBut( indent);
              return bReturn;
            }
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}   myVS is null don't do anything", indent, pt.ToString()));
            return bReturn;
          }
          // View-stack code works in unscaled units. With a scale factor of 2.0, a raw point (100,
          // 40) becomes (50, 20).
          MyPoint scaledPt = pt.ScaleBy( 1.0f / myVS.myViewScaleFactor);
          if (EqE_App.APP.Debug_Hover) {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "hover-test pt: {0}   ", scaledPt.ToString()));
          }
          myVS.MyStackView_TouchUp(indent, scaledPt, rightButton, ctrlDown, shifted);
        }
      } catch (Exception err) {
        DebugStuff.Global.DumpException_no_Assert(err, indent);
      }
      return bReturn;
    }
    /// <summary>
    /// Back-mouse action chosen by the form on top. Eight forms use the shared back-button logic,
    /// the picker moves up one directory level, and the editor queues an escape. Any other form
    /// ignores it. The result is always true.
    /// </summary>
    public bool BM_doMouseBack_sync( string indent, MyPoint pt, long tm, bool rightButton, bool ctrlDown) {
      eForms top = MyForms.getTop(indent);
      DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} {1}", indent, top));
      switch (top) {
      case eForms.eForm_About:
      case eForms.eForm_BugReport:
      case eForms.eForm_Enter:
      case eForms.eForm_Home:
      case eForms.eForm_Register:
      case eForms.eForm_Signin:
      case eForms.eForm_Profile:
      case eForms.eForm_Message:
        MyForms.doBackButton( indent, top);
        break;
      case eForms.eForm_Picker:
        MyForms.Form_Picker.BT_Clk__dirUpBut(indent);
        break;
      case eForms.eForm_Editor:
        APP.addMyToDo(indent, APP.eToDo.eButton_Escape);
        break;
      }
      return true;
    }
    public bool BM_doMouseDown_shifted_sync( string indent, MyPoint pt, long tm, bool rightButton, bool ctrlDown) {
      return BM_doMouseDown_sync( indent, pt, tm, rightButton, ctrlDown, shifted: true);
    }
    public bool BM_doMouseDown_sync( string indent, MyPoint pt, long tm, bool rightButton, bool ctrlDown) {
      return BM_doMouseDown_sync( indent, pt, tm, rightButton, ctrlDown, false);
    }
    /// <summary>
    /// Common press handler. The press point is recorded for later drags and scrolling before
    /// dispatch. Dispatch order is list view, button, editor page or text box, keyboard, and
    /// anything else clears drag/drop state.
    /// </summary>
    public bool BM_doMouseDown_sync( string indent, MyPoint pt, long tm, bool rightButton, bool ctrlDown, bool shifted) {
      bool bReturn = true;
      try {
        APP.SelectionRect_SavedStartRow = null;
        DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} pt: {1}     {2}       this.isEditorPage: {3}      ms to sync: {4}", indent, pt.ToString(), NamedPtr, isEditorPage, MyClk.calcDeltaTime_ms( tm)));
        if (MyView_Stk.ActivePinching) {
          EqE_App.APP.Forms_MouseHover_Stop(indent);
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} ActivePinching, ignore the MouseDrag", indent));
          return bReturn;
        }
        MyForms.TurnDiags_Off_allForms(indent);// make sure all are off
        if ( HoverTouchTimer_Triggered) {
          HoverTouchTimer_Triggered = false;
          if (APP.Debug_Hover) {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} HoverTouchTimer_Triggered", indent));
          }
        }
        // Both origins are set before dispatch so drag and scroll code later measures from this
        // press, whichever branch runs.
        MyView_Stk.setOrig_Pt( indent, pt); // for any Drag Type operation
        MyView_Stk.setOrig_Pt_raw(indent, pt); // for scrolling
        if (this.isListView != false) {
          if (myVS != null) {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}   raw: {1}", indent, pt.ToString()));
            MyPoint tpt = myVS.myConvertToGlobal(indent, pt);
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} usePt: {1}", indent, tpt.ToString()));
            myListView.LV_doMouseDown( indent, tpt);
          }
        } else if (this.isFormsButton != false) {
          // With touch-hold tooltips on, the press arms a tooltip. It records the point, the
          // pressed button, the hold flag, the hold start on the free-running clock and the hover
          // control.
          if (APP.useTouchHold_ToolTips) {
            EqE_App.APP.setMouseTT_atPt( indent, pt);
            // Casting through object lets the compiler accept converting this bitmap view to the
            // button control type.
            APP.MouseDown_OnButton = (MyForms.MyControl_Button)(object)this;
            EqE_App.APP.MouseDownHold_ToolTip = true;
            EqE_App.APP.DD__setTouchHoldDownAt(indent, EqE_App.APP.getFreeRunClkCurrent());
            EqE_App.APP.setForms_Hover_Control(indent, this);
          }
          // Execute-on-down buttons fire immediately through the release path, with the press time
          // passed as the release's timeDownDelta. Other buttons are only marked selected and
          // timestamped until release.
          if (this.isExecuteOnDown) {
            BM_doMouseUp_sync( indent, pt, tm, rightButton, ctrlDown);
          } else {
            EqE_App.APP.setSelected_Button(indent, myVS);
            EqE_App.APP.Button_DownAt = MyClk.CurrentRunTime();
            EqE_App.APP.RefreshMe(indent, EqE_App.APP.Selected_Button);
          }
        } else if (this.isEditorPage != false || this.isFormsTextBox != false) {
          if (myVS == null) {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}   myVS is null", indent));
            return bReturn;
          }
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}   {1}", indent, pt.ToString()));
          myVS.MyStackView_TouchDown( indent, pt.ScaleBy( 1.0f / myVS.myViewScaleFactor), rightButton, shifted);
        } else if ( myVS != null && myVS.Get_myKeyboard() is var kbrd && kbrd != null) {
          MyPoint tpt = myVS.myConvertToGlobal(indent, pt);
          MyPoint ul = null;
          EqE_App.APP.LB_Down_ForRepeat = myVS.FindTopMost_myBase( indent, tpt, ref ul, out _);
          if (EqE_App.APP.LB_Down_ForRepeat != null) {
            EqE_App.APP.LB_Down_ForRepeat = EqE_App.APP.LB_Down_ForRepeat.GetChild_myNode();
            MyKey k = EqE_App.APP.LB_Down_ForRepeat.Get_myKey();
            if (k != null) {
              EqE_App.APP.CurrentKeyHighlighted = k;
              EqE_App.APP.RefreshMe(indent, EqE_App.APP.CurrentKeyboard);
            }
          }
        } else {
          EqE_App.APP.DD__Clear(indent);
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} Don't know where we are   {1}", indent, NamedPtr));
        }
      } catch (Exception err) {
        DebugStuff.Global.DumpException_no_Assert(err, indent);
      }
      return bReturn;
    }
    public bool BM_doMouseShiftedDrag_sync( string indent, MyPoint pt, long tm, bool rightButton, bool ctrlDown) {
      return BM_doMouseDrag_sync( indent, pt, tm, rightButton, ctrlDown, shifted: true);
    }
    /// <summary>
    /// Drag handler. Hover is stopped before the pinch check, so even an ignored drag cancels
    /// hover. List views pan in global coordinates and buttons only record themselves as
    /// lastHoverControl. Editor pages and text boxes pan the view stack with a scaled point, and
    /// other kinds do nothing.
    /// </summary>
    public bool BM_doMouseDrag_sync( string indent, MyPoint pt, long tm, bool rightButton, bool ctrlDown, bool shifted) {
      bool bReturn = true;
      try {
        if (EqE_App.APP.Debug_EqEditTouches) {
          DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} pt: {1}        ms to sync: {2}", indent, pt.ToString(), MyClk.calcDeltaTime_ms(tm)));
        }
        EqE_App.APP.Forms_MouseHover_Stop(indent);
        if (MyView_Stk.ActivePinching) {
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} ActivePinching, ignore the MouseDrag", indent));
          return bReturn;
        }
        MyForms.TurnDiags_Off_allForms(indent);
        if (this.isListView != false) {
          DebugStuff.MyDebug.DPrint_Output( DebugStuff.Global.sprintf( "{0} raw: {1}", indent, pt.ToString()));
          MyPoint tpt = myVS.myConvertToGlobal( indent, pt);
          myListView.LV_doMousePanning( indent, tpt);
        } else if (this.isFormsButton != false) {
          lastHoverControl = this;
          APP.Speak_clear(indent);
        } else if (this.isEditorPage!=false || this.isFormsTextBox!=false) {
          if (myVS == null) {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}   myVS is null", indent));
            return bReturn;
          }
          myVS.MyStackView_Panning( indent, pt.ScaleBy( 1.0f / myVS.myViewScaleFactor), false, shifted);
        }
      } catch (Exception err) {
        DebugStuff.Global.DumpException_no_Assert(err, indent);
      }
      return bReturn;
    }
    /// <summary>
    /// Static because the target comes from the top form, not from the view that received the
    /// wheel. Picker, register and home forms scroll their list directly, and the editor gets a
    /// queued scroll that the queue can combine. Any other form only logs. Setting the touch-hold
    /// time to zero cancels pending tooltips.
    /// </summary>
    public static bool BM_doMouseWheelList_sync( string indent, int delta) {
      bool bReturn = true;
      try {
        APP.DD__setTouchHoldDownAt(indent, 0); // cancel tooltips
        if (MyView_Stk.ActivePinching) {
          EqE_App.APP.Forms_MouseHover_Stop(indent);
          DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ActivePinching, ignore the MouseDrag", indent));
          return bReturn;
        }
        MyForms.MyControl_ListView bMlv = null;
        switch (MyForms.getTop(indent)) {
        case eForms.eForm_Picker:
          bMlv = MyForms.Form_Picker._myFsList;
          break;
        case eForms.eForm_Register:
          bMlv = MyForms.Form_Register._myUser_List; 
          break;
        case eForms.eForm_Home:
          bMlv = MyForms.Form_Home._myHistoryList;
          break;
        }
        if (bMlv != null) {
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1} raw: {2}", indent, bMlv.NamedPtr, delta));
          int top = 0;
          MyView_Stk vStk = bMlv.my_ViewStk;
          if (vStk != null) {
            // With two or fewer children in the list's view stack, the scroll is reset to zero
            // instead of applying delta.
            if (vStk.Count <= 2) {
              vStk.setScrollBy( indent, 0, top);
              vStk.setLastScrollBy( indent, 0);
              vStk.setUseExistingBM( indent);
              bMlv.refreshMe_BM( indent);
            } else {
              // The last child's top edge is passed to setScrollBy as the top of the last row,
              // alongside the requested offset.
              MyStack topStk = (MyStack)vStk.ChildLast();
              if (topStk != null) {
                top = topStk.myTop;
              }
              DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}{1} topOfLastRow: {2}", indent, bMlv.NamedPtr, top));
              // With myScrollBy 100 and delta -30, the request is 70. The last scroll value is
              // then read back from myScrollBy, so it holds whatever setScrollBy kept.
              vStk.setScrollBy(indent, vStk.myScrollBy + delta, top);
              vStk.setLastScrollBy(indent, vStk.myScrollBy);
              vStk.setUseExistingBM(indent);
              bMlv.refreshMe_BM( indent);
            }
          }
        } else if (MyForms.getTop(indent) == eForms.eForm_Editor) {
          APP.addMyToDo_combineScroll_Editor(indent, APP.eToDo.eScrollWheel, delta);
        } else {
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} raw: {1}  not a list view", indent, delta));
        }
      } catch (Exception err) {
        DebugStuff.Global.DumpException_no_Assert(err, indent, "BM_doMouseWheelList_sync");
      }
      return bReturn;
    }
    /// <summary>
    /// Double-click handler. Pending tooltips are cancelled first, and the event is dropped during
    /// a pinch.
    /// </summary>
    public bool BM_doMouseDblClk_sync( string indent, MyPoint pt, long tm, bool na, bool na1) {
      bool bReturn = true;
      try {
        APP.DD__setTouchHoldDownAt(indent, 0); // cancel tooltips
        if (MyView_Stk.ActivePinching) {
          EqE_App.APP.Forms_MouseHover_Stop(indent);
          DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} ActivePinching, ignore the MouseDrag", indent));
          return bReturn;
        }
        // A double click arriving while the hover-touch flag is set was produced by the earlier
        // press. The flag is consumed and the event is swallowed.
        if ( HoverTouchTimer_Triggered) {
          HoverTouchTimer_Triggered = false;// the mouseDown solicited this dblClk event, just eat it.  Could have been SelectRect or Panning, doesn't matter
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} HoverTouchTimer_Triggered", indent));
          return bReturn;
        }
        DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} Here", indent));
        // List views get the double click in global coordinates. Buttons treat it only as a hover
        // stop, and other controls go to the view stack.
        if (this.isListView != false) {
          APP.DD__Clear(indent);
          MyPoint tpt = myVS.myConvertToGlobal( indent, pt);
          DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0} {1}   raw: {2}     usePt: {3}", indent, NamedPtr, pt.ToString(), tpt.ToString()));
          myListView.LV_doMouseDblClk( indent, tpt);
        } else if (this.isFormsButton != false) {
          lastHoverControl = null;
          APP.Speak_clear(indent);
          EqE_App.APP.Forms_MouseHover_Stop( indent);
        } else {
          if (this.myVS == null) {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}   myVS is null", indent));
            return bReturn;
          }
          // In mouse-down debug mode, the double click is replayed as a plain release with the
          // raw, unscaled point and all modifiers false.
          if (DebugStuff.MyDebug.Debug_MouseDown) {
            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} MyDebug.Debug_MouseDown, do mouse up", indent));
            myVS.MyStackView_TouchUp( indent, pt, false, false, false);
          } else {
            DebugStuff.MyDebug.DPrint( DebugStuff.Global.sprintf( "{0}   {1}", indent, pt.ToString()));
            myVS.MyStackView_DblClk(indent, pt.ScaleBy( 1.0f / myVS.myViewScaleFactor));
          }
        }
      } catch (Exception err) {
        DebugStuff.Global.DumpException_no_Assert(err, indent);
      }
      return bReturn;
    }
    /// <summary>
    /// Queued by BM_doMouseHover with the control as object. Button hover is allowed only when that
    /// object is a bitmap control flagged as a forms button. The call forwards to the
    /// seven-argument overload with zero time and both flags false.
    /// </summary>
    public static bool BM_doMouseHover_sync(string indent, object obj, MyPoint pt) {
      bool hoverButtonOK = false;
      if (obj is MyControl_BitMap) {
        hoverButtonOK = (obj as MyControl_BitMap).isFormsButton;
      }
      return BM_doMouseHover_sync(indent, pt, 0, false, false, hoverButtonOK, obj);
    }
  }
    }
}
