/*
 * Builds composite math layouts such as fractions, roots, sub/superscripts and under/over marks
 * from MathML-style XML fragments. Each combo is a horizontal stack with up to three children, in
 * order: an optional base, a vertical stack of upper/middle/lower rows, and an optional trailing
 * base. The constructor stores the element name first, then calls do_ComboBase, which builds the
 * vertical stack through loadVertStk. The index properties turn that element name into row
 * positions, so the _mid, _super, _sub, _over, _under and _empty accessors can read or swap a row.
 * The helper class walks up the parent chain, asking each enclosing combo where the cursor may
 * move.
 */
using System;
using System.Linq;
using System.Xml;
using System.Text;

using CoreGraphics;
using Foundation;
using CoreAnimation;

using DebugStuff;

using static DebugStuff.MyDebug;
using static DebugStuff.Global;




namespace EqE_App
{
    /// <summary>
    /// Derived classes supply cursor navigation, XML output and the whole-function selection and
    /// delete checks; this class owns construction and row bookkeeping.
    /// </summary>
    public abstract class MyComboBase : MyStack 
        {
		/// <summary>
		/// Top-down stack of the upper, middle and lower rows, in that order, holding only the rows
		/// that were present; the index properties below count positions in it.
		/// </summary>
		public MyStack _VertStk = null;
		/// <summary>
		/// Part placed before the vertical stack; null when base_xml is not valid or parsing gives
		/// null, and the getFirst_/getLast_ helpers read it without a null check.
		/// </summary>
		public MyStack _base    = null;
		/// <summary>
		/// Part placed after the vertical stack, added only when base1_xml is valid.
		/// </summary>
		public MyStack _base1   = null;
		
        /// <summary>
        /// Fills the four neighbours reachable from _cur_cursor; findNested stops climbing as soon
        /// as the requested direction comes back non-null.
        /// </summary>
        public abstract void getCursorOptions(
            string indent,
            MyBase _cur_cursor,
            out MyBase left,
            out MyBase right,
            out MyBase up,
            out MyBase down
            );
        
        public abstract bool xml2str(string indent,
            XmlNode xE,
            StringBuilder retSB,
            bool debug_this
            );

        public abstract void setScalingCursors(string indent);
		
		/// <summary>
		/// checkSel_WholeFunc_base and checkDelete_WholeFunc_base below hold shared counting logic
		/// for up to three part stacks.
		/// </summary>
		public abstract bool checkSel_WholeFunc(string indent);
		public abstract bool checkDelete_WholeFunc(string indent);
		
