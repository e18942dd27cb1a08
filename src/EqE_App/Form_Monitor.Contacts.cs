/*
 * Lays out the monitor form's status area and routes its clicks and keys. CalcFormSizes nests an
 * inner panel in a bordered panel and stacks a status button and up to ten VM labels down it, one
 * row each. String click names go to static handlers, which act through the shared _this_
 * instance. A double-click on a contact row reads the row's stored object, records the thread, and
 * queues to-dos that open the chat form and close this one. The Form_Chat part holds static
 * control references that the same double-click code reads when isContactForm is false, plus its
 * lazily built single instance.
 */
using System;
using System.Collections.Generic;
using DebugStuff;
using EqE_App;
using TMA_Cloud;
using static DebugStuff.Global;
using static EqE_App.MyForms;
using static EqE_App.SysConst;
using Toe = EqE_App.APP.eToDo;
namespace EqE_App;

public partial class MyForms
{
	public partial class Form_Monitor : MyFormType
	{
    #region local

    #region SECTION 020: LOCAL PROPERTIES	//–––––––––––––––

		/// <summary>
		/// Hands the form's hamburger button to code that works through the base type, by calling
		/// the hamburgerBut accessor.
		/// </summary>
		public override MyControl_Button get_myHamburgerBut( )
		{
			return hamburgerBut ( );
		}
		
		
		//	=======================
	    public override void doOnSelected( String indent , MyControl_ListView list , Int32 row )
	    {

	    }
	    
		//	=======================
		//	=======================

		
		public static MyControl_ListView getContactList( )
		{
			// Each call asks the contactList accessor again, so no reference is held by this
			// method.
			return contactList ( );
		}
		
		/// <summary>
		/// Like the properties below, each read calls its accessor again; no field here stores the
		/// control.
		/// </summary>
		public static MyControl_Panel _myServerPnl_Brdr
		{
			get
			{
				return ServerPnl_Brdr ( );
			}
		}


		public static MyControl_Panel _myServerPnl
		{
			get
			{
				return ServerPnl ( );
			}
		}

		/// <summary>
		/// _myVm_1 to _myVm_10 are the label rows that CalcFormSizes stacks under the status
		/// button, each one button height tall.
		/// </summary>
		public static MyControl_Label _myVm_1
		{
			get
			{
				return vmLbl_1 ( );
			}
		}

		public static MyControl_Label _myVm_2
		{
			get
			{
				return vmLbl_2 ( );
			}
		}
		public static MyControl_Label _myVm_3
		{
			get
			{
				return vmLbl_3 ( );
			}
		}
		public static MyControl_Label _myVm_4
		{
			get
			{
				return vmLbl_4 ( );
			}
		}
		public static MyControl_Label _myVm_5
		{
			get
			{
				return vmLbl_5 ( );
			}
		}
		public static MyControl_Label _myVm_6
		{
			get
			{
				return vmLbl_6 ( );
			}
		}
		public static MyControl_Label _myVm_7
		{
			get
			{
				return vmLbl_7 ( );
			}
		}
		public static MyControl_Label _myVm_8
		{
			get
			{
				return vmLbl_8 ( );
			}
		}
		public static MyControl_Label _myVm_9
		{
			get
			{
				return vmLbl_9 ( );
			}
		}
		public static MyControl_Label _myVm_10
		{
			get
			{
				return vmLbl_10 ( );
			}
		}
		/// <summary>
		/// Clicking this button runs BT_Clk__statusBut, which calls getServerStates.
		/// </summary>
		public static MyControl_Button _myStatusBut
		{
			get
			{
				return statusBut ( );
			}
		}
		/// <summary>
		/// Both spare buttons get form button colours in CalcFormSizes and are then hidden.
		/// </summary>
		public static MyControl_Button _mySpareBut2
		{
			get
			{
				return spareBut2 ( );
			}
		}
		public static MyControl_Button _mySpareBut1
		{
			get
			{
				return spareBut1 ( );
			}
		}

    //	=======================
    #endregion SECTION 020
    //	=======================
    //	=======================

    #region SECTION 030: LOCAL DumpIt CalFormSz DoEvents	//–––––––––––––––

    public override void DumpMe(String indent)
    {
	    DumpForm ( indent , this );
	}
    
//	=======================

	public override void refreshMe(string indent="")
    {
		// Each step uses ?. so a part that has not been built yet is skipped instead of throwing.
		MyDebug.DPrint ( $"{indent}{Name} " );
		_this_?.baseMyRefresh ( indent );
		_myContentPnl?.refreshMe_BM ( indent );
		_myContactList?.refreshMe_BM ( indent);
	}

