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
        public partial class Form_Editor : MyForms.MyFormType
        {
            private static Form_Editor ___inst = null;

            public static bool haveInstance() { return ___inst != null; }

            public static void makeInstance( string indent )
            {
                if( ___inst == null )
                {
                    ___inst = new Form_Editor();
                    StartBuildForm_Instance( indent, ___inst, true );
                }
            }

            public static MyForms.Form_Editor _this_ { get { return ___inst; } }

            // =====================================================================================================

            #region ========== Editor additional definitions ==========

            public static bool inEditor_DoEsc = false;

            public static MyForms.MyControl_BitMap _myEditorPB;
            public static MyForms.MyControl_Button _myHamburgerBut;
            public static MyForms.MyControl_Button _myEscapeBut;
            public static MyForms.MyControl_Button _myPdfBut;
            public static MyForms.MyControl_Button _myCameraBut;
            public static MyForms.MyControl_Button _myDuplicateBut;
            public static MyForms.MyControl_Button _myReplRedLineBut;
            public static MyForms.MyControl_Button _myMouseBut;
            public static MyForms.MyControl_Button _myDegBut;
            public static MyForms.MyControl_Button _myDelBut;
            public static MyForms.MyControl_Button _myArrowEndBut;
            public static MyForms.MyControl_Button _myArrowHomeBut;
            public static MyForms.MyControl_Button _myArrowUpBut;
            public static MyForms.MyControl_Button _myArrowDownBut;
            public static MyForms.MyControl_Button _myArrowLeftBut;
            public static MyForms.MyControl_Button _myArrowRightBut;
            public static MyForms.MyControl_Button _myShiftBut;
            public static MyForms.MyControl_Button _mySaveBut;
            public static MyForms.MyControl_Button _myHomeBut;
            public static MyForms.MyControl_Button _myContactsBut;
            public static MyForms.MyControl_Button _myKeyboardBut;
            public static MyForms.MyControl_Button _myOpenPickerBut;
            public static MyForms.MyControl_Button _myTabsBut;
            public static MyForms.MyControl_Button _myMatrixBut;
            public static MyForms.MyControl_Button _mySelectShapeBut;
            public static MyForms.MyControl_Button _myHideShapesBut;
            public static MyForms.MyControl_Button _myGroupBut;
            public static MyForms.MyControl_Button _myPenBut;
            public static MyForms.MyControl_Button _myBracketTopBut;
            public static MyForms.MyControl_Button _myBracketBotBut;
            public static MyForms.MyControl_Button _myLineBotBut;
            public static MyForms.MyControl_Button _myBracketTopLeaderBut;
            public static MyForms.MyControl_Button _myBracketBotLeaderBut;
            public static MyForms.MyControl_Button _myEllipseBut;
            public static MyForms.MyControl_Button _myEllipseLeaderBut;
            public static MyForms.MyControl_Button _myRectangleLeaderBut;
            public static MyForms.MyControl_Button _myRectangleBut;
            public static MyForms.MyControl_Button _myLineBut;
            public static MyForms.MyControl_Button _myLineShapeBut;
            public static MyForms.MyControl_Button _myShapesBut;
            public static MyForms.MyControl_Button _myClearColorsBut;
            public static MyForms.MyControl_Button _myRowColorsBut;
            public static MyForms.MyControl_Button _myCellColorsBut;
            public static MyForms.MyControl_Button _myFontColorsBut;
            public static MyForms.MyControl_Button _myOpMenuBut;
            public static MyForms.MyControl_Button _myHideLinesBut;
            public static MyForms.MyControl_Button _myMultiSelBut;
            public static MyForms.MyControl_Button _myRowDecBut;
            public static MyForms.MyControl_Button _myRowIncBut;
            public static MyForms.MyControl_Button _myUndoBut;
            public static MyForms.MyControl_Button _myRedoBut;
            public static MyForms.MyControl_Button _myPalmBut;
            public static MyForms.MyControl_Button _myPanBut;
            public static MyForms.MyControl_Button _myScrollVertBut;
            public static MyForms.MyControl_Button _myScrollHorzBut;
            public static MyForms.MyControl_Button _myZoomInBut;
            public static MyForms.MyControl_Button _myZoomOutBut;
            public static MyForms.MyControl_Button _myZoomResetBut;
            public static MyForms.MyControl_Button _myCopyBut;
            public static MyForms.MyControl_Button _myPasteBut;
            public static MyLinkedList<MyForms.MyFormType.Help_EntText> myFileIconList = new MyLinkedList<Help_EntText>( "" );

            public static float zoomInc = 0.15f;
            public static int currentZoomIncrements = 0;

            public static bool GettingImage = false;
            public static MyDrawnShape _Image_shape = null;
            public static string _Image_str = null;

            static string __xml_str__ = "<class name=\"Form_Editor\">   <class  type=\"Panel\" name=\"mainPnl\"                                  >       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >           <class  type=\"Panel\" name=\"contentPnl\"                       >               <class  type=\"Panel\" name=\"sideButPnl\"                   >               </class>               <class  type=\"BitMap\" name=\"editorPB\"                    ></class>               <class  type=\"Panel\" name=\"keyboardPnl\"                  >                   <class  type=\"BitMap\" name=\"keyboardPB\"              ></class>               </class>           </class>       </class>       <class  type=\"Panel\" name=\"headerPnl\"                            >           <class  type=\"Button\" name=\"hideLinesBut\"                    icon=\"hide_lines\" ></class>           <class  type=\"Button\" name=\"zoomReset\"                       icon=\"zoom_reset\" ></class>           <class  type=\"Button\" name=\"degBut\"                          icon=\"deg\" ></class>           <class  type=\"Button\" name=\"replRedLineBut\"                  icon=\"ctrl_r\" ></class>           <class  type=\"Button\" name=\"cameraBut\"                       icon=\"camera\" ></class>           <class  type=\"Button\" name=\"tipsBut\"                         icon=\"tool_tip\" ></class>           <class  type=\"Button\" name=\"contactsBut\"                     icon=\"contacts_256\" ></class>           <class  type=\"Button\" name=\"secRowIncBut\"                    icon=\"row_inc\" ></class>           <class  type=\"Button\" name=\"secRowDecBut\"                    icon=\"row_dec\" ></class>           <class  type=\"Button\" name=\"cascaadeBut\"                     icon=\"cascade\" ></class>           <class  type=\"Button\" name=\"iconBut\"                         text=\"Icon\" ></class>           <class  type=\"Button\" name=\"groupBut\"                        icon=\"group\" ></class>           <class  type=\"Button\" name=\"playEditBut\"                     icon=\"play_editor\" ></class>           <class  type=\"Button\" name=\"matrixBut\"                       icon=\"matrix_menu\" ></class>           <class  type=\"Button\" name=\"multiSelBut\"                     icon=\"multi_sel\" ></class>           <class  type=\"Button\" name=\"delBut\"                          icon=\"Del\" ></class>           <class  type=\"Button\" name=\"helpBut\"                         icon=\"help\" ></class>           <class  type=\"Button\" name=\"panBut\"                          icon=\"pan\" ></class>           <class  type=\"Button\" name=\"scrollHorzBut\"                   icon=\"Scroll_Horz\" ></class>           <class  type=\"Button\" name=\"opMenuBut\"                       icon=\"extra_menu\" ></class>           <class  type=\"Button\" name=\"forwardBut\"                      icon=\"nav_right_256\" ></class>           <class  type=\"Button\" name=\"mouseBut\"                        icon=\"mouse\" ></class>           <class  type=\"Button\" name=\"zoomOutBut\"                      icon=\"zoom_out\" ></class>           <class  type=\"Button\" name=\"zoomInBut\"                       icon=\"zoom_in\" ></class>           <class  type=\"Button\" name=\"keyboardBut\"                     icon=\"keyboard\" ></class>           <class  type=\"Button\" name=\"scrollVertBut\"                   icon=\"Scroll\" ></class>           <class  type=\"Button\" name=\"palmBut\"                         icon=\"Palm\" ></class>           <class  type=\"Button\" name=\"openPickerBut\"                   icon=\"file_256\" ></class>           <class  type=\"Button\" name=\"deleteBut\"                       icon=\"Delete\" ></class>           <class  type=\"Button\" name=\"redoBut\"                         icon=\"Redo\" ></class>           <class  type=\"Button\" name=\"undoBut\"                         icon=\"Undo\" ></class>           <class  type=\"Button\" name=\"duplicateBut\"                    icon=\"DupLine\" ></class>           <class  type=\"Button\" name=\"pdfBut\"                          icon=\"pdf\" ></class>           <class  type=\"Button\" name=\"saveBut\"                         icon=\"save\" ></class>           <class  type=\"Button\" name=\"homeBut\"                         icon=\"home\" ></class>           <class  type=\"Button\" name=\"escapeBut\"                       icon=\"escape\" ></class>           <class  type=\"Button\" name=\"hamburgerBut\"                    icon=\"hamburger\" ></class>           <class  type=\"Button\" name=\"backBut\"                         icon=\"nav_left_256\" ></class>           <class  type=\"Button\" name=\"connectedBut\"                    ></class>       </class>   </class> </class>";

            static MyForms.MyControl_BitMap editorPB() { return (MyForms.MyControl_BitMap)getInstance( "Form_Editor", __METHOD__( "editorPB" ), ___inst ); }

            private int Previous_W = 0;
            private	int Previous_H = 0;

            static public int saved_EditorPB_H = 0;
            public static int ___SavedKeyboard_y;
            #endregion

            #region ========== Form XML Layout ==========

            public Form_Editor() : base( MyForms.eForms.eForm_Editor ) {}
            static MyForms.MyControl_Button deleteBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "deleteBut" ), ___inst ); }            
            static MyForms.MyControl_Button undoBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "undoBut" ), ___inst ); }
            static MyForms.MyControl_Button duplicateBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "duplicateBut" ), ___inst ); }
            static MyForms.MyControl_Button pdfBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "pdfBut" ), ___inst ); }
            static MyForms.MyControl_Button saveBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "saveBut" ), ___inst ); }
            static MyForms.MyControl_Button homeBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "homeBut" ), ___inst ); }
            static MyForms.MyControl_Button escapeBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "escapeBut" ), ___inst ); }
            static MyForms.MyControl_Button hamburgerBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "hamburgerBut" ), ___inst ); }
            static MyForms.MyControl_Button openPickerBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "openPickerBut" ), ___inst ); }
            static MyForms.MyControl_Button redoBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "redoBut" ), ___inst ); }
            static MyForms.MyControl_Button palmBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "palmBut" ), ___inst ); }
            static MyForms.MyControl_Button zoomOutBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "zoomOutBut" ), ___inst ); }
            static MyForms.MyControl_Button zoomInBut() {   return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "zoomInBut" ), ___inst ); }
            static MyForms.MyControl_Button keyboardBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "keyboardBut" ), ___inst ); }
            static MyForms.MyControl_Button scrollVertBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "scrollVertBut" ), ___inst ); }
            static MyForms.MyControl_Button mouseBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "mouseBut" ), ___inst ); }
            static MyForms.MyControl_Button opMenuBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "opMenuBut" ), ___inst ); }
            static MyForms.MyControl_Button scrollHorzBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "scrollHorzBut" ), ___inst ); }
            static MyForms.MyControl_Button panBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "panBut" ), ___inst ); }
            static MyForms.MyControl_Button delBut() {            return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "delBut" ), ___inst ); }
            static MyForms.MyControl_Button multiSelBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "multiSelBut" ), ___inst ); }
            static MyForms.MyControl_Button matrixBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "matrixBut" ), ___inst ); }
            static MyForms.MyControl_Button playEditBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "playEditBut" ), ___inst ); }
            static MyForms.MyControl_Button groupBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "groupBut" ), ___inst ); }
            static MyForms.MyControl_Button secRowDecBut() {return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "secRowDecBut" ), ___inst ); }
            static MyForms.MyControl_Button cascaadeBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "cascaadeBut" ), ___inst ); }
            static MyForms.MyControl_Button secRowIncBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "secRowIncBut" ), ___inst ); }
            static MyForms.MyControl_Panel sideButPnl() { return (MyForms.MyControl_Panel)getInstance( "Form_Editor", __METHOD__( "sideButPnl" ), ___inst ); }
            static MyForms.MyControl_Button contactsBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "contactsBut" ), ___inst ); }
            static MyForms.MyControl_Button cameraBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "cameraBut" ), ___inst ); }
            static MyForms.MyControl_Button replRedLineBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "replRedLineBut" ), ___inst ); }
            static MyForms.MyControl_Button degBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "degBut" ), ___inst ); }
            static MyForms.MyControl_Button zoomReset() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "zoomReset" ), ___inst ); }
            static MyForms.MyControl_Button hideLinesBut() { return (MyForms.MyControl_Button)getInstance( "Form_Editor", __METHOD__( "hideLinesBut" ), ___inst ); }

            override public MyForms.MyControl_Panel mainPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "mainPnl" ), ___inst ); }
            override public MyForms.MyControl_Panel headerPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "headerPnl" ), ___inst ); }
            override public MyForms.MyControl_Button backBut() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "backBut" ), ___inst ); }
            override public MyForms.MyControl_Button forwardBut() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "forwardBut" ), ___inst ); }
            override public MyForms.MyControl_Button iconBut() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "iconBut" ), ___inst ); }
            override public MyForms.MyControl_Button connectedBut() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "connectedBut" ), ___inst ); }
            override public MyForms.MyControl_Button helpBut() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "helpBut" ), ___inst ); }
            override public MyForms.MyControl_Button tipsBut() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "tipsBut" ), ___inst ); }
            override public MyForms.MyControl_Panel contentPnlBrdr() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "contentPnlBrdr" ), ___inst ); }
            override public MyForms.MyControl_Panel contentPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "contentPnl" ), ___inst ); }
            override public MyForms.MyControl_Panel keyboardPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "keyboardPnl" ), ___inst ); }
            override public MyForms.MyControl_BitMap keyboardPB() { return (MyForms.MyControl_BitMap)getInstance( __METHOD__( "keyboardPB" ), ___inst ); }
            override public MyForms.MyControl_Panel draggablePnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "draggablePnl" ), ___inst ); }
            override public MyForms.MyControl_Panel draggableInnerPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "draggableInnerPnl" ), ___inst ); }
            override public MyForms.MyControl_Label draggableMsgLbl_1() { return (MyForms.MyControl_Label)getInstance( __METHOD__( "draggableMsgLbl_1" ), ___inst ); }
            override public MyForms.MyControl_Label draggableMsgLbl_2() { return (MyForms.MyControl_Label)getInstance( __METHOD__( "draggableMsgLbl_2" ), ___inst ); }
            override public MyForms.MyControl_Panel diagPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "diagPnl" ), ___inst ); }
            override public MyForms.MyControl_Panel diagInnerPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "diagInnerPnl" ), ___inst ); }
            override public MyForms.MyControl_Label diagMsgLbl_1() { return (MyForms.MyControl_Label)getInstance( __METHOD__( "diagMsgLbl_1" ), ___inst ); }
            override public MyForms.MyControl_Panel helpPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "helpPnl" ), ___inst ); }
            override public MyForms.MyControl_Panel helpBorderPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "helpBorderPnl" ), ___inst ); }
            override public MyForms.MyControl_Panel helpInnerPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "helpInnerPnl" ), ___inst ); }
            override public MyForms.MyControl_Button helpContentsBut() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "helpContentsBut" ), ___inst ); }
            override public MyForms.MyControl_Panel msgPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "msgPnl" ), ___inst ); }
            override public MyForms.MyControl_Panel msgBorderPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "msgBorderPnl" ), ___inst ); }
            override public MyForms.MyControl_Panel msgInnerPnl() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "msgInnerPnl" ), ___inst ); }
            override public MyForms.MyControl_Panel msgIcon() { return (MyForms.MyControl_Panel)getInstance( __METHOD__( "msgIcon" ), ___inst ); }
            override public MyForms.MyControl_Label msgLbl_5() { return (MyForms.MyControl_Label)getInstance( __METHOD__( "msgLbl_5" ), ___inst ); }
            override public MyForms.MyControl_Label msgLbl_4() { return (MyForms.MyControl_Label)getInstance( __METHOD__( "msgLbl_4" ), ___inst ); }
            override public MyForms.MyControl_Label msgLbl_3() { return (MyForms.MyControl_Label)getInstance( __METHOD__( "msgLbl_3" ), ___inst ); }
            override public MyForms.MyControl_Label msgLbl_2() { return (MyForms.MyControl_Label)getInstance( __METHOD__( "msgLbl_2" ), ___inst ); }
            override public MyForms.MyControl_Label msgLbl_1() { return (MyForms.MyControl_Label)getInstance( __METHOD__( "msgLbl_1" ), ___inst ); }
            override public MyForms.MyControl_Button msgCancelBut() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "msgCancelBut" ), ___inst ); }
            override public MyForms.MyControl_Button msgOKBut() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "msgOKBut" ), ___inst ); }
            override public MyForms.MyControl_Button msgBut_1() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "msgBut_1" ), ___inst ); }
            override public MyForms.MyControl_Button msgBut_2() { return (MyForms.MyControl_Button)getInstance( __METHOD__( "msgBut_2" ), ___inst ); }
            #endregion
            public static MyPage pageToAppend;
            public static int whatToAppend;
            public static int kPageOnly = 1;
            public static int kPageAndSteps = 2;
            public static int kAllPages = 3;
            public static bool assumeDegrees = true;
            public static bool floatCmtVisible;
        }    // public class Form_Editor : MyForms.MyFormType
    }
}