		// forcing derived classes to do their own getXml
        public abstract string getXml(string indent, string attrs
              , bool no_color_pos = false
              , bool innerOnly    = false
              , bool no_shapes    = false
              );
        /// <summary>
        /// Rebuilds the children: it drops the old vertical stack, picks which of upper/mid/lower
        /// go into a new one based on _myXmlElement, then appends base, vertical stack and base1
        /// left to right.
        /// </summary>
        public void do_ComboBase(string indent,
            string  base_xml,
            string  lower_xml,
            string  mid_xml,
            string  upper_xml,
            string  base1_xml,
            bool    read_only,
            MyTouches act,
            bool    debug_this = false
            )
        {
            // Placeholder middle row, an mrow holding an Entity.script_empty operator, used by the
            // script elements in place of mid_xml so the script row sits above or below a blank
            // row.
            string mtStr = ML.mrow( ML.mo(Entity.script_empty,""), "");

            // Only the old vertical stack is detached here; _base and _base1 are not removed
            // before new ones are added.
            if (_VertStk != null)
            {
                _VertStk.RemoveMe(indent);
            }

            string ele = this._myXmlElement;
            
            switch(ele)
            {
            // Rows upper, mid, lower: _over_idx 0, _mid_idx 1, _under_idx Count-1 = 2.
            case "munderover":
            {
                loadVertStk(indent, upper_xml, mid_xml, lower_xml, read_only, act);

                break;
            }
            // No upper row, so mid is row 0 and lower is row 1, which is why _mid_idx returns 0
            // for munder.
            case "munder":
            {
                loadVertStk(indent, null, mid_xml, lower_xml, read_only, act);

                break;
            }
            // Rows upper, mid: _over_idx 0 and _mid_idx 1.
            case "mover":
            {
                loadVertStk(indent, upper_xml, mid_xml, null, read_only, act);

                break;
            }
            // mid_xml is ignored; rows are superscript, placeholder and subscript, giving
            // _super_idx 0, _mid_idx and _empty_idx 1, _sub_idx 2.
            case "msubsup":
            {
                loadVertStk(indent, upper_xml, mtStr, lower_xml, read_only, act);

                break;
            }
            // Rows placeholder then subscript: _empty_idx 0, _sub_idx Count-1 = 1.
            case "msub":
            {
                loadVertStk(indent, null, mtStr, lower_xml, read_only, act);

                break;
            }
            // msup_nc and msup build the same rows: superscript at 0 and placeholder at 1.
            case "msup_nc":
            {
                loadVertStk(indent, upper_xml, mtStr, null, read_only, act);

                break;
            }
            case "msup":
            {
                loadVertStk(indent, upper_xml, mtStr, null, read_only, act);

                break;
            }
            // Numerator and denominator only, with no middle row: _over_idx 0 and _under_idx
            // Count-1 = 1.
            case "mfrac":
            case "mstacked":
            {
                loadVertStk(indent, upper_xml, null, lower_xml, read_only, act);

                break;
            }
            // Only the upper part (the root's index) goes into the vertical stack, so _super_idx
            // is 0.
            case "mroot":
            {
                string str = ML.getXml_InnerXml(indent, upper_xml);
                // An index whose inner XML equals ML.kMRoot_Sqrt_raw is replaced with an mrow
                // holding an Entity.Space operator before loading.
                if (str != null && str.Equals(ML.kMRoot_Sqrt_raw))
                {
                    upper_xml = ML.mrow( ML.mo(Entity.Space,""), "");
                }

                loadVertStk(indent, upper_xml, null, null, read_only, act);

                break;
            }
            default:
            {
                // Any other element name fires the assertion, and no new vertical stack is built.
                DebugStuff.MyDebug.DoAssert(false, "handle all elements here: " + this._myXmlElement, "do_ComboBase");
                break;
            }

            }

            if (APP.isValid( base_xml) )
            {
                bool erase_this = false;
                _base = (MyStack)ML.MakeFromXml(indent,  base_xml, read_only, act, ref erase_this);

                if (_base != null)
                {
			        // The leave-empty-box flag is set on the leading base only, not on base1.
			        _base.setIsLeaveEmptyBox();
                    this.myAddChild(indent, _base, false);
                }
            }

            // An empty vertical stack is not attached; its place between base and base1 gives the
            // left-to-right order.
            if (_VertStk != null && _VertStk.Count > 0)
            {
                this.myAddChild(indent, _VertStk, false);
            }

            if (APP.isValid( base1_xml)  )
            {
                bool erase_this = false;
                _base1 = (MyStack)ML.MakeFromXml(indent, base1_xml, read_only, act, ref erase_this);

                if (_base1 != null)
                {
                    this.myAddChild(indent, _base1, false);
                }
            }
        }
        
        /// <summary>
        /// The base constructor makes this a horizontal left-to-right stack centred on both axes.
        /// </summary>
        public MyComboBase(
            string      indent,
            string      ele_name,
            string      base_xml,
            string      lower_xml,
            string      mid_xml,
            string      upper_xml,
            string      base1_xml,
            bool        read_only,
            MyTouches   act,
            bool        debug_this = false
            ) : base(indent + "Combo_: ", "", null, read_only, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center)
        {
            indent = indent + "Combo: ";
            
            myType.SetBit(bClassType.myStack);
            
            // Per the assertion text, Dynamics.is_MyStack_Type must recognise every MyStack
            // subclass, so new combo types need adding there.
            DebugStuff.MyDebug.DoAssert( Dynamics.is_MyStack_Type(this), "The dynamic keyword doesn't work on Mac, so this function MUST include every class derived from MyStack");

           // Must be set before do_ComboBase, because its switch and every index property branch
           // on this name.
           _myXmlElement   = ele_name;
           
            do_ComboBase(indent ,
                base_xml,
                lower_xml,
                mid_xml,
                upper_xml,
                base1_xml,
                read_only,
                act ,
                debug_this
                );
        }
        