	public override void FixLayoutOrder(string indent)
	{
		// Puts the four header buttons in this order; only the contacts button gets the
		// kTT_Contacts text. Control pointers load after that, and the "Please Wait" message is
		// shown last.
		DebugStuff.MyDebug.DPrint(
			$"{indent}{NamedPtr}    {_this_.NamedPtr_rect ( )}");
		
		addButtonToHeader ( indent , hamburgerBut ( ) );
		addButtonToHeader ( indent , openPickerBut ( ) );
		addButtonToHeader ( indent , contactsBut ( ) , kTT_Contacts , null );
		addButtonToHeader ( indent , homeBut ( ) );

		loadCommonControlPtrs ( indent);
		DumpForm ( indent + "Contacts loaded: " , this );
		TurnMsg_On ( indent , "Please Wait" , "Loading....." );

	}
		

	//	=======================
    
    public override void doConnected(String indent, Boolean connected )
	{
		// Connection handling is left wholly to the shared base routine.
		doConnectedBase ( indent, connected );
	}

	//	=======================
	public override Boolean HasForcedLayout(out Boolean forceToPortrait, out Boolean forceToLandscape)
	{
		// The form takes the default forced-orientation answer and passes both out flags through
		// unchanged.
		return defaultForcedLayout ( out forceToPortrait, out forceToLandscape );
	}
		
	//	=======================


    public override void InitDiag(String indent)
    {
	    // Touch-behaviour and keyboard controls are hidden before CalcFormSizes lays out the rest,
	    // then the form is told the current user connection state.
	    DebugStuff.MyDebug.DPrint(
		    $"{indent}{NamedPtr}    {_this_.NamedPtr_rect ( )}");

		    touchBehaviorBut ( ).setVisible ( indent , false );
		    keyboardPB ( ).setVisible ( indent , false );

						keyboardPnl ( ).setVisible ( indent , false);

					CalcFormSizes ( indent );

		
		DumpForm ( indent , this );
		// xCloud.isConnected_User is asked with null and its result goes straight to doConnected.
		doConnected ( indent , xCloud.isConnected_User (null) );

    }
    
