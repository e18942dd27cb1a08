using System;
using DebugStuff;

namespace EqE_App
{
	public class MyDrawing : MyStack
	{
		public MyDrawing(string indent, string name, MyRectangle rect, bool read_only) : base(indent, name, rect, read_only) { }
	}
}
