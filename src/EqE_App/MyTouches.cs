using System;

namespace EqE_App
{
	/// <summary>
	/// The touch handlers of a tree item: onUp runs on the tap (release), onDown when pressed.
	/// Each gets the touched item and answers what to do with menus and keyboard.
	/// </summary>
	public class MyTouches
	{
		/// <summary>
		/// Named wrappers of a handler, for callers that spell out the kind of handler they
		/// pass; they turn into the plain handler where one is expected.
		/// </summary>
		public class onTouchPressed
		{
			public Func<object, eKeyBehavior> hnd;
			public onTouchPressed(Func<object, eKeyBehavior> h) { hnd = h; }
			public static implicit operator Func<object, eKeyBehavior>(onTouchPressed t) { return t?.hnd; }
		}
		public class onTouchHnd
		{
			public Func<object, eKeyBehavior> hnd;
			public onTouchHnd(Func<object, eKeyBehavior> h) { hnd = h; }
			public static implicit operator Func<object, eKeyBehavior>(onTouchHnd t) { return t?.hnd; }
		}

		public Func<object, eKeyBehavior> onUp;
		public Func<object, eKeyBehavior> onDown;
		// run again while held; an item with one repeats its tap (APP.HandleRepeating)
		public Func<object, eKeyBehavior> onHeld;

		public MyTouches(Func<object, eKeyBehavior> pageLeft, Func<object, eKeyBehavior> pageRight, Func<object, eKeyBehavior> held = null)
		{
			onUp = pageLeft;
			onDown = pageRight;
			onHeld = held;
		}

		public bool Repeatable { get { return onHeld != null; } }

		public override string ToString()
		{
			return "up: " + (onUp?.Method.Name ?? "-null-") + "  down: " + (onDown?.Method.Name ?? "-null-");
		}
	}
}
