/*
 * Declares enumerations and one layout interface. Most enums take their values from declaration
 * order starting at 0, so inserting or reordering members changes the stored numbers. The [Flags]
 * enums instead use explicit single-bit values that combine with '|'. The TMA_Cloud namespace
 * holds command codes, permission levels, file-location, file-type and notification kinds, some
 * ending in a NumEnums member equal to the count of members above it.
 */
using System;
using System.ComponentModel;
using System.Xml.Schema;

using DebugStuff;

namespace EqE_App
{
    #region enums and classes used

    public enum Idiom
    {
        Unknown,
        Car,
        Desktop,
        Phone,
        Tablet,
        TV,
        Watch,
    }

    /// <summary>
    /// Each member is one bit of a long, so a value can carry several class types; 0x10000 is not
    /// assigned between myKeyboard and myMsgBox. none is 0, and Enum.HasFlag(none) is true for
    /// every value, so test for none with ==.
    /// </summary>
    [Flags]
    public enum bClassType : long
    {
        none = 0,
        myNode = 0x01,
        myStack = 0x02,
        myView_Stk = 0x04,
        myButton = 0x08,
        myLabel = 0x10,
        myEqLabel = 0x20,
        myTextField = 0x40,
        myCell = 0x80,
        myEqRow = 0x100,
        myEqCmt = 0x200,
        mySection = 0x400,
        myPage = 0x800,
        myProject = 0x1000,
        myKey = 0x2000,
        myKbRow = 0x4000,
        myKeyboard = 0x8000,
        myMsgBox = 0x20000,
        myDialog = 0x40000,
        myLogDialog = 0x80000,
        myMenuDiag = 0x100000,
        myNavBar = 0x200000,
        myTable = 0x400000,
        myTableRow = 0x800000,
        myGrabBar = 0x1000000,
        myScrollBar = 0x2000000,
        myMessage = 0x4000000,
        myLogView_Stk = 0x8000000,
        myMultiLineTF = 0x10000000,
        myFunction = 0x20000000,
        my_Unused_1 = 0x40000000,
        my_Unused_2 = -0x80000000L,
    }

    /// <summary>
    /// None is an alias of none with the same value 0. Both compare equal, and ToString on that
    /// value may return either name.
    /// </summary>
    public enum eCursorLoc
    {
        none,
        Left,
        Right,
        Box,
        Hidden,
        Touch,
        None = none,
    }

    public enum eDebug
    {
        Turn_On,
        Turn_Off,
        Leave_Alone,
    }

    // mirrored in dynamics.cpp GetEnumString()
    public enum ePlatform
    {
        /// <summary>
        /// Values are positional, IOS = 0 through Lnx = 6, so any insertion shifts the numbers the
        /// mirrored list depends on.
        /// </summary>
        IOS,
        Drd,
        UWP,
        MAC,
        Win,
        Crm,
        Lnx,
    };

    public enum eDevicePlatform
    {
        Android,
        iOS,
        WindowsPhone,
        Windows,
        WindowsTablet,
        SurfaceHub,
        Xbox,
        IoT,
        Unknown,
        tvOS,
        watchOS,
        macOS,
        Tizen,
        Linux,
    }

    public enum eDiagCheckBoxType
    {
        none,
        Marked,
        Share,
        Editor,
        Enable,
        Help,
        Call,
        Mute,
    }

    public enum eEqeType
    {
        Invalid,
        Given,
        Edit,
        Conversion,
        Answer,
        Chemistry,
        Other,
    }

    /// <summary>
    /// No member is 0: DoNothing is 0x01, so default(eKeyBehavior) has no name, and DoNothing must
    /// be set explicitly to be found with HasFlag.
    /// </summary>
    [Flags]
    public enum eKeyBehavior
    {
        DoNothing = 0x01,
        EverythingOff = 0x02,
        Menus_Off = 0x04,
        LeaveMenus_On = 0x08,
        LeaveKeyboard_On = 0x10,
        TurnKeyboard_Off = 0x20,
        LeaveToolTip_On = 0x40,
    }

    public enum eKeyDirection
    {
        Left,
        Right,
        Up,
        Down,
        PageUp,
        PageDown,
    }

