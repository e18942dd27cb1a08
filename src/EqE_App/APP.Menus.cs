/*
 * Builds the app's menus as MenuStruct lists and holds the actions their entries run.
 * Build_MainMenu fills each menu through addItem. An entry either queues a to-do with addMyToDo
 * and returns Menus_Off (openForm and queue build such closures), or calls a form directly.
 * Sub-menu entries use doSubMenuItem to open a second MenuStruct beside the parent. The AllMenus
 * array is rebuilt from the fields on every read and drives CurrentTopMenu, the visibility check
 * and the closing family; those methods differ in whether they redraw the top form and whether
 * they also close Current_Menu. The recents menu is refilled by loadRecentFiles, the file-level
 * actions work on the topmost page, and sign-out and quit save the context first.
 */
using System;
using System.IO;
using AppKit;
using DebugStuff;
using TMA_Cloud;

namespace EqE_App
{
    /// <summary>
    /// The menus (hamburger menus per form, recent files, colour and shape sub menus, keyboards,
    /// PDF pages, the top tool tip) and the menu actions.
    /// </summary>
    public static partial class APP
    {
        /// <summary>
        /// These fields stay null until Build_MainMenu assigns them, which is why the lookups and
        /// closers below check for null.
        /// </summary>
        public static MenuStruct TopMenu, TopMenu_BugReport, TopMenu_Editor, TopMenu_Enter, TopMenu_Home, TopMenu_Picker,
            TopMenu_PickerRecents, TopMenu_Profile, TopMenu_Register, TopMenu_Settings, TopMenu_Signin,
            TopToolTip, TopPDF_multiPage, RowColors, CellColors, FontColors, NoteShapes, Keyboard,
            EditorSections, EditorAlgebra, EditorDrawing;

        /// <summary>
        /// A new array is made on each read, so it reflects the fields as they are now. It leaves
        /// out TopToolTip and the three editor sub menus: TopToolTip is handled separately, and the
        /// sub menus are closed through their parent items' SubMenus_Off.
        /// </summary>
        private static MenuStruct[] AllMenus => new[] { TopMenu, TopMenu_BugReport, TopMenu_Editor, TopMenu_Enter, TopMenu_Home,
            TopMenu_Picker, TopMenu_PickerRecents, TopMenu_Profile, TopMenu_Register, TopMenu_Settings, TopMenu_Signin,
            TopPDF_multiPage, RowColors, CellColors, FontColors, NoteShapes, Keyboard };

        /// <summary>
        /// The up action of an entry that opens a sub menu; MyMenuItem gives such entries the arrow.
        /// </summary>
        public static readonly Func<object, eKeyBehavior> MenuSubMenuHandler = doSubMenuItem;

        /// <summary>
        /// The item rectangle is rebuilt on each use at the origin: two form buttons wide and one
        /// form button high.
        /// </summary>
        private static MyRectangle kMenuItem_Rect => new MyRectangle(0, 0, SysConst.kFormButton_W * 2, SysConst.kFormButton_H);

        /// <summary>
        /// Every entry gets "menu: " as its debug indent; the item is returned so addSubMenu can
        /// attach a SubStruct to it.
        /// </summary>
        private static MyMenuItem addItem(MenuStruct menu, ML.EntityPair icon, string text, Func<object, eKeyBehavior> up)
        {
            return MyMenuItem.make("menu: ", menu, kMenuItem_Rect, icon, text, up);
        }

        /// <summary>
        /// The closure captures which; the form opens only when the queued to-do is processed, not
        /// inside the click.
        /// </summary>
        private static Func<object, eKeyBehavior> openForm(MyForms.eForms which)
        {
            return o => { addMyToDo("menu: ", eToDo.eOpenForm, which); return eKeyBehavior.Menus_Off; };
        }

        /// <summary>
        /// The entry queues the to-do, with what it works on when it is given (a to-do the editor
        /// works on a file with gets the topmost page, getTopmostPageDiag).
        /// </summary>
        private static Func<object, eKeyBehavior> queue(eToDo todo, Func<MyBase> on = null)
        {
            // The on function runs when the entry is chosen, not at build time, so it sees the
            // current selection or topmost page. If on is given but returns null, the
            // three-argument addMyToDo still gets called with null; only a missing on selects the
            // two-argument call.
            return o =>
            {
                if (on != null) addMyToDo("menu: ", todo, on());
                else addMyToDo("menu: ", todo);
                return eKeyBehavior.Menus_Off;
            };
        }

        /// <summary>
        /// An entry that opens the sub menu's items beside it.
        /// </summary>
        private static MenuStruct addSubMenu(MenuStruct menu, ML.EntityPair icon, string text, MenuStruct sub)
        {
            // The sub struct is attached to the new entry, then returned so the caller can keep it
            // in a field and fill it.
            addItem(menu, icon, text, MenuSubMenuHandler).SubStruct = sub;
            return sub;
        }