    public override void CalcFormSizes(String indent , Int32 y_offset = 0)
    {
	    // Message and header panels are set up first, because the sizes below read
	    // _myContentPnlBrdr and _myMainPnl.
	    SetupMsgAndHdrPnls ( indent );

	    //===
	    //=== 01: calc (w,h) of  part
	    Int32 labelH = kForms_ButtonH;

	    Int32 x , y , w , h;
	    x = kPanelMargin_X;
	    y = kPanelMargin_Y;
	    w = (_myMainPnl.myW - kPanelMargin_X * 3) / 3;

	    //===
	    //=== 02:  do all the init
	    _myGroupsPnl = groupsPnl ( );
	    // These group and contact panels are fetched only so they can be hidden near the end of
	    // this method.
	    _myGroupsListPnl = groupsListPnl ( );

	    _myContactsPnl = contactsPnl ( );
	    _myContactListPnl = contactsListPnl ( );

	    x = kForms_Border_W;
	    y = kForms_Border_W;
	    // Width is the border panel less one border on each side, capped at kFormPnl_W. With a
	    // 500-wide border panel and a border of 5, w is 490, or kFormPnl_W if that is smaller.
	    w = _myContentPnlBrdr.myW - kForms_Border_W * 2;
	    if ( w >= kFormPnl_W )
	    {
		    w = kFormPnl_W;
	    }
	    h = _myContentPnlBrdr.myH - kForms_Border_W * 2;


	    // The outer server panel gets a w by h rect placed by centerControl_W inside the content
	    // border panel's size, at top offset y.
	    _myServerPnl_Brdr.myRect = centerControl_W ( 
		    indent , 
		    new MySize ( w , h ) , 
		    _myContentPnlBrdr.mySize ,
		    y , null );

	    // The inner panel is one border width smaller on every side and is placed at (border,
	    // border), so an even frame is left around it.
	    w -= kForms_Border_W * 2;
	    h -= kForms_Border_W * 2;

		    x = kForms_Border_W;
		    y = kForms_Border_W;

		    _myServerPnl.myRect = new MyRectangle ( x , y , w , h );
			_myServerPnl.myBackColor = kContentPnl_BackColor;


		    x = kForms_Border_W;
		    y = kForms_Border_W;
		    w = kFormButton_W;
		    h = kFormButton_H;

		    // The status button is one form button in size, placed by centerControl_W at the top
		    // of the server panel. Each later row starts a button height plus kMargin_Y lower.
		    _myStatusBut.myRect = centerControl_W ( 
			    indent, 
			    new MySize ( w , h ), 
			    _myServerPnl.mySize ,
			    y , null );
		    y += h + kMargin_Y;

		    // Label rows span the server panel less two borders. h stays kFormButton_H and x stays
		    // kForms_Border_W, so every row has the same size and left edge.
		    w = _myServerPnl.myW - kForms_Border_W * 2;
		    // Rows 1 to 7 get a rect and move y down only when their has_VM flag is set, so absent
		    // VMs leave no gap. If has_VM_1 is false and has_VM_2 is true, vm 2 sits right under
		    // the status button.
		    if ( has_VM_1 )
		    {
			  
				_myVm_1.myRect = new MyRectangle ( x , y, w , h );
				y += h + kMargin_Y;

		    }
				if (has_VM_2 )
			    {
			  
				    _myVm_2.myRect = new MyRectangle ( x , y, w , h );
				    y += h + kMargin_Y;

			    }
				if (has_VM_3 )
			    {
			  
				    _myVm_3.myRect = new MyRectangle ( x , y, w , h );
				    y += h + kMargin_Y;

			    }
				if (has_VM_4 )
			    {
			  
				    _myVm_4.myRect = new MyRectangle ( x , y, w , h );
				    y += h + kMargin_Y;

			    }
				if (has_VM_5 )
			    {
			  
				    _myVm_5.myRect = new MyRectangle ( x , y, w , h );
				    y += h + kMargin_Y;

			    }
				if (has_VM_6 )
			    {
			  
				    _myVm_6.myRect = new MyRectangle ( x , y, w , h );
				    y += h + kMargin_Y;
			    }
				if (has_VM_7 )
			    {
			  
				    _myVm_7.myRect = new MyRectangle ( x , y, w , h );
				    y += h + kMargin_Y;

			    }

		    // Rows 8 to 10 get a rect after whichever earlier rows were placed, but they are
		    // hidden further down in every case.
		    _myVm_8.myRect = new MyRectangle ( x , y, w , h );
		    y += h + kMargin_Y;

		    _myVm_9.myRect = new MyRectangle ( x , y, w , h );
		    y += h + kMargin_Y;

		    _myVm_10.myRect = new MyRectangle ( x , y, w , h );
		    y += h + kMargin_Y;

		    setupFormButtonColors ( _myStatusBut );
		    setupFormButtonColors ( _mySpareBut2 );
		    setupFormButtonColors ( _mySpareBut1 );

		    // The status button is made the active control after all three buttons get their
		    // colours.
		    _myStatusBut.setActive ( );

		    // Each label gets left alignment, font size and back colour, then placeholder text
		    // until setupLabel writes a state line.
		    setupMonitor_vmLbls ( indent , _myVm_1 );
		    _myVm_1.myText = "vm 1 ";
		    setupMonitor_vmLbls ( indent , _myVm_2 );
		    _myVm_2.myText = "vm 2 ";
		    setupMonitor_vmLbls ( indent , _myVm_3 );
		    _myVm_3.myText = "vm 3 ";
		    setupMonitor_vmLbls ( indent , _myVm_4 );
		    _myVm_4.myText = "vm 4 ";
		    setupMonitor_vmLbls ( indent , _myVm_5 );
		    _myVm_5.myText = "vm 5 ";
		    setupMonitor_vmLbls ( indent , _myVm_6 );
		    _myVm_6.myText = "vm 6 ";
		    setupMonitor_vmLbls ( indent , _myVm_7 );
		    _myVm_7.myText = "vm 7 ";
		    setupMonitor_vmLbls ( indent , _myVm_8 );
		    _myVm_8.myText = "vm 8 ";
		    setupMonitor_vmLbls ( indent , _myVm_9 );
		    _myVm_9.myText = "vm 9 ";
		    setupMonitor_vmLbls ( indent , _myVm_10 );
		    _myVm_10.myText = "vm 10";
		    _mySpareBut2.setVisible ( indent , false );
		    _mySpareBut1.setVisible ( indent , false );


					// Rows whose flag is false got no rect above and are hidden here, so they
					// never show at a stale position.
					if  ( !has_VM_1 ){_myVm_1.setVisible ( indent , false );}
					if  ( !has_VM_2 ){_myVm_2.setVisible ( indent , false );}
					if  ( !has_VM_3 ){_myVm_3.setVisible ( indent , false );}
					if  ( !has_VM_4 ){_myVm_4.setVisible ( indent , false );}
					if  ( !has_VM_5 ){_myVm_5.setVisible ( indent , false );}
					if  ( !has_VM_6 ){_myVm_6.setVisible ( indent , false );}
					if  ( !has_VM_7 ){_myVm_7.setVisible ( indent , false );}
		    _myVm_8.setVisible ( indent , false );
		    _myVm_9.setVisible ( indent , false );
		    _myVm_10.setVisible ( indent , false );

		    // The contact and group lists, their labels and their panels are all hidden; ?. skips
		    // any that do not exist on this form.
		    _myGroupsListPnl?.setVisible ( indent , false );
		    _myContactList?.setVisible ( indent , false );
		    _myContactListPnl?.setVisible ( indent , false );
		    _myContactList_Label?.setVisible ( indent , false);

		    _myGroupsList?.setVisible ( indent , false );
		    _myGroupsListPnl?.setVisible ( indent , false);;
		    _myGroupsList_Label?.setVisible ( indent , false);

				_myContactsPnl?.setVisible ( indent , false );
				_myGroupsPnl?.setVisible ( indent , false );


		    // The content panel is recalculated at the border panel's width and a fixed
		    // kContactsPnl_H height.
		    reCalc_ContentPnl ( indent , _myContentPnlBrdr.myW , kContactsPnl_H );
		    DumpForm ( indent , this );

	    }
    //	=======================
    //	Formats the Label controls on the monitoring forms.
    public static void setupLabel(string indent , MyControl_Label lbl , 
	    string name, string state , bool _up_ )
    {
	    // An up VM shows kVM_Color_Up and "name at time    state"; a down VM shows kVM_Color_Down
	    // and drops the state. For name "vm 1" and state "ok", the up text is "vm 1 at <now>
	    // ok".
	    if ( _up_ )
	    {
			lbl.myBackColor = kVM_Color_Up;
		    lbl.myText = $"{name} at {MyClk.myFormatedTime_now}    {state }";
	    }
	    else
	    {
		    lbl.myBackColor = kVM_Color_Down;
		    lbl.myText = $"{name} at {MyClk.myFormatedTime_now}";
	    }
	    // The label is refreshed at once so the new colour and text show without waiting for a
	    // full form refresh.
	    lbl.refreshMe_BM ( indent);
    }

