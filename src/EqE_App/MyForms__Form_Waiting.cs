/*
 * Dispatches click and focus events for the waiting form. Click_Handler receives a handler name as
 * a string and calls the matching static handler, and its return value tells the caller whether
 * the name was recognised.
 */
using DebugStuff;
using MathNet.Numerics.LinearAlgebra.Double;


namespace EqE_App
{
	public partial class MyForms
	{
		public partial class Form_Waiting : MyFormType
		{
			// -----------------------------------------
			// --- Click handling stuff

			public static void PN_Clk__iconWait1(string indent)
			{
			}

			public static void PN_Clk__mainPnl(string indent)
			{

			}

			/// <summary>
			/// Returns true for every listed name, including those whose case does nothing, so only
			/// unlisted names report false.
			/// </summary>
			public override bool Click_Handler(string indent, string method_str)
			{
				bool code__res = true;

				MyDebug.DPrint(Global.sprintf("{0} method_str:  {1}  ",
					indent,
					method_str), false, "Click_Handler", "/Users/garnetia/TMA/__nTrunk__/Shared/Forms/Form_Waiting.cs", 296);

				// Names are the form prefix plus the handler name; for example,
				// "Form_Waiting_PN_Clk__mainPnl" runs PN_Clk__mainPnl.
				switch (method_str)
				{
					case "Form_Waiting_BT_Clk__testBut":
						{
							BT_Clk__testBut(indent);
							break;
						}

					case "Form_Waiting_PN_Clk__contentPnl":
						{
							PN_Clk__contentPnl(indent);
							break;
						}

					case "Form_Waiting_PN_Clk__iconWait1":
						{
							PN_Clk__iconWait1(indent);
							break;
						}

					case "Form_Waiting_PN_Clk__mainPnl":
						{
							PN_Clk__mainPnl(indent);
							break;
						}

					// onFocus & onUnfocus of cell TBs here
					case "Form_Waiting_TB_Foc__PassTB":
						{
							break;
						}
					case "Form_Waiting_TB_Foc__UserTB":
						{
							break;
						}
					case "Form_Waiting_TB_Unfoc__PassTB":
						{
							break;
						}
					case "Form_Waiting_TB_Unfoc__UserTB":
						{
							break;
						}
					// These two names carry the Form_Home prefix; they still match here and return
					// true with no action.
					case "Form_Home_TB_Foc__saveAsTB":
						{
							break;
						}
					case "Form_Home_TB_Unfoc__PassTB":
						{
							break;
						}
					default:
						{
							code__res = false;
							break;
						}
				}

				return code__res;
			}

			private delegate bool SetRefreshCallback();
		}
	}
}
