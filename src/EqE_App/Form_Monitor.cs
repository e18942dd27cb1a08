/*
 * Defines a monitor screen whose layout is declared in an embedded XML string. The string nests
 * panels, ten vm labels, status buttons, group and contact list views, and a header row of
 * navigation buttons. A single instance is created lazily by makeInstance and reached through
 * _this_. Every control accessor finds its control by name through getInstance against that
 * instance, so each call does a fresh lookup. getServerStates checks the has_VM_n flags in slot
 * order. For each enabled slot it pings that monitor address and passes the result text and
 * success flag to setupLabel for that slot's label.
 */
using System;
using System.Net;
using DebugStuff;
using MathNet.Numerics.Statistics;
using TMA_Cloud;
using static DebugStuff.Global;

namespace EqE_App
{
//   _____                   
//  |  ___|__  _ __ _ __ ___  
//  | |_ / _ \| '__| '_ ` _ \ 
//  |  _| (_) | |  | | | | | |
//  |_|  \___/|_|  |_| |_| |_|
                                    
	//==[ Form ]==================================================[ Panel ]==
	public partial class MyForms
	{
        public partial class Form_Monitor : MyFormType
        {
            /// <summary>
            /// The one shared form instance; it is null until makeInstance runs and is read by
            /// every accessor below.
            /// </summary>
            private static Form_Monitor             ___inst = null;
            /// <summary>
            /// Layout handed to the form builder through getXmlStr. The nesting runs mainPnl, then
            /// contentPnlBrdr, then contentPnl, which holds ServerPnl (vmLbl_1..10 plus statusBut
            /// and two spare buttons), keyboardPnl, groupsPnl and contactsPnl. headerPnl holds the
            /// navigation and icon buttons. Each ListView carries a list of obj entries with a name
            /// and two ints; contactList has four such entries.
            /// </summary>
            private static string                   __xml_str__ = "<class name=\"Form_Monitor\">   <class  type=\"Panel\" name=\"mainPnl\"                                  >       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >           <class  type=\"Panel\" name=\"contentPnl\"                       >               <class  type=\"Panel\" name=\"ServerPnl_Brdr\"               >                   <class  type=\"Panel\" name=\"ServerPnl\"                >                       <class  type=\"Label\" name=\"vmLbl_10\"             text=\"vm\" ></class>                       <class  type=\"Label\" name=\"vmLbl_9\"              text=\"vm\" ></class>                       <class  type=\"Label\" name=\"vmLbl_8\"              text=\"vm\" ></class>                       <class  type=\"Label\" name=\"vmLbl_7\"              text=\"vm\" ></class>                       <class  type=\"Label\" name=\"vmLbl_6\"              text=\"vm\" ></class>                       <class  type=\"Label\" name=\"vmLbl_5\"              text=\"vm\" ></class>                       <class  type=\"Label\" name=\"vmLbl_4\"              text=\"vm\" ></class>                       <class  type=\"Label\" name=\"vmLbl_3\"              text=\"vm\" ></class>                       <class  type=\"Label\" name=\"vmLbl_2\"              text=\"vm\" ></class>                       <class  type=\"Label\" name=\"vmLbl_1\"              text=\"vm\" ></class>                       <class  type=\"Button\" name=\"spareBut2\"           ></class>                       <class  type=\"Button\" name=\"spareBut1\"           ></class>                       <class  type=\"Button\" name=\"statusBut\"           text=\"Get Status\" ></class>                   </class>               </class>               <class  type=\"Panel\" name=\"keyboardPnl\"                  >                   <class  type=\"BitMap\" name=\"keyboardPB\"              ></class>               </class>               <class  type=\"Panel\" name=\"groupsPnl\"                    >                   <class  type=\"Panel\" name=\"groupsListPnl\"            >                       <class  type=\"ListView\" name=\"groupsList\"        ><list><obj><name> </name><int>0</int><int>300</int></obj></list></class>                   </class>               </class>               <class  type=\"Panel\" name=\"contactsPnl\"                  >                   <class  type=\"Panel\" name=\"contactsListPnl\"          >                       <class  type=\"ListView\" name=\"contactList\"       ><list><obj><name>Contact</name><int>0</int><int>150</int></obj><obj><name>Last Author</name><int>0</int><int>150</int></obj><obj><name>Last Msg Time</name><int>0</int><int>250</int></obj><obj><name>Last Message</name><int>0</int><int>350</int></obj></list></class>                   </class>               </class>           </class>       </class>       <class  type=\"Panel\" name=\"headerPnl\"                            >           <class  type=\"Button\" name=\"forwardBut\"                      icon=\"nav_right_256\" ></class>           <class  type=\"Button\" name=\"helpBut\"                         icon=\"help\" ></class>           <class  type=\"Button\" name=\"tipsBut\"                         icon=\"tool_tip\" ></class>           <class  type=\"Button\" name=\"touchBehaviorBut\"                ></class>           <class  type=\"Button\" name=\"iconBut\"                         text=\"Icon\" ></class>           <class  type=\"Button\" name=\"contactsBut\"                     icon=\"contacts_256\" ></class>           <class  type=\"Button\" name=\"hamburgerBut\"                    icon=\"hamburger\" ></class>           <class  type=\"Button\" name=\"homeBut\"                         icon=\"home\" ></class>           <class  type=\"Button\" name=\"openPickerBut\"                   icon=\"file_256\" ></class>           <class  type=\"Button\" name=\"backBut\"                         icon=\"nav_left_256\" ></class>           <class  type=\"Button\" name=\"connectedBut\"                    ></class>       </class>   </class> </class>";

