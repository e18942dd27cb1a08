using System;

namespace EqE_App
{
    /// <summary>
    /// Layout constants: sizes and margins in pixels for the 1440x900 window, font sizes, colours,
    /// file-tree names and the file-picker icons. Sizes and rectangles come back as new objects,
    /// since callers change them.
    /// </summary>
    public static class SysConst
    {
        //========  sizes, margins, line widths and font sizes  ====================
        public const int kBorderLineWidth_Mid = 2;
        public const int kBorderLineWidth_Thick = 4;
        public const int kBorderLineWidth_Thin = 1;
        public const int kButtonMargin_X = 6;
        public const int kCalculus_FontSize = 20;
        public const int kCheckListBut_H = 28;
        public const int kCheckListBut_W = 300;
        public const int kContactsPnl_H = 300;
        public const int kContacts_ListRow_H = 32;
        public const int kContacts_List_FontSize = 16;
        public const int kConversion_FontSize = 16;
        public const int kDefLayout_Button_Radius = 6;
        public const int kDefLayout_Dialog_Height = 400;
        public const int kDefLayout_Key_Margin_X = 4;
        public const int kDefLayout_Key_Margin_Y = 4;
        public const int kDefLayout_Key_Radius = 6;
        public const int kDefLayout_Key_Width = 48;
        public const int kDef_Bitmap_FontSize = 20;
        public const int kDef_Button_FontSize = 16;
        public const int kDef_ChatAuthor_FontSize = 12;
        public const int kDef_ChatDate_FontSize = 10;
        public const int kDef_ChatMessage_FontSize = 14;
        public const int kDef_ChatMsg_Radius = 10;
        public const int kDef_CheckBox_FontSize = 16;
        public const int kDef_Dialog_LineWidth = 1;
        public const int kDef_DrawingCursorSize = 12;
        public const int kDef_DrawingEnableFD_CursorSize = 16;
        public const int kDef_DrawingMoveCursorSize = 16;
        public const int kDef_Editor_FontSize = 20;
        public const int kDef_EqCmt_FontSize = 16;
        public const int kDef_EqCursor_LineWidth = 2;
        public const int kDef_EqLabel_FontSize = 12;
        public const int kDef_FileExplorer_ItemSize = 48;
        public const int kDef_FloatCmt_H = 60;
        public const int kDef_FloatCmt_W = 200;
        public const int kDef_Footer_FontSize = 12;
        public const int kDef_Footer_Height = 24;
        public const int kDef_Footer_Width = 400;
        public const int kDef_Generic_FontSize = 16;
        public const int kDef_GrabBar_FontSize = 14;
        public const int kDef_GrabBar_Height = 24;
        public const int kDef_Graph_EqBox_Size_H = 40;
        public const int kDef_Graph_EqBox_Size_W = 300;
        public const int kDef_Grid_Start_X = 10;
        public const int kDef_Grid_Start_Y = 10;
        public const int kDef_Help_FontSize = 14;
        public const int kDef_Key_FontSize = 20;
        public const int kDef_Label_FontSize = 16;
        public const int kDef_Label_FontSize_sm = 13;
        public const int kDef_LineWidth_Deleted = 2;
        public const int kDef_MajorHash_LineWidth = 1;
        public const int kDef_MenuButton_FontSize = 16;
        public const int kDef_MinorHash_LineWidth = 1;
        public const int kDef_MrgInner_Cell_X = 2;
        public const int kDef_MrgInner_Cell_Y = 2;
        public const int kDef_Mrg_Cell_X = 4;
        public const int kDef_Mrg_Cell_Y = 2;
        public const int kDef_Mrg_Msg_X = 8;
        public const int kDef_Mrg_Msg_Y = 6;
        public const int kDef_Mrg_NoteText_X = 4;
        public const int kDef_Node_FontSize = 24;
        public const int kDef_NoteShape_LineWidth = 1;
        public const int kDef_PageNavButtons_H = 24;
        public const int kDef_Paren_LineWidth = 2;
        public const int kDef_RowNote_FontSize = 14;
        public const int kDef_RowStkBut_1p5_W = 48;
        public const int kDef_RowStkBut_3qtr_W = 24;
        public const int kDef_RowStkBut_H = 32;
        public const int kDef_RowStkBut_lg_H = 40;
        public const int kDef_RowStkBut_mid_W = 40;
        public const int kDef_RowStkBut_sm_H = 24;
        public const int kDef_RowStkBut_sm_W = 24;
        public const int kDef_RowStk_Eq_W = 32;
        public const int kDef_SelectBox_LineWidth = 2;
        public const int kDef_SelectRect_LineWidth = 1;
        public const int kDef_Settings_FontSize = 16;
        public const int kDef_ShapeButton_WH = 32;
        public const int kDef_ShapeSelected_LineWidth = 2;
        public const int kDef_Shape_Arrow_HeadLen = 12;
        public const int kDef_Shape_Arrow_Shapeness = 6;
        public const int kDef_Shape_LineWidth = 2;
        public const int kDef_SpecialEdit_FontSize = 14;
        public const int kDef_TTDiag_Border_W = 1;
        public const int kDef_TTHelp_FontSize = 14;
        public const int kDef_TTRowEq_FontSize = 18;
        public const int kDef_TextBox_FontSize = 16;
        public const int kDef_UpDownButton_Size = 16;
        public const int kFormButton_H = 32;
        public const int kFormButton_W = 110;
        public const int kFormLabel_H = 24;
        public const int kFormLabel_W = 150;
        public const int kFormPnl_W = 400;
        public const int kFormTextBox_H = 30;
        public const int kFormTextBox_W = 260;
        public const int kForms_Border_W = 2;
        public const int kForms_ButtonH = 32;
        public const int kForms_LeftSideLabel_W = 120;
        public const int kForms_List_W = 360;
        public const int kGroupsPanel_H = 300;
        public const int kHeaderButton_H = 36;
        public const int kHeaderButton_W = 36;
        public const int kHeaderPanel_H = 44;
        public const int kHighlight_Border_LineWidth = 2;
        public const int kIcon_Margin_WH = 4;
        public const int kListBorder_W = 1;
        public const int kListRow_MinH = 24;
        public const int kMainPanel_HeightAdjustment = 0;
        public const int kMainPanel_WindowWidthAdjustment = 20;
        public const int kMargin_X = 8;
        public const int kMargin_Y = 8;
        public const int kMargin_Y_Bot = 8;
        public const int kMsgLabel_FontSize = 16;
        public const int kMsgMargin_X = 10;
        public const int kMsgPnl_H = 200;
        public const int kMsgPnl_W = 420;
        public const int kPanelMargin_X = 10;
        public const int kPanelMargin_Y = 10;
        public const int kPeriodicTableKey_FontSize = 12;
        public const int kPeriodicTableKey_W = 34;
        public const int kPickerPnl_H = 600;
        public const int kPicker_Dir_FontSize = 16;
        public const int kPicker_ListRow_H = 32;
        public const int kPicker_Time_FontSize = 12;
        public const int kRegister_CB_FontSize = 14;
        public const int kRowNote_Percentage_W = 30;
        public const int kSelectRectOffsetPt_WH = 10;
        public const int kSettingsCheckBox_Pnl_W = 300;
        public const int kSettingsLabel_H = 28;
        public const int kSigninPnl_W = 420;
        public const int kSupExtraMargin_X = 2;
        public const int kTrigonometry_FontSize = 18;
        public const int kVirtualMouseButton_WH = 40;

