using DebugStuff;
using static DebugStuff.Global;

namespace EqE_App
{
  public partial class MyForms
  {
    public partial class Form_Editor : MyFormType
    {
      /// <summary>
      /// Wraps the current selection in the bracket pair ent/ent_r; with no selection, inserts
      /// brackets at the cursor instead. ent is the left bracket and ent_r the right one.
      /// </summary>
      public static void InsertPairOrWrap( string indent, ML.EntityPair ent, ML.EntityPair ent_r )
      {
        MyCell sel_cell = APP.Selected_Cell; //gray boxes
        MyDebug.DPrint( sprintf( "{0}insert paren pair", indent ) );

        //1. Search for selected MyBase: (of the user high lights items)
        MyLinkedList<MyBase> selection_list;
        string sel_xml = APP.getXmlForSelection( indent, sel_cell, out selection_list );
        if ( APP.isValid( sel_xml ) )
        {
          MyDebug.DoAssert( APP.isValid( selection_list, 1 ), "Must have a valid list of mybase items to go with the selection" );
          MyDebug.DPrint( sprintf( "{0}have selection xml: {1}", indent, sel_xml ) );
          // The selected markup is wrapped as left bracket, selection, right bracket inside one
          // mrow, giving one stack node that replaces the whole selection.
          MyStack new_item = (MyStack)ML.MakeFromXml( indent, ML.mrow( ML.mo( ent ) + sel_xml + ML.mo( ent_r ) ) );
          if ( APP.ActiveNode == null )
          {
            MyDebug.DPrint( sprintf( "{0}No active node", indent ) );
            if ( APP.isValid( selection_list, 1 ) ) // sanity check.
            {
              MyDebug.DPrint( sprintf( "{0}Have list, get parent", indent ) );

              // With no active node, the new item goes in at the index of the first selected item,
              // so it takes the place of the selection once the selected items are removed below.
              MyBase node = (MyBase)selection_list.First();
              int index = node.myIndex;

              node.Get_List_Im_On().InsertAt( new_item, index );
            }
          }
          else
          {
            //2. send the new item to the Q and Handle_KeyStroke
            MyDebug.DPrint( sprintf( "{0}handle as normal keystroke", indent ) );
            APP.HandleKeystroke( indent, new_item, false );
          }

          if ( APP.isValid( selection_list, 1 ) )
          {
            MyDebug.DPrint( sprintf( "{0}remove items on selection list", indent ) );

            //3. loop though the selected_cell and remove the MyBase objects that matched the list
            MyForEach<MyBase> iter_remove = new MyForEach<MyBase>( selection_list.ToArray() );
            while ( iter_remove.inRange )
            {
              iter_remove.current.RemoveMe( indent );
              iter_remove.next();
            }
          }

          // 4. deselect the items in the highlighted cell/cmt
          MyDebug.DPrint( sprintf( "{0}clear selections", indent ) );
          // Selection flags are cleared recursively over the whole selected cell, not just over
          // the removed items.
          APP.Selected_Cell.ForceClrIsSelected_recur( indent );
          zoomDiagWin_Current( indent );
          APP.UserSpace_VS?.CalcSizeLayout( indent );
          MyDebug.DPrint( sprintf( "{0}Done", indent ) );
          //note, a normal keystroke will safeguard the sel_cell object, SetNeedPaintXml
        }
        //5. if there are no selected items (gray boxes), we need to insert the ( ) manually.
        //      However, time is limited and we just match the behavior of msup and msqrt:
        //      step 1. insert the parens, where [cursorL] =           (       [cursorR]          )
        //      step 2. then edit ( what was )  to:  ( [|]_^ empty box  )
        else
        {
          // 6. do like msqrt
          // As an insert does: the cursor set since the last blink is taken, and with none nothing goes in.
          if ( APP.New_ActiveNode != null ) APP.setActiveNode( indent, (MyBase)APP.New_ActiveNode );
          if ( APP.ActiveNode == null ) return;
          int last_index = APP.ActiveNode._myParent.Count;

          MyDebug.DPrint( sprintf( "{0}has no selected gray boxes", indent ) );
          // A right cell may end with its row note (or the button of a closed one), which is not
          // content, so the last usable index is then one lower.
          MyBase last_item = APP.ActiveNode._myParent.ChildLast();
          if ( APP.ActiveNode._myParent is MyCell && ( APP.ActiveNode._myParent as MyCell ).isRightCell && ( last_item is MyRowNote || last_item is MyRowButton ) ) last_index--;
          int index_of_active_node = APP.ActiveNode.myIndex;

          // The undo snapshot is taken before any insertion so that undo restores the formula as
          // it was before the brackets.
          APP.ActiveNode?.Get_myPage( false )?.Page_UndoXmlList_Append( indent );

          // The cursor is on the last item of its list, so both brackets go in with an empty box
          // between them; otherwise only the left bracket is inserted.
          if ( index_of_active_node == ( last_index - 1 ) ) // \[p|
          {
            //becomes                 \(  ?  [p       |       ]

            MyNode lpar = MyNode.FromXml_Node( indent, new MyXml( ML.mo( ent ) ) );
            MyNode empty = MyNode.FromXml_Node( indent, new MyXml( ML.mo( Entity.EmptyBox ) ) );
            MyNode rpar = MyNode.FromXml_Node( indent, new MyXml( ML.mo( ent_r ) ) );

            MyDebug.DPrint( sprintf( "{0}Insert the lpar/rpar", indent ) );
            //  \(pow2|rpar )
            APP.HandleKeystroke( indent, lpar, true, false, false );
            // The right bracket is inserted right after the left one; the empty box is then placed
            // between them, at rpar's index in rpar's parent.
            APP.HandleKeystroke( indent, rpar, true, false, false );

            //  \(pow2?rpar )
            empty._myFontDef = new FontDef( lpar._myFontDef );

            //  \(pow2?|rpar )
            MyBase pow_mrow = rpar._myParent;
            pow_mrow.myAddChild( indent, empty, true, rpar.myIndex );

            //since paren is width: zero because mfenced is not supported in Html, use power row notes fontsize:
            MyStack pow_exp = pow_mrow.Get_myEqRowCmt( false );
            // Falls back to the row note when the row has no equation comment; with neither, the
            // three nodes keep their default font size.
            if ( pow_exp == null ) pow_exp = pow_mrow.Get_myRowNote( false );

            if ( pow_exp != null )
            {
              // The brackets get the font size of the power row so that they show at the same size
              // as its content.
              lpar.setMyNodeFontSize( indent, pow_exp._myStkFontDef.fontSize );
              empty.setMyNodeFontSize( indent, pow_exp._myStkFontDef.fontSize );
              rpar.setMyNodeFontSize( indent, pow_exp._myStkFontDef.fontSize );
            }

            //set cursor in empty box
            empty.WhichCursor = eCursorLoc.Box;
            APP.setNew_ActiveNode( indent, empty );
          }
          else
          {
            //becomes                      [x^2+2x+1   ] | \(
            //          insert lpar only:  [x^2+2x+1   ] \(|
            MyNode lpar = MyNode.FromXml_Node( indent, new MyXml( ML.mo( ent ) ) );
            MyDebug.DPrint( sprintf( "{0}Insert the lpar", indent ) );
            // In this branch only the left bracket is inserted, and the cursor is left on its
            // right side so typing continues inside it.
            APP.HandleKeystroke( indent, lpar, false, false, false );
            lpar.WhichCursor = eCursorLoc.Right;
            APP.setNew_ActiveNode( indent, lpar );
          }


          APP.UserSpace_VS?.CalcSizeLayout( indent );

          //DONE

        }
        // Runs after both branches, so every bracket insertion is saved locally.
        APP.DoAutoSave_Local( indent );
        MyDebug.DPrint( sprintf( "{0}Done", indent ) );
      }



