/*
 * Models one leaf glyph of an equation (an mo, mi, mn or mtext element) together with its resolved
 * entity, its character text, font and size. Construction resolves the glyph to an entity pair,
 * falling back to Entity.Space, then sets the font size, which triggers the size calculation, so
 * the entity and myUChar must be set first. FromXml_Node parses an element into a node, reports
 * any cursor flag through its ref parameters and then applies the element's attributes.
 * MyNode_Down and MyNode_Tapped route touches first to the node's own ButtonClick_Action, then to
 * its text field's action, then to editing or selection. getMyScaler and doMySizeCalc turn the
 * entity bitmap size or the measured string size into the node's size.
 */
using System;

namespace EqE_App
{
	public class MyNode
		: MyBase
	{

		//===============================
		//===============================
		//===============================
		public bool isIconButton;
		/// <summary>The node takes no cursor (the cursor skips it).</summary>
		public bool noCursors;

		public eCursorLoc CursorLoc;

		public bool myIsActionable;

		private MyColor __myFontColor = null;

		/// <summary>
		/// Character text used for measuring, equality, isEqualTo and XML output; InitNode takes it
		/// from the entity's UCode, or from the entity's string when that UCode is not valid.
		/// </summary>
		public string myUChar;

		/// <summary>
		/// Width for height h that keeps myWidth:myHeight, e.g. myWidth 40, myHeight 20, h 10 gives
		/// 10/20*40 = 20; when either side is 1 the current width is returned unchanged.
		/// </summary>
		public int keepAspectRatio_w(int h) // calc a _w that keeps 
		{
			int w = myWidth;
			if (myWidth != 1 && myHeight != 1) {  // don't bother calc aspect ratio if either w:h is 1, assume an ini pb value
				w = (int)((float)h / myHeight * myWidth);
			}
			return w;
		}

		/// <summary>
		/// Height for width w at the same ratio, e.g. myWidth 60, myHeight 20, w 30 gives 30/60*20
		/// = 10; a side of 1 returns myHeight unchanged.
		/// </summary>
		public int keepAspectRatio_h(int w) // calc a _h that keeps 
		{
			int h = myHeight;
			if (myWidth != 1 && myHeight != 1) { // don't bother calc aspect ratio if either w:h is 1, assume an ini pb value
				h = (int)((float)w / myWidth * myHeight);
			}
			return h;
		}

		//===============================
		private float ___myFontSizeModifier = 1f;

		/// <summary>
		/// Placeholder with no owner; InitNode replaces it with a FontDef owned by this node.
		/// </summary>
		private FontDef ___myFontDef = new FontDef(SysConst.kDef_Node_FontSize, eFontType.Default, null);

		/// <summary>
		/// Shared counter; each constructor takes the next value as LB_myInstanceNumber.
		/// </summary>
		private static int instanceCnt = 0;

		private static MyPoint OnDownPt = new MyPoint(0, 0);

		/// <summary>
		/// The fixedXml flag that InitNode reports is dropped by this overload; use the ref
		/// overload to read it.
		/// </summary>
		public MyNode(string indent, string glyph, MyRectangle rect, bool read_only, MyTouches act = null) : 
			base(indent, glyph, rect, read_only, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center)
        {
			LB_myInstanceNumber = instanceCnt++;
			bool fixedXml = false;
			doNotAlign = true;
			InitNode(indent, glyph, rect, read_only, act, ref fixedXml);
        }

		public MyNode(string indent, string glyph, MyRectangle rect, bool read_only, MyTouches act, ref bool fixedXml) :
			base(indent, glyph, rect, read_only, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center)
		{
			LB_myInstanceNumber = instanceCnt++;
			doNotAlign = true;
			InitNode(indent, glyph, rect, read_only, act, ref fixedXml);
		}

		public void InitNode(string indent, string glyph, MyRectangle rect, bool read_only, MyTouches act, ref bool fixedXml)
        {
			// Order matters: the font def must exist before setMyNodeFontSize on the last line,
			// and myEntity and myUChar must be set before it, because it runs doMySizeCalc.
			myType?.SetBit(bClassType.myNode);
			doNotAlign = true;
			_myFontDef = new FontDef(SysConst.kDef_Node_FontSize, eFontType.Default, this);
			isNodeOrStkSelectable = true;
			myIsActionable = true;
		    this.ButtonClick_Action = act;
			ML.EntityPair entity = null;
			bool notEntity;
			// Only the entity out-value is used here; the returned UCode string is ignored.
			getUCode(glyph, out entity, out notEntity);
			// fixedXml is only ever raised to true here, never cleared, so a caller's flag stays
			// true across several nodes once any glyph misses the entity-name lookup.
			if (notEntity)
			{
				fixedXml = notEntity;
			}
			setMyEntity(indent, entity);
			if (entity != null)
			{
				this.myUChar = entity.getUCode();
				if (!APP.isValid(myUChar))
				{
					this.myUChar = entity.getStr();
				}
			}
			else
			{
				// No entity for the glyph, so the node becomes a space to keep layout and sizing
				// working.
				DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0} {1}  NO ENTITY for '{2}'", indent, Dynamics.NamedPtr(this), glyph), DebugStuff.MyDebug.kDeepStack);
				DebugStuff.MyDebug.DPrint_eyeCatcher(DebugStuff.Global.sprintf("{0} {1}  NO ENTITY for '{2}'       replace with Entity.Space", indent, Dynamics.NamedPtr(this), glyph));
				entity = Entity.Space;   // if all else fails ... spaces 'n' dashes are pretty resuable ....................
				setMyEntity(indent, entity);
				this.myUChar = entity.getUCode();
				if (!APP.isValid(myUChar))
				{
					this.myUChar = entity.getStr();
				}
			}

			string fixedStr = "no-entity";
			if (entity == null)
			{
				entity = ML.getEntityPair(glyph);
			}
			if (entity != null)
			{
				// The label uses the entity's name with ampersand escaping undone, or the raw
				// glyph when that is empty, and trailing ';' characters removed.
				fixedStr = TMA_Cloud.CloudML.unfixAmpEntity(entity.getEntity());
				if (fixedStr == "")
				{
					fixedStr = glyph;
				}
				fixedStr = fixedStr.TrimEnd(';');  // #nbsp; comes across as #nbsp;          
			}
			// Both minus entities get half of kSupExtraMargin_X as extra horizontal margin.
			if (entity == Entity.minus || entity == Entity.Minus)
			{
				this.ExtraMargin_X = SysConst.kSupExtraMargin_X / 2; // # need this, don't know why ..............
			}

			this.LB_NamedPtr = "Node_" + fixedStr;
			this.setMyNodeFontSize(indent, SysConst.kDef_Node_FontSize);
		}