        //========  font scalers  ===================================================
        public const float kDef_Atomic_Scaler = 0.9f;
        public const float kDef_BUnits_Scaler = 0.8f;
        public const float kDef_Comment_Scaler = 0.8f;
        public const float kDef_SubSup_Scaler = 0.7f;
        public const float kDef_UnderOver_Scaler = 0.7f;
        public const float kDef_Units_Scaler = 0.8f;
        public const float kNavStk_FontScaler = 0.8f;

        /// <summary>A size given for a phone-sized layout, as used here (desktop scale 1).</summary>
        public static int SystemScaler(int size) { return size; }

        //========  sizes and rectangles  ===========================================
        public static MySize kDefLayout_DialogSize { get { return new MySize(600, 400); } }
        public static MySize kDefLayout_KeyboardMinSize { get { return new MySize(600, 180); } }
        public static MySize kDef_Tile_Size { get { return new MySize(120, 120); } }
        public static MySize kFixedMinSz_EqRowCmt { get { return new MySize(100, 30); } }
        public static MySize kFormButton_Size { get { return new MySize(kFormButton_W, kFormButton_H); } }
        public static MySize kHeaderButton_Size { get { return new MySize(kHeaderButton_W, kHeaderButton_H); } }
        public static MyRectangle kDefLayout_KeyboardSize { get { return new MyRectangle(0, 0, 1000, 260); } }
        public static MyRectangle kDef_Form_Rect { get { return new MyRectangle(0, 0, 800, 600); } }
        public static MyRectangle kDef_PageNavButtons_Rect { get { return new MyRectangle(0, 0, 24, kDef_PageNavButtons_H); } }

