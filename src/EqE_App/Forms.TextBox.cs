/*
 * Implements a text-box form control on top of a bitmap control that owns a stacked view (myVS).
 * Text goes through mySet_Text, which keeps the real value in hiddenText and may mask it. It then
 * goes to mySetPhysicalText, which rebuilds the display nodes, sets placeholder colors, lays out,
 * and only then places the cursor with mySetCursor on the new node list. setFocus and clrFocus
 * switch the focus flag, the cursor and the placeholder display together. On the bitmap side,
 * setMyVS installs the view stack, and borders, text color, font size, pictures and resizing all
 * act through that stack.
 */
using System;
using System.Linq;
using DebugStuff;

namespace EqE_App
{
    public partial class MyForms
    {
    public partial class MyControl_TextBox: MyControl_BitMap
    {
//========================================================================
//=====NEW========================  MyControl_TextBox
//========================================================================
        #pragma warning disable 169, 219, 414

        public void TB_doLeft(string indent, string text, int cursorIdx)
        {
            // Only logs the cursor index and text under the caller's indent. Any exception is
            // reported and swallowed, so key handling goes on even if logging fails.
            try
            {
                string say = string.Format("{0}Cursor: {1}         '{2}'", indent, cursorIdx, text);
                MyDebug.DPrint(say);
            }
            catch(Exception ex)
            {
                Global.DumpException_no_Assert(ex, indent, "TB_doLeft", @"/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Forms.cs", 1813);
            }

        }
        /// <summary>
        /// Same logging as TB_doLeft; an exception is reported under this method's name.
        /// </summary>
        public void TB_doRight(string indent, string text, int cursorIdx)
        {
            try
            {
                string say = string.Format("{0}Cursor: {1}         '{2}'", indent, cursorIdx, text);
                MyDebug.DPrint(say);
            }
            catch(Exception ex)
            {
                Global.DumpException_no_Assert(ex, indent, "TB_doRight", @"/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Forms.cs", 1823);
            }

        }
        /// <summary>
        /// Same logging pattern for key-up; nothing in the control's state changes.
        /// </summary>
        public void TB_doKeyUp(string indent, string text, int cursorIdx)
        {
            try
            {
                string say = string.Format("{0}Cursor: {1}         '{2}'", indent, cursorIdx, text);
                MyDebug.DPrint(say);
            }
            catch (Exception ex)
            {
                Global.DumpException_no_Assert(ex, indent, "TB_doKeyUp", @"/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Forms.cs", 1832);
            }
        }
        /// <summary>
        /// Lazily builds the control's own view stack on first access and returns that same
        /// instance afterwards, so every method here lays out and reads from one stack. It is sized
        /// from the default dialog width and height and stacks its children top-down, aligned left
        /// and top.
        /// </summary>
        public    MyView_Stk TextBox_VS
        {
            get
            {
                const eStkDir vert = eStkDir.Vert_TopDown;
                if  (___TextBox_VS == null)
                {
                    ___TextBox_VS = new MyView_Stk(@"HERE::B:: ", @"TextBox__",
                        new MyRectangle((float)SysConst.kDefLayout_DialogSize.Width, (float)SysConst.kDefLayout_Dialog_Height),
                        true, vert,
                        eHorzAlign.Left, eVertAlign.Top);
                }
                return ___TextBox_VS;
            }
        }

        /// <summary>
        /// Stores the size in the field only; unlike the fontSize property, this does not push the
        /// size to child views or recalculate layout.
        /// </summary>
        public void setFontSize(string indent, int size)
        {
            __fontSize = size;
        }
        public bool __showPW
        {
            set     {   ____showPW = value; }
            get     {   return ____showPW;  }
        }
        /// <summary>
        /// Only records the flag; mySet_Text reads it on its next call to decide whether a password
        /// box shows masked text.
        /// </summary>
        public void setShowPW(bool show)
        {
            __showPW = show;
        }

        /// <summary>
        /// The order matters. Selection is cleared on the inner stack and refreshed, then the focus
        /// flag drops. Then ProcPlcHolder_Unfocus can put the placeholder back, the app-wide cursor
        /// is turned off, and finally the text box is redrawn so it shows the restored state.
        /// </summary>
        public void clrFocus(string indent)
        {
            MyView_Stk vs = TextBox_VS;

            vs?.Get_myView_Stk(false)?.ForceClrIsSelected_recur(indent, null);
            APP.RefreshMe(indent, vs?.Get_myView_Stk(false));
            myFocus = false;
            ProcPlcHolder_Unfocus(indent);
            APP.TurnCurrentCursorOff(indent);

            APP.RefreshMe("", myTextBox);
        }