      //used for the trigometric functions, where we would need to multiply,
      //sin^2 2*t \to (sin t)^2
      public static bool get_PrevElements( string indent,
                                          bool leave_cursor_side,
                                          out string token_xml,
                                          out string token_str,
                                          out int first_idx,
                                          out int last_idx,
                                          out bool hasMinus,
                                          out string prev_char,
                                          out bool prev_is_plus )
      {
        prev_is_plus = false;
        bool found_prev_chars = false;

        token_xml = "";
        token_str = "";
        first_idx = -1; last_idx = -1;
        hasMinus = false;
        prev_char = "";

        if ( APP.ActiveNode != null )
        {
          MyBase base_node = APP.ActiveNode;


          MyLL_MyBase list_base = base_node.List_Im_On;

          if ( APP.ActiveNode.WhichCursor == eCursorLoc.Left )
          {
            // With the cursor on an item's left side, the token of interest is the one reached by
            // moving the cursor left.
            base_node = base_node.NextCursor( indent, eCursorLoc.Left, null );
          }
          // Unless told to leave it, the cursor is moved to the right side of the token's last
          // item.
          if ( !leave_cursor_side ) base_node.WhichCursor = eCursorLoc.Right;



          // The scan only runs when the node found is still on the active node's own list, so the
          // indices below all refer to that one list.
          if ( APP.isValid( list_base ) && ( base_node != null ) && ( list_base == base_node.List_Im_On ) )
          {
            //first we look back to see what is the previous allowed element until we reach one of these:
            //  1) \inserted latex entity
            //  2) a single number : \5
            //  3) a single variable \x
            //  4) an open or closed right Parenthesis : \( (y+z) 

            int idx = base_node.myIndex;
            last_idx = idx;

            if ( !APP.isValid( prev_char ) )
            {
              prev_char = EqParser.xml2Str( indent, list_base.AtIndex( idx ).getXml( indent ) );
            }

            if ( list_base.AtIndex( idx ).isNumber_Digit )
            {
              // A run of digits is gathered back to its first digit, e.g. "12|" gives first_idx at
              // "1".
              for ( ; idx >= 0; idx-- )
              {
                //sanity check that it's really on the same list, and look for the first number
                if ( !( list_base.AtIndex( idx ).isNumber_Digit ) ) break;
                first_idx = idx;
              }
            }
            else if ( list_base.AtIndex( idx ).isLetter_Digit )
            {
              for ( ; idx >= 0; idx-- )
              {
                //sanity check that it's really on the same list, and look for the first letter
                if ( !( list_base.AtIndex( idx ).isLetter_Digit ) ) break;
                first_idx = idx;
              }
            }
            else if ( list_base.AtIndex( idx ).isRPar )
            {
              int count = 0;
              // Brackets are balanced by counting back to the matching left bracket, e.g.
              // "(a+(b))" ends at the outer "(". If none balances, first_idx stays -1 and the
              // function returns false.
              for ( ; idx >= 0; idx-- )
              {
                //sanity check that it's really on the same list, and look for the first lpar
                if ( list_base.AtIndex( idx ).isRPar ) count++;
                if ( list_base.AtIndex( idx ).isLPar )
                {
                  count--;
                  if ( count == 0 )
                  {
                    first_idx = idx;
                    break;
                  }
                }
              }
            }
            else
            {
              //look for single object
              first_idx = last_idx;
            }

            if ( first_idx >= 0 )
            {
              found_prev_chars = true;
              for ( int i = first_idx; i <= last_idx; i++ )
              {
                token_xml += list_base.AtIndex( i ).getXml( indent );
              }
              token_str = EqParser.xml2Str( indent, ML.mrow( token_xml ) );

              if ( APP.isValid( token_str ) && token_str.Equals( "+" ) ) prev_is_plus = true;

              if ( first_idx > 0 )
              {
                MyBase prev_op = list_base.AtIndex( first_idx - 1 );
                if ( prev_op is MyNode )
                {
                  // A minus sign is detected by the entity text in the markup of the node just
                  // before the token.
                  hasMinus = ( prev_op as MyNode ).getXml( indent ).Contains( "@@minus;" );
                }
              }
            }
          }
        }

        if ( !found_prev_chars ) token_xml = ML.mo( Entity.EmptyBox );
        return found_prev_chars;
      }



