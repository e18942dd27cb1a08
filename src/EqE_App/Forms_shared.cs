/*
 * Shared form plumbing: it describes UI events, turns them into event-method names and queues
 * those names as to-do entries for a form. It also reads control settings from XML nodes into
 * attribute objects and maps between the app's alignment values and AppKit text alignment. Event
 * flow runs through MyEventArgs, then makeEventName builds a method string and callEventMethod
 * records it with APP for later dispatch. MyFont_new answers bit lookups over a packed UInt64
 * grid, and MyIcon holds a line array for an icon.
 */
using System;

using System.Linq;

using MathNet.Numerics.LinearAlgebra;

using AppKit;
using CoreGraphics;
using Foundation;
 
using DebugStuff;

using static DebugStuff.Global;


namespace EqE_App
{
    public partial class MyForms
    {
       
        public partial class MyEventArgs
        {
            public enum eEventType { eListView_Row, eListView_Col, eButton, ePanel, eLabel, eTab }
            public enum eDirection { none = 0, eLeft, eRight, eUp, eDown };

            /// <summary>
            /// The single int is read according to the event type: a row for list-view rows, a
            /// column for list-view columns, or a direction for panels. For buttons, labels and
            /// tabs it is ignored. For a panel, 2 casts to eRight and 0 gives none.
            /// </summary>
            public MyEventArgs(eEventType t, int r_c_d = 0)
            {
                type = t;
                switch (type)
                {
                case eEventType.eListView_Row:
                    RowNum = r_c_d;
                    break;
                case eEventType.eListView_Col:
                    ColumnNum = r_c_d;
                    break;
                case eEventType.ePanel:
                    Direction = (eDirection)r_c_d;
                    break;
                }
            }
            public string ToString()
            {
                // A set Location takes precedence; otherwise row, column and direction are printed
                // whether or not this event type uses them.
                if ( Location != null)
                    return sprintf ("{0}  {1}", type.ToString(), Location.ToString() );
                else
                    return sprintf ("{0}  row: {1}   col: {2}  dir: {3}", type.ToString(),RowNum, ColumnNum, Direction );
            }
        }
        public class MyEvent
        {
            /// <summary>
            /// Returns null when the form has no valid name, so callEventMethod sees an invalid
            /// string and returns without queuing. Otherwise it fills kMethod_Name_Format with the
            /// dialog name, type, event and name, in that order.
            /// </summary>
            public static string makeEventName(eForms which, string type, string the_event, string name)
            {
                string methodToInvoke_str = null;
                string dialog_name = MyForms.getName(which);
                if (APP.isValid(dialog_name))
                {
                    methodToInvoke_str = sprintf(kMethod_Name_Format, dialog_name, type, the_event, name);
                }

                return methodToInvoke_str;
            }

            /// <summary>
            /// Nothing is invoked here: each accepted event becomes an eFormEventMethod to-do. An
            /// invalid method string or a null form ends the call after a debug print.
            /// </summary>
            public static void callEventMethod(string indent, string methodToInvoke_str, object sender, MyEventArgs e, MyFormType myForm)
            {
                if (!APP.isValid(methodToInvoke_str))
                {
                    MyDebug.DPrint(sprintf("{0}clicked: invalid and unhandled method, do nothing and return", indent));
                    return;
                }

                if (myForm is null)
                {
                    MyDebug.DPrint(sprintf("{0}clicked: {1} with myForm is null, do nothing and return", indent, methodToInvoke_str));
                    return;
                }

                MyDebug.DPrint_whereFrom(sprintf("{0}clicked: {1}   {2}", indent, methodToInvoke_str, e.ToString()), false);

                // Buttons are checked first. Their to-do also carries the button's instance
                // number, menu item and indent, which the other branches do not attach.
                if (sender is MyControl_Button)
                {
                    APP.MyToDo toDo = APP.addMyToDo(indent, APP.eToDo.eFormEventMethod, methodToInvoke_str, myForm, e.RowNum, sender);
                    toDo._myInt = ((MyControl_Button)sender).myInstNum;
                    toDo._myMenuItem = ((MyControl_Button)sender).myMenuItem;
                    toDo._myIndent = indent;
                    return;
                }

                // A swipe on a panel needs its direction rather than a row, so the direction enum
                // is passed as an int in the slot the other branches fill with RowNum.
                if (methodToInvoke_str.Contains("Swipe") && methodToInvoke_str.Contains(kPanel_Name))
                {
                    APP.addMyToDo(indent, APP.eToDo.eFormEventMethod, methodToInvoke_str, myForm, (int)e.Direction, sender);
                    return;
                }

                APP.addMyToDo(indent, APP.eToDo.eFormEventMethod, methodToInvoke_str, myForm, e.RowNum, sender);
            }

        }
        public class Forms_Attribute
        {
            public string type = "";
            public string name = "";
            public string xml = "";
            public string text = "";
            public bool chk_box = false;
            public string pw = "";
            public string img = "";
            private string __icon = "";

