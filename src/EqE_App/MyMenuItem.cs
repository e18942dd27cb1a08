/*
 * Builds menu buttons that form a tree of drop-down dialogs. make creates each item, and its
 * constructor appends the item to its MenuStruct's MenuList and records its up handler in a static
 * table keyed by instance number. CreateDiags_All builds the top dialog and, recursively through
 * CreateSubMenuDiags, one dialog for each item that has a SubStruct. LoadMenuButtons_All then
 * stacks every item vertically and attaches it to its dialog. At run time SubMenuOn hides sibling
 * submenus, attaches its own dialog to the form once and shows it, while SubMenus_Off only hides
 * it. Row sizes everywhere come from the first item of each list, and the static maxNumberMenuRows
 * and headerOffset_Y are shared by all menus.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Xml.Linq;
using DebugStuff;
using MathNet.Numerics.Providers.LinearAlgebra;

namespace EqE_App
{
    /// <summary>
    /// This is a MyControl_Button 
    /// </summary>
    public class MyMenuItem : MyForms.MyControl_Button
    {
        /// <summary>
        /// Pairs a control instance number with the up handler it was built with. Constructing one
        /// registers it in the static bindingList, so no separate add step is needed.
        /// </summary>
        public class MyMenuButtonBindingEntry
        {
            public Func<Object, eKeyBehavior> method;
            public int instance;
            public MyMenuButtonBindingEntry(int _instance, Func<Object, eKeyBehavior> _method)
            {
                instance = _instance;
                method = _method;
                bindingList.Add(this);
            }

            /// <summary>
            /// Declared without override, so it hides Object.ToString and is used only when called
            /// through this type.
            /// </summary>
            public string ToString()
            {
                return Global.sprintf("{0}  {1}", instance, method.ToString());
            }
        };
        /// <summary>
        /// Shared by all menus and only appended to here, so it gains an entry for every item ever
        /// constructed.
        /// </summary>
        public static MyLinkedList<MyMenuButtonBindingEntry> bindingList = new MyLinkedList<MyMenuButtonBindingEntry>("");

        public static void MyLoadBinding(int instance, Func<Object, eKeyBehavior> method)
        {
            new MyMenuButtonBindingEntry(instance, method);
        }

        /// <summary>
        /// Searches bindingList linearly and returns the handler of the first entry whose instance
        /// matches, or null when the number was never registered.
        /// </summary>
        public static Func<Object, eKeyBehavior> getMethod(int instance)
        {
            foreach (MyMenuButtonBindingEntry b in bindingList)
            {
                if (b.instance == instance)
                {
                    return b.method;
                }
            }
            return null;
        }

        bool __Enabled = true;
        public bool isEnabled { get { return __Enabled; } set { __Enabled = value; } }

        bool __Checked = false;
        private MyNode CheckBox_Node;
        /// <summary>
        /// The setter swaps the glyph of CheckBox_Node between the checked and unchecked box. The
        /// node is assigned only when the item is built with isCheckBox, so setting Checked needs
        /// such an item.
        /// </summary>
        public bool Checked 
        { 
            get { return __Checked; } 
            set { if (value)
                    CheckBox_Node.myUChar = Entity.ChkBoxChecked.getUCode();
                else
                    CheckBox_Node.myUChar = Entity.ChkBoxUnChecked.getUCode();
                __Checked = value;
            }
        }


        /// <summary>
        /// Assigned only for items whose up handler is APP.MenuSubMenuHandler.
        /// </summary>
        public Action DynamicMenuInit;
        public MyTouches myMethod;

        public MyMenuItem mmi_parent;
        public APP.MenuStruct mmi_struct;
        /// <summary>
        /// The MenuList the constructor appended this item to, when a MenuStruct was given.
        /// </summary>
        public MyLinkedList<MyMenuItem> listImOn;
        public MyMenuDialog myMenuDiag_Parent;

        /// <summary>
        /// This depicts the MyMenuDialog that this buttons controls when it is in selected mode
        /// </summary>
        public MyMenuDialog mySubMenuDiag;

        /// <summary>
        /// Whether this is null decides if an item has a submenu; the dialog-building, loading,
        /// hiding and dumping methods all skip items where it is null.
        /// </summary>
        public APP.MenuStruct SubStruct;

        /// <summary>
        /// Some of the menu dialogs have a header that belongs at the top of the screen, not in the menu dile
        /// </summary>
        public static int headerOffset_Y = 0;

        public static int test_counter = 3;
        
        /// <summary>
        /// Builds an item whose touches pair the given up handler with Menu_Down, then pins its
        /// fixed size to the rectangle it ended up with. The parent link is set only after
        /// construction, so the constructor never sees it.
        /// </summary>
        public static MyMenuItem make(string indent, APP.MenuStruct mds, MyRectangle sz, ML.EntityPair icon,
            string display, Func<Object, eKeyBehavior> up, MyMenuItem parent = null)
        {
            MyAttrs.attr___my_stretch_h(true, "");  //THIS IS THE REAL IMPORTANT  PART
                                                     // MAKE SURE THIS TEXT BOX IS STRETCHED, UNLIKE DEFAULT SIZING

            MyMenuItem retVal = new MyMenuItem(indent, mds, sz,
                icon, display, new MyTouches(up, Menu_Down));
            retVal.myVS.Set_fixed_Size(indent, new MySize(retVal.myVS.myRect.ToSize()));
            retVal.mmi_parent = parent;
            return retVal;
        }

        public string namedPtr
        {
            get
            {
                // Example: with instance number 7 and Name "Open" this yields the prefix followed
                // by 7__Open.
                return MyForms.kMenuButPrefix + myInstNum.ToString() + "__" + Name;
            }
        }

        /// <summary>
        /// A name that fails APP.isValid becomes empty text, and the icon entity string has the
        /// ampersand replacement token and semicolons removed before the base control is built.
        /// </summary>
        private MyMenuItem(string indent, APP.MenuStruct mds, MyRectangle rect, ML.EntityPair icon, string _name, MyTouches act, bool isCheckBox = false, Action dynamic_menu_init = null) :
            base( indent, MyForms.getTop(indent), new MyForms.Forms_Attribute() { name = _name, 
                text = APP.isValid(_name) ? _name : "",
                icon = icon != null ? icon.getEntity().Replace(TMA_Cloud.CloudML.kAmpsandReplacement, "").Replace(";", "") : ""},
                MyForms.getTopInstance(indent), false)
        {
            this.Name = _name;            
            this.mmi_struct = mds;
            this.myMenuItem = this;
            this.isMenuButton = true;
            this.myRect = new MyRectangle(rect, null);

            this.myMethod = act;
            // Registers the up handler under this control's instance number so getMethod can find
            // it later.
            MyLoadBinding(myInstNum, act.onUp);
            string mt_T = MyAttrs.attr___my_docked_r(true, "");
            MyAttrs.attr___my_stretch_h(true, "");

            MyNode arrow = null;
            MyNode space = null;

            // Submenu items get a right-docked arrow glyph plus a space node; checkbox items get
            // an unchecked box glyph kept in CheckBox_Node; other items get neither and skip the
            // extra layout pass below.
            if (act.onUp == APP.MenuSubMenuHandler)
            {
                this.DynamicMenuInit = dynamic_menu_init;
                arrow = MyNode.FromXml_Node(indent, new MyXml(ML.mo(SysConst.kMenu_SubMenu_Arrow, mt_T)), true, act);
                space = MyNode.FromXml_Node(indent, new MyXml(ML.mo(Entity.Space, mt_T)), true, act); 
            } else if (isCheckBox)
            {
                arrow = MyNode.FromXml_Node(indent, new MyXml(ML.mo(Entity.ChkBoxUnChecked, MyAttrs.attr___my_docked_r(true, ""))), true, act);
                arrow._myFontDef.fontType = eFontType.Default;
                this.CheckBox_Node = arrow;
            }

            this.myVS.clrMatchedSib_Height();  //verified - makes them all the same as first
            myVS.setIsStretched_h();
            if (arrow != null)
            {
                this.myVS.myAddChild(indent, arrow);
                this.myVS.myAddChild(indent, space);
                this.myVS.CalcSizeLayout_NoThreadChk(indent);
            }

            this.myVS.SetChildren_FontSize(indent, SysConst.kDef_MenuButton_FontSize);
            this.myBackColor = SysConst.kDef_MenuButton_BackColor;

            enableButton(indent);

            if (mds != null)
            {
                // Asserts that the item is not already on the list before appending it.
                MyDebug.DoAssert(!mds.MenuList.Contains(this), "Don't put on list twice: " + namedPtr);
                mds.MenuList.Add(this);
                listImOn = mds.MenuList;
            }
        }

        /// <summary>
        /// Only sets isEnabled; no drawing or handler state is changed here.
        /// </summary>
        public void enableButton(string indent)
        {
            this.isEnabled = true;
        }

        public void disableButton(string indent)
        {
            this.isEnabled = false;
        }

        public bool hasSubMenu { get { return this.SubStruct != null; } }

        /// <summary>
        /// Largest row count seen across every top dialog and submenu processed so far. It only
        /// grows, since nothing here resets it.
        /// </summary>
        public static int maxNumberMenuRows = 0;

        /// <summary>
        /// menu.MenuList needs at least one item, because the row size mrbr comes from its first
        /// item. Example: items of 120 by 20, five rows and a border width of 2 give a top dialog
        /// of 124 by 104, placed at y equal to the header panel height.
        /// </summary>
        public static void CreateDiags_All(APP.MenuStruct menu)
        {
            String indent = MyDebug.GetIndent("CreateDiags_All");
            if (menu == null)
            {
                return;
            }
            menu.MenuList_TopDialog = new MyMenuDialog(indent, "top-menu", menu);
            int topDialog_NumRows = 0;
            MySize mrbr = null;
            foreach (MyMenuItem mmi in menu.MenuList)
            {
                if (mrbr == null)
                    mrbr = new MySize(mmi.mySize);
                // Buttons added here are cleared by LoadMenuButtons_All at the end, which adds
                // them again after positioning.
                menu.MenuList_TopDialog.AddMenuButton(indent, mmi);
                // Every submenu dialog must exist before loading, because LoadMenuButtons adds to
                // mySubMenuDiag without a null check.
                mmi.CreateSubMenuDiags(indent);
                topDialog_NumRows++;
            }

            maxNumberMenuRows = Math.Max(maxNumberMenuRows, topDialog_NumRows);
            int rows = menu.MenuList_TopDialog.numChildren();
            // assuming all children same ht...
            MyMenuItem.headerOffset_Y = SysConst.kHeaderPanel_H;
            menu.MenuList_TopDialog.setMyRect(new MyRectangle(0,
                MyMenuItem.headerOffset_Y,
                mrbr.W + MyMenuDialog.kBorderWidth * 2, 
                rows * mrbr.H + MyMenuDialog.kBorderWidth * 2));
            menu.MenuList_TopDialog.myBackColor = SysConst.kDef_MenuButton_BorderColor;

            LoadMenuButtons_All(menu);
        }

        /// <summary>
        /// Builds this item's submenu dialog, records it as the submenu struct's top dialog, and
        /// recurses into each child so every level has a dialog before buttons are loaded. Items
        /// without a SubStruct do nothing.
        /// </summary>
        public void CreateSubMenuDiags(String indent)
        {
            if (this.SubStruct != null)
            {
                this.mySubMenuDiag = new MyMenuDialog(indent, Name + "-sub-menu", this.SubStruct);
                SubStruct.MenuList_TopDialog = this.mySubMenuDiag;
                this.mySubMenuDiag.myBackColor = SysConst.kDef_MenuButton_BorderColor;

                int submenu_NumRows = 0;
                foreach (MyMenuItem mmi in this.SubStruct.MenuList)
                {
                    mmi.CreateSubMenuDiags(indent + "    ");
                    submenu_NumRows++;
                }

                maxNumberMenuRows = Math.Max(maxNumberMenuRows, submenu_NumRows);
            }
        }

        /// <summary>
        /// Works in two passes. The first stacks every item from y = 0 in steps of the first item's
        /// height (heights of 20 give y of 0, 20, 40). The second attaches each item to the top
        /// dialog and loads its submenu. MenuList_TopDialog must already exist, so CreateDiags_All
        /// has to run first.
        /// </summary>
        public static void LoadMenuButtons_All(APP.MenuStruct menu)
        {
            String indent = MyDebug.GetIndent("LoadMenuButtons_All");
            MyLinkedList<MyMenuItem> list = menu.MenuList;
            menu.MenuList_TopDialog.ClearMenuButtons(indent);
            MySize mrbr = null;
            int h_offset_total = 0;
            foreach (MyMenuItem mmi in list)
            {
                if (mrbr == null)
                    mrbr = new MySize(mmi.mySize);
                mmi.myRect = new MyRectangle(0, h_offset_total, mrbr.W, mrbr.H);
                h_offset_total += mrbr.H;
            }
            foreach (MyMenuItem mmi in list)
            {
                menu.MenuList_TopDialog.AddMenuButton(indent, mmi);
                mmi.LoadMenuButtons(indent);
            }
        }

        /// <summary>
        /// Applies the same two-pass stacking to this item's submenu list and recurses with four
        /// more spaces of indent. mySubMenuDiag must have been created by CreateSubMenuDiags.
        /// </summary>
        public void LoadMenuButtons(String indent)
        {
            if (this.SubStruct != null)
            {
                if(this.mySubMenuDiag != null) mySubMenuDiag.ClearMenuButtons(indent);
                MySize mrbr = null;
                int h_offset_total = 0;
                foreach (MyMenuItem mmi in this.SubStruct.MenuList)
                {
                    if (mrbr == null)
                        mrbr = new MySize(mmi.mySize);
                    mmi.myRect = new MyRectangle(0, h_offset_total, mrbr.W, mrbr.H);
                    h_offset_total += mrbr.H;
                }
                foreach (MyMenuItem mmi in this.SubStruct.MenuList)
                {
                    mySubMenuDiag.AddMenuButton(indent, mmi);
                    mmi.LoadMenuButtons(indent + "    ");
                }
            }
        }

        /// <summary>
        /// Creates a blank item with the close-menus handler, the dialog background colour and no
        /// text, covering a 3000 by 3000 area from the given point. Like any item, the constructor
        /// appends it to mmd's MenuList.
        /// </summary>
        private static void makeEmptySpaceButton(string indent, APP.MenuStruct mmd, int _X, int _Y)
        {
            MyMenuItem mmi_CloseMenustEmptySpace = make(indent, mmd, new MyRectangle(), Entity.EmptySpace, "", APP.m_CloseMenus);
            mmi_CloseMenustEmptySpace.myBackColor = SysConst.kDef_Dialog_BackColor;
            mmi_CloseMenustEmptySpace.myBackColor_2 = null;
            mmi_CloseMenustEmptySpace.myText = "";
            mmi_CloseMenustEmptySpace.myRect = new MyRectangle(_X, _Y, 3000, 3000);
        }

        /// <summary>
        /// Hides the submenus of every sibling except this item. Siblings are the current top
        /// menu's MenuList when there is no parent dialog, otherwise the parent dialog's button
        /// stack, which is walked with the list's First/Next cursor.
        /// </summary>
        public void OtherSubMenusOff()
        {
            // CloseAllOtherMenus... n do close

            string myNam = this.Name;
            MyDebug.DPrint(Global.sprintf("{0}  ----------------------- enter ------------------------------ ", myNam));
            MyLinkedList<MyMenuItem> stk = null;
            if (this.myMenuDiag_Parent == null) // then on main menudiag
            {
                MyDebug.DPrint(Global.sprintf("{0}  use MainMenu", myNam));
                stk = APP.CurrentTopMenu(myNam).MenuList;
            }
            else if (this.myMenuDiag_Parent != null)
                stk = this.myMenuDiag_Parent._myStackOfButtons;
            if (stk != null)
            {
                MyMenuItem mmi = stk.First();
                while (mmi != null)
                {
                    if (mmi != this)
                        mmi.SubMenus_Off("OtherSubMenusOff: ");
                    mmi = stk.Next();
                }
            }
        }

        /// <summary>
        /// The submenu's MenuList must not be empty, since the dialog's width and row height come
        /// from its first item.
        /// </summary>
        public void SubMenuOn(string indent, MyPoint topleft_pt)
        {
            OtherSubMenusOff();  // proly already done

            if (this.mySubMenuDiag != null)
            {
                // The onControl flag makes sure the dialog is added to the form only once.
                // SubMenus_Off hides the dialog but leaves it attached, so later calls just resize
                // and show it.
                if (!this.mySubMenuDiag.onControl)
                {
                    mySubMenuDiag.onControl = true;
                    MyForms.addControl(indent, MyForms.getTopInstance(indent), mySubMenuDiag); //put in extra instance...
                }
                // Moves the left edge back by one border width. Example: point (200, 40), border
                // 2, items of 120 by 20 and 4 buttons give a rectangle at (198, 40) of 124 by 84.
                MyPoint newTopLeft_pt = new MyPoint(topleft_pt.X - MyMenuDialog.kBorderWidth,
                    topleft_pt.Y);

                MySize mrbr = new MySize(this.mySubMenuDiag.myMenuStruct.MenuList.First().mySize);
                int w = mrbr.W;
                int h = mrbr.H;
                mySubMenuDiag.isSubPanel = true;
                this.mySubMenuDiag.setMyRect(new MyRectangle(newTopLeft_pt,
                    new MySize(
                        MyMenuDialog.kBorderWidth * 2 + w,
                        MyMenuDialog.kBorderWidth * 2 + h * mySubMenuDiag._myStackOfButtons.Count
                        )));
                this.mySubMenuDiag.setVisible(indent, true);
                this.mySubMenuDiag.bringToFront(indent);

                if (this.myMenuDiag_Parent != null)
                {
                    this.myMenuDiag_Parent.itemHighlighted = this;  // for checkmarks
                }
            }
        }

        /// <summary>
        /// Only hides the dialog and clears its highlighted item. The dialog stays on the form, and
        /// deeper submenus are not touched here.
        /// </summary>
        public void SubMenus_Off(string indent)
        {
            if (this.SubStruct != null)
            {
                if (this.mySubMenuDiag != null)
                {
                    // Set diag invisible
                    this.mySubMenuDiag.setVisible(indent, false);

                    // reset the highlighted item
                    this.mySubMenuDiag.itemHighlighted = null;
                }
            }
        }

        public static void DumpAll_menus(string indent)
        {
            APP.MenuStruct mmd = APP.CurrentTopMenu(indent);
            Dump_menu(indent, mmd);
        }

        /// <summary>
        /// Here's a total dump of the entire menu structure
        /// </summary>
        /// <param name="indent"></param>
        public static void Dump_menu(string indent, APP.MenuStruct menu)
        {
            // MenuList_TopDialog must exist whenever menu is non-null. The closing line prints
            // even when menu is null.
            if (menu != null)
            {
                MyDebug.DPrint(Global.sprintf("{0}APP.CurrentTopMenu  {1}", indent, menu.MenuList_TopDialog.myRect.ToString()));
                foreach (MyMenuItem mmi in menu.MenuList)
                {
                    mmi.Dump(indent);
                }
            }
            MyDebug.DPrint(Global.sprintf("{0}Standard MyBase::DumpAll", indent));
        }

        /// <summary>
        /// Prints the name and rectangle, then the submenu dialog's visibility when one exists,
        /// then recurses into submenu items with four more spaces of indent.
        /// </summary>
        private void Dump(string indent)
        {
            string newInd = indent + this.Name;
            MyDebug.DPrint(Global.sprintf("{0,-54} {1,33}        ", newInd, myRect.ToString()));
            if (this.SubStruct != null)
            {
                if (this.mySubMenuDiag != null)
                {
                    MyDebug.DPrint(Global.sprintf("{0}      visible: {1}        mySubMenuStk {2}", indent,
                        this.mySubMenuDiag.isVisible(), Dynamics.NamedPtr_rect(this.mySubMenuDiag)));
                }
                else
                {
                    MyDebug.DPrint(Global.sprintf("{0} ", indent, this.Name));
                }
                foreach (MyMenuItem mmi in this.SubStruct.MenuList)
                {
                    mmi.Dump(indent + "    ");
                }
            }
        }

        /// <summary>
        /// Down handler that make pairs with every item. It casts the sender to MyBase, so any
        /// other object throws InvalidCastException, calls Get_myMenuItem(false) and discards the
        /// result, and always returns DoNothing.
        /// </summary>
        public static eKeyBehavior Menu_Down(Object o)
        {
            String indent = MyDebug.GetIndent("Menu_Down");
            MyBase mb = (MyBase)o;
            mb.Get_myMenuItem(false);


            return eKeyBehavior.DoNothing;
        }


        /// <summary>
        /// Declared without override, so it hides Object.ToString and applies only through a
        /// MyMenuItem reference.
        /// </summary>
        public string ToString() { return this.NamedPtr; }

    }
}
