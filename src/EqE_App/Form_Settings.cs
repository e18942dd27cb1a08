/*
 * Declares the settings form as a lazily created single instance, with static control references
 * and string keys for its settings. __xml_str__ describes the control tree as nested class
 * elements. Inside mainPnl, the bordered content panels hold a Settings label, a keyboards panel
 * of fourteen check-box buttons, a general panel of five check boxes and a button panel with
 * Defaults and Save. Beside these sit a keyboard panel holding one bitmap and a header panel with
 * eleven buttons. makeInstance creates the instance once and starts building it, and _this_ and
 * haveInstance read the same static slot.
 */
using System.Security.Cryptography;
using MathNet.Numerics;
using MathNet.Numerics.RootFinding;
using MathNet.Numerics.LinearAlgebra.Double;


namespace EqE_App
{
	public partial class MyForms
	{
		//////////***************************************************************************************************
		//////////***************************************************************************************************
		public partial class Form_Settings : MyFormType
		{
			//==================================================================================================
			//==================================================================================================
			private static Form_Settings ___inst = null;
			/// <summary>
			/// True when the static instance slot is non-null.
			/// </summary>
			public static bool haveInstance() { return ___inst != null; }
			public static void makeInstance( string indent)
			{
		    	// Creates the instance only on the first call; later calls leave the existing
		    	// instance in place and start no second build.
		    	if(___inst == null)
		    	{
			  		___inst = new Form_Settings();
					// The instance is stored before StartBuildForm_Instance runs, so haveInstance
					// and _this_ already see it during the build.
					StartBuildForm_Instance(indent, ___inst, true);
				}
			}

			//==================================================================================================
			private static string __xml_str__ = "" +
				"<class name=\"Form_Settings\">" +
				"   <class  type=\"Panel\" name=\"mainPnl\"                                  >" +
				"       <class  type=\"Panel\" name=\"contentPnlBrdr\"                       >" +
				"           <class  type=\"Panel\" name=\"contentPnl\"                       >" +
				"               <class  type=\"Panel\" name=\"nonKeyboardPnlBrdr\"           >" +
				"                   <class  type=\"Panel\" name=\"nonKeyboardPnl\"           >" +
				"                       <class  type=\"Label\" name=\"settingsLbl\"          text=\"Settings\" ></class>" +
				"                       <class  type=\"Panel\" name=\"keyboardsPnl\"         >" +
				"                           <class  type=\"Label\" name=\"kybrdLbl\"         text=\"Keyboards\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdqwerty\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdConv_Dist\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdConv_Vol\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdPhys_1\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdPhys_2\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdUnits\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdArrows\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdCalc\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdChem\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdGreek\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdSymbols\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdSetEquality\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdTrig\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"kybrdMatrix\"  chk_box=\"True\" ></class>" +
				"                       </class>" +
				"                       <class  type=\"Panel\" name=\"generalPnl\"           >" +
				"                           <class  type=\"Label\" name=\"generalLbl\"       text=\"General\" ></class>" +
				"                           <class  type=\"Button\" name=\"autoKeybCB\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"disableToolTips\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"selectRectCB\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"audioTipsCB\"  chk_box=\"True\" ></class>" +
				"                           <class  type=\"Button\" name=\"insertTipsCB\"  chk_box=\"True\" ></class>" +
				"                       </class>" +
				"                       <class  type=\"Panel\" name=\"buttonPnl\"            >" +
				"                           <class  type=\"Button\" name=\"resetBut\"        text=\"Defaults\" ></class>" +
				"                           <class  type=\"Button\" name=\"saveBut\"         text=\"Save\" ></class>" +
				"                       </class>" +
				"                   </class>" +
				"               </class>" +
				"               <class  type=\"Panel\" name=\"keyboardPnl\"                  >" +
				"                   <class  type=\"BitMap\" name=\"keyboardPB\"              ></class>" +
				"               </class>" +
				"           </class>" +
				"       </class>" +
				"       <class  type=\"Panel\" name=\"headerPnl\"                            >" +
				"           <class  type=\"Button\" name=\"tipsBut\"                          icon=\"tool_tip\" ></class>" +
				"           <class  type=\"Button\" name=\"touchBehaviorBut\"                 ></class>" +
				"           <class  type=\"Button\" name=\"iconBut\"                          text=\"Icon\" ></class>" +
				"           <class  type=\"Button\" name=\"keyboardBut\"                      icon=\"keyboard\" ></class>" +
				"           <class  type=\"Button\" name=\"helpBut\"                          icon=\"help\" ></class>" +
				"           <class  type=\"Button\" name=\"forwardBut\"                       icon=\"nav_right_256\" ></class>" +
				"           <class  type=\"Button\" name=\"homeBut\"                          icon=\"home\" ></class>" +
				"           <class  type=\"Button\" name=\"openPickerBut\"                    icon=\"file_256\" ></class>" +
				"           <class  type=\"Button\" name=\"hamburgerBut\"                     icon=\"hamburger\" ></class>" +
				"           <class  type=\"Button\" name=\"backBut\"                          icon=\"nav_left_256\" ></class>" +
				"           <class  type=\"Button\" name=\"connectedBut\"                     ></class>" +
				"       </class>" +
				"   </class>" +
				"</class>";
			//==================================================================================================
			public static MyControl_Button _myHamburgerBut;
			/// <summary>
			/// These control references are static, so one set is shared through the single
			/// instance rather than held per object. Each field stays null until something assigns
			/// it.
			/// </summary>
			public static MyControl_Button _myHomeBut;
			public static MyControl_Button _myOpenPickerBut;
			public static MyControl_Button _myChatBut;
			public static MyControl_Label _mySettingsLbl;
			public static MyControl_Panel _myButtonPnl;
			public static MyControl_Button _myResetBut;
			public static MyControl_Button _mySaveBut;
			public static MyControl_Panel _myKeyboardsPnl;
			public static MyControl_Label _myKeyboardsLbl;
			public static MyControl_Button _myKybrdMatrix;
			public static MyControl_Panel _myGeneralPnl;
			public static MyControl_Label _myGeneralLbl;
			public static MyControl_Button _mySelectionRect;
			public static MyControl_Button _myHasKeyboard;
			public static MyControl_Button _myIsChromeBook;
			public static MyControl_Button _myTouchBehaviorMsg;
			/// <summary>
			/// drawAt is the only per-instance field here and starts as a new MyPoint.
			/// </summary>
			public MyPoint drawAt = new MyPoint();


