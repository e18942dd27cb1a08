/*
 * Runs one queued editor action, a MyToDo, by handing it to the editor form's editing, drawing,
 * view, clipboard and file routines. ProcessKey passes td._myToDo through several switches in a
 * fixed order. The first turns the current cursor off for a set of row, menu and drawing actions.
 * The next ones check the permission of the relevant file for editing and saving actions, and the
 * last one carries out the action. Many editing cases call td.Edits before they change anything,
 * some first append an undo snapshot to the page, and a few queue a follow-up to-do through
 * APP.addMyToDo instead of acting at once.
 */
using TMA_Cloud;

using DebugStuff;

using static DebugStuff.Global;

namespace EqE_App
{
public partial class MyForms {
	public partial class Form_Editor : MyForms.MyFormType
	{

		/// <summary>
		/// Handles the action in td._myToDo using operands held in td: _myBase, _myBaseList,
		/// _myInt, _myString, _myString_1, _myPoint, _myB and _myB1, whose meaning depends on the
		/// case; indent is the prefix for debug output. Every path returns true, including one
		/// where a permission check stops the action and one where Enter only closes an open
		/// message.
		/// </summary>
		public override bool ProcessKey ( string indent, APP.MyToDo td )
		{
			// Because this is true, each cell-combining case below (eCombineAdd, eCombineMult,
			// eDistributive, eCleanup, eRemoveParens) prints the target cell's named pointer and
			// passes true on to the Do* routine.
			bool debug = true;

			// Actions listed here call APP.TurnCurrentCursorOff before the permission checks and
			// the action itself run; every other action leaves the cursor as it is.
			switch ( td._myToDo )
			{
				// --- main form buds
				case APP.eToDo.eDupRow:
				case APP.eToDo.eReplRedLine:
				case APP.eToDo.eDupSide:
				// --- text areas
				case APP.eToDo.eCopyCell2Clipboard:
				case APP.eToDo.eCopyRow2Clipboard:
				case APP.eToDo.eCopySelection:
				// --- context menus
				case APP.eToDo.eSwapSides:
				case APP.eToDo.eRemoveRedLine:
				case APP.eToDo.ePasteRow_before:
				case APP.eToDo.ePasteRow_after:
				case APP.eToDo.eInsert_RowAbove:
				case APP.eToDo.eInsert_Row:
				case APP.eToDo.eMatrixMenu:
				case APP.eToDo.ePasteNote:
				case APP.eToDo.eInsert_Drawing:
				case APP.eToDo.eInsert_Page:
				case APP.eToDo.eDelete_Row:
				case APP.eToDo.eDelete_Images:
				case APP.eToDo.eDelete_Page:

				case APP.eToDo.eDBA_UndeleteFiles:		// DBA
				case APP.eToDo.eDBA_GetUsers:			// DBA
				case APP.eToDo.eDBA_GetUserFiles:		// DBA
				case APP.eToDo.eDBA_GetUsersOrgs:		// DBA

				// ---- Drawing palette
				case APP.eToDo.eDrawing_Line:
				case APP.eToDo.eDrawing_Point:
				case APP.eToDo.eDrawing_Circle:
				case APP.eToDo.eDrawing_UnitCircle:
				case APP.eToDo.eDrawing_Ellipse:
				case APP.eToDo.eDrawing_Arc:
				case APP.eToDo.eDrawing_ArcCircle:
				case APP.eToDo.eDrawing_Image:
				case APP.eToDo.eDrawing_Rectangle:
				case APP.eToDo.eDrawing_Square:
				case APP.eToDo.eDrawing_Cell_Eq:
				case APP.eToDo.eDrawing_Cell_Eq_deg:
				case APP.eToDo.eDrawing_Cell_Eq_rad:
				case APP.eToDo.eDrawing_Cell_Eq_pts:
				case APP.eToDo.eDrawing_Grid:
				case APP.eToDo.eDrawing_NumLine:
				case APP.eToDo.eDrawing_Tri_R:
				case APP.eToDo.eDrawing_Tri_R3060:
				case APP.eToDo.eDrawing_Tri_Eq:
				case APP.eToDo.eDrawing_Angle_Adj:
				case APP.eToDo.eDrawing_Poly:
					APP.TurnCurrentCursorOff ( indent );
					break;
			}



			switch ( td._myToDo )
			{
				case APP.eToDo.eCombineAdd:
				case APP.eToDo.eCombineMult:
				case APP.eToDo.eDistributive:
				case APP.eToDo.eCleanup:

				case APP.eToDo.eInsert_RowCmtAbove:
				case APP.eToDo.eInsert_RowCmt:

				case APP.eToDo.eInsert_NewLine:
				case APP.eToDo.eInsert_Tab:

				case APP.eToDo.eInsert_Section:
				case APP.eToDo.eGroup_Section:

				case APP.eToDo.eColor_Row:
				case APP.eToDo.eColor_Cell:
				case APP.eToDo.eColorHighlight:
				case APP.eToDo.eClearColors:
				case APP.eToDo.eFontColor:

				case APP.eToDo.eDD_Clear:
				case APP.eToDo.eDelete_Rows:

				case APP.eToDo.eDBA_DeleteDebugFile:
				case APP.eToDo.eDBA_DeleteBugReports:


				case APP.eToDo.eTabs:
				case APP.eToDo.eCascade:

				case APP.eToDo.eZoomIn:
				case APP.eToDo.eZoomOut:
				case APP.eToDo.eZoomDef:

				case APP.eToDo.eOpenSections:
				case APP.eToDo.eCloseSections:
				case APP.eToDo.eToggleRowNotes:

				case APP.eToDo.eTile:
				case APP.eToDo.eSideBySide:


				case APP.eToDo.eDrawing_Protractor:
				case APP.eToDo.eDrawing_Adj:
				break;
			}

			// -----------------------------------------------

			MyPage tPage;
			// fi starts null and is filled only from a page diag's fileInfo; the gates below hand
			// it to CheckHavePermission even when it is still null.
			TMA_Cloud.MyFileInfo fi = null;

			// Gate for document-changing actions and keyboard edits: fi comes from the topmost
			// page's page diag, and permission is checked with false as the last argument. When
			// the check fails, the method logs the action and returns true, so the final switch
			// never runs for it.
			switch ( td._myToDo )
			{
				// ---- Main form buttons
				case APP.eToDo.eEq_LikeTermsAdd:
				case APP.eToDo.eEq_LikeTermsMult:
				case APP.eToDo.eEq_Dist:
				case APP.eToDo.eEq_Cleanup:
				case APP.eToDo.eEq_RemParens:
				case APP.eToDo.eSwapSides:
				case APP.eToDo.eRemoveRedLine:
				case APP.eToDo.eMatrixMenu:
				case APP.eToDo.ePasteNote:
				case APP.eToDo.eDupRow:
				case APP.eToDo.eReplRedLine:
				case APP.eToDo.eDupSide:
				case APP.eToDo.eCombineAdd:
				case APP.eToDo.eCombineMult:
				case APP.eToDo.eDistributive:
				case APP.eToDo.eCleanup:
				case APP.eToDo.ePasteRow_before:
				case APP.eToDo.ePasteRow_after:
				case APP.eToDo.eInsert_RowAbove:
				case APP.eToDo.eInsert_Row:
				case APP.eToDo.eInsert_RowCmtAbove:
				case APP.eToDo.eInsert_RowCmt:
				case APP.eToDo.eInsert_Drawing:
				case APP.eToDo.eInsert_Page:
				case APP.eToDo.eDelete_Row:
				case APP.eToDo.eDelete_Rows:
				case APP.eToDo.eDelete_Shapes:

				// ---- Keyboard buttons
				case APP.eToDo.eButton_Char:

				case APP.eToDo.eButton_ParAdd:
				case APP.eToDo.eButton_ParDelete:

				case APP.eToDo.eButton_Tab:
				case APP.eToDo.eButton_BackSpace:
				case APP.eToDo.eButton_Enter:

				case APP.eToDo.eButton_Delete:

				case APP.eToDo.eButton_Space:
				case APP.eToDo.eButton_NextKybrd:

				case APP.eToDo.eButton_Ctrl_Plus:
				case APP.eToDo.eButton_Ctrl_Minus:

				case APP.eToDo.eButton_Shift_Delete:
				case APP.eToDo.eButton_Underscore:
				case APP.eToDo.eButton_Minus:
				case APP.eToDo.eButton_Caret:
				case APP.eToDo.eButton_Slash:

				case APP.eToDo.eButton_LeftParen:
				case APP.eToDo.eButton_LeftBrack:
				case APP.eToDo.eButton_LeftBrace:

				case APP.eToDo.eButton_Ctrl_Shift_S:
				case APP.eToDo.eButton_Ctrl_D:
				case APP.eToDo.eButton_Ctrl_N:
				case APP.eToDo.eButton_Ctrl_R:
				case APP.eToDo.eButton_Ctrl_S:
				case APP.eToDo.eButton_Ctrl_V:
				case APP.eToDo.eButton_Ctrl_X:
				case APP.eToDo.eButton_Ctrl_Y:
				case APP.eToDo.eButton_Ctrl_Z:

				case APP.eToDo.eDelete_Page:
				
				case APP.eToDo.eButton_GB_New:
				case APP.eToDo.eButton_GB_Copy:
				case APP.eToDo.eButton_GB_Del:

				// ---- Drawing palette
				case APP.eToDo.eDrawing_Line:
				case APP.eToDo.eDrawing_Point:
				case APP.eToDo.eDrawing_Circle:
				case APP.eToDo.eDrawing_UnitCircle:
				case APP.eToDo.eDrawing_Ellipse:
				case APP.eToDo.eDrawing_Arc:
				case APP.eToDo.eDrawing_ArcCircle:
				case APP.eToDo.eDrawing_Image:

				case APP.eToDo.eDrawing_Rectangle:
				case APP.eToDo.eDrawing_Square:
				case APP.eToDo.eDrawing_Cell_Eq:
				case APP.eToDo.eDrawing_Cell_Eq_deg:
				case APP.eToDo.eDrawing_Cell_Eq_rad:
				case APP.eToDo.eDrawing_Cell_Eq_pts:
				case APP.eToDo.eDrawing_Tri_R:
				case APP.eToDo.eDrawing_Tri_R3060:
				case APP.eToDo.eDrawing_Tri_Eq:
				case APP.eToDo.eDrawing_Adj:
				case APP.eToDo.eDrawing_Angle_Adj:
				case APP.eToDo.eDrawing_Poly:
				case APP.eToDo.eDrawing_Grid:
				case APP.eToDo.eDrawing_NumLine:

				case APP.eToDo.eRemoveParens:
				case APP.eToDo.eSquareSelection:
				case APP.eToDo.eSqRootSelection:
					// The page is looked up afresh here, so the check applies to whatever page is
					// topmost now, not to td._myBase.
					tPage = APP.getTopmostMyPage ();
					fi = null;
				if ( tPage != null )
				{
					if ( fi == null ) {
						MyPageDiag tpd = tPage.Get_myPageDiag();
						if ( tpd != null ) {
							fi = tpd.fileInfo;
						}
					}

				}
				else
				{
					// When no page is open the user gets this box; fi stays null and the
					// permission check below still runs with it.
					APP.SendMsgBox_OK ( indent, "No page open", "Must have an active page", "for this feature" );
				}

				// Same check for every action in this group; a false result ends the whole method
				// here.
				if ( CheckHavePermission(indent, fi, false) == false)
				{
					MyDebug.DPrint(sprintf("{0}No permission for key: {1}", indent, td.ToString()));
					return true;
				}
				break;
			}

			// I allow lots of things to be done if the change only to local, eg text editin
			// then sync when saved
			switch ( td._myToDo )
			{
				// A local auto-save takes its file info from td._myBase rather than from the
				// topmost page. If td._myBase is not a MyPageDiag, it is logged with an
				// eye-catcher and fi stays null.
				case APP.eToDo.eAutoSaveFile_Local:

					fi = null;
					if ( ! ( td._myBase is MyPageDiag) ) {
						MyDebug.DPrint_eyeCatcher(sprintf("{0}page_diag is not MyPageDiag: {1}", indent, td._myBase?.namedPtr ) );
					} else {
						MyPageDiag page_diag = (MyPageDiag) td._myBase;
						if ( page_diag != null ) {
							fi = page_diag.fileInfo;
						} else {
							MyDebug.DPrint(sprintf("{0}page_diag is null:", indent));
						}
					}

					 // Checked with true as the last argument, the same value the save gate below
					 // uses and unlike the edit gate above, which passes false.
					 if ( CheckHavePermission(indent, fi, true) == false)
					 {
					 	MyDebug.DPrint(sprintf("{0}No permission for key: {1}", indent, td.ToString()));
					 	return true;		// break; with message
					 }
				 	break;

					// Save and make-read-only look up the file info of the topmost page's page
					// diag and check it with true. The final switch's eMakeReadOnly case then
					// works on td._myBase, not on this page.
					case APP.eToDo.eSaveFile:
					case APP.eToDo.eMakeReadOnly:
						tPage = APP.getTopmostMyPage ();
						fi = null;
						if ( tPage != null )
						{

							if ( fi == null ) {
								var tpd = tPage.Get_myPageDiag();
								if ( tpd != null ) {
									fi = tpd.fileInfo;
								} else {
									MyDebug.DPrint(sprintf("{0}page_diag is null:", indent));
							}
						} else {
							MyDebug.DPrint(sprintf("{0}fi is null:", indent));
						}
					}
					else
					{
						MyDebug.DPrint(sprintf("{0}Page is null:", indent));
					}
					if ( CheckHavePermission(indent, fi, true) == false)
					{
						MyDebug.DPrint(sprintf("{0}No permission for key: {1}", indent, td.ToString()));
						return true;
					}
					break;

			}

			// Performs the action; an action reaches this switch only after any gate above that
			// lists it has passed.
			switch ( td._myToDo )
			{

				// ---- Main form buttons
				case APP.eToDo.eEq_LikeTermsAdd:
					// td.Edits runs before the change in each of the main-form equation actions
					// here.
					td.Edits(indent);
					MyBase.LikeTermsAdd ( indent, td._myBase );
					break;

				case APP.eToDo.eEq_LikeTermsMult:
					td.Edits(indent);
					MyBase.LikeTermsMult ( indent, td._myBase );
					break;

				case APP.eToDo.eEq_Dist:
					td.Edits(indent);
					MyBase.Distributive ( indent, td._myBase );
					break;

				case APP.eToDo.eEq_Cleanup:
					td.Edits(indent);
					MyBase.Cleanup ( indent, td._myBase );
					break;

				case APP.eToDo.eEq_RemParens:
					td.Edits(indent);
					MyBase.RemoveParens ( indent, td._myBase );
					break;

				case APP.eToDo.eSwapSides:
					td.Edits(indent);
					SwapSides ( indent, td._myBase );
					break;

				case APP.eToDo.eRemoveRedLine:
					td.Edits(indent);
					RemoveRedLine ( indent, td._myBase );
					break;

				case APP.eToDo.eDupRow:
					// Duplicating a row is not preceded by td.Edits; afterwards every XML
					// clipboard is cleared with true as the flag.
					DupRow ( indent, td._myBase, false );
					APP.Clr_AllClipBoards_xml (indent, true);
					break;

				case APP.eToDo.eReplRedLine:
					ReplRedLine ( indent, td._myBase );
					APP.Clr_AllClipBoards_xml (indent, true);
					break;

				case APP.eToDo.eDupSide:
					// Duplicates one side with false as the flag, the same value that eDupRow
					// passes to DupRow.
					DupSide ( indent, td._myBase, false );
					break;

				case APP.eToDo.eCombineAdd:
					// td._myInt indexes a child of APP.lastNewRow. An undo snapshot is appended to
					// that child's page before any change, and the null-conditional skips the
					// snapshot when the child has no page.
					MyBase cellAdd = APP.lastNewRow.ChildAt ( td._myInt );
					cellAdd.Get_myPage()?.Page_UndoXmlList_Append(indent);
					if ( debug ) {
						MyDebug.DPrint(sprintf("{0} {1}", indent, Dynamics.NamedPtr(cellAdd)));
					}
					// Only a cell is combined; any other child type is left untouched after the
					// snapshot.
					if ( MyBase.isMyCell(cellAdd) ) {
						// The cell is passed by ref, so DoCombineForAdd can replace cellAdd with
						// another node.
						MyBase.DoCombineForAdd ( indent, ref cellAdd, debug );
					}
					break;

				case APP.eToDo.eCombineMult:
					// Same steps as eCombineAdd: pick the child of APP.lastNewRow at td._myInt,
					// snapshot its page for undo, then call DoCombineForMult by ref only if the
					// child is a cell.
					MyBase cellMult = APP.lastNewRow.ChildAt ( td._myInt );
					cellMult.Get_myPage()?.Page_UndoXmlList_Append(indent);
					if ( debug ) {
						MyDebug.DPrint(sprintf("{0} {1}", indent, Dynamics.NamedPtr(cellMult)));
					}
					if ( MyBase.isMyCell(cellMult) ) {
						MyBase.DoCombineForMult ( indent, ref cellMult, debug );
					}
					break;

				case APP.eToDo.eDistributive:
					// Same pattern, calling DoDistributive on the chosen cell.
					MyBase cellDist = APP.lastNewRow.ChildAt ( td._myInt );
					cellDist.Get_myPage()?.Page_UndoXmlList_Append(indent);
					if ( debug ) {
						MyDebug.DPrint(sprintf("{0} {1}", indent, Dynamics.NamedPtr(cellDist)));
					}
					if ( MyBase.isMyCell(cellDist) ) {
						MyBase.DoDistributive ( indent, ref cellDist, debug );
					}
					break;

				case APP.eToDo.eCleanup:
					// Same pattern, calling DoCleanup on the chosen cell.
					MyBase cellClean = APP.lastNewRow.ChildAt ( td._myInt );
					cellClean.Get_myPage()?.Page_UndoXmlList_Append(indent);
					if ( debug ) {
						MyDebug.DPrint(sprintf("{0} {1}", indent, Dynamics.NamedPtr(cellClean)));
					}
					if ( MyBase.isMyCell(cellClean) ) {
						MyBase.DoCleanup ( indent, ref cellClean, debug );
					}
					break;

				case APP.eToDo.eRemoveParens:
					// Same pattern, calling DoRemoveParens on the chosen cell.
					MyBase cellParens = APP.lastNewRow.ChildAt ( td._myInt );
					cellParens.Get_myPage()?.Page_UndoXmlList_Append(indent);
					if ( debug ) {
						MyDebug.DPrint(sprintf("{0} {1}", indent, Dynamics.NamedPtr(cellParens)));
					}
					if ( MyBase.isMyCell(cellParens) ) {
						MyBase.DoRemoveParens ( indent, ref cellParens, debug );
					}
					break;

				// --- text areas
				case APP.eToDo.eCopySelection:
					// This overload takes two flags, true then false; eButton_Ctrl_X further down
					// calls it with only false.
					CopySelOrCellOrCmt ( indent, true, false );
					break;

				case APP.eToDo.eCopyRow2Clipboard:
					td.Edits(indent);
					CopyRow ( indent, td._myBase );
					break;

				// --- colors
				case APP.eToDo.eColor_Cell:
					td.Edits(indent);
					// td._myInt carries the colour value; both trailing flags are false, the same
					// as for ColorRow below.
					ColorCell ( indent, td._myBase, td._myInt, false, false );
					break;

				case APP.eToDo.eColor_Row:
					td.Edits(indent);
					ColorRow ( indent, td._myBase, td._myInt, false, false );
					break;

				case APP.eToDo.eColorHighlight:
					td.Edits(indent);
					ColorSelection ( indent, td._myBase, 6 );
					break;

				case APP.eToDo.eFontColor:
					td.Edits(indent);
					// Only the colour value in td._myInt is passed; the font colour applies
					// without a target base.
					ColorFont ( indent, td._myInt );
					break;

				case APP.eToDo.eClearColors:
					td.Edits(indent);
					// Clears colours with no explicit base (null) and true as the flag.
					do_ColorClear ( indent, null, true );
					break;

				// --- context menus
				case APP.eToDo.ePasteRow_after:
					td.Edits(indent);
					// The third argument picks the side: true pastes after td._myBase, false
					// before it.
					PasteRow ( indent, td._myBase, true );
					break;

				case APP.eToDo.ePasteRow_before:
					td.Edits(indent);
					PasteRow ( indent, td._myBase, false );
					break;

				case APP.eToDo.eInsert_RowAbove:
					td.Edits(indent);
					APP.touchAnnotate_Add ( indent, "Insert Row above" );
					InsertRow ( indent, td._myBase, true );
					break;

				case APP.eToDo.eInsert_Row:
					td.Edits(indent);
					InsertRow ( indent, td._myBase, false );
					break;

				case APP.eToDo.eInsert_RowCmtAbove:
					td.Edits(indent);
					APP.touchAnnotate_Add ( indent, "Insert Comment above" );
					InsertRowCmtAbove ( indent, td._myBase );
					break;

				case APP.eToDo.eInsert_RowCmt:
					td.Edits(indent);
					APP.touchAnnotate_Add ( indent, "Insert Comment" );
					// The comment row is built from td._myString; the Enter key queues this action
					// with CloudML.kEmptyCmtRow as that string.
					InsertRowCmt ( indent, td._myBase, td._myString );
					break;

				case APP.eToDo.eInsert_NewLine:
					td.Edits(indent);
					InsertTextNewLine ( indent, td._myBase );
					break;

				case APP.eToDo.eInsert_Tab:
					td.Edits(indent);
					InsertTextTab ( indent, td._myBase );
					break;

				case APP.eToDo.eInsert_Drawing:
					td.Edits(indent);
					APP.touchAnnotate_Add ( indent, "Insert Drawing below" );
					InsertDrawing ( indent, td._myBase );
					break;

				case APP.eToDo.eDelete_Rows:
					td.Edits(indent);
					APP.touchAnnotate_Add ( indent, "Delete Rows" );
					// This is the one case in this switch that works on td._myBaseList rather than
					// td._myBase.
					DeleteRows ( indent, td._myBaseList );
					break;

				case APP.eToDo.eDelete_Row:
					td.Edits(indent);
					APP.touchAnnotate_Add ( indent, "Delete Row" );
					DeleteRow ( indent, td._myBase, false );
					break;

				case APP.eToDo.eInsert_Section:
					td.Edits(indent);
					InsertSection ( indent, td._myBase );
					break;

				case APP.eToDo.eGroup_Section:
					td.Edits(indent);
					GroupIntoSection ( indent );
					break;

				case APP.eToDo.eDelete_Shapes:
					td.Edits(indent);
					DeleteShapes ( indent, td._myBase );
					break;

				case APP.eToDo.eDD_Clear:
					// Skip_DD_Clear suppresses one clear only, because it is reset to false on
					// every pass. For example, with the flag true the first eDD_Clear does nothing
					// and resets it, and the next eDD_Clear calls DD__Clear.
					if ( ! APP.Skip_DD_Clear ) {
						APP.DD__Clear ( indent );
					}
					APP.Skip_DD_Clear = false;
					break;

				case APP.eToDo.eButton_ParAdd:
					td.Edits(indent);
					AddParens ( indent );
					break;

				case APP.eToDo.eButton_ParDelete:
					td.Edits(indent);
					DeleteParens ( indent );
					break;

				case APP.eToDo.eSquareSelection:
					td.Edits(indent);
					SquareSelection ();
					break;

				case APP.eToDo.eSqRootSelection:
					td.Edits(indent);
					SqRootSelection ();
					break;

				// --- view
				case APP.eToDo.eZoomIn:
					// The two flags pick the zoom: (true, false) zooms in, (false, false) zooms
					// out, and (true, true) restores the default, as the next two cases show.
					zoomDiagWin ( indent, true, false );
					break;

				case APP.eToDo.eZoomOut:
					zoomDiagWin ( indent, false, false );
					break;

				case APP.eToDo.eZoomDef:
					zoomDiagWin ( indent, true, true );
					break;

				case APP.eToDo.eOpenSections:
					openSections ( indent );
					break;

				case APP.eToDo.eCloseSections:
					closeSections ( indent );
					break;

				case APP.eToDo.eToggleRowNotes:
					toggleRowNotes ( indent );
					break;

				case APP.eToDo.eTabs:
					Do_Tabs ( indent );
					break;

				case APP.eToDo.eCascade:
					Do_Cascade ( indent, td._myBase );
					break;

				case APP.eToDo.eButton_BackSpace:
					td.Edits(indent);
					// td._myInt is passed straight through to BackSpace with false as the flag.
					BackSpace ( indent, td._myInt, false );
					break;

				case APP.eToDo.eButton_Delete:
					td.Edits(indent);
					// After one Delete, the row clipboards and the late-paste clipboard are
					// cleared, so a later paste cannot bring back the old row XML. The delete
					// button then flashes.
					DeleteKey ( indent, 1, false );
					APP.Clr_RowClipBoards_xml ( indent );
					APP.ClpBrd_forLatePaste_xml = null;
					APP.setButtonForFlash ( indent, _myDelBut?.getMyVS());
					break;

				case APP.eToDo.eDrawing_Rectangle:
					td.Edits(indent);
					// Each drawing case follows this form: td.Edits, then a NewDrawing_* call with
					// td._myBase, td._myPoint, td._myB and td._myB1. Only eDrawing_Adj and
					// eDrawing_Poly also pass td._myInt.
					NewDrawing_Rectangle ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Square:
					td.Edits(indent);
					NewDrawing_Square ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Line:
					td.Edits(indent);
					NewDrawing_Line ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Circle:
					td.Edits(indent);
					NewDrawing_Circle ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_UnitCircle:
					td.Edits(indent);
					NewDrawing_UnitCircle ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Ellipse:
					td.Edits(indent);
					NewDrawing_Ellipse ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Arc:
					td.Edits(indent);
					NewDrawing_Arc ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_ArcCircle:
					td.Edits(indent);
					NewDrawing_ArcCircle ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Point:
					td.Edits(indent);
					NewDrawing_Point ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Cell_Eq:
					td.Edits(indent);
					NewDrawing_Cell_Eq ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Cell_Eq_deg:
					td.Edits(indent);
					NewDrawing_Cell_Eq_deg ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Cell_Eq_rad:
					td.Edits(indent);
					NewDrawing_Cell_Eq_rad ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Cell_Eq_pts:
					td.Edits(indent);
					NewDrawing_Cell_Eq_pts ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Tri_R:
					td.Edits(indent);
					NewDrawing_Tri_R ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Tri_R3060:
					td.Edits(indent);
					NewDrawing_Tri_R3060 ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Tri_Eq:
					td.Edits(indent);
					NewDrawing_Tri_Eq ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Adj:
					td.Edits(indent);
					NewDrawing_Adj ( indent, td._myBase, td._myPoint, td._myInt, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Angle_Adj:
					td.Edits(indent);
					NewDrawing_Angle_Adj ( indent, td._myBase,td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Poly:
					td.Edits(indent);
					NewDrawing_Poly ( indent, td._myBase,td._myPoint, td._myInt, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_Grid:
					td.Edits(indent);
					NewDrawing_Grid ( indent, td._myBase,td._myPoint, td._myB, td._myB1);
					break;

				case APP.eToDo.eDrawing_NumLine:
					td.Edits(indent);
					NewDrawing_NumLine ( indent, td._myBase, td._myPoint, td._myB, td._myB1);
					break;

				// -------------
				case APP.eToDo.eOpenKeyboard:
					// The keyboard is switched off first, then switched on again with the choice
					// in td._myInt.
					APP.Keyboard_Off (indent);
					APP.Keyboard_On (td._myInt);
					break;

				case APP.eToDo.eButton_Char:
					// A selected MyTextBox takes the character itself; otherwise the keystroke
					// goes to the app-wide handler.
					if ( APP.Selected_MyTextBox != null ) {
						APP.Selected_MyTextBox.HandleKeystroke_Insert(indent, td._myBase);
					}else {
						APP.HandleKeystroke(indent, td._myBase);
					}
					break;

				// When checkIfSelectRect returns true, the arrow is treated as handled and the
				// case ends without the button flash or the cursor move. The other three arrow
				// cases below follow the same steps.
				case APP.eToDo.eButton_Up:
					// mouse click on arrow button
					if ( checkIfSelectRect ( indent, eKeyDirection.Up) ) {
						break;
					}
					APP.setButtonForFlash ( indent, _myArrowUpBut?.getMyVS());
					// APP.doShift decides whether this move extends the selection.
					MoveCursor_byArrow( indent, eKeyDirection.Up, APP.doShift);


					break;

				case APP.eToDo.eButton_Down:
					// mouse click on arrow button
					if ( checkIfSelectRect ( indent, eKeyDirection.Down) ) {
						break;
					}

					APP.setButtonForFlash ( indent, _myArrowDownBut?.getMyVS());

					MoveCursor_byArrow( indent, eKeyDirection.Down, APP.doShift);
					break;

				case APP.eToDo.eButton_Left:
					// mouse click on arrow button
					if ( checkIfSelectRect ( indent, eKeyDirection.Left) ) {
						break;
					}
					APP.setButtonForFlash ( indent, _myArrowLeftBut?.getMyVS());
					MoveCursor_byArrow( indent, eKeyDirection.Left, APP.doShift);
					break;

				case APP.eToDo.eButton_Right:
					// mouse click on arrow button
					if ( checkIfSelectRect ( indent, eKeyDirection.Right) ) {
						break;
					}
					APP.setButtonForFlash ( indent, _myArrowRightBut?.getMyVS());
					MoveCursor_byArrow( indent, eKeyDirection.Right, APP.doShift);
					break;

				// The shifted arrow variants always pass true, whatever APP.doShift holds, and
				// they flash no button.
				case APP.eToDo.eButton_Up_Shifted:
					MoveCursor_byArrow( indent, eKeyDirection.Up, true);
					break;

				case APP.eToDo.eButton_Down_Shifted:
					MoveCursor_byArrow( indent, eKeyDirection.Down, true);
					break;

				case APP.eToDo.eButton_Left_Shifted:
					MoveCursor_byArrow( indent, eKeyDirection.Left, true);
					break;

				case APP.eToDo.eButton_Right_Shifted:
					MoveCursor_byArrow( indent, eKeyDirection.Right, true);
					break;

				case APP.eToDo.eButton_Ctrl_ArrowUp:
					BT_Clk__secRowDecBut ( indent );
					break;

				case APP.eToDo.eButton_Ctrl_ArrowDown:
					BT_Clk__secRowIncBut ( indent );
					break;

				// These keys are matched so they take no action here and do not fall into the
				// default branch.
				case APP.eToDo.eButton_PgUp:
				case APP.eToDo.eButton_PgDn:
				case APP.eToDo.eButton_Ctrl_Tab:
					break;

				case APP.eToDo.eMakePDF:
					// td._myBase is cast to MyPage, so any other type there throws
					// InvalidCastException. td._myString and td._myString_1 are passed through
					// unchanged.
					MyPage._getPdfFromCloud(indent, td._myString, (MyPage)td._myBase, td._myString_1);
					break;

				case APP.eToDo.eGrabBar_Max:
					// Maximizes the topmost grab bar if there is one; without one nothing happens.
					MyGrabBar mgb2 = APP.getTopMostGrabBar ();
					if ( mgb2 != null ) {
						mgb2._my_Max ( null );
					}
					break;

				// Each grab-bar navigation case (prev, next, new, copy, delete) clears MyOp's
				// sequence list before acting on td._myBase.
				case APP.eToDo.eButton_GB_Prev:
					// ================================
					MyOp.ClearSeq_List ( "" );
					// --------------------------------
					GB_doMyPrev ( indent, td._myBase);
					break;

				case APP.eToDo.eButton_GB_Next:
					// ================================
					MyOp.ClearSeq_List ( "" );
					// --------------------------------
					GB_doMyNext ( indent, td._myBase);
					break;

				case APP.eToDo.eButton_GB_New:
					// mouse click on arrow button
					// ================================
					MyOp.ClearSeq_List ( "" );
					// --------------------------------
					GB_doMyNew ( indent, td._myBase);
					break;

				case APP.eToDo.eButton_GB_Copy:
					// mouse click on arrow button
					// ================================
					MyOp.ClearSeq_List ( "" );
					// --------------------------------
					GB_doMyCopy ( indent, td._myBase);
					break;

				case APP.eToDo.eButton_GB_Del:
					// ================================
					MyOp.ClearSeq_List ( "" );
					// --------------------------------
					GB_doMyDel ( indent, td._myBase);
					break;

				case APP.eToDo.eButton_Ctrl_Plus:
					// Flashes the zoom buttons by reaching _myZoomInBut and _myZoomOutBut
					// directly, without the null-conditional used for the other buttons.
					BT_Clk__zoomInBut ( indent );
					APP.setButtonForFlash ( indent, _myZoomInBut.getMyVS() );
					break;

				case APP.eToDo.eButton_Ctrl_Minus:
					BT_Clk__zoomOutBut ( indent );
					APP.setButtonForFlash ( indent, _myZoomOutBut.getMyVS() );
					break;

				case APP.eToDo.eButton_Slash:
					APP.touchAnnotate_Add ( indent, "Slash-Fraction" );
					InsertFraction ( indent );
					break;

				case APP.eToDo.eButton_Caret:
					APP.touchAnnotate_Add ( indent, "Shift-^ insert superscript" );
					InsertSuperscript( indent );
					break;

				case APP.eToDo.eButton_Underscore:
					// Builds an underscore node and inserts it at the cursor with false as the
					// flag.
					MyBase cNode = MyNode.FromEntity_Node(Entity.UnderScr);
					MyDebug.DPrint(sprintf("{0}Insert the underscore", indent) );
					APP.InsertAtCursor(indent, cNode, false);
					break;

				case APP.eToDo.eButton_Minus:
					InsertMinus ( indent );
					break;

				case APP.eToDo.eButton_LeftParen:
					InsertParens( indent);
					break;

				case APP.eToDo.eButton_LeftBrack:
					InsertBrack( indent);
					break;

				case APP.eToDo.eButton_LeftBrace:
					InsertBrace( indent);
					break;

				case APP.eToDo.eButton_Shift_Delete:
					BT_Clk__delDeleteBut ( indent );
					break;

				case APP.eToDo.eButton_End:
					APP.touchAnnotate_Add ( indent, "End - move to cell end");
					APP.setButtonForFlash ( indent, _myArrowEndBut?.getMyVS());
					// End moves to the far right of the cell without selecting; Shift-End below
					// does the same while extending the selection, then clears the shift state.
					Cell_Far( indent, eKeyDirection.Right, false);
					break;

				case APP.eToDo.eButton_Shift_End:
					APP.touchAnnotate_Add ( indent, "Shift-End");
					Cell_Far( indent, eKeyDirection.Right, true );
					ClearDoShift (indent);
					break;

				case APP.eToDo.eButton_Ctrl_End:
					// Ctrl-End and Ctrl-Home move to the page extremes through Page_Far, using
					// PageDown and PageUp.
					Page_Far ( indent, eKeyDirection.PageDown );
					break;

				case APP.eToDo.eButton_Home:
					APP.touchAnnotate_Add ( indent, "Home - move to beginning");
					APP.setButtonForFlash ( indent, _myArrowHomeBut?.getMyVS());
					Cell_Far( indent, eKeyDirection.Left, false );
					break;

				case APP.eToDo.eButton_Shift_Home:
					APP.touchAnnotate_Add ( indent, "Shift-Home");
					Cell_Far( indent, eKeyDirection.Left, true );
					ClearDoShift (indent);
					break;

				case APP.eToDo.eButton_Ctrl_Home:
					Page_Far ( indent, eKeyDirection.PageUp );
					break;

				case APP.eToDo.eButton_Tab:
					// In a multi-line text field, Tab queues an eInsert_Tab to-do for the active
					// node; the eInsert_Tab case above handles that to-do with InsertTextTab.
					// Otherwise Tab moves to the next cell.
					if ( APP.ActiveNode?.Get_myMultiLineTF() != null ) {
						APP.addMyToDo(indent, APP.eToDo.eInsert_Tab, APP.ActiveNode);
						break;
					}

					APP.touchAnnotate_Add ( indent, "Tab to next Cell");
					NextCell ( indent, eKeyDirection.Right );
					break;

				case APP.eToDo.eButton_Tab_Shifted:
					APP.touchAnnotate_Add ( indent, "Shift-Tab to previous Cell");
					NextCell ( indent, eKeyDirection.Left );
					break;

				case APP.eToDo.eButton_Ctrl_A:
					APP.touchAnnotate_Add ( indent, APP.kCtrl + "-A  (select all)");
					// == Ctrl-A SelectAll ==

					MyBase tBase = MyBase.getNonNull(
							APP.ActiveNode?.Get_myRowNote(),
							APP.ActiveNode?.Get_myCell(),
							APP.ActiveNode?.Get_myComment() );
							// When the chosen base is a row note, selection starts from its first
							// child instead of the note itself.
							if ( tBase is MyRowNote ) {
								tBase	 = ( ( MyRowNote ) tBase).ChildFirst();
							}
							// tBase may still be null when the active node has none of the three
							// parts, and then nothing is selected.
							if ( tBase != null ) {
								tBase.DoSetSelected_Recur ( indent, MyBase.eSelectType.selected, false );
							}

							break;

				case APP.eToDo.eButton_Ctrl_C:
						// Ctrl-C flashes the copy button and labels the action before the copy
						// itself.
						APP.setButtonForFlash ( indent, _myCopyBut.getMyVS());
						APP.touchAnnotate_Add ( indent, APP.kCtrl + "-C  (copy)");

							bool thingsChanged = true;
							string data;
							// The copied text comes back through data and is put on the system
							// clipboard. A refresh to-do is then queued for the selected row,
							// comment or drawing.
							CopySelOrCellOrCmt ( indent, out data, true, thingsChanged );
							Global.Set_SysClipboard ( indent, data );

							APP.addMyToDo(indent, APP.eToDo.eRefreshMB, APP.getSelected_Row_Cmt_Or_Drawing() );
						break;

				case APP.eToDo.eButton_Ctrl_K:
					APP.touchAnnotate_Add ( indent, APP.kCtrl + "-K  Open/Close soft Keyboard.");
					BT_Clk__keyboardBut ( indent );
					break;

				case APP.eToDo.eButton_Ctrl_D:
					APP.touchAnnotate_Add ( indent, APP.kCtrl + "-D  Duplicate row, removing redlined symbols.");
					// Ctrl-D works on the currently selected row, comment or drawing rather than
					// td._myBase, and then clears all XML clipboards as eDupRow does.
					DupRow ( indent, APP.getSelected_Row_Cmt_Or_Drawing(), false );

					APP.Clr_AllClipBoards_xml (indent, true);

					APP.setButtonForFlash ( indent, _myDuplicateBut?.getMyVS());
					break;

				case APP.eToDo.eButton_Ctrl_M:
					APP.touchAnnotate_Add ( indent, APP.kCtrl + "m - Open Menu");
					APP.setButtonForFlash ( indent, _myOpMenuBut?.getMyVS());
					Button_OpMenu ( indent );
					break;


				case APP.eToDo.eButton_Ctrl_N:
					// The new grab-bar page is based on the page of the selected equation row;
					// when nothing is selected, null is passed. Unlike the GB button cases, it
					// does not clear the sequence list first.
					GB_doMyNew ( indent, APP.Selected_EqRow?.Get_myPage()	);
					break;

				case APP.eToDo.eButton_Ctrl_R:
					APP.touchAnnotate_Add ( indent, APP.kCtrl + "-R  Insert Calculated result and redline symbols.");

					// Ctrl-R replaces into the selected row, comment or drawing, then clears the
					// XML clipboards and flashes the button.
					ReplRedLine ( indent, APP.getSelected_Row_Cmt_Or_Drawing() );

					APP.Clr_AllClipBoards_xml (indent, true);

					APP.setButtonForFlash ( indent, _myReplRedLineBut?.getMyVS());
					break;

				case APP.eToDo.eButton_Ctrl_S:
					Button_Save ( indent );
					break;

				// Ctrl-Shift-S goes through APP.m_SwapSides, not through the SwapSides routine
				// used by eSwapSides.
				case APP.eToDo.eButton_Ctrl_Shift_S:
					// ================================
					APP.touchAnnotate_Add ( indent, APP.kCtrl + "-Shift-S  (Swap sides)");
					// --------------------------------
					APP.m_SwapSides ( indent );
					break;

				case APP.eToDo.eButton_Ctrl_V:
					APP.setButtonForFlash ( indent, _myPasteBut.getMyVS());

					bool paste_as_is = true;

					// Ctrl-V checks permission against the topmost page with false, and a failed
					// check ends the case before anything is pasted.
					if ( CheckHavePermission(indent, APP.getTopmostMyPage(), false) == false )
					{
						MyDebug.DPrint(sprintf("{0} read only file, do nothing", indent));
						break;
					}
					// Pastes at the cursor with both source arguments null and paste_as_is true.
					PasteAtCursor(indent, null, null, paste_as_is);
					break;

				case APP.eToDo.eButton_Ctrl_Y:
					APP.touchAnnotate_Add ( indent, APP.kCtrl + "-Y  (redo)");
					Button_Redo ( indent );
					APP.setButtonForFlash ( indent, _myRedoBut?.getMyVS());
					break;

				case APP.eToDo.eButton_Ctrl_X:
					APP.touchAnnotate_Add ( indent, APP.kCtrl + "-X  (copy");
					// Ctrl-X copies with a single false flag and then deletes one unit, as the
					// Delete key does, after td.Edits.
					CopySelOrCellOrCmt ( indent, false );

					// then, what ever Del does
					td.Edits(indent);
					DeleteKey(indent, 1);
					break;

				case APP.eToDo.eButton_Ctrl_Z:
					APP.touchAnnotate_Add ( indent, APP.kCtrl + "-Z  (undo)");
					Button_Undo ( indent );
					APP.setButtonForFlash ( indent, _myUndoBut?.getMyVS());
					break;

				case APP.eToDo.eButton_Ctrl_P:
					APP.touchAnnotate_Add ( indent, APP.kCtrl + "-P (print)");
					Button_Pdf ( indent );
					APP.setButtonForFlash ( indent, _myPdfBut?.getMyVS());
					break;

				case APP.eToDo.eButton_NextKybrd:
					getNextKeyboard ( indent, td._myB );
					break;

				case APP.eToDo.eButton_Escape:
					// Escape is passed to the editor with false as the flag.
					Editor_DoEsc ( indent, false );
					break;

				case APP.eToDo.eButton_Space:
						// if op_menu is open, it handles the key, otherwise insert a space
						var _zz = APP.DD__TT_OpMenu;
						// When the operation menu is open it receives the Space key; otherwise a
						// Space node is sent to APP.HandleKeystroke, with isTouch and sendToCloud
						// both true.
						if (_zz != null) {
							_zz.DoIt_Key(indent, APP.eToDo.eButton_Space);
						} else {
							MyNode tCell = MyNode.FromEntity_Node(Entity.Space);
							MyDebug.DPrint(sprintf("{0}Insert the space", indent) );
							 bool sendToCloud  = true;
							 bool isTouch = true;
							 APP.HandleKeystroke ( indent, tCell, isTouch, sendToCloud);
							MyDebug.DPrint(sprintf("{0}Done", indent) );
						}
						break;

				case APP.eToDo.eButton_Enter_Shifted:
						// if op_menu is open, it handles the key
						var _zzEnter_Shift = APP.DD__TT_OpMenu;
						if (_zzEnter_Shift != null) {
							// With the operation menu open, the page's undo snapshot is taken
							// before the menu handles Shift-Enter, and the topmost page is
							// refreshed afterwards; when the menu is closed, Shift-Enter does
							// nothing.
							APP.getTopmostMyPage()?.Page_UndoXmlList_Append(indent);
							_zzEnter_Shift.DoIt_Key(indent, APP.eToDo.eButton_Enter_Shifted);

							APP.RefreshMe ( indent, APP.getTopmostMyPage() );
						}
						break;

				case APP.eToDo.eButton_Enter:
					// Enter is resolved in order: an open operation menu, an open message on the
					// top form, a selected text field inside a drawn shape, a multi-line text
					// field, the canDo_newRow check, and finally a new comment or equation row.
					// The first one that applies ends the case.
					var _zzEnter = APP.DD__TT_OpMenu;
					if (_zzEnter != null) {
						APP.getTopmostMyPage()?.Page_UndoXmlList_Append(indent);
						_zzEnter.DoIt_Key(indent, APP.eToDo.eButton_Enter);

						APP.RefreshMe ( indent, APP.getTopmostMyPage() );
						break;
					}
					MyForms.MyFormType pCS = MyForms.getTopInstance ( indent );
					MyDebug.DPrint(sprintf("{0}{1}  enter key", indent, pCS.NamedPtr ) );

					// An open message on the top form is closed and the method returns at once, so
					// no row is added.
					if ( pCS.isMsgOpen(indent) ) {
						pCS.TurnMsg_Off(indent);
						return true;		// break; with message
					}

					if ( ( APP.Selected_TextField != null ) && ( APP.Selected_TextField.Get_myDrawnShape() != null ) )
					{
						// In a drawn shape's text field, Enter adds a grid button and colours it
						// with the next grid equation colour number for that grid.
						MyDrawnShape myGrid = APP.Selected_TextField.Get_myDrawnShape().myGrid;
						int gridEqColorNum = MyDrawnShape.getNexGridEqColorNum(indent, myGrid);
						MyDrawnShape.do_gridBut_Add(myGrid).color = gridEqColorNum;
						break;
					}


							// In a multi-line text field, Enter queues an eInsert_NewLine to-do;
							// the eInsert_NewLine case above handles it with InsertTextNewLine.
							if ( ( APP.ActiveNode?.Get_myMultiLineTF() ) != null )
							{
								APP.touchAnnotate_Add ( indent, "Insert NewLine");
								APP.addMyToDo(indent, APP.eToDo.eInsert_NewLine, APP.ActiveNode);
								break;
							}

					MyBase ins_stat;
					// When canDo_newRow returns false, no row is inserted and no local auto-save
					// happens.
					if ( ! canDo_newRow ( indent, out ins_stat ) )
					{
						break;
					}

                    // With a comment selected, Enter queues an empty comment row after that
                    // comment; otherwise it inserts an equation row directly through newRow.
                    if ( APP.Selected_MyComment != null )
                    {
						    APP.touchAnnotate_Add ( indent, "Enter-key:  Insert Comment below");
							APP.addMyToDo(indent, APP.eToDo.eInsert_RowCmt, TMA_Cloud.CloudML.kEmptyCmtRow, APP.Selected_MyComment);
                    }
                    else
                    {
						APP.touchAnnotate_Add ( indent, "Enter-key:  Insert Equation Row below");
        	            newRow(indent, true);
					}
					// A local auto-save follows each inserted or queued row.
					APP.DoAutoSave_Local ( indent );
        	        break;

				case APP.eToDo.eButton_ShiftDown:
					// Shift-Down, Shift-Up, Ctrl-Down and Ctrl-Up reach the operation menu only
					// while it is open; otherwise the keys do nothing.
					var _myOp_shDn = APP.DD__TT_OpMenu;
					if (_myOp_shDn != null) {
						 _myOp_shDn.DoIt_Key ( indent, APP.eToDo.eButton_ShiftDown );
					}

					break;

				case APP.eToDo.eButton_ShiftUp:
					var _myOp_shUp = APP.DD__TT_OpMenu;
					if (_myOp_shUp != null) {
						 _myOp_shUp.DoIt_Key ( indent, APP.eToDo.eButton_ShiftUp );
					}
					break;

				case APP.eToDo.eButton_CtrlDown:
							var _myOp_ctrlDn = APP.DD__TT_OpMenu;
							if (_myOp_ctrlDn != null) {
								 _myOp_ctrlDn.DoIt_Key ( indent, APP.eToDo.eButton_CtrlDown );
							}
							break;

				case APP.eToDo.eButton_CtrlUp:
							var _myOp_ctrlUp = APP.DD__TT_OpMenu;
							if (_myOp_ctrlUp != null) {
								 _myOp_ctrlUp.DoIt_Key ( indent, APP.eToDo.eButton_CtrlUp );
							}
							break;

				case APP.eToDo.eMakeEditable:
					// Make-editable needs td._myBase to be a MyPageDiag and a file picker to
					// exist; otherwise the case ends with no change.
					if ( ! ( td._myBase is MyPageDiag) ) {
						break;
					}
					var tpd = (MyPageDiag) td._myBase;

					MyFileInfo fileInfo = tpd.myFileInfo;

					MyFilePicker filePicker = APP.getFilePicker(indent);

					if ( filePicker is null )  {
						break;
					}

					// done with this as an edit
					fileInfo.Permission = eFSPermission.read_write;
					// The permission is set to read_write on the page diag's myFileInfo and then
					// written back through an asynchronous save of that page diag.
					MyForms.Form_Picker.SaveToThisFileAsync ( indent, tpd );

					break;

				case APP.eToDo.eMakeReadOnly:
					// Same steps as eMakeEditable, but the permission is set to read_only. This
					// action has already passed the save gate above, which checks with true.
					if ( ! ( td._myBase is MyPageDiag) ) {
						break;
					}
					var tpd2 = (MyPageDiag) td._myBase;

					MyFileInfo fileInfo2 = tpd2.myFileInfo;

					MyFilePicker filePicker2 = APP.getFilePicker(indent);

					if ( filePicker2 is null )  {
						break;
					}

					MyDebug.DPrint ( sprintf("{0}{1}", indent, fileInfo2.FileName));

					// done with this as an edit
					fileInfo2.Permission = eFSPermission.read_only;
					MyForms.Form_Picker.SaveToThisFileAsync ( indent, tpd2 );

					break;

				case APP.eToDo.eSaveFile:
					// Saves td._myBase through the picker form; the save gate above has already
					// checked the topmost page's file.
					MyForms.Form_Picker.SaveToThisFileAsync (indent, td._myBase );
					break;

				case APP.eToDo.eAutoSaveFile_Local:
					// Writes the local auto-save for td._myBase, which the auto-save gate above
					// required to be a MyPageDiag.
					MyForms.Form_Picker.AutoSaveFileAsync_Loc( indent, td._myBase );
					break;

				case APP.eToDo.eInsert_Page:
                case APP.eToDo.eDelete_Page:
					// Both page actions pass the cursor and permission steps above, but here they
					// only trigger an assertion with the action's name.
					MyDebug.DoAssert(false, "unhandled: " + td._myToDo.ToString());
					break;

				default:
					// DPrint returns the text it printed, and that text becomes the assertion
					// message for any action not listed in this switch.
					string unhandledMsg = MyDebug.DPrint(sprintf("{0}Unhandled toDo in either HandleToDoTasks or Forms_Editor: FIXME    FIXME    FIXME    FIXME    {1}", indent, td.ToString()));
					MyDebug.DoAssert(false, unhandledMsg);
					break;

			}

			// Every action that ends with a break in the last switch reaches this return.
			return true;
		}

	}
}
}