        /// <summary>
        /// Two entity nodes match only when they hold the same EntityPair object; otherwise,
        /// including an entity node against a plain one, the myUChar strings decide. Anything that
        /// is not a MyNode is unequal.
        /// </summary>
        public bool Equals(System.Object obj)
        {
            bool isSame = false;

            if (obj is MyNode)
            {
                MyNode other = (MyNode)obj;
				if (isEntity() && other.isEntity())
				{
					isSame = myEntity == other.myEntity;  // compare the address, not the entry
				}
                else
				{
					isSame = myUChar == other.myUChar;
				}
            }

            return isSame;
        }

		public bool isEntityIcon()
		{
			bool isIcon = false;
			if (isEntity() && myEntity.getIsIcon())
			{
				isIcon = true;
			}
			return isIcon;
		}

		/// <summary>
		/// Beyond the entity's font flag, any node whose myUChar is known to ML by name or by UCode
		/// also counts as a font, so this can be true for a node with no entity.
		/// </summary>
		public bool isEntityFont()
		{
			bool isFont = false;
			if (isEntity() && myEntity.getIsFont())
			{
				isFont = true;
			}
			// catch all for the ones that I've forgotten
			if (!isFont)
			{
				if (ML.getEntityPair_Name(myUChar) != null || ML.getEntityPair_UCode(myUChar) != null)
				{
					isFont = true;
				}
			}
			return isFont;
		}

