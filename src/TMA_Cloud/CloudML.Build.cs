using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using DebugStuff;
using TMA_Cloud;
using EqE_App;

namespace TMA_Cloud {
	// ------------------------------------------------------------------------
	/**   CloudML
	 *    builders and parsers for the cloud XML format
	 */
	public partial class CloudML
	{
		//============================  some commonly used strings

		public static string kEmptyFile { get { return "<my_project><list><obj>" + kEmptyPage1 +"</obj></list></my_project>"; } }


        public static int kLabel_myCol { get { return 1; } }
        public static int kLeft_myCol  { get { return 2; } }
        public static int kBal_myCol   { get { return 3; } }
        public static int kRight_myCol { get { return 4; } }

		// a page holding one section with a comment row and an empty equation row
		public static  string kEmptyPage1 { get
			{ return
			    "<my_page><my_section>" +
                    // the first line is a comment row with which the user can enter some text
                    "<my_eqrow_cmt><my_eqlabel my_row=\"1\" my_col=\"1\"><mrow><mo>A</mo><mn>1</mn></mrow></my_eqlabel>" +
                            "<my_eq_cmt my_widthp=\"100\"  my_stretch=\"True\" my_matched_h=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mo>@@EmptyBox;</mo></my_eq_cmt></my_eqrow_cmt> " +
				    "<my_eqrow " + MyAttrs.attr___my_newrow(true) + ">" +        // a new empty row
                            "<my_eqlabel my_row=\"1\" my_col=\"1\"><mrow><mo>A</mo><mn>2</mn></mrow></my_eqlabel>" +
				            "<my_cell     "    +  MyAttrs.attr___my_row(1) +  MyAttrs.attr___my_col(kLeft_myCol) + "><mrow><mo>@@EmptyBox;</mo></mrow></my_cell>"  +
				            "<my_cell     "    +  MyAttrs.attr___my_row(1) +  MyAttrs.attr___my_col(kBal_myCol) +  "><mrow><mo>@@equals;</mo></mrow></my_cell>"    +
                            "<my_cell     "    +  MyAttrs.attr___my_row(1) +  MyAttrs.attr___my_col(kRight_myCol)+ "><mrow><mo>@@EmptyBox;</mo></mrow></my_cell>" +
				        "  </my_eqrow>" +
				"  </my_section></my_page>";
			}
		}


		// a page holding one empty section
		public static string kEmptyPage { get { return "<my_page>" + kEmptySec + "</my_page>"; } }




		// ------------------------------------------------------------------------
		// build_ functions
		//
		public static string build_EqRow( string label, string left, string bal, string right)
		{
			return
				" <my_eqrow>"
				+ build_Label(label)
				+ build_Left_Cell(left)
				+ build_Balance_Cell(bal)
				+ build_Right_Cell(right)
				+ "</my_eqrow>";
		}

		public static string build_EqRowCmt( string label, string cmt)
		{
			return
				Global.sprintf(
				" <my_eqrow_cmt>"
				+ build_Label(label)
				+ "<my_eq_cmt>{0}</my_eq_cmt>"
				+ "</my_eqrow_cmt>", cmt
				);
		}


		public static string build_Label( string lbl)
		{
			return
				Global.sprintf(
				" <my_eqlabel " + MyAttrs.attr___my_row(1) + MyAttrs.attr___my_col(MyEqRow.kLabel_myCol) + ">{0}</my_eqlabel>", lbl
				);
		}

		public static string build_Left_Cell( string cell)
		{
			return
				Global.sprintf(
				" <my_cell    " + MyAttrs.attr___my_row(1) + MyAttrs.attr___my_col(MyEqRow.kLeft_myCol) + ">{0}</my_cell>", cell
				);
		}

		public static string build_Balance_Cell( string cell)
		{
			return
				Global.sprintf(
				" <my_cell    " + MyAttrs.attr___my_row(1) + MyAttrs.attr___my_col(MyEqRow.kBal_myCol) + ">{0}</my_cell>", cell
				);
		}

		public static string build_Right_Cell( string cell)
		{
			return
				Global.sprintf(
				" <my_cell    " + MyAttrs.attr___my_row(1) + MyAttrs.attr___my_col(MyEqRow.kRight_myCol) + ">{0}</my_cell>", cell
				);
		}






		public static string kEmptyLabel { get { return
				"<my_eqlabel my_row=\"1\" my_col=\"1\"><mrow><mo>A</mo><mn>1</mn></mrow></my_eqlabel>";
		} }

		public static string kDefaultBalance { get { return
				"<my_cell     " + MyAttrs.attr___my_row(1) + MyAttrs.attr___my_col(MyEqRow.kBal_myCol) + "><mrow><mo>@@equals;</mo></mrow></my_cell>";
		} }


