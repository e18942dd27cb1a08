/*
 * Provides the AppKit view classes that the app's forms are built from. A clip-view panel accepts
 * file drops, logs its draws and clicks, and can be forced to redraw. A button shows a vertical
 * view stack of icon and text stacks; in check-box mode it rebuilds that stack every time its
 * state changes. A label reuses the button. An abstract form base exposes its sub-panels and
 * buttons through abstract accessors. Panels and buttons take instance numbers from the shared
 * MyForms.ControlInstNum counter, and the full constructors end by registering the control through
 * InstanceName.Add_InstanceName. Dropped files reach the app only as a queued to-do item, never by
 * direct handling in the view.
 */
using System;
using System.Runtime;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using DebugStuff;

using static DebugStuff.Global;

using System.IO.Compression;
using AppKit;
using MathNet.Numerics;
using Foundation;

namespace EqE_App
{
    public partial class MyForms
    {
        public partial class MyControl_Panel : NSClipView 
        { 
            /// <summary>
            /// Short constructor for a panel that has no form, name or attributes. It sets a
            /// default rectangle, which runs moveResize through the myRect setter, and registers
            /// for file-URL drags so the panel can receive drops. Unlike the full constructor, it
            /// does not register an instance name.
            /// </summary>
            public MyControl_Panel(string indent)
              {
              myRect = new MyRectangle();

              this.RegisterForDraggedTypes(new string[] { NSPasteboard.NSPasteboardTypeFileUrl });
              }

            /// <summary>
            /// Turns a list of dropped file paths into a queued eFileDrop to-do item instead of
            /// handling the files here. The string array is passed as object[] through array
            /// covariance so it can go through APP.isValid. Only when that check accepts it is each
            /// path logged and copied, in fileList order, into a MyArrayList that is handed to
            /// APP.addMyToDo with the "Drop: " label.
            /// </summary>
            public static void do_DragDrop(string[] fileList)
              {
              object[] list1 = fileList;
              if (APP.isValid(list1))
                 {
                 MyArrayList<string> list = new();
                 foreach (string s in fileList)
                   {
                   MyDebug.DPrint_Output(sprintf("File: {0}", s));
                   list.Add(s);
                   }

                 APP.addMyToDo("Drop: ", APP.eToDo.eFileDrop, list); 
                 }
              }
              
            /// <summary>
            /// Debug name and stored rectangle, joined by three spaces. It reads ___myRect
            /// directly, so reading it never runs the moveResize that the myRect setter does.
            /// </summary>
            public string NamedPtr_rect
              {
              get { return NamedPtr + "   " + ___myRect.ToString(); }
              }
            /// <summary>
            /// Rebuilt on every read from the owning form's name, a CtrlPn_ prefix, the panel's
            /// Name, the extra suffix and the instance number. For example, form F, Name main,
            /// suffix x and instance 3 give F__CtrlPn_mainx__3; with no form the string starts at
            /// CtrlPn_.
            /// </summary>
            public string NamedPtr
              {
              get
                {
                // These strings can be quite long but the length is a NON-ish issue.
                if (myForm != null)
                   return myForm.___NamedPtr + "__" + "CtrlPn_" + Name + ___NamedPtr_extra + "__" + myInstNum.ToString();
                else
                   return "CtrlPn_" + Name + ___NamedPtr_extra + "__" + myInstNum.ToString();
                }
              }

            /// <summary>
            /// Only sets the flag; BM_doMouseHover returns early while it is false.
            /// </summary>
            public void setupTouchEvents()
              {
              doTouchEvents = true;
              }
            
            private MyRectangle _____myRect = new MyRectangle();

            /// <summary>
            /// Drawing itself is left to the NSClipView base; this override only adds a log line
            /// when APP.Debug_Paint is on.
            /// </summary>
            public override void DrawRect(CoreGraphics.CGRect dirtyRect)
              {
              string msg = ">>>>Pnl: ";

              // The casts to int truncate toward zero, so an X of 10.7 and a width of 99.9 are
              // logged as 10 and 99.
              MyRectangle rect = new((int) dirtyRect.X, (int) dirtyRect.Y, (int) dirtyRect.Width, (int) dirtyRect.Height);
              // Context of the current draw, read only for the transform values in the debug line.
              CoreGraphics.CGContext gc = AppKit.NSGraphicsContext.CurrentContext.GraphicsPort;

              if (APP.Debug_Paint)
                  MyDebug.DPrint(sprintf("{0} Panel Draw dirty_rect: {1}   {2}   ctm.D: {3}     ctm: {4} ",
                                            msg, NamedPtr, rect.ToString(), gc.GetCTM().D, gc.GetCTM().ToString()));

              base.DrawRect(dirtyRect);
              }
            
            public void BM_doMouseHover(string indent, MyPoint pt)
              {
              if (this.doTouchEvents == false)
                 return;
              }
            /// <summary>
            /// Stops the app-wide hover handling through APP.Forms_MouseHover_Stop. An exception
            /// from that call is logged with DumpException_no_Assert and not rethrown, and the
            /// method returns true either way, so the result does not reflect whether the stop call
            /// threw.
            /// </summary>
            public bool Panel_doMouseHover_sync(string indent, MyPoint NA, long tm, bool na)
              {
              bool srvice_log = true;
              try
                 {
                 APP.Forms_MouseHover_Stop(indent);
                 }
              catch (Exception e)
                 {
                 DumpException_no_Assert(e, indent);
                 }

              return srvice_log;
              }


