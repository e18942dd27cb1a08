/*
 * Builds and lays out an on-screen keyboard as a vertical stack of row views, each holding key
 * views, docked to the bottom of its parent. Static helpers create keys from characters, entity
 * pairs or XML, and append or insert them into a chosen row, so AddRow must have created that row
 * first. KB_SetFixedSizesAll measures one row's total key multiples and derives one key size that
 * is applied to every row and key. Init_Qwerty_all and the init_* builders register keyboards in
 * List_Kybrds and store each one's list position in a MyKey index field. ToggleKeyboard and
 * KeyboardOn use those indices through APP to show or hide a keyboard.
 */
using System;
using static DebugStuff.Global;
namespace EqE_App
{
    public partial class MyKeyboard : MyView_Stk
    {
        public bool first_time;
        public bool SetupDone;
        public int myWhich;
        public bool matchRowHeights;
        public bool isFlipped;
        /// <summary>
        /// Each direct child of the keyboard is one row, so the child count is the row count.
        /// </summary>
        public int numRows { get { return Count; } }
        /// <summary>
        /// Sizes every row and key so that the row at use_row spans panel_w. The keyboard's old
        /// fixed size is cleared before the new fixed width is set, so earlier limits do not
        /// constrain the result.
        /// </summary>
        public void KB_SetFixedSizesAll(string indent, int panel_w, int use_row = 0)
        {
            bool doDebug = APP.Debug_Keyboards;
            Clr_fixed_Size(indent);
            Set_fixed_Width(indent, panel_w);
            if (doDebug)
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Get the number of keys wide for a row: ", indent));

            // *** Get the number of keys wide for a row..."num_keys
            var currentRow = ChildAt(use_row);
            // Sum of the key multiples in the measured row, in standard-key units. A float holds
            // fractional keys such as a one-and-a-half-width key.
            float num_keys = 0;
            int index_0 = 0;
            foreach (MyKey key in currentRow.ChildListToArray())
            {
                // This overload reports the key's multiple through the out value and advances
                // index_0. The other overload, used below, turns a base key size into a pixel
                // width.
                float key_size_from_Multiple; key.getSizeFromMultiple(indent, out key_size_from_Multiple, ref index_0);
                num_keys += key_size_from_Multiple;
            }
            // *** Get the number of keys wide for a row..."num_keys

            // *** Divide the width of the keyboard by that number to arrive at the calculated Key Width...use_key_size
            int use_key_size = (int)(panel_w / (num_keys));
            use_key_size -= SysConst.kDefLayout_Key_Margin_X;
            if (doDebug)
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} use_key_size: {1} from num_keys: {2} / {3}", indent, use_key_size, panel_w, num_keys));
            // *** Divide the width of the keyboard by that number to arrive at the calculated Key Width...use_key_size

            //Key size can't be more wide than a "standard" key size, e.g. a row with only two keys left to right, wouldn't be "wider than an average key
            // unless we make it that way. Reasonable (for now)
            use_key_size = Math.Min(use_key_size, SysConst.kDefLayout_Key_Width);
            if (doDebug)
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} use_key_size: {1}    SysConst.kDefLayout_Key_Width: {2}", indent, use_key_size, SysConst.kDefLayout_Key_Width));

            // Row width counts each key plus num_keys + 2 margins, one margin for each gap and
            // extra margins at the edges. Example: 10 keys of 90 with margin 4 give 900 + 12 * 4 =
            // 948.
            int totalWidth_syms_in_row = (int)((num_keys * use_key_size) + (num_keys + 2) * SysConst.kDefLayout_Key_Margin_X);
            // *** THis is col 0 in the map.. calc width of syms INCLUDING margins, between every symbol, around the edges etc.

