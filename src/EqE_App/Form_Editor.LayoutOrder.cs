
/*
 * Builds the editor form's screen layout by walking the shared set of form buttons in a fixed
 * sequence. Each button is either appended to the header, appended to the side panel, or hidden.
 * Because the header fills left to right as buttons are added, the order of the calls is the
 * on-screen order. Platform flags on APP choose which buttons exist, where spacers go and which
 * icons are shown: phone with or without a notch, desktop, Mac or iOS, and isDrd. Most returned
 * buttons are kept in _my fields for later use, and loadCommonControlPtrs runs only after all of
 * them are set.
 */
using DebugStuff;



using static DebugStuff.Global;
using static DebugStuff.MyDebug;

namespace EqE_App
{
	public partial class MyForms
	{
		//==========================================================
		// class Form_Editor
		//==========================================================
		public partial class Form_Editor : MyFormType    // c# class nested in a partial class
		{
			/// <summary>
			/// Builds on the panels the MyForms base already created. indent is passed unchanged to
			/// the debug print and to every helper call. Moving any addButtonToHeader or
			/// addButtonToSidePanel call changes that button's position on screen.
			/// </summary>
			public override void FixLayoutOrder(string indent)
				{
				// main panels found in MyForms base  _myHeaderPanel, _myBotButPanel, _myContentPanel

				contentPnl().isEditorPage = true;

				// editor content area
				_myEditorPB = editorPB();  // Our local copy for the statements that follow
				// Debug trace of the editor box's named pointer, prefixed by indent; sprintf fills
				// the {0} and {1} placeholders in order.
				DPrint(sprintf("{0}here  {1}", indent, _myEditorPB.NamedPtr));
				// Both the content panel and the editor box are flagged as editor pages.
				_myEditorPB.isEditorPage = true;
				// The same background constant is applied to the side panel further down, so the
				// editor area and the side panel match.
				_myEditorPB.myBackColor  = SysConst.kContentPnl_BackColor;

				// header panel: (scrolled left to right as they are added) hamburger at the beginning
				_myHamburgerBut = addButtonToHeader(indent, hamburgerBut(), kTT_Hamburger); 

				// Only when APP.Debug_is_NOT_Phone is set are these two header buttons added this
				// early. Their tooltips are built from string parts with createToolTips instead of
				// a kTT_ constant.
				if (APP.Debug_is_NOT_Phone)
					{ _myOpMenuBut    = addButtonToHeader(indent, opMenuBut (), createToolTips("Open the context menu.", " (Right-Clk)"), ifState: onToolTip_state);
					  _myHideLinesBut = addButtonToHeader(indent, hideLinesBut(), createToolTips("Remove Labels and Cell Borders."),          ifState: onToolTip_state);
					}

				// Keep Keyboard left of cascadeBut() so it matches Form_About.
				_myKeyboardBut  = addButtonToHeader(indent, keyboardBut (), kTT_Keyboard);

				// Buttons from the shared set that this form does not use are hidden through their
				// accessors rather than just left out.
				cascaadeBut().setVisible(indent, false);  
				   homeBut().setVisible(indent, false);   
				contactsBut().setVisible(indent, false);  
				     groupBut().setVisible(indent, false); 
    
				// Save is hidden on every platform. The phone also hides the file picker and PDF
				// buttons, while other platforms add those two to the header.
				if (APP.isPhone)
					{ openPickerBut().setVisible(indent, false);
					  pdfBut()       .setVisible(indent, false);
					  saveBut()      .setVisible(indent, false);
					}
				else
					{ _myOpenPickerBut = addButtonToHeader(indent, openPickerBut(), kTT_FilePicker, ifState: onToolTip_state);
					  _myPdfBut        = addButtonToHeader(indent, pdfBut       (), kTT_PDF       , ifState: onToolTip_state);
					  saveBut().setVisible(indent, false);
					}

				// These shared buttons are hidden on every platform.
				cameraBut    ().setVisible(indent, false);
				panBut       ().setVisible(indent, false);
				scrollHorzBut().setVisible(indent, false);
				palmBut      ().setVisible(indent, false);
				deleteBut    ().setVisible(indent, false);

				// Keep order Undo then Redo.
				_myUndoBut = addButtonToHeader(indent, undoBut(), kTT_Undo, ifState: onToolTip_state);
				
				// Redo is added only when not on a phone, so a phone header shows Undo alone.
				if (!APP.isPhone) 
				     { _myRedoBut = addButtonToHeader(indent, redoBut(), kTT_Redo, ifState: onToolTip_state); }
				else { redoBut().setVisible(indent, false); }

				// Delete, Duplicate and the red-line replace button follow Undo/Redo on every
				// platform.
				_myDelBut       = addButtonToHeader     (indent, delBut       (), kTT_Delete   , ifState: onToolTip_state);

				_myDuplicateBut   = addButtonToHeader   (indent, duplicateBut   (), kTT_Duplicate, ifState: onToolTip_state);
				_myReplRedLineBut = addButtonToHeader   (indent, replRedLineBut (), kTT_ReplRedLine,  ifState: onToolTip_state);

				// The degree button is added only when not on a phone; on a phone it is hidden.
				if (!APP.isPhone) 
				     { _myDegBut = addButtonToHeader    (indent, degBut    (), kTT_Degree,       ifState: onToolTip_state); }
				else { degBut().setVisible(indent, false); }

				_myEscapeBut  = addButtonToHeader   (indent, escapeBut  (), kTT_Escape    , ifState: onToolTip_state);

				// Copy and paste are created by addButtonToHeaderPanel from a click handler and an
				// Entity icon rather than from an existing button accessor. Copy gets no ifState
				// argument, while paste does. The shortcut text is assembled from kCmdCtrl, for
				// example "(" + kCmdCtrl + "-C)".
				_myCopyBut  = addButtonToHeaderPanel(indent, BT_Clk__copy , Entity.But_FileCopy,  createToolTips("Copy selected terms ", "to clipboard", "(" + kCmdCtrl + "-C)"));
				_myPasteBut = addButtonToHeaderPanel(indent,BT_Clk__paste , Entity.But_FilePaste, createToolTips("Paste clipboard contents", "(" + kCmdCtrl + "-V)"),      ifState: onToolTip_state);

				// Text on Mac and iPhone buttons must be changed to Option-D  (I don't know the SpecialKey text for option key.) opt-cmd-D
				if (_myDuplicateBut is not null)
					{ if (APP.isMAC || APP.isIOS)
						{ setButton_icon(indent, _myDuplicateBut, Entity.DupLine_Mac);
						}
					}

				// On Mac or iOS the duplicate and red-line buttons get platform-specific icons
				// (DupLine_Mac and Cmd_R). The null checks skip a button that was not returned
				// instead of dereferencing it.
				if (_myReplRedLineBut is not null)
					{ if (APP.isMAC || APP.isIOS)
						{ setButton_icon(indent, _myReplRedLineBut, Entity.Cmd_R);
						}
					}

				// Multi-select is hidden on every platform.
				multiSelBut().setVisible(indent, false);

				// Want space, so Paste Button is not at far right end. (Scroll can't scroll that far.)
				if (!APP.isPhone) {  addButtonToHeaderPanel(indent, BT_Clk__DoNothing, Entity.Space); }

				// Vertical scroll and zoom in/out are added together; zoom reset stays hidden.
				_myScrollVertBut = addButtonToHeader(indent, scrollVertBut(), kTT_Scroll_Vert);
				_myZoomInBut     = addButtonToHeader(indent, zoomInBut    (), kTT_ZoomIn);
				_myZoomOutBut    = addButtonToHeader(indent, zoomOutBut   (), kTT_ZoomOut);
				           zoomReset().setVisible(indent, false);

				// The section-row decrement and increment buttons sit at the end of this header
				// group, and the matrix button is hidden.
				_myRowDecBut  = addButtonToHeader(indent, secRowDecBut     (), kTT_RowDec);
				_myRowIncBut  = addButtonToHeader(indent, secRowIncBut     (), kTT_RowInc);
				   matrixBut().setVisible(indent, false);

				// setting order ********************************************************
				if (APP.isPhone)
				    {
				    // Side Button Panel
				    if (APP.hasNotch)
					    { _myLineShapeBut = addButtonToSidePanel(indent, BT_Clk__lineShapeBut , Entity.LineNote_ArrowStart, "Add a Line with Arrow between terms", ifState: onToolTip_state);
						  // Notch-phone side panel: line shape, group, clear colors, then shapes.
						  // After that, spacers separate the row, cell and font color menus and
						  // the up and down arrows.
						  _myGroupBut     = addButtonToSidePanel(indent, BT_Clk__groupBut     , Entity.But_Group          , kTT_GrpSections               , ifState: onToolTip_state);

					      _myClearColorsBut = addButtonToSidePanel(indent, BT_Clk__clearColorsBut, Entity.Color_Outline, createToolTips("Clear background color", "of cell or row"), ifState: onToolTip_state);

						  _myShapesBut      = addButtonToSidePanel(indent, BT_Clk__shapesBut     , Entity.RectangleMenu, "Select symbols to add a shape", ifState: onToolTip_state);

					      // Spacers call base.addButtonToSidePanel with BT_Clk__doNothing and
					      // Entity.Space, and their return value is discarded. The base qualifier
					      // calls the base-class version even if this class overrides it.
					      base                      .addButtonToSidePanel(indent, BT_Clk__doNothing      , Entity.Space);
					      _myRowColorsBut  = addButtonToSidePanel(indent, BT_Clk__rowColorsBut  , Entity.RowColor_menu , "Open row colors menu", ifState: onToolTip_state);
						       
					      base                      .addButtonToSidePanel(indent, BT_Clk__doNothing      , Entity.Space);
					      _myCellColorsBut = addButtonToSidePanel(indent, BT_Clk__cellColorsBut , Entity.CellColor_menu, "Open cell colors menu", ifState: onToolTip_state);

						  base                      .addButtonToSidePanel(indent, BT_Clk__doNothing      , Entity.Space);
						  _myFontColorsBut = addButtonToSidePanel(indent, BT_Clk__fontColorsBut , Entity.FontColor_menu, "Open font colors menu", ifState: onToolTip_state);

						  base                      .addButtonToSidePanel(indent, BT_Clk__doNothing      , Entity.Space);
						  // In the notch layout each of up and down is preceded by a spacer. Left,
						  // right, home, end, mouse and shift follow with no gaps.
						  _myArrowUpBut    = base        .addButtonToSidePanel(indent, BT_Clk__arrowUpBut     , Entity.KeyUp  , "Same as keyboard arrow keys");

						  base                      .addButtonToSidePanel(indent, BT_Clk__doNothing      , Entity.Space);
						  _myArrowDownBut  = base        .addButtonToSidePanel(indent, BT_Clk__arrowDownBut   , Entity.KeyDown, "Same as keyboard arrow keys");

						  _myArrowLeftBut  = base        .addButtonToSidePanel(indent, BT_Clk__arrowLeftBut   , Entity.KeyLeft    , "Same as keyboard arrow keys");
						  _myArrowRightBut = base        .addButtonToSidePanel(indent, BT_Clk__arrowRightBut  , Entity.KeyRight   , "Same as keyboard arrow keys");
						  _myArrowHomeBut  = base        .addButtonToSidePanel(indent, BT_Clk__arrowHomeBut   , Entity.Playback_Home, "Same as keyboard arrow keys");
						  _myArrowEndBut   = base        .addButtonToSidePanel(indent, BT_Clk__arrowEndBut    , Entity.Playback_End , "Same as keyboard arrow keys");
						  _myMouseBut      = addButtonToSidePanel(indent, BT_Clk__mouseBut     , Entity.Mouse        , kTT_Mouse);
						  _myShiftBut      = base        .addButtonToSidePanel(indent, BT_Clk__shiftBut      , Entity.Shift   , "Set or Clear Shift Lock");
						}
				   else
					   { _myHideShapesBut  = addButtonToSidePanel(indent, BT_Clk__hideShapesBut, Entity.Hide             , "Hide/Show shapes ", ifState: onToolTip_state);
						 _myGroupBut       = addButtonToSidePanel(indent, BT_Clk__groupBut     , Entity.But_Group      , kTT_GrpSections   , ifState: onToolTip_state);
						 _myLineShapeBut   = addButtonToSidePanel(indent, BT_Clk__lineShapeBut , Entity.LineNote_ArrowStart, "Add a Line with Arrow between terms", ifState: onToolTip_state);

					     _myShapesBut      = addButtonToSidePanel(indent, BT_Clk__shapesBut     , Entity.RectangleMenu, "Select symbols to add a shape", ifState: onToolTip_state);

					     _myClearColorsBut = addButtonToSidePanel(indent, BT_Clk__clearColorsBut, Entity.Color_Outline, createToolTips("Clear background color", "of cell or row"), ifState: onToolTip_state);

					     _myRowColorsBut   = addButtonToSidePanel(indent, BT_Clk__rowColorsBut  , Entity.RowColor_menu , "Open row colors menu", ifState: onToolTip_state);
						       
					     _myMouseBut       = addButtonToSidePanel(indent, BT_Clk__mouseBut     , Entity.Mouse, kTT_Mouse);
					     _myCellColorsBut  = addButtonToSidePanel(indent, BT_Clk__cellColorsBut , Entity.CellColor_menu, "Open cell colors menu", ifState: onToolTip_state);
						 _myShiftBut       = base        .addButtonToSidePanel(indent, BT_Clk__shiftBut      , Entity.Shift   , "Set or Clear Shift Lock");
						  _myFontColorsBut = addButtonToSidePanel(indent, BT_Clk__fontColorsBut , Entity.FontColor_menu, "Open font colors menu", ifState: onToolTip_state);

						  // All six arrow-style buttons share the tooltip "Same as keyboard arrow
						  // keys" and are added through base with no ifState argument.
						  _myArrowUpBut    = base        .addButtonToSidePanel(indent, BT_Clk__arrowUpBut     , Entity.KeyUp     , "Same as keyboard arrow keys");
						  _myArrowDownBut  = base        .addButtonToSidePanel(indent, BT_Clk__arrowDownBut   , Entity.KeyDown   , "Same as keyboard arrow keys");
						  _myArrowLeftBut  = base        .addButtonToSidePanel(indent, BT_Clk__arrowLeftBut   , Entity.KeyLeft   , "Same as keyboard arrow keys");
						  _myArrowRightBut = base        .addButtonToSidePanel(indent, BT_Clk__arrowRightBut  , Entity.KeyRight  , "Same as keyboard arrow keys");
						  _myArrowHomeBut  = base        .addButtonToSidePanel(indent, BT_Clk__arrowHomeBut   , Entity.Playback_Home, "Same as keyboard arrow keys");
						  _myArrowEndBut   = base        .addButtonToSidePanel(indent, BT_Clk__arrowEndBut    , Entity.Playback_End , "Same as keyboard arrow keys");
						}
				    }
				else // !isPhone
					{ if (!APP.isIOS) {  base.addButtonToSidePanel(indent, BT_Clk__doNothing, Entity.Space); }  // Creates space between buttons.
					  // Non-phone side panel, starting with the group button. Per the comment
					  // above, a leading spacer is added only when not on iOS.
					  _myGroupBut     = addButtonToSidePanel(indent, BT_Clk__groupBut    , Entity.But_Group, kTT_GrpSections, ifState: onToolTip_state);
					    // Gives the group button a thin top and bottom border.
					    if (!APP.isPhone) { _myGroupBut.setBorder_TopBot(eBorderType.Thin); }
					  // Non-phone order is group, hide shapes, line shape, shapes, clear colors,
					  // then the row, cell and font color menus, then mouse.
					  _myHideShapesBut  = addButtonToSidePanel(indent, BT_Clk__hideShapesBut, Entity.Hide                  , "Hide/Show shapes ", ifState: onToolTip_state);
					  _myLineShapeBut = addButtonToSidePanel(indent, BT_Clk__lineShapeBut, Entity.LineNote_ArrowStart, "Add a Line with Arrow between terms", ifState: onToolTip_state);
					  
					  _myShapesBut      = addButtonToSidePanel (indent, BT_Clk__shapesBut     , Entity.RectangleMenu  , "Select symbols to add a shape", ifState: onToolTip_state);

					  _myClearColorsBut = addButtonToSidePanel(indent, BT_Clk__clearColorsBut, Entity.Color_Outline, createToolTips("Clear background color", "of cell or row"), ifState: onToolTip_state);

					  _myRowColorsBut = addButtonToSidePanel(indent, BT_Clk__rowColorsBut, Entity.RowColor_menu , "Open row colors menu", ifState: onToolTip_state);
					  _myCellColorsBut  = addButtonToSidePanel(indent, BT_Clk__cellColorsBut , Entity.CellColor_menu, "Open cell colors menu", ifState: onToolTip_state);
					  _myFontColorsBut  = addButtonToSidePanel(indent, BT_Clk__fontColorsBut,  Entity.FontColor_menu, "Open font colors menu", ifState: onToolTip_state);
					  _myMouseBut       = addButtonToSidePanel(indent, BT_Clk__mouseBut, Entity.Mouse, kTT_Mouse);

					  // Arrows come next, with shift placed between right and home and end last.
					  _myArrowUpBut     = base.addButtonToSidePanel(indent, BT_Clk__arrowUpBut , Entity.KeyUp   , "Same as keyboard arrow keys");
					  _myArrowDownBut   = base.addButtonToSidePanel(indent, BT_Clk__arrowDownBut, Entity.KeyDown , "Same as keyboard arrow keys");
					  _myArrowLeftBut   = base.addButtonToSidePanel(indent, BT_Clk__arrowLeftBut, Entity.KeyLeft , "Same as keyboard arrow keys");
					  _myArrowRightBut  = base.addButtonToSidePanel(indent, BT_Clk__arrowRightBut, Entity.KeyRight, "Same as keyboard arrow keys");
					  _myShiftBut       = base.addButtonToSidePanel(indent, BT_Clk__shiftBut,  Entity.Shift      , "Set or Clear Shift Lock");

					  _myArrowHomeBut   = base.addButtonToSidePanel(indent, BT_Clk__arrowHomeBut , Entity.Playback_Home, "Same as keyboard arrow keys");
					  _myArrowEndBut    = base.addButtonToSidePanel(indent, BT_Clk__arrowEndBut  , Entity.Playback_End, "Same as keyboard arrow keys");
					}

				// The accessor-based mouse and play-edit buttons are hidden on every platform.
				mouseBut   ().setVisible(indent, false);
				playEditBut().setVisible(indent, false);

				// Runs on every platform after the side panel is built. The _myHideLinesBut
				// assigned here is the button whose icon is set just below.
				_myOpMenuBut    = addButtonToHeader(indent, opMenuBut (), createToolTips("Open the context menu.", " (Right-Clk)"), ifState: onToolTip_state);
				_myHideLinesBut = addButtonToHeader(indent, hideLinesBut(), createToolTips("Remove Labels and Cell Borders."), ifState: onToolTip_state);

				_myKeyboardPnl.setNamedPtr_extra("KeyboardPanel");
				// Only when APP.isDrd: the keyboard panel and its box get fixed rectangles at the
				// origin. The panel is 2500 units square and the box 3500 units square.
				if (APP.isDrd) { _myKeyboardPnl.myRect = new MyRectangle(  0,   0, 2500, 2500);
					             _myKeyboardPB .myRect = new MyRectangle(  0,   0, 3500, 3500);
				               }

				// The side panel is shown on every platform and given the same content background
				// as the editor box.
				_mySideButPnl.setVisible(indent, true, "");
				_mySideButPnl.myBackColor = SysConst.kContentPnl_BackColor;

				forwardBut().setVisible(indent, false);

				// The icon follows the current APP.SkipDrawLines flag: HideLines_off while lines
				// are skipped, HideLines otherwise.
				if (APP.SkipDrawLines) { setButton_icon(indent, _myHideLinesBut, Entity.HideLines_off); }
				    else               { setButton_icon(indent, _myHideLinesBut, Entity.HideLines); }

				// Called last, after every button field set in this method has been assigned.
				loadCommonControlPtrs(indent);

				return;   //============================================================================
				}  // end FixLayoutOrder --------------------------------------------------------


			//---------------------------------------------------------------
			// Form Events BT_Clk
			//---------------------------------------------------------------

			// Need to see the return value, so it can't go through
			// ----------------BT_ClkLow---------------
			public static bool BT_Clk__DoNothing(string indent)
				{ return true;
				}
			} // end class Form_Editor

		} // end class MyForms
	} // End namespace
