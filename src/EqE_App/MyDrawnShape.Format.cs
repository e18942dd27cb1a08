/*
 * Turns grid-point XML into point lists and builds the toolbar buttons that set line and free-draw
 * format on a drawn shape. ParseGridPts reads a "list" element of "obj" children, each holding
 * "x,y" text. It sends the first few points to the adjustable-corner list, using a count set by
 * the shape kind, and the rest to the free-draw list. The button builders each create
 * MyShapeButton lists, add them as children, give them a fixed square size, draw the icon and hide
 * the format rows. Each builder then calls setupSelectedStuff. Selected colour, thickness and dash
 * are kept as small index numbers behind forwarding properties and are mapped to real values
 * through ShapeColorList and getThick_From.
 */
using System;
using System.Linq;
using System.Xml;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using DebugStuff;



namespace EqE_App
{
    public partial class MyDrawnShape : MyStack
    {
        //********************************************************************************************

		public void ParseGridPts (string indent, string list_xml) {//GPT
			// Local flag fixed to false, so the DPrint traces it guards never run; set it to true
			// to log the raw XML and each point string.
			bool granular = false;

			// Both lists are replaced on every call, so a parse replaces earlier points rather
			// than appending, and the lists are left empty rather than null when the XML is
			// rejected.
			gridPoint_FreeDraw_List = new MyArrayList<MyPoint_Rel> ();//GPT   for free draw lines
			gridPoint_AdjCorners_List = new MyArrayList<MyPoint_Rel> ();//GPT   for ((myShape == MyBase.eDrawMode_Shape.eRect_Adj) || (myShape == MyBase.eDrawMode_Shape.eTri_Adj))

			try{
				if ((list_xml != null) && (list_xml != "")) {
					if (granular) {
						MyDebug.DPrint (Global.sprintf(	"{0} list_xml: '{1}'",indent,list_xml));
					}
					XmlElement j = TMA_Cloud.CloudML.Get_XmlDocElement (indent, list_xml);
					// Parsing stops early with only a log line when the XML yields no element or
					// one with no children.
					if ((j == null) || (j.HasChildNodes == false)) {
						MyDebug.DPrint (Global.sprintf(	"{0}must have one child here            list: '{1}'",indent,list_xml));
						return;
					} else {
						// Number of leading list items treated as adjustable corners: 4 for
						// eRect_Adj, 3 for eTri_Adj, eArc, eArcCircle and eAngle_Adj, and 0 for
						// every other shape, so all its points go to free draw. Example: eTri_Adj
						// with five objs gives items 0 to 2 as corners and items 3 and 4 as
						// free-draw points.
						int as_corners_cnt = 0;
						if (myShape == MyBase.eDrawMode_Shape.eRect_Adj) {
							as_corners_cnt = 4;
						}
						if (myShape == MyBase.eDrawMode_Shape.eTri_Adj) {
							as_corners_cnt = 3;
						}
						if (myShape == MyBase.eDrawMode_Shape.eArc) {
							as_corners_cnt = 3;
						}
						if (myShape == MyBase.eDrawMode_Shape.eArcCircle) {
							as_corners_cnt = 3;
						}
						if (myShape == MyBase.eDrawMode_Shape.eAngle_Adj) {
							as_corners_cnt = 3;
						}
						if (j.HasChildNodes) {
							if (j.LocalName == "list") {
								// Each "obj" child comes back as its own XML string, which is
								// parsed again below to reach the point text.
								var contact_list_xml = TMA_Cloud.xCloud.BuildStrsFromListOf (indent, "obj", j);
								int list_cnt = 0;
								foreach (var contact_str_xml in contact_list_xml) {
									int x_int = 0;
									int y_int = 0;

									// list_cnt is advanced once per obj, not per inner node, so
									// every node inside one obj gets the same corner-or-free-draw
									// decision.
									foreach (System.Xml.XmlNode n in TMA_Cloud.CloudML.Get_XmlDocElement (indent, contact_str_xml)) {
										string g_str = n.InnerText;
										if (granular) {
											MyDebug.DPrint (Global.sprintf ("{0}grid point string: {1}", indent, g_str));
										}
										// Splits at the first comma: "12,34" gives x_str "12" and
										// y_str "34". Text without a comma makes IndexOf return
										// -1, and Remove then throws ArgumentOutOfRangeException.
										// Non-integer parts make Convert.ToInt32 throw
										// FormatException. Both exceptions land in the catch
										// below.
										string x_str = g_str.Remove (g_str.IndexOf (","));
										string y_str = g_str.Remove (0, g_str.IndexOf (",") + 1);
										x_int = Convert.ToInt32 (x_str);
										y_int = Convert.ToInt32 (y_str);
										if (list_cnt < as_corners_cnt) {
											gridPoint_AdjCorners_List.Add (new MyPoint_Rel (x_int, y_int));
										} else {
											// Free-draw points go through gridPt_FreeDrawListAdd
											// instead of a direct Add, unlike the corner points.
											gridPt_FreeDrawListAdd (indent, new MyPoint_Rel (x_int, y_int));
										}
									}
									list_cnt += 1;
								}
							} else {
								MyDebug.DPrint (Global.sprintf("{0}invalid contact string: {1}",indent,j.LocalName));
							}
						}
					}
				} else {
					MyDebug.DPrint (Global.sprintf(	"{0}invalid grid point list xml: {1}",indent,list_xml));
				}
			} catch (Exception ex) {
				// Any exception ends the parse; points already added before the failure stay in
				// the lists, and the error is logged without asserting.
				Global.DumpException_no_Assert (ex, "", "ParseGridPts");
			}
		}

