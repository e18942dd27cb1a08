/*
 * Builds and pages the help list for a form, sets the header colours for the connected state, and
 * keeps a global registry that maps a form and a control name to its control object. MakeHelpStack
 * turns either explicit entity-text pairs or the header icons into HelpInfo rows and measures them
 * in a temporary stack. It then deals the rows into a sequence of vertical pages stored in the
 * form's vert_HelpStks, ending each page with a "more" row or, on the last page, a "close" row.
 * do_setHeader recolours and refreshes the header buttons and panel, and the two public setters
 * choose its colour. InstanceName entries are keyed on the form reference plus a name built from
 * the form's enum, and find returns the first match.
 */
using System;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Collections.Concurrent;
using MathNet.Numerics.LinearAlgebra.Complex;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Net.NetworkInformation;

// Using Aliases
using MLAB = MathNet.Numerics.LinearAlgebra.Double.Matrix;
using MLABC = MathNet.Numerics.LinearAlgebra.Complex.Matrix;
using MLABV = MathNet.Numerics.LinearAlgebra.Double.Vector;
using MLABCV = MathNet.Numerics.LinearAlgebra.Complex.Vector;

using AppKit;
using CoreGraphics;
using ObjCRuntime;

using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Text;
using System.Net.Http;
using System.Numerics;
using System.Linq.Expressions;
using System.Timers;
using Foundation;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics;
using static MathNet.Numerics.LinearAlgebra.Double.Matrix;

namespace EqE_App
{
public partial class MyForms
{
	public abstract partial class MyFormType : AppKit.NSClipView
	{
		private static int theFormCounter = 1;
		/// <summary>
		/// Shared by every form; it starts empty.
		/// </summary>
		public static MyLinkedList<user_icon> iconList = new MyLinkedList<user_icon>("");

		public static int kExtraHelp_Standard_cnt = 2;


		// ------------------------------

		public class user_icon {
			public string         user;
			public string         pic_str;
			public string         nick_name;

			public user_icon(string _user, string pic, string _nick_name) {
				user          = _user;
				pic_str       = pic;
				nick_name     = _nick_name;
			}
		}

		public class Help_EntText {
			public string             text;
			public ML.EntityPair  ent;

			public Help_EntText(ML.EntityPair _ent, string _text) {
				text   = _text;
				ent    = _ent;
			}
		}
		/// <summary>
		/// One help row: the text, an optional entity, an optional picture and whether the text is
		/// centred. MakeHelpStack compares some entries by reference with the form's connected-icon
		/// and separator entries, so those entries must be the very same objects.
		/// </summary>
		public class HelpInfo {
			public string            text;
			public ML.EntityPair ent;
			public bool              centered;
			public object pic;

			public HelpInfo(ML.EntityPair _ent, string _text, bool _centered, object picture = null) {
				text            = _text;
				ent             = _ent;
				pic = picture;
				centered        = _centered;
			}
		}