        /// <summary>
        /// Profile, settings, bug report, about, sign out and quit close every signed-in menu.
        /// </summary>
        private static void addCommonItems(MenuStruct menu)
        {
            // Settings and About queue a form opening; Profile, Bug Report, Sign Out and Quit call
            // their handlers. Because callers add these last, they always end the menu.
            addItem(menu, Entity.User, "Profile", m_Profile);
            addItem(menu, Entity.Settings, "Settings", openForm(MyForms.eForms.eForm_Settings));
            addItem(menu, Entity.Bug, "Bug Report", m_CreateBugReport);
            addItem(menu, Entity.About, "About", openForm(MyForms.eForms.eForm_About));
            addItem(menu, Entity.Signout, "Sign Out", m_Signout);
            addItem(menu, Entity.EmptySpace, "Quit", m_Quit);
        }

        /// <summary>
        /// Builds every menu and its dialogs once the forms exist (step 2 of eUI_Init).
        /// </summary>
        public static void Build_MainMenu(string indent)
        {
            MyDebug.DPrint(Global.sprintf("{0}build menus", indent));

            // TopMenu is also what CurrentTopMenu falls back to when the top form is not one it
            // maps.
            TopMenu = new MenuStruct("Main");
            addItem(TopMenu, Entity.Home, "Home", openForm(MyForms.eForms.eForm_Home));
            addItem(TopMenu, Entity.File, "Files", m_Files);
            addItem(TopMenu, Entity.Edit, "Editor", openForm(MyForms.eForms.eForm_Editor));
            addCommonItems(TopMenu);

            TopMenu_Editor = new MenuStruct("Editor");
            addItem(TopMenu_Editor, Entity.Save, "Save", m_Save);
            // Save File and Save As both work on the page diagram that is topmost at the time the
            // entry is chosen.
            addItem(TopMenu_Editor, Entity.SaveLg, "Save File", queue(eToDo.eSaveFile, getTopmostPageDiag));
            addItem(TopMenu_Editor, Entity.SaveLg, "Save As", queue(eToDo.eFS_SaveAs, getTopmostPageDiag));
            addItem(TopMenu_Editor, Entity.File, "PDF", m_wholeFile);
            addItem(TopMenu_Editor, Entity.Plus, "New Row Below", m_NewRowBelow);
            addItem(TopMenu_Editor, Entity.Plus, "New Row Above", m_NewRowAbove);
            addItem(TopMenu_Editor, Entity.Plus, "New Comment", m_NewRowCmt);
            addItem(TopMenu_Editor, Entity.Plus, "New Section", m_NewSection);
            addItem(TopMenu_Editor, Entity.Plus, "New Drawing", m_NewDrawing);
            addItem(TopMenu_Editor, Entity.Trash, "Delete Row", m_DeleteRow);
            addItem(TopMenu_Editor, Entity.ReadOnly, "Make Read Only", queue(eToDo.eMakeReadOnly, getTopmostPageDiag));
            addItem(TopMenu_Editor, Entity.Editable, "Make Editable", queue(eToDo.eMakeEditable, getTopmostPageDiag));

            // The Sections entry lands in the editor menu at this point, ahead of the algebra and
            // drawing entries and of Home and Files.
            EditorSections = addSubMenu(TopMenu_Editor, Entity.HideSections, "Sections", new MenuStruct("Sections"));
            addItem(EditorSections, Entity.HideSections, "Open Sections", queue(eToDo.eOpenSections));
            addItem(EditorSections, Entity.HideSections, "Close Sections", queue(eToDo.eCloseSections));
            addItem(EditorSections, Entity.But_Group, "Group Section", m_GroupSection);
            addItem(EditorSections, Entity.HideNotes, "Row Notes", queue(eToDo.eToggleRowNotes));

            // the algebra helpers work on the selected cell or row
            EditorAlgebra = addSubMenu(TopMenu_Editor, Entity.Equation, "Algebra", new MenuStruct("Algebra"));
            addItem(EditorAlgebra, Entity.Plus, "Like Terms Add", m_LikeTermsAdd);
            addItem(EditorAlgebra, Entity.Factor, "Like Terms Mult", m_LikeTermsMult);
            addItem(EditorAlgebra, Entity.Factor, "Distributive", m_Distributive);
            // The cast to MyBase gives both operands of ?? one type; the right-clicked cell wins,
            // then the right-clicked row, and if both are null the to-do is queued with null.
            addItem(EditorAlgebra, Entity.Reset, "Cleanup", queue(eToDo.eEq_Cleanup, () => (MyBase)Orig_RightClk_cell ?? Orig_RightClk_row));
            addItem(EditorAlgebra, Entity.BrackDelete, "Remove Parentheses", m_RemParens);
            addItem(EditorAlgebra, Entity.Square, "Square", m_SquareSelection);
            addItem(EditorAlgebra, Entity.Equation, "Square Root", m_SqRootSelection);
            // The selected cell is read when the entry is chosen.
            addItem(EditorAlgebra, Entity.DupLine, "Duplicate Side", queue(eToDo.eDupSide, () => Selected_Cell));
            addItem(EditorAlgebra, Entity.But_FileCopy, "Copy Selection", m_CopySelection);
            // Both paste entries target whatever getSelected_Row_Cmt_Or_Drawing returns at choice
            // time; only the to-do differs, before or after.
            addItem(EditorAlgebra, Entity.But_FileCopy, "Paste Row Above", queue(eToDo.ePasteRow_before, getSelected_Row_Cmt_Or_Drawing));
            addItem(EditorAlgebra, Entity.But_FileCopy, "Paste Row Below", queue(eToDo.ePasteRow_after, getSelected_Row_Cmt_Or_Drawing));

            // the shapes go into the selected drawing, where it was last touched
            EditorDrawing = addSubMenu(TopMenu_Editor, Entity.InsertDrawing, "Drawing", new MenuStruct("Drawing"));
            // Each shape entry reads DD__SavedRelativePt when chosen. The number argument is the
            // count passed to the builder: 3 and 4 for the adjustable triangle and rectangle, and
            // 5, 6 and 8 for the polygons.
            addItem(EditorDrawing, Entity.Triangle_r, "Triangle 30-60", o => m_NewDrawingTri_R3060(DD__SavedRelativePt, false, false));
            addItem(EditorDrawing, Entity.Triangle_eq, "Triangle Equilateral", o => m_NewDrawingTri_Eq(DD__SavedRelativePt, false, false));
            addItem(EditorDrawing, Entity.Angle_adj, "Angle Adjustable", o => m_NewDrawingAngleAdj(DD__SavedRelativePt, false, false));
            addItem(EditorDrawing, Entity.Triangle_r, "Triangle Adjustable", o => m_NewDrawingAdj(DD__SavedRelativePt, 3, false, false));
            addItem(EditorDrawing, Entity.Rectangle, "Rectangle Adjustable", o => m_NewDrawingAdj(DD__SavedRelativePt, 4, false, false));
            addItem(EditorDrawing, Entity.Circle, "Polygon 5", o => m_NewDrawingPoly(DD__SavedRelativePt, 5, false, false));
            addItem(EditorDrawing, Entity.Circle, "Polygon 6", o => m_NewDrawingPoly(DD__SavedRelativePt, 6, false, false));
            addItem(EditorDrawing, Entity.Circle, "Polygon 8", o => m_NewDrawingPoly(DD__SavedRelativePt, 8, false, false));
            addItem(EditorDrawing, Entity.Trash, "Delete Shapes", m_DeleteShapes);
            addItem(EditorDrawing, Entity.Pencil, "Pen Only", m_PenOnly);
            addItem(EditorDrawing, Entity.ShowTouches, "Show Touches", m_showTouches);

            // Home, Files and the common items follow the editor-specific entries and the three
            // sub menus.
            addItem(TopMenu_Editor, Entity.Home, "Home", openForm(MyForms.eForms.eForm_Home));
            addItem(TopMenu_Editor, Entity.File, "Files", m_Files);
            addCommonItems(TopMenu_Editor);

            TopMenu_Home = new MenuStruct("Home");
            addItem(TopMenu_Home, Entity.File, "Files", m_Files);
            addItem(TopMenu_Home, Entity.Edit, "Editor", openForm(MyForms.eForms.eForm_Editor));
            addItem(TopMenu_Home, Entity.Contacts, "Groups", openForm(MyForms.eForms.eForm_Register));
            addCommonItems(TopMenu_Home);

            TopMenu_Picker = new MenuStruct("Picker");
            addItem(TopMenu_Picker, Entity.Home, "Home", openForm(MyForms.eForms.eForm_Home));
            addItem(TopMenu_Picker, Entity.Edit, "Editor", openForm(MyForms.eForms.eForm_Editor));
            addItem(TopMenu_Picker, Entity.Contacts, "Groups", openForm(MyForms.eForms.eForm_Register));
            addItem(TopMenu_Picker, Entity.Reload, "Reload Files", queue(eToDo.eReload_FileInfo_all));
            // Unlike the queued entries, New Folder runs at once: Form_Enter is built and opened,
            // then setupDirName is called on it.
            addItem(TopMenu_Picker, Entity.DirWin, "New Folder", o => { MyForms.buildAndOpen("menu: ", MyForms.Form_Enter._this_, 0, false, false); MyForms.Form_Enter._this_.setupDirName("menu: "); return eKeyBehavior.Menus_Off; });
            // Done and Paste also call the picker form directly instead of queuing a to-do.
            addItem(TopMenu_Picker, Entity.Save, "Done", o => { MyForms.Form_Picker.BT_Clk__pickerDoneBut("menu: "); return eKeyBehavior.Menus_Off; });
            addItem(TopMenu_Picker, Entity.Edit, "Rename", queue(eToDo.eFS_Rename));
            addItem(TopMenu_Picker, Entity.But_FileCopy, "Copy", queue(eToDo.eFS_CopyFileOrDir));
            addItem(TopMenu_Picker, Entity.But_FilePaste, "Paste", o => { MyForms.Form_Picker.onOK_doPaste("menu: "); return eKeyBehavior.Menus_Off; });
            addItem(TopMenu_Picker, Entity.Delete, "Delete", queue(eToDo.eFS_Delete));
            addItem(TopMenu_Picker, Entity.Trash, "Trash", queue(eToDo.eFS_Trash));
            addItem(TopMenu_Picker, Entity.Restore, "Restore", queue(eToDo.eFS_Restore));
            addItem(TopMenu_Picker, Entity.DeleteAll, "Empty Trash", queue(eToDo.eFS_EmptyTrash));
            addCommonItems(TopMenu_Picker);

            TopMenu_Enter = new MenuStruct("Enter");
            addItem(TopMenu_Enter, Entity.File, "Files", m_Files);
            addCommonItems(TopMenu_Enter);

            TopMenu_Profile = new MenuStruct("Profile");
            addItem(TopMenu_Profile, Entity.Home, "Home", openForm(MyForms.eForms.eForm_Home));
            addItem(TopMenu_Profile, Entity.File, "Files", m_Files);
            addCommonItems(TopMenu_Profile);

            TopMenu_Register = new MenuStruct("Register");
            addItem(TopMenu_Register, Entity.Home, "Home", openForm(MyForms.eForms.eForm_Home));
            addItem(TopMenu_Register, Entity.File, "Files", m_Files);
            addCommonItems(TopMenu_Register);

            TopMenu_Settings = new MenuStruct("Settings");
            addItem(TopMenu_Settings, Entity.Home, "Home", openForm(MyForms.eForms.eForm_Home));
            addItem(TopMenu_Settings, Entity.Reload, "Reset Settings", queue(eToDo.eResetSettings));
            addCommonItems(TopMenu_Settings);

            TopMenu_BugReport = new MenuStruct("BugReport");
            addItem(TopMenu_BugReport, Entity.Home, "Home", openForm(MyForms.eForms.eForm_Home));
            addItem(TopMenu_BugReport, Entity.File, "Files", m_Files);
            addCommonItems(TopMenu_BugReport);

            // not signed in yet: no profile and no sign out
            TopMenu_Signin = new MenuStruct("Signin");
            addItem(TopMenu_Signin, Entity.Bug, "Bug Report", m_CreateBugReport);
            addItem(TopMenu_Signin, Entity.About, "About", openForm(MyForms.eForms.eForm_About));
            // Subscription and Monitor appear only in the sign-in menu, where the Settings and
            // Home entries are absent.
            addItem(TopMenu_Signin, Entity.Help, "Subscription", m_Subscription);
            addItem(TopMenu_Signin, Entity.System, "Monitor", queue(eToDo.eOpenMonitor));
            addItem(TopMenu_Signin, Entity.EmptySpace, "Quit", m_Quit);

            // The PDF menu offers the whole-file and single-page variants that m_wholeFile and
            // m_thisPage carry out.
            TopPDF_multiPage = new MenuStruct("PDF");
            addItem(TopPDF_multiPage, Entity.File, "Whole File", m_wholeFile);
            addItem(TopPDF_multiPage, Entity.File, "This Page", m_thisPage);

            RowColors = new MenuStruct("RowColors");
            // Each colour has its own handler instead of one handler with a number argument.
            addItem(RowColors, Entity.Color_Button, "Color 1", m_ColorRow_1);
            addItem(RowColors, Entity.Color_Button, "Color 2", m_ColorRow_2);
            addItem(RowColors, Entity.Color_Button, "Color 3", m_ColorRow_3);
            addItem(RowColors, Entity.Color_Button, "Color 4", m_ColorRow_4);
            addItem(RowColors, Entity.Color_Button, "Color 5", m_ColorRow_5);
            addItem(RowColors, Entity.Trash, "Clear", m_ColorClear);

            CellColors = new MenuStruct("CellColors");
            addItem(CellColors, Entity.Color_Button, "Color 1", m_ColorCell_1);
            addItem(CellColors, Entity.Color_Button, "Color 2", m_ColorCell_2);
            addItem(CellColors, Entity.Color_Button, "Color 3", m_ColorCell_3);
            addItem(CellColors, Entity.Color_Button, "Color 4", m_ColorCell_4);
            addItem(CellColors, Entity.Color_Button, "Color 5", m_ColorCell_5);
            // The cell and font colour menus end with a Lock entry, which the row colour menu
            // lacks.
            addItem(CellColors, Entity.Lock, "Lock", m_ColorCell_Lock);

            FontColors = new MenuStruct("FontColors");
            addItem(FontColors, Entity.FontColor_1, "Color 1", m_ColorFont_1);
            addItem(FontColors, Entity.FontColor_2, "Color 2", m_ColorFont_2);
            addItem(FontColors, Entity.FontColor_3, "Color 3", m_ColorFont_3);
            addItem(FontColors, Entity.FontColor_4, "Color 4", m_ColorFont_4);
            addItem(FontColors, Entity.Color_Highlight, "Highlight", m_ColorHighlight);
            addItem(FontColors, Entity.FontColor_def, "Clear", m_ColorFont_clr);
            addItem(FontColors, Entity.Lock, "Lock", m_ColorFont_Lock);

            NoteShapes = new MenuStruct("NoteShapes");
            addItem(NoteShapes, Entity.Line, "Line", m_NoteLine_0);
            addItem(NoteShapes, Entity.Line, "Arrow", m_NoteLine_1);
            addItem(NoteShapes, Entity.Line, "Double Arrow", m_NoteLine_2);
            addItem(NoteShapes, Entity.LineNote_dashed, "Dashed Line", m_NoteLine_3);
            addItem(NoteShapes, Entity.LineNote_1_dashed, "Dashed Arrow", m_NoteLine_4);
            addItem(NoteShapes, Entity.LineNote_2_dashed, "Dashed Double Arrow", m_NoteLine_5);
            addItem(NoteShapes, Entity.Line, "Arc", m_NoteLine_arc1);
            addItem(NoteShapes, Entity.LineNote_Arc, "Arc 2", m_NoteLine_arc2);
            addItem(NoteShapes, Entity.Ellipse, "Ellipse", m_Ellipse);
            addItem(NoteShapes, Entity.Ellipse, "Ellipse Note", m_EllipseLeader);
            addItem(NoteShapes, Entity.Rectangle, "Rectangle", m_Rectangle);
            addItem(NoteShapes, Entity.RectangleLeader, "Rectangle Note", m_RectangleLeader);
            addItem(NoteShapes, Entity.Line, "Bracket Top", m_BracketTop);
            addItem(NoteShapes, Entity.Line, "Bracket Bottom", m_BracketBot);
            addItem(NoteShapes, Entity.BrackTopLeader, "Bracket Top Note", m_BracketTopLeader);
            addItem(NoteShapes, Entity.BrackBotLeader, "Bracket Bottom Note", m_BracketBotLeader);
            addItem(NoteShapes, Entity.Line, "Line Bottom", m_LineBot);
            addItem(NoteShapes, Entity.Trash, "Delete Shapes", m_DeleteNoteShapes);
            addItem(NoteShapes, Entity.EmptySpace, "Hide/Show Shapes", m_HideShowNoteShapes);

            Keyboard = new MenuStruct("Keyboard");
            // The loop builds one entry for each index from 0 up to MyKey.numKeyboards - 1.
            for (int k = 0; k < MyKey.numKeyboards; k++)
            {
                // A for-loop variable is shared across iterations, so capturing k would make every
                // entry open index numKeyboards. The copy gives each lambda its own index. The
                // name drops the MyKey.KybrdIdx_ prefix, so MyKey.KybrdIdx_X shows as X.
                // LeaveMenus_On keeps the menu open after a keyboard is chosen.
                int which = k;
                addItem(Keyboard, Entity.Keyboard, MyForms.Form_Editor.getKeyboardName(which).Replace("MyKey.KybrdIdx_", ""),
                        o => { Keyboard_On(which, false); return eKeyBehavior.LeaveMenus_On; });
            }

            // the tool tip menu holds one entry whose stack doToolTip_Top fills with the tip
            TopToolTip = new MenuStruct("ToolTip");
            // The single entry has no icon and no text, and its action is m_doNothing.
            addItem(TopToolTip, null, "", m_doNothing);

            TopMenu_PickerRecents = new MenuStruct("Recents");
            // loadRecentFiles builds or clears the recents dialog itself, which is why the loop
            // below skips that menu.
            loadRecentFiles(indent, MyCntx.getHistoryList_fromXml(indent).ToArray());

            // Dialogs are made only for menus with at least one entry. TopToolTip is not in
            // AllMenus, so it gets its own call after the loop.
            foreach (MenuStruct menu in AllMenus)
                if (menu != TopMenu_PickerRecents && menu.MenuList.Count > 0)
                    MyMenuItem.CreateDiags_All(menu);
            MyMenuItem.CreateDiags_All(TopToolTip);
        }

