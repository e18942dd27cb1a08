using System.Diagnostics.SymbolStore;
using DebugStuff;
#if use_jetbrains
using JetBrains.Annotations;
#endif // use_jetbrains
using static DebugStuff.MyDebug;
using static DebugStuff.Global;

#if MONODROID
using Android.Content.Res;
#elif MAUI_BUILD
using eqe_playground;
#else // MONODROID
#endif // MONODROID

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Chat : MyForms.MyFormType
        {
            public class MyChatMessage : MyStack
            {
                public string DumpExtraStuff() // NOT static
                {
                    return "";
                }

                public MyChatMessage( string indent, string debug_name )
                    : base( indent, debug_name, null, false, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Center )
                {
                    this.SetChildren_FontSize( indent, SysConst.kDef_Button_FontSize );
                }

                public override bool isEqualTo( string indent, MyBase n ) // NOT static
                {
                    if( this.GetType() != n.GetType() ) return false;
                    if( !isEqualTo_recurse( indent + "    ", n ) ) return false;
                    return true;
                }

            }; // public class MyChatMessage : MyStack

            public static void PN_Clk__headerPnl( string indent )
            {
                _this_.clearListSelections( indent );
            }
    
            public static void PN_Clk__contentPnl( string indent )
            {
            }

            public static void PN_Clk__keyboardPnl( string indent )
            {
                _this_.clearListSelections( indent );
            }

            public static void PN_Clk__txtMsgPnl( string indent )
            {
                _this_.clearListSelections( indent );
            }

            public static void PN_Clk__waitPnl( string indent )
            {
            }

            public static void PN_Clk__msgsListPnl( string indent ) {}

            public static void PN_Clk__groupsListPnl( string indent ) {}

            public static void PN_Clk__txtMsgListPnl( string indent ) {}

            public static void ED_Foc__entryEditor( string indent ) {}

            public static void ED_Unfoc__entryEditor( string indent ) {}

            public static void ED_Chngd__entryEditor( string indent ) {}

            public static void PN_Clk__txtMsgList( string indent ) {}

            public static void LV_Clk__txtMsgList( string indent )
            {
                if( APP.doDoubleClickOnSingle )
                {
                    _this_.ListDoubleClick( txtMsgList() );
                }
            }

            public static void BT_Clk__keyboardBut( string indent )
            {
                MyKeyboard.ToggleKeyboard( indent, false );
            }

            public override void SetKeyboard( string indent, bool on_off )
            {
                MyForms.SetKeyboard( indent, this, on_off );
                ResizeForKeyboard( indent, on_off );
            }

		    public static void PN_Clk__orgsPnl( string indent ) {}

            public override bool Click_Handler( string indent, string method_str )
            {
                bool rv = true;
                MyDebug.DPrint( sprintf( "{0} method_str:  {1}  ", indent, method_str ), false, "Click_Handler", false );
                switch( method_str )
                {
                case "Form_Chat_BT_Clk__backBut"       : BT_Clk__backBut( indent );                  break;
                case "Form_Chat_BT_Clk__forwardBut"    : doForwardButton( indent );                  break;
                case "Form_Chat_BT_Clk__connectedBut"  : BT_Clk__connectedBut( indent );             break;
                case "Form_Chat_BT_Clk__hamburgerBut"  : BT_Clk__hamburgerBut( indent );             break;
                case "Form_Chat_BT_Clk__keyboardBut"   : BT_Clk__keyboardBut( indent );              break;
                case "Form_Chat_BT_Clk__homeBut"       : BT_Clk__homeBut( indent );                  break;
                case "Form_Chat_BT_Clk__openPickerBut" : BT_Clk__openPickerBut( indent );            break;
                case "Form_Chat_BT_Clk__sendBut"       : BT_Clk__sendBut( indent );                  break;
                case "Form_Chat_ED_Chngd__entryEditor" : ED_Chngd__entryEditor( indent );            break;
                case "Form_Chat_ED_Foc__entryEditor"   : ED_Foc__entryEditor( indent );              break;
                case "Form_Chat_ED_Unfoc__entryEditor" : ED_Unfoc__entryEditor( indent );            break;
                case "Form_Chat_LV_Clk__contactList"   : LV_Clk__contactList( indent );              break;
                case "Form_Chat_LV_Clk__groupsList"    : LV_Clk__groupsList( indent );               break;
                case "Form_Chat_LV_Clk__txtMsgList"    : LV_Clk__txtMsgList( indent );               break;
                case "Form_Chat_PN_Clk__contactListPnl": PN_Clk__contactListPnl( indent );           break;
                case "Form_Chat_PN_Clk__contactsPnl"   : PN_Clk__contactsPnl( indent );              break;
                case "Form_Chat_PN_Clk__contentPnl"    : PN_Clk__contentPnl( indent );               break;
                case "Form_Chat_PN_Clk__entryPnl"      : PN_Clk__entryPnl( indent );                 break;
                case "Form_Chat_PN_Clk__headerPnl"     : PN_Clk__headerPnl( indent );                break;
                case "Form_Chat_PN_Clk__iconPanel"     : PN_Clk__iconPanel( indent );                break;
                case "Form_Chat_PN_Clk__keyboardPnl"   : PN_Clk__keyboardPnl( indent );              break;
                case "Form_Chat_PN_Clk__mainPnl"       : PN_Clk__mainPnl( indent );                  break;
                case "Form_Chat_PN_Clk__groupsListPnl" : PN_Clk__groupsListPnl( indent );            break;
                case "Form_Chat_PN_Clk__txtMsgListPnl" : PN_Clk__txtMsgListPnl( indent );            break;
                case "Form_Chat_PN_Clk__txtMsgPnl"     : PN_Clk__txtMsgPnl( indent );                break;
                case "Form_Chat_LB_Clk__orgsLbl"       : break;
                case "Form_Chat_PN_Clk__diagPnl"       : break;
                case "Form_Chat_LB_Clk__contactsLbl"   : break;
                case "Form_Chat_LB_Clk__txtMsgLbl"     : break;
                default:      // no case statement matches the method_str so indicate an error
                    rv = false;
                    break;
                }
                return rv;
            }
        }        // public class Form_Chat : MyForms.MyFormType
    }
}
