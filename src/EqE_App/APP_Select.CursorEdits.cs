/*
 * Moves the editing cursor and edits the node tree around it. The two insert helpers splice a
 * wrapper's children into a list next to an anchor node. DeleteAtCursor marks the node at or after
 * the cursor as deleted, switches the cursor off, then re-lays out the view and places the cursor
 * on a neighbour in the same cell or comment. SetupNew_Cursor promotes the pending New_ActiveNode
 * to the active node, calling autoScroll_Y_Offset first so the node is scrolled into view and its
 * cell becomes selected. The remaining members keep the row, cell and comment selections, the key
 * highlight and the drag-and-drop target in the shared static state of APP.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DebugStuff;
using LArray = System.Collections.Generic.List<string>;

namespace EqE_App
{
	public static partial class APP
	{
		//------------------------------------------------------------------------------------------------
		#region insert/delete methods
		//------------------------
		public static void myInsertInner_Before(string indent, MyBase use_active, MyLL_MyBase insert_to_list, MyBase new_n, ref MyBase new_cursor)
		{
			// Walks a snapshot array of new_n's children, so taking each child out of its wrapper
			// does not disturb the walk. Each child goes in before the same anchor, so forward
			// order keeps the sequence: A then B before X gives A B X.
			MyForEach<MyBase> new_n_list = new MyForEach<MyBase>(new_n.ChildListToArray(), false, -1);
			while (new_n_list.inRange)
			{
				MyBase new_n_inner = (MyBase)new_n_list.current;
				// Only the first child visited becomes the cursor, and only when the caller passed
				// null; a cursor the caller already set is left alone.
				if (new_cursor == null)
				{
					new_cursor = new_n_inner;
				}

				// pull out the wrapper
				new_n_inner.RemoveMe(indent);

				// Inside this branch the asserted condition is false, so a nested wrapper child is
				// always reported through MyDebug before it is inserted.
				if (new_n_inner._myXmlElement == "mrow_wrapper")
				{
					MyDebug.DPrint(Global.sprintf("{0} lb: {1} ", indent, new_n_inner.namedPtr));
					MyDebug.DoAssert(new_n_inner._myXmlElement != "mrow_wrapper", "can't have wrapper here: " + new_n_inner.namedPtr);
				}

				insert_to_list.InsertBefore(new_n_inner, use_active);

				new_n_list.next();
			} // while MorePlease
			return;
		}
		//------------------------
		public static void myInsertInner_After(string indent, MyBase use_active, MyLL_MyBase insert_to_list, MyBase new_n, ref MyBase new_cursor)
		{
			// Debug dump of the wrapper before its children are moved out of it.
			new_n.DumpAll(indent + "new_n: ");

			// Walks the children in reverse because each one goes in after the same anchor. For
			// children A B C and anchor X, C gives X C, then B gives X B C, then A gives X A B C,
			// which keeps the original order.
			MyForEach<MyBase> new_n_list = new MyForEach<MyBase>(new_n.ChildListToArray(), MyForEach<MyBase>.reverse, -1);
			while (new_n_list.inRange)
			{
				MyBase new_n_inner = (MyBase)new_n_list.current;
				// Because the walk is reversed, the first child visited is the wrapper's last
				// child, so that child becomes the cursor when none was given.
				if (new_cursor == null)
				{
					new_cursor = new_n_inner;
				}

				// pull out the wrapper
				new_n_inner.List_Im_On.Remove(new_n_inner);

				if (new_n_inner._myXmlElement == "mrow_wrapper")
				{
					MyDebug.DPrint(Global.sprintf("{0} lb: {1} ", indent, new_n_inner.namedPtr));
					MyDebug.DoAssert(new_n_inner._myXmlElement != "mrow_wrapper", "can't have wrapper here: " + new_n_inner.namedPtr);
				}

				insert_to_list.InsertAfter(new_n_inner, use_active);

				new_n_list.prev();
			} // while MorePlease
			return;
		}
		//------------------------
		public static MyBase DeleteAtCursor(string indent)
		{
			MyTextField selected_tf = null;

			// Nothing is deleted when there is no active node or it is already deleted; the method
			// then returns null.
			if (ActiveNode != null && !ActiveNode.isDeleted)
			{
				selected_tf = ActiveNode.Get_myTextField(); // selected_tf is currently active TF.  if we are deleing 'this' character, this is one of the main "find the text field I'm in"  routines

				MyBase which_mb = ActiveNode;
				MyBase to_delete_mb;
				// With the cursor on the left of a node or boxing it, the node itself is deleted.
				// With the cursor on its right, deletion goes forward and takes the next sibling
				// in the same list.
				if (which_mb.WhichCursor == eCursorLoc.Left || which_mb.WhichCursor == eCursorLoc.Box)
				{
					to_delete_mb = which_mb;
				}
				else
				{
					// A right cursor on the last node of its list has nothing after it, so the
					// method returns null without changing anything.
					if (which_mb.List_Im_On.Last() == which_mb)
					{
						MyDebug.DPrint(Global.sprintf("{0} last thing on the stack, can't delete anything fixme for internal, 'invisible' stacks", indent));
						return null;
					}
					// The forward target is the sibling at myIndex + 1 in the list that holds the
					// active node.
					to_delete_mb = (MyBase)which_mb.List_Im_On.AtIndex(which_mb.myIndex +1); // forward 
				}

				// what cell are we in to be deleting?
				MyCell deleteCell = to_delete_mb.Get_myCell();
				MyComment comment = to_delete_mb.Get_myComment();

				// determine new cursor loc
				MyBase new_cursor_lb = to_delete_mb.NextCursor(indent, eCursorLoc.Right);
				if (new_cursor_lb == to_delete_mb)
				{
					new_cursor_lb = to_delete_mb.NextCursor(indent, eCursorLoc.Left);
				}

				// Enables debug prints and pauses blinking so the cursor does not flash while the
				// tree is changing.
				MyDebug.Enable_DebugDPrints(indent);
				setPauseCursorBlink(indent, true);
				MyDebug.DPrint(Global.sprintf("{0} MB_2_Delete:  {1}  {2}", indent, Dynamics.NamedPtr((MyBase)to_delete_mb), to_delete_mb.WhichCursor.ToString()));
				MyBase delete_from = to_delete_mb._myParent; // stack I delete from

				MyDebug.DPrint(Global.sprintf("{0}  new_cursor:         {1}", indent, Dynamics.NamedPtr((MyBase)new_cursor_lb)));// only for debug
				MyDebug.DPrint(Global.sprintf("{0}  ActiveNode:         {1}", indent, Dynamics.NamedPtr((MyBase)ActiveNode)));// only for debug
				MyDebug.DPrint(Global.sprintf("{0}  MB_2_Delete:        {1}", indent, Dynamics.NamedPtr((MyBase)delete_from)));// only for debug
				// Clears ActiveNode, so from here on the node deleted is found through
				// to_delete_mb, not ActiveNode.
				TurnCurrentCursorOff(indent);

				// brutal but it works
				to_delete_mb.setIsDeleted();


				MyDebug.DPrint(Global.sprintf("{0}Is a Cell {1}",indent, Dynamics.NamedPtr_rect(selected_tf)));
				// Keeps the cursor inside the cell or comment the deleted node belonged to. If the
				// neighbour found above lies outside it, the cursor moves to that container's far
				// right position instead.
				if (new_cursor_lb != null)
				{
					if (deleteCell != null)
					{
						if (new_cursor_lb.Get_myCell() != deleteCell)
						{
							new_cursor_lb = deleteCell.GetCursorFar(indent, eCursorLoc.Right);
						}
					}
					else if (comment != null)
					{
						if (new_cursor_lb.Get_myComment() != comment)
						{
							new_cursor_lb = comment.GetCursorFar(indent, eCursorLoc.Right);
						}
					}
				}

				// The relayout and the new active node are applied only when the text field has a
				// view stack. Otherwise the cursor stays off, as TurnCurrentCursorOff left it.
				if (selected_tf != null && selected_tf.Get_myView_Stk() != null)
				{
					selected_tf.Get_myView_Stk().CalcSizeLayout(indent, eDebug.Turn_Off);
					selected_tf.Get_myView_Stk().DumpAll(indent);

					MyDebug.DPrint(Global.sprintf("{0} set the new cursor {1}", indent, Dynamics.NamedPtr((MyBase)new_cursor_lb)));// only for debug
					Set_NewActiveNode(indent, new_cursor_lb);
					if (new_cursor_lb != null)
					{
						new_cursor_lb.WhichCursor = eCursorLoc.Right;
					}
					RefreshMe(indent, selected_tf);
				}

			}

			// Returns the text field that held the active node when the call began, or null when
			// nothing was deleted.
			return selected_tf;
		}
		public static MyBase TurnCurrentCursorOff(string indent = "")
		{
			// Returns the previous active node so a caller can restore it. The active node and the
			// enabled, on and blink flags are all cleared together.
			MyBase old_activeNode = ActiveNode;

			setActiveNode(indent, null);
			setisCursorEnabled(indent, false);
			setisCursorOn(indent, false);
			setBlinkCursor_On(indent, false);


			return old_activeNode;
		}
		//----------------------------------
		public static void SetupNew_Cursor(string indent)
		{
			// Does nothing except log when no pending node is set.
			if (New_ActiveNode != null)      // is the cursor not already displayed and in the process of turning on?
			{
				setPauseCursorBlink(indent, false);

				MyBase activeNode = (MyBase)New_ActiveNode;
				// Only editable nodes become active. For others, blinking is already unpaused but
				// the active node and cursor flags stay unchanged.
				if (activeNode.isEditable)
				{
					// Scrolls the node into view. The returned cell is selected only when it
					// differs from the current selection, which avoids resetting an unchanged
					// selection.
					MyCell new_cell = autoScroll_Y_Offset(indent, activeNode);
					if (new_cell != null && Selected_Cell != new_cell)
					{
						Set_Selected(indent, new_cell);
					}

					setActiveNode(indent, activeNode);

					// if it's empty, pop it open for editing with the eCursorLoc.Box
					if (ML.isEmpty(indent, ActiveNode))
					{
						ActiveNode.WhichCursor = eCursorLoc.Box;
					}

					// was cursor turned off by the button down and now turned back on, or is this a first time off->on?
					setisCursorEnabled(indent, true);
				}
				else
				{
					MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}  {1} IS NOT EDITABLE", indent, Dynamics.NamedPtr((MyBase)New_ActiveNode)));
				}
			}
			else
			{
				MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}  No new active node", indent));
			}

		}
		//----------------------------------
		//----------------------------------
		public static MyCell autoScroll_Y_Offset(string indent, MyBase _this_)
		{
			bool DoDebug_Local = false;

			// Returns null for a null node; the caller then leaves the selection as it is.
			if (_this_ == null) return null;

			MyPage myPage;
			MySection mySection;
			MyEqRow myRow;
			MyEqRowDrw myRowDrw;
			MyEqRowCmt myEqRowCmt;
			MyCell myCell;
			MatrixCell myMatCell;
			// Fills in every container of the node in one call: page, section, row kinds, cell and
			// matrix cell.
			_this_.Get_Parents(indent, out myPage, out mySection, out myRow, out myRowDrw, out myEqRowCmt, out myCell, out myMatCell);

			// Nodes inside a drawing row are not scrolled, and the method returns null for them
			// even when they sit in a cell.
			if (myRowDrw != null)
			{
				if (DoDebug_Local)
				{
					MyDebug.DPrint(Global.sprintf("{0}don't autoscroll for textboxes ", indent));
				}
				return null; // this pricess is for math rows only
			}

			MyLogicalDiagBase myLogDiagWin = myPage?.Get_myLogDiagWin();
			MyPageDiag myPgDg = myPage?.Get_myPageDiag();
			MyBase myCanvas = myPage?._myParent;

			// cur_offset_y = offset the rows in the section based on zooms and window rectangle  in embd_ViewStk_CalcSizeLayout_01() 
			// DirectPresentationSpace is the X-Y coordinate system for the presentation.
			// It has an origin that is an absolute. 
			// The space can be overlayed by a windowing system called a Canvas. 
			// The Canvas has an origin and can be the size of what it can show, or scaled and/or moved around to be on Page
			// The only valid sizes of the Page are the presentation's DirectPresentationSpace, or the actual size of the Window

			int cur_offset_y = 0;   // windows can move around and be scaled on the page, so the origin can move around
			if (myCanvas != null)
			{
				cur_offset_y = myCanvas.myY; // for debug only
			}
			if (DoDebug_Local)
			{
				MyDebug.DPrint(Global.sprintf("{0}cur_offset_y: {1}  ", indent, cur_offset_y));
			}
			// The vertical offset starts at minus the grab-bar height so that later sums are
			// measured below the bar.
			int raw_offset_y = -SysConst.kDef_GrabBar_Height;

			// Adds up the myY of each node whose parent is a MyStack, skipping the canvas. It
			// stops at a MyPageDiag or when the next parent is a MyDrawnShape. For a node at y 10
			// whose stack parent sits at y 40 inside a non-stack parent, only the 10 is added.
			MyBase mb = _this_;
			MyStack viewStk_item = mb._myParent as MyStack;
			while (viewStk_item != null)
			{
				if (mb is MyPageDiag)
				{
					break;
				}
				if (mb != myCanvas)
				{
					raw_offset_y += mb.myY;
				}

				mb = viewStk_item;

				if (mb._myParent is MyDrawnShape)
				{
					break;
				}

				viewStk_item = mb._myParent as MyStack;
			}
			if (DoDebug_Local)
			{
				MyDebug.DPrint(Global.sprintf("{0}cur_offset_y: {1}     raw_offset_y: {2}", indent, cur_offset_y, raw_offset_y));
			}

			// Scrolling needs the page diagram, the canvas and the logical window; if any is
			// missing the method only returns the cell.
			if (myPgDg != null && myCanvas != null && myLogDiagWin != null)
			{
				// delta_y < 0 moves down
				// delta_y > 0 moves up
				int new_raw_offsetY = raw_offset_y + myCanvas.myY;
				new_raw_offsetY += _this_.myH; // to scroll down, windos has to move up

				// Usable height is the diagram height minus the grab bar and the footer, and
				// delta_y is the room left below the node.
				int window_height = myPgDg.myH - (SysConst.kDef_GrabBar_Height + SysConst.kDef_Footer_Height);
				int delta_y = window_height - new_raw_offsetY;
				// A bottom edge above the window scrolls by -(new_raw_offsetY - grab bar). For
				// example, a bottom at -30 scrolls by 30 plus the bar height.
				if (new_raw_offsetY < 0)
				{
					if (DoDebug_Local)
					{
						MyDebug.DPrint_Output(Global.sprintf("{0}cur_offset_y: {1}    Not Visible window_H: {2}     new_raw {3}    delta: {4}", indent, cur_offset_y, window_height, new_raw_offsetY, delta_y));
					}

					MyView_Stk.doScrollPage_vert(indent, -(new_raw_offsetY - SysConst.kDef_GrabBar_Height), myLogDiagWin);//  move up ifnot Visible window_H: 
				}
				else if (delta_y >= 0)
				{
					// fits
					if (DoDebug_Local)
					{
						MyDebug.DPrint_Output(Global.sprintf("{0}cur_offset_y: {1}        Visible window_H: {2}     new_raw {3}    delta: {4}", indent, cur_offset_y, window_height, new_raw_offsetY, delta_y));
					}
				}
				else
				{
					// need to scroll the window
					if (DoDebug_Local)
					{
						MyDebug.DPrint_Output(Global.sprintf("{0}cur_offset_y: {1}    Not Visible window_H: {2}     new_raw {3}    delta: {4}", indent, cur_offset_y, window_height, new_raw_offsetY, delta_y));
					}

					// A bottom edge below the window scrolls by delta_y minus the footer height.
					// For example, a window of 500 and a bottom of 560 give delta -60, so it
					// scrolls by -60 minus the footer height.
					MyView_Stk.doScrollPage_vert(indent, delta_y - (SysConst.kDef_Footer_Height), myLogDiagWin);//  down, up equation iontegrals at top
				}
			}


			// The containing cell is returned whether or not a scroll happened; SetupNew_Cursor
			// uses it to update the selection.
			return myCell;
		}
		//---------------------------------------
		public static void RemoveFromPhysicalPage(string indent, MyView_Stk vs_to_remove)
		{
			// Any exception thrown during removal is dumped and not rethrown, so the link clearing
			// below still runs.
			try // first remove window from logicalWindow list and delete the window or set it to .viewStk_ImOn = null
			{
				MyDebug.DPrint_whereFrom(Global.sprintf("{0}Removing: {1}          list I'm on: {2}", indent, Dynamics.NamedPtr((MyBase)vs_to_remove), Dynamics.NamedPtr((MyBase)vs_to_remove.viewStk_ImOn)));

				if (vs_to_remove != null && vs_to_remove.viewStk_ImOn != null)
				{
					MyDebug.DPrint(Global.sprintf("{0}{1} ==>> {2}   Check this one for removal", indent, Dynamics.NamedPtr((MyBase)vs_to_remove.viewStk_ImOn), Dynamics.NamedPtr((MyBase)vs_to_remove)));
					vs_to_remove.RemoveMe(indent);
				}
			}
			catch (Exception im)
			{
				Global.DumpException(im, "");
			}
			if (vs_to_remove != null)
			{
				// Clears the back link so the view stack no longer refers to the list it was on.
				vs_to_remove.viewStk_ImOn = null;
			}

		} // RemoveFromPhysicalPage()
		//----------------------------------
		public static void clrRow_Highlight_ifDifferent(string indent, MyEqRow row)
		{
			// Clears the row selection only when a non-null row is passed that differs from the
			// selected one. A null argument or the same row leaves the selection as it is; the
			// three methods below follow the same rule.
			if (row != null)
			{
				if (row != Selected_EqRow)
				{
					setSelected_EqRow(indent, null);
				}
			}
			return;
		}
		public static void clrRowDrw_Highlight_ifDifferent(string indent, MyEqRowDrw row)
		{
			if (row != null)
			{
				if (row != Selected_EqRowDrw)
				{
					setSelected_EqRowDrw(indent, null);
				}
			}
			return;
		}
		public static void clrCell_Highlight_ifDifferent (string indent, MyCell cell)
		{
			if (cell != null)
			{
				if (cell != Selected_Cell)
				{
					setSelected_Cell(indent, null);
				}
			}
			return;
		}

		public static void clrComment_Highlight_ifDifferent(string indent, MyComment comment)
		{
			// the rect's highlighted should remain
			if (comment != null)
			{
				if (comment != Selected_MyComment)
				{
					setSelected_MyComment(indent, null);
				}
			}
			return;
		}

		//---------------------------------------
		// color 244, 246, 127 is chartreuseish in debug.  semi-transparent
		// color 247, 123, 198 is pink                     semi-transparent
		//
		public static MyBase CurrentKeyHighlighted
		{
			get { return ___CurrentKeyHighlighted; }
			// Logs only when Debug_Highlights is set: clearing, setting from null, and changing to
			// a different object. Assigning the same object logs nothing, but the backing field is
			// always written.
			set
			{
				if (Debug_Highlights)
				{
					if (___CurrentKeyHighlighted != null && value == null)
					{
						MyDebug.DPrint_whereFrom(Global.sprintf("set CurrentKeyHighlighted:  {0}", Dynamics.NamedPtr((MyBase)value)));
					}
					if (___CurrentKeyHighlighted == null && value != null)
					{
						MyDebug.DPrint_whereFrom(Global.sprintf("set CurrentKeyHighlighted:  {0} {1}", Dynamics.NamedPtr((MyBase)value), value.ASCII_Math));
					}
					if (___CurrentKeyHighlighted != null && value != null)
					{
						if (___CurrentKeyHighlighted != value)
						{
							MyDebug.DPrint_whereFrom(Global.sprintf("set CurrentKeyHighlighted:  {0}", Dynamics.NamedPtr((MyBase)value)));
						}
					}
				}

				___CurrentKeyHighlighted = value;
			}
		}
		public static MyBase CurrentKeyHighlighted_1
		{
			get { return ___CurrentKeyHighlighted_1; }
			// Follows the same logging rule as CurrentKeyHighlighted, but without the ASCII_Math
			// text when setting from null.
			set
			{
				if (Debug_Highlights)
				{
					if (___CurrentKeyHighlighted_1 != null && value == null)
					{
						MyDebug.DPrint_whereFrom(Global.sprintf("set CurrentKeyHighlighted_1:  {0}", Dynamics.NamedPtr((MyBase)value)));
					}
					if (___CurrentKeyHighlighted_1 == null && value != null)
					{
						MyDebug.DPrint_whereFrom(Global.sprintf("set CurrentKeyHighlighted_1:  {0}", Dynamics.NamedPtr((MyBase)value)));
					}
					if (___CurrentKeyHighlighted_1 != null && value != null)
					{
						if (___CurrentKeyHighlighted_1 != value)
						{
							MyDebug.DPrint_whereFrom(Global.sprintf("set CurrentKeyHighlighted_1:  {0}", Dynamics.NamedPtr((MyBase)value)));
						}
					}
				}

				___CurrentKeyHighlighted_1 = value;
			}
		}

		public static void Key_HighLight_TurnOff(string indent)
		{
			// Does nothing when no key is highlighted.
			MyBase highlighted = CurrentKeyHighlighted;
			if (highlighted != null)
			{
				CurrentKeyHighlighted = null; // done before .clrHighlightScale()
				if (Debug_Highlights)
				{
					MyDebug.DPrint_whereFrom(Global.sprintf("{0}CurrentKeyHighlighted:  {1}", indent, Dynamics.NamedPtr((MyBase)highlighted)));
				}

				highlighted.clrHighlightScale();
				MyBase key = null;
				// Resolves the object that carries the highlight scale: the key for a MyKey, the
				// button for a MyDiagButton, otherwise the node itself. That object is cleared as
				// well as the highlighted node.
				if (highlighted is MyKey)
				{
					key = highlighted.Get_myKey();
				}
				else if (highlighted is MyDiagButton)
				{
					key = highlighted.Get_myButton();
				}
				else
				{
					key = highlighted;
				}

				if (key != null)
				{
					CurrentKeyHighlighted = null;
					key.clrHighlightScale();
				}
				// Queues a row redraw so the removed highlight disappears from the screen.
				addToDo_RedrawRow(indent, highlighted);
			}
		}
		public static void Key_HighLight_TurnOn(string indent, MyBase lb)
		{
			// Only one key highlight exists at a time, so any previous highlight is cleared first.
			if (CurrentKeyHighlighted != null)
			{
				Key_HighLight_TurnOff(indent);
			}

			// A scrollable page is never highlighted. The previous highlight is still cleared and
			// a redraw is still queued.
			if (lb is MyScrollablePage)
			{
				if (Debug_Highlights)
				{
					MyDebug.DPrint(Global.sprintf("{0}{1}    don't highlight the whole page, turn off other hightlights. likely panned over bottom of page", indent, Dynamics.NamedPtr_rect(lb)));
				}
			}
			else
			{
				if (Debug_Highlights)
				{
					MyDebug.DPrint(Global.sprintf("{0}{1}", indent, Dynamics.NamedPtr_rect(lb)));
				}

				// The Box cursor is set on lb itself. The property is then replaced by the
				// resolved key or button when one is found.
				CurrentKeyHighlighted = lb;
				CurrentKeyHighlighted.WhichCursor = eCursorLoc.Box;

				MyBase key = null;
				if (lb is MyKey)
				{
					key = lb.Get_myKey();
				}
				else if (lb is MyDiagButton)
				{
					key = lb.Get_myButton();
				}
				else
				{
					key = lb;
				}

				if (key != null)
				{
					CurrentKeyHighlighted = key;
				}
			}

			// Queues a redraw for lb in both branches.
			addToDo_RedrawRow(indent, lb);
		}
		//--------------------------------------------------------------------------------
		public static bool DD__getNewTarget(string indent, MyPoint atPt, bool ctrlDown)
		{
			// Returns true only when a drop target was set. Any exception is dumped and the value
			// found so far is returned.
			bool foundTarget = false;
			try
			{
				MyDebug.DPrint(Global.sprintf("{0} APP.DD__Target.Page: {1}     atPt: {2}",indent, Dynamics.NamedPtr(DD__Target_Info.Page), atPt?.ToString()));

				// Clears the previous target first, so a false result leaves no stale target
				// behind.
				DD__clrTarget(indent);

				if (APP.OpMenu_List == null)
				{
					if(DD__Debug)
					{
						MyDebug.DPrint(Global.sprintf("{0}APP.DD__TT_List is null", indent));
					}
					return foundTarget;
				}

				// uiPos is mouse coordinates in "System coordinates". When we are MyNSView_Button, we need "Presentation Coordinates" (which uiPos2Desktop() returns
				MyPoint pt_uiPos2Desktop = null;

				// Finds the topmost node under the point and also returns the point in
				// presentation coordinates. That point is used for the grid hit test and for the
				// cell-side test.
				MyBase cursorTarget = APP.UserSpace_VS.FindTopMost_myBase(indent, atPt, ref pt_uiPos2Desktop, out ShapeCursor shapeCursor);
				// Uses the equation row, or the comment row when the node is not in an equation
				// row.
				MyBase hitEqRow = cursorTarget.Get_myEqRow();
				if (hitEqRow == null)
					hitEqRow = cursorTarget.Get_myEqRowCmt();

				if(DD__Debug)
				{
					MyDebug.DPrint(Global.sprintf("{0}row: {1}  {2}        MyView_Stk.ActivePanning {3}", indent, Dynamics.NamedPtr(hitEqRow), Dynamics.NamedPtr(cursorTarget), MyView_Stk.ActivePanning));
				}

				// Without an operation menu item or a replace in progress, the drag is in the
				// wrong state and no target is set.
				if (DD__TT_OpMenu == null && !APP.DD__OPMenu_DoingReplace(null))
				{
					if(DD__Debug)
					{
						MyDebug.DPrint(Global.sprintf("{0}not correct state, expected eDD__State.NeedTarget got {1}",indent, DD__currentStateStr));
					}
					return foundTarget;
				}

				// In a drawing, each grid shape that contains the point is set as the target. When
				// none contains it the drawing's row is set instead, and either way the result is
				// true.
				MyDrawing hitGraphGrid =  cursorTarget.Get_myDrawing();
				if (hitGraphGrid != null)
				{
					bool in_MyGraphicsGrid = false;
					MyForEach<MyBase> drwings = new MyForEach<MyBase>(hitGraphGrid.ChildListToArray(), false, -1);
					while (drwings.inRange)
					{
						if (drwings.current is MyDrawnShape)
						{
							MyDrawnShape drawn_Shape = (MyDrawnShape)drwings.current;

							if (drawn_Shape.myShape == MyBase.eDrawMode_Shape.eGrid)
							{
								if (drawn_Shape.Is_In(indent, pt_uiPos2Desktop))
								{
									DD__setTarget_GraphGrid(indent, drawn_Shape);
									in_MyGraphicsGrid = true;
								}
							}
						}

						drwings.next();
					}

					if (!in_MyGraphicsGrid) // click on the MyDrawing border
					{
						if (DD__Debug)
						{
							MyDebug.DPrint(Global.sprintf("{0} set target drawing {1}", indent, Dynamics.NamedPtr((MyBase)hitGraphGrid)));
						}

						DD__setTarget_EqRowDrw(indent, hitGraphGrid.Get_myEqRowDrw());
					}
					foundTarget = true;
				}
				else
				{
					// Inserting into a comment applies when the menu item says so or when the hit
					// node lies in a row note.
					bool insertInCmt = (DD__TT_OpMenu != null && DD__TT_OpMenu.isTT_InsertRowIntoCmt) || cursorTarget.Get_myRowNote() != null;

					bool dropCmtBlock = false;
					if ((DD__OPMenu_Doing_comment && !APP.InsertRowIntoComment))
					{
						dropCmtBlock = true;
					}

					// Because && binds tighter than ||, this reads as (!insertInCmt && row drag &&
					// !DD__OPMenu_FracOnes) || dropCmtBlock, so a comment-block drop always takes
					// the whole-row path.
					if (!insertInCmt && DD__OPMenu_Doing_row && !DD__OPMenu_FracOnes || dropCmtBlock)
					{
						// The target row changes only when the hit row differs, and it may become
						// null. Hovering over the row that is already the target leaves
						// foundTarget false.
						if (hitEqRow == null || hitEqRow != DD__Target_Row)
						{
							if(DD__Debug)
							{
								MyDebug.DPrint(Global.sprintf("{0}doing row: {1}", indent, Dynamics.NamedPtr(hitEqRow)));
							}

							APP.DD__Target_Row = hitEqRow;
							if (APP.DD__Target_Row != null)
							{
								MyLogicalDiagWinBase hitTarget_logicalDiagWin = APP.DD__Target_Row.Get_myLogDiagWin(DD__Debug);
								MyLogicalDiagWinBase cursor_topMost_logicalDiagWin = (MyLogicalDiagWinBase)UserSpace_VS.FindTopMostViewStk(indent, atPt, false, false);
								// Brings the target row's window to the front when a different
								// window is topmost at the point.
								if (hitTarget_logicalDiagWin != cursor_topMost_logicalDiagWin)
								{
									UserSpace_VS.BringToFront_logical(indent, hitTarget_logicalDiagWin);
								}

								foundTarget = true;
							}
						}
					}
					else
					{
						if(DD__Debug)
						{
							MyDebug.DPrint(Global.sprintf("{0}Not doing a whole row   topMostMyBase: {1}", indent, cursorTarget.namedPtr));
						}

						// A hit directly on an equation row, outside any cell, is not a node-level
						// target.
						if (cursorTarget is MyEqRow)
						{
							// math row
							return foundTarget;
						}
						else
						{
							// A hit on the space of a multi-line field or a comment is redirected
							// to its last child.
							if (cursorTarget is MyMultiLineTF || cursorTarget is MyComment)
							{
								cursorTarget = cursorTarget.ChildLast();	 // loose the comment
								if(DD__Debug)
								{
									MyDebug.DPrint(Global.sprintf("{0}In the space at the right of a cell, select the last mybase in the Cell  new topMostMyBase: {1}", indent, cursorTarget.namedPtr));
								}
							}

							Key_HighLight_TurnOff(indent);
							APP.DD__LastHightlight = null;

							MyPage myPage = cursorTarget.Get_myPage();
							if (myPage != null)
							{
								if(DD__Debug)
								{
									MyDebug.DPrint(Global.sprintf("{0}look for selections in page {1}      topMostMyBase: {2}", indent, myPage.namedPtr, cursorTarget.namedPtr));
								}

								myPage.getMultiSelectionList(indent, out MyBase sel_top, out MyBase sel_bottom);

								if (!foundTarget)
								{
									MyCell hitCell = cursorTarget.Get_myCell();
									MyEqRow hitRow = cursorTarget.Get_myEqRow();
									MyEqRowCmt hitCmt = cursorTarget.Get_myEqRowCmt();
									MyComment justComment = cursorTarget.Get_myComment();

									// A single node is targeted only when the hit lies in a left
									// or right cell of an equation row, or in a comment inside a
									// comment row. In every other case it is treated as a comment
									// block.
									bool do_cmt_block = true;
									if (hitRow != null && hitCell != null)
									{
										if (hitCell.isLeftCell || hitCell.isRightCell)
										{
											do_cmt_block = false;
										}
									}
									if (hitCmt != null && justComment != null)
									{
										do_cmt_block = false;
									}

									// Nodes inside a tooltip are never targeted.
									if (!do_cmt_block && cursorTarget.Get_myToolTip() == null)
									{
										if (DD__Debug)
										{
											MyDebug.DPrint(Global.sprintf("{0}cursor set to: {1}  {2} ", indent, cursorTarget.WhichCursor.ToString(), Dynamics.NamedPtr(cursorTarget)));
											MyDebug.DPrint(Global.sprintf("{0}target/source cells: {1}/{2} ", indent, DD__Target_Info.Cell?.namedPtr, DD__Source.Cell?.namedPtr));
										}

										if (cursorTarget is MyCell)
										{
											// this is for highlighting cells in MyColMatrix.
											MyCell cursor_cell = cursorTarget as MyCell;
											if (cursor_cell.isLeftCell || cursor_cell.isRightCell)
											{
												// Chooses the far cursor on the side of the cell
												// that the point touched.
												eCursorLoc cellSideTouched = getCellSideTouched(indent, cursor_cell, pt_uiPos2Desktop);
												cursorTarget = cursor_cell.GetCursorFar(indent, cellSideTouched);
											}
										}
										else if (cursorTarget is MyComment) // put the cursor at the end
										{
											cursorTarget = (cursorTarget as MyComment).GetCursorFar(indent, eCursorLoc.Right);
										}
										else
										{
											cursorTarget = MyBase.AdjustCursorForAllowedSide(indent, cursorTarget);
										}

										DD__setTarget_MB(indent, cursorTarget);

										foundTarget = true;
									}
								}
							}
						}
					}

					// Sets the math type on the target page, if any, for every outcome that
					// reaches the end of the non-drawing path.
					DD__Target_Info.Page?.setMathType(indent);
				}
			}
			catch (Exception in_ex)
			{
				Global.DumpException_no_Assert(in_ex, "");
			}
			return foundTarget;
		}

		#endregion
	}
}