		/// <summary>
		/// Builds a plain line shape. The base stack gets the eLine shape string, left-to-right
		/// horizontal direction and centred alignment; the endpoints are percentages of the owner.
		/// </summary>
		public MyDrawnShape(string indent, MyBase owner, MyPoint_Rel PtStart, MyPoint_Rel PtEnd, int width, MyColor color)
			: base(indent, getShapeStr(MyBase.eDrawMode_Shape.eLine), null, true, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center){

			// These asserts record what the style XML must supply: a non-zero width, a non-clear
			// colour and both endpoints.
			MyDebug.DoAssert ((width != 0), "must have width here, check xml style");
			MyDebug.DoAssert ((color != null), "must have color here, check xml style");
			MyDebug.DoAssert (!color.Equals (MyColors.Clear), "must have non-clear color here, check xml style");
			MyDebug.DoAssert ((PtStart != null), "must have start point here, check xml style");
			MyDebug.DoAssert ((PtEnd != null), "must have start point here, check xml style");

			myShape = MyBase.eDrawMode_Shape.eLine;

			setmyOwner (indent, owner);
			// Width and colour go into the override fields, so this line carries its own stroke
			// rather than one from a style.
			StrokeWidth_override = width;
			StrokeColor_override = color;
			isVisible = true;
			PtPct_Start = PtStart;
			PtPct_End = PtEnd;

			// Coordinates are percentages, so a value above 100 on either axis of either point is
			// logged with the owner and both points, then asserted; negative values are not
			// checked here.
			if ((PtPct_End.X > 100f) || (PtPct_End.Y > 100f) || (PtPct_Start.X > 100f) || (PtPct_Start.Y > 100f)) {
				MyDebug.DPrint_whereFrom (Global.sprintf ("DrawnLine constructor: {0}   start: {1}   end: {2}", Dynamics.NamedPtr_rect (this.myOwner), PtPct_Start.ToString (), PtPct_End.ToString ()));
				MyDebug.DoAssert (false, "Can't have lines > 100% ");
			}
			// Gives the rectangle a back reference to this shape.
			myRect.owner = this;
        }
				public string getShapeGrid () {
					// Fixed-width columns for aligned debug output: {0,4} right-aligns in four
					// characters and {1,-4} left-aligns, so grid 3,7 prints as "   3:7   ".
					return Global.sprintf ("grid_x:y {0,4}:{1,-4} w:h {2,4}:{3,-4}        ", getGrid_X, getGrid_Y, getGrid_W, getGrid_H);
			}