            public override void MouseUp(NSEvent e)
            {
                // Invoked when the primary mouse button (left button) is released.
                // Mouse tracking must be enabled in order to receive this event.
                
                string msg = "Pn->>>: ";
                // The catch keeps an exception from the logging or from MyForms.Panel_Clicked from
                // leaving this AppKit event override; the exception is only logged.
                try
                   {
                   // LocationInWindow is in window coordinates, not in this view's flipped
                   // coordinates, and the cast drops the fraction, so 120.6 becomes 120.
                   int mouseX = (int)e.LocationInWindow.X;
                   int mouseY = (int)e.LocationInWindow.Y;

                   MyDebug.DPrint(sprintf("{0}   {1}:{2}", msg, mouseX, mouseY));
                   MyForms.Panel_Clicked(this, e);

                   }
                catch (Exception exception)
                   {
                   DumpException_no_Assert(exception, msg);
                   }
            }
            /// <summary>
            /// Post-increment: the panel takes the counter's current value and leaves it one
            /// higher. With the counter at 7, this panel gets 7 and the next control gets 8.
            /// Buttons draw from the same counter, and field initializers like this run before any
            /// constructor body.
            /// </summary>
            private readonly int ___myInstNum = MyForms.ControlInstNum++;

            /// <summary>
            /// Path for a panel loaded from a storyboard or NIB. Such a view is not built through
            /// the constructors shown here, so file-URL drag registration is repeated here before
            /// the base awake logic runs.
            /// </summary>
            public override void AwakeFromNib()
              {
              MyDebug.DPrint(sprintf("AwakeFromNib A."));
              // Initialize the view or perform other tasks when loaded from a NIB file
              // Magic to allow this view to get Drag/Drop events ... with the right property in *.storyboard
              this.RegisterForDraggedTypes(new string[] { NSPasteboard.NSPasteboardTypeFileUrl });
              base.AwakeFromNib();
              }

            /// <summary>
            /// Full constructor used when a form builds a panel from attributes. myForm is set
            /// first because NamedPtr reads it, and NamedPtr feeds the debug output of the myRect
            /// setter. myRect goes through its setter and therefore through moveResize. The
            /// instance name is registered last, once the panel is set up.
            /// </summary>
            public MyControl_Panel(string indent, MyForms.eForms which, MyForms.Forms_Attribute attr, MyForms.MyFormType theForm)
              {
              myForm = theForm;
              whichEForm = which;
              Text = attr.text;
              Name = attr.name;
              myRect = SysConst.kDef_Form_Rect;
              myBackColor = SysConst.kMainPnl_BackColor;

              // Magic to allow this view to get Drag/Drop events ... with the right property in *.storyboard
              this.RegisterForDraggedTypes(new string[] { NSPasteboard.NSPasteboardTypeFileUrl });

              // Do we have a background image?
              if (APP.isValid(attr.img))
                 {
                 // Only runs when attr.img passes APP.isValid. A null image is just logged, and
                 // the panel keeps its back color with no image.
                 NSImage img = MyForms.getImageFrom(indent, attr.img);
                if (img != null)
                    this.setBackground(indent, img);
                else
                    MyDebug.DPrint_eyeCatcher("image is null: " + attr.img);
                 }

              MyForms.InstanceName.Add_InstanceName(attr.name, this, which, theForm);
              }

            /// <summary>
            /// Replaces the view's layer with a new CALayer whose contents are the image. The
            /// parameter is typed object but is cast to NSImage, so an argument of any other type
            /// throws InvalidCastException here.
            /// </summary>
            public void setBackground(string indent, object image)
              {
              var img = (NSImage)image;
              var layer = new CoreAnimation.CALayer();

              var path = new CoreGraphics.CGPath();
              
              this.Layer = layer;
              this.Layer.SetContents(img);
              }

            /// <summary>
            /// Shows the panel and moves it in front of its siblings. WillRemoveSubview is only a
            /// notification hook. AddSubview on a view that already has a superview takes the view
            /// out first and appends it as the last subview, which AppKit draws above the others.
            /// When myPanel is null, only the visibility change and the Display call take place.
            /// </summary>
            public void bringToFront(string indent, string msg = "")
              {
              if (APP.Debug_Visibles)
                  MyDebug.DPrint(sprintf("{0}   {1}", indent, NamedPtr));

              setVisible(indent, true, msg);
              if (APP.Debug_Visibles)
                  MyDebug.DPrint(sprintf("{0} WillRemoveSubview:  {1}", indent, Name));
              myPanel?.WillRemoveSubview(this);
              myPanel?.AddSubview(this);

              this.Display(); // make sure it's updated ...
              }

