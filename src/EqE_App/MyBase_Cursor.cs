/*
 * Finds which element of a nested display tree lies under a point, descending from this element
 * through its children and returning the deepest hit. At each level the point is turned into
 * coordinates local to the element being tested, and the last matched local point is handed back
 * through a ref argument. Drawn shapes get their own paths: hit tests on the shape outline that
 * can fill a shared list of shape cursors, and grids, text boxes and embedded buttons that are
 * searched separately. A few small helpers report whether an element has children, whether
 * anything in a subtree can be edited or selected, and where this element sits in its parent's
 * child list.
 */
using System;
using System.Linq;


using DebugStuff;

using static DebugStuff.Global;
using static DebugStuff.MyDebug;




namespace EqE_App {
	public abstract partial class MyBase : MyUniveralBase {



		/// <summary>
		/// Returns the hit element or null, and sets touched to the shape cursor from the most
		/// recent drawn-shape hit. When ShapeCursorList is not null, outline hits on drawn shapes
		/// are added to that list instead of being returned, so the scan goes on and one call can
		/// gather several cursors. force_first makes the first non-drawn child count as a hit even
		/// when the point is outside it, and it is cleared after any hit. pt is in the parent's
		/// coordinates unless force_first is set.
		/// </summary>
		public object Is_InChild(string indent, MyPoint pt, ref MyPoint rel_pt_out, out ShapeCursor touched, bool force_first, bool doingFreeDraw, bool doingFreeDraw_erase, bool debug_this, MyLinkedList<ShapeCursor> ShapeCursorList) {

			// The global free-draw debug switch turns on tracing for every recursive call as well
			// as this one.
			debug_this = debug_this || APP.Debug_FreeDraw;