    public void setupMonitor_vmLbls(string indent , MyControl_Label lbl  )
    {
	    // Font size is applied only when the label has a myVS stack. The back colour is the
	    // content colour less kMac_Adjust_BackColor, so rows stand out from their panel.
	    lbl.setmyAlign(indent, eHorzAlign.Left );
	    lbl.myVS?.SetChildren_FontSize ( indent , kDef_Label_FontSize );
	    lbl.myBackColor = kContentPnl_BackColor - kMac_Adjust_BackColor;
    }


	//	=======================
	public override void SetKeyboard(String indent, Boolean on_off)
	{
		// Passes this form to the shared static SetKeyboard so the common code knows which form to
		// act on.
		MyForms.SetKeyboard(indent, this, on_off);
	}
	
	//	=======================
	public override void doScrollWheel(String indent, Int32 delta)
	{
	}
		
	#endregion SECTION 030
//	=======================
//	=======================


    #region SECTION 040: KEY BOARD & TOUCH PANEL PROCESSERS 	//–––––––

    public override Boolean ProcessKey(String indent , APP.MyToDo td)
	{
		// Only Escape and Ctrl+M return true. Escape clears the selection in both lists, and
		// Ctrl+M opens the hamburger menu for the editor form. Every other key, Enter included,
		// returns false.
		Toe	toDo =	td._myToDo;
		DebugStuff.MyDebug.DPrint( 
			$"{indent}{NamedPtr}      {toDo}");
		switch (toDo)
		{
			case Toe.none:
			case Toe.eButton_Up:
			case Toe.eButton_Down:
			case Toe.eButton_Left:
			case Toe.eButton_Right:
			case Toe.eButton_PgUp:
			case Toe.eButton_PgDn:
			case Toe.eButton_ParAdd:
			case Toe.eButton_ParDelete:
			case Toe.eButton_Tab:
				break;
			case Toe.eButton_Enter:
				break;
			case Toe.eButton_Escape:
				_myContactList?.clearSelection(indent);
				_myGroupsList?.clearSelection(indent);
				return true;
			case Toe.eButton_Ctrl_M: 
				doHamburgerButton(indent, eForms.eForm_Editor);
				return true;
		};
		return false;
	}
	//	=======================
	public override void doReopenStuff(String indent, Boolean alternate)
	{
		// On reopen, the connection state is read again and applied the same way InitDiag does it.
		doConnected ( indent, xCloud.isConnected_User (null) );
	}
	
	//	=======================
	public void processKey_Enter(String indent)
	{
	}

	#endregion SECTION 040
//	=======================
//	=======================

    #region SECTION 045: LIST VIEW EVENTS	//––––––––––––––––––––– 

