/*
 * Maps icon-name strings to ML.EntityPair values, and places entities and text into the view
 * stacks of buttons, labels and new stacks, setting per-platform margins before each layout pass.
 * getEntityForIcon returns the ML.EntityPair type that setButton_icon, setTxt_Icons,
 * setTxt_Icons_MyStk and makeStackforIcon take as their entity arguments. The form-layout helpers
 * build MyStack or MyTextField pieces for an icon, a space or an aligned text string.
 * CheckHoverTime uses elapsed hover time and the class's shared tooltip flags to decide whether a
 * bitmap control's hover timer stays active. SetCloudFailedMessage passes messages to the top
 * form.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Xml;
using Xml = System.Xml;
using System.Runtime.CompilerServices;

using Global = DebugStuff.Global;
using MyDebug = DebugStuff.MyDebug;

namespace EqE_App
{
    public partial class MyForms
    {

        //---------------------------------------------------
        #region // MyToolTip
        //---------------------------------------------------
        public static ML.EntityPair getEntityForIcon(string indent, string icon_str)
        {
            // ent starts null, and only a matching case assigns it. The default case asserts and
            // leaves it null, so if DoAssert returns, the caller gets null for an unknown name.
            ML.EntityPair ent = null;
            // Matching is exact and case-sensitive. "Keyboard" and "keyboard" need separate
            // labels, and a spelling such as "KEYBOARD" reaches the default. Many entities can be
            // reached by several names; for example "nav_left", "nav_left_256" and "ButtonBack"
            // all yield Entity.But_Back. A new alias needs a new case label, and each label may
            // appear only once in the switch or the code will not compile.
            switch (icon_str)
            {
                case "Pencil": ent = Entity.Pencil; break;
                case "Append": ent = Entity.Append; break;
                case "ShowTouches": ent = Entity.ShowTouches; break;

                // A "_256" name and a "Button..." name are often stacked on one assignment, so
                // either spelling gives the identical entity.
                case "attach_256": ent = Entity.But_Attach; break;
                case "send_256": ent = Entity.But_Send; break;
                case "clear_256": ent = Entity.But_Clear; break;

                // "chat_256" falls through the two labels below, so it also returns
                // Entity.But_Pdf.
                case "chat_256": // i don't want to have to change all 
                case "ButtonPdf": // old media code is using ButtonPdf    ButtonPdfMenu
                case "pdf": ent = Entity.But_Pdf; break;

                case "ButtonGroup": // old media code is using ButtonGroup
                case "group": ent = Entity.But_Group; break;

                case "editor_256": // old media code is using ButtonEditor
                case "ButtonEditor": ent = Entity.But_Editor; break;

                case "search_256": // old media code is using ButtonSearch
                case "ButtonSearch": ent = Entity.But_Search; break;


                case "ButtonFile": // old media code is using ButtonFile
                case "file_256": ent = Entity.But_File; break;

                case "ButtonBack": // old media code is using ButtonBack
                case "nav_left": // old media code is using ButtonBack
                case "nav_left_256": ent = Entity.But_Back; break;

                case "ButtonNext": // old media code is using ButtonNext
                case "nav_right_256": ent = Entity.But_Next; break;

                case "file_copy_256": // old media code is using ButtonFileCopy
                case "ButtonFileCopy": ent = Entity.But_FileCopy; break;

                case "file_cut_256": ent = Entity.But_FileCut; break;

                case "file_paste_256": // old media code is using ButtonFilePaste
                case "ButtonFilePaste": ent = Entity.But_FilePaste; break;

                case "file_open_256": // old media code is using ButtonFileOpen
                case "ButtonFileOpen": ent = Entity.But_FileOpen; break;


                case "file_delete_256": // old media code is using ButtonFileDelete
                case "ButtonFileDelete": ent = Entity.But_FileDelete; break;

                // Both names here return Entity.But_Dir.
                case "dir_delete_256": // old media code is using ButtonDirDelete
                case "ButtonDirDelete": ent = Entity.But_Dir; break;

                case "file_rename_256": // old media code is using ButtonFileRename
                case "ButtonFileRename": ent = Entity.But_FileRename; break;

                case "file_new_256": // old media code is using ButtonFileNew
                case "ButtonFileNew": ent = Entity.But_FileNew; break;

                case "file_newDir_256": // old media code is using ButtonFileNewDir
                case "ButtonFileNewDir": ent = Entity.But_FileNewDir; break;

                case "file_export_256": ent = Entity.But_FileExport; break;
                case "file_import_256": ent = Entity.But_FileImport; break;

                // The lowercase and capitalized spellings are separate labels stacked on one
                // assignment. Removing either label sends that spelling to the default assert.
                case "delete": // old code doesn't use caps
                case "Delete": ent = Entity.Delete; break;

                case "Cancel": ent = Entity.Cancel; break;

                case "delete_all": // old code doesn't use caps
                case "DeleteAll": ent = Entity.DeleteAll; break;

                case "extra_menu": // old code doesn't use caps
                case "ExtraMenu": ent = Entity.ExtraMenu; break;

                case "hamburger": // old code doesn't use caps
                case "Hamburger": ent = Entity.Hamburger; break;

                // "sync" is matched only in lowercase; "Sync" would reach the default case.
                case "sync": ent = Entity.Sync; break;
                case "EditReq": ent = Entity.EditReq; break;


                case "escape": // old code doesn't use caps
                case "Escape": // old code doesn't use caps
                case "ButtonEscape": ent = Entity.But_Escape; break;

                case "home": // old code doesn't use caps
                case "Home": ent = Entity.Home; break;

                case "save": // old code doesn't use caps
                case "Save": ent = Entity.Save; break;

                // "edit" yields Entity.Edit only. The "EditMenu"/"edit_menu" pair below yields a
                // different entity, Entity.EditMenu.
                case "edit": // old code
                    ent = Entity.Edit; break;

                case "EditMenu": // diff from edit
                case "edit_menu":
                    ent = Entity.EditMenu; break;

                case "DupLine": ent = Entity.DupLine; break;
                case "clipboard": ent = Entity.Clipboard; break;
                case "clipboard_2_plus": ent = Entity.Clipboard2plus; break;

                case "mouse": // old code
                case "Mouse": ent = Entity.Mouse; break;


                case "Del": // old code
                case "del": ent = Entity.Del; break;

                case "Undo": ent = Entity.Undo; break;
                case "Redo": ent = Entity.Redo; break;

                case "pan": // old code
                case "Pan": ent = Entity.Pan; break;

                case "Scroll": ent = Entity.Scroll; break;
                case "Scroll_Horz": // old code
                case "ScrollHorz": ent = Entity.ScrollHorz; break;


                case "MultiSel": // old code
                case "multi_sel": // old code
                    ent = Entity.MultiSel; break;

                case "Waiting": ent = Entity.Waiting; break;


                case "file_version_history": ent = Entity.FileVersions; break;

                case "Palm": ent = Entity.Palm; break;

                case "Shift": // old code
                case "shift": // old code
                    ent = Entity.Shift;    break;

                case "QuitApp": ent = Entity.QuitApp;    break;

                case "Signin": ent = Entity.Signin; break;
                case "Signout": ent = Entity.Signout; break;

                case "File": ent = Entity.File;    break;

                case "SaveLg": ent = Entity.SaveLg;    break;

                case "Restore": ent = Entity.Restore;    break;
                case "ReadOnly": ent = Entity.ReadOnly;    break;
                case "Editable": ent = Entity.Editable;    break;

                case "ChatLg": ent = Entity.ChatLg; break;

                case "Factor": ent = Entity.Factor; break;
                case "Register": ent = Entity.Register; break;

                case "Tools": ent = Entity.Tools; break;

                case "Keyboard": ent = Entity.Keyboard; break;
                // "Keyboard" and "keyboard" are written as two full cases rather than stacked
                // labels; both return Entity.Keyboard.
                case "keyboard": ent = Entity.Keyboard; break;

                case "Settings": ent = Entity.Settings; break;

                case "Window": ent = Entity.Window; break;
                case "Cascade": ent = Entity.Cascade; break;
                case "Tile": ent = Entity.Tile; break;
                case "SideBySide": ent = Entity.SideBySide; break;

                case "System": ent = Entity.System; break;

                case "About": ent = Entity.About; break;

                case "DebugFile": ent = Entity.DebugFile; break;

                case "Reset": ent = Entity.Reset; break;

                // "EmptySpc" and the later "EmptySpace" both return Entity.EmptySpace.
                case "EmptySpc": ent = Entity.EmptySpace; break;

                case "PassEdit": ent = Entity.PassEdit; break;


                // "cancel" is handled here, apart from "Cancel" above, and both give
                // Entity.Cancel. Other pairs split across the switch in the same way are
                // "Reset"/"reset", "Help"/"help", "Restore"/"restore", "Trash"/"trash",
                // "Cascade"/"cascade" and "Tile"/"tile".
                case "cancel": // old code
                    ent = Entity.Cancel; break;

                case "play_editor": // old code
                    ent = Entity.PlayEditor; break;

                case "msgCld": ent = Entity.MsgCloud; break;

                case "msgCldDel": ent = Entity.MsgCloudDel; break;

                case "ZoomIn": // old local
                case "zoom_in": ent = Entity.ZoomIn; break;

                case "zoom_out": // old local
                case "ZoomOut": ent = Entity.ZoomOut; break;

                case "zoom_reset": // old local
                case "ZoomReset": ent = Entity.ZoomReset; break;

                case "User": ent = Entity.User; break;
                case "Subscription": ent = Entity.Subscription; break;

                case "Line": ent = Entity.Line; break;
                case "Circle": ent = Entity.Circle; break;
                case "UnitCircle": ent = Entity.UnitCircle; break;
                case "Rectangle": ent = Entity.Rectangle; break;
                case "Triangle_r": ent = Entity.Triangle_r; break;
                case "Triangle_eq": ent = Entity.Triangle_eq; break;
                // The label and the entity name differ here: "Triangle_adj" yields Entity.Tri_adj.
                case "Triangle_adj": ent = Entity.Tri_adj; break;
                case "Angle_adj": ent = Entity.Angle_adj; break;
                case "Equation": ent = Entity.Equation; break;
                case "Square": ent = Entity.Square; break;
                case "FreeDraw": ent = Entity.FreeDraw; break;

                case "Grid": ent = Entity.Grid; break;
                case "NumLine": ent = Entity.NumLine; break;

                case "Plus": // old local
                case "plus": ent = Entity.Plus; break;

                case "add": // old local
                case "Add": ent = Entity.Add; break;
                case "delete_item": ent = Entity.DeleteItem; break;

                case "reload": // old local
                case "Reload": ent = Entity.Reload; break;

                case "edit_1": ent = Entity.Edit1; break;

                case "arrow_left": ent = Entity.ArrowLeft; break;
                case "arrow_right": ent = Entity.ArrowRight; break;
                // "arrow_key_up" and the later "KeyUp" both yield Entity.KeyUp. The down, right
                // and left pairs work the same way.
                case "arrow_key_up": ent = Entity.KeyUp; break;
                case "arrow_key_down": ent = Entity.KeyDown; break;
                case "arrow_key_right": ent = Entity.KeyRight; break;
                case "arrow_key_left": ent = Entity.KeyLeft; break;

                case "par_add": ent = Entity.AddParens; break;
                case "par_delete": ent = Entity.DeleteParens; break;

                // The underscore and no-underscore spellings, and "color_clear" further down, all
                // resolve to Entity.Color_Outline.
                case "Color_Outline": ent = Entity.Color_Outline; break;
                case "ColorOutline": ent = Entity.Color_Outline; break;
                case "InsertRow": ent = Entity.InsertRow; break;
                case "InsertAbove": ent = Entity.InsertAbove; break;
                case "InsertBelow": ent = Entity.InsertBelow; break;
                case "InsertDrawing": ent = Entity.InsertDrawing; break;

                case "check": // old local
                    ent = Entity.Check;     break;

                // Together with "send_256" near the top, three names lead to Entity.But_Send.
                case "ButtonSend": // old media
                case "send":     ent = Entity.But_Send;     break;

                case "eye":     ent = Entity.Eye;     break;

                case "checkbox": ent = Entity.Checkbox; break;
                case "checkbox_filled": ent = Entity.CheckboxFilled; break;
                case "checkbox_empty": ent = Entity.CheckboxEmpty; break;


                case "Person":     ent = Entity.Person; break;

                // "contacts_256" yields Entity.SharePeople, the same entity as the "SharePeople"
                // label further down, while "Contacts" yields Entity.Contacts.
                case "contacts_256": // new sharing
                    ent = Entity.SharePeople;     break;
                case "Contacts":     ent = Entity.Contacts;     break;

                // These three names give Entity.Color_Highlight. "color_filled" further down gives
                // Entity.Color_Button instead.
                case "font_c": // old local
                case "Color_Button": // old local
                case "ColorHighlight":
                    ent = Entity.Color_Highlight; break;

                case "op_menu": ent = Entity.OpMenu; break;

                case "matrix_menu": // old local
                case "MatrixMenu":
                    ent = Entity.MatrixMenu; break;

                case "help": // old local
                    ent = Entity.Help; break;

                case "reset": // old local
                    ent = Entity.Reset; break;

                // Each numbered color name maps to the entity with the same suffix. RowColor and
                // CellColor run from 1 to 5, and FontColor runs from 1 to 4, with "FontColor_def"
                // handled later.
                case "RowColor_1": ent = Entity.RowColor_1; break;
                case "RowColor_2": ent = Entity.RowColor_2; break;
                case "RowColor_3": ent = Entity.RowColor_3; break;
                case "RowColor_4": ent = Entity.RowColor_4; break;
                case "RowColor_5": ent = Entity.RowColor_5; break;

                case "CellColor_1": ent = Entity.CellColor_1; break;
                case "CellColor_2": ent = Entity.CellColor_2; break;
                case "CellColor_3": ent = Entity.CellColor_3; break;
                case "CellColor_4": ent = Entity.CellColor_4; break;
                case "CellColor_5": ent = Entity.CellColor_5; break;

                case "FontColor_1": ent = Entity.FontColor_1; break;
                case "FontColor_2": ent = Entity.FontColor_2; break;
                case "FontColor_3": ent = Entity.FontColor_3; break;
                case "FontColor_4": ent = Entity.FontColor_4; break;

                case "B_icon_circle": ent = Entity.B_icon_circle; break;

                case "NewPage": // old code used something different
                    ent = Entity.NewPage;     break;

                case "DelPage": // old code used something different
                    ent = Entity.DelPage; break;

                case "DeleteItem": // old code used something different
                    ent = Entity.DeleteItem;     break;


                case "Space":     ent = Entity.Space;     break;
                case "EmptySpace":     ent = Entity.EmptySpace;     break;

                case "Disconnected":
                    ent = Entity.Disconnected;     break;

                case "CkBxUnCkd":     ent = Entity.ChkBoxUnChecked;     break;


                case "Help":     ent = Entity.Help;     break;


                case "DirWin":     ent = Entity.DirWin;     break;
                case "DirWin_Open":     ent = Entity.DirWin_Open;     break;
                case "DirWin_Cld":     ent = Entity.DirWin_Cld;     break;
                case "DirWin_CldOpen":     ent = Entity.DirWin_CldOpen;     break;


                case "Upload":     ent = Entity.Upload;     break;
                case "Trash":     ent = Entity.Trash;     break;


                case "enter":     ent = Entity.Enter;     break;
                case "backspace":     ent = Entity.BackSpace;     break;
                case "cascade":     ent = Entity.Cascade;     break;
                case "tile":     ent = Entity.Tile;     break;

                case "color_filled": // media code
                    ent = Entity.Color_Button;
                    break;

                case "Bug":     ent = Entity.Bug;     break;

                case "download":     ent = Entity.Download;     break;

                // "bracket_menu" resolves to Entity.BrackDelete, the same entity as the
                // "BrackDelete" label below.
                case "bracket_menu": ent = Entity.BrackDelete; break;

                case "bracket_bot": // old local uses lower case
                case "BrackBot":
                    ent = Entity.BrackBot;    break;

                case "bracket_top": // old local uses lower case
                case "BrackTop":
                    ent = Entity.BrackTop; break;


                case "BrackDelete": ent = Entity.BrackDelete; break;
                case "Ellipse": // old local uses lower case
                case "ellipse":
                    ent = Entity.Ellipse;     break;

                case "LineNote": // old local used rectangle_menu
                case "rectangle_menu":
                    ent = Entity.LineNote; break;
                case "LineNote_dashed": ent = Entity.LineNote_dashed; break;
                // The numeric suffix picks the arrow variant: "_1" gives LineNote_ArrowStart, "_2"
                // gives LineNote_ArrowEnd and "_12" gives LineNote_Arrows.
                case "LineNote_1": ent = Entity.LineNote_ArrowStart; break;
                case "LineNote_2": ent = Entity.LineNote_ArrowEnd; break;
                case "LineNote_12": ent = Entity.LineNote_Arrows; break;

                case "LineNote_1_dashed": ent = Entity.LineNote_1_dashed; break;
                case "LineNote_2_dashed": ent = Entity.LineNote_2_dashed; break;

                case "LineNote_menu": // old local menu pops up a dialog directly
                    ent = Entity.LineNote_menu;    break;
                case "RectangleNote": ent = Entity.RectangleNote;    break;
                case "RectangleMenu": ent = Entity.RectangleMenu;    break;



                case "color_clear":
                    ent = Entity.Color_Outline; break;

                case "RowColor_menu": // old local, menu pops up a dialog directly
                    ent = Entity.RowColor_menu;    break;
                case "CellColor_menu": // old local, menu pops up a dialog directly
                    ent = Entity.CellColor_menu;    break;
                case "FontColor_menu": // old local, menu pops up a dialog directly
                    ent = Entity.FontColor_menu;    break;


                case "HideShapes": ent = Entity.HideShapes; break;

                case "Hide": ent = Entity.Hide; break;


                case "EllipseLeader": ent = Entity.EllipseLeader; break;
                case "RectangleLeader": ent = Entity.RectangleLeader; break;
                case "BrackTopLeader": ent = Entity.BrackTopLeader; break;
                case "BrackBotLeader": ent = Entity.BrackBotLeader; break;


                case "tool_tip":    ent = Entity.ToolTipTgl;     break;

                case "hide_lines": ent = Entity.HideLines; break;


                case "camera":    ent = Entity.Camera;     break;

                // "list" returns Entity.ListReset.
                case "list":    ent = Entity.ListReset;     break;

                case "ctrl_r":    ent = Entity.Ctrl_R;     break;

                case "restore":    ent = Entity.Restore;     break;

                case "trash":    ent = Entity.Trash;     break;

                case "empty_trash": ent = Entity.EmptyTrash; break;



                case "deg":    ent = Entity.Deg_But;     break;
                case "rad":    ent = Entity.Rad_But;     break;

                case "KeyboardOff": ent = Entity.KeyboardOff; break;

                case "dir_back": ent = Entity.DirBack; break;

                case "home_folder": ent = Entity.HomeFolder; break;


                case "ShiftLock": ent = Entity.ShiftLock; break;

                case "Lock": ent = Entity.Lock; break;


                case "Dots_horz": ent = Entity.Dots_horz;    break;
                case "Dots_vert": ent = Entity.Dots_vert;    break;
                case "Dots_45": ent = Entity.Dots_45;    break;
                case "Dots_135": ent = Entity.Dots_135;    break;

                case "FontColor_def": ent = Entity.FontColor_def; break;

                case "KeyUp":    ent = Entity.KeyUp;    break;
                case "KeyDown":    ent = Entity.KeyDown;    break;
                case "KeyLeft":    ent = Entity.KeyLeft;    break;
                case "KeyRight":    ent = Entity.KeyRight;    break;

                case "Playback_Home": ent = Entity.Playback_Home; break;
                case "Playback_End": ent = Entity.Playback_End; break;

                case "SharePeople": ent = Entity.SharePeople; break;


                // "dir_win1_open" is another name for Entity.DirWin_Open, and "FileIcon" below
                // returns Entity.But_FileOpen.
                case "dir_win1_open": ent = Entity.DirWin_Open; break;

                case "FileIcon": ent = Entity.But_FileOpen; break;


                case "row_inc":    ent = Entity.RowInc;    break;
                case "row_dec":    ent = Entity.RowDec;    break;

                case "HideSections": ent = Entity.HideSections; break;

                case "HideNotes":
                    ent = Entity.HideNotes; break;

                case "LineNote_Arc": ent = Entity.LineNote_Arc; break;

                default:
                    // Any name not listed reaches this assertion, which puts the offending string
                    // in the message. ent is still null at this point.
                    MyDebug.DoAssert(false, Global.sprintf("Must handle all icon's here, got: '{0}'", icon_str));
                    break;
            }

            return ent;
        }
        public static void setShowPW_icon(string indent, bool showPW, MyControl_Button _myShowPWBut)
        {
            // When showPW is true the button gets Entity.EyeLine, otherwise Entity.Eye. Both go
            // through setButton_icon, so a null button is ignored.
            if (showPW)
                setButton_icon(indent, _myShowPWBut, Entity.EyeLine);
            else
                setButton_icon(indent, _myShowPWBut, Entity.Eye);
        }
        public static void setButton_icon(string indent, MyControl_Button but, ML.EntityPair ent)
        {
            // If but, its myVS or the child node is null, the chain stops and nothing changes.
            but?.myVS?.GetChild_myNode()?.setMyEntity(indent, ent);
            // Runs after the entity is set and sizes the single child node to the button's own myW
            // by myH. When but or myVS is null, the null-conditional also skips evaluating new
            // MySize(but.myW, but.myH), so but is not dereferenced there.
            but?.myVS?.SetChildSingleNodeSize(indent, new MySize(but.myW, but.myH) );
        }
        public static void setTxt_Icons_vert(string indent, object label_or_button, int _H, 
            string str1, ML.EntityPair ent1 = null,
            string str2 = null,  ML.EntityPair ent2 = null,
            string str3 = null,  MySize margins = null)
        {
            // Only a MyControl_Button is acted on. Any other object, including a label, leaves
            // button null, and every button?. call below is skipped, although the two nodes are
            // still built.
            MyControl_Button button = null;

            if (label_or_button is MyControl_Button)
                button = label_or_button as MyControl_Button;

            // The button's text is cleared before its stack is rebuilt.
            button?.setMyText(null);

            var stk = button?.getMyVS();


            // Clearing the list first means repeated calls replace the icon and text nodes rather
            // than adding to them.
            button?.getMyVS()?.ClearList(indent);
            // With a top-down stack, the ent1 node added first sits above the str2 node added
            // second.
            button?.getMyVS()?.SetOrientation(eStkDir.Vert_TopDown);

            string str = ML.mrow(ML.mo(ent1, ""), "");
            MyBase new_node = ML.MakeFromXml(indent, str);
            // The fixed height is half of _H using integer division. For example, _H = 45 gives
            // 22.
            new_node.Set_fixed_Height(indent, _H / 2);

            button?.getMyVS()?.myAddChild(indent, new_node);

            // The second row holds only the str2 text, built from its own ML.mrow.
            str = ML.mrow(ML.mo(str2, ""), "");
            new_node = ML.MakeFromXml(indent, str);
            button?.getMyVS()?.myAddChild(indent, new_node);

            // mx stays 2 on every platform. The vertical margin defaults to 4, Windows raises it
            // to 10, and iOS sets it to 4.
            int mx = 2;
            int my = 4;

            if (APP.isWin)
                my = 10;

            if (APP.isIOS)
                my = 4;

            // Margins are set only when both the button and its stack exist.
            if (button != null && button.getMyVS() != null)
            {
                button.getMyVS().myMargins = new MySize(mx, my);
                button.getMyVS().myInnerMargins = new MySize(mx, 0);
            }

            // The layout is recalculated last, after the children and margins are in place, so the
            // computed size reflects both.
            button?.getMyVS()?.CalcSizeLayout(indent, eDebug.Turn_Off);

        }
        public static void setTxt_Icons(string indent, object label_or_button,
            string str1, ML.EntityPair ent1 = null,
            string str2 = null, ML.EntityPair ent2 = null,
            string str3 = null, MySize margins = null)
        {
            // Pieces are appended in the fixed order str1, ent1, str2, ent2, str3. A string is
            // included only if APP.isValid accepts it, and an entity only when it is non-null. For
            // example, str1 = "Save" with ent1 = Entity.Save gives two ML.mo pieces with the text
            // first.
            string str = "";

            if (APP.isValid(str1))
                str += ML.mo(str1, "");

            if (ent1 != null)
                str += ML.mo(ent1, "");

            if (APP.isValid(str2))
                str += ML.mo(str2, "");

            if (ent2 != null)
                str += ML.mo(ent2, "");

            if (APP.isValid(str3))
                str += ML.mo(str3, "");

            // The whole sequence is wrapped once in ML.mrow, so a single node is parsed from it
            // below.
            str = ML.mrow(str, "");

            MyControl_Button button = null;
            MyControl_Label label = null;

            // A button is checked before a label. An object that is neither leaves both null, so
            // nothing below changes, although the string was already built.
            if (label_or_button is MyControl_Button)
                button = label_or_button as MyControl_Button;
            else if (label_or_button is MyControl_Label)
                label = label_or_button as MyControl_Label;

            // Clearing first means repeated calls replace the existing content rather than adding
            // to it.
            button?.getMyVS()?.ClearList(indent);
            label?.getMyVS()?.ClearList(indent);


            // Each target parses the string through its own ML.MakeFromXml call. Only the non-null
            // target's call runs, because ?. also skips evaluating the argument.
            button?.getMyVS()?.myAddChild(indent, ML.MakeFromXml(indent, str));
            label?.getMyVS()?.myAddChild(indent, ML.MakeFromXml(indent, str));

            int mx = 2;
            int my = 4;

            // Caller margins override both defaults, but the platform checks after them overwrite
            // the vertical value. For example, margins (5, 8) on Windows give mx = 5 and my = 2,
            // and on iOS my = 4. Only on other platforms does margins.H survive.
            if (margins != null)
            {
                mx = margins.W;
                my = margins.H;
            }

            if (APP.isWin)
                my = 2;

            if (APP.isIOS)
                my = 4;

            // The outer margins use both mx and my. The inner margins keep only the horizontal mx
            // and set the vertical part to 0.
            if (button != null && button.getMyVS() != null)
            {
                button.getMyVS().myMargins = new MySize(mx, my);
                button.getMyVS().myInnerMargins = new MySize(mx, 0);
            }

            if (label != null && label.getMyVS() != null)
            {
                label.getMyVS().myMargins = new MySize(mx, my);
                label.getMyVS().myInnerMargins = new MySize(mx, 0);
            }

            // The layout is recalculated after the margins are assigned, so it uses the new
            // values.
            button?.getMyVS()?.CalcSizeLayout(indent, eDebug.Turn_Off);
            label?.getMyVS()?.CalcSizeLayout(indent, eDebug.Turn_Off);
        }
        public static MyStack setTxt_Icons_MyStk(string indent,
            string str1, ML.EntityPair ent1 = null,
            string str2 = null, ML.EntityPair ent2 = null,
            string str3 = null, MySize margins = null)
        {
            // A fresh horizontal stack centered in both directions is built and returned to the
            // caller, instead of reusing a control's stack.
            MyStack new_stk = new MyStack(indent, "icons_entity", null, true,
                eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center);
            // The pieces are assembled with the same order and validity rules as in setTxt_Icons:
            // str1, ent1, str2, ent2, str3, skipping invalid strings and null entities.
            string str = "";

            if (APP.isValid(str1))
                str += ML.mo(str1, "");

            if (ent1 != null)
                str += ML.mo(ent1, "");

            if (APP.isValid(str2))
                str += ML.mo(str2, "");

            if (ent2 != null)
                str += ML.mo(ent2, "");

            if (APP.isValid(str3))
                str += ML.mo(str3, "");

            str = ML.mrow(str, "");
            // The combined ML.mrow string is parsed into a single node, which becomes the stack's
            // only child.
            MyBase new_node = ML.MakeFromXml(indent, str);

            new_stk.myAddChild(indent, new_node);

            // The margin rule matches setTxt_Icons, except that Windows sets the vertical margin
            // to 6. iOS still forces 4 and overrides margins.H.
            int mx = 2;
            int my = 4;

            if (margins != null)
            {
                mx = margins.W;
                my = margins.H;
            }

            if (APP.isWin)
                my = 6;

            if (APP.isIOS)
                my = 4;

            new_stk.myMargins = new MySize(mx, my);
            new_stk.myInnerMargins = new MySize(mx, 0);

            // MyView_Stk.calcSizeLoc_withTempVS computes size and location after the margins are
            // assigned, so the returned stack already carries the result.
            MyView_Stk.calcSizeLoc_withTempVS(indent, new_stk);

            return new_stk;
        }
        public static void setButton_icon(string indent, MyDiagButton but, ML.EntityPair ent)
        {
            // Unlike the MyControl_Button overload, this one has no null guards and sets no size,
            // so but and its child node must be non-null.
            but.GetChild_myNode().setMyEntity(indent, ent);
        }
        #endregion
        //---------------------------------------------------

        //---------------------------------------------------
        #region // Form Layout Stuff
        public static MyStack makeStackforIcon(string indent, ML.EntityPair icon)
        {
            // A null icon yields null rather than an empty stack.
            if (icon == null)
                return null;

            // The icon entity goes through ML.mo with stretch_h as the second argument before
            // being wrapped in MyXml.
            MyXml icon_xml = new MyXml(ML.mo(icon, stretch_h));

            // A MyTextField named "form_icon" is built with a centered horizontal layout and
            // returned through the MyStack return type.
            MyTextField stk_icon = new MyTextField(indent, 
                "form_icon", icon_xml, null, true, null,
                eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center );

            // The field is marked as stretched horizontally after construction.
            stk_icon.setIsStretched_h();

            return stk_icon;
        }
        public static MyStack makeStackforSpace(string indent)
        {
            // The result has two levels: an outer MyStack "Stk_space_" with one MyTextField
            // "space" child that holds Entity.Space.
            MyStack stk_space = new MyStack(indent, "Stk_space_", 
                null, true, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center);

            // Entity.Space goes through ML.mo with match, then through two nested ML.mrow calls
            // that are each given right.
            string mathml = ML.mrow(ML.mrow(ML.mo(Entity.Space, match), right), right);

            MyXml icon_xml = new MyXml(mathml);

            stk_space.myAddChild(indent, new MyTextField(indent, 
                "space", icon_xml, null, true, null,
                eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center));

            return stk_space;
        }
        public static MyStack makeStackfromString(string indent, string str, 
            eHorzAlign horz = eHorzAlign.Left)
        {
            // Both variables are declared outside the try so the catch block can print the markup.
            // mathml is still null if the failure happens before it is assigned, and the ?. avoids
            // dereferencing it.
            MyXml mathml = null;
            MyTextField stk_txt = null;

            try
            {
                // There are three branches: Right, Center, and a final branch for everything else.
                // Each branch replaces an empty str with a single space, but a null str is not
                // replaced.
                if (horz == eHorzAlign.Right)
                {
                    if (str == "")
                        str = " ";

                    // In the right branch, match is passed to ML.mstring and right to ML.mrow.
                    mathml = new MyXml(ML.mrow(ML.mstring(str, match), right));

                    stk_txt = new MyTextField(indent,
                        "txt", mathml, null, true, null);

                    // The right and left branches take their outer margins from
                    // SysConst.kDef_Mrg_Msg_X and kDef_Mrg_Msg_Y and set the inner margins to 0.
                    stk_txt.myMargins = new MySize(SysConst.kDef_Mrg_Msg_X, SysConst.kDef_Mrg_Msg_Y);
                    stk_txt.myInnerMargins = new MySize(0, 0);
                    stk_txt.myHorzAlign = eHorzAlign.Right;
                    stk_txt.myVertAlign = eVertAlign.Center;

                    // The inner node gets the same horizontal alignment as the field. The null
                    // check allows a field without a child node.
                    var child = stk_txt.GetChild_myNode();
                    if (child != null)
                        child.myHorzAlign = eHorzAlign.Right;

                    // Only the right branch docks the field to the right.
                    stk_txt.setDocked_Right();
                }
                else if (horz == eHorzAlign.Center)
                {

                    // The center branch sets no margins and no docking, so the field keeps
                    // whatever the MyTextField constructor set.
                    if (str == "")
                        str = " ";

                    mathml = new MyXml(ML.mrow(ML.mstring(str, match), center));

                    stk_txt = new MyTextField(indent,
                        "txt", mathml, null, true, null);

                    stk_txt.myHorzAlign = eHorzAlign.Center;
                    stk_txt.myVertAlign = eVertAlign.Center;

                    var child = stk_txt.GetChild_myNode();
                    if (child != null)
                        child.myHorzAlign = eHorzAlign.Center;
                }
                else 
                {
                    // Any alignment other than Right or Center, including the default Left, ends
                    // up in this branch.
                    if (str == "")
                        str = " ";

                    // In this branch match + left is passed as ML.mstring's second argument, and
                    // left is passed to ML.mrow.
                    mathml = new MyXml(ML.mrow(ML.mstring(str, match + left), left));

                    stk_txt = new MyTextField(indent,
                        "txt", mathml, null, true, null);

                    stk_txt.myMargins = new MySize(SysConst.kDef_Mrg_Msg_X, SysConst.kDef_Mrg_Msg_Y);
                    stk_txt.myInnerMargins = new MySize(0, 0);
                    stk_txt.myHorzAlign = eHorzAlign.Left;
                    stk_txt.myVertAlign = eVertAlign.Center;

                    var child = stk_txt.GetChild_myNode();
                    if (child != null)
                        child.myHorzAlign = eHorzAlign.Left;
                }
            }
            catch (Exception e)
            {
                // On any exception, the markup built so far is printed and the exception is dumped
                // without an assertion. The method then returns null, so callers must handle a
                // null stack.
                MyDebug.DPrint_Output(Global.sprintf("{0}  xml: '{1}'", indent, mathml?.ToString()));
                Global.DumpException_no_Assert(e, indent);
                stk_txt = null;
            }

            return stk_txt;
        }
        public static bool CheckHoverTime(string indent, Object control, MyPoint lastHoverPt, int delta_ms)
        {

            // The result starts false and is set to true only in the tooltip-shown branch, or when
            // BM_doMouseHoverTimer returns true.
            bool hoverTimer_active = false;

            // A null control stops the hover through APP.Forms_MouseHover_Stop and returns false.
            if (control == null)
            {
                if (APP.Debug_Hover)
                    MyDebug.DPrint(Global.sprintf("{0} control is null",
                        indent),
                        false, "CheckHoverTime");
                APP.Forms_MouseHover_Stop(indent);
                return hoverTimer_active;
            }

            // A control that is not a MyControl_BitMap only logs when Debug_Hover is set and
            // returns false. Unlike the null case, the hover is not stopped.
            if (control is MyControl_BitMap == false)
            {
                if (APP.Debug_Hover)
                    MyDebug.DPrint(Global.sprintf("{0}{1}  (control is not a MyControl_BitMap)  ",
                        indent, Dynamics.NamedPtr(control)),
                        false, "CheckHoverTime");
            }
            else
            {
                MyForms.MyControl_BitMap c = (MyForms.MyControl_BitMap)control;

                // When tooltips are disabled in Form_Settings, the bitmap branch does nothing and
                // returns false.
                if (Form_Settings.isCkd_DisableToolTips == false)
                {
                    if (APP.Debug_Hover)
                        MyDebug.DPrint(Global.sprintf("{0}{1}  lastHoverPt {2}     {3}              delta_ms: {4}",
                            indent, Dynamics.NamedPtr(control), lastHoverPt.ToString(), c.myToolTip, delta_ms),
                            false, "CheckHoverTime");



                    // myToolTipIsOn and leave_myToolTipIsOn are flags shared across the class.
                    // This branch runs only while a tip is shown and the leave flag is clear.
                    if (myToolTipIsOn && !leave_myToolTipIsOn)
                    {
                        if (APP.Debug_Hover)
                            MyDebug.DPrint(Global.sprintf("{0}{1}  myToolTipsIsOn   delta_ms {2}",
                            indent, c.NamedPtr, delta_ms),
                            false, "CheckHoverTime");

                        //a tool tip has shown up
                        if (delta_ms > APP.HoverTime_ms)
                        {
                            if (APP.Debug_Hover)
                                MyDebug.DPrint(Global.sprintf("{0}{1}  Tip is on for 2 seconds, turn off    '{2}'",
                                            indent, c.NamedPtr, c.myToolTip),
                                            false, "CheckHoverTime");

                            // Once delta_ms is strictly greater than APP.HoverTime_ms, tooltips
                            // are turned off on all forms and the hover is stopped. A delta equal
                            // to the limit waits for the next check.
                            TurnDiags_Off_allForms(indent, "CheckHoverTime");
                            APP.Forms_MouseHover_Stop(indent);

                        }
                        // true is returned whenever a tip is shown, including on the call that has
                        // just turned it off and stopped the hover.
                        hoverTimer_active = true;
                    }
                    else if (delta_ms > 1000)
                    {
                        if (APP.Debug_Hover)
                            MyDebug.DPrint(Global.sprintf("{0}{1}  lastHoverPt {2}     {3}              delta_ms: {4}",
                                        indent, Dynamics.NamedPtr(control), lastHoverPt.ToString(), c.myToolTip, delta_ms),
                                        false, "CheckHoverTime");

                        // With no tip shown, delta_ms must be strictly greater than 1000. A delta
                        // of 1001 reaches BM_doMouseHoverTimer, and its bool result becomes the
                        // return value. Exactly 1000 falls to the "delta too small" branch below
                        // and returns false.
                        if (c.BM_doMouseHoverTimer(indent, lastHoverPt, delta_ms))
                            hoverTimer_active = true;
                    }
                    else
                    {
                        if (APP.Debug_Hover)
                            MyDebug.DPrint(Global.sprintf("{0}      delta too small:  {1}",
                                indent, c.NamedPtr), false, "CheckHoverTime");
                    }
                }
            }

            return hoverTimer_active;
        }
        public static bool SetCloudFailedMessage(string indent, string msg1, string msg2 = "", string msg3 = "")
        {
            // If getTopInstance returns null, the messages are not passed anywhere.
            var form = MyForms.getTopInstance(indent);

            if (form != null)
            {
                // Only a Form_Signin or a Form_Home receives the three messages; any other top
                // form drops them. The two checks are separate ifs, not an else chain.
                if (form is Form_Signin)
                    (form as Form_Signin).addMessage(indent, msg1, msg2, msg3);

                if (form is Form_Home)
                    (form as Form_Home).addMessage(indent, msg1, msg2, msg3);
            }

            // Returns true whether or not any form received the messages.
            return true;
        }
        public static bool isFormDialogOpen()
        {
            bool ret = false;

            return ret;
        }
        #endregion
        //---------------------------------------------------

    }
}
