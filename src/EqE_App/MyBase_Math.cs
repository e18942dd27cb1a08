/*
 * Classifies nodes of the equation tree for math output and answers questions about that
 * classification. setMathTypeStuff handles one node per call, storing an eMathType and, for
 * operators and layout stacks, an eNodeOperator. It also passes a ref flag from node to node, so a
 * plus or minus becomes a sign when it follows an operator, a left brace or an empty item. The is*
 * properties read back that stored classification, while the brace, dash and space tests look
 * straight at a node's entity or character. ToMathString and getListOfNodes recurse through
 * children, isNegativeTerm scans left through siblings, and ASCII_Math turns the node's XML into
 * text through EqParser.
 */
using System;
using System.Collections.Generic;
using System.Text;

using DebugStuff;

namespace EqE_App
{
    public abstract partial class MyBase : MyUniveralBase
    {
        #region math stuff

        private bool alreadySetMathType = false; // only call setMathTypeStuff once

        public bool isAdded;
        /// <summary>
        /// Backing field for myMathType; it keeps its prior value until setMathTypeStuff classifies
        /// the node.
        /// </summary>
        private eMathType ___myMathType;
        /// <summary>
        /// Backing field for myOperator; setMathTypeStuff sets it only on operator nodes and on
        /// msup, msub, msubsup, mfrac, mstacked, mroot, mtable and mfunc stacks, so other kinds
        /// keep whatever value it already held.
        /// </summary>
        private eNodeOperator ___myOperator;
        public bool isExponent;
        public bool isImpliedOne;
        public bool isImpliedPlus;
        public static string debug_dump_string;
        private static long timeFor_CalcMatchedSizes;
        private static long timeFor_ChildList_Expand;
        private static long timeFor_CalcStretchedSizes;
        private static long timeFor_CalcDockedRight;
        private static long timeFor_CalcDockedLeft;
        private static long timeFor_ChildList_Shrink;
        private static long timeFor_Calc_Xs;
        private static long timeFor_Calc_Ys;
        private static long timeFor_ChildList_DoMultiLine;
        public bool isRound;
        public bool doNotHighlight;
        public bool debugSize;
        private MyStack ___SG_Parent_Top;
        public bool skipVerifyMe;
        public bool skipMultiLine;
        private bool _isEclipse;
        public bool isScrollable;
        public bool isScrollablePage;
        public bool ignoreMinSizeCalc_w;
        public bool ignoreMinSizeCalc_h_forScContainer;
        public bool colorNotAllowed;
        private string ___myXmlElement;
        public bool isElementBase;
        public bool isMText;
        public bool isTextBox;
        public bool isNode_Units;
        public bool ___isNode_Base;
        public bool isNode_EUnits;
        public bool isNode_BUnits;
        public bool isNode_Sub;
        public bool isNode_Super;
        public bool isNode_Over;
        public bool isNode_Under;
        public bool isNode_Function;
        public bool isNode_Frac;
        public bool isNode_Atomic;
        public bool isNode_Temp;
        private MyAttrs ____myAttr;
        public bool no_redLineDelete;
        public bool ignoreScalerOn_getXml;
        public bool isSqrtRadical;
        public bool isNodeOrStkSelectable;
        public bool isSelectable;
        private bool __isReadOnly;
        private MyLL_MyBase MyChildList;
        private MyLL_MyBase ___List_Im_On;
        public bool debug_stop;
        private MySize _____fixed_Size;
        public MySize ____fixed_Size_Temp;
        public string savedOriginalName;
        public int NumberOfCopiesMade;
        public eStkDir myOrientation;
        public eVertAlign myVertAlign;
        public MyColor ____myBackgroundColor_2;
        public bool isListRowStkVS;
        private int ____myBorderLineWidth;
        private eBorderType ____myBorderType;
        public int LB_myInstanceNumber;
        public bool myLeaveMenusOn;
        public bool MyChild_List_Synced;
        public bool isDraggable;
        public bool doNotAlign;
        private MySize ____ChildrenSize;
        private get_set<MyBase> this___myParent;
        public MySize Pushed_FixedSize;
        public MyRectangle Pushed_myRect;
        public MySize ____myInnerMargins;
        public int ___ExtraMargin_X;
        private MySize ___myOriginalSize;
        private int ___myFontSize;
        private get_set<MyPoint> this___myOriginalLoc;
        private MyRectangle ___myRect;
        public int shifted_X;
        public int shifted_Y;
        private bool ___useExistingBM;
        public bool __skipCalc_XY;
        public string ____namedPtr;
        public bool isApply;
        public bool isDrawLast;
        private MyTouches ____ButtonClick_Action;
        private MyRectangle ___myPreScaledRect;
        private MyColor ___fontColor;
        public bool TouchedRightSide;
        public Action<string, object> _myOnEdit;
        private TMA_Cloud.MyFileInfo ___fileInfo;
        public object msgEntry;
        public string thePage;
        public string theFile;
        private static eCursorLoc firstShiftTouchNode_Cursor;
        private static MyBase ___firstShiftTouchNode;
        public static bool doingShiftedKeys;
        public static eCursorLoc org_direction;
        public static MyColor grayMeOutColor;
        public static long drawDelta_phys_1;
        public static long drawDelta_phys_2;
        public static long drawDelta_phys_3;
        public static long drawDelta_rect_border;
        public static long drawDelta_rect_fill;
        public static long drawDelta_line;
        public static long drawDelta_glyph;
        public static long drawDelta_bitmap1;
        public static long drawDelta_bitmap2;
        public static long drawDelta_bitmap3;
        public static long drawDelta_border;
        public static long drawDelta_dprint;
        public static MyBase GraphicRelativeToo;
        public bool isHighlightScale;
        public List<MyDrawnShape> _myLineList;
        public MyCell myDrawingCell;
        public List<MyDrawnShape> _cursorLines_Left;
        public List<MyDrawnShape> _cursorLines_Right;
        public List<MyDrawnShape> _cursorLines_Box;
        private eCursorLoc __WhichCursor;