            /// <summary>
            /// Forces a repaint of the panel and its button children. The Caller attributes let the
            /// compiler fill in the calling member, file and line. These are passed to the tracking
            /// and debug output so the log shows who asked for the refresh.
            /// </summary>
            public void refreshMe_BM(string indent, [CallerMemberName] string m = "", 
            [CallerFilePath] string s = "", [CallerLineNumber] int n = 0)
              {
                         refreshMeTracking(indent, m,s,n);

              if (APP.Debug_Refresh)
                 MyDebug.DPrint(sprintf("{0}{1}  refreshMe =========================================== ", indent, NamedPtr), false, m, s, n);
              // setVisible returns the visibility from before the call. This line hides a visible
              // panel (returning true) or shows a hidden one (returning false), and the next line
              // restores that value. The net state is unchanged, but the view goes through a hide
              // and show cycle before Display redraws it.
              bool isVis = setVisible(indent, !isVisible()); // toggle the visisblity ...
              setVisible(indent, isVis);                     // and switch it back ...
              this.Display();                            // make sure it's updated ...

              // Refreshes only direct subviews that are MyControl_Button, which includes
              // MyControl_Label. Any other subview type, nested panels among them, is skipped.
              if(hasChildren())
                 {
                 foreach (var child in this.Subviews)
                    {
                    if (child is MyForms.MyControl_Button button_is_child)
                       button_is_child.refreshMe_BM(indent);
                    }
                 }
              }

            /// <summary>
            /// Returns the visibility from before the change, not the new value; hiding a visible
            /// panel returns true. refreshMe_BM relies on this to restore the original state.
            /// </summary>
            public bool setVisible(string indent, bool visible, string msg = "")
            {
                if (APP.Debug_Visibles)
                    MyDebug.DPrint_whereFrom(sprintf("{0} {1} {2}", NamedPtr, visible, msg));
                bool srvce_val = !this.Hidden;
                this.Hidden = !visible ;
                
                return srvce_val;
            }

            public bool isVisible()
              {
              return !this.Hidden;
              }

            public string Name { get; set; }

            /// <summary>
            /// A flipped view puts its origin at the top-left with y growing downward, so frames
            /// inside this panel are measured from the top.
            /// </summary>
            public override bool IsFlipped
              {
              get { return true;}
              }

            /// <summary>
            /// Setting null stores null but leaves the platform BackgroundColor unchanged, so the
            /// getter and the drawn color can differ until a non-null color is set.
            /// </summary>
            public MyColor myBackColor
              {
              get
                 {
                 return (___myBackColor);
                 }
              set
                 {
                 if (value != null)
                     BackgroundColor = value.ToPlatformColor();
                 ___myBackColor = value;
                 }
              }
            /// <summary>
            /// Write-only setter that stores a new MyRectangle built from value. It differs from
            /// the myRect setter only in passing true as moveResize's second argument and in
            /// writing no debug line.
            /// </summary>
            public MyRectangle myRect_noCalc
            {
                set
                {
                    ___myRect = new MyRectangle(value);
                    moveResize("noRecalc: ", true);
                }
            }
            /// <summary>
            /// The setter stores a new MyRectangle built from value, then calls moveResize, then
            /// logs if any location or size debug switch applies to this panel. The logged text
            /// comes from value, not from the stored object.
            /// </summary>
            public MyRectangle myRect
              {
              get
                 {
                 return(___myRect);
                 }
              set
                 {
                 ___myRect = new MyRectangle(value);

                 moveResize("");

                 if (APP.Debug_ShowLoc(this) ||  APP.Debug_ShowLoc_x(this) ||  APP.Debug_ShowLoc_y(this) ||
                     APP.Debug_ShowSetSize_h(this) || APP.Debug_ShowSetSize_w(this) ||
                     APP.Debug_ShowSize_Forms)
                    MyDebug.DPrint_whereFrom(sprintf("{0} ___myRect: {1}", NamedPtr, value?.ToString()));
                 }
              }
            
            // This is a NSVIew Event. Mouse button pressed, and MouseUp follows ...
            public override void MouseDown(NSEvent theEvent) 
            {
                // Only logs the press; the click itself is handled in MouseUp through
                // MyForms.Panel_Clicked. This override does not call base.MouseDown.
                string msg = "Md->>>: ";
                try
                   {
                   MyDebug.DPrint(sprintf("{0} ================= panel clicked: {1}", msg, NamedPtr));
                   }
                catch (Exception e)
                   {
                   DumpException_no_Assert(e, msg); 
                   }
            }

            /// <summary>
            /// True when the panel has at least one subview.
            /// </summary>
            public bool hasChildren()
              {
              if (Subviews.Length == 0)  return false;
              return true;
              }
            /// <summary>
            /// Returns null for a panel with no subviews, otherwise the subview at index 0.
            /// </summary>
            public object firstChild()
            {
                if (!hasChildren())
                   return null;
                NSView[] tmp_ch = myChildren();
                return tmp_ch[0];
            }

            public int numChildren()
              {
              int tmp_ct = Subviews.Length;
              return tmp_ct;
              }
            /// <summary>
            /// Returns the AppKit Subviews array, which is empty rather than null for a panel with
            /// no children; hasChildren depends on that by reading Length.
            /// </summary>
            public NSView[] myChildren()
              {
              return(this.Subviews);
              }         
         }

        /// <summary>
        /// Label built on the button. Passing true as isFormsLabel makes the button constructor
        /// take its label branch, which sets isFormsLabel and myLabel, so later myText calls build
        /// plain text stacks for it. The body below then replaces the button defaults with the
        /// label font size, the default rectangle, a background from transparentOr and the default
        /// text color.
        /// </summary>
        public class MyControl_Label: MyControl_Button
        {

