/*
 * Defines the Register form as a singleton whose control tree is described by an embedded XML
 * layout, with typed accessors that look up its controls and static state for the group contact
 * lists it works with. makeInstance creates the single instance once and starts the build; until
 * then _this_ is null, and the accessors pass that null instance to getInstance. The layout holds
 * a user list view, an add-user row with a text box and action buttons, a keyboard panel and a
 * header bar of navigation buttons.
 */
using System;

using DebugStuff;



namespace EqE_App
{
public partial class MyForms
{
    public partial class Form_Register : MyForms.MyFormType
    {
        /// <summary>
        /// The single instance. Only makeInstance sets it, and nothing in this class resets it.
        /// </summary>
        private static Form_Register ___inst =null;
        public static Form_Register _this_
        {
            get {return ___inst;}
        }
        /// <summary>
        /// Nested Panel elements contain Label, Button, TextBox, ListView and BitMap leaves. Each
        /// element has a name, and some have a text or icon attribute. The User_List element
        /// declares its two columns, Index and Row Contents, inline.
        /// </summary>
        static string __xml_str__ =
"<class name=\"Form_Register\">" +
"   <class  type=\"Panel\" name=\"mainPnl\"                                  >" +
"       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >" +
"           <class  type=\"Panel\" name=\"contentPnl\"                       >" +
"               <class  type=\"Panel\" name=\"nonKeyboardPnlBrdr\"           >" +
"                   <class  type=\"Panel\" name=\"nonKeyboardPnl\"           >" +
"                       <class  type=\"Panel\" name=\"User_ListPnl\"         >" +
"                           <class  type=\"ListView\" name=\"User_List\"     ><list><obj><name>Index</name><int>0</int><int>20</int></obj><obj><name>Row Contents</name><int>0</int><int>500</int></obj></list></class>" +
"                       </class>" +
"                       <class  type=\"Panel\" name=\"addUserPnl\"           >" +
"                           <class  type=\"Label\" name=\"userLbl\"          text=\"user name(s)\" ></class>" +
"                           <class  type=\"Panel\" name=\"labelPnl\"         >" +
"                               <class  type=\"Label\" name=\"label_2\"      text=\"list lbl 2\" ></class>" +
"                               <class  type=\"Label\" name=\"label_1\"      text=\"list label 1\" ></class>" +
"                           </class>" +
"                           <class  type=\"Button\" name=\"enableBut\"       icon=\"checkbox\" ></class>" +
"                           <class  type=\"Button\" name=\"delAllBut\"       icon=\"delete_all\" ></class>" +
"                           <class  type=\"Button\" name=\"pasteClipboard\"  icon=\"file_paste_256\" ></class>" +
"                           <class  type=\"Button\" name=\"syncUsersBut\"    icon=\"sync\" ></class>" +
"                           <class  type=\"TextBox\" name=\"User_UserTB\"    ></class>" +
"                           <class  type=\"Button\" name=\"User_SaveBut\"    icon=\"plus\" ></class>" +
"                           <class  type=\"Label\" name=\"User_TitleLbl\"    text=\"Add user\" ></class>" +
"                           <class  type=\"Button\" name=\"RldBut\"          icon=\"reload\" ></class>" +
"                       </class>" +
"                   </class>" +
"               </class>" +
"               <class  type=\"Panel\" name=\"keyboardPnl\"                  >" +
"                   <class  type=\"BitMap\" name=\"keyboardPB\"              ></class>" +
"               </class>" +
"           </class>" +
"       </class>" +
"       <class  type=\"Panel\" name=\"headerPnl\"                            >" +
"           <class  type=\"Button\" name=\"tipsBut\"                         icon=\"tool_tip\" ></class>" +
"           <class  type=\"Button\" name=\"touchBehaviorBut\"                ></class>" +
"           <class  type=\"Button\" name=\"iconBut\"                         text=\"Icon\" ></class>" +
"           <class  type=\"Button\" name=\"keyboardBut\"                     icon=\"keyboard\" ></class>" +
"           <class  type=\"Button\" name=\"helpBut\"                         icon=\"help\" ></class>" +
"           <class  type=\"Button\" name=\"openPickerBut\"                   icon=\"file_256\" ></class>" +
"           <class  type=\"Button\" name=\"filesBut\"                        icon=\"nav_right_256\" ></class>" +
"           <class  type=\"Button\" name=\"forwardBut\"                      icon=\"nav_right_256\" ></class>" +
"           <class  type=\"Button\" name=\"shareFilesBut\"                   icon=\"nav_right_256\" ></class>" +
"           <class  type=\"Button\" name=\"homeBut\"                         icon=\"home\" ></class>" +
"           <class  type=\"Button\" name=\"hamburgerBut\"                    icon=\"hamburger\" ></class>" +
"           <class  type=\"Button\" name=\"backBut\"                         icon=\"nav_left_256\" ></class>" +
"           <class  type=\"Button\" name=\"connectedBut\"                    text=\"Connected\" ></class>" +
"       </class>" +
"   </class>" +
" </class>";