            /// <summary>
            /// These flags pick which of the seven slots getServerStates pings. With these values,
            /// slots 1, 2, 5 and 6 are pinged, and slots 3, 4 and 7 are skipped without touching
            /// their labels.
            /// </summary>
            public static bool                      has_VM_1 = true;
            public static bool                      has_VM_2 = true;
            public static bool                      has_VM_3 = false;
            public static bool                      has_VM_4 = false;
            public static bool                      has_VM_5 = true;
            public static bool                      has_VM_6 = true;
            public static bool                      has_VM_7 = false;

            /// <summary>
            /// True once makeInstance has created the form.
            /// </summary>
            public static bool haveInstance() { return ___inst != null; }

            /// <summary>
            /// Idempotent: the null check means only the first call creates and builds the form,
            /// and later calls do nothing even if the layout would differ.
            /// </summary>
            public static void makeInstance( string indent)
            {
                if ( ___inst == null)
                {
                    ___inst = new Form_Monitor();
                    // ___inst is assigned before the build starts, so code reached during the
                    // build that reads _this_ already gets this instance.
                    StartBuildForm_Instance(indent, ___inst);
                }
            }

            /// <summary>
            /// Returns null before makeInstance has run.
            /// </summary>
            public static Form_Monitor _this_ { get { return ___inst; } }
            /// <summary>
            /// Static control references shared across the form. clearListSelections treats the two
            /// list fields as possibly null.
            /// </summary>
            public static MyControl_ListView        _myContactList;
            public static MyControl_Panel           _myContactListPnl;
            public static MyControl_Label           _myContactList_Label;
            public static MyControl_ListView        _myGroupsList;
            public static MyControl_Panel           _myGroupsListPnl;
            public static MyControl_Label           _myGroupsList_Label;
            public static MyControl_Panel           _myGroupsPnl;
            public static MyControl_Panel           _myContactsPnl;
            /// <summary>
            /// Selection state for the current group and thread, held statically so it outlives a
            /// single open of the form.
            /// </summary>
            public static CloudML.MyGroup           currentGroupName;
            public static Int64                     CurrentThreadID;
            public static string                    CurrentThreadName;
            public static string                    kInvalidOrg = "";
//   ____                _                    
//  | __ ) _   _ _ __ __| | ___ _ __  ___ _ 
//  |  _ \| | | | '__/ _` |/ _ \ '_ \/ __(_)
//  | |_) | |_| | | | (_| |  __/ | | \__ \_ 
//  |____/ \__,_|_|  \__,_|\___|_| |_|___(_)
    
        public Form_Monitor() : base( eForms.eForm_Monitor)
        {
        }