            public int rotateAngle;
            
            public MyControl_Label( string indent, MyForms.eForms which, MyForms.Forms_Attribute attr,
                                    MyForms.MyFormType theForm) :
                                                    base (indent, which, attr, theForm, true)
                                                        {
                                                        myForm = theForm;
                                                        whichEForm = which;
                                                        this.Name = attr.name;
                                                        fontSize = SysConst.kDef_Label_FontSize;
                                                        myRect = SysConst.kDef_Form_Rect;
                                                        myBackColor = transparentOr(SysConst.kContentPnl_BackColor); 
                                                        myTextColor = SysConst.kDef_Form_Text_FontColor;
                                                        rotateAngle = 0;
                                                        InstanceName.Add_InstanceName(attr.name, this, which, theForm);
                                                        }
         }

        /// <summary>
        /// Button whose visible content is a view stack, myVS, of icon and text stacks. Three modes
        /// are fixed at construction: icon button, plain text button or label, and check box.
        /// myText, myText_wrapped and moveResize each act differently per mode.
        /// </summary>
        public class MyControl_Button : MyControl_BitMap
        {
            /// <summary>How many header-button widths the button takes in the header (1: one).</summary>
            public int DrdKludge_Width_Multiplier = 1;

            public bool
               leaveHighlighted,
               isHeaderButton;

            /// <summary>
            /// Backing field for onToolTip_state_func; it stays null until a caller assigns a
            /// tool-tip builder.
            /// </summary>
            System.Func<string, MyControl_Button, MyColor, string[], bool,MyButtonTip.ToolTip_Contents>
                __onToolTip_state_func;
            public System.Func<string, MyControl_Button, MyColor, string[], bool, MyButtonTip.ToolTip_Contents>
                onToolTip_state_func
                {
                get { return __onToolTip_state_func;}
                set { __onToolTip_state_func = value;}
                }
            public bool IsBold;

            public bool IsUnderline;

            public bool IsStrikeThrough;

            public override bool IsFlipped
              {
              get { return true;}
              }

            public System.Func<string,bool> onClk;
            public bool isCheckBox;
            private string ___myText;
            /// <summary>
            /// Alignment holder, created lazily by the ___myAlign property; read it only through
            /// that property.
            /// </summary>
            private get_set<eHorzAlign> this___myAlign;
            public string myIcon;
            /// <summary>
            /// Check state. toggleCheckState flips it, so code that wants a given end state stores
            /// the opposite first, as setState does.
            /// </summary>
            private bool ___checkState;
            public bool isExpand;
            public MyMenuItem myMenuItem;
            public int ObtarioKludge_Width_Multiplier = 1;
            public string checkBoxText = "";
            /// <summary>
            /// Draws from the same shared counter as the panels, at field-initializer time, before
            /// the constructor body runs.
            /// </summary>
            public int myInstNum = MyForms.ControlInstNum++;