        /// <summary>
        /// Refills the recents menu with the history entries (blank entries skipped); choosing
        /// one opens that history entry.
        /// </summary>
        public static void loadRecentFiles(string indent, params string[] files)
        {
            // Called before Build_MainMenu, there is no recents menu to fill, so this returns
            // without change.
            if (TopMenu_PickerRecents == null) return;
            // The old dialog's buttons are cleared before the list itself, so no button stays tied
            // to a removed entry.
            TopMenu_PickerRecents.MenuList_TopDialog?.ClearMenuButtons(indent);
            TopMenu_PickerRecents.MenuList.Clear(indent);
            for (int i = 0; i < files.Length; i++)
            {
                // The ?. lets null entries reach isValid as null. Skipped entries still use up an
                // index, so for files "a", "", "b" the two entries open history rows 0 and 2.
                if (!isValid(files[i]?.Trim())) continue;
                // Copying i gives each lambda its own row, for the same reason as the keyboard
                // loop.
                int row = i;
                // Only the file name is shown, but the queued row still points at the full history
                // entry.
                addItem(TopMenu_PickerRecents, Entity.File, Path.GetFileName(files[i]),
                        o => { addMyToDo("recents: ", eToDo.eOpenHistory, row); return eKeyBehavior.Menus_Off; });
            }
            // With no entries, the dialog reference is dropped, and closeMenu then returns early
            // for this menu.
            if (TopMenu_PickerRecents.MenuList.Count > 0)
                MyMenuItem.CreateDiags_All(TopMenu_PickerRecents);
            else
                TopMenu_PickerRecents.MenuList_TopDialog = null;
        }

