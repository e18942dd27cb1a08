/*
 * Declares the file picker form: an XML description of its control tree, static fields for its
 * controls and picker state, and a single lazily created instance. makeInstance creates that
 * instance once and passes it to StartBuildForm_Instance. _this_ returns it unchecked, so
 * makeInstance must run first. The private accessors fetch named controls from the instance
 * through getInstance, keyed by form name and method name.
 */
using MathNet.Numerics.Optimization;
using System.Net.WebSockets;
using System.Security.Cryptography;
using TMA_Cloud;
using static EqE_App.MyFileSystem;
using static EqE_App.MyForms.Form_Picker;
using static System.Diagnostics.Debug;

namespace EqE_App
{
    using static DebugStuff.Global;
    using static MyForms;

    public partial class MyForms
    {
        public partial class Form_Picker : MyFormType
        {
            /// <summary>
            /// The form's only instance; it stays null until makeInstance runs.
            /// </summary>
            private static Form_Picker ___inst = null;


            /// <summary>
            /// Nesting in this string sets each control's parent. The keyboard panel sits beside
            /// the non-keyboard border inside contentPnl, so the on-screen keyboard and the file
            /// list share the content area. The header panel is declared after the content tree, as
            /// its comment requires.
            /// </summary>
            private static string __xml_str__ = "<class name=\"Form_Picker\">" +
              // main panel must be first
              "   <class  type=\"Panel\"       name=\"mainPnl\"                                              >" +
              "       <class  type=\"Panel\"           name=\"contentPnlBrdr\"                               >" +
              "           <class  type=\"Panel\"           name=\"contentPnl\"                               >" +
              "               <class  type=\"Panel\"           name=\"nonKeyboardPnlBrdr\"                   >" +
              "                   <class  type=\"Panel\"           name=\"nonKeyboardPnl\"           >" +
              "                       <class  type=\"Panel\"           name=\"buttonPnl\"            >" +
              "                           <class  type=\"Button\"          name=\"newRecentsBut\"   icon=\"file_open_256\" ></class>" +
              "                           <class  type=\"Button\"          name=\"newBrowseBut\"    icon=\"file_open_256\" ></class>" +
              "                           <class  type=\"Label\"           name=\"titleLbl\"         text=\"where are my files\" ></class>" +
              "                       </class> " +
              "                       <class  type=\"Panel\"           name=\"fsListPnl\"            >" +
              "                           <class  type=\"Panel\"           name=\"listHeaderPnl\"    >" +
              "                           </class> " +
              "                           <class  type=\"ListView\"        name=\"fsList\"       ><list><obj><name>Name</name><int>0</int><int>400</int></obj><obj><name>Modified</name><int>0</int><int>85</int></obj></list></class>" +
              "                       </class>" +
              "                   </class> " +
              "               </class> " +
              "               <class  type=\"Panel\"           name=\"keyboardPnl\"                  >" +
              "                   <class  type=\"BitMap\"          name=\"keyboardPB\"              ></class>" +
              "               </class>" +
              "           </class> " +
              "       </class>" +
              // make sure it gets messaged last 
              "       <class  type=\"Panel\"           name=\"headerPnl\"                            >" +
              "           <class  type=\"Button\"          name=\"cancelBut\"                       icon=\"cancel\" ></class>" +
              "           <class  type=\"Button\"          name=\"pickerDone\"                      icon=\"save\" ></class>" +
              "           <class  type=\"Button\"          name=\"tipsBut\"                         icon=\"tool_tip\" ></class>" +
              "           <class  type=\"Button\"          name=\"iconBut\"                         text=\"Icon\" ></class>" +
              "           <class  type=\"Button\"          name=\"contactsBut\"                     icon=\"contacts_256\" ></class>" +
              "           <class  type=\"Button\"          name=\"keyboardBut\"                     icon=\"keyboard\" ></class>" +
              "           <class  type=\"Button\"          name=\"touchBehaviorBut\"                ></class>" +
              "           <class  type=\"Button\"          name=\"helpBut\"                         icon=\"help\" ></class>" +
              "           <class  type=\"Button\"          name=\"fsOpenBut\"                       icon=\"file_open_256\" ></class>" +
              "           <class  type=\"Button\"          name=\"forwardBut\"                      icon=\"nav_right_256\" ></class>" +
              "           <class  type=\"Button\"          name=\"fsNewFileBut\"                    icon=\"file_new_256\" ></class>" +
              "           <class  type=\"Button\"          name=\"hamburgerBut\"                    icon=\"hamburger\" ></class>" +
              "           <class  type=\"Button\"          name=\"homeBut\"                         icon=\"home\" ></class>" +
              "           <class  type=\"Button\"          name=\"fsPasteBut\"                      icon=\"file_paste_256\" ></class>" +
              "           <class  type=\"Button\"          name=\"fsNewDirBut\"                     icon=\"file_newDir_256\" ></class>" +
              "           <class  type=\"Button\"          name=\"backBut\"                         icon=\"nav_left_256\" ></class>" +
              "           <class  type=\"Button\"          name=\"fsRenameBut\"                     icon=\"file_rename_256\" ></class>" +
              "           <class  type=\"Button\"          name=\"fsCopyBut\"                       icon=\"file_copy_256\" ></class>" +
              "           <class  type=\"Button\"          name=\"connectedBut\"                    ></class>" +
              "           <class  type=\"Button\"          name=\"fsDeleteBut\"                     icon=\"file_delete_256\" ></class>" +
              "       </class>" +
              "   </class> " +
              " </class>";