            // This is used to make a Shell type Button with no content.
            public MyControl_Button(string indent, MyForms.eForms which, MyForms.Forms_Attribute attr,
                                    MyForms.MyFormType theForm, bool isFormsLabel = false) 
                                    : base(indent, which, attr.name, attr.img, theForm, false)
                                    {
                                    // Builds the content stack by mode. With an icon: stk_icon is
                                    // built from the icon, and if there is text a left-aligned
                                    // stk_text follows it. Check box: toggleCheckState builds and
                                    // installs its own stack, so skip_shared bypasses the shared
                                    // install. Plain text: the text is built into stk_icon. Any
                                    // exception is logged with NamedPtr and not rethrown.
                                    bool dbg = false;

                                    try
                                    {
                                    IsStrikeThrough = false;
                                    myForm = theForm;
                                    whichEForm = which;
                                    this.Name = attr.name;
                                    // The MyControl_BitMap base constructor has already run, so
                                    // the rectangle it set can be tagged with its owner here.
                                    myRect.owner = this;

                                    if (!isFormsLabel)
                                       {
                                       fontSize = SysConst.kDef_Button_FontSize;
                                       isFormsButton = true;

                                       myButton = this;
                                       }
                                    else
                                       {
                                       fontSize = SysConst.kDef_Label_FontSize;
                                       this.isFormsLabel = true;
                                       // The cast holds when the object is a MyControl_Label,
                                       // which is how the label constructor reaches this branch. A
                                       // plain button created with isFormsLabel true throws
                                       // InvalidCastException here, and the catch below logs it.
                                       myLabel = (MyControl_Label)this;
                                       }

                                    hasBorder = false;
                                    myBackColor = SysConst.kButton_BackColor;

                                    // Vertical stack to hold the HorzStack of Icons and MyText.
                                    MyView_Stk vs = MyForms.makeViewStack(indent);
                                    vs.setMatchedSib_Width();
                                    vs.setIsStretched_h();

                                    MyStack stk_icon = null;
                                    MyStack stk_text = null;
                                    bool skip_shared = false;

                                    // Default button ALIGN is center and any override is below (calls setmyAlign).
                                    setmyAlign(indent, eHorzAlign.Center);

                                    myIcon = attr.icon;
                                    if (APP.isValid(myIcon))
                                       {
                                       MyDebug.DoAssert(APP.isValid(myIcon),"must have valid icon file here, got: " + myIcon);
                                       stk_icon = MyForms.makeStackforIcon(indent, myIcon);
                                       if (APP.isValid(attr.text))
                                          stk_text = MyForms.makeStackfromString(indent, attr.text, eHorzAlign.Left);
                                       }
                                    else
                                       {
                                       isCheckBox = attr.chk_box; // Here this flag means Radio button.
                                       if (isCheckBox)
                                          {
                                          fontSize = SysConst.kDef_CheckBox_FontSize;
                                          checkBoxText = attr.text;
                                          // Primes the state to true so the toggle on the next
                                          // line flips it to false. A new check box therefore
                                          // starts unchecked, drawn with the empty box icon, and
                                          // the toggle installs its content stack.
                                          ___checkState = true;
                                          toggleCheckState(indent);
                                          skip_shared = true;
                                          // Runs after the toggle, so myVS already holds the
                                          // check-box stack, and setmyAlign also sets that stack's
                                          // alignment to Left.
                                          setmyAlign(indent, eHorzAlign.Left);
                                          }
                                       else
                                          {
                                          vs.myHorzAlign = myAlign;
                                          if (APP.isValid(attr.text))
                                             stk_icon = MyForms.makeStackfromString(indent, attr.text, myAlign);
                                          }
                                       vs._myBackgroundColor = SysConst.kButton_BackColor;
                                       vs.isClearBackground = false;
                                       }

                                    if (!skip_shared)
                                    {
                                       if (stk_icon != null)
                                          vs.myAddChild(indent, stk_icon);
                                       if (stk_text != null)
                                          vs.myAddChild(indent, stk_text);
                                       else
                                          vs.setMyHorzAlign(eHorzAlign.Center);

                                       // Pushes the font size chosen above, either the button size
                                       // or the label size, to every child stack before the stack
                                       // is installed.
                                       vs.SetChildren_FontSize(indent, this.fontSize);
                                       this.setMyVS(indent, vs, theForm);
                                    }
                                    else
                                       {
                                       // Check-box path: myVS was installed by toggleCheckState
                                       // above, so only the check-box font size is pushed down to
                                       // its children.
                                       this.myVS.SetChildren_FontSize(indent, this.fontSize);
                                       }

                                    if (dbg)
                                       MyDebug.DPrint(sprintf("{0}  set vs in button: {1}", indent, this.myVS?.namedPtr));
                                    if (dbg)
                                       this.myVS?.DumpAll(indent, 0);

                                    InstanceName.Add_InstanceName(attr.name, this, which, theForm);
                                   }
                                    catch (Exception e)
                                    {
                                    MyDebug.DPrint_Output(sprintf("{0}  {1}", indent, NamedPtr));
                                    DumpException_no_Assert(e);
                                    }
                                 }
            internal void mySelect()
              {
              }

            /// <summary>
            /// Runs the three-argument moveResize, then rebuilds a check box at its new size.
            /// ___checkState is inverted before toggleCheckState inverts it again, so the state is
            /// unchanged while the box and text are rebuilt at the current myW and myH. An
            /// unchecked box stays unchecked and is drawn at the new size.
            /// </summary>
            public void moveResize(string indent = "", bool noCalc = false)
              {
              indent += "moveResize:[2] ";
              moveResize(indent, noCalc, false);

              if (isCheckBox)
                 {
                 ___checkState = !checkState;
                 toggleCheckState(indent);
                 }
              }

            /// <summary>
            /// Builds, but does not install, a wrapped multi-line view stack for str, at most maxW
            /// wide, using this control's font size and back color. It returns null when str fails
            /// APP.isValid, or when the control is a check box or an icon button rather than a
            /// label or plain text button. The caller must handle null and place the result.
            /// </summary>
            public MyView_Stk myText_wrapped(string indent, int maxW, string str, eHorzAlign horz = eHorzAlign.Left)
            {
                MyView_Stk vs = null;
                if (APP.isValid(str))
                    {
                    if (this.isFormsLabel || (this.isFormsButton && !isCheckBox && !APP.isValid(myIcon)))
                       {
                       MyMultiLineStk ml = MyMultiLineStk.wrapString(indent, str, maxW, this.fontSize, myBackColor, horz);
                       vs = MyForms.makeViewStack(indent);
                       vs.setMatchedSib_Width();
                       vs.setMatchedSib_Height();
                       vs._myBackgroundColor = myBackColor;
                       vs.isClearBackground = false;

                       vs.myAddChild(indent, ml);
                       vs.CalcSizeLayout_NoThreadChk(indent);
                       }
                    }
                return vs;
            }
            public void setMyText(string str)
              {
              myText = str;
              }
            /// <summary>
            /// The setter rebuilds content by mode. Label or plain text button: the current stack
            /// is cleared and refilled with one text stack sized to the existing content, then laid
            /// out. Check box: the text is stored and the state is primed to true before
            /// toggleCheckState, so setting text always leaves the box unchecked. Icon buttons only
            /// store the string.
            /// </summary>
            public string myText
            {
                get
                {
                    return ___myText;
                }
                set
                {
                    string msg = "myText: ";
                    ___myText = value;

                    if (this.isFormsLabel || (isFormsButton && !isCheckBox && !APP.isValid(myIcon)))
                       {
                       MyStack ms = MyForms.makeStackfromString(msg, ___myText, myAlign);

                       // Reads ___myVS before it is cleared, so the new text takes the size of the
                       // old content; myVS must already exist.
                       ms.myRect = new MyRectangle(0, 0, ___myVS.mySize_RO);
                       ___myVS.ClearList(msg);
                       if (ms != null)
                          ___myVS.myAddChild(msg, ms);

                       ___myVS.CalcSizeLayout("");
                       fontSize = fontSize;     // the control's font size holds for the text it is given later too
                       return;
                       }
                    if (isCheckBox)
                       {
                       checkBoxText = ___myText;
                       ___checkState = true;
                       toggleCheckState(msg);
                       }
                }
            }
        