        /// <summary>
        /// Each private accessor looks the control up by form name "Form_Monitor" plus the name
        /// from __METHOD__, against ___inst. The cast throws InvalidCastException if the lookup
        /// returns a control of another type.
        /// </summary>
        private static MyControl_ListView contactList() { return (MyControl_ListView) getInstance("Form_Monitor", __METHOD__("contactList"), ___inst); }
        private static MyControl_ListView groupsList() { return (MyControl_ListView) getInstance("Form_Monitor", __METHOD__("groupsList"), ___inst); }
        private static MyControl_Panel groupsPnl() { return (MyControl_Panel) getInstance("Form_Monitor", __METHOD__("groupsPnl"), ___inst); }
        private static MyControl_Panel contactsPnl() { return (MyControl_Panel) getInstance("Form_Monitor", __METHOD__("contactsPnl"), ___inst); }
        private static MyControl_Panel groupsListPnl() { return (MyControl_Panel) getInstance("Form_Monitor", __METHOD__("groupsListPnl"), ___inst); }
        private static MyControl_Panel contactsListPnl() { return (MyControl_Panel) getInstance("Form_Monitor", __METHOD__("contactsListPnl"), ___inst); }
        private static MyControl_Button openPickerBut() { return (MyControl_Button) getInstance("Form_Monitor", __METHOD__("openPickerBut"), ___inst); }
        private static MyControl_Button homeBut() { return (MyControl_Button) getInstance("Form_Monitor", __METHOD__("homeBut"), ___inst); }
        private static MyControl_Button hamburgerBut() { return (MyControl_Button) getInstance("Form_Monitor", __METHOD__("hamburgerBut"), ___inst); }
        private static MyControl_Button contactsBut() { return (MyControl_Button) getInstance("Form_Monitor", __METHOD__("contactsBut"), ___inst); }
        private static MyControl_Button touchBehaviorBut() { return (MyControl_Button) getInstance("Form_Monitor", __METHOD__("touchBehaviorBut"), ___inst); }
        private static MyControl_Panel ServerPnl() { return (MyControl_Panel) getInstance("Form_Monitor", __METHOD__("ServerPnl"), ___inst); }
        private static MyControl_Button spareBut2() { return (MyControl_Button) getInstance("Form_Monitor", __METHOD__("spareBut2"), ___inst); }
        private static MyControl_Button spareBut1() { return (MyControl_Button) getInstance("Form_Monitor", __METHOD__("spareBut1"), ___inst); }
        private static MyControl_Button statusBut() { return (MyControl_Button) getInstance("Form_Monitor", __METHOD__("statusBut"), ___inst); }
        private static MyControl_Label vmLbl_1() { return (MyControl_Label) getInstance("Form_Monitor", __METHOD__("vmLbl_1"), ___inst); }
        private static MyControl_Label vmLbl_10() { return (MyControl_Label) getInstance("Form_Monitor", __METHOD__("vmLbl_10"), ___inst); }
        private static MyControl_Label vmLbl_9() { return (MyControl_Label) getInstance("Form_Monitor", __METHOD__("vmLbl_9"), ___inst); }
        private static MyControl_Label vmLbl_8() { return (MyControl_Label) getInstance("Form_Monitor", __METHOD__("vmLbl_8"), ___inst); }
        private static MyControl_Label vmLbl_7() { return (MyControl_Label) getInstance("Form_Monitor", __METHOD__("vmLbl_7"), ___inst); }
        private static MyControl_Label vmLbl_6() { return (MyControl_Label) getInstance("Form_Monitor", __METHOD__("vmLbl_6"), ___inst); }
        private static MyControl_Label vmLbl_5() { return (MyControl_Label) getInstance("Form_Monitor", __METHOD__("vmLbl_5"), ___inst); }
        private static MyControl_Label vmLbl_4() { return (MyControl_Label) getInstance("Form_Monitor", __METHOD__("vmLbl_4"), ___inst); }
        private static MyControl_Label vmLbl_3() { return (MyControl_Label) getInstance("Form_Monitor", __METHOD__("vmLbl_3"), ___inst); }
        private static MyControl_Label vmLbl_2() { return (MyControl_Label) getInstance("Form_Monitor", __METHOD__("vmLbl_2"), ___inst); }
        private static MyControl_Panel ServerPnl_Brdr() { return (MyControl_Panel) getInstance("Form_Monitor", __METHOD__("ServerPnl_Brdr"), ___inst); }