		/// <summary>
		/// Does nothing unless both the form and its help panel exist. Rows come from help_ent_list
		/// when it is given and otherwise from the header icon list. They are measured once in a
		/// throwaway horizontal stack and then split into pages whose height limit depends on the
		/// main window height. Pages are appended to form.vert_HelpStks without clearing it first,
		/// so each call adds more pages.
		/// </summary>
		public static void MakeHelpStack(string indent, MyForms.MyFormType form, MyLinkedList<MyForms.MyControl_Button> myHeaderIconList ,  MyLinkedList<Help_EntText> help_ent_list)   // this should be a method on the forms concerned
		{
			try
			{
				if (form != null && form._myHelpPnl != null)
				{
					// The help panel is hidden while its pages are rebuilt.
					form._myHelpPnl.setVisible(indent, false, "");

					string   stack_name = getHelpStkName(form);

					MyStack temp_throw_away_stack = new MyStack(indent, "temp-for-sizing", null, true, eStkDir.Horz_LeftRight);

					// ---------------- HelpStk Members ------------
					MyLinkedList<MyFormType.HelpInfo> helpInfoList = null;

					if (help_ent_list != null) {
						helpInfoList = getHelpInfoList(indent, form, help_ent_list);
					}

					// Also covers help_ent_list being given but getHelpInfoList returning null for
					// it, not only help_ent_list being null.
					if (helpInfoList == null) {
						helpInfoList  = getHelpInfoList(indent, form, myHeaderIconList);
					}


					if (helpInfoList != null)
					{
						// Rows are 43% of the window width, so a width of 1000 gives 430. The cast
						// truncates, so 999 gives 429. On a phone in portrait, rows take the full
						// width.
						int myWidth = (int)((float)MyMainWindow.MyWidth * 0.43f);
						if (APP.isPhone && APP.isPortrait()) {
							myWidth = (int)(MyMainWindow.MyWidth);
						}

						int myHeight = SysConst.kHeaderButton_H;

						MyRectangle rect_default      = new MyRectangle(0, 0, myWidth, myHeight);
						// Separators are a third of a normal row's height, rounded down by integer
						// division, so 40 gives 13.
						MyRectangle rect_separator    = new MyRectangle(0, 0, myWidth, myHeight / 3);

						bool bgsubviews_visible = true;

						// Normal rows start with their subviews hidden; only separator rows pass
						// true.
						bool subviews_visible = false;

						MyStack stk                 = new MyStack(indent, stack_name, null, true, eStkDir.Vert_TopDown);
						int idx = 0;

						// -----------------------
						foreach (MyFormType.HelpInfo hp in helpInfoList) {

							// note that these icons exactly match the default header icons
							if (hp == form.HelpInfo_ConnectedIcon || hp.text == kTT_IconButton) {

								// The connected-icon entry, or any entry whose text is the
								// icon-button tooltip, is rebuilt from the current login. For a
								// connected user the login picture comes first, then the login
								// icon, then the entry's own entity and picture. With no user
								// connected, the row gets Entity.Disconnected, the entry's text
								// and no picture.
								ML.EntityPair ent = Entity.Disconnected;
								object pic = null;
								string        text = "";

								text = hp.text;

								if (APP.Modes.Connected_User) {
									// picture, Icon, ent

									if (MyCntx.Current_Login.picture != null) {
										pic = MyCntx.Current_Login.picture;
										// With a login picture the entity is cleared, so the row
										// gets the picture and a null entity.
										ent = null;
									}
									else if (MyCntx.Current_Login.Icon != null) {
										ent        = MyCntx.Current_Login.Icon;
									} else {
										ent        = hp.ent;
										pic        = hp.pic;
										text       = hp.text;
									}
								}
								addHelpRow( indent, idx, stk, ent, pic,     text, rect_default, bgsubviews_visible, subviews_visible, hp.centered);
							} else
							if (hp == form.HelpInfo_Separator_1 || hp == form.HelpInfo_Separator_2) {
								// Separators use the shorter rectangle and pass true for subviews
								// visible.
								addHelpRow( indent, idx, stk, hp.ent, hp.pic, hp.text, rect_separator, bgsubviews_visible, true, hp.centered);
							}
							else {
								addHelpRow( indent, idx, stk, hp.ent, hp.pic, hp.text, rect_default, bgsubviews_visible, subviews_visible, hp.centered);
							}

							// idx counts rows across the whole list and keeps counting for the
							// footer rows added later.
							idx++;
						} // foreach help line

						stk.SetChildren_FontSize(indent, SysConst.kDef_Help_FontSize);      // once all the lines have been added, we can set the fonts size


						//   ----------------------------
						// allocate a new stack and layout to figure out the magic height where we split the help stack
						MyView_Stk view_stk_temp = new MyView_Stk(
							indent,
							"temp-vs",
							null,
							true,
							eStkDir.Horz_LeftRight);


						// Attaching stk to a temporary view stack lets CalcSizeLayout give each
						// row its height. stk is then detached, and those heights drive the page
						// split below.
						view_stk_temp.myAddChild(indent, stk, false, debug_this: false);
						view_stk_temp.CalcSizeLayout(indent, eDebug.Turn_Off);
						stk.RemoveMe(indent);


						int calc_h   = 0;

						MyHelpRow temp_help_stk     = new MyHelpRow(indent, stack_name, null, true, eStkDir.Vert_TopDown);
						form.vert_HelpStks.Add(temp_help_stk);

						int the_idx = 0;
						int child_cnt = stk.Count;
						var children = stk.ChildListToArray();
						foreach (MyStack child in children) {
							int next_child_h = 0;
							// Looks one row ahead so that a page ends before the next row would
							// overflow it; for the last two rows the lookahead height is zero.
							if (the_idx < child_cnt - 2) {
								next_child_h = children[the_idx + 1].myH;
							}
							// The row has to leave stk before it can be added to the current page.
							child.RemoveMe(indent);

							temp_help_stk.myAddChild(indent, child, false, debug_this: false);
							calc_h += child.myH;

							// The page limit is the window height minus twice the sum of two
							// header buttons and the header panel. Example: height 800, button 40
							// and panel 50 give 800 - 2*(80 + 50) = 540. Rows of 200 and 200 reach
							// 400, and a next row of 200 makes 600, so the page closes. The last
							// row never opens a new page.
							if ((calc_h + next_child_h) > (MyMainWindow.MyHeight - 2 * (SysConst.kHeaderButton_H * 2 + SysConst.kHeaderPanel_H)) && the_idx < child_cnt - 1) {

								string msg0 = "       ------ Touch for more Help ------";
								addHelpRow( indent, idx++, temp_help_stk, Entity.Help, null, msg0, rect_default, bgsubviews_visible, subviews_visible, centered: true);

								// The new page becomes the current one and is registered on the
								// form at once; calc_h restarts at zero for it.
								temp_help_stk = new MyHelpRow(indent, stack_name, null, true, eStkDir.Vert_TopDown);
								form.vert_HelpStks.Add(temp_help_stk);

								calc_h = 0;
							}
							else if (the_idx >= child_cnt - 1) {

								// Only the final page gets the close row, added after the last
								// source row.
								string msg1 = "       ------ Touch to Close help list ------";
								addHelpRow( indent, idx++, temp_help_stk, Entity.Close, null, msg1, rect_default, bgsubviews_visible, subviews_visible, centered: true);
							}


							the_idx++;

						}

						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} before vert stack fonts are set", indent));
						// Empties the measuring stack before the pages get their font size.
						view_stk_temp.ClearList(indent);
						foreach (MyHelpRow help_row in form.vert_HelpStks) {
							help_row.SetChildren_FontSize(indent, SysConst.kDef_Help_FontSize);      // once all the lines have been added, we can set the fonts size
						}
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} after vert stack is loaded", indent));

						// Only the last page is laid out here to compute its sizes, and then it is
						// detached again.
						view_stk_temp.myAddChild(indent, temp_help_stk, false, debug_this: false);
						view_stk_temp.CalcSizeLayout(indent, eDebug.Turn_Off);
						temp_help_stk.RemoveMe(indent);
						temp_help_stk.DumpAll(indent + "All lines calc'd for size: ");

						//   ----------------------------
					} // all sizes calcs are done


				} //      if help panel != null
			}



