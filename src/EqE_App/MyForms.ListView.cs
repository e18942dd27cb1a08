/*
 * Static helpers on MyForms map each control kind to its native AppKit frame for reading and
 * moving, load embedded images by resource name, hold short naming codes and per-form XML strings,
 * and route panel clicks and event-method lookups. MyErrorMsgs gathers ordered message strings and
 * keeps only those that APP.isValid accepts. MyControl_ListView is a panel whose bitmap child
 * draws a vertical stack of row stacks. LoadListData builds or reuses that stack and the bitmap,
 * while setRowData_logical appends one object per row to a separate list that the row lookups
 * index by position. The scroll methods reach the stack through the bitmap child, so they skip
 * their work when no bitmap child is found.
 */
using System;
using System.Diagnostics;

using System.Drawing;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Timers;
using Foundation;
using CoreGraphics;
using AppKit;

using IosButton = System.Object;
using Mac_EventArgs = AppKit.NSEvent;
using Ios_EventArgs = System.EventArgs;

namespace EqE_App
{
    public partial class MyForms
    {
        /// <summary>
        /// The sender must be a MyControl_Panel, because the cast throws InvalidCastException for
        /// any other sender. The event argument is not passed on, and the fixed prefix tags the log
        /// output of the forwarded call.
        /// </summary>
        public static void Panel_Clicked(System.Object sender, Mac_EventArgs e)
        {
            PN_doPanel_Clicked("Pn->>>: ", (MyControl_Panel)sender);
        }

        /// <summary>
        /// Looks up a static method on the nested MyEvent type by its exact name, whether public or
        /// non-public. Type.GetMethod returns null when no method has that name and throws
        /// AmbiguousMatchException when the name is overloaded, so callers must handle both
        /// outcomes.
        /// </summary>
        public static MethodInfo findEventMethod(string name)
        {

            return typeof(MyForms.MyEvent).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
        }

        /// <summary>
        /// A four-slot pattern for String.Format in which the last two slots are joined by a double
        /// underscore; for example, formatting with "Form1", "BT", "OK" and "Clk" yields
        /// "Form1_BT_OK__Clk".
        /// </summary>
        public static string kMethod_Name_Format
        {
            get
            {
                return "{0}_{1}_{2}__{3}";
            }
        }
        /// <summary>
        /// Each code getter below returns a fixed literal. Because they are properties rather than
        /// constants, they cannot be used as switch case labels or as attribute arguments.
        /// </summary>
        public static String kTextBox_Name
        {
            get
            {
                return "TB";
            }
        }
        public static String kEditor_Name
        {
            get
            {
                return "ED";
            }
        }
        public static String kPanel_Name
        {
            get
            {
                return "PN";
            }
        }
        public static String kListView_Name
        {
            get
            {
                return "LV";
            }
        }
        public static String kButton_Name
        {
            get
            {
                return "BT";
            }
        }
        public static String kBitmap_Name
        {
            get
            {
                return "BM";
            }
        }
        public static String kLabel_Name
        {
            get
            {
                return "LB";
            }
        }

        /// <summary>
        /// These focus, text-change and click codes are longer than the two-letter control codes
        /// above, and their lengths differ from one another.
        /// </summary>
        public static String kFocussed_Name
        {
            get
            {
                return "Foc";
            }
        }
        public static String kUnfocussed_Name
        {
            get
            {
                return "Unfoc";
            }
        }
        public static String kTextChanged_Name
        {
            get
            {
                return "Chngd";
            }
        }
        public static String kClick_Name
        {
            get
            {
                return "Clk";
            }
        }
        public static String kRightClk_Name
        {
            get
            {
                return "RtClk";
            }
        }



        /// <summary>
        /// ControlInstNum is a shared counter that starts at 1. Each MyControl_ListView reads its
        /// current value and then increments it.
        /// </summary>
        public static int ___MouseDownCnt = 0;
        public static int ControlInstNum = 1;

        private static MyLinkedList<MyForms.nameColorPairs> assignedIconList = new MyLinkedList<MyForms.nameColorPairs>("");
        /// <summary>
        /// The nextColor fields start at 0 through 5 and repeat that cycle from G onward, so each
        /// field starts at its letter position modulo 6: A=0, G=0, M=0, Y=0 and Z=1.
        /// </summary>
        private static int nextColor_A = 0;
        private static int nextColor_B = 1;
        private static int nextColor_C = 2;
        private static int nextColor_D = 3;
        private static int nextColor_E = 4;
        private static int nextColor_F = 5;
        private static int nextColor_G = 0;
        private static int nextColor_H = 1;
        private static int nextColor_I = 2;
        private static int nextColor_J = 3;
        private static int nextColor_K = 4;
        private static int nextColor_L = 5;
        private static int nextColor_M = 0;
        private static int nextColor_N = 1;
        private static int nextColor_O = 2;
        private static int nextColor_P = 3;
        private static int nextColor_Q = 4;
        private static int nextColor_R = 5;
        private static int nextColor_S = 0;
        private static int nextColor_T = 1;
        private static int nextColor_U = 2;
        private static int nextColor_V = 3;
        private static int nextColor_W = 4;
        private static int nextColor_X = 5;
        private static int nextColor_Y = 0;
        private static int nextColor_Z = 1;