		public string NamedPtr {
			get
			{ return Global.AddLeading_Hex ("Shape", LB_myInstanceNumber); }
		}
		public string ToString() {
			string output;
			// With myStart set, the endpoints are printed as named objects; otherwise the percent
			// points are printed, with "-null-" for a missing one, plus cursorTouched.
			if (myStart != null) {
				output = Global.sprintf ("{0} {1}  from/to {2} ==>> {3}    width: {4}   color {5}    {6}" , 
					Dynamics.NamedPtr (this), 
					Dynamics.NamedPtr (myOwner), 
					Dynamics.NamedPtr (myStart), 
					Dynamics.NamedPtr (myEnd), 
					StrokeWidth, StrokeColor.ToString (), 
					myShape);
			} else {
				output = Global.sprintf ("{0} {1} from/to {2}/{3}    width: {4}   color {5}    {6}  {7}", 
					Dynamics.NamedPtr (this), 
					Dynamics.NamedPtr (myOwner), 
					PtPct_Start != null ? PtPct_Start.ToString () : "-null-", 
					PtPct_End != null ? PtPct_End.ToString () : "-null-", 
					StrokeWidth, 
					StrokeColor?.ToString (), myShape, 
					cursorTouched?.ToString ());
			}
			return output;
        }
        //********************************************************************************************
		public static MyColor getColor_From(int num) {
			// Any index outside the table falls back to entry 0; for example, -1 or
			// ShapeColorList.Length both return ShapeColorList[0].color.
			if ((num < 0) || (num >= ShapeColorList.Length))
				num = 0;
			return ShapeColorList [num].color;
		}
		/// <summary>
		/// Maps thickness levels 1 to 4 to stroke widths per platform: Mac gives 1, 2, 4, 6; iOS
		/// gives 1, 2, 3, 4; all others give 2, 4, 6, 8. Any other level returns the thinnest width
		/// for that platform.
		/// </summary>
		public static int getThick_From (int num) {
			if (APP.isMAC) {
					switch (num) {case 1: return 1; case 2: return 2; case 3: return 4; case 4: return 6;}
					return 1;
			}
			if (APP.isIOS) {
					switch (num) {case 1: return 1; case 2: return 2; case 3: return 3; case 4: return 4;}
					return 1;
			}
			switch (num) {case 1: return 2; case 2: return 4; case 3: return 6; case 4: return 8;}
			return 2;
		}
        public static ML.EntityPair getColorInt_From(int num)
        {
            // An index at or above the table length falls back to entry 0.
            if (num >= ShapeColorList.Length)
                num = 0;
            return ShapeColorList[num].ent;
        }
		/// <summary>
		/// Public read-only views that turn the stored level and index numbers into an actual width
		/// or MyColor each time they are read.
		/// </summary>
		public int curLine_Thick { get { return getThick_From (curLine_ThickNum); } }
		public MyColor curLine_Color { get { return getColor_From (curLine_ColorNum); } }
		public int curFD_Thick { get { return getThick_From (curFD_ThickNum); } }
		public MyColor curFD_Color { get { return getColor_From (curFD_ColorNum); } }

        //********************************************************************************************
		int curFD_ColorNum {
			get { return getFree_draw_color; }
			set { setFree_draw_color (value); }
		}
		int curFD_ThickNum {
			get { return getFree_draw_thick; }
			set { setFree_draw_thick (value); }
		}
		int curFD_DashNum {
			get { return getFree_draw_dash; }
			set { setFree_draw_dash (value); }
		}

		int curLine_ThickNum {
			get { return getShape_thick; }
			set { setShape_thick (value); }
		}
		public int curLine_ColorNum {
			get { return getShape_color; }
			set { setShape_color (value); }
		}
		public int curLine_DashNum {
			get { return getShape_dash; }
			set { setShape_dash (value); }
		}


