using System;
using DebugStuff;

namespace EqE_App
{
	/// <summary>
	/// The layout steps of a CalcSizeLayout pass that MyBase calls on itself: the minimum heights
	/// (the height twin of MyBase.CalcMinSz_W_rcrs), matched sizes, and right/left docking.
	/// </summary>
	public abstract partial class MyUniveralBase
	{
		public MyLL_MyBase get_MyChildrenList() { return me.ChildList(); }

		#region ---------------   minimum heights

		/// <summary>
		/// Works out the minimum height bottom-up: a leaf keeps its height (capped by stkMax_H),
		/// a vertical stack sums its children plus inner margins, a horizontal one takes the
		/// tallest; both add the outer margins. Sets the children size and, unless stretched, the
		/// height; returns the capped height in ret.
		/// </summary>
		public int CalcMinSz_H_rcrs(string indent, int stkMax_H, ref int ret, bool top = true)
		{
			return calcMinSz_H(indent, stkMax_H, ref ret, top, true);
		}

		int calcMinSz_H(string indent, int stkMax_H, ref int ret, bool top, bool recurse)
		{
			bool show = APP.Debug_Allow_DebugCalcs;
			ret = 0;
			if (!top && me.myType.isMyView_Stk && ((MyView_Stk)me).drawOnTop) { return 0; }

			int fmax_h = me.fixedMax_H();
			if (stkMax_H > 0 || fmax_h > 0) { stkMax_H = (stkMax_H > 0 && fmax_h > 0) ? Math.Min(stkMax_H, fmax_h) : Math.Max(stkMax_H, fmax_h); }

			int ret_h;
			int ret_h_chk;
			if (!me.HasChildren())
			{
				ret_h = (stkMax_H > 0) ? Math.Min(stkMax_H, me.myHeight) : me.myHeight;
				ret_h_chk = ret_h;
			}
			else
			{
				bool vert = me.myOrientation == eStkDir.Vert_TopDown || me.myOrientation == eStkDir.Vert_BotUp;
				bool keepOwn = me.ignoreMinSizeCalc_h_forScContainer || me is MyDrawing;   // a drawing or scroll container keeps its own height
				bool sum = vert && !keepOwn;
				int h = 0;
				int inner = 0;
				foreach (MyBase lb in me.ChildListToArray())
				{
					int child_h = lb.myHeight;
					if (recurse) { lb.calcMinSz_H(indent + "  ", Math.Max(lb.fixedMax_H(), stkMax_H), ref child_h, false, true); }
					if (lb.myType.isMyView_Stk && ((MyView_Stk)lb).drawOnTop) { child_h = 0; }   // drawn on top, not in the flow
					if (sum)
					{
						h += inner + child_h;
						inner = me.myInnerMargins.Height;
					}
					else if (!vert)
					{
						h = Math.Max(h, child_h);
					}
				}
				ret_h = keepOwn ? me.myHeight : h + me.myMargins.Height * 2;
				ret_h_chk = (stkMax_H > 0 && !keepOwn) ? Math.Min(stkMax_H, ret_h) : ret_h;
			}

			if (!(me is MyDrawnShape))
			{
				if (me.HasChildren()) { me.setChildrenSize_h(indent, ret_h); }
				if (!isStretched_Bottom && ret_h_chk > 0) { me.Set_Height_aspectChk(indent, ret_h_chk); }
			}
			if (show) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(this),-40}  min height: {ret_h_chk}   stkMax_H: {stkMax_H}"); }
			ret = ret_h_chk;
			return ret_h_chk;
		}

		/// <summary>
		/// After a change inside this item (e.g. a word wrap), its heights are worked out again and
		/// each parent is refitted from its children's current heights, up to the top.
		/// </summary>
		public void CalcMinSz_H_bottomUp(string indent, bool debug_this = false)
		{
			int ret = 0;
			CalcMinSz_H_rcrs(indent, me.fixedMax_H(), ref ret, true);
			for (MyBase p = me._myParent; p != null && p != p._myParent; p = p._myParent)
			{
				p.calcMinSz_H(indent, p.fixedMax_H(), ref ret, true, false);
				if (debug_this) { MyDebug.DPrint($"{indent}{Dynamics.NamedPtr_rect(p),-40}  bottom up height: {ret}"); }
			}
		}

		#endregion

		#region ---------------   matched, docked

		/// <summary>
		/// Children matched to their siblings fill the inner size: a matched width in a vertical
		/// stack (rows of a section), a matched height in a horizontal one (cells of a row).
		/// </summary>
		public void CalcMatchedSizes(string indent)
		{
			MyBase[] ary = me.ChildListToArray();
			if (ary == null) { return; }
			bool horz = me.myOrientation == eStkDir.Horz_LeftRight;
			int inner_w = me.myWidth - me.myMargins.Width * 2;
			int inner_h = me.myHeight - me.myMargins.Height * 2;
			foreach (MyBase lb in ary)
			{
				if (lb.isMatchedSib_Width && !horz && inner_w > 0 && lb.myWidth != inner_w)
				{
					lb.Set_Width_aspectChk(indent, inner_w);
				}
				if (lb.isMatchedSib_Height && horz && inner_h > 0 && lb.myHeight != inner_h)
				{
					lb.Set_Height_aspectChk(indent, inner_h);
				}
			}
		}

		public void CalcDockedRight(string indent)
		{
			foreach_child(lb => { if (lb.isDocked_Right) { lb.Do_IsDockedRight(indent); } });
		}

		public void DoDockedRight_recurse(string indent, bool top = true)
		{
			CalcDockedRight(indent);
			foreach_child(lb => { if (!(lb is MyNode)) { lb.DoDockedRight_recurse(indent + "  ", false); } });
		}

		public void CalcDockedLeft(string indent)
		{
			foreach_child(lb => { if (lb.isDocked_Left) { lb.Do_IsDockedLeft(indent); } });
		}

		/// <summary>
		/// Neither matched nor stretched in height, so a row centres it vertically rather than
		/// resizing it.
		/// </summary>
		public bool Not_VerticallyCentered
		{
			get { return !isMatchedSib_Height && !isStretched_Bottom && me.myVertAlign != eVertAlign.Top && me.myVertAlign != eVertAlign.Bottom; }
		}

		#endregion
	}
}