        public static MyFileInfo lastOpenFile;

        /// <summary>
        /// The menu whose dialog is showing; otherwise the hamburger menu of the top form.
        /// </summary>
        public static MenuStruct CurrentTopMenu(string indent)
        {
            // A visible menu wins over the top form: the first visible one in AllMenus order is
            // returned, and TopToolTip is never returned.
            foreach (MenuStruct menu in AllMenus)
                if (menu != null && menu.isMyDiagVisible()) return menu;
            switch (MyForms.getTop(indent))
            {
                case MyForms.eForms.eForm_BugReport: return TopMenu_BugReport;
                case MyForms.eForms.eForm_Editor: return TopMenu_Editor;
                case MyForms.eForms.eForm_Enter: return TopMenu_Enter;
                case MyForms.eForms.eForm_Home: return TopMenu_Home;
                case MyForms.eForms.eForm_Picker: return TopMenu_Picker;
                case MyForms.eForms.eForm_Profile: return TopMenu_Profile;
                case MyForms.eForms.eForm_Register: return TopMenu_Register;
                case MyForms.eForms.eForm_Settings: return TopMenu_Settings;
                case MyForms.eForms.eForm_Signin: return TopMenu_Signin;
                default: return TopMenu;
            }
        }

        /// <summary>
        /// The handler receives either the menu item or a MyBase that leads to one; anything else
        /// does nothing.
        /// </summary>
        private static eKeyBehavior doSubMenuItem(object o)
        {
            string indent = MyDebug.GetIndent("SubMenu");
            MyMenuItem mmi = o as MyMenuItem ?? (o as MyBase)?.Get_myMenuItem(false);
            if (mmi == null) return eKeyBehavior.DoNothing;
            // DynamicMenuInit runs before the sub menu is shown, so its entries can be refreshed
            // first.
            mmi.DynamicMenuInit?.Invoke();
            MyMenuDialog parent = mmi.myMenuDiag_Parent;
            // The sub menu opens at the parent dialog's right edge, at the parent's top plus the
            // item's y. With a parent at y 100 and right 300, and an item at y 40, it opens at
            // (300, 140). Without a parent dialog, the item's own right edge and y are used.
            int x = (parent != null) ? parent.myRight : mmi.myRight;
            int y = ((parent != null) ? parent.myY : 0) + mmi.myY;
            mmi.SubMenuOn(indent, new MyPoint(x, y));
            // LeaveMenus_On keeps the parent menu open beside its sub menu.
            return eKeyBehavior.LeaveMenus_On;
        }