		/// <summary>
		/// With no argument: true when any entity is set. With an argument: true only when both
		/// entities have the same UCode. Always false when the node has no entity.
		/// </summary>
		public bool isEntity(ML.EntityPair ent = null)
			//====================================================
		{
			if (myEntity == null) return false;
			if (ent != null)
			{
				if (myEntity.getUCode() == ent.getUCode()) return true;
			}
			else if (this.myEntity != null) return true;
			return false;
		}

		public string DumpExtraStuff()
		{
			string dump = "";

			return base.DumpExtraStuff() + "           " + dump;
		}

		// make this one specific to node  ..........
		public string GetXml(string indent)
			//=========================================
		{
			// Rebuilds the markup from myUChar and the element name saved in _myXmlElement; indent
			// is not used.
			return ML.fixXml(ML.CreateXml(myUChar, _myXmlElement));
		}

		// one test file needs the fixed flag ..........
		public static string getUCode(string g, out ML.EntityPair entity, out bool notEntity)
		{
			// Null or empty input returns " " with entity null and notEntity false. Otherwise the
			// lookup is by entity name first; a miss sets notEntity and retries with g as a UCode.
			// The result is the entity's UCode, or g unchanged when both lookups miss.
			notEntity = false;
			entity = null;     // gotta start somewhere ..... ;)
			string uCode = g;
			if ((g == null) || (g == ""))
			{
				return " ";
			}

			entity = ML.getUCodeFor_Entity(g);
			if (entity == null)
			{
				notEntity = true;
				entity = ML.getEntityPair_UCode(g);
			}
			// ok, got a '==' here .....
			if (entity != null)
			{
				return entity.getUCode();
			}
			else
			{
				return uCode;
			}
		}

		public static MyNode FromEntity_Node(ML.EntityPair ent, string attribs = "")
		{
			// Turns the entity into markup through ML.mo and parses it back, so the result is
			// built the same way as a node read from XML.
			return FromXml_Node("", new MyXml(
			ML.mo(ent, attribs)));
		}

		public static MyNode FromXml_Node(string indent, MyXml xml)
		{
			// Convenience overload: not read-only, no action, and the fixedXml and cursor results
			// are discarded.
			bool fixedXml = false;
			MyBase dummy = null;
			return FromXml_Node(indent, xml, false, null, ref fixedXml, ref dummy);
		}

		public static MyNode FromXml_Node(string indent, MyXml xml, bool read_only, MyTouches act)
		{
			// Same as above but keeps read_only and the action; the fixedXml and cursor results
			// are still discarded.
			bool fixedXml = false;
			MyBase dummy = null;
			return FromXml_Node(indent, xml, read_only, act, ref fixedXml, ref dummy);
		}

