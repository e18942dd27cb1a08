using System;
using DebugStuff;

namespace EqE_App
{
	public class MySection : MyStack
	{
		public MySection(string indent, string name, MyRectangle rect, bool read_only) : base(indent, name, rect, read_only) { }
	}
}