        /// <summary>
        /// Shape names for drawing modes; most values equal the name after the double underscore,
        /// but DrawMode_Shape__Rect holds "Rectangle".
        /// </summary>
        public const string DrawMode_Shape__Arc = "Arc";
        public const string DrawMode_Shape__ArcCircle = "ArcCircle";
        public const string DrawMode_Shape__Line = "Line";
        public const string DrawMode_Shape__Rect = "Rectangle";
        public const string DrawMode_Shape__Circle = "Circle";
        public const string DrawMode_Shape__UnitCircle = "UnitCircle";
        public const string DrawMode_Shape__Ellipse = "Ellipse";
        public const string DrawMode_Shape__Point = "Point";
        public const string DrawMode_Shape__Square = "Square";
        public const string DrawMode_Shape__FreeDraw = "FreeDraw";
        public const string DrawMode_Shape__Tri_R = "Tri_R";
        public const string DrawMode_Shape__Tri_R3060 = "Tri_R3060";
        public const string DrawMode_Shape__Tri_Eq = "Tri_Eq";
        public const string DrawMode_Shape__Tri_Adj = "Tri_Adj";
        public const string DrawMode_Shape__Angle_Adj = "Angle_Adj";
        public const string DrawMode_Shape__Rect_Adj = "Rect_Adj";
        public const string DrawMode_Shape__Poly_Hex = "Poly_Hex";
        public const string DrawMode_Shape__Poly_Pent = "Poly_Pent";
        public const string DrawMode_Shape__Poly_Oct = "Poly_Oct";
        public const string DrawMode_Shape__Image = "Image";
        public const string DrawMode_Shape__Protractor = "Protractor";
        public const string DrawMode_Shape__Grid_noLbl = "Grid_noLbl";
        public const string DrawMode_Shape__NumLine_noLbl = "NumLine_noLbl";
        public const string DrawMode_Shape__Grid = "Grid";
        public const string DrawMode_Shape__NumLine = "NumLine";
        public const string DrawMode_Shape__TextBox = "TextBox";

        /// <summary>
        /// Each concrete subclass supplies its own comparison of this node against n.
        /// </summary>
        public abstract bool isEqualTo(string indent, MyBase n);


        /// <summary>
        /// Casts the first child to MyStack without a check; the numerator and denominator lookups
        /// below call it and then validate the result.
        /// </summary>
        public MyStack getFracVert()
        {
            // fraction contains a vertical (stack), that contains 2 elements - numerator and denominator
            return (MyStack)this.ChildFirst();
        }



        //------------------------------------

        public MyBase
                getNumer_this_is_broke___fixme_with_myFrac()
        {
            MyBase n = this;
            // The cast throws InvalidCastException when this object is not a MyStack, so call this
            // only on a fraction stack.
            MyStack fracVert = ((MyStack)n).getFracVert();
            // Guarded by APP.isValid with 2; the numerator is child 0 of the vertical stack,
            // otherwise the result is null.
            if (APP.isValid(fracVert, 2))
            {
                return fracVert.ChildAt(0);
            }
            return null;
        }

        //------------------------------

        public MyBase
                getDenom()
        {
            MyBase n = this;
            MyStack fracVert = ((MyStack)n).getFracVert();
            // Same path as the numerator lookup, but it takes child 1, the denominator.
            if (APP.isValid(fracVert, 2))
            {
                return fracVert.ChildAt(1);
            }
            return null;
        }


        //---------