		public static MyNode FromXml_Node(string indent, MyXml xml, bool read_only, MyTouches act, ref bool fixedXml, ref MyBase cursor, bool for_undo_redo = false)
			//===================================================
		{
			// Parses the element and its attributes, builds the node from the inner text, hands
			// back a cursor node if an attribute asks for one, then swaps in the node font def and
			// applies the attributes.
			MyNode node = null;

			System.Xml.XmlElement xele = ML.Get_XmlDocElement(indent, xml, false, false);
			MyAttrs attr = MyAttrs.GetAttribs(indent, xele);
			string mySeq = attr.sequence;
			int fSize = SysConst.kDef_Node_FontSize;
			DebugStuff.MyDebug.DoAssert(xele != null, "MUST have valid document here");
			DebugStuff.MyDebug.DoAssert(ML.isNodeElement(xele.LocalName), "MUST only call this with a   mo, mi, mn or mtext  element: " + xele.LocalName);
			string innerText = xele.InnerText;
			// Empty inner text becomes a single space so the node still resolves to an entity and
			// gets a measurable size.
			if (innerText.Equals(""))
			{
				// got a combo of empty & whitespace ....
				innerText = " ";  // need a space
			}
			string myElement = xml.xmlElement;
			// Only its fontSize is used, as the size for the node font def set below.
			FontDef mf = new FontDef(fSize, eFontType.Node_Default, null);
			node = new MyNode(indent, innerText, null, read_only, act, ref fixedXml);
			attr.owner = node;
			// cursor_lt, cursor_rt and cursor_box are checked in that order on the same node; when
			// several are set, setCursor runs for each and the box call comes last.
			if (attr.cursor_lt)
			{
				cursor = node;
				cursor.setCursor(indent, eCursorLoc.Left);
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}my_cursor:     Have a cursor_lt: {1} ", indent, cursor.namedPtr));
			}
			if (attr.cursor_rt)
			{
				cursor = node;
				cursor.setCursor(indent, eCursorLoc.Right);
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}my_cursor:     Have a cursor_rt: {1} ", indent, cursor.namedPtr));
			}
			if (attr.cursor_box)
			{
				cursor = node;
				cursor.setCursor(indent, eCursorLoc.Box);
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}my_cursor:     Have a cursor_box: {1} ", indent, cursor.namedPtr));
			}

			// Replaces the font def made in InitNode, whose size calculation already ran at the
			// default node size.
			node._myFontDef = new FontDef(mf.fontSize, eFontType.Node_Default, node);
			node._myFontDef._myBase = node;   // hmmmmmm .......
			node.myVertAlign = eVertAlign.Center;   // this can be overridden later, but all nodes centre vert by default
			// GetXml later reuses this element name when it rebuilds the markup.
			node._myXmlElement = myElement; // save complete xml
			node.applyAttrs(indent, attr, false);
			node._myFontDef.fontType = eFontType.NoChange;     // avoid reload of fontSize & fontColor inside 'applyAttrs', chain up.........
			return node;
		}

		/// <summary>
		/// Zoom factor, default 1, folded into getMyScaler as one of its multipliers.
		/// </summary>
		public float _myZoomScaler
		{
			get { return this.___myFontSizeModifier; }
			set { this.___myFontSizeModifier = value; }
		}

		public  eKeyBehavior MyNode_Down(string indent, MyPoint pt)
		{
			// Priority: the node's own onDown, then the text field's onDown (called with this
			// node), then keyboard stays on for an editable node or a selectable field; otherwise
			// menus and keyboard are both turned off.
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}      {2}    {3}", indent, Dynamics.NamedPtr_rect(this), pt.ToString(), myType.ToString()));

			MyBase tf = this.Get_TextField(indent);
			if ((ButtonClick_Action != null)
				 && (ButtonClick_Action.onDown != null)
			   )
			{
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}    Do ButtonClick_Action Down", indent, Dynamics.NamedPtr(this)));
				return ButtonClick_Action.onDown(this);
			}
			else if ((tf != null)
				 && (tf.ButtonClick_Action != null)
				 && (tf.ButtonClick_Action.onDown != null)
			   )
			{
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}    Do ButtonClick_Action", indent, Dynamics.NamedPtr(this)));
				return tf.ButtonClick_Action.onDown(this);
			}
			else if (isEditable || (tf != null && tf.isSelectable))
			{
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}    myIsEditable", indent, LB_NamedPtr));
				return eKeyBehavior.LeaveKeyboard_On;
			}

			return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
		}
		public eKeyBehavior MyNode_Tapped(string indent, MyPoint pt, bool shifted)
		{
			// Same three-level routing as MyNode_Down, but acting on release through onUp.
			bool traceIt = APP.Debug_EqEditTouches;
			if (traceIt)
			{
				DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}{1}      {2}", indent, Dynamics.NamedPtr_rect(this), this.myType.ToString()), false);
			}

			MyBase tf = this.Get_TextField(indent);
			MyBase parent = Get_Parent_ClassType<MyBase>(this);

			if (ButtonClick_Action != null)
			{
				if (parent != null)
				{
					if (traceIt)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}    Do ButtonClick_Action for diag: {2}", indent, Dynamics.NamedPtr(this), Dynamics.NamedPtr(parent)));
					}
				}

				MyDiagButton db = this.Get_myDiagButton();
				// A diagram button that is not visible swallows the tap.
				if ((db != null) && (!db.Get_MyIsVisible()))
				{
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Clicked NOT-visible button {1}", indent, (db != null) ? db.namedPtr : null));
					return eKeyBehavior.DoNothing; // hide or show buttons at close of the xmasTree
				}

				// Cursor blink is paused while the action runs; it is resumed only when the action
				// leaves the keyboard on.
				APP.setPauseCursorBlink(indent, true);

				eKeyBehavior ret = eKeyBehavior.DoNothing;
				// With no onUp set, the result is DoNothing.
				if (ButtonClick_Action.onUp != null)
				{
					ret = ButtonClick_Action.onUp(this);
					APP.ProcessKeyBehaviorRet(indent, ret);

					if (ret == eKeyBehavior.LeaveKeyboard_On)
					{
						APP.setPauseCursorBlink(indent, false); // don't keep menu open as well ........... :)
					}

					// An editable node with no key attached also gets the cursor placed inside it
					// after the action.
					if (isEditable != false && Get_myKey(false) == null)     // special ButtonClick_Action with a textbox??????
					{
						if (traceIt)
						{
							DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}    myIsEditable", indent, LB_NamedPtr));
						}
						APP.SelectField(indent, this, tf); // put cursor within node
						APP.RefreshMe(indent, this);
					}
				}
				return ret;   // not done yet ....... do ButtonClick_Action, right button down, add chars to 'my hangout' .................
			}
			else if ((tf != null) && (tf.ButtonClick_Action != null))
			{
				if (parent != null)
				{
					if (traceIt)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}    Do ButtonClick_Action for diag: {2}", indent, Dynamics.NamedPtr(this), Dynamics.NamedPtr(parent)));
					}
				}

				APP.setPauseCursorBlink(indent, true);
				// This branch calls onUp only when it is set.
				eKeyBehavior ret = eKeyBehavior.DoNothing;
				if (tf.ButtonClick_Action.onUp != null)
				{
					ret = tf.ButtonClick_Action.onUp(this);
				}
				if (ret == eKeyBehavior.LeaveKeyboard_On)
				{
					APP.setPauseCursorBlink(indent, false); // don't keep menu open as well ........... :)
				}
				return ret;   // not done yet ....... do onUp, right button down, add chars to 'my hangout' .................
			}
			else if (this.isEditable || (tf != null && tf.isSelectable))
			{
				if (traceIt)
				{
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}    myIsEditable", indent, LB_NamedPtr));
				}

				MyTextBox tb = this.Get_myTextBox();
				if (tb != null)
				{
					tb.myControl_TextBox?.HandleTouch(indent, this);
				}
				else
				{
					if (shifted)
					{
						// A bracket at either end of a fenced parent selects the whole parent
						// recursively instead of just the bracket.
						if (isAFenceNode(indent))
						{
							_myParent.DoSetSelected_Recur(indent, MyBase.eSelectType.selected, true);
						}
						else
						{
							DoSetSelected(indent, MyBase.eSelectType.selected, true);
						}
					}
					else
					{
						APP.SelectField(indent, this, tf); // put cursor within node
					}
				}

				APP.RefreshMe(indent, this);
				return eKeyBehavior.LeaveKeyboard_On;   // not done yet ....... do onUp, right button down, add chars to 'my hangout' .................
			}

			return eKeyBehavior.Menus_Off | eKeyBehavior.TurnKeyboard_Off;
		}

		public string NamedPtr_rect { get { return LB_NamedPtr + "   " + myRect_RO.ToString(); } }

		/// <summary>
		/// deep compare
		/// </summary>
		/// <param name="n"> </param>
		/// <returns></returns>
		public override bool isEqualTo(string indent, MyBase n)
		{
			// Compares only the runtime type and myUChar; the entity and attributes are not
			// checked.
			if (this.GetType() != n.GetType())
			{
				return false;
			}
			if (myUChar.Equals(((MyNode)n).myUChar))
			{
				return true;
			}
			return false;
		}

		public void Default_MouseClick_Action(int x, int y)
		{
			DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} should implement own MouseClick for this node    x:y {1}:{2}", this.LB_NamedPtr, x, y));
		}

		public FontDef _myFontDef
		{
			get
			{
				return ___myFontDef;
			}
			set
			{
				// The setter logs every replacement with a deep stack trace when either font debug
				// flag is on.
				if (APP.Debug_ShowFontSize || APP.Debug_FontDefs)
				{
					DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("{0}  new FontDef:   {1}", Dynamics.NamedPtr(this), (value == null) ? "-null-" : value.ToString()), DebugStuff.MyDebug.kDeepStack);
				}
				this.___myFontDef = value;
			}
		}

		public MyColor _myFontColor
		{
			get {return __myFontColor;}
			set {__myFontColor = value;}
		}

		public string _myHyperLink
		{
			get
			{
				// Reads as "" when the node has no attributes, and a write is ignored in that
				// case.
				if (_myAttr == null)
				{
					return "";
				}
				return _myAttr.hyperlink;
			}
			set
			{
				if (_myAttr != null)
				{
					_myAttr.hyperlink = value;
				}
			}
		}

		public void setMyEntity(string indent, ML.EntityPair ent)
		{ 
			// Only writer of the entity; myEntity and getMyEntity are read-only views of this
			// field.
			___myEntity = ent;
		}

		private ML.EntityPair ___myEntity = null;
		public ML.EntityPair getMyEntity() { return myEntity; }
		public ML.EntityPair myEntity
		{
			get
			{
				return ___myEntity;
			}
		}

		public bool isAFenceNode(string indent)
		{
			bool ret = false;
			// True only when the parent is fenced and this node is first or last on its list, e.g.
			// in a list of three, indexes 0 and 2 are fences and 1 is not.
			if (this._myParent != null && this._myParent.isFenced && this.List_Im_On != null)
			{
				int i = this.List_Im_On.IndexOf(this);
				if ((i == 0) || (i == this.List_Im_On.Count-1))
				{
					ret = true;
					DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     part of a fenced MyBase   {2}", indent, Dynamics.NamedPtr(this), Dynamics.NamedPtr(this._myParent)));
				}
			}
			return ret;
		}

		public float getMyScaler()
		{
			// Only the first of the sub/sup, units and b-units scalers that differs from 1 is
			// applied, because of the else-if chain. The attribute, zoom, over/under, function,
			// fraction and atomic scalers are then all multiplied in, and finally fontSize /
			// kDef_Bitmap_FontSize. For example, a sub/sup scaler of 0.7 with every other factor
			// at 1 and fontSize equal to the bitmap size gives 0.7.
			float scale = 1.0f;
			if (APP.isNotEqual_1f(_mySubSupScaler))
			{
				scale *= _mySubSupScaler;
			}
			else if (APP.isNotEqual_1f(_myUnitsScaler))
			{
				scale *= _myUnitsScaler;
			}
			else if (APP.isNotEqual_1f(_myBUnitsScaler))
			{
				scale *= _myBUnitsScaler;
			}
			scale *= (_myAttr.scaler * _myZoomScaler * _myOverUnderScaler * _myFunctionScaler * _myFracScaler * _myAtomicScaler);
			if (isNode_Frac && (null == Get_mySub(false)) && (null == Get_mySup(false)))
			{
				MyMathElement div = Get_mySubSup(false);
			}
			if (_myFontDef != null)
			{
				scale *= (float)_myFontDef.fontSize / SysConst.kDef_Bitmap_FontSize;
			}
			return scale;
		}

		public void doMySizeCalc(string indent, bool skipOrgSize = false)
		{
			// Icon, image and font entities are sized from the entity's own bitmap size, scaled by
			// getMyScaler. That path returns early, so skipOrgSize has no effect there.
			if (isEntity())
			{
				if ((myEntity.getIsIcon() == true) || (myEntity.getIsImage() == true) || (myEntity.getIsFont() == true))
				{
					if (APP.Debug_ShowFontSize)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     icon: '{2}'   {3}      {4}      getMyScaler() {5}", indent, Dynamics.NamedPtr(this), myEntity.getEntity(),
							_myFontDef.ToString(), _myAttr.ToStringSmall(), getMyScaler()));
					}
					if (APP.Debug_ShowFontSize)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     icon: '{2}'   _myZoomScaler {3}", indent, Dynamics.NamedPtr(this), myEntity.getEntity(), _myZoomScaler));
					}
					if (APP.Debug_ShowFontSize)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     icon: '{2}'   this._myFontDef.fontSize {3}", indent, Dynamics.NamedPtr(this), myEntity.getEntity(), _myFontDef.fontSize));
					}
					int width;
					int height;
					myEntity.getMySize(indent, out width, out height);
					// The unscaled size is recorded as the original size at the bitmap font size
					// before scaling.
					this.setOriginalSize(indent, new MySize(width, height), SysConst.kDef_Bitmap_FontSize);
					float fontSizeScaler = getMyScaler();
					if (APP.Debug_ShowFontSize)
					{
						DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     icon: '{2}'   ent size: {3}:{4}   fontSizeScaler : {5}", indent, Dynamics.NamedPtr(this), myEntity.getEntity(), width, height, fontSizeScaler));
					}
					width = (int)(width * fontSizeScaler);
					height = (int)(height * fontSizeScaler);
					// Truncation can reach zero, e.g. 3 * 0.3 = 0.9 becomes 0, so each side is
					// raised to 2 to keep the node visible.
					if (width == 0) { width = 2; }
					if (height == 0) { height = 2; }
					MySize iconSize = new MySize(width, height);
					this.setMySize_MinChk(indent, iconSize);
					return;
				}
			}

			if (this.myUChar == null)
			{
				return;
			} // leave original or default size assigned, ok for many LB_Sign boxes

			// Other nodes measure myUChar with the current font def, then apply the same scaler.
			MyRectangle mr = FontMgr.GetString_Size(indent, this.myUChar, _myFontDef);

			float scale = getMyScaler();

			MySize newSize = new MySize(mr.Width * scale, mr.Height * scale);

			if (APP.Debug_ShowFontSize)
			{
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}     MyUChar: '{2}' '{3}'       {4}      {5}    getMyScaler() {6}   _myFontSizeModifier: {7}", indent, Dynamics.NamedPtr(this), this.myUChar, DebugStuff.Global.getUcode_str(this.myUChar), mr.ToSize().ToString(), newSize.ToString(),
					getMyScaler(), this._myZoomScaler));
			}
			this.setMySize_MinChk(indent, newSize);

			// Unless skipped, the original size is reset to the new size at the bitmap font size.
			if (!skipOrgSize)
			{
				setOriginalSize(indent, mySize_RO, SysConst.kDef_Bitmap_FontSize); // cuz it may have changed, and many assumptions that it doesn't ...........
			}
		}

		public void setMyNodeFontSize(string indent, int value)
		{
			if (APP.Debug_ShowFontSize)
			{
				DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}{1}   fontSize: {2}     MyUChar: {3}   SysConst.kDef_Node_FontSize {4}", indent, Dynamics.NamedPtr(this), value,
					DebugStuff.Global.getUcode_str(this.myUChar), SysConst.kDef_Node_FontSize));
			}
			// Writes into the node's current font def and then recomputes the size, so this must
			// follow any replacement of _myFontDef.
			this._myFontDef.fontSize = value;

			if (myUChar != null)
			{
				doMySizeCalc(indent);  // if unknown cha, this gets called before glyph is set above .................
			}
		}

	}
}
