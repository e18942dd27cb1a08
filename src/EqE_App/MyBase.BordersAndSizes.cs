/*
 * Manages an element's border flags, its children's size, its links to parent and children, and
 * the fixed, minimum and maximum limits on its own size. Width and height changes go from the
 * aspect-checking setters to Set_Width or Set_Height, and then to Set_mySize. Icons and fonts keep
 * their original proportions. Other elements are clamped by _fixed_MinSize and _fixed_MaxSize, or
 * forced to the size returned by getfixed_Size(). setBorderType and the line-width setter keep the
 * border type, width and color in step, so that a border with a type always has a visible width.
 * Tree searches follow _myParent links upward, or check each element and then its children in
 * index order.
 */
using System;
using System.Runtime.CompilerServices;

namespace EqE_App
{
    public abstract partial class MyBase : MyUniveralBase
    {
       /// <summary>
       /// The value is written only when it differs under MyColor's != operator, so assigning the
       /// current color does nothing.
       /// </summary>
       public    MyColor                         _myBackgroundColor
       {
           get { return ____myBackgroundColor; }
           set
           {
               if (____myBackgroundColor != value)
               {
                   ____myBackgroundColor = value;
               }
           }
       }

       public    int                             _myBorderLineWidth
       {
           get { return ____myBorderLineWidth; }
           // A nonzero width set while the type is none changes the backing field straight to All,
           // without going through setBorderType, so the color is not touched. Setting the width
           // to 0 leaves the type as it is.
           set
           {
               ____myBorderLineWidth = value;
               if (value != 0 && _myBorderType == eBorderType.none)
               {
                   ____myBorderType = eBorderType.All;
               }
           }
       }

       /// <summary>
       /// This is read-only. The type changes only through setBorderType or through the promotion
       /// in the line-width setter.
       /// </summary>
       public    eBorderType                     _myBorderType                     { get { return ____myBorderType; } }

       // border tyes
       //
       //-------------------------------------------------

       private   static   bool           _isBorderType      (eBorderType mine,  eBorderType b)   {   return ((mine & b) == b);                             }

       /// <summary>
       /// ORs up to four flags into one type and makes the width and color agree with it. Example:
       /// setBorderType(Top, Bottom) with width 0 and a Clear color gives Top|Bottom, width 1 and
       /// Black.
       /// </summary>
       public   void         setBorderType(eBorderType t0                ,
                                     eBorderType t1 = eBorderType.none     ,
                                     eBorderType t2 = eBorderType.none     ,
                                     eBorderType t3 = eBorderType.none
                                    )
       {
           // The type is assigned before the width is touched. When the width setter runs below,
           // it sees a non-none type and does not replace it with All.
           ____myBorderType      =  t0 | t1 | t2 | t3;
           if (_myBorderType     ==  eBorderType.none)
           {
               // A width of 0 goes through the setter without triggering the promotion to All, so
               // the border stays none.
               _myBorderLineWidth = 0;
               _myBorderColor     = MyColors.Clear;
           }
           else
           {
               if (_myBorderLineWidth == 0)
               {
                   _myBorderLineWidth     = 1;
               }
               // A null or Clear color would leave the new border invisible, so Black is used in
               // that case; any other color the caller set is kept.
               if (_myBorderColor == null || _myBorderColor == MyColors.Clear)
               {
                   _myBorderColor = MyColors.Black;
               }
           }
       }
       /// <summary>
       /// Uses exact equality, so any set flag, including Thick, Mid or drawLast, makes this false.
       /// </summary>
       public   static   bool   _myBorder_None         (eBorderType b)     {   return b == eBorderType.none;                            }
       /// <summary>
       /// _isBorderType requires every bit of the tested flag, so this is true only when every bit
       /// of All is present.
       /// </summary>
       public   static   bool   _myBorder_All          (eBorderType b)     {   return _isBorderType   (b, eBorderType.All);             }
       /// <summary>
       /// Also accepts the combined TopBottom flag. The other three side tests do the same with
       /// their pair flag.
       /// </summary>
       public   static   bool   _myBorder_Top          (eBorderType b)     {   return _isBorderType   (b, eBorderType.Top)    ||
                                                                                      _isBorderType   (b, eBorderType.TopBottom);  }
       public   static   bool   _myBorder_Bottom       (eBorderType b)     {   return _isBorderType   (b, eBorderType.Bottom) ||
                                                                                      _isBorderType   (b, eBorderType.TopBottom);  }
       public   static   bool   _myBorder_Left         (eBorderType b)     {   return _isBorderType   (b, eBorderType.Left)   ||
                                                                                      _isBorderType   (b, eBorderType.LeftRight);  }
       public   static   bool   _myBorder_Right        (eBorderType b)     {   return _isBorderType   (b, eBorderType.Right)  ||
                                                                                      _isBorderType   (b, eBorderType.LeftRight);}
       public   static   bool   _myBorder_LeftRight    (eBorderType b)     {   return _isBorderType   (b, eBorderType.LeftRight);       }
       public   static   bool   _myBorder_TopBottom    (eBorderType b)     {   return _isBorderType   (b, eBorderType.TopBottom);       }
       /// <summary>
       /// Thick and Mid are tested for any overlapping bit, unlike the other tests, which require
       /// all bits of the flag.
       /// </summary>
       public   static   bool   _myBorder_Thick        (eBorderType b)     {   return (b & eBorderType.Thick)  != 0;                    }
       public   static   bool   _myBorder_Mid          (eBorderType b)     {   return (b & eBorderType.Mid)    != 0;                    }
    public static   bool   _myBorder_DrawLast    (eBorderType b)     {   return _isBorderType   (b, eBorderType.drawLast);         }