			// An invisible element hides its whole subtree: no child is tested and touched is
			// cleared.
			if ( __myIsVisible == false ) {
				if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1} NOT visible ",
					indent, Dynamics.NamedPtr(this))
					);
				touched = null;
				return null;
			}

			object out_item = null;

			if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}Is_InChild( {1} )  {2}  {3}            ************************ this.Count: {4}    rel_pt_out: {5}      type: {6}     debug_this: {7}",
				indent,
				pt?.ToString(),
				Dynamics.NamedPtr(this),
				myRect.ToString(),
				this.Count,
				rel_pt_out?.ToString(),
				myType,
				debug_this

				));

			if ( debug_this && ShapeCursorList != null ) {
				MyDebug.DPrint(Global.sprintf("{0}Is_InChild( {1} )  {2}  ShapeCursorList: {3}  cnt: {4}  ",
					indent,
					pt?.ToString(),
					Dynamics.NamedPtr(this),
					ShapeCursorList.GetHashCode(),
					ShapeCursorList.Count
					)
					);
			}


			string save_indent = indent;




			#region  if ( this is MyPageDiag ) {
			// A page dialog tests its own bars before its children, using a point made local to
			// the dialog. Because the order is grab bar, then resize bar, then content, the bars
			// win over any content that overlaps them.
			if ( this is MyPageDiag ) {
				MyPoint use_pt;

				use_pt = pt - (this as MyPageDiag).myLoc_Copy;

				if ( debug_this ) MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1} new use_pt: {2}  ",
					indent,
					Dynamics.NamedPtr(this),
					use_pt.ToString()
					)
					);

				indent = save_indent + "check grab-bar: ";
				if ( debug_this )
					MyDebug.DPrint(Global.sprintf("{0}{1} use_pt: {2}  check grab-bar",
						indent,
						Dynamics.NamedPtr(this),
						use_pt.ToString()

						)
					);

				// A hit on the grab bar is returned at once, and touched stays as the grab bar's
				// own call set it.
				object object_in_grab = (this as MyPageDiag).myGrabBar.Is_InChild(indent, use_pt, ref rel_pt_out, out touched, force_first, doingFreeDraw, doingFreeDraw_erase, debug_this, null);

				if ( object_in_grab != null ) {
					return object_in_grab;
				}

				indent = save_indent;



				indent = save_indent + "check resize-bar: ";
				if ( debug_this )
					MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1} use_pt: {2} check resize-bar first because the container is larger than the diag so the resize bar is 'overlapped' ",
						indent,
						Dynamics.NamedPtr(this),
						use_pt.ToString()

						)
					);

				// The null-conditional makes a dialog with no resize bar skip this block, since
				// the whole expression is then null.
				if ( (this as MyPageDiag).myResizeBar?.Is_InChild(indent, use_pt, ref rel_pt_out, out touched, force_first, doingFreeDraw, doingFreeDraw_erase, debug_this, null) != null ) {
					if ( debug_this )
						MyDebug.DPrint(Global.sprintf("{0}{1} is in resizeBar",
							indent,
							Dynamics.NamedPtr(this)

							)
						);

					MyPoint resize__rel_pt;
					object possible_button;

					// The resize buttons are children of the resize bar, so the point is shifted
					// once more into the bar's own coordinates.
					resize__rel_pt = use_pt - (this as MyPageDiag).myResizeBar.myLoc_Copy;

					if ( debug_this )
						MyDebug.DPrint(Global.sprintf("{0}{1} is in resizeBar    resize__rel_pt: {2}",
							indent,
							Dynamics.NamedPtr(this),
							resize__rel_pt.ToString()

							)
						);


					// The left button is tested before the right one. Whichever is hit is
					// returned; a hit on the bar that misses both buttons returns the bar itself.
					possible_button = (this as MyPageDiag).myResizeBar._myResizeLeft.Is_InChild(indent + "chk-left: ", resize__rel_pt, ref rel_pt_out, out touched, force_first, doingFreeDraw, doingFreeDraw_erase, debug_this, null);
					if ( possible_button == null ) {
						possible_button = (this as MyPageDiag).myResizeBar._myResizeRight.Is_InChild(indent + "chk-right: ", resize__rel_pt, ref rel_pt_out, out touched, force_first, doingFreeDraw, doingFreeDraw_erase, debug_this, null);
					}


					if ( possible_button != null ) {
						if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1} found resize-button {2}",
							indent,
							Dynamics.NamedPtr(this),
							(possible_button as MyBase).namedPtr));
						return possible_button as MyBase;
					}
					else {

						if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1} is in resizeBar but returns null because not a button",
							indent,
							Dynamics.NamedPtr(this)
							));

						return (this as MyPageDiag).myResizeBar;
					}
				}
			}
			// The dialog-specific prefix is dropped, so tracing for the children starts again from
			// the caller's indent.
			indent = save_indent;
			#endregion  if ( this is MyPageDiag ) {




			#region  MyPoint rel_pt
			MyPoint rel_pt;

			rel_pt = pt;

			if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0} rel_pt: {1}     this: {2}",
				indent,
				rel_pt.ToString(),
				namedPtr_rect)
				);


			touched = null;

			// A stack view, and a call with force_first set, treat pt as already local. Every
			// other element subtracts its own location. For example, pt (50,40) against an element
			// at (10,10) gives rel_pt (40,30).
			if ( (!(this is MyView_Stk)) && !force_first ) {

				rel_pt -= (this as MyBase).myLoc_Copy;
			}



			if ( debug_this )
				MyDebug.DPrint(Global.sprintf("{0} rel_pt: {1}",
					indent,
					rel_pt.ToString()
					)
				);

			#endregion  MyPoint rel_pt



			ShapeCursor touched_by_drawnShape = null;
			MyBase[] child_array = null;
			bool doing_selceted = false;

			// A drawing that has selected shapes and no cursor list tests those shapes first. The
			// second pass of the loop below then tests all of its children.
			if ( this is MyDrawing ) {
				if ( ShapeCursorList != null ) {
					child_array = (this as MyDrawing).ChildListToArray();
				}
				else if ( (this as MyDrawing).Selected_Shapes.Count > 0 ) {
					doing_selceted = true;
					child_array = (this as MyDrawing).Selected_Shapes.ToArray();
				}
			}

			if ( child_array == null ) {

				child_array = ChildListToArray();
			}



			// This loop only traces the candidate children and changes nothing.
			if ( APP.isValid(child_array) ) {

				MyForEach<MyBase> for_each_copy3 = new MyForEach<MyBase>(child_array, false);

				while ( for_each_copy3.inRange ) {

					MyBase next = for_each_copy3.current;

					if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0} mb_array: {1} ",
						indent,
						next.namedPtr
						)
					);

					for_each_copy3.next();
				}
			}



			// The loop runs at most twice: once over the selected shapes, and again over all
			// children when the first pass came from the selection. Once out_item is set, every
			// later candidate in both passes is skipped, so the first hit is kept.
			while ( APP.isValid(child_array) ) {


				MyForEach<MyBase> for_each_copy3 = new MyForEach<MyBase>(child_array, false);

				while ( for_each_copy3.inRange ) {

					MyBase next = for_each_copy3.current;

					if ( out_item == null ) {
						if ( next is MyDrawnShape ) {

							if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0} rel_pt: {1}  in this shape {2}",
								indent,
								rel_pt.ToString(),
								Dynamics.NamedPtr_rect(next)
								)
							);

							// During free drawing, drawn shapes are not hit-tested, and the point
							// is left as it is for later siblings.
							if ( doingFreeDraw ) {
								// During free drawing, drawn shapes are not hit-tested, and the
								// point is left as it is for later siblings.
							}
							else {
								ShapeCursor is_touched_by_drawnShape;

								// An outline hit clears force_first. With a cursor list, the
								// cursor is added only if the list does not already hold it, and
								// out_item stays null so later siblings are still tested. Without
								// a list, this shape becomes the result.
								if ( (next as MyDrawnShape).Is_InCursor(indent, rel_pt, out is_touched_by_drawnShape, doingFreeDraw, doingFreeDraw_erase, debug_this) ) {
									touched_by_drawnShape = is_touched_by_drawnShape;
									force_first = false;

									if ( ShapeCursorList != null && is_touched_by_drawnShape != null ) {
										if ( !ShapeCursorList.Contains(is_touched_by_drawnShape) ) {

											if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}ShapeCursorList {1}    {2}",
												indent,
												ShapeCursorList.Count,
												ShapeCursorList.GetHashCode()
												)
												);

											if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}ShapeCursorList.Add {1} ",
												indent,
												is_touched_by_drawnShape.ToString()
												)
												);

											ShapeCursorList.Add(is_touched_by_drawnShape);
										}
									}
									else {
										out_item = next;

										if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found It %%%%%%%%%%%%%%%%%%% {3}",
											indent,
											Dynamics.NamedPtr(out_item),
											rel_pt_out.ToString(),
											next.TouchedRightSide ? "Right-Side" : "Left-Side"
											)
											);
									}


									// The local point is recorded for every outline hit, including
									// those that only add to the cursor list.
									rel_pt_out = new MyPoint(rel_pt);

									if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found Shape %%%%%%%%%%%%%%%%%%%",
										indent,
										Dynamics.NamedPtr(next),
										rel_pt_out.ToString()
										)
										);
								}
								else {



									// The grid case runs only when the outline test missed. The
									// point is made local to the grid, and the grid's own button
									// is tested before its equation boxes.
									if ( ( next as MyDrawnShape ).myShape == MyBase.eDrawMode_Shape.eGrid ) {

										MyPoint grid__rel_pt;

										grid__rel_pt = new MyPoint(rel_pt - next.myLoc_Copy);

										MyDrawnShape grid_drawnShape = next as MyDrawnShape;


										// this_offset grows by the height of each equation box in
										// turn. The button test for a box therefore uses the point
										// shifted up by the heights of the boxes before it: after
										// boxes of height 20 and 30, the third box is tested at y
										// minus 50.
										int this_offset = 0;


										MyButton grid_button;

										if ( out_item == null && grid_drawnShape.Is_In_Button(indent, grid__rel_pt, out grid_button, debug_this) ) {
											out_item = grid_button;

											if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found It %%%%%%%%%%%%%%%%%%% {3}",
												indent,
												Dynamics.NamedPtr(out_item),
												rel_pt_out.ToString(),
												next.TouchedRightSide ? "Right-Side" : "Left-Side"
												)
												);
										}
										else {

											if ( APP.isValid(grid_drawnShape.graphEq_List) ) {

												this_offset = 0;

												foreach ( MyDrawnShape.MyGraphEq graph_eq in grid_drawnShape.graphEq_List ) {

													// A point inside an equation box is made local to
													// that box and tested against the box's first child.
													// The child's hit, or else the box itself, becomes
													// the result, and the scan of the remaining
													// equations stops.
													if ( graph_eq.eq_box.Is_In(indent, grid__rel_pt) ) {

														grid__rel_pt -= graph_eq.eq_box.myLoc_Copy;

														if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    use_rel_pt: {2} ",
															indent,
															Dynamics.NamedPtr(graph_eq.eq_box),
															grid__rel_pt.ToString()
															)
															);

														MyBase grid_child_box;
														grid_child_box = graph_eq.eq_box.ChildFirst();

														object possible_gridEq_drawnShape = grid_child_box.Is_InChild(indent + "  ", grid__rel_pt, ref rel_pt_out, false, doingFreeDraw, doingFreeDraw_erase, debug_this);

														if ( possible_gridEq_drawnShape != null ) {
															force_first = false;

															out_item = possible_gridEq_drawnShape;

															if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found It %%%%%%%%%%%%%%%%%%% {3}",
																indent,
																Dynamics.NamedPtr(out_item),
																rel_pt_out.ToString(),
																next.TouchedRightSide ? "Right-Side" : "Left-Side"
																)
																);

															rel_pt_out = new MyPoint(grid__rel_pt);

															if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found Shape %%%%%%%%%%%%%%%%%%%",
																indent,
																Dynamics.NamedPtr(grid_child_box),
																rel_pt_out.ToString()
																)
																);

															break;
														}
														else {
															force_first = false;
															out_item = graph_eq.eq_box;

															if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found It %%%%%%%%%%%%%%%%%%% {3}",
																indent,
																Dynamics.NamedPtr(out_item),
																rel_pt_out.ToString(),
																next.TouchedRightSide ? "Right-Side" : "Left-Side"
																)
																);


															rel_pt_out = new MyPoint(grid__rel_pt);

															break;
														}
													}
													else if ( graph_eq.eq_box.Is_In_Button(indent, grid__rel_pt - new MyPoint(0, this_offset), out grid_button, debug_this) ) {

														if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}    rel_pt_out: {1}                          %%%%%%%%%%%%%%%%%%%%%%%% Found Shape %%%%%%%%%%%%%%%%%%%",
															indent,
															rel_pt_out.ToString()
															)
															);


														out_item = grid_button;

														if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found It %%%%%%%%%%%%%%%%%%% {3}",
															indent,
															Dynamics.NamedPtr(out_item),
															rel_pt_out.ToString(),
															next.TouchedRightSide ? "Right-Side" : "Left-Side"
															)
															);
													}

													this_offset += graph_eq.eq_box.myH;
												}

											}

										}



										// This check on the grid body only writes a trace and sets
										// no result.
										if ( out_item == null && next is MyDrawnShape && ( next as MyDrawnShape ).Is_In(indent, rel_pt) ) {
											if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found Shape %%%%%%%%%%%%%%%%%%%",
												indent,
												Dynamics.NamedPtr(next),
												rel_pt_out.ToString()
												)
												);
										}
									}
									else if ( ( next as MyDrawnShape ).myShape != MyBase.eDrawMode_Shape.eTextBox ) {


										MyPoint grid__rel_pt;

										grid__rel_pt = new MyPoint(rel_pt - next.myLoc_Copy);

										MyDrawnShape grid_drawnShape = next as MyDrawnShape;


										MyButton grid_button;

										if ( out_item == null && grid_drawnShape.Is_In_Button(indent, grid__rel_pt, out grid_button, debug_this) ) {
											out_item = grid_button;

											if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found It %%%%%%%%%%%%%%%%%%% {3}",
												indent,
												Dynamics.NamedPtr(out_item),
												rel_pt_out.ToString(),
												next.TouchedRightSide ? "Right-Side" : "Left-Side"
												)
												);
										}
									}
									else if ( ( next as MyDrawnShape ).Is_In(indent, rel_pt) ) {

										if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found Shape %%%%%%%%%%%%%%%%%%%",
											indent,
											Dynamics.NamedPtr(next),
											rel_pt_out.ToString()
											)
											);






										// For a text box the point is made local to the shape and
										// passed to its first child. The break ends the scan of
										// this pass whether or not the child was hit, so any later
										// siblings are not tested.
										if ( ( next as MyDrawnShape ).isTextBox ) {

											if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1} is TextBox ",
												indent,
												Dynamics.NamedPtr(next)
												)
												);

											if ( ( next as MyDrawnShape ).Is_In(indent, rel_pt) ) {

												if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt: {2} ",
													indent,
													Dynamics.NamedPtr((next as MyDrawnShape) as MyBase),

													rel_pt.ToString()
													)
													);

												rel_pt -= ( next as MyDrawnShape ).myLoc_Copy;

												if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt: {2} ",
													indent,
													Dynamics.NamedPtr((next as MyDrawnShape) as MyBase),
													rel_pt.ToString()
													)
													);



												if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found Shape %%%%%%%%%%%%%%%%%%%",
													indent,
													Dynamics.NamedPtr((next as MyDrawnShape) as MyBase),
													rel_pt_out.ToString()
													)
													);


												MyBase child_textBox = ( next as MyDrawnShape ).ChildFirst();

												object possible_textBox_drawnShape = child_textBox.Is_InChild(indent, rel_pt, ref rel_pt_out, false, doingFreeDraw, doingFreeDraw_erase, debug_this);

												if ( possible_textBox_drawnShape != null ) {
													force_first = false;

													out_item = possible_textBox_drawnShape;

													if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found It %%%%%%%%%%%%%%%%%%% {3}",
														indent,
														Dynamics.NamedPtr(out_item),
														rel_pt_out.ToString(),
														next.TouchedRightSide ? "Right-Side" : "Left-Side"
														)
														);


													rel_pt_out = new MyPoint(rel_pt);

													if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found Shape %%%%%%%%%%%%%%%%%%%",
														indent,
														Dynamics.NamedPtr(child_textBox),
														rel_pt_out.ToString()
														)
														);
												}

												break;

											}
										}






										// A shape that is not itself a text box may hold text-box
										// children. Each is tested with a point local to this
										// shape, and the first one that contains the point is
										// searched and then ends the child scan.
										MyPoint rel_pt_alt;
										rel_pt_alt = new MyPoint(rel_pt - next.myLoc_Copy);

										if ( ( next as MyDrawnShape ).Count > 0 ) {

											MyForEach<MyBase> child = new MyForEach<MyBase>(next.ChildListToArray(), false);

											while ( child.inRange ) {

												if ( child.current is MyDrawnShape ) {

													MyDrawnShape child_drawn = (MyDrawnShape)child.current;

													// rel_pt_alt is shifted only after a matching text
													// box is found, so each child is tested against the
													// same shape-local point.
													if ( child_drawn.isTextBox && child_drawn.Is_In(indent, rel_pt_alt) ) {

														rel_pt_alt -= child_drawn.myLoc_Copy;

														if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found Shape %%%%%%%%%%%%%%%%%%%",
															indent,
															child_drawn.namedPtr,
															rel_pt_out.ToString()
															)
															);

														MyBase child_textBox = child_drawn.ChildFirst();

														object possible_textBox_drawnShape = child_textBox.Is_InChild(indent, rel_pt_alt, ref rel_pt_out, false, doingFreeDraw, doingFreeDraw_erase, debug_this);

														if ( possible_textBox_drawnShape != null ) {
															force_first = false;

															out_item = possible_textBox_drawnShape;

															if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found It %%%%%%%%%%%%%%%%%%% {3}",
																indent,
																Dynamics.NamedPtr(out_item),
																rel_pt_out.ToString(),
																next.TouchedRightSide ? "Right-Side" : "Left-Side"
																)
																);


															rel_pt_out = new MyPoint(rel_pt_alt);

															if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found Shape %%%%%%%%%%%%%%%%%%%",
																indent,
																Dynamics.NamedPtr(child_textBox),
																rel_pt_out.ToString()
																)
																);
														}

														break;
													}
												}

												child.next();
											}
										}


									}
								}


							}
						}
						else {

							if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0} is {1}  in this?      {2}",
								indent,
								rel_pt.ToString(),
								Dynamics.NamedPtr_rect(next)
								)
							);

							// A non-drawn child is hit when it contains the point, or when
							// force_first is set. Clearing force_first limits the forced hit to
							// the first such child.
							if ( next.Is_In(indent, rel_pt) || force_first ) {

								force_first = false;

								out_item = next;

								rel_pt_out = new MyPoint(rel_pt);
								// The side is measured against the child's horizontal midpoint.
								// For a child at x 10 with width 40 the midpoint is 30, so a point
								// at x 35 marks the right side.
								next.TouchedRightSide = false;
								if ( rel_pt.X > ( next.myLoc_X + ( next.myWidth / 2 ) ) ) {
									next.TouchedRightSide = true;
								}

								if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}    rel_pt_out: {2}                          %%%%%%%%%%%%%%%%%%%%%%%% Found It %%%%%%%%%%%%%%%%%%% {3}",
									indent,
									Dynamics.NamedPtr(out_item),
									rel_pt_out.ToString(),
									next.TouchedRightSide ? "Right-Side" : "Left-Side"
									)
									);


								MyBase possible_subbed;
								ShapeCursor is_touched_by_subbed;

								// The search goes on into the hit child with force_first off and
								// the same cursor list, so a deeper hit replaces this child as the
								// result and overwrites rel_pt_out.
								possible_subbed = (MyBase)next.Is_InChild(indent + "   | ", rel_pt, ref rel_pt_out, out is_touched_by_subbed, false, doingFreeDraw, doingFreeDraw_erase, debug_this, ShapeCursorList);

								if ( possible_subbed != null ) {
									touched_by_drawnShape = is_touched_by_subbed;

									if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1} one of my children   rel_pt: {2}   rel_pt_out: {3}     Found It   {4}   touched: {5}",
										indent,
										Dynamics.NamedPtr(next),
										rel_pt.ToString(),
										rel_pt_out.ToString(),
										Dynamics.NamedPtr(possible_subbed),
										touched_by_drawnShape?.ToString()
										)
										);


									// A deeper hit that produced a cursor, when a cursor list is
									// present, is added to the list if it is not already there. In
									// that case this child, not the deeper element, stays the
									// result.
									if ( ShapeCursorList != null && is_touched_by_subbed != null ) {
										if ( !ShapeCursorList.Contains(is_touched_by_subbed) ) {

											if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}ShapeCursorList {1}    {2}",
												indent,
												ShapeCursorList.Count,
												ShapeCursorList.GetHashCode()
												)
												);

											if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}ShapeCursorList.Add {1} ",
												indent,
												is_touched_by_subbed.ToString()
												)
												);

											ShapeCursorList.Add(is_touched_by_subbed);
										}
									}
									else {
										out_item = possible_subbed;
									}


									if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}  new rel_pt_out: {2}    found_one: ",
										indent,
										Dynamics.NamedPtr(next),
										rel_pt_out.ToString()
										)
										);

								}
								else {
									if ( debug_this ) MyDebug.DPrint(Global.sprintf("{0}{1}  new rel_pt_out: {2}    found_one: ",
										indent,
										Dynamics.NamedPtr(next),
										rel_pt_out.ToString()
										)
										);
								}




								// rel_pt is moved into the result's coordinates. Since out_item is
								// now set, no later candidate in this call uses it.
								rel_pt -= ( out_item as MyBase ).myLoc_Copy;

							}
						}
					}




					for_each_copy3.next();
				}

				// Clearing the array ends the outer loop unless a selection pass has just
				// finished, in which case all children are loaded for one more pass and the flag
				// is reset.
				child_array = null;
				if ( doing_selceted ) {
					child_array = ChildListToArray();
				}

				doing_selceted = false;

			}

			// touched is the cursor from the last drawn-shape hit recorded in this call or in a
			// recursive call, or null if there was none.
			touched = touched_by_drawnShape;


			if ( debug_this && out_item != null ) MyDebug.DPrint(Global.sprintf("{0}{1}   return      Found It   rel_pt_out: {2}",
				indent,
				Dynamics.NamedPtr(out_item),
				rel_pt_out?.ToString()
				)
				);


			return out_item;
		}



		public bool HasChildren() {
			// A missing child list and an empty one both count as having no children.
			return MyChildList != null && Count != 0;
		}

		/// <summary>
		/// Depth-first search that returns true as soon as this element, or any element below it,
		/// is editable or selectable.
		/// </summary>
		public bool HasEditableChildren() {

			if ( isEditable || isSelectable )
				return true;


			foreach ( MyBase item in MyChildList ) {
				if ( item.HasEditableChildren() ) {
					return true;
				}
			}

			return false;
		}







		/// <summary>
		/// Returns this element's parent, along with the parent's child list and this element's
		/// index in it. With no parent it returns null, sets the list to null and sets the index to
		/// -1.
		/// </summary>
		private MyBase Get_Parent_With_Children_Horz(out int my_index, out MyLL_MyBase list_branch_is_on) {
			my_index = -1;
			list_branch_is_on = null;

			MyBase item = this._myParent;

			if ( item != null ) {
				list_branch_is_on = item.MyChildList;

				// The index is found by searching the parent's child list, so the result reflects
				// the list's order when the call is made.
				my_index = list_branch_is_on.IndexOf(this);

				return item;

			}

			return null;


		}



	}


}
