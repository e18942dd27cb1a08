/*
 * Keeps a node's layout, drawing and state flags in the shared _myAttr record, and walks the child
 * tree for selection work. Nearly every accessor first checks _myAttr for null. In that case
 * getters return 0, false or eEndType.none and setters write nothing, so a node without attributes
 * reads as unset. The tree walks visit this node first, then each child from ChildListToArray in
 * order, depth first. They carry counters and flags by ref, so state runs across siblings and
 * levels. calc_XYWHs turns each child's stored grid numbers into pixel positions and sizes inside
 * a MyDrawing, and the grid setters log through MyDebug when APP.Debug_Grid is on.
 */
#pragma warning disable IDE1006, CS8618, CS8601, 

namespace EqE_App
{
   using DebugStuff;

   public abstract partial class MyBase : MyUniveralBase
   {
      /// <summary>
      /// Returns true when the selected-or-copied MyNode objects form exactly one unbroken run in
      /// depth-first order. The first pass counts runs; if there are zero or several,
      /// fix_ContiguousSelects fills the gaps. The counters are then reset before a second pass, so
      /// the result reflects the tree after the fill. With no selection at all the list is empty,
      /// the fill does nothing and the result is false.
      /// </summary>
      public bool verifyContiguousSelects( string indent)
      {
         // Both values are shared by ref through the whole walk: the number of runs found so far,
         // and whether the previous MyNode visited was inside a run.
         int select_area_cnt = 0;
         bool in_select = false;

         // Collects the first node of each run in visit order; fix_ContiguousSelects uses its
         // first and last entries as the bounds to fill.
         MyArrayList<MyBase> list = new MyArrayList<MyBase>();

         verifyContiguousSelects(indent, ref select_area_cnt, ref in_select, list);

         if (select_area_cnt != 1)
         {
            MyDebug.DPrint(Global.sprintf("{0} select_area_cnt: {1}", indent, select_area_cnt));
            bool setting = false;

            fix_ContiguousSelects(indent, list, ref setting);
         }

         // Reset so the recount starts fresh instead of adding to the first pass's total.
         select_area_cnt = 0;
         in_select = false;
         verifyContiguousSelects(indent, ref select_area_cnt, ref in_select, list);

         return (select_area_cnt == 1);
      }

      #region selected

      /// <summary>
      /// Pre-order walk that counts runs of consecutive MyNode objects which are selected or
      /// copied. A run starts when such a node follows one that was not in a run, and only that
      /// starting node goes into list. Only MyNode objects change in_select, so other node types
      /// lying between two selected nodes don't split their run. Example: in visit order
      /// A(selected) B C(selected) D E(copied) gives three runs and list [A, C, E].
      /// </summary>
      public void verifyContiguousSelects(string indent, ref int select_area_cnt, ref bool in_select, MyArrayList<MyBase> list )
      {
         if (this is MyNode)
         {
            if (isSelected || isCopied)
            {
               // Only the first node of a run is counted and recorded; later nodes in the same run
               // just keep in_select true.
               if( ! in_select )
               {
                  list.Add(this);
                  select_area_cnt += 1;
                  MyDebug.DPrint(Global.sprintf("{0} select_area_cnt: {1}     {2}", indent, select_area_cnt, namedPtr));
               }

               in_select = true;
            }
            else
            {
               in_select = false;
            }
         }

         // Children are visited after this node, each with three more spaces of indent for the
         // debug output, and the same ref state flows from one child to the next.
         if (HasChildren())
         {
            MyForEach < MyBase > en = new MyForEach< MyBase >(ChildListToArray());
            while (en != null && en.inRange)
            {
               en.current.verifyContiguousSelects(indent + "   ", ref select_area_cnt, ref in_select, list);

               en.next();
            }
         }
      }

