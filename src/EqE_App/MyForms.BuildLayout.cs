/*
 * Builds a form's native view tree from XML layout markup and routes clicks on the built controls
 * to their handlers. buildFromXml is the entry point. It runs once per form, gives the form a
 * landscape rectangle, then calls buildLayout, which parses the markup, clears the view and hands
 * off to buildLayout_recur. buildLayout_recur walks the class elements, creates one control per
 * element and attaches each through addControl, which also records the parent panel. The first
 * top-level panel is kept unattached and returned so that AddContentToForm can attach it later.
 * APP.SkipRefreshOnBuild is a shared flag held true while a build runs. getInstance finds built
 * controls by their "prefix___name" key, and the BT_/LB_/PN_ click handlers close menus and
 * dispatch either to a delegate or to a named event method.
 */
namespace EqE_App
{
    using System;
    using System.Xml;
    using DebugStuff;

    public partial class MyForms
    {
        /// <summary>
        /// Goes through every current subview of theView and calls WillRemoveSubview on theView for
        /// each one, picking the cast by the view's AppKit type. The control argument is not read.
        /// Any object that is not one of the listed view types trips the assertion.
        /// </summary>
        public static void removeControl(string indent,
                                         object theView,
                                         object control)
        {                                 // if we want to remove .subView we go here.

            // Logs the indent, the view's name and its hash code, so that successive calls on the
            // same view can be matched in the trace.
            MyDebug.DPrint_whereFrom(Global.sprintf("{0} WillRemoveSubview:  {1}   {2}", indent, Dynamics.NamedPtr(theView), theView.GetHashCode()));
            // NSTabView and NSClipView are tested before the general NSView branch because both
            // are NSView subclasses and the NSView test would match them first.
            if (theView is AppKit.NSTabView)
            {
                AppKit.NSTabView theTabView = (AppKit.NSTabView)theView;
                foreach (AppKit.NSView subView in theTabView.Subviews)
                {
                    theTabView.WillRemoveSubview(subView);
                }
            }
            else if (theView is AppKit.NSClipView)
            {
                AppKit.NSClipView theClipView = (AppKit.NSClipView)theView;
                foreach (AppKit.NSView subView in theClipView.Subviews)
                {
                    theClipView.WillRemoveSubview(subView);
                }
            }
            else if (theView is AppKit.NSView)
            {
                AppKit.NSView aView = (AppKit.NSView)theView;
                foreach (AppKit.NSView subView in aView.Subviews)
                {
                    aView.WillRemoveSubview(subView);
                }
            }
            else if (theView is AppKit.NSSplitView)
            {
                AppKit.NSSplitView aSplitView = (AppKit.NSSplitView)theView;
                foreach (AppKit.NSView subView in aSplitView.Subviews)
                {
                    aSplitView.WillRemoveSubview(subView);
                }
            }
            else
            {
                // This is reached only when theView is not an AppKit view, and the message names
                // the concrete type to show which case is missing.
                MyDebug.DoAssert(false, "F. Handle all types of views, missing: " + theView.GetType().ToString());
            }
        }

