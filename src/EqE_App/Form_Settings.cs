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
			/// One shared instance per process; _this_ and haveInstance both read it.
			/// </summary>
			public static bool haveInstance() { return ___inst != null; }
			public static void makeInstance( string indent)
			{
		    	// Only the first call builds the form; later calls do nothing.
		    	if(___inst == null)
		    	{
			  		___inst = new Form_Settings();
					StartBuildForm_Instance(indent, ___inst, true);
				}
			}

			//==================================================================================================
			private static string __xml_str__ = "";
			//==================================================================================================
			public static MyControl_Button _myHamburgerBut;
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
			public MyPoint drawAt = new MyPoint();


			public static Form_Settings _this_ { get { return ___inst as Form_Settings; } }

			/// <summary>
			/// These strings are element names for stored settings; renaming one stops existing
			/// saved values from matching.
			/// </summary>
			public const string Ele__Defaults = "DefaultKeyboards";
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
			public const string Ele__AutoKeyb = "AutoKeyb";
			public const string Ele__DisableToolTips = "DisableToolTips";

			/// <summary>
			/// Key for the selection-rectangle setting, stored apart from the keyboard entries
			/// above.
			/// </summary>
			public const string Ele__SelectionRect = "SelectionRect";
		}
	}
}