        /// <summary>
        /// Sets the focus flag before moving the cursor to the first position, then applies
        /// placeholder coloring and clears selection, and finally redraws the text box.
        /// </summary>
        public void setFocus(string indent="")
        {
            myFocus = true;
            mySetCursor(indent, 0);
            ProcPlcHolder_Focus(indent);

            APP.RefreshMe("", myTextBox);
        }
        public string myPlaceholder
        {
            get
            {
                return "";
            }
            // Normalizes the stored placeholder: null becomes a single space, and other values are
            // trimmed of spaces at both ends. For example "  Name  " becomes "Name", and "   "
            // trims to "" and is then stored as " ".
            set
            {
                if (value == null)
                    ___myPlaceholder = " ";
                else
                {
                    string w = value;
                    w = w.TrimEnd(' ');
                    w = w.TrimStart(' ');
                    // A single space, not an empty string, marks "no placeholder"; the other
                    // methods test for " " explicitly.
                    if (w == "") w = " ";
                    ___myPlaceholder = w;
                }
            }
        }
        /// <summary>
        /// Picks the look from the text. Text that contains the placeholder is centered in the
        /// placeholder font color; anything else is left-aligned in the normal text color. The
        /// layout is then recalculated because a change of alignment moves the content.
        /// </summary>
        public void ProcPlcHolder_Color(string value)
        {
            if (myTextBox == null) return;

            if ( APP.isValid(myPlaceholder) && APP.isValid(value) && value.Contains(myPlaceholder))
            {
                myTextBox.myHorzAlign = eHorzAlign.Center;
                myTextColor = SysConst.kDef_Form_PlaceHolder_FontColor;
            }
            else
            {
                myTextBox.myHorzAlign = eHorzAlign.Left;
                myTextColor = SysConst.kDef_Form_Text_FontColor;
            }

            getMyVS()?.CalcSizeLayout("", eDebug.Turn_Off, false, false, false, false, false, "ProcPlcHolder_Color", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Forms.cs", 1934);
        }
        /// <summary>
        /// Recolors only when both placeholder and current raw text pass APP.isValid. Selection on
        /// the view stack is cleared in every case.
        /// </summary>
        public void ProcPlcHolder_Focus(string indent)
        {
            if ( APP.isValid(myPlaceholder) )
            {
                string value = myTextRaw;
                if (APP.isValid(value))
                    ProcPlcHolder_Color(value);
            }
            getMyVS()?.ForceClrIsSelected_recur(indent, null);
        }
        /// <summary>
        /// Puts the placeholder back when the raw text is invalid, empty, a single space, or
        /// already contains the placeholder. Passing caret -1 keeps mySetPhysicalText from moving
        /// the cursor while focus is leaving.
        /// </summary>
        public void ProcPlcHolder_Unfocus(string indent)
        {
            if ( APP.isValid(myPlaceholder) )
            {
                string value = myTextRaw;
                if ( ! APP.isValid(value) || value.Equals("") || value.Equals(" ") || (APP.isValid(myPlaceholder) && value.Contains(myPlaceholder)) )
                {
                    mySetPhysicalText(indent, myPlaceholder, -1);
                    myTextColor = SysConst.kDef_Form_PlaceHolder_FontColor;
                }
            }
        }
//======================================
        public void TB_doTextChanged(string indent, string text)
        {
	        bool Debug_this = false;
	
            if (Debug_this)
            {
                string say;
                say = string.Format("{0} ************************* '{1}'", indent, text);
                MyDebug.DPrint(say);
            }

            if ( ! APP.isValid(text) )
            {
                string say;
                say = string.Format("{0}invalid '{1}'", indent, text);
                MyDebug.DPrint(say);
                say = string.Format("{0} ------------------------------------------------------------------------------------------", indent );
                MyDebug.DPrint(say);
                return;
            }

	        // The placeholder is stripped here only when the app-wide Remove_Placeholders flag is
	        // off, the placeholder is set and is not the single-space marker, and the new text
	        // contains it. For example, with placeholder "Name" and text "xName", the display is
	        // reset to "x" with the cursor at index 1.
	        if(  ! APP.Remove_Placeholders    //must remove the placeholder before editing and not during
	          && APP.isValid(myPlaceholder)
	          && ! myPlaceholder.Equals(" ")
	          && text.Contains(myPlaceholder))
	        {
		        text = text.Replace( myPlaceholder, "" );
	            mySetPhysicalText(indent, text, 1);
	        }

            // For a plain text box the displayed text is the real value. For a password box the
            // shown text may be masked, so hiddenText is not overwritten from it; a null value is
            // only initialized to "".
            if (isPasswordTB == false)
            {
                hiddenText = text;
            }
            else
            {
                if (hiddenText == null)
                    hiddenText = "";

                int hidden_len = hiddenText.Length;

                if (Debug_this)
                {
                    string say = string.Format("{0}hidden: {1}  text: {2}  length: {3}", indent, hiddenText, text, hidden_len);
                    MyDebug.DPrint(say);
                }
            }
        }

//================================================

        public int getCurrentCaret(string indent)
        {
            MyLinkedList<MyNode> nodes = null;
            TextBox_VS.GetChild_myTextBox().GetMyString(indent, ref nodes);

            int curIdx = 0;

            if ( APP.isValid(nodes,1) )
            {
                foreach (MyNode nd in nodes)
                {
                    if (nd == APP.ActiveNode  ||  nd == APP.New_ActiveNode)
                    {
                        if (nd.WhichCursor == eCursorLoc.Right)
                        {
                            return curIdx+1;
                        }
                        else if (nd.WhichCursor == eCursorLoc.Left)
                        {
                            return curIdx;
                        }
                        else
                        {
                            return curIdx;
                        }
                    }
                    curIdx++;
                }
            }
            return curIdx;
        }

//================================================
        public void mySetCursor(string indent, int newCaret = -1, bool force_end_cursor = false)
        {
            MyLinkedList<MyNode> nodes = null;
            var text = TextBox_VS.GetChild_myTextBox().GetMyString(indent, ref nodes);

            var nodes_ct = nodes.Count;
            // When the display is just the placeholder, it counts as empty text with no nodes.
            // After clamping, the caret is 0, which falls into the end-of-text branch below, so
            // the cursor goes to the right of the last node.
            if ( APP.isValid(myPlaceholder)
                            && ! myPlaceholder.Equals(" ")
                            && text.Equals(myPlaceholder) )
            {
                text = "";
                nodes_ct = 0;
            }

            int last_idx = nodes_ct;
            int len      = text.Length;
            // Clamps the requested caret into 0..text length; for example -1 becomes 0, and 9 on
            // "abc" becomes 3.
            if (newCaret > text.Length)
                newCaret = text.Length;

            if (newCaret < 0)
                newCaret = 0;

            if (APP.Debug_Cursor)
            {
                string say;
                say = string.Format("{0}{1}       set cursor: {2}        txt len: {3}    txt: '{4}'   nodes_count: {5}",
                    indent, NamedPtr, newCaret, len, text, nodes_ct );
                MyDebug.DPrint_whereFrom(say);
            }

            if ( ! APP.isValid(nodes,1) )
            {
                if (APP.Debug_Cursor)
                {
                    string say;
                    say = string.Format("{0}{1}       invalid nodes", indent, NamedPtr );
                    MyDebug.DPrint(say);
                }
                TextBox_VS.GetChild_myTextBox().GetMyString(indent, ref nodes);
                return;
            }

            // A caret at or past the last node puts the cursor on the right side of the last node.
            // For "abc" (3 nodes) a caret of 3 marks node c Right, which means after the text.
            if (newCaret >= nodes_ct)
            {
                if (APP.Debug_Cursor)
                {
                    string say;
                    say = string.Format("{0}{1}   newCaret: {2}   nodes.Count: {3}", indent, NamedPtr, newCaret, nodes_ct);
                    MyDebug.DPrint(say);
                }
                MyNode nd = nodes.Last();
                nd.WhichCursor = eCursorLoc.Right;
                MyTextBox tb = nd.Get_myTextBox();

                if (tb != APP.Selected_MyTextBox)
                    APP.setSelected_MyTextBox(indent, tb);

                APP.Set_NewActiveNode("", nd);
                return;
            }

            // Otherwise walks to the node at the caret index and puts the cursor on its left side,
            // or its right side when force_end_cursor is set. For "abc", caret 1 marks node b
            // Left, which is between a and b.
            int idx = 0;
            foreach (MyNode mn in nodes)
            {
                if (idx == newCaret)
                {
                    if (APP.Debug_Cursor)
                    {
                        string say;
                        say = string.Format("{0}{1}   newCaret: {2}   nodes.Count: {3}", indent, NamedPtr, newCaret, nodes.Count);
                        MyDebug.DPrint(say);
                    }

                    if (force_end_cursor)
                        mn.WhichCursor = eCursorLoc.Right;
                    else
                        mn.WhichCursor = eCursorLoc.Left;
                    MyTextBox tb = mn.Get_myTextBox();

                    if (tb != APP.Selected_MyTextBox)
                        APP.setSelected_MyTextBox(indent, tb);

                    APP.Set_NewActiveNode("", mn);
                    break;
                }
                idx++;
            }
        }
//====================================================
        public int mySet_Text(string indent, string txt = null, int caret = -1, bool doing_backspace = false)
        {
            if (APP.Debug_Cursor)
            {
                string say;
                say = string.Format("{0}text: '{1}'   caret: {2}  ", indent, txt, caret);
                MyDebug.DPrint(say);
            }

            if (txt == null)
                txt = hiddenText;
	
	        bool force_end_cursor = false;
	
            if (txt == null || txt == "")
                txt = " ";

            // The single-space value is left alone so that trimming cannot turn it back into an
            // empty string.
            if (txt != " ")
                txt = txt.TrimStart(' ');

            // hiddenText always gets the unmasked value; masking below only affects what is
            // displayed.
            hiddenText = txt;
            if (APP.isValid(txt))
            {
                // Password boxes show obscured text unless the show-password flag is on.
                if (isPasswordTB && ! __showPW) txt = obscureText(txt);
            }
            else
                txt = " ";

            mySetPhysicalText(indent, txt, caret, force_end_cursor);
            return txt.Length;
        }

//================================================
        public int mySetPhysicalText(string indent, string txt = " ", int caret = 0, bool force_end_cursor = false)
        {
            if (APP.Debug_Cursor)
            {
                string say;
                say = string.Format("{0}{1}       set text: '{2}'   caret: {3}  ", indent, NamedPtr, txt, caret);
                MyDebug.DPrint_whereFrom(say, MyDebug.kDeepStack);
            }

            if (myTextBox != null)
            {
                myTextBox.ClearList(indent);

                // The text is wrapped as a single markup row and built into a stack. That stack
                // becomes the text box's only child, inheriting its multi-line setting.
                MyStack oneTS = (MyStack)ML.MakeFromXml(indent, ML.mrow( ML.mo(txt)) );

                        myTextBox.myMargins = new MySize(10, 0);

                oneTS.isMultiLine = myTextBox.isMultiLine;
                myTextBox.myAddChild(indent, oneTS);

                // The text box takes the view stack's rectangle and has its fixed size cleared, so
                // it sizes with the stack. Both the text box and the stack are vertically centered
                // and match their siblings' width and height.
                myTextBox.myRect                = TextBox_VS.myRect;
                myTextBox.Set_fixed_Size(indent, (MySize)null);
                myTextBox.setMyVertAlign( eVertAlign.Center);

                myTextBox._myBackgroundColor    = SysConst.kDef_Form_Text_BackColor;
                TextBox_VS.setMyVertAlign( eVertAlign.Center);
                TextBox_VS.Set_fixed_Size(indent, (MySize)null);
                TextBox_VS.setMatchedSib_Width();
                TextBox_VS.setMatchedSib_Height();
            }
            else if (myTextBox_w != null)
            {
                myTextBox_w.ClearList(indent);

                myTextBox_w.myRect              = TextBox_VS.myRect;
                myTextBox_w.Set_fixed_Size(indent, (MySize)null);
                myTextBox_w.setMyVertAlign( eVertAlign.Top);
                myTextBox_w._myBackgroundColor  = SysConst.kDef_Form_Text_BackColor;
                
                TextBox_VS.setMyVertAlign( eVertAlign.Top);
                TextBox_VS.Set_fixed_Size(indent, (MySize)null);
                TextBox_VS.setMatchedSib_Width();
                TextBox_VS.setMatchedSib_Height();
            }

            TextBox_VS.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false, "mySetPhysicalText", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Forms.cs");

            // While the placeholder is showing, the cursor is forced to the start rather than the
            // requested position. A caret of -1 is left as is, so the cursor still does not move.
            if ( APP.isValid(myPlaceholder)  &&  ! myPlaceholder.Equals(" ") && txt.Contains(myPlaceholder) && caret >= 0)
            {
                if (APP.Debug_Cursor)
                {
                    string say;
                    say = string.Format("{0}caret: set to zero  '{2}'", indent, caret, txt);
                    MyDebug.DPrint(say);
                }
                caret = 0;
            }

//=======================================
            ProcPlcHolder_Color(txt);

            if (caret >= 0)
            {

                if (APP.Debug_Cursor)
                {
                    string say;
                    say = string.Format("{0}caret: {1}  '{2}'", indent, caret, txt);
                    MyDebug.DPrint(say);
                }

                mySetCursor(indent, caret, force_end_cursor);
            }

            // The redraw is queued as a to-do item rather than done immediately.
            APP.addMyToDo(indent, APP.eToDo.eRefreshMB, TextBox_VS);

            return txt.Length;
        }
//=====================================================

        public string HandlePlaceholder(string indent, string txt, out int caret)
        {
            caret = -1;
	        if(    APP.isValid(myPlaceholder)
                && txt.Contains(myPlaceholder))
	        {
		        txt = txt.Replace( myPlaceholder, "" );
                if (APP.Debug_Cursor)
                {
                    string say;
                    say = string.Format("{0}caret: set to zero  '{2}'", indent, caret, txt);
                    MyDebug.DPrint(say);
                }
                caret = 0;
	        }

	        return txt;
        }

//=======================================
        public void HandleTouch(string indent, MyNode node = null)
        {
            MyLinkedList<MyNode> nodes = new MyLinkedList<MyNode>("");
            string txt = TextBox_VS?.GetChild_myTextBox()?.GetMyString(indent, ref nodes);
            if (APP.isValid(txt))
            {
                int ct = nodes.Count;
                if (node != null)
                    ct = nodes.IndexOf(node);

                if (APP.isValid(myPlaceholder)  &&  txt.Contains(myPlaceholder) &&  ct >= 0)
                {
                    ct = 0;
                }

                if (ct >= 0)
                {
                    mySetCursor(indent, ct);
                }
            }
        }
        /// <summary>
        /// The selection is reported as the whole hidden value: start 0, end the hidden text's
        /// length.
        /// </summary>
        public int getSelectionEnd()
        {
            return hiddenText.Length;
        }

        public int getSelectionStart()
        {
            return 0;
        }
    }


//================================================================================
    //=====END====================  MyControl_TextBox
//================================================================================

//========================================================================
//=====NEW========================  MyControl_BitMap
//========================================================================

