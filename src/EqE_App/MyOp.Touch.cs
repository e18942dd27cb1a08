namespace EqE_App {

	public partial class MyOp : MyToolTip {

		// The menu reacts to a newly selected row according to why it was opened.
		public override void newButtonSelected(string indent, MyRowStk rowStk, eTouchType touchType) {
			Setup_CurrentRS(indent, rowStk, touchType);
		}

		public override void handleTouchUp(string indent, MyRowStk rowStk) {
			onClick(indent, rowStk);
		}

		public override void handleEnter(string indent, MyRowStk rowStk) {
			onEnter(indent, rowStk);
		}
	}
}