        public static void closeMenu(string indent, MenuStruct menu)
        {
            // A menu that is unbuilt or has no dialog has nothing to close.
            if (menu?.MenuList_TopDialog == null) return;
            // Sub menus are closed first, then the highlight is cleared so the next opening starts
            // without a highlighted item.
            foreach (MyMenuItem mmi in menu.MenuList)
                mmi.SubMenus_Off(indent);
            menu.MenuList_TopDialog.itemHighlighted = null;
            menu.MenuList_TopDialog.setVisible(indent, false);
        }

        /// <summary>
        /// Current_Menu is not counted here; the callers that care check it separately.
        /// </summary>
        private static bool anyMenuVisible()
        {
            foreach (MenuStruct menu in AllMenus)
                if (menu != null && menu.isMyDiagVisible()) return true;
            return TopToolTip != null && TopToolTip.isMyDiagVisible();
        }

        /// <summary>
        /// Hides every menu and the tool tip menu; the form redraw is left to the caller.
        /// </summary>
        public static void AllMenus_Off_leaveDiags_NR(string indent)
        {
            // NR means no redraw; the caller decides whether to refresh.
            foreach (MenuStruct menu in AllMenus)
                closeMenu(indent, menu);
            closeMenu(indent, TopToolTip);
        }

        public static void AllMenus_Off_leaveDiags(string indent)
        {
            // Visibility is read before closing, because afterwards it would always be false; the
            // top form redraws only if a menu was showing.
            bool wasOn = anyMenuVisible();
            AllMenus_Off_leaveDiags_NR(indent);
            if (wasOn) MyForms.getTopInstance(indent)?.refreshMe(indent);
        }

