/*
 * Provides layout for a panel, a clip view that holds other controls. It works out where a list
 * goes inside the panel, optionally below a label, and builds the list view in that space. It
 * positions the list label and hides the keypad controls. The position and size setters each build
 * a new rectangle from the current myRect with one part replaced and assign it back. The static
 * moveResize_Counter gives each moveResize call a numbered log prefix.
 */
using static DebugStuff.Global;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Drawing;
using TheMathApp;
using System.Threading.Channels;
using System.Xml.Linq;
using Foundation;
using AppKit;
using System.Dynamic;
using static System.Net.Mime.MediaTypeNames;
using DebugStuff;
using System.Security.Cryptography;
using CoreGraphics;
using System.Runtime.CompilerServices;

namespace EqE_App
{
    partial class MyForms
    {
		public partial class MyControl_Panel : NSClipView
		{
			/// <summary>
			/// Set to true by setupPnl_img even when the image fails to load.
			/// </summary>
			public bool hasImage;
			public bool ignoreTouches;
			public bool isContentPnl;
			public bool drawPanelBorderBottom;
			public bool drawPanelBorderTop;
			public bool drawPanelBorderLeft;
			public bool drawPanelBorderRight;
            /// <summary>
            /// Holds the NSImage set by setupPnl_img so that resizePnl_img can resize it later. If
            /// a load fails, the value from before is kept.
            /// </summary>
            object backgroundImage;

            public MyControl_ListView_Logical myLogicalListView;

			public String ___NamedPtr_extra = null;
			public bool isEditorPage;
			/// <summary>
			/// Static and shared by all panels. Each moveResize call puts the current value into
			/// its log prefix and then increments it.
			/// </summary>
			public static int moveResize_Counter;
			public bool isExpand = false;
			public MyControl_Panel myPanel;
			public int times_drawn = 0;
			public String myToolTip, myToolTip_Long;
			public bool doTouchEvents = true;
			private MyColor ___myBackColor;
			public MyColor ForeColor;
			public String Text;

			/// <summary>
			/// Prints only when refresh debugging is on and the first child is a bitmap that is
			/// neither a button nor a label. The caller's member, file and line are passed on to
			/// the log.
			/// </summary>
			public void refreshMeTracking(String indent, [CallerMemberName] String m = "", [CallerFilePath] String s = "", [CallerLineNumber] int n = 0)
            {
                if (APP.Debug_Refresh)
                {
                    var bm = getMyBM_Child();
                    if (bm != null && !bm.isFormsButton && !bm.isFormsLabel)
                    {
                        MyDebug.DPrint(sprintf("{0}{1}  refreshMe =========================================== ", indent, NamedPtr), false, m, s, n);
					}
			}
            }

			public void setupPnl_img(String indent, String img, MyForms.eForms which, String name, MyForms.MyFormType theForm)
			{
                hasImage = true;
				NSImage? icon = MyForms.getImageFrom(indent, img);
                if (icon != null)
                {
                    setBackground(indent, icon);
					var bg = icon;
                    backgroundImage = bg;
				}
				else
				{
                    DebugStuff.MyDebug.DPrint_eyeCatcher("image is null: " + img, "setupPnl_img", "/Users/developer/TMA/__nTrunk__/Shared/Forms/Forms.cs", 4556);
				}
			}

            /// <summary>
            /// Changes only the size of the stored image, to the rectangle's width and height. It
            /// does nothing if no image was stored.
            /// </summary>
            public void resizePnl_img(String indent, MyRectangle rect)
            {
                if (backgroundImage != null)
                {
                    var bg = (backgroundImage as NSImage);
					bg.Size = new CGSize( (float)rect.W, (float)rect.H);
            }
            }

			/// <summary>
			/// Gives back the first child only when that child is a bitmap; otherwise it returns
			/// null.
			/// </summary>
			public MyControl_BitMap getMyBM_Child()
			{
				if (firstChild() is MyControl_BitMap) {
					return (MyControl_BitMap)firstChild();
				}
				return null;
			}

			public String myText { get; set; }
			public MyRectangle getListRectInsidePnl(String indent)
			{
                // hasLabel - stays false, hasScrollBut false, label_rect not used, border_w = -1
				return getListRectInsidePnl(indent, false, out MyRectangle label_rect);
			}