        public string ASCII_Math
        {
            get
            {
                try
                {
                    // Wraps this node's XML in an mrow so xml2Str gets a single root, then deletes
                    // every "NAN" substring from the resulting text.
                    return EqParser.xml2Str("", ML.mrow(getXml(""), "")).Replace("NAN", "");
                }
                catch (Exception ee)
                {
                    // Any failure while building or converting the XML falls through to an empty
                    // string instead of propagating.
                    APP.DoNothing(ee);
                }
                return "";

            }
        }


        //--------------------------

        static public string ASCII_Math_str(string indent, string xml)
        {
            try
            {
                // Renames the @@Space marker before conversion, so xml2Str sees @@Space_str in its
                // place; any exception yields an empty string.
                return EqParser.xml2Str("", xml.Replace("@@Space", "@@Space_str"));
            }
            catch (Exception ee)
            {
                APP.DoNothing(ee);
            }
            return "";
        }



        //----------

        /// <summary>
        /// determine whether outputed string should have fraction that is in XML format or is straight ASNII
        /// we need to know if following item is operator,or not
        /// </summary>
        public void setMathTypeStuff(string indent, ref bool nextIsSign, bool debug_this = false)
        {
            // Because of this guard, a second call returns at once without touching nextIsSign, so
            // a caller that walks a sequence again does not get the flag updated for nodes that
            // were already classified.
            if (this.alreadySetMathType) return; // only call setMathTypeStuff once

            // Set before any classification so every early-return branch below still marks the
            // node as done.
            this.alreadySetMathType = true;


            debug_this = false; //<===========<<<  REMEMBER: we are turning this off by default.

            if (debug_this) MyDebug.DPrint(Global.sprintf("{0}{1}      ======HERE====== {2}", indent, this.namedPtr, nextIsSign));

            //-----------

            if (ML.isEmpty("", this))
            {
                // An empty item sets nextIsSign to true, so a plus or minus that follows it is
                // read as a sign.
                this.myMathType = eMathType.eEmpty;
                nextIsSign = true;
                return; //<<<<<<<<<<<<<<<< return
            }

            //---------- do we have a node

            if (this as MyNode != null)
            {
                // The node tests run in a fixed order and the first match wins: digit, delimiter,
                // left brace, right brace, operator, function, Greek letter, variable, any other
                // entity, then none.
                MyNode nd = (MyNode)this;

                //-------------------
                if (nd.isNumber_Digit)
                {
                    // A digit ends the sign context: in "3-x" the minus after 3 is classified as a
                    // binary operator.
                    this.myMathType = MyBase.eMathType.eNumber;
                    nextIsSign = false;
                    return; //<<<<<<<<<<<<<<<< return
                }

                // Delimiters are tested before braces, so a node found both in ML.myDelimiters and
                // in a brace list is typed eDelimiter.
                if (ML.isDelimiter("", nd, ML.myDelimiters))
                {
                    this.myMathType = MyBase.eMathType.eDelimiter;
                    nextIsSign = false;
                    return; //<<<<<<<<<<<<<<<< return
                }
                if (ML.isDelimiter("", nd, ML.myLeftBraces))
                {
                    // After a left brace a sign may follow: in "(-2" the minus becomes eSign.
                    this.myMathType = MyBase.eMathType.eLeftBrace;
                    nextIsSign = true;
                    return; //<<<<<<<<<<<<<<<< return
                }
                if (ML.isDelimiter("", nd, ML.myRightBraces))
                {
                    this.myMathType = MyBase.eMathType.eRightBrace;
                    nextIsSign = false;
                    return; //<<<<<<<<<<<<<<<< return
                }


                eNodeOperator nodeOp;
                // isMB_aOperator reports the operator kind through nodeOp; it is stored before the
                // sign check below reads myOperator.
                if (nd.isMB_aOperator(out nodeOp))
                {
                    this.myOperator = nodeOp;

                    if (debug_this) MyDebug.DPrint(Global.sprintf("{0}{1}      nextIsSign {2}   is operator", indent, this.namedPtr, nextIsSign));

                    this.myMathType = MyBase.eMathType.eOperator;

                    // previous operator determined if plus or minus could be +/- sign or are plus or minus operator
                    if (nextIsSign)
                    {
                        // Only plus and minus can become signs; other operators stay eOperator
                        // even when a sign was allowed at this position.
                        if (this.myOperator == eNodeOperator.ePlus || this.myOperator == eNodeOperator.eMinus)
                        {
                            if (debug_this) MyDebug.DPrint(Global.sprintf("{0}{1}  nextIsSign {2}   setting to sign", indent, this.namedPtr, nextIsSign));
                            // Trace for "-x+3" with nextIsSign true at the start: '-' becomes
                            // eSign and clears the flag, 'x' keeps it false, '+' stays eOperator
                            // and sets it true, and '3' clears it again.
                            this.myMathType = MyBase.eMathType.eSign;
                            nextIsSign = false;// could have -(x+1), second part is not a sign
                        }
                    }

                    // A binary operator lets the next plus or minus be a sign, so "2*-3" gives '*'
                    // as eOperator and then '-' as eSign.
                    if (this.myMathType != MyBase.eMathType.eSign)
                    {
                        nextIsSign = true;
                    }
                    return; //<<<<<<<<<<<<<<<< return
                }

                // Functions, Greek letters and variables all clear the flag, so a plus or minus
                // that follows them is binary.
                if (nd.isMB_aFunction())
                {
                    this.myMathType = MyBase.eMathType.eFunction;
                    nextIsSign = false; // functions mean this is no longer a sign
                    return; //<<<<<<<<<<<<<<<< return
                }

                // Greek letters are matched by entity before the general isMB_Variable test and
                // get the same eVariable type.
                if (ML.isGreekVariable(nd.myEntity))
                {
                    this.myMathType = MyBase.eMathType.eVariable;
                    nextIsSign = false; // functions mean this is no longer a sign
                    return; //<<<<<<<<<<<<<<<< return
                }

                if (nd.isMB_Variable())
                {
                    this.myMathType = MyBase.eMathType.eVariable;
                    nextIsSign = false; // functions mean this is no longer a sign
                    return; //<<<<<<<<<<<<<<<< return
                }


                // Any remaining entity is typed eOperator but, unlike the real operators above, it
                // clears the flag and leaves myOperator unchanged.
                if (nd.myEntity != null) // any other entity, like infinity makes this negative again.
                {
                    this.myMathType = MyBase.eMathType.eOperator;
                    nextIsSign = false;
                    return; //<<<<<<<<<<<<<<<< return
                }


                // A node that matched none of the tests gets eMathType.none.
                this.myMathType = MyBase.eMathType.none;
                nextIsSign = false; // functions mean this is no longer a sign
                return; //<<<<<<<<<<<<<<<< return
            }

            if (this as MyStack != null)
            {
                // A fenced mrow or an mfenced element becomes eInternal_Mrow before the element
                // switch runs; this branch does not touch myOperator or nextIsSign.
                if ((_myXmlElement == "mrow" && this.isFenced) || (_myXmlElement == "mfenced"))
                {
                    this.myMathType = MyBase.eMathType.eInternal_Mrow;
                    return; //<<<<<<<<<<<<<<<< return
                }
            }
            //--------
            if (this as MyStack != null)
            {
                // Layout elements map to eFunction with a matching operator; nextIsSign is left as
                // it was for every stack, so the flag from the item before the stack carries past
                // it.
                switch (_myXmlElement)
                {
                    case "msup":
                        myMathType = eMathType.eFunction;
                        this.myOperator = eNodeOperator.eSup;
                        return; //<<<<<<<<<<<<<<<< return
                    case "msub":
                        myMathType = eMathType.eFunction;
                        this.myOperator = eNodeOperator.eSub;
                        return; //<<<<<<<<<<<<<<<< return
                    case "msubsup":
                        myMathType = eMathType.eFunction;
                        this.myOperator = eNodeOperator.eSubSup;
                        return; //<<<<<<<<<<<<<<<< return
                    case "mfrac":
                        myMathType = eMathType.eFunction;
                        this.myOperator = eNodeOperator.eFrac;
                        return; //<<<<<<<<<<<<<<<< return
                    case "mstacked":
                        myMathType = eMathType.eFunction;
                        this.myOperator = eNodeOperator.eStacked;
                        return; //<<<<<<<<<<<<<<<< return
                    case "mroot":
                        myMathType = eMathType.eFunction;
                        this.myOperator = eNodeOperator.eMRoot;
                        return; //<<<<<<<<<<<<<<<< return
                    case "mtable":
                        myMathType = eMathType.eFunction;
                        this.myOperator = eNodeOperator.eTable;
                        return; //<<<<<<<<<<<<<<<< return
                    case "mfunc":
                        myMathType = eMathType.eFunction;
                        this.myOperator = eNodeOperator.eFunc;
                        return; //<<<<<<<<<<<<<<<< return

                    default:
                        // Any other stack element, including an unfenced mrow, is eInternal, which
                        // ToMathString expands child by child.
                        myMathType = eMathType.eInternal;
                        break;
                }
            }
            else
            {
                // An item that is neither a node nor a stack is typed eInternal as well.
                myMathType = eMathType.eInternal;
            }

        } // setMathTypeStuff


