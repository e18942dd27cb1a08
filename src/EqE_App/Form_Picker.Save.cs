/*
 * Lays out and drives a file-picker form and saves page diagrams to file. InitDiag clears the
 * directory stack, sizes the form through CalcFormSizes, puts the file list into its panel and
 * loads the root listing. Key, scroll and button input go to list navigation, to Form_Enter
 * actions or onto the to-do queue. Saving turns a MyPageDiag into XML and writes it locally, to
 * the cloud, or both. Autosave also keeps the last saved file info and XML in lastFI/lastFIxml so
 * that a repeat of identical text is skipped.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using DebugStuff;
using TMA_Cloud;

namespace EqE_App {
  public partial class MyForms {
    // ----------------------------------------------------------------------------------
    public partial class Form_Picker : MyFormType {

      public override void InitDiag(string indent) {
        MyDebug.DPrint(Global. sprintf("{0}{1}   list: {2}", indent, Dynamics.NamedPtr_rect(this), getFilePickerList()?.NamedPtr));
        MyDebug.DPrint(Global. sprintf("{0}{1}   _myFsListPnl: {2}", indent, Dynamics.NamedPtr_rect(this), _myFsListPnl.myRect.ToString()));
        // Sizes are computed first, so _myFsListPnl already has its rectangle when the list is
        // placed inside it below.
        CalcFormSizes(indent, 0);

        // Clearing the directory stack before LoadPickerList_Root makes the picker start at the
        // root listing rather than at a folder opened earlier.
        MyFilePicker.DirStackList?.Clear("");
        _myListHeaderPnl.set_W(0);
        _myListHeaderPnl.set_H(0);
        // The header panel was given zero size just above, so the list is put into the panel with
        // an empty header area.
        _myFsList = Form_Picker._myFsListPnl.putList_etc_InPanel(indent, Form_Picker._myListHeaderPnl);
				_myFsList.setDoubleClick(Form_Picker._this_.ListDoubleClick);

        // Rows are not drawn highlighted when selected.
        _myFsList.highlightSelectedRow = false;
        APP.getFilePicker(indent)?.LoadPickerList_Root(indent);

        // Brought to front after the list is built so the header is drawn over the list panel.
        _myHeaderPnl.bringToFront(indent, "");

        getFilePickerList().setDoubleClick(ListDoubleClick);
      }

      public override void CalcFormSizes(string indent, int y_offset = 0) {
        bool doingSaveAs = false;

			  MyDebug.DPrint(Global.sprintf("{0} Here: A.1",indent));
        SetupMsgAndHdrPnls(indent);

				if (_myTouchBehaviorMsg != null) {
					touchBehaviorFontSize = _myTouchBehaviorMsg.fontSize;
				}
				setHeaderHelpMessage(indent);

        _myContentPnl.myRect = new MyRectangle(_myContentPnlBrdr.myRect);

        // The width is capped by the SysConst.kPickerPnl_H constant; the height is the full
        // content panel height.
        int w = Math.Min(_myContentPnl.myW, SysConst.kPickerPnl_H);
        int h = _myContentPnl.myH;
				MyDebug.DPrint(Global.sprintf("{0} setup_BorderedPnl_In_Panel  w:h {1}:{2}",indent,w, h));
				MyDebug.DPrint(Global.sprintf("{0} _myContentPnl.mySize:      {1}", indent,_myContentPnl.mySize.ToString()));
				MyDebug.DPrint(Global.sprintf("{0} _myNonKeyboardPnl.mySize:  {1}", indent,_myNonKeyboardPnl.mySize.ToString()));

			  // The button row is 25% taller than a list row; for example, a list row of 40 gives
			  // listRow_H = 50.
			  int listRow_H = (int)(SysConst.kPicker_ListRow_H * 1.25f);
				setup_BorderedPnl_In_Panel(indent, w, h,  _myNonKeyboardPnlBrdr, _myNonKeyboardPnl, _myContentPnl.mySize);

        // The list panel starts below the button row plus the vertical margin, and its height is
        // reduced by the button row height further down.
        _myFsListPnl.myRect = new MyRectangle(0, listRow_H + SysConst.kPanelMargin_Y, _myNonKeyboardPnl.mySize);
				MyDebug.DPrint(Global.sprintf("{0} doingSaveAs = {1}",indent, doingSaveAs));

				int dirPathTB_W = _myNonKeyboardPnl.myW - SysConst.kPanelMargin_X*2;
				int xOff = 0;
				int yOff = 0;

				_myButtonPnl.myBackColor = SysConst.kDef_ListView_BackColor;
        _myButtonPnl.myRect = new MyRectangle(xOff, yOff, _myFsListPnl.myW, listRow_H);

        int but_W = (int)(SysConst.kFormButton_W*0.75f);
        int but_H = SysConst.kPicker_ListRow_H;

        // The title label gets the width left after two buttons; for example, a list width of 600
        // and a button width of 120 leave 360.
        int titleLbl_W = _myFsListPnl.myW - but_W*2;
				yOff = SysConst.kPanelMargin_Y;
				w = but_W;
        // Buttons are placed left to right, and xOff moves past each one plus a 20-pixel gap.
        _myBrowseDevBut.myRect = new MyRectangle(xOff, yOff, w, but_H);
        xOff += (w+20);

        _myRecentsBut.myRect = new MyRectangle(xOff, yOff, w, but_H);
        xOff += (w+20);

        _myBrowseDevBut.myRect.owner = _myBrowseDevBut.myVS;
        _myRecentsBut.myRect.owner   = _myRecentsBut.myVS;
				// The spacer separates the icon from the label text; on iOS and Android it is a
				// single space.
				string spacer = "  ";
				if (APP.isIOS || APP.isDrd) {
					spacer = " ";
				}
        setTxt_Icons(indent, _myBrowseDevBut, null, SysConst.kFolderIcon, spacer + "Browse");
				setTxt_Icons(indent, _myRecentsBut,   null, Entity.FileIcon,   spacer + "Recents");
        setupFormButtonColors(_myBrowseDevBut);
        setupFormButtonColors(_myRecentsBut  );

				// Each button gets a thin right border, which acts as a divider between the
				// buttons.
				_myBrowseDevBut.myVS.setBorderType(  eBorderType.Right | eBorderType.Thin, 
					                                   eBorderType.none, eBorderType.none, eBorderType.none);
				_myRecentsBut.myVS.setBorderType(    eBorderType.Right | eBorderType.Thin, 
					                                   eBorderType.none, eBorderType.none, eBorderType.none);
								
				_myBrowseDevBut.myVS?.SetChildren_FontSize(indent, SysConst.kRegister_CB_FontSize);
				_myRecentsBut.myVS?  .SetChildren_FontSize(indent, SysConst.kRegister_CB_FontSize);

				w = titleLbl_W;
        _myTitleLbl.myRect = new MyRectangle(xOff, yOff, w, but_H);
        xOff += (w+20);

        // Layout is calculated after text, icons, colors and fonts are set, so the computed sizes
        // include them.
        _myBrowseDevBut.myVS.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false,
																						 s: MyDebug.FILE(), n: MyDebug.LINE());
			  _myRecentsBut.myVS.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false,
																						 s: MyDebug.FILE(), n: MyDebug.LINE());

				if (APP.isIOS || APP.isDrd) {
					_myBrowseDevBut.getMyVS().ChildLast().SetAttr_FontScaler(indent, 1.4f);
				}

			  // On iOS and Android the Recents button is hidden and Browse moves to its x
			  // position, with borders on both sides because it now stands alone.
			  if (APP.isIOS || APP.isDrd) {
					_myRecentsBut.setVisible(indent, false);
					_myBrowseDevBut.set_X(_myRecentsBut.myX);
				 	_myBrowseDevBut.myVS.setBorderType(  eBorderType.Left | eBorderType.Right | eBorderType.Thin, 
																							 eBorderType.none, eBorderType.none, eBorderType.none);
			  }
        xOff = 0;
        yOff = 0;

        w = _myListHeaderPnl.myW;
        xOff = _myListHeaderPnl.myW - w;

        _myFsListPnl.calcLabelAndKeypad(indent, 0, null, null, null, null, null, null, null);
        // _myButtonPnl height is listRow_H, so the list panel shrinks by one button row to fit
        // under it.
        h = _myButtonPnl.myH;
				_myFsListPnl.set_H(_myFsListPnl.myH - h);

        xOff = _myFsListPnl.myX;
        yOff = _myFsListPnl.myBot;
        w    = SysConst.kFormButton_W;

				MyDebug.DPrint(Global.sprintf("{0} dirPathTB_W: {1}:{2}",indent, dirPathTB_W, h));

				defaultDirPath(indent);

				MyDebug.DPrint_Output(Global.sprintf("{0}            _myContentPnlBrdr: {1}:{2}", indent, 
																									_myContentPnlBrdr.myW, _myContentPnlBrdr.myH));
				MyDebug.DPrint_Output(Global.sprintf("{0}        _myNonKeyboardPnlBrdr: {1}:{2}", indent, 
																									_myNonKeyboardPnlBrdr.myW, _myNonKeyboardPnlBrdr.myH));

        // On phones the border fills the content height, and the inner panel is inset by the
        // border width at the top and bottom.
        if (APP.isPhone)  {
          _myNonKeyboardPnlBrdr.set_H(_myContentPnl.myH);
          _myNonKeyboardPnl    .set_H(_myContentPnl.myH - SysConst.kForms_Border_W*2);

        } else {
          // Other devices start from the sign-in form's border height and move halfway toward a
          // taller content height; for example, 400 and 600 give 500. A shorter content height
          // leaves 400.
          h = Form_Signin. _this_._myNonKeyboardPnlBrdr.myH;
					int child_h = _myContentPnl.myH;
					if (child_h > h) {
						h += (child_h - h)/2;
					}
          _myNonKeyboardPnlBrdr.set_H(h);
          _myNonKeyboardPnl    .set_H(h - SysConst.kForms_Border_W*2);
          
        }

				// Phones show only the icons on the Done and Cancel buttons.
				if (APP.isPhone) {
				  setTxt_Icons(indent, _myPickerDoneBut, null, Entity.But_Dir,    "");
					setTxt_Icons(indent, _myCancelBut,     null, Entity.Cancel,     "");
				} else {
				  setTxt_Icons(indent, _myPickerDoneBut, null, Entity.But_Dir,    "Folder Select Done");
					setTxt_Icons(indent, _myCancelBut,     null, Entity.Cancel,     "Cancel");
				}

				reCalc_ContentPnl(indent, 0, 0, -1, APP.isPhone);
				// The keyboard panel spans the content border width and starts hidden.
				_myKeyboardPnl.myRect = new MyRectangle(0,0, _myContentPnlBrdr.myW, _myKeyboardPnl.myH);
				_myKeyboardPnl.setVisible(indent, false);

				MyDebug.DPrint_Output(Global.sprintf("{0}----------- _myContentPnlBrdr: {1}:{2}", indent, 
																									_myContentPnlBrdr.myW, _myContentPnlBrdr.myH));
				MyDebug.DPrint_Output(Global.sprintf("{0}------- _myNonKeyboardPnlBrdr: {1}:{2}", indent, 
																									_myNonKeyboardPnlBrdr.myW, _myNonKeyboardPnlBrdr.myH));
        _myCancelBut.myVS.CalcSizeLayout(indent + "cancel-button: ", eDebug.Turn_Off, false, false, false, false, false, 
																						 s: MyDebug.FILE(), n: MyDebug.LINE());

				_myTouchBehaviorMsg?.refreshMe_BM(indent, "CalcFormSizes", MyDebug.FILE(),MyDebug.LINE());

        // The connection state is applied after all sizes are set.
        doConnected(indent, xCloud.isConnected_User());
      }

			/// <summary>
			/// This only calls setHeaderHelpMessage with no message, which logs and returns.
			/// </summary>
			public static void clrHeaderHelpMessage(string indent) {
				setHeaderHelpMessage(indent);
			}

			/// <summary>
			/// All message and entity arguments are ignored; the method only writes a debug line.
			/// </summary>
			public static void setHeaderHelpMessage(string indent, string msg = null, 
					ML.EntityPair ent1 =null, string msg1 = null, ML.EntityPair ent2 =null, string msg2 = null,
					ML.EntityPair ent3 =null, string msg3 = null) {
				MyDebug.DPrint_Output(Global.sprintf("{0}Removed header help messages", indent));
			}

			/// <summary>
			/// The header path is the nickname when APP.isValid accepts it, otherwise the user
			/// name, followed by SysConst.kSeparatorStr.
			/// </summary>
			public static void defaultDirPath(string indent) {
        string str = MyCntx.Current_Login.UserName;

        if (APP.isValid(MyCntx.Current_Login.NickName)) {
          str = MyCntx.Current_Login.NickName;
        }

				setDirPath_ListHeader(indent, str + SysConst.kSeparatorStr);
			}
			
      /// <summary>
      /// The scroll is not applied here. When a list exists, a task is registered with
      /// MyToDoSemaphore and BM_doMouseWheelList_sync is queued with the delta.
      /// </summary>
      public override void doScrollWheel(string indent, int delta) {
				MyDebug.DPrint(Global.sprintf("{0}{1}      {2}", indent, NamedPtr, delta)); 
        if (_myFsList != null) {
					MyDebug.DPrint(Global.sprintf("{0}{1}      {2}", indent, NamedPtr, delta)); 
					MyDebug.DPrint(Global.sprintf("{0} ===================== Scroll: {1}", NamedPtr, delta)); 
          MyToDoSemaphore.addItem(indent, MyToDoSemaphore.eWhatAction.task, "doScrollWheel",MyDebug.FILE(),MyDebug.LINE());
          APP.addMyToDo(indent, APP.eToDo.eBM_mouse, MyControl_BitMap.BM_doMouseWheelList_sync, delta, 
						"doScrollWheel",MyDebug.FILE(),MyDebug.LINE());
        }
      }

      /// <summary>
      /// Returns true when the key was handled here and false so other handling can take it. Left
      /// and unlisted keys return false.
      /// </summary>
      public override bool ProcessKey(string indent, APP.MyToDo td) {
        APP.eToDo key = td._myToDo;
				MyDebug.DPrint(Global.sprintf("{0}{1}      {2}", indent, NamedPtr, key));

        switch (key) {
          case APP.eToDo.eButton_Left: {
              MyFilePicker tMFP = APP.getFilePicker(indent);
              MyDebug.DoAssert(tMFP != null, "must have picker here");
              // Opens the file at the top of the picker's arrowControlStack, if there is one.
              MyFileInfo fi = tMFP.arrowControlStack.Peek();
              if (fi != null) {
                tMFP.OpenFile_sync(indent, fi);
              }
            }
            return false; 

          case APP.eToDo.eButton_Right:
            // A selected row that is an open directory consumes the key without action; any other
            // selected row acts as a double-click.
            if (_myFsList.List_SelectedRow >= 0) {
              if ( _myFsList.SelectedListRowStk != null
							&& _myFsList.SelectedListRowStk.isOpenDir == true
							) {
								return true;
							}
              ListDoubleClick(_myFsList);
            }
            break;
          case APP.eToDo.eButton_Up:
          case APP.eToDo.eButton_Down:
          case APP.eToDo.eButton_PgUp:
          case APP.eToDo.eButton_PgDn:
            doListNavigation(indent, _this_.theType, _myFsList, key);
            break;
          case APP.eToDo.eButton_Ctrl_M:
            doHamburgerButton(
							indent, MyForms.eForms.eForm_Editor);       
						break;
            
          case APP.eToDo.eButton_Enter:
						  // Marked files are fetched first. A pending Form_Enter mode (rename, new
						  // dir, new file, verify) takes priority over them. APP.isValid(ll, 1)
						  // then decides whether marked files are opened through the queued
						  // eFS_OpenFile. Otherwise the selected row is treated as a double-click.
						  var ll = _myFilePicker?.getMarked_fileInfo(indent, null);
								 if (Form_Enter.whichEnterForm == Form_Enter.enterForm.eRename) 	 Form_Enter.BT_Clk__renameBut	(indent);
						else if (Form_Enter.whichEnterForm == Form_Enter.enterForm.eDirName)  Form_Enter.BT_Clk__newDirBut		(indent);
						else if (Form_Enter.whichEnterForm == Form_Enter.enterForm.eFileName) Form_Enter.BT_Clk__newFileBut		(indent);
						else if (Form_Enter.whichEnterForm == Form_Enter.enterForm.eVerify)  Form_Enter.BT_Clk__verifyBut		(indent);
						else if (APP.isValid(ll, 1))                                    		 { _this_.TurnMsg_On(indent, "Please wait", "Opening files", false);
						                                                                        APP.addMyToDo(indent, APP.eToDo.eFS_OpenFile);
            } else if (_myFsList.List_SelectedRow >= 0) 	 ListDoubleClick(_myFsList);           
            break;

          case APP.eToDo.eButton_Ctrl_C: BT_Clk__fsCopyBut(indent); break;
          case APP.eToDo.eButton_Ctrl_V: BT_Clk__fsPasteBut(indent); break;
          case APP.eToDo.eButton_Ctrl_N: BT_Clk__fsNewFileBut(indent); break;
          // Delete and Backspace both go to the delete handler.
          case APP.eToDo.eButton_Delete  : BT_Clk__fsDeleteBut  (indent); break;
          case APP.eToDo.eButton_BackSpace : BT_Clk__fsDeleteBut(indent); break;
          // Escape is consumed without any action.
          case APP.eToDo.eButton_Escape: break;

          default: {
              return false;
            }
        }

        return true;
      }

      public override void doReopenStuff(string indent, bool alternate) {
        doConnected(indent, xCloud.isConnected_User());

        // The message names the platform's files folder and, except on Android without isCrm, a
        // per-user subfolder. It is only written to the debug log.
        string str = "Files are in ";
				if       (APP.isWin || APP.isMAC) {
          str += " ..\\Documents";
        }
        else if (APP.isDrd)    {
          str += " ..\\Downloads";
        } else if (APP.isIOS) {
          if (APP.isPhone) str += "On My IPhone";
          else str += "On My IPad";
        }
        if (APP.isValid(str)) {
          if (!APP.isDrd || APP.isCrm) {
            str += ("\\CalriZa\\" + MyCntx.Current_Login.UserName);
          }
        }
				MyDebug.DPrint(Global.sprintf("{0} str: {1}", indent, str));
        MyFilePicker.DirStackList.Clear("");
        MyFilePicker.getMyPicker()?.LoadPickerList_Root(indent);


        // Shows the on-screen keyboard only when the device has no hardware keyboard.
        if (!APP.hasKeyboard) {
          MyKeyboard.KeyboardOn(indent);
        } else {
          APP.Keyboard_Off(indent);
        }
        turnOff_PickerButtons(indent);
        _myHeaderPnl.refreshMe_BM(indent, "doReopenStuff",MyDebug.FILE(),MyDebug.LINE());
        refreshMe(indent);

        // Only on the first reopen while not working offline, row 0 is selected and an Enter is
        // simulated, which opens that row.
        if (doOnce && !Form_Signin.workingOffline) {
          doOnce = false;
          setSelectedRow(indent, 0);
          MyKey.MyEnter(null);

        }
      }

      //  //----------------------- BTNs && Ctrl Icons & Stuff ---------------------- 
      public static void BT_Clk__pickerDoneBut(string indent) {
        // eNewFile saves the new file; eNewDir and any other mode create a directory.
        switch (doing) {
          case eDoing.eNewFile: { Form_Enter.Do__newFileBut_save(indent); } break;
          case eDoing.eNewDir:
          default: { Form_Enter.Do__newDirBut(indent); } break;
        }

        // Whatever the action, selection is cleared, picker buttons return and the mode goes back
        // to eFileOpen.
        _myFsList?.clearSelection(indent);
        _this_.turnOn_PickerButtons(indent);
        setDoing(indent, eDoing.eFileOpen);
      }

      public static void BT_Clk__cancelBut(string indent) {
        _myFsList?.clearSelection(indent);
        _this_.turnOn_PickerButtons(indent);
        setDoing(indent, eDoing.eFileOpen);
				// Cancel does the same reset as Done, then queues the picker form to be opened
				// again.
				APP.addMyToDo(indent, APP.eToDo.eOpenForm, MyForms.eForms.eForm_Picker);
      }
      public static MyArrayList<int> getSelectedRows(string indent) {
        MyArrayList<int> retList = null;

        // Returns null when there is no list or no multi-row selection, so callers must handle
        // null.
        if (_myFsList != null && _myFsList.multiRowSelect.Count > 0) {
					MyDebug.DPrint(Global.sprintf("{0} myFsList.multiRowSelect  {1}", indent, _myFsList.multiRowSelect.Count));
          retList = new MyArrayList<int>();
          MyRowStk[] mArray = _myFsList.multiRowSelect.ToArray();
          foreach (MyRowStk _ls in mArray) {
          }
        }
        return retList;
      }

      public static void setSelectionRows(string indent, MyArrayList<int> list) {
        // Clears the list's multi-row selection only when both the list and the argument are
        // non-null.
        if (_myFsList != null && list != null) {
          _myFsList.multiRowSelect.ClearList();
        }
      }

      public static int getNumberPageDiags(string indent) {
        // Counts every child of UserSpace_VS, not only page diagrams.
        return APP.UserSpace_VS.ChildListToArray().Length;
      }
      public static MyPageDiag getTopmostPageDiag(string indent) {  // returns top most page
        MyPageDiag  mpd = null;
        bool reverse = true;
        if (APP.UserSpace_VS == null) return mpd;

        // Walks the children from last to first, so the last MyPageDiag in the child list is the
        // one returned. The result is null when there is none or no user space exists.
        var  arr = APP.UserSpace_VS.ChildListToArray();
        var fa  = new MyForEach<MyBase>(arr, reverse, -1);
        for (; fa.inRange; fa.prev()) {
          if (fa.current is MyPageDiag) {
            mpd = (MyPageDiag)fa.current;
            break;
          }
        }

        return mpd;
      }

      public static void SaveToThisFileAsync(string indent, MyBase pageDiag) {
        // Returns without saving when there is no page diagram, no file info, a read-only file or
        // a read-only phone.
        if (pageDiag             == null
        || !(pageDiag is MyPageDiag)
        || pageDiag.fileInfo == null) {
          MyDebug.DPrint(Global.sprintf("{0}no page or MyFileInfo, nothing to save too", indent));
          return;
        }
        if (pageDiag.fileInfo.isReadOnly("") || APP.isPhone_ReadOnly) {
          MyDebug.DPrint(Global.sprintf("{0}no save on read-only file", indent));
          return;
        }
        
			  MyBase  mb = pageDiag;
        MyPageDiag  myPageDiag  = (mb as MyPageDiag);
        MyFileInfo  myFileInfo  = myPageDiag.myFileInfo;
        if (myPageDiag == null) {
          MyDebug.DPrint(Global.sprintf("{0}Eqe: nothing to save  {1}", indent, myFileInfo.FileName));
          _this_.TurnMsg_On(indent, "No page selected, nothing to save");
          return;
        }

        // Selection flags are cleared before serializing, the same job stripSelections does in the
        // autosave path.
        mb.ForceClrIsSelected_recur(indent);

        string str = myPageDiag.getPageDiagXml(indent, myFileInfo.FileName);
				// Unless Debug_SkipVerify is set, the project is rebuilt from the new XML before
				// it is written; the line count from that call is discarded.
				if (!APP.Debug_SkipVerify) {
	        int linesCalculated;   //didn't used, just need one
					bool domath_break = true;
					APP.BuildProjectFromXml(indent, str, myFileInfo, out linesCalculated, domath_break, true);
				}
        // Resets the page title to page 1 of the current page count.
        myPageDiag.setCurrentPageTitle(indent, 1, myPageDiag._myPageList.Count);

        doTheSave(indent, myFileInfo, str);
      }

      public static void doTheSave(string indent, MyFileInfo fi, string xml) {
        MyDebug.DPrint(Global.sprintf("{0}{1}", indent, fi.FileName));
        MyDebug.DPrint(Global.sprintf("{0}{1}", indent, xml));

        string fileName = fi.FileName;

        // Taken together, the condition is true for any location other than cloud_only. Those
        // files are written locally first, with a default DateTime as the time argument.
        if (fi.FileLoc == eFileLoc.both 
          || fi.FileLoc == eFileLoc.local_only 
          || fi.FileLoc != eFileLoc.cloud_only)  {
          MyFileSystem.PutLocalFile(
            indent, 
            fi, 
            xml, 
            new DateTime()
            );

          // Update Cloud File
          if (!fi.isMyDocsFile && !xCloud.PutCloudFile(indent, fi, xml, out string errMsg, false)) {
						MyDebug.DPrint(Global.sprintf("{0} Unable to Send {1}  ", indent, fi.FileName));
            _this_.TurnMsg_On(indent, "Unable to Send", fi.FileName, errMsg);
            return;
          }
        } else {
          // Cloud-only files are only uploaded; a failure asks the user to check the connection.
          if (!xCloud.PutCloudFile(indent, fi, xml, out string errMsg, false)) {
							_this_.TurnMsg_On(indent, "Unable to Send file", "Please check internet.", errMsg);
					}
				}
			}

			public static void AutoSaveFileAsync_Loc(string indent, MyBase mb) {
				// Autosave does nothing when disabled or when there is no object to save.
				if (!APP.AutoSaveEnabled) return;
				if (mb == null) return;
        // The page diagram is found from any MyBase through Get_myPageDiag, unlike
        // SaveToThisFileAsync, which needs the page itself.
        MyPageDiag  myPageDiag  = mb.Get_myPageDiag();
        if (myPageDiag             == null
        || !(myPageDiag != null) 
        || myPageDiag.fileInfo == null) {
          MyDebug.DPrint(Global.sprintf("{0}no page or MyFileInfo, nothing to save too", indent));
          return;
        }
				
				if (myPageDiag.fileInfo.isReadOnly("") || APP.isPhone_ReadOnly) {
          MyDebug.DPrint(Global.sprintf("{0}no save on read-only file", indent));
          return;
				}
				string str = "";

        MyFileInfo  myFileInfo  = myPageDiag.myFileInfo;
        if (myPageDiag == null) {
          MyDebug.DPrint(Global.sprintf("{0}Eqe: nothing to save  {1}", indent, myFileInfo.FileName));
          _this_.TurnMsg_On(indent, "No page selected, nothing to save");
          return;
        }

				MyDebug.DPrint_whereFrom(Global.sprintf("{0}saving file: {1}", indent, myFileInfo.FileName));
        str = myPageDiag.getPageDiagXml(indent, myFileInfo.FileName, myFileInfo);

				// Selection markers are removed from the XML, so a change of selection alone does
				// not make the text differ from the last save.
				str = MyAttrs.stripSelections(str);

				var kk = str.Contains("color_2");
        myPageDiag.setCurrentPageTitle(indent, 1, myPageDiag._myPageList.Count);

				bool nt = APP.__Debug_AllowNoTrim;
				APP.__Debug_AllowNoTrim = true;
				APP.__Debug_AllowNoTrim = nt;

				// Skips the write when the same MyFileInfo object (compared by reference) is saved
				// again with identical XML.
				if (lastFI == myFileInfo && str.Equals(lastFIxml)) {
					if (APP.Debug_AutoSave) {
						MyDebug.DPrint(Global.sprintf("{0}Skip this Save as same xml: {1}", indent, myFileInfo.FileName));
					}
					return;
				}
				if (APP.Debug_AutoSave) {
					MyDebug.DPrint(Global.sprintf("{0}SaveThisXml: {1} {2}", indent, myFileInfo.FileName, str), MyDebug.kNoTrim);
				}

				// lastFI and lastFIxml are updated only after the local write, so the next
				// autosave compares against what was last written.
				MyFileSystem.PutLocalFile(indent, myFileInfo, str);
				lastFI = myFileInfo;
				lastFIxml = str;

        // Files outside My Docs, and shared files, are marked for a pending cloud save instead of
        // being uploaded here. Shared files also move the next pending save time to now.
        if (!myFileInfo.isMyDocsFile || myFileInfo.isShared) {

					if (APP.Debug_AutoSave) {
						MyDebug.DPrint(Global.sprintf("{0}setAutoSave_Pending {1}   user_ids: {2}", indent, myFileInfo.FileName, myFileInfo.user_ids));
					}
          PendingCloudFileSave.setAutoSave_Pending(indent, myFileInfo);

					if (myFileInfo.isShared) xCloud.SetToNow_NextPendingSaveTime();                    
				}

			}

      public void ResizeForKeyboard(string indent, MyControl_TextBox tb, bool focused) { }

      public static void LV_Clk__fsList(string indent) {
        // Without a hardware keyboard a list click opens the file through the queued eOpenFile and
        // shows a wait message; with one, the click does nothing here.
        if (!APP.hasKeyboard) {
          _this_.TurnMsg_On(indent, "Please Wait", "Opening  ");
          APP.addMyToDo(indent, APP.eToDo.eOpenFile);
        }
      }

      public static void LV_RtClk__fsList(string indent) {
      }

      public static void Label_Click___fileSysLabel(string indent) {
      }

      public static void BT_Clk__fsCopyBut(string indent) { }

      public static void BT_Clk__restoreBut(string indent) { }

      public static void BT_Clk__emptyTrashBut(string indent) { }

      public static void BT_Clk__trashBut(string indent) { }
    }
  }
}
