/*
 * Declares the named entity pairs the markup refers to and, once, indexes them into a by-name and
 * a by-code-point dictionary. Each pair comes from one of three builders (character, icon,
 * colour). init_Entity collects every public static EntityPair field by reflection and then
 * appends the private kExtra array, so a new public field joins both look-ups with no other
 * registration. byName and byUCode stay null until init_Entity has run, so callers must run it
 * before any look-up. Keys are the strings given to the builders, not the field names, and several
 * entries often share one code point, of which byUCode keeps only one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DebugStuff;

namespace EqE_App
{
    /// <summary>
    /// The entity table: every character, operator, key and button icon the markup names as
    /// "@@name;". Characters carry their Unicode text; icons (keys, buttons, menus) are drawn from
    /// the Unicode symbol nearest their meaning; colour entities are a square with their colour.
    /// </summary>
    public static partial class Entity
    {
        /// <summary>
        /// Builds a character entry from a name and its text only, with no icon flag and no colour;
        /// such entries sort ahead of icons in init_Entity and so take a shared code point. The
        /// name argument, not the C# field name, becomes the key in byName.
        /// </summary>
        static ML.EntityPair ch_(string name, string ucode) { return new ML.EntityPair(name, ucode); }
        /// <summary>
        /// Builds an icon entry by passing true as the third argument; icons sort after characters,
        /// so an icon whose ucode equals a character's never answers for that code point, e.g.
        /// AddSm and plus both hold "+", and byUCode["+"] is plus.
        /// </summary>
        static ML.EntityPair ic_(string name, string ucode) { return new ML.EntityPair(name, ucode, true); }
        /// <summary>
        /// Builds a colour entry: an icon whose glyph string is the same for every colour, carrying
        /// a MyColor with alpha fixed at 255, fully opaque. Since all col_ entries and
        /// But_FilledBox share that one ucode, byUCode can keep only one of them, so a colour must
        /// be found by name, e.g. byName["Color_Orange"] yields the pair with (255, 140, 0, 255).
        /// </summary>
        static ML.EntityPair col_(string name, int r, int g, int b) { return new ML.EntityPair(name, "\u25A0", true, new MyColor(r, g, b, 255)); }

        /// <summary>
        /// Each capital letter has a character field whose name and text are both the letter, plus
        /// an _icon field with a code point of its own; so byName["A"] and byUCode["A"] return this
        /// same pair.
        /// </summary>
        public static readonly ML.EntityPair A = ch_("A", "A");
        public static readonly ML.EntityPair A_icon = ic_("A_icon", "\u24B6");
        public static readonly ML.EntityPair About = ic_("About", "\u2139");
        /// <summary>
        /// Add and Append (at 178) pass the same ucode; both are icons, so byUCode keeps whichever
        /// of the two reflection lists first, while byName still finds each.
        /// </summary>
        public static readonly ML.EntityPair Add = ic_("Add", "\u2295");
        /// <summary>
        /// A multi-character ucode is stored whole: byUCode is keyed by the entire string, here
        /// three chars, so a look-up by any single char of it does not reach this entry.
        /// </summary>
        public static readonly ML.EntityPair AddBars = ic_("AddBars", "|\u25A1|");
        public static readonly ML.EntityPair AddBraces = ic_("AddBraces", "{\u25A1}");
        public static readonly ML.EntityPair AddBrackets = ic_("AddBrackets", "[\u25A1]");
        public static readonly ML.EntityPair AddParens = ic_("AddParens", "(\u25A1)");
        public static readonly ML.EntityPair AddParensMatrix = ic_("AddParensMatrix", "(\u229E)");
        /// <summary>
        /// "+" is also the text of RowInc and of the character plus at 639; plus sorts first as a
        /// character, so byUCode["+"] is plus and neither icon answers for it.
        /// </summary>
        public static readonly ML.EntityPair AddSm = ic_("AddSm", "+");
        /// <summary>
        /// Shares its ucode with the kExtra character angle; although kExtra is appended after all
        /// fields, characters sort before icons, so byUCode returns angle, not Angle_adj.
        /// </summary>
        public static readonly ML.EntityPair Angle_adj = ic_("Angle_adj", "\u2220");
        public static readonly ML.EntityPair Append = ic_("Append", "\u2295");
        public static readonly ML.EntityPair Arc = ic_("Arc", "\u25E0");
        public static readonly ML.EntityPair ArcCircle = ic_("ArcCircle", "\u25D4");
        public static readonly ML.EntityPair ArrowLeft = ic_("ArrowLeft", "\u25C0");
        public static readonly ML.EntityPair ArrowRight = ic_("ArrowRight", "\u25B6");
        public static readonly ML.EntityPair ArrowTriDown = ic_("ArrowTriDown", "\u25BC");
        public static readonly ML.EntityPair ArrowTriLeft = ic_("ArrowTriLeft", "\u25C0");
        public static readonly ML.EntityPair ArrowTriRight = ic_("ArrowTriRight", "\u25B6");
        public static readonly ML.EntityPair ArrowTriUp = ic_("ArrowTriUp", "\u25B2");
        /// <summary>
        /// Axis_X and Axis_Y reuse the plain letters "x" and "y"; the character fields x and y at
        /// 667 and 668 sort ahead, so byUCode["x"] is x and these icons are reachable only by name.
        /// </summary>
        public static readonly ML.EntityPair Axis_X = ic_("Axis_X", "x");
        public static readonly ML.EntityPair Axis_Y = ic_("Axis_Y", "y");
        public static readonly ML.EntityPair B = ch_("B", "B");
        /// <summary>
        /// B_icon and B_icon_circle pass the identical ucode, so byName holds both but byUCode
        /// keeps just one of them, decided by reflection order since both are icons.
        /// </summary>
        public static readonly ML.EntityPair B_icon = ic_("B_icon", "\u24B7");
        public static readonly ML.EntityPair B_icon_circle = ic_("B_icon_circle", "\u24B7");
        public static readonly ML.EntityPair BackSpace = ic_("BackSpace", "\u232B");
        public static readonly ML.EntityPair BrackBot = ic_("BrackBot", "\u23B5");
        public static readonly ML.EntityPair BrackBotLeader = ic_("BrackBotLeader", "\u23B5\u2026");
        public static readonly ML.EntityPair BrackDelete = ic_("BrackDelete", "\u23B4\u2716");
        public static readonly ML.EntityPair BrackTop = ic_("BrackTop", "\u23B4");
        public static readonly ML.EntityPair BrackTopLeader = ic_("BrackTopLeader", "\u23B4\u2026");
        /// <summary>
        /// A code point above the basic plane, written with \U, is a two-char UTF-16 string;
        /// byUCode stores the pair as one key, so a look-up must pass both chars, a single
        /// surrogate finds nothing.
        /// </summary>
        public static readonly ML.EntityPair Brush = ic_("Brush", "\U0001F58C");
        public static readonly ML.EntityPair Bug = ic_("Bug", "\U0001F41E");
        public static readonly ML.EntityPair But_Attach = ic_("But_Attach", "\U0001F4CE");
        public static readonly ML.EntityPair But_Back = ic_("But_Back", "\u2B05");
        public static readonly ML.EntityPair But_Clear = ic_("But_Clear", "\u2327");
        public static readonly ML.EntityPair But_Dir = ic_("But_Dir", "\U0001F4C1");
        public static readonly ML.EntityPair But_Editor = ic_("But_Editor", "\u270E");
        public static readonly ML.EntityPair But_EmptyBox = ic_("But_EmptyBox", "\u2610");
        public static readonly ML.EntityPair But_Escape = ic_("But_Escape", "\u238B");
        public static readonly ML.EntityPair But_File = ic_("But_File", "\U0001F5CB");
        /// <summary>
        /// The markup name here is "file_copy_256", not the field name; byName has no
        /// "But_FileCopy" key, so markup and look-ups must use the string passed to ic_.
        /// </summary>
        public static readonly ML.EntityPair But_FileCopy = ic_("file_copy_256", "\u2398");
        public static readonly ML.EntityPair But_FileCut = ic_("But_FileCut", "\u2702");
        public static readonly ML.EntityPair But_FileDelete = ic_("But_FileDelete", "\U0001F5D1");
        public static readonly ML.EntityPair But_FileExport = ic_("But_FileExport", "\u2934");
        public static readonly ML.EntityPair But_FileImport = ic_("But_FileImport", "\u2935");
        public static readonly ML.EntityPair But_FileNew = ic_("But_FileNew", "\U0001F5C5");
        public static readonly ML.EntityPair But_FileNewDir = ic_("But_FileNewDir", "\U0001F5C0");
        public static readonly ML.EntityPair But_FileOpen = ic_("But_FileOpen", "\U0001F4C2");
        /// <summary>
        /// Looked up by "file_paste_256", not by the field name; it also shares its ucode with
        /// Clipboard and Clipboard2plus, so byUCode keeps only one of those three icons.
        /// </summary>
        public static readonly ML.EntityPair But_FilePaste = ic_("file_paste_256", "\U0001F4CB");
        public static readonly ML.EntityPair But_FileRename = ic_("But_FileRename", "\u270E");
        public static readonly ML.EntityPair But_FilledBox = ic_("But_FilledBox", "\u25A0");
        /// <summary>
        /// Keyed as "group" in byName; the same ucode is used by Contacts, Contacts_lg and
        /// SharePeople, all icons, so only one of the four answers in byUCode.
        /// </summary>
        public static readonly ML.EntityPair But_Group = ic_("group", "\U0001F465");
        public static readonly ML.EntityPair But_Next = ic_("But_Next", "\u27A1");
        public static readonly ML.EntityPair But_Pdf = ic_("But_Pdf", "\U0001F5CE");
        public static readonly ML.EntityPair But_Search = ic_("But_Search", "\U0001F50D");
        public static readonly ML.EntityPair But_Send = ic_("But_Send", "\u27A4");
        public static readonly ML.EntityPair C = ch_("C", "C");
        public static readonly ML.EntityPair C_icon = ic_("C_icon", "\u24B8");
        public static readonly ML.EntityPair Calculator = ic_("Calculator", "\U0001F5A9");
        public static readonly ML.EntityPair Camera = ic_("Camera", "\U0001F4F7");
        public static readonly ML.EntityPair Cancel = ic_("Cancel", "\u2717");
        public static readonly ML.EntityPair Cascade = ic_("Cascade", "\u29C9");
        /// <summary>
        /// The CellColor, FontColor and RowColor icons are made by ic_ without a colour, so unlike
        /// col_ entries they carry no MyColor; within each family every member has the same ucode
        /// and is told apart only by name.
        /// </summary>
        public static readonly ML.EntityPair CellColor_1 = ic_("CellColor_1", "\u25A3");
        public static readonly ML.EntityPair CellColor_2 = ic_("CellColor_2", "\u25A3");
        public static readonly ML.EntityPair CellColor_3 = ic_("CellColor_3", "\u25A3");
        public static readonly ML.EntityPair CellColor_4 = ic_("CellColor_4", "\u25A3");
        public static readonly ML.EntityPair CellColor_5 = ic_("CellColor_5", "\u25A3");
        public static readonly ML.EntityPair CellColor_menu = ic_("CellColor_menu", "\u25A3");
        public static readonly ML.EntityPair ChatLg = ic_("ChatLg", "\U0001F4AC");
        public static readonly ML.EntityPair Check = ic_("Check", "\u2713");
        public static readonly ML.EntityPair Checkbox = ic_("Checkbox", "\u2610");
        public static readonly ML.EntityPair CheckboxEmpty = ic_("CheckboxEmpty", "\u2610");
        public static readonly ML.EntityPair CheckboxEmpty_rnd = ic_("CheckboxEmpty_rnd", "\u25CB");
        public static readonly ML.EntityPair CheckboxFilled = ic_("CheckboxFilled", "\u2611");
        public static readonly ML.EntityPair CheckboxFilled_lg = ic_("CheckboxFilled_lg", "\u2611");
        public static readonly ML.EntityPair CheckboxFilled_rnd = ic_("CheckboxFilled_rnd", "\u25C9");
        public static readonly ML.EntityPair ChkBoxChecked = ic_("ChkBoxChecked", "\u2611");
        public static readonly ML.EntityPair ChkBoxUnChecked = ic_("ChkBoxUnChecked", "\u2610");
        public static readonly ML.EntityPair Circle = ic_("Circle", "\u25CB");
        public static readonly ML.EntityPair Clipboard = ic_("Clipboard", "\U0001F4CB");
        public static readonly ML.EntityPair Clipboard2plus = ic_("Clipboard2plus", "\U0001F4CB");
        public static readonly ML.EntityPair Close = ic_("Close", "\u2715");
        public static readonly ML.EntityPair CloseSm = ic_("CloseSm", "\u2A2F");
        public static readonly ML.EntityPair Cmd_R = ic_("Cmd_R", "\u2318");
        public static readonly ML.EntityPair Cmt = ic_("Cmt", "\U0001F4AC");
        public static readonly ML.EntityPair CmtAbove = ic_("CmtAbove", "\U0001F4AC");
        /// <summary>
        /// Black passes (0, 0, 0) and gets alpha 255 from col_; like every colour entry its glyph
        /// is the shared square, so only its name distinguishes it from Color_Red (220, 20, 20) or
        /// the others.
        /// </summary>
        public static readonly ML.EntityPair Color_Black = col_("Color_Black", 0, 0, 0);
        public static readonly ML.EntityPair Color_Button = col_("Color_Button", 200, 200, 200);
        public static readonly ML.EntityPair Color_DarkBlue = col_("Color_DarkBlue", 0, 0, 139);
        public static readonly ML.EntityPair Color_DarkGreen = col_("Color_DarkGreen", 0, 100, 0);
        /// <summary>
        /// Keyed as "ColorHighlight", without the underscore the field name has;
        /// byName["Color_Highlight"] finds nothing.
        /// </summary>
        public static readonly ML.EntityPair Color_Highlight = col_("ColorHighlight", 255, 255, 0);
        public static readonly ML.EntityPair Color_Orange = col_("Color_Orange", 255, 140, 0);
        public static readonly ML.EntityPair Color_Outline = col_("Color_Outline", 128, 128, 128);
        public static readonly ML.EntityPair Color_Purple = col_("Color_Purple", 128, 0, 128);
        public static readonly ML.EntityPair Color_Red = col_("Color_Red", 220, 20, 20);
        public static readonly ML.EntityPair Color_Yellow = col_("Color_Yellow", 230, 200, 0);
        public static readonly ML.EntityPair Contacts = ic_("Contacts", "\U0001F465");
        public static readonly ML.EntityPair Contacts_lg = ic_("Contacts_lg", "\U0001F465");
        public static readonly ML.EntityPair CopyPage = ic_("CopyPage", "\u2398");
        /// <summary>
        /// Function names such as "cos", "cosh", "sin", "sinh" and "lim" are plain text icons;
        /// their byUCode key is the whole word, so "c" alone maps to the character c at 599
        /// instead.
        /// </summary>
        public static readonly ML.EntityPair Cos = ic_("Cos", "cos");
        public static readonly ML.EntityPair Cosh = ic_("Cosh", "cosh");
        public static readonly ML.EntityPair Ctrl_R = ic_("Ctrl_R", "\u2303");
        public static readonly ML.EntityPair Cursor = ic_("Cursor", "\u2336");
        public static readonly ML.EntityPair CursorOff = ic_("CursorOff", "\u2336");
        public static readonly ML.EntityPair D = ch_("D", "D");
        public static readonly ML.EntityPair D_icon = ic_("D_icon", "\u24B9");
        public static readonly ML.EntityPair DebugFile = ic_("DebugFile", "\U0001F41E");
        /// <summary>
        /// Made with ch_, so it competes with the kExtra character deg for the same ucode; both are
        /// characters and fields come before kExtra in the list, so byUCode returns Deg_But and deg
        /// is found only by name.
        /// </summary>
        public static readonly ML.EntityPair Deg_But = ch_("Deg_But", "\u00B0");
        public static readonly ML.EntityPair Del = ic_("Del", "\u2326");
        public static readonly ML.EntityPair DelPage = ic_("DelPage", "\U0001F5D1");
        public static readonly ML.EntityPair Delete = ic_("Delete", "\u2326");
        public static readonly ML.EntityPair DeleteAll = ic_("DeleteAll", "\u2327");
        public static readonly ML.EntityPair DeleteItem = ic_("DeleteItem", "\u2716");
        public static readonly ML.EntityPair DeleteParens = ic_("DeleteParens", "(\u2716)");
        public static readonly ML.EntityPair DirBack = ic_("DirBack", "\u2B11");
        public static readonly ML.EntityPair DirWin = ic_("DirWin", "\U0001F4C1");
        public static readonly ML.EntityPair DirWin_Cld = ic_("DirWin_Cld", "\u2601");
        public static readonly ML.EntityPair DirWin_CldOpen = ic_("DirWin_CldOpen", "\u2601");
        public static readonly ML.EntityPair DirWin_Cld_lg = ic_("DirWin_Cld_lg", "\u2601");
        public static readonly ML.EntityPair DirWin_Open = ic_("DirWin_Open", "\U0001F4C2");
        public static readonly ML.EntityPair DirWin_ShCldOpen = ic_("DirWin_ShCldOpen", "\u2601");
        public static readonly ML.EntityPair Disconnected = ic_("Disconnected", "\u26A0");
        public static readonly ML.EntityPair Dots_135 = ch_("Dots_135", "\u22F1");
        public static readonly ML.EntityPair Dots_45 = ch_("Dots_45", "\u22F0");
        public static readonly ML.EntityPair Dots_horz = ch_("Dots_horz", "\u22EF");
        public static readonly ML.EntityPair Dots_vert = ch_("Dots_vert", "\u22EE");
        public static readonly ML.EntityPair DoubleDownarrow = ch_("DoubleDownarrow", "\u21D3");
        public static readonly ML.EntityPair DoubleLeftArrow = ch_("DoubleLeftArrow", "\u21D0");
        /// <summary>
        /// The kExtra characters hArr and rArr repeat the ucodes of this field and of
        /// DoubleRightarrow; the fields are added first, so these two fields answer in byUCode.
        /// </summary>
        public static readonly ML.EntityPair DoubleLeftRightArrow = ch_("DoubleLeftRightArrow", "\u21D4");
        public static readonly ML.EntityPair DoubleRightarrow = ch_("DoubleRightarrow", "\u21D2");
        public static readonly ML.EntityPair DoubleUpDownArrow = ch_("DoubleUpDownArrow", "\u21D5");
        public static readonly ML.EntityPair DoubleUparrow = ch_("DoubleUparrow", "\u21D1");
        /// <summary>
        /// KeyDown at 387 is an icon with this same ucode; DownArrow is a character and takes it in
        /// byUCode.
        /// </summary>
        public static readonly ML.EntityPair DownArrow = ch_("DownArrow", "\u2193");
        /// <summary>
        /// InsertBelow and InsertRow, both icons, reuse this character's ucode, so byUCode returns
        /// DownArrowBar; UpArrowBar at 559 wins against InsertAbove the same way.
        /// </summary>
        public static readonly ML.EntityPair DownArrowBar = ch_("DownArrowBar", "\u2913");
        public static readonly ML.EntityPair DownArrowBox = ic_("DownArrowBox", "\u2B07");
        public static readonly ML.EntityPair Download = ic_("Download", "\u2B73");
        public static readonly ML.EntityPair Drw = ic_("Drw", "\u2710");
        public static readonly ML.EntityPair DupLine = ic_("DupLine", "\u29C9");
        public static readonly ML.EntityPair DupLine_Mac = ic_("DupLine_Mac", "\u29C9");
        public static readonly ML.EntityPair E = ch_("E", "E");
        public static readonly ML.EntityPair E_icon = ic_("E_icon", "\u24BA");
        /// <summary>
        /// Keyed as lower-case "edit"; since byName compares case-sensitively, byName["Edit"] finds
        /// nothing, and the icon also shares its ucode with But_Editor, But_FileRename, Editable,
        /// Pencil and Pencil_1.
        /// </summary>
        public static readonly ML.EntityPair Edit = ic_("edit", "\u270E");
        public static readonly ML.EntityPair Edit1 = ic_("Edit1", "\u270F");
        public static readonly ML.EntityPair EditMenu = ic_("EditMenu", "\u2630");
        public static readonly ML.EntityPair EditOff = ic_("EditOff", "\U0001F50F");
        public static readonly ML.EntityPair EditOff_lg = ic_("EditOff_lg", "\U0001F50F");
        public static readonly ML.EntityPair EditReq = ic_("EditReq", "\u270D");
        public static readonly ML.EntityPair EditReq_lg = ic_("EditReq_lg", "\u270D");
        public static readonly ML.EntityPair Editable = ic_("Editable", "\u270E");
        public static readonly ML.EntityPair Ellipse = ic_("Ellipse", "\u2B2D");
        public static readonly ML.EntityPair EllipseLeader = ic_("EllipseLeader", "\u2B2D\u2026");
        public static readonly ML.EntityPair Ellipse_1 = ic_("Ellipse_1", "\u2B2D");
        public static readonly ML.EntityPair EmptyBox = ch_("EmptyBox", "\u2B1A");
        /// <summary>
        /// Its text is non-empty, so init_Entity indexes it by code point too; the same holds for
        /// InvisibleComma, InvisibleTimes and script_empty, whose text does not show when printed.
        /// </summary>
        public static readonly ML.EntityPair EmptySpace = ch_("EmptySpace", "\u2003");
        public static readonly ML.EntityPair EmptyTrash = ic_("EmptyTrash", "\u267B");
        public static readonly ML.EntityPair Enter = ic_("Enter", "\u23CE");
        public static readonly ML.EntityPair Eq_deg = ic_("Eq_deg", "\u25A1\u00B0");
        public static readonly ML.EntityPair Eq_pts = ic_("Eq_pts", "(\u25A1,\u25A1)");
        public static readonly ML.EntityPair Eq_rad = ic_("Eq_rad", "\u25A1rad");
        public static readonly ML.EntityPair Equ = ic_("Equ", "=");
        public static readonly ML.EntityPair EquAbove = ic_("EquAbove", "=\u2191");
        public static readonly ML.EntityPair Equation = ic_("Equation", "=");
        public static readonly ML.EntityPair EquationSum = ic_("EquationSum", "\u2211");
        public static readonly ML.EntityPair Eraser = ic_("Eraser", "\u232B");
        public static readonly ML.EntityPair ExtraMenu = ic_("ExtraMenu", "\u22EE");
        public static readonly ML.EntityPair Eye = ic_("Eye", "\U0001F441");
        public static readonly ML.EntityPair EyeLine = ic_("EyeLine", "\U0001F441\u2500");
        public static readonly ML.EntityPair F = ch_("F", "F");
        public static readonly ML.EntityPair F_icon = ic_("F_icon", "\u24BB");
        /// <summary>
        /// The kExtra character middot has the same ucode as this icon and sorts ahead of it, so
        /// byUCode returns middot.
        /// </summary>
        public static readonly ML.EntityPair Factor = ic_("Factor", "\u00B7");
        public static readonly ML.EntityPair File = ic_("File", "\U0001F5CB");
        public static readonly ML.EntityPair FileIcon = ic_("FileIcon", "\U0001F5CB");
        public static readonly ML.EntityPair FileVersions = ic_("FileVersions", "\U0001F5D0");
        public static readonly ML.EntityPair FontColor_1 = ic_("FontColor_1", "\uFF21");
        public static readonly ML.EntityPair FontColor_2 = ic_("FontColor_2", "\uFF21");
        public static readonly ML.EntityPair FontColor_3 = ic_("FontColor_3", "\uFF21");
        public static readonly ML.EntityPair FontColor_4 = ic_("FontColor_4", "\uFF21");
        public static readonly ML.EntityPair FontColor_def = ic_("FontColor_def", "\uFF21");
        public static readonly ML.EntityPair FontColor_menu = ic_("FontColor_menu", "\uFF21");
        public static readonly ML.EntityPair FracOnes = ic_("FracOnes", "\u215F");
        public static readonly ML.EntityPair FracOver = ic_("FracOver", "\u2044");
        public static readonly ML.EntityPair FreeDraw = ic_("FreeDraw", "\u3030");
        public static readonly ML.EntityPair G = ch_("G", "G");
        public static readonly ML.EntityPair G_icon = ic_("G_icon", "\u24BC");
        public static readonly ML.EntityPair Grid = ic_("Grid", "\u25A6");
        public static readonly ML.EntityPair GridLabels = ic_("GridLabels", "#");
        public static readonly ML.EntityPair H = ch_("H", "H");
        public static readonly ML.EntityPair H_icon = ic_("H_icon", "\u24BD");
        public static readonly ML.EntityPair Hamburger = ic_("Hamburger", "\u2630");
        public static readonly ML.EntityPair HashSizeDown = ic_("HashSizeDown", "\u2212#");
        public static readonly ML.EntityPair HashSizeUp = ic_("HashSizeUp", "+#");
        public static readonly ML.EntityPair Hat = ch_("Hat", "^");
        public static readonly ML.EntityPair Help = ic_("Help", "?");
        public static readonly ML.EntityPair HelpOff = ic_("HelpOff", "\u2370");
        public static readonly ML.EntityPair Hide = ic_("Hide", "\u25CC");
        public static readonly ML.EntityPair HideLines = ic_("HideLines", "\u2504");
        public static readonly ML.EntityPair HideLines_off = ic_("HideLines_off", "\u2500");
        public static readonly ML.EntityPair HideNotes = ic_("HideNotes", "\u25CC");
        public static readonly ML.EntityPair HideSections = ic_("HideSections", "\u25CC");
        public static readonly ML.EntityPair HideShapes = ic_("HideShapes", "\u25CC");
        public static readonly ML.EntityPair Home = ic_("Home", "\u2302");
        public static readonly ML.EntityPair HomeFolder = ic_("HomeFolder", "\U0001F3E0");
        public static readonly ML.EntityPair I = ch_("I", "I");
        public static readonly ML.EntityPair I_icon = ic_("I_icon", "\u24BE");
        public static readonly ML.EntityPair Image = ic_("Image", "\U0001F5BC");
        public static readonly ML.EntityPair Insert = ic_("Insert", "\u2380");
        public static readonly ML.EntityPair InsertAbove = ic_("InsertAbove", "\u2912");
        public static readonly ML.EntityPair InsertBelow = ic_("InsertBelow", "\u2913");
        public static readonly ML.EntityPair InsertDrawing = ic_("InsertDrawing", "\u2710");
        public static readonly ML.EntityPair InsertRow = ic_("InsertRow", "\u2913");
        /// <summary>
        /// Both invisible operators are characters, so they are indexed by code point, and a
        /// look-up of their single-char text returns these pairs.
        /// </summary>
        public static readonly ML.EntityPair InvisibleComma = ch_("InvisibleComma", "\u2063");
        public static readonly ML.EntityPair InvisibleTimes = ch_("InvisibleTimes", "\u2062");
        public static readonly ML.EntityPair J = ch_("J", "J");
        public static readonly ML.EntityPair J_icon = ic_("J_icon", "\u24BF");
        /// <summary>
        /// Shares its ucode with the kExtra character equiv; the character sorts first, so byUCode
        /// returns equiv for it.
        /// </summary>
        public static readonly ML.EntityPair JustifyCenter = ic_("JustifyCenter", "\u2261");
        public static readonly ML.EntityPair JustifyLeft = ic_("JustifyLeft", "\u2B70");
        public static readonly ML.EntityPair JustifyRight = ic_("JustifyRight", "\u2B72");
        public static readonly ML.EntityPair K = ch_("K", "K");
        public static readonly ML.EntityPair K_icon = ic_("K_icon", "\u24C0");
        public static readonly ML.EntityPair KeyDown = ic_("KeyDown", "\u2193");
        /// <summary>
        /// Three entries share this ucode: leftarrow (a field character), larr (a kExtra character)
        /// and this icon; ordering puts leftarrow first, so it answers in byUCode, and KeyRight
        /// loses to rightarrow in the same way.
        /// </summary>
        public static readonly ML.EntityPair KeyLeft = ic_("KeyLeft", "\u2190");
        public static readonly ML.EntityPair KeyRight = ic_("KeyRight", "\u2192");
        public static readonly ML.EntityPair KeyUp = ic_("KeyUp", "\u2191");
        public static readonly ML.EntityPair Keyboard = ic_("Keyboard", "\u2328");
        public static readonly ML.EntityPair KeyboardOff = ic_("KeyboardOff", "\u2328\u0338");
        public static readonly ML.EntityPair L = ch_("L", "L");
        public static readonly ML.EntityPair L_icon = ic_("L_icon", "\u24C1");
        public static readonly ML.EntityPair LeftArrowBar = ch_("LeftArrowBar", "\u21E4");
        public static readonly ML.EntityPair LeftArrowBox = ic_("LeftArrowBox", "\u2B05");
        public static readonly ML.EntityPair LeftRightArrow = ch_("LeftRightArrow", "\u2194");
        public static readonly ML.EntityPair Lim = ic_("Lim", "lim");
        public static readonly ML.EntityPair Line = ic_("Line", "\u2571");
        public static readonly ML.EntityPair LineDashed = ic_("LineDashed", "\u254C");
        public static readonly ML.EntityPair LineDotted = ic_("LineDotted", "\u2508");
        public static readonly ML.EntityPair LineNotDashed = ic_("LineNotDashed", "\u2500");
        public static readonly ML.EntityPair LineNote = ic_("LineNote", "\u2197");
        public static readonly ML.EntityPair LineNote_1_dashed = ic_("LineNote_1_dashed", "\u21E2");
        public static readonly ML.EntityPair LineNote_2_dashed = ic_("LineNote_2_dashed", "\u21E0");
        public static readonly ML.EntityPair LineNote_Arc = ic_("LineNote_Arc", "\u21B7");
        public static readonly ML.EntityPair LineNote_ArrowEnd = ic_("LineNote_ArrowEnd", "\u2192");
        /// <summary>
        /// Keyed as "LineNote_1", which is the string the markup must name; the field name
        /// LineNote_ArrowStart is not a key.
        /// </summary>
        public static readonly ML.EntityPair LineNote_ArrowStart = ic_("LineNote_1", "\u2190");
        public static readonly ML.EntityPair LineNote_Arrows = ic_("LineNote_Arrows", "\u2194");
        public static readonly ML.EntityPair LineNote_dashed = ic_("LineNote_dashed", "\u21E2");
        public static readonly ML.EntityPair LineNote_menu = ic_("LineNote_menu", "\u2197");
        public static readonly ML.EntityPair ListReset = ic_("ListReset", "\u21BA");
        public static readonly ML.EntityPair Lock = ic_("Lock", "\U0001F512");
        public static readonly ML.EntityPair M = ch_("M", "M");
        public static readonly ML.EntityPair M_icon = ic_("M_icon", "\u24C2");
        public static readonly ML.EntityPair MajorGrid = ic_("MajorGrid", "\u25A6");
        public static readonly ML.EntityPair MatrixMenu = ic_("MatrixMenu", "\u25A6");
        public static readonly ML.EntityPair Matrix_2x1 = ic_("Matrix_2x1", "\u2637");
        public static readonly ML.EntityPair Matrix_2x2 = ic_("Matrix_2x2", "\u229E");
        public static readonly ML.EntityPair Matrix_3x1 = ic_("Matrix_3x1", "\u2630");
        public static readonly ML.EntityPair Matrix_3x3 = ic_("Matrix_3x3", "\u25A6");
        public static readonly ML.EntityPair Matrix_4x4 = ic_("Matrix_4x4", "\u25A9");
        public static readonly ML.EntityPair Matrix_ID = ic_("Matrix_ID", "\U0001D540");
        public static readonly ML.EntityPair Matrix_RxC = ic_("Matrix_RxC", "\u25A4");
        public static readonly ML.EntityPair Maximize = ic_("Maximize", "\U0001F5D6");
        public static readonly ML.EntityPair MicOff = ic_("MicOff", "\U0001F507");
        public static readonly ML.EntityPair Minimize = ic_("Minimize", "\U0001F5D5");
        public static readonly ML.EntityPair MinorGrid = ic_("MinorGrid", "\u25A9");
        public static readonly ML.EntityPair Minus = ic_("Minus", "\u2796");
        public static readonly ML.EntityPair Mouse = ic_("Mouse", "\U0001F5B1");
        public static readonly ML.EntityPair MouseBL = ic_("MouseBL", "\u25E3");
        public static readonly ML.EntityPair MouseBR = ic_("MouseBR", "\u25E2");
        public static readonly ML.EntityPair MouseTL = ic_("MouseTL", "\u25E4");
        public static readonly ML.EntityPair MouseTR = ic_("MouseTR", "\u25E5");
        public static readonly ML.EntityPair MsgCloud = ic_("MsgCloud", "\u2601");
        public static readonly ML.EntityPair MsgCloudDel = ic_("MsgCloudDel", "\u2601");
        public static readonly ML.EntityPair MultiSel = ic_("MultiSel", "\u2B1A\u2B1A");
        public static readonly ML.EntityPair N = ch_("N", "N");
        public static readonly ML.EntityPair N_icon = ic_("N_icon", "\u24C3");
        public static readonly ML.EntityPair NewLine = ch_("NewLine", "\u21B5");
        public static readonly ML.EntityPair NewPage = ic_("NewPage", "\U0001F5CB");
        public static readonly ML.EntityPair NotListening = ic_("NotListening", "\U0001F507");
        public static readonly ML.EntityPair NumLine = ic_("NumLine", "\u27F7");
        public static readonly ML.EntityPair O = ch_("O", "O");
        public static readonly ML.EntityPair O_icon = ic_("O_icon", "\u24C4");
        public static readonly ML.EntityPair OpMenu = ic_("OpMenu", "\u2630");
        public static readonly ML.EntityPair P = ch_("P", "P");
        public static readonly ML.EntityPair P_icon = ic_("P_icon", "\u24C5");
        public static readonly ML.EntityPair Palm = ic_("Palm", "\u270B");
        public static readonly ML.EntityPair Palm_Flagged = ic_("Palm_Flagged", "\u2691");
        public static readonly ML.EntityPair Pan = ic_("Pan", "\u2725");
        public static readonly ML.EntityPair ParenMinus = ic_("ParenMinus", "(\u2212)");
        public static readonly ML.EntityPair PassEdit = ic_("PassEdit", "\U0001F511");
        public static readonly ML.EntityPair Pencil = ic_("Pencil", "\u270E");
        public static readonly ML.EntityPair Pencil_1 = ic_("Pencil_1", "\u270E");
        public static readonly ML.EntityPair Pencil_2 = ic_("Pencil_2", "\u270F");
        public static readonly ML.EntityPair Pencil_3 = ic_("Pencil_3", "\u2710");
        public static readonly ML.EntityPair Pencil_4 = ic_("Pencil_4", "\u2711");
        public static readonly ML.EntityPair Person = ic_("Person", "\U0001F464");
        public static readonly ML.EntityPair PlayEditor = ic_("PlayEditor", "\u25B6");
        public static readonly ML.EntityPair Playback_Delete = ic_("Playback_Delete", "\u2326");
        public static readonly ML.EntityPair Playback_End = ic_("Playback_End", "\u23ED");
        public static readonly ML.EntityPair Playback_Home = ic_("Playback_Home", "\u23EE");
        public static readonly ML.EntityPair Playback_Pause = ic_("Playback_Pause", "\u23F8");
        public static readonly ML.EntityPair Plus = ic_("Plus", "\u2795");
        public static readonly ML.EntityPair PlusMinus = ch_("PlusMinus", "\u00B1");
        public static readonly ML.EntityPair Point = ic_("Point", "\u2022");
        public static readonly ML.EntityPair Poly_Hex = ic_("Poly_Hex", "\u2B21");
        public static readonly ML.EntityPair Poly_Oct = ic_("Poly_Oct", "\u2BC3");
        public static readonly ML.EntityPair Poly_Pent = ic_("Poly_Pent", "\u2B20");
        public static readonly ML.EntityPair Protractor = ic_("Protractor", "\u25D3");
        public static readonly ML.EntityPair Q = ch_("Q", "Q");
        public static readonly ML.EntityPair Q_icon = ic_("Q_icon", "\u24C6");
        public static readonly ML.EntityPair QuitApp = ic_("QuitApp", "\u23FB");
        public static readonly ML.EntityPair R = ch_("R", "R");
        public static readonly ML.EntityPair R_icon = ic_("R_icon", "\u24C7");
        public static readonly ML.EntityPair Rad_But = ic_("Rad_But", "rad");
        public static readonly ML.EntityPair ReadOnly = ic_("ReadOnly", "\U0001F512");
        public static readonly ML.EntityPair Rect_Adj = ic_("Rect_Adj", "\u25AD");
        public static readonly ML.EntityPair Rectangle = ic_("Rectangle", "\u25AD");
        public static readonly ML.EntityPair RectangleLeader = ic_("RectangleLeader", "\u25AD\u2026");
        public static readonly ML.EntityPair RectangleMenu = ic_("RectangleMenu", "\u25AD");
        public static readonly ML.EntityPair RectangleNote = ic_("RectangleNote", "\u25AD");
        public static readonly ML.EntityPair Redo = ic_("Redo", "\u21B7");
        public static readonly ML.EntityPair Register = ic_("Register", "\u270D");
        public static readonly ML.EntityPair Reload = ic_("Reload", "\u21BB");
        public static readonly ML.EntityPair ReplaceSel = ic_("ReplaceSel", "\u21C4");
        public static readonly ML.EntityPair ReplaceSel_RL = ic_("ReplaceSel_RL", "\u21C6");
        public static readonly ML.EntityPair Reset = ic_("Reset", "\u21BA");
        public static readonly ML.EntityPair ResizeLeft = ic_("ResizeLeft", "\u21E4");
        public static readonly ML.EntityPair ResizeRight = ic_("ResizeRight", "\u21E5");
        public static readonly ML.EntityPair Restore = ic_("Restore", "\U0001F5D7");
        public static readonly ML.EntityPair RightArrowBar = ch_("RightArrowBar", "\u21E5");
        public static readonly ML.EntityPair RightArrowBox = ic_("RightArrowBox", "\u27A1");
        public static readonly ML.EntityPair RowColor_1 = ic_("RowColor_1", "\u25A4");
        public static readonly ML.EntityPair RowColor_2 = ic_("RowColor_2", "\u25A4");
        public static readonly ML.EntityPair RowColor_3 = ic_("RowColor_3", "\u25A4");
        public static readonly ML.EntityPair RowColor_4 = ic_("RowColor_4", "\u25A4");
        public static readonly ML.EntityPair RowColor_5 = ic_("RowColor_5", "\u25A4");
        public static readonly ML.EntityPair RowColor_menu = ic_("RowColor_menu", "\u25A4");
        public static readonly ML.EntityPair RowDec = ic_("RowDec", "\u2212");
        public static readonly ML.EntityPair RowInc = ic_("RowInc", "+");
        public static readonly ML.EntityPair S = ch_("S", "S");
        public static readonly ML.EntityPair S_icon = ic_("S_icon", "\u24C8");
        public static readonly ML.EntityPair Save = ic_("Save", "\U0001F4BE");
        public static readonly ML.EntityPair SaveLg = ic_("SaveLg", "\U0001F4BE");
        public static readonly ML.EntityPair Scientific = ic_("Scientific", "\u00D710\u207F");
        public static readonly ML.EntityPair Scroll = ic_("Scroll", "\u2195");
        public static readonly ML.EntityPair ScrollHorz = ic_("ScrollHorz", "\u2194");
        public static readonly ML.EntityPair SendBack = ic_("SendBack", "\u21E9");
        public static readonly ML.EntityPair Settings = ic_("Settings", "\u2699");
        public static readonly ML.EntityPair ShareFile = ic_("ShareFile", "\U0001F517");
        public static readonly ML.EntityPair ShareFileNot = ic_("ShareFileNot", "\u26D3");
        public static readonly ML.EntityPair ShareFile_lg = ic_("ShareFile_lg", "\U0001F517");
        public static readonly ML.EntityPair SharePeople = ic_("SharePeople", "\U0001F465");
        public static readonly ML.EntityPair Shift = ic_("Shift", "\u21E7");
        public static readonly ML.EntityPair ShiftLock = ic_("ShiftLock", "\u21EA");
        public static readonly ML.EntityPair ShowTouches = ic_("ShowTouches", "\u261D");
        public static readonly ML.EntityPair SideBySide = ic_("SideBySide", "\u25EB");
        public static readonly ML.EntityPair SigFigs_minus = ic_("SigFigs_minus", "\u2212.0");
        public static readonly ML.EntityPair SigFigs_plus = ic_("SigFigs_plus", "+.0");
        public static readonly ML.EntityPair Signin = ic_("Signin", "\u2386");
        public static readonly ML.EntityPair Signout = ic_("Signout", "\u2387");
        public static readonly ML.EntityPair Sin = ic_("Sin", "sin");
        public static readonly ML.EntityPair Sinh = ic_("Sinh", "sinh");
        /// <summary>
        /// Space and the kExtra Space_str share " "; the field is listed before kExtra, so
        /// byUCode[" "] is Space.
        /// </summary>
        public static readonly ML.EntityPair Space = ch_("Space", " ");
        public static readonly ML.EntityPair Square = ic_("Square", "\u25A1");
        public static readonly ML.EntityPair Squared = ic_("Squared", "x\u00B2");
        /// <summary>
        /// The kExtra character radic shares this ucode; because characters sort before icons,
        /// radic answers in byUCode even though kExtra is appended last.
        /// </summary>
        public static readonly ML.EntityPair Sqrt = ic_("Sqrt", "\u221A");
        public static readonly ML.EntityPair Subscription = ic_("Subscription", "\u2605");
        public static readonly ML.EntityPair Swap = ic_("Swap", "\u21C4");
        /// <summary>
        /// The kExtra character Omega uses the same ucode as this icon and therefore takes it in
        /// byUCode.
        /// </summary>
        public static readonly ML.EntityPair Symbols = ic_("Symbols", "\u03A9");
        public static readonly ML.EntityPair Sync = ic_("Sync", "\U0001F5D8");
        public static readonly ML.EntityPair System = ic_("System", "\u2699");
        public static readonly ML.EntityPair T = ch_("T", "T");
        public static readonly ML.EntityPair T_icon = ic_("T_icon", "\u24C9");
        /// <summary>
        /// The escape gives a one-char control string, which is also its byUCode key, so a look-up
        /// of "\t" returns this pair.
        /// </summary>
        public static readonly ML.EntityPair Tab = ch_("Tab", "\u0009");
        public static readonly ML.EntityPair TabKey = ic_("TabKey", "\u21E5");
        public static readonly ML.EntityPair Thick_1 = ic_("Thick_1", "\u2500");
        public static readonly ML.EntityPair Thick_2 = ic_("Thick_2", "\u2501");
        public static readonly ML.EntityPair Thick_3 = ic_("Thick_3", "\u2586");
        public static readonly ML.EntityPair Thick_4 = ic_("Thick_4", "\u2588");
        public static readonly ML.EntityPair ThumbLeft = ic_("ThumbLeft", "\u261C");
        public static readonly ML.EntityPair ThumbRight = ic_("ThumbRight", "\u261E");
        public static readonly ML.EntityPair Tile = ic_("Tile", "\u229E");
        public static readonly ML.EntityPair ToolTipTgl = ic_("ToolTipTgl", "\U0001F4AC");
        public static readonly ML.EntityPair ToolTipTgl_off = ic_("ToolTipTgl_off", "\U0001F5E8");
        public static readonly ML.EntityPair Tools = ic_("Tools", "\u2692");
        public static readonly ML.EntityPair Trash = ic_("Trash", "\U0001F5D1");
        public static readonly ML.EntityPair Tri_adj = ic_("Tri_adj", "\u25FA");
        public static readonly ML.EntityPair Triangle_eq = ic_("Triangle_eq", "\u25B3");
        public static readonly ML.EntityPair Triangle_r = ic_("Triangle_r", "\u25FA");
        public static readonly ML.EntityPair U = ch_("U", "U");
        public static readonly ML.EntityPair U_icon = ic_("U_icon", "\u24CA");
        public static readonly ML.EntityPair UnderScr = ch_("UnderScr", "_");
        public static readonly ML.EntityPair Undo = ic_("Undo", "\u21B6");
        public static readonly ML.EntityPair UnitCircle = ic_("UnitCircle", "\u25EF");
        public static readonly ML.EntityPair UpArrow = ch_("UpArrow", "\u2191");
        public static readonly ML.EntityPair UpArrowBar = ch_("UpArrowBar", "\u2912");
        public static readonly ML.EntityPair UpArrowBox = ic_("UpArrowBox", "\u2B06");
        public static readonly ML.EntityPair UpDownArrow = ch_("UpDownArrow", "\u2195");
        public static readonly ML.EntityPair Upload = ic_("Upload", "\u2B71");
        public static readonly ML.EntityPair User = ic_("User", "\U0001F464");
        public static readonly ML.EntityPair V = ch_("V", "V");
        public static readonly ML.EntityPair V_icon = ic_("V_icon", "\u24CB");
        public static readonly ML.EntityPair W = ch_("W", "W");
        public static readonly ML.EntityPair W_icon = ic_("W_icon", "\u24CC");
        public static readonly ML.EntityPair Waiting = ic_("Waiting", "\u231B");
        public static readonly ML.EntityPair Window = ic_("Window", "\U0001F5D4");
        public static readonly ML.EntityPair X = ch_("X", "X");
        public static readonly ML.EntityPair X_icon = ic_("X_icon", "\u24CD");
        public static readonly ML.EntityPair Y = ch_("Y", "Y");
        public static readonly ML.EntityPair Y_icon = ic_("Y_icon", "\u24CE");
        public static readonly ML.EntityPair Z = ch_("Z", "Z");
        public static readonly ML.EntityPair Z_icon = ic_("Z_icon", "\u24CF");
        public static readonly ML.EntityPair ZoomIn = ic_("ZoomIn", "\U0001F50E");
        public static readonly ML.EntityPair ZoomOut = ic_("ZoomOut", "\U0001F50D");
        public static readonly ML.EntityPair ZoomReset = ic_("ZoomReset", "\u2315");
        /// <summary>
        /// A C# identifier cannot begin with a digit, so the digit fields carry a leading
        /// underscore while their names, and so their byName keys, are the bare digits "0" to "9".
        /// </summary>
        public static readonly ML.EntityPair _0 = ch_("0", "0");
        public static readonly ML.EntityPair _1 = ch_("1", "1");
        public static readonly ML.EntityPair _2 = ch_("2", "2");
        public static readonly ML.EntityPair _3 = ch_("3", "3");
        public static readonly ML.EntityPair _4 = ch_("4", "4");
        public static readonly ML.EntityPair _5 = ch_("5", "5");
        public static readonly ML.EntityPair _6 = ch_("6", "6");
        public static readonly ML.EntityPair _7 = ch_("7", "7");
        public static readonly ML.EntityPair _8 = ch_("8", "8");
        public static readonly ML.EntityPair _9 = ch_("9", "9");
        /// <summary>
        /// byName uses the default case-sensitive comparer, so "a" and "A" are separate keys; the
        /// same applies to Pi in kExtra against pi at 638, and to Divide against divide.
        /// </summary>
        public static readonly ML.EntityPair a = ch_("a", "a");
        public static readonly ML.EntityPair alpha = ch_("alpha", "\u03B1");
        public static readonly ML.EntityPair amp = ch_("amp", "&");
        public static readonly ML.EntityPair apos = ch_("apos", "'");
        public static readonly ML.EntityPair b = ch_("b", "b");
        public static readonly ML.EntityPair beta = ch_("beta", "\u03B2");
        public static readonly ML.EntityPair botBrace = ch_("botBrace", "\u23DF");
        public static readonly ML.EntityPair botBrack = ch_("botBrack", "\u23B5");
        public static readonly ML.EntityPair botPar = ch_("botPar", "\u23DD");
        /// <summary>
        /// The source escape "\\" is a single backslash char, so this entry's byUCode key is one
        /// char long.
        /// </summary>
        public static readonly ML.EntityPair bsol = ch_("bsol", "\\");
        public static readonly ML.EntityPair c = ch_("c", "c");
        public static readonly ML.EntityPair colon = ch_("colon", ":");
        public static readonly ML.EntityPair comma = ch_("comma", ",");
        public static readonly ML.EntityPair commat = ch_("commat", "@");
        public static readonly ML.EntityPair d = ch_("d", "d");
        /// <summary>
        /// Divide, divide and div are three different names: the first is a text icon, the two
        /// characters have different code points, so none of them displaces another.
        /// </summary>
        public static readonly ML.EntityPair Divide = ic_("Divide", "1/x");
        public static readonly ML.EntityPair div = ch_("div", "\u2215");
        public static readonly ML.EntityPair divide = ch_("divide", "\u00F7");
        public static readonly ML.EntityPair dollar = ch_("dollar", "$");
        public static readonly ML.EntityPair e = ch_("e", "e");
        /// <summary>
        /// The icons Equ and Equation have this same ucode; equals is a character, so byUCode["="]
        /// is equals.
        /// </summary>
        public static readonly ML.EntityPair equals = ch_("equals", "=");
        public static readonly ML.EntityPair excl = ch_("excl", "!");
        public static readonly ML.EntityPair f = ch_("f", "f");
        public static readonly ML.EntityPair fracsl = ch_("fracsl", "\u2044");
        public static readonly ML.EntityPair g = ch_("g", "g");
        /// <summary>
        /// gt_, lt_ and int_ carry a trailing underscore in the field name only; their keys are
        /// "gt", "lt" and "int", and int_ cannot drop it since int is a keyword.
        /// </summary>
        public static readonly ML.EntityPair gt_ = ch_("gt", ">");
        public static readonly ML.EntityPair h = ch_("h", "h");
        public static readonly ML.EntityPair i = ch_("i", "i");
        public static readonly ML.EntityPair infin = ch_("infin", "\u221E");
        public static readonly ML.EntityPair int_ = ch_("int", "\u222B");
        public static readonly ML.EntityPair j = ch_("j", "j");
        public static readonly ML.EntityPair k = ch_("k", "k");
        public static readonly ML.EntityPair l = ch_("l", "l");
        public static readonly ML.EntityPair lbrace = ch_("lbrace", "{");
        public static readonly ML.EntityPair lbrack = ch_("lbrack", "[");
        public static readonly ML.EntityPair leftarrow = ch_("leftarrow", "\u2190");
        public static readonly ML.EntityPair leftrightarrow = ch_("leftrightarrow", "\u2194");
        public static readonly ML.EntityPair lpar = ch_("lpar", "(");
        public static readonly ML.EntityPair lt_ = ch_("lt", "<");
        public static readonly ML.EntityPair m = ch_("m", "m");
        /// <summary>
        /// RowDec at 501 is an icon with the same ucode, so this character answers for it in
        /// byUCode.
        /// </summary>
        public static readonly ML.EntityPair minus = ch_("minus", "\u2212");
        public static readonly ML.EntityPair n = ch_("n", "n");
        public static readonly ML.EntityPair nearrow = ch_("nearrow", "\u2197");
        public static readonly ML.EntityPair num = ch_("num", "#");
        public static readonly ML.EntityPair nwarrow = ch_("nwarrow", "\u2196");
        public static readonly ML.EntityPair o = ch_("o", "o");
        public static readonly ML.EntityPair p = ch_("p", "p");
        public static readonly ML.EntityPair percnt = ch_("percnt", "%");
        public static readonly ML.EntityPair period = ch_("period", ".");
        public static readonly ML.EntityPair pi = ch_("pi", "\u03C0");
        public static readonly ML.EntityPair plus = ch_("plus", "+");
        public static readonly ML.EntityPair q = ch_("q", "q");
        public static readonly ML.EntityPair quest = ch_("quest", "?");
        public static readonly ML.EntityPair quot = ch_("quot", "\"");
        public static readonly ML.EntityPair r = ch_("r", "r");
        public static readonly ML.EntityPair rbrace = ch_("rbrace", "}");
        public static readonly ML.EntityPair rbrack = ch_("rbrack", "]");
        public static readonly ML.EntityPair rightarrow = ch_("rightarrow", "\u2192");
        public static readonly ML.EntityPair rpar = ch_("rpar", ")");
        public static readonly ML.EntityPair s = ch_("s", "s");
        public static readonly ML.EntityPair script_empty = ch_("script_empty", "\u200B");
        public static readonly ML.EntityPair searrow = ch_("searrow", "\u2198");
        public static readonly ML.EntityPair semi = ch_("semi", ";");
        public static readonly ML.EntityPair sol = ch_("sol", "/");
        public static readonly ML.EntityPair star = ch_("star", "*");
        /// <summary>
        /// EquationSum is an icon with this ucode; sum is a character and so is the one byUCode
        /// returns.
        /// </summary>
        public static readonly ML.EntityPair sum = ch_("sum", "\u2211");
        public static readonly ML.EntityPair swarrow = ch_("swarrow", "\u2199");
        public static readonly ML.EntityPair t = ch_("t", "t");
        public static readonly ML.EntityPair tilde = ch_("tilde", "~");
        public static readonly ML.EntityPair times = ch_("times", "\u00D7");
        public static readonly ML.EntityPair topArc = ch_("topArc", "\u2312");
        public static readonly ML.EntityPair topBrace = ch_("topBrace", "\u23DE");
        public static readonly ML.EntityPair topBrack = ch_("topBrack", "\u23B4");
        public static readonly ML.EntityPair topHat = ch_("topHat", "\u02C6");
        public static readonly ML.EntityPair u = ch_("u", "u");
        public static readonly ML.EntityPair v = ch_("v", "v");
        public static readonly ML.EntityPair vert = ch_("vert", "|");
        public static readonly ML.EntityPair w = ch_("w", "w");
        public static readonly ML.EntityPair x = ch_("x", "x");
        public static readonly ML.EntityPair y = ch_("y", "y");
        public static readonly ML.EntityPair z = ch_("z", "z");
        /// <summary>
        /// Refers to the same object as But_Dir, so But_Dir must stay above this line: static
        /// initialisers run in textual order, and placing this earlier would store null. Reflection
        /// lists both fields, and the second TryAdd under the same name adds nothing.
        /// </summary>
        public static readonly ML.EntityPair kDir_Ent = But_Dir;

        /// <summary>
        /// Entities the markup may name that the code never refers to by field.
        /// </summary>
        static readonly ML.EntityPair[] kExtra = {
            ch_("hyphen", "-"),
            ch_("nbsp", "\u00A0"),
            ch_("ne", "\u2260"),
            ch_("le", "\u2264"),
            ch_("ge", "\u2265"),
            ch_("approx", "\u2248"),
            ch_("equiv", "\u2261"),
            ch_("prop", "\u221D"),
            ch_("prod", "\u220F"),
            ch_("part", "\u2202"),
            ch_("nabla", "\u2207"),
            ch_("radic", "\u221A"),
            ch_("deg", "\u00B0"),
            ch_("middot", "\u00B7"),
            ch_("sdot", "\u22C5"),
            ch_("prime", "\u2032"),
            ch_("Prime", "\u2033"),
            ch_("angle", "\u2220"),
            ch_("perp", "\u22A5"),
            ch_("isin", "\u2208"),
            ch_("notin", "\u2209"),
            ch_("sub", "\u2282"),
            ch_("sup", "\u2283"),
            ch_("sube", "\u2286"),
            ch_("supe", "\u2287"),
            ch_("cap", "\u2229"),
            ch_("cup", "\u222A"),
            ch_("empty", "\u2205"),
            ch_("forall", "\u2200"),
            ch_("exist", "\u2203"),
            ch_("not", "\u00AC"),
            ch_("and", "\u2227"),
            ch_("or", "\u2228"),
            ch_("there4", "\u2234"),
            ch_("sim", "\u223C"),
            ch_("cong", "\u2245"),
            ch_("micro", "\u00B5"),
            ch_("ohm", "\u2126"),
            ch_("larr", "\u2190"),
            ch_("rarr", "\u2192"),
            ch_("harr", "\u2194"),
            ch_("rArr", "\u21D2"),
            ch_("hArr", "\u21D4"),
            ch_("lsqb", "["),
            ch_("rsqb", "]"),
            ch_("lcub", "{"),
            ch_("rcub", "}"),
            ch_("verbar", "|"),
            ch_("ast", "*"),
            ch_("lowbar", "_"),
            ch_("Space_str", " "),
            ch_("Alpha", "\u0391"),
            ch_("Beta", "\u0392"),
            ch_("gamma", "\u03B3"),
            ch_("Gamma", "\u0393"),
            ch_("delta", "\u03B4"),
            ch_("Delta", "\u0394"),
            ch_("epsilon", "\u03B5"),
            ch_("Epsilon", "\u0395"),
            ch_("zeta", "\u03B6"),
            ch_("Zeta", "\u0396"),
            ch_("eta", "\u03B7"),
            ch_("Eta", "\u0397"),
            ch_("theta", "\u03B8"),
            ch_("Theta", "\u0398"),
            ch_("iota", "\u03B9"),
            ch_("Iota", "\u0399"),
            ch_("kappa", "\u03BA"),
            ch_("Kappa", "\u039A"),
            ch_("lambda", "\u03BB"),
            ch_("Lambda", "\u039B"),
            ch_("mu", "\u03BC"),
            ch_("Mu", "\u039C"),
            ch_("nu", "\u03BD"),
            ch_("Nu", "\u039D"),
            ch_("xi", "\u03BE"),
            ch_("Xi", "\u039E"),
            ch_("omicron", "\u03BF"),
            ch_("Omicron", "\u039F"),
            ch_("Pi", "\u03A0"),
            ch_("rho", "\u03C1"),
            ch_("Rho", "\u03A1"),
            ch_("sigmaf", "\u03C2"),
            ch_("sigma", "\u03C3"),
            ch_("Sigma", "\u03A3"),
            ch_("tau", "\u03C4"),
            ch_("Tau", "\u03A4"),
            ch_("upsilon", "\u03C5"),
            ch_("Upsilon", "\u03A5"),
            ch_("phi", "\u03C6"),
            ch_("Phi", "\u03A6"),
            ch_("chi", "\u03C7"),
            ch_("Chi", "\u03A7"),
            ch_("psi", "\u03C8"),
            ch_("Psi", "\u03A8"),
            ch_("omega", "\u03C9"),
            ch_("Omega", "\u03A9")
        };

        /// <summary>
        /// Keyed by each entry's name string with the default, case-sensitive comparer; null until
        /// init_Entity completes.
        /// </summary>
        internal static Dictionary<string, ML.EntityPair> byName;
        /// <summary>
        /// Keyed by the full ucode string, one entry per distinct string; entries without a ucode
        /// are absent.
        /// </summary>
        internal static Dictionary<string, ML.EntityPair> byUCode;

        /// <summary>
        /// Builds the look-ups by name and by code point. Where two entities share a code point
        /// the one declared first answers for it.
        /// </summary>
        public static void init_Entity(string indent)
        {
            // After the first complete run byName is non-null, so a later call returns at once
            // without rebuilding or logging; byName is set last, so a non-null value means byUCode
            // is ready too.
            if (byName != null) return;
            // Both dictionaries are filled in locals and published only when complete, so no
            // reader sees a half-built table.
            var names = new Dictionary<string, ML.EntityPair>();
            var codes = new Dictionary<string, ML.EntityPair>();
            // Holds every pair to index, in the order fields are listed by reflection followed by
            // kExtra; that order breaks ties between entries of the same kind.
            var all = new List<ML.EntityPair>();
            // Public and Static together pick only public static fields, which excludes the
            // internal byName and byUCode and the private kExtra; fields of any other type are
            // dropped by the test below.
            foreach (FieldInfo fi in typeof(Entity).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // The type pattern keeps only EntityPair values and also skips a field that is
                // still null; kDir_Ent and But_Dir both yield the same object, so it enters the
                // list twice.
                if (fi.GetValue(null) is ML.EntityPair ep) all.Add(ep);
            }
            // kExtra is private, so reflection misses it and it is appended here; being last, its
            // characters lose any shared code point to field characters, e.g. deg to Deg_But.
            all.AddRange(kExtra);
            // characters answer for a code point before the icons that reuse it
            foreach (ML.EntityPair ep in all.OrderBy(e => e._isIcon))
            {
                // OrderBy is stable and false sorts before true, so all characters come first in
                // list order, then all icons; TryAdd keeps the first entry for a key and ignores
                // the rest. Thus radic from kExtra takes the code point it shares with the icon
                // Sqrt, and the second But_Dir is skipped.
                names.TryAdd(ep._name, ep);
                // Entries with a null or empty ucode get no code-point key; all others are keyed
                // by their whole text, e.g. AddBars by a three-char string.
                if (!string.IsNullOrEmpty(ep._ucode)) codes.TryAdd(ep._ucode, ep);
            }
            // byUCode is assigned before byName so the early-return test on byName implies both
            // tables are set.
            byUCode = codes;
            byName = names;
            // The logged count is of distinct names, which is below the number of pairs gathered
            // whenever a name repeats, e.g. But_Dir, read twice, counts once.
            MyDebug.DPrint(indent + "init_Entity: " + names.Count + " entities");
        }
    }
}