      //[p]  a^2+2a+1   | [(mo) &lpar;]
      //  insert
      // ()
      //superscript                           pow [p]  a^2+2a+1   | \^(pow) [.]   [(mo) &lpar;]
      //                                      pow [p]  a^2+2a+1  \^(pow) [.]^ <do get pow'v size>  [(mo) &lpar;]
      //         [(mo) &lpar;]   pow
      //insert the lpar and send a delete to erase \^
      public static void InsertSuperscript( string indent )
      {
        MyCell sel_cell = APP.Selected_Cell; //gray boxes
        MyDebug.DPrint( sprintf( "{0}insert paren pair", indent ) );

        //1. Search for selected MyBase: (of the user high lights items)
        MyLinkedList<MyBase> selection_list;
        string sel_xml = APP.getXmlForSelection( indent, sel_cell, out selection_list );
        if ( APP.isValid( sel_xml ) )
        {
          MyDebug.DoAssert( APP.isValid( selection_list, 1 ), "Must have a valid list of mybase items to go with the selection" );
          MyDebug.DPrint( sprintf( "{0}have selection xml: {1}", indent, sel_xml ) );
          // The selection becomes the base and the exponent starts out as an empty box.
          MyBase new_item = ML.MakeFromXml( indent, ML.msup( sel_xml, ML.mo( Entity.EmptyBox ) ) );
          if ( APP.ActiveNode == null )
          {
            MyDebug.DPrint( sprintf( "{0}No active node", indent ) );
            if ( APP.isValid( selection_list, 1 ) ) // sanity check.
            {
              MyDebug.DPrint( sprintf( "{0}Have list, get parent", indent ) );

              MyBase node = (MyBase)selection_list.First();
              int index = node.myIndex;

              node.Get_List_Im_On().InsertAt( new_item, index );
            }
          }
          else
          {
            //2. send the new item to the Q and Handle_KeyStroke
            MyDebug.DPrint( sprintf( "{0}handle as normal keystroke", indent ) );
            APP.HandleKeystroke( indent, new_item, false );
          }

          if ( APP.isValid( selection_list, 1 ) )
          {
            MyDebug.DPrint( sprintf( "{0}remove items on selection list", indent ) );

            //3. loop though the selected_cell and remove the MyBase objects that matched the list
            MyForEach<MyBase> iter_remove = new MyForEach<MyBase>( selection_list.ToArray() );
            while ( iter_remove.inRange )
            {
              iter_remove.current.RemoveMe( indent );
              iter_remove.next();
            }
          }

          // 4. deselect the items in the highlighted cell/cmt
          MyDebug.DPrint( sprintf( "{0}clear selections", indent ) );
          APP.Selected_Cell.ForceClrIsSelected_recur( indent );
          APP.UserSpace_VS?.CalcSizeLayout( indent );
          MyDebug.DPrint( sprintf( "{0}Done", indent ) );
          //note, a normal keystroke will safeguard the sel_cell object, SetNeedPaintXml
        }
        //5. if there are no selected items (gray boxes), we need to insert the ^ manually.
        //      However, time is limited and we just match the behavior of msqrt:
        //      step 1. insert msup, where [cursorL] =           (         [cursorR]  )
        //      step 2. press the delete key to remove the radical symbol, where  [cursorL] ^[.]  [cursorR]
        else
        {
          //6. Internal latex msup conversion or check to see if we have sin^2t, if so we must insert trignometric args
          MyLinkedList<MyBase> pow_list = null;
          if ( APP.ActiveNode != null ) pow_list = APP.ActiveNode.List_Im_On;

          //  sin^2t:    insert_arg_into_msup=true
          //  (8+x)^2:   insert_arg_into_msup=false   (default false)
          //  e^x:       insert_arg_into_msup=false
          bool insert_arg_into_msup = false;
          string trig_msup = ML.mo( Entity.EmptyBox );

          bool leave_cursor_side = false; //if false, the cursor is moved to the right side
          string token_xml, token_str;
          int start_idx, end_idx;
          bool hasMinus;
          string prev_char;
          bool prev_isPlus;

          if ( get_PrevElements( indent, leave_cursor_side, out token_xml,
                                          out token_str, 
                                          out start_idx, out end_idx, 
                                          out hasMinus, out prev_char,
                                          out prev_isPlus ) )
          {
            //if the tokens are sin, cos, etc... we have trig function
            switch ( token_str.ToLower() )
            {
              case "sin":
              case "cos":
              case "cot":
              case "log":
              case "tan":
              case "sec":
              case "csc":

              case "sinh":
              case "cosh":
              case "coth":
              case "tanh":
              case "sech":
              case "csch":
              case "ln":
              
                // A trig or log name gets the exponent -1, its inverse form, followed by an empty
                // argument in brackets, e.g. "sin|" becomes sin^-1( [] ).
                trig_msup = ML.mi( "-1" );
                insert_arg_into_msup = true;
                break;
            }
          }

          //make a list of the trig and/or coeffecient.
          MyLinkedList<MyBase> args_list = new MyLinkedList<MyBase>( "" );
          // pow_list comes from before the insertion, while the indices come from
          // get_PrevElements. With no prior token start_idx stays -1, and nothing is added.
          if ( APP.isValid( pow_list ) && start_idx >= 0 )
          {
            // The token items are collected here and removed only after the new item is inserted,
            // because its markup already holds a copy of them.
            for ( int i = end_idx; i >= start_idx; i-- )
            {
              args_list.Add( pow_list.AtIndex( i ) );
            }
          }


          MyBase new_item;
          MyBase msup = null;
          if ( insert_arg_into_msup )
          {
            // The mrow holds the msup followed by "(" and ")", so the last child is the ")" and
            // the empty box is put before it.
            new_item = ML.MakeFromXml( indent, ML.mrow_wrapper( ML.msup( token_xml, trig_msup ) + ML.mo( Entity.lpar ) + ML.mo( Entity.rpar ) ) );
            msup = new_item.ChildLast();
          }
          else new_item = ML.MakeFromXml( indent, ML.msup( token_xml, trig_msup ) );

          APP.ActiveNode?.Get_myPage( false )?.Page_UndoXmlList_Append( indent );


          MyDebug.DPrint( sprintf( "{0}Insert the msup", indent ) );
          // The undo snapshot was taken just above, before this insertion and before the token
          // items are removed.
          APP.HandleKeystroke( indent, new_item, false, true, true );
          new_item.WhichCursor = eCursorLoc.Left; //override default position

          // The stack row is saved now, because the active node changes below and the row is still
          // needed for the refresh at the end.
          MyView_Stk last_pow_row = APP.ActiveNode.Get_myView_Stk( false );

          //remove the trig tokens,
          if ( APP.isValid( args_list ) )
          {
            foreach ( var item in args_list )
            {
              item.RemoveMe( indent );
            }
          }


          MyBase empty_box;
          if ( insert_arg_into_msup )
          {
            empty_box = ML.MakeFromXml( indent, ML.mo( Entity.EmptyBox ) );
            msup.List_Im_On.InsertBefore( empty_box, msup ); //= ^\(   ()    )
            empty_box.WhichCursor = eCursorLoc.Box;
            APP.setNew_ActiveNode( indent, empty_box );
          }
          else 
          {
            
            // In the plain power case the cursor goes into the empty box of the exponent (or base)
            // if the new item has one.
            empty_box = new_item.getChild_emptyBox( indent );
            if ( empty_box != null )
            {
              empty_box.WhichCursor = eCursorLoc.Box;
              APP.setNew_ActiveNode( indent, empty_box );
            }
          }

          APP.UserSpace_VS?.CalcSizeLayout( indent );

          //since they are no active node, typing won't update x position,
          // so relocate the xcoord of PtrMostRight
          APP.RefreshMe( indent, last_pow_row );
        }
        MyDebug.DPrint( sprintf( "{0}Done", indent ) );
      }


