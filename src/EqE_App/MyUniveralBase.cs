using System;
using DebugStuff;

namespace EqE_App
{
	/// <summary>
	/// Base of MyBase: the class-type bits, the list the item sits on, the fixed sizes, the
	/// alignment, and the attribute flags (selected, cursor, docking, stretching) with their
	/// recursive setters. Only MyBase derives from it, so the walkers work through MyBase.
	/// </summary>
	public abstract partial class MyUniveralBase
	{
		/// <summary>
		/// The bClassType bits of a tree item; a subclass adds its own bit in its constructor, so
		/// a MyButton also reads as a MyTextField and a MyStack.
		/// </summary>
		public class MyClassType
		{
			bClassType bits = bClassType.none;

			public void SetBit(bClassType b) { bits |= b; }
			public void ClrBit(bClassType b) { bits &= ~b; }
			public bool isSet(bClassType b) { return (bits & b) != 0; }

			public bool isMyNode { get { return isSet(bClassType.myNode); } }
			public bool isMyStack { get { return isSet(bClassType.myStack); } }
			public bool isMyView_Stk { get { return isSet(bClassType.myView_Stk); } }
			public bool isMyButton { get { return isSet(bClassType.myButton); } }
			public bool isMyEqLabel { get { return isSet(bClassType.myEqLabel); } }
			public bool isMyTextField { get { return isSet(bClassType.myTextField); } }
			public bool isMyCell { get { return isSet(bClassType.myCell); } }
			public bool isMyEqCmt { get { return isSet(bClassType.myEqCmt); } }
			public bool isMyKey { get { return isSet(bClassType.myKey); } }
			public bool isMyLogDialog { get { return isSet(bClassType.myLogDialog); } }
			public bool isMyLogView_Stk { get { return isSet(bClassType.myLogView_Stk); } }

			public override string ToString() { return bits.ToString(); }
		}

		/// <summary>
		/// Used as int constants against MyKeyboard.alignColumns, where 0 means no column
		/// alignment.
		/// </summary>
		public static class eDoForEach
		{
			public const int ignore = 0;
		}

		MyBase me { get { return (MyBase)this; } }

		public MyClassType myType = new MyClassType();

		#region ---------------   list, names

		MyLL_MyBase __List_Im_On = null;
		/// <summary>
		/// The child list of the parent this item is on; set by the list when it adds or removes
		/// the item.
		/// </summary>
		public MyLL_MyBase List_Im_On
		{
			get { return __List_Im_On; }
			set { __List_Im_On = value; }
		}
		public MyLL_MyBase Get_List_Im_On() { return __List_Im_On; }

		public string NamedPtr() { return Dynamics.NamedPtr(this); }
		public string NamedPtr_rect() { return Dynamics.NamedPtr_rect(this); }
		// the static forms keep the Dynamics calls of subclasses working
		public static string NamedPtr(object o) { return Dynamics.NamedPtr(o); }
		public static string NamedPtr_rect(object o) { return Dynamics.NamedPtr_rect(o); }

		/// <summary>
		/// First of the arguments that is not null, e.g. the row, the comment row or the drawing
		/// row of whichever the caller found.
		/// </summary>
		public static MyBase getNonNull(params MyBase[] list)
		{
			foreach (MyBase mb in list)
			{
				if (mb != null) { return mb; }
			}
			return null;
		}

		public bool is_MyStack_Type() { return this is MyStack; }
		public static bool is_MyStack_Type(object o) { return o is MyStack; }

		#endregion

		#region ---------------   sizes, alignment

		MySize __fixed_Size = null;
		MySize __fixed_MinSize = new MySize();
		MySize __fixed_MaxSize = new MySize();

		/// <summary>
		/// Null when the item is not fixed; a 0 width or height means that side is free.
		/// </summary>
		public MySize _fixed_Size { get { return __fixed_Size; } set { __fixed_Size = value; } }
		public MySize _fixed_MinSize { get { return __fixed_MinSize; } set { __fixed_MinSize = value; } }
		public MySize _fixed_MaxSize { get { return __fixed_MaxSize; } set { __fixed_MaxSize = value; } }
		public MySize _fixed_Size_Temp { get { return me.____fixed_Size_Temp; } set { me.____fixed_Size_Temp = value; } }
		/// <summary>
		/// The size in force: during a layout pass the temporary one (taken from the parent by
		/// ResetSizeLocMins), else the item's own fixed size.
		/// </summary>
		public MySize getfixed_Size() { return _fixed_Size_Temp ?? __fixed_Size; }

