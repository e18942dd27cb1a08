/*
 * Part of the static APP class: it builds a project from saved XML, puts one page at a time on
 * screen, resolves the current selection, and turns menu and drawing-palette commands into queued
 * edits. Loading runs LoadPagesFromXml → BuildProjectFromXml → MyPage.MakePageFromXml for each
 * page, then LoadPageTo_display. The project built from XML replaces the shared OpenProject, and
 * CurrentPageIdx tracks the page shown. The Selected_* fields and ActiveNode are read in a fixed
 * priority order to pick the row, comment, cell or drawing a command acts on. Command handlers do
 * not edit pages directly: they queue work with addMyToDo and then call DoAutoSave_Local.
 */
using MathNet.Numerics;
using System;
using System.Linq;
using System.Xml;
using DebugStuff;
using TMA_Cloud;
using static TMA_Cloud.CloudML;
using static EqE_App.APP;

namespace EqE_App {
  public static partial class APP {

    /// <summary>
    /// Swaps the panel's visible content for one page. The container is cleared first so only this
    /// page is shown. The page is made current, the title shows its 1-based position (index 0 of 3
    /// pages shows 1 of 3), its saved scroll Y is restored, and the editor's current zoom is
    /// applied. Graph recalculation, grab-bar layout and grab-bar colour follow in that order.
    /// Nothing happens when page is null.
    /// </summary>
    public static void LoadPageToPanel_disp( string indent, MyPage page, MyPageDiag panel, bool SkipRefresh = false, bool skipCalc = false ) {
        if ( page != null ) {
            MyDebug.DPrint( Global.sprintf( "{0} Add page to panel {1}      {2}",
              indent, page.NamedPtr_rect, panel.fileInfo.ToString() ), false );
            MyDebug.DoAssert( page != null, "Only handle pages for now" );
            panel._myContainer.ClearContents( indent );
            // setCurPageIdx returns the index the page now has in the panel's list; the title and
            // debug dump below depend on that index.
            int cur_page_idx = panel.setCurPageIdx(
                  indent, page );
            if ( Debug_LiveShare ) {
                panel.getPage( indent, cur_page_idx ).DumpAll(
                  indent + "loading updated page: ", 0, true );
            }
            panel.setCurrentPageTitle( indent,
                cur_page_idx + 1, panel._myPageList.Count );
            panel._myContainer.myAddChild( indent, page );
            // The scroll offset stored in the page attributes is put back so the page reopens
            // where it was left.
            if ( page.Get_myScrollablePage(false) != null )
                page.Get_myScrollablePage(false).myLoc_Y = page._myAttr.page_y;

            MyForms.Form_Editor.zoomDiagWin( indent, page.Get_myView_Stk(false),
                new MyPoint(), MyForms.Form_Editor.currentZoom );
            // the graphs are plotted on the laid out grids, as after any zoom
            page.reCalcGraphs( indent );

            // Zoom was applied just above, so the grab bar only lays itself out and does not
            // repeat the zoom adjustments.
            bool SkipZoomGrabBarAdjustments = true;
            panel?.GetChild_myGrabBar( )?.setupGrabBarLayout( indent, skipCalc, SkipZoomGrabBarAdjustments );
            MyFilePicker.Do_GrabbarColorAndIcon( indent, panel.fileInfo, panel, SkipRefresh );
        }
    }

    /// <summary>
    /// Builds a centred horizontal stack for a group contact's editor badge. The concatenated name
    /// is only printed for debugging. When the contact has no image, an empty stack is returned.
    /// </summary>
    private static MyStack getEditorIcon( string indent, TMA_Cloud.CloudML.MyGroupContact group_contact ) {
        string name = group_contact._user_name + group_contact.getDisplayNickname();

        MyDebug.DPrint( Global.sprintf( "{0} name: {1}", indent, name ) );

        MyStack stk_title = new MyStack( indent, "editor_icon", null, true,
            eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center );

        if ( group_contact._image != null ) {
            MySystemImage img = new MySystemImage( indent, "contact_icon", group_contact._image, null, false );
            // The image is sized like a header button, drawn round and centred vertically within
            // the stack.
            img.Set_fixed_Size( indent, SysConst.kHeaderButton_Size );
            img.isRound = true;
            img.myVertAlign = eVertAlign.Center;
            stk_title.myAddChild( indent, img );

        }
        return stk_title;
    }