            /// <summary>
            /// Replaces the content with a vertical stack that alternates text and icons in the
            /// order msg, ent1, msg1, ent2, msg2, ent3, msg3. Null icons and strings that fail
            /// APP.isValid are skipped. For example, msg A with ent1 set and the rest null gives
            /// text A followed by that icon.
            /// </summary>
            public void set_Text_Icon(string indent, string msg, ML.EntityPair ent1 = null, string msg1 = null,
                                        ML.EntityPair ent2 = null, string msg2 = null, ML.EntityPair ent3 = null,
                                       string msg3 = null)
              {
              MyView_Stk vs = MyForms.makeViewStack(indent);
              vs.ClearList(indent);

              vs.setMatchedSib_Width();
              vs.setMatchedSib_Height();
              MyStack stk_text = null;
              MyStack stk_icon = null, stk_text1 = null, stk_icon1= null, stk_text2= null, stk_icon2= null, stk_text3= null;
              vs.myHorzAlign = myAlign;
              if (APP.isValid(msg))
                  stk_text = MyForms.makeStackfromString(indent, msg, myAlign);
              if (ent1 != null)
                 stk_icon = MyForms.makeStackforIcon(indent, ent1);
              if (APP.isValid(msg1))
                  stk_text1 = MyForms.makeStackfromString(indent, msg1, myAlign);
              if (ent2!= null)
                 stk_icon1 = MyForms.makeStackforIcon(indent, ent2);
              if (APP.isValid(msg2))
                  stk_text2 = MyForms.makeStackfromString(indent, msg2, myAlign);
              if (ent3!= null)
                 stk_icon2 = MyForms.makeStackforIcon(indent, ent3);
              if (APP.isValid(msg3))
                  stk_text3 = MyForms.makeStackfromString(indent, msg3, myAlign);

              vs._myBackgroundColor = myBackColor;
              vs.isClearBackground = false;

              if (stk_text != null)
                  vs.myAddChild(indent, stk_text);
              if (stk_icon != null)
                 vs.myAddChild(indent, stk_icon);
              if (stk_text1 != null)
                  vs.myAddChild(indent, stk_text1);
              if (stk_icon1 != null)
                 vs.myAddChild(indent, stk_icon1);
              if (stk_text2 != null)
                  vs.myAddChild(indent, stk_text2);
              if (stk_icon2 != null)
                 vs.myAddChild(indent, stk_icon2);
              if (stk_text3 != null)
                  vs.myAddChild(indent, stk_text3);

              // Sized to the current content before the new stack replaces it, so the button keeps
              // its footprint; myVS must already be set.
              vs.Set_fixed_Size(indent, this.myVS.mySize_RO);
              this.setMyVS(indent, vs, myForm);
              }

            /// <summary>
            /// Creates the holder on first access, so myAlign and setmyAlign never see it as null.
            /// </summary>
            private get_set<eHorzAlign> ___myAlign
              {
              get
                 {
                 if (this.this___myAlign == null)
                    this.this___myAlign = new get_set<eHorzAlign>(get_set<bool>.kDontDebugThis);
                 return this.this___myAlign;
                 }
              }
            public eHorzAlign myAlign
              {
              get
                 { return ___myAlign.get; }
              }
            /// <summary>
            /// Applies the alignment to myVS and, when myVS has exactly one child that is a
            /// MyStack, to that child too; with two or more children only the outer stack changes.
            /// The value is stored last, and set_w_this's result is returned.
            /// </summary>
            public eHorzAlign setmyAlign(string indent, eHorzAlign t)
              {
              if (myVS != null)
                 {
                 myVS.setMyHorzAlign(t);
                 if (myVS.Count == 1)
                    {
                    if (myVS.ChildFirst() is MyStack )
                       {
                       (myVS.ChildFirst() as MyStack).setMyHorzAlign(t);
                       }
                    }
                 }
              return (___myAlign.set_w_this(indent, t, this));
              }
            public bool checkState
              {
              get { return ___checkState; }
              }

            /// <summary>
            /// Sets the check state to setToo. For a check box it stores the opposite first because
            /// toggleCheckState flips it: setState with true stores false, the toggle makes it true
            /// and installs the filled box, then the button repaints. For other buttons it only
            /// stores the value, with no redraw.
            /// </summary>
            public void setState(string indent, bool setToo)
              {
              if (isCheckBox)
                 {
                 ___checkState = !setToo;
                 toggleCheckState(indent);
                 this.refreshMe_BM(indent);
                 }
              else
                 ___checkState = setToo;
              }