       /// <summary>
       /// Tests the Bottom flag itself, not the TopBottom form that _myBorder_Bottom also accepts.
       /// Top is not checked, so Top|Bottom still counts as bottom-only.
       /// </summary>
       public   static   bool   _myBorder_BottomOnly   (eBorderType b)     {   return _isBorderType   (b, eBorderType.Bottom) &&
                                                                                      !_isBorderType   (b, eBorderType.Left)   &&
                                                                                      !_isBorderType   (b, eBorderType.Right);     }
       public static   bool   _myBorder_TopOnly      (eBorderType b)     {   return _isBorderType   (b, eBorderType.Top)    &&
                                                                                      !_isBorderType   (b, eBorderType.Left)   &&
                                                                                      !_isBorderType   (b, eBorderType.Right);     }
       /// <summary>
       /// Tests the Left flag, not LeftRight, and ignores Right. _myBorder_RightOnly below mirrors
       /// this.
       /// </summary>
       public static   bool   _myBorder_LeftOnly     (eBorderType b)     {   return _isBorderType   (b, eBorderType.Left)   &&
                                                                                      !_isBorderType   (b, eBorderType.Top)    &&
                                                                                      !_isBorderType   (b, eBorderType.Bottom);    }
       public static   bool   _myBorder_RightOnly    (eBorderType b)     {   return _isBorderType   (b, eBorderType.Right)  &&
                                                                                      !_isBorderType   (b, eBorderType.Top)    &&
                                                                                      !_isBorderType   (b, eBorderType.Bottom);    }

       /// <summary>
       /// Created on first access, so the ChildrenSize getters and the hash in the debug output
       /// never see null.
       /// </summary>
       private         MySize                            __ChildrenSize
                       {
                           get
                           {
                               if (____ChildrenSize == null)
                               {
                                   ____ChildrenSize     = new MySize();
                               }
                               return ____ChildrenSize;
                           }
                       }
       /// <summary>
       /// A null size is replaced by a default MySize, then width and height are applied one after
       /// the other through the single-axis setters.
       /// </summary>
       public   void                 setChildrenSize(string indent, MySize size)
       {
           if (size == null)
           {
               size = new MySize();
           }
           setChildrenSize_w(indent, size.W);
           setChildrenSize_h(indent, size.H);
       }
       public   void                 setChildrenSize_w(string indent, int width)
       {
           // Nodes and other elements have separate debug switches. The non-node check takes this
           // element; the node check is a global flag.
           if (APP.Debug_ShowSetSize_w(this) && !(this is MyNode))          { DebugStuff.MyDebug.DPrint_whereFrom($"{indent}setting child W: {width.ToString()}    for {Dynamics.NamedPtr_rect(this)}      Hash: {__ChildrenSize.GetHashCode()}"); }

           if (APP.Debug_ShowSetSize_w_nodes && this is MyNode)             { DebugStuff.MyDebug.DPrint_whereFrom($"{indent}setting child W: {width.ToString()}    for {Dynamics.NamedPtr_rect(this)}      Hash: {__ChildrenSize.GetHashCode()}"); }

           // Sizing is left to MySize.SetWidth, which also receives the indent.
           __ChildrenSize.SetWidth(width, indent);
       }
       public   void   setChildrenSize_h(string indent, int height)
       {
           if (APP.Debug_ShowSetSize_h(this) && !(this is MyNode))          { DebugStuff.MyDebug.DPrint_whereFrom($"{indent}setting child H: {height.ToString()}    for {Dynamics.NamedPtr_rect(this)}      Hash: {__ChildrenSize.GetHashCode()}"); }

           if (APP.Debug_ShowSetSize_h_nodes && this is MyNode)             { DebugStuff.MyDebug.DPrint_whereFrom($"{indent}setting child H: {height.ToString()}    for {Dynamics.NamedPtr_rect(this)}      Hash: {__ChildrenSize.GetHashCode()}"); }

           __ChildrenSize.SetHeight(height, indent);
       }