            public Forms_Attribute()
            {
                
            }
            /// <summary>
            /// Copies every field, including the icon through its property, so later changes to the
            /// copy leave the source as it was.
            /// </summary>
            public Forms_Attribute(Forms_Attribute attr)
            {
                type = attr.type;
                name = attr.name;
                xml  = attr.xml;
                text = attr.text;
                chk_box = attr.chk_box;
                pw = attr.pw;
                img = attr.img;
                icon = attr.icon;
            }

            /// <summary>
            /// These give the XML attribute names that GetAttribs reads, one for each field.
            /// </summary>
            static public string str_type { get { return "type"; } }
            static public string str_name { get { return "name"; } }
            static public string str_xml { get { return "xml"; } }
            static public string str_text { get { return "text"; } }
            static public string str_chk_box { get { return "chk_box"; } }
            static public string str_pw { get { return "pw"; } }
            static public string str_img { get { return "img"; } }
            static public string str_icon { get { return "icon"; } }

            /// <summary>
            /// Only non-empty attributes overwrite fields. Passing an existing attrib therefore
            /// layers the node's values over it, while missing attributes keep their earlier
            /// values. A null node returns attrib unchanged, which may be null.
            /// </summary>
            static public Forms_Attribute GetAttribs(string indent, System.Xml.XmlNode N, Forms_Attribute attrib = null)
            {
                if (N == null) return attrib;

                try
                {
                    // The node is parsed again from its OuterXml, so GetAttribute reads from a
                    // standalone element rather than from N itself.
                    var ndoc = ML.Get_XmlDocElement(indent, N.OuterXml);

                    if (attrib == null) attrib = new Forms_Attribute();

                    string n_type = ndoc.GetAttribute(str_type);
                    string n_name = ndoc.GetAttribute(str_name);
                    string n_xml = ndoc.GetAttribute(str_xml);
                    string n_text = ndoc.GetAttribute(str_text);
                    string n_chk_box = ndoc.GetAttribute(str_chk_box);
                    string n_pw = ndoc.GetAttribute(str_pw);
                    string n_img = ndoc.GetAttribute(str_img);
                    string n_icon = ndoc.GetAttribute(str_icon);

                    if (valid(n_type)) attrib.type = n_type;
                    if (valid(n_name)) attrib.name = n_name;
                    if (valid(n_xml)) attrib.xml = n_xml;
                    if (valid(n_text)) attrib.text = n_text;
                    // Convert.ToBoolean accepts only "true" or "false", ignoring case. Any other
                    // text throws, and the catch below then makes the whole call return null.
                    if (valid(n_chk_box)) attrib.chk_box = Convert.ToBoolean(n_chk_box);
                    if (valid(n_pw)) attrib.pw = n_pw;
                    if (valid(n_img)) attrib.img = n_img;
                    if (valid(n_icon)) attrib.icon = n_icon;
                }
                catch (Exception ex)
                {
                    // On any failure the caller gets null rather than a partly filled attribute,
                    // even when an attrib was passed in.
                    ex.DumpException_no_Assert();
                    return null;
                }
                return attrib;
            }

            public string icon
            {
                get => __icon; 
                set => __icon = value; 
            }

            /// <summary>
            /// Overloads for bool, string and int, each with its own emptiness rule. Only the
            /// string overload is called in this class.
            /// </summary>
            static bool valid(bool b) { return b; }
            static bool valid(string s) { return s != null && s != ""; }
            static bool valid(int        i) { return i != 0; }