    public static void LV_Clk__contactList(string indent)
	{
		// The list from the accessor must be the same object as _myContactList, or ListDoubleClick
		// matches no branch and asserts.
		_this_.ListDoubleClick(contactList());
	}


	public static void LV_Clk__groupsList(string indent)
	{
		// The same reference rule applies here against _myGroupsList.
		_this_.ListDoubleClick(groupsList());
	}


	//	=======================
	//	A mouse DblClk or Touch UpClk on the list was detected.
	//	Start the process of editing the List in accordance with the
	//	the theList value passed in.

	public	void ListDoubleClick(MyControl_ListView theList)
    {
	    // The caller's indent is not used; debug lines from here on carry this fixed prefix
	    // instead.
	    const String indent = "Contacts DblClk: ";
		// Lists are matched by reference. A list that is neither the contacts nor the groups list
		// reaches DoAssert(false).
		if (theList == _myContactList)
		{
			ListDoubleClk_contacts(indent , true );
			return;
		}
		else
		if (theList == _myGroupsList)
		{
			ListDoubleClk_groups(indent, true);
			return;
		}
		MyDebug.DoAssert(false, "Must handle all lists here: ");
	}



	public static void ListDoubleClk_groups(String indent, Boolean isContactForm)
	{
		// When isContactForm is true this form's lists are used; when false, Form_Chat's static
		// lists are used. list2 is read only for the debug lines.
		MyControl_ListView	clickedList , list2;
		//--- Decide which list was clicked
		if ( isContactForm)
		{
			list2 = _myContactList;
			clickedList = _myGroupsList;

			MyDebug.DPrint(
				$"{indent} Contacts:    theGroupsList list: {clickedList.NamedPtr}");
			MyDebug.DPrint(
				$"{indent} Contacts:  theContactsList list: {list2.NamedPtr}");
		}
		else
		{
			list2 = Form_Chat._myContactList;
			clickedList = Form_Chat._myGroupsList;

			MyDebug.DPrint(
				$"{indent} Chat:    theGroupsList list: {clickedList.NamedPtr}");
			MyDebug.DPrint(
				$"{indent} Chat:  theContactsList list: {list2.NamedPtr}");
		}

		// getGroupForRow returns null when the selected row holds no MyGroup, and that null prints
		// as empty text.
		Int32	clientRow = clickedList.List_SelectedRow;
		CloudML.MyGroup clientIdRowObj = getGroupForRow(indent , clickedList , clientRow );

		MyDebug.DPrint( 
			$" org clicked {clientIdRowObj }    currentGroupId: {currentGroupName }");

	}


	public static void ListDoubleClk_contacts(String indent, Boolean isContactForm)
	{
		// The same isContactForm choice picks this form's contact list or Form_Chat's.
		MyControl_ListView	 list;
		if ( isContactForm)
		{
			list = _myContactList;
		}
		else
		{
			list = Form_Chat._myContactList;
		}
		Int32	clientRow = list.List_SelectedRow;
		DebugStuff.MyDebug.DPrint( $"{indent} clicked chat at: {clientRow}");

		String name;
		String  msg ;
		String date;
		long thread_id;

		// A thread_id of 0 means the row held no MyGroupContact, since getContactForRow leaves its
		// defaults, so the click is ignored.
		getContactForRow(indent, list, clientRow , out name, out msg, out date, out thread_id);
		if (thread_id == 0 ) { 

			MyDebug.DPrint( $"{indent} clicked black row, do nothing: {clientRow}");
			return;
		}
		// The shared thread id and name are set before any to-do is queued, so the chat form can
		// read them when it opens or refreshes.
		CurrentThreadID = thread_id;
		CurrentThreadName = name;
		if (CurrentThreadID == 0)
		{
			if (isContactForm)
			{
				_this_.TurnMsg_On(indent, "Programming error 36284: ");
			}
			else
			{
				Form_Chat._this_.TurnMsg_On(indent , "Programming error 36284: ");
			}
			return;
		}


		// If chat is not the top form, opening chat is queued ahead of closing the monitor form.
		// Otherwise only a chat refresh is queued.
		if (	getTop ( indent ) != eForms.eForm_Chat )
		{
			MyDebug.DPrint( $"{indent} clicked contact from the contacts page: {clientRow}");
			APP.addMyToDo ( indent , Toe.eOpenForm , eForms.eForm_Chat);
			APP.addMyToDo ( indent , Toe.eCloseForm , eForms.eForm_Monitor);
			return;
		}
		APP.addMyToDo(indent, Toe.eRefreshChat);

	}



	//	=======================