        /// <summary>
        /// Creates a fresh vertical stack and appends upper, mid and lower in that order, skipping
        /// any that APP.isValid rejects. Row positions therefore depend on which parts were given.
        /// </summary>
        private void loadVertStk(
            string indent,
            string upper_xml,
            string mid_xml,
            string lower_xml,
            bool        read_only,
            MyTouches   act,
            bool        debug_this = false
            )
        {
           _VertStk = new MyStack(indent, "vertStk", null, read_only, eStkDir.Vert_TopDown, eHorzAlign.Center, eVertAlign.Center);
            // The vertical stack itself takes no cursor; only its rows do.
            _VertStk.SetNoCursor(indent);
 
           bool erase_this = false;
           
            if (APP.isValid(upper_xml) )
            {
                MyStack up = (MyStack)ML.MakeFromXml(indent, upper_xml, read_only, act, ref erase_this);
           
               _VertStk.myAddChild(indent, up, false);
            }

            if (APP.isValid(mid_xml) )
            {
                MyStack md = (MyStack)ML.MakeFromXml(indent, mid_xml, read_only, act, ref erase_this);
           
               _VertStk.myAddChild(indent, md, false);
            }

            if (APP.isValid(lower_xml) )
            {
                MyStack lo = (MyStack)ML.MakeFromXml(indent, lower_xml, read_only, act, ref erase_this);
           
               _VertStk.myAddChild(indent, lo, false);
            }
        }
        
        /// <summary>
        /// Stacks get SetKids_Base applied to them; any other non-null node is flagged isNode_Base;
        /// null is ignored.
        /// </summary>
        public static void setupBaseColors(MyBase mb)
        {
            if
            (
                 mb is MyStack
            )
            {
                (mb as MyStack        ).SetKids_Base();
            }
            else if (mb != null)
            {
                mb.isNode_Base = true;
            }
        
        }
        
        /// <summary>
        /// Removes the row at idx and inserts val at the same position, so the index properties
        /// still point at the right rows. A negative idx, meaning this element has no such part,
        /// leaves the stack untouched; e.g. the _sub setter on msubsup replaces row 2.
        /// </summary>
        private void replaceOnVertStk(int idx, MyStack val)
        {
            if (idx >= 0)
            {
                MyBase mbReplace = _VertStk.ChildAt(idx);
                
                mbReplace.RemoveMe("");
                
                _VertStk.myAddChild("", val, true, idx);
            }
        }

        /// <summary>
        /// Returns the row at _mid_idx cast to MyStack, or null when the element has no middle row.
        /// The other part accessors follow the same pattern with their own index.
        /// </summary>
        public MyStack _mid
        {
            get
            {
                int idx = this._mid_idx; 
                if (idx >= 0)
                {
                    MyBase mb = _VertStk.ChildAt(idx);
                    
                    return (MyStack)mb; 
                }
                else
                {
                    return null;
                }
            }

            set
            {
                replaceOnVertStk(_mid_idx, value);
            }
        }

        public MyStack _super
        {
            get
            {
                int idx = this._super_idx; 
                if (idx >= 0)
                {
                    MyBase mb = _VertStk.ChildAt(idx);
                    
                    return (MyStack)mb; 
                }
                else
                {
                    return null;
                }
            }

            set
            {
                replaceOnVertStk(_super_idx, value);
            }
        }

        public MyStack _sub
        {
            get
            {
                int idx = this._sub_idx; 
                if (idx >= 0)
                {
                    MyBase mb = _VertStk.ChildAt(idx);
                    
                    return (MyStack)mb; 
                }
                else
                {
                    return null;
                }
            }

            set
            {
                replaceOnVertStk(_sub_idx, value);
            }
        }

        public MyStack _over
        {
            get
            {
                int idx = this. _over_idx; 
                if (idx >= 0)
                {
                    MyBase mb = _VertStk.ChildAt(idx);
                    
                    return (MyStack)mb; 
                }
                else
                {
                    return null;
                }
            }

            set
            {
                replaceOnVertStk(_over_idx, value);
            }
        }

        public MyStack _under
        {
            get
            {
                int idx = this._under_idx; 
                if (idx >= 0)
                {
                    MyBase mb = _VertStk.ChildAt(idx);
                    
                    return (MyStack)mb; 
                }
                else
                {
                    return null;
                }
            }

            set
            {
                replaceOnVertStk(_under_idx, value);
            }
        }

        public MyStack _empty
        {
            get
            {
                int idx = this._empty_idx; 
                if (idx >= 0)
                {
                    MyBase mb = _VertStk.ChildAt(idx);
                    
                    return (MyStack)mb; 
                }
                else
                {
                    return null;
                }
            }

            set
            {
                replaceOnVertStk(_empty_idx, value);
            }
        }
        