        /// <summary>
        /// These overrides let the shared base form reach this form's common controls. They use the
        /// two-argument getInstance without a form name. Several names, such as msgPnl, helpPnl and
        /// draggablePnl, are not declared in __xml_str__.
        /// </summary>
        public override MyControl_Panel mainPnl()           { return (MyControl_Panel)          getInstance(__METHOD__("mainPnl"),  ___inst); }
        public override MyControl_Panel headerPnl()         { return (MyControl_Panel)          getInstance(__METHOD__("headerPnl"),  ___inst); }
        public override MyControl_Button backBut()          { return (MyControl_Button)         getInstance(__METHOD__("backBut"),  ___inst); }
        public override MyControl_Button forwardBut()       { return (MyControl_Button)         getInstance(__METHOD__("forwardBut"),  ___inst); }
        public override MyControl_Button iconBut()          { return (MyControl_Button)         getInstance(__METHOD__("iconBut"),  ___inst); }
        public override MyControl_Button connectedBut()     { return (MyControl_Button)         getInstance(__METHOD__("connectedBut"),  ___inst); }
        public override MyControl_Button helpBut()          { return (MyControl_Button)         getInstance(__METHOD__("helpBut"),  ___inst); }
        public override MyControl_Button tipsBut()          { return (MyControl_Button)         getInstance(__METHOD__("tipsBut"),  ___inst); }
        public override MyControl_Panel contentPnlBrdr()    { return (MyControl_Panel)          getInstance(__METHOD__("contentPnlBrdr"),  ___inst); }
        public override MyControl_Panel contentPnl()        { return (MyControl_Panel)          getInstance(__METHOD__("contentPnl"),  ___inst); }
        public override MyControl_Panel keyboardPnl()       { return (MyControl_Panel)          getInstance(__METHOD__("keyboardPnl"),  ___inst); }
        public override MyControl_BitMap keyboardPB()       { return (MyControl_BitMap)         getInstance(__METHOD__("keyboardPB"),  ___inst); }
        public override MyControl_Panel draggablePnl()      { return (MyControl_Panel)          getInstance(__METHOD__("draggablePnl"),  ___inst); }
        public override MyControl_Panel draggableInnerPnl() { return (MyControl_Panel)          getInstance(__METHOD__("draggableInnerPnl"),  ___inst); }
        public override MyControl_Label draggableMsgLbl_1() { return (MyControl_Label)          getInstance(__METHOD__("draggableMsgLbl_1"),  ___inst); }
        public override MyControl_Label draggableMsgLbl_2() { return (MyControl_Label)          getInstance(__METHOD__("draggableMsgLbl_2"),  ___inst); }
        public override MyControl_Panel diagPnl()           { return (MyControl_Panel)          getInstance(__METHOD__("diagPnl"),  ___inst); }
        public override MyControl_Panel diagInnerPnl()      { return (MyControl_Panel)          getInstance(__METHOD__("diagInnerPnl"),  ___inst); }
        public override MyControl_Label diagMsgLbl_1()      { return (MyControl_Label)          getInstance(__METHOD__("diagMsgLbl_1"),  ___inst); }
        public override MyControl_Panel helpPnl()           { return (MyControl_Panel)          getInstance(__METHOD__("helpPnl"),  ___inst); }
        public override MyControl_Panel helpBorderPnl()     { return (MyControl_Panel)          getInstance(__METHOD__("helpBorderPnl"),  ___inst); }
        public override MyControl_Panel helpInnerPnl()      { return (MyControl_Panel)          getInstance(__METHOD__("helpInnerPnl"),  ___inst); }
        public override MyControl_Button helpContentsBut()  { return (MyControl_Button)         getInstance(__METHOD__("helpContentsBut"),  ___inst); }
        public override MyControl_Panel msgPnl()            { return (MyControl_Panel)          getInstance(__METHOD__("msgPnl"),  ___inst); }
        public override MyControl_Panel msgBorderPnl()      { return (MyControl_Panel)          getInstance(__METHOD__("msgBorderPnl"),  ___inst); }
        public override MyControl_Panel msgInnerPnl()       { return (MyControl_Panel)          getInstance(__METHOD__("msgInnerPnl"),  ___inst); }
        public override MyControl_Panel msgIcon()           { return (MyControl_Panel)          getInstance(__METHOD__("msgIcon"),  ___inst); }
        public override MyControl_Label msgLbl_5()          { return (MyControl_Label)          getInstance(__METHOD__("msgLbl_5"),  ___inst); }
        public override MyControl_Label msgLbl_4()          { return (MyControl_Label)          getInstance(__METHOD__("msgLbl_4"),  ___inst); }
        public override MyControl_Label msgLbl_3()          { return (MyControl_Label)          getInstance(__METHOD__("msgLbl_3"),  ___inst); }
        public override MyControl_Label msgLbl_2()          { return (MyControl_Label)          getInstance(__METHOD__("msgLbl_2"),  ___inst); }
        public override MyControl_Label msgLbl_1()          { return (MyControl_Label)          getInstance(__METHOD__("msgLbl_1"),  ___inst); }
        public override MyControl_Button msgCancelBut()     { return (MyControl_Button)         getInstance(__METHOD__("msgCancelBut"),  ___inst); }
        public override MyControl_Button msgOKBut()         { return (MyControl_Button)         getInstance(__METHOD__("msgOKBut"),  ___inst); }
        public override MyControl_Button msgBut_1()         { return (MyControl_Button)         getInstance(__METHOD__("msgBut_1"),  ___inst); }
        public override MyControl_Button msgBut_2()         { return (MyControl_Button)         getInstance(__METHOD__("msgBut_2"),  ___inst); }
        public override MyControl_Button msgBut_3()         { return (MyControl_Button)         getInstance(__METHOD__("msgBut_3"),  ___inst); }
        public override MyControl_Button msgBut_4()         { return (MyControl_Button)         getInstance(__METHOD__("msgBut_4"),  ___inst); }
        public override MyControl_Button msgBut_5()         { return (MyControl_Button)         getInstance(__METHOD__("msgBut_5"),  ___inst); }
        public override MyControl_Button msgBut_6()         { return (MyControl_Button)         getInstance(__METHOD__("msgBut_6"),  ___inst); }
        public override MyControl_Button msgBut_7()         { return (MyControl_Button)         getInstance(__METHOD__("msgBut_7"),  ___inst); }
        public override MyControl_Button msgBut_8()         { return (MyControl_Button)         getInstance(__METHOD__("msgBut_8"),  ___inst); }
        public override MyControl_Button msgCustomBut_0()   { return (MyControl_Button)         getInstance(__METHOD__("msgCustomBut_0"),  ___inst); }
        public override MyControl_Button msgCustomBut_1()   { return (MyControl_Button)         getInstance(__METHOD__("msgCustomBut_1"),  ___inst); }
        public override MyControl_Button msgCustomBut_2()   { return (MyControl_Button)         getInstance(__METHOD__("msgCustomBut_2"),  ___inst); }
        public override MyControl_Button msgCustomBut_3()   { return (MyControl_Button)         getInstance(__METHOD__("msgCustomBut_3"),  ___inst); }
        public override MyControl_Button msgCustomBut_4()   { return (MyControl_Button)         getInstance(__METHOD__("msgCustomBut_4"),  ___inst); }
        public override MyControl_Button msgCustomBut_5()   { return (MyControl_Button)         getInstance(__METHOD__("msgCustomBut_5"),  ___inst); }