    public enum eWhichBox
    {
        Left,
        Right,
        Modify,
        Center,
        Left_Static,
        Right_Static,
    }

    #region for grid lines and borders and maybe cursors later
    /// <summary>
    /// Sides take bits 0x01 to 0x08, and the weights Thick, Mid and Thin are separate bits, so a
    /// side and a weight combine, e.g. Top | Thick = 0x11. TopBottom is 0x03, LeftRight 0x0C and
    /// All 0x0F, which carries no weight bit.
    /// </summary>
    [Flags]
    public enum eBorderType : long
    {
        none = 0,
        Top = 0x01,
        Bottom = 0x02,
        Left = 0x04,
        Right = 0x08,
        Thick = 0x10,
        Mid = 0x20,
        Thin = 0x40,
        drawLast = 0x80,    // static lines

        TopBottom = Top | Bottom,
        LeftRight = Left | Right,
        All = TopBottom | LeftRight
    };
    #endregion for grid lines and borders and maybe cursors later

    #region for gradient shading and maybe pat-em down later
    // mirrored in dynamics.cpp GetEnumString()
    public enum eGradientDir
    {
        horz,                  // left to right
        vert,                   // top to bottom
        fwdDiag,            // '/' lower left to upper right
        backDiag,           // '\' lower right to upper left
        radial              // center out
    };
    #endregion for gradient shading and maybe pat-em down later

    public enum eStkDir
    {
        invalid,
        Vert_BotUp,
        Vert_TopDown,
        Horz_LeftRight,
        Random,
    }

    #region for helping to move around editing equations
    // ones used throughout
    //--------------------------------

    #region size/pos and equation rules
    // mirrored in dynamics.cpp GetEnumString()
    public enum eEqRules
    {
        None,       // all rules are turned off.
        ReadOnly,   // for drawing all (makes equations read_only
        TBD,        // to be determined; this is for logview but maybe for others
    };
    #endregion size/pos and equation rules

    #region eHorzAlign
    // mirrored in dynamics.cpp GetEnumString()
    public enum eHorzAlign
    {
        /// <summary>
        /// invalid is 0 and so the default; ML_Stk_Parse in EqParser compares attr.justify against
        /// it before reading the value.
        /// </summary>
        invalid,
        Left,
        Center,
        Right,
    };
    #endregion eHorzAlign

    #region eFontType
    public enum eFontType
    {   // this is the input to this function: new_font(string indent, int fontsize, eFontType ft)
        // this is used when there isn't any font to deduce from the node's attributes
        NoChange, // current font will be maintained. i.e. call new_font with current script and nothing else.
        Default,
        Node_Default,
        Node_Italic,
        Node_Bold,
        /// <summary>
        /// Value 5, the number of members above it; None comes after it with 6, so anything sized
        /// by NumberOfFonts has no slot for None.
        /// </summary>
        NumberOfFonts,
        None
    }
    #endregion eFontType

    #region eVertAlign
    // mirrored in dynamics.cpp GetEnumString()
    public enum eVertAlign
    {
        invalid,
        Top,
        Center,  // glyph/default
        Bottom,
    };
    #endregion eVertAlign

    #region eXmlColors
    public enum eXmlColors
    {
        Default,                    // foreground = Black,       background = Transparent,
        eNode_BackColor_1,          // foreground = LightYellow, background = Transparent,
        eNode_BackColor_2,          // foreground = LightYellow, background = Transparent,
        eNode_BackColor_3,          // foreground = LightYellow, background = Transparent,
        eNode_BackColor_4,          // foreground = Plum,        background = Transparent,
        eNode_BackColor_5,          // foreground = DarkGoldenRod, background = Transparent,
        eNode_BackColor_Highlight,  // foreground = Yellow,      background = Yellow,
    };
    #endregion eXmlColors
    #endregion helping to move around editing equations

    //--------------------------------
    //  done with this while(1) {} testing this interface thing
    //--------------------------------
    public interface iSoftLayout
    {
        /// <summary>
        /// Is_In has double and int overloads that take both coordinates, while IsX_In and IsY_In
        /// each take one coordinate.
        /// </summary>
        MyPoint myLoc_Copy { get; set; }
        bool Is_In(double x, double y);
        bool Is_In(int x, int y);
        bool IsX_In(double x);
        bool IsY_In(double y);
    }
    #endregion enums and classes used
}

