/*
 * Builds a small tooltip panel with two fixed-size keys, one for sine and one for hyperbolic sine,
 * placed side by side in a horizontal stack. The same class supplies static click handlers that
 * rebuild a key's first child from its XML and queue a to-do action for a left paren, bracket or
 * brace. A second class finds the nearest up or down cursor neighbour of a node. It walks from the
 * node through its parents, asks each recognized layout construct for its cursor options, and
 * stops at the first level that reports the requested direction.
 */
using System.Collections.Generic;
using MathNet.Numerics;
using DebugStuff;


namespace EqE_App {

    public class MyTip_KeyPred : MyToolTip {
        public override void newButtonSelected(string indent, MyRowStk rowStk, MyOp.eTouchType touchType)
        {
        }

        /// <summary>
        /// The steps run in order: create the keys, set their fonts, size them, build and fix the
        /// row, add the children, then set positions. With key width K, the panel ends up K+K wide
        /// and K high.
        /// </summary>
        public override bool BuildRowStkFlds(string indent) {

            MyTouches myTouches = new MyTouches(APP.DoNothing, APP.DoNothing);
            int keySize = SysConst.kDefLayout_Key_Width;
            int keyHeight = keySize;
            MyRectangle mBoundingRect = new MyRectangle(11, 11);

            _myKP_Key_0 = new MyKey(indent, new MyXml(ML.mo(Entity.Sin, "")), mBoundingRect, myTouches, MyKey.eKeySz.e1);
            _myKP_Key_1 = new MyKey(indent, new MyXml(ML.mo(Entity.Sinh, "")), mBoundingRect, myTouches, MyKey.eKeySz.e1);

            _myKP_Key_0.SetChildren_FontSize(indent, SysConst.kTrigonometry_FontSize);
            _myKP_Key_1.SetChildren_FontSize(indent, SysConst.kTrigonometry_FontSize);

            bool hasBorder = true;
            MyColor mColor = SysConst.kDef_Dialog_BackColor;

            int width = keySize;
            int height = keyHeight;

            // build row
            setupButton(indent, _myKP_Key_0, new MySize(width, height), mColor, hasBorder);
            setupButton(indent, _myKP_Key_1, new MySize(width, height), mColor, hasBorder);

            // The width is reused as the panel width, two keys side by side.
            width = keySize + keySize;
            height = keySize;


            // The row's rectangle is width*4 wide, which is 8K for keys of width K, and the panel
            // is fixed at 2K.
            buttonRow = new MyStack(indent, "inner_horz", new MyRectangle(0, 0, width * 4, height), true, eStkDir.Horz_LeftRight, eHorzAlign.Left, eVertAlign.Center);

            buttonRow.Set_fixed_Size(indent);
            Set_fixed_Size(indent, new MySize(width, height));

            // add button row
            buttonRow.myAddChild(indent, _myKP_Key_0, false);
            buttonRow.myAddChild(indent, _myKP_Key_1, false);

            myAddChild(indent, buttonRow, false);

            // Coordinates are assigned after the keys are added to the row. Key 0 sits at the
            // origin and key 1 is offset by one key width, so the two do not overlap.
            _myKP_Key_0.myLoc_X = 0;
            _myKP_Key_0.myLoc_Y = 0;

            _myKP_Key_1.myLoc_X = keySize;
            _myKP_Key_1.myLoc_Y = 0;

            // The panel itself draws no border or background, so only the keys show the dialog
            // colour and border.
            _myBorderLineWidth = 0;
            _myBackgroundColor = null;
            // Dumps the built tree for debugging. The method returns true in every case.
            DumpAll(indent, 0, true, "BuildRowStkFlds");
            return true;
        }

        // =========================================================================

        private void setupButton(string indent, MyStack but, MySize sz, MyColor color, bool hasBorder = false)
        {
            // A true hasBorder takes the border colour and width from the kVM constants, and false
            // clears both. The minimum size and the fixed size both get the same sz.
            but._myBackgroundColor = color;

            if (hasBorder) {
                but._myBorderColor = kVM_BorderColor;
                but._myBorderLineWidth = kVM_BorderWidth;
            }
            else {
                but._myBorderColor = null;
                but._myBorderLineWidth = 0;

            }
            but.Set_fixed_MinSize(indent, sz);
            but.Set_fixed_Size(indent, sz);
        }


        /// <summary>
        /// Each handler casts the sender to MyBase, so any other sender type throws
        /// InvalidCastException. The handler queues a to-do carrying a node rebuilt from the key's
        /// content, then returns LeaveKeyboard_On.
        /// </summary>
        public static eKeyBehavior MyLPar_Clicked(object o) {
            MyKey key = ((MyBase)o).Get_myKey();
            string indent = Global.sprintf("{0} clicked: ", Dynamics.NamedPtr(key));

            MyBase tMB = MyKey_Clicked_base(indent, key);
            APP.addMyToDo(indent, APP.eToDo.eButton_LeftParen, tMB);

            return eKeyBehavior.LeaveKeyboard_On;
        }