    public partial class MyControl_BitMap : AppKit.NSView
    {
        public int misc_int                         = 0;
        public object misc_object;
        public object misc_object_1;
        private object __pic = null;
        /// <summary>
        /// Setting the picture replaces the control's view stack. With null, the stack is built
        /// from the current login's icon; if there is no such icon, the stored picture is cleared
        /// and the existing stack is kept. With a value, the value is wrapped as a round system
        /// image. In both cases content and stack are fixed to the control's current width and
        /// height.
        /// </summary>
        public object pic
        {
            get => __pic;
            set
            {
                string indent = "set-pic: ";
                MyView_Stk vs = null;

                if (value == null)
                {
                    var iconEP = MyCntx.Current_Login.Icon;
                    if (iconEP == null)
                    {
                        __pic = null;
                        return;
                    }

                    var stk = makeStackforIcon(indent, iconEP);

                    stk.SetChildSingleNodeSize(indent, new MySize(myW, myH));
                    stk.isRound     = true;

                    vs              = makeViewStack(indent);
                    vs.Set_fixed_Size(indent, new MySize(myW, myH));
                    vs.myAddChild(indent, stk);
                }
                else
                {
                    vs              = new MyView_Stk(indent, "form1_icon", null, false);
                    vs.Set_fixed_Size(indent, new MySize(myW, myH));

                    var stk         = new MySystemImage(indent, "pic_icon", value, null);
                    stk.Set_fixed_Size(indent, new MySize(myW, myH));
                    stk.isRound     = true;

                    vs.myAddChild(indent, stk);
                }


                // Stored only once a replacement stack has been built, just before it is installed
                // through setMyVS so it inherits the old stack's colors, borders, scroll and
                // scale.
                __pic = value;

                setMyVS(indent, vs, myForm);
            }
        }