            /// <summary>
            /// For a check box, flips the state and rebuilds the whole content: a new stack of the
            /// filled or empty box icon followed by the left-aligned checkBoxText, sized to myW by
            /// myH. For other buttons it does nothing, so their state is not flipped.
            /// </summary>
            public void toggleCheckState(string indent)
              {
              if (isCheckBox)
                 {
                 MyView_Stk vs = MyForms.makeViewStack(indent);
                 vs.myHorzAlign = myAlign;
                 MyStack stk_icon = null, stk_text = null;
                 stk_text = MyForms.makeStackfromString(indent, checkBoxText, eHorzAlign.Left);
                 {

                 ___checkState = !checkState;
                 }
                 if (checkState)
                    stk_icon = MyForms.makeStackforIcon(indent,Entity.But_FilledBox);
                 else
                    stk_icon = MyForms.makeStackforIcon(indent,Entity.But_EmptyBox);
                 vs.myAddChild(indent, stk_icon);
                 vs.myAddChild(indent, stk_text);
                 vs.Set_fixed_Size(indent, new MySize(myW,myH));
                 MyNode icon_node =stk_icon.GetChild_myNode();
                 // Keeps the icon square and no taller than the button or kHeaderButton_H. If myH
                 // were 40 and the constant 30, the icon would be 30 by 30; a button 20 high gives
                 // 20 by 20.
                 int MaxSize = Math.Min(myH,SysConst.kHeaderButton_H);
                 icon_node.Set_fixed_Size(indent, new MySize(MaxSize,MaxSize));
                 eDebug dbg = eDebug.Turn_Off;
                 setMyVS(indent, vs, myForm, dbg);
                 }
              }
        }

        /// <summary>
        /// Groups a name with a back color and a font color, all set by the constructor.
        /// </summary>
        private class nameColorPairs
        {

            public string _name;
            public MyColor
                _back,
                _font;

            public nameColorPairs(string name, MyColor back, MyColor font)
              {
              _name = name;
              _back = back;
              _font = font;
              }
        }
        /// <summary>
        /// Pair of strings held as TT and LongTT, set together by the constructor.
        /// </summary>
        public class myToolTips
        {
            public string TT, LongTT;

            public myToolTips(string _TT, string _LongTT)
              {
              TT = _TT; LongTT = _LongTT;
              }
        }
        
     /// <summary>
     /// NSWindow subclass whose mouse overrides pass straight to the base class.
     /// </summary>
     public class myNSWindow : NSWindow
     {
        public override void MouseMoved(NSEvent theEvent)
           {
           base.MouseMoved(theEvent);
           }

        public override void MouseDown(NSEvent theEvent)
           {
           base.MouseDown(theEvent);
           }

        public override void PerformClose(NSObject sender)
           {
           base.Close();
           base.PerformClose(sender);
           }
     }
        public abstract partial class MyFormType : NSClipView
        {
            public MyRectangle ___myRect;                    // My standardized Rectangle of the best size to fit content.
            public bool isBuiltFromXml;
            public bool loadToolTipOnce;

            public MyControl_Panel _myMainPnl;
            public MyControl_Button _myBackBut, _myForwardBut;

            private MyControl_Panel ___myHeaderPnl;
            public MyControl_Panel _myNotchPnl;
            public MyControl_Button _myIconBut, _myHelpBut, _myToolTipBut, _myConnectedBut;
            public MyControl_Panel _myDraggablePnl, _myDraggableInnerPnl;
            public MyControl_Label _myDraggableMsgLbl_1;
            public MyControl_Label _myDraggableMsgLbl_2;
            public bool helpPnl_isSetup;
            /// <summary>
            /// Callbacks for the message panel's Cancel, OK and custom buttons; each takes the
            /// indent string and returns a bool.
            /// </summary>
            public System.Func<string, bool> _myMsgCancelBut_func;
            public System.Func<string, bool> _myMsgOKBut_func;
            public System.Func<string, bool> _myMsgCustomBut_0_func;
            public System.Func<string, bool> _myMsgCustomBut_1_func;
            public System.Func<string, bool> _myMsgCustomBut_2_func;
            public System.Func<string, bool> _myMsgCustomBut_3_func;
            public System.Func<string, bool> _myMsgCustomBut_4_func;
            public System.Func<string, bool> _myMsgCustomBut_5_func;

            public bool
               LEAVE_MSG_ON,
               isWaitingMessage,
               helpIsOn,
               isExpand;
            
            public int
                button_cnt;

            private get_set<bool> this___isOpen;

            private MyControl_Panel last_row; 
            public MyColor originalHeaderBackColor;

            public string ___NamedPtr;
            private string ___Name; 

            public object subClass_this;
            object __myPanelDialog = null;

            // All the Button Help passed to the Help MyTable.  Design is MyBool = isColumnHeader,
            // and the MyPair is Name (for EmptyCell), and MyImage (for the corresponding icon).
            
            public HelpInfo HelpInfo_ConnectedIcon;
            public HelpInfo HelpInfo_EditorIcon;
            public HelpInfo HelpInfo_Separator_1;
            public HelpInfo HelpInfo_Separator_2;