	public static void getContactForRow(String indent , MyControl_ListView theList , Int32 row, out String name ,out String msg , out String date, out long threadID)
	{
		
		// Every out value starts empty or 0, so a null row object, or one of another type, gives
		// name "" and threadID 0. threadID comes from the contact's _groupID, while msg and date
		// stay "".
		Object	crap = theList.getObjForRow(row);

		name = "";
		msg = "";
		date = "";
		threadID = 0;

		if (crap is CloudML.MyGroupContact)
		{
			CloudML.MyGroupContact cont = (CloudML.MyGroupContact) crap;
			if ( cont != null ) { 
				name = cont._user_name;
				threadID = cont._groupID;
			}
		}
	}
	//	=======================

	public static CloudML.MyGroup getGroupForRow(String indent , MyControl_ListView theList , Int32 row)
	{
		
		Object	crap = theList.getObjForRow(row);

		// Any row object that is not a CloudML.MyGroup, null included, gives null.
		if (crap is CloudML.MyGroup)
		{
			return (CloudML.MyGroup) crap;
		}
		return null;
	}


	//	=======================
	public void ListSwipe(MyControl_ListView theList , Int32 row)
	{
	}
	#endregion SECTION 045
//	=======================
//	=======================


    #region SECTION 050: LIST VIEW		//—————————————————————————————

    public static String kMyContacts_str
    {
	    get
	    {
		    return "My Contacts";
	    }
    }

    public static CloudML.MyGroup make_MyContacts_Group()
    {
	    return null;
    }
    //------------------------------------------------------------------

    
	//	=======================
	public static void LoadContactList(string indent, MyControl_ListView theListView , Int32 sortOnCol = 2)
	{
		{
			// Without a valid currentGroupName the method returns before changing the list's
			// selection.
			if ( !APP.isValid ( currentGroupName  ) )
			{
				MyDebug.DPrint(
					$"{indent} currentOrg is not set: {currentGroupName  }");
				return;
			}

		}
		// The selection is set to row -1, below every valid row index.
		theListView.setList_SelectedRow(indent , -1);
	}


	//	=======================
	public static void LoadContactList(string indent, MyLinkedList<CloudML.MyGroupContact> groups_list ,  MyControl_ListView theListView  , Int32 sortOnCol = 2)
	{
		MyDebug.DPrint(
			$"{indent} ===============================================================================================");
		// groups_list is used here only for its count; ?. prints an empty count when it is null.
		MyDebug.DPrint( 
			$"{indent}{theListView.NamedPtr} groups_list.Count: {groups_list?.Count}");

		// Old rows are cleared before LoadListData runs, so earlier rows do not stay behind.
		theListView.clrRowData(indent);

		var rowStkList = new MyLinkedList<MyRowStk>();
		// LoadListData gets the fresh rowStkList with "contactsList_" as the name prefix and its
		// debug output turned off.
		theListView.LoadListData(indent, "contactsList_", rowStkList, theListView.myForm , eDebug.Turn_Off);
		MyDebug.DPrint(
			$"{indent} Done ===============================================================================================");
	}
	//	=======================
	public static void loadContact(string indent , CloudML.MyGroupContact contact , MyLinkedList<MyRowStk> rowStkList , MyControl_ListView theListView , Int32 rowNum)
	{
		// Builds one row, a horizontal stack with an icon first and a vertical text stack second.
		// The contact object is stored as the row's object, which getContactForRow later reads
		// back.
		MyDebug.DPrint(
			$"{indent} {contact }");

		var last_text = contact._user_name;

		Int32	h = 300;
		Int32	w = theListView.myW;

		var newStk = makeStackForRow ( indent ,    "contact_" , rowNum , theListView.myW , theListView);
		MyStack	newVert = new MyStack( indent,  "vert" , new MyRectangle(1,1) , true,
			eStkDir.Vert_TopDown, eHorzAlign.Left , eVertAlign.Center);

		// The line text is the user name followed directly by getDisplayNickname(), and its height
		// is at least kContacts_ListRow_H.
		MyStack	newLine = makeStackfromString ( indent , last_text + contact.getDisplayNickname() , 
			eHorzAlign.Left  );
		newLine.Set_fixed_MinSize ( indent , 
			new MySize ( 0 , kContacts_ListRow_H )
		);
		newLine.SetChildren_FontSize(indent, kContacts_List_FontSize);


		// IconListIdx gives -1 when the name has no icon entry. Otherwise the image named by that
		// entry's pic_str is loaded and fixed to header button size.
		Int32		img_idx  = MyFormType.IconListIdx(last_text);

		if ( img_idx != -1 )
		{
			MyDebug.DPrint(
				$"{indent} [{rowNum}]  {last_text}    idx: {img_idx}" , true,"loadContact" );
			var pic = FileIO.getImageFrom ( MyFormType.iconList.AtIndex ( img_idx ).pic_str  ) ;
			var icon_wrapper = new MySystemImage(indent,  "chat_icon" , pic , null);
			icon_wrapper.Set_fixed_Size(indent, kHeaderButton_Size);
			icon_wrapper.myVertAlign = eVertAlign.Center;
			newStk.myAddChild ( indent , icon_wrapper );

		}
		else
		{
			// When no stored icon matches, setupIconForName builds one from the user name and
			// _nickname.
			newStk.myAddChild(indent, setupIconForName(indent, last_text, contact._nickname));
		}
		//	-   -   -   -   -   -   -   -   -   -   -   -

		newStk.myAddChild(indent, newVert);	//   Add vert stack related things

		newVert.myAddChild( indent, newLine);

		// Row data is set on the stack before it is handed to the list under rowNum.
		setupListRowStkData(indent, newStk, rowNum);

		// The contact is stored as the logical row object; getContactForRow later checks it for
		// type MyGroupContact.
		theListView.setRowData_logical(indent, newStk, rowNum++, contact);
		rowStkList.Add(newStk);
	}