      //[p]  a^2+2a+1   | [(mo) &lpar;]
      //  insert
      // [p|]
      //subscript                           pow [p]  a^2+2a+1   | \_(pow) [.]
      //                                    pow [p]  a^2+2a+1  \_(pow) [.]^ <do get pow'v size>
      //
      //insert the lpar and send a delete to erase \_
      public static void InsertSubscript( string indent )
      {
        MyCell sel_cell = APP.Selected_Cell; //gray boxes
        MyDebug.DPrint( sprintf( "{0}insert paren pair", indent ) );

        //1. Search for selected MyBase: (of the user high lights items)
        MyLinkedList<MyBase> selection_list;
        string sel_xml = APP.getXmlForSelection( indent, sel_cell, out selection_list );
        if ( APP.isValid( sel_xml ) )
        {
          MyDebug.DoAssert( APP.isValid( selection_list, 1 ), "Must have a valid list of mybase items to go with the selection" );
          MyDebug.DPrint( sprintf( "{0}have selection xml: {1}", indent, sel_xml ) );
          MyBase new_item = ML.MakeFromXml( indent, ML.msub( sel_xml, ML.mo( Entity.EmptyBox ) ) );
          if ( APP.ActiveNode == null )
          {
            MyDebug.DPrint( sprintf( "{0}No active node", indent ) );
            if ( APP.isValid( selection_list, 1 ) ) // sanity check.
            {
              MyDebug.DPrint( sprintf( "{0}Have list, get parent", indent ) );

              MyBase node = (MyBase)selection_list.First();
              int index = node.myIndex;

              node.Get_List_Im_On().InsertAt( new_item, index );
            }
          }
          else
          {
            //2. send the new item to the Q and Handle_KeyStroke
            MyDebug.DPrint( sprintf( "{0}handle as normal keystroke", indent ) );
            APP.HandleKeystroke( indent, new_item, false );
          }

          if ( APP.isValid( selection_list, 1 ) )
          {
            MyDebug.DPrint( sprintf( "{0}remove items on selection list", indent ) );

            //3. loop though the selected_cell and remove the MyBase objects that matched the list
            MyForEach<MyBase> iter_remove = new MyForEach<MyBase>( selection_list.ToArray() );
            while ( iter_remove.inRange )
            {
              iter_remove.current.RemoveMe( indent );
              iter_remove.next();
            }
          }

          // 4. deselect the items in the highlighted cell/cmt
          MyDebug.DPrint( sprintf( "{0}clear selections", indent ) );
          APP.Selected_Cell.ForceClrIsSelected_recur( indent );
          APP.UserSpace_VS?.CalcSizeLayout( indent );
          MyDebug.DPrint( sprintf( "{0}Done", indent ) );
          //note, a normal keystroke will safeguard the sel_cell object, SetNeedPaintXml
        }
        //5. if there are no selected items (gray boxes), we need to insert the ^ manually.
        //      However, time is limited and we just match the behavior of msqrt:
        //      step 1. insert msup, where [cursorL] =           (           {blackBox}     )
        //      step 2. press the delete key to remove the radical symbol, where  [cursorL] _[.]  [cursorR]
        else
        {
          // 6. do like pow
          APP.ActiveNode?.Get_myPage( false )?.Page_UndoXmlList_Append( indent );
          // Both parts start as empty boxes, so the user fills in the base first.
          MyBase sub = ML.MakeFromXml( indent, ML.msub( ML.mo( Entity.EmptyBox ), ML.mo( Entity.EmptyBox ) ) );

          MyDebug.DPrint( sprintf( "{0}Insert the msup", indent ) );
          APP.HandleKeystroke( indent, sub, true, false, false );
          // The cursor goes on the left side of the new subscript, replacing the position
          // HandleKeystroke leaves it at.
          sub.WhichCursor = eCursorLoc.Left; //override default position

          APP.UserSpace_VS?.CalcSizeLayout( indent );
          MyDebug.DPrint( sprintf( "{0}Done", indent ) );
        }
      }