			catch (Exception e) {
				// Exceptions are dumped and swallowed, so pages already added to vert_HelpStks
				// stay there.
				DebugStuff.Global.DumpException(e);
			}
		}


		/// <summary>
		/// Gives every caller the same answer: landscape forced, portrait not forced, and true
		/// returned.
		/// </summary>
		public bool defaultForcedLayout(out bool forceToPortrait, out bool forceToLandscape)
		{
			forceToPortrait          = false;
			forceToLandscape          = true;

			return true;
		}


		// ------------------
		MyColor do_setHeader(string indent, MyColor color)
		{
			// Back and forward buttons are recoloured without a null check, so both must be
			// loaded; the other buttons are optional. Each button gets but_transparentOr of the
			// colour, while the header panel gets the colour itself.
			_myBackBut.myBackColor = but_transparentOr(color);
			_myForwardBut.myBackColor = but_transparentOr(color);

			if(_myIconBut != null)
				_myIconBut.myBackColor    = but_transparentOr(color);

			if(_myConnectedBut != null)
				_myConnectedBut.myBackColor    = but_transparentOr(color);

			if(_myHelpBut != null)
				_myHelpBut.myBackColor    = but_transparentOr(color);

			if(_myToolTipBut != null)
				_myToolTipBut.myBackColor    = but_transparentOr(color);

			_myHeaderPnl.myBackColor = color;

			// The notch panel's colour is not changed here; only its current colour is logged.
			if (_myNotchPnl != null) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1} skip setting to: {2}"          , indent, Name, color.Name));
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} current color: {1}" , indent, _myNotchPnl.myBackColor.Name));
			}

			// Refreshes the header parts; the null-conditional calls skip any that are missing.
			_myBackBut?.refreshMe_BM(indent);
			_myForwardBut?.refreshMe_BM(indent);
			_myIconBut?.refreshMe_BM(indent);
			_myConnectedBut?.refreshMe_BM(indent);
			_myHeaderPnl?.refreshMe_BM(indent);
			_myNotchPnl?.refreshMe_BM(indent);
			// Returns the colour it was given.
			return color;
		}




		public MyColor setHeaderConnected(string indent)
		{
			// Header colour for a connected user.
			return do_setHeader(indent, SysConst.kDef_Connected_BackColor);
		}

		public MyColor setHeaderNotConnected(string indent)
		{
			// Restores the default header colour, the same one Form_Waiting paints its main panel
			// with.
			return do_setHeader(indent, SysConst.kDef_HeaderPnl_BackColor);
		}
	}


	/// <summary>
	/// Plain holder for a positioned entry with its view stacks; list starts empty, so nested
	/// entries can be added without a null check.
	/// </summary>
	public class sortedControl
	{
		public string             str0;
		public string             str;
		public int                x;
		public int                y;
		public MyView_Stk      vs;
		public MyLinkedList<MyView_Stk>   vs_ary;
		public MyLinkedList<sortedControl> list = new MyLinkedList<sortedControl>("");

		public sortedControl(string _str0, string _str, int _x, int _y, MyView_Stk _vs, MyLinkedList<MyView_Stk> _vs_ary) {
			str0         = _str0;
			str          = _str;
			x            = _x;
			y            = _y;
			vs           = _vs;
			vs_ary       = _vs_ary;
		}
	}

	public class InstanceName
	{
		/// <summary>
		/// Backing store, created on the first read of list and shared by every form.
		/// </summary>
		public static MyLinkedList<InstanceName> ___list;
		public MyForms.MyFormType _myForm;
		public string _name;
		public object _instance;

		public static MyLinkedList<InstanceName> list {
			get {
				if (___list == null) {
					___list = new MyLinkedList<InstanceName>("");
				}
				return ___list;
			}
		}

		/// <summary>
		/// The key is makeInstanceName applied to the form enum's name and the control name,
		/// together with the form reference. If find already returns an object for that key, the
		/// call does nothing, so the first registration wins. An entry stored with a null object
		/// looks absent to find and can be added again.
		/// </summary>
		public static void Add_InstanceName(string name, object inst, MyForms.eForms which, MyForms.MyFormType theForm)
		{
			string controlName = makeInstanceName(getName(which), name);

			if (find(theForm, controlName) == null) {
				if (debug_instance_list) {
					DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("InstanceName Adding   {0} form: {1}", controlName, theForm != null ? theForm.Name : "no-name"), DebugStuff.MyDebug.kDeepStack);
				}

				list.Add(new InstanceName(controlName, inst, theForm));
			}
		}


		public InstanceName(string use_name, object inst, MyFormType theForm)
		{
			_myForm = theForm;
			_name = use_name;
			_instance = inst;
		}


		/// <summary>
		/// Equal when both refer to the same form object and have the same name. obj must be an
		/// InstanceName: any other type throws InvalidCastException, and null throws
		/// NullReferenceException.
		/// </summary>
		public bool Equals(object obj)
		{
			return ((InstanceName)obj)._myForm == _myForm &&
			       ((InstanceName)obj)._name   == _name;
		}


		/// <summary>
		/// Checks each control type in turn and keeps the last match; an object of none of these
		/// types gives "unknown".
		/// </summary>
		public static string getControlName(object instance)
		{
			string name = "unknown";

			if (instance is MyControl_TextBox) {
				name = ((MyControl_TextBox)instance).NamedPtr;
			}
			if (instance is MyControl_Button) {
				name = ((MyControl_Button)instance).NamedPtr;
			}
			if (instance is MyControl_Panel) {
				name = ((MyControl_Panel)instance).NamedPtr;
			}
			if (instance is MyControl_Label) {
				name = ((MyControl_Label)instance).NamedPtr;
			}
			if (instance is MyControl_ListView) {
				name = ((MyControl_ListView)instance).NamedPtr;
			}
			if (instance is MyControl_BitMap) {
				name = ((MyControl_BitMap)instance).NamedPtr;
			}
			return name;
		}


		/// <summary>
		/// return the object based on the name.......
		/// </summary>
		public static object find(MyFormType theForm, string instance_name)
		{
			// An empty registry is logged and gives null before any scan.
			if (list.Count == 0) {
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("List is empty: {0} ", instance_name));
				return null;
			}

			// Linear scan in insertion order; the first entry with the same form reference and an
			// equal name wins.
			foreach (InstanceName x in list) {
				if (x._myForm == theForm && x._name == instance_name) {

					if (debug_instance_list) {
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("Instance found for '{0}'       x.myForm: {1}", getControlName(x._instance), x._myForm.Name));
					}
					return x._instance;
				}
			}
			if (debug_instance_list) {
				DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("Instance NOT found for '{0}'", instance_name));
			}
			// No match gives null, the same result as an empty list or a match registered with a
			// null object.
			return null;
		}
	}
}

}