        /// <summary>
        /// Counted from the end, so it tracks the actual row count: msub has 2 rows and gives 1,
        /// msubsup has 3 and gives 2.
        /// </summary>
        public int _sub_idx
        {
            get
            {
                switch(this._myXmlElement)
                {
                case "msubsup":
                case "msub":
                {
                    return this._VertStk.Count -1;
                }
                
                }
                
                return -1;
            }
        }
        
        /// <summary>
        /// For msubsup the middle is the placeholder row, the same position as _empty_idx.
        /// </summary>
        private  int  _mid_idx
        {
            get
            {
                switch(this._myXmlElement)
                {
                case "mover":
                {
                    return 1;
                }
                
                case "munder":
                {
                    return 0;
                }
                
                case "munderover":
                case "msubsup":
                {
                    return 1;
                }
                
                }
                
                return -1;
            }
        }
        
        /// <summary>
        /// Superscripts and the mroot index are always the first row when present.
        /// </summary>
        private  int  _super_idx
        {
            get
            {
                switch(this._myXmlElement)
                {
                case "mroot":
                case "msup":
                case "msup_nc":
                case "msubsup":
                {
                    return 0;
                }
                
                }
                
                return -1;
            }
        }
        
        /// <summary>
        /// Position of the placeholder row: 0 for msub, where the subscript follows it, and 1 where
        /// a superscript precedes it.
        /// </summary>
        public int _empty_idx
        {
            get
            {
                switch(this._myXmlElement)
                {
                case "msub":
                {
                    return 0;
                }
                
                case "msup":
                {
                    return 1;
                }
                
                case "msup_nc":
                {
                    return 1;
                }
                
                case "msubsup":
                {
                    return 1;
                }

                case "mroot":
                {
                    return 1;
                }
                
                }
                
                return -1;
            }
        }
        
        /// <summary>
        /// The upper part is loaded first, so whenever one exists it is row 0.
        /// </summary>
        public int _over_idx
        {
            get
            {
                switch(this._myXmlElement)
                {
                case "mfrac":
                case "mstacked":
                case "mover":
                case "munderover":
                {
                    return 0;
                }
                }
                
                return -1;
            }
        }
        
        /// <summary>
        /// The lower part is loaded last, so its index is the final row.
        /// </summary>
        public int _under_idx
        {
            get
            {
                switch(this._myXmlElement)
                {
                case "mfrac":
                case "mstacked":
                case "munder":
                case "munderover":
                {
                    return this._VertStk.Count - 1;
                }
                
                }
                
                return -1;
            }
        }

        /// <summary>
        /// Convenience overload that discards the node count; _base must be non-null.
        /// </summary>
        public MyNode getFirst_NodeIn_Base()
        {
            int numNodes;
            return getFirst_NodeIn_Base(out numNodes);
        }

    /// <summary>
    /// Counts the nodes in _base and returns its first node child.
    /// </summary>
    public MyNode getFirst_NodeIn_Base(out int numNodes)
    {
        numNodes = _base.numberOfNodes("");
        return _base.GetChild_myNode();

    }

    public MyBase getFirst_MyBaseIn_Base()
    {
        return _base.ChildFirst();
    }

    public MyBase getLast_NodeIn_Sup()
    {
            return _base.GetChild_myNode();
    }