        public static eKeyBehavior MyLBrack_Clicked(object o)
        {
            MyKey key = ((MyBase)o).Get_myKey();
            string indent = Global.sprintf("{0} clicked: ", Dynamics.NamedPtr(key));

            MyBase tMB = MyKey_Clicked_base(indent, key);
            APP.addMyToDo(indent, APP.eToDo.eButton_LeftBrack, tMB);

            return eKeyBehavior.LeaveKeyboard_On;
        }

        public static eKeyBehavior MyLBrace_Clicked(object o)
        {
            MyKey key = ((MyBase)o).Get_myKey();
            string indent = Global.sprintf("{0} clicked: ", Dynamics.NamedPtr(key));
            MyBase tMB = MyKey_Clicked_base(indent, key);
            APP.addMyToDo(indent, APP.eToDo.eButton_LeftBrace, tMB);

            return eKeyBehavior.LeaveKeyboard_On;
        }


        /// <summary>
        /// Serializes the key's first child to XML and parses it back, so the queued node comes
        /// from the XML text rather than being the key's own child. The ref flag that MakeFromXml
        /// receives is ignored.
        /// </summary>
        public static MyBase MyKey_Clicked_base(string indent, MyKey MyKey_Clicked___key)
        {
            string xml = ML.getXml(indent, MyKey_Clicked___key.ChildFirst());
			bool dummy = false;
			MyBase tMyBase = ML.MakeFromXml(indent, xml, false, null, ref dummy);
            return tMyBase;
        }

    } // end of MyTip_KeyPred


    public class ComboBase_Helpers : MyBase {
        #region fieldz
        /// <summary>
        /// These codes are only compared inside findNested, where they select which out value ends
        /// the walk.
        /// </summary>
        private static int kUp { get { return 1; } }
        private static int kDown { get { return 2; } }
        private static int kLeft { get { return 3; } }
        private static int kRight { get { return 4; } }
        #endregion

        #region static helpers

        /// <summary>
        /// Only the up result is returned, and the other three outs are discarded.
        /// </summary>
        public static MyBase findNested_up(string indent, MyBase _this_)
        {
            MyBase left; MyBase right; MyBase up; MyBase down;
            findNested(indent, _this_, kUp, out left, out right, out up, out down);
            return up;
        }

        public static MyBase findNested_down(string indent, MyBase _this_)
        {
            MyBase left; MyBase right; MyBase up; MyBase down;
            findNested(indent, _this_, kDown, out left, out right, out up, out down);
            return down;
        }

        /// <summary>
        /// The walk starts at _this_ itself. A matching level overwrites all four outs, and a level
        /// of any other type leaves them as they were. If no level yields the requested direction,
        /// the method returns whatever the last matching level set, which may be null.
        /// </summary>
        private static void findNested(string indent, MyBase _this_, int which, out MyBase left, out MyBase right, out MyBase up, out MyBase down)
        {
            left = right = up = down = null;
            MyBase mb = _this_;
            for (; mb != null; mb = mb._myParent) {
                // These are separate ifs, not else-ifs, so a node that matches several types keeps
                // the results of the last call.
                if (mb is MyFunction) {
                    (mb as MyFunction).getCursorOptions(indent, _this_, out left, out right, out up, out down);
                }

                if (mb is MySub) {
                    (mb as MySub).getCursorOptions(indent, _this_, out left, out right, out up, out down);
                }
                if (mb is MySup) {
                    (mb as MySup).getCursorOptions(indent, _this_, out left, out right, out up, out down);
                }
                if (mb is MySubSup) {
                    (mb as MySubSup).getCursorOptions(indent, _this_, out left, out right, out up, out down);
                }
                if (mb is MyUnder) {
                    (mb as MyUnder).getCursorOptions(indent, _this_, out left, out right, out up, out down);
                }
                if (mb is MyOver) {
                    (mb as MyOver).getCursorOptions(indent, _this_, out left, out right, out up, out down);
                }
                if (mb is MyUnderOver) {
                    (mb as MyUnderOver).getCursorOptions(indent, _this_, out left, out right, out up, out down);
                }
                if (mb is MyFrac) {
                    (mb as MyFrac).getCursorOptions(indent, _this_, out left, out right, out up, out down);
                }
                if (mb is MyMroot) {
                    (mb as MyMroot).getCursorOptions(indent, _this_, out left, out right, out up, out down);
                }

                if (which == kUp && up != null) break;
                if (which == kDown && down != null) break;
                if (which == kLeft && left != null) break;
                if (which == kRight && right != null) break;

                // Ends the loop when a node is its own parent; otherwise the walk would never
                // reach null.
                if (mb == mb._myParent) break;
            }
            return;
        }
        #endregion

        /// <summary>
        /// Returns true for any argument, null included.
        /// </summary>
        public override bool isEqualTo(string indent, MyBase n)
        {
            return true;
        } // end of isEqualTo

    } // end of class ComboBase_Helpers

}