       public int     ChildrenSize_W
       {
           get { return __ChildrenSize.Width; }
       }
       public int     ChildrenSize_H
       {
           get { return __ChildrenSize.Height; }
       }
       /// <summary>
       /// The hash code identifies the same MySize instance across log lines.
       /// </summary>
       public string  ChildrenSize_str
       {
           get { return $"ChildrenSize w:h {ChildrenSize_W}:{ChildrenSize_H}     Hash: {__ChildrenSize.GetHashCode()}"; }
       }

        /*
         * Here we are working our way up from a leaf,
         * stopping at the first containing stack of the clicked element,
         * and returning that. May be null
         */
        public   static MyBase                     Get_ParentWithElement      (MyBase lb, string element)
        {
            // Walks upward from lb itself, so lb is returned when its own element already matches.
            // A null start returns null.
            for ( ;  lb != null; lb = lb._myParent)
            {
                if (lb._myXmlElement == element)      { return  lb;    }
                // An element that is its own parent would loop forever, so the walk stops there
                // with null.
                if (lb == lb._myParent )              { return  null;  }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search: lb is checked before its children, children are checked in index
        /// order, and the first match is returned. The recursion is as deep as the tree.
        /// </summary>
        public static MyBase                    Get_ChildWithElement       (MyBase lb, string element)
        {
            if (lb != null)
            {
                if (lb._myXmlElement == element)
                {
                    return lb;
                }
                if (lb.MyChildList != null)
                {
                    for (int i = 0; i < lb.Count; i++)
                    {
                        MyBase ret = Get_ChildWithElement(lb.ChildAt(i), element);
                        if (ret != null)
                        {
                            return ret;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as Get_ChildWithElement, but it matches MyNode entities whose myEntity
        /// equals ent.
        /// </summary>
        public static MyBase                    Get_ChildWithEntity       (MyBase _this_, ML.EntityPair ent)
        {
            if (_this_ != null)
            {
                if (_this_ is MyNode && (_this_ as MyNode).isEntity() && (_this_ as MyNode).myEntity == ent )
                {
                    return _this_;
                }

                if (_this_.MyChildList != null)
                {
                    // Iterates over the array returned by ChildListToArray rather than over the
                    // child list directly.
                    for (MyForEach<MyBase> fe = new MyForEach<MyBase>(_this_.ChildListToArray()); fe.inRange;  fe.next())
                    {
                        MyBase ret = Get_ChildWithEntity(fe.current, ent);
                        if (ret != null)
                        {
                            return ret;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns this element or its nearest ancestor typed as a text field, equation comment or
        /// cell. The self-parent guard ends the walk as in Get_ParentWithElement.
        /// </summary>
        public   MyBase Get_TextField(string indent)
        {
            for (MyBase lb = this; lb != null; lb = lb._myParent)
            {
                if (lb.myType.isMyTextField || lb.myType.isMyEqCmt || lb.myType.isMyCell)    { return lb; }
                if (lb == lb._myParent )         { return null; }
            }
            return null;
        }

        /// <summary>
        /// The wrapper is created on first use with kDontDebugThis, so parent reads never see a
        /// null wrapper.
        /// </summary>
        private get_set<MyBase>                 ___myParent         { get { if (this___myParent == null) {  this___myParent = new get_set<MyBase>(get_set<MyBase>.kDontDebugThis);   }  return this___myParent; } }

       public  bool                             hasParent                        { get { return _myParent != null;   } }
		/// <summary>
		/// Read-only. Changes go through set_myParent, which passes this element along to
		/// set_w_this.
		/// </summary>
		public  MyBase                           _myParent                       { get { return ___myParent.get;   } }
       public  MyBase                           set_myParent      (string indent, MyBase t = null) { return ___myParent.set_w_this(indent, t, this);  }

       //======================================================================
       //
       public   bool                                isEqualTo_recurse  (string indent, MyBase n)
       {
           // Compares only child count, orientation and each child pair through
           // Dynamics.isEqualTo, stopping at the first mismatch. n must not be null, since its
           // Count is read at once.
           if (Count != n.Count)
           {
               return false;
           }
           if (myOrientation != n.myOrientation)
           {
               return false;
           }

           for (int j = 0; j < Count; j++)
           {
               if (!Dynamics.isEqualTo(ChildAt(j), n.ChildAt(j), indent))
               {
                   return false;
               }
           }
           return true;
       }

       /// <summary>
       /// Returns the width this child could fill. In a left-to-right parent, that is the parent
       /// width minus both margins, one inner margin between each pair of children, and every
       /// sibling's width. Example: parent width 200, margins 5, inner margins 2, children 40, this
       /// one, 30: used = 5+40+2+2+30+5 = 84, so the result is 116.
       /// </summary>
       public   int                                 getMyMaxFillSize   (string indent)
       {
           int maxFill = 0;
           // The code below reads the parent at once, so a parent is required.
           DebugStuff.MyDebug.DoAssert(hasParent, "B. Must have parent here: " + Dynamics.NamedPtr(this));
           MyBase parent = _myParent;
           if (parent.myOrientation == eStkDir.Horz_LeftRight)
           {
               int idx = myIndex;
               // myIndex must lie within the parent's child range, because it is the one index
               // skipped in the sum.
               DebugStuff.MyDebug.DoAssert(idx < parent.Count, $"idx out of range, got: {idx}    this.Count is {parent.Count}          parent: {Dynamics.NamedPtr(parent)}");
               int used = parent.myMargins.Width;
               for (int j = 0; j < parent.Count; j++)
               {
                   // Inner margins are added for every gap, including the gaps next to this child,
                   // which still occupies a slot.
                   if (j > 0)
                   {
                       used += parent.myInnerMargins.Width;
                   }
                   if (j != idx)
                   {
                       used += parent.ChildAt(j).myWidth;
                   }
               }
               used += parent.myMargins.Width;
               return parent.myWidth - used;
           }
           // Any other orientation gives the parent width minus a margin on each side, whatever
           // the siblings' widths.
           maxFill = parent.myWidth - parent.myMargins.Width * 2;
           return maxFill;
       }

       //======================================================================

       public string  DumpExtraStuff()
       {
           // Reports only the case where Get_myView_Stk(false) gives null; otherwise returns an
           // empty string.
           if (Get_myView_Stk(false) == null)
           {
               return "myViewOwner: -null-";
           }
           return "";
       }
        /// <summary>
        /// Wraps w and h in a MySize and uses the overload below.
        /// </summary>
        public    void                           Set_fixed_Size(string indent, int w, int h)
        {
            Set_fixed_Size(indent, new MySize(w, h));
        }
        /// <summary>
        /// A null size fixes the element at its current size. The stored value is a new MySize
        /// built from sz, not the caller's instance.
        /// </summary>
        public    void                           Set_fixed_Size(string indent, MySize sz = null)
        {
            if (sz == null)
            {
                    sz  = mySize_RO;
            }
            if (APP.Debug_FixedSizes )
            {
                DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this)}   set fixed_Size():  {sz.ToString()}  ");
            }
            _fixed_Size           = new MySize(sz);
        }
        /// <summary>
        /// Clears the fixed width and height together; a single axis cannot be cleared here.
        /// </summary>
        public    void                           Clr_fixed_Size(string indent     )
        {
            _fixed_Size           = null;
            if (APP.Debug_FixedSizes )
            {
                DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this)}   here  ");

            }
        }

        /// <summary>
        /// A width of 0 means the current width, so 0 itself cannot be fixed. An existing fixed
        /// height is kept; with none, the height is stored as 0, which fixedMin_H skips.
        /// </summary>
        public    void                           Set_fixed_Width(string indent, int width = 0)
        {
            if (width == 0)
            {
                width                 = myW;
            }
            if (_fixed_Size != null)
            {
                _fixed_Size       = new MySize(width, _fixed_Size.Height);
            }
            else
            {
                _fixed_Size       = new MySize(width, 0);
            }
            if (APP.Debug_FixedSizes )
            {
                DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this)}   set fixed width():  {_fixed_Size.ToString()}  ");
            }
        }

        /// <summary>
        /// Only one saved level exists, so a second push overwrites the first before any pop.
        /// </summary>
        public     void                             PushRect(string indent)
        {
            Pushed_FixedSize    =  _fixed_Size;
            Pushed_myRect       =  myRect_RO;
        }
        /// <summary>
        /// A value is restored only if one was saved, so a null fixed size at push time does not
        /// clear a fixed size set since. Both slots are then emptied, so a second pop without a
        /// push changes nothing.
        /// </summary>
        public     void                             PopRect(string indent)
        {
            if (Pushed_FixedSize != null)
            {
                _fixed_Size = Pushed_FixedSize;
            }
            if (Pushed_myRect != null)
            {
                ___myRect = Pushed_myRect;
            }
            Pushed_FixedSize    = null;
            Pushed_myRect       = null;
        }
        

        /// <summary>
        /// Mirrors Set_fixed_Width for the height axis: 0 means the current height, and an existing
        /// fixed width is kept.
        /// </summary>
        public    void                             Set_fixed_Height(string indent, int height = 0)
        {
            if (height == 0)
            {
                height                = myH;
            }
            if (_fixed_Size != null)
            {
                _fixed_Size       = new MySize(_fixed_Size.Width, height);
            }
            else
            {
                _fixed_Size       = new MySize(0, height);
            }
            if (APP.Debug_FixedSizes )
            {
                DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this)}   set fixed height():  {_fixed_Size.ToString()}  ");
            }

            // Extra trace only for elements whose namedPtr contains "Drawing__1".
            if (APP.Debug_FixedSizes && namedPtr.Contains("Drawing__1"))    DebugStuff.MyDebug.DPrint_whereFrom($"setting: _fixed_Size:  {_fixed_Size.ToString()}     {Dynamics.NamedPtr(this)} ");
        }

        /// <summary>
        /// Null clears only the temporary size and leaves the rect alone. Otherwise the rect is
        /// resized at once, with each side at least 1, and sz is kept as the same instance.
        /// Example: sz 0x40 makes the rect 1x40.
        /// </summary>
        public    void                           Set_fixed_Size_Temp(string indent, MySize sz = null)
        {
            if (sz == null)
            {
                _fixed_Size_Temp = null;
            }
            else
            {
                if (APP.Debug_FixedSizes)
                {
                    DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this)}   set _fixed_Size_Temp:  {sz.ToString()}  ");
                }
                myRect.Width            = sz.Width  > 1 ? sz.Width  : 1;
                myRect.Height           = sz.Height > 1 ? sz.Height : 1;
                _fixed_Size_Temp        = sz;
            }}

        /// <summary>
        /// The caller attributes fill memberName for the debug trace. A null size means the current
        /// size. sz is stored as given, unlike Set_fixed_Size, which copies it.
        /// </summary>
        public   void         Set_fixed_MinSize(string indent, MySize sz = null, [CallerMemberName] string memberName = "",
                                               [CallerFilePath] string sourceFilePath = "",
                                               [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (sz == null)
            {
                sz = mySize_RO;
            }
            if (APP.Debug_FixedSizes)
            {
                DebugStuff.MyDebug.DPrint_whereFrom( $"{indent}{Dynamics.NamedPtr_rect(this)}   set _fixed_MyMinimumSize:  {sz.ToString()}      from: {memberName}" );
            }
            _fixed_MinSize = sz;
        }
        /// <summary>
        /// Clears only the minimum size; any fixed and maximum sizes stay in place.
        /// </summary>
        public    void         ClearFixedMinSize(string indent)
        {
            if (APP.Debug_FixedSizes)      DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this)}  ClearFixedSize");
            _fixed_MinSize                 =  null;
        }

        /// <summary>
        /// Returns the larger of the maximum height and the fixed height, counting either as 0 when
        /// APP.isValid rejects it. Example: max 100 and fixed 120 give 120, so a fixed size can
        /// exceed the maximum.
        /// </summary>
        public int fixedMax_H()
        {
            int h = 0;
            int n = 0;
            
            if (APP.isValid(_fixed_MaxSize)       )   {  h = _fixed_MaxSize.Height;  }
            if (APP.isValid(_fixed_Size)          )   {  n = _fixed_Size.Height;  }
            
            return Math.Max(h,n);
        }
        /// <summary>
        /// Larger of the minimum height and the fixed height. Zero heights are skipped, which gives
        /// the same result as counting them, since both values start at 0.
        /// </summary>
        public int fixedMin_H()
        {
            int h = 0;
            int n  = 0;
            if (APP.isValid(_fixed_MinSize)      && _fixed_MinSize.Height != 0)     {  h = _fixed_MinSize.Height;  }
            if (APP.isValid(_fixed_Size)         && _fixed_Size.Height    != 0)     {  n = _fixed_Size.Height;     }
            
            return Math.Max(h,n);
        }
        /// <summary>
        /// Width counterpart of fixedMax_H.
        /// </summary>
        public int fixedMax_W()
        {
            int w = 0;
            int n  = 0;
            if      (APP.isValid(_fixed_MaxSize )    )   {  w = _fixed_MaxSize.Width;  }
            if      (APP.isValid(_fixed_Size    )    )   {  n = _fixed_Size.Width;  }
            
            return Math.Max(w,n);
        }
        /// <summary>
        /// Width counterpart of fixedMin_H, without the explicit zero checks; the result is the
        /// same.
        /// </summary>
        public int fixedMin_W()
        {
            int w = 0;
            int n  = 0;
            if      (APP.isValid(_fixed_MinSize )    )   {  w = _fixed_MinSize.Width;  }
            if      (APP.isValid(_fixed_Size    )    )   {  n = _fixed_Size.Width;  }
            
            return Math.Max(w,n);
        }
        /// <summary>
        /// Like Set_fixed_MinSize: a null size means the current size, and sz is stored as given
        /// before the trace is printed.
        /// </summary>
        public   void                             Set_fixed_MaxSize(string indent, MySize sz = null, [CallerMemberName] string memberName = "",
                                         [CallerFilePath] string sourceFilePath = "",
                                         [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (sz == null)  {    sz  = mySize_RO;  }
            _fixed_MaxSize            = sz;
            if (APP.Debug_FixedSizes )
            {
                DebugStuff.MyDebug.DPrint_whereFrom( $"{indent}{Dynamics.NamedPtr_rect(this)}   set _fixed_MaxSize:  {sz.ToString()}      from: {memberName}" );
            }
        }
        /// <summary>
        /// Clears only the maximum size.
        /// </summary>
        public    void                           ClearFixedMaxSize(string indent)
        {
            if (APP.Debug_FixedSizes)      DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this)}  ClearFixedSize");
              _fixed_MaxSize                 =  null;
        }