    /// <summary>
    /// Loads a file's XML into a new OpenProject and returns its first panel, or null when loading
    /// fails. With SkipRefresh the previous page index is kept and the editor form is not opened.
    /// Otherwise the saved page becomes current and the editor form is opened.
    /// </summary>
    public static MyPageDiag LoadPagesFromXml( string indent,
          string incoming_xml,
          string filename, DateTime modified, bool isLocal,
          TMA_Cloud.MyFileInfo fi, bool SkipRefresh = false, bool skipCalc = false ) {
        int verbosity = 0;
        // The cursor is turned off before the current page's content is replaced.
        TurnCurrentCursorOff( indent );

        // Saved so the shown page can be restored on failure, or when SkipRefresh is set.
        int old_page_bak = CurrentPageIdx;
        if ( verbosity != 0 ) {
            MyDebug.DPrint( Global.sprintf( "{0} incoming_xml: {1}",
                indent, incoming_xml ), true );
        }
        // Content wrapped in an outer file element is unwrapped, so BuildProjectFromXml receives
        // the inner my_project element.
        if ( incoming_xml.StartsWith( "<file" ) ) {
            incoming_xml = ML.StripElementOuter( indent, incoming_xml, "file" );
        }

        MyPageDiag panel_ret = null;
        try {
            // OpenProject is replaced before anything is checked. If BuildProjectFromXml caught an
            // error before adding its panel, PanelList is empty and First throws. The catch below
            // then restores the old page index and null is returned.
            OpenProject = BuildProjectFromXml( indent, incoming_xml, fi,
                out var cur_pg_idx, false, true, SkipRefresh, skipCalc );
            panel_ret = OpenProject.PanelList.First();
            panel_ret.filename_attr = filename;
            panel_ret.fileInfo = fi;
            panel_ret.setCurrentPageTitle( indent,
                cur_pg_idx + 1, panel_ret._myPageList.Count );
            // Set before BuildPhysPages and the label reordering, so they run with the newly
            // loaded page current even when SkipRefresh later restores the old index.
            APP.CurrentPageIdx = cur_pg_idx;
            OpenProject.BuildPhysPages();

            if ( isValid( panel_ret._myPageList ) ) {
                foreach ( MyPage page in panel_ret._myPageList ) {      // a forced RefreshXml is needed to reorder the labels in the network thread
                    page.reorderLabels( indent );
                }
            }

            if ( SkipRefresh ) {
                CurrentPageIdx = old_page_bak;
            }
            else {
                // Without SkipRefresh the loaded page stays current and the editor form is opened
                // to show it.
                CurrentPageIdx = cur_pg_idx;
                var f = MyForms.Form_Editor._this_;
                MyForms.OpenForm( indent, f, 0, false, SkipRefresh );
            }

        } catch ( Exception ex ) {
            Global.DumpException( ex );
            CurrentPageIdx = old_page_bak;
        }
        return panel_ret;
    }

