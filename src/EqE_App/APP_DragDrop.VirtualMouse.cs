using System;
using DebugStuff;
using MathNet.Numerics.LinearAlgebra;
#pragma warning disable CA2211


namespace EqE_App
{
    public static partial class APP
    {

        /*------------------------------------------------
         *--APP_DD__ProcessVM
         *----------------- 
           Busy changing, which means we are doing
           the mouse functionality.
   
           For now, we are going to be simple:  we're going to
           "drag" the whole MVM diag around.  We will not dynamically
           swap out the buttons but just leave the "mouse" right where we
           initiated it, and the first "drag" will change the overall
           diag to where it goes.
 
           Lots of functionality has been abandoned, but we can
           get back to that later if we want to.
       ==============*/
        static MyPoint DD__ProcessVM(ref string indent,
            ref eDD__Event theEvent, MyPoint touchedPt, MyView_Stk theVS, out bool RtButtonPressed)
        {

            RtButtonPressed = false;

            if (isDoing_VirtualMouse)   // Processing the Virtual Mouse?
            {
                MyView_Stk theTouchedVS = (theVS == null) ? UserSpace_VS : theVS;
                //----------------------
                MyPoint rel_pt_out = null;  // where WE are touching (we may touch in a child of a child of a child)
                var topMostBase = theTouchedVS.FindTopMost_myBase(indent, touchedPt, ref rel_pt_out);

                bool debugNoise = theEvent == eDD__Event.Hover;
                if (!debugNoise)
                {
                    // three reasons to get here
                    // 1. we're moving the mouse around
                    // 2. we are actually interacting with something on the "screen"
                    // 3. we are selecting one of the "Buttons" on the virtual mouse
                    MyDebug.DPrint($"{indent}==== VM =====>>  Event: {theEvent}   topMostBase: {topMostBase.NamedPtr()}      "
                        + $"DD__VM_State: {DD__VM_State}    DD__State: {DD__getStateStr}        pt: {touchedPt.ToString()}  rel_pt_out {rel_pt_out?.ToString()}      ");
                }

                MyTip_VirtualMouse theMVM;
                MyVM_ArrowButton theBut;
                MyVM_RightClkButton theRightBut;
                MyVM_LeftClkButton theDownBut;   // down means DRAG!
                MyVM_MoveButton theMoveBut;
                MyBase.Get_Parents(indent, topMostBase, out theMVM, out theBut, out theRightBut, out theDownBut, out theMoveBut, !debugNoise);  // with the mouse?



                MyPoint newTopLeft = null;
                switch (DD__VM_State)
                {
                    case eDD__VirtualMouse.MovingMouse:
                    case eDD__VirtualMouse.DraggingMouse:
                        switch (theEvent)     // MouseMove States
                        {
                            // maybe we should check to see if we are in the bounds -- that the context menu doesn't go off the screen?

                            //------------------------
                            /*  Handle the Panning "MouseMove" State */
                            case eDD__Event.Panning:

                                if (DD__Debug)
                                {
                                    MyDebug.DPrint_whereFrom($"{indent}{DD__VM_State} touchedPt: {touchedPt.ToString()}  APP.DD__VM_OrigDownPt: {DD__VM_OrigDown_rawPt.ToString()}   APP.DD__VM_OrigTopLeft: {DD__VM_OrigTopLeft_raw.ToString()}");
                                }

                                // Offsets are taken from the raw down point and top-left saved
                                // when the move button was pressed, not from the previous panning
                                // event, so no rounding piles up over many events. For example, a
                                // down at (100,200) and a touch now at (130,180) give a delta of
                                // (30,-20), which is added to the saved top-left.
                                MyPoint delta = touchedPt - DD__VM_OrigDown_rawPt;       // how much we have moved the touch by
                                // but I can't just move the TopLeft point over.
                                // Yes, I can, just deal with the negative size issue right now (bounds checking)

                                newTopLeft = DD__VM_OrigTopLeft_raw + delta;

                                if (DD__Debug)
                                {
                                    MyDebug.DPrint_whereFrom($"{indent}{DD__VM_State} newTopLeft: {newTopLeft.ToString()}");
                                }

                                // we are starting to touch to the "BUTTONS" area of the context menu.
                                // See if we've moved it outside the screen
                                // and change the left/right pointers 
                                var left = newTopLeft.X; var top = newTopLeft.Y;
                                var right = UserSpace_VS.myW;
                                var bottom = UserSpace_VS.myH;

                                var newVMPointerForDir = eDD_VM_whichPoint.none;
                                var oldVMPt = DD__VM_whichPoint;
                                //--horz
                                var isDown = oldVMPt == eDD_VM_whichPoint.topLeft || oldVMPt == eDD_VM_whichPoint.topRight;
                                var isLeft = oldVMPt == eDD_VM_whichPoint.topLeft || oldVMPt == eDD_VM_whichPoint.bottomLeft;
                                // Horizontal flip thresholds come from the user-space width: the
                                // pointer flips to a right corner past 80% and to a left corner
                                // under 10%. With a width of 1000 that is left > 800 or left <
                                // 100. The band in between leaves the pointer as it is, so it does
                                // not flip back and forth.
                                var safeTransitionToRight = (int)(right * 0.8f);
                                var safeTransitionToLeft = (int)(right * 0.1f);

                                //--vert
                                var safeTransitionToBottom = (int)(bottom * 0.7f);
                                var safeTransitionToTop = (int)(bottom * 0.1f);

                                // make sure we don't continue to do something still...
                                if (left < safeTransitionToLeft)
                                {
                                    // Going back to none when the pointer already points from
                                    // topLeft keeps setPointerDirection from being called again
                                    // with the same corner on every panning event.
                                    newVMPointerForDir = oldVMPt == eDD_VM_whichPoint.topLeft ? eDD_VM_whichPoint.none
                                        : isDown ? eDD_VM_whichPoint.topLeft
                                        : eDD_VM_whichPoint.bottomLeft;
                                }
                                if (left > safeTransitionToRight)
                                {
                                    newVMPointerForDir = oldVMPt == eDD_VM_whichPoint.topRight ? eDD_VM_whichPoint.none
                                        : isDown ? eDD_VM_whichPoint.topRight
                                        : eDD_VM_whichPoint.bottomRight;

                                }
                                // whoever we're pointing at, let's set the new flag up here,
                                //  but also set the isDown, isLeft below.

                                if (newVMPointerForDir != eDD_VM_whichPoint.none)
                                {
                                    // isDown and isLeft are recomputed from any horizontal flip
                                    // just chosen, so the vertical checks keep the new side rather
                                    // than the old one.
                                    isDown = newVMPointerForDir == eDD_VM_whichPoint.topLeft || newVMPointerForDir == eDD_VM_whichPoint.topRight;
                                    isLeft = newVMPointerForDir == eDD_VM_whichPoint.topLeft || newVMPointerForDir == eDD_VM_whichPoint.bottomLeft;
                                }

                                //--vert
                                if (top < safeTransitionToTop)
                                {

                                    // When a top-edge check finds the pointer already at a top
                                    // corner, it keeps whatever the horizontal check chose, and
                                    // that may be none. In that case no direction change is sent.
                                    newVMPointerForDir = isDown       // we are moving it up, and we are already pointing from the top
                                        ? newVMPointerForDir              // keep what we have
                                        : (isLeft ? eDD_VM_whichPoint.topLeft    // otherwise point from the top, staying on the LEFT
                                            : eDD_VM_whichPoint.topRight);   // or staying on the RIGHT

                                }
                                if (top > safeTransitionToBottom)
                                {

                                    newVMPointerForDir = !isDown       // we are moving it down, and we are already pointing from the bottom
                                        ? newVMPointerForDir              // keep what we have
                                        : (isLeft ? eDD_VM_whichPoint.bottomLeft    // otherwise point from the bottom,
                                            : eDD_VM_whichPoint.bottomRight);   // keeping the same side, RIGHT or LEFT

                                }


                                // A value of none means nothing changed, so the dialog's pointer
                                // direction is only reset when a corner actually changes.
                                if (newVMPointerForDir != eDD_VM_whichPoint.none)
                                {
                                    DD__VM_Diag.setPointerDirection(indent, newVMPointerForDir);
                                }

                                // Only the top and left are clamped, at 0. Nothing here limits the
                                // right or bottom edges, apart from the pointer flip.
                                newTopLeft.X = Math.Max(0, newTopLeft.X);
                                newTopLeft.Y = Math.Max(0, newTopLeft.Y);

                                // Page_MyMove runs before touchedPt is replaced, so the dialog is
                                // moved with the panned top-left, while the point passed up is the
                                // virtual pointer position.
                                Page_MyMove(indent, DD__VM_Diag, newTopLeft);   // and fall through and do the move!
                                touchedPt = DD__VM_CurrentVirtualPt;    //  and fall through and transform the right point.    

                                // Every branch ends in the Timer case, so that while the state is
                                // MovingMouse the method returns null and the touch never reaches
                                // the page below.
                                goto case eDD__Event.Timer;   // just keep drawing


                            //*---------------
                            /*  Handle the UP State */
                            case eDD__Event.TouchUpRightClk:
                            case eDD__Event.TouchUp:
                                if (DD__VM_State == eDD__VirtualMouse.MovingMouse)
                                {
                                    if (!debugNoise)
                                    {
                                        MyDebug.DPrint($"{indent}return null as we're moving the mouse, i.e. not touching the 'screen'");
                                    }
                                    // A null point tells the caller that this touch-up only ended
                                    // a move of the mouse panel and should not act on the screen.
                                    touchedPt = null;           // we're moving the mouse, we don't want to pass up the touch!
                                }
                                else
                                {
                                    touchedPt = DD__VM_CurrentVirtualPt;
                                }
                                // for everything, set it back to MouseMove
                                // if we don't do this, then when we let go, we're still in a "FUNCTIONAL" state,
                                //    and the buttons will never work
                                DD__setVM_State(indent, eDD__VirtualMouse.none);
                                goto case eDD__Event.Timer;



                            //***-----------------------------
                            /*  Handle the DOWN State */
                            case eDD__Event.TouchDown:
                                touchedPt = DD__VM_CurrentVirtualPt;    //  and fall through and transform the right point.    
                                goto case eDD__Event.Timer;   // just keep drawing

                            //*-----------------------------
                            // we should never get a touch hold down with a virtual mouse present...
                            // so these should never reach
                            default:
                                if (!debugNoise)
                                {
                                    MyDebug.DPrint($"{indent}Should never be here");
                                }
                                MyDebug.DoAssert(false, "Should never be here, unknown event with Mouse/Drag Move state, got: " + theEvent.ToString());
                                // Unknown events return null, so no touch is passed to the page
                                // while the panel is in a moving or dragging state.
                                return null;

                            //------------------------
                            /*  Timer.  We continue to draw always, so this just keeps us processing */
                            case eDD__Event.Timer:
                                // In DraggingMouse this falls out with the virtual point set just
                                // before it, so the drag is passed to the page at the pointer's
                                // position.
                                if (DD__VM_State == eDD__VirtualMouse.MovingMouse)
                                {

                                    if (!debugNoise)
                                    {
                                        MyDebug.DPrint($"{indent}return null as we're moving the mouse, i.e. not touching the 'screen'");

                                    }
                                    return null;    // we don't actually want to do anything if we're moving the mouse.
                                }
                                break;
                        }   // MouseMove States
                        break;




                    default:
                        //*---------------
                        // we have NO virtual mouse present.  
                        // We only get here by either swiping the app off the screen, or 
                        // starting it up
                        // We are checking the statics variables that have 
                        // built up from what events to the "virtual mouse"

                        if (theMVM == null)
                        {
                            // we haven't touched it, nothing to do
                            if (!debugNoise)
                            {
                                MyDebug.DPrint($"{indent}NOT in VM, touched elsewhere  {theEvent}     {DD__VM_State.ToString()}");
                            }
                        }
                        else
                        {
                            switch (theEvent)
                            {

                                //*------------------
                                // Handle Moving the diag around
                                // we touched the virtual mouse, and are in "normal" mouse mode.  we have not hit a button
                                // change the state so we "move" the virtual diag from now on
                                //         //--note this machinary is not compatible with the state transitions we're used to.  
                                case eDD__Event.TouchDown:
                                    // Button checks run in order, move button, then left button,
                                    // then right button, so a hit on the move button always wins.
                                    if (theMoveBut != null)
                                    {
                                        if (!debugNoise)
                                        {
                                            MyDebug.DPrint($"{indent}moving (NOT DRAGGING ANYTHING) the VM, change the VM state to MouseMove");
                                        }
                                        CurrentKeyHighlighted = theMoveBut;
                                        // Assume all values are cleared.  Put
                                        DD__setVM_OrigDown_rawPt(indent, touchedPt);                // we touched the "MoveButton" -- that's how we got in here
                                        DD__setVM_OrigTopLeft_raw(indent, DD__VM_Diag.TopLeft);     // we know where the diag was, but we have to move it to "this" position touched
                                        DD__setVM_State(indent, eDD__VirtualMouse.MovingMouse);
                                        // The touch is swapped for the panel's virtual pointer
                                        // point, so the press acts at the pointer and not at the
                                        // finger.
                                        touchedPt = DD__VM_CurrentVirtualPt;                    // we know what MVM pt we are suppose to do, find that, replace the incoming pt, fall into the GDD_KeyPress event
                                        DD__setVM_OrigVirtualDownPt(indent, touchedPt);          // should be ==   DD__VM_OrigDown_rawPt
                                        // Pressing the move button only starts a move. Returning
                                        // null keeps the page from seeing a press.
                                        return null;

                                    }
                                    else if (theDownBut != null)
                                    {
                                        if (!debugNoise)
                                        {
                                            MyDebug.DPrint($"{indent}Down Button on the VM, change the VM state to DownMove");
                                        }
                                        CurrentKeyHighlighted = theDownBut;
                                        // Assume all values are cleared.  Put
                                        DD__setVM_OrigDown_rawPt(indent, touchedPt);                // we touched the "MoveButton" -- that's how we got in here
                                        DD__setVM_OrigTopLeft_raw(indent, DD__VM_Diag.TopLeft);     // we know where the diag was, but we have to move it to "this" position touched
                                        // The left button sets the state to TouchDown. If panning
                                        // follows, that becomes DraggingMouse, which makes a
                                        // press-then-drag at the pointer.
                                        DD__setVM_State(indent, eDD__VirtualMouse.TouchDown);
                                        if (!debugNoise)
                                        {
                                            MyDebug.DPrint($"{indent} APP.DD__VM_Diag.TopRight.X  {DD__VM_Diag.TopRight.ToString()}           {DD__VM_Diag.namedPtr_rect}");
                                        }
                                        touchedPt = DD__VM_CurrentVirtualPt;                    // we know what MVM pt we are suppose to do, find that, replace the incoming pt, fall into the GDD_KeyPress event
                                        DD__setVM_OrigVirtualDownPt(indent, touchedPt);          // should be ==   DD__VM_OrigDown_rawPt
                                        if (!debugNoise)
                                        {
                                            MyDebug.DPrint($"{indent}{DD__VM_whichPoint.ToString()}  Down Left-Button on the VM, fall through and do the down state with current virtual point: {touchedPt.ToString()}");
                                        }
                                    } else if (theRightBut != null)  // Right Click = TouchDoubleDown = double click???  Should only be from a Virtual Mouse!
                                    {
                                        CurrentKeyHighlighted = theRightBut;
                                        // Assume all values are cleared.  Put
                                        DD__setVM_OrigDown_rawPt(indent, touchedPt);                // we touched the "MoveButton" -- that's how we got in here
                                        DD__setVM_OrigTopLeft_raw(indent, DD__VM_Diag.TopLeft);     // we know where the diag was, but we have to move it to "this" position touched
                                        DD__setVM_State(indent, eDD__VirtualMouse.TouchDown);       // we are touch up, we will map the "down"

                                        // The caller finds out about a right-button press only
                                        // through this out flag. touchedPt itself is still the
                                        // ordinary virtual point.
                                        RtButtonPressed = true;

                                        if (!debugNoise)
                                        {
                                            MyDebug.DPrint($"{indent}   Down Right-Button on the VM, fall through and do the double click (not implemented yet) state with current virtual point: {touchedPt.ToString()}");
                                        }
                                        touchedPt = DD__VM_CurrentVirtualPt; // we don't have to do anything, all we need to do is show TWO dots on the page.
                                        DD__setVM_OrigVirtualDownPt(indent, touchedPt);        // should be ==   DD__VM_OrigDown_rawPt
                                    }
                                    else
                                    {
                                        MyDebug.DPrint($"{indent}Shouldn't be here, must have touched one of the buttons");
                                        // Only the break here skips the global origin update and
                                        // the refresh below, because CurrentKeyHighlighted was not
                                        // set to a button in this case.
                                        break;
                                    }

                                    // The global down origin becomes the virtual point, so later
                                    // drag deltas on the page start at the pointer.
                                    MyView_Stk.setOrig_Global_Pt(indent, touchedPt);
                                    // have to update the MouseOrig....
                                    addMyToDo(indent, eToDo.eRefreshMB, CurrentKeyHighlighted.Get_myView_Stk(false));   // of the MVM-8
                                    break;

                                //------------------
                                // do nothing special?
                                case eDD__Event.Timer:
                                    touchedPt = DD__VM_CurrentVirtualPt;    //  and fall through and transform the right point.    
                                    if (!debugNoise)
                                    {
                                        MyDebug.DPrint($"{indent}Timer event on the VM, fall through and do the event with current virtual point: {touchedPt.ToString()}");
                                    }
                                    break;

                                //*---------------
                                /*  Handle the Right-Normal-Click Button */
                                case eDD__Event.TouchUp:
                                    // A touch-up on the right button is renamed TouchUpRightClk.
                                    // Because theEvent is passed by ref, the caller gets the
                                    // right-click event too.
                                    if(theRightBut != null)
                                    {
                                        indent = "TouchUpRight: ";
                                        theEvent = eDD__Event.TouchUpRightClk;
                                    }
                                    // Clearing all the saved origins on touch-up means the next
                                    // press on a button must set them again from scratch.
                                    DD__setVM_OrigDown_rawPt(indent, null);
                                    DD__setVM_OrigTopLeft_raw(indent, null);
                                    DD__setVM_State(indent, eDD__VirtualMouse.none);
                                    touchedPt = DD__VM_CurrentVirtualPt;    //  and fall through and transform the right point.    
                                    DD__setVM_OrigVirtualDownPt(indent, null);

                                    if (!debugNoise)
                                    {
                                        MyDebug.DPrint($"{indent}TouchUp event on the VM, fall through and do the event with current virtual point: {touchedPt.ToString()}");
                                    }
                                    break;

                                //---------------------------
                                /* User dragged the screen.  It could be 
                                 *    - mouse to 
                                 *    
                                   //-----------------------------
                                   // we are actually touching the "screen" space       */
                                case eDD__Event.Panning:
                                    // Only a TouchDown state moves to DraggingMouse. Panning in
                                    // any other state still swaps the point but changes no state.
                                    if (DD__VM_State == eDD__VirtualMouse.TouchDown)
                                    {
                                        DD__setVM_State(indent, eDD__VirtualMouse.DraggingMouse);
                                    }

                                    touchedPt = DD__VM_CurrentVirtualPt;
                                    // The caller reads a null return as "no press at a point";
                                    // that decides how the drag line is drawn.
                                    return null;    // we have setup Event = Panning, hte virtual mouse state DraggingMouse
                                                    /*  we deal with the "rubber band" line when we 'process' the down point
                                                        based on if we return a NULL or a VALID point.  */

                                //-----------------------------
                                /*  Handle case where we have moved the page over with a down morph, then a "Hover" happens */
                                case eDD__Event.Hover:
                                    return null;


                                //-----------------------------
                                /*  Handle the double click down.  Event should never be called with a VM near the 
                                 *     page.  Typically, you would get a hold down, a touch up left, a touch up right
                                 */

                                case eDD__Event.DblClk:
                                    // no problems.
                                    DD__setVM_OrigDown_rawPt(indent, null);
                                    DD__setVM_OrigTopLeft_raw(indent, null);
                                    DD__setVM_State(indent, eDD__VirtualMouse.none);
                                    touchedPt = DD__VM_CurrentVirtualPt;    //  and fall through and transform the right point.    
                                    DD__setVM_OrigVirtualDownPt(indent, null);
                                    // A double click clears the mouse state but returns null, so
                                    // the page neither moves nor gets the click.
                                    return null;            // do not fall through. we don't want the page to move, or to get confused.

                                default:
                                    break;

                            }   // switch event, NOT in the virtual mouse....
                        }
                        break;

                }
            }



            // The returned point is the one the caller acts on. When the virtual mouse is off, the
            // touch passes through unchanged.
            return touchedPt;
        }





