/*
 * Sets up a form that lists users and offers buttons to add, save, enable, sync, delete and paste
 * users, along with a help page describing groups and users. Controls are never held in fields:
 * each accessor looks the control up through getInstance on every call, so the properties below
 * always return whatever instance is currently registered. The expected order is as follows.
 * FixLayoutOrder styles the buttons, builds the header and shows a "Please Wait" message. InitDiag
 * then creates the user list, sets the navigation order, reloads the users and turns the message
 * off. Until InitDiag has run, _myUser_List is unset, so the methods that touch it guard with null
 * checks.
 */
using System.Collections.Generic;
using System.Linq;
using TMA_Cloud;
using DebugStuff;
namespace EqE_App
{
    using static DebugStuff.Global;
    using static MyForms;
    using static xCloud;
    using static CloudML;
    using static Dynamics;


    partial class MyForms
    {
        public partial class Form_Register : MyFormType
        {
           /// <summary>
           /// Each private accessor resolves its control from the registry using the form name, the
           /// calling method's name from __METHOD__() and ___inst. It then casts the result to the
           /// expected control type. A registered object of another type makes the explicit cast
           /// throw InvalidCastException, while a null result is returned as null.
           /// </summary>
           private static MyControl_Panel nonKeyboardPnlBrdr() { return (MyControl_Panel)getInstance("Form_Register", __METHOD__(), ___inst); }

            private static MyControl_Panel nonKeyboardPnl() { return (MyControl_Panel)getInstance("Form_Register", __METHOD__(), ___inst); }
            private static MyControl_Button touchBehaviorBut() { return (MyControl_Button)getInstance("Form_Register", __METHOD__(), ___inst); }
            private    static MyControl_Button    pasteClipboard() { return (MyControl_Button)getInstance("Form_Register", __METHOD__(), ___inst); }
        private static MyControl_Panel addUserPnl() { return (MyControl_Panel)getInstance("Form_Register", __METHOD__(), ___inst); }
            private    static MyControl_Button    delAllBut() { return (MyControl_Button)getInstance("Form_Register", __METHOD__(), ___inst); }
            private static MyControl_Panel labelPnl() { return (MyControl_Panel)getInstance("Form_Register", __METHOD__(), ___inst); }
            private static MyControl_Label label_2() { return (MyControl_Label)getInstance("Form_Register", __METHOD__(), ___inst); }
            private static MyControl_Label label_1() { return (MyControl_Label)getInstance("Form_Register", __METHOD__(), ___inst); }
            private    static MyControl_Button    syncUsersBut() { return (MyControl_Button)getInstance("Form_Register", __METHOD__(), ___inst); }
            private    static MyControl_Button    filesBut() { return (MyControl_Button)getInstance("Form_Register", __METHOD__(), ___inst); }
            private    static MyControl_Button    shareFilesBut() { return (MyControl_Button)getInstance("Form_Register", __METHOD__(), ___inst); }
            private    static MyControl_Button    enableBut() { return (MyControl_Button)getInstance("Form_Register", __METHOD__(), ___inst); }

        private static MyControl_Label userLbl() { return (MyControl_Label)getInstance("Form_Register", __METHOD__(), ___inst); }

