/*
 * Builds a button's tool tip as a vertical stack of at most two stacks, from the contents a state
 * function reports. The constructor puts strs into a general stack. It puts strs_1 to strs_4 into
 * a detail stack, with stack_1 to stack_3 between them in that order. addRows makes one
 * text-and-icon child per row that APP.isValid accepts. A stack left with no children is not
 * added, and an optional colour is set on the children once both stacks are in.
 */
using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App
{
    /// <summary>
    /// The tool tip shown for a button: the general tip rows first, then (as the last child, drawn
    /// smaller) the numbered rows of text and icon stacks from the button's ToolTip_Contents.
    /// </summary>
    public class MyButtonTip : MyStack
    {
        /// <summary>
        /// What a button's state function reports: its tip rows, and whether it is disabled,
        /// disconnected or invisible (with the colour to draw a disabled button in).
        /// </summary>
        public class ToolTip_Contents
        {
            public object control;
            public string[] strs;
            public string[] strs_1, strs_2, strs_3, strs_4;
            public MyStack stack_1, stack_2, stack_3;
            /// <summary>
            /// When non-null, MyButtonTip's constructor sets it as the font colour of the tip's
            /// children; null leaves their colours alone.
            /// </summary>
            public MyColor color;
            public bool disabled;
            public bool disconnected;
            public bool invisible;

            public ToolTip_Contents(string indent, object _control, string[] _strs = null)
            {
                control = _control;
                strs = _strs;
            }

            public ToolTip_Contents(string indent, object _control, string[] _strs,
                                    string[] _strs_1, MyStack _stack_1, string[] _strs_2, MyStack _stack_2,
                                    string[] _strs_3, MyStack _stack_3, string[] _strs_4)
                : this(indent, _control, _strs)
            {
                strs_1 = _strs_1; stack_1 = _stack_1;
                strs_2 = _strs_2; stack_2 = _stack_2;
                strs_3 = _strs_3; stack_3 = _stack_3;
                strs_4 = _strs_4;
            }

            /// <summary>
            /// Null, empty or all-invalid arrays give false; one valid entry anywhere is enough,
            /// e.g. { "", "Save" } gives true.
            /// </summary>
            public static bool hasText(string[] ary)
            {
                if (ary != null)
                {
                    foreach (string s in ary)
                    {
                        if (APP.isValid(s)) return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// True when there is anything to show.
            /// </summary>
            public bool isValid
            {
                get
                {
                    // A non-null stack counts as content even with no children, while a string
                    // array counts only with a valid entry.
                    return hasText(strs) || hasText(strs_1) || hasText(strs_2) || hasText(strs_3) || hasText(strs_4)
                        || stack_1 != null || stack_2 != null || stack_3 != null;
                }
            }

            public string namedPtr
            {
                // strs[0] is appended whenever any entry of strs is valid, e.g. { "Save", "" }
                // gives TT_, the control's pointer name, then _Save.
                get { return "TT_" + Dynamics.NamedPtr(control) + (hasText(strs) ? "_" + strs[0] : ""); }
            }
        }

        public MyButtonTip(string indent, ToolTip_Contents tc)
            : base(indent, "BtnTip", null, true, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top)
        {
            MyStack general = new MyStack(indent, "BtnTip_0", null, true, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top);
            addRows(indent, general, tc.strs);
            MyStack detail = new MyStack(indent, "BtnTip_1", null, true, eStkDir.Vert_TopDown, eHorzAlign.Left, eVertAlign.Top);
            addRows(indent, detail, tc.strs_1);
            detail.myAddChild(indent, tc.stack_1);
            addRows(indent, detail, tc.strs_2);
            detail.myAddChild(indent, tc.stack_2);
            addRows(indent, detail, tc.strs_3);
            detail.myAddChild(indent, tc.stack_3);
            addRows(indent, detail, tc.strs_4);

            // Only stacks with children are added, so Count ends as 0, 1 or 2, and a tip with only
            // detail rows has the detail stack as its sole child.
            if (general.Count > 0) myAddChild(indent, general);
            if (detail.Count > 0) myAddChild(indent, detail);
            if (tc.color != null)
            {
                // Runs after both stacks are added so that they are among the children it colours.
                SetChildren_FontColor(indent, tc.color);
            }
            _myBackgroundColor = SysConst.kDef_Dialog_BackColor;
            DPrint(sprintf("{0}{1}  rows: {2}", indent, tc.namedPtr, Count));
        }

        private static void addRows(string indent, MyStack stk, string[] rows)
        {
            // A null array adds nothing, invalid rows are skipped rather than left as blank lines,
            // and each valid row becomes its own child in array order.
            if (rows == null) return;
            foreach (string row in rows)
            {
                if (APP.isValid(row))
                {
                    stk.myAddChild(indent, MyForms.setTxt_Icons_MyStk(indent, row));
                }
            }
        }
    }
}