        /// <summary>
        /// Attaches a rendered control as a subview of theView. It does nothing when either
        /// argument is null. Before attaching, it may copy the control's frame onto a zero-sized
        /// view and links the control to its parent panel. It returns early if the control already
        /// sits on this same view.
        /// </summary>
        public static void addControl(string indent,
                                      object theView,
                                      object control)
        {
            //
            // Here is where we finally add a rendered control to the form
            //
            if ((theView != null) && (control != null))
            {
                // theView is cast to NSView without a check, so a non-view argument throws
                // InvalidCastException here. If either dimension is zero, the view takes the
                // control's whole frame. For example, a 0×0 view receiving a control framed at
                // (0,0,1024,768) becomes (0,0,1024,768), origin included.
                if ((((AppKit.NSView)(theView)).Frame.Width == 0) || (((AppKit.NSView)(theView)).Frame.Height == 0))
                {
                    /*
                     * I got tired of trying to figure out how to force the frame of the Window to the correct size, so now I inherit from
                     * the CGRect's size (which gets loaded right)
                     * */
                    CoreGraphics.CGRect r = ((AppKit.NSView)control).Frame;
                    ((AppKit.NSView)theView).Frame = new CoreGraphics.CGRect(r.X, r.Y, r.Width, r.Height);
                }
                // c stays null unless the control is one of the recognised MyControl types below,
                // and it is read only by the debug print at the end.
                object c = null;

                // Each recognised control type gets the same treatment: myPanel is set to theView
                // when the parent is a MyControl_Panel, otherwise to null. BT_doButton_Clicked
                // later follows this myPanel chain upward to turn a point into button-local
                // coordinates.
                if (control is MyControl_Panel)
                {
                    MyControl_Panel subChild = (MyControl_Panel)control;
                    c = subChild;
                    MyRectangle r = subChild.myRect;
                    subChild.myPanel = (theView is MyControl_Panel) ? (MyControl_Panel)theView : null;
                }
                else if (control is MyControl_ListView)
                {
                    MyControl_ListView subChild = (MyControl_ListView)control;
                    c = subChild;
                    MyRectangle r = subChild.myRect;
                    subChild.myPanel = (theView is MyControl_Panel) ? (MyControl_Panel)theView : null;
                }
                else if (control is MyControl_Label)
                {
                    MyControl_Label subChild = (MyControl_Label)control;
                    c = subChild;
                    MyRectangle r = subChild.myRect;
                    subChild.myPanel = (theView is MyControl_Panel) ? (MyControl_Panel)theView : null;
                }
                else if (control is MyControl_Button)
                {
                    MyControl_Button subChild = (MyControl_Button)control;
                    c = subChild;
                    MyRectangle r = subChild.myRect;
                    subChild.myPanel = (theView is MyControl_Panel) ? (MyControl_Panel)theView : null;
                }
                else if (control is MyControl_TextBox)
                {
                    MyControl_TextBox subChild = (MyControl_TextBox)control;
                    c = subChild;
                    MyRectangle r = subChild.myRect;
                    subChild.myPanel = (theView is MyControl_Panel) ? (MyControl_Panel)theView : null;
                }
                else if (control is MyControl_TextEditor)
                {
                    MyControl_TextEditor subChild = (MyControl_TextEditor)control;
                    c = subChild;
                    MyRectangle r = subChild.myRect;
                    subChild.myPanel = (theView is MyControl_Panel) ? (MyControl_Panel)theView : null;
                }
                else if (control is MyControl_BitMap)
                {
                    MyControl_BitMap subChild = (MyControl_BitMap)control;
                    c = subChild;
                    MyRectangle r = subChild.myRect;
                    subChild.myPanel = (theView is MyControl_Panel) ? (MyControl_Panel)theView : null;
                }

                // If the control already has a superview that is theView itself, the method logs
                // and returns, so a repeat call never adds it twice. A different superview only
                // raises an assertion, and execution then continues to the AddSubview below.
                if (((AppKit.NSView)control).Superview != null)
                {
                    if ((object)((AppKit.NSView)control).Superview == theView)
                    {
                        MyDebug.DPrint_eyeCatcher(Global.sprintf("{0} Only put on view once: {1}", indent, Dynamics.NamedPtr(control)));
                        return;
                    }
                    MyDebug.DoAssert(false, Global.sprintf("{0} Putting on two views at the same time {1}  on: {2}   new: {3}", indent, Dynamics.NamedPtr(control), Dynamics.NamedPtr(((AppKit.NSView)control).Superview), Dynamics.NamedPtr(theView)));
                }

                // The order of the type tests follows removeControl, with the specific NSView
                // subclasses checked before NSView itself.
                if (theView is AppKit.NSTabView)
                {
                    ((AppKit.NSTabView)theView).AddSubview((AppKit.NSView)control);
                }
                else if (theView is AppKit.NSClipView)
                {
                    ((AppKit.NSClipView)theView).AddSubview((AppKit.NSView)control);
                }
                else if (theView is AppKit.NSView)
                {
                    ((AppKit.NSView)theView).AddSubview((AppKit.NSView)control);
                }
                else if (theView is AppKit.NSSplitView)
                {
                    ((AppKit.NSSplitView)theView).AddSubview((AppKit.NSView)control);
                }
                else
                {
                    MyDebug.DoAssert(false, "D. Handle all types of views, missing: " + theView.GetType().ToString());
                }

                // For a panel parent this picks up the parent's own parent panel, one level above
                // the control, and uses it only in the debug line shown when APP.Debug_Controls is
                // set.
                MyControl_Panel myPanel = null;
                if (theView is MyControl_Panel)
                    myPanel = ((MyControl_Panel)theView).myPanel;

                if (APP.Debug_Controls)
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0}{1}  <<<<<---- {2}", indent, Dynamics.NamedPtr(myPanel), Dynamics.NamedPtr(c)));
            }
        }

