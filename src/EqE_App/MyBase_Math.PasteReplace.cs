/*
 * Pastes, inserts and replaces equation content using XML taken from the drag/drop operation menu
 * held in APP.DD__TT_OpMenu. Each entry point picks an operation kind from APP's DD__ flags and
 * asks the menu for XML through OpMenuXml_DispOrPaste. It then normalises the mrow and
 * mrow_wrapper wrapping with the ML helpers and builds a MyBase tree with ML.MakeFromXml. The
 * result is recorded on the menu with setSeq_xml and setSeq_destMB, inserted into a section, cell,
 * comment or selection, and followed by a layout and refresh request. Shared state lives on APP:
 * the drop target row and selection lists, the active node and cursor, the clipboards and the
 * Doing flags. The small XML helpers inspect a fragment's top-level children after wrapping it in
 * a single mrow_wrapper.
 */
using DebugStuff;
using System;
using TMA_Cloud;
namespace EqE_App {
  public abstract partial class MyBase : MyUniveralBase {
    /// <summary>
    /// function: DD__PasteRowAt
    /// </summary>
    public static void DD__PasteRowAt(string indent, MyBase target_row, MyBase target_mb) {
      // Fixed at false, so every debug trace guarded by doMsg stays silent; the same value is
      // passed to Get_mySection and Get_myView_Stk.
      bool doMsg = false;
      {
        if (target_row == null) {
          DebugStuff.MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}no target for paste:", indent), "DD__PasteRowAt", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 4049);
        } else {
          // Splits the target into its owning equation row, comment row or drawing row; any of the
          // three may be null.
          target_row.Get_Parents(indent, out MyEqRow target_row2, out MyEqRowCmt target_cmt, out MyEqRowDrw target_drw);
          // If all three parents are null, myBase is null, the null-conditional calls below yield
          // a null section, and the method does nothing.
          MyBase myBase = getNonNull(target_row2, target_cmt, target_drw);
          MySection mySection = myBase?.Get_mySection(doMsg);
          MyView_Stk myView_Stk = myBase?.Get_myView_Stk(doMsg);
          if (mySection == null) {
          } else if (mySection.isCompressed) {
            // The section index is turned into the letter shown on the section's expand control,
            // so the message names the exact button to click.
            string letterFor = Global.getLetterFor(mySection.myIndex);
            APP.SendMsgBox_OK(indent, "Section is compressed, ", "Click the [" + letterFor + "+] on the", "left to allow editing");
          } else {
            if (doMsg) {
              DebugStuff.MyDebug.DPrint(Global.sprintf("{0}pasting row into section:   {1}    {2}     {3}     {4}", indent, Dynamics.NamedPtr(target_row), Dynamics.NamedPtr(myBase), Dynamics.NamedPtr(mySection), Dynamics.NamedPtr(myView_Stk)), false);
            }
            if (doMsg) {
              DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste whole row  {1}    vs.    {2}", indent, Dynamics.NamedPtr(APP.CurrentKeyHighlighted), Dynamics.NamedPtr(APP.DD__Target_EqRow)), false);
            }
            try {
              // Only a whole-row drag does the paste work below; any other state falls straight
              // through to the bitmap clearing and refresh at the end of the try block.
              if (APP.DD__OPMenu_Doing_row) {
                // The comment-insert flag is passed to the menu so it can shape the XML for the
                // chosen destination.
                string text = APP.DD__TT_OpMenu.OpMenuXml_DispOrPaste(indent, out bool replaceInSel, out bool redlineSel, out bool doingAlign, out string align3, out string align2, out string align1, APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt, false, MyOp.eOp.Equation_row);
                if (APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt) {
                  // Pasting into a comment needs both the comment row and the exact element inside
                  // it, because the cursor is placed on target_mb.
                  if (target_cmt == null || target_mb == null) {
                    APP.SendMsgBox_OK(indent, "Must select a Comment if ", "'Insert into Comment'", "is checked");
                    return;
                  }
                  // The mrow wrapper is kept so a multi-element row can be inserted at the cursor
                  // as one unit.
                  MyBase pasteMB = ML.MakeFromXml_leave_mrow_wrapper(indent, text);
                  if (pasteMB != null) {
                    MyBase child_myNode = pasteMB.GetChild_myNode();
                    APP.DD__TT_OpMenu?.setSeq_destMB(indent, child_myNode, pasteMB);
                    // An empty placeholder box takes the Box cursor so the paste fills it;
                    // otherwise the content goes to the left of target_mb.
                    target_mb.setCursor(indent, target_mb.isEmptyBox ? eCursorLoc.Box : eCursorLoc.Left);
                    APP.setActiveNode(indent, target_mb);
                    APP.InsertAtCursor(indent, pasteMB);
                  } else {
                    // This message runs only when the row content could not be built.
                    APP.SendMsgBox_OK(indent, "No cursor for pasting ", "row into comment.");
                  }
                  if (doMsg) {
                    DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste Done", indent), false);
                  }
                  return;
                } else {
                  if (doMsg) {
                    DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste here", indent), false);
                  }
                  // Checks that the menu produced XML before a row is built from it.
                  DebugStuff.MyDebug.DoAssert(APP.isValid(text), "Must have one of these two row types set.", "DD__PasteRowAt", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 4134);
                  // The cast throws if the XML builds something other than an equation row; the
                  // catch below logs that exception instead of letting it propagate.
                  MyEqRow myEqRow = (MyEqRow)ML.MakeFromXml(indent, text);
                  if (myEqRow == null) {
                    DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste_xml failed to make a valid row: {1}", indent, text), false);
                    DebugStuff.MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}paste_xml failed to make a valid row: ", indent), "DD__PasteRowAt", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 4140);
                  } else {
                    MyBase child_myNode = myEqRow.GetChild_myNode();
                    APP.DD__TT_OpMenu?.setSeq_destMB(indent, child_myNode, myEqRow);
                    if (doMsg) {
                      DebugStuff.MyDebug.DPrint(Global.sprintf("{0}xml: {1}", indent, text), MyDebug.kNoTrim, "DD__PasteRowAt", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 4147);
                    }
                    DebugStuff.MyDebug.DoAssert(mySection.Get_myView_Stk(false) != null, "Must stay on page here A.", "DD__PasteRowAt", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 4150);
                    if (doMsg) {
                      DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste here A", indent), false);
                    }
                    // The new row goes directly after the row, comment or drawing that received
                    // the drop.
                    mySection.myInsertChildAfter(indent, myEqRow, myBase);
                    if (doMsg) {
                      DebugStuff.MyDebug.DPrint(Global.sprintf("{0}after insert B", indent), false);
                    }
                    // Labels are renumbered because the section now has one more row.
                    mySection.reorderLabels(indent);
                    if (doMsg) {
                      DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste here C", indent), false);
                    }
                    // Child 1 of the new row has its fixed minimum size cleared so its size can be
                    // recomputed during the resize and layout that follow.
                    myEqRow.ChildAt(1).ClearFixedMinSize(indent);
                    if (doMsg) {
                      DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste here D", indent), false);
                    }
                    APP.Set_Selected(indent, myEqRow);
                    if (doMsg) {
                      DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste here E", indent), false);
                    }
                    MyForms.Form_Editor.zoomDiagWin_Current(indent);
                    if (doMsg) {
                      DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste here F", indent), false);
                    }
                    mySection.resizeForBalance(indent, theRow: myEqRow);
                    if (doMsg) {
                      DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste here G", indent), false);
                    }
                    mySection.CalcSizeLayout(indent, eDebug.Turn_Off);
                    // Holding Shift keeps the drag/drop state, so the same content can be dropped
                    // again.
                    if (!APP.doShift) {
                      APP.DD__Clear(indent);
                    }
                    // All clipboard XML is cleared, so a later paste cannot reuse the content just
                    // inserted.
                    APP.Clr_AllClipBoards_xml(indent);
                    APP.addMyToDo(indent, APP.eToDo.eRefreshMB, mySection.Get_myView_Stk(false));
                    if (doMsg) {
                      DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste here H", indent), false);
                    }
                  }
                }
              }
              // Cached bitmaps for every row in the section are dropped, because the insertion can
              // change their positions and sizes.
              foreach (MyBase child in mySection.ChildListToArray()) {
                MyBitmapCache.ClearGraphicsBM(indent, child);
              }
              APP.addMyToDo(indent, APP.eToDo.eRefreshMB, mySection.Get_myView_Stk(false));
            } catch (Exception e) {
              // Errors are logged and swallowed, so a failed paste leaves the editor running and
              // the caller is never told.
              APP.DoNothing(e);
              Global.DumpException(e, "", "DD__PasteRowAt", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 4232);
            }
          }
        }
      }
    }

    /// <summary>
    /// function: Replace_LeftCell
    /// </summary>
    public static MyEqRow Replace_LeftCell(string indent) {
      // APP.DD__Target_EqRow must be set; if it is null, the LeftCell access throws.
      MyEqRow targetRow = APP.DD__Target_EqRow;
      return Replace_Cell(indent, targetRow.LeftCell, MyOp.eOp.Equation_lt);
    }
    /// <summary>
    /// function: Replace_RightCell
    /// </summary>
    public static MyEqRow Replace_RightCell(string indent) {
      MyEqRow targetRow = APP.DD__Target_EqRow;
      return Replace_Cell(indent, targetRow.RightCell, MyOp.eOp.Equation_rt);
    }
    /// <summary>
    /// function: Replace_Cell
    /// </summary>
    public static MyEqRow Replace_Cell(string indent, MyCell cell, MyOp.eOp theOp) {
      // The drop target row is read before the replacement and returned unchanged to the caller.
      MyEqRow targetRow = APP.DD__Target_EqRow;
      // Only the redline flag is used from these outputs; it decides whether the old cell content
      // is deleted or kept and marked.
      string text = APP.DD__TT_OpMenu.OpMenuXml_DispOrPaste(indent, out bool replaceInSel, out bool redlineSel, out bool doingAlign, out string align3, out string align2, out string align1, false, false, theOp);
      // One outer mrow and one outer mrow_wrapper are stripped, then one wrapper is added back, so
      // the built tree has exactly one wrapper around the pasted items.
      text = ML.StripElementOuter(indent, text, "mrow");
      text = ML.StripElementOuter(indent, text, "mrow_wrapper");
      text = ML.mrow_wrapper(text);
      MyBase myBase = ML.MakeFromXml_leave_mrow_wrapper(indent, text);
      _ = text.Contains("my_font_color");
      MyBase mB_4_right_edit;
      if (!redlineSel) {
        // A left cell is emptied completely; a right cell keeps its MyRowNote children and loses
        // everything else.
        if (cell.isLeftCell) {
          cell.ClearList(indent);
        } else {
          foreach (MyBase item in cell.ChildListToArray()) {
            if (!(item is MyRowNote)) {
              item.RemoveMe(indent);
            }
          }
        }
        // An empty box is added so the cell has an element where the cursor can land before the
        // insertion.
        cell.myInsertChildAt(indent, ML.MakeFromXml(indent, ML.mo(Entity.EmptyBox)));
        mB_4_right_edit = cell.GetCursorFar(indent, eCursorLoc.Right);
      } else {
        // With redlining, the cursor target is taken while the old content is still present; that
        // content is then marked deleted instead of being removed.
        mB_4_right_edit = cell.GetCursorFar(indent, eCursorLoc.Right);
        cell.setIsDeleted_recur(indent);
      }
      // Both calls are made, so the new active node and the current active node are the same
      // cursor element before InsertAtCursor runs.
      APP.setNew_ActiveNode(indent, mB_4_right_edit);
      APP.setActiveNode(indent, mB_4_right_edit);
      APP.InsertAtCursor(indent, myBase);
      cell.Get_myEqRow(false).DumpAll(indent);
      return targetRow;
    }
    /// <summary>
    /// function: DD__ReplaceSelectionAt
    /// </summary>
    public static MyEqRow DD__ReplaceSelectionAt(string indent, out bool replaceInSelections, out bool redlineSelections) {
      MyEqRow result = null;
      replaceInSelections = false;
      redlineSelections = false;
      if (APP.Current_Menu == null) {
        return null;
      }
      if (APP.DD__TT_OpMenu == null) {
        return null;
      }
      MyOp.eOp eOp_dest = MyOp.eOp.none;
      bool calcActive = false;
      // An active calc row stack takes precedence over all the Doing flags.
      MyRowStk rowStk_for = APP.DD__TT_OpMenu.getRowStk_for(indent, MyOp.eOp.Equation_calc);
      if (rowStk_for != null) {
        calcActive = rowStk_for.isActive;
      }
      // Priority order is calc, then left cell, then right cell, then either selection flag (both
      // map to Equation), then whole row. If no flag is set, the method stops.
      if (calcActive) {
        eOp_dest = MyOp.eOp.Equation_calc;
      } else if (APP.DD__OPMenu_Doing_cell_lt) {
        eOp_dest = MyOp.eOp.Equation_lt;
      } else if (APP.DD__OPMenu_Doing_cell_rt) {
        eOp_dest = MyOp.eOp.Equation_rt;
      } else if (APP.DD__OPMenu_Doing_selection) {
        eOp_dest = MyOp.eOp.Equation;
      } else if (APP.DD__OPMenu_Doing_selection_key) {
        eOp_dest = MyOp.eOp.Equation;
      } else if (APP.DD__OPMenu_Doing_row) {
        eOp_dest = MyOp.eOp.Equation_row;
      }
      if (eOp_dest == MyOp.eOp.none) {
        DebugStuff.MyDebug.DPrint(Global.sprintf("{0}Unknown 'Doing' flags ", indent), false);
        return null;
      }
      string selXml = "";
      if (APP.DD__TT_OpMenu != null) {
        // The XML of the current selection is saved on the menu's sequence as seqReplacedMBs, with
        // colours, row notes and cell wrappers stripped. This happens before the whole-row check
        // below.
        selXml = APP.getXmlForSelection(indent, APP.DD__Target_SelList);
        if (APP.isValid(selXml)) {
          APP.TurnCurrentCursorOff(indent);
          MyView_Stk.ClrActivePanning(indent);
          selXml = MyAttrs.stripColors(selXml, false);
          selXml = ML.RemoveElement(indent, selXml, "my_row_note");
          selXml = CloudML.StripElementOuter(indent, selXml, "my_cell");
          selXml = CloudML.StripElementOuter(indent, selXml, "matrix_cell");
          if (APP.DD__Debug) {
            DebugStuff.MyDebug.DPrint(Global.sprintf("{0}APP.DD__setSelXml: {1}", indent, selXml), false);
          }
          APP.DD__TT_OpMenu.Seq.seqReplacedMBs = ML.MakeFromXml(p_indent: indent, ML.mrow_wrapper(selXml));
        }
      }
      // A whole row cannot replace a selection, so the user is told and nothing is inserted.
      if (eOp_dest == MyOp.eOp.Equation_row) {
        APP.SendMsgBox_OK(indent, "Cannot paste a whole row into a selection");
        return null;
      }
      string text = APP.DD__TT_OpMenu.OpMenuXml_DispOrPaste(indent, out replaceInSelections, out redlineSelections, out var _, out var _, out var _, out var _, false, false, eOp_dest);
      APP.DD__TT_OpMenu?.setSeq_xml(indent, text, eOp_dest);
      // Up to two layers of mrow and two of mrow_wrapper are stripped before one wrapper is added
      // back. The top-level children of myBase are therefore the individual items to insert.
      text = ML.StripElementOuter(indent, text, "mrow");
      text = ML.StripElementOuter(indent, text, "mrow");
      text = ML.StripElementOuter(indent, text, "mrow_wrapper");
      text = ML.StripElementOuter(indent, text, "mrow_wrapper");
      text = ML.mrow_wrapper(text);
      MyBase myBase = ML.MakeFromXml(indent, text);
      if (myBase == null) {
        return null;
      }
      FontDef fontDef_base = null;
      MyBase child_myNode = myBase.GetChild_myNode();
      APP.DD__TT_OpMenu?.setSeq_destMB(indent, child_myNode, myBase);
      // First() on the selection list throws if the target selection list is empty, before any
      // insertion happens.
      APP.DD__Target_SelList.First().First().Get_mySection(false)
        .DumpAll(indent + "before replace: ");
      // Each selection is handled on its own. Its insertion point is after the last selected item
      // that shares the first item's parent.
      foreach (MyLinkedList<MyBase> selection in APP.DD__Target_SelList.ToArray()) {
        MyBase parentMB = null;
        MyBase afterMB = null;
        DebugStuff.MyDebug.DPrint(Global.sprintf("{0}=================================================================================== ", indent), false);
        foreach (MyBase selItem in selection.ToArray()) {
          if (parentMB == null) {
            parentMB = selItem._myParent;
          }
          // When replacing or redlining, items directly under that parent are marked deleted;
          // nested children are only deselected.
          if (replaceInSelections || redlineSelections) {
            selItem.clrIsSelected();
            if (parentMB == selItem._myParent) {
              selItem.setIsDeleted_recur(indent);
            }
          }
          // The font of the first selected item's parent is applied to every inserted item, across
          // all selections.
          if (fontDef_base == null) {
            fontDef_base = selItem.Get_myParentFontDef(false);
          }
          if (parentMB == selItem._myParent) {
            afterMB = selItem;
          }
        }
        // An existing active node overrides the computed insertion point.
        if (APP.ActiveNode != null) {
          afterMB = APP.ActiveNode;
        }
        if (parentMB != null && afterMB != null) {
          int i = afterMB.myIndex;
          MyBase myBase_wrapByThis = null;
          // Each child is rebuilt from its own XML, so every selection receives a separate copy.
          // Example: children A and B inserted after X give X, A, B, because afterMB advances to
          // each new item.
          foreach (MyBase newChild in myBase.ChildListToArray()) {
            string xml = newChild.getXml(indent);
            MyBase newMB = ML.MakeFromXml(indent, xml);
            if (fontDef_base != null) {
              FontDef fontDef = new FontDef(fontDef_base);
              if (newMB is MyNode myNode) {
                myNode._myFontDef = fontDef;
              } else {
                ((MyStack)newMB).SetChildren_FontSize(indent, fontDef.fontSize);
              }
            }
            // New items are marked as inserted only when this is not a replace-in-selection and
            // the inserted-colour option is on.
            if ((!APP.DD__OPMenu_ReplaceInSel && !replaceInSelections) && APP.Doing_InsertedColor_onPaste) {
              newMB.setIsInserted_recur(indent);
            }
            DebugStuff.MyDebug.DPrint(Global.sprintf("{0} insert {1}  <<<=====  {2}  at {3}", indent, parentMB?.namedPtr, newMB?.namedPtr, i + 1), false);
            parentMB?.myInsertChildAfter(indent, newMB, afterMB);
            afterMB = newMB;
            // With the fraction-over-box option, the first fraction found puts a Box cursor on the
            // last node of its denominator and makes that node the new active node. Later
            // fractions are ignored.
            if (APP.DD__OPMenu_FracOverBox && myBase_wrapByThis == null) {
              MyFrac myFrac = newMB?.GetChild_myFrac();
              if (myFrac != null) {
                MyBase lastChild_myNode = myFrac._denom.GetLastChild_myNode();
                if (lastChild_myNode != null) {
                  myBase_wrapByThis = lastChild_myNode;
                  lastChild_myNode.WhichCursor = eCursorLoc.Box;
                  APP.setNew_ActiveNode(indent, lastChild_myNode);
                }
              }
            }
          }
        }
        // A plain replace physically removes the original items after the insertion. With
        // redlining they stay in place, already marked deleted in the first loop.
        if (replaceInSelections && !redlineSelections) {
          foreach (MyBase selItem in selection.ToArray()) {
            if (parentMB == null) {
              parentMB = selItem._myParent;
            }
            if (parentMB == selItem._myParent) {
              selItem.RemoveMe(indent);
            }
          }
        }
        // The equation row that owns the changed parent is selected, so the row holding the edit
        // becomes current.
        MyEqRow myEqRow = parentMB?.Get_myEqRow(false);
        if (myEqRow != null) {
          APP.setSelected_EqRow(indent, myEqRow, false);
        }
      }
      return result;
    }

    /// <summary>
    /// function: wrapIfNeeded
    /// </summary>
    public static bool wrapIfNeeded(string indent, ref string xml) {
      bool result = false;
      // The fragment is parsed inside a wrapper, so its root-level siblings become children of one
      // element. Example: "a + b" as three elements gives 3 children, so it gets wrapped and true
      // is returned; a single mfrac gives 1 and is left unchanged. An empty fragment has 0
      // children and is wrapped too. If parsing fails, xml is left unchanged and false is
      // returned.
      System.Xml.XmlElement xmlElement = CloudML.Get_XmlDocElement(indent, ML.mrow_wrapper(xml));
      if (xmlElement != null) {
        if (APP.DD__Debug) {
          DebugStuff.MyDebug.DPrint(Global.sprintf("{0} children {1}     ", indent, xmlElement.ChildNodes.Count), false);
        }
        if (xmlElement.ChildNodes.Count != 1) {
          xml = ML.mrow_wrapper(xml);
          result = true;
        }
      }
      return result;
    }
    /// <summary>
    /// function: elementParenWrapped
    /// if the cell is only contents is a paren( X ) returns true
    /// when called with element=mfrac, and cell contents contains: (F/c) or (G/g-15) returns true
    /// </summary>
    public static bool elementParenWrapped(string indent, string xml, string element) {
      // An empty or invalid element name always gives false. Example: element "mfrac" with content
      // "( mfrac )" returns true.
      if (APP.isValid(element)) {
        string parenWrapped_ele = getParenWrapped_ele(indent, xml);
        if (APP.isValid(parenWrapped_ele)) {
          return element.Equals(parenWrapped_ele);
        }
      }
      return false;
    }
    /// <summary>
    /// function: getParenWrapped_ele
    /// </summary>
    public static string getParenWrapped_ele(string indent, string xml) {
      string result = "";
      System.Xml.XmlElement xmlElement = CloudML.Get_XmlDocElement(indent, ML.mrow_wrapper(xml));
      // Matches only exactly three root children: a left parenthesis mo, any element, and a right
      // parenthesis mo. The middle element's local name is returned; in every other case the
      // result is the empty string.
      if (xmlElement != null && xmlElement.HasChildNodes && xmlElement.ChildNodes.Count == 3) {
        System.Xml.XmlNode xmlNode = xmlElement.ChildNodes[0];
        System.Xml.XmlNode xmlNode2 = xmlElement.ChildNodes[1];
        System.Xml.XmlNode xmlNode3 = xmlElement.ChildNodes[2];
        if (xmlNode.LocalName == "mo" && xmlNode.InnerText == "@@lpar;" && xmlNode3.LocalName == "mo" && xmlNode3.InnerText == "@@rpar;") {
          result = xmlNode2.LocalName;
        }
      }
      return result;
    }

    /// <summary>
    /// function: numRootXmlNodes
    /// </summary>
    public static int numRootXmlNodes(string indent, string xml) {
      // Returns 0 when the fragment cannot be parsed; otherwise returns the number of top-level
      // nodes. Example: "a + b" written as three elements gives 3.
      int result = 0;
      System.Xml.XmlElement xmlElement = CloudML.Get_XmlDocElement(indent, ML.mrow_wrapper(xml));
      if (xmlElement != null && xmlElement.ChildNodes != null) {
        result = xmlElement.ChildNodes.Count;
      }
      return result;
    }

    /// <summary>
    /// function: DD__InsertAt_MB
    /// </summary>
    public static void DD__InsertAt_MB(string indent, MyBase target_mb, out bool doingMove, bool fromPasteMenu, bool shifted, bool ctrlDown) {
      // doingMove stays false unless the menu reports a move. A missing target row or a closed
      // menu only logs; a closed menu also clears the drag/drop state.
      doingMove = false;
      if (APP.DD__Target_Info == null || APP.DD__Target_Info.theRow == null) {
        DebugStuff.MyDebug.DPrint(Global.sprintf("{0} {1}  !!!!!!!!!!!!!!!!!! row not found !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent, target_mb?.namedPtr), false);
      } else if (APP.DD__TT_OpMenu == null) {
        DebugStuff.MyDebug.DPrint(Global.sprintf("{0}  !!!!!!!!!!!!!!!!!! diag not open !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent), false);
        APP.DD__Clear(indent);
      } else {
        bool doingInsert = false;
        bool inRowNote = false;
        bool inComment = false;
        MyOp.eOp eOp = MyOp.eOp.Equation;
        // A target inside a row note or a comment always inserts rather than replaces. Such drops
        // also close the menu automatically later.
        if (target_mb.Get_myRowNote(false) != null) {
          doingInsert = true;
          inRowNote = true;
        }
        if (APP.DD__Target_Info.Comment != null) {
          doingInsert = true;
          inComment = true;
        }
        if (APP.DD__TT_OpMenu.isTT_Equation_Calc) {
          eOp = MyOp.eOp.Equation_calc;
        } else {
          // The frac-ones and equation-row flags set Equation_row first, but a Doing flag further
          // down can override it. Example: frac-ones together with the left-cell flag ends as
          // Equation_lt.
          if (APP.DD__OPMenu_FracOnes || APP.DD__OpMenu_Equation_row) {
            eOp = MyOp.eOp.Equation_row;
          }
          if (APP.DD__TT_OpMenu.isTT_InsertRowIntoCmt || ctrlDown) {
            doingInsert = true;
          }
          if (APP.DD__OPMenu_Doing_row) {
            eOp = MyOp.eOp.Equation_row;
          } else if (APP.DD__OPMenu_Doing_comment) {
            eOp = MyOp.eOp.Equation;
          } else if (APP.DD__OPMenu_Doing_cell_lt) {
            eOp = MyOp.eOp.Equation_lt;
          } else if (APP.DD__OPMenu_Doing_cell_rt) {
            eOp = MyOp.eOp.Equation_rt;
          } else if (MyOp.DD__OpMenuReason == MyOp.eOMReason.matrix) {
            eOp = MyOp.eOp.Matrix;
          }
        }
        string text = APP.DD__TT_OpMenu.OpMenuXml_DispOrPaste(indent, out bool replaceInSel, out bool redlineSel, out doingMove, out string align3, out string align2, out string align1, doingInsert, false, eOp);
        APP.DD__TT_OpMenu?.setSeq_xml(indent, text, eOp);
        // When the menu yields no XML, it is called once more with the second-to-last argument set
        // to true and the Equation kind, and nothing is inserted.
        if (!APP.isValid(text)) {
          DebugStuff.MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} {1}  !!!!!!!!!!!!!!!!!! no selection found !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent, target_mb?.namedPtr), "DD__InsertAt_MB", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 4713);
          APP.DD__TT_OpMenu.OpMenuXml_DispOrPaste(indent, out replaceInSel, out redlineSel, out doingMove, out align3, out align2, out align1, doingInsert, true, MyOp.eOp.Equation);
        } else {
          if (inRowNote || inComment) {
            APP.Auto_Close_Menu = true;
          }
          bool isEmptyBox = target_mb.isEmptyBox;
          // An empty placeholder box gets a Left cursor so the paste lands in front of it; the box
          // itself is removed after the insertion.
          if (isEmptyBox) {
            target_mb.__WhichCursor = eCursorLoc.Left;
          }
          _ = target_mb._myParent;
          MyBase myBase = ML.MakeFromXml_leave_mrow_wrapper(indent, text);
          if (myBase == null) {
            DebugStuff.MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} {1}  !!!!!!!!!!!!!!!!!! item not built !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", indent, target_mb?.namedPtr), "DD__InsertAt_MB", "/Users/devuser/TMA/__nTrunk__/Shared/aProj/Ctrls/MyBase_Math.cs", 4748);
          } else {
            MyBase child_myNode = myBase.GetChild_myNode();
            APP.DD__TT_OpMenu?.setSeq_destMB(indent, child_myNode, myBase);
            if (APP.DD__Debug) {
              DebugStuff.MyDebug.DPrint(Global.sprintf("{0}paste at:  {1}", indent, target_mb?.namedPtr), false);
            }
            // The cursor side of the target is read before insertion and tells pasteInsertAt_MB
            // whether to insert before or after target_mb.
            bool isInFrontOfMe = target_mb.WhichCursor == eCursorLoc.Left || target_mb.WhichCursor == eCursorLoc.Box;
            bool isBehindMe = target_mb.WhichCursor == eCursorLoc.Right;
            myBase.WhichCursor = eCursorLoc.Right;
            // Inserted-colour marking is skipped inside notes, comments and drawings, and skipped
            // for moves.
            if (target_mb.Get_myRowNote(false) == null && target_mb.Get_myEqRowCmt(false) == null && target_mb.Get_myEqRowDrw(false) == null && APP.Doing_InsertedColor_onPaste && !doingMove) {
              myBase.setIsInserted_recur(indent);
            }
            // Content pasted into a note or comment takes the comment font size. This assumes the
            // built item is a MyStack.
            if (target_mb.Get_myRowNote(false) != null || target_mb.Get_myEqRowCmt(false) != null) {
              (myBase as MyStack).SetChildren_FontSize(indent, SysConst.kDef_EqCmt_FontSize);
            }
            if (APP.ActiveNode == null || !APP.ActiveNode.hasParent) {
              APP.setActiveNode(indent, target_mb);
            }
            pasteInsertAt_MB(indent, myBase, target_mb, isInFrontOfMe, isBehindMe);
            // The parent stack is read before the placeholder may be removed, so the layout call
            // at the end still has a container to work on.
            MyStack mySS = (MyStack)target_mb._myParent;
            if (isEmptyBox) {
              target_mb.RemoveMe(indent);
            }
            // A move deletes the source selection after inserting the copy. A replace deletes the
            // source list, or else the page's multi-selection.
            if (doingMove) {
              DeleteFromLists(indent, APP.DD__Source_SelList);
            } else if (APP.DD__TT_OpMenu != null && APP.DD__TT_OpMenu.isTT_ReplaceSel) {
              if (APP.DD__Source_SelList != null) {
                DeleteFromLists(indent, APP.DD__Source_SelList);
              } else {
                MyLinkedList<MyLinkedList<MyBase>> multiSelectionList = target_mb.Get_myPage(false)?.getMultiSelectionList(indent);
                DeleteFromLists(indent, multiSelectionList);
              }
            }
            // Holding Shift, either through APP.doShift or the shifted argument, keeps the menu
            // open for repeated drops. Otherwise the menu closes, the clipboards and drag/drop
            // state are cleared, and the top page is redrawn.
            if (APP.Auto_Close_Menu && !APP.doShift && !shifted) {
              APP.DD__TT_OpMenu.DoClose(indent);
              APP.___ClipBoard_Drawing_xml = null;
              APP.___ClipBoard_Cmt_xml = null;
              APP.___ClipBoard_eqRow_xml = null;
              APP.DD__Clear(indent);
              APP.AllMenus_Off(indent);
              APP.RefreshMe(indent, APP.getTopmostMyPage());
            }
            mySS?.Get_myView_Stk(false)?.CalcSizeLayout(indent, eDebug.Turn_Off);
          }
        }
      }
    }

    /// <summary>
    /// function: DeleteFromLists
    /// </summary>
    public static void DeleteFromLists(string indent, MyLinkedList<MyLinkedList<MyBase>> lists) {
      // A null list does nothing. Otherwise the selection lists are tidied first, and the tidied
      // lists are then processed one by one.
      if (lists != null) {
        APP.cleanUpSelectionList(indent + "src-list: ", lists);
        MyBase myBase = null;
        foreach (MyLinkedList<MyBase> myLinkedList in lists.ToArray()) {
          myBase = null;
          foreach (MyBase item in myLinkedList.ToArray()) {
            // Only items sharing the first item's parent in each list are removed, so children nested inside
            // selected items are never removed twice.
            if (myBase == null) {
              myBase = item._myParent;
            }
            if (myBase != null && item._myParent == myBase) {
              // Items are removed with a Left cursor position passed to the removal routine.
              item.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left);
            }
          }
        }
      }
    }
  }
} // end namespace EqE_App