    /// <summary>This method needs access to all meta state the comes from xml files.  Therefore, it can't be
    /// a Static in MyProject
    /// </summary>
    /// <param name="indent"></param>
    /// <param name="incoming_xml"></param>
    /// <param name="fi"></param>
    /// <param name="cur_pg_idx"></param>
    /// <returns></returns>
    public static MyProject BuildProjectFromXml( string indent,  // renamed from LoadPageFromXml
          string incoming_xml, TMA_Cloud.MyFileInfo fi, out int cur_pg_idx,
          bool verify_only = false, bool doDisplay = true,
          bool SkipRefresh = false, bool skipCalc = false ) {
        // Parses a my_project XML string into a new MyProject holding one MyPageDiag with one
        // MyPage per page element. The page index saved in the attributes is returned through
        // cur_pg_idx, clamped to the pages actually built. When verify_only is true, no panel or
        // pages are created. Any exception is dumped and the partly built project is still
        // returned.
        var verbosity = false;
        cur_pg_idx = 0;
        var retProj = new MyProject( indent, "xml_proj" );
        if ( verbosity ) {
            MyDebug.DPrint( Global.sprintf( "{0} incoming_xml: {1}",
                indent, incoming_xml ) );
        }
        try {
            var xml_doc = ML.Get_XmlDocElement( indent, incoming_xml );   // Used to skip the height and width LIKE < my_height="1668" my_width="2226"
            MyDebug.DoAssert( xml_doc != null, "invalid xml: " + incoming_xml );

            var inner_xml = xml_doc.OuterXml;
            var count = xml_doc.ChildNodes.Count;

            var attr = MyAttrs.GetAttribs( indent, xml_doc );       //Load to get info otherwise, available in Project Doc.
            // The saved current-page index comes from the root element's page attribute.
            cur_pg_idx = attr.page;
            MyRectangle g = new MyRectangle();
            if ( attr != null ) {
                if ( verbosity ) {
                    MyDebug.DPrint( Global.sprintf( "{0}attr: {1}",
                        indent, attr.ToString( true ) ) );
                }
                var w = 0;
                if ( attr.my_width != 0 )
                    w = attr.my_width;
                var h = 0;
                // A size rectangle is built when either dimension is non-zero; for example, width
                // 0 and height 1668 give MyRectangle(0, 1668).
                if ( w != 0 || attr.my_height != 0 ) {
                    h = attr.my_height;
                    g = new MyRectangle( w, h );
                }
                // An invalid justification defaults to centred.
                if ( attr.justify == eHorzAlign.invalid )
                    attr.justify = eHorzAlign.Center;
                var just = attr.justify;
                var stk_vert = attr.stk_vert;
            }
            // Any root other than my_project is logged with the full XML before the assertion
            // fires.
            if ( xml_doc.LocalName != "my_project" ) {
                MyDebug.DPrint( Global.sprintf( "{0}xE.LocalName: {1}",
                    indent, xml_doc.LocalName ), false );
                MyDebug.DPrint( Global.sprintf( "{0} incoming_xml: {1}",
                    indent, incoming_xml ), MyDebug.kNoTrim );
                MyDebug.DoAssert( xml_doc.LocalName == "my_project",
                   "All files MUST be my_project's" );
            }
            if ( !verify_only ) {    //MyPage.MakePageFromXml will create one
                // The panel starts at 500 by 500 and carries the file info; pages are added to it
                // below.
                var panel = new MyPageDiag( indent, "PageDiag_",
                    new MyRectangle( 500, 500 ),
                    fi );
                retProj.PanelList.Add( panel );

                if ( verbosity ) {
                    MyDebug.DPrint( Global.sprintf( "{0}retProj.PanelList.Count:  {1}",
                        indent, retProj.PanelList.Count ) );
                }
                // The project is expected to hold a single page panel.
                MyDebug.DoAssert( !( retProj.PanelList.Count > 1 ),
                   "should be able to replace this panel list with a single PageDiag" );

                // When ParseListOfXmlStrings yields a usable list, each string is built into a
                // page. Otherwise each child node of the root is serialised with OuterXml and
                // built instead.
                var page_xmls = ParseListOfXmlStrings( indent, xml_doc.InnerXml );
                if ( isValid( page_xmls ) ) {
                    foreach ( var page_xml in page_xmls ) {
                        if ( verbosity ) {
                            MyDebug.DPrint( Global.sprintf( "{0}xml:  {1}",
                                indent, page_xml ) );
                        }
                        var page = MyPage.MakePageFromXml( indent, page_xml );
                        // The result of MakePageFromXml is added without a null check; the debug
                        // line uses ?. for the same reason.
                        panel._myPageList.Add( page );

                        MyDebug.DPrint( Global.sprintf( "{0}_myPageList.Add {1}",
                            indent, page?.namedPtr ) );
                    }
                }
                else {
                    foreach ( XmlNode page_xml in xml_doc ) {
                        if ( verbosity ) {
                            MyDebug.DPrint( Global.sprintf( "{0}xml:  {1}",
                                indent, page_xml.OuterXml ) );
                        }
                        var page = MyPage.MakePageFromXml( indent, page_xml.OuterXml );
                        panel._myPageList.Add( page );

                        MyDebug.DPrint( Global.sprintf( "{0}_myPageList.Add {1}",
                            indent, page?.namedPtr ) );
                    }
                }

                // The saved index is clamped to the last page. For example, page 5 with 3 pages
                // gives 2. With no pages the result is -1.
                if ( cur_pg_idx >= panel._myPageList.Count ) {
                    cur_pg_idx = panel._myPageList.Count - 1;
                }
                // When doDisplay is set, the page at cur_pg_idx, chosen by index, is shown in the
                // panel.
                if ( doDisplay )
                    LoadPageTo_display( indent,
                        panel, eListInc.use_idx, cur_pg_idx, SkipRefresh, skipCalc );
            }
        } catch ( Exception ex ) {
            Global.DumpException( ex );
        }
        return retProj;
    }
    public static void DumpProject( string indent ) {
        OpenProject.DumpAll( indent );
    }
    #region "check validity"
    /// <summary>
    /// Each have_Selected* check below follows the same rule: when its selection is null, it shows
    /// a message box, clears every XML clipboard and returns false, so a pending paste cannot act
    /// without a target.
    /// </summary>
    public static bool have_SelectedCell( string indent ) {
        if ( Selected_Cell == null ) {
            MyForms.OpenMsgBox_OKBut( indent, "A.1 No Cell selected", null );
            Clr_AllClipBoards_xml( indent, true );
            return false;
        }
        return true;
    }
    public static bool have_SelectedEqRow( string indent ) {
        if ( Selected_EqRow == null ) {
            MyForms.OpenMsgBox_OKBut( indent, "A.1 No Row selected", null );
            Clr_AllClipBoards_xml( indent, true );
            return false;
        }
        return true;
    }
    public static bool have_SelectedEqRowCmt( string indent ) {
        if ( Selected_EqRowCmt == null ) {
            MyForms.OpenMsgBox_OKBut( indent, "A.1 No Comment selected", null );
            Clr_AllClipBoards_xml( indent, true );
            return false;
        }
        return true;
    }
    public static bool have_SelectedEqRowDrw( string indent ) {
        if ( Selected_EqRowDrw == null ) {
            MyForms.OpenMsgBox_OKBut( indent, "A.1 No Drawin selected", null );
            Clr_AllClipBoards_xml( indent, true );
            return false;
        }
        return true;
    }
    public static bool have_SelectedEqCmt( string indent ) {
        if ( Selected_MyComment == null ) {
            MyForms.OpenMsgBox_OKBut( indent, "A.1 No Comment selected", null );
            Clr_AllClipBoards_xml( indent, true );
            return false;
        }
        return true;
    }
    public static bool have_SelectedDrawing( string indent ) {
        if ( Selected_Drawing == null ) {
            MyForms.OpenMsgBox_OKBut( indent, "A.1 No Drawing selected", null );
            Clr_AllClipBoards_xml( indent, true );
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns the first non-null selection in this order: equation row, row comment, drawing row,
    /// then comment. On failure row is left null, the clipboards are cleared and a message is
    /// shown.
    /// </summary>
    public static bool have_Selected_Row( string indent, out MyBase row ) {
        row = null;
        row = APP.Selected_EqRow;
        if ( row != null ) return true;
        row = APP.Selected_EqRowCmt;
        if ( row != null ) return true;
        row = APP.Selected_EqRowDrw;
        if ( row != null ) return true;
        row = APP.Selected_MyComment;
        if ( row != null ) return true;
        Clr_AllClipBoards_xml( indent, true );
        MyForms.OpenMsgBox_OKBut( indent, "A.2 No Row selected" );
        return false;
    }
    /// <summary>
    /// True when any one of the cell, row comment, drawing row, equation row or drawing selections
    /// is set. Selected_MyComment is not consulted.
    /// </summary>
    public static bool isSelectedCellOrCmt() {
        bool is_ano = false;
        if ( Selected_Cell != null ) { is_ano = true; }
        if ( Selected_EqRowCmt != null ) { is_ano = true; }
        if ( Selected_EqRowDrw != null ) { is_ano = true; }
        if ( Selected_EqRow != null ) { is_ano = true; }
        if ( Selected_Drawing != null ) { is_ano = true; }
        return is_ano;
    }
    /// <summary>
    /// Picks the target for row-insert commands. Row comment wins over equation row, then drawing
    /// row, then drawing. As a last resort it takes ActiveNode's cell, or its row comment when it
    /// has no cell. Selected_Cell is not read here, so a cell counts only through ActiveNode.
    /// </summary>
    public static MyBase getSelected_Row_Cmt_Or_Drawing() {
        MyBase ret_val = null;
        if ( Selected_EqRowCmt != null ) {
            ret_val = Selected_EqRowCmt;
        }
        else if ( Selected_EqRow != null ) {
            ret_val = Selected_EqRow;
        }
        else if ( Selected_EqRowDrw != null ) {
            ret_val = Selected_EqRowDrw;
        }
        else if ( Selected_Drawing != null ) {
            ret_val = Selected_Drawing;
        }
        else if ( ActiveNode != null ) {
            ret_val = ActiveNode.Get_myCell(false);
            if ( ret_val == null )
                ret_val = ActiveNode.Get_myEqRowCmt(false);
        }
        return ret_val;
    }
    /// <summary>
    /// Priority order is cell, then row comment, then comment; null when none is selected.
    /// </summary>
    public static MyBase getSelectedCell_or_Cmt() {
        MyBase ret_val = null;
        if ( Selected_Cell != null ) {
            ret_val = Selected_Cell;
        }
        else if ( Selected_EqRowCmt != null ) {
            ret_val = Selected_EqRowCmt;
        }
        else if ( Selected_MyComment != null ) {
            ret_val = Selected_MyComment;
        }
        return ret_val;
    }

    /// <summary>
    /// Priority order is equation row, then row comment; null when neither is selected.
    /// </summary>
    public static MyBase getSelectedRow_or_Cmt() {
        MyBase ret_val = null;
        if ( Selected_EqRow != null ) {
            ret_val = Selected_EqRow;
        }
        else if ( Selected_EqRowCmt != null ) {
            ret_val = Selected_EqRowCmt;
        }
        return ret_val;
    }
    /// <summary>
    /// Priority order is cell, then drawing, then drawing row; null when none is selected.
    /// </summary>
    public static MyBase getSelectedCell_Or_Drawing() {
        MyBase ret_val = null;
        if ( Selected_Cell != null ) {
            ret_val = Selected_Cell;
        }
        else if ( Selected_Drawing != null ) {
            ret_val = Selected_Drawing;
        }
        else if ( Selected_EqRowDrw != null ) {
            ret_val = Selected_EqRowDrw;
        }
        return ret_val;
    }
    #endregion
    /// <summary>
    /// Serialises a row, cell, comment or drawing to XML and places it on the multi-row clipboard
    /// as a one-item list. An invalid row falls back to the selected equation row or row comment.
    /// Any other type leaves xml empty and nothing is copied. Callers always get null back; the
    /// clipboard holds the copy.
    /// </summary>
    public static MyBase CopyWholeRow_OntoMultiRow( string indent, MyBase row ) {
        if ( !isValid( row ) ) {
            row = getSelectedRow_or_Cmt();
        }
        if ( isValid( row ) ) {
            string xml = "";
            // The type tests pick the ML.getXml overload for the object's type.
            if ( row is MyEqRow ) {
                MyDebug.DPrint( Global.sprintf( "{0}{1}  copy the MyEqRow    ",
                       indent, row.namedPtr ) );
                xml = ML.getXml( indent, ( row as MyEqRow ) );
            }
            else if ( row is MyCell ) {
                MyDebug.DPrint( Global.sprintf( "{0}{1}  copy the MyCell     ",
                       indent, row.namedPtr ) );
                xml = ML.getXml( indent, ( row as MyCell ) );
            }
            else if ( row is MyEqRowCmt ) {
                MyDebug.DPrint( Global.sprintf( "{0}{1}  copy the MyEqRowCmt ",
                       indent, row.namedPtr ) );
                xml = ML.getXml( indent, ( row as MyEqRowCmt ) );
            }
            else if ( row is MyEqRowDrw ) {
                MyDebug.DPrint( Global.sprintf( "{0}{1}  copy the MyEqRowDrw ",
                       indent, row.namedPtr ) );
                xml = ML.getXml( indent, ( row as MyEqRowDrw ) );
            }
            else if ( row is MyDrawing ) {
                MyDebug.DPrint( Global.sprintf( "{0}{1}  copy the MyDrawing  ",
                       indent, row.namedPtr ) );
                xml = ML.getXml( indent, ( row as MyDrawing ) );
            }
            if ( isValid( xml ) ) {
                // ML.obj of the XML is appended to the XML itself before it is wrapped as a list.
                xml += ML.obj( xml );
                set_ClipBoard_multiRow_xml( indent, ML.list( xml ) );
            }
        }
        return null;
    }
    #region "Event Handlers - returns done"
    #region "Ungrouped"

    /// <summary>
    /// Queues a comment row insert above the chosen target, then autosaves. Without a target it
    /// shows a message box. Like the other handlers, it returns flags that close menus and the
    /// keyboard.
    /// </summary>
    public static eKeyBehavior m_NewRowCmtAbove( object o ) {
        string fName = "NewRowCmtAbove: ";
        MyDebug.DPrint( Global.sprintf( "{0} ", fName ) );
        MyBase sel_row = getSelected_Row_Cmt_Or_Drawing();
        if ( sel_row != null ) {
            APP.addMyToDo( fName, APP.eToDo.eInsert_RowCmtAbove, sel_row );
            DoAutoSave_Local( fName );
        }
        else {
            MyForms.OpenMsgBox_OKBut( "", "No Cell or Row selected" );
        }
        return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
    }//m_NewRowCmtAbove

    public static eKeyBehavior m_NewSection( object o ) {
        string fName = "NewSection: ";
        MyDebug.DPrint( Global.sprintf( "{0} ", fName ) );
        MyBase sel_row = getSelected_Row_Cmt_Or_Drawing();

        if ( sel_row != null ) {
            APP.addMyToDo( fName, APP.eToDo.eInsert_Section, sel_row );
            DoAutoSave_Local( fName );
        }
        else {
            MyForms.OpenMsgBox_OKBut( "", "No Cell or Row selected" );
        }
        return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
    }//m_NewSection

    /// <summary>
    /// Queues a comment row insert with kEmptyCmtRow as its content.
    /// </summary>
    public static eKeyBehavior m_NewRowCmt( object o ) {
        string fName = "NewRowCmt: ";
        MyDebug.DPrint( Global.sprintf( "{0} ", fName ) );
        MyBase sel_row = getSelected_Row_Cmt_Or_Drawing();
        if ( sel_row != null ) {
            APP.addMyToDo( fName, APP.eToDo.eInsert_RowCmt, TMA_Cloud.CloudML.kEmptyCmtRow, sel_row );
            DoAutoSave_Local( fName );
        }
        else {
            MyForms.OpenMsgBox_OKBut( "", "No Cell or Row selected" );
        }
        return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
    }//m_NewRowCmt
    /// <summary>
    /// Calls newRow with false as its second argument, unlike m_NewRowBelow, which passes true.
    /// Without a target it does nothing and shows no message.
    /// </summary>
    public static eKeyBehavior m_NewRowAbove( object o ) {
        string fName = "NewRow: ";
        MyDebug.DPrint( Global.sprintf( "{0} ", fName ) );
        MyBase sel_row = getSelected_Row_Cmt_Or_Drawing();
        bool gotoAbove = false;
        if ( sel_row != null ) {
            MyForms.Form_Editor.newRow( fName, gotoAbove );
            DoAutoSave_Local( fName );
        }
        return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
    }//m_NewRow
    public static eKeyBehavior m_NewRowBelow( object o ) {
        string fName = "NewRow: ";
        MyDebug.DPrint( Global.sprintf( "{0} ", fName ) );
        MyBase sel_row = getSelected_Row_Cmt_Or_Drawing();
        if ( sel_row != null ) {
            MySection mySection = sel_row.Get_mySection(false);
            // A compressed section cannot take a new row. The message names the section's expand
            // button by its index letter and returns DoNothing, so menus and keyboard stay as they
            // are.
            if ( mySection != null && mySection.isCompressed ) {
                string idx = Global.getLetterFor( mySection.myIndex );
                SendMsgBox_OK( fName, "Section is compressed, ",
                    "Click the [" + idx + "+] on the",
                    "left to allow editing" );
                return eKeyBehavior.DoNothing;
            }
            // The touch annotation is recorded before the row is created.
            touchAnnotate_Add( fName, "Insert Row below" );     //just a TouchFile... track is creation
            MyForms.Form_Editor.newRow( fName, true );
            DoAutoSave_Local( fName );
        }
        return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
    }//m_NewRow
    /// <summary>
    /// A drawing is inserted at the selected cell, drawing or drawing row. Failing those, it falls
    /// back to the row-insert target order. With neither it does nothing and shows no message.
    /// </summary>
    public static eKeyBehavior m_NewDrawing( object o ) {
        string fName = "NewDrawing: ";
        MyDebug.DPrint( Global.sprintf( "{0} ", fName ) );
        MyBase sel_row = getSelectedCell_Or_Drawing();
        if ( sel_row != null ) {
            APP.addMyToDo( fName, APP.eToDo.eInsert_Drawing, sel_row );
            DoAutoSave_Local( fName );
        }
        else {
            sel_row = getSelected_Row_Cmt_Or_Drawing();
            if ( sel_row != null ) {
                APP.addMyToDo( fName, APP.eToDo.eInsert_Drawing, sel_row );
                DoAutoSave_Local( fName );
            }
        }
        return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
    }

    /// <summary>
    /// Shared path for palette shapes: the label is passed as indent, so it prefixes the debug
    /// output. With a selected drawing, its page's XML is added to the undo list before the shape
    /// to-do is queued, so an undo returns to the state before the shape. Without one,
    /// have_SelectedDrawing shows a message and clears the clipboards. Autosave runs in both cases.
    /// </summary>
    private static eKeyBehavior m_NewDrawingStuff(
          string indent, APP.eToDo todo,
          MyPoint relPt, int sides,
          bool ctrlDown, bool shiftDown ) {
        MyDebug.DPrint( Global.sprintf( "{0} at {1}", indent, relPt?.ToString() ) );

        if ( APP.have_SelectedDrawing( indent ) ) {
            Selected_Drawing?.Get_myPage(false)?.Page_UndoXmlList_Append( indent );
            APP.addMyToDo( indent, todo, Selected_Drawing, relPt, sides, ctrlDown, shiftDown );
        }
        DoAutoSave_Local( indent );

        return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
    }
    /// <summary>
    /// Every wrapper here passes 0 for sides and differs only in its label and to-do kind.
    /// </summary>
    public static eKeyBehavior m_NewDrawingLine( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Line: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Line, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingCircle( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Circle: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Circle, relPt, 0, ctrlDown, shiftDown );
    }

    public static eKeyBehavior m_NewDrawingUnitCircle( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "UnitCircle: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_UnitCircle, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingEllipse( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Ellipse: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Ellipse, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingArc( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Arc: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Arc, relPt, 0, ctrlDown, shiftDown );
    }
    /// <summary>
    /// The compass queues the ArcCircle to-do.
    /// </summary>
    public static eKeyBehavior m_NewDrawingCompass( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "ArcCircle: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_ArcCircle, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingProtractor( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Protractor: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Protractor, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingPoint( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Point: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Point, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingRectangle( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Rectangle: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Rectangle, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingSquare( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Square: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Square, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingCell_Eq( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Cell_Eq: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Cell_Eq, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingCell_Eq_deg( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Cell_Eq_deg: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Cell_Eq_deg, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingCell_Eq_rad( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Cell_Eq_rad: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Cell_Eq_rad, relPt, 0, ctrlDown, shiftDown );
    }
    public static eKeyBehavior m_NewDrawingCell_Eq_pts( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Cell_Eq_pts: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Cell_Eq_pts, relPt, 0, ctrlDown, shiftDown );
    }
    /// <summary>
    /// Free drawing goes straight to the editor with the current Selected_Drawing. It skips the
    /// selection check, undo snapshot and autosave done in m_NewDrawingStuff.
    /// </summary>
    public static eKeyBehavior m_NewDrawingFreeDraw( MyPoint relPt ) {
        string fName = "FreeDraw: ";
        MyForms.Form_Editor.NewDrawing_FreeDraw( fName, APP.Selected_Drawing, relPt );
        return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
    }
    public static eKeyBehavior m_NewDrawingGrid( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Grid: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Grid, relPt, 0, ctrlDown, shiftDown );

    }
    public static eKeyBehavior m_NewDrawingNumLine( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "NumLine: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_NumLine, relPt, 0, ctrlDown, shiftDown );

    }
    public static eKeyBehavior m_NewDrawingTri_R( MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        string fName = "Tri_R: ";
        return m_NewDrawingStuff( fName, APP.eToDo.eDrawing_Tri_R, relPt, 0, ctrlDown, shiftDown );
    }