    #region generated code
            #region newGetPtrFuncts
            /// <summary>
            /// These overrides call getInstance with only the method name and ___inst, without the
            /// form name, unlike the private accessors above; the base class reaches the shared
            /// controls through them.
            /// </summary>
            public override MyControl_Panel mainPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel headerPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button backBut() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button forwardBut() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button iconBut() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button connectedBut() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button helpBut() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button tipsBut() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel contentPnlBrdr() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel contentPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel keyboardPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_BitMap keyboardPB() { return (MyControl_BitMap)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel draggablePnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel draggableInnerPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Label draggableMsgLbl_1() { return (MyControl_Label)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Label draggableMsgLbl_2() { return (MyControl_Label)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel diagPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel diagInnerPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Label diagMsgLbl_1() { return (MyControl_Label)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel helpPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel helpBorderPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel helpInnerPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button helpContentsBut() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel msgPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel msgBorderPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel msgInnerPnl() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Panel msgIcon() { return (MyControl_Panel)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Label msgLbl_5() { return (MyControl_Label)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Label msgLbl_4() { return (MyControl_Label)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Label msgLbl_3() { return (MyControl_Label)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Label msgLbl_2() { return (MyControl_Label)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Label msgLbl_1() { return (MyControl_Label)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgCancelBut() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgOKBut() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgBut_1() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgBut_2() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgBut_3() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgBut_4() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgBut_5() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgBut_6() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgBut_7() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgBut_8() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgCustomBut_0() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgCustomBut_1() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgCustomBut_2() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgCustomBut_3() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgCustomBut_4() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            public override MyControl_Button msgCustomBut_5() { return (MyControl_Button)getInstance(__METHOD__(), ___inst); }
            #endregion
            /// <summary>
            /// Returns the stored __xml_str__ string unchanged to whichever caller asks for it.
            /// </summary>
            public override string getXmlStr()
            {
                return __xml_str__;
            }


            #endregion
            //===================
            //===================
            public override void drdBackButtonPress(string indent)
            {
                // A back-button press is sent through the same handler as a click on backBut, so
                // both paths behave the same.
                BT_Clk__backBut(indent);
            }

            public override void clearListSelections(string indent)
            {
                // _myUser_List is assigned only in InitDiag, so before that this call is skipped
                // by the null-conditional rather than throwing.
                _myUser_List?.clearSelection(indent);

            }

            public override void OnFormClose(string indent)
            {
                // Empties the user text box on close, so a reopened form starts with a blank
                // entry; when the box cannot be resolved, the check skips the step.
                if (_myUser_UserTB != null)
                {
                    _myUser_UserTB.myText = "";
                }
            }

            public override void OnFormOpen(string indent)
            {
            // Logs the indent followed by the form's named pointer, then lets
            // setupWhichListButtons decide the list buttons every time the form opens.
            MyDebug.DPrint(sprintf("{0}{1}", indent, NamedPtr));

                setupWhichListButtons(indent);
            }
            public override void futureMethod_0(string indent)
            {
            }

            /// <summary>
            /// Hands the base class the hamburger button resolved by hamburgerBut(), the same one
            /// FixLayoutOrder adds to the header.
            /// </summary>
            public override MyForms.MyControl_Button get_myHamburgerBut() { return hamburgerBut(); }

        /// <summary>
        /// A single selection in the list triggers nothing here; only a double-click, wired in
        /// InitDiag, reaches this form's code.
        /// </summary>
        public override void doOnSelected(string indent, MyControl_ListView list, int row) //List_Selection
        {
        }

        #region list stuff
        /// <summary>
        /// Each property below is a thin wrapper whose getter calls the matching accessor again, so
        /// it performs a fresh registry lookup on every use.
        /// </summary>
        public static MyControl_Button  _myFilesBut { get { return filesBut(); } }
        public static MyControl_Button _myShareFilesBut { get { return shareFilesBut(); } }

        public static MyControl_Button _myHomeBut { get { return homeBut(); } }
        public static MyControl_Button _myOpenPickerBut { get { return openPickerBut(); } }


        private static MyControl_Panel _myAddUserPnl { get { return addUserPnl(); } }

        public static MyControl_Button _myRldBut { get { return RldBut(); } }
        public static MyControl_Button _mySyncUsersBut { get { return syncUsersBut(); } }
        public static MyControl_Button _myUser_DelAllBut { get { return delAllBut(); } }

        static MyControl_Label _myUserLbl { get { return userLbl(); } }
        public static MyControl_TextBox _myUser_UserTB { get { return User_UserTB(); } }

            public static MyControl_Button _myUser_SaveBut { get { return User_SaveBut(); } }

        public static MyControl_Button _myPasteClipboard { get { return pasteClipboard(); } }
        public static MyControl_Button _myEnableUserBut
        {
            get { return enableBut(); }
        }

         static MyControl_Panel _myLabelPnl { get { return labelPnl(); } }
        static MyControl_Label _myLabel_1 { get { return label_1(); } }
        static MyControl_Label _myLabel_2 { get { return label_2(); } }

        private static MyControl_Panel _myUser_ListPnl { get { return User_ListPnl(); } }
        private static MyControl_Panel _myNonKeyboardPnlBrdr { get { return nonKeyboardPnlBrdr(); } }
        private static MyControl_Panel _myNonKeyboardPnl { get { return nonKeyboardPnl(); } }



        #endregion
        /// <summary>
        /// Double-click handler attached to the user list in InitDiag. It only logs the chosen row
        /// and does not change any state.
        /// </summary>
        public void Usr_List_DoubleClick(MyControl_ListView theList)
        {
            string indent = "Usr-DblClk: ";
            // Takes the list's selected row and casts that row's object to MyGroupContact. An
            // object of another type makes the cast throw, and a null object just skips the log
            // line.
            int rowToLoad = theList.List_SelectedRow;
            MyGroupContact contact = (MyGroupContact)theList.getObjAryAtRow(rowToLoad);
            if (contact != null)
            {
                MyDebug.DPrint(sprintf("{0} list: {1}         row: {2}     '{3}'", indent, Dynamics.NamedPtr(theList.myForm), rowToLoad, contact.ToString()));
            }
        }




        public override void DumpMe(string indent)
        {
            // Prints a dump of this form through DumpForm, the same call that ends InitDiag.
            DumpForm(indent, this);
        }

        //--------------------------
        public override void refreshMe(string indent = "")
        {
            // Logs the form name, then refreshes the base form through _this_, the list panel and
            // the list, in that order. Each step is guarded by ?., so it is skipped when its
            // target is null.
            MyDebug.DPrint(sprintf("{0}{1} ", indent, Name));
            _this_?.baseMyRefresh(indent);


            // The string and number arguments are passed to refreshMe_BM as given, alongside the
            // indent.
            _myUser_ListPnl?.refreshMe_BM(indent,"refreshMe", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Register.cs", 191);
            _myUser_List?.refreshMe_BM(indent,"refreshMe", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Register.cs", 192);


        }
        //--------------------------

  
    
  
        //
        //=================== form override methods =======================
        //
        public override void getExtraHelpStk(string indent, MyLinkedList<HelpInfo> help_list)
        {
            // The standard help entries go in first, and every entry below is appended after them
            // in the order written.
            setupExtraHelp_Standard(indent, help_list);

            // btnBlank is passed as true only for the two section header lines; every other item
            // passes false.
            bool btnBlank = true;



            // The first header line carries a null entity, while the second one further down uses
            // Entity.Space.
            ML.EntityPair ent = null;
            makeHelpItem(indent, help_list, ent, "---------------- Group Page ------------- ", btnBlank, null);


            ent = Entity.Space;
            makeHelpItem(indent, help_list, ent, "The Group page is used to create Groups. Each user in a Group will automatically have a Blue read-only folder available in the TMA-Picker with the  Group name format: nickname:group_name", false, null);

            ent = Entity.Plus;
            makeHelpItem(indent, help_list, ent, "Creates a new Group. ", false, null);

            ent = Entity.Save;
            makeHelpItem(indent, help_list, ent, "Saves/modifies the selected group.  Can change the Group Name " +
                " Can to or from a Shared Group." +

                "    Any changes will be reflected the next time users login.  ", false, null);

            ent = Entity.DeleteItem;
            makeHelpItem(indent, help_list, ent, "Deletes the selected Group. Note: this cannot be undone.", false, null);

            ent = Entity.Reload;
            makeHelpItem(indent, help_list, ent, "Reloads the selected group's users", false, null);

            ent = Entity.ChkBoxUnChecked;
            makeHelpItem(indent, help_list, ent, kTT_ShareFiles, false, null);

            ent = Entity.EditReq;
            makeHelpItem(indent, help_list, ent, kTT_EditReq, false, null);

            ent = Entity.B_icon_circle;
            makeHelpItem(indent, help_list, ent, "The Icon or photo of the user which currently has access will be displayed " +
                " in the files's grab-bar " +
                " If monitoring a file with another editor, changes will be " +
                " refreshed in real time so it is possible for teachers/tutors/others " +
                " to watch and help students in real time"
               , false, null);

            // ent stays Entity.Space for three calls: the User Page header and both user-name
            // texts, the second of which adds the save behaviour to kTT_UserName2.
            ent = Entity.Space;
              makeHelpItem(indent, help_list, ent, "---------------- User Page ------------- ", btnBlank, null);
            makeHelpItem(indent, help_list, ent, kTT_UserName1, false, null);
           makeHelpItem(indent, help_list, ent, kTT_UserName2 + " On save, all the users will be added to the Group.  The users need not be valid here. If a user isn't created yet, TMA will create the user " +
                " with password of 'pass' and mark it not-validated. The first login attempt will " +
               " with a message that validation is required. "
              , false, null);

            ent = Entity.Save;
            makeHelpItem(indent, help_list, ent, "Saves/Modified selected User. ", false, null);

            ent = Entity.DeleteItem;
            makeHelpItem(indent, help_list, ent, "Deletes the selected User. Note: this cannot be undone. ", false, null);

            ent = Entity.ChkBoxUnChecked;
            // Entity.ChkBoxUnChecked is used twice on this page, once with kTT_ShareFiles and here
            // for the edit privilege text.
            makeHelpItem(indent, help_list, ent, "Allow Edit: Setting this and save/create will give the selected user edit privileges to the " +
                "selected Group's folder ", false, null);

        }
        //----------- FixLayoutOrder -----------
        public override void FixLayoutOrder(string indent)
        {

           // Each button gets the form's colors and then a thin right border. The first argument
           // combines flags with bitwise OR, and the other three border arguments are none.
           setupFormButtonColors(_myPasteClipboard);
            _myPasteClipboard.myVS.setBorderType(eBorderType.Right|eBorderType.Thin, eBorderType.none, eBorderType.none, eBorderType.none);

            setupFormButtonColors(_mySyncUsersBut);
            _mySyncUsersBut.myVS.setBorderType(eBorderType.Right|eBorderType.Thin, eBorderType.none, eBorderType.none, eBorderType.none);


            setupFormButtonColors(_myUser_DelAllBut);
            _myUser_DelAllBut.myVS.setBorderType(eBorderType.Right | eBorderType.Thin, eBorderType.none, eBorderType.none, eBorderType.none);






            setupFormButtonColors(_myUser_SaveBut);
            _myUser_SaveBut.myVS.setBorderType(eBorderType.Right | eBorderType.Thin, eBorderType.none, eBorderType.none, eBorderType.none);

            setupFormButtonColors(_myEnableUserBut);
            _myEnableUserBut.myVS.setBorderType(eBorderType.Right | eBorderType.Thin, eBorderType.none, eBorderType.none, eBorderType.none);


            setupFormButtonColors(_myRldBut);
            // The reload button alone gets both a left and a right border, so it is edged on both
            // sides.
            _myRldBut.myVS.setBorderType(eBorderType.Left| eBorderType.Right | eBorderType.Thin, eBorderType.none, eBorderType.none, eBorderType.none);

            // The share and files buttons get the form colors but no border call here.
            setupFormButtonColors(_myShareFilesBut);
                setupFormButtonColors(_myFilesBut);


            // These back colors are assigned after every setupFormButtonColors call, so if those
            // calls set a back color, this value replaces it. Each button uses the content panel
            // color minus the adjustment constant.
            _myUser_SaveBut.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;
            _myPasteClipboard.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;
            _myEnableUserBut.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;

    _myShareFilesBut.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;
            _myFilesBut.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;
            _mySyncUsersBut.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;
            _myUser_DelAllBut.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;
            _myRldBut.myBackColor = SysConst.kContentPnl_BackColor - SysConst.kMac_Adjust_BackColor;

            // Header buttons are added in this order: hamburger, keyboard, then the file picker
            // (only when not on a phone), share files and files.
            addButtonToHeader(indent, hamburgerBut(), kTT_Hamburger);
            addButtonToHeader(indent, keyboardBut(), kTT_Keyboard);



            // homeBut is hidden on every device. A phone also hides the picker button and never
            // adds it to the header, while other devices add it with a tooltip.
            if (!APP.isPhone)
            {
                homeBut().setVisible(indent, false);
                addButtonToHeader(indent, _myOpenPickerBut, kTT_FilePicker, onToolTip_state);


            }
            else {
                homeBut().setVisible(indent, false);
                openPickerBut().setVisible(indent, false);
            }

            addButtonToHeader(indent, _myShareFilesBut, null, onToolTip_state);
            addButtonToHeader(indent, _myFilesBut, null, onToolTip_state);

            if (!APP.isPhone)
            {
                // On devices other than phones, the share and files buttons get width multipliers
                // of 4 and 6; on phones the multipliers are left untouched.
                _myShareFilesBut.DrdKludge_Width_Multiplier = 4;
                _myFilesBut.DrdKludge_Width_Multiplier = 6;

            }


            // The touch behaviour button is hidden on every device.
            touchBehaviorBut().setVisible(indent, false);


            // The forward button is stored as _myNextBut, so forward navigation uses forwardBut().
            _myNextBut = forwardBut();

            // Runs before the lines below that use _myKeyboardPnl and _myKeyboardPB, and before
            // the non-keyboard panels are colored.
            loadCommonControlPtrs(indent, null, true);
            _myNonKeyboardPnlBrdr.myBackColor = SysConst.kContentPnl_BorderColor;
            _myNonKeyboardPnl.myBackColor = SysConst.kContentPnl_BackColor;
            _myKeyboardPnl.setNamedPtr_extra("KeyboardPanel");
            // When APP.isDrd is true, the keyboard panel and its bitmap get fixed rectangles at
            // the origin: 2500 by 2500 and 3500 by 3500.
            if (APP.isDrd)
            {
                _myKeyboardPnl.myRect = new MyRectangle(0d, 0d, 2500d, 2500d);
                _myKeyboardPB.myRect = new MyRectangle(0d, 0d, 3500d, 3500d);
            }

            // The message stays visible until InitDiag calls TurnMsg_Off, after the user list has
            // been reloaded.
            TurnMsg_On(indent, "Please Wait", "Loading User List....", false);
        }
        //-------------------------
        public override void doConnected(string indent, bool connected)
        {
            // Connection changes are handled entirely by doConnectedBase.
            doConnectedBase(indent, connected);
        }

        public override bool HasForcedLayout(out bool forceToPortrait, out bool forceToLandscape)
        {
            // Uses the default portrait and landscape rules, filling both out parameters and
            // returning the default's result.
            return defaultForcedLayout(out forceToPortrait, out forceToLandscape);
        }


        public override void InitDiag(string indent)
        {
            // outer_this holds _this_ so the double-click handler and the closing TurnMsg_Off both
            // go through that instance.
            var outer_this = _this_;
            // Form sizes are calculated before the list is placed in its panel.
            CalcFormSizes(indent);

            // Creates the list inside its panel. This assignment is what makes _myUser_List
            // non-null for clearListSelections and refreshMe.
            _myUser_List = _myUser_ListPnl.putList_etc_InPanel(indent, null);
            _myUser_List.setDoubleClick(outer_this.Usr_List_DoubleClick);








            // The help button is hidden on this form.
            helpBut().setVisible(indent, false);




            // The navigation list is cleared and then filled with three controls in this order:
            // user text box, save button, user list.
            Nav_controlList.Clear(indent);


            Nav_controlList.Add(_myUser_UserTB);
            Nav_controlList.Add(_myUser_SaveBut);
            Nav_controlList.Add(_myUser_List);


            // Reloads the users first, then applies the current connection state from
            // isConnected_User. Only after that does it remove the "Please Wait" message set in
            // FixLayoutOrder and dump the form.
            cldReload_UserList(indent);

            doConnected(indent, isConnected_User(null));
            outer_this.TurnMsg_Off(indent);

            DumpForm(indent, this);

        }


    }  //end Form_Register


    }
}