        #pragma warning disable 169, 219, 414

        // functions for bit map passed in    <<-==============================
        static public bool kAddInstance   { get { return true; } }
        static public bool kSkip_AddInstance { get { return false; } }
        static public MyPoint Pt_at_scrollWheelEvent = new MyPoint(-1, -1);

        public bool isPanel = false;
        public bool isMainPnl = false;
        public bool isMenuButton = false;

        public bool isListView = false;
        public MyControl_ListView   myListView = null;

        public bool isFormsLabel = false;
        public MyControl_Label myLabel = null;
        public bool isPenOnlyButton = false;
        public bool isFormsTextBox = false;
        public bool isExecuteOnDown = false;

        public bool __isFormsButton = false;
        public MyControl_Button myButton = null;
        public bool isEditorPage = false;

        public bool hasBorder = false;

        public MyView_Stk ___myVS = null;

        public bool isExpand_h  = false;
        public bool isExpand_w  = false;

        public MyControl_Panel __myPanel = null;

        MyColor ___myBackColor_2  = null;

        public int __fontSize = 0;

        public bool isTT_GrayedOut = false;

        /// <summary>
        /// Setting the color stores it and pushes it recursively to every view in the stack, so the
        /// whole content recolors at once.
        /// </summary>
        public MyColor myTextColor
        {
            get
            {
                return ___myTextColor;
            }
            set
            {
                ___myTextColor = value;
                myVS?.setFontColor_recurse("", value);
            }
        }