        //*-------------------------------------
        //*--DD__VM_Toggle
        //*-----------
        /// <summary>
        ///            Turns the virtual mouse dialog on or off.
        ///            Returns true when it was turned on.
        /// </summary>
        public static bool DD__VM_Toggle(string indent, MyPoint pt)
        {
            // A null DD__VM_Diag means the mouse is off, so this call builds and shows a new
            // dialog. A non-null one means it is on, so the call closes it and clears the
            // reference.
            if (DD__VM_Diag == null)
            {
                DD__setVM_Diag(indent, new MyTip_VirtualMouse(indent));

                const bool beModal = false;

                //--now we init topLeft
                Dialog_On(indent, UserSpace_VS, DD__VM_Diag, pt, eHorzAlign.Center, eVertAlign.Bottom,  beModal);

                // While the mouse is on, the editor's mouse button is held as selected, and the ?.
                // leaves it null when that button does not exist.
                Selected_ButtonHold_1 = MyForms.Form_Editor._myMouseBut?.myVS;

                addMyToDo(indent, eToDo.eRefreshMB, DD__VM_Diag.Get_myView_Stk(false));

                return true;
            }
            else
            {
                Dialog_Off(indent, DD__VM_Diag);
                DD__setVM_Diag(indent, null);
                // The held button is cleared and the whole user space is refreshed, so nothing is
                // left drawn where the dialog was.
                Selected_ButtonHold_1 = null;
                addMyToDo(indent, eToDo.eRefreshMB, UserSpace_VS);
                if(MyForms.Form_Editor._myMouseBut != null)
                    RefreshMe("", MyForms.Form_Editor._myMouseBut.myVS, false);
                return false;
            }
        }



