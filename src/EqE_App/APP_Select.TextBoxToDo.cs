

/*
 * Routes one queued to-do action to the text box that APP currently holds as selected, but only
 * when that selection is the first child in the view of one of up to eight text boxes passed in.
 * Control runs from a shared-selection check, through a match against tb0 to tb7, to a switch on
 * td._myToDo. Each case calls into Selected_MyTextBox, its view stacks, the keyboard or the system
 * clipboard. Text edits, clipboard paste and caret moves go through the box's HandleKeystroke_*
 * methods. The return value is true only for the cases that call one of those handlers.
 */
namespace EqE_App {
    public static partial class APP {

        /// <summary>
        /// Returns false when nothing is selected, when the selection belongs to a different text
        /// box, or when the action is one that only changes selection, the keyboard or the
        /// clipboard. tb1 to tb7 default to null. For a null box the ?. chain yields null, and that
        /// never equals the non-null selection, so a call with only tb0 matches only tb0.
        /// </summary>
        static public bool HandleToDoTasks(string indent, MyToDo td, MyForms.MyFormType __this__, MyForms.MyControl_TextBox tb0, MyForms.MyControl_TextBox tb1 = null,
                                                                              MyForms.MyControl_TextBox tb2 = null, MyForms.MyControl_TextBox tb3 = null,
                                                                              MyForms.MyControl_TextBox tb4 = null, MyForms.MyControl_TextBox tb5 = null,
                                                                              MyForms.MyControl_TextBox tb6 = null, MyForms.MyControl_TextBox tb7 = null) {
            bool rVal = false;

            // Exits early only when both selections are null. If a comment is selected but no text
            // box is, every test in the else-if fails on Selected_MyTextBox != null, and control
            // reaches the final else, which logs that the box is not selected.
            if (Selected_MyTextBox == null && Selected_MyComment == null) {
                DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}   APP.Selected_MyTextBox == null  ");
                return rVal;
            } else if ((Selected_MyTextBox != null && Selected_MyTextBox == tb0?.getMyVS()?.ChildFirst()) ||
                       (Selected_MyTextBox != null && Selected_MyTextBox == tb1?.getMyVS()?.ChildFirst()) ||
                       (Selected_MyTextBox != null && Selected_MyTextBox == tb2?.getMyVS()?.ChildFirst()) ||
                       (Selected_MyTextBox != null && Selected_MyTextBox == tb3?.getMyVS()?.ChildFirst()) ||
                       (Selected_MyTextBox != null && Selected_MyTextBox == tb4?.getMyVS()?.ChildFirst()) ||
                       (Selected_MyTextBox != null && Selected_MyTextBox == tb5?.getMyVS()?.ChildFirst()) ||
                       (Selected_MyTextBox != null && Selected_MyTextBox == tb6?.getMyVS()?.ChildFirst()) ||
                       (Selected_MyTextBox != null && Selected_MyTextBox == tb7?.getMyVS()?.ChildFirst())) {

                // Reached only when Selected_MyTextBox is the first child of one of the given
                // boxes' views, so every case below can use it without a null check.
                switch (td._myToDo) {
                    case eToDo.eOpenKeyboard:
                        // Off runs before On, so the keyboard is reopened from its off state with
                        // td._myInt. rVal stays false.
                        Keyboard_Off(indent);
                        Keyboard_On(td._myInt);
                        break;
                    //  ------------------------------------------------ Buttons  --------------------------------------------------------
                    //==================================================================================================
                    //==================================================================================================
                    //  ------------------------------------------------ Insert single chars  --------------------------------------
                    case eToDo.eButton_Escape:
                        // Escape climbs two stack levels: the text box's own view stack, then that
                        // stack's parent. It clears selection recursively from the upper level and
                        // refreshes that same level. If either level is null, the clear is skipped
                        // and RefreshMe receives null.
                        var thisMyStack = Selected_MyTextBox.Get_myView_Stk();
                        thisMyStack?.Get_myView_Stk()?.ForceClrIsSelected_recur(indent);
                            RefreshMe(indent,thisMyStack?.Get_myView_Stk());
                        break;
                    case eToDo.eButton_Ctrl_A:
                            var thisMyStack2 = Selected_MyTextBox.Get_myView_Stk();
                            // Ctrl_A uses the same two-level climb as Escape but marks the whole
                            // subtree selected instead of clearing it. rVal stays false here too.
                            thisMyStack2?.Get_myView_Stk()?.DoSetSelected_Recur(indent,MyBase.eSelectType.selected);
                            RefreshMe(indent,thisMyStack2?.Get_myView_Stk());
                        break;
                    case eToDo.eButton_Ctrl_C:
                        // Ctrl_C builds the clipboard text from the ASCII_Math of selected
                        // children, in child order. For children x, +, 1 with + and 1 selected,
                        // the text is "+1". Nothing is copied when the box has no
                        // myControl_TextBox.
                        var myTStr = Selected_MyTextBox.myControl_TextBox;
                            if (myTStr != null) {
                                string myStr = "";
                                // The text stack is read only when myText passes isValid.
                                // Otherwise myStr is left as initialised and the fallback below
                                // decides what is copied.
                                if (isValid(myTStr.myText)) {
                                    MyStack? myTxtStack = myTStr.getTextStack();
                                    if (myTxtStack != null) {
                                        foreach (var child in myTxtStack.ChildList()) {
                                            if (child.isSelected) {
                                                myStr += child.ASCII_Math;
                                            }
                                        }
                                    }
                                }
                                // When the collected text fails isValid, the copy falls back to
                                // the whole box's string from GetMyString.
                                if (!isValid(myStr)) {
                                    myStr = Selected_MyTextBox.GetMyString();
                                }
                                DebugStuff.Global.Set_SysClipboard(indent,myStr);
                            } 
                        break;
                    case eToDo.eButton_Ctrl_V:
                        // Ctrl_V turns the clipboard text into XML with ParseWords_toXml before
                        // inserting it. The Replace then removes a single-space operator that sits
                        // right before the closing mrow_wrapper tag. Because of ?. a null result
                        // skips the Replace, and the null is passed on to the insert.
                        string clp_str = DebugStuff.Global.Get_SysClipboard(indent);
                        string str = DebugStuff.Global.ParseWords_toXml(indent,clp_str);
                        str = str?.Replace("<mo> </mo></mrow_wrapper>", "</mrow_wrapper>");
                            DebugStuff.MyDebug.DPrint($"{indent}Insert from clipboard  '{clp_str}'");
                            Selected_MyTextBox.HandleKeystroke_Insert(indent,str);
                            rVal = true;
                        break;
                    case eToDo.eButton_LeftParen: {
                            // Each single-symbol key builds one node from its Entity with an empty
                            // string and hands it to the same insert handler that paste uses. Each
                            // of these cases returns true.
                            var newNode = MyNode.FromEntity_Node(Entity.lpar, "");
                            DebugStuff.MyDebug.DPrint($"{indent}Insert the lpar");
                            Selected_MyTextBox.HandleKeystroke_Insert(indent,newNode);
                            rVal = true;
                        }
                        break;
                    case eToDo.eButton_Minus: {
                            var newNode = MyNode.FromEntity_Node(Entity.minus, "");
                            DebugStuff.MyDebug.DPrint($"{indent}Insert the lpar");
                            Selected_MyTextBox.HandleKeystroke_Insert(indent,newNode);
                            rVal = true;
                        }
                        break;
                    case eToDo.eButton_LeftBrack: {
                            var newNode = MyNode.FromEntity_Node(Entity.lbrack, "");
                            DebugStuff.MyDebug.DPrint($"{indent}Insert the lbrack");
                            Selected_MyTextBox.HandleKeystroke_Insert(indent,newNode);
                            rVal = true;
                        }
                        break;
                    case eToDo.eButton_LeftBrace: {
                            var newNode = MyNode.FromEntity_Node(Entity.lbrace, "");
                            DebugStuff.MyDebug.DPrint($"{indent}Insert the lbrace");
                            Selected_MyTextBox.HandleKeystroke_Insert(indent,newNode);
                            rVal = true;
                        }
                        break;
                    case eToDo.eButton_Caret: {
                            var newNode = MyNode.FromEntity_Node(Entity.topHat, "");
                            DebugStuff.MyDebug.DPrint($"{indent}Insert the caret");
                            Selected_MyTextBox.HandleKeystroke_Insert(indent,newNode);
                            rVal = true;
                        }
                        break;
                    case eToDo.eButton_Slash: {
                            var newNode = MyNode.FromEntity_Node(Entity.fracsl, "");
                            DebugStuff.MyDebug.DPrint($"{indent}Insert the forward slash");
                            Selected_MyTextBox.HandleKeystroke_Insert(indent,newNode);
                            rVal = true;
                        }
                        break;
                    case eToDo.eButton_Underscore: {
                            var newNode = MyNode.FromEntity_Node(Entity.UnderScr, "");
                            DebugStuff.MyDebug.DPrint($"{indent}Insert the underscore");
                            Selected_MyTextBox.HandleKeystroke_Insert(indent,newNode);
                            rVal = true;
                        }
                        break;
                    case eToDo.eButton_Space: {
                            var newNode = MyNode.FromEntity_Node(Entity.Space, "");
                            DebugStuff.MyDebug.DPrint($"{indent}Insert the space");
                            Selected_MyTextBox.HandleKeystroke_Insert(indent,newNode);
                            rVal = true;
                        }
                        break;
                    case eToDo.eButton_Char:
                            // Plain character keys carry their content in td._myBase, which is
                            // inserted as given without building a node here.
                            Selected_MyTextBox.HandleKeystroke_Insert(indent,td._myBase);
                            rVal = true;
                        break;
                    //==================================================================================================
                    //==================================================================================================
                    //   ------------------------------------------------ Navigation --------------------------------------------------
                    case eToDo.eButton_Left_Shifted:
                            // For Left, Right, Home and End, the boolean passed to the handler is
                            // true exactly for the shifted variant of the key and false for the
                            // plain one.
                            Selected_MyTextBox.HandleKeystroke_Left(indent,true);
                            rVal = true;
                        break;
                    case eToDo.eButton_Left:
                            Selected_MyTextBox.HandleKeystroke_Left(indent,false);
                            rVal = true;
                        break;
                    case eToDo.eButton_Right_Shifted:
                            Selected_MyTextBox.HandleKeystroke_Right(indent,true);
                            rVal = true;
                        break;
                    case eToDo.eButton_Right:
                            Selected_MyTextBox.HandleKeystroke_Right(indent,false);
                            rVal = true;
                        break;
                    case eToDo.eButton_BackSpace:
                            // BackSpace and Delete each have their own handler. Both report true
                            // whether or not anything was removed.
                            Selected_MyTextBox.HandleKeystroke_BackSpace(indent);
                            rVal = true;
                        break;
                    case eToDo.eButton_Delete:
                            Selected_MyTextBox.HandleKeystroke_Delete(indent);
                            rVal = true;
                        break;
                    // Shift_Delete calls the same handler with the same arguments as Delete, so
                    // the two keys behave identically here.
                    case eToDo.eButton_Shift_Delete:
                            Selected_MyTextBox.HandleKeystroke_Delete(indent);
                            rVal = true;
                        break;
                    case eToDo.eButton_Shift_Home:
                            Selected_MyTextBox.HandleKeystroke_Home(indent,true);
                            rVal = true;
                        break;
                    case eToDo.eButton_Home:
                            Selected_MyTextBox.HandleKeystroke_Home(indent,false);
                            rVal = true;
                        break;
                    case eToDo.eButton_Shift_End:
                            Selected_MyTextBox.HandleKeystroke_End(indent,true);
                            rVal = true;
                        break;
                    case eToDo.eButton_End:
                            Selected_MyTextBox.HandleKeystroke_End(indent,false);
                            rVal = true;
                        break;
                    // Vertical movement, shifted or not, has an empty case. rVal stays false, so
                    // the caller sees these keys as not handled.
                    case eToDo.eButton_Up:           break;
                    case eToDo.eButton_Down:         break;
                    case eToDo.eButton_Up_Shifted:   break;
                    case eToDo.eButton_Down_Shifted: break;
                    //------------------------------------------------------------------------------
                    //==================================================================================================
                    //==================================================================================================
                    //   ------------------------------------------------ unused keys --------------------------------------------------
                    case eToDo.eButton_Enter_Shifted: break;
                    // Enter, Connect, Question and the Ctrl shortcuts below are recognised but do
                    // nothing in a text box, and all return false.
                    case eToDo.eButton_Enter:         break;
                    case eToDo.eButton_Connect_Start: break;
                    case eToDo.eButton_Connect:       break;
                    case eToDo.eButton_Connect_verify: break;
                    case eToDo.eButton_Question: {
                                break;
                            }
                    case eToDo.eButton_Ctrl_Tab: break;
                    case eToDo.eButton_Ctrl_End: break;
                    case eToDo.eButton_Ctrl_Home: break;
                    case eToDo.eButton_Ctrl_Shift_S: break;
                    case eToDo.eButton_Ctrl_K: break;
                    case eToDo.eButton_Ctrl_D: break;
                    case eToDo.eButton_Ctrl_M: break;
                    case eToDo.eButton_Ctrl_N: break;
                    case eToDo.eButton_Ctrl_R: break;
                    case eToDo.eButton_Ctrl_Shifted_S: break;
                    case eToDo.eButton_Ctrl_S: break;
                    //------------------------------------------------------------------------------
                    //==================================================================================================
                    //==================================================================================================
                    default:
                        // Any other to-do value also falls through with rVal false.
                        break;
                }

            } else {
                // A selection exists but is not one of the boxes passed in. The log names
                // td._myBase, and the method returns false.
                DebugStuff.MyDebug.DPrint_eyeCatcher($"{indent}   our textBox's NOT selected:  {Dynamics.NamedPtr(td._myBase)}");
            }
            // rVal is true only for cases that called an insert, navigation or deletion handler on
            // the selected box.
            return rVal;
        }

    }

}