        //========  colours  ========================================================
        // Icon tints: blue for read-only cloud folders and files, green for read/write ones.
        private static readonly MyColor kReadOnly_IconColor = new MyColor("ReadOnly_Icon", 40, 100, 200);
        private static readonly MyColor kReadWrite_IconColor = new MyColor("ReadWrite_Icon", 30, 150, 60);
        public static readonly MyColor MultiRowBorder_Color = new MyColor("MultiRowBorder_Color", 0, 120, 215, 255);
        public static readonly MyColor Selected_RowBorder_Color = new MyColor("Selected_RowBorder_Color", 30, 144, 255, 255);
        public static readonly MyColor kButton_BackColor = new MyColor("kButton_BackColor", 235, 235, 235, 255);
        public static readonly MyColor kContentPnl_BackColor = new MyColor("kContentPnl_BackColor", 245, 245, 245, 255);
        public static readonly MyColor kContentPnl_BorderColor = new MyColor("kContentPnl_BorderColor", 180, 180, 180, 255);
        public static readonly MyColor kDef_AdjShapeSelected_Color = new MyColor("kDef_AdjShapeSelected_Color", 255, 140, 0, 255);
        public static readonly MyColor kDef_BackColor_1 = new MyColor("kDef_BackColor_1", 255, 255, 200, 255);
        public static readonly MyColor kDef_BackColor_2 = new MyColor("kDef_BackColor_2", 200, 255, 200, 255);
        public static readonly MyColor kDef_BackColor_3 = new MyColor("kDef_BackColor_3", 200, 230, 255, 255);
        public static readonly MyColor kDef_BackColor_4 = new MyColor("kDef_BackColor_4", 255, 210, 230, 255);
        public static readonly MyColor kDef_BackColor_5 = new MyColor("kDef_BackColor_5", 230, 210, 255, 255);
        public static readonly MyColor kDef_BackColor_Highlight = new MyColor("kDef_BackColor_Highlight", 255, 255, 150, 255);
        public static readonly MyColor kDef_Button_Active_BackColor = new MyColor("kDef_Button_Active_BackColor", 200, 225, 255, 255);
        public static readonly MyColor kDef_Button_Active_FontColor = new MyColor("kDef_Button_Active_FontColor", 0, 0, 160, 255);
        public static readonly MyColor kDef_Button_BackColor = new MyColor("kDef_Button_BackColor", 235, 235, 235, 255);
        public static readonly MyColor kDef_Button_Deleted_FontColor = new MyColor("kDef_Button_Deleted_FontColor", 200, 0, 0, 255);
        public static readonly MyColor kDef_Button_Disabled_FontColor = new MyColor("kDef_Button_Disabled_FontColor", 160, 160, 160, 255);
        public static readonly MyColor kDef_Button_FontColor = new MyColor("kDef_Button_FontColor", 0, 0, 0, 255);
        public static readonly MyColor kDef_Button_LineColor = new MyColor("kDef_Button_LineColor", 150, 150, 150, 255);
        public static readonly MyColor kDef_Button_Pressed_BackColor = new MyColor("kDef_Button_Pressed_BackColor", 190, 190, 190, 255);
        public static readonly MyColor kDef_ChatMsg_Me_BackColor = new MyColor("kDef_ChatMsg_Me_BackColor", 220, 248, 198, 255);
        public static readonly MyColor kDef_ChatMsg_Them_BackColor = new MyColor("kDef_ChatMsg_Them_BackColor", 255, 255, 255, 255);
        public static readonly MyColor kDef_Connected_BackColor = new MyColor("kDef_Connected_BackColor", 200, 240, 200, 255);
        public static readonly MyColor kDef_Cursor_Color = new MyColor("kDef_Cursor_Color", 0, 0, 255, 255);
        public static readonly MyColor kDef_Dialog_BackColor = new MyColor("kDef_Dialog_BackColor", 250, 250, 250, 255);
        public static readonly MyColor kDef_Drawing_BackColor = new MyColor("kDef_Drawing_BackColor", 255, 255, 255, 255);
        public static readonly MyColor kDef_EditorGB_BackColor = new MyColor("kDef_EditorGB_BackColor", 220, 220, 220, 255);
        public static readonly MyColor kDef_EqLabel_BackColor = new MyColor("kDef_EqLabel_BackColor", 240, 240, 240, 255);
        public static readonly MyColor kDef_EqLabel_FontColor = new MyColor("kDef_EqLabel_FontColor", 90, 90, 90, 255);
        public static readonly MyColor kDef_EqLabel_LineColor = new MyColor("kDef_EqLabel_LineColor", 200, 200, 200, 255);
        public static readonly MyColor kDef_FontColor_1 = new MyColor("kDef_FontColor_1", 200, 0, 0, 255);
        public static readonly MyColor kDef_FontColor_2 = new MyColor("kDef_FontColor_2", 0, 0, 200, 255);
        public static readonly MyColor kDef_FontColor_3 = new MyColor("kDef_FontColor_3", 0, 140, 0, 255);
        public static readonly MyColor kDef_FontColor_4 = new MyColor("kDef_FontColor_4", 230, 120, 0, 255);
        public static readonly MyColor kDef_Form_PlaceHolder_FontColor = new MyColor("kDef_Form_PlaceHolder_FontColor", 150, 150, 150, 255);
        public static readonly MyColor kDef_Form_Text_BackColor = new MyColor("kDef_Form_Text_BackColor", 255, 255, 255, 255);
        public static readonly MyColor kDef_Form_Text_FontColor = new MyColor("kDef_Form_Text_FontColor", 0, 0, 0, 255);
        public static readonly MyColor kDef_GrabBar_BackColor = new MyColor("kDef_GrabBar_BackColor", 210, 210, 210, 255);
        public static readonly MyColor kDef_HeaderPnl_BackColor = new MyColor("kDef_HeaderPnl_BackColor", 225, 230, 240, 255);
        public static readonly MyColor kDef_KeyBoardRow_BackColor = new MyColor("kDef_KeyBoardRow_BackColor", 215, 218, 222, 255);
        public static readonly MyColor kDef_KeyBoard_BackColor = new MyColor("kDef_KeyBoard_BackColor", 205, 208, 214, 255);
        public static readonly MyColor kDef_KeyInsert_BackColor = new MyColor("kDef_KeyInsert_BackColor", 255, 240, 200, 255);
        public static readonly MyColor kDef_KeyModifier_BackColor = new MyColor("kDef_KeyModifier_BackColor", 180, 185, 195, 255);
        public static readonly MyColor kDef_Key_BackColor = new MyColor("kDef_Key_BackColor", 250, 250, 250, 255);
        public static readonly MyColor kDef_Key_FontColor = new MyColor("kDef_Key_FontColor", 0, 0, 0, 255);
        public static readonly MyColor kDef_Key_LineColor = new MyColor("kDef_Key_LineColor", 160, 160, 160, 255);
        public static readonly MyColor kDef_Key_Nav_BackColor = new MyColor("kDef_Key_Nav_BackColor", 225, 230, 240, 255);
        public static readonly MyColor kDef_Key_Pressed_BackColor = new MyColor("kDef_Key_Pressed_BackColor", 170, 200, 240, 255);
        public static readonly MyColor kDef_LineColor_Deleted = new MyColor("kDef_LineColor_Deleted", 255, 0, 0, 255);
        public static readonly MyColor kDef_ListRow_BackColor_light = new MyColor("kDef_ListRow_BackColor_light", 250, 250, 250, 255);
        public static readonly MyColor kDef_ListRow_BackColor_selected = new MyColor("kDef_ListRow_BackColor_selected", 200, 225, 255, 255);
        public static readonly MyColor kDef_ListView_BackColor = new MyColor("kDef_ListView_BackColor", 255, 255, 255, 255);
        public static readonly MyColor kDef_Main_BackColor = new MyColor("kDef_Main_BackColor", 240, 240, 240, 255);
        public static readonly MyColor kDef_MajorHash_Color = new MyColor("kDef_MajorHash_Color", 170, 170, 170, 255);
        public static readonly MyColor kDef_MenuButton_BackColor = new MyColor("kDef_MenuButton_BackColor", 245, 245, 245, 255);
        public static readonly MyColor kDef_MenuButton_BorderColor = new MyColor("kDef_MenuButton_BorderColor", 170, 170, 170, 255);
        public static readonly MyColor kDef_MinorHash_Color = new MyColor("kDef_MinorHash_Color", 225, 225, 225, 255);
        public static readonly MyColor kDef_MonitoringGB_BackColor = new MyColor("kDef_MonitoringGB_BackColor", 255, 230, 200, 255);
        public static readonly MyColor kDef_MsgBox_BackColor = new MyColor("kDef_MsgBox_BackColor", 255, 255, 240, 255);
        public static readonly MyColor kDef_NavBar_Color = new MyColor("kDef_NavBar_Color", 225, 230, 240, 255);
        public static readonly MyColor kDef_Node_BackColor = new MyColor("kDef_Node_BackColor", 255, 255, 255, 0);
        public static readonly MyColor kDef_Node_BackColor_Comment = new MyColor("kDef_Node_BackColor_Comment", 255, 255, 220, 255);
        public static readonly MyColor kDef_Node_BackColor_Copied = new MyColor("kDef_Node_BackColor_Copied", 220, 255, 220, 255);
        public static readonly MyColor kDef_Node_BackColor_Inserted = new MyColor("kDef_Node_BackColor_Inserted", 255, 240, 200, 255);
        public static readonly MyColor kDef_Node_BackColor_Selected = new MyColor("kDef_Node_BackColor_Selected", 180, 210, 255, 255);
        public static readonly MyColor kDef_Node_FontColor = new MyColor("kDef_Node_FontColor", 0, 0, 0, 255);
        public static readonly MyColor kDef_Node_FontColor_AtomicGrp = new MyColor("kDef_Node_FontColor_AtomicGrp", 0, 0, 160, 255);
        public static readonly MyColor kDef_Node_FontColor_Comment = new MyColor("kDef_Node_FontColor_Comment", 0, 110, 0, 255);
        public static readonly MyColor kDef_Node_FontColor_Dim = new MyColor("kDef_Node_FontColor_Dim", 150, 150, 150, 255);
        public static readonly MyColor kDef_Node_FontColor_Inserted = new MyColor("kDef_Node_FontColor_Inserted", 160, 80, 0, 255);
        public static readonly MyColor kDef_Node_FontColor_Units = new MyColor("kDef_Node_FontColor_Units", 110, 0, 110, 255);
        public static readonly MyColor kDef_Node_LineColor = new MyColor("kDef_Node_LineColor", 0, 0, 0, 255);
        public static readonly MyColor kDef_Node_LineColor_Comment = new MyColor("kDef_Node_LineColor_Comment", 0, 110, 0, 255);
        public static readonly MyColor kDef_Node_LineColor_Inserted = new MyColor("kDef_Node_LineColor_Inserted", 160, 80, 0, 255);
        public static readonly MyColor kDef_OpMenu_BackColor = new MyColor("kDef_OpMenu_BackColor", 245, 245, 250, 255);
        public static readonly MyColor kDef_ReadOnly_BackColor = new MyColor("kDef_ReadOnly_BackColor", 235, 235, 235, 255);
        public static readonly MyColor kDef_ReadOnly_Color = new MyColor("kDef_ReadOnly_Color", 120, 120, 120, 255);
        public static readonly MyColor kDef_SelectedRect_Color = new MyColor("kDef_SelectedRect_Color", 0, 120, 215, 255);
        public static readonly MyColor kDef_ShapeSelected_Color = new MyColor("kDef_ShapeSelected_Color", 255, 140, 0, 255);
        public static readonly MyColor kDef_SharedEditorGB_BackColor = new MyColor("kDef_SharedEditorGB_BackColor", 200, 230, 200, 255);
        public static readonly MyColor kDef_SingleEq_BackColor = new MyColor("kDef_SingleEq_BackColor", 255, 255, 255, 255);
        public static readonly MyColor kDef_SingleEq_Cmt_BackColor = new MyColor("kDef_SingleEq_Cmt_BackColor", 250, 250, 235, 255);
        public static readonly MyColor kDef_StackView_BackColor = new MyColor("kDef_StackView_BackColor", 255, 255, 255, 255);
        public static readonly MyColor kDef_Stk_Pressed_BackColor = new MyColor("kDef_Stk_Pressed_BackColor", 200, 220, 250, 255);
        public static readonly MyColor kDef_TTDiag_BackColor = new MyColor("kDef_TTDiag_BackColor", 255, 255, 225, 255);
        public static readonly MyColor kDef_TextField_Selected_Color = new MyColor("kDef_TextField_Selected_Color", 180, 210, 255, 255);
        public static readonly MyColor kHeaderPnl_BackColor = new MyColor("kHeaderPnl_BackColor", 225, 230, 240, 255);
        public static readonly MyColor kKeyboard_BackColor = new MyColor("kKeyboard_BackColor", 205, 208, 214, 255);
        public static readonly MyColor kListBorderColor = new MyColor("kListBorderColor", 180, 180, 180, 255);
        public static readonly MyColor kList_BackColor = new MyColor("kList_BackColor", 255, 255, 255, 255);
        // Not a colour to paint: the amount a background is darkened by (base - kMac_Adjust_BackColor).
        public static readonly MyColor kMac_Adjust_BackColor = new MyColor("kMac_Adjust_BackColor", 12, 12, 12, 0);
        public static readonly MyColor kMainPnl_BackColor = new MyColor("kMainPnl_BackColor", 240, 240, 240, 255);
        public static readonly MyColor kTitle_BackColor = new MyColor("kTitle_BackColor", 225, 230, 240, 255);
        public static readonly MyColor kVM_Color_Down = new MyColor("kVM_Color_Down", 120, 160, 230, 255);
        public static readonly MyColor kVM_Color_Up = new MyColor("kVM_Color_Up", 230, 230, 230, 255);

