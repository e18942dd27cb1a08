/*
 * Routes the profile form's UI event names to their handlers. Each string is made of the form
 * name, an event kind (BT_Clk, PN_Clk, TB_Chngd, TB_Foc, TB_Unfoc or LB_Clk) and a control name.
 * Click_Handler returns true for every listed name, including label clicks that do nothing, and
 * false for any other string.
 */
namespace EqE_App;

using DebugStuff;
using TMA_Cloud;

using static MyForms.Form_Profile;
using static TMA_Cloud.xCloud;

public partial class MyForms {
	public partial class Form_Profile : MyFormType {
		public override bool Click_Handler(string indent, string method_str) {
			bool handled = true;
			MyDebug.DPrint($"{indent} method_str:  {method_str}  ");

			switch (method_str) {
			case "Form_Profile_BT_Clk__backBut":		BT_Clk__backBut(indent);	break;
			case "Form_Profile_BT_Clk__forwardBut":		MyForms.doForwardButton(indent);	break;
			case "Form_Profile_BT_Clk__connectedBut":	BT_Clk__connectedBut(indent);	break;
			case "Form_Profile_BT_Clk__hamburgerBut":	BT_Clk__hamburgerBut(indent);	break;
			case "Form_Profile_BT_Clk__homeBut":		BT_Clk__homeBut(indent);	break;
			case "Form_Profile_BT_Clk__openPickerBut":	BT_Clk__openPickerBut(indent);	break;
			case "Form_Profile_BT_Clk__contactsBut":	BT_Clk__contactsBut(indent); break;
			// After the show-password handler runs, the button's bitmap is refreshed so its image
			// is redrawn after the toggle.
			case "Form_Profile_BT_Clk__showPWBut":
				BT_Clk__showPWBut(indent);
				_myShowPWBut.refreshMe_BM(indent);
				break;
			case "Form_Profile_BT_Clk__saveBut":		BT_Clk__saveBut(indent); break;
			case "Form_Profile_BT_Clk__clrPicBut":		BT_Clk__clrPicBut(indent); break;
			case "Form_Profile_BT_Clk__loadPicBut":		BT_Clk__loadPicBut(indent); break;
			case "Form_Profile_BT_Clk__helpBut":		BT_Clk__helpBut(indent);	break;

			case "Form_Profile_PN_Clk__contentPnl":		PN_Clk__contentPnl(indent);	break;
			// A buttonPnl click is handled by the same handler as a content panel click.
			case "Form_Profile_PN_Clk__buttonPnl":		PN_Clk__contentPnl(indent);	break;
			case "Form_Profile_PN_Clk__headerPnl":		PN_Clk__headerPnl(indent);	break;
			case "Form_Profile_PN_Clk__iconPanel":		PN_Clk__iconPanel(indent);	break;
			case "Form_Profile_PN_Clk__mainPnl":		PN_Clk__mainPnl(indent);	break;
			case "Form_Profile_PN_Clk__signingInPnl":	PN_Clk__signingInPnl(indent);	break;

			case "Form_Profile_TB_Chngd__nicknameTB":	TB_Chngd__nicknameTB(indent);	break;
			case "Form_Profile_TB_Chngd__PassTB":		TB_Chngd__PassTB(indent); break;
			case "Form_Profile_TB_Chngd__UserTB":		TB_Chngd__UserTB(indent);	break;

			// The focus handler runs first, then the form's navigation index is set to the focused
			// password box through _this_, which must be non-null at this point.
			case "Form_Profile_TB_Foc__newPassTB":		TB_Foc__NewPassTB(indent); _this_.Nav_setCurrentIdx(newPassTB()); break;
			case "Form_Profile_TB_Foc__currPassTB":		TB_Foc__CurrPassTB(indent); _this_.Nav_setCurrentIdx(currPassTB()); break;
			// Nickname focus has no handler of its own; it only switches the on-screen keyboard on
			// automatically.
			case "Form_Profile_TB_Foc__nicknameTB":		MyKeyboard.Keyboard_AutoOn(indent); break;

			case "Form_Profile_TB_Unfoc__nicknameTB":	TB_Unfoc__nicknameTB(indent); break;
			case "Form_Profile_TB_Unfoc__newPassTB":	TB_Unfoc__NewPassTB(indent);	break;
			case "Form_Profile_TB_Unfoc__currPassTB":	TB_Unfoc__CurrPassTB(indent); break;
			case "Form_Profile_TB_Unfoc__UserTB":		TB_Unfoc__UserTB(indent);	break;
			case "Form_Profile_TB_Unfoc__ClassTB": 		TB_Unfoc__ClassTB(indent);	break;
			case "Form_Profile_TB_Foc__ClassTB": 		TB_Foc__ClassTB(indent);	break;

			case "Form_Profile_BT_Clk__keyboardBut":	BT_Clk__keyboardBut(indent); break;

			// Label clicks count as handled with no action, so they return true rather than
			// falling through to false.
			case "Form_Profile_LB_Clk__passLbl":		break;
			case "Form_Profile_LB_Clk__userLbl":		break;
			case "Form_Profile_LB_Clk__signingInLbl":	break;
			case "Form_Profile_LB_Clk__picLbl":			break;
			case "Form_Profile_LB_Clk__titleLbl":		break;

			// Any name not listed above returns false.
			default:
				handled = false;
				break;
			}

			return handled;
		}
	}
}