        /// <summary>
        /// Supplies the layout XML to the base class when the form is built.
        /// </summary>
        public override string getXmlStr() { return __xml_str__; }

        /// <summary>
        /// Routes the back-button event to the form's BT_Clk__backBut handler.
        /// </summary>
        public override void drdBackButtonPress( string indent)
        {
             BT_Clk__backBut( indent);
        }


//   ___      _                      
//  / __|  __| |   _ _ __  __ _ _ _  
// | (_ |_/ _` |  | '_/ _/ _` | ' \ 
//  \___(_)__,_|  |_| \__\__,_|_||_|
        public override void clearListSelections( string indent)
        {
            // The null-conditional calls make this a no-op for either list that has not been
            // assigned yet.
            _myGroupsList?.clearSelection(indent);
            _myContactList?.clearSelection(indent);
        }

#region ===== [ OnFormOpen ] =====
        /// <summary>
        /// Opening the form only logs; server states are not fetched here and must be requested
        /// through getServerStates.
        /// </summary>
        public override void OnFormOpen( string indent)
        {
            MyDebug.DPrint(Global.sprintf($"{indent}{NamedPtr}"));
        }

        /// <summary>
        /// The pings run one after another in slot order 1 to 7. Each one returns its success flag
        /// and message before the next slot starts.
        /// </summary>
        public static void getServerStates(string indent)
        {

            // msg is shared across slots; each ping overwrites it through its out parameter, so a
            // label never shows an earlier slot's text.
            string msg = "";

            MyControl_Label    lblObj;
            string flogName;
            if (has_VM_1)
            {
                lblObj = _myVm_1;
                flogName = "ssVM1";
                // Slot n pings MyHTTP.getMonitorAddr(n). For example, a ping that returns "12"
                // with success true sets _myVm_1 to "12 logins" under the name "ssVM1".
                bool success = xCloud.doMonitor__Ping(indent, MyHTTP.getMonitorAddr(1), out msg);
                // Slots 1 and 2 suffix the message with " logins"; slots 3 to 7 use " Users".
                setupLabel( indent, lblObj, flogName, msg + " logins", success);  
            }

            if (has_VM_2)
            {
                lblObj = _myVm_2;
                flogName = "ssVM2";
                bool success = xCloud.doMonitor__Ping(indent, MyHTTP.getMonitorAddr(2), out msg);
                setupLabel( indent, lblObj, flogName, msg + " logins", success);
            }

            // For slots 3 to 7 the label name runs two behind the slot number: slot 3 is "VM-1
            // Cld" and slot 7 is "VM-5 Cld". The address index still matches the slot.
            if (has_VM_3)
            {
                lblObj = _myVm_3;
                flogName = "VM-1 Cld";
                bool success = xCloud.doMonitor__Ping(indent, MyHTTP.getMonitorAddr(3), out msg);
                setupLabel( indent, lblObj, flogName, msg + " Users", success);
            }

            if (has_VM_4)
            {
                lblObj = _myVm_4;
                flogName = "VM-2 Cld";
                bool success = xCloud.doMonitor__Ping(indent, MyHTTP.getMonitorAddr(4), out msg);
                setupLabel( indent, lblObj, flogName, msg + " Users", success);
            }

            if (has_VM_5)
            {
                lblObj = _myVm_5;
                flogName = "VM-3 Cld";
                bool success = xCloud.doMonitor__Ping(indent, MyHTTP.getMonitorAddr(5), out msg);
                setupLabel( indent, lblObj, flogName, msg + " Users", success);
            }

            if (has_VM_6)
            {
                lblObj = _myVm_6;
                flogName = "VM-4 Cld";
                bool success = xCloud.doMonitor__Ping(indent, MyHTTP.getMonitorAddr(6), out msg);
                setupLabel( indent, lblObj, flogName, msg + " Users", success);
            }

            if (has_VM_7)
            {
                lblObj = _myVm_7;
                flogName = "VM-5 Cld";
                bool success = xCloud.doMonitor__Ping(indent, MyHTTP.getMonitorAddr(7), out msg);
                setupLabel( indent, lblObj, flogName, msg + " Users", success);
            }
        }

        /// <summary>
        /// Closing the form releases nothing; ___inst and the static fields keep their values.
        /// </summary>
        public override void OnFormClose( string indent)
        {
        }

        /// <summary>
        /// This form adds no entries to help_list, so only whatever the caller has already stacked
        /// is shown.
        /// </summary>
        public override void getExtraHelpStk( string indent,     MyLinkedList<HelpInfo> help_list)
        {
        }
#endregion

        /// <summary>
        /// Has no body here; calling it has no effect.
        /// </summary>
        public override void futureMethod_0( string indent)
        {
        }


        }

    }
}