      /// <summary>
      /// Selects every MyNode visited after the first run's start, up to and including the last
      /// run's start, so separate runs merge into one. setting is shared by ref across the whole
      /// walk: it turns on at list.First(), which is already selected or copied and so is left as
      /// is, and turns off at list.Last(). Traced on A(sel) B C(sel) D E(sel) with list [A, C, E]:
      /// A switches setting on, then B, C, D and E are selected, and E ends it.
      /// </summary>
      public void fix_ContiguousSelects(string indent, MyArrayList<MyBase> list, ref bool setting)
      {
         // An empty list means there is nothing to fill. It also stops the rest of the walk once
         // the last run start has been handled and the list cleared.
         if( list.Count == 0 )
         {
            return;
         }


         if (this is MyNode)
         {
            if (!setting)
            {
               if (list.First() == this)
               {
                  setting = true;
               }
            }
            else
            {
               setIsSelected();
               MyDebug.DPrint(Global.sprintf("{0} {1} setSelected ", indent, namedPtr));

               // Clearing the list at the last run start makes every later call return at the
               // empty check. Returning here skips this node's children, since the fill ends at
               // this node.
               if (list.Last() == this)
               {
                  MyDebug.DPrint(Global.sprintf("{0} {1} end of setting section", indent, namedPtr));
                  setting = false;
                  list.Clear();

                  return;
               }
            }
         }

         if (HasChildren())
         {
            MyForEach<MyBase> en = new MyForEach<MyBase>(ChildListToArray());
            while (en != null && en.inRange)
            {
               en.current.fix_ContiguousSelects(indent + "   ", list, ref setting);

               en.next();
            }
         }
      }

      //------------------------------------------------------
      public bool DoSetSelected_Recur(string indent, eSelectType which = eSelectType.selected, bool toggleSelected = false)
      {
         // Applies DoSetSelected to this node and then, recursively, to every descendant,
         // returning true if any call reported a change. The loop never stops early, so all nodes
         // are visited even after a change is found.
         bool has_changed = false;

         if (DoSetSelected(indent, which, toggleSelected))
         {
            has_changed = true;
         }

         MyForEach<MyBase> en = new MyForEach<MyBase>(ChildListToArray());
         while (en != null && en.inRange)
         {
            if (en.current.DoSetSelected_Recur(indent + "    ", which, toggleSelected))
            {
               has_changed = true;
            }

            en.next();
         }

         return has_changed;

      }

      //------------------------------------------------------
      public int numberSelected(string indent, eSelectType which)
      {
         // Starts the shared counter at zero; numberSelected_Recur adds this node and every
         // descendant to it.
         int count = 0;
      
         return numberSelected_Recur(indent, which, ref count);
      }

      //------------------------------------------------------
      public int numberSelected_Recur(string indent, eSelectType which, ref int count)
      {
         // Counts this node into the ref counter only for the deleted or selected kind. Any other
         // eSelectType adds nothing, though the children are still walked, so for other kinds the
         // count passed in comes back unchanged.
         switch (which)
         {
            case eSelectType.deleted:
               if (isDeleted)
               {
                  count += 1;
               }

               break;

            case eSelectType.selected:
               if (isSelected)
               {
                  count += 1;
               }

               break;
         }

         MyForEach<MyBase> en = new MyForEach<MyBase>(ChildListToArray());
         while (en != null && en.inRange)
         {
            // Child return values are ignored because each child adds to the same ref counter.
            en.current.numberSelected_Recur(indent + "    ", which, ref count);

            en.next();
         }

         return count;
      }
      #endregion

      #region setMatchedSib_Width/Height

      /// <summary>
      /// Marks width as matched to siblings. The assert runs after the write and reports a node
      /// that already had stretch_w, because matched_w and stretch_w are kept mutually exclusive;
      /// setIsStretched_w checks the same pair from the other side.
      /// </summary>
      public void setMatchedSib_Width()
      {
         if (_myAttr != null)
         {
            _myAttr.matched_w = true;

            MyDebug.DoAssert(!_myAttr.stretch_w, "can't have stretch and matched_w both set");
         }

      }

      /// <summary>
      /// Height counterpart of setMatchedSib_Width, checked against stretch_h, which
      /// setIsStretched_h also guards.
      /// </summary>
      public void setMatchedSib_Height()
      {
         if (_myAttr != null)
         {
            _myAttr.matched_h = true;

            MyDebug.DoAssert(!_myAttr.stretch_h, "can't have stretch_h and matched_h both set");
         }

      }

      public void clrMatchedSib_Width()
      {
         if (_myAttr != null)
         {
            _myAttr.matched_w = false;
         }
      }