    public MyBase getLast_MyBaseIn_Sup()
    {
        return _base.ChildFirst();
    }

	
	/// <summary>
	/// Counts the non-null stacks passed in and how many of them have all children selected. Only
	/// when at least one was given and every one matched is the combo marked selected and true
	/// returned. Example: stk1 and stk2 both fully selected gives 2:2 and selects; all three null
	/// gives 0 and returns false.
	/// </summary>
	public bool checkSel_WholeFunc_base(string indent, MyStack stk1, MyStack stk2 = null, MyStack stk3 = null)
	{		
		bool retb = false;
		var me = this;
		
		int num_good = 0;
		int matched = 0;
		
		if (stk1 != null)
		{
			num_good++;
			if (MyStack.chkSG_ChildrenSelected(indent, stk1))
			{
				matched++;
				if (APP.Debug_Selection)
				{
                    DPrint(sprintf("{0}{1}   has all children selcted:  {2}", indent, me.namedPtr, stk1.namedPtr));
				}
			}
		}
		if (stk2 != null)
		{
			num_good++;
			if (MyStack.chkSG_ChildrenSelected(indent, stk2))
			{
				matched++;
				if (APP.Debug_Selection)
				{
                    DPrint(sprintf("{0}{1}   has all children selcted:  {2}", indent, me.namedPtr, stk2.namedPtr));
				}
			}
		}
		if (stk3 != null)
		{
			num_good++;
			if (MyStack.chkSG_ChildrenSelected(indent, stk3))
			{
				matched++;
				if (APP.Debug_Selection)
				{
                    DPrint(sprintf("{0}{1}   has all children selcted:  {2}", indent, me.namedPtr, stk3.namedPtr));
				}
			}
		}
		if (num_good != 0 && num_good == matched)
		{
			if (APP.Debug_Selection)
			{
                DPrint(sprintf("{0}{1}   has all children's children selcted   want:got {2}:{3}", indent, me.namedPtr, num_good, matched));
			}
            
            // This extra mroot check only logs; it does not change the result.
            if (
                     (me    is MyMroot) 
                  && MyStack.chkSG_ChildrenSelected(indent, stk2) 
               )
			{
				if (APP.Debug_Selection)
				{
                    DPrint(sprintf("{0}{1}   has all children selcted:  {2}", indent, me.namedPtr, stk2.namedPtr));
				}
			}
            me.setIsSelected();
            
			retb = true;
		}
		
		return retb;
	}



	/// <summary>
	/// Same counting as the selection check, but with no zero guard: if all three stacks are null,
	/// 0 == 0 holds and the combo is marked deleted, returning true.
	/// </summary>
	public bool checkDelete_WholeFunc_base(string indent, MyStack stk1, MyStack stk2 = null, MyStack stk3 = null)
	{
		bool retb = false;
		var me = this;
		
		int num_good = 0;
		int matched = 0;
		
		if (stk1 != null)
		{
			num_good++;
			if (MyStack.chkSG_ChildrenDeleted(indent, stk1))
			{
				matched++;
			}
		}
		if (stk2 != null)
		{
			num_good++;
			if (MyStack.chkSG_ChildrenDeleted(indent, stk2))
			{
				matched++;
			}
		}
		if (stk3 != null)
		{
			num_good++;
			if (MyStack.chkSG_ChildrenDeleted(indent, stk3))
			{
				matched++;
			}
		}
		if (num_good == matched)
		{
            me.setIsDeleted();
            
			retb = true;
		}
		
		return retb;
	}
	
	public string DumpExtraStuff()
	{
	    return base.DumpExtraStuff();
	}
	
	/// <summary>
	/// Types must match exactly at run time, not just be assignable, before the recursive child
	/// comparison runs.
	/// </summary>
	public override bool isEqualTo(string indent, MyBase n)
	{
		if (this.GetType() != n.GetType())
		{
			return false;
		}
		return isEqualTo_recurse(indent + "    ", n);
	}
	
	
    /// <summary>
    /// Turns off the cursor on the base, base1, top and bottom parts when they are stacks, and tags
    /// top, base and bottom with savedOriginalName (base1 gets no tag). Placeholder rows then have
    /// their cursor turned off recursively.
    /// </summary>
    public static void setupCursorEtc(string indent,
        string name,
        MyBase empty,
        MyBase top_element,
        MyBase base_element,
        MyBase bottom_element,
        MyBase base1_element = null,
        MyBase empty1 = null)
    {
        MyStack __base_element  = (base_element  as MyStack);
        MyStack __base1_element = (base1_element as MyStack);
        MyStack __top_element   = (top_element   as MyStack);
        MyStack __bottom_element= (bottom_element as MyStack);
        
        if (__base_element  != null){__base_element.SetNoCursor( indent);}
        if (__base1_element != null){__base1_element.SetNoCursor(indent);}
         if (__top_element   != null){__top_element.SetNoCursor(  indent);}
        if (__bottom_element!= null){__bottom_element.SetNoCursor(indent);}
       
        if (top_element  != null ){top_element. savedOriginalName = "top";}
        if (base_element != null ){base_element.savedOriginalName = "base";}
        if (bottom_element!= null ){bottom_element.savedOriginalName = "bottom";}

        setupEmpty(indent, empty);
        setupEmpty(indent, empty1);
    }
    
    /// <summary>
    /// Null placeholders are skipped; otherwise the whole subtree loses its cursor.
    /// </summary>
    private static void setupEmpty(string indent, MyBase empty)
    {
    	if
    	(
    		       empty       != null 
    		)
    	{
			empty.SetNoCursor_recur(indent);
    	}
    }

    }
    