        /// <summary>
        /// True only for these three XML element names.
        /// </summary>
        public  bool                              isMultiLineStk                  {  get { return _myXmlElement == "my_wordwrap" || _myXmlElement == "my_flt_cmt" || _myXmlElement == "my_eq_cmt";  }  }

       /// <summary>
       /// With no inner margins set, the (scaled) outer margins are used. The SkipDrawLines
       /// override to a default MySize for sections, equation rows and pages applies only after
       /// inner margins have been set, since the null check comes first.
       /// </summary>
       public  MySize                 myInnerMargins
       {
           get
           {
               if (____myInnerMargins == null)
               {
                   return myMargins;
               }
               if (APP.SkipDrawLines)
               {
                   if (this is MySection ||
                       this is MyEqRow   ||
                       this is MyEqRowCmt   ||
                       this is MyEqRowDrw   ||
                       this is MyPage )
                       return new MySize();
               }
               return ____myInnerMargins;
           }
           set    { ____myInnerMargins = value; }
       }


       /// <summary>
       /// Added to the horizontal margin after scaling, so it is not scaled.
       /// </summary>
       public  int                ExtraMargin_X               { get { return ___ExtraMargin_X   ; }  set {           ___ExtraMargin_X = value;}  }

       //  must scale margins here too
       public  MySize                              myMargins
       {
           // Each read builds a new MySize, so changing the result does not change the stored
           // margins. Example: stored 4x6 on a stack scaled by 1.5, with ExtraMargin_X 2, gives W
           // 4*1.5+2 = 8 and H 9.
           get
           {
               float scale = 1.0f;
               if (this is MyStack)
               {
                   scale           = (this as MyStack).scaledBy;
               }
               return new MySize(_myMargins.W*scale + ExtraMargin_X, _myMargins.H*scale);
           }
           // Stores the raw, unscaled margins; scaling happens only in the getter.
           set
           {
               _myMargins = value;
           }
       }