		// 2 empty cells, and a empty '=' in the middle

		public static string kEmptyRow { get { return
				" <my_eqrow " + MyAttrs.attr___my_newrow(true) + ">" +        // a new empty row
					kEmptyLabel +
					"<my_cell     "    +  MyAttrs.attr___my_row(1) +  MyAttrs.attr___my_col(MyEqRow.kLeft_myCol) + ">" + kEmptyBoxStk + "</my_cell>"  +
					kDefaultBalance +
					"<my_cell     "    +  MyAttrs.attr___my_row(1) +  MyAttrs.attr___my_col(MyEqRow.kRight_myCol)+ ">"  + kEmptyBoxStk + "</my_cell>" +
				"  </my_eqrow>";
		} }




		//============================ __Fake_Eq  ==========================
		//		fake equations for __Drawing__,  __TextArea__,  __comment__

		public static string kTextNewLine   { get { return "<mo>@@NewLine;</mo>"; } }
		public static string kTextTab       { get { return "<mo>@@Tab;</mo>"; } }

		// Stk's have lots of "Glue" around a single 'mo' element
		public static string kEmptyBoxStk    { get { return "<mo>@@EmptyBox;</mo>"; } }
		public static string kEmptyDashStk   { get { return "<mo>@@Space;</mo>"; } }

		public static string kEmptyCell2     { get { return " <my_textfield " + MyAttrs.attr___my_row(1) + MyAttrs.attr___my_col(MyEqRow.kLeft_myCol) + ">" + kEmptyBoxStk + "</my_textfield>"; } }
		/// <summary>
		/// This adds a second '&gt;' and a second empty box inside the cell, unlike kEmptyCell2.
		/// </summary>
		public static string kEmptyCell4     { get { return " <my_cell " + MyAttrs.attr___my_row(1) + MyAttrs.attr___my_col(MyEqRow.kRight_myCol) + ">" + kEmptyBoxStk + ">" + kEmptyBoxStk + "</my_cell>"; } }

		//============================  my_eqrow_drw

		public static string kEmptyDrawing { get { return
				"<my_eqrow_drw>" +
                    kEmptyLabel +
				    "    <my_drawing my_stretch=\"True\" my_grid_h=\"20\">" +
                    "    </my_drawing>" +
				"  </my_eqrow_drw>";
		} }

		public static string build_Drawing( string drawing)
		{
			return
				"<my_eqrow_drw>" +
					kEmptyLabel +
					drawing +
				"  </my_eqrow_drw>";
		}


		//============================  my_eq_cmt

		public static string kEmptyCmt { get { return "<my_eq_cmt>" + kEmptyDashStk + "</my_eq_cmt>"; } }

		public static string kEmptyCmtRow { get { return "<my_eqrow_cmt>" + kEmptyLabel + kEmptyCmt + "  </my_eqrow_cmt>"; } }

		/// <summary>
		/// Every empty section starts with a comment row and then one empty equation row.
		/// </summary>
		public static string kEmptySec    { get { return "<my_section>" + kEmptyCmtRow + kEmptyRow     + "  </my_section>"; } }








		//============================ start a new cloud file
		//
		public static string cloud( string inner, string attribs="")     { return CreateXml_NestChk(inner, Ele__cloud,  attribs); }

        // this  "content" element  is  legacy from "__Drawing__" files,  (used to hold the Trace/Path stuff)

        public static string content( string inner)         { return CreateXml_NestChk(inner, Ele__content, ""); }

		// ------------------------------ "fileSys" vs "file"
		// filenames (relative) are stored as info in the <__dir__>'s
        public static string fileSys( string inner, string attribs="")        { return CreateXml_NestChk(inner, Ele__fileSys, attribs); }
        public static string my_group( string inner)   { return CreateXml_NestChk(inner, Ele__my_group, ""); }
		public static string file( string inner, string attribs="") { return CreateXml(inner, Ele__file, attribs); }
        public static string image( string inner, string attribs="") { return CreateXml(inner, Ele__image, attribs); }
		public static string file_header( string inner, string attribs="") { return CreateXml(inner, Ele__file_header, attribs); }
		public static string dir( string inner, string attribs="")  { return CreateXml(inner, Ele__dir, attribs); }
		public static string owner( string inner)           { return CreateXml_NestChk(inner, Ele__owner, ""); }
		public static string name( string inner)            { return CreateXml_NestChk(inner, Ele__name, ""); }

		// ------------------------------ "list"
		// a "list" is a sequence of 1 or more "obj" elements.
		public static string list( string inner, string attribs="")     { return CreateXml_NestChk(inner, Ele__list, attribs); }