        /// <summary>
        /// Builds a form's layout from xml on the first call and returns the form. The root panel
        /// comes back through topPanel. A form already flagged isBuiltFromXml is returned at once
        /// with its existing top panel. Exceptions are dumped and swallowed, so the caller still
        /// receives topForm, and topPanel stays null unless the build had already assigned it.
        /// </summary>
        public static MyFormType buildFromXml(string indent, 
                                              eForms which, 
                                              string xml, 
                                              MyFormType topForm, 
                                              out MyControl_Panel topPanel, 
                                              bool buildXmlOnly = false)
        {
            // The flag is raised before anything is created and lowered on every exit path,
            // including the early return and the catch.
            APP.SkipRefreshOnBuild = true;
            Entity.init_Entity(indent);
            // The prefix is prepended after Entity.init_Entity, so only the trace lines from this
            // point on carry it.
            indent = ("buildFromXml: " + indent);

            topPanel = null;
            try
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1}   name: {2}    builtFromXml Enter =======>", indent, which, Dynamics.NamedPtr(topForm)), MyDebug.kDeepStack);

                // A built form is not rebuilt. Its top panel is fetched from the form instead, and
                // the form is not added to listOfForms a second time.
                if (topForm.isBuiltFromXml)
                {
                    topPanel = topForm.getTopPanel(indent);
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1}   name: {2}    already builtFromXml Leave <========", indent, which, Dynamics.NamedPtr(topForm)));
                    APP.SkipRefreshOnBuild = false;
                    return topForm;
                }

                MyDebug.DoAssert(topForm != null, "must have valid form here");

                // The form's Name comes from getName(which). getInstance uses the same getName
                // value as the prefix when it looks controls up.
                topForm.Name = getName(which);
                topForm.setNamedPtr();

                // The rectangle is always landscape: the larger window dimension becomes the
                // width. For example, MyWidth 768 and MyHeight 1024 give (0,0,1024,768).
                int Height = Math.Min(MyMainWindow.MyWidth, MyMainWindow.MyHeight);
                int Width = Math.Max(MyMainWindow.MyWidth, MyMainWindow.MyHeight);
                topForm.myRect = new MyRectangle((double)0, (double)0, (double)Width, (double)Height);

                // The flag is set before buildLayout runs. If the build throws, later calls still
                // take the early-return path.
                topForm.isBuiltFromXml = true;

                // The form serves as both the target view and the owning form, so the top-level
                // elements are built directly against it.
                buildLayout(indent, which, xml, topForm, topForm, out topPanel);

                // Layout ordering and diagnostics setup run only after the whole control tree
                // exists.
                topForm.FixLayoutOrder(indent);

                topForm.InitDiag(indent);
                // Waiting forms leave the content panel and its border hidden, and every other
                // form type makes both visible.
                if (topForm.theType != eForms.eForm_Waiting)
                {
                    topForm._myContentPnlBrdr.setVisible(indent, true, "");
                    topForm._myContentPnl.setVisible(indent, true, "");
                }

                // Only a first build that completes without an exception reaches this point and
                // registers the form.
                listOfForms.Add(topForm);

                MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1}   name: {2}    builtFromXml Leave <========", indent, which, Dynamics.NamedPtr(topForm)));
            }
            catch (System.Exception ex)
            {
                // The exception is reported and not rethrown, and the flag reset below still runs.
                Global.DumpException(ex);
            }
            APP.SkipRefreshOnBuild = false;
            return topForm;
        }

        /// <summary>
        /// Works out a requested content size and then attaches topPanel to the form. The root
        /// panel built by buildLayout_recur is never attached during the build, so this call is
        /// what puts it on screen.
        /// </summary>
        public static void AddContentToForm(string indent, eForms which, MyFormType topForm, MyControl_Panel topPanel)
        {
            // The default is non-zero. When APP.TopLevel_VS exists, the size is its dimensions
            // minus margins: a 1100×800 view gives 1060×700.
            MySize requestedSizeOfContent = new MySize(1000, 2000);         // set them to something other than 0,0
            if (APP.TopLevel_VS != null)
            {
                requestedSizeOfContent = new MySize(APP.TopLevel_VS.myWidth - 40, APP.TopLevel_VS.myHeight - 100);
            }
            int W = requestedSizeOfContent.Width;
            int H = requestedSizeOfContent.Height;

            bool isLandScape;
            bool isFixed;
            // With a forced layout, the two sides are reassigned by size. Landscape puts the
            // smaller side in W and the larger in H, so 1060×700 becomes 700×1060. Otherwise the
            // larger side goes in W, giving 1060×700.
            if (topForm.HasForcedLayout(out isLandScape, out isFixed))
            {
                int Height1 = Math.Min(W, H);
                int Width1 = Math.Max(W, H);
                if (isLandScape)
                {
                    W = Height1;
                    H = Width1;
                }
                else
                {
                    W = Width1;
                    H = Height1;
                }

                requestedSizeOfContent = new MySize(W, H);
            }
            MyDebug.DPrint_whereFrom(Global.sprintf("{0} add the content to the Form itself: {1}", indent, topForm.NamedPtr));
            addControl(indent, topForm, topPanel);
        }

        /// <summary>
        /// Parses xml into its document element, clears the existing controls from theView, then
        /// builds the tree with top set. topPanel receives the first top-level Panel, or null if
        /// the markup has none.
        /// </summary>
        private static void buildLayout(string indent,
                                        eForms which,
                                        string xml,
                                        object theView,
                                        MyFormType theForm,
                                        out MyControl_Panel topPanel)
        {
            MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1} buildLayout", indent, which));
            XmlElement anXME = TMA_Cloud.CloudML.Get_XmlDocElement(indent, new MyXml(xml));
            clearViewControls(indent, theView);

            MyDebug.DPrint(Global.sprintf("{0} call buildLayout", indent));
            // Passing top as true is what makes the first Panel at this level become the root
            // instead of being attached to theView.
            topPanel = buildLayout_Panel(indent, which, anXME, theView, theForm, true);
        }

        /// <summary>
        /// A direct pass-through to buildLayout_recur with the same arguments.
        /// </summary>
        private static MyControl_Panel buildLayout_Panel(string indent,
                                                         eForms which,
                                                         XmlElement xE,
                                                         object theView,
                                                         MyFormType theForm,
                                                         bool top = false)
        {
            return buildLayout_recur(indent, which, xE, theView, theForm, top);
        }


        /// <summary>
        /// Builds one control for each direct child element of xE whose local name is Ele__class,
        /// selected by its type attribute, and attaches it to theView. Panels recurse into their
        /// own children. Other child nodes are read for attributes and then ignored. Only a
        /// top-level call can return a non-null root panel.
        /// </summary>
        private static MyControl_Panel buildLayout_recur(string indent,
                                                         eForms which,
                                                         XmlElement xE,
                                                         object theView,
                                                         MyFormType theForm,
                                                         bool top = false)
        {
            bool debug_p = false;
            debug_p = false;
            MyControl_Panel rootPanel = null;

            // Every call, nested calls included, sets this flag on entry and clears it on return.
            APP.SkipRefreshOnBuild = true;
            foreach (XmlNode xN in xE.ChildNodes)
            {
                Forms_Attribute attr = Forms_Attribute.GetAttribs(indent, xN);
                if (debug_p) MyDebug.DPrint(Global.sprintf("{0} {1}  {2}  {3}", indent, xN.LocalName, attr.type, attr.name));
                if (xN.LocalName == Ele__class)
                {
                    switch (attr.type)
                    {

                        case Type__Panel:
                            if (debug_p) MyDebug.DPrint(Global.sprintf("{0}    name: '{1}'", indent, attr.name));
                            //
                            // This is a new Panel, so build it here.
                            //
                            MyControl_Panel newPanel = new MyControl_Panel(indent, which, attr, theForm);

                            // Waiting forms always get the global background image in attr.img,
                            // but it is applied to the panel only when not running on Windows.
                            if (theForm.theType == eForms.eForm_Waiting)
                            {
                                attr.img = SysConst.kGlobalBackgroundImage;
                                if (!APP.isWin)
                                    newPanel.setupPnl_img(indent, attr.img, which, attr.name, theForm);
                            }
                            else
                            {
                                // The names mainPnl and msgPnl, including the msgPnl in the
                                // generated markup below, get the global background unless the new
                                // panel's Name is "Form_Register". contentPnl always gets it and
                                // is also flagged isContentPnl. Any other panel gets an image only
                                // when its markup supplies a valid img.
                                if ((attr.name.Equals("mainPnl") || attr.name.Equals("msgPnl")) && !(newPanel.Name.Equals("Form_Register")))
                                {
                                    attr.img = SysConst.kGlobalBackgroundImage;
                                    newPanel.setupPnl_img(indent, attr.img, which, attr.name, theForm);
                                }
                                else if (attr.name.Equals("contentPnl"))
                                {
                                    attr.img = SysConst.kGlobalBackgroundImage;
                                    newPanel.setupPnl_img(indent, attr.img, which, attr.name, theForm);
                                    newPanel.isContentPnl = true;
                                }
                                else if (APP.isValid(attr.img))
                                {
                                    newPanel.setupPnl_img(indent, attr.img, which, attr.name, theForm);
                                }
                            }

                            if (debug_p) MyDebug.DPrint(Global.sprintf("{0}    {1}   {2}", indent, newPanel.NamedPtr, newPanel.myRect.ToString()));
                            // Only the first Panel of a top-level call takes this branch. It
                            // becomes the returned root and is not attached to theView here. Its
                            // generated abstract children are built before its markup children, so
                            // NA_Pnl is its first subview. Any later top-level Panel goes through
                            // addControl like a nested panel.
                            if (top && (rootPanel == null))
                            {
                                if (debug_p) MyDebug.DPrint(Global.sprintf("{0}    add abstract elements: '{1}'", indent, attr.name));
                                //
                                //  Add the Abstract Elements to the main panel of the form, first panel found
                                //
                                rootPanel = newPanel;

                                // For a waiting form the generated markup is just an empty NA_Pnl.
                                // Other forms also get the draggable, diag, help and msg overlay
                                // panels. The msg inner panel holds two standard buttons, an icon
                                // panel, five labels and six custom buttons.
                                string typeStr = "";                                                       // add the abstract elements to the Form
                                typeStr += "   <class  type=\"Panel\" name=\"NA_Pnl\" >";
                                if (theForm.theType != eForms.eForm_Waiting)
                                {
                                    typeStr += "      <class  type=\"Panel\"        name=\"draggablePnl\"                       >";
                                    typeStr += "         <class  type=\"Panel\"     name=\"draggableInnerPnl\"                  >";
                                    typeStr += "            <class  type=\"Label\"  name=\"draggableMsgLbl_1\"                  ></class>";
                                    typeStr += "            <class  type=\"Label\"  name=\"draggableMsgLbl_2\"                  ></class>";
                                    typeStr += "         </class>";
                                    typeStr += "      </class>";

                                    typeStr += "      <class  type=\"Panel\"        name=\"diagPnl\"                            >";
                                    typeStr += "         <class  type=\"Panel\"     name=\"diagInnerPnl\"                       >";
                                    typeStr += "            <class  type=\"Label\"  name=\"diagMsgLbl_1\"                       ></class>";
                                    typeStr += "         </class>";
                                    typeStr += "      </class>";

                                    typeStr += "      <class  type=\"Panel\"           name=\"helpPnl\"                         >";
                                    typeStr += "         <class  type=\"Panel\"        name=\"helpBorderPnl\"                   >";
                                    typeStr += "            <class  type=\"Panel\"     name=\"helpInnerPnl\"                    >";
                                    typeStr += "               <class  type=\"Button\" name=\"helpContentsBut\"                 ></class>";
                                    typeStr += "            </class>";
                                    typeStr += "         </class>";
                                    typeStr += "      </class>";

                                    typeStr += "      <class  type=\"Panel\"           name=\"msgPnl\"                          >";
                                    typeStr += "         <class  type=\"Panel\"        name=\"msgBorderPnl\"                    >";
                                    typeStr += "            <class  type=\"Panel\"     name=\"msgInnerPnl\"                     >";
                                    typeStr += "               <class  type=\"Button\" name=\"msgCancelBut\"                    ></class>";
                                    typeStr += "               <class  type=\"Button\" name=\"msgOKBut\"                        ></class>";
                                    typeStr += "               <class  type=\"Panel\"  name=\"msgIcon\" img=\"img___msgIcon.bmp\" ></class>";
                                    typeStr += "               <class  type=\"Label\"  name=\"msgLbl_1\"                        ></class>";
                                    typeStr += "               <class  type=\"Label\"  name=\"msgLbl_2\"                        ></class>";
                                    typeStr += "               <class  type=\"Label\"  name=\"msgLbl_3\"                        ></class>";
                                    typeStr += "               <class  type=\"Label\"  name=\"msgLbl_4\"                        ></class>";
                                    typeStr += "               <class  type=\"Label\"  name=\"msgLbl_5\"                        ></class>";
                                    typeStr += "               <class  type=\"Button\" name=\"msgCustomBut_0\"                  ></class>";
                                    typeStr += "               <class  type=\"Button\" name=\"msgCustomBut_1\"                  ></class>";
                                    typeStr += "               <class  type=\"Button\" name=\"msgCustomBut_2\"                  ></class>";
                                    typeStr += "               <class  type=\"Button\" name=\"msgCustomBut_3\"                  ></class>";
                                    typeStr += "               <class  type=\"Button\" name=\"msgCustomBut_4\"                  ></class>";
                                    typeStr += "               <class  type=\"Button\" name=\"msgCustomBut_5\"                  ></class>";
                                    typeStr += "            </class>";
                                    typeStr += "         </class>";
                                    typeStr += "      </class>";
                                }
                                typeStr += "   </class>";

                                // The generated markup is parsed and built into the new panel with
                                // top left false, so its nested Panels are attached normally, and
                                // the returned value, always null for such a call, is discarded.
                                XmlElement tmp = TMA_Cloud.CloudML.Get_XmlDocElement(indent, new MyXml(typeStr));
                                buildLayout_recur(indent + "    ", which, (XmlElement)tmp, newPanel, theForm);
                            }
                            else
                            {
                                addControl(indent, theView, newPanel);
                            }

                            // The panel's own children from the markup are built into it in both
                            // cases, after any generated elements.
                            buildLayout_recur(indent + "    ", which, (XmlElement)(xN), newPanel, theForm);

                            // Touch events are set up only after all of the panel's children have
                            // been built and attached.
                            newPanel.setupTouchEvents();
                            break;

                        // The bitmap's image name is blanked before construction, so any img
                        // attribute in the markup is not passed on. theView is cast to
                        // MyControl_Panel, which throws if a bitmap sits directly under a
                        // non-panel view. The bitmap takes its parent's background color.
                        case Type__BitMap:
                        {
                            attr.img = "";
                            MyControl_BitMap newBit = new MyControl_BitMap(indent, which, attr.name, attr.img, theForm, MyControl_BitMap.kAddInstance);
                            if (debug_p) MyDebug.DPrint(Global.sprintf("{0}    {1}   {2}", indent, newBit.NamedPtr, newBit.myRect.ToString()));
                            MyControl_Panel p = (MyControl_Panel)theView;
                            newBit.myBackColor = p.myBackColor;
                            addControl(indent, theView, newBit);
                            break;
                        }

                        case Type__Button:
                            MyControl_Button newButton = new MyControl_Button(indent, which, attr, theForm);
                            if (debug_p) MyDebug.DPrint(Global.sprintf("{0}    {1}   {2}", indent, newButton.NamedPtr, newButton.myRect.ToString()));
                            addControl(indent, theView, newButton);
                            break;

                        case Type__Label:
                            MyControl_Label newLabel = new MyControl_Label(indent, which, attr, theForm);
                            // This label is always traced with a deep stack, whether or not
                            // debug_p is set.
                            if (attr.name == "draggableMsgLbl_1")
                            {
                                MyDebug.DPrint_whereFrom(Global.sprintf("{0}    {1}   {2}", indent, newLabel.NamedPtr, newLabel.myRect.ToString()), MyDebug.kDeepStack);
                            }
                            if (debug_p) MyDebug.DPrint(Global.sprintf("{0}    {1}   {2}", indent, newLabel.NamedPtr, newLabel.myRect.ToString()));
                            addControl(indent, theView, newLabel);
                            break;

                        case Type__TextBox:
                            MyControl_TextBox newTextBox = new MyControl_TextBox(indent, which, attr, theForm);
                            if (debug_p) MyDebug.DPrint(Global.sprintf("{0}:    {1}   {2}", indent, newTextBox.NamedPtr, newTextBox.myRect.ToString()));
                            addControl(indent, theView, newTextBox);
                            break;

                        case Type__Editor:
                            MyControl_TextEditor newEditor = new MyControl_TextEditor(indent, which, attr, theForm);
                            if (debug_p) MyDebug.DPrint(Global.sprintf("{0}:    {1}   {2}", indent, newEditor.NamedPtr, newEditor.myRect.ToString()));
                            addControl(indent, theView, newEditor);
                            break;

                        // The logical list view is not added as a subview. It is stored on the
                        // containing panel, so a second ListView in the same panel replaces the
                        // first. The cast after the assertion throws if the parent is not a panel.
                        case Type__ListView:
                            MyControl_ListView_Logical newListView = new MyControl_ListView_Logical(indent, which, attr, theForm);
                            MyDebug.DoAssert(theView is MyControl_Panel, $"ListView's must have a containe panel both for a display issue on mac and as a placeholder for re-sising (also mac)");
                            ((MyControl_Panel)theView).myLogicalListView = newListView;
                            break;

                        default:
                            // Any type value without a case here trips the assertion and is
                            // skipped.
                            MyDebug.DoAssert(false, Global.sprintf("C. Handle all types of views, missing: {0}      attr.type: {1} ", theView.GetType().ToString(), attr.type));
                            break;
                    }
                }
            }

            if (debug_p) MyDebug.DPrint(Global.sprintf("{0} return: {1} ", indent, rootPanel?.NamedPtr));

            APP.SkipRefreshOnBuild = false;
            // This is null for nested calls and for top-level markup with no Panel.
            return rootPanel;
        }

        /// <summary>
        /// Joins the prefix and name with three underscores: "Form_Waiting" and "iconPanel" give
        /// "Form_Waiting___iconPanel".
        /// </summary>
        public static string makeInstanceName(string prefix, string name)
        {
            return (prefix + "___" + name);
        }

        /// <summary>
        /// The prefix is getName of the form's type, the same value buildFromXml assigns as the
        /// form's Name.
        /// </summary>
        public static object getInstance(string name, MyFormType theForm)
        {
            return getInstance(getName(theForm.theType), name, theForm);
        }

        /// <summary>
        /// Returns null for a null form or an unknown name. A miss is logged with the form, except
        /// for Form_Waiting___iconPanel, and the wanted key is then written to the output log.
        /// </summary>
        public static object getInstance(string prefix, string name, MyFormType theForm)
        {
            if ((object)theForm == null) return null;
            string s = makeInstanceName(prefix, name);
            if (debug_instance_list) MyDebug.DPrint_whereFrom(Global.sprintf("name: '{0}'        form {1} ", s, (theForm != null) ? theForm.Name : "null-form"));
            object res = InstanceName.find(theForm, s);
            if (res == null)
            {
                if (s != "Form_Waiting___iconPanel")
                    MyDebug.DPrint_whereFrom(Global.sprintf("A. Missing instance: {0}    theForm: {1}", s, Dynamics.NamedPtr(theForm)));

                MyDebug.DPrint_Output(Global.sprintf("Want name: {0}", s));
                MyDebug.DPrint_Output(Global.sprintf("Want name: {0}", s));
                MyDebug.DPrint_Output(Global.sprintf("Want name: {0}", s));
                MyDebug.DPrint_Output(Global.sprintf("Want name: {0}", s));
                MyForEach<InstanceName> feins = new MyForEach<InstanceName>(InstanceName.list.ToArray());
                while (feins.inRange)
                {
                    InstanceName item = feins.current;
                    feins.next();
                }
            }
            return (res);
        }

        /// <summary>
        /// Handles a button click in a fixed order: checkbox toggling, screenshot capture for
        /// hamburger buttons, closing menus on the editor form, recording the press time, and
        /// finally dispatching to the delegate or the named event method.
        /// </summary>
        public static void BT_doButton_Clicked(string indent, MyControl_Button but, MyPoint pt)
        {
            MyDebug.DPrint(Global.sprintf("{0}Instance '{1}'        but.Name: {2}", indent, but.NamedPtr, but.Name));

            if ((but.isCheckBox))
            {
                // x becomes local by subtracting the button's x and then each ancestor panel's x
                // along the myPanel chain set by addControl. For example, pt.X 300, a button x of
                // 40 and ancestors at 100 and 20 give 140.
                int x = pt.X - but.myX;
                MyControl_Panel aPnl = but.myPanel;
                while (aPnl != null)
                {
                    x -= aPnl.myX;

                    aPnl = aPnl.myPanel;
                }
                MyPoint pt2 = new MyPoint(x, pt.Y);
                but.toggleCheckState(indent);
            }

            if ((but.myForm != null))
            {
                // A hamburger button on any of the listed forms captures a screenshot before its
                // handler runs, unless APP.isDrd is set.
                if ((but == Form_Signin._this_.get_myHamburgerBut() ||
                     but == Form_Home._this_.get_myHamburgerBut() ||
                     but == Form_Editor._this_.get_myHamburgerBut() ||
                     but == Form_About._this_.get_myHamburgerBut() ||
                     but == Form_Chat._this_.get_myHamburgerBut() ||
                     but == Form_Monitor._this_.get_myHamburgerBut() ||
                     but == Form_Register._this_.get_myHamburgerBut() ||
                     but == Form_Profile._this_.get_myHamburgerBut() ||
                     but == Form_Enter._this_.get_myHamburgerBut() ||
                     but == Form_Picker._this_.get_myHamburgerBut() ||
                     but == Form_Settings._this_.get_myHamburgerBut() ||
                     but == Form_BugReport._this_.get_myHamburgerBut()))
                {
                    if ((!APP.isDrd))
                    {
                        Form_BugReport.CaptureScreenShot(indent);
                    }
                }
            }

            if (((but.myForm != null) && (but.myForm.theType == eForms.eForm_Editor)))
            {
                // On the editor form, any button outside this editing and view set closes all
                // menus, without a refresh, before its own action runs.
                if ((but != Form_Editor._myKeyboardBut) && (but != Form_Editor._myShiftBut) && (but != Form_Editor._myCopyBut) && (but != Form_Editor._myPasteBut) && (but != Form_Editor._mySaveBut) && (but != Form_Editor._myScrollHorzBut) && (but != Form_Editor._myScrollVertBut) && (but != Form_Editor._myUndoBut) && (but != Form_Editor._myRedoBut) && (but != Form_Editor._myZoomInBut) && (but != Form_Editor._myZoomOutBut) && (but != Form_Editor._myZoomResetBut) && (but != Form_Editor._myCopyBut) && (but != Form_Editor._myDelBut) && (but != Form_Editor._myMultiSelBut))
                {
                    APP.AllMenus_Off_noRefresh(indent);    // none of these are slider buttons
                }
            }

            if (!but.isCheckBox)
            {
                // Only non-checkbox buttons record when they were pressed.
                APP.Button_DownAt = MyClk.CurrentRunTime();
            }

            // An onClk delegate takes precedence. Otherwise the event method is found by name,
            // built from the button's form, the button and click kinds, and the button's Name.
            if ((but.onClk != null))
            {
                but.onClk(indent);
            }
            else
            {
                MyEvent.callEventMethod(indent, MyEvent.makeEventName(but.whichEForm, kButton_Name, kClick_Name, but.Name), but, new MyEventArgs(MyEventArgs.eEventType.eButton), but.myForm);
            }
        }

        /// <summary>
        /// A null label is ignored. On the editor form, all menus are closed first. The click is
        /// then dispatched to the event method named from the label's form, the label and click
        /// kinds, and the label's Name.
        /// </summary>
        public static void LB_doLabel_Clicked(string indent, MyControl_Label lbl)
        {
            if ((lbl != null))
            {
                if ((lbl.myForm.theType == eForms.eForm_Editor))
                {
                    APP.AllMenus_Off(indent);
                }
                MyEvent.callEventMethod(indent, MyEvent.makeEventName(lbl.whichEForm, kLabel_Name, kClick_Name, lbl.Name), lbl, new MyEventArgs(MyEventArgs.eEventType.eLabel), lbl.myForm);
            }
        }

        public static void PN_doPanel_Clicked(string indent, MyControl_Panel pnl)
        {
            // A null panel, or one set to ignore touches, only closes menus and raises no event.
            if ((pnl == null) || (pnl.ignoreTouches))
            {
                APP.AllMenus_Off(indent);
                return;
            }

            MyDebug.DPrint(Global.sprintf("{0}Instance '{1}'", indent, pnl.Name));
            if ((pnl.myForm != null))
            {
                APP.AllMenus_Off(indent);
            }

            // Without a form there is nothing to name the event after, so the method logs and
            // returns. Panels that do have a form close menus first and then dispatch the click by
            // name.
            if ((pnl.myForm == null))
            {
                MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}pnl.myForm == null'", indent));
                return;
            }

            MyEvent.callEventMethod(indent, MyEvent.makeEventName(pnl.whichEForm, kPanel_Name, kClick_Name, pnl.Name), pnl, new MyEventArgs(MyEventArgs.eEventType.ePanel), pnl.myForm);
        }
    }
}