        /// <summary>
        /// Stores the XML in the static field matched by the form name, compared exactly and
        /// case-sensitively, so "form1" does not match "Form1". For example, ("&lt;x/&gt;",
        /// "Form_Chat") sets Form_Chat_str. Any name without a case only reaches the debug assert
        /// and stores nothing.
        /// </summary>
        public static void assignXmlForTesting(string xml, string name)
        {

            switch (name)
            {
                case "Form1":
                    Form1_str = xml;
                    break;

                case "Form_About":
                    Form_About_str = xml;
                    break;

                case "Form_Signin":
                    Form_Signin_str = xml;
                    break;

                case "Form_Profile":
                    Form_Profile_str = xml;
                    break;

                case "Form_Test":
                    Form_Test_str = xml;
                    break;

                case "Form_NewAcct":
                    Form_NewAcct_str = xml;
                    break;

                case "Form_Settings":
                    Form_Settings_str = xml;
                    break;


                case "Form_Common":
                    Form_Common_str = xml;
                    break;

                case "Form_Monitor":
                    Form_Contacts_str = xml;
                    break;

                case "Form_Chat":
                    Form_Chat_str = xml;
                    break;

                case "Form_Home":
                    Form_Home_str = xml;
                    break;
                case "Form_Video":
                    Form_Video_str = xml;
                    break;



                case "Form_Menu":
                    Form_Menu_str = xml;
                    break;
                case "Form_Picker":
                    Form_Picker_str = xml;
                    break;
                case "Form_BugReport":
                    Form_BugReport_str = xml;
                    break;

                case "Form_BugReportList":
                    Form_BugReportList_str = xml;
                    break;

                case "Form_Message":
                    Form_Message_str = xml;
                    break;

                case "Form_Message_1":
                    Form_Message_1_str = xml;
                    break;


                case "Form_Waiting":
                    Form_Waiting_str = xml;
                    break;

                case "Form_Enter":
                    Form_Enter_str = xml;
                    break;

                case "Form_Admin1":
                    Form_Admin1_str = xml;
                    break;

                case "Form_AdminProg":
                    Form_AdminProg_str = xml;
                    break;

                case "Form_DBA":
                    Form_DBA_str = xml;
                    break;

                case "Form_Admin":
                    Form_Admin_str = xml;
                    break;

                case "Form_Register":
                    Form_Register_str = xml;
                    break;

                case "Form_Editor":
                    Form_Editor_str = xml;
                    break;
                default:
                    DebugStuff.MyDebug.DoAssert(false, "handle all forms here: " + name);
                    break;
            }
        }
        /// <summary>
        /// TrimStart removes every leading lower-case 'e', not only the first one. A member named
        /// eForm1 gives "Form1", but a name starting "ee" would lose both letters.
        /// </summary>
        public static String getName(eForms which)
        {
            string str = which.ToString().TrimStart('e');

            return str;


        }

        public static void Flipit(string indent, int height)
        {
        }

        /// <summary>
        /// Reads the control's native frame and widens it to a MyRectangle of doubles, where the
        /// first matching type test wins. A control of any other type leaves the default CGRect in
        /// place, which gives a rectangle of all zeros. The label and button branch reads through a
        /// MyControl_BitMap cast, which succeeds only for objects that convert to that type.
        /// </summary>
        public static MyRectangle getPhysicalRect(string indent, object control)
        {
            CGRect frame = default(CGRect);

            if (control is MyControl_Panel)
            {
                frame = ((NSView)(MyControl_Panel)control).Frame;
            }
            else if (control is MyControl_Label || control is MyControl_Button || control is MyControl_BitMap)
            {
                frame = ((MyControl_BitMap)control).Frame;
            }
            else if (control is MyControl_TextBox)
            {
                frame = ((MyControl_TextBox)control).Frame;
            }
            else if (control is MyControl_ListView)
            {
                frame = ((NSView)(MyControl_ListView)control).Frame;
            }
            else if (control is MyFormType)
            {
                frame = ((NSView)(MyFormType)control).Frame;
            }

            return new MyRectangle((double)frame.X, (double)frame.Y, (double)frame.Width, (double)frame.Height);
        }

