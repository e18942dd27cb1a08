using DebugStuff;

using static DebugStuff.Global;

namespace EqE_App
{
    /// <summary>
    /// The panel that shows one level of a menu: its MyMenuItem buttons in a column inside a
    /// border. Which item is highlighted (for the arrow keys and for the open submenu) is kept
    /// per dialog; the deepest visible dialog is the one the keys act on.
    /// </summary>
    public class MyMenuDialog : MyForms.MyControl_Panel
    {
        public const int kBorderWidth = 2;
        public const string kMenuDiagName = "MenuDiag_";

        public APP.MenuStruct myMenuStruct;
        public MyLinkedList<MyMenuItem> _myStackOfButtons = new MyLinkedList<MyMenuItem>("");
        public MyMenuItem itemHighlighted;
        /// <summary>
        /// Set once the dialog has been added to a form's controls.
        /// </summary>
        public bool onControl;
        public bool isSubPanel;

        public MyMenuDialog(string indent, string name, APP.MenuStruct menu) : base(indent)
        {
            Name = kMenuDiagName + name;
            myMenuStruct = menu;
            setVisible(indent, false);
        }

        public void setMyRect(MyRectangle rect)
        {
            myRect = rect;
        }

        /// <summary>
        /// The button goes inside the border, at its own place in the column.
        /// </summary>
        public void AddMenuButton(string indent, MyMenuItem mmi)
        {
            if (mmi == null) return;
            if (!_myStackOfButtons.Contains(mmi))
            {
                _myStackOfButtons.Add(mmi);
            }
            mmi.myMenuDiag_Parent = this;
            MyRectangle r = mmi.myRect;
            mmi.myRect = new MyRectangle(r.X + kBorderWidth, r.Y + kBorderWidth, r.W, r.H);
            if (mmi.Superview != this)
            {
                mmi.RemoveFromSuperview();
                AddSubview(mmi);
            }
        }

        public void ClearMenuButtons(string indent)
        {
            foreach (MyMenuItem mmi in _myStackOfButtons.ToArray())
            {
                if (mmi.Superview == this)
                {
                    mmi.RemoveFromSuperview();
                }
            }
            _myStackOfButtons.Clear(indent);
            itemHighlighted = null;
        }

        public static bool isHighlightedItem(MyMenuItem mni)
        {
            return mni != null && mni.myMenuDiag_Parent != null && mni.myMenuDiag_Parent.itemHighlighted == mni;
        }

        /// <summary>
        /// Follows the highlighted items down through the open submenus; returns the highlighted
        /// item of the deepest visible dialog (null if none there) and that dialog.
        /// </summary>
        public static MyMenuItem getDeepestItem(string indent, APP.MenuStruct menu, out MyMenuDialog deepest)
        {
            deepest = menu?.MenuList_TopDialog;
            while (deepest != null)
            {
                MyMenuItem item = deepest.itemHighlighted;
                if (item != null && item.mySubMenuDiag != null && item.mySubMenuDiag.isVisible())
                {
                    deepest = item.mySubMenuDiag;
                }
                else
                {
                    break;
                }
            }
            return deepest?.itemHighlighted;
        }

        public static void getNext_MMI_Down(string indent, APP.MenuStruct menu) { stepHighlight(indent, menu, 1); }
        public static void getNext_MMI_Up(string indent, APP.MenuStruct menu) { stepHighlight(indent, menu, -1); }

        /// <summary>
        /// Moves the highlight of the deepest dialog to the next enabled item (wrapping round);
        /// with nothing highlighted it starts at the first (down) or last (up) item.
        /// </summary>
        private static void stepHighlight(string indent, APP.MenuStruct menu, int step)
        {
            MyMenuItem cur = getDeepestItem(indent, menu, out MyMenuDialog diag);
            if (diag == null) return;
            MyMenuItem[] items = diag._myStackOfButtons.ToArray();
            int n = items.Length;
            if (n == 0) return;
            int idx = System.Array.IndexOf(items, cur);
            if (idx < 0) idx = (step > 0) ? -1 : n;
            for (int i = 0; i < n; i++)
            {
                idx = (idx + step + n) % n;
                if (items[idx].isEnabled && APP.isValid(items[idx].Name)) break;
            }
            diag.itemHighlighted = items[idx];
            MyDebug.DPrint(sprintf("{0}{1}  highlight: {2}", indent, diag.NamedPtr, items[idx].Name));
            diag.refreshMe_BM(indent);
        }

        /// <summary>
        /// Closes the deepest open submenu; the item that opened it stays highlighted.
        /// </summary>
        public static void turnOffDeepest(string indent, APP.MenuStruct menu)
        {
            getDeepestItem(indent, menu, out MyMenuDialog diag);
            if (diag == null || diag == menu.MenuList_TopDialog) return;
            diag.itemHighlighted = null;
            diag.setVisible(indent, false);
        }
    }
}