            // Calls from mouse move or screen re-size.
            public abstract void doReopenStuff(string indent, bool alternate);
            public abstract void drdBackButtonPress(string indent);
            // Clear the list selections.
            public abstract void clearListSelections(string indent);
            public abstract void OnFormClose(string indent);
            public abstract void OnFormOpen(string indent);
            public abstract void futureMethod_0(string indent);

            // Some standard form methods ...
            public abstract MyControl_Button get_myHamburgerBut();
            
            public abstract void doOnSelected(string indent, MyControl_ListView list, int row);
            public abstract bool Click_Handler(string indent, string method_str);

            public abstract MyControl_Panel mainPnl();      // the DCS Format MyFormPnl.  No issue, different place in the MyXml file.
            public abstract MyControl_Panel headerPnl();
            public abstract MyControl_Button iconBut();
            public abstract MyControl_Button helpBut();
            public abstract MyControl_Button tipsBut();
            public abstract MyControl_Button connectedBut();
            public abstract MyControl_Button backBut();
            public abstract MyControl_Button forwardBut();

            public abstract MyControl_Panel contentPnlBrdr();
            public abstract MyControl_Panel contentPnl();
            public abstract MyControl_Panel keyboardPnl();
            public abstract MyControl_BitMap keyboardPB();
            
            public abstract MyControl_Panel draggablePnl();
            public abstract MyControl_Panel draggableInnerPnl();
            public abstract MyControl_Label draggableMsgLbl_1();
            public abstract MyControl_Label draggableMsgLbl_2();

            public abstract MyControl_Panel diagPnl();
            public abstract MyControl_Panel diagInnerPnl();
            public abstract MyControl_Label diagMsgLbl_1();

            public abstract MyControl_Panel helpPnl();
            public abstract MyControl_Panel helpBorderPnl();
            public abstract MyControl_Panel helpInnerPnl();
            public abstract MyControl_Button helpContentsBut();

            public abstract MyControl_Panel msgPnl();
            public abstract MyControl_Panel msgBorderPnl();
            public abstract MyControl_Panel msgInnerPnl();

            public abstract MyControl_Button msgCancelBut();
            public abstract MyControl_Button msgOKBut();
            public abstract MyControl_Button msgBut_1();
            public abstract MyControl_Button msgBut_2();
            public abstract MyControl_Button msgBut_3();
            public abstract MyControl_Button msgBut_4();
            public abstract MyControl_Button msgBut_5();
            public abstract MyControl_Button msgBut_6();
            public abstract MyControl_Button msgBut_7();
            public abstract MyControl_Button msgBut_8();
            public abstract MyControl_Panel msgIcon();
            public abstract MyControl_Label msgLbl_5();
            public abstract MyControl_Label msgLbl_4();
            public abstract MyControl_Label msgLbl_3();
            public abstract MyControl_Label msgLbl_2();
            public abstract MyControl_Label msgLbl_1();
            public abstract MyControl_Button msgCustomBut_0();
            public abstract MyControl_Button msgCustomBut_1();
            public abstract MyControl_Button msgCustomBut_2();
            public abstract MyControl_Button msgCustomBut_3();
            public abstract MyControl_Button msgCustomBut_4();
            public abstract MyControl_Button msgCustomBut_5();

            /// <summary>
            /// Refreshes the main, header and message panels, skipping any that are null, then
            /// every button and text box in Nav_controlList. Labels pass the MyControl_Button test
            /// there, and any other node type is skipped.
            /// </summary>
            public void baseMyRefresh(string indent)
               {
               _myMainPnl?.refreshMe_BM(indent);
               _myHeaderPnl?.refreshMe_BM(indent);
               _myMsgPnl?.refreshMe_BM(indent);

               foreach (object node in Nav_controlList)            // link list of buttons and ctrls 
                  {
                  if (node is MyControl_Button)
                     (node as MyControl_Button).refreshMe_BM(indent);
                  else if (node is MyControl_TextBox)
                     (node as MyControl_TextBox).refreshMe_BM(indent);
                  }
               }

            public abstract void SetKeyboard(string indent, bool on_off);
            
            public abstract string getXmlStr();
            
            // Intended for near term debugging and performance eval, possible longer term utility ...
            public abstract void DumpMe(string indent);
            public abstract void refreshMe(string indent);

            public abstract void doConnected(string indent, bool connected);

            public abstract void getExtraHelpStk(string indent, MyLinkedList<HelpInfo> help_list);

            // Deal with Portrait to/from Landscape when that changes a Form layout significantly?
            public abstract void FixLayoutOrder(string indent);
            public abstract void InitDiag(string indent);
            public abstract bool HasForcedLayout(out bool forceToPortrait, out bool forceToLandscape);
            public abstract void CalcFormSizes(string indent, int y_offset = 0);

            // Return true if handled ...
            public abstract bool ProcessKey(string indent, APP.MyToDo td);
            public abstract void doScrollWheel(string indent, int delta);
            
            // Intended to fix obvious issues with other calculations ...
            public MyControl_Panel getTopPanel(string indent)
              {
              if (this.Subviews.Length == 0)
                 {
                 return null;
                 }
              return (MyForms.MyControl_Panel)( this.Subviews[0]); ;
              }
         }
  }
}