            public enum eAlign { BottomCenter, BottomLeft, BottomRight,
				                 MiddleCenter, MiddleLeft, MiddleRight,
                                 TopCenter, TopLeft, TopRight }
            /// <summary>
            /// Only the Middle* values get distinct results; every Top* and Bottom* value falls
            /// through to Center.
            /// </summary>
            public static NSTextAlignment getTextAlignment(eAlign align)
            {
                switch (align)
                {
                case eAlign.MiddleCenter: return NSTextAlignment.Center;
                case eAlign.MiddleLeft: return NSTextAlignment.Left;
                case eAlign.MiddleRight: return NSTextAlignment.Right;
                }
                return NSTextAlignment.Center;
			}
            /// <summary>
            /// Reverse mapping, also limited to the Middle row. A round trip from TopLeft gives
            /// Center and then MiddleCenter, so vertical position is lost. Other NSTextAlignment
            /// values such as Justified become MiddleCenter.
            /// </summary>
            public static eAlign getMyAlign(NSTextAlignment align)
            {
				switch (align)
				{
				case NSTextAlignment.Center: return eAlign.MiddleCenter;
				case NSTextAlignment.Left: return eAlign.MiddleLeft;
				case NSTextAlignment.Right: return eAlign.MiddleRight;
			}
                return eAlign.MiddleCenter;
            }
            /// <summary>
            /// Uses the same Middle-only rule as getTextAlignment, with Center as the default.
            /// </summary>
            static public eHorzAlign getHorzAlignment(eAlign align)
            {
                switch (align)
                {
                case eAlign.MiddleCenter: return eHorzAlign.Center;
                case eAlign.MiddleLeft: return eHorzAlign.Left;
                case eAlign.MiddleRight: return eHorzAlign.Right;
                }
                return eHorzAlign.Center;
			}
        }
        public class my_url : NSUrl
        {
            public my_url _this_;

            public my_url() : base("203.0.113.1") 
            {
                _this_ = this;  // just test the stupid initialization errors
            }
        }
        public class MyLayerBasedView : MyControl_BitMap
        {
            /// <summary>
            /// Builds a bitmap control from the attribute's name and image, passing the
            /// kSkip_AddInstance flag to the base constructor.
            /// </summary>
            public MyLayerBasedView(eForms which, MyForms.Forms_Attribute attr,  MyFormType theForm)
                : base("layerBase: ", which, attr.name, attr.img, theForm, MyControl_BitMap.kSkip_AddInstance)
            {

            }
        }


      /// <summary>
      /// none is pinned to 0, so a default eForms value is none. all and top come before the
      /// concrete forms.
      /// </summary>
      public enum eForms { none = 0, all, top, eForm_About, eForm_BugReport, eForm_BugReport_sync, eForm_Chat, eForm_Monitor,
                        eForm_Editor, eForm_Enter, eForm_Home, eForm_Picker, eForm_PickerRecents, 
                        eForm_Register, eForm_Settings, eForm_Signin, eForm_Profile, eForm_Test, eForm_Menu, 
                        eForm_Waiting, eForm_Message, eForm_Message_1, eForm_Register__Accts, eForm_HyperLink }







    }

    public class MyFont_new
    {
        public int bitsPerRow;
        public int lwPerRow;
        public int cols;
        public int rows;
        public UInt64[,] bits;
        public string name;

        /// <summary>
        /// The constructor fixes the layout at one 64-bit word per row, whatever cols is, so each
        /// row of bits holds one UInt64.
        /// </summary>
        public MyFont_new(int _rows, int _cols, UInt64[,] _bits, string _name)
        {
            cols = _cols;
            rows = _rows;
            bits = _bits;
            name = _name;
            lwPerRow = 1;
            bitsPerRow = 64;
        }

        static int kMaxBits { get { return 256; } }
        /// <summary>
        /// Splits a flat bit number into row, word and bit within the word. With 64 bits per row,
        /// bitNum 70 gives row 1, bn 6, lw 0 and bit 6. It returns the offset within the row.
        /// </summary>
        int getLwBitNums(int bitNum, out int row, out int lw, out int bit)
        {
            row = bitNum / bitsPerRow;
            int bn = bitNum % bitsPerRow;
            lw = bn / 64;
            bit = bn % 64;
            return bn;
        }
        /// <summary>
        /// The check against kMaxBits of 256 sets the range of bitNum; with 64 bits per row that
        /// covers rows 0 to 3. The result tests a single bit of bits[row, lw].
        /// </summary>
        public bool isSet(int bitNum)
        {
            DebugStuff.MyDebug.DoAssert(bitNum < kMaxBits, "Bit number too high, got: " + bitNum.ToString());
            getLwBitNums(bitNum, out int row, out int lw, out int bit);
            return ((bits[row, lw] & (1UL << bit)) != 0UL);
        }
    }
    public class MyIcon
    {
        public int cols;
        public int rows;
        public int[,] lineAry_new;
        public string name;

        /// <summary>
        /// Stores the array reference and its dimensions as given.
        /// </summary>
        public MyIcon(int _rows, int _cols, int[,] _lineAry_new, string _name)
        {
            cols = _cols;
            rows = _rows;
            lineAry_new = _lineAry_new;
            name = _name;
        }
    }
}