		public MyColor _myBackgroundColor_2 { get { return me.____myBackgroundColor_2; } set { me.____myBackgroundColor_2 = value; } }

		eHorzAlign __myHorzAlign;   // invalid until MyBase sets it, like myVertAlign
		public eHorzAlign myHorzAlign { get { return __myHorzAlign; } set { __myHorzAlign = value; } }
		public void setMyHorzAlign(eHorzAlign horz) { myHorzAlign = horz; }
		public void setMyVertAlign(eVertAlign vert) { me.myVertAlign = vert; }
		public eStkDir myDirection { get { return me.myOrientation; } set { me.myOrientation = value; } }

		public int percentage_Width { get { return me._myAttr == null ? 0 : me._myAttr.my_widthp; } }
		public void setPercentage_Width(int percent)
		{
			if (me._myAttr != null) { me._myAttr.my_widthp = percent; }
		}

		public bool isStretched_Width { get { return me._myAttr != null && me._myAttr.stretch_w; } }
		public bool isStretched_Bottom { get { return me._myAttr != null && me._myAttr.stretch_h; } }
		public bool isMatchedSib_Width { get { return me._myAttr != null && me._myAttr.matched_w; } }
		public bool isMatchedSib_Height { get { return me._myAttr != null && me._myAttr.matched_h; } }
		public bool isDocked_Left { get { return me._myAttr != null && me._myAttr.docked_l; } }
		public bool isDocked_Right { get { return me._myAttr != null && me._myAttr.docked_r; } }
		public bool isDocked_Bottom { get { return me._myAttr != null && me._myAttr.docked_b; } }

		/// <summary>
		/// Puts a right-docked child against its parent's right margin; in a row, left of the
		/// right-docked siblings after it (the last one sits rightmost), one parent margin apart, as
		/// Do_IsDockedLeft stacks from the left.
		/// </summary>
		public void Do_IsDockedRight(string indent)
		{
			MyBase parent = me._myParent;
			if (parent == null || !isDocked_Right) { return; }
			int x = parent.myWidth - parent.myMargins.Width;
			MyBase[] sibs = parent.myOrientation == eStkDir.Horz_LeftRight ? parent.ChildListToArray().ForEach() : new MyBase[0];
			for (int i = sibs.Length - 1; i >= 0 && sibs[i] != me; i--) {
				if (sibs[i].isDocked_Right) { x -= sibs[i].myWidth + parent.myMargins.Width; }
			}
			me.myLoc_X = x - me.myWidth;
			if (APP.Debug_Allow_DebugCalcs) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40} isDocked_Right  Set location x: {me.myLoc_X}"); }
		}

		/// <summary>
		/// Puts a bottom-docked child against its parent's bottom margin.
		/// </summary>
		public void Do_IsDockedBottom(string indent)
		{
			MyBase parent = me._myParent;
			if (parent == null || !isDocked_Bottom) { return; }
			me.myLoc_Y = parent.myHeight - parent.myMargins.Height - me.myHeight;
		}

		#endregion

		#region ---------------   read only, fenced, cursor

		bool __isReadOnly = false;
		public bool isReadOnly { get { return __isReadOnly; } set { __isReadOnly = value; } }
		public bool isEditable { get { return !__isReadOnly && !(me._myAttr != null && me._myAttr.read_only); } }

		/// <summary>
		/// A row wrapped in a fence: its first child is an opening brace and its last a closing
		/// one, e.g. ( a + b ).
		/// </summary>
		public bool isFenced
		{
			get
			{
				if (me.Count < 2) { return false; }
				return me.ChildFirst().isLeftBrace && me.ChildLast().isRightBrace;
			}
		}

		public bool isNoCursor { get { return me._myAttr != null && me._myAttr.no_cursor; } }
		public bool noCursor_Left { get { return me._myAttr != null && (me._myAttr.no_cursor || me._myAttr.no_cursor_lt); } }
		public bool noCursor_Right { get { return me._myAttr != null && (me._myAttr.no_cursor || me._myAttr.no_cursor_rt); } }
		public void SetNoCursor(string indent)
		{
			if (me._myAttr != null) { me._myAttr.no_cursor = true; }
		}
		public void SetNoCursor_recur(string indent)
		{
			SetNoCursor(indent);
			foreach_child(mb => mb.SetNoCursor_recur(indent));
		}

		#endregion

		#region ---------------   selected, copied, deleted ... recursive

		void foreach_child(Action<MyBase> act)
		{
			MyBase[] ary = me.ChildListToArray();
			if (ary == null) { return; }
			foreach (MyBase mb in ary) { act(mb); }
		}

