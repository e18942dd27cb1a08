using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using static EqE_App.ML;
using static EqE_App.Entity;
using static EqE_App.APP;
using static EqE_App.SysConst;
using static DebugStuff.MyDebug;
using static EqE_App.Dynamics;
using static System.Net.Mime.MediaTypeNames;
using DebugStuff;

namespace EqE_App {
    public abstract partial class MyBase : MyUniveralBase {

        //----------------------------------------------------------------------------------
        // This function does ALL of the deleted or replacement of a node
        //
        // RemoveMe_LEB_Chk does:
        // (1) Checks if we tried to remove the last MB from a stack.
        // (2) If we remove the last MB, then we insert an EE.
        // (3) Removes 'what' from 'from'
        public int RemoveMe_LEB_Chk(string indent, out MyBase inserted, bool forward = false, eCursorLoc orig_which = eCursorLoc.Left) {
            // Returns the child index where the removal happened, or -1 when this node has no list
            // or no stack parent, so the caller can re-insert at that position.
            MyBase i_what = this;
            if (Debug_DupRow) { DPrint_whereFrom($"{i_what.getDumpItStr(indent)} ", DebugStuff.MyDebug.kDeepStack); }

            inserted = null;
            bool isSpace = false;
            bool isOne = false;
            bool isBox = false;
            int ret = -1;

            // The direct parent must be a MyStack; the cast throws if a node is ever parented by
            // anything else.
            MyStack i_from = (MyStack)i_what._myParent;
            if (i_what.List_Im_On != null && i_from != null) {
                // Remove the function/object if the last editable box is removed. (refer to function bottom)
                MySup isMySup = null; MySub isMySub = null; MySubSup isMySubSup = null; MyFunction isMyFunction = null;
                MyMroot isMyMroot = null; MyTable isMyTable = null;
                MyUnder isMyUnder = null; MyOver isMyOver = null; MyUnderOver isMyUnderOver = null;
                MyFrac isMyFrac = null; MyFrac isStacked = null;

                // Each enclosing container is looked up only when this node is not itself of that
                // type, so deleting a container never finds itself as its own ancestor.
                if (!(i_what is MySup)) { isMySup = (MySup)Get_ParentWithElement(i_what, "msup"); 
                    if (isMySup == null) {
                        isMySup = (MySup)Get_ParentWithElement(i_what, "msup_nc"); }
                }
                if (!(i_what is MySub)) { isMySub = (MySub)Get_ParentWithElement(i_what, "msub"); }
                if (!(i_what is MySubSup)) { isMySubSup = (MySubSup)Get_ParentWithElement(i_what, "msubsup"); }
                if (!(i_what is MyFunction)) { isMyFunction = (MyFunction)Get_ParentWithElement(i_what, "mfunc"); }
                if (!(i_what is MyMroot)) { isMyMroot = (MyMroot)Get_ParentWithElement(i_what, "mroot"); }
                if (!(i_what is MyTable)) { isMyTable = (MyTable)Get_ParentWithElement(i_what, "mtable"); }
                if (!(i_what is MyUnder)) { isMyUnder = (MyUnder)Get_ParentWithElement(i_what, "munder"); }
                if (!(i_what is MyOver)) { isMyOver = (MyOver)Get_ParentWithElement(i_what, "mover"); }
                if (!(i_what is MyUnderOver)) { isMyUnderOver = (MyUnderOver)Get_ParentWithElement(i_what, "munderover"); }
                if (!(i_what is MyFrac)) { isMyFrac = (MyFrac)Get_ParentWithElement(i_what, "mfrac"); }
                // isStacked is typed as MyFrac, so a MyStacked found here must also be a MyFrac or
                // the cast throws.
                if (!(i_what is MyStacked)) { isStacked = (MyStacked)Get_ParentWithElement(i_what, "mstacked"); }

                // Sup, sub and frac are handled first because they can hand back a base node whose
                // children must survive the delete; the later containers are only checked for a
                // whole delete.
                if (isMySup != null) { 
                    MyBase _2 = isMySup; MyBase newBase;
                    if (isMySup.checkDelete_WholeFunc(indent, i_what, out newBase)) {
                        MyBase _myParent = _2._myParent;
                        if (newBase != null) {   // We deleted an mbase node, but it is a container for nodeBase.
                                                 // So DO NOT remove it, but move the NBase Children up to the Previous level.
                                                 // We do NOT remove the original node since we have anouther node holding it.
                                                 // We hear that the next survivor is really a blank EmptyBox
                            MyBase kSurvive = null;
                            // The container's old index is used as the insert point, and ret++
                            // keeps the surviving children in their original order.
                            ret = _2.RemoveMe(indent, false);  // Remove the container
                            // The children are copied to an array first because each one is
                            // detached from newBase inside the loop.
                            MyForEach<MyBase> er = new MyForEach<MyBase>(newBase.ChildListToArray());
                            while (er.inRange) {
                                MyBase ee = er.current;
                                ee.RemoveMe(indent, false);
                                _myParent.myAddChild(indent, ee, true, ret++);
                                kSurvive = ee;
                                // After the loop, the cursor sits on the right of the last moved
                                // child; kSurvive stays null if newBase had no children.
                                kSurvive.WhichCursor = eCursorLoc.Right;
                                er.next();
                            }
                            setNew_ActiveNode(indent, kSurvive);
                        } else {  // Not a node base, just remove like the routine does wituout down below.
                            // Deleting the whole container recurses on the container itself, so
                            // its own parent gets the same empty-stack check.
                            ret = _2.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left);
                        }
                        return ret;
                    }
                }
                if (isMySub != null) { 
                    MyBase _2 = isMySub; MyBase newBase;
                    if (isMySub.checkDelete_WholeFunc(indent, i_what, out newBase)) {
                        MyBase _myParent = _2._myParent;
                        if (newBase != null) {   // We deleted an mbase node, but it is a container for nodeBase.
                                                 // So DO NOT remove it, but move the NBase Children up to the Previous level.
                                                 // We do NOT remove the original node since we have anouther node holding it.
                                                 // We hear that the next survivor is really a blank EmptyBox
                            MyBase kSurvive = null;
                            ret = _2.RemoveMe(indent, false);  // Remove the container
                            MyForEach<MyBase> er = new MyForEach<MyBase>(newBase.ChildListToArray());
                            while (er.inRange) {
                                MyBase ee = er.current;
                                ee.RemoveMe(indent, false);
                                _myParent.myAddChild(indent, ee, true, ret++);
                                kSurvive = ee;
                                kSurvive.WhichCursor = eCursorLoc.Right;
                                er.next();
                            }
                            setNew_ActiveNode(indent, kSurvive);
                        } else {  // Not a node base, just remove like the routine does wituout down below.
                            ret = _2.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left);
                        }
                        return ret;
                    }
                }
                if (isMyFrac != null || isStacked != null) {
                    MyBase _2 = isMyFrac;
                    if (_2 == null) { _2 = isStacked; }
                    MyBase newBase;
                    MyFrac _isMyFrac = _2 as MyFrac;
                    // If only isStacked was found, _isMyFrac is that same node; it is never null
                    // here because one of the two was non-null.
                    if (_isMyFrac.checkDelete_WholeFunc(indent, i_what, out newBase)) {
                        MyBase _myParent = _2._myParent;
                        if (newBase != null) {   // We deleted an mbase node, but it is a container for nodeBase.
                                                 // So DO NOT remove it, but move the NBase Children up to the Previous level.
                                                 // We do NOT remove the original node since we have anouther node holding it.
                                                 // We hear that the next survivor is really a blank EmptyBox
                            MyBase kSurvive = null;
                            ret = _2.RemoveMe(indent, false);  // Remove the container
                            MyForEach<MyBase> er = new MyForEach<MyBase>(newBase.ChildListToArray());
                            while (er.inRange) {
                                MyBase ee = er.current;
                                ee.RemoveMe(indent, false);
                                _myParent.myAddChild(indent, ee, true, ret++);
                                kSurvive = ee;
                                kSurvive.WhichCursor = eCursorLoc.Right;
                                er.next();
                            }
                            setNew_ActiveNode(indent, kSurvive);
                        } else {  // Not a node base, just remove like the routine does wituout down below.
                            ret = _2.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left);
                        }
                        return ret;
                    }
                }
                // These containers report a whole delete through isDeleted instead of a return
                // value; the first deleted one found wins and the rest are skipped.
                if (isMySubSup != null) { isMySubSup.checkDelete_WholeFunc(indent);
                    if (isMySubSup.isDeleted) { return isMySubSup.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left); }
                }
                if (isMyFunction != null) { isMyFunction.checkDelete_WholeFunc(indent);
                    if (isMyFunction.isDeleted) { return isMyFunction.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left); }
                }
                if (isMyMroot != null) { isMyMroot.checkDelete_WholeFunc(indent);
                    if (isMyMroot.isDeleted) { return isMyMroot.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left); }
                }
                if (isMyTable != null) { isMyTable.checkDelete_WholeFunc(indent);
                    if (isMyTable.isDeleted) { return isMyTable.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left); }
                }
                if (isMyUnder != null) { isMyUnder.checkDelete_WholeFunc(indent);
                    if (isMyUnder.isDeleted) { return isMyUnder.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left); }
                }
                if (isMyOver != null) { isMyOver.checkDelete_WholeFunc(indent);
                    if (isMyOver.isDeleted) { return isMyOver.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left); }
                }
                if (isMyUnderOver != null) { isMyUnderOver.checkDelete_WholeFunc(indent);
                    if (isMyUnderOver.isDeleted) { return isMyUnderOver.RemoveMe_LEB_Chk(indent, false, eCursorLoc.Left); }
                }

                if (i_from != null) {
                    // Checks the parent of this node, which is the same stack as i_from, so a node
                    // with siblings is just unlinked and no placeholder is needed.
                    if (!isLastItemOnStack(indent, _myParent)) {
                        if (Debug_DupRow) { DPrint($"{indent}{i_what.namedPtr}  Here -A:    parent: {i_from?.namedPtr}    Simple remove single MB"); }
                        ret = i_what.RemoveMe(indent, false);  // simple remove of a node in the middle of a list
                    }//======================================
                    else {                                   //
                        if (Debug_DupRow) { i_from.DumpAll($"{indent}Check if Empty:"); }

                        // One empty line of a multi-line text field can be dropped while other
                        // lines remain, so no placeholder is made and 0 is returned.
                        if (i_from is MyMultiLineTF stk_m_tf && stk_m_tf._myParent.Count > 1) {
                            if (Debug_DupRow) { DPrint($"{indent}{i_from.namedPtr}  last char on one line of a multi-line stack, we can remove the TF"); }
                            (i_from as MyMultiLineTF).RemoveMe(indent, false); //  We can remove the TF since there is another line
                            return 0;
                        }// ATTENTION: ==========
                        // Repeats while the stack is still seen as empty; it exits only through
                        // the break, so a stack with none of the leave flags and not multi-line
                        // keeps looping.
                        while (isLastItemOnStack(indent, i_from)) { // the container i_from is empty
                            if (Debug_DupRow) { DPrint($"{indent}{i_what.namedPtr}  Here A:    parent: {i_from.namedPtr}"); }
                            ret = i_what.RemoveMe(indent, false);  // do the removal first
                                                                   // Now that i_what as been removed check if the from has become empty so we can remove it
                            if (Debug_DupRow) { DPrint($"{indent}{i_what.namedPtr}    parent: {i_from.namedPtr}    Count: {i_from.Count}"); }
                            // Flag priority is leave-1, then editable space, then empty box;
                            // multi-line stacks with no flag fall back to a space.
                            if (i_from.isLeaveEmptyBox || i_from.isLeave_1 || i_from.isLeaveEditableSpace || i_from is MyMultiLineStk || i_from is MyMultiLineTF) {
                                if (i_from.isLeave_1) {
                                    isOne = true;
                                    DPrint($"{indent}Leave 1: {i_from.getDumpItStr("")} ");
                                } else if (i_from.isLeaveEditableSpace) {
                                    isSpace = true;
                                    DPrint($"{indent}space: {i_from.getDumpItStr("")} ");
                                } else if (i_from.isLeaveEmptyBox) {
                                    isBox = true;
                                    DPrint($"{indent}Leave box: {i_from.getDumpItStr("")} ");
                                } else {
                                    isSpace = true;
                                    DPrint($"{indent}space: {i_from.getDumpItStr("")} ");
                                }
                                break;
                            }
                        }
                    }
                    //=========================================
                    if (i_what != null) {
                        // The placeholder goes into i_from at index 0 and copies the removed
                        // node's scaling, so the cursor keeps a visible spot of the right size.
                        if (isSpace)      {
                            if (Debug_DupRow) { DPrint($"{indent}{i_what.namedPtr} <<<<<<<========== Remove and Add editable ' ' node to avoid empty"); }
                            inserted = i_from.CreateBlankForCursor(indent, Space, i_what);
                        } else if (isOne) {
                            if (Debug_DupRow) { DPrint($"{indent}{i_what.namedPtr} <<<<<<<========== Remove and Add '1' node to avoid empty"); }
                            inserted = i_from.CreateBlankForCursor(indent, _1, i_what);
                        }
                        else if (isBox) { 
                            if (Debug_DupRow) { DPrint($"{indent}{i_what.namedPtr} <<<<<<<========== Remove and Add blank node to avoid empty"); }
                            inserted = i_from.CreateBlankForCursor(indent, Entity.EmptyBox, i_what);
                        } else {
                            if (Debug_DupRow) { DPrint($"{indent}{i_what.namedPtr} <<<<<<<========== Remove "); }
                        }

                        // Only deleting a placeholder (box or space) can empty an enclosing
                        // container, so only then is the container itself removed.
                        if (i_what.isEmptyBox || i_what.isEmptySpace || i_what.isSpace) {
                            MyBase _do_mb = null;
                            // Later checks override earlier ones, so when several containers are
                            // empty the last match in this order is the one removed.
                            if (isMySup != null && isMySup.isEmpty) { _do_mb = isMySup; }   // set this here
                            if (isMySub != null && isMySub.isEmpty) { _do_mb = isMySub; }   // set this here
                            if (isMySubSup != null && isMySubSup.isEmpty) { _do_mb = isMySubSup; }
                            if (isMyFunction != null && isMyFunction.isEmpty) { _do_mb = isMyFunction; }
                            if (isMyMroot != null && isMyMroot.isEmpty) { _do_mb = isMyMroot; }
                            if (isMyTable != null && isMyTable.isEmpty) { _do_mb = isMyTable; }
                            if (isMyUnder != null && isMyUnder.isEmpty) { _do_mb = isMyUnder; }
                            if (isMyOver != null && isMyOver.isEmpty) { _do_mb = isMyOver; }
                            if (isMyUnderOver != null && isMyUnderOver.isEmpty) { _do_mb = isMyUnderOver; }
                            // A fraction holding only ones with two nodes counts as empty, so
                            // deleting down to the placeholder removes the whole fraction.
                            if (isMyFrac != null && isMyFrac.isAllOnes && isMyFrac.nodeCount == 2) {
                                // this is needed for the table case where 'a+b' is set and then
                                // b is ctrl-Z at start to delete nodes.  When the 'b' is
                                // deleted down to the Space, then the last character will be the
                                // container and delete 'a+'...which is really odd since the 'a' was not selected
                                _do_mb = isMyFrac;
                            }
                            if (isMyFrac != null && isMyFrac.isEmpty) { _do_mb = isMyFrac; }    // set this here
                            if (_do_mb != null) {       // Delete the emtpy box node
                                _do_mb.WhichCursor = eCursorLoc.Left;
                                // The cursor moves first, from the left of the container, so it
                                // has a target outside the node that is about to be removed.
                                inserted = _do_mb.NextCursor_backSpace(indent);
                                if (inserted != null) {
                                    if (Debug_DupRow) { DPrint($"{indent}  delete_mb: {_do_mb.namedPtr}     inserted: {inserted.namedPtr}"); ; }
                                    // A node that is both empty box and empty space gets the box
                                    // cursor; otherwise the side follows the delete direction.
                                    if (inserted.isEmptyBox && inserted.isEmptySpace) {
                                        inserted.WhichCursor = eCursorLoc.Box;
                                    } else if (forward) {
                                        inserted.WhichCursor = eCursorLoc.Left;
                                    } else {
                                        inserted.WhichCursor = eCursorLoc.Right;
                                    }
                                }
                                _do_mb.WhichCursor = eCursorLoc.none;  // remove the secondary cursor

                                // Recursion lets the container's removal leave its own placeholder
                                // and clean up further empty ancestors.
                                _do_mb.RemoveMe_LEB_Chk(indent + " ++++ ", false, eCursorLoc.Left);
                            }
                        }

                    }//=====
                }
            }
            return ret;
        }
        public int myIndex {
            get {
                // A node not on any list reports index 0, the same as the first item, so callers
                // cannot tell the two apart here.
                if (List_Im_On == null) return 0;
                return List_Im_On.IndexOf(this);
            }
        }

        public bool isRowNote { get { return isNoteField; } }
        public bool isNoteField { get {
                return this._myXmlElement == "my_row_note";
            }
        }

        // ===================================== Get XML and Make Node from XML String. =========================================
        public MyBase CloneMe(string indent, bool debug_this = true) {
            // Cloning goes through the markup, so only state that the markup carries survives;
            // math type and operator are copied by hand below.
            string px = ML.getXml(indent, this);           // Get the XML that describes this node (selected)
            bool abort = false;
            MyBase ret = MakeFromXml(indent, px, false, (MyTouches)null, ref abort);  // Make a node from this XML as a new locztion
            ret.myMathType = this.myMathType;
            ret.myOperator = this.myOperator;
            // Marks the math type as set, so the copied values are kept rather than derived again.
            ret.alreadySetMathType = true;
            return ret;
        }
        /// <summary>
        /// Puts a placeholder node into this stack in place of replacingMB and returns it; for a
        /// multi-line stack the return is the box inside a new row.
        /// </summary>
        public MyBase CreateBlankForCursor(string indent, EntityPair entity, MyBase replacingMB) {
            MyBase inserted = null;
            DPrint_whereFrom($"{indent}{Dynamics.NamedPtr(this)} field is empty, insert a ' ' to have a cursor "
            + $"replacingMB: {replacingMB?.namedPtr}", false);
            String xmlEntity = mo(entity, "");
            // A container-specific blank is used first; a generic node is built from the entity
            // only when none is given.
            inserted = GetBlankForFunction(indent, replacingMB, xmlEntity);
            bool wasAborted = false;

            // Replace the ' ' with an editable space to allow the cursor to sit in place
            if (inserted == null) {
                inserted = MakeFromXml(indent, xmlEntity, false, (MyTouches)null, ref wasAborted);
                // Scaling comes from the node being replaced, so a placeholder in a superscript
                // stays superscript-sized.
                copyScaler(indent, inserted, replacingMB);
            }
            if (this is MyMultiLineStk) {
                // A multi-line stack takes rows, not bare nodes, so a new stretched row holding an
                // empty box is added and any blank made above is not inserted.
                MyMultiLineTF new_stk_tf = (this as MyMultiLineStk).getNewRowTF(indent);
                new_stk_tf.setIsStretched_h();
                myAddChild(indent, new_stk_tf);
                DPrint($"{indent} element: {xmlEntity}     {Dynamics.NamedPtr(inserted)}");
                string xml_text_field = mrow(mo(EmptyBox, ""), "");
                inserted = MakeFromXml(indent, xml_text_field, false, (MyTouches)null, ref wasAborted);    // Now have MyBase object
                new_stk_tf.myAddChild(indent,inserted);
            } else if (this is MyStack) {
                DPrint($"{indent} element: {xmlEntity}     {Dynamics.NamedPtr(inserted)}");
                // Inserted at index 0 because the stack is empty at this point.
                this.myAddChild(indent, inserted, true, 0);
            }
            // Be sure to force a resize because there is no redraw triggered automatically.
            if (this.Get_myView_Stk(false) != null) {
                MyEqRow row = Get_myEqRow(false);
                MyEqRowCmt rowCmt = Get_myEqRowCmt(false);
                MyBase stkBase = getNonNull(row, rowCmt);
                if (stkBase != null) {
                    stkBase.CalcSizeLayout(indent, eDebug.Turn_Off, false, false, true);
                } else {
                    this.Get_myView_Stk(false).CalcSizeLayout(indent, eDebug.Turn_Off);
                }
            }
            return inserted;
        }
        /// <summary>
        /// Copies scale, font and color between any pair of nodes and stacks; font and color are
        /// copied only when set, so null never clears a target value. Pairs that are neither leave
        /// the target unchanged.
        /// </summary>
        public static void copyScaler(string indent, MyBase toMB, MyBase fromMB) {
            if (isValid_MyNode(toMB) && isValid_MyNode(fromMB)) {
                MyNode toNode = toMB as MyNode;
                MyNode fromNode = fromMB as MyNode;
                toMB._myAttr.setScaler(indent, fromMB._myAttr.scaler, toMB);
                if (fromNode._myFontDef != null) { toNode._myFontDef = fromNode._myFontDef; }
                if (fromNode._myFontColor != null) { toNode._myFontColor = fromNode._myFontColor; }
                toNode._myZoomScaler = fromNode._myZoomScaler;
            } else if (isValid_MyNode(toMB) && isValid_MyStack(fromMB)) {
                MyNode toNode = toMB as MyNode;
                MyStack fromStk = fromMB as MyStack;
                toNode._myAttr.setScaler(indent, fromStk._myAttr.scaler, toNode);
                if (fromStk._myStkFontDef != null) { toNode._myFontDef = fromStk._myStkFontDef; }
                if (fromStk._myStkFontColor != null) { toNode._myFontColor = fromStk._myStkFontColor; }
                // A stack has no single zoom, so a node target takes the zoom its children use.
                toNode._myZoomScaler = fromStk.GetChildrenZoomScaler(indent);
            } else if (isValid_MyStack(toMB) && isValid_MyNode(fromMB)) {
                MyStack toStk = toMB as MyStack;
                MyNode fromNode = fromMB as MyNode;
                toStk._myAttr.setScaler(indent, fromNode._myAttr.scaler, toStk);
                if (fromNode._myFontDef != null) { toStk._myStkFontDef = fromNode._myFontDef; }
                if (fromNode._myFontColor != null) { toStk._myStkFontColor = fromNode._myFontColor; }
                toStk.SetChildren_AttrScaler(indent, fromNode.GetChildrenZoomScaler(indent));
            } else if (isValid_MyStack(toMB) && isValid_MyStack(fromMB)) {
                MyStack toStk = toMB as MyStack;
                MyStack fromStk = fromMB as MyStack;
                toStk._myAttr.setScaler(indent, fromStk._myAttr.scaler, toStk);
                if (fromStk._myStkFontDef != null) { toStk._myStkFontDef = fromStk._myStkFontDef; }
                if (fromStk._myStkFontColor != null) { toStk._myStkFontColor = fromStk._myStkFontColor; }
                toStk.SetChildren_AttrScaler(indent, fromStk.GetChildrenZoomScaler(indent));
            }
        }
        // MyBase when located on MyStack of type List or Row
        //========================             ======================
        public MyStack SG_Parent_Top { get { return ___SG_Parent_Top; } }
        /// <summary>
        /// A null stack is ignored, so an existing top parent is never cleared through this method.
        /// </summary>
        public void setSG_Parent_Top(string indent, MyStack stk) {
            if (stk != null) {
                ___SG_Parent_Top = stk;
                DPrint_whereFrom($"{indent}{this.namedPtr} list <<==  {stk.namedPtr}    SG_Parent_Top", false);
            }
        }
        //========================             ======================

        public void checkIfWholeFunc_Deleted(string indent) {
            if (this.Get_myComboBase(false) != null) {          // checkDelete_WholeFunc on parent (from child)
                if (this.Get_myComboBase(false).checkDelete_WholeFunc(indent)) { 
                    if (this.Get_myComboBase(false) != null) {
                        MyBase _myPar = this.Get_myComboBase(false)._myParent;
                        if (_myPar == null) { return; }
                        MyComboBase _myPar_compBase = _myPar.Get_myComboBase(false);
                        if (_myPar_compBase == null) { return; }
                        _myPar_compBase.checkIfWholeFunc_Deleted(indent);
                    }
                }
            } else if (this.Get_myFunction(false) != null) {    // checkDelete_WholeFunc on parent (from child)
                if (this.Get_myFunction(false).checkDelete_WholeFunc(indent)) { 
                    if (this.Get_myComboBase(false) != null) { 
                        MyBase _myPar = this.Get_myComboBase(false)._myParent;
                        if (_myPar == null) { return; }
                        MyComboBase _myPar_compBase = _myPar.Get_myComboBase(false);
                        if (_myPar_compBase == null) { return; }
                        _myPar_compBase.checkIfWholeFunc_Deleted(indent);
                    }
                }
            } else if (this.Get_myTable(false) != null) {    // checkDelete_WholeFunc on parent (from child)
                if (this.Get_myTable(false).checkDelete_WholeTable(indent)) {
                    if (this.Get_myComboBase(false) != null) {
                        this.Get_myComboBase(false)._myParent?.Get_myComboBase(false)?.checkIfWholeFunc_Deleted(indent);
                    }
                }
            }
        }

        public bool isEclipse { get { return _isEclipse; } set { _isEclipse = value; DPrint($"isEclipse = {value}          {Dynamics.NamedPtr(this)}"); } }
        /// <summary>
        /// A node with no child list counts as 0 children.
        /// </summary>
        public int Count { get { if (MyChildList != null) { return MyChildList.Count; } else { return 0; } } }
        public string _myXmlElement { get { return ___myXmlElement; } set { ___myXmlElement = value; } }

        // XML Elements without directly affecting attributes. 
        public bool isNode_Base {
            get { return ___isNode_Base; }
            set { ___isNode_Base = value; }
        }

        /// <summary>
        /// Each scaler is 1 unless its node flag is set, so a product of them only shrinks flagged
        /// nodes.
        /// </summary>
        public float _mySubSupScaler { get { if ((isNode_Super || isNode_Sub)) { return kDef_SubSup_Scaler; } else return 1.0f; } }
        public float _myOverUnderScaler { get { if ((isNode_Over || isNode_Under)) { return kDef_UnderOver_Scaler; } else return 1.0f; } }
        public float _myFunctionScaler { get { return 1.0f; } }
        public float _myFracScaler { get { return 1.0f; } }
        public float _myUnitsScaler { get { if ((isNode_Units || isNode_EUnits)) { return kDef_Units_Scaler; } else return 1.0f; } }
        public float _myBUnitsScaler { get { if ((isNode_BUnits || isNode_BUnits)) { return kDef_BUnits_Scaler; } else return 1.0f; } }
        public float _myAtomicScaler {
            get { if ((isNode_Atomic && !isNode_Function)) { return kDef_Atomic_Scaler; }
                else return 1.0f;
            }
        }
        //************ Maintain me
        public static void CopyNodeSizing(string indent, MyBase too, MyBase from) {
            too.isNode_Function = from.isNode_Function;
            too.isNode_Frac = from.isNode_Frac;
            too.isNode_Atomic = from.isNode_Atomic;
            too.isNode_Over = from.isNode_Over;
            too.isNode_Under = from.isNode_Under;
            too.isNode_Sub = from.isNode_Sub;
            too.isNode_Super = from.isNode_Super;
            too.isNode_Units = from.isNode_Units;
            too.isNode_BUnits = from.isNode_BUnits;
            too.isNode_Base = from.isNode_Base;
            too.isNode_EUnits = from.isNode_EUnits;
        }
        public void setAttrOwner() {
            if (_myAttr != null) { _myAttr.owner = this; }
        }
        /// <summary>
        /// Reading never returns null; a missing attribute set is created on first use with no
        /// owner until setAttrOwner runs.
        /// </summary>
        public MyAttrs _myAttr {
            get {
                if (____myAttr == null) { ____myAttr = new MyAttrs((MyBase)null); }
                return ____myAttr;
            }
            set {                                   // Calc Size handles the scaler change
                if (____myAttr != null) {
                    DPrint_whereFrom($"Set new ____myAttr:  {value.GetHashCode()}   for  {Dynamics.NamedPtr(value.owner)}", false);
                    ____myAttr = value;
                }
                // A scaler other than 0 or 1 resizes a node at once; 0 and 1 are stored without a
                // size calc.
                if (value.scaler != 0 && value.scaler != 1f) {   //===================
                    if (APP.Debug_ShowFontSize) {
                        DPrint_whereFrom($"{Dynamics.NamedPtr(this)}    set fontSizeScaler:   {value.scaler}", false); 
                    }
                    ____myAttr = value;
                    if (this is MyNode) { (this as MyNode).doMySizeCalc("_myAttr: ",false); }
                } else {
                    ____myAttr = value;
                }
            }
        }

        /// <summary>
        /// Turns selection into highlight across the whole subtree; returns true if any node was
        /// selected. Every child is visited, even after a match.
        /// </summary>
        public bool ChgSelectArray_recur(string indent) {
            bool ret = false;
            if (isSelected) {
                clrIsSelected();                 // clear default selection
                setIsHighlight();                // indication for Operator we found something here that can be selected.
                ret = true;                      // just find one, if more than one was found then do extra work later.
            }
            if (Count > 0) {
                MyForEach<MyBase> myChildren = new MyForEach<MyBase>(ChildListToArray());
                while (myChildren.inRange) {
                    if (myChildren.current.ChgSelectArray_recur(indent)) { ret = true; }
                    myChildren.next();
                }
            }
            return ret;
        }
        // MATH OPERATOR, used so clicking on MyTouch will lead to keyboard editing instead of being a math operator
        // Meta OPERATORS  of col,function,subSup, iss
        // also used by the MyEqRowCmt to turn off redLineDelete
        public void set_No_redLineDelete_recur() {
            no_redLineDelete = true;
            if (HasChildren()) {
                MyForEach<MyBase> myChildren = new MyForEach<MyBase>(ChildListToArray());
                while (myChildren.inRange) {
                    myChildren.current.set_No_redLineDelete_recur(); ;
                    myChildren.next();
                }
            }
        }
        public bool setMeSelected(string indent, eSelectType which = eSelectType.selected, bool toggleSelected = false) {
            bool ret = false;
            switch (which) {
                case eSelectType.selected:
                    // Read before the change so a toggle can be told apart from a fresh select.
                    bool alreadySelected = isSelected;  // check now since setMeSelected changes it
                    if (toggleSelected) {
                        toggleIsSelected(); 
                    } else {
                        ret = true; 
                        setIsSelected(); }
                    // Only a node that just became selected triggers the whole-function check, so
                    // toggling off never selects the function.
                    if (!alreadySelected && isSelected) {    // setMeSelected false if we toggle off select
                        if (this is MyStack) {               // make sure the whole function is selected
                            (this as MyStack).checkIfWholeFunc_Selected(indent);
                        } else {
                            Get_myComboBase(false)?.checkIfWholeFunc_Selected(indent);
                        }
                    }
                    break;
                case eSelectType.deleted:
                    setIsDeleted(); break;
                case eSelectType.highlight:
                    setIsHighlight(); break;
                case eSelectType.copied:
                    setIsCopied(); break;
                default:
                    DoAssert(false,"handle all eSelectType types here"); break;
            }            
            // The same operation is pushed to all children with the same toggle flag, so each
            // child toggles its own state.
            if (this.HasChildren()) {
                foreach (MyBase child in this.ChildListToArray()) {
                    if (child.setMeSelected(indent + "   ", which, toggleSelected)) { ret = true; };
                }
            }
            return ret;
        }
        public bool DoSetSelected(string indent, eSelectType which, bool toggleSelected) {
            bool isEdit = false;
            if (isTypeSelectable()) { // note; isTypeSelectable check ensures we don't select MyBase_SVG
                // Pushed before the state changes; a node already selected is not pushed again.
                if (!isSelected) { LiveSelection_List.Push(this); }// add regardless if selected now to build select list
                bool wasSelected = isSelected;                                               // used toggle to turn on or off
                if (setMeSelected(indent, which, toggleSelected)) { isEdit = true; }  // put node in select state
                // clear selection (mouse select for example) if it's not a toggle select and was previously selected
                if (wasSelected && which != eSelectType.selected) { clrIsSelected(); }
                // If the node was selected earlier, then setMeSelected will toggle it off...so.........check if "isSelected"
                if (which == eSelectType.selected && !wasSelected && isSelected) {
                    (this._myParent as MyStack).checkIfWholeFunc_Selected(indent);   // By definition we have a stack type
                }
            }
            return isEdit;
        }
        /// <summary>
        /// Copied has nothing to clear but still reports true; highlight is not handled and hits
        /// the assert.
        /// </summary>
        private bool clrMeSelected(string indent, eSelectType which = eSelectType.selected) {
            bool ret = false;
            switch (which) {
                case eSelectType.selected:
                    if (isSelected) { clrIsSelected(); ret = true; } break;
                case eSelectType.deleted:
                    clrIsDeleted(); ret = true; break;
                case eSelectType.copied:
                    ret = true; break;
                default:
                    DoAssert(false,"handle all eSelectType types here"); break;
            }
            if (this.HasChildren()) {
                foreach (MyBase child in this.ChildListToArray()) {
                    if (child.clrMeSelected(indent + "   ", which)) { ret = true; };
                }
            }
            return ret;
        }
        public bool DoClrSelected(string indent, eSelectType which = eSelectType.selected) {
            bool ret = false;
            // Non-selectable types are left alone, so their subtrees are not cleared through this
            // call.
            if (isTypeSelectable()) {
                if (clrMeSelected(indent, which)) { ret = true; }
            }
            return ret;
        }
    }//*EOC
}///*EON