            /// <summary>
            /// A border_w of -1 means the default list border is used. Example with a border of 5
            /// in a 200×300 panel: with no label the result is (5,5,190,290). With a label of
            /// height 20, label_rect is (5,5,190,20) and the list is (5,30,190,265), so a 5-pixel
            /// border is left at the bottom.
            /// </summary>
            public MyRectangle getListRectInsidePnl(String indent, bool hasLabel, out MyRectangle label_rect, bool hasScrollBut = false, int border_w = -1)
            {
  			    label_rect = null;

                int kListBorder = SysConst.kListBorder_W;
				if (border_w != -1)
				{
                    kListBorder = border_w;
				}

				int x;
                int y;
                int w;
                int h;
                if (!hasLabel)
				{
					x = kListBorder;
					y = kListBorder;
					w = myW - kListBorder * 2;
					h = myH - kListBorder * 2;
				}
				else
				{
					x = kListBorder;
					y = kListBorder;

					h = SysConst.kFormLabel_H;
					w = myW - kListBorder * 2;
					label_rect = new MyRectangle(x, y, w, h);

					y = y + h + kListBorder;
					h = (myH - (kListBorder + y));
				}
				return new MyRectangle(x, y, w, h);
			}

			/// <summary>
			/// Clears the panel's controls first, so calling it again replaces the earlier list.
			/// The list starts one pixel below the Bottom of the label's rectangle, which sits at
			/// the origin with the label's size, and takes the rest of the height. The label is
			/// brought to front last so it stays above the list.
			/// </summary>
			public MyForms.MyControl_ListView putList_etc_InPanel(String indent, MyForms.MyControl_Panel label_pnl)
			{
				MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1}   {2}", indent, this.NamedPtr, this.myRect?.ToString()));
				MyRectangle __labelRect = new MyRectangle();
				if (label_pnl != null)
				{
					__labelRect = new MyRectangle(0, 0, label_pnl.mySize);
					MyDebug.DPrint_whereFrom(Global.sprintf("{0} label_pnl: {1}  rect: {2}", indent, label_pnl.NamedPtr, __labelRect.ToString()));
				}

				MyForms.clearViewControls(indent, this);
				int x = 0;
				int y = __labelRect.Bottom + 1;
				int w = myW;
				int h = myH - y;

				var __logicalList = new MyControl_ListView(indent, myLogicalListView);
				__logicalList.myRect = new MyRectangle(x, y, w, h);

				myBackColor = SysConst.kList_BackColor;
				__logicalList.myBackColor = SysConst.kList_BackColor;

				if (label_pnl != null)
				{
					MyForms.addControl(indent, this, label_pnl);
				}

				MyForms.addControl(indent, this, __logicalList);

				bringToFront(indent, "");

				__logicalList.bringToFront(indent, "");
				label_pnl?.bringToFront(indent, "");

				return __logicalList;
			}

			/// <summary>
			/// The label panel and the label get the same rectangle, (0,0,myW,lbl_H). The keypad
			/// buttons are hidden only when a keypad panel is passed in.
			/// </summary>
			public void calcLabelAndKeypad(String indent, int lbl_H,
								 MyControl_Panel _ListLblPnl,
							   MyControl_Label _ListLbl,
							   MyControl_Panel _KeypadPnl,
							   MyControl_Button _UpBut,
							   MyControl_Button _DownBut,
							   MyControl_Button _BackspaceBut,
							   MyControl_Button _EnterBut)
			{

				// List labeling                                            <== the List Label                        
				if (_ListLblPnl != null)
				{
					int x = 0;
					int y = 0;
					int w = myW;
					int h = lbl_H;

					_ListLblPnl.myRect = new MyRectangle(x, y, w, h);

					x = 0;
					y = 0;
					w = myW;
					h = lbl_H;
					_ListLbl.myRect = new MyRectangle(x, y, w, h);
				}

				if (_ListLblPnl != null)
				{
					_ListLblPnl.myBackColor = SysConst.kList_BackColor;
				}

				if (_ListLbl != null)
				{
					_ListLbl.myBackColor = SysConst.kList_BackColor;
				}

				// List control                                             <== the Keypads

				if (_KeypadPnl != null)
				{
					MyDebug.DPrint_whereFrom(Global.sprintf("{0} Turn Off keypad", indent));
					_KeypadPnl?.setVisible(indent, false);
					_BackspaceBut?.setVisible(indent, false);
					_UpBut?.setVisible(indent, false);
					_DownBut?.setVisible(indent, false);
					_EnterBut?.setVisible(indent, false);
				}
			}