    /// <summary>
    /// The shape the drawing palette has switched on, made where the drawing was touched. Image
    /// and protractor are placed by their own buttons; a button that is no shape does nothing.
    /// </summary>
    public static eKeyBehavior m_NewDrawing_forOp( MyOp.eOp op, MyPoint relPt,
          bool ctrlDown, bool shiftDown ) {
        // Side counts are fixed per button: adjustable triangle 3, adjustable rectangle 4, and
        // pentagon, hexagon and octagon 5, 6 and 8. Ctrl and Shift are forwarded for every shape
        // except free drawing.
        switch ( op ) {
            case MyOp.eOp.shape_Point:       return m_NewDrawingPoint( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Line:        return m_NewDrawingLine( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Circle:      return m_NewDrawingCircle( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_UnitCircle:  return m_NewDrawingUnitCircle( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Ellipse:     return m_NewDrawingEllipse( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Arc:         return m_NewDrawingArc( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Compass:     return m_NewDrawingCompass( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Rectangle:   return m_NewDrawingRectangle( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Square:      return m_NewDrawingSquare( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Triangle_r:  return m_NewDrawingTri_R( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Triangle_eq: return m_NewDrawingTri_Eq( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Tri_adj:     return m_NewDrawingAdj( relPt, 3, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Rect_adj:    return m_NewDrawingAdj( relPt, 4, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Angle_adj:   return m_NewDrawingAngleAdj( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Poly_Pent:   return m_NewDrawingPoly( relPt, 5, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Poly_Hex:    return m_NewDrawingPoly( relPt, 6, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Poly_Oct:    return m_NewDrawingPoly( relPt, 8, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Grid:        return m_NewDrawingGrid( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_NL:          return m_NewDrawingNumLine( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_FreeDraw:    return m_NewDrawingFreeDraw( relPt );
            case MyOp.eOp.shape_Equation:    return m_NewDrawingCell_Eq( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Eq_deg:      return m_NewDrawingCell_Eq_deg( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Eq_rad:      return m_NewDrawingCell_Eq_rad( relPt, ctrlDown, shiftDown );
            case MyOp.eOp.shape_Eq_pts:      return m_NewDrawingCell_Eq_pts( relPt, ctrlDown, shiftDown );
        }
        return eKeyBehavior.DoNothing;
    }
    #endregion
    #endregion

  }
}//ns