        //------------------------------
        //--DD__KeyPred_Toggle
        public static void DD__KeyPred_Toggle(string indent, MyPoint pt)
        {
            // This works like DD__VM_Toggle: null means build and show the dialog, and non-null
            // means close it and drop the reference.
            if (DD__KeyPred_Diag == null)
            {
                DD__setKeyPred_Diag(indent, new MyTip_KeyPred(indent));

                const bool beModal = false;

                //--now we init topLeft
                Dialog_On(indent, UserSpace_VS, DD__KeyPred_Diag, pt, eHorzAlign.Center,  eVertAlign.Bottom, beModal);
            }
            else
            {
                Dialog_Off(indent, DD__KeyPred_Diag);
                DD__setKeyPred_Diag(indent, null);
            }
        }



        //*------------------------------
        //*--DD__turnReplaceTTNote_Off
        //*----------------
        public static void DD__turnReplaceTTNote_Off(string indent)
        {
            MyForms.leave_myToolTipIsOn = false;        // not in the active tooltip
            MyForms.getTopInstance(indent).TurnDiag_Off(indent);     // Should only come from Editor
        }




        static get_set<long> ___DD__TouchHoldDownOccurred_at
        {
            /*  prevents each one from accidentally firing before it gets
             *  to the constructor,   Cannot have this, else global statics
             *  are undone every time we reinit the MyView_Stk
             */
            get
            {
                // The holder is created lazily on first access, so it exists whatever order the
                // static members are set up in.
                if (this___DD__TouchHoldDownOccurred_at == null)
                {
                    this___DD__TouchHoldDownOccurred_at = new get_set<long>(false);
                }
                return this___DD__TouchHoldDownOccurred_at;
            }
        }