			public void setNamedPtr_extra(String name)
			{
				___NamedPtr_extra = name;
			}

            /// <summary>
            /// Puts "mRz2[n]" in front of the log indent, where n is the shared counter, before
            /// passing the current rectangle to moveResizeControl.
            /// </summary>
            public void moveResize(String indent = "", bool kNoResize = false)
            {
                indent = "mRz2[" + moveResize_Counter++ + "]" + indent;
                var __myRect = myRect;
                MyForms.moveResizeControl(indent, this, __myRect);
			}
			public int myX { get { return myRect.X; } }
			public int myY { get { return myRect.Y; } }
			public int myW { get { return myRect.W; } }
			public int myH { get { return myRect.H; } }
			public MySize mySize { get { return myRect.ToSize(); } }

			public void set_Y(int y)
			{
				myRect = new MyRectangle(myRect.X, y, myRect.ToSize());
				if (APP.Debug_ShowLoc_Forms)
				{
                    DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect));
				}
			}
			public void set_X(int x)
			{
				myRect = new MyRectangle(x, myRect.Y, myRect.ToSize());
				if (APP.Debug_ShowLoc_Forms)
				{
                    DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}",NamedPtr_rect));
				}
			}
			public void set_XY(int x, int y)
			{
				myRect = new MyRectangle(x, y, myRect.ToSize());
				if (APP.Debug_ShowLoc_Forms)
				{
                    DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect));
				}
			}
			public void set_WH(int w, int h)
			{
				myRect = new MyRectangle(myRect.ToLoc(), w, h);
				if (APP.Debug_ShowSize_Forms)
				{
                    DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect));
				}
			}

			public void set_W(int w)
			{
				myRect = new MyRectangle(myRect.ToLoc(), w, myRect.Height);
				if (APP.Debug_ShowSize_Forms)
				{
                    DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect));
				}
			}

			/// <summary>
			/// kNoRecalc picks the myRect_noCalc setter instead of myRect, which changes the
			/// arguments passed to moveResize.
			/// </summary>
			public void set_H(int h, bool kNoRecalc = false)
			{
                if (kNoRecalc)
                {
                    myRect_noCalc = new MyRectangle(myRect.ToLoc(), myRect.Width, h);
                } else
                {
                    myRect = new MyRectangle(myRect.ToLoc(), myRect.Width, h);
				}

				if (APP.Debug_ShowSize_Forms)
				{
                    DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect));
				}
			}

			/// <summary>
			/// Puts this panel at the origin with the container's size, so it fills the container
			/// in the container's own coordinates.
			/// </summary>
			public void fitsInside(MyControl_Panel container)
			{
				myRect = new MyRectangle(new MyPoint(), container.myRect.ToSize());
			}

			public int myBot { get { return (myY + myH); } }
			public int myRight { get { return (myX + myW); } }

			public MyPoint myTopRight { get { return new MyPoint(myRight, myY); } }

			public MyPoint myBotRight { get { return new MyPoint(myRight, myBot); } }

			/// <summary>
			/// Every write is logged when size debugging is on.
			/// </summary>
			public MyRectangle ___myRect { get { return _____myRect; } set { _____myRect = value;
					if (APP.Debug_ShowSize_Forms)
					{
                        DebugStuff.MyDebug.DPrint_whereFrom(Global.sprintf("{0}", NamedPtr_rect));
					}
				} }
			public MyForms.eForms whichEForm { get; set; }
			public MyForms.MyFormType myForm { get; set; }

			int myInstNum { get {
					var DontUse = ___myInstNum;
					return ___myInstNum; } }
		}
	}
}