    /// <summary>
    /// Static cursor-navigation helpers that search the enclosing combos for a neighbour in a given
    /// direction.
    /// </summary>
    public class ComboBase_Helpers:  MyBase
    {
        public ComboBase_Helpers(string indent) 
        : base(indent, "CBaseHelp", null, false, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center)
        {
            LB_myInstanceNumber = instanceCnt++;
        }
        
        /// <summary>
        /// Starts at 2; each new instance takes the current value, then increments it.
        /// </summary>
        static int instanceCnt = 2;
         
        /// <summary>
        /// Direction codes that tell findNested which output to stop on.
        /// </summary>
        private static int kUp
        {
            get {return 1;} 
        }
        
        private static int kDown
        {
            get {return 2;} 
        }
          
        private static int kLeft
        {
            get {return 3;} 
        }
        
        private static int kRight
        {
            get {return 4;} 
        }
            
        /// <summary>
        /// Returns null when no enclosing combo offers an upward target.
        /// </summary>
        public static MyBase findNested_up(string indent, MyBase _this_)
        {
            MyBase left, right, up, down ;
            
            findNested(indent, _this_, kUp, out left, out right, out up, out down);
            
            return up;
        }
        
        public static MyBase findNested_down(string indent, MyBase _this_)
        {
            MyBase left, right, up, down ;
            
            findNested(indent, _this_, kDown, out left, out right, out up, out down);
            
            return down;
        }
        
        public static MyBase findNested_left(string indent, MyBase _this_)
        {
            MyBase left, right, up, down ;
            
            findNested(indent, _this_, kLeft, out left, out right, out up, out down);
            
            return left;
        }
        
        public static MyBase findNested_right(string indent, MyBase _this_)
        {
            MyBase left, right, up, down ;
            
            findNested(indent, _this_, kRight, out left, out right, out up, out down);
            
            return right;
        }

        /// <summary>
        /// Climbs from _this_ through _myParent, and at each combo-type ancestor asks
        /// getCursorOptions about the original node. A later ancestor overwrites all four outputs,
        /// so the answer comes from the nearest ancestor that gives a non-null value in the
        /// requested direction. If none does, that direction ends as null.
        /// </summary>
        private static void findNested(
            string indent,
            MyBase _this_,
            int which,
            out MyBase left,
            out MyBase right,
            out MyBase up,
            out MyBase down
            )
        {
            MyBase prior = null;

            down = null;
            left = right = up=prior;

            for (MyBase mb= _this_; mb != null; mb = mb._myParent)
            {
                if (mb is MyFunction)   {(mb as MyFunction)  .getCursorOptions(indent, _this_, out left, out right, out up, out down );}
                if (mb is MySub)        {(mb as MySub)       .getCursorOptions(indent, _this_, out left, out right, out up, out down );}
                if (mb is MySup)        {(mb as MySup)       .getCursorOptions(indent, _this_, out left, out right, out up, out down );}
                if (mb is MySubSup)     {(mb as MySubSup)    .getCursorOptions(indent, _this_, out left, out right, out up, out down );}
                if (mb is MyUnder)      {(mb as MyUnder)     .getCursorOptions(indent, _this_, out left, out right, out up, out down );}
                if (mb is MyOver)       {(mb as MyOver)      .getCursorOptions(indent, _this_, out left, out right, out up, out down );}
                if (mb is MyUnderOver)  {(mb as MyUnderOver) .getCursorOptions(indent, _this_, out left, out right, out up, out down );}
                if (mb is MyFrac)       {(mb as MyFrac)      .getCursorOptions(indent, _this_, out left, out right, out up, out down );}
                if (mb is MyMroot)      {(mb as MyMroot)     .getCursorOptions(indent, _this_, out left, out right, out up, out down );}
                
                if (which == kUp    && up    != null){ return; }
                if (which == kDown  && down  != null){ return; }
                if (which == kLeft  && left  != null){ return; }
                if (which == kRight && right != null){ return; }
                
                // Stops on a node that is its own parent; otherwise the loop ends at a null
                // parent.
                if (mb == mb._myParent)
                {
    				break;
    			}
            }
        }
    	
    	/// <summary>
    	/// Every helper instance compares equal to any node.
    	/// </summary>
    	public override bool isEqualTo(string indent, MyBase n)
    	{
    	    return true;
    	}

    }
}
