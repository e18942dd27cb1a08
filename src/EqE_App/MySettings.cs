/*
 * Holds the app's layout sizes and colors as static fields that any code can read once Init has
 * run. Init copies most of them from SysConst defaults and sets the main page size to fixed
 * numbers. Until Init is called, every field holds its type's default value. KeyboardSize is the
 * exception: it reads SysConst on each access, so it needs no Init call and cannot be set here.
 */
using static DebugStuff.Global;

namespace EqE_App
{
    public static class MySettings
    {
        /// <summary>
        /// Main page size; Init sets these to 2500 by 1200.
        /// </summary>
        public static int Layout_Windows_MainPage_Width;
        public static int Layout_Windows_MainPage_Height;
        /// <summary>
        /// Init does not assign this field or the three key-size fields below, so they keep their
        /// default values unless other code sets them.
        /// </summary>
        public static int ButtonRowHeight;
        public static int Layout_Key_Height;
        public static int Layout_Key_Width;
        public static MyRectangle Layout_Key_Size;
        public static MyColor StackView_BackColor;
        public static MyColor NavBar_Color;
        public static MyColor TextField_Selected_BackColor;
        public static MyColor Key_FontColor;
        public static MyColor Key_BackColor;
        public static MyColor Key_LineColor;
        public static MyColor KeyBoard_BackColor;
        public static MyColor EqLabel_FontColor;
        public static MyColor EqLabel_BackColor;
        public static MyColor EqLabel_LineColor;
        public static MyColor SingleEq_BackColor;
        public static MyColor Node_BackColor;
        public static MyColor Node_FontColor;
        public static MyColor Node_BackColor_Copied;
        public static MyColor Node_BackColor_Selected;
        public static MyColor Node_FontColor_Selected;
        public static MyColor Node_LineColor_Selected;
        public static MyColor Node_BackColor_Comment;
        public static MyColor Node_FontColor_Comment;
        public static MyColor Node_LineColor_Comment;
        public static MyColor Node_BackColor_Inserted;
        public static MyColor Node_FontColor_Inserted;
        public static MyColor Node_LineColor_Inserted;
        /// <summary>
        /// Init does not assign these two colors either.
        /// </summary>
        public static MyColor Node_FontColor_Units;
        public static MyColor Node_FontColor_AtomicGrp;

        /// <summary>
        /// Read from SysConst on every access rather than stored, so it always matches the
        /// constant, with or without a call to Init.
        /// </summary>
        public static MyRectangle KeyboardSize { get { return SysConst.kDefLayout_KeyboardSize; } }

        /// <summary>
        /// The indent only prefixes the debug trace line and has no effect on the values set.
        /// Calling Init again resets every field it assigns to the SysConst defaults, discarding
        /// any changes made at runtime.
        /// </summary>
        public static void Init(string indent)
        {
            DebugStuff.MyDebug.DPrint(sprintf("{0}here", indent));

            Layout_Windows_MainPage_Width = 2500;

            Layout_Windows_MainPage_Height = 1200;


            StackView_BackColor = SysConst.kDef_StackView_BackColor;

            NavBar_Color = SysConst.kDef_NavBar_Color;

            Key_FontColor = SysConst.kDef_Key_FontColor;

            Key_BackColor = SysConst.kDef_Key_BackColor;

            Key_LineColor = SysConst.kDef_Key_LineColor;

            KeyBoard_BackColor = SysConst.kDef_KeyBoard_BackColor;

            EqLabel_FontColor = SysConst.kDef_EqLabel_FontColor;

            EqLabel_BackColor = SysConst.kDef_EqLabel_BackColor;

            EqLabel_LineColor = SysConst.kDef_EqLabel_LineColor;

            SingleEq_BackColor = SysConst.kDef_SingleEq_BackColor;

            Node_BackColor = SysConst.kDef_Node_BackColor;

            Node_FontColor = SysConst.kDef_Node_FontColor;

            Node_BackColor_Copied = SysConst.kDef_Node_BackColor_Copied;

            Node_BackColor_Selected = SysConst.kDef_Node_BackColor_Selected;

            // The selected font and line colors reuse the plain node font and line defaults from
            // SysConst.
            Node_FontColor_Selected = SysConst.kDef_Node_FontColor;

            Node_LineColor_Selected = SysConst.kDef_Node_LineColor;

            Node_BackColor_Comment = SysConst.kDef_Node_BackColor_Comment;

            Node_FontColor_Comment = SysConst.kDef_Node_FontColor_Comment;

            Node_LineColor_Comment = SysConst.kDef_Node_LineColor_Comment;

            Node_BackColor_Inserted = SysConst.kDef_Node_BackColor_Inserted;

            Node_FontColor_Inserted = SysConst.kDef_Node_FontColor_Inserted;

            Node_LineColor_Inserted = SysConst.kDef_Node_LineColor_Inserted;

            // Each assignment is independent of the others, so their order within Init does not
            // change the result.
            TextField_Selected_BackColor = SysConst.kDef_TextField_Selected_Color;
        }
    }
}