      //used for inserting matrix
      public static string GetXmlForSelectedMBs( string indent, bool ClrSelection, MyBase parent, MyBase[] array )
      {
        string str_result = "";
        MyBase[] ChildArray = parent.ChildListToArray();
        if ( APP.isValid( ChildArray ) )
        {
          foreach ( MyBase child in ChildArray )
          {
            if ( APP.isOnArray( indent, child, array ) )
            {
              // When clearing, only the matched subtrees lose their selection flags.
              if ( ClrSelection ) child.ForceClrIsSelected_recur( indent );
              str_result += ML.getXml( indent, child, false, false, false, false );
            }
            else if ( child.HasChildren() )
            {
              str_result += GetXmlForSelectedMBs( indent + "   ", ClrSelection, child, array );
            }
          }
        }
        return str_result;
      }


      /// <summary>
      /// Calls the overload that also returns the copied markup and discards that markup.
      /// </summary>
      public static void CopySelOrCellOrCmt( string indent, bool ClrSelection, bool fromCtrl_C = false )
      {
        string str_result;
        CopySelOrCellOrCmt( indent, out str_result, ClrSelection, fromCtrl_C );
      }
      /// <summary>
      /// By default this clears the selection and is not treated as coming from Ctrl+C.
      /// </summary>
      public static void CopySelOrCellOrCmt( string indent )
      {
        string str_result;
        CopySelOrCellOrCmt( indent, out str_result, true, false );
      }
    
    }//end Form_Editor
  }//end MyForms
}//end EqE_App