        public static long DD__TouchHoldDownOccurred_at
        {
            get { return ___DD__TouchHoldDownOccurred_at.get; }
        }

        /// <summary>
        /// ZERO means we're clearing it.
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="t"></param>
        public static long DD__setTouchHoldDownAt(string indent, long t)
        {
            // A time of 0 means the hold is cleared, so the pressed button and the mouse tooltip
            // point are reset along with it.
            if (t == 0)
            {
                MouseDown_OnButton = null;
                setMouseTT_atPt(indent, null);
                MouseDown_OnButton = null;
            }
            return ___DD__TouchHoldDownOccurred_at.set_fromOnly(indent, t);
        }


        //========================
        //--DD__ProcessState
        //-------
        //note: The "Virtual" Mouse stuff is stored in several places
        // APP.DD__VM_Diag.namedPtr_rect
        // APP.DD__VM_Diag.namedPtr_SetXY

        //The _DDState (and all the objs in _dd2.cs)
        // are reset when they want
        //==============================
        /*  Get the main virtual mouse "process" call here.  ProcessState
         *  is set to cover all incomming events, including those from "SwipeTouchUp"
            if theVS is NOT NULL, then this is our 'current screen'
            if not, then this is probably the main keyboard, which is one big diag
            */
        public static void DD__ProcessState(string indent, eDD__Event theEvent, MyPoint touchedPt, out eKeyBehavior keyBehavior, MyView_Stk theVS, out MyBase topMostBase, int delta_ms=0, bool ctrlDown = false, bool shifted = false)
        {
            // The out values are set before the try block, so they still have defined defaults if
            // the inner call throws.
            keyBehavior = eKeyBehavior.DoNothing;
            topMostBase = null;


            try
            {


                __DD__ProcessState(indent, theEvent, touchedPt, out keyBehavior, theVS, out topMostBase, delta_ms, ctrlDown, shifted);

            }
            catch (Exception excp)
            {
                // Exceptions are logged and then swallowed, so one bad event cannot stop input
                // handling. The caller then sees DoNothing and a null topMostBase, unless the
                // inner call had set them before it threw.
                DebugStuff.Global.DumpException_no_Assert(excp);
            }
        }       // DD__ProcessState

    }   // APP

}       // EqE_App
