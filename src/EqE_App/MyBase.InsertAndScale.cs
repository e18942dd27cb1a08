/*
 * Part of the tree item base class: it places children into an item's child list, scales an item's
 * rectangle, resolves font and back colours from its attributes, and builds the one-line strings
 * that the debug dumps print. Each adding or inserting method guards against a null item and
 * against adding an item to itself, then writes into MyChildList at a position chosen by the
 * method's own rule. ScaleMySize and ScaleMyLoc both work from myPreScaledRect, which is captured
 * once. Repeated scaling therefore always starts from the first rectangle and never from a result
 * that was already scaled. The dump helpers read many flags and scalers but change nothing;
 * get_indentAndName joins their pieces through myFormatStrs into a single line.
 */
using DebugStuff;using System;using System.Collections.Generic;using System.Collections;using System.Text;using System.Drawing;using System.Diagnostics;using System.Xml;using System.Threading;
namespace EqE_App 
{
    public  abstract partial class MyBase : MyUniveralBase
    {
        /// <summary>
        /// Gives dst a "+" node and then moves every child of src after it, in src's order. Each
        /// item is detached with RemoveMe before it is added, so it ends up on dst's list alone and
        /// not on both lists.
        /// </summary>
        public static void addCellContents(String indent, MyBase dst, MyBase src)
        {
            dst.myAddChild(indent, new MyNode(indent, "+", null, false));
            MyBase[] array = src.ChildListToArray();
            if (APP.isValid(array)) { 
                foreach (MyBase item in array)
                {
                    item.RemoveMe(indent);
                    dst.myAddChild(indent, item);               
                }
            }
        }

        /// <summary>
        /// Puts lb at position atIdx in the child list, which is 0 (the front) by default. A null
        /// lb or an attempt to insert the item into itself leaves the list unchanged.
        /// </summary>
        public   void myInsertChildAt(String indent, MyBase lb, int atIdx =  0)
        {
            if( lb != null)
            {
                if( this == lb) return;

                MyDebug.DPrint(Global.sprintf("{0}{1} <<== {2}       atIdx: {3}    Count {4}     {5}",
                                                indent, this.NamedPtr_rect(), lb.NamedPtr_rect(), atIdx, this.Count, myType.ToString()));

                this.MyChildList.InsertAt(lb, atIdx);
            }
        }
        /// <summary>
        /// Inserts the items one after another from atIdx upward, so they keep their array order.
        /// For example, with atIdx 2 and the array [a, b], a goes in at 2 and then b at 3, right
        /// after it.
        /// </summary>
        public   void myInsertChildAt(String indent, MyBase[] mbArray, int atIdx )
        {
            if ( APP.isValid( mbArray))
            {
                foreach (MyBase mb in mbArray) 
                {
                    MyDebug.DPrint(Global.sprintf("{0}{1} <<== {2}       atIdx: {3}    Count {4}     {5}",
                                            indent, this.NamedPtr_rect(), mb.NamedPtr_rect(), atIdx, this.Count, myType.ToString()));

                    // When the whole list is a single Space node, that node is removed before the
                    // real item goes in, so a placeholder space does not stay beside the new
                    // content.
                    if ((this.MyChildList.Count == 1) && (this.MyChildList.First().isEntity( Entity.Space)))
                    {
                        MyDebug.DPrint( Global.sprintf("{0}{1} remove Space", indent, this.NamedPtr_rect(), MyChildList.First().namedPtr));
                        this.MyChildList.First().RemoveMe( indent);
                    }

                    // The post-increment moves the next item one slot past the one just inserted.
                    this.MyChildList.InsertAt(mb, atIdx++);
                }
            }
        }

        /// <summary>
        /// Places lb right after the sibling after. It returns without change when lb is null or
        /// when either argument is this item.
        /// </summary>
        public  void myInsertChildAfter(String indent, MyBase lb, MyBase after)
        {
            if ( lb != null)
            {
                if( (this == lb) || (this == after)) return;

                MyDebug.DPrint( Global.sprintf("{0}{1} <<== {2}       after   {3}    Count {4}     {5}",
                                indent, this.NamedPtr_rect(), lb.NamedPtr_rect(), after.NamedPtr_rect(), this.Count, this.myType.ToString()));

                this.MyChildList.InsertAfter(lb, after);
            }
        }