            foreach (MyKeyboard.MyKeyboardRow row in ChildListToArray())
            {
                if (doDebug)
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} set row width:  {1}      size: {2}   margins: {3}", indent, row.namedPtr, totalWidth_syms_in_row, row.myMargins.ToString()));
                // *** This is col 2 in the map.. set the tatal size of the row, from step 1, including the margins on the row width, adjusted by the margins, top and bottom on the row height
                int use_key_size_2 = use_key_size;
                // Row height is the key size plus the row's vertical margin above and below.
                // Because keys are square, the key size serves as both width and height.
                row.Set_fixed_Size(indent, new MySize(totalWidth_syms_in_row, use_key_size_2 + (row.myMargins.H * 2)));
                // *** This is col 2 in the map.. set the tatal size of the row, from step 1, including the margins on the row width, adjusted by the margins, top and bottom on the row height

                string oldIndent = indent;
                // Indent grows only for the nested debug output of this row's keys. It is restored
                // after the row so the next row prints at the same level.
                indent += "   ";

                foreach (MyKey key in row.ChildListToArray())
                {
                    // Fixed, temporary and minimum sizes are cleared before new ones are applied,
                    // so values from an earlier layout pass cannot hold a key at its old size.
                    key.Clr_fixed_Size(indent);
                    key.Set_fixed_Size_Temp(indent, null);
                    key.ClearFixedMinSize(indent);

                    // *** This is col 3 in the map.. set the size of each key, from step 1, including margins etc,...adjusted by the keys "multiple 
                    int size__W = key.getSizeFromMultiple(indent, use_key_size);
                    if (doDebug)
                        DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} set key width:  {1}      size: {2}:{3} ", indent, key.namedPtr, size__W, use_key_size));
                    // The key's size is set directly from its multiple. Its fixed size is then
                    // reset with null rather than pinned to that value.
                    key.Set_mySize(indent, new MySize(size__W, use_key_size));
                    key.Set_fixed_Size(indent, (MySize)null);
                    // *** This is col 3 in the map.. set the size of each key, from step 1, including margins etc,...adjusted by the keys "multiple"
                }
                indent = oldIndent;
            }
        }
        public static MyRectangle OnesEqSize;
        public static MyArrayList<MyKey> Periodic_Keys;
        /// <summary>
        /// When editor is true, the call is handed to the form's keyboard-menu button and nothing
        /// else happens. Otherwise the call toggles: any current keyboard index turns the keyboard
        /// off, and -1 turns on the qwerty_TB keyboard.
        /// </summary>
        public static void ToggleKeyboard(string indent, bool editor = false)
        {
            if (editor)
            {
                MyForms.MyFormType.doMenuKeyboardBut(indent); return;
            }

            if (CurKybrd_Index != -1)
            {
                APP.Keyboard_Off(indent);
                return;
            }
            // No keyboard is opened while the Picker or Home form is on top.
            if (MyForms.getTop(indent) == MyForms.eForms.eForm_Picker || MyForms.getTop(indent) == MyForms.eForms.eForm_Home) return;
            APP.Keyboard_On(MyKey.KybrdIdx_qwerty_TB);
        }
        public static bool AutoOpenKeyboard()
        {
            // This condition must stay the same as the one in Keyboard_AutoOn, so that reporting
            // auto-open matches actually opening the keyboard.
            return (((APP.isDrd && !APP.isCrm) || APP.isIOS) ? true : false);
        }
        public static void Keyboard_AutoOn(string indent)
        {
            if (APP.isIOS || (APP.isDrd && !APP.isCrm))
            {
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Turn on Keyboard automatically: ", indent));
                KeyboardOn(indent);
            }
        }
        /// <summary>
        /// Same guard as in ToggleKeyboard, but this method only turns the keyboard on and never
        /// toggles it off.
        /// </summary>
        public static void KeyboardOn(string indent)
        {
            if (MyForms.getTop(indent) == MyForms.eForms.eForm_Picker || MyForms.getTop(indent) == MyForms.eForms.eForm_Home) return;
            APP.Keyboard_On(MyKey.KybrdIdx_qwerty_TB);
        }
        /// <summary>
        /// -1 means no keyboard is current. ToggleKeyboard relies on this value to decide between
        /// off and on.
        /// </summary>
        public static int CurKybrd_Index
        {
            get { return __CurKybrd_Index; }
            set { __CurKybrd_Index = value; }
        }
        private static perElement current_PE;

        /// <summary>
        /// Sets the background colour and creates the first row. It returns that row's index, which
        /// is 0 on a new keyboard, for use with AddToRow.
        /// </summary>
        public int Init_Keyboard(string indent, int rowH = -1)
        {
            _myBackgroundColor = MyColors.Blue;
            return AddRow(indent, rowH);
        }

        /// <summary>
        /// The setter logs each assignment when keyboard debugging is on. Otherwise it is a plain
        /// backing-field property.
        /// </summary>
        public MyKey lastKey
        {
            set
            {
                if (APP.Debug_Keyboards) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("setting: {0}", value));
                _lastKey = value;
            }
            get { return (_lastKey); }
        }
        private MyKey _lastKey;

        public int alignColumns;
        /// <summary>
        /// The default of -1 means every row. The count is stored in alignColumns, and both the
        /// keyboard and the first rows rows are left-aligned.
        /// </summary>
        public void setAlignColumns(int rows = -1)
        {
            if (rows == -1) rows = Count;
            alignColumns = rows;
            myHorzAlign = eHorzAlign.Left;
            for (int i = 0; i < rows; i++)
            {
                ChildAt(i).myHorzAlign = eHorzAlign.Left;
            }
        }
        /// <summary>
        /// Each row narrower than the keyboard is centred on its own. Rows as wide as or wider than
        /// the keyboard keep their current X, so their left edges can differ.
        /// </summary>
        public void centerKeyboardRows(string indent)
        {
            if (HasChildren())
            {
                foreach (MyBase child in get_MyChildrenList().ToArray())
                {
                    if (myW > child.myW)
                    {
                        int offset_x = ((myW - child.myW) / 2);
                        child.myLoc_X = offset_x;
                    }
                }
            }
        }
        /// <summary>
        /// The default height fits three rows of key-plus-margin with one extra margin. Rows stack
        /// top-down and are centred horizontally.
        /// </summary>
        public MyKeyboard(string indent, string text, bool addToList = true) :
            base("Kybrd__", text,
                    new MyRectangle((float)SysConst.kDefLayout_KeyboardSize.Width,
                            (float)((SysConst.kDefLayout_Key_Width + SysConst.kDefLayout_Key_Margin_Y) * 3 + SysConst.kDefLayout_Key_Margin_Y
                        )), true,
                eStkDir.Vert_TopDown,
                eHorzAlign.Center, eVertAlign.Top)

        {
            try
            {
                myType.SetBit(bClassType.myKeyboard);
                myMargins = new MySize(0, 1);
                myInnerMargins = new MySize(1, 1);
                setDocked_Bottom();

                // Min size for a keyboard?
                MySize use_minSize = new MySize(SysConst.kDefLayout_KeyboardMinSize);
                setMySize_MinChk(indent, use_minSize);
                Set_fixed_MinSize(indent, use_minSize);

                // The fixed width is taken from MaxKB_Width when the keyboard is built, so it
                // reflects whichever form layout exists at that moment.
                Set_fixed_Width(indent, MaxKB_Width);

                _myBackgroundColor = SysConst.kDef_KeyBoard_BackColor;
                _myBorderColor = SysConst.kDef_KeyBoard_BackColor;
                _myBorderLineWidth = SysConst.kDef_Dialog_LineWidth;
            }
            catch (Exception x)
            { DebugStuff.Global.DumpException(x); }
        }
        /// <summary>
        /// Sums row heights with the inner margin between rows, skipping it before the first row,
        /// then adds the outer margin top and bottom. Example: three rows of 50, an inner margin of
        /// 1 and an outer margin of 1 give 50 + 51 + 51 + 2 = 154.
        /// </summary>
        public int getRowHeights(string indent)
        {
            int ret = 0;
            int InnerMarginY = 0;
            foreach (MyKeyboard.MyKeyboardRow row in this.ChildListToArray())
            {
                ret += row.myH + InnerMarginY;
                InnerMarginY = this.myInnerMargins.Height;
            }
            ret += this.myMargins.Height * 2;
            return ret;
        }
        /// <summary>
        /// The returned index is the row count before adding, which is the new row's position. By
        /// default a row is one key width plus the vertical margin tall, and that size is also set
        /// as its fixed minimum.
        /// </summary>
        public int AddRow(string indent, int rowH = -1)
        {
            int get_index = Count;
            MyRectangle sz;
            if (rowH == -1) sz = new MyRectangle((float)MySettings.KeyboardSize.Width, (float)(SysConst.kDefLayout_Key_Width + SysConst.kDefLayout_Key_Margin_Y));
            else sz = new MyRectangle((float)MySettings.KeyboardSize.Width, (float)rowH);
            MyKeyboard.MyKeyboardRow row = new MyKeyboard.MyKeyboardRow(indent, get_index, sz);
            row.myType.SetBit(bClassType.myKbRow);
            row.myMargins = new MySize(SysConst.kDefLayout_Key_Margin_X, SysConst.kDefLayout_Key_Margin_Y);
            row.Set_fixed_MinSize(indent, sz.ToSize());
            row._myBackgroundColor = SysConst.kDef_KeyBoardRow_BackColor;
            myAddChild(indent, row);
            return get_index;
        }
        /// <summary>
        /// Walks the rows counting positions and adds the key only to the one whose position equals
        /// row. If row is out of range, the key is not added. Exceptions are caught and logged.
        /// </summary>
        public void AddToRow(string indent, int row, MyBase key)
        {
            try
            {
                int rowIndex = 0;
                foreach (MyBase child in ChildListToArray())
                {
                    if (rowIndex++ == row)
                        child.myAddChild(indent, key);
                }
                if (APP.Debug_Keyboards)
                    DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0} AddToRow() {1}", indent, key.namedPtr));
                if (APP.Debug_Keyboards)
                    key.DumpAll(indent + " " + row.ToString() + "  " + key.namedPtr, 0, true);
            }
            catch (Exception x)
            { DebugStuff.Global.DumpException(x); }
        }
        /// <summary>
        /// An out-of-range row is ignored. Otherwise the key goes into that row at position col,
        /// which defaults to the front.
        /// </summary>
        public void InsertToRow(string indent, int row, MyBase key, int col = 0)
        {
            try
            {
                if (row >= Count) return;
                ChildAt(row).myAddChild(indent, key, true, col);
            }
            catch (Exception x)
            {
                DebugStuff.Global.DumpException_no_Assert(x, "");
            }
        }
        /// <summary>
        /// Compares key with every key in every row using isEqualTo. Once a match is found, later
        /// rows are skipped, but the rest of the current row is still compared.
        /// </summary>
        public bool Contains(string indent, MyKey key)
        {
            bool found = false;
            foreach (MyBase row in ChildListToArray())
            {
                if (!found)
                {
                    foreach (MyBase child in row.ChildListToArray())
                    {
                        if (child.isEqualTo(indent, key))
                        {
                            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Found: {1}", indent, Dynamics.NamedPtr((object)child)));
                            found = true;
                        }
                    }
                }
            }
            return found;
        }
        /// <summary>
        /// Both row and col are bounds-checked against the counts, so an out-of-range cell changes
        /// nothing. The second background colour is cleared along with setting the first.
        /// </summary>
        public void setKeyBackColor(string indent, int row, int col, MyColor color)
        {
            if (row < Count)
            {
                MyStack rowStack = (MyStack)ChildAt(row);
                if (col < rowStack.Count)
                {
                    rowStack.ChildAt(col)._myBackgroundColor = color;
                    rowStack.ChildAt(col)._myBackgroundColor_2 = null;
                }
            }
        }

        /// <summary>
        /// A square base key, key width by key width, with the standard corner radius. Each getter
        /// returns a new rectangle, so callers can change one without affecting another.
        /// </summary>
        public static MyRectangle kSz
        {
            get { return (new MyRectangle(
                0, 0,
                0 + SysConst.kDefLayout_Key_Width,
                    SysConst.kDefLayout_Key_Width, SysConst.kDefLayout_Key_Radius, 0)); }
        }
        /// <summary>
        /// A quarter-width key with no added margin, because it spans no gap between keys.
        /// </summary>
        public static MyRectangle kSzp25
        {
            get
            {
                return (new MyRectangle(
                    0, 0,
                    0 + (int)(kSz.Width * .25f),
                        kSz.Height, SysConst.kDefLayout_Key_Radius, 0));
            }
        }
        /// <summary>
        /// Fractional widths add one horizontal margin and truncate the scaled width to an int.
        /// Example: a width of 90 gives 4 + 103 = 107 with a margin of 4.
        /// </summary>
        public static MyRectangle kSz1p15
        {
            get
            {
                return (new MyRectangle(
                    0, 0,
                    SysConst.kDefLayout_Key_Margin_X + (int)(kSz.Width * (float)1.15),
                        kSz.Height, SysConst.kDefLayout_Key_Radius, 0));
            }
        }

        public static MyRectangle kSz1p5
        {
            get
            {
                return (new MyRectangle(
                    0, 0,
                    SysConst.kDefLayout_Key_Margin_X + (int)(kSz.Width * (float)1.5),
                        kSz.Height, SysConst.kDefLayout_Key_Radius, 0));
            }
        }
        public static MyRectangle kSz1p25
        {
            get
            {
                return (new MyRectangle(
                    0, 0,
                    SysConst.kDefLayout_Key_Margin_X + (int)(kSz.Width * (float)1.25),
                        kSz.Height, SysConst.kDefLayout_Key_Radius, 0));
            }
        }
        public static MyRectangle kSz1p75
        {
            get
            {
                return (new MyRectangle(
                    0, 0,
                    SysConst.kDefLayout_Key_Margin_X + (int)(kSz.Width * (float)1.75),
                        kSz.Height, SysConst.kDefLayout_Key_Radius, 0));
            }
        }

        /// <summary>
        /// Multi-key sizes add one margin for each gap they span, so kSz2 adds one, kSz3 two, kSz4
        /// three and kSz10 nine. A wide key then lines up with the same number of single keys in
        /// another row.
        /// </summary>
        public static MyRectangle kSz2
        {
            get
            {
                return (new MyRectangle(
                    0, 0,
                    SysConst.kDefLayout_Key_Margin_X + (kSz.Width * 2),
                        kSz.Height, SysConst.kDefLayout_Key_Radius, 0));
            }
        }
        public static MyRectangle kSz3
        {
            get
            {
                return (new MyRectangle(
                    0, 0,
                    (SysConst.kDefLayout_Key_Margin_X * 2) + kSz.Width * 3,
                        kSz.Height, SysConst.kDefLayout_Key_Radius, 0));
            }
        }
        public static MyRectangle kSz4
        {
            get
            {
                return (new MyRectangle(
                    0, 0,
                    (SysConst.kDefLayout_Key_Margin_X * 3) + kSz.Width * 4,
                        kSz.Height, SysConst.kDefLayout_Key_Radius, 0));
            }
        }
        public static MyRectangle kSz10
        {
            get
            {
                return new MyRectangle(0, 0,
                    (SysConst.kDefLayout_Key_Margin_X * 9) + kSz.Width * 10,
                    kSz.Height, SysConst.kDefLayout_Key_Radius, 0);
            }
        }
        /// <summary>
        /// General form of the multi-key sizes: x widths of sz plus x - 1 margins. Example: Sz(kSz,
        /// 3) has the same width as kSz3.
        /// </summary>
        public static MyRectangle Sz(MyRectangle sz, int x)
        {
            return new MyRectangle(0, 0, (SysConst.kDefLayout_Key_Margin_X * (x - 1)) + sz.Width * x, sz.Height, SysConst.kDefLayout_Key_Radius, 0);
        }
        /// <summary>
        /// A square key sized by the periodic-table key width, with no corner radius passed.
        /// </summary>
        public static MyRectangle periodicKeySz
        {
            get
            {
                int temp_x = 0 + SysConst.kPeriodicTableKey_W;
                return (new MyRectangle(0d, 0d, temp_x, temp_x));
            }
        }

        /// <summary>
        /// Wraps the entity in an "mo" XML element and adds it with the duplicate check skipped, so
        /// the same key can appear more than once.
        /// </summary>
        public static MyKey AddKeys_FromEntity(string indent, int row, ML.EntityPair entity, MyRectangle kSz, MyKeyboard kbrd, MyTouches act, MyKeyboard.eDocked docked = MyKeyboard.eDocked.none)
        {
            MyXml xml = new MyXml(entity.getEntity(), "mo");
            return AddKeyToKeyboard(indent, row, xml, kSz, kbrd, act, true, docked);
        }
        public static string getStringXmlForEntity(ML.EntityPair entity, string scale_attr = "")
        {
            return ML.mo(entity.getEntity(), scale_attr);
        }
        public static MyXml getXmlForEntity(ML.EntityPair entity, string scale_attr = "")
        {
            MyXml xml = new MyXml(getStringXmlForEntity(entity, scale_attr));
            return xml;
        }
        /// <summary>
        /// One key is added per character, in string order. Each character goes through up to three
        /// lookups in turn: entity pair by code, then MyNode.getUCode, then a plain element chosen
        /// by ML.GetMLElementFor. The ucode string is used only in debug output.
        /// </summary>
        public static void AddKeys_FromChars(string indent, int row, string row_str, MyRectangle kSz, MyKeyboard kbrd, MyTouches act, MyKeyboard.eDocked docked = MyKeyboard.eDocked.none)
        {
            string str = row_str;
            for (int i = 0; i < str.Length; i++)
            {
                char key = str[i];
                string ucode = DebugStuff.Global.getUcode_str(key.ToString());
                ML.EntityPair uString;
                uString = ML.getEntityPair_UCode(Convert.ToString(key));

                if (uString != null)
                {
                    AddKeys_FromEntity(indent, row, uString, kSz, kbrd, act, docked);
                }
                else
                {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}call getUCode: '{1}'", indent, ucode));
                    ML.EntityPair entity_pair; bool success;
                    MyNode.getUCode("@@" + key + ";", out entity_pair, out success);
                    if (entity_pair != null)
                    {
                        AddKeys_FromEntity(indent, row, entity_pair, kSz, kbrd, act, docked);
                    }
                    else
                    {
                        MyXml xml = new MyXml(key.ToString(), ML.GetMLElementFor(key));
                        DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}call AddKeyToKeyboard: '{1}'", indent, ucode));
                        AddKeyToKeyboard(indent, row, xml, kSz, kbrd, act, true, docked);
                    }
                }
            }
        }

        /// <summary>
        /// Docking is applied before the key is added to the row. When skipDuplicateCheck is false
        /// and an equal key already exists anywhere on the keyboard, nothing is added and null is
        /// returned, so callers passing false must handle null.
        /// </summary>
        public static MyKey AddKeyToKeyboard(string indent, int row, MyXml xml, MyRectangle sz,
                        MyKeyboard kybrd, MyTouches act, bool skipDuplicateCheck = true,
                        MyKeyboard.eDocked docked = MyKeyboard.eDocked.none)
        {
            MyKey key = new MyKey(indent, xml, sz, act);
            if (key != null)
            {
                if (docked == MyKeyboard.eDocked.kDockedRight)
                    key.setDocked_Right();

                if (docked == MyKeyboard.eDocked.kDockedLeft)
                    key.setDocked_Left();


                if (skipDuplicateCheck)
                    kybrd.AddToRow(indent, row, key);
                else
                {
                    string NewIndent = indent + "-------   ";
                    if (!kybrd.Contains(NewIndent, key))
                    {
                        kybrd.AddToRow(indent, row, key);
                    }
                    else key = null;
                }
            }
            return key;
        }

        /// <summary>
        /// A fontSize of 0 selects the conversion default. The size is applied to the key's
        /// children before it is added.
        /// </summary>
        public static MyKey AddKeyToKeyboard_Conversion(string indent, int row, MyXml xml, MyRectangle sz, MyKeyboard kybrd, MyTouches act, int fontSize = 0)
        {
            if (fontSize == 0)
                fontSize = SysConst.kConversion_FontSize;
            MyKey key = new MyKey(indent, xml, sz, act);
            key.SetChildren_FontSize(indent, fontSize);
            kybrd.AddToRow(indent, row, key);

            return key;
        }
        /// <summary>
        /// Same as the conversion variant, except that a fontSize of 0 selects the general key font
        /// size.
        /// </summary>
        public static MyKey AddKeyToKeyboard_XML(string indent, int row, MyXml xml, MyRectangle sz, MyKeyboard kybrd, MyTouches act, int fontSize = 0)
        {
            if (fontSize == 0)
                fontSize = SysConst.kDef_Key_FontSize;
            MyKey key = new MyKey(indent, xml, sz, act);
            key.SetChildren_FontSize(indent, fontSize);
            kybrd.AddToRow(indent, row, key);

            return key;
        }
        /// <summary>
        /// Inserts at column 0 of the row, ahead of existing keys, and sets no font size.
        /// </summary>
        public static MyKey InsertKeyToKeyboard_XML(string indent, int row, MyXml xml, MyRectangle sz, MyKeyboard kybrd, MyTouches act)
        {
            MyKey key = new MyKey(indent, xml, sz, act);
            kybrd.InsertToRow(indent, row, key);

            return key;
        }

        /// <summary>
        /// Needs the predictive keyboard's index to be registered in List_Kybrds first.
        /// </summary>
        public static void RefreshPred(string indent)
        {
            APP.RefreshMe(indent, List_Kybrds[MyKey.KybrdIdx_Predictive]);
        }
        /// <summary>
        /// Finds the widest row and gives every row the same X offset, so all rows share a left
        /// edge. Example: a keyboard width of 1000 and a widest row of 948 give an offset of 26. A
        /// negative offset is clamped to 0.
        /// </summary>
        public void centerRows(string indent)
        {
            try
            {
                int keyRowLength = 0;
                for (int i = 0; i < Count; i++)
                {
                    if (keyRowLength < ChildAt(i).myWidth)
                    {
                        keyRowLength = ChildAt(i).myWidth;
                    }
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}this.ChildAt(i): {1}   width: {2}    keyRowLength: {3}", indent, ChildAt(i).namedPtr, ChildAt(i).myWidth, keyRowLength));
                }
                int offset_x = (myWidth - (keyRowLength)) / 2;
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}   this.myWidth: {2}   offset_x: {3}   keyRowLength: {4}", indent, namedPtr, myWidth, offset_x, keyRowLength));
                offset_x = Math.Max(0, offset_x);
                for (int i = 0; i < Count; i++)
                {
                    ChildAt(i).myLoc_X = offset_x;
                }
            }
            catch (Exception x)
            {
                DebugStuff.Global.DumpException_no_Assert(x, indent);
            }
        }
        public void dumpRows(string indent)
        {
        }
        /// <summary>
        /// Recomputed on every read. Inside the editor, it is the main panel width minus the side
        /// button panel and 50 more. Otherwise, it is the whole main window width.
        /// </summary>
        public static int MaxKB_Width
        {
            get
            {
                if (MyForms.Form_Editor._this_ != null)
                {
                    ___MaxKB_Width = MyForms.Form_Editor._this_._myMainPnl.myW - (MyForms.Form_Editor._mySideButPnl.myW + 50);
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("    MyForms.Form_Editor: {0} ", MyForms.Form_Editor._this_._myMainPnl.myW));
                }
                else
                {
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("    MyMainWindow.MyWidth: {0} ", MyMainWindow.MyWidth));
                    ___MaxKB_Width = MyMainWindow.MyWidth;
                }
                return ___MaxKB_Width;
            }
        }
        public bool BeenCalced;
        public static bool test() { return true; }
        /// <summary>
        /// Keyboards of different runtime types are never equal. Otherwise the comparison descends
        /// through the children.
        /// </summary>
        public override bool isEqualTo(string indent, MyBase n)
        {
            if (this.GetType() != n.GetType()) return false;

            return isEqualTo_recurse(indent + "    ", n);
        }

        private static string noCursor { get { return MyAttrs.attr___my_no_cursor(""); } }
        private static string noCursor_L { get { return MyAttrs.attr___my_no_cursor_lt(true, ""); } }
        private static string noCursor_R { get { return MyAttrs.attr___my_no_cursor_rt(true, ""); } }
        /// <summary>
        /// Each keyboard's index is List_Kybrds.Count taken just before it is added, so the stored
        /// index always equals its list position. Changing the order of these calls changes which
        /// index each keyboard receives.
        /// </summary>
        public static void Init_Qwerty_all(bool debug_this)
        {
            string indent = "qwerty: ";
            debug_this = false;
            if (debug_this) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}", indent));
            try
            {
                MyKey.KybrdIdx_qwerty = List_Kybrds.Count;
                var kybrd_qwerty = new MyKeyboard(indent, "qwerty");   //  "interactive" Keyboard
                kybrd_qwerty.myWhich = MyKey.KybrdIdx_qwerty;
                List_Kybrds.Add(kybrd_qwerty);

                init_Qwerty_TB(indent, debug_this);

                init_Symbols_TB(indent, debug_this);

                init_QWERTY_TB(indent, debug_this);

                init_qwerty(debug_this);   //  Interactive Keyboard
                init_QWERTY(debug_this);   //  Interactive Keyboard

                if (debug_this) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}    KybrdIdx_qwerty_TB      : {1}   {2}", indent, MyKey.KybrdIdx_qwerty_TB, List_Kybrds[MyKey.KybrdIdx_qwerty_TB].namedPtr));
                if (debug_this) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}    KybrdIdx_symbols_TB     : {1}   {2}", indent, MyKey.KybrdIdx_symbols_TB, List_Kybrds[MyKey.KybrdIdx_symbols_TB].namedPtr));
                if (debug_this) DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}    KybrdIdx_QWERTY_TB      : {1}   {2}", indent, MyKey.KybrdIdx_QWERTY_TB, List_Kybrds[MyKey.KybrdIdx_QWERTY_TB].namedPtr));
            }
            catch (Exception x)
            { DebugStuff.Global.DumpException(x); }
        }
        /// <summary>
        /// Records the index in MyKey, creates the keyboard, appends it, then fills it with keys.
        /// The index is stored before the fill, so do_init code can already look the keyboard up by
        /// that index.
        /// </summary>
        public static MyKeyboard init_Qwerty_TB(string indent, bool debug_this)
        {
            int tmp = List_Kybrds.Count;
            MyKey.KybrdIdx_qwerty_TB = tmp;
            MyKeyboard kybrd_qwerty_tb = new MyKeyboard(indent, "qwerty_tb", false);   //  "NON-interactive" DISPLAY Keyboard
            kybrd_qwerty_tb.myWhich = tmp;
            List_Kybrds.Add(kybrd_qwerty_tb);
            do_init_Qwerty_TB(indent, kSz, tmp, debug_this);
            return kybrd_qwerty_tb;
        }
        /// <summary>
        /// Same register-then-fill pattern as init_Qwerty_TB, for the symbols keyboard.
        /// </summary>
        public static MyKeyboard init_Symbols_TB(string indent, bool debug_this)
        {
            int tmp = List_Kybrds.Count;
            MyKey.KybrdIdx_symbols_TB = tmp;
            MyKeyboard kybrd_symbols_tb = new MyKeyboard(indent, "symbols_tb", false);   //  "non-interactive" DISPLAY Keyboard
            kybrd_symbols_tb.myWhich = tmp;
            List_Kybrds.Add(kybrd_symbols_tb);
            do_init_Symbols_TB(indent, kSz, tmp, debug_this);
            return kybrd_symbols_tb;
        }
        /// <summary>
        /// Same register-then-fill pattern, for the QWERTY_tb keyboard.
        /// </summary>
        public static MyKeyboard init_QWERTY_TB(string indent, bool debug_this)
        {
            int tmp = List_Kybrds.Count;
            MyKey.KybrdIdx_QWERTY_TB = tmp;
            MyKeyboard kybrd_QWERTY_tb = new MyKeyboard(indent, "QWERTY_tb", false);   //  "NON-interactive" DISPLAY Keyboard
            kybrd_QWERTY_tb.myWhich = tmp;
            List_Kybrds.Add(kybrd_QWERTY_tb);
            do_init_QWERTY_TB(indent, kSz, tmp, debug_this);
            return kybrd_QWERTY_tb;
        }
    }
}