      /// <summary>
      /// Clears only stretch_w, the flag that the matched-width and docked-right setters assert is
      /// off.
      /// </summary>
      public void clrIsStretched_w()
      {
         if (_myAttr != null)
         {
            _myAttr.stretch_w = false;
         }
      }

      public void clrMatchedSib_Height()
      {
         if (_myAttr != null)
         {
            _myAttr.matched_h = false;
         }
      }


      #endregion

      #region setMatchSibling_Left/Right

      /// <summary>
      /// Read-only views of the left and right sibling-match flags; they are false when the node
      /// has no attributes.
      /// </summary>
      public bool MatchSibling_h_Left
      {
         get
         {
            if (_myAttr == null) return false;
            return _myAttr.matched_h_l;
         }
      }

      public bool MatchSibling_h_Right
      {
         get
         {
            if (_myAttr == null) return false;
            return _myAttr.matched_h_r;
         }
      }

      public void setMatchSiblingLeft()
      {
         if (_myAttr != null)
         {
            _myAttr.matched_h_l = true;
         }
      }

      public void setMatchSiblingRight()
      {
         if (_myAttr != null)
         {
            _myAttr.matched_h_r = true;
         }

      }

      public void clrMatchSiblingLeft()
      {
         if (_myAttr != null)
         {
            _myAttr.matched_h_l = false;
         }

      }

      public void clrMatchSiblingRight()
      {
         if (_myAttr != null)
         {
            _myAttr.matched_h_r = false;
         }

      }

      #endregion

      #region setDocked_Left/Right/Bottom

      /// <summary>
      /// Docked right and docked left exclude each other, so setting one clears the other; the
      /// assert rejects combining either dock with stretch_w.
      /// </summary>
      public void setDocked_Right()
      {
         if (_myAttr != null)
         {
            _myAttr.docked_r = true;
            _myAttr.docked_l = false;

            MyDebug.DoAssert(!_myAttr.stretch_w, "can't have stretch and docked_r both set");
         }

      }

      public void setDocked_Left()
      {
         if (_myAttr != null)
         {
            _myAttr.docked_l = true;
            _myAttr.docked_r = false;

            MyDebug.DoAssert(!_myAttr.stretch_w, "can't have stretch and docked_l both set");
         }

      }

      /// <summary>
      /// Bottom docking has no opposite flag to clear here; it only must not be combined with
      /// stretch_h.
      /// </summary>
      public void setDocked_Bottom()
      {
         if (_myAttr != null)
         {
            _myAttr.docked_b = true;

            MyDebug.DoAssert(!_myAttr.stretch_h, "can't have stretch_h and docked_b both set");
         }

      }

      #endregion

      #region setIsStretched_w/h

      /// <summary>
      /// Sets stretch_w, then asserts that the width flags it excludes, matched_w and docked_r, are
      /// off.
      /// </summary>
      public void setIsStretched_w()
      {
         if (_myAttr != null)
         {
            _myAttr.stretch_w = true;

            MyDebug.DoAssert(!_myAttr.matched_w, "can't have stretch and matched_w both set");

            MyDebug.DoAssert(!_myAttr.docked_r, "can't have stretch and docked_r both set");
         }
      }

      /// <summary>
      /// Height version: stretch_h excludes matched_h and docked_b.
      /// </summary>
      public void setIsStretched_h()
      {
         if (_myAttr != null)
         {
            _myAttr.stretch_h = true;

            MyDebug.DoAssert(!_myAttr.matched_h, "can't have stretch_h and matched_h both set");

            MyDebug.DoAssert(!_myAttr.docked_b, "can't have stretch_h and docked_b both set");
         }
      }
      #endregion setIsStretched_w/h

      #region getGrid_X/Y X_rem/Y_rem W/H etc...