        /// <summary>
        /// Writes the rectangle into the control's native frame and narrows each double to float.
        /// The type tests run in order and return on the first match, so a type that also matches
        /// an earlier test never reaches a later branch. A type that matches no branch reaches the
        /// assert, and its frame is left unchanged.
        /// </summary>
        public static void moveResizeControl(string indent, object control, MyRectangle rect)
        {
            if (control is MyControl_Panel)
            {
                ((NSView)(MyControl_Panel)control).Frame = new CGRect((float)rect.X, (float)rect.Y, (float)rect.W, (float)rect.H);
                return;
            }
            if (control is MyControl_Label)
            {
                ((MyControl_Label)control).Frame = new CGRect((float)rect.X, (float)rect.Y, (float)rect.W, (float)rect.H);
                return;
            }
            if (control is MyControl_BitMap)
            {
                MyControl_BitMap theBM = (MyControl_BitMap)control;
                theBM.Frame = new CGRect((float)rect.X, (float)rect.Y, (float)rect.W, (float)rect.H);
                return;
            }
            if (control is MyControl_Button)
            {
                MyControl_Button theBT = (MyControl_Button)control;
                theBT.Frame = new CGRect((float)(-rect.X), (float)(-rect.Y), (float)rect.W, (float)rect.H);
                return;
            }
            if (control is MyControl_TextBox)
            {
                ((MyControl_TextBox)control).Frame = new CGRect((float)rect.X, (float)rect.Y, (float)rect.W, (float)rect.H);
                return;
            }
            if (control is MyControl_TextEditor)
            {
                ((MyControl_TextEditor)control).Frame = new CGRect((float)rect.X, (float)rect.Y, (float)rect.W, (float)rect.H);
                return;
            }
            if (control is MyControl_ListView)
            {
                // The list keeps the rectangle's position, but each child is placed at (0,0) with
                // the list's size; for example, rect (10,20,300,400) gives the list the frame
                // (10,20,300,400) and each child (0,0,300,400).
                MyControl_ListView theLV = (MyControl_ListView)control;
                ((NSView)theLV).Frame = new CGRect((float)rect.X, (float)rect.Y, (float)rect.W, (float)rect.H);

                // the list's children fill the whole list
                for (int i = 0; i < ((NSView)theLV).Subviews.Length; i++)
                {
                    ((NSView)theLV).Subviews[i].Frame = new CGRect(0f, 0f, (float)rect.W, (float)rect.H);
                }
                return;
            }
            if (control is MyFormType)
            {
                ((NSView)(MyFormType)control).Frame = new CGRect((float)rect.X, (float)rect.Y, (float)rect.W, (float)rect.H);
                return;
            }

            DebugStuff.MyDebug.DoAssert(false, "handle all types here: got: " + control.GetType()?.ToString());
        }