        //========  file tree and resources  =======================================
        public const char kSeparator = '/';
        public const string kCheckMyDrawingIsCalled = "CheckMyDrawing: ";
        public const string kGlobalBackgroundImage = "TMA_Background.png";
        public const string kRoot_dirName = "root";
        public const string kSeparatorStr = "/";
        public const string kSeparator_mac = "/";
        public const string kSeparator_win = "\\";
        public const string kTrash_dirName = "Trash";

        //========  file-picker and menu icons  =====================================
        public static ML.EntityPair kFileIcon { get { return Entity.FileIcon; } }
        public static ML.EntityPair kFileIconCld { get { return ML.EntityPair.makeEntityCopy(Entity.FileIcon, kReadOnly_IconColor); } }
        public static ML.EntityPair kFileIconCld_Edit { get { return ML.EntityPair.makeEntityCopy(Entity.FileIcon, kReadWrite_IconColor); } }
        public static ML.EntityPair kFolderIcon { get { return Entity.DirWin; } }
        public static ML.EntityPair kFolderIcon_Cld { get { return Entity.DirWin_Cld; } }
        public static ML.EntityPair kFolderIcon_ShCld { get { return ML.EntityPair.makeEntityCopy(Entity.DirWin_Cld, kReadWrite_IconColor); } }
        public static ML.EntityPair kFolderOpenIcon { get { return Entity.DirWin_Open; } }
        public static ML.EntityPair kFolderOpenIcon_Cld { get { return Entity.DirWin_CldOpen; } }
        public static ML.EntityPair kFolderOpenIcon_ShCld { get { return ML.EntityPair.makeEntityCopy(Entity.DirWin_CldOpen, kReadWrite_IconColor); } }
        public static ML.EntityPair kMenu_SubMenu_Arrow { get { return Entity.ArrowTriRight; } }
    }
}