	#endregion SECTION 050
//	=======================

    #region SECTION 060: BUTTON EVENTS	//–––––––––––––––––––––––

    #region SECTION 062: EVENT HANDLERS	//–––––––––––

    public static void BT_Clk__cancelBut(String indent)
	{
		//	Throw away any local changes

		CloseForm_DoPop(eForms.eForm_Monitor);
	}
	public static void PN_Clk__iconPanel(String indent)
	{
		doIconButton ( );
	}

	public static void PN_Clk__mainPnl(String indent)
	{
		// A click on the main panel clears list selections, as a header click does.
		_this_.clearListSelections(indent);
	}
	public static void BT_Clk__openPickerBut(String indent)
	{
		doOpenFilePicker(_this_.theType);
	}

	public static void BT_Clk__connectedBut(String indent)
	{
		// A fresh indent from MyDebug.GetIndent is passed instead of the caller's.
		doConnectedButton(MyDebug.GetIndent(), _this_.theType );
	}
	
	public static void BT_Clk__homeBut(String indent)
	{
		// Opening the home page is queued as a to-do tagged with this form's type, not run at
		// once.
		APP.addMyToDo(indent, Toe.eOpenHomePage , _this_.theType  );;
	}

	public static void BT_Clk__statusBut(String indent)
	{
		getServerStates ( indent );

	}

	//	=======================
	public static void PN_Clk__headerPnl(string indent)
	{
		_this_.clearListSelections ( indent );
	}

	/// <summary>
	/// These handlers have empty bodies; Click_Handler still maps the ones it lists, so those
	/// clicks count as handled.
	/// </summary>
	public static void PN_Clk__contentPnl(string indent)
	{
	}
	
	public static void PN_Clk__groupsListPnl ( string indent )
	{
	}
	
	
	public static void PN_Clk__groupsPnl( string indent )
	{
	}
	public static void PN_Clk__contactsPnl ( string indent )
	{
	}
	public static void PN_Clk__contactsListPnl ( string indent )
	{
	}
	

	public static void PN_Clk__iconWait(String indent)
	{
	}

	public static void BT_Clk__backBut(String indent)
	{
		doBackButton ( indent , _this_.theType );
	}


	public static void BT_Clk__hamburgerBut(string indent)
	{
		doHamburgerButton(indent, Form_Monitor._this_.theType );
	}

	public static void PN_Clk__waitPnl(String indent)
	{
	}

	public static void PN_Clk__msgIcon(string indent)
	{
	}

	public static void PN_Clk__msgPnl(string indent)
	{
	}



	#endregion SECTION 062
	//	=======================

    #region SECTION 064: OTHER EVENTS	//–––––––––––––––––––––– 