		  /// <summary>
		  /// Builds the free-draw toolbar: an action row with pencil, eraser, clear and format
		  /// buttons, plus thickness, colour and dash option rows. FD_DashList is not created here,
		  /// so it must already exist before this call.
		  /// </summary>
		  public void addFDButtons(string indent)
          {
			int but_W = SysConst.kDef_ShapeButton_WH;
			int but_H = SysConst.kDef_ShapeButton_WH;
	       // Every button is the same square and shares this single touch rectangle instance.
	       MyRectangle touch_Rect = new MyRectangle (0, 0, but_W, but_H);

			FD_ThickList = new MyLinkedList<MyShapeButton> ("");
			FD_ColorList = new MyLinkedList<MyShapeButton> ("");
			FD_ButtonList = new MyLinkedList<MyShapeButton> ("");

			// Each action button is also kept in its own field through the assignment inside Add,
			// so it can be reached later without searching the list.
			FD_ButtonList.Add(myBut_FD = 			new MyShapeButton(indent, 
				new MyXml(ML.mrow(ML.mo(Entity.Pencil,		"")	)), 
				touch_Rect, new MyTouches(myBut_FreeDraw,			null, null)) );
			FD_ButtonList.Add(myBut_FD_Eraser = 	new MyShapeButton(indent, 
				new MyXml(ML.mrow(ML.mo(Entity.Eraser,		"")	)), 
				touch_Rect, new MyTouches(myBut_FreeDraw_erase,		null, null)) );
			FD_ButtonList.Add(myBut_FD_Clr = 		new MyShapeButton(indent, 
				new MyXml(ML.mrow(ML.mo(Entity.Brush,		"")	)), 
				touch_Rect, new MyTouches(myBut_FreeDraw_Clr,		null, null)) );
			FD_ButtonList.Add(myBut_FD_Format =		new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(Entity.Pencil_1,	""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Format_,		null, null)) );