        /// <summary>
        /// Loads an embedded resource as an NSImage. It returns null when the name fails
        /// APP.isValid, when neither lookup finds a stream, or when any step throws.
        /// GetManifestResourceStream returns null for an unknown name rather than throwing, which
        /// is why each stream is checked for null.
        /// </summary>
        public static NSImage getImageFrom(string indent, string attr_img)
        {
            NSImage theImage = null;

            if (APP.isValid(attr_img))
            {
                try
                {
                    // Prefixes the resource namespace, so "logo.png" becomes
                    // "TheMathApp.Resources.logo.png". The parameter itself is reassigned, so the
                    // second lookup and the catch-block messages both use the prefixed name.
                    attr_img = "TheMathApp.Resources." + attr_img;
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("get image from file '{0}'", attr_img));

                    Assembly theAssembly = Assembly.GetExecutingAssembly();
                    // The using block disposes the stream when the block ends, after
                    // NSData.FromStream has been called on it. A null stream skips image creation
                    // and leaves theImage null for the retry below.
                    using (Stream theStream = theAssembly.GetManifestResourceStream(attr_img))
                    {
                        if (theStream != null)
                        {
                            theImage = new NSImage(NSData.FromStream(theStream));
                        }
                    }

                    if (theImage == null)
                    {
                        DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("Image from file is null: '{0}'", attr_img));

                        // try again with the resource folder in front
                        string resName = "Resources" + SysConst.kSeparator_mac + attr_img;
                        // The retry name still contains the first prefix: it is "Resources", then
                        // the platform separator, then "TheMathApp.Resources.logo.png".
                        using (Stream theStream = theAssembly.GetManifestResourceStream(resName))
                        {
                            if (theStream != null)
                            {
                                theImage = new NSImage(NSData.FromStream(theStream));
                            }
                        }

                        if (theImage == null)
                        {
                            DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("Image from file is null: '{0}'", resName));
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception in the lookups or the image construction is logged line by
                    // line and then swallowed, and the method still returns whatever theImage
                    // holds.
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("error: {0}", e.Message));
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("error: {0}", e.StackTrace));
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("error: {0}", "if this fails, it's likely that it can't find the file named " + attr_img));
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("error: {0}", "fix is to re-run the Forms generator, which creates the image files and puts them in 'Shared\\Forms' the files likely didn't get added to the svn."));
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("error: {0}", "Also need to add them to every project with the 'copy always' set"));
                }
            }

            return theImage;
        }


        /// <summary>
        /// As a static field initializer, this tooltip text is concatenated once, when MyForms is
        /// initialized, using the value kCmdCtrl has at that moment.
        /// </summary>
        public static string kTT_UserName2 = "User Names can be entered either one at a time, or pasted using " + kCmdCtrl
            + "-V. more than one can be entered as space delimited list of names. Ex. Copy from Excel and Paste here will work.";


        /// <summary>
        /// These attribute strings are computed once, at type initialization, from the MyAttrs
        /// helpers. Later calls to those helpers do not change the stored values.
        /// </summary>
        public static string left = MyAttrs.attr___my_justify(eHorzAlign.Left);
        public static string center = MyAttrs.attr___my_justify(eHorzAlign.Center);
        public static string right = MyAttrs.attr___my_justify(eHorzAlign.Right);
        public static string vert = MyAttrs.attr___my_stk_vert(true);
        public static string match = MyAttrs.attr___my_matched_w(true);
        public static string stretch_h = MyAttrs.attr___my_stretch_h(true);


        // use this for testing
        public string test_name = "123";
        public static bool debug_instance_list = false;


        static bool mainWinRectChanged = false;
        static int autoSigninCnt = 1;

        private static MyArrayList<MyForms.MyFormType> ___Form_CurrentStack = new MyArrayList<MyForms.MyFormType>();
        private static bool debug_ControlAtPt = false;
        public static MyPoint Forms_Pt = new MyPoint();
        private static long ToolTipOn_At = 0L;

        /// <summary>
        /// Each per-form XML string starts empty, and assignXmlForTesting replaces it when given
        /// the matching form name.
        /// </summary>
        public static string testFormatXML = "";
        public static string Form1_str = "";
        public static string Form_About_str = "";
        public static string Form_Signin_str = "";
        public static string Form_Profile_str = "";
        public static string Form_Test_str = "";
        public static string Form_NewAcct_str = "";
        public static string Form_Settings_str = "";
        public static string Form_PassReset_str = "";
        public static string Form_Common_str = "";
        public static string Form_Contacts_str = "";
        public static string Form_Chat_str = "";
        public static string Form_Home_str = "";
        public static string Form_Video_str = "";
        public static string Form_Menu_str = "";
        public static string Form_Picker_str = "";
        public static string Form_BugReport_str = "";
        public static string Form_BugReportList_str = "";
        public static string Form_Message_str = "";
        public static string Form_Message_1_str = "";
        public static string Form_Waiting_str = "";
        public static string Form_Enter_str = "";
        public static string Form_Admin1_str = "";
        public static string Form_AdminProg_str = "";
        public static string Form_DBA_str = "";
        public static string Form_Admin_str = "";
        public static string Form_Register_str = "";
        public static string Form_Editor_str = "";

        public static NSUrl ___my_url = new NSUrl("203.0.113.3");

        /// MM0
        public class MyErrorMsgs
        {
            /// <summary>
            /// Messages are kept in insertion order. Every constructor creates a fresh list and
            /// skips any message that APP.isValid rejects, so such messages never enter the list.
            /// </summary>
            public MyArrayList<string> myMsgs;

            /// <summary>
            /// Puts _msg0 first and then copies the valid messages of _msgs after it. A null or
            /// empty _msgs adds nothing, so ("a", list holding "b","c") gives "a","b","c".
            /// </summary>
            public MyErrorMsgs(string _msg0, MyErrorMsgs _msgs)
            {
                this.myMsgs = new MyArrayList<string>();

                if (APP.isValid(_msg0))
                {
                    myMsgs.Add(_msg0);
                }

                if (_msgs != null && _msgs.myMsgs.Count > 0)
                {
                    foreach (string msg in _msgs.myMsgs)
                    {
                        if (APP.isValid(msg))
                        {
                            myMsgs.Add(msg);
                        }
                    }
                }
            }
            /// <summary>
            /// Works like the constructor above with the order reversed: _msgs is copied first and
            /// _msg_last is appended. For example, (list holding "b","c", "z") gives "b","c","z".
            /// </summary>
            public MyErrorMsgs(MyErrorMsgs _msgs, string _msg_last)
            {
                this.myMsgs = new MyArrayList<string>();

                if (_msgs != null && _msgs.myMsgs.Count > 0)
                {
                    foreach (string msg in _msgs.myMsgs)
                    {
                        if (APP.isValid(msg))
                        {
                            myMsgs.Add(msg);
                        }
                    }
                }

                if (APP.isValid(_msg_last))
                {
                    myMsgs.Add(_msg_last);
                }
            }
            /// <summary>
            /// Takes up to four messages in argument order, and with no arguments the list stays
            /// empty. An argument that APP.isValid rejects is skipped without leaving a gap, so the
            /// later messages move up.
            /// </summary>
            public MyErrorMsgs(string _msg0 = "", string _msg1 = "", string _msg2 = "", string _msg3 = "")
            {
                this.myMsgs = new MyArrayList<string>();

                if (APP.isValid(_msg0))
                {
                    myMsgs.Add(_msg0);
                }
                if (APP.isValid(_msg1))
                {
                    myMsgs.Add(_msg1);
                }
                if (APP.isValid(_msg2))
                {
                    myMsgs.Add(_msg2);
                }
                if (APP.isValid(_msg3))
                {
                    myMsgs.Add(_msg3);
                }
            }

            /// <summary>
            /// Returns the messages as an array, in the same order they were added.
            /// </summary>
            public string[] ToArray()
            {
                return this.myMsgs.ToArray();
            }
            /// <summary>
            /// Joins the valid messages, putting one space before each, so "a","b" gives " a b"
            /// with a leading space. When APP.isValid(myMsgs, 1) fails, the empty string is
            /// returned. Because this is declared without override, a call through an object
            /// reference runs the base ToString instead.
            /// </summary>
            public String ToString()
            {
                string retval = "";
                if (APP.isValid(this.myMsgs, 1))
                {
                    foreach (string msg in myMsgs)
                    {
                        if (APP.isValid(msg))
                        {
                            retval = retval + " " + msg;
                        }
                    }
                }
                return retval;
            }
        }

        /// RR row data itself
        public class MyControl_ListView_Logical
        {
            /// <summary>
            /// Bundles the three inputs the MyControl_ListView constructor reads: the form kind,
            /// the attributes (whose name becomes the control name) and the owning form.
            /// </summary>
            public MyForms.eForms which;
            public MyForms.Forms_Attribute attr;
            public MyForms.MyFormType theForm;

            /// <summary>
            /// Stores the three references as given, with no copying and no null checks.
            /// </summary>
            public MyControl_ListView_Logical(string indent,
                                              MyForms.eForms _which,
                                              MyForms.Forms_Attribute _attr,
                                              MyForms.MyFormType _theForm
                                                   )
            {
                which = _which;
                attr = _attr;
                theForm = _theForm;
            }
        }


        // generic list class
        public partial class MyControl_ListView : MyForms.MyControl_Panel
        {

            public bool wasSwiped = false;
            //
            public int mySelectedRowNum;
            /// <summary>
            /// The row a press started on. It starts at -1, which lies outside any valid row index.
            /// </summary>
            public int List_DownOnRow = -1;
            /// <summary>
            /// Each callback slot holds at most one handler, and the set methods below replace the
            /// handler rather than adding to it.
            /// </summary>
            public System.Action<MyForms.MyControl_ListView> doDoubleClick;
            public System.Action<MyForms.MyControl_ListView> doListSwipe;
            public System.Action<MyForms.MyControl_ListView> doColumnClick;

            public bool highlightSelectedRow = true;
            public MyForms.MyControl_BitMap myBM = null;
            //
            public MyForms.Forms_Attribute attributes;
            /// <summary>
            /// Stays null until the first non-empty LoadListData call, and later loads reuse the
            /// same stack.
            /// </summary>
            public MyView_Stk my_ViewStk = null;
            MyPoint ___List_OrgPtDown;
            bool ___List_Panning;
            int List_Org_Y;
            get_set<int> this___List_SelectedRow;

            public bool doScrollToTop_Once = true;
            /// <summary>
            /// Takes the shared counter's current value and advances it, so the next list instance
            /// gets the following number.
            /// </summary>
            int myInstNum = ControlInstNum++;


            MyLinkedList<object> ___obj_ary;

            MyArrayList<MyRowStk> ___multiRowSelect = null;

            get_set<MyRowStk> this___DownOnListRowStk;
            get_set<MyRowStk> this___SelectedListRowStk;

            /// <summary>
            /// Negative rows are dropped before they reach the form. Non-negative rows go to the
            /// owning form's doOnSelected, with no upper-bound check here.
            /// </summary>
            public void doOnSelected(int row)
            {
                if (row >= 0)
                {
                    string indent = "Process-OnSelected:";
                    myForm.doOnSelected(indent, this, row);
                }

                return;
            }



            public void setDoubleClick(System.Action<MyForms.MyControl_ListView> callback)
            {
                doDoubleClick = callback;
            }
            public void setListSwipe(System.Action<MyForms.MyControl_ListView> callback)
            {
                doListSwipe = callback;

            }
            public void setColumnClick(System.Action<MyForms.MyControl_ListView> callback)
            {
                doColumnClick = callback;
            }
            /// <summary>
            /// Unpacks the logical bundle, starts from the default form rectangle and the list
            /// background color, and registers the instance under the attribute name. No bitmap
            /// child is created here, so rows cannot be shown until LoadListData adds one.
            /// </summary>
            public MyControl_ListView(string indent,
                                      MyControl_ListView_Logical theListViewLogical)
                : base(indent)
            {
                eForms _which = theListViewLogical.which;
                Forms_Attribute _attr = theListViewLogical.attr;
                MyFormType _theForm = theListViewLogical.theForm;

                this.myBM = null;
                this.myForm = _theForm;
                this.attributes = _attr;

                this.whichEForm = _which;
                this.Name = _attr.name;

                this.myRect = SysConst.kDef_Form_Rect;
                this.myBackColor = SysConst.kList_BackColor;

                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}  {1}  Name: {2}    ",
                                                  _which.ToString(),
                                                    this.NamedPtr,
                                                    _attr.name));

                // note this is here sooo I can use subnumber of the control name
                //
                InstanceName.Add_InstanceName(_attr.name, this, _which, _theForm);

            }

            /// RF0
            public void myRefresh(string indent = "")
            {
                if (APP.Debug_Refresh)
                {
                    DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}{1}        list: {2} ",
                                                indent, myForm?.ToString(), NamedPtr));

                }

                // Redrawing goes entirely through refreshMe_BM; the log above runs only when
                // APP.Debug_Refresh is set.
                this.refreshMe_BM(indent);
            }



            /// RL
            public int setRowData_logical(string indent, MyRowStk rs, int row, object listObj)
            {

                // A null object returns -1 before the row stack is touched. Otherwise the row is
                // styled, its object is recorded, and 0 is returned.
                if (listObj == null)
                {
                    return -1;
                }

                // Only a Clear background is replaced with the light default, so any other color
                // the caller set is kept. The second background color is always cleared, whatever
                // it held.
                if (rs._myBackgroundColor == MyColors.Clear)
                {
                    rs._myBackgroundColor = SysConst.kDef_ListRow_BackColor_light;
                }
                rs._myBackgroundColor_2 = null;

                // Gives every row a thin bottom border and no other borders, which visually
                // separates the stacked rows.
                rs.setBorderType(eBorderType.Bottom, eBorderType.Thin,
                                     eBorderType.none, eBorderType.none);

                int retval = 0;

                // The object is appended rather than stored at index row, because row is used only
                // in the log. Indexes in obj_ary therefore follow call order, and they match row
                // numbers only when callers add rows in order starting from 0.
                this.obj_ary.Add(listObj);

                DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}{1} [ {2} ]    {3}    this.myVS_ary.Count: {4}    listObj: {5}",
                                indent, NamedPtr, row, rs.fileInfo?.FileName,
                                 this.obj_ary.Count, listObj?.ToString()));


                return retval;
            }

            /// RO ary
            public string getObjAryAtRow_str(int row)
            {

                string str = "";


                // A row at or past the end gives an empty string. A row in range that holds a type
                // other than MyGroup, string or MyGroupContact also gives an empty string.
                if (row < this.obj_ary.Count)
                {

                    object o = this.obj_ary.AtIndex(row);
                    if (o is TMA_Cloud.CloudML.MyGroup)
                    {
                        str = ((TMA_Cloud.CloudML.MyGroup)o).ToString();
                    }
                    else if (o is string)
                    {
                        str = o.ToString();
                    }
                    else if (o is TMA_Cloud.CloudML.MyGroupContact)
                    {
                        str = ((TMA_Cloud.CloudML.MyGroupContact)o).ToString();
                    }
                }

                return str;
            }


            /// RO ary
            public object getObjAryAtRow(int row)
            {
                object retval = null;

                // Returns null for an empty list or a row at or past Count. Only the upper bound
                // is tested here, whereas getObjForRow tests both bounds.
                if (this.obj_ary.Count > 0)
                {
                    if (!(row < this.obj_ary.Count))
                    {
                        return retval; // bad index returns null
                    }
                    else
                    {
                        return this.obj_ary.AtIndex(row);
                    }
                }
                else
                {
                    return retval;
                }
            }

            /// RO ary
            public MyLinkedList<object> getObjAry()
            {
                return this.obj_ary;
            }

            /// RO obj-fix
            public int getIdxForObj(object obj)
            {
                // Gives the position of obj, or -1 when the list does not contain it. Passing that
                // -1 to getObjForRow maps it back to null.
                if (this.obj_ary.Contains(obj))
                {
                    return this.obj_ary.IndexOf(obj);
                }
                else
                {
                    return -1;
                }
            }

            /// RO obj-fix
            public object getObjForRow(
                int row)
            {
                // Both bounds are tested before AtIndex, so with three objects, rows 0 to 2 return
                // objects while -1 or 3 return null. Any exception is passed to APP.removeWarning,
                // and the method also returns null.
                try
                {

                    //no rows, no selection
                    if (this.obj_ary.Count == 0)
                    {
                        return null;
                    }

                    // is 'selected' number in error relative to list count?
                    if (row < 0 || this.obj_ary.Count <= row)
                    {
                        return null;
                    }

                    return this.obj_ary.AtIndex(row);

                }
                catch (System.Exception e)
                {
                    APP.removeWarning(e);
                }
                return null;
            }


            /// CL
            public void clrRowData(string indent)
            {

                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clear   {1}",
                                indent, NamedPtr));

                // Only the object list is cleared. The bitmap child and its row stack stay in
                // place and are only logged.
                this.obj_ary.Clear();

                // The cast expects the first child to be the bitmap that LoadListData adds.
                MyForms.MyControl_BitMap theBM = (MyForms.MyControl_BitMap)this.firstChild();
                if (theBM != null)
                {

                    DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}Clear   {1}    {2}",
                                    indent, NamedPtr, theBM.NamedPtr));

                }

            }

            /// <summary>
            /// Logs each stored object with the given indent and always returns null; an empty list
            /// logs nothing.
            /// </summary>
            public object dumpObjs(string indent)
            {
                if (this.obj_ary.Count > 0)
                {
                    foreach (object o in this.obj_ary)
                    {
                        DebugStuff.MyDebug.DPrint_Output(DebugStuff.Global.sprintf("{0}obj:   {1} ",
                                            indent, Dynamics.NamedPtr(o)));
                    }
                }
                return null;
            }

            /// RS load-list
            /// <param name="indent"></param>
            /// <param name="listName"></param>
            /// <param name="rowStkList"> list of row objects</param>
            /// <param name="theForm"></param>
            /// <param name="edebug"></param>

            public MyView_Stk LoadListData(string indent,
                                           string listName,
                                           MyLinkedList<MyRowStk> rowStkList,
                                           MyFormType theForm,
                                           eDebug edebug = eDebug.Turn_Off
                                                   )
            {

                // An empty or invalid row list is not treated as an error. The stored stack, if
                // there is one, is emptied and null is returned, and the bitmap child is left as
                // it was.
                if (!APP.isValid(rowStkList))
                {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} rowStkList is empty:  {1}",
                                                    indent, theForm.ToString()),
                                    false);

                    // nothing to load: the rows of an earlier load go, as every load replaces them
                    this.my_ViewStk?.ClearList(indent, false);
                    return null;
                }
                else
                {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}rowStkList.Count  {1}      ", indent, rowStkList.Count),
                                    false);
                }



                // some times, want to build it over time...
                MyView_Stk theVS;
                // The stack is created only on the first load and reused afterward. In both cases
                // it is emptied before rows are added, so each call replaces the rows rather than
                // appending to them.
                if (this.my_ViewStk == null)
                {
                    theVS = new MyView_Stk(indent, listName, null, false,
                                           eStkDir.Vert_TopDown,
                                           eHorzAlign.Left,
                                           eVertAlign.Top);
                }
                else
                {
                    theVS = this.my_ViewStk;
                }
                theVS.ClearList(indent, false);

                // this is a background color for the vs
                theVS._myBackgroundColor = SysConst.kListBorderColor;

                theVS.isListRowStkVS = true;
                // The stack's width is fixed to the list's current width, so the rows are laid out
                // to that width.
                theVS.Set_fixed_Width(indent, this.myW);

                // for each list row, add it to the list
                foreach (MyRowStk rs in rowStkList)
                {
                    // Rows are added in the order of rowStkList, so the i-th entry becomes the
                    // i-th row from the top. On platforms other than Drd and Crm, a row whose
                    // fixed minimum height is 0 is given SysConst.kListRow_MinH.
                    theVS.myAddChild(indent, rs, false);
                    if (!APP.isDrd && !APP.isCrm && rs.fixedMin_H() == 0)
                    {
                        // don't compress
                        rs.Set_fixed_MinSize(indent,
                                        new MySize(0, SysConst.kListRow_MinH));
                    }

                }


                MyForms.Forms_Attribute theAttrs = new MyForms.Forms_Attribute();
                // The bitmap name is built from the list name, so "Contacts" gives "_BM_Contacts".
                // The name is used only when a new bitmap is created.
                theAttrs.name = "_BM_" + listName;

                MyForms.MyControl_BitMap theBM = null;
                // A new bitmap is made and added only when none exists; later loads reuse the
                // first child.
                if (this.hasChildren())
                {
                    theBM = (MyForms.MyControl_BitMap)this.firstChild();
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} use existing BM: {1}",
                                       indent, theBM.NamedPtr));
                }
                else
                {
                    // The new bitmap is built with kSkip_AddInstance and sized to the full list at
                    // (0,0). It is flagged as a list bitmap and linked back to this list before
                    // being added as a child.
                    theBM = new MyForms.MyControl_BitMap(indent, theForm.theType, theAttrs.name, theAttrs.img, theForm,
                                                      MyControl_BitMap.kSkip_AddInstance);
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} get new BM: {1}",
                                       indent, theBM.NamedPtr));
                    theBM.myBackColor = SysConst.kList_BackColor;
                    theBM.myRect = new MyRectangle(0, 0, this.myW, this.myH);
                    theBM.isListView = true;
                    theBM.myListView = this;

                    addControl(indent, this, theBM);
                }


                // The stack is attached to the bitmap and stored on the list before ScrollToTop
                // runs, because ScrollToTop reaches the stack through the bitmap child.
                theBM.setMyVS(indent, theVS, theForm, edebug, false);
                this.my_ViewStk = theVS;

                this.ScrollToTop(indent);

                // Layout runs last, after the stack has been bound and scrolled, and the stack is
                // returned so the caller can keep using it.
                theVS.CalcSizeLayout(indent, eDebug.Turn_Off, false);

                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}      {2}",
                                                            indent, this.NamedPtr, this.mySize.ToString()));

                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}      {2}",
                                                        indent, theBM.NamedPtr, theBM.mySize.ToString()));

                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}      {2}",
                                            indent, theVS.namedPtr, theVS.mySize_RO.ToString()));


                return theVS;

            }

            /// RF fixTop
            public void ScrollToTop(string indent)
            {
                // Does nothing on platforms other than iOS and Mac. The scroll runs only when
                // there is a bitmap child, the one-time flag is still set and getDistToTop gives a
                // nonzero distance. The flag is cleared only when a scroll actually happens, so a
                // zero distance keeps the one-time scroll available for a later call.
                if (APP.isIOS ||
                    APP.isMAC)
                {
                    int delta_y = this.getDistToTop(indent);
                    MyForms.MyControl_BitMap theBM = this.getMyBM_Child();
                    if ((theBM != null) && (this.doScrollToTop_Once) && (delta_y != 0))
                    {
                        this.doScrollToTop_Once = false;

                        DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     deltaY: {2}",
                                       indent, this.NamedPtr, delta_y));
                        DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     deltaY: {2}",
                                       indent, theBM.NamedPtr, delta_y));
                        DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     deltaY: {2}",
                                       indent, theBM.myVS.namedPtr, delta_y));

                        // The same delta is stored as both the current and the last scroll. The
                        // bitmap is then told to reuse its existing image and is refreshed at
                        // once.
                        theBM.myVS.setScrollBy(indent, delta_y);
                        theBM.myVS.setLastScrollBy(indent, delta_y);
                        theBM.myVS.setUseExistingBM(indent);
                        theBM.refreshMe_BM(indent);
                    }
                }

            }

            /// RF fixBottom_fromTop
            public void ScrollToBottom(string indent)
            {
                // Unlike ScrollToTop, this runs on every call and on every platform, with no
                // one-time flag. The distance from getDistToBottom is negated: on Mac and iOS it
                // is 60 whenever a bitmap and a stack exist, which gives a delta of -60.
                int delta_y = -this.getDistToBottom(indent);
                MyForms.MyControl_BitMap theBM = this.getMyBM_Child();
                if (theBM != null)
                {

                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     deltaY: {2}",
                                   indent, this.NamedPtr, delta_y));
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     deltaY: {2}",
                                   indent, theBM.NamedPtr, delta_y));
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     deltaY: {2}",
                                   indent, theBM.myVS.namedPtr, delta_y));

                    // Uses the same three-step update as ScrollToTop, followed by an immediate
                    // refresh of the bitmap.
                    theBM.myVS.setScrollBy(indent, delta_y);
                    theBM.myVS.setLastScrollBy(indent, delta_y);
                    theBM.myVS.setUseExistingBM(indent);
                    theBM.refreshMe_BM(indent);
                }
            }

            /// RF fixBottom , syn val
            int getDistToBottom(string indent)
            {
                // Returns 0 when there is no bitmap child or the bitmap has no stack.
                int retval = 0;

                MyForms.MyControl_BitMap theBM = this.getMyBM_Child();
                if (theBM == null)
                {
                    return retval;
                }

                MyView_Stk theVS = theBM.myVS;
                if (theVS == null)
                {
                    return retval;
                }
                // 60 is the fallback result whenever a stack exists and the branches below do not
                // replace it.
                retval = 60;



                // default
                int deltaDown = theVS.myH - theBM.myH;

                {
                    // the conditionals prevent a bad join of the list header with the wday labels
                    // and more problems with shorter lists if they are corrected
                    if (APP.isMAC || APP.isIOS)
                    {
                        // Setting deltaDown to 0 here leaves retval unchanged, so Mac and iOS
                        // still return 60.
                        deltaDown = 0;
                    }
                    else if (deltaDown > 0)
                    {
                        // On other platforms, a stack taller than its bitmap returns the overflow,
                        // plus 40 on Drd. For example, a stack height of 500 and a bitmap height
                        // of 300 give 200, or 240 on Drd. A stack no taller than the bitmap keeps
                        // the fallback of 60.
                        retval = deltaDown;
                        if (APP.isDrd || APP.isIOS)
                        {
                            retval += 40;
                        }
                    }
                }
                return retval;
            }
        }



    }

}
