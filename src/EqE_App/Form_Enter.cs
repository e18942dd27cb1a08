using System;
using DebugStuff;
using System.IO;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class Form_Enter : MyFormType
        {
            private static MyForms.Form_Enter ___inst;
            private static string __xml_str__ = "<class name=\"Form_Enter\">   <class  type=\"Panel\" name=\"mainPnl\"                                  >       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >           <class  type=\"Panel\" name=\"contentPnl\"                       >               <class  type=\"Panel\" name=\"nonKeyboardPnlBrdr\"           >                   <class  type=\"Panel\" name=\"nonKeyboardPnl\"           >                       <class  type=\"Panel\" name=\"delAcctPnlBdr\"        >                           <class  type=\"Panel\" name=\"delAcctPnl\"       >                               <class  type=\"Label\" name=\"delAcctLbl4\"  text=\"label2\" ></class>                               <class  type=\"Label\" name=\"delAcctLbl3\"  text=\"label3\" ></class>                               <class  type=\"Label\" name=\"delAcctLbl1\"  text=\"label1\" ></class>                               <class  type=\"Label\" name=\"delAcctLbl2\"  text=\"label5\" ></class>                               <class  type=\"Label\" name=\"delAcctLbl\"   text=\"Delete Account\" ></class>                               <class  type=\"TextBox\" name=\"delAcctTB\"  ></class>                               <class  type=\"Button\" name=\"delAcctBut\"  text=\"Create Dir\" ></class>                           </class>                       </class>                       <class  type=\"Panel\" name=\"rowsColsBorderPnl\"    >                           <class  type=\"Panel\" name=\"rowsColsPnl\"      >                               <class  type=\"TextBox\" name=\"cols_TB\"    ></class>                               <class  type=\"Label\" name=\"label1\"       text=\"Rows\" ></class>                               <class  type=\"Label\" name=\"RowsCol_Lbl\"  text=\"Enter Rows/Cols\" ></class>                               <class  type=\"TextBox\" name=\"rows_TB\"    ></class>                               <class  type=\"Button\" name=\"createMatrix_But\"  text=\"Create Matrix\" ></class>                               <class  type=\"Label\" name=\"rows_Lbl\"     text=\"Rows\" ></class>                           </class>                       </class>                       <class  type=\"Panel\" name=\"newDirBorderPnl\"      >                           <class  type=\"Panel\" name=\"newDirPnl\"        >                               <class  type=\"Label\" name=\"dirPathLbl\"   text=\"current path\" ></class>                               <class  type=\"Label\" name=\"newDirLbl\"    text=\"Enter Directory Name\" ></class>                               <class  type=\"TextBox\" name=\"newDir_TB\"  ></class>                               <class  type=\"Button\" name=\"newDirBut\"   text=\"Create Dir\" ></class>                           </class>                       </class>                       <class  type=\"Panel\" name=\"renameBorderPnl\"      >                           <class  type=\"Panel\" name=\"renamePnl\"        >                               <class  type=\"Label\" name=\"renamePathLbl\"  text=\"current path\" ></class>                               <class  type=\"Panel\" name=\"tooPnl\"       >                                   <class  type=\"Label\" name=\"toLbl\"    text=\"Too:\" ></class>                                   <class  type=\"TextBox\" name=\"rename_TB\"  ></class>                               </class>                               <class  type=\"Label\" name=\"renameLbl\"    text=\"Rename\" ></class>                               <class  type=\"Panel\" name=\"fromPnl\"      >                                   <class  type=\"Label\" name=\"nameToRenameLbl\"  text=\"filename to rename\" ></class>                                   <class  type=\"Label\" name=\"fromLbl\"  text=\"From:\" ></class>                               </class>                               <class  type=\"Button\" name=\"renameBut\"   text=\"Do Rename\" ></class>                           </class>                       </class>                       <class  type=\"Button\" name=\"cancelBut\"           text=\"Cancel\" ></class>                       <class  type=\"Panel\" name=\"newFileBorderPnl\"     >                           <class  type=\"Panel\" name=\"newFilePnl\"       >                               <class  type=\"Label\" name=\"namePathLbl\"  text=\"current path\" ></class>                               <class  type=\"Label\" name=\"newFileLbl\"   text=\"Enter File Name\" ></class>                               <class  type=\"TextBox\" name=\"newFile_TB\"  ></class>                               <class  type=\"Button\" name=\"newFileBut\"  text=\"Create File\" ></class>                               <class  type=\"Label\" name=\"postfix_Lbl\"  text=\".tma\" ></class>                           </class>                       </class>                       <class  type=\"Panel\" name=\"verifyBorderPnl\"      >                           <class  type=\"Panel\" name=\"verifyPnl\"        >                               <class  type=\"Label\" name=\"verifyLbl4\"   text=\"verifyLbl4\" ></class>                               <class  type=\"Label\" name=\"verifyLbl3\"   text=\"verifyLbl3\" ></class>                               <class  type=\"Label\" name=\"verifyLbl1\"   text=\"label1\" ></class>                               <class  type=\"Label\" name=\"verifyLbl2\"   text=\"verifyLbl2\" ></class>                               <class  type=\"Label\" name=\"verifyLbl\"    text=\"Verify\" ></class>                               <class  type=\"TextBox\" name=\"verifyTB\"   ></class>                               <class  type=\"Button\" name=\"verifyBut\"   text=\"Create Dir\" ></class>                           </class>                       </class>                   </class>               </class>               <class  type=\"Panel\" name=\"keyboardPnl\"                  >                   <class  type=\"BitMap\" name=\"keyboardPB\"              ></class>               </class>           </class>       </class>       <class  type=\"Panel\" name=\"headerPnl\"                            >           <class  type=\"Button\" name=\"tipsBut\"                         icon=\"tool_tip\" ></class>           <class  type=\"Button\" name=\"touchBehaviorBut\"                ></class>           <class  type=\"Button\" name=\"iconBut\"                         text=\"Icon\" ></class>           <class  type=\"Button\" name=\"hamburgerBut\"                    icon=\"hamburger\" ></class>           <class  type=\"Button\" name=\"keyboardBut\"                     icon=\"keyboard\" ></class>           <class  type=\"Button\" name=\"helpBut\"                         icon=\"help\" ></class>           <class  type=\"Button\" name=\"forwardBut\"                      icon=\"nav_right_256\" ></class>           <class  type=\"Button\" name=\"backBut\"                         icon=\"nav_left_256\" ></class>           <class  type=\"Button\" name=\"connectedBut\"                    ></class>       </class>   </class> </class>";

#region form controls
            public static MyControl_Button _myHamburgerBut;
            private static MyControl_Label _myPostfix_Lbl;
            private static MyControl_Label _myNewFileLbl;
            private static MyControl_Label _myVerifyLbl;
            private static MyControl_Label _myNewDirLbl;
            private static MyControl_Label _myRenameLbl;
            private static MyControl_Label _myToLbl;
            private static MyControl_Label _myFromLbl;
            private static MyControl_Label _myNameToRenameLbl;
            private static MyControl_Label _myRowsCol_Lbl;
            private static MyControl_Label _myRows_Lbl;
            private static MyControl_Label _myDirPathLbl;
            private static MyControl_Label _myRenamePathLbl;
            private static MyControl_Label _myNamePathLbl;
            private static MyControl_Label _myVerifyLbl1;
            private static MyControl_Label _myVerifyLbl2;
            private static MyControl_Label _myVerifyLbl3;
            private static MyControl_Label _myVerifyLbl4;
            private static MyControl_Label _myDelAcctLbl;
            private static MyControl_Label _myDelAcctLbl1;
            private static MyControl_Label _myDelAcctLbl2;
            private static MyControl_Label _myDelAcctLbl3;
            private static MyControl_Label _myDelAcctLbl4;

            private static MyControl_Button _myKeyboardBut;


            private static MyControl_Button _myCancelBut;
            private static MyControl_Button _myDelAcctBut;
            private static MyControl_Button _myVerifyBut;
            private static MyControl_Button _myNewDirBut;
            private static MyControl_Button _myNewFileBut;
            private static MyControl_Button _myRenameBut;
            private static MyControl_Button _myCreateMatrix_But;

            private static MyControl_Panel _myDelAcctPnl;
            private static MyControl_Panel _myVerifyPnl;
            private static MyControl_Panel _myNewDirPnl;
            private static MyControl_Panel _myNewFilePnl;
            private static MyControl_Panel _myRenamePnl;
            private static MyControl_Panel _myRowsColsPnl;


            private static MyControl_Panel _myDelAcctBorderPnl;
            private static MyControl_Panel _myVerifyBorderPnl;
            private static MyControl_Panel _myNewDirBorderPnl;
            private static MyControl_Panel _myNewFileBorderPnl;
            private static MyControl_Panel _myRenameBorderPnl;
            private static MyControl_Panel _myRowsColsBorderPnl;

            private static MyControl_Panel _myTooPnl;
            private static MyControl_Panel _myFromPnl;

            private static MyControl_Panel _myNonKeyboardPnlBrdr;
            private static MyControl_Panel _myNonKeyboardPnl;



            public static MyControl_TextBox _myDelAcct_TB;
            private static MyControl_TextBox _myVerify_TB;
            private static MyControl_TextBox _myNewDir_TB;
            private static MyControl_TextBox _myNewFile_TB;
            private static MyControl_TextBox _myRename_TB;

            private static MyControl_TextBox _myRows_TB;
            private static MyControl_TextBox _myCols_TB;

            private static MyControl_TextBox newFile_TB() { return (MyControl_TextBox)getInstance("Form_Enter", __METHOD__("newFile_TB"), ___inst); }
            private static MyControl_Button newFileBut() { return (MyControl_Button)getInstance("Form_Enter", __METHOD__("newFileBut"), ___inst); }
            private static MyControl_Label postfix_Lbl() { return (MyControl_Label)getInstance("Form_Enter", __METHOD__("postfix_Lbl"), ___inst); }
            private static MyControl_Label newFileLbl() { return (MyControl_Label)getInstance("Form_Enter", __METHOD__("newFileLbl"), ___inst); }
            private static MyControl_Panel newFilePnl() { return (MyControl_Panel)getInstance("Form_Enter", __METHOD__("newFilePnl"), ___inst); }

            private static MyControl_Panel renamePnl() { return (MyControl_Panel)getInstance("Form_Enter", __METHOD__("renamePnl"), ___inst); }
            private static MyControl_Label renameLbl() { return (MyControl_Label)getInstance("Form_Enter", __METHOD__("renameLbl"), ___inst); }
            private static MyControl_TextBox rename_TB() { return (MyControl_TextBox)getInstance("Form_Enter", __METHOD__("rename_TB"), ___inst); }
            private static MyControl_Button renameBut() { return (MyControl_Button)getInstance("Form_Enter", __METHOD__("renameBut"), ___inst); }

            private static MyControl_Panel newDirPnl() { return (MyControl_Panel)getInstance("Form_Enter", __METHOD__("newDirPnl"), ___inst); }
            private static MyControl_Label newDirLbl() { return (MyControl_Label)getInstance("Form_Enter", __METHOD__("newDirLbl"), ___inst); }
            private static MyControl_TextBox newDir_TB() { return (MyControl_TextBox)getInstance("Form_Enter", __METHOD__("newDir_TB"), ___inst); }
            private static MyControl_Button newDirBut() { return (MyControl_Button)getInstance("Form_Enter", __METHOD__("newDirBut"), ___inst); }

            private static MyControl_Label toLbl() { return (MyControl_Label)getInstance("Form_Enter", __METHOD__("toLbl"), ___inst); }
            private static MyControl_Label fromLbl() { return (MyControl_Label)getInstance("Form_Enter", __METHOD__("fromLbl"), ___inst); }
            private static MyControl_Label nameToRenameLbl() { return (MyControl_Label)getInstance("Form_Enter", __METHOD__("nameToRenameLbl"), ___inst); }
            #endregion form controls

#if true
            public static System.Action myOkAction = null;
            private static string InitialTxtValue_file = "";
            private static string InitialTxtValue_dir = "";
            public static Form_Enter.enterForm whichEnterForm = Form_Enter.enterForm.none;
            public static MyForms.MyFormType callingForm = null;
            static TMA_Cloud.MyFileInfo currentFI = null;
            static MyPageDiag PageToClose = null;
            static string theCodeFromServer = null;
            static Func<string, MyForms.MyFormType, bool> onGood = null;
            static Func<string, MyForms.MyFormType, bool> onCancel = null;

            #endif
            public static bool rows_TB__focussed;
            public static bool cols_TB__focussed;
            #region constructor creation and accessor
            /// <summary>
            /// make sure we have an instance available
            /// </summary>
            public static bool haveInstance()
            {
                return (___inst != null);
            }

            /// <summary>
            /// make sure we have an instance available
            /// </summary>
            public static void makeInstance(string indent)
            {
                // each public form has to have its own copy to avoid intialization bugs
                if (___inst == null)
                {
                    ___inst = new Form_Enter();
                    StartBuildForm_Instance(indent, ___inst, true);
                }
            }

            /// <summary>
            /// constructor (all forms sophisticated enough to need XML are partial classes.
            /// </summary>
            public Form_Enter() : base(eForms.eForm_Enter) { }

            public static Form_Enter _this_ => ___inst;

            #endregion constructor creation and accessor
        }
    }
}
