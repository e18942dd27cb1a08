using DebugStuff;
using EqE_App;
using Microsoft.VisualBasic;
using System;
using static DebugStuff.Global;

namespace EqE_App
{

   /// <summary>
   /// Represents an operation menu item with toggle, help, and color management capabilities.
   /// </summary>
   public partial class MyOp : MyToolTip
   {
      #region MyOp_Members

      /// <summary>
      /// Color selection handler for font color option 3.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_Selected_FontColor_3 (string indent, MyRowStk rowStk,
                                                     MyToolTip tt)
      {
         // Remembering the old state before the mutually exclusive reset is what lets a second
         // click switch the row off; reading it afterwards would always give false.
         bool wasActive = rowStk.isActive;

         rowStk.clearMutEx_Active( indent );

         rowStk.setisActive( indent, !wasActive );

         return false;
      }

      /// <summary>
      /// Color selection handler for font color option 4.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_Selected_FontColor_4 (string indent, MyRowStk rowStk,
                                                     MyToolTip tt)
      {
         bool wasActive = rowStk.isActive;

         rowStk.clearMutEx_Active( indent );

         rowStk.setisActive( indent, !wasActive );

         return false;
      }

      /// <summary>
      /// Color selection handler for default font color.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_Selected_FontColor_def (string indent, MyRowStk rowStk,
                                                       MyToolTip tt)
      {
         bool wasActive = rowStk.isActive;

         rowStk.clearMutEx_Active( indent );

         rowStk.setisActive( indent, !wasActive );

         return false;
      }

      /// <summary>
      /// Click handler that performs no action.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_doNothing (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         return false;
      }

      /// <summary>
      /// Arrow down handler for operation mode menu selection.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onArrow_oper_modSel (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyDebug.DPrint( sprintf( "{0} here:    {1} ", indent, Get_eOp_for( rowStk ) ) );

         bool wasActive = rowStk.isActive;

         rowStk.clearMutEx_Active( indent );

         rowStk.setisActive( indent, !wasActive );

         return false;
      }

      /// <summary>
      /// Click handler for help button.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_help (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyForms.Form_Editor.BT_Clk__helpBut( indent );

         return true;
      }

      /// <summary>
      /// Arrow down handler for operation mode color selection.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onArrow_oper_clrColor (string indent, MyRowStk rowStk,
                                                MyToolTip tt)
      {
         MyDebug.DPrint(sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

         // Unlike the toggling handlers, this one always ends with the row active.
         rowStk.clearMutEx_Active( indent );

         rowStk.setisActive( indent, true );

         return true;
      }

      /// <summary>
      /// Arrow down handler for toggling operation mode.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onArrow_oper (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyDebug.DPrint( sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)) );

         bool wasActive = rowStk.isActive;

         rowStk.clearMutEx_Active( indent );

         rowStk.setisActive( indent, !wasActive );

         return false;
      }

      /// <summary>
      /// Enter handler that performs debug logging.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onEnter_oper (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyDebug.DPrint(sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

         return false;
      }

      /// <summary>
      /// Click handler to copy a drawing row.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_CopyDrawing (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyDebug.DPrint( sprintf( "{0} here:    {1} ", indent, Get_eOp_for( rowStk ) ) );

         // The drag source's drawing row is selected first because m_CopyRow takes no row argument
         // and copies the current selection.
         APP.setSelected_EqRowDrw( indent, APP.DD__Source.Drawing.Get_myEqRowDrw(), kNotShifted );

         APP.m_CopyRow( null );

         APP.DD__Clear( indent );

         return false;
      }

      /// <summary>
      /// Click handler to get an image for drawing.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_GetImage (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyDebug.DPrint(sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

         // Selected_Drawing may be null; the selection call then receives null.
         APP.setSelected_EqRowDrw( indent, APP.Selected_Drawing?.Get_myEqRowDrw(), kNotShifted );

         MyDrawnShape _Image_shape;

         MyForms.Form_Editor.NewDrawing_Image( indent, APP.Selected_Drawing, new MyPoint(), out _Image_shape, false, false );

         // The shape is stored and GettingImage set before the picker opens, so the picked image
         // can be attached to this shape.
         MyForms.Form_Editor._Image_shape = _Image_shape;

         MyForms.Form_Editor.GettingImage = true;

         MyDebug.DPrint(sprintf("{0} browse for an image:    {1} ", indent, (_Image_shape).namedPtr));

         rowStk.clearMutEx_Active( indent );

         rowStk.setisActive( indent, true );

         FileIO.PickImageForIcon(indent);

         // Drag state is cleared right after the picker is requested, without waiting for a file
         // to be chosen.
         APP.DD__Clear( indent );

         return false;
      }

      /// <summary>
      /// Click handler to access protractor functionality.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_Protractor(string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyDebug.DPrint(sprintf("{0} here:    {1} ", indent, Get_eOp_for(rowStk)));

         APP.setSelected_EqRowDrw( indent, APP.Selected_Drawing?.Get_myEqRowDrw(), kNotShifted );

         MyDrawnShape _Image_shape;
         MyForms.Form_Editor.NewDrawing_Protractor( indent, APP.Selected_Drawing, new MyPoint(), out _Image_shape, false, false );

         MyDebug.DPrint(sprintf("{0} browse for an image:    {1} ", indent, (_Image_shape).namedPtr));

         rowStk.clearMutEx_Active( indent );

         rowStk.setisActive( indent, true );

         // The protractor image is attached to the new shape straight away, and a refresh of its
         // view is queued rather than done here.
         var image = MyForms.ProtractorImage;

         (_Image_shape).setImage( indent, image );

         APP.addMyToDo("", APP.eToDo.eRefreshMB, (MyBase)_Image_shape.Get_myView_Stk());

         APP.DD__Clear( indent );

         return false;
      }

      /// <summary>
      /// Click handler to copy selected editable item or row item.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_CopySelection (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyDebug.DPrint( sprintf( "{0} here:    {1} ", indent, Get_eOp_for( rowStk ) ) );

         APP.setSelected_EqRowDrw( indent, APP.DD__Source.Drawing?.Get_myEqRowDrw(), kNotShifted );

         MyForms.Form_Editor.CopySelOrCellOrCmt( indent );

         APP.DD__Source.Drawing?.Sel_DrawnShapes__Clr( indent );

         APP.DD__Clear( indent );

         return false;
      }

      /// <summary>
      /// Click handler to delete selected item.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_Delete (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyDebug.DPrint( sprintf( "{0} here:    {1} ", indent, Get_eOp_for( rowStk ) ) );

         MyForms.Form_Editor.DeleteKey( indent, 1 );

         APP.DD__Clear( indent );

         return false;
      }

      /// <summary>
      /// Click handler to delete a drawing row.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_DeleteDrawing (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyDebug.DPrint( sprintf( "{0} here:    {1} ", indent, Get_eOp_for( rowStk ) ) );

         // Shape selection is cleared before the row is chosen, so no selected shapes remain in
         // the deleted drawing. Deletion is queued as a to-do item, not done at once; the drawing
         // itself is queued only when no drawing row could be selected.
         APP.DD__Source.Drawing?.Sel_DrawnShapes__Clr( indent );

         APP.setSelected_EqRowDrw( indent, APP.DD__Source.Drawing?.Get_myEqRowDrw(), false );

         if ( APP.Selected_EqRowDrw != null )
         {
            APP.addMyToDo( indent, APP.eToDo.eDelete_Row, APP.Selected_EqRowDrw );
         }
         else if ( APP.Selected_Drawing != null )
         {
            APP.addMyToDo( indent, APP.eToDo.eDelete_Row, APP.Selected_Drawing );
         }

         APP.DD__Clear( indent );

         return false;
      }

      /// <summary>
      /// Click handler to delete a comment row.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_DeleteCmt (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         MyDebug.DPrint( sprintf( "{0} here:    {1} ", indent, Get_eOp_for( rowStk ) ) );

         // The comment row must be selected first, since m_DeleteRow acts on the current
         // selection.
         APP.setSelected_EqRowCmt( indent, APP.DD__Source.RowCmt, kNotShifted );

         APP.m_DeleteRow( null );

         APP.DD__Clear( indent );

         return false;
      }

      /// <summary>
      /// Click handler to remove red line.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_RemoveRedLine (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         APP.m_RemoveRedLine( null );

         APP.DD__Clear( indent );

         APP.Clr_AllClipBoards_xml( indent );

         return true;
      }

      /// <summary>
      /// Click handler for note arrow operations.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>The result of onClk_pasteNote or false.</returns>
      public static bool onClk_noteArrow (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         if ( rowStk != null )
         {
            MyDebug.DPrint( sprintf( "{0} here:    {1} ", indent, Get_eOp_for( rowStk ) ) );

            rowStk.clearMutEx_Active( indent );

            rowStk.setisActive( indent, true );

            // The cast assumes the row's object is an OpMenuBut_Stuff; any other object makes the
            // as-cast null and the field read throws.
            eOp tt_row = ( rowStk.myObject as OpMenuBut_Stuff ).tt_row;

            eOp noteArrow = eOp.none;

            // Each NoteArrow_n row is mapped to the matching Note_n row, so the paste uses that
            // note's xml and source/destination. Rows outside 1..8 paste nothing and return false.
            switch ( tt_row )
            {
               case eOp.NoteArrow_1:
                  {
                     noteArrow = eOp.Note_1;
                     break;
                  }
               case eOp.NoteArrow_2:
                  {
                     noteArrow = eOp.Note_2;
                     break;
                  }
               case eOp.NoteArrow_3:
                  {
                     noteArrow = eOp.Note_3;
                     break;
                  }
               case eOp.NoteArrow_4:
                  {
                     noteArrow = eOp.Note_4;
                     break;
                  }
               case eOp.NoteArrow_5:
                  {
                     noteArrow = eOp.Note_5;
                     break;
                  }
               case eOp.NoteArrow_6:
                  {
                     noteArrow = eOp.Note_6;
                     break;
                  }
               case eOp.NoteArrow_7:
                  {
                     noteArrow = eOp.Note_7;
                     break;
                  }
               case eOp.NoteArrow_8:
                  {
                     noteArrow = eOp.Note_8;
                     break;
                  }
            }

            if ( noteArrow != eOp.none )
            {
               // The paste runs against the note row, not the arrow row that was clicked; the
               // tooltip is passed on unchanged.
               MyRowStk rowStk1 = APP.DD__TT_OpMenu.getRowStk_for( indent, noteArrow );

               return onClk_pasteNote( indent, rowStk1, tt );
            }
         }

         return false;
      }

      /// <summary>
      /// Click handler to paste a note.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_pasteNote (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         // Like the other reads below, this assumes rowStk and its OpMenuBut_Stuff object are
         // non-null; there is no guard here.
         string rowStkName = ( rowStk.myObject as OpMenuBut_Stuff ).ToString();

         MyDebug.DPrint( sprintf( "{0} here:    {1} ", indent, rowStkName ) );

         string note_xml = (rowStk.myObject as OpMenuBut_Stuff).xml;

         bool asymmetrical = false;

         // A note whose markup contains this exact tag is treated as asymmetrical, which reverses
         // the arrow direction when the note shape is added below.
         const string useThis_tag = "<mo>U</mo><mi>s</mi><mi>e</mi><mo> </mo><mi>t</mi><mi>h</mi><mi>i</mi><mi>s</mi>";
      

         if ( note_xml.Contains( useThis_tag ) )
         {
            asymmetrical = true;
         }

         MyBase sourceMB = (rowStk.myObject as OpMenuBut_Stuff).sourceMB;
         MyBase destMB = (rowStk.myObject as OpMenuBut_Stuff).destMB;

         var tt1 = ((OpMenuBut_Stuff)(rowStk.myObject)).tt_row;

         int token = 0;

         // Menu rows whose enum value falls in 18..35 inclusive carry no usable xml of their own;
         // their note text is rebuilt from the label returned by DD__getLabel, so changing the eOp
         // numbering shifts which rows take this path.
         if ( ( int ) tt1 >= 18 && ( int ) tt1 <= 35 ) {
            note_xml = ML.mtext_wrapper( DD__getLabel( tt1, out token ), "" );
         }

         MyBase pasted_xml = ML.MakeFromXml_leave_mrow_wrapper( indent, note_xml, false );

         MyPage page = null;
         MyBase NodeForArrow = null;

         if ( APP.Selected_EqRow != null )
         {
            page = APP.Selected_EqRow.Get_myPage();
            NodeForArrow = APP.Selected_EqRow.GetChild_myRowNote();
         }

         // A selected comment row overrides a selected equation row, because it is checked second
         // and overwrites both page and NodeForArrow.
         if ( APP.Selected_EqRowCmt != null )
         {
            page = APP.Selected_EqRowCmt.Get_myPage();
            NodeForArrow = APP.Selected_EqRowCmt;
         }

         // Nothing is inserted unless a page, the parsed note and an anchor node all exist; the
         // clipboards and drag state are still cleared afterwards in every case.
         if ( page != null
              && pasted_xml != null
              && NodeForArrow != null )
         {
            bool isLineArrow = false;

            // Only Note_1 to Note_8 can turn on an arrow; any other menu row leaves isLineArrow
            // false and pastes plain text.
            switch ( tt1 )
            {
               case eOp.Note_1:
                  {
                     isLineArrow = APP.DD__TT_OpMenu.isTT_NoteArrow_1;
                     break;
                  }
               case eOp.Note_2:
                  {
                     isLineArrow = APP.DD__TT_OpMenu.isTT_NoteArrow_2;
                     break;
                  }
               case eOp.Note_3:
                  {
                     isLineArrow = APP.DD__TT_OpMenu.isTT_NoteArrow_3;
                     break;
                  }
               case eOp.Note_4:
                  {
                     isLineArrow = APP.DD__TT_OpMenu.isTT_NoteArrow_4;
                     break;
                  }
               case eOp.Note_5:
                  {
                     isLineArrow = APP.DD__TT_OpMenu.isTT_NoteArrow_5;
                     break;
                  }
               case eOp.Note_6:
                  {
                     isLineArrow = APP.DD__TT_OpMenu.isTT_NoteArrow_6;
                     break;
                  }
               case eOp.Note_7:
                  {
                     isLineArrow = APP.DD__TT_OpMenu.isTT_NoteArrow_7;
                     break;
                  }
               case eOp.Note_8:
                  {
                     isLineArrow = APP.DD__TT_OpMenu.isTT_NoteArrow_8;
                     break;
                  }
            }

            MyBase mb = NodeForArrow.GetCursorFar( indent, eCursorLoc.Right, true );

            // When the rightmost cursor position holds real content, a text newline node is
            // appended to its parent so the note starts on a fresh line. That node copies the
            // neighbour's font so the new line matches the existing text.
            if ( mb != null
                 && !mb.isEmptyBox
                 && !mb.isEmptySpace
                 && mb.hasParent )
            {
               MyNode ml_node = (MyNode)ML.MakeFromXml(indent, TMA_Cloud.CloudML.kTextNewLine);

               mb._myParent.myAddChild( indent, ml_node );

               FontDef mb_FontDef;

               // Anything that is not a MyNode is cast to MyStack here; a third MyBase subtype
               // would make mb_FontDef read from a null reference.
               if ( mb is MyNode )
               {
                  mb_FontDef = ( mb as MyNode )._myFontDef;
               }
               else
               {
                  mb_FontDef = ( mb as MyStack )._myStkFontDef;
               }

               if ( mb_FontDef != null )
               {
                  ml_node._myFontDef = new FontDef( mb_FontDef );
               }

               // The note is inserted after the new line break, not after the original content.
               mb = ml_node;
            }

            APP.InsertAtCursor( indent, pasted_xml, mb );

            if ( isLineArrow )
            {
               // Only when both ends sit inside a cell, and neither end is a cell itself, are
               // source and destination linked directly. The asymmetrical case swaps the ends and
               // passes the destination row's note as an extra target.
               if ( destMB != null
                    && !(destMB is MyCell)
                    && destMB.Get_myCell() != null
                    && sourceMB != null
                    && !( sourceMB is MyCell )
                    && sourceMB.Get_myCell() != null )
               {
                  mb = NodeForArrow.GetChild_myNode();

                  if ( asymmetrical )
                  {
                     page.AddNoteShape( indent, destMB, sourceMB, null, null, MyBase.eNoteType.eLine_arrow, destMB.Get_myCell()?.Get_myEqRow()?.GetChild_myRowNote() );
                  }
                  else
                  {
                     page.AddNoteShape( indent, sourceMB, destMB, null, null, MyBase.eNoteType.eLine_arrow, null );
                  }
               }
               else if ( sourceMB != null
                         && !( sourceMB is MyCell )
                         && sourceMB.Get_myCell() != null )
               {
                  mb = NodeForArrow.GetChild_myNode();

                  if ( asymmetrical )
                  {
                     page.AddNoteShape( indent, sourceMB, mb, null, null, MyBase.eNoteType.eLine_arrow, null );
                  }
                  else
                  {
                     page.AddNoteShape( indent, mb, sourceMB, null, null, MyBase.eNoteType.eLine_arrow, null );
                  }
               }
            }

            // Layout is recalculated once after the insert and any arrow so the new shapes get
            // their sizes.
            page?.Get_myView_Stk().CalcSizeLayout( indent, eDebug.Turn_Off );
         }

         APP.DD__Clear( indent );

         APP.Clr_AllClipBoards_xml( indent );

         return true;
      }

      /// <summary>
      /// Click handler to justify operation.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_Justify (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         rowStk.clearMutEx_Active( indent );

         // Drag state goes idle before the row is activated and the do-it button is enabled and
         // pressed.
         APP.DD__setState( indent, APP.eDD__State.Idle, null );

         rowStk.setisActive( indent, true );

         (tt as MyOp).dotIt_Button_Enabled = true;

         (tt as MyOp).DoItButton( indent, APP.eDD__Event.none, MyOp.eTouchType.touchUp, false );

         return true;
      }

      /// <summary>
      /// Click handler to swap sides of an equation.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_SwapSides (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         APP.m_SwapSides( null );

         APP.DD__Clear( indent );

         APP.Clr_AllClipBoards_xml( indent );

         return true;
      }

      /// <summary>
      /// Click handler to create a new section.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_NewSection (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         APP.m_NewSection( null );

         APP.DD__Clear( indent );

         APP.Clr_AllClipBoards_xml( indent );

         return true;
      }

      /// <summary>
      /// Click handler to create a new row comment above.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_NewRowCmtAbove (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         APP.m_NewRowCmtAbove( null );

         APP.DD__Clear( indent );

         APP.Clr_AllClipBoards_xml( indent );

         return true;
      }

      /// <summary>
      /// Click handler to create a new row comment.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_NewRowCmt (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         APP.m_NewRowCmt( null );

         APP.DD__Clear( indent );

         APP.Clr_AllClipBoards_xml( indent );

         return true;
      }

      /// <summary>
      /// Click handler to create a new row equation above.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_NewRowAbove (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         APP.m_NewRowAbove( null );

         APP.DD__Clear( indent );

         APP.Clr_AllClipBoards_xml( indent );

         return true;
      }

      /// <summary>
      /// Click handler to create a new row equation below.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_NewRowBelow (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         APP.m_NewRowBelow( null );

         APP.DD__Clear( indent );

         APP.Clr_AllClipBoards_xml( indent );

         return true;
      }

      /// <summary>
      /// Click handler to create a new drawing row.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_NewDrawing (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         APP.m_NewDrawing( null );

         APP.DD__Clear( indent );

         APP.Clr_AllClipBoards_xml( indent );

         return true;
      }

      /// <summary>
      /// Click handler to toggle above/below switch option.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_AboveBelow (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         rowStk.setisActive( indent, !rowStk.isActive );

         return true;
      }

      /// <summary>
      /// Click handler to delete a row.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_DeleteRow (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         // Clipboards are cleared before any row is removed.
         APP.Clr_AllClipBoards_xml( indent );

         MyBase[] selected_Row_Array = null;

         // A multi-row selection is used first, then the menu's own multi-row list; only a list
         // accepted by isValid with 1 is used. With neither, the single drag-source equation row
         // is deleted instead.
         if ( APP.isValid( APP.Selected_Row_List, 1 ) )
         {
            APP.Selected_Row_List.DumpList( indent );

            selected_Row_Array = APP.Selected_Row_List.ToArray();
         }
         else if ( APP.isValid( OpMenus_MultiRow_List, 1 ) )
         {
            OpMenus_MultiRow_List.DumpList( indent );

            selected_Row_Array = OpMenus_MultiRow_List.ToArray();
         }

         if ( APP.isValid( selected_Row_Array ) )
         {
            // Compressed sections that hold selected rows are removed in a first pass, before any
            // row is deleted one by one.
            for ( MyForEach<MyBase> prints_enumer = new MyForEach<MyBase>( selected_Row_Array );
                  prints_enumer.inRange; prints_enumer.next() )
            {
               MySection section = prints_enumer.current.Get_mySection();

               if ( section != null )
               {
                  if ( section.isCompressed == true )
                  {
                     section.RemoveMe( indent );
                  }
               }
            }

            // Each row is made the current selection of its own kind before m_DeleteRow, because
            // m_DeleteRow takes no row argument and acts on the selection.
            for ( MyForEach<MyBase> prints_enumer = new MyForEach<MyBase>( selected_Row_Array );
                  prints_enumer.inRange; prints_enumer.next() )
            {
               if ( prints_enumer.current is MyEqRow )
               {
                  APP.setSelected_EqRow( indent, prints_enumer.current as MyEqRow, kNotShifted );

                  APP.m_DeleteRow( null );
               }
               else if ( prints_enumer.current is MyEqRowCmt )
               {
                  APP.setSelected_EqRowCmt( indent, prints_enumer.current as MyEqRowCmt, kNotShifted );
                  // Comment rows also need their comment selected before deletion.
                  APP.setSelected_MyComment( indent, (prints_enumer.current as MyEqRowCmt).GetChild_myComment(), kNotShifted );

                  APP.m_DeleteRow( null );
               }
               else if ( prints_enumer.current is MyEqRowDrw )
               {
                  APP.setSelected_EqRowDrw( indent, prints_enumer.current as MyEqRowDrw, kNotShifted );

                  APP.m_DeleteRow( null );
               }
            }

            // The selection list is emptied afterwards so it no longer refers to deleted rows.
            APP.Selected_Row_List__Clr( indent );
         }
         else
         {
            APP.setSelected_EqRow( indent, APP.DD__Source.EqRow, kNotShifted );

            APP.m_DeleteRow( null );
         }

         APP.DD__Clear( indent );

         return false;
      }

      /// <summary>
      /// Click handler to execute operation sequence.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>True.</returns>
      public static bool onClk_DoIt (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         if ( APP.Debug_Sequences )
         {
            MyDebug.DPrint( sprintf( "{0} here:    {1} ", indent, Get_eOp_for( rowStk ) ) );
         }

         // An undo snapshot of the topmost page is appended before the operation runs, so it can
         // be undone.
         APP.getTopmostMyPage()?.Page_UndoXmlList_Append(indent);

         bool shift = APP.doShift;

         (tt as MyOp).DoItButton( indent, APP.eDD__Event.none, MyOp.eTouchType.touchUp, false, shift );

         return true;
      }

      /// <summary>
      /// Rebuilds the sequence list up to a safe length.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="seq">The sequence to add.</param>
      public static void rebuild_SeqList (string indent, OpMenuSequence seq)
      {
         if ( APP.Debug_Sequences )
         {
            MyDebug.DPrint( sprintf( "{0} [{1}]  MyOp.SeqList.Add:    {2} ", indent, SeqList.Count, seq.ToString() ) );
         }

         // The new sequence is appended first, then the oldest entries are dropped until
         // getRowsNeeded reports 8 or fewer rows. The bound is on rows, not entries, so one long
         // sequence can push out several short ones.
         SeqList.Add( seq );


         int Safe_seqLength = getRowsNeeded(indent);

         if ( APP.Debug_Sequences )
         {
            MyDebug.DPrint( sprintf( "{0} getRowsNeeded() {1}    MyOp.SeqList.Count {2}", indent, Safe_seqLength, SeqList.Count ) );
         }

         while ( Safe_seqLength > 8 )
         {
            if ( APP.Debug_Sequences )
            {
               MyDebug.DPrint( sprintf( "{0} [{1}]  MyOp.SeqList.Remove:    {2} ", indent, SeqList.Count, SeqList.AtIndex( 0 ).ToString() ) );
            }

            // Oldest first: index 0 is always the earliest sequence still kept.
            SeqList.RemoveAt( 0 );

            Safe_seqLength = getRowsNeeded(indent);
         }

         if ( APP.Debug_Sequences )
         {
            OpMenuSequence.dumpSeq( indent );
         }
      }

      /// <summary>
      /// Closes the operations menu and adds the sequence to the SeqList.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      public void DoClose (string indent)
      {
         // Only a sequence that pasted or replaced something is recorded; the trimming matches
         // rebuild_SeqList.
         if ( Seq.Pasted_Left
           || Seq.Pasted_Right
           || Seq.Pasted_Row
           || Seq.Pasted
           || Seq.Replaced )
         {
            if ( APP.Debug_Sequences )
            {
               MyDebug.DPrint( sprintf( "{0} [{1}]  MyOp.SeqList.Add:    {2} ", indent, SeqList.Count, Seq.ToString() ) );
            }

            SeqList.Add( Seq );


            int Safe_seqLength = getRowsNeeded(indent);

            if ( APP.Debug_Sequences )
            {
               MyDebug.DPrint( sprintf( "{0} getRowsNeeded() {1}    MyOp.SeqList.Count {2}", indent, Safe_seqLength, SeqList.Count ) );
            }

            while ( Safe_seqLength > 8 )
            {
               if ( APP.Debug_Sequences )
               {
                  MyDebug.DPrint( sprintf( "{0} [{1}]  MyOp.SeqList.Remove:    {2} ", indent, SeqList.Count, SeqList.AtIndex( 0 ).ToString() ) );
               }

               SeqList.RemoveAt( 0 );

               Safe_seqLength = getRowsNeeded(indent);
            }

            if ( APP.Debug_Sequences )
            {
               OpMenuSequence.dumpSeq( indent );
            }
         }

         // The menu is cleared and the user space refreshed whether or not a sequence was
         // recorded.
         APP.setCurrent_Menu(indent, null );

         APP.addMyToDo( indent, APP.eToDo.eRefreshMB, APP.UserSpace_VS );
      }

      /// <summary>
      /// Sends a message through the system.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      public static void sendMsg (string indent)
      {
         APP.SendMsgBox_OK( indent, "Playback Feature", "coming soon", APP.defaultMsg_OK );
      }

      /// <summary>
      /// Click handler that leaves the current editing operation.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_Done (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         if ( APP.Debug_Sequences )
         {
            MyDebug.DPrint( sprintf( "{0} here:    {1} ", indent, Get_eOp_for( rowStk ) ) );
         }

         MyForms.Form_Editor.Editor_DoEsc( indent );

         return false;
      }

      /// <summary>
      /// Click handler for help operation.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_Help(string indent, MyRowStk rowStk, MyToolTip tt)
      {
         return false;
      }

      /// <summary>
      /// Click handler for calculator help.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_CalcHelp(string indent, MyRowStk rowStk, MyToolTip tt)
      {
         APP.Clr_AllClipBoards_xml( indent );

         APP.SendMsgBox_OK( indent, "This field is the mathematical result", "of the selected cell above. ", "Select this field to paste the result.");

         return false;
      }

      /// <summary>
      /// Gets the default decimal digits.
      /// </summary>
      public static int kDef_DecimalDigits { get { return 2; } }

      /// <summary>
      /// Click handler to open scientific calculator.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_Scientific (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         if ( rowStk != null )
         {
            rowStk.setisActive( indent, !rowStk.isActive );

            // Toggles the row and always rebuilds the calculator equation, whichever state
            // results.
            APP.DD__TT_OpMenu.setupEquation( indent, APP.DD__TT_OpMenu.OpMenuXml_forMenu( indent, eOp.Equation_calc ), eOp.Equation_calc );
         }

         return false;
      }

      /// <summary>
      /// Click handler to increase significant decimals.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_SigFigs_plus (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         bool is_Active = APP.DD__TT_OpMenu.getRowStk_for( indent, eOp.Calculator ).isActive;

         if ( is_Active )
         {
            // Precision stays within 0..10 decimal digits. For example, 10 stays 10 on plus and 0
            // stays 0 on minus. It only changes while the Calculator row is active; the calculator
            // equation is then rebuilt so the new precision shows at once.
            calcMode_DecDigits++;
            calcMode_DecDigits = Math.Min( 10, calcMode_DecDigits );

            APP.DD__TT_OpMenu.setupEquation( indent, APP.DD__TT_OpMenu.OpMenuXml_forMenu( indent, eOp.Equation_calc ), eOp.Equation_calc ).setisActive( indent, true );
         }

         return false;
      }

      /// <summary>
      /// Click handler to decrease significant decimals.
      /// </summary>
      /// <param name="indent">Indentation string for logging.</param>
      /// <param name="rowStk">The row stack to operate on.</param>
      /// <param name="tt">The tooltip object.</param>
      /// <returns>False.</returns>
      public static bool onClk_SigFigs_minus (string indent, MyRowStk rowStk, MyToolTip tt)
      {
         bool is_Active = APP.DD__TT_OpMenu.getRowStk_for( indent, eOp.Calculator ).isActive;

         if ( is_Active )
         {
            calcMode_DecDigits--;
            calcMode_DecDigits = Math.Max( 0, calcMode_DecDigits );

            APP.DD__TT_OpMenu.setupEquation( indent, APP.DD__TT_OpMenu.OpMenuXml_forMenu( indent, eOp.Equation_calc ), eOp.Equation_calc ).setisActive( indent, true );
         }

         return false;
      }

      /// <summary>
      /// Creates an array of tooltip strings.
      /// </summary>
      /// <param name="tip1">First tooltip.</param>
      /// <param name="tip2">Second tooltip.</param>
      /// <param name="tip3">Third tooltip.</param>
      /// <param name="tip4">Fourth tooltip.</param>
      /// <param name="tip5">Fifth tooltip.</param>
      /// <param name="tip6">Sixth tooltip.</param>
      /// <param name="tip7">Seventh tooltip.</param>
      /// <param name="tip8">Eighth tooltip.</param>
      /// <returns>Array of tooltip strings.</returns>
      private static string[] mk_strs(string tip1 = "", string tip2 = "",
                                      string tip3 = "", string tip4 = "",
                                      string tip5 = "", string tip6 = "",
                                      string tip7 = "", string tip8 = "")
      {
         return MyForms.createToolTips(tip1, tip2, tip3, tip4, tip5, tip6, tip7, tip8);
      }
      #endregion
   }
}