            /// <summary>
            /// The picker starts in file-open mode.
            /// </summary>
            private static eDoing ___doing = eDoing.eFileOpen;

            public static bool do_FilelVerHistory = false;
            /// <summary>
            /// These fields are declared with null!, so reading one before it is assigned gives
            /// null despite the non-nullable type.
            /// </summary>
            public static MyFilePicker _myFilePicker = null!;

            public static MyControl_Button _myHamburgerBut = null!;
            public static MyControl_Button _myHomeBut = null!;
            public static MyControl_Button _myContactsBut = null!;
            public static MyControl_Button _myFsCopyBut = null!;
            public static MyControl_Button _myFsDeleteBut = null!;
            public static MyControl_Button _myFsNewFileBut = null!;
            public static MyControl_Button _myFsNewDirBut = null!;
            public static MyControl_Button _myFsPasteBut = null!;
            public static MyControl_Button _myFsRenameBut = null!;
            public static MyControl_Button _myFsOpenBut = null!;
            public static MyControl_Button _myTouchBehaviorMsg = null!;
            public static MyControl_Button _myPickerDoneBut = null!;
            public static MyControl_Button _myCancelBut = null!;

            /// <summary>
            /// Nullable: it is null until a MyDocs top directory is assigned.
            /// </summary>
            public static TMA_Cloud.MyFileInfo? top_MyDocs_Directory = null;

            public static string OpenDirPath;
            public static MyControl_Panel _myFsListPnl = null!;

            public static MyControl_Panel _myListHeaderPnl = null!;
            public static MyControl_ListView _myFsList = null!;

            public static bool DateAscending = false;

            public static int touchBehaviorFontSize;

            private static bool doOnce = true;
            public static TMA_Cloud.MyFileInfo? lastFI;
            public static string lastFIxml;

            /// <summary>
            /// Lets callers check for the instance without touching _this_, which does not check.
            /// </summary>
            public static bool haveInstance()
            {
                return ___inst != null;
            }
            /// <summary>
            /// Calling this again does nothing, so the form is built only once.
            /// </summary>
            public static void makeInstance(string indent)
            {
                if (___inst == null)
                {
                    ___inst = new Form_Picker();

                    StartBuildForm_Instance(indent, ___inst);
                }
            }

            /// <summary>
            /// The null-forgiving getter returns null if makeInstance has not run.
            /// </summary>
            public static Form_Picker _this_
            {
                get { return ___inst!; }
            }



            /// <summary>
            /// Passes eForm_Picker to the base so that the form is known by that type.
            /// </summary>
            public Form_Picker() : base(eForms.eForm_Picker)
            {
            }

            /// <summary>
            /// Looks up the control by form name and method name, then casts it; the explicit cast
            /// throws if the control found is of another type.
            /// </summary>
            private static MyControl_ListView fsList()
            {
                return (MyControl_ListView)(getInstance(nameof(Form_Picker), __METHOD__(nameof(fsList)), ___inst));
            }

            private static MyControl_Panel fsListPnl()
            {
                return (MyControl_Panel)(getInstance(nameof(Form_Picker), __METHOD__(nameof(fsListPnl)), ___inst));
            }   

            private static MyControl_Button fsCopyBut()
            {
                return (MyControl_Button)(getInstance(nameof(Form_Picker), __METHOD__(nameof(fsCopyBut)), ___inst));
            }

            private static MyControl_Button fsDeleteBut()
            {
                return (MyControl_Button)(getInstance(nameof(Form_Picker), __METHOD__(nameof(fsDeleteBut)), ___inst));
            }
        }
    }

}