        /// <summary>
        /// Only mo and mi nodes qualify, and then only when ML.isVariable accepts their character;
        /// stacks and other elements return false.
        /// </summary>
        public bool isMB_Variable()
        {
            bool ret = false;
            if (this as MyNode != null)
            {
                MyNode nd = (MyNode)this;
                if (nd._myXmlElement == "mo" || nd._myXmlElement == "mi")
                {
                    if (ML.isVariable(nd.myUChar))
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }


        public eMathType myMathType { get { return ___myMathType; }
            set { ___myMathType = value; }
        }

        //--------------------

        public MyBase.eNodeOperator myOperator
        {
            get
            {
                return ___myOperator;
            }
            set
            {
                ___myOperator = value;
            }
        }

        //------------------


        public bool isDecimalPt
        {
            get
            {
                MyBase n = this;
                // True only for a MyNode whose entity is Entity.period; it reads node content, not
                // myMathType.
                if (n as MyNode != null && ((MyNode)n).myEntity == Entity.period)
                {
                    return true;
                }
                return false;
            }
        }

        //-------------
        public bool
                isDelimiter
        {
            get
            {
                // Combines the stored eDelimiter type with the brace tests, which read the node's
                // entity and character, so braces count even before setMathTypeStuff has run.
                return myMathType == eMathType.eDelimiter || isLeftBrace || isRightBrace;
            }
        }

        //-------------
        public bool
                isDash
        {
            get
            {
                // Looks at the entity alone, so a minus node answers true whether it was classed
                // as a sign or as an operator.
                return ((this as MyNode != null) && ((this as MyNode).myEntity == Entity.minus));
            }
        }


        //-------------
        public bool
                isEmptyBox
        {
            get
            {
                // Like isDash, the EmptyBox, EmptySpace, Space, lpar, rpar and InvisibleTimes
                // tests ignore myMathType and return false for stacks.
                return ((this as MyNode != null) && ((this as MyNode).myEntity == Entity.EmptyBox));
            }
        }

        //-------------
        public bool
                isEmptySpace
        {
            get
            {
                return ((this as MyNode != null) && ((this as MyNode).myEntity == Entity.EmptySpace));
            }
        }

        //-------------
        public bool
                isSpace
        {
            get
            {
                return ((this as MyNode != null) && ((this as MyNode).myEntity == Entity.Space));
            }
        }


        //-------------
        public bool
                isLPar
        {
            get
            {
                return ((this as MyNode != null) && ((this as MyNode).myEntity == Entity.lpar));
            }
        }

        //-------------
        public bool
                isRPar
        {
            get
            {
                return ((this as MyNode != null) && ((this as MyNode).myEntity == Entity.rpar));
            }
        }

        //---------

        public bool
                isLeftBrace
        {
            get
            {
                if (this as MyNode != null)
                {
                    MyNode nd = (MyNode)this;
                    // Matches either the entity or the raw character, so a "<" node counts as a
                    // left brace, as does a "(" node that carries no entity.
                    if (nd.myEntity == Entity.lpar ||
                        nd.myEntity == Entity.lbrack ||
                        nd.myEntity == Entity.lbrace ||
                        nd.myEntity == Entity.lt_ ||

                        nd.myUChar == "(" ||
                        nd.myUChar == "[" ||
                        nd.myUChar == "{" ||
                        nd.myUChar == "<"

                        )
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        //---------

        public bool
                isRightBrace
        {
            get
            {
                if (this as MyNode != null)
                {
                    MyNode nd = (MyNode)this;
                    // Mirror of isLeftBrace for ), ], } and > by entity or by character.
                    if (nd.myEntity == Entity.rpar ||
                        nd.myEntity == Entity.rbrack ||
                        nd.myEntity == Entity.rbrace ||
                        nd.myEntity == Entity.gt_ ||

                        nd.myUChar == ")" ||
                        nd.myUChar == "]" ||
                        nd.myUChar == "}" ||
                        nd.myUChar == ">"

                        )
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        //-------------
        public bool
                isOperator
        {
            get
            {
                // True for real operators and for nodes typed eOperator by the any-entity
                // fallback; plus and minus signs are eSign and answer false.
                return myMathType == eMathType.eOperator;
            }
        }

        //-------------
        public bool
                isOp_Entity
        {
            get
            {
                // Narrows isOperator to MyNode objects whose entity is not null.
                return myMathType == eMathType.eOperator && this as MyNode != null && ((MyNode)this).myEntity != null;
            }
        }

        //-------------
        public bool
                isPlusOrMinus
        {
            get
            {
                // Counts only binary plus and minus; a sign is eSign and answers false here, see
                // isPositive and isNegative.
                return isPlus || isMinus;
            }
        }

        //-------------
        public bool
                isPlus
        {
            get
            {
                // Same test as isOp_Plus; both need eOperator, so a plus that was classified as a
                // sign gives false.
                return myMathType == eMathType.eOperator && myOperator == eNodeOperator.ePlus;
            }
        }

        //-------------
        public bool
                isMult
        {
            get
            {
                // Same test as isOp_Multiply.
                return myMathType == eMathType.eOperator && myOperator == eNodeOperator.eMult;
            }
        }


        //-------------
        public bool
                isMinus
        {
            get
            {
                return myMathType == eMathType.eOperator && myOperator == eNodeOperator.eMinus;
            }
        }

        //-------------
        public bool
                isOp_Plus
        {
            get
            {
                return myMathType == eMathType.eOperator && myOperator == eNodeOperator.ePlus;
            }
        }


        //-------------
        public bool
                isOp_Minus
        {
            get
            {
                return myMathType == eMathType.eOperator && myOperator == eNodeOperator.eMinus;
            }
        }


        //-------------
        public bool
                isOp_Multiply
        {
            get
            {
                return myMathType == eMathType.eOperator && myOperator == eNodeOperator.eMult;
            }
        }


        //-------------
        public bool
                isOp_Divide
        {
            get
            {
                return myMathType == eMathType.eOperator && myOperator == eNodeOperator.eDivide;
            }
        }

        //-------------
        public bool
                isPositive
        {
            get
            {
                // True only for a plus that setMathTypeStuff turned into a sign, such as the '+'
                // in "(+2".
                return myMathType == eMathType.eSign && myOperator == eNodeOperator.ePlus;
            }
        }


        //-------------
        public bool
                isNegative
        {
            get
            {
                // The minus-sign case, such as the leading '-' in "-x" when the flag was true at
                // that node.
                return myMathType == eMathType.eSign && myOperator == eNodeOperator.eMinus;
            }
        }


        //-------------
        public bool
                isSign
        {
            get
            {
                return myMathType == eMathType.eSign;
            }
        }

        //-------------
        public bool
                M_isFunction
        {
            get
            {
                // True for the layout stacks (msup, mfrac, mroot and so on) and for nodes that
                // isMB_aFunction accepted.
                return myMathType == eMathType.eFunction;
            }
        }

        //-------------
        public bool
                isFraction
        {
            get
            {
                return (myMathType == eMathType.eFunction && myOperator == eNodeOperator.eFrac);
            }
        }

        //-------------
        public bool
                isStacked
        {
            get
            {
                return (myMathType == eMathType.eFunction && myOperator == eNodeOperator.eStacked);
            }
        }

        //-------------
        public bool
                isComma
        {
            get
            {
                // Returns true for every eDelimiter node, whatever delimiter character it holds.
                return myMathType == eMathType.eDelimiter;
            }
        }

        //-------------
        public bool
                isSqrt
        {
            get
            {
                return myMathType == eMathType.eFunction && myOperator == eNodeOperator.eSqrt;
            }
        }


        //-------------
        public bool
                M_isSub
        {
            get
            {
                return myMathType == eMathType.eFunction && myOperator == eNodeOperator.eSub;
            }
        }

        //-------------
        public bool
                isSup
        {
            get
            {
                return myMathType == eMathType.eFunction && myOperator == eNodeOperator.eSup;
            }
        }

        //-------------
        public bool
                isSubSup
        {
            get
            {
                return myMathType == eMathType.eFunction && myOperator == eNodeOperator.eSubSup;
            }
        }

        //-------------
        public bool
                isMRoot
        {
            get
            {
                return myMathType == eMathType.eFunction && myOperator == eNodeOperator.eMRoot;
            }
        }


        //-------------
        public bool
                isTable
        {
            get
            {
                return myMathType == eMathType.eFunction && myOperator == eNodeOperator.eTable;
            }
        }

        //-------------
        public bool
                isInternal
        {
            get
            {
                // Covers unfenced stacks and items that are neither nodes nor stacks; ToMathString
                // concatenates their children.
                return myMathType == eMathType.eInternal;
            }
        }


        //-------------
        public bool
                isFencedMrow
        {
            get
            {
                // Only fenced mrow stacks and mfenced stacks carry this type.
                return myMathType == eMathType.eInternal_Mrow;
            }
        }

        //-------------
        public bool
                isVariable
        {
            get
            {
                // Greek letters and isMB_Variable nodes both answer true.
                return myMathType == eMathType.eVariable;
            }
        }




        //---------------------------

        public bool
                isInvisibleTimes
        {
            get
            {
                return this as MyNode != null && ((MyNode)this).myEntity == Entity.InvisibleTimes;
            }
        }



        //------------------------------------------

        public bool getListOfNodes(string indent, MyLinkedList<MyNode> nodes_list, bool top = true)
        {
            bool debugThis = false;


            // top only controls the debug trace; recursive calls pass false.
            if (top)
            {
                if (debugThis) MyDebug.DPrint_whereFrom(Global.sprintf("{0}  <<<===  {1} ", this.namedPtr, this != null ? this.namedPtr : null));
            }






            //--------------


            if (this as MyNode != null)
            {
                if (debugThis) MyDebug.DPrint(Global.sprintf("{0}  <<<===  {1} ", this.namedPtr, this != null ? this.namedPtr : null));

                // A MyNode is collected as a leaf, and its own children, if any, are not visited.
                nodes_list.Add(this as MyNode);
            }
            else
            {
                // Stacks recurse in order over a snapshot from ChildListToArray, so the list holds
                // leaves left to right, depth first.
                if (Count > 0)
                {
                    MyForEach<MyBase> enumerator0 = new MyForEach<MyBase>(ChildListToArray());
                    while (enumerator0.inRange)
                    {
                        MyBase tmpn = enumerator0.current;

                        tmpn.getListOfNodes(indent + "   ", nodes_list, false);

                        enumerator0.next();
                    }
                }
            }





            // Reports whether the list holds anything, including nodes that were in it before this
            // call, not only those added here.
            return nodes_list.Count > 0;
        }






        //-------------
        public bool
                isNumber
        {
            get
            {
                return myMathType == eMathType.eNumber;
            }
        }


        public int myNumber
        {
            get
            {
                // When isNumber_Digit holds, the node's character is parsed, so "7" gives 7; any
                // other item yields 0. int.Parse throws FormatException if the text is not an
                // integer.
                int ret = 0;
                if (isNumber_Digit)
                {
                    ret = int.Parse(((MyNode)this).myUChar);
                }
                return ret;
            }
        }


        //-------------------------------------------------

        public bool isNegativeTerm(string indent)
        {
            // A node without a parent has no term around it and returns false.
            if (this.hasParent)
            {
                // Scans leftward, starting at the previous sibling in the parent's child array.
                int i = this.myIndex;
                --i;
                MyBase[] arrayc = _myParent.ChildListToArray();

                for (; i >= 0; i--)
                {
                    MyBase n = arrayc[i];
                    // Variables and digits are skipped, and any other sibling that is neither a
                    // minus nor a binary plus, such as '*', is passed over too. Trace for "a-2*x"
                    // when checking x: '*' is passed, '2' is skipped, '-' is found, and the result
                    // is true.
                    if (!n.isVariable && !n.isNumber_Digit)
                    {
                        if (n.isNegative || n.isOp_Minus)
                        {
                            return true;
                        }
                        // A binary plus ends the scan; a plus sign does not, since it is neither
                        // isOp_Plus nor isNegative.
                        if (n.isOp_Plus)
                        {
                            return false;
                        }
                    }
                }
            }
            // Reaching the first child without finding a plus or minus also gives false.
            return false;
        }



        //-------------------------------------------------

        /// <summary>
        /// expand a MyBase to mathString.
        /// </summary>
        public string ToMathString(bool useMinusSign = false)
        {
            StringBuilder outStr = new StringBuilder();

            string tempStr = " unknown ";


            // Branch order matters: binary plus and minus first, then signs, braces, digits,
            // variables and internal stacks, then other operators and functions.
            if (this.isOp_Plus)
            {
                tempStr = "[Plus]";
            }
            else
            if (this.isOp_Minus)
            {
                tempStr = "[Sub]";
            }
            else
            if (this.isPositive)
            {
                // With useMinusSign a positive sign prints as a blank and a negative one as "-";
                // otherwise tags are used, so "-x" gives "-x" or "[neg]x".
                tempStr = useMinusSign ? " " : "[pos]";
            }
            else
            if (this.isNegative)
            {
                tempStr = useMinusSign ? "-" : "[neg]";
            }
            else
            if (this.isLeftBrace)
            {
                // Every left brace prints as "(" and every right brace as ")", so "[" and "{" come
                // out as parentheses.
                tempStr = "(";
            }
            else
            if (this.isRightBrace)
            {
                tempStr = ")";
            }
            else
            if (this.isNumber_Digit)
            {
                tempStr = ((MyNode)this).myUChar;
            }
            else
            if (this.isVariable)
            {
                // The cast holds because setMathTypeStuff assigns eVariable only in its MyNode
                // branch; digits and variables print their raw character.
                tempStr = ((MyNode)this).myUChar;
            }
            else
            if (this.isInternal)
            {
                tempStr = "";
                if (this.Count > 0)
                {
                    MyForEach<MyBase> enumerator0 = new MyForEach<MyBase>(ChildListToArray());
                    while (enumerator0.inRange)
                    {
                        MyBase tmpn = enumerator0.current;
                        // Children are rendered with the default useMinusSign, so the caller's
                        // choice does not carry into nested calls.
                        tempStr += tmpn.ToMathString();
                        enumerator0.next();
                    }
                }
            }
            else
            {
                // eOperator nodes reach here only when they are not a binary plus or minus, and
                // eSign nodes never do, because both sign kinds were handled above.
                if (this.isOperator)
                {
                    switch (this.myOperator)
                    {
                        case eNodeOperator.eDivide:
                            // The literal is a single backslash character.
                            tempStr = "\\";
                            break;
                        case eNodeOperator.eMinus:
                            tempStr = "-";
                            break;
                        case eNodeOperator.eMult:
                            tempStr = "*";
                            break;
                        case eNodeOperator.ePlus:
                            tempStr = " [plus] ";
                            break;
                        case eNodeOperator.eSum:
                            tempStr = "sum";
                            break;
                        case eNodeOperator.eTrig:
                            tempStr = "trg";
                            break;

                        case eNodeOperator.eTrigInverse:
                            tempStr = "trgn";
                            break;

                        case eNodeOperator.eSeparator:
                            tempStr = ",";
                            break;

                        case eNodeOperator.none:
                            tempStr = "-none-";
                            break;



                        default:
                            // Unlisted operators print their enum name through ToString.
                            tempStr = myOperator.ToString();
                            break;
                    }
                }
                else
                if (this.M_isFunction)
                {
                    // Functions print a label; only frac, sub and sup go on to render their
                    // children.
                    switch (this.myOperator)
                    {
                        case eNodeOperator.eFrac:
                            tempStr = "frac(";
                            // Fraction parts come from the children of the first child, the
                            // vertical stack that getFracVert returns, and are joined by commas,
                            // so a half prints as frac(1,2).
                            MyBase[] arrayf = this.ChildFirst().ChildListToArray();
                            if (this.Count > 0)
                            {
                                MyForEach<MyBase> enumerator0 = new MyForEach<MyBase>(arrayf);
                                while (enumerator0.inRange)
                                {
                                    MyBase tmpn = enumerator0.current;

                                    // idx is the enumerator's position, so a comma goes before
                                    // every part except the first.
                                    if (enumerator0.idx > 0)
                                    {
                                        tempStr += ",";
                                    }
                                    tempStr += tmpn.ToMathString();
                                    enumerator0.next();
                                }
                            }
                            tempStr += ")";
                            break;


                        case eNodeOperator.eSub:
                            // sub( and sup( list this stack's own children with commas, so x
                            // squared as msup prints as sup(x,2).
                            tempStr = "sub(";
                            if (this.Count > 0)
                            {
                                MyForEach<MyBase> enumerator0 = new MyForEach<MyBase>(ChildListToArray());
                                while (enumerator0.inRange)
                                {
                                    MyBase tmpn = enumerator0.current;

                                    if (enumerator0.idx > 0)
                                    {
                                        tempStr += ",";
                                    }
                                    tempStr += tmpn.ToMathString();
                                    enumerator0.next();
                                }
                            }
                            tempStr += ")";
                            break;


                        case eNodeOperator.eSup:
                            tempStr = "sup(";
                            if (this.Count > 0)
                            {
                                MyForEach<MyBase> enumerator0 = new MyForEach<MyBase>(ChildListToArray());
                                while (enumerator0.inRange)
                                {
                                    MyBase tmpn = enumerator0.current;

                                    if (enumerator0.idx > 0)
                                    {
                                        tempStr += ",";
                                    }
                                    tempStr += tmpn.ToMathString();
                                    enumerator0.next();
                                }
                            }
                            tempStr += ")";
                            break;


                        case eNodeOperator.eSubSup:
                            // The remaining function kinds print only a label and do not render
                            // their children.
                            tempStr = "subsup";
                            break;
                        case eNodeOperator.eSqrt:
                            tempStr = "sqrt";
                            break;
                        case eNodeOperator.eTable:
                            tempStr = "table";
                            break;
                        case eNodeOperator.eTrig:
                            tempStr = "trg";
                            break;
                        case eNodeOperator.eMRoot:
                            tempStr = "root";
                            break;
                        case eNodeOperator.eLog:
                            tempStr = "log";
                            break;
                        case eNodeOperator.eIntegral:
                            tempStr = "internal";
                            break;
                        case eNodeOperator.none:
                            tempStr = "-none-";
                            break;


                        default:
                            tempStr = myOperator.ToString();
                            break;
                    }

                }
                else
                {
                    // Anything else, including nodes of type none, concatenates its children's
                    // output; a childless node yields an empty string.
                    tempStr = "";
                    if (this.Count > 0)
                    {
                        MyForEach<MyBase> enumerator0 = new MyForEach<MyBase>(ChildListToArray());
                        while (enumerator0.inRange)
                        {
                            MyBase tmpn = enumerator0.current;
                            tempStr += tmpn.ToMathString();
                            enumerator0.next();
                        }
                    }
                }
            }

            outStr.AppendFormat("{0}", tempStr);

            return outStr.ToString();
        }



        //=====================================================

        static public void ParseMath_removeInvisibles(string indent, MyLinkedList<FencedToks> list, bool debug_this = true)
        {
        } // end removeInvisibles




        //----------------------------------------------


        static public void ParseMath_removeParens(string indent, MyLinkedList<FencedToks> list, bool debug_this = true)
        {
        } // end removeParen

        #endregion

    }
}
