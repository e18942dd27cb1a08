/*
 * Routes a click to the matching Form_Settings handler and reports whether the click was
 * recognized. The click arrives as a string joining the form name, a control-kind prefix and the
 * control name. Buttons (BT), panels (PN) and labels (LB) each have their own cases, and most
 * cases call a handler named after the control. The label cases are accepted but run nothing.
 */
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System.Numerics;

using DebugStuff;


namespace EqE_App
{
    using static Dynamics;

    public partial class MyForms
    {
        public partial class Form_Settings: MyFormType
        {
            /// <summary>
            /// Returns true for every listed string, including the label cases that call no
            /// handler, and false only from the default case, so the caller can tell an
            /// unrecognized click from a handled one.
            /// </summary>
            public override bool Click_Handler(string indent, string method_str)
            {
                bool retBool = true;
                MyDebug.DPrint($"{indent} method_str:  {method_str}  ");

                switch (method_str)
                {
                    // Matching is exact string comparison, so renaming a control or handler means
                    // changing its case string here as well.
                    case "Form_Settings_BT_Clk__keyboardBut": { BT_Clk__keyboardBut(indent); break; }
                    case "Form_Settings_BT_Clk__insertTipsCB": { BT_Clk__insertTipsCB(indent); break; }
                    case "Form_Settings_BT_Clk__audioTipsCB": { BT_Clk__audioTipsCB(indent); break; }
                    // The case string and the handler name differ here: "panStayOn" calls
                    // BT_Clk__panStayOnCB.
                    case "Form_Settings_BT_Clk__panStayOn": { BT_Clk__panStayOnCB(indent); break; }
                    case "Form_Settings_BT_Clk__backBut": { BT_Clk__backBut(indent); break; }
                    case "Form_Settings_BT_Clk__helpBut": { BT_Clk__helpBut(indent); break; }
                    // The forward button calls doForwardButton rather than a BT_Clk__ method.
                    case "Form_Settings_BT_Clk__forwardBut": { doForwardButton(indent); break; }
                    case "Form_Settings_BT_Clk__connectedBut": { BT_Clk__connectedBut(indent); break; }
                    case "Form_Settings_BT_Clk__hamburgerBut": { BT_Clk__hamburgerBut(indent); break; }
                    case "Form_Settings_BT_Clk__homeBut": { BT_Clk__homeBut(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdArrows": { BT_Clk__kybrdArrows(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdCalc": { BT_Clk__kybrdCalc(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdChem": { BT_Clk__kybrdChem(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdConv_Dist": { BT_Clk__kybrdConv_Dist(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdConv_Vol": { BT_Clk__kybrdConv_Vol(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdPhys_1": { BT_Clk__kybrdPhys_1(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdPhys_2": { BT_Clk__kybrdPhys_2(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdGreek": { BT_Clk__kybrdGreek(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdqwerty": { BT_Clk__kybrdqwerty(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdSymbols": { BT_Clk__kybrdSymbols(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdTrig": { BT_Clk__kybrdTrig(indent); break; }
                    case "Form_Settings_BT_Clk__kybrdUnits": { BT_Clk__kybrdUnits(indent); break; }
                    case "Form_Settings_BT_Clk__autoKeybCB": { BT_Clk__autoKeybCB(indent); break; }
                    case "Form_Settings_BT_Clk__disableToolTips": { BT_Clk__disableToolTips(indent); break; }
                    case "Form_Settings_BT_Clk__openPickerBut": { BT_Clk__openPickerBut(indent); break; }
                    case "Form_Settings_BT_Clk__resetBut": { BT_Clk__resetBut(indent); break; }
                    case "Form_Settings_BT_Clk__saveBut": { BT_Clk__saveBut(indent); break; }
                    case "Form_Settings_PN_Clk__buttonPnl": { PN_Clk__buttonPnl(indent); break; }
                    case "Form_Settings_PN_Clk__contentPnl": { PN_Clk__contentPnl(indent); break; }
                    case "Form_Settings_PN_Clk__generalPnl": { PN_Clk__generalPnl(indent); break; }
                    case "Form_Settings_PN_Clk__headerPnl": { PN_Clk__headerPnl(indent); break; }
                    case "Form_Settings_PN_Clk__iconPanel": { PN_Clk__iconPanel(indent); break; }
                    case "Form_Settings_PN_Clk__keyboardsPnl": { PN_Clk__keyboardsPnl(indent); break; }
                    case "Form_Settings_PN_Clk__mainPnl": {PN_Clk__mainPnl(indent); break; }
                    // Label clicks are claimed as handled, returning true, but no action runs.
                    case "Form_Settings_LB_Clk__settingsLbl": {  break; }
                    case "Form_Settings_LB_Clk__generalLbl": {  break; }
                    case "Form_Settings_LB_Clk__kybrdLbl": {  break; }
                    // Any string not listed falls through here and makes the method return false.
                    default: {retBool = false; break; }
                }

                return retBool;
            }
        }
    }
}