        /// <summary>
        /// Also closes the operation menu and the other tool tip dialogs.
        /// </summary>
        public static void AllMenus_Off_noRefresh(string indent)
        {
            AllMenus_Off_leaveDiags_NR(indent);
            // Current_Menu is closed through Dialog_Off.
            if (Current_Menu != null) Dialog_Off(indent, Current_Menu);
        }

        public static void AllMenus_Off(string indent)
        {
            // Unlike AllMenus_Off_leaveDiags, this also counts an open Current_Menu as a reason to
            // redraw.
            bool wasOn = anyMenuVisible() || Current_Menu != null;
            AllMenus_Off_noRefresh(indent);
            if (wasOn) MyForms.getTopInstance(indent)?.refreshMe(indent);
        }

        public static eKeyBehavior m_CloseMenus(object o)
        {
            // All closing and redrawing happens in this call, so the handler returns DoNothing.
            AllMenus_Off(MyDebug.GetIndent("m_CloseMenus"));
            return eKeyBehavior.DoNothing;
        }

        /// <summary>
        /// Escape closes the open menus and dialogs; true when something was open.
        /// </summary>
        public static bool closeDialogsOnEscape(string indent)
        {
            // The result is taken before anything closes. The virtual-mouse and key-prediction
            // dialogs are turned off and their properties are set to null through their setters.
            bool closed = anyMenuVisible() || Current_Menu != null || DD__VM_Diag != null || DD__KeyPred_Diag != null;
            if (DD__VM_Diag != null) { Dialog_Off(indent, DD__VM_Diag); DD__setVM_Diag(indent, null); }
            if (DD__KeyPred_Diag != null) { Dialog_Off(indent, DD__KeyPred_Diag); DD__setKeyPred_Diag(indent, null); }
            // AllMenus_Off runs only when at least one of the four kinds was open.
            if (closed) AllMenus_Off(indent);
            return closed;
        }