    public override Boolean Click_Handler(String indent , String method_str)
	{
		// Matches the full "Form_Monitor_" plus handler name and returns true for every listed
		// case, even those with no action. An unknown name returns false so the caller can look
		// elsewhere.
		var method_found = true;

		DebugStuff.MyDebug.DPrint ( $"{indent} method_str:  {method_str}  " );

		switch (method_str)
		{
			case "Form_Monitor_BT_Clk__backBut":
				Form_Monitor.BT_Clk__backBut(indent);
				break;
			case "Form_Monitor_BT_Clk__forwardBut":
				// The forward button has no local handler and goes straight to the shared
				// doForwardButton.
				doForwardButton ( indent );
				break;
			case "Form_Monitor_BT_Clk__connectedBut":
				BT_Clk__connectedBut ( indent );
				break;
			case "Form_Monitor_BT_Clk__hamburgerBut":
				Form_Monitor.BT_Clk__hamburgerBut(indent);
				break;
			case "Form_Monitor_BT_Clk__homeBut":
				BT_Clk__homeBut ( indent );
				break;
			case "Form_Monitor_BT_Clk__statusBut":
				BT_Clk__statusBut ( indent );
				break;
			case "Form_Monitor_BT_Clk__openPickerBut":
				BT_Clk__openPickerBut ( indent );
				break;
			case "Form_Monitor_LV_Clk__contactList":
				LV_Clk__contactList ( indent );
				break;
			case "Form_Monitor_LV_Clk__groupsList":
				LV_Clk__groupsList ( indent );
				break;
			case "Form_Monitor_PN_Clk__contactsListPnl":
				PN_Clk__contactsListPnl ( indent );
				break;
			case "Form_Monitor_PN_Clk__contactsPnl":
				PN_Clk__contactsPnl ( indent );
				break;
			case "Form_Monitor_PN_Clk__contentPnl":
				PN_Clk__contentPnl( indent );
				break;
			case "Form_Monitor_PN_Clk__headerPnl":
				PN_Clk__headerPnl( indent );
				break;
			case "Form_Monitor_PN_Clk__iconPanel":
				PN_Clk__iconPanel ( indent );
				break;
			case "Form_Monitor_PN_Clk__mainPnl":
				PN_Clk__mainPnl(indent);
				break;
			case "Form_Monitor_PN_Clk__groupsListPnl":
				PN_Clk__groupsListPnl ( indent );
				break;
			case "Form_Monitor_PN_Clk__groupsPnl":
				PN_Clk__groupsPnl ( indent );
				break;
			// Clicks on the two list labels are taken as handled without any action.
			case "Form_Monitor_LB_Clk__groupsLbl":
				break;
			case "Form_Monitor_LB_Clk__contactsLbl":
				break;
			default:
				method_found = false;
				break;
		}

		return method_found;
	}
	#endregion SECTION 064
    #endregion SECTION 060
    //	=======================
    //	=======================


	#endregion local
}
public partial class Form_Chat : MyFormType
	{
		/// <summary>
		/// Holds the single Form_Chat instance; it stays null until makeInstance runs and is
		/// returned by _this_.
		/// </summary>
		private static Form_Chat ___inst;
	#region SECTION 010: LOCAL DATA	//–––––––––––––––––

    static String	__xml_str__;

    /// <summary>
    /// These fields are static and shared by all code. Form_Monitor reads _myContactList and
    /// _myGroupsList when isContactForm is false.
    /// </summary>
    public	static MyControl_ListView	_myContactList ;
    public static	MyControl_Panel			_myContactsOuterPnl;
    public	static	MyControl_Label			_myContactList_Label ;
    public	static MyControl_Panel			_myContactsPnl;
    public static	MyControl_Panel			_myContactListPnl;

    public	static MyControl_ListView	_myGroupsList ;
    public static	MyControl_Panel			_myGroupsListPnl;
    public	static	MyControl_Label			_myGroupsList_Label;


    public	static MyControl_ListView  _myTxtMsgList;
    public	static MyControl_Label	   _myTxtMsgList_Label;
    public	static	MyControl_Panel		   _myTxtMsgListPnl;
    public	static MyControl_Panel 			_myTxtMsgOuterPnl;
    public	static MyControl_Panel 		   _myTxtMsgPnl;
    public static MyControl_BitMap		_myEntryPB;


	public static MyControl_TextBox _myEntryEditor;

    public	static	MyControl_Panel				_myEntryPnl;
    public	static	MyControl_Button	_mySendBut;

	public static MyControl_Button _myAttachCurBut;
	public static MyControl_Button _myAttachPickerBut;
	


    public static String kInvalidOrg = "kInvalidOrg";

//	===========================================


    public static bool haveInstance()
    {
	    // True once makeInstance has built the form.
	    return ___inst != null;
    }
		public static void makeInstance(String indent)
		{
			// The form is built only on the first call; later calls find ___inst set and do
			// nothing.
			if ( ___inst == null )
			{
				___inst = new Form_Chat ( );
				StartBuildForm_Instance ( indent, ___inst, true );
			}
		}

		//	=======================

		
    #endregion SECTION 010
    //	=======================


    #region SECTION 020: LOCAL PROPERTIES	//–––––––––––––––

    public static Form_Chat _this_
		{
			get
			{
				// Returns null until makeInstance has run, so callers such as the error path in
				// ListDoubleClk_contacts need the instance to exist first.
				return ___inst;
			}
		}


//	=======================

    #endregion SECTION 020
    //	=======================
}
}