		public static string eq_list( string inner, string attribs="")     { return CreateXml_NestChk(inner, Ele__eq_list, attribs); }

		// "obj" is used to build up lists of things, thus  "obj" has no attributes.
		public static string obj( string inner)             { return CreateXml_NestChk(inner, Ele__obj, ""); }

		// ------------------------------ simple basic types
        public static string bool_( bool i)			{ return CreateXml_NestChk(i.ToString(), Ele__bool, ""); }
		public static string int_( int i)			{ return CreateXml_NestChk(i.ToString(), Ele__int, ""); }
		public static string int1_( int i)			{ return CreateXml_NestChk(i.ToString(), Ele__int1, ""); }

		public static string uint_( uint i)			{ return CreateXml_NestChk(i.ToString(), Ele__int, ""); }
		public static string long_( long i)			{ return CreateXml_NestChk(i.ToString(), Ele__long, ""); }
  		public static string time( string inner)            { return CreateXml_NestChk(inner, Ele__time, ""); }

		public static string from( string inner)            { return CreateXml_NestChk(inner, Ele__from, ""); }

		public static string msg_xml( string inner)			{ return CreateXml_NestChk(inner, Ele__msg_xml, ""); }
		public static string msg_filename( string inner)	{ return CreateXml_NestChk(inner, Ele__msg_filename, ""); }
        public static string msg( string inner)             { return CreateXml_NestChk(inner, Ele__msg, ""); }
		public static string misc( string inner)            { return CreateXml(inner, Ele__misc, ""); }
		public static string misc1( string inner)            { return CreateXml(inner, Ele__misc1, ""); }
		public static string misc2( string inner)            { return CreateXml(inner, Ele__misc2, ""); }
        public static string thread( string inner)			{ return CreateXml_NestChk(inner, Ele__thread, ""); }

		// ------------------------------ "pdf"
		public static string pdf( string inner)             { return CreateXml_NestChk(inner, Ele__pdf, ""); }
		public static string page( string inner)            { return CreateXml_NestChk(inner, Ele__page, ""); }

		// ------------------------------
        public static string serialized_binary( string inner)	   { return CreateXml_NestChk(inner, Ele__serialized_binary, ""); }
		/// <summary>
		/// The inner text goes in without escaping, so it must not contain the CDATA end marker.
		/// </summary>
		public static string cdata( string inner)           { return Ele__cdata_start + inner + Ele__cdata_end; }



		/// <summary>
		/// The float is written with two decimals, so precision past that is lost, and the decimal
		/// mark follows the current culture.
		/// </summary>
		public static string float_( float i)               { return CreateXml_NestChk(i.ToString("0.00"), Ele__float, ""); }

        public static string insertAt( int i)               { return CreateXml_NestChk(i.ToString(), Ele__insertAt, ""); }
        public static string removeFrom( int i)             { return CreateXml_NestChk(i.ToString(), Ele__removeFrom, ""); }
        public static string replaceFrom( int i)            { return CreateXml_NestChk(i.ToString(), Ele__replaceFrom, ""); }


		// ========================================================================
		// ===========================   Utilities   ============================
		// ========================================================================
		public static string StripElementOuter( string indent, string inXml, string elementToRemove )
		{
			string outXml = inXml;
			string Open  = "<" + elementToRemove;
			string Close = "</" + elementToRemove + ">";

			int ndx = inXml.IndexOf(Open);
			int endOpeningElement = inXml.IndexOf(">");
			// When the element is not at the very start, the input is returned unchanged.
			if (ndx == 0 )
			{
				// Removes the opening tag only when the text starts with the element.
				// endOpeningElement is the first '>' in the whole string, which is the end of that
				// tag because it sits at index 0.
				outXml = inXml.Remove( ndx, endOpeningElement+1);
				// Only the last closing tag is cut, and everything after it goes with it, so inner
				// elements of the same name stay.
				ndx = outXml.LastIndexOf(Close);
				if (ndx >= 0)				// remove the last one
					outXml = outXml.Remove(ndx);

			}
			return outXml;
		}


		// this takes a list of XmlStrings and makes  a new list (as a XmlString),
		// each XmlString is placed in an "obj" element
		public static string GetXmlStringFromList( string indent, MyLinkedList<string> list)
		{
			string xmlStr = "";

			if (list != null)
			{
				foreach (string ss in list)
				{
                    xmlStr += CloudML.obj(ss);       // for each entry,    create a "obj" element,  and put the XmlString inside
                }
			}
			// An empty or null list still gives an empty <list> element, never an empty string.
			xmlStr = CloudML.list(xmlStr);	// "list" the big container element

			return xmlStr;
		}