        #region menu actions
        public static eKeyBehavior m_Profile(object o = null)
        {
            addMyToDo("m_Profile: ", eToDo.eOpenForm, MyForms.eForms.eForm_Profile);
            return eKeyBehavior.Menus_Off;
        }

        // the picker opens as the forms' file buttons open it, a folder picked before is cleared
        public static eKeyBehavior m_Files(object o = null)
        {
            // The picker is opened for the form that is on top when the entry is chosen.
            MyForms.doOpenFilePicker(MyForms.getTop("m_Files: "));
            return eKeyBehavior.Menus_Off;
        }

        public static eKeyBehavior m_Save(object o = null)
        {
            // Save goes straight to the editor's Save button handler; it does not pass through the
            // to-do queue.
            MyForms.Form_Editor.Button_Save(MyDebug.GetIndent("m_Save"));
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>The file the editor's Save acts on: the topmost page.</summary>
        public static MyPageDiag TopSave => getTopmostPageDiag();

        /// <summary>
        /// A PDF of every page of the topmost file.
        /// </summary>
        public static eKeyBehavior m_wholeFile(object o = null)
        {
            string indent = MyDebug.GetIndent("m_wholeFile");
            // With no topmost page, nothing is made, but the menus still close. The whole-file PDF
            // uses the panel XML of the page's diagram.
            MyPage page = getTopmostMyPage();
            if (page != null)
                MyPage.startTheMake(indent, MyPage.getPanel_Xml_for_pdf(indent, page.Get_myPageDiag()), page);
            return eKeyBehavior.Menus_Off;
        }

        private static eKeyBehavior m_thisPage(object o)
        {
            string indent = MyDebug.GetIndent("m_thisPage");
            MyPage page = getTopmostMyPage();
            // This variant uses the page's own XML, so only that page goes into the PDF.
            if (page != null)
                MyPage.startTheMake(indent, page.getPage_Xml_for_pdf(indent), page);
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// The zoom actions only queue their to-dos.
        /// </summary>
        public static eKeyBehavior m_ZoomIn(object o) { addMyToDo("m_ZoomIn: ", eToDo.eZoomIn); return eKeyBehavior.Menus_Off; }
        public static eKeyBehavior m_ZoomOut(object o) { addMyToDo("m_ZoomOut: ", eToDo.eZoomOut); return eKeyBehavior.Menus_Off; }
        public static eKeyBehavior m_ZoomReset(object o) { addMyToDo("m_ZoomReset: ", eToDo.eZoomDef); return eKeyBehavior.Menus_Off; }

        public static eKeyBehavior m_CreateBugReport(object o)
        {
            addMyToDo("m_CreateBugReport: ", eToDo.eOpenBugReport);
            return eKeyBehavior.Menus_Off;
        }

        public static void open_the_BR_page()
        {
            string indent = MyDebug.GetIndent("open_the_BR_page");
            // The bug report form instance is created on first use and reused afterwards.
            if (!MyForms.Form_BugReport.haveInstance()) MyForms.Form_BugReport.makeInstance(indent);
            MyForms.OpenForm(indent, MyForms.Form_BugReport._this_);
        }

        public static eKeyBehavior m_Subscription(object o)
        {
            addMyToDo("m_Subscription: ", eToDo.eGoTo_TMA_Web);
            return eKeyBehavior.Menus_Off;
        }

        public static eKeyBehavior m_Signin(object o = null)
        {
            string indent = MyDebug.GetIndent("m_Signin");
            // Menus close without a redraw before the sign-in form is queued.
            AllMenus_Off_noRefresh(indent);
            addMyToDo(indent, eToDo.eOpenForm, MyForms.eForms.eForm_Signin);
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>
        /// The cloud ended this session (or the user signs out): disconnect and mark the forms.
        /// </summary>
        public static eKeyBehavior Menu_Disconnect(object o)
        {
            string indent = MyDebug.GetIndent("Menu_Disconnect");
            // The top form is marked disconnected at once, before the queued eDisconnect runs.
            AllMenus_Off_noRefresh(indent);
            addMyToDo(indent, eToDo.eDisconnect);
            MyForms.getTopInstance(indent)?.doConnected(indent, false);
            return eKeyBehavior.Menus_Off;
        }

        public static eKeyBehavior m_Signout(object o = null)
        {
            string indent = MyDebug.GetIndent("m_Signout");
            // The order matters: open files close and the context is saved before the disconnect,
            // and the result is whatever m_Signin returns.
            MyForms.Form_Editor.closeAllFiles(indent);
            MyCntx.SaveOrCreate_Context(indent);
            Menu_Disconnect(o);
            return m_Signin(o);
        }

        public static eKeyBehavior m_Quit(object o)
        {
            string indent = MyDebug.GetIndent("m_Quit");
            // The context is saved and any cloud user connection is dropped before the application
            // is asked to terminate.
            MyCntx.SaveOrCreate_Context(indent);
            if (xCloud.isConnected_User()) xCloud.DiscFromCloud_User(indent);
            NSApplication.SharedApplication.Terminate(null);
            return eKeyBehavior.DoNothing;
        }

        /// <summary>The signed-in user's local files and versions.</summary>
        public static eKeyBehavior m_ClearUserData(object o)
        {
            // This removes the users folder that MyFileSystem reports, with everything under it.
            deleteDir(MyFileSystem.getAppData_UsersDir());
            return eKeyBehavior.Menus_Off;
        }

        /// <summary>Every user's local files kept by the app on this device.</summary>
        public static eKeyBehavior m_ClearAppData(object o)
        {
            // This removes the whole app cloud-files folder named by kTMA_CloudFiles_Dir_Path.
            deleteDir(MyFileSystem.kTMA_CloudFiles_Dir_Path);
            return eKeyBehavior.Menus_Off;
        }

        private static void deleteDir(string path)
        {
            MyDebug.DPrint(Global.sprintf("delete: '{0}'", path));
            // A path that fails isValid or does not exist is skipped. Otherwise Directory.Delete
            // with true removes all contents, and any exception it throws is not caught here.
            if (isValid(path) && Directory.Exists(path)) Directory.Delete(path, true);
        }
        #endregion menu actions
    }
}