      /// <summary>
      /// Grid position and size getters return the stored ints as is. They give 0 when there are no
      /// attributes, so such a node reads as sitting at grid 0:0 with zero size.
      /// </summary>
      public int getGrid_X
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_x;
         }
      }

      public int getGrid_Y
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_y;

         }
      }

      /// <summary>
      /// The remainders are stored apart from the whole grid cells; calc_XYWHs turns the X and Y
      /// remainders into pixels with MyDrawnShape.getPixelsFrom_rem.
      /// </summary>
      public int getGrid_X_rem
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_x_rem;
         }
      }

      public int getGrid_Y_rem
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_y_rem;
         }
      }

      public int getGrid_W
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_w;

         }
      }

      public int getGrid_H
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_h;
         }
      }

      /// <summary>
      /// Integer division rounds the half width down: grid_x 3 and grid_w 5 give 3 + 2 = 5.
      /// </summary>
      public int getGrid_X_center
      {
         get
         {
            if( _myAttr == null) return 0; 

            return _myAttr.grid_x + ( _myAttr.grid_w / 2 );
         }
      }

      /// <summary>
      /// Same rounding as X: grid_y 4 and grid_h 3 give 4 + 1 = 5.
      /// </summary>
      public int getGrid_Y_center
      {
         get
         {
            if( _myAttr == null ) return 0;
            else return _myAttr.grid_y + ( _myAttr.grid_h / 2 );
         }
      }


      public int getGrid_end_X
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_end_x;

         }
      }

      public int getGrid_end_Y
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_end_y;
         }
      }

      public int getGrid_end_X_rem
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_end_x_rem;
         }
      }

      public int getGrid_end_Y_rem
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_end_y_rem;
         }
      }

      //--------------------------------
      public int getAngle
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.angle;
         }
      }

      public bool getFlipped
      {
         get
         {
            if (_myAttr == null) return false;

            return _myAttr.flipped;
         }
      }

      /// <summary>
      /// The side count is kept in the general misc_int field.
      /// </summary>
      public int getNumSides
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.misc_int;
         }
      }

      /// <summary>
      /// end_type is stored as an int and cast back here; setEndType writes it as (int)type.
      /// </summary>
      public eEndType getEndType
      {
         get
         {
            if (_myAttr != null)
            {
               return (eEndType)_myAttr.end_type;
            }
            else
            {
               return eEndType.none;
            }
         }
      }

      /// <summary>
      /// Expects _myAttr to be present. The enum is stored as its int value so getEndType can cast
      /// it back.
      /// </summary>
      public void setEndType( eEndType type )
      {
         _myAttr.end_type = (int)type;
      }
      #endregion

      #region getGride_fixed etc...

      /// <summary>
      /// The fixed grid point is the anchor from which calc_XYWHs steps a grid shape back by its
      /// left and up hash counts.
      /// </summary>
      public int getGrid_fixed_X
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_fixed_x;
         }
      }

      public int getGrid_fixed_Y
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_fixed_y;
         }
      }

      /// <summary>
      /// Hash counts in each direction are kept in the grid_len_* fields.
      /// </summary>
      public int getGrid_hashes_left
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_len_left;
         }
      }

      public int getGrid_hashes_right
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_len_right;
         }
      }

      public int getGrid_hashes_up
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_len_up;
         }
      }

      public int getGrid_hashes_down
      {
         get
         {
            if (_myAttr == null) return 0;

            return _myAttr.grid_len_down;
         }
      }

      /// <summary>
      /// Each hide getter returns the stored flag unchanged, or false without attributes; the
      /// matching set method below writes the same field.
      /// </summary>
      public bool hideMinor_HashLines
      {
         get
         {
            if (_myAttr == null) return false;

            return _myAttr.Minor_HashLines;
         }
      }

      public bool hideMajor_HashLines
      {
         get
         {
            if (_myAttr == null) return false;

            return _myAttr.Major_HashLines;
         }
      }

      public bool hideHashLabels
      {
         get
         {
            if (_myAttr == null) return false;

            return _myAttr.HashLabels;
         }
      }

      public bool hideAxis_X
      {
         get
         {
            if (_myAttr == null) return false;

            return _myAttr.Axis_X;
         }
      }

      public bool hideAxis_Y
      {
         get
         {
            if (_myAttr == null) return false;

            return _myAttr.Axis_Y;
         }
      }

      public void setMinor_HashLines(bool x)
      {
         if (_myAttr != null)
         {
            _myAttr.Minor_HashLines = x;
         }
      }

      public void setMajor_HashLines(bool x)
      {
         if (_myAttr != null)
         {
            _myAttr.Major_HashLines = x;
         }
      }

      public void setHashLabels(bool x)
      {
         if (_myAttr != null)
         {
            _myAttr.HashLabels = x;
         }
      }

      public void setAxis_X(bool x)
      {
         if (_myAttr != null)
         {
            _myAttr.Axis_X = x;
         }
      }

      public void setAxis_Y(bool x)
      {
         if (_myAttr != null)
         {
            _myAttr.Axis_Y = x;
         }
      }

      /// <summary>
      /// Free-draw and shape styles are stored as plain ints; the getters below read them back, or
      /// 0 without attributes.
      /// </summary>
      public void setFree_draw_thick(int x)
      {
         if (_myAttr != null)
         {
            _myAttr.free_draw_thick = x;
         }
      }

      public void setFree_draw_color(int x)
      {
         if (_myAttr != null)
         {
            _myAttr.free_draw_color = x;
         }
      }

      public void setFree_draw_dash(int x)
      {
         if (_myAttr != null)
         {
            _myAttr.free_draw_dash = x;
         }
      }
      public void setShape_thick(int x)
      {
         if (_myAttr != null)
         {
            _myAttr.shape_thick = x;
         }
      }

      public void setShape_color(int x)
      {
         if (_myAttr != null)
         {
            _myAttr.shape_color = x;
         }
      }

      public void setShape_dash(int x)
      {
         if (_myAttr != null)
         {
            _myAttr.shape_dash = x;
         }
      }


      public int getFree_draw_thick
      {
         get
         {
            if (_myAttr != null)
            {
               return _myAttr.free_draw_thick;
            }

            return 0;
         }
      }

      public int getFree_draw_color
      {
         get
         {
            if (_myAttr != null)
            {
               return _myAttr.free_draw_color;
            }

            return 0;
         }
      }

      public int getFree_draw_dash
      {
         get
         {
            if (_myAttr != null)
            {
               return _myAttr.free_draw_dash;
            }

            return 0;
         }
      }

      public int getShape_thick
      {
         get
         {
            if (_myAttr != null)
            {
               return _myAttr.shape_thick;
            }

            return 0;
         }
      }

      public int getShape_color
      {
         get
         {
            if (_myAttr != null)
            {
               return _myAttr.shape_color;
            }

            return 0;
         }
      }

      public int getShape_dash
      {
         get
         {
            if (_myAttr != null)
            {
               return _myAttr.shape_dash;
            }

            return 0;
         }
      }

      #endregion

      #region setGrid_XY XYrem & WH

      /// <summary>
      /// Grid setters store the value when attributes exist and, when APP.Debug_Grid is on, log it
      /// with the caller's location. The log is written even if nothing was stored.
      /// </summary>
      public void setGrid_X(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_x = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_x        : {2}", "", Dynamics.NamedPtr(this), i));
         }
      }

      public void setGrid_Y(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_y = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_y        : {2}", "", Dynamics.NamedPtr(this), i));
         }
      }

      public void setGrid_X_rem(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_x_rem = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_x_rem    : {2}", "", Dynamics.NamedPtr(this), i));
         }
      }

      public void setGrid_Y_rem(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_y_rem = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_y_rem    : {2}", "", Dynamics.NamedPtr(this), i));
         }
      }

      public void setGrid_W(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_w = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_w        : {2}", "", Dynamics.NamedPtr(this), i));
         }

      }

      public void setGrid_H(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_h = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_h        : {2}", "", Dynamics.NamedPtr(this), i));
         }

      }

      /// <summary>
      /// The end-point setters store the value without any debug logging.
      /// </summary>
      public void setGrid_end_X(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_end_x = i;
         }
      }

      public void setGrid_end_Y(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_end_y = i;
         }
      }

      public void setGrid_end_X_rem(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_end_x_rem = i;
         }
      }

      public void setGrid_end_Y_rem(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_end_y_rem = i;
         }
      }

      //-------------------------------------------------
      public void setGrid_fixed_X(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_fixed_x = i;
         }

         // The non-negative check runs after the store, so a negative value is still written
         // before the assert reports it.
         MyDebug.DoAssert(i >= 0, "cannot be negative");

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_fixed_x  : {2}", "", Dynamics.NamedPtr(this), i));
         }
      }

      public void setGrid_fixed_Y(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_fixed_y = i;
         }

         MyDebug.DoAssert(i >= 0, "cannot be negative");

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_fixed_y  : {2}", "", Dynamics.NamedPtr(this), i));
         }
      }

      public void setGrid_hashes_left(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_len_left = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_hashes_left : {2}", "", Dynamics.NamedPtr(this), i));
         }

         // A hash count sets the graph's extent, so the owning drawing recalculates its graphs,
         // and the label names which count changed. Without a drawing the call is skipped.
         Get_myDrawing(false)?.reCalcGraphs("len_left: ");
      }

      public void setGrid_hashes_right(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_len_right = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_hashes_right: {2}", "", Dynamics.NamedPtr(this), i));
         }

         Get_myDrawing(false)?.reCalcGraphs("len_right: ");
      }

      public void setGrid_hashes_up(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_len_up = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_hashes_up   : {2}", "", Dynamics.NamedPtr(this), i));
         }

         Get_myDrawing(false)?.reCalcGraphs("len_up: ");
      }

      public void setGrid_hashes_down(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.grid_len_down = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setGrid_hashes_down : {2}", "", Dynamics.NamedPtr(this), i));
         }

         Get_myDrawing(false)?.reCalcGraphs("len_down: ");
      }

      /// <summary>
      /// Stores the hash start and logs it like the other grid setters, but triggers no
      /// recalculation.
      /// </summary>
      public void setHash_start(int i)
      {
         if (_myAttr != null)
         {
            _myAttr.hash_start = i;
         }

         if (APP.Debug_Grid)
         {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1,-40}  setHash_start    : {2}", "", Dynamics.NamedPtr(this), i));
         }
      }

      #endregion


      /// <summary>
      /// Lays out each direct child inside drawing from its grid numbers, then places the drawing's
      /// two resize cursors relative to this node. Shapes get a rectangle sized by their kind and
      /// recurse into their own children; other children are only moved. A null drawing leaves
      /// everything unchanged.
      /// </summary>
      public void calc_XYWHs(string indent, MyDrawing drawing)
      {
         // Read once so the whole layout pass logs consistently.
         bool Debug_Grid = APP.Debug_Grid;

         if (drawing == null) return;

         // A drawing without a fixed height is not yet sized (the row has laid it out as tall as
         // its label) and gets its fixed height from the grid, then its view is laid out again
         // at that height, as a resize does. For example, 20 rows at 15 pixels spacing give 300.
         if (drawing.fixedMax_H() == 0)
         {
            drawing.Set_fixed_Height(indent, drawing.drawing_grid_h * drawing.grid_Spacing);
            if (drawing.Set_Height(indent, drawing.fixedMax_H()))
               drawing.Get_myView_Stk()?.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, false, false, false);
         }
         drawing.keepGrid_h(indent);

         if (Debug_Grid)
         {
            MyDebug.DPrint(Global.sprintf("{0}{1}  count: {2}          grid_xy: {3}:{4}  w:h {5}:{6}",
               indent, Dynamics.NamedPtr(this), 
               Count, getGrid_X, getGrid_Y, getGrid_W, getGrid_H));
         }

         {
            MyBase[] list = ChildListToArray();

            if (APP.isValid(list))
            {
               foreach (MyBase ctrl in list)
               {
                  int x = ctrl.getGrid_X;
                  int y = ctrl.getGrid_Y;

                  // Each child starts at the pixel point of its stored grid cell; the grid case
                  // below replaces that point.
                  MyPoint myPoint = drawing.getPtFromGrid(x, y);

                  if (ctrl is MyDrawnShape)
                  {
                     MyDrawnShape shape = ctrl as MyDrawnShape;

                     // The stored angle is reapplied before the shape is sized.
                     shape.set_angleDegrees(indent, shape.getAngle);

                     int w = 0, h = 0;

                     switch (shape.myShape)
                     {
                        case MyDrawnShape.eDrawMode_Shape.eTextBox:

                           // A text box defaults to its grid width in pixels and a height of 35.
                           // When it has a child, that child's current pixel size is used instead.
                           w = shape.getGrid_W * drawing.grid_Spacing;
                           h = 35;

                           if (shape.ChildFirst() != null)
                           {
                              w = shape.ChildFirst().myW;
                              h = shape.ChildFirst().myH;
                           }

                           break;


                        case MyDrawnShape.eDrawMode_Shape.eGrid:

                           // A grid shape is anchored at its fixed point, so its top-left corner
                           // steps back by the left and up hash counts times the grid cells per
                           // hash. Example: fixed x 20, 4 hashes left and 2 cells per hash give x
                           // = 20 - 8 = 12.
                           x = ctrl.getGrid_fixed_X - (ctrl.getGrid_hashes_left   * MyDrawing._getGridsPerHash(shape.majorHashSizeScaler));
                           y = ctrl.getGrid_fixed_Y - (ctrl.getGrid_hashes_up * MyDrawing._getGridsPerHash(shape.majorHashSizeScaler));

                           myPoint = drawing.getPtFromGrid(x, y);

                           MyDebug.DPrint(Global.sprintf("{0}{1}    grid.rect:    pt: {2}           lb.getGrid_hashes_left: {3}",
                              indent, ctrl.namedPtr_rect, myPoint.ToString(), ctrl.getGrid_hashes_left));

                           // The grid is moved here to the adjusted point; shape.myRect below uses
                           // the same point.
                           ctrl.setMyLoc(indent, myPoint);

                           // The size spans all hashes in both directions, in pixels: with 4 left,
                           // 4 right, 15 pixels spacing and 2 cells per hash, w = 8 * 15 * 2 =
                           // 240.
                           w = (shape.getGrid_hashes_left + shape.getGrid_hashes_right) * drawing.grid_Spacing * MyDrawing._getGridsPerHash(shape.majorHashSizeScaler);
                           h = (shape.getGrid_hashes_up + shape.getGrid_hashes_down) * drawing.grid_Spacing * MyDrawing._getGridsPerHash(shape.majorHashSizeScaler);

                           break;


                        default:

                           // Other shapes take whole grid cells times spacing, then shift the
                           // origin by the X and Y remainders converted to pixels.
                           w = shape.getGrid_W * drawing.grid_Spacing;
                           h = shape.getGrid_H * drawing.grid_Spacing;

                           myPoint.X += MyDrawnShape.getPixelsFrom_rem(shape.getGrid_X_rem, drawing.grid_Spacing);
                           myPoint.Y += MyDrawnShape.getPixelsFrom_rem(shape.getGrid_Y_rem, drawing.grid_Spacing);

                           if (Debug_Grid)
                           {
                              MyDebug.DPrint(Global.sprintf("{0}{1}  default shape:  {2}:{3}", indent, Dynamics.NamedPtr(this), w, h));
                           }

                           break;
                     }

                     // A zero size falls back to 13 pixels so the rectangle never collapses to
                     // nothing. This covers unset grid sizes and text box children that have no
                     // size yet.
                     if (w == 0)
                     {
                        w = 13;
                     }

                     if (h == 0)
                     {
                        h = 13;
                     }

                     shape.myRect = new MyRectangle(myPoint, w, h);

                     if (Debug_Grid)
                     {
                        MyDebug.DPrint(Global.sprintf("{0}{1}  shape  {2}      {3}", indent, Dynamics.NamedPtr(this), Dynamics.NamedPtr(shape), shape.getShapeGrid()));
                     }

                     // Runs after myRect is set, so the shape's cursor points follow the new
                     // rectangle.
                     shape.moveCursorPts_Resize(indent, drawing);

                     // A shape that holds children lays them out the same way, in the same
                     // drawing.
                     if (shape.Count > 0 )
                     {
                         shape.calc_XYWHs( indent, drawing );
                     }
                  }
                  else
                  {
                     // Non-shape children are only moved; their size is left as it was.
                     ctrl.setMyLoc(indent, myPoint);
                  }
               }


               // The cursors are placed only when the child list passed isValid.
               // autoResizeCursor's right edge sits at this node's horizontal center and its
               // bottom at this node's bottom, and resizeCursor sits right next to it. Example:
               // myLeft 100, myW 200 and a 16-pixel-wide cursor give left 184, with resizeCursor
               // at 200.
               if (drawing != null)
               {
                  int width = drawing.autoResizeCursor.myW;
                  int height = drawing.autoResizeCursor.myH;

                  int left = this.myLeft + (this.myW / 2) - width;
                  int bottom = this.myBottom - height;

                  drawing.autoResizeCursor.setMyLoc(indent, new MyPoint(left, bottom));

                  left = left + width;

                  drawing.resizeCursor.setMyLoc(indent, new MyPoint(left, bottom));
               }
            }
         }
      }



      #region highlight, selected, deleted, copied, inserted

      /// <summary>
      /// State flags are read from _myAttr and are false without attributes; setting and clearing
      /// go through _myAttr's own methods.
      /// </summary>
      public bool isDeleted
      {
         get
         {
            if (_myAttr == null) return false;

            return _myAttr.isDeletedAttr;
         }
      }

      public void clrIsDeleted()
      {
         if (_myAttr != null)
         {
            bool oldVal = isDeleted;

            _myAttr.clrDeleted();
         }
      }

      public void setIsDeleted()
      {
         if (_myAttr != null)
         {
            _myAttr.setDeleted();
         }
      }

      public bool isHighlight
      {
         get
         {
            if (_myAttr == null) return false;

            return _myAttr.isHighlightAttr;
         }
      }

      public void clrIsHighlight()
      {
         if (_myAttr != null)
         {
            _myAttr.clrHighlight();
         }
      }

      public void setIsHighlight()
      {
         if (_myAttr != null)
         {
            _myAttr.setHighlight();
         }
      }


      public bool isCopied
      {
         get
         {
            if (_myAttr == null) return false;

            return _myAttr.isCopied;
         }
      }

      public void clrIsCopied()
      {
         if (_myAttr != null)
         {
            bool oldVal = isDeleted;

            _myAttr.clrCopied();
         }
      }

      /// <summary>
      /// Copying also clears the selection, so after this setter the node is copied and not
      /// selected.
      /// </summary>
      public void setIsCopied()
      {
         if (_myAttr != null)
         {
            _myAttr.setCopied();

            _myAttr.clrSelected();
         }
      }

      public bool isInserted
      {
         get
         {
            if (_myAttr == null) return false;

            return _myAttr.inserted;
         }

      }
      /// <summary>
      /// Marks the node inserted and clears both its selection and its copied flag.
      /// </summary>
      public void setIsInserted()
      {
         if (_myAttr != null)
         {
            _myAttr.inserted = true;
            _myAttr?.clrSelected();
            clrIsCopied();
         }
      }

      public void clrIsInserted()
      {
         if (_myAttr != null)
         {
            _myAttr.inserted = false;
         }
      }

      /// <summary>
      /// Clears inserted along with all four font colour flags; each setisFontColor method calls it
      /// before setting its own flag.
      /// </summary>
      public void clrFontColors()
      {
         clrIsInserted();
         clrIsFontColor1();
         clrIsFontColor2();
         clrIsFontColor3();
         clrIsFontColor4();
      }

      public void clrIsFontColor1()
      {
         if (_myAttr != null)
         {
            _myAttr.fontColor1 = false;
         }
      }
      /// <summary>
      /// Leaves font colour 1 as the only colour flag. It first clears the other colours, inserted,
      /// copied and selected, then sets its own. The other three colour setters follow the same
      /// steps.
      /// </summary>
      public void setisFontColor1()
      {
         if (_myAttr != null)
         {
            clrFontColors();
            clrIsCopied();
            _myAttr.clrSelected();
            _myAttr.fontColor1 = true;
         }
      }

      public void setisFontColor2()
      {
         if (_myAttr != null)
         {
            clrFontColors();
            clrIsCopied();
            _myAttr.clrSelected();
            _myAttr.fontColor2 = true;
         }
      }

      public void setisFontColor3()
      {
         if (_myAttr != null)
         {
            clrFontColors();
            clrIsCopied();
            _myAttr.clrSelected();
            _myAttr.fontColor3 = true;
         }
      }

      public void setisFontColor4()
      {
         if (_myAttr != null)
         {
            clrFontColors();
            clrIsCopied();
            _myAttr.clrSelected();
            _myAttr.fontColor4 = true;
         }
      }

      public void clrIsFontColor2()
      {
         if (_myAttr != null)
         {
            _myAttr.fontColor2 = false;
         }
      }

      public void clrIsFontColor3()
      {
         if (_myAttr != null)
         {
            _myAttr.fontColor3 = false;
         }
      }

      public void clrIsFontColor4()
      {
         if (_myAttr != null)
         {
            _myAttr.fontColor4 = false;
         }
      }
      #endregion
   }

}
