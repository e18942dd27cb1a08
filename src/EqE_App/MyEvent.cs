/*
 * Dispatches one queued click or swipe, carried by an APP.MyToDo, to its handler. A nonzero _myInt
 * with a registered menu method takes the click outright. Otherwise the method-name string is
 * matched by substrings, and the word between its first two underscores picks a form singleton
 * whose help, tips or Click_Handler runs. Whatever that leaves unhandled falls to the message-box
 * buttons, panel and bitmap swipes and the menu dialog, which act on the to-do's own form.
 * Anything still unhandled after that is logged as unknown.
 */
using System;
using System.Collections.Generic;
using DebugStuff;
using static DebugStuff.Global;
using System.Linq;

namespace EqE_App
{
	public class MyEvent
	{
		/// <summary>
		/// A null _myFormType stops everything, even a to-do that carries a menu method, because
		/// that check comes first.
		/// </summary>
		public static void callEventMethod_synced(string indent, APP.MyToDo td)
		{
            string methodToInvoke_str = td._myMethodStr;
			MyForms.MyFormType myForm = td._myFormType;
            
            if (myForm == null)
            {
                MyDebug.DPrint(sprintf("{0}clicked: {1} with myForm is null, do nothing and return",
                                       indent,methodToInvoke_str));
                return;
            }
            // Starts as handled. Only an unmatched form name, a false Click_Handler result or an
            // unhandled bitmap swipe clears it, and only then do the fallbacks below run.
            bool doneActionHere = true;
			
			if (td._myInt != 0)
			{
				// A registered menu method gets td._myMenuItem, its eKeyBehavior goes to
				// APP.ProcessKeyBehaviorRet, and the call ends. With no method registered, the
				// string matching below runs.
				System.Func<object, eKeyBehavior> f = MyMenuItem.getMethod(td._myInt);
				if (f != null)
				{
					eKeyBehavior ekb = f(td._myMenuItem);
					doneActionHere = true;
                    APP.ProcessKeyBehaviorRet(indent, ekb);
					return;
				}
			}
            
            MyDebug.DPrint_whereFrom(sprintf("{0}{1}  clicked: {2}",
                                     indent, myForm.NamedPtr, methodToInvoke_str));
            // Renames a label click to its checkbox button before the flags and handlers below see
            // the name.
            if (methodToInvoke_str.Contains("CheckBoxLabel"))
            {
                methodToInvoke_str = methodToInvoke_str.Replace("CheckBoxLabel", "CheckBoxButton");
            }

            // These are plain substring tests, so one name can set several flags. They are used
            // only once a form is found, where plain click wins over help, help over tips, and
            // tips over the form's own handler.
            bool isInput_TB, isHelp, isTips, isPlainClk;
            isInput_TB = isHelp = isTips = isPlainClk = false;
            if (methodToInvoke_str.Contains("_TB_Foc__"))
                isInput_TB = true;
            if (methodToInvoke_str.Contains("__tipsBut"))
                isTips = true;
            if (methodToInvoke_str.Contains("__helpContentsBut"))
				isHelp = true;
            if ((methodToInvoke_str.Contains("__nonKeyboardPnl"))
                || methodToInvoke_str.Contains("__headerPnl")
                )
                isPlainClk = true;

			// The icon button returns early. The touch-behavior button only closes all menus and
			// then goes on to the form lookup.
			if (methodToInvoke_str.Contains("__iconBut"))
            {
                MyForms.doIconButton();
                return;
            }
            
            else if (methodToInvoke_str.Contains("__touchBehaviorBut"))
            {
                APP.AllMenus_Off(indent);
            }
            
            // Example: "Form_About_BT_Clk__okBut" loses everything through its first underscore,
            // giving "About_BT_Clk__okBut". It is then cut at the next underscore to "About",
            // which matches the case "Form_About".
            string s_noFirstUnder = methodToInvoke_str.Remove(0,
								   methodToInvoke_str.IndexOf("_") + 1);
            string s_thruSecUnder = s_noFirstUnder?.Remove(
				s_noFirstUnder.IndexOf("_"));
            
            MyForms.MyFormType ff = null;
            switch ("Form_" + s_thruSecUnder)
            {
                case "Form_About":
                    ff = MyForms.Form_About._this_;
                    break;
                case "Form_Monitor":
                    ff = MyForms.Form_Monitor._this_;
                    break;
                case "Form_Register":
                    ff = MyForms.Form_Register._this_;
                    break;
                case "Form_Profile":
                    ff = MyForms.Form_Profile._this_;
                    break;
                case "Form_Editor":
                    ff = MyForms.Form_Editor._this_;
                    break;
                case "Form_BugReport":
                    ff = MyForms.Form_BugReport._this_;
                    break;
                case "Form_Enter":
                    ff = MyForms.Form_Enter._this_;
                    break;
                case "Form_Home":
                    ff = MyForms.Form_Home._this_;
                    break;
                case "Form_Picker":
                    ff = MyForms.Form_Picker._this_;
                    break;
                case "Form_Signin":
                    ff = MyForms.Form_Signin._this_;
                    break;
                case "Form_Settings":
                    ff = MyForms.Form_Settings._this_;
                    break;
                default:
                    doneActionHere = false;
                    break;
            }
            
            if (ff != null)
            {
                if (isPlainClk == true)
                {
                    ff.TurnHelp_Off(indent);
                }
                else if (isHelp == true)
                {
                    MyForms.doHelpButton(indent, ff.theType);
                }
                else if (isTips == true)
                {
                    MyForms.doTipsButton(indent, ff.theType);
                }
                else
                {
                    // Only this branch lets the named form report the click as unhandled. A
                    // focused text box then opens the keyboard when auto-open is on, and on iOS it
                    // also queues a refresh to-do for the top form's keyboard.
                    doneActionHere = ff.Click_Handler(indent, methodToInvoke_str);
                    
                    if ((isInput_TB == true) && (MyKeyboard.AutoOpenKeyboard() == true))
                    {
                        MyKeyboard.KeyboardOn(indent);
                        if (APP.isIOS)
                        {
                            APP.addMyToDo(indent, APP.eToDo.eRefreshMB, MyForms.getTopInstance(indent)._myKeyboardPB.getMyVS());
                        }
                    }
                }
            }
            
            if (doneActionHere == false)
            {
				// These tests form one chain, so the first match wins. OK and Cancel share a
				// branch that picks its method by the OK marker.
				if (methodToInvoke_str.Contains("_BT_Clk__msgOKBut")
				|| methodToInvoke_str.Contains("_BT_Clk__msgCancelBut"))
				{
					bool handledOK = false;
					if (methodToInvoke_str.Contains("_BT_Clk__msgOKBut"))
						handledOK = true;
					if(handledOK)
						myForm.doMsgOKBut();
					else
						myForm.doMsgCancelBut();
					doneActionHere = true;
				}
				
				else if (methodToInvoke_str.Contains("_BT_Clk__msgCustomBut_0"))
				{
					// Custom message buttons 0 to 5 each call their matching method on td's form.
					myForm.doMsgCustomBut_0();
					doneActionHere = true;
				}
				else if (methodToInvoke_str.Contains("_BT_Clk__msgCustomBut_1"))
				{
					myForm.doMsgCustomBut_1();
					doneActionHere = true;
				}
				else if (methodToInvoke_str.Contains("_BT_Clk__msgCustomBut_2"))
				{
					myForm.doMsgCustomBut_2();
					doneActionHere = true;
				}
				else if (methodToInvoke_str.Contains("_BT_Clk__msgCustomBut_3"))
				{
					myForm.doMsgCustomBut_3();
					doneActionHere = true;
				}
				else if (methodToInvoke_str.Contains("_BT_Clk__msgCustomBut_4"))
				{
					myForm.doMsgCustomBut_4();
					doneActionHere = true;
				}
				else if (methodToInvoke_str.Contains("_BT_Clk__msgCustomBut_5"))
				{
					myForm.doMsgCustomBut_5();
					doneActionHere = true;
				}
				
                else if (methodToInvoke_str.Contains("PN_Swipe_"))
                {
                    // A panel swipe is only logged and always counts as handled.
                    if ((td._myObject != null) && (td._myObject is MyForms.MyControl_Panel))
                    {
                        MyDebug.DPrint(sprintf("{0} swiped Panel: {1}",
                                               indent, ((MyForms.MyControl_Panel)td._myObject).NamedPtr));
                    }
                    doneActionHere = true;
                }
                else if (methodToInvoke_str.Contains("BM_Swipe_"))
                {
                    // A bitmap swipe counts as handled only on the Editor or Register form.
                    // Elsewhere it stays unhandled and reaches the unknown-name log.
                    doneActionHere = false;
                    if ((td._myObject != null) && (td._myObject is MyForms.MyControl_BitMap))
                    {
                        MyForms.MyControl_BitMap bm = (MyForms.MyControl_BitMap)td._myObject;
                        MyDebug.DPrint(sprintf("{0} swiped BitMap: {1}", indent, bm.NamedPtr));
                        
                        if (bm.myForm is MyForms.Form_Editor)
                        {
                            // On the Editor, a right or left swipe switches to the keyboard on
                            // that side.
                            if (methodToInvoke_str.Contains("Swipe_Right"))
                            {
                                MyForms.Form_Editor.getNextKeyboard(indent, getRight: true);
                            }
                            else if (methodToInvoke_str.Contains("Swipe_Left"))
                            {
                                MyForms.Form_Editor.getNextKeyboard(indent, getRight: false);
                            }
                            else
                            {
                                MyDebug.DPrint(sprintf("{0}ignore swipe: {1}", indent, bm.NamedPtr));
                            }
                            doneActionHere = true;
                        }
                        else if (bm.myForm is MyForms.Form_Register)
                        {
                            // On Register, a right swipe acts as the back button and a left swipe
                            // as the next button.
                            if (methodToInvoke_str.Contains("Swipe_Right"))
                            {
                                MyForms.Form_Register.BT_Clk__backBut(indent);
                            }
                            else if (methodToInvoke_str.Contains("Swipe_Left"))
                            {
                                MyForms.Form_Register.BT_Clk__nextBut(indent);
                            }
                            else
                            {
                                MyDebug.DPrint(sprintf("{0}ignore swipe: {1}", indent, bm.NamedPtr));
                            }
                            doneActionHere = true;
                        }
                    }
                }
                
                // This sits outside the chain above, so any name containing the menu dialog name
                // counts as handled, whichever branch ran.
                if (methodToInvoke_str.Contains(MyMenuDialog.kMenuDiagName))
                {
                    doneActionHere = true;
                }
            }
            
			// The name is logged five times unless it is a dialog panel or a message panel click;
			// those end silently.
			if ((doneActionHere == false)
			&& (!methodToInvoke_str.EndsWith("__diagPnl"))
			&& (!methodToInvoke_str.Contains("PN_Clk__msg")))
			{
				for (int i = 0; i < 5; ++i)
					MyDebug.DPrint(sprintf("{0}Unknown methodToInvoke_str: {1}", indent, methodToInvoke_str));
			}
		}
    }
}