		// ------------------------------------------------------------------------
		// for each "obj" in the "list",   add its inner xml to the list
		public static MyLinkedList<string> ParseListOfXmlStrings( string indent, string list_xml)
		{
            return ParseList(indent, list_xml, false);
        }


        // for each "obj" in the "list",   add it to the list
        public static MyLinkedList<string> ParseListOfStrings( string indent, string list_xml)
        {
            return ParseList(indent, list_xml, true);
        }


        private static MyLinkedList<string> ParseList(string indent, string list_xml, bool getStrs)
        {
            MyLinkedList<string> mll = new MyLinkedList<string>();
            if (APP.isValid(list_xml))
            {
                XmlElement xE = Get_XmlDocElement(indent, list_xml);
                if (xE != null)
                {
                    if (xE.LocalName != CloudML.Ele__list)
                    {
                        // The message is printed 20 times so it stands out in the debug output.
                        // The parse then returns an empty list, not null.
                        for (int jj = 0; jj < 20; jj++)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}must have <list> element here   got {1}         list_xml: '{2}'", indent, xE.LocalName, list_xml));
                        }
                        return mll;
                    }
                    // Only the child nodes of the list are walked; any node that is not an obj is
                    // reported and skipped.
                    foreach (XmlNode xnn in xE)
                    {
                        if (xnn.LocalName.Equals(CloudML.Ele__obj))
                        {
                            if (getStrs)
                            {
                                // getStrs picks InnerText, which is plain text with the markup
                                // stripped, over the inner XML put through fixXml.
                                mll.Add(xnn.InnerText);
                            }
                            else
                            {
                                mll.Add(fixXml(xnn.InnerXml));
                            }
                        }
                        else
                        {
                            for (int jj = 0; jj < 20; jj++)
                            {
                                MyDebug.DPrint(Global.sprintf("{0}Unexpected XML:   only expect a 'Ele__obj' here       list_xml: '{1}'", indent, list_xml));
                            }
                        }
                    }
                }
            }
            return mll;
        }




		// ------------------------------------------------------------------------
		// for each "obj" in the "list",
		public static MyArrayList<int> ParseList_int_objs( string indent, string list_xml)
		{
            // This returns null when the input text is not valid, but the XmlElement overload
            // below always returns a list, which may be empty.
            MyArrayList<int> mll = null;
            if (APP.isValid(list_xml))
            {
                XmlElement xE = Get_XmlDocElement(indent, list_xml);
                mll = ParseList_int_objs(indent, xE);
            }
            return mll;
        }



		// ------------------------------------------------------------------------
		// for each "obj" in the "list",   add it to the list
		public static MyArrayList<int> ParseList_int_objs( string indent, XmlElement xE)
		{
            MyArrayList<int> mll = new MyArrayList<int>();
            if (xE != null)
            {
                if (xE.LocalName != CloudML.Ele__list)
                {
                    for (int jj = 0; jj < 20; jj++)
                    {
                        // The format has three placeholders and only two arguments are passed, so
                        // this call can throw a FormatException.
                        MyDebug.DPrint(Global.sprintf("{0}must have <list> element here   got {1}         list_xml: '{2}'", indent, xE.LocalName));
                    }
                    return mll;
                }
                foreach (XmlNode xnn in xE)
                {
                    if (xnn.LocalName.Equals(CloudML.Ele__obj))
                    {
                        // Convert.ToInt32 throws on text that is not a number, so one bad obj
                        // stops the whole parse.
                        int i = System.Convert.ToInt32(xnn.InnerText);
                        mll.Add(i);
                    }
                    else
                    {
                        for (int jj = 0; jj < 20; jj++)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}Unexpected XML:   only expect a 'Ele__obj' here       got: '{1}'", indent, xnn.LocalName));
                        }
                    }
                }
            }
            return mll;
        }



		// ------------------------------------------------------------------------
		// for each "obj" in the "list",
		public static MyLinkedList<string> ParseList_objs ( string indent, string list_xml)
		{
            MyLinkedList<string> mll = null;
            if (APP.isValid(list_xml))
            {
                XmlElement xE = Get_XmlDocElement(indent, list_xml);
                mll = ParseList_objs(indent, xE);
            }
            return mll;
        }


        // ------------------------------------------------------------------------
        // for each "obj" in the "list",   add it to the list
        public static MyLinkedList<string> ParseList_objs(string indent, System.Xml.XmlElement xE)
        {
            MyLinkedList<string> mll = new MyLinkedList<string>();
            if (xE != null)
            {
                if (xE.LocalName != CloudML.Ele__list)
                {
                    for (int jj = 0; jj < 20; jj++)
                    {
                        MyDebug.DPrint(Global.sprintf("{0}must have <list> element here   got {1}         list_xml: '{2}'", indent, xE.LocalName));
                    }
                    return mll;
                }
                foreach (XmlNode xnn in xE)
                {
                    if (xnn.LocalName.Equals(CloudML.Ele__obj))
                    {
                        // OuterXml keeps the <obj> wrapper, which is unlike ParseList, which keeps
                        // only the inner XML.
                        mll.Add(xnn.OuterXml);
                    }
                    else
                    {
                        for (int jj = 0; jj < 20; jj++)
                        {
                            MyDebug.DPrint(Global.sprintf("{0}Unexpected XML:   only expect a 'Ele__obj' here       got: '{1}'", indent, xnn.LocalName));
                        }
                    }
                }
            }
            return mll;
        }




        // ------------------------------------------------------------------------
        // for each "obj" in the "list",   add it to the list
        public static MyLinkedList<MyGroup> parseGroupId_List(string indent, string xml)
        {
            MyLinkedList<MyGroup> mll = new MyLinkedList<MyGroup>();
            MyGroup mg = null;

            System.Xml.XmlElement childNodes = CloudML.Get_XmlDocElement(indent, new MyXml(xml) );

            if (childNodes == null)
            {
                // Returns null both when nothing parses and when the root is not a list, so
                // callers must handle null as well as an empty list.
                return null;
            }
            if (childNodes.LocalName != CloudML.Ele__list)
            {
                MyDebug.DPrint(Global.sprintf("expected '{0}' here, got: '{1}'", CloudML.Ele__list, childNodes.LocalName));
                return null;
            }

            foreach (XmlNode xnn in childNodes.ChildNodes)
            {
                // This only asserts; non-obj nodes, whitespace included, are still passed to
                // parseMyGroup.
                MyDebug.DoAssert(xnn.LocalName == CloudML.Ele__obj, "can only have 'obj' elements on a 'list',  got: " + xnn.LocalName);

                // parseMyGroup can return null, and CompareOn_Name would then fail on it while
                // sorting.
                mg = parseMyGroup(indent, xnn.OuterXml);
                // The groups are kept sorted by name as they are added, using CompareOn_Name.
                mll.AddSort(mg, MyGroup.CompareOn_Name);
            }

            return mll;
        }





        private static MyGroup parseMyGroup(string indent, string xml)
        {
            MyGroup myGroup = null;
            System.Xml.XmlElement childNodes = CloudML.Get_XmlDocElement(indent, new MyXml(xml) );
            if (childNodes == null)
            {
                return null;
            }

            string group = "";
            uint group_Id = 0;
            string owner = "";
            bool canEdit = false;

            // Each field takes the last element of its kind; missing ones keep the defaults of an
            // empty name, id 0, an empty owner and no edit right.
            foreach (XmlNode xnn in childNodes.ChildNodes)
            {
                switch (xnn.LocalName)
                {
                    case CloudML.Ele__name:   group = xnn.InnerText; break;
                    // ToUInt32 throws on text that is not a number or is negative, and that error
                    // is not caught here.
                    case CloudML.Ele__int:        group_Id = System.Convert.ToUInt32(xnn.InnerText); break;
                    case CloudML.Ele__bool:       canEdit = System.Convert.ToBoolean(xnn.InnerText); break;
                    case CloudML.Ele__owner:  owner = xnn.InnerText; break;
                }
            }

            myGroup = new MyGroup(group, group_Id, owner, canEdit);
            return myGroup;
        }




        // ------------------------------------------------------------------------
        // conversion to/from a "groupID",   which is needed for the pair (user_id,group_id)
        public static long getID_pair(int id_1, int id_2)
        {
            // Casting a negative int to uint keeps its bit pattern, so -1 becomes 0xFFFFFFFF and
            // is then ordered as the largest value.
            return getID_pair((uint)id_1, (uint)id_2);
        }


        public static long getID_pair(uint id_1, uint id_2)
        {
            long i64 = 0;
            // The smaller ID always goes in the high 32 bits, so (a,b) and (b,a) give the same
            // number. Example: ids 7 and 3 give 3<<32 | 7 = 0x0000000300000007.
            if (id_1 > id_2)
            {
                // high = id_2,   low = id_1
                i64 = (long)id_2 << 32 | id_1;
            }
            else
            {
                 i64 = (long)id_1 << 32 | id_2;
             }
            return i64;
        }




        // ------------------------------------------------------------------------
        // conversion to/from a "groupID",   which is needed for the pair (user_id,group_id)
        public static long getID_pair(int id_1, Group group)
        {
            return getID_pair((uint)id_1, group);
        }


        public static long getID_pair(uint id_1, Group group)
        {
            // id_1 is not used: the pair is built from 0 and group.id, so the high half is 0,
            // which is the form IDs_fromPair reads back as a Group.
            return getID_pair(0, group.id);
        }


        //-=-==========

        public static void IDs_fromPair( long i64, out int id_hi, out uint id_lo)
        {
            uint id_hi_, id_lo_;
            Group grp_;

            IDs_fromPair(i64, out id_hi_, out id_lo_, out grp_);

            // The high half goes back to int by bit pattern, so values above int.MaxValue come out
            // negative.
            id_hi =(int)id_hi_;
            id_lo = id_lo_;
        }


        public static void IDs_fromPair( long i64, out int id_hi, out int id_lo, out Group group)
        {
            uint id_hi_, id_lo_;

            IDs_fromPair(i64, out id_hi_, out id_lo_, out group);

            id_hi = (int)id_hi_;
            id_lo = (int)id_lo_;
        }



        public static void IDs_fromPair( long i64, out uint id_hi, out uint id_lo, out Group group)
        {
            group = null;

            // Bits 32..63 of the pair become id_hi; an arithmetic shift keeps the sign, but the
            // uint cast keeps only the low 32 bits, so id_hi always equals the stored high half.
            id_hi = (uint) (i64 >> 32);

            id_lo = (uint) (0x00000000ffffffff & i64);

            // A zero high half is read as a group ID alone, so a Group is made from the low half;
            // any other value leaves group null.
            if (id_hi == 0)
            {
                group = new Group(id_lo);
            }
        }






		// ------------------------------------------------------------------------
		// Master AccountStatus
		//
		public class AccountStatus
		{
			public string   UserName;				// this is always filled in  (and is always valid)

			//-----------------------------

			public bool     hasAccount;				// this is always filled in  (and is always valid)
			public bool     upToDate;				// this is always filled in  (and is always valid)
			public DateTime ValidTill;				// this is always filled in  (and is always valid)
			public DateTime TrialEnds;				// this is only filled in if it's a "Trial"  account failure  (and is always valid)
													// simply copy  'TrialEnds' into 'ValidTill' if 'upToDate' is false
			public ErrReason.enumErr       msgToUser;				// this is always filled in  (and is always valid)
			/// <summary>
			/// Read from the first int element in fromXml.
			/// </summary>
			public int      DaysLeft;				// this is always filled in  (and is always valid)
			public ePlanType Plan_Type;				// this is always filled in  (and is always valid)
			/// <summary>
			/// Read from the third int element in fromXml.
			/// </summary>
			public int       planAccts;				// this is the number of accounts allowed for this plan (and is always valid)

			public string    GroupAccount;			//***** NOTE:  this is ONLY  set when the server returns a positive response to "self/status"

			//=================================

			public AccountStatus() { }

			public string getXml()
			{
				// The order of the elements is the contract that fromXml reads by position; keep
				// both in step.
				return
					obj( ""
								+ bool_(hasAccount)
								+ bool_(upToDate)
								+ int_(DaysLeft)
								+ int_((int)msgToUser)
								+ int_(planAccts)
								+ misc(ValidTill.Ticks.ToString() )
								+ misc(TrialEnds.Ticks.ToString() )
								+ misc(Plan_Type.ToString() )
								+ misc(GroupAccount)
								);
			 }




			public static AccountStatus fromXml( string indent, string xml)
			{
                AccountStatus accntStatus = null;
				XmlElement xE = Get_XmlDocElement( indent, xml);
                if (xE == null)
                {
                    return accntStatus;
                }


				// defaults in case of problems
				bool gotHasAcctOrUpToDate = false;				// the first "bool" is hasAccount, any later one is upToDate

                // The counters rise on every matching element, so an element that is missing moves
                // every later value into the wrong field.
                int gotEleInt       = 0;				// only get the "first" of any "int" element,  then ignore the rest
                int gotEleMisc      = 0;				// only get the "first" of any "misc" element, then ignore the rest

				string userName     = "";
				bool   hasAccount   = false;			// default
				bool   upToDate     = false;			// default
				DateTime ValidTill = DateTime.MinValue;	// default
				DateTime TrialEnds = DateTime.MinValue;	// default, only used if this is a 'Failed_NoTrial_Plan' error
				int    DaysLeft     = 0;				// default
				int    msgToUser    = 0;			    // default
				int    planAccts    = 0;				// default
				ePlanType planType = ePlanType.Unknown;	// default
				string groupAccount = "";				// default


				// xE is already known to be non-null, because the null case returned above.
				if (xE != null)
				{
					foreach (System.Xml.XmlNode xn in xE)
					{
						string kName = xn.LocalName;
						switch (kName)
						{
							case CloudML.Ele__name:
								userName = xn.InnerText;
								break;

							case CloudML.Ele__bool:
								// The first bool is hasAccount and every later one overwrites
								// upToDate, which matches the two bools that getXml writes.
								if (!gotHasAcctOrUpToDate)
									hasAccount = MyConvert.ToBool(xn.InnerText);
								else
									upToDate = MyConvert.ToBool(xn.InnerText);
								gotHasAcctOrUpToDate = true;
								break;


							case CloudML.Ele__int:
								// The int elements are read by their order and not by name: the
								// first is DaysLeft, the second msgToUser and the third planAccts,
								// as getXml writes them; any further ones are ignored.
								switch (gotEleInt++)
								{
									case 0: DaysLeft    = MyConvert.ToInt32(xn.InnerText, 0); break;
									case 1: msgToUser   = MyConvert.ToInt32(xn.InnerText, 0); break;
									case 2: planAccts   = MyConvert.ToInt32(xn.InnerText, 0); break;
								}
								break;


							case CloudML.Ele__misc:
								// The misc elements are also read by position: ValidTill ticks,
								// TrialEnds ticks, plan type name, then group account. Changing
								// the order in getXml breaks this parse.
								switch (gotEleMisc++)
								{
									case 0:	// Ticks
										ValidTill = new DateTime( MyConvert.ToInt64(xn.InnerText) );
										break;

									case 1:	// Ticks
										TrialEnds = new DateTime( MyConvert.ToInt64(xn.InnerText) );
										break;

									case 2:	// PlanType
										// Only the four named plans are recognized; any other text
										// leaves planType as Unknown.
										if (xn.InnerText.Equals(ePlanType.Individual_Annual.ToString()))
											planType = ePlanType.Individual_Annual;
										if (xn.InnerText.Equals(ePlanType.Individual_Monthly.ToString()))
											planType = ePlanType.Individual_Monthly;
										if (xn.InnerText.Equals(ePlanType.Family_Monthly.ToString()))
											planType = ePlanType.Family_Monthly;
										if (xn.InnerText.Equals(ePlanType.Family_Annual.ToString()))
											planType = ePlanType.Family_Annual;

										break;

									case 3:	// Group Accounts
										groupAccount = xn.InnerText;
										break;
								}
								break;
						}
					}
				}

				// we got it,  so fill the return results
				if (APP.isValid(userName))
				{
					accntStatus = new AccountStatus();
					accntStatus.UserName    = userName;
					accntStatus.hasAccount  = hasAccount;
					accntStatus.upToDate    = upToDate;
					accntStatus.DaysLeft    = DaysLeft;
					accntStatus.msgToUser   = (ErrReason.enumErr)msgToUser;
                    accntStatus.planAccts   = planAccts;
					accntStatus.ValidTill   = ValidTill;
					accntStatus.TrialEnds   = TrialEnds;
					accntStatus.Plan_Type   = planType;
					accntStatus.GroupAccount = groupAccount;
				}

				return accntStatus;
			}





			//----------------------------
			public override string ToString()
			{
				StringBuilder sbRetVal = new StringBuilder();

				sbRetVal.Append( String.Format("Account Status for: {0}    ", UserName));

				sbRetVal.Append( String.Format("   {0} ", hasAccount ?   "hasAcct " : "        "));
				sbRetVal.Append( String.Format("   AutoRenew  {0} ",     upToDate  ?   "On " : "Off"));
				sbRetVal.Append( String.Format("   ValidTill     {0} ",  ValidTill.ToLocalTime()));
				// This prints TrialEnds, although the label says TrialStarted.
				sbRetVal.Append( String.Format("   TrialStarted  {0} ",  TrialEnds.ToLocalTime()));

				sbRetVal.Append( String.Format("   DaysLeft      {0} ",  DaysLeft));
				sbRetVal.Append( String.Format("   msgToUser     {0} ",  msgToUser));
				sbRetVal.Append( String.Format("   Plan_Type     {0} ",  Plan_Type));
				sbRetVal.Append( String.Format("   planAccts     {0} ",  planAccts));
				sbRetVal.Append( String.Format("   GroupAccount  {0} ",  GroupAccount));
				return sbRetVal.ToString();
			}
		}     // -------------------- END Master AccountStatus


		// A MyGroup can have "Contacts",   and each "Contact" has presumably entered a "Group" name
		public class MyGroup
		{
			public string   __dirName;				// this is where the files are put		("__myGroupId__")
			public uint     id;						// the 32 bit ID of the group
			public string	owner;					// this is the account name of the owner
			public bool		canEdit;				// based on the account, you can edit this

			public MyGroup() { }

			public MyGroup(string _group, uint _id, string _owner, bool _canEdit)
			{
				// dirName is set from the group name parsed out of the name element.
				dirName = _group;
				id      = _id;
				owner   = _owner;
				canEdit = _canEdit;
			}

			public MyGroup (MyGroup grp)
			{
				dirName = grp.dirName;
				id = grp.id;
				owner = grp.owner;
				canEdit = grp.canEdit;
			}


			public string getDirName() { return dirName; }

			public string dirName
			{
				get { return __dirName; }
				set { __dirName = value; }
			}


			/// <summary>
			/// There is no override keyword here, so this hides object.ToString and is only called
			/// through a MyGroup reference.
			/// </summary>
			public string ToString()
			{
				return Global.sprintf("id: {0}    dirName: {1}   owner: {2}   canEdit: {3} ", id, dirName, owner, canEdit);
			}




			// ------------------------------------------------------------------------
			public static int CompareOn_Name(object n1, object n2)
			{
				MyGroup gTop = (MyGroup) n1;
				MyGroup gThis = (MyGroup) n2;

				// This throws when the first dirName is null.
				return gTop.dirName.CompareTo(gThis.dirName);
			}






			/// <summary>
			/// indent and xml are not used; the element order is name, int, bool, owner, and
			/// parseMyGroup reads these by element name, not by order.
			/// </summary>
			public string getXml(string indent, string xml)
			{
				return my_group (
									name(dirName) + uint_(id) + bool_(canEdit) + CloudML.owner(owner)
							   );
			}



			public MyGroup myGroup_fromXml(string indent, string xml)
			{
				if (APP.isValid(xml))
				{
					return parseMyGroup(indent, xml);
				}
				return null;
			}
		}     // -------------------- END MyGroup


		// ========================================================================
		// a Contact of a Group
		//

		public partial class MyGroupContact
		{
			public long		_groupID;				//	the "data msg xml version",    the (group_id, user_id) encoded into an i64
			public string	_user_name;				//	this is the account name of the user
			public uint 	_user_id;				//	the (fixed) account id of the user

			public string	_group_name;			//	this is the "name of the group" that the Group_Owner gave to the group (from 'Get all Contacts from MyGroup')
			public string	_nickname;				//	this is the "nickname"  that the Contact entered  (from 'Get all Contacts from MyGroup')
			public bool		_can_edit;				//	this is the group-specific permission editing

            // "image_data_str" is either a string of an Uploaded'ed file,   or  it's a string of the image_data    (depends on where the call is coming from)
			public string	_image_data_str;
			public object	_image;					//	the image, already decompressed



			// ------------------------------------------------------------------------
			// Ctor
			public MyGroupContact(long groupdID, string user_name, uint user_id, string nickname, bool can_edit, string image_data_str, string group_name = "")
			{
				_groupID = groupdID;
				_user_name = user_name;
                _user_id = user_id;
				_group_name = group_name;
				_nickname = nickname;
				_can_edit = can_edit;

                // "image_data_str" is either a string of an Uploaded'ed file,   or  it's a string of the image_data    (depends on where the call is coming from)
				_image_data_str = image_data_str;
				_image = null;

				if (APP.isValid(image_data_str))
				{
					// The image is only loaded when the string is valid; otherwise _image stays
					// null.
					_image = FileIO.getImageFrom(image_data_str);
				}
			}


			public string getDisplayNickname()
			{
				if (APP.isValid(_nickname))
				{
					// The leading spaces and brackets let this be appended straight after a user
					// name; an empty nickname gives "".
					return "  ("    + _nickname + ")";
				}
				return "";
			}




			// ------------------------------------------------------------------------
			public static int CompareOn_Name(object n1, object n2)
			{
				MyGroupContact gTop = (MyGroupContact) n1;
				MyGroupContact gThis = (MyGroupContact) n2;

				return gTop._user_name.CompareTo(gThis._user_name);
			}



			// ------------------------------------------------------------------------
			public static int CompareOn_Edit_Name(object n1, object n2)
			{
				MyGroupContact gThis = (MyGroupContact) n1;
				MyGroupContact gTop  = (MyGroupContact) n2;

				// Contacts who can edit sort before those who cannot, and each of those two groups
				// is then sorted by user name.
				if (gThis._can_edit && gTop._can_edit == false)
				{
					return -1;
				}
				if (gThis._can_edit == false && gTop._can_edit)
				{
					return 1;
				}

				return gThis._user_name.CompareTo(gTop._user_name);
			}




            public string getXml()
            {
                // The fields have no obj wrapper, so the caller provides the outer element.
                return long_(_groupID)
                        + name(_user_name)
                        + uint_(_user_id)
                        + bool_(_can_edit)
                        + misc(_group_name)
                        + misc1(_nickname)
                        + image(_image_data_str);
            }


            public static bool ThumbnailCallback( )
            {
                return true;
            }


		}     // -------------------- END MyGroupContact
	}
}