			FD_ThickList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(Entity.Thick_1,		""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Thick_1,		null, null)) );
			FD_ThickList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(Entity.Thick_2,		""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Thick_2,		null, null)) );
			FD_ThickList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(Entity.Thick_3,		""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Thick_3,		null, null)) );
			FD_ThickList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(Entity.Thick_4,		""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Thick_4,		null, null)) );

			// Colour buttons take entries 0 to 6 of ShapeColorList, so the table must hold at
			// least seven entries or this indexing throws.
			FD_ColorList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(ShapeColorList[0].ent,	""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Color_0,		null, null)) );
			FD_ColorList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(ShapeColorList[1].ent,	""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Color_1,		null, null)) );
			FD_ColorList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(ShapeColorList[2].ent,	""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Color_2,		null, null)) );
			FD_ColorList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(ShapeColorList[3].ent,	""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Color_3,		null, null)) );
			FD_ColorList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(ShapeColorList[4].ent,	""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Color_4,		null, null)) );
			FD_ColorList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(ShapeColorList[5].ent,	""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Color_5,		null, null)) );
			FD_ColorList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(ShapeColorList[6].ent,	""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Color_6,		null, null)) );

			FD_DashList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(Entity.LineNotDashed,	""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Dash_0,		null, null)) );
			FD_DashList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(Entity.LineDashed,		""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Dash_1,		null, null)) );
			FD_DashList.Add(new MyShapeButton(indent, 
				new MyXml(ML.mrow((ML.mo(Entity.LineDotted,		""))	)), 
				touch_Rect, new MyTouches(myBut_FD_Dash_2,		null, null)) );

			#region genButtonsForList
			// Buttons are added as children before they are sized below.
			foreach (MyShapeButton v in FD_ButtonList)	myAddChild (indent, v, false, -1, false);
			foreach (MyShapeButton v in FD_ColorList)	myAddChild (indent, v, false, -1, false);
			foreach (MyShapeButton v in FD_ThickList)	myAddChild (indent, v, false, -1, false);
			foreach (MyShapeButton v in FD_DashList)	myAddChild (indent, v, false, -1, false);
			#endregion

			#region NOT IN color row;  set buttons, draw any icons
			// The action row gets a fixed size and skipped position calculation but no
			// setBorderType call; the option rows below get both.
			foreach (MyShapeButton v in FD_ButtonList) {v.skipCalc_XY = true;
				v.Set_fixed_Size (indent, but_W, but_H);	v.SetChildSingleNodeSize  (indent, null, null, false, 0);}
			#endregion
			#region IS color row, set buttons, draw any icons
			foreach (MyShapeButton v in FD_ThickList) {	v.skipCalc_XY = true;
				v.Set_fixed_Size (indent, but_W, but_H);	v.SetChildSingleNodeSize  (indent, null, null, false, 0);
				v.setBorderType (eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);}
			#endregion
			#region IS color row, set buttons, draw any icons
			foreach (MyShapeButton v in FD_ColorList) {	v.skipCalc_XY = true;
				v.Set_fixed_Size (indent, but_W, but_H);	v.SetChildSingleNodeSize  (indent, null, null, false, 0);
				v.setBorderType (eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);}
			#endregion
			#region IS color row; set buttons, draw any icons
			foreach (MyShapeButton v in FD_DashList) { v.skipCalc_XY = true;
				v.Set_fixed_Size (indent, but_W, but_H);	v.SetChildSingleNodeSize  (indent, null, null, false, 0);
				v.setBorderType (eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);}
			#endregion
			#region ACTION BUTTON
			if (myBut_FD_Format != null) {
				myBut_FD_Format?.Set_fixed_Size (indent, but_W, but_H);	myBut_FD_Format?.SetChildSingleNodeSize  (indent, null, null, false, 0);
				myBut_FD_Format.skipCalc_XY = true;
			}
			#endregion
			#region Line Icon
			// The icon is drawn once every button exists and is sized.
			do_FD_Icon(indent);
			#endregion
			#region turn OFF all the FORMAT button buttons
			// All format option rows start hidden.
			FD_turnFormatButtons("", false);
			#endregion

			// Runs last so that every list it may touch is already filled.
			setupSelectedStuff (indent, false);
		}

		/// <summary>
		/// Builds the line format controls: a settings button and the thickness and colour rows.
		/// The dash row comes from addShapeDashButtons.
		/// </summary>
		public void addShapeFormatButtons(string indent){
			int but_W = SysConst.kDef_ShapeButton_WH;
			int but_H = SysConst.kDef_ShapeButton_WH;
			MyRectangle touch_Rect = new MyRectangle (0, 0, but_W, but_H);

			// Stored in a field so that visibility can be switched on below for graph equation
			// boxes.
			myBut_Line_Format = new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.Settings,			""))), 
				touch_Rect, new MyTouches(myBut_Line_Format_,	null, null));

			#region buttons rows 1,2...   Thickness, Color, Arrow, and Dash rows
			// getting row 1
			Line_ThickList = new MyLinkedList<MyShapeButton> ("");
			Line_ThickList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.Thick_1,		""))), touch_Rect, new MyTouches(myBut_Line_Thick_1,		null, null)) );
			Line_ThickList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.Thick_2,		""))), touch_Rect, new MyTouches(myBut_Line_Thick_2,		null, null)) );
			Line_ThickList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.Thick_3,		""))), touch_Rect, new MyTouches(myBut_Line_Thick_3,		null, null)) );
			Line_ThickList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.Thick_4,		""))), touch_Rect, new MyTouches(myBut_Line_Thick_4,		null, null)) );
			// getting row 2
			Line_ColorList = new MyLinkedList<MyShapeButton> ("");
			Line_ColorList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(ShapeColorList[0].ent,	""))), touch_Rect, new MyTouches(myBut_Line_Color_0,		null, null)) );
			Line_ColorList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(ShapeColorList[1].ent,	""))), touch_Rect, new MyTouches(myBut_Line_Color_1,		null, null)) );
			Line_ColorList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(ShapeColorList[2].ent,	""))), touch_Rect, new MyTouches(myBut_Line_Color_2,		null, null)) );
			Line_ColorList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(ShapeColorList[3].ent,	""))), touch_Rect, new MyTouches(myBut_Line_Color_3,		null, null)) );
			Line_ColorList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(ShapeColorList[4].ent,	""))), touch_Rect, new MyTouches(myBut_Line_Color_4,		null, null)) );
			Line_ColorList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(ShapeColorList[5].ent,	""))), touch_Rect, new MyTouches(myBut_Line_Color_5,		null, null)) );
			Line_ColorList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(ShapeColorList[6].ent,	""))), touch_Rect, new MyTouches(myBut_Line_Color_6,		null, null)) );

			#region genButtonsForList
			// The settings button is added as a child ahead of the option rows.
			myAddChild (indent, myBut_Line_Format, false, -1, false);
			foreach (var v in Line_ThickList)	myAddChild (indent, v, false, -1, false);
			foreach (var v in Line_ColorList)	
				myAddChild (indent, v, false, -1, false);
			#endregion

			#region draw the edit tools sheet under the Stroke width control, the first buttons are 'Editing'-type buttons
			#region NOT IN thickness row;  set buttons, draw any icons
			// Same sizing and border setup as the free-draw option rows, so both toolbars look
			// alike.
			foreach (var v in Line_ThickList) {
				v.skipCalc_XY = true;
				v.Set_fixed_Size (indent, but_W, but_H);	v.SetChildSingleNodeSize  (indent, null, null, false, 0);
				v.setBorderType (eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);}
			#endregion
			#region IS color row, set buttons, draw any icons
			foreach (var v in Line_ColorList) {
				v.skipCalc_XY = true;
				v.Set_fixed_Size (indent, but_W, but_H);	v.SetChildSingleNodeSize  (indent, null, null, false, 0);
				v.setBorderType (eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);}
			#endregion
			#region ACTION BUTTON
			if (myBut_Line_Format != null) {
				myBut_Line_Format?.Set_fixed_Size (indent, but_W, but_H);	myBut_Line_Format?.SetChildSingleNodeSize  (indent, null, null, false, 0);
				myBut_Line_Format.skipCalc_XY = true;
			}
			#endregion
			#region Line_Icon
			do_Line_Icon(indent);
			#endregion
			// For graph equation boxes the settings button is made visible explicitly; the option
			// rows are still hidden on the next step.
			if (isGraphEquationBox) {
				myBut_Line_Format.MySetIsVisible (indent, true);
			}
			#region turn OFF all the FORMAT button buttons
			Line_turnFormatButtons("", false);
			#endregion
			#endregion
			#endregion
			setupSelectedStuff (indent, false);
		}

		/// <summary>
		/// Builds the dash row: three dash styles, plus four arrow styles when withArrows is true,
		/// so Line_DashList ends up with 3 or 7 buttons.
		/// </summary>
		public void addShapeDashButtons(string indent,bool withArrows = false) {
			int but_W = SysConst.kDef_ShapeButton_WH;
			int but_H = SysConst.kDef_ShapeButton_WH;
			MyRectangle touch_Rect = new MyRectangle (0, 0, but_W, but_H);
			#region buttons rows 3    DASH ROW
			Line_DashList = new MyLinkedList<MyShapeButton> ("");
			Line_DashList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.LineNotDashed,	""))), touch_Rect, new MyTouches(myBut_Line_Dash_0,		null, null)) );
			Line_DashList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.LineDashed,		""))), touch_Rect, new MyTouches(myBut_Line_Dash_1,		null, null)) );
			Line_DashList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.LineDotted,		""))), touch_Rect, new MyTouches(myBut_Line_Dash_2,		null, null)) );

			if (withArrows) {
				Line_DashList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.LineNote,				""))), touch_Rect, new MyTouches(myBut_Line_Arrow_0,		null, null)) );
				Line_DashList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.LineNote_ArrowStart,		""))), touch_Rect, new MyTouches(myBut_Line_Arrow_1,		null, null)) );
				Line_DashList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.LineNote_ArrowEnd,	""))), touch_Rect, new MyTouches(myBut_Line_Arrow_2,		null, null)) );
				Line_DashList.Add(new MyShapeButton(indent, new MyXml(ML.mrow(ML.mo(Entity.LineNote_Arrows,		""))), touch_Rect, new MyTouches(myBut_Line_Arrow_3,		null, null)) );
			}
			#region genButtonsForList
			foreach (var v in Line_DashList)	myAddChild (indent, v, false, -1, false);
			#endregion
			#region IS dash row; set buttons, draw any icons
			foreach (var v in Line_DashList) {	v.skipCalc_XY = true;
				v.Set_fixed_Size (indent, but_W, but_H);	v.SetChildSingleNodeSize  (indent, null, null, false, 0);
				v.setBorderType (eBorderType.All, eBorderType.none, eBorderType.none, eBorderType.none);}

			#region initial setup
			// Resets the stored line dash, through setShape_dash, to index 0, which matches the
			// first button in the row, LineNotDashed.
			curLine_DashNum = 0;

			#endregion
			#endregion
			#endregion

			// Called again after the dash row exists, as it was after the other rows were built.
			setupSelectedStuff (indent, false);
		}
	}
}