         /// <summary>
         /// Public static flags, kept outside the singleton instance and readable from other forms.
         /// </summary>
         public static bool current_group_is_sharefile = false;
         public static bool current_group_is_accts = false;

        private static MyControl_Button _myNextBut;

        public static MyControl_Button _myTouchBehaviorMsg;
        private static bool enableButtonSet = false;

        /// <summary>
        /// Each accessor calls MyForms.getInstance with the form name, its own method name from
        /// __METHOD__() and the current ___inst, then casts the result. A control of another type
        /// makes the cast throw InvalidCastException. Accessor names match control names in
        /// __xml_str__, so keep the two the same when renaming either one.
        /// </summary>
        private static MyControl_Label User_TitleLbl() { return (MyForms.MyControl_Label)MyForms.getInstance("Form_Register", __METHOD__(), ___inst); }
        private static MyControl_Panel User_ListPnl() { return (MyForms.MyControl_Panel)MyForms.getInstance("Form_Register", __METHOD__(), ___inst); }
        private static MyControl_ListView User_List() { return (MyForms.MyControl_ListView)MyForms.getInstance("Form_Register", __METHOD__(), ___inst); }
        private static MyControl_Button User_SaveBut() { return (MyForms.MyControl_Button)MyForms.getInstance("Form_Register", __METHOD__(), ___inst); }
        private static MyControl_TextBox User_UserTB() { return (MyForms.MyControl_TextBox)MyForms.getInstance("Form_Register", __METHOD__(), ___inst); }
        private static MyControl_Button hamburgerBut() { return (MyForms.MyControl_Button)MyForms.getInstance("Form_Register", __METHOD__(), ___inst); }
        private static MyControl_Button RldBut() { return (MyForms.MyControl_Button)MyForms.getInstance("Form_Register", __METHOD__(), ___inst); }
        private static MyControl_Button homeBut() { return (MyForms.MyControl_Button)MyForms.getInstance("Form_Register", __METHOD__(), ___inst); }
        private static MyControl_Button openPickerBut() { return (MyForms.MyControl_Button)MyForms.getInstance("Form_Register", __METHOD__(), ___inst); }
        private static MyControl_Button keyboardBut() { return (MyForms.MyControl_Button)MyForms.getInstance("Form_Register", __METHOD__(), ___inst); }

        /// <summary>
        /// Public static reference to the user list view control.
        /// </summary>
        public static MyControl_ListView _myUser_List;

        /// <summary>
        /// Contact rows for the user list. It is allocated once when the type initializes and is
        /// shared by every user of the form.
        /// </summary>
        public static MyLinkedList<TMA_Cloud.CloudML.MyGroupContact> myUserList_Data = new MyLinkedList<TMA_Cloud.CloudML.MyGroupContact>("");

        public static bool setupLabelsForShareFile = false;
        public static bool setupLabelsForFile = false;
        /// <summary>
        /// Group used for files; null until it is assigned.
        /// </summary>
        public static TMA_Cloud.CloudML.MyGroup MyFile_Group = null;

        /// <summary>
        /// Three separate contact lists, for shared files, the files group and accounts. Each is
        /// allocated once when the type initializes and is never replaced in this class.
        /// </summary>
        public static MyLinkedList<TMA_Cloud.CloudML.MyGroupContact> MyContacts_ShareFiles = new MyLinkedList<TMA_Cloud.CloudML.MyGroupContact>("");
        public static MyLinkedList<TMA_Cloud.CloudML.MyGroupContact> MyContacts_FilesGrp  = new MyLinkedList<TMA_Cloud.CloudML.MyGroupContact>("");
        public static MyLinkedList<TMA_Cloud.CloudML.MyGroupContact> MyContacts_myAccts   = new MyLinkedList<TMA_Cloud.CloudML.MyGroupContact>("");



        /// <summary>
        /// True once makeInstance has created the instance.
        /// </summary>
        public static bool haveInstance() { return ___inst != null; }

        /// <summary>
        /// Creates the singleton on the first call and starts building its controls through
        /// StartBuildForm_Instance. Later calls do nothing, so the build runs only once.
        /// </summary>
        public static void makeInstance(string indent)
        {
            if (___inst == null)
            {
                ___inst = new MyForms.Form_Register();
                MyForms.StartBuildForm_Instance(indent, ___inst, true);
            }
        }

        /// <summary>
        /// Passes the eForms.eForm_Register identifier to the base form. Use makeInstance rather
        /// than calling this directly, because only makeInstance sets ___inst and builds the
        /// controls.
        /// </summary>
        public Form_Register() : base(eForms.eForm_Register){}
    }
}
}
