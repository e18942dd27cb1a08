using EqE_App;
using Xunit;
using static EqE_App.MyForms;

namespace TheMathApp.Tests
{
    /// <summary>
    /// Placement on the forms and pages: settings check boxes, docked children of the file
    /// window, the editor keyboard, the virtual mouse, and the PDF page layout.
    /// </summary>
    public class LayoutTests
    {
        const string User = "layout.test@example.com";

        static MyPageDiag OpenFile(string name)
        {
            EditorApp.Open(EditorApp.WriteMyDocsFile(name));
            return APP.getTopmostPageDiag();
        }

        /// <summary>A touch on the grab bar button, as the page's touch handling passes it on.</summary>
        static void Touch(MyGrabBar gb, MyBase but)
        {
            Assert.True(gb.HandleTouchUp("", new MyPoint(gb.myX + but.myX + but.myW / 2, gb.myY + but.myY + but.myH / 2)));
            TestApp.Pump();
        }

        // Every node of a check box (box and label) lies inside the box's width
        [Fact]
        public void Settings_CheckBoxes_HoldTheirLabels()
        {
            TestApp.Start();
            APP.addMyToDo("test: ", APP.eToDo.eOpenForm, eForms.eForm_Settings);
            TestApp.Pump();
            foreach (MyControl_Button b in new[] { Form_Settings._myKybrdqwerty, Form_Settings._myKybrdSetEquality, Form_Settings._myAutoKeyb })
            {
                int right = KeyboardTests.All(b.getMyVS()).OfType<MyNode>().Max(n => EditorTests.At(n, b.getMyVS()).Right);
                Assert.True(right <= b.myRect.W, $"{b.myText}: label ends at {right}, box is {b.myRect.W} wide");
            }
        }

        // The resize bar sits at the window's bottom, the grab bar's right-docked buttons
        // stand side by side with Close rightmost; Minimize cascades, Close closes each file
        [Fact]
        public void DockedBars_Placed_AndGrabBarButtonsAct()
        {
            TestApp.Start();
            EditorApp.SignInOffline(User);
            OpenFile("dock1.tma");
            MyPageDiag pd = OpenFile("dock2.tma");
            MyGrabBar gb = pd.myGrabBar;
            Assert.Equal(pd.myH - pd.myMargins.Height - pd.myResizeBar.myH, pd.myResizeBar.myY);
            MyBase[] right = { gb._mySendToBackBut, gb._myMinButton, gb._myMaxButton, gb._myCloseButton };
            for (int i = 1; i < right.Length; i++)
                Assert.True(right[i - 1].myX + right[i - 1].myW <= right[i].myX, $"{right[i - 1].namedPtr} overlaps {right[i].namedPtr}");
            Assert.Equal(gb.myW - gb.myMargins.Width, gb._myCloseButton.myX + gb._myCloseButton.myW);

            Touch(gb, gb._myMinButton);
            Assert.True(pd.isCascaded);
            Assert.Equal(2, APP.UserSpace_VS.getPageDiags("").Count);
            foreach (MyPageDiag open in APP.UserSpace_VS.getPageDiags("").ToArray())
                Touch(open.myGrabBar, open.myGrabBar._myCloseButton);
            Assert.Equal(0, APP.UserSpace_VS.getPageDiags("").Count);
        }

        // The editor keyboard opens at the same place the second time
        [Fact]
        public void EditorKeyboard_ReopensWhereItOpened()
        {
            TestApp.Start();
            EditorApp.SignInOffline(User);
            OpenFile("kb.tma");
            var pnl = Form_Editor._this_._myKeyboardPnl;
            MyKeyboard.ToggleKeyboard("", true);
            TestApp.Pump();
            MyRectangle first = new MyRectangle(pnl.myRect);
            MyKeyboard.ToggleKeyboard("", true);
            TestApp.Pump();
            MyKeyboard.ToggleKeyboard("", true);
            TestApp.Pump();
            Assert.Equal(first.ToString(), pnl.myRect.ToString());
            Assert.Equal(APP.CurrentKeyboard.getRowHeights(""), pnl.myRect.H);
            MyKeyboard.ToggleKeyboard("", true);
            TestApp.Pump();
        }

        // The mouse button's virtual mouse is built and sized to its buttons, and goes again
        [Fact]
        public void VirtualMouse_BuiltWhole_OnAndOff()
        {
            TestApp.Start();
            EditorApp.SignInOffline(User);
            OpenFile("vm.tma");
            Assert.True(APP.DD__VM_Toggle("", new MyPoint(200, 100)));
            MyTip_VirtualMouse vm = APP.DD__VM_Diag;
            Assert.Same(APP.UserSpace_VS, vm._myParent);
            Assert.Equal(2 * vm._myVM_LeftClkButton.myW, vm.myW);
            Assert.Equal(vm._myVM_ArrowButtonTL.myH + vm._myVM_LeftClkButton.myH + vm._myVM_DragButton.myH, vm.myH);
            Assert.False(APP.DD__VM_Toggle("", null));
            Assert.Null(vm._myParent);
        }

        // The PDF's page layout finds the page's parent (no assert, no exception)
        [Fact]
        public void Pdf_LaysOutPages_WithoutAsserts()
        {
            TestApp.Start();
            EditorApp.SignInOffline(User);
            OpenFile("pdf.tma");
            var saved = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { APP.m_wholeFile(); TestApp.Pump(); }
            finally { Console.SetOut(saved); }
            Assert.DoesNotContain("ASSERT", output.ToString());
        }
    }
}