        /// <summary>
        /// Adds lb by a rule that depends on this item. The user space view always appends. A
        /// bottom-up vertical stack, or a call with insert set, puts lb at original_idx, or at the
        /// front when original_idx is -1. Any other item appends. Any exception is logged and
        /// swallowed, so the caller sees no failure and the list may be left unchanged.
        /// </summary>
        public   void myAddChild(String indent, MyBase lb, bool insert = false, int original_idx = -1, bool debug_this = false)
        {
            try
            {
                if ((this == APP.UserSpace_VS) || APP.Debug_WordWrap_1)
                    MyDebug.DPrint_whereFrom(Global.sprintf("{0}loading {1}", indent, lb?.namedPtr));

                if (lb != null)
                {
                    // Adding an item to itself returns quietly; the warning prints only when
                    // debug_this is set.
                    if (this == lb)
                    {
                        if (debug_this)
                            MyDebug.DPrint(Global.sprintf("{0}{1} warning:  Attempt to add to self, probably ok due to use_this_stk",
                                                       indent, Dynamics.NamedPtr(this)));
                        return;
                    }

                    // The eclipse flag passes from parent to child when the child is added. It is
                    // never cleared here.
                    if( isEclipse)
                        lb.isEclipse = true;

                    if (this == APP.UserSpace_VS)
                    {  
                        if( debug_this)
                            MyDebug.DPrint_whereFrom(Global.sprintf("{0} {1}  Added too UserSpace_VS ", indent, namedPtr));

                        int idx = -1;

                        for (int i = 0; i < this.Count; i++)
                        {
                            MyBase mb = this.ChildAt(i);
                        }

                        if (idx != -1)
                        {
                            if( debug_this)
                                MyDebug.DPrint( Global.sprintf("{0}{1} before msgs", indent, Dynamics.NamedPtr(lb)));
                            this.MyChildList.InsertAt(lb, idx);
                        }
                        else
                        {
                            if (debug_this)
                                MyDebug.DPrint(Global.sprintf("{0}{1} normal", indent, Dynamics.NamedPtr(lb)));

                            this.MyChildList.Add(lb);
                        }
                    }
                    else if( this.myOrientation.Equals(  eStkDir.Vert_BotUp) | insert)
                    {
                        if (original_idx != -1)
                        {
                            this.MyChildList.InsertAt(lb, original_idx);
                        }
                        else
                        {
                            this.MyChildList.AddFirst(lb);
                        }
                    }
                    else
                    {
                        this.MyChildList.Add(lb);
                    }
                    // Tracing turns on through debug_this, or through the global flag for the
                    // child's kind: nodes use one flag and all other items use the other.
                    bool dbg = debug_this;

                    if ( lb is MyNode)
                    {
                        if(APP.Debug_AddChild_nodes) dbg = true;
                    }
                    else if(APP.Debug_AddChild) dbg = true;

                    if (dbg) MyDebug.DPrint_whereFrom( Global.sprintf("{0}{1} <<== {2}           Count {3}     {4}   ", indent, Dynamics.NamedPtr(this), Dynamics.NamedPtr(lb), 
                                                this.Count, myType.ToString(), ((lb.GetChild_myNode() != null) && ( lb.GetChild_myNode().ButtonClick_Action != null))? lb.GetChild_myNode().ButtonClick_Action .ToString() :"null"));
                }
            }
            catch (Exception e)
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}  Failed:    {1} <<== {2}", indent, Dynamics.NamedPtr(this), Dynamics.NamedPtr(lb)));
                Global.DumpException(e);
            }
        }

        /// <summary>
        /// Called with no item, it empties the whole child list. Called with an item, it removes
        /// only that item and clears the item's List_Im_On, so the item no longer points back at
        /// this list.
        /// </summary>
        public void Soft_RemoveLayoutChild(string indent, MyBase lb = null)
        { 
            if ( lb == null)
            {
                this.MyChildList.Clear(indent);
            }
            else
            {
                this.MyChildList.Remove (lb);
                lb.List_Im_On = null;
            }
        }

        public MyTouches ButtonClick_Action
        {   
            get { return (____ButtonClick_Action); }
            set { ____ButtonClick_Action = value; }
        }

        /// <summary>
        /// False when no click action is set; otherwise the action's own Repeatable decides.
        /// </summary>
        public bool isRepeatable
        {
            get
            {
                if (ButtonClick_Action == null) return false;
                return ButtonClick_Action.Repeatable;
            }
        }

        public MyRectangle myPreScaledRect
        {   
            get {  return(___myPreScaledRect); }
            set {  ___myPreScaledRect = value;
                if ( APP.Debug_ShowFontSize || APP.___Debug_ShowLoc_x)
                    MyDebug.DPrint_whereFrom(Global.sprintf("setting: {0}   for {1}", value.ToString(), NamedPtr_rect()));
            }
        }

        /// <summary>
        /// Only the first call stores the rectangle. Later calls keep that baseline, which both
        /// scaling methods read from.
        /// </summary>
        public    void SetPreScaledRect(String indent)
        {
            if( myPreScaledRect == null)
                myPreScaledRect = new MyRectangle(this.myRect_RO);
        }

        private int? ___preScaledChildrenSize_W;
        private int? ___preScaledChildrenSize_H;

        /// <summary>
        /// The new size comes from the stored pre-scaled size, but the location stays the current
        /// one. The method returns early, with a logged message, when the stored rect is missing or
        /// has a zero side, so no zero-sized rectangle gets scaled.
        /// </summary>
        public   void ScaleMySize(String indent, float scaler, bool debug_this = false)
        {
            if ( myPreScaledRect == null) SetPreScaledRect(indent);

                if (myPreScaledRect == null){MyDebug.DPrint_eyeCatcher(Global.sprintf("{0}this.myPreScaledRect == null", indent), "ScaleMySize"); return;}

                if ((myPreScaledRect.Width == 0) || (this.myPreScaledRect.Height == 0)){  MyDebug.DPrint_eyeCatcher( Global.sprintf("{0}((this.myPreScaledRect.Width == 0) || (this.myPreScaledRect.Height == 0))", indent),  "ScaleMySize"); return; } 

            MySize sizePin = new MySize(myPreScaledRect.ToSize());
            MyPoint locPin = new MyPoint(this.myRect.ToLoc());
            
            MySize szScaled = sizePin.ScaleBy( scaler);

            // Math.Max keeps each side at least 2 wide, even when a very small scaler shrinks the
            // size toward nothing.
            this.myRect = new MyRectangle(locPin, new MySize(Math.Max(2, szScaled.Width), Math.Max(2, szScaled.Height)));

            // ChildrenSize is scaled from the size stored on the first call, so repeated calls
            // do not compound. The int cast truncates, so 15 * 0.5 gives 7.
            if (___preScaledChildrenSize_W == null) { ___preScaledChildrenSize_W = this.ChildrenSize_W; ___preScaledChildrenSize_H = this.ChildrenSize_H; }
            this.setChildrenSize_w(indent, (int)(___preScaledChildrenSize_W.Value * scaler));
            this.setChildrenSize_h(indent, (int)(___preScaledChildrenSize_H.Value * scaler));
        } 

        /// <summary>
        /// The location is scaled from the stored pre-scaled location, while the current size is
        /// kept. myPreScaledRect must already be set, for example by ScaleMySize or
        /// SetPreScaledRect. Running ScaleMySize first and ScaleMyLoc second scales both size and
        /// location from the same baseline.
        /// </summary>
        public   void ScaleMyLoc(String indent, float scaler, bool debug_this = false)
        {
            MySize sizPin = new MySize(this.myRect.ToSize());
            MyPoint locPin = new MyPoint(this.myPreScaledRect.ToLoc());

            this.myRect = new MyRectangle(locPin.ScaleBy( scaler), sizPin);

            if(APP.Debug_ShowLoc(this) || APP.Debug_ShowLoc_x(this) || APP.Debug_ShowLoc_y(this))
                if( myX != 0 || myY != 0) MyDebug.DPrint_whereFrom(Global.sprintf("{0} setting loc: {1} ", indent, NamedPtr_rect()));    
        }

        /// <summary>
        /// Stores the modifier through _myFixedScaler. The debug message prints only when the
        /// scaler-tracing flag is set.
        /// </summary>
        public    void SetFixedScaler( string indent, float modifier)
        {
            if ( APP.Debug_ScalerStuff) MyDebug.DPrint_whereFrom( Global.sprintf("{0}setting: {1}  for  {2}", indent, modifier, namedPtr));

            this._myFixedScaler = modifier;
        }

        public float _myFixedScaler
        {
            get {   return (___myFixedScaler); }
            set {   if( APP.Debug_FixedSizes) MyDebug.DPrint_whereFrom(Global.sprintf("setting to {0}    for {1}", value, namedPtr));
                ___myFixedScaler = value; }
        }

        /// <summary>
        /// A node takes the zoom modifier directly and stops there. An item with children stores it
        /// as a stack and then passes it down through every descendant. An item that is neither a
        /// node nor has children is left unchanged.
        /// </summary>
        public    void SetZoomScaler( string indent, float modifier)
        {
            if ( APP.Debug_ScalerStuff) MyDebug.DPrint_whereFrom( Global.sprintf("{0}setting: {1}  for  {2}", indent, modifier, namedPtr));

            if( this is MyNode)
            {
                ((MyNode)this)._myZoomScaler = modifier;
                return;
            }
            if( this.HasChildren())
            {
                (this as MyStack)._myZoomScaler = modifier;
                foreach (MyBase mb in ChildListToArray())
                {
                    mb.SetZoomScaler(indent, modifier);
                }   
            }
        }

        /// <summary>
        /// On a node, the scaler is stored in its attributes. Any other item is treated as a stack
        /// and passes the scaler to its children.
        /// </summary>
        public    void SetAttr_FontScaler( String indent, float scaler)
        {
            if( this is MyNode)
            {
                this._myAttr.setScaler(indent, scaler, this);
            }
            else
            {
                ((MyStack)this).SetChildren_AttrScaler(indent, scaler);
            }
        }

        /// <summary>
        /// Returns 1.0 for any item that is not a node, and for a node without attributes, so
        /// callers can multiply by the result without checking.
        /// </summary>
        public float GetAttr_FontScaler()
        {
            if ((this is MyNode) && (this._myAttr != null))
                return (this.Get_FontScaler());
            else
                return (1.0f);
        }

        public MyColor fontColor
        {   
            get {   return (___fontColor); }
            set {   ___fontColor = value; ;}
        }

        /// <summary>
        /// Picks the font colour by order, where a later assignment overrides an earlier one. The
        /// checks run as units/base, atomic, inserted, then hyperlink or the four font colour flags
        /// and the item's own fontColor, and finally the temp flag. _myAttr must not be null, since
        /// it is read at once.
        /// </summary>
        public MyColor Get_FontColor(String indent)
        {
            MyColor rVal = null;
            MyAttrs attrs = this._myAttr;

            // A deleted item returns the dim colour straight away, ahead of every other rule.
            if (attrs.isDeletedAttr)
            {
                rVal = SysConst.kDef_Node_FontColor_Dim; return rVal;
            }
            if( this.isNode_Units || this.isNode_Base || this.isNode_EUnits || this.isNode_BUnits)
            {
                rVal = SysConst.kDef_Node_FontColor_Units;
            }
            if( this.isNode_Atomic) rVal = SysConst.kDef_Node_FontColor_AtomicGrp;

            if (attrs.inserted)
                rVal = MySettings.Node_FontColor_Inserted;
            
            // A hyperlink takes colour 2, and none of the font colour flags or the item's own
            // fontColor can override it.
            if( APP.isValid( attrs.hyperlink))
            {
                rVal = SysConst.kDef_FontColor_2;
            }
            else
            {      
                  // When several flags are set, the highest number wins. For example, fontColor1
                  // and fontColor3 together give colour 3. An explicit fontColor set on the item
                  // beats all four flags.
                  if (attrs.fontColor1)
                      rVal = SysConst.kDef_FontColor_1;

                if (attrs.fontColor2)
                    rVal = SysConst.kDef_FontColor_2;

                if (attrs.fontColor3)
                    rVal = SysConst.kDef_FontColor_3;

                if (attrs.fontColor4)
                    rVal = SysConst.kDef_FontColor_4;
            
                if ( this.fontColor != null)  rVal = this.fontColor;
            }

            // Temp nodes always show in GhostWhite, whatever was chosen above.
            if (isNode_Temp) rVal = MyColors.GhostWhite;

            return (rVal);
        }

        /// <summary>
        /// Returns 1.0, multiplied by the comment scaler only when the item is a comment. _myAttr
        /// must not be null.
        /// </summary>
        public float Get_FontScaler()
        {
            float rVal = 1.0f;

            if( _myAttr.comment) rVal *= SysConst.kDef_Comment_Scaler;

            return (rVal);
        }

        /// <summary>
        /// Resolves the back colour. skip_backColor_2 tells the caller whether a colour mask was
        /// chosen.
        /// </summary>
        public MyColor Get_BackColor(out bool skip_backColor_2)
        {
            skip_backColor_2 = false;
           
            MyColor rVal = null;

            // A label does not hold its own colour. It borrows the colour of its row's left cell,
            // comment or drawing, and for any other parent the result stays null. For a label,
            // skip_backColor_2 always stays false.
            if (this is MyEqLabel)
            {
                if (this._myParent is MyEqRow)
                {
                    bool skip;
                    rVal = ((MyEqRow)_myParent).LeftCell.Get_BackColor(out skip);
                }
                if (this._myParent is MyEqRowCmt)
                {
                    bool skip;
                    rVal = ((MyEqRowCmt)_myParent).Comment.Get_BackColor(out skip);
                }
                if (this._myParent is MyEqRowDrw)
                {
                    bool skip;
                    rVal = ((MyEqRowDrw)_myParent).Drawing.Get_BackColor(out skip);
                }
            }
            else
            {
                // Only the first matching mask counts, and the checks run colour 1 through 5 and
                // then highlight.
                if (this._myAttr.isColor_1)
                {
                    rVal = SysConst.kDef_BackColor_1;
                    skip_backColor_2 = true;                                        //  That mask is stronger than the other from piecing together other masks
                }
                else if (this._myAttr.isColor_2)
                {
                    rVal = SysConst.kDef_BackColor_2;
                    skip_backColor_2 = true;
                }
                else if (this._myAttr.isColor_3)
                {
                    rVal = SysConst.kDef_BackColor_3;
                    skip_backColor_2 = true;
                }
                else if (this._myAttr.isColor_4)
                {
                    rVal = SysConst.kDef_BackColor_4;
                    skip_backColor_2 = true;
                }
                else if (this._myAttr.isColor_5)
                {
                    rVal = SysConst.kDef_BackColor_5;
                    skip_backColor_2 = true;
                }
                else if (this._myAttr.isHighlightAttr)
                {
                    rVal = SysConst.kDef_BackColor_Highlight;
                    skip_backColor_2 = true;
                }

                // The comment, selected and copied checks run after the masks and override them,
                // with copied checked last so it wins. skip_backColor_2 keeps whatever value the
                // masks gave it. For example, a colour 2 item that is also copied returns the
                // copied colour with skip_backColor_2 true.
                if (_myAttr.comment)
                    rVal = MyColors.Red;
                
                // The selection colour is held back while any shape or line drawing mode is
                // active, so the item keeps its own colour during drawing.
                if ((this._myAttr.isSelected) && !APP.doSelectShape
                                                    && !APP.doBrackBot && !APP.doLineBot && !APP.doBrackTop
                                                    && !APP.doEllipse  && !APP.doRectangle && !APP.doNoteLeader
                                                    && !APP.doLine) 
                    rVal = MySettings.Node_BackColor_Selected;
                                    
                if (this._myAttr.isCopied) rVal = MySettings.Node_BackColor_Copied;
                    
                // With no mask or state colour chosen, the item's plain background colour is used,
                // which may itself be null.
                if (rVal == null)
                    rVal = this._myBackgroundColor;
            }
            return (rVal);
        }

       /// <summary>
       /// Walks the branch depth-first, handling this item before its children. Any item with a
       /// non-empty sequence string is handed to OpMenuSequence.loadSeqMBs, and the indent grows by
       /// three spaces per level.
       /// </summary>
       public void find_SeqMBs_recur( string indent)
       {
            if( APP.Debug_Undo) MyDebug.DPrint(Global.sprintf("{0} {1}        {2}", indent, namedPtr, this.get_mySequence()));

            if(APP.isValid(this.get_mySequence()))
                OpMenuSequence.loadSeqMBs( indent, get_mySequence(), this);

            if( this.HasChildren())
            {
                MyForEach<MyBase> itr = new MyForEach<MyBase>(this.ChildListToArray());
                while( itr.inRange)
                {
                    itr.current.find_SeqMBs_recur(indent + "   ");
                    itr.next();
                }
            }
        }

        public String get_mySequence()
        {
            // Returns an empty string, never null, when the item has no attributes. The recursive
            // walk relies on this.
            if (this._myAttr == null) return "";
            return ( this._myAttr.sequence);
        }

        /// <summary>
        /// Without attributes, the value is dropped and only the trace is printed.
        /// </summary>
        public void set_mySequence( String value)
        {
            if (APP.Debug_Undo) MyDebug.DPrint_whereFrom(Global.sprintf("{0}  set Sequence:   {1}", Dynamics.NamedPtr( this),  value == null ? "-null-" : value.ToString()));
            if (this._myAttr != null)
                  this._myAttr.sequence = value;
        }

        /// <summary>
        /// True only for a node whose character string matches uChar exactly; any other item
        /// returns false.
        /// </summary>
        public   bool isNodeEqual( String uChar)
        {
            if( this is MyNode)
            {
                if( ((MyNode)this).myUChar == uChar)
                    return( true);
            }
            return( false);
        }

        public String BaseExtraStuff()
        {
            return "";
        }

        public   static int getPhysViewsCnt( MyView_Stk view)
        {
            return( 0);
        }

        /// <summary>
        /// An item is a place to split a line when it is white space, a plus, a minus or
        /// invisible-times node, or a text field. The checks run in that order and stop at the
        /// first one that is true.
        /// </summary>
        public  bool isSplitHere()
        {
            bool rVal = false;

            if( !rVal) rVal = isWhiteSpace();
            if( !rVal) rVal = isMathSplitChar();
            if( !rVal) rVal = isControllSplit();

            return( rVal);
        }

        /// <summary>
        /// Only a node whose entity is NewLine counts as a line break; a node without an entity
        /// returns false.
        /// </summary>
        public  bool isLineBreak()
        {
            bool rVal = false;
            if (( this is MyNode))
            {
                MyNode nd = (MyNode) this;
               
                if( nd.myEntity != null)
                    rVal = nd.isEntity( Entity.NewLine);
            }
            return( rVal);
        }

        public  bool isWhiteSpace()
        {
            bool rVal = false;
            if (( this is MyNode))
            {
                // Only the first character of myUChar is tested, so a node whose text starts with
                // a space counts as white space.
                rVal = Char.IsWhiteSpace( ((MyNode) this).myUChar.ToCharArray()[0]);
            }
            return( rVal);
        }

        public  bool isMathSplitChar()
        {
            bool rVal = false;
            if (( this is MyNode))
            {
                MyNode nd = (MyNode) this;
               
                if( nd.myEntity != null)
                {
                    // Only plus, minus and invisible times are split points. Other operators, such
                    // as division, keep their neighbours on the same line.
                    if( nd.myEntity == Entity.plus|| nd.myEntity == Entity.minus ||  nd.myEntity == Entity.InvisibleTimes) rVal = true;
                }
            }
            return( rVal);
        }

        public  bool isControllSplit()
        {
            bool rVal = false;
            if (  this is MyTextField) rVal = true;

            return( rVal);
        }

        /// <summary>
        /// With top set, prints a header line first. It then dumps the location and asserts that
        /// the item appears on the list it records as its own.
        /// </summary>
        public   static void DumpControl( String indent, MyView_Stk _this_, bool top = true)
        {
            if( _this_ == null) return;

            if( top) MyDebug.DPrint( Global.sprintf("{0}  {1}  {2} ====================== DumpAll ====================================================", indent, 
                                                     _this_.ASCII_Math, Dynamics.NamedPtr_rect( _this_)));

               _this_.Dump_Location(indent);

            String nam = Dynamics.NamedPtr( _this_);

            if( _this_.List_Im_On != null)
            MyDebug.DoAssert((_this_.List_Im_On.IndexOf(_this_) != -1), "MUST be on own list here");    
        }

        /// <summary>
        /// Pads s0 on the right to 90 characters plus one space, then appends every other piece
        /// with no separator. Each piece must therefore carry its own spacing. For example, "ab"
        /// becomes "ab" followed by 89 spaces before the first piece.
        /// </summary>
        static private String myFormatStrs(String s0, String[] ary)
        {
            StringBuilder argsbuffer = new StringBuilder();
        
            argsbuffer.AppendFormat("{0,-90} ", s0);
       
            if (APP.isValid(ary))
            {
                foreach (String s in ary)
                    argsbuffer.Append(s);
            }

            return( argsbuffer.ToString());
        }

        /// <summary>
        /// Builds the one dump line for lb: the indent and name, then the rectangle, flags,
        /// margins, scalers and colours. A null lb gives "--null--".
        /// </summary>
        static private String get_indentAndName( String indent, MyBase lb, out bool textField)
        {
            textField = false; if( lb == null) return "--null--";
            String immMrg = lb.____myInnerMargins != null ? "/" + lb.myInnerMargins.Width.ToString() + ":" + lb.myInnerMargins.Height.ToString() : "";
            MyColor back_color = null;
            String clrColctrBack = "";

            back_color = lb._myBackgroundColor;
            
            // For a node, the font colour replaces the background as the colour shown in brackets.
            if (lb is MyNode)
            {
                back_color = (lb as MyNode).fontColor;
            }

            if (lb is MyView_Stk)
            {
                MyColor mcl = (lb as MyView_Stk)._myBackgroundColor;
            }

            // The key-size tag shows only for keys whose multiple is not e1.
            String strKeySz = (lb is MyKey) && (((MyKey)lb).myKeySz_multiple != MyKey.eKeySz.e1) ? " [" + (((MyKey)lb).myKeySz_multiple) + "] " : "";

            String str_ns = "";

            if ((lb is MyPage) && (APP.isValid(((MyPage)lb).NoteShape_List)))
            {
                foreach (MyBase.NoteShape nb in ((MyPage)lb).NoteShape_List)
                {
                    str_ns = str_ns + nb.ToString();
                }
            }

            // An item with its own note-shape corners replaces the note-shape text gathered for a
            // page.
            if ( APP.isValid( lb.NoteShapeCornerList))
            {
                str_ns = "[" + lb.getAttr_noteShape( indent) + "]";
            }

            String strBrdr = "";
            String strClrClbk = "";
            String strTlTip = "";

            if (lb is MyStack)
            {
                if ((lb as MyStack)._myBorderType != eBorderType.none)
                {
                    strBrdr = " Border: " + (lb as MyStack)._myBorderType.ToString() + "   ";
                }
                if( (lb as MyStack).onToolTip_state_func != null)
                {
                    strClrClbk = "[Has Color Callback]";
                }
                if( APP.isValid((lb as MyStack).myToolTips))
                {
                    // Only the first tooltip is shown.
                    strTlTip = "[" + (lb as MyStack).myToolTips[0] + "]";
                }
            }

            String originalBackColor = "";
            
            // A null or Clear colour prints nothing, so only visible colours appear.
            if ( (back_color != null) && (back_color != MyColors.Clear) ) originalBackColor = " [" + back_color.ToString() + "] ";
            
            String[] sxx = new String[] { lb.myRect.ToString() + " ",
                                                        (lb is MyDrawnShape) ? ((lb as MyDrawnShape).getShapeGrid() + " ") : "",
                                             clrColctrBack, 
                                              lb.isReadOnly ? "{RO}": "",
                                              lb.Get_MyIsVisible() ? "" : "{Not Visible}",
                                              lb._myAttr.ToStringSmall() ,

                                              lb.getAttr_noteShape("----NS----"),

                                              (lb is MyStack) ? ((lb as MyStack).isLeaveEditableSpace ? "[LES]" : "") : "",
                                              (lb is MyStack) ? ((lb as MyStack).isLeaveEmptyBox ?  "[LEB]" : "") : "",
                                              (lb is MyStack) ? ((lb as MyStack).isLeave_1 ?  "[L1]" : "") : "",
                                              strBrdr, strClrClbk, strTlTip,
                                              " " + str_ns + " ",
                                              APP.Debug_FixedSizes ? DumpItFixed( indent, lb) : "",
                                              originalBackColor,
                                              (lb.myMargins != null && lb.myMargins.isValid()) ? " mrg: " + lb.myMargins.ToString() : " ", 
                                              (lb.myInnerMargins != null && lb.myInnerMargins.isValid()) ? " imrg: " + lb.myInnerMargins.ToString() : " ", 
                                              (lb.percentage_Width != 0) ? "P:" + lb.percentage_Width.ToString() + " " : "",
                                              DumpItScaler( indent, lb),
                                              
                                              (APP.Debug_ShowFontSize && (lb is MyStack))  ? " " + ((MyStack)lb)._myStkFontDef?.ToString() : "",
                                              (APP.Debug_ShowFontSize && (lb is MyNode))  ? " " + ((MyNode)lb)._myFontDef?.ToString() : "" ,
                                              (APP.Debug_ShowFontSize && (lb is MyNode))  ? " " + ((!APP.isNotEqual_1f(((MyNode)lb).GetAttr_FontScaler()) ? ((MyNode)lb).GetAttr_FontScaler().ToString() : "")) : "",
                                              (lb is MyNode)  ? " " + ((MyNode)lb).fontColor?.ToString() : ""
                                      };

            return (myFormatStrs(indent + lb.NamedPtr(), sxx));
        }

        /// <summary>
        /// Each later match replaces the earlier text, not adds to it, so a fixed size shows in
        /// place of the max size and the max size in place of the min size.
        /// </summary>
        public static String DumpItFixed( String indent, MyBase lb)
        {
            String rVal = "";

            if( APP.isValid(lb._fixed_MinSize)) rVal = " fmin: " + lb._fixed_MinSize.ToString();

            if( APP.isValid(lb._fixed_MaxSize)) rVal = " fmax: " + lb._fixed_MaxSize.ToString();

            if( APP.isValid(lb.getfixed_Size()))  rVal = " Fsz: " + lb.getfixed_Size().ToString();

            return(rVal + " ");
        }

        /// <summary>
        /// Empty unless font-size tracing is on. For a node, each scaler is tagged only when it
        /// differs from 1, so a line lists only the scalers that matter.
        /// </summary>
        public static String DumpItScaler( String indent, MyBase lb)
        {
            if ( !APP.Debug_ShowFontSize) return "";

            String rVal = "";

            if ( lb is MyNode)
            {
                MyNode nd = lb as MyNode;

                float scaler = nd.getMyScaler();

                if( APP.isNotEqual_1f( scaler)) rVal += " sc.T " + scaler.ToString();

                // sc.B is the node's font size divided by the bitmap font size. For example, a
                // font size of 24 over a bitmap size of 12 prints 2.
                if ( nd._myFontDef != null) rVal += " sc.B "   + ((float)nd._myFontDef.fontSize/(float)SysConst.kDef_Bitmap_FontSize).ToString()  +
                                                                       "  fs: " + (((float)nd._myFontDef.fontSize).ToString() +
                                                                      "  bm_fs: " + ((float)SysConst.kDef_Bitmap_FontSize).ToString());
                if( APP.isNotEqual_1f( nd._myAttr.scaler)) rVal    += " sc.A " + nd._myAttr.scaler.ToString();

                if( APP.isNotEqual_1f( nd._myZoomScaler)) rVal    += " sc.Z " + nd._myZoomScaler.ToString();

                if( APP.isNotEqual_1f( nd._mySubSupScaler)) rVal    += " sc.S " + nd._mySubSupScaler.ToString();

                                                     
                if( APP.isNotEqual_1f( nd._myOverUnderScaler)) rVal    += " sc.O " + nd._myOverUnderScaler.ToString();

                if( APP.isNotEqual_1f( nd._myFunctionScaler)) rVal    += " sc.Fc " + nd._myFunctionScaler.ToString();

                if( APP.isNotEqual_1f( nd._myUnitsScaler)) rVal       += " sc.U " + nd._myUnitsScaler.ToString();

                if( APP.isNotEqual_1f( nd._myBUnitsScaler)) rVal      += " sc.BU " + nd._myBUnitsScaler.ToString();

                if( APP.isNotEqual_1f( nd._myFracScaler))  rVal       += " sc.F " + nd._myFracScaler.ToString();

                if( APP.isNotEqual_1f( nd._myAtomicScaler))  rVal      += " sc.At " + nd._myAtomicScaler.ToString();
            }
            return (rVal);
        }

        /// <summary>
        /// Joins one dotted letter per node flag, in a fixed order, and wraps the result in braces.
        /// For example, a unit node that is also a subscript gives "{U.S.}". Items that are not
        /// nodes, and nodes with no flags, give "".
        /// </summary>
        public static String DumpItSpecial( MyBase lb)
        {
            String rVal = "";

            if (lb is MyNode)
            {
                MyNode nd = lb as MyNode;
                if ((lb as MyNode).isNode_Units)
                {
                    rVal += "U.";
                }
                if (nd.isNode_Base)
                {
                    rVal += "B.";
                }
                if (nd.isNode_EUnits)
                {
                    rVal += "E.";
                }
                if (nd.isNode_BUnits)
                {
                    rVal += "BU.";
                }
                if (nd.isNode_Sub)
                {
                    rVal += "S.";
                }
                if (nd.isNode_Super)
                {
                    rVal += "P.";
                }
                if (nd.isNode_Over)
                {
                    rVal += "O.";
                }
                if (nd.isNode_Under)
                {
                    rVal += "U.";
                }
                if (nd.isNode_Function)
                {
                    rVal += "F.";
                }
                if (nd.isNode_Temp)
                {
                    rVal += "T.";
                }
                if (nd.isNode_Frac)
                {
                    rVal += "C.";
                }
                if (nd.isNode_Atomic)
                {
                    rVal += "A.";
                }

                if( APP.isValid(rVal))
                {
                    rVal = "{" + rVal + "}";
                }

            }
            return (rVal);
        }

        /// <summary>
        /// For a page, its note shapes are dumped before its own line.
        /// </summary>
        public void DumpIt(String indent)
        {
            if( this is MyPage) (this as MyPage).DumpNoteShapes( indent, 0, true);

            bool textField  = false;

                MyDebug.DPrint(getDumpItStr( indent, out textField));            
        }

        public void DumpIt(String indent, out bool textField)
        {
            if( this is MyPage) (this as MyPage).DumpNoteShapes( indent, 0, true);

            MyDebug.DPrint(getDumpItStr( indent, out textField));            
        }

        public String getDumpItStr( String indent = "")
        {
            bool textField;

            return( getDumpItStr( indent, out textField));
        }
        /// <summary>
        /// get_indentAndName always sets its out flag to false, and this value is passed on to the
        /// caller unchanged.
        /// </summary>
        public String getDumpItStr( String indent, out bool textField)
        {
            bool tmp;   
            string iName = get_indentAndName( indent, this, out tmp);

            textField = tmp;

            return( iName);
        }

        /// <summary>
        /// Decides whether the dump includes this item. Nodes follow the node flag, and grab or
        /// resize bars follow their own flag. Text fields whose names start with the listed
        /// drawing-tool prefixes are left out, and every other item is included.
        /// </summary>
        bool dumpThisOne
        {
            get{    if( this is MyNode) return( APP.Debug_Dump_Nodes);

                    if( (this is MyGrabBar) || (this is MyResizeBar)) return( APP.Debug_Dump_GB_Rz_Bars);

                    string name = namedPtr;

                    if( name.StartsWith("TxtFld_"))
                    {
                        if( name.Contains( "TxtFld_resizeDrawing")  ||      name.Contains( "TxtFld_autoResizeDrawing")  ||
                          name.StartsWith( "TxtFld_@@Thick_")       ||      name.StartsWith( "TxtFld_@@Pencil")         ||
                          name.StartsWith( "TxtFld_@@Color_")       ||      name.StartsWith( "TxtFld_@@Erase")          ||
                          name.StartsWith( "TxtFld_@@Line")         ||      name.StartsWith( "TxtFld_@@shape_1")        ||
                          name.StartsWith( "TxtFld_@@shape_2")      ||      name.StartsWith( "TxtFld_@@Brush")
                        ) return(false);
                    }
                    return( true);
                }
        }

        /// <summary>
        /// Finds the ends of the branch. first is the first child met, not this item. last is the
        /// final item reached in a depth-first walk, which is the deepest last descendant. For
        /// example, a root with children A and B, where B holds B1, gives first A and last B1. An
        /// item without children gives first null and last itself.
        /// </summary>
        public void getFirstLast(String indent, out MyBase first, out MyBase last)
        {
            first = null; last = null;
            getFirstLast_recur(indent, ref first, ref last);
        }

        void getFirstLast_recur(String indent, ref MyBase first, ref MyBase last)
        {
            // Each visited item takes over last, so whichever item the walk reaches at the end is
            // what last holds.
            last = this;

            if (this is MyStack)
            {
                MyForEach<MyBase> itr = new MyForEach<MyBase>(ChildListToArray());

                while (itr.inRange)
                {
                    MyBase lb = itr.current;

                    // Only the first child seen sets first; later children leave it unchanged.
                    if( first == null) first = lb;

                    lb.getFirstLast_recur(indent, ref first, ref last);

                    itr.next();
                }
            }
        }
    }
}
