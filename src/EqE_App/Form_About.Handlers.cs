/*
 * Handles input for the about screen and builds its text. ProcessKey and Click_Handler are the two
 * entry points. ProcessKey turns the Clear key into back navigation. Click_Handler maps control
 * method strings to the static BT_Clk__/PN_Clk__ handlers, and most of those hand off to shared
 * MyForms navigation using this form's type. The about lines come from the revision/build value,
 * the compile time and the current year. The reset button opens a confirmation box, and its OK
 * callback clears both user and app data.
 */
using System;
using DebugStuff;
using static EqE_App.APP;
using TMA_Cloud;

namespace EqE_App
{
    
//   _   _ _____    _    ____   ___  _   _ _____ 
//  | | | | ____|  / \  |  _ \ / _ \| | | |_   _|
//  | |_| |  _|   / _ \ | | | | | | | | | | | |  
//  |  _  | |___ / ___ \| |_| | |_| | |_| | | |  
//  |_| |_|_____/_/   \_\____/ \___/ \___/  |_|  
                                             
    //==[ Form ]==================================================[ Panel ]==
	public partial class MyForms
	{
        public partial class Form_About : MyFormType
        {

//    ___        _                            
//   / _ \ _   _| |_ ___ _ __     _ __ ___ ___
//  | | | | | | | __/ _ \ '__|   | '__/ __/ __|
//  | |_| | |_| | ||  __/ |      | |  \__ \__ \
//   \___/ \__,_|\__\___|_|      |_|  |___/___/
                                          
//==[ GET - PROC's ]==============================================================
#region ===== [ GET - PROC's ] =====

#endregion

#region ===== [ OnFormOpen ] =====

#endregion

//  ____              _                            _           
// | __ )  ___  _   _| |_ ___  _   _  ___ _ __    | | ___ ___ 
// |  _ \ / _ \| | | | __/ _ \| | | |/ _ \ '_ \   | |/ __/ __|
// | |_) | (_) | |_| | || (_) | |_| |  __/ | | |  | | (__\__ \
// |____/ \___/ \__,_|\__\___/ \__,_|\___|_| |_|  |_|\___|___/
         
//==[ KEY/BUTTON PROC's ]=========================================================
#region ===== [ KEY/BUTTON PROC's ] =====
        public override bool ProcessKey( string indent, APP.MyToDo td)
        {
            // td carries the key or button code to act on, and the debug line logs it next to this
            // form's NamedPtr.
            eToDo key = td._myToDo;
            MyDebug.DPrint(($"{indent}{NamedPtr}      {key}"));

            // Only eButton_Clear does anything here; every other listed code and any unlisted code
            // falls through to the same return.
            switch (key)
            {
                case eToDo.none: break;
                case eToDo.eButton_Up   : break;
                case eToDo.eButton_Down : break;
                case eToDo.eButton_Left : break;
                case eToDo.eButton_Right: break;
                case eToDo.eButton_ParAdd: case eToDo.eButton_ParDelete:
                case eToDo.eButton_PgUp  : case eToDo.eButton_PgDn     :
                case eToDo.eButton_Tab   :
                    break;
                case eToDo.eButton_Ctrl_M:
                    break;
                case eToDo.eButton_Clear:
                    BT_Clk__backBut(indent);
                    break;
            }
            // false is returned even after Clear has run the back handler, so callers always see
            // the key as unhandled.
            return false;   // handled == false
        }
        public override void doReopenStuff( string indent, bool alternate)
        {
            // On reopen, the connected indicator is refreshed from the cloud's current
            // user-connection state, queried with a null argument.
            doConnected(indent, TMA_Cloud.xCloud.isConnected_User(null));
        }

        public static MyArrayList<string>   buildAboutStrings()
        {
            MyArrayList<string> rr = new MyArrayList<string>();

            // Remove(0,4) drops the first four characters of compiledTime before formatting; a
            // compiledTime shorter than four characters would make Remove throw
            // ArgumentOutOfRangeException.
            rr.Add(Global.sprintf("Rev: {0} {1}", Rev_and_Build, APP.compiledTime.Remove(0,4)));
            // The year is read from the clock when this runs, not fixed at build time.
            rr.Add(Global.sprintf("@ {0} Example Works Ltd.", DateTime.Now.Year));
            rr.Add("All rights reserved.");

            return rr;
        }
        
        /// <summary>
        /// Joins buildAboutStrings into one string with "\n" after every line, so the three lines
        /// give a string ending in a newline.
        /// </summary>
        private static string getAboutText()
        {
            MyArrayList<string> ll = buildAboutStrings();

            // Starts empty so an empty list would return "".
            string sval = "";
            foreach(string s in ll)
                sval += s + "\n";

            return sval;
        }