        /// <summary>
        /// Keeps the current height. With no fixed width (null or at most 1), the width is clamped
        /// by the minimum first and the maximum second, so the maximum wins on conflict. Example:
        /// 50 with min 80 and max 60 gives 80, then 60. Returns the result of Set_mySize.
        /// </summary>
        public                     bool         Set_Width            (string indent, int width)
        {
            int h               = mySize_RO.Height;
            MySize fixedSz      = getfixed_Size();

            if (APP.Debug_Allow_DebugCalcs_Override) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(this),-40}  here A.44  fixedSz: {fixedSz?.ToString()}"); }

            if (fixedSz == null || fixedSz.Width <= 1)
            {
                int w = width;
                if (  _fixed_MinSize != null && _fixed_MinSize.Width > 1)
                    w = Math.Max(_fixed_MinSize.Width, width);

                if (  _fixed_MaxSize != null && _fixed_MaxSize.Width > 1)
                    w = Math.Min(_fixed_MaxSize.Width, w);

                return  Set_mySize(indent, new MySize(w, h));
            }

            if (APP.Debug_Allow_DebugCalcs_Override) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(this),-40}  here A.55  fixedSz: {fixedSz?.ToString()}"); }
            // A fixed width overrides the request. When the element already has that width, &&
            // skips Set_mySize and false is returned.
            return (fixedSz.Width != myW) && Set_mySize(indent, new MySize(fixedSz.Width, h));
        }
        /// <summary>
        /// Returns false when the height is unchanged. Icons and font entities with a valid
        /// original size take their width from the aspect ratio, skipping min, max and fixed
        /// limits. Example: original 20x40 at height 30 gives width 15.
        /// </summary>
        public  bool                              Set_Height_aspectChk      (string indent, int height)
        {
            if (myH == height)    return false;

            bool retVal;
            if (this is MyNode)
            {
                if ((this as MyNode).isEntityIcon() || (this as MyNode).isEntityFont())
                {
                    if (APP.isValid((this as MyNode).myOriginalSize))
                    {
                        MyNode me           = this as MyNode;
                        float  ratio        = (float) me.myOriginalSize.Width / (float) me.myOriginalSize.Height;
                        int    wid          = (int)(height * ratio);

                        // Keeps a derived width of at least 3. Example: original 20x40 at height 4
                        // gives 2, then 3.
                        wid                 = Math.Max(wid, 3);
                        retVal              = Set_mySize(indent, new MySize(wid, height));
                        return retVal;
                    }
                }
            }

            // Only the minimum is applied here; Set_Height then applies the maximum and any fixed
            // height.
            if (_fixed_MinSize != null && _fixed_MinSize.Height > 1)
            {
                height          = Math.Max(_fixed_MinSize.Height, height);
            }
            retVal              = Set_Height(indent, height);
            return retVal;
        }




       /// <summary>
       /// Without a parent, x is used as given.
       /// </summary>
       public void Set_X_MinChk(string indent, int x)
        {
            if(this.hasParent)
            {
                int leftPadding = _myParent.myMargins.Width;
                x               = Math.Max(x, leftPadding); // keep the item away from the left padding area of a stack
            }
            myLoc_X             = x;
        }
        /// <summary>
        /// Without a parent, y is used as given.
        /// </summary>
        public void Set_Y_MinChk(string indent, int y)
        {
            if(this.hasParent)
            {
                int topPadding  = _myParent.myMargins.Height;
                y               = Math.Max(y, topPadding);  // keep the item away from the top padding area of a stack
            }
            myLoc_Y             = y;
        }
        /// <summary>
        /// Returns false when the width is unchanged. Aspect-locked entities take their height from
        /// the original ratio. Example: original 40x20 at width 30 gives height 15. Unlike the
        /// height path, no lower bound is applied, so the height can truncate to 0.
        /// </summary>
        public                      bool                Set_Width_aspectChk   (string indent, int width)
        {
            if (myW == width)    return false;

            if (APP.Debug_Allow_DebugCalcs_Override) { DebugStuff.MyDebug.DPrint($"{indent}{Dynamics.NamedPtr(this),-40}  here A.22  this.myW: {myW.ToString()}"); }
            bool retVal;
            if (this is MyNode)
            {
                if ((this as MyNode).isEntityIcon() || (this as MyNode).isEntityFont())
                {
                    if (APP.isValid((this as MyNode).myOriginalSize))
                    {
                        MyNode me         = this as MyNode;
                        float  ratio      = (float) me.myOriginalSize.Height / (float) me.myOriginalSize.Width;
                        int    hit        = (int)(width * ratio);

                        // Prints diagnostics when the height truncates to 0, or for the Entity._1
                        // entity.
                        if (me.myEntity == Entity._1 || hit == 0)    { DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr(this)}  original: {me.myOriginalSize.ToString()}    width: {width} "); }
                        if (APP.Debug_ShowSetSize_h(this))            { DebugStuff.MyDebug.DPrint_whereFrom($"{indent}set to:  {Dynamics.NamedPtr(this)}    w:h {width}:{hit}"); }
                        retVal      = Set_mySize(indent, new MySize(width, hit));
                        return      retVal;
                    }
                }
            }

            // Only the minimum is applied here; Set_Width then applies the maximum and any fixed
            // width.
            if (_fixed_MinSize != null && _fixed_MinSize.Width > 1)
            {
                if (APP.Debug_ShowSetSize_w(this))           { DebugStuff.MyDebug.DPrint($"{indent}using this._fixed_MinSize:  {Dynamics.NamedPtr(this)}"); }
                width       = Math.Max(_fixed_MinSize.Width, width);
            }
            retVal          = Set_Width(indent, width);
            return retVal;
        }

        /// <summary>
        /// Mirrors Set_Width for the height axis: min first, then max, and a fixed height above 1
        /// overrides both.
        /// </summary>
        public                     bool          Set_Height       (string indent, int height)  // returns needed_recalc_of_parent
       {
           int w            = mySize_RO.Width;

           MySize fixedSz   = getfixed_Size();
           if (fixedSz == null || fixedSz.Height <= 1)
           {
               int       h                    = height;
               // hCalled only decides whether the min and max limits are printed; it does not
               // affect the size.
               bool      hCalled              = false;

               if (APP.Debug_ShowSetSize_h(this))   {        DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr(this)} height:  {h}", DebugStuff.MyDebug.kDeepStack); }

               if (  _fixed_MinSize != null && _fixed_MinSize.Height > 1)
               {
                   h          = Math.Max(_fixed_MinSize.Height, height);
                   hCalled    = true;
               }

               if (  _fixed_MaxSize != null && _fixed_MaxSize.Height > 1)
               {
                   h          = Math.Min(_fixed_MaxSize.Height, h);
                   hCalled    = true;
               }
               
               if (APP.Debug_ShowSetSize_h(this) & hCalled)              
               {
                   DebugStuff.MyDebug.DPrint_whereFrom($"{indent}set to fixed height:  {Dynamics.NamedPtr(this)}    w: {w}:{h}");
                   DebugStuff.MyDebug.DPrint($"{indent}_fixed_MinSize:  {_fixed_MinSize?.ToString()}  ");
                   DebugStuff.MyDebug.DPrint($"{indent}_fixed_MaxSize:  {_fixed_MaxSize?.ToString()}  ");

               }
               return         Set_mySize(indent, new MySize(w, h));
           }

           // Set_mySize runs only when the fixed height differs from the current one.
           if (fixedSz.Height != myH)
           {
               if (APP.Debug_ShowSetSize_h(this))                     { DebugStuff.MyDebug.DPrint_whereFrom($"{indent}set to fixed height:  {Dynamics.NamedPtr(this)}    w: {w}    fixed: {fixedSz.ToString()}"); }
               return    Set_mySize(indent, new MySize(w,fixedSz.Height));
           }
           return    false; // return false for NO need to call parent.recalc
       }
       //
       //----------------------------------------------------


       public MySize_Relative      mySize_Relative
       {
           // With no parent, a default MySize_Relative is returned. Otherwise the element's size
           // is expressed relative to the parent's rect.
           get
           {
               if (_myParent == null)
               {
                   return new MySize_Relative();
               }

               return (myRect.ToSize().ToRelative(_myParent.myRect));
           }
       }
        /// <summary>
        /// myHeight and myH, and myWidth and myW, read the same rect fields.
        /// </summary>
        public int myHeight       {   get {  return myRect.Height;      } }
        public int myWidth        {   get {  return myRect.Width;       } }
        public int myX            {   get {  return myRect.X;           } }
        public int myY            {   get {  return myRect.Y;           } }
        public int myH            {   get {  return myRect.Height;      } }
        public int myW            {   get {  return myRect.Width;       } }

        /// <summary>
        /// The edges and corners below come from myRect, so they follow any change to it at once.
        /// </summary>
        public int myTop          {   get {  return myRect.Top;         } }
        public int myLeft         {   get {  return myRect.Left;        } }
        public int myRight        {   get {  return myRect.Right;       } }
        public int myBottom       {   get {  return myRect.Bottom;      } }

       public MyPoint myTopLeft  { get { return myRect.TopLeft;    } }
        public MyPoint myTopRight { get { return myRect.TopRight;   } }
        public MyPoint myBottomLeft                                        {   get {  return myRect.BottomLeft;  }    }
        public MyPoint myBottomRight                                       {   get {  return myRect.BottomRight; }    }

        //======================================================================
        private get_set<MyPoint>               ___myOriginalLoc                            {   get { if ( this___myOriginalLoc == null)  {  this___myOriginalLoc  = new get_set<MyPoint>();}   return this___myOriginalLoc;   }  }
        /// <summary>
        /// Read-only here, backed by a get_set created on first use.
        /// </summary>
        public MyPoint         myOriginalLoc                               {   get { return ___myOriginalLoc.get; }                                                                                 }

        /// <summary>
        /// Each read builds a new MySize, so changing the result does not resize the element. This
        /// is why the setters above can store it directly.
        /// </summary>
        public MySize          mySize_RO                                   {  get  {  return new MySize( myRect.ToSize() );     } }

        // Set  the original
        //
        public void             setOriginalSize(string indent, MySize sz, int forFontSize )
        {
            // Only the first valid original size is kept, together with its font size. Later calls
            // are ignored until APP.isValid rejects the stored size, so aspect ratios stay tied to
            // the first size recorded. The stored size is a new MySize built from sz.
            if (!APP.isValid(___myOriginalSize))  // don't reset this every time...
            {
                ___myOriginalSize = new   MySize(sz);
                ___myFontSize     = forFontSize;

                if (APP.Debug_ShowFontSize)    DebugStuff.MyDebug.DPrint_whereFrom($"{indent}{Dynamics.NamedPtr_rect(this)} setting: {sz.ToString()}  forFontSize: {forFontSize}");
            }
        }
    }
}