		public bool isSelected { get { return me._myAttr != null && me._myAttr.isSelected; } }
		public void setIsSelected()
		{
			if (me._myAttr != null) { me._myAttr.setAttr("my_selected", "True"); }
		}
		public void clrIsSelected()
		{
			if (me._myAttr != null) { me._myAttr.clrSelected(); }
		}
		public void toggleIsSelected()
		{
			if (isSelected) { clrIsSelected(); } else { setIsSelected(); }
		}

		// includeMe false marks only what is inside, e.g. a field's content but not the field
		public void setIsSelected_recur(string indent, bool includeMe = true)
		{
			if (includeMe) { setIsSelected(); }
			foreach_child(mb => mb.setIsSelected_recur(indent));
		}
		public void clrIsSelected_recur(string indent, bool includeMe = true)
		{
			if (includeMe) { clrIsSelected(); }
			foreach_child(mb => mb.clrIsSelected_recur(indent));
		}
		/// <summary>
		/// Clears the selection of the whole branch except inside keepSelected (a row the caller
		/// keeps selected), whatever the items' own state.
		/// </summary>
		public void ForceClrIsSelected_recur(string indent, object keepSelected = null)
		{
			if (keepSelected != null && keepSelected == (object)this) { return; }
			clrIsSelected();
			foreach_child(mb => mb.ForceClrIsSelected_recur(indent, keepSelected));
		}

		// the red-line replace passes false for the terms it replaced; they are marked all the same
		public void setIsDeleted_recur(string indent, bool _ = true)
		{
			me.setIsDeleted();
			foreach_child(mb => mb.setIsDeleted_recur(indent));
		}
		public void ForceClrIsDeleted_recur(string indent)
		{
			me.clrIsDeleted();
			foreach_child(mb => mb.ForceClrIsDeleted_recur(indent));
		}

		public void setIsCopied_recur(string indent, bool includeMe = true)
		{
			if (includeMe) { me.setIsCopied(); }
			foreach_child(mb => mb.setIsCopied_recur(indent));
		}
		public void clrIsCopied_recur(string indent, bool includeMe = true)
		{
			if (includeMe) { me.clrIsCopied(); }
			foreach_child(mb => mb.clrIsCopied_recur(indent));
		}
		public void ForceClrIsCopied_recur(string indent)
		{
			me.clrIsCopied();
			foreach_child(mb => mb.ForceClrIsCopied_recur(indent));
		}

		public void setIsInserted_recur(string indent)
		{
			me.setIsInserted();
			foreach_child(mb => mb.setIsInserted_recur(indent));
		}

		public void clrIsHighlighted_recur(string indent, bool includeMe = true)
		{
			if (includeMe) { me.clrIsHighlight(); }
			foreach_child(mb => mb.clrIsHighlighted_recur(indent));
		}
		public void ForceClrIsHighlighted_recur(string indent)
		{
			me.clrIsHighlight();
			foreach_child(mb => mb.ForceClrIsHighlighted_recur(indent));
		}

		/// <summary>
		/// color_num 1 to 4 picks one of the four font colours; any other number clears them.
		/// </summary>
		public void setFontColor_recur(string indent, int color_num)
		{
			switch (color_num)
			{
				case 1: me.setisFontColor1(); break;
				case 2: me.setisFontColor2(); break;
				case 3: me.setisFontColor3(); break;
				case 4: me.setisFontColor4(); break;
				default: me.clrFontColors(); break;
			}
			foreach_child(mb => mb.setFontColor_recur(indent, color_num));
		}
		public void clrFontColor_recur(string indent)
		{
			me.clrFontColors();
			foreach_child(mb => mb.clrFontColor_recur(indent));
		}
		/// <summary>
		/// Drops every colour mark of the branch: the font colours, inserted, copied, selected
		/// and highlighted.
		/// </summary>
		public void ForceClrColors_recur(string indent)
		{
			me.clrFontColors();
			me.clrIsCopied();
			clrIsSelected();
			me.clrIsHighlight();
			foreach_child(mb => mb.ForceClrColors_recur(indent));
		}

		#endregion

		/// <summary>
		/// Removes every child. With resetTouches a button held down inside the list stops
		/// repeating, since it is no longer on screen.
		/// </summary>
		public void ClearList(string indent = "", bool resetTouches = true)
		{
			if (resetTouches && APP.LB_Down_ForRepeat != null && me.Child_Contains_recur(APP.LB_Down_ForRepeat))
			{
				APP.LB_Down_ForRepeat = null;
			}
			me.ChildClearAll(indent);
		}
	}
}