        //-[ access to batch method svn values ]----------
        public static string[]     svn             { get { return APP.svn_raw.Replace("\r","").Split('\n'); } }
        /// <summary>
        /// svn re-splits APP.svn_raw on every access, with carriage returns stripped first so CRLF
        /// text splits cleanly on '\n'. This returns the first line that starts with the given
        /// prefix, or "" when none does. An empty prefix matches the first line.
        /// </summary>
        public static string       getSVN_LineBeginsWith( string begins_width)
        {

            foreach (string s in svn)
                if (s.StartsWith(begins_width))
                    return s;

            return "";
        }



        /// <summary>
        /// OK callback for the reset confirmation: logs, then clears user data and then app data,
        /// each with a null argument.
        /// </summary>
        public static void onOkBut() { MyDebug.DPrint(Global.sprintf("Got OK, delete CalriZa dir for reseting device")); APP.m_ClearUserData(null); APP.m_ClearAppData(null); }
        /// <summary>
        /// Cancel callback for the reset confirmation; choosing cancel leaves all data as it was.
        /// </summary>
        public static void onCancelBut() { }

        //-[ BT_Clk__XXX ]--------------------------------
        public static void BT_Clk__resetBut( string indent)
        {
            // Does not reset directly; the reset only happens if the user picks OK, which invokes
            // onOkBut.
            MyForms.OpenMsgBox_OKBut_CancelBut( indent, "Set CalriZa to factory settings?", onOkBut, onCancelBut);
        }
        public static void BT_Clk__copyBut( string indent)
        {
            // Gathers the same newline-joined about text that buildAboutStrings produces.
            string sval = getAboutText();
        }
        public static void BT_Clk__connectedBut( string indent)
        {
            // Uses a fresh indent from MyDebug.GetIndent rather than the passed indent, together
            // with this form's type.
            MyForms.doConnectedButton(MyDebug.GetIndent("BT_Clk__connectedBut"), _this_.theType);
        }
        public static void PN_Clk__headerPnl( string indent)
        {

        }

        public static void PN_Clk__contentPnl( string indent)
        {

        }

        public static void PN_Clk__iconWait( string indent)
        {

        }

        public static void PN_Clk__iconPanel( string indent)
        {
            // The icon panel click defers entirely to the shared MyForms icon handler.
            MyForms.doIconButton();
        }

        public static void BT_Clk__backBut( string indent)
        {
            // Back navigation is shared by the back button, the close button and the Clear key
            // through ProcessKey.
            MyForms.doBackButton(indent, _this_.theType);
        }
        public static void PN_Clk__mainPnl( string indent)
        {

        }

        public static void PN_Clk__waitPnl( string indent)
        {

        }

        public static void PN_Clk__msgIcon( string indent)
        {

        }

        public static void PN_Clk__msgPnl( string indent)
        {

        }

        public static void BT_Clk__hamburgerBut( string indent)
        {
            // The hamburger menu is handled by MyForms, given this form's type so it knows where
            // it was opened from.
            MyForms.doHamburgerButton(indent, _this_.theType);
        }
        // if metbod click handler happens first, have it take action and return true so Class_Handler doesn't mess with it
        public override bool Click_Handler(string indent, string method_str)
        {
            // Starts as handled; only the default case clears it.
            bool result_b = true;

            MyDebug.DPrint(($"{indent} method_str:  {method_str}  "));

            switch (method_str)
            {
                // Back and close buttons share one action.
                case "Form_About_BT_Clk__backBut":
                case "Form_About_BT_Clk__closeBut":
                                                    BT_Clk__backBut(indent);
                                                    break;
                case "Form_About_BT_Clk__hamburgerBut":
                                                    BT_Clk__hamburgerBut(indent);
                                                    break;	
                case "Form_About_BT_Clk__forwardBut":
                                                    // Forward goes straight to MyForms without a local
                                                    // handler.
                                                    MyForms.doForwardButton(indent);
                                                    break;
                case "Form_About_BT_Clk__connectedBut":
                                                    BT_Clk__connectedBut(indent);
                                                    break;
                case "Form_About_BT_Clk__copyBut":
                                                    BT_Clk__copyBut(indent);
                                                    break;
                case "Form_About_BT_Clk__resetBut":
                                                    BT_Clk__resetBut(indent);
                                                    break;
                case "Form_About_PN_Clk__contentPnl":
                                                    PN_Clk__contentPnl(indent);
                                                    break;
                case "Form_About_PN_Clk__headerPnl":
                                                    PN_Clk__headerPnl(indent);
                                                    break;
                case "Form_About_PN_Clk__iconPanel":
                                                    PN_Clk__iconPanel(indent);
                                                    break;
                case "Form_About_PN_Clk__mainPnl":
                                                    PN_Clk__mainPnl(indent);
                                                    break;
                // Label clicks are matched so they count as handled, even though they do nothing.
                case "Form_About_LB_Clk__Aboutlbl":
                                                    break;
                case "Form_About_LB_Clk__PassLbl":
                                                    break;
                case "Form_About_LB_Clk__label1":
                                                    break;
                default:
                                                    // Unrecognised method strings report false so the
                                                    // click can be handled elsewhere.
                                                    result_b = false;
                                                    break;
            }
            return result_b;
        }

#endregion


        }

    }
}