			/// <summary>
			/// Returns the stored instance, or null before makeInstance has run.
			/// </summary>
			public static Form_Settings _this_ { get { return ___inst as Form_Settings; } }

			public const string Ele__Defaults = "DefaultKeyboards";
			/// <summary>
			/// Each keyboard key equals its check-box name in the layout with the kybrd prefix
			/// dropped; for example, kybrdConv_Dist pairs with "Conv_Dist". The fourteen keys
			/// follow the fourteen keyboard check boxes in the same order.
			/// </summary>
			public const string Ele__Kybrdqwerty = "qwerty";
			public const string Ele__KybrdConv_Dist = "Conv_Dist";
			public const string Ele__KybrdConv_Vol = "Conv_Vol";
			public const string Ele__KybrdPhys_1 = "Phys_1";
			public const string Ele__KybrdPhys_2 = "Phys_2";
			public const string Ele__KybrdUnits = "Units";
			public const string Ele__KybrdArrows = "Arrows";
			public const string Ele__KybrdCalc = "Calc";
			public const string Ele__KybrdChem = "Chem";
			public const string Ele__KybrdGreek = "Greek";
			public const string Ele__KybrdSymbols = "Symbols";
			public const string Ele__KybrdSetEquality = "SetEquality";
			public const string Ele__KybrdTrig = "Trig";
			public const string Ele__KybrdMatrix = "Matrix";
			/// <summary>
			/// AutoKeyb and DisableToolTips correspond by name to the autoKeybCB and
			/// disableToolTips check boxes of the general panel.
			/// </summary>
			public const string Ele__AutoKeyb = "AutoKeyb";
			public const string Ele__DisableToolTips = "DisableToolTips";

			/// <summary>
			/// SelectionRect stands apart from the keyboard keys; its name matches the
			/// _mySelectionRect control field.
			/// </summary>
			public const string Ele__SelectionRect = "SelectionRect";
		}
	}
}