        public bool readContents = false;

        private MyColor ___myTextColor = null;
        private MyColor ___myBackColor = null;


        /// <summary>
        /// Reads the first tooltip row, or "" when there are no tooltips. The setter writes the
        /// first row and logs the first two, so it expects an array already holding at least two
        /// entries.
        /// </summary>
        public string myToolTip
        {
            get
            {
                if (myToolTips != null)
                    return myToolTips[0];
                else
                    return "";
            }
            set
            {
                myToolTips[0] = value;
                string say;
                say = string.Format( "myToolTips[0] --- [1]:    {0}  ----  {1}  ", myToolTips[0], myToolTips[1]);
                MyDebug.DPrint_whereFrom(say);
            }
        }

        public void setMyToolTips(string[] tips)
        {
            myToolTips = tips;
        }

        /// <summary>
        /// Overwrites the first four rows in place, so the existing array must hold at least four
        /// entries.
        /// </summary>
        public void setMyToolTips(string row1 = "", string row2 = "", string row3 = "", string row4 = "")
        {
            myToolTips[0] = row1;
            myToolTips[1] = row2;
            myToolTips[2] = row3;
            myToolTips[3] = row4;
        }

        /// <summary>
        /// Setting the size stores it, applies it to every child of the view stack and recalculates
        /// the layout. Without a stack only the field changes.
        /// </summary>
        public int fontSize
        {
            get { return __fontSize; }
            set
            {
                __fontSize = value;
                myVS?.SetChildren_FontSize("setting fontSize: ", value);
                myVS?.CalcSizeLayout("setting fontSize: ", eDebug.Turn_Off, false, false, false, false, false, "fontSize", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Forms.cs", 2428);
            }
        }

        static public int moveResize_Counter    = 0;
        //====================================
        public void refreshMeTracking(string indent, string refTaskName)
        {
            if ( ! APP.Debug_Refresh)
                return;

            ++refreshCnt;
            refreshCnt %= 1000;

            if (myVS != null)
            {
                string say;
                say = string.Format("{0} RefreshMeTracking:  {1} =========================================== ", indent, NamedPtr);
                MyDebug.DPrint_whereFrom(say, MyDebug.kDeepStack);
            }
            else
            {
                string say;
                say = string.Format("{0} RefreshMeTracking:  {1}  myVS is null =========================================== ", indent, NamedPtr);
                MyDebug.DPrint_whereFrom(say, MyDebug.kDeepStack);
            }
        }

        //====================================
        static public object lastHoverControl;
        static public bool HoverTouchTimer_Triggered = false;
        static public int times_drawn = 0;

        public void touchMe(string indent)
        {
        }
        /// <summary>
        /// Moves the control to its current rectangle and then refits its view stack to that size.
        /// Each call tags the indent with a shared counter, for example "mRz[7]", so nested calls
        /// can be told apart in logs.
        /// </summary>
        public void moveResize(string indent = "", bool noRecalc = false, bool debug_this = false)
        {
            debug_this = (debug_this || APP.Debug_ShowSize_Forms);

            indent = "mRz" + "[" + moveResize_Counter++ + "]" + indent;

            if (debug_this)
            {
                string say;
                say = string.Format("{0} {1}    moveResize Enter =======>", indent, NamedPtr_rect );
                MyDebug.DPrint_whereFrom(say, MyDebug.kDeepStack);
            }

            var rect                = myRect;
            MyForms.moveResizeControl(indent, this, rect);

            if (debug_this)
            {
                string say;
                say = string.Format("{0} {1}    {2}", indent, rect.ToString(), NamedPtr_rect );
                MyDebug.DPrint(say);
            }

            if (myVS != null)
            {
                if (debug_this)
                {
                    string say;
                    say = string.Format("{0} myVS BM: {1}    ", indent, myVS.myControl_BitMap?.NamedPtr_rect);
                    MyDebug.DPrint(say);
                }

                if (debug_this)
                {
                    string say;
                    say = string.Format("{0} myVS:    {1}    ", indent, myVS.namedPtr_rect);
                    MyDebug.DPrint(say);
                }

                // Skipped when noRecalc is set and for list views, which keep their own sizing.
                // Temporary fixed sizes on children are cleared first so the new stack size is not
                // held back by old ones.
                if (!noRecalc && !isListView)
                {
                    myVS.ClrChildren_fixedTemp(indent);
                    myVS.Set_fixed_Size(indent, new MySize(rect.ToSize()));

                    // For non-buttons, or for buttons whose stack ended up with no size or a zero
                    // width or height, a leading system image is stretched to the full rectangle.
                    // For example, a 40x40 icon control gets a 40x40 image.
                    if (!isFormsButton || myVS._fixed_Size == null || myVS._fixed_Size.W == 0 || myVS._fixed_Size.H == 0)
                    {
                        if (myVS.ChildFirst() is MySystemImage syc)
                        {
                            myVS.ChildFirst().Set_fixed_Size(indent, new MySize(rect.ToSize()));
                        }
                    }

                        myVS.CalcSizeLayout_NoThreadChk(indent, eDebug.Turn_Off, false, "moveResize", @"/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Forms.cs");
                }
            }
        }

        public bool isFormsButton
        {
            get => __isFormsButton;
            set => __isFormsButton = value;
        }

        //========================================
        //========================================
        public void printVS_Null_msg()
        {
            string say1;
            say1  = MyDebug.DPrint_eyeCatcher( Global.sprintf("{0} failed attempt to set border with VS==Null", NamedPtr) );
            MyDebug.DoAssert(false, say1);
        }
        /// <summary>
        /// Each border setter ORs one side flag with the line type and clears the other three
        /// border slots. Without a view stack these setters do nothing and raise no assertion.
        /// </summary>
        public void setBorder_Top(eBorderType type = eBorderType.Thin)
        {
            myVS?.setBorderType(eBorderType.Top | type, eBorderType.none, eBorderType.none, eBorderType.none);
        }

        public void setBorder_Bottom(eBorderType type = eBorderType.Thin)
        {
            myVS?.setBorderType(eBorderType.Bottom | type, eBorderType.none, eBorderType.none, eBorderType.none);
        }

        public void setBorder_TopBot(eBorderType type = eBorderType.Thin)
        {
            myVS?.setBorderType(eBorderType.TopBottom | type, eBorderType.none, eBorderType.none, eBorderType.none);
        }

        public void setBorder_Left(eBorderType type = eBorderType.Thin)
        {
            myVS?.setBorderType(eBorderType.Left | type, eBorderType.none, eBorderType.none, eBorderType.none);
        }

        public void setBorder_Right(eBorderType type = eBorderType.Thin)
        {
            myVS?.setBorderType(eBorderType.Right | type, eBorderType.none, eBorderType.none, eBorderType.none);
        }

        public void setBorder_All(eBorderType type = eBorderType.Thin)
        {
            myVS?.setBorderType(eBorderType.All | type, eBorderType.none, eBorderType.none, eBorderType.none);
        }

        /// <summary>
        /// Removes every border; unlike the single-side setters, a missing stack is reported
        /// through printVS_Null_msg.
        /// </summary>
        public void clrBorder()
        {
            myVS?.setBorderType(eBorderType.none, eBorderType.none, eBorderType.none, eBorderType.none);
            if (myVS == null)
                printVS_Null_msg();
        }

        /// <summary>
        /// Marks the control active by drawing all four sides plus the middle border; a missing
        /// stack is reported.
        /// </summary>
        public void setActive()
        {
            myVS?.setBorderType(eBorderType.Top | eBorderType.Bottom | eBorderType.Left | eBorderType.Right | eBorderType.Mid, eBorderType.none, eBorderType.none, eBorderType.none);
            if (myVS == null)
                printVS_Null_msg();
        }

        public void clrActive()
        {
            myVS?.setBorderType(eBorderType.none, eBorderType.none, eBorderType.none, eBorderType.none);
            if (myVS == null)
                printVS_Null_msg();
        }

        public MyView_Stk getMyVS()
        {
            return myVS;
        }

        public MyView_Stk myVS
        {
            get { return ___myVS;}
        }
        /// <summary>
        /// Installs a new view stack. When an old stack exists, its alignment, background colors,
        /// border color, width and type, scroll offset and scale are copied onto the new one first,
        /// so replacing the stack keeps the look. Passing null detaches the old stack and stops
        /// there.
        /// </summary>
        public void setMyVS(string indent, MyView_Stk theVS, MyFormType theForm, eDebug debug_this = eDebug.Turn_Off, bool skipCalc = false)
        {
            if (debug_this == eDebug.Turn_On)
            {
                string say;
                say = string.Format("{0}{1}    {2} ", indent,
                    Dynamics.NamedPtr(theVS),
                    theForm?.Name );
                MyDebug.DPrint_whereFrom(say);
            }

            if (theVS != null)
            {
                if (___myVS != null)
                {
                    theVS.myHorzAlign           = ___myVS.myHorzAlign;
                    theVS.myVertAlign           = ___myVS.myVertAlign;
                    theVS._myBackgroundColor     = ___myVS._myBackgroundColor;
                    theVS._myBackgroundColor_2   = ___myVS._myBackgroundColor_2;
                    theVS._myBorderColor         = ___myVS._myBorderColor;
                    theVS._myBorderLineWidth     = ___myVS._myBorderLineWidth;
                    theVS.setBorderType(___myVS._myBorderType, eBorderType.none, eBorderType.none, eBorderType.none);
                }

                if (debug_this == eDebug.Turn_On)
                {
                    string say;
                    say = string.Format("{0}set color in new vs: {1}  to {2}   from old vs   {3} ", indent,
                        Dynamics.NamedPtr(theVS),
                        theVS._myBackgroundColor == null ? "null" : theVS._myBackgroundColor.ToString(),
                        Dynamics.NamedPtr(___myVS));
                    MyDebug.DPrint(say);
                }

                if (___myVS != null)
                {
                    theVS.setScrollBy(indent,  ___myVS.myScrollBy );
                    theVS.myViewScaleFactor     = ___myVS.myViewScaleFactor;
                }
            }

            ___myVS  = theVS;

            if (___myVS == null)
                return;

            // The new stack is linked to its form and back to this control. Button and label font
            // sizes, and a full border when hasBorder is set, are then re-applied, because a
            // freshly built stack does not carry them.
            ___myVS._myForm         = theForm;
            ___myVS.myControl_BitMap    = this;

            if (isFormsButton == true)
                ___myVS.SetChildren_FontSize(indent, myButton.fontSize);

            if (isFormsLabel == true)
                ___myVS.SetChildren_FontSize(indent, myLabel.fontSize);

            if (hasBorder)
                ___myVS.setBorderType(eBorderType.All, eBorderType.Mid);

            // Layout is recalculated unless the caller sets skipCalc.
            if (!skipCalc)
                ___myVS.CalcSizeLayout_NoThreadChk(indent, debug_this, false, "setMyVS", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Forms.cs");

            // Expanding controls fill their panel along the chosen axis: origin 0 and the panel's
            // extent. For example, with isExpand_w and a 400-wide panel, the rectangle becomes x
            // 0, width 400, with y and height unchanged.
            if (isExpand_w | isExpand_h)
            {
                var origX   = myX;
                var origY   = myY;

                var newW    = myW;
                var newH    = myH;
                if (isExpand_w)
                {
                    origX   = 0;
                    newW = myPanel.myW;
                }
                if (isExpand_h)
                {
                    origY   = 0;
                    newH = myPanel.myH;
                }
                ___myVS.myControl_BitMap.myRect = new MyRectangle(origX, origY, newW, newH);
            }
        }

        public AppKit.NSGestureRecognizer gest;
    }

    //================================================================================
    //================================================================================
    }
}
