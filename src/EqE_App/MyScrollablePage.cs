/*
 * A vertical, top-down stack used as scroll content, flagged as a scrollable page that skips its
 * own XY calculation.
 */
using DebugStuff;

namespace EqE_App {
	public class MyScrollablePage : MyStack {

		static int pageInstance = 1;
		int myInstance = pageInstance++;
		public string SS_NamedPtr => Global.AddLeading_Hex( "Scrollable", myInstance );

		public MyScrollablePage( string indent )
			: base( indent, "ScrollPg", null, false, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top ) //no selection, local only
		{
			skipCalc_XY = true;
			isScrollablePage = true;
		}
	}

}