namespace TMA_Cloud
{
    /// <summary>
    /// Codes take their numbers from order, none = 0 upward, and NumEnums equals the count of
    /// members above it. unused_3 to unused_5 hold positions, so removing them or inserting a
    /// member earlier changes every later code, NumEnums included.
    /// </summary>
    public enum eCloudCmd
    {
        none,
        Resp_Success,
        Resp_Fail,
        Add_User,
        Add_UserToGroup,
        RemoveUserFromGroup,
        Add_Group,
        Delete_Group,
        Add_GroupUser,
        Get_GroupUsers,
        Delete_GroupUsers,
        SetPassword,
        SetValidatedUser,
        Get_Groups,
        Get_ShareFileUsers,
        Get_EqSolution,
        Connect_DataTooCloud,
        Disconnect,
        SendTo,
        ReceiveFrom,
        AllowControl,
        Get_File_GroupUsers,
        FileListDeleted,
        ShareFileList,
        SystemFileList,
        FileList,
        FileGet_xml,
        FilePut_xml,
        SystemFilePut_xml,
        FileNew,
        DirNew,
        Rename,
        Delete_File,
        PermDelete_File,
        Delete_Dir,
        Undelete,
        Update_Dir,
        PingBackground,
        Ping,
        Push_StillAlive,
        Push_UpdateFile,
        Add_ShareContact,
        CreatePDF,
        Put_Context,
        Get_Context,
        Push_JiraFile,
        GetUserInfo,
        PutUserInfo,
        Get_GroupsImIn,
        Send_VerifyCode,
        Get_DirStruct,
        ResetPassword,
        Change_Username,
        SetNickname,
        SetClassName,
        EditRequest,
        Mod_Group,
        SetShareFile,
        Set_CanEditGrp,
        Del_ShareContact,
        Mod_ShareContact,
        Get_AllContacts,
        TMAInfo,
        SetHelpFlag,
        DeleteAccount,
        Del_ShareContactAll,
        Sync_Contacts,
        GetServerUrl,
        MyCld_PutUrls__NA,
        MyCld_Register__NA,
        MyCld_Status,
        MyCld_Ping,
        MyCld_OtherCldCnct,
        GetCldLayoutState,
        SendCldLayout,
        MyCld_ConsoleCnct,
        TraceFileGet_xml,
        PushNotifyFile_Cld,
        PushNotify_App,
        Push_KeepAlive,
        PushNotifyLogin_Cld,
        PushReConnectVMs,
        Restart_TMA,
        FileListRecycled,
        PushTrace,
        PushNotify_Chat,
        ServerCheck,
        GetAcctStatus,
        Validate_DataTooCloud,
        Add_UserToAcct,
        Delete_UsersFromAcct,
        Delete_UserFromAcct,
        Get_UsersOnAcct,
        FilePush_xml,
        VoicePush,
        unused_3,
        unused_4,
        unused_5,
        NumEnums,
    }

    /// <summary>
    /// NumEnums is 3 here and 4 in eFSPermission, in each case the count of members above it.
    /// </summary>
    public enum eContactPermission
    {
        none,
        read_only,
        read_write,
        NumEnums,
    }

    /// <summary>
    /// synced and read_only are separate bits, so a contact with both is 0x03; none is 0.
    /// </summary>
    [Flags]
    public enum eContactStatus
    {
        none = 0,
        synced = 0x01,
        read_only = 0x02,
    }

    public enum eDiscoReason
    {
        none,
        AnotherUser,
        ServerReboot,
    }

    public enum eFSPermission
    {
        none,
        read_only,
        read_write,
        shared,
        NumEnums,
    }

    public enum eFileLoc
    {
        none,
        local,
        cloud_my,
        cloud_only,
        both,
        local_only,
    }

    public enum eFileType
    {
        none,
        tutorial,
        equation,
        text,
        bitmap,
        directory,
    }

    public enum eNotify
    {
        none,
        mod,
        share,
        editby,
        helpflag,
    }
}
