using EqE_App;
using TMA_Cloud;
using Xunit;

namespace TheMathApp.Tests
{
    /// <summary>
    /// Drawings in the editor: the drawing palette, shapes placed by a
    /// touch on the drawing, the new drawing's size, and graphs on a grid kept through a reload.
    /// </summary>
    public class DrawingTests
    {
        const string User = "drawing.test@example.com";

        static MyPage Page => APP.getTopmostMyPage();
        static MyDrawing Drawing => EditorApp.Tree(Page).OfType<MyDrawing>().Single();

        /// <summary>A new "My Docs" file whose last of nine rows has a drawing row below it.</summary>
        static MyDrawing OpenWithDrawing(string name)
        {
            TestApp.Start();
            EditorApp.SignInOffline(User);
            EditorApp.Open(EditorApp.WriteMyDocsFile(name));
            EditorApp.ClickCell(EditorApp.Tree(Page).OfType<MyCell>().First());
            for (int i = 0; i < 8; i++) { APP.addMyToDo("", APP.eToDo.eButton_Enter); TestApp.Pump(); }
            APP.addMyToDo("", APP.eToDo.eInsert_Drawing, APP.ActiveNode);
            TestApp.Pump();
            return Drawing;
        }

        /// <summary>A touch (down and up) at the point of mb, as the window delivers it to the user space.</summary>
        static void Touch(MyBase mb, int x, int y)
        {
            MyPoint pt = new MyPoint(x, y);
            for (MyBase b = mb; b != null && b != APP.UserSpace_VS; b = b._myParent) { pt.X += b.myX; pt.Y += b.myY; }
            MyPoint origin = APP.UserSpace_VS.myConvertToGlobal("", 0, 0);      // the window's point (0,0) in the user space
            MyPoint raw = new MyPoint(pt.X - origin.X, origin.Y - pt.Y);
            APP.UserSpace_VS.MyStackView_TouchDown("", raw, false, false);
            TestApp.Pump();
            APP.UserSpace_VS.MyStackView_TouchUp("", raw, false, false, false);
            TestApp.Pump();
        }

        static void Save()
        {
            APP.addMyToDo("", APP.eToDo.eButton_Ctrl_S);
            TestApp.Pump();
        }

        // Cmd-M on a selected drawing opens the palette (its rows built and laid out); a shape
        // picked in it is made where the drawing is touched next, and the saved file holds it.
        [Fact]
        public void Palette_PickedShape_IsPlacedWhereTheDrawingIsTouched()
        {
            MyDrawing drawing = OpenWithDrawing("palette.tma");
            // a new drawing is as high as its grid and as wide as its row leaves it
            Assert.Equal(drawing.drawing_grid_h * drawing.grid_Spacing, drawing.myH);
            Assert.True(drawing.drawing_grid_h > 0 && drawing.myW > 100, drawing.myRect_RO.ToString());
            Assert.True(drawing._myParent.myH >= drawing.myH);

            foreach (var (op, name, x) in new[] { (MyOp.eOp.shape_Line, "Line", 30), (MyOp.eOp.shape_Circle, "Circle", 90), (MyOp.eOp.shape_Grid, "Grid", 160) })
            {
                APP.setSelected_EqRowDrw("", drawing.Get_myEqRowDrw(), false);
                MyForms.Form_Editor.Button_OpMenu("");
                MyOp palette = APP.DD__TT_OpMenu;
                Assert.Contains(palette, APP.UserSpace_VS.ChildListToArray());
                Assert.True(palette.myW > 100 && palette.myH > 100, palette.myRect_RO.ToString());
                Touch(palette.getRowStk_for("", op), 5, 5);
                Assert.Equal(op, palette.getActiveOp_list("").First());
                Touch(drawing, x, 40);
                Assert.Null(APP.DD__TT_OpMenu);                 // the palette closes after the shape
                Assert.Contains("my_shape_name=\"" + name + "\"", drawing.getXml(""));
            }
            MyDrawnShape circle = drawing.ChildListToArray().OfType<MyDrawnShape>().Single(s => s.myShape == MyBase.eDrawMode_Shape.eCircle);
            Assert.InRange(circle.myX, 90 - 20, 90 + 20);        // placed at the touch, in the drawing's coordinates
            MyDrawnShape line = drawing.ChildListToArray().OfType<MyDrawnShape>().Single(s => s.myShape == MyBase.eDrawMode_Shape.eLine);
            Assert.NotEqual(line.getGrid_X, line.getGrid_end_X);     // a line from its start to its end

            Save();
            xCloud.readCompressedFile("", Page.Get_myPageDiag().fileInfo.PathName, out string saved);
            foreach (string name in new[] { "Line", "Circle", "Grid" }) Assert.Contains("<my_shape my_shape_name=\"" + name + "\"", saved);
        }

        // An equation dropped on a grid is plotted; the file keeps it (my_eq_list written escaped
        // and read back) and a reopened page plots it again, the drawing at the height it had.
        [Fact]
        public void Grid_PlotsItsEquation_AndKeepsItThroughAReload()
        {
            MyDrawing drawing = OpenWithDrawing("graph.tma");
            APP.setSelected_Drawing("", drawing);
            APP.m_NewDrawingGrid(new MyPoint(100, 40), false, false);
            TestApp.Pump();
            MyDrawnShape grid = EditorApp.Tree(drawing).OfType<MyDrawnShape>().Single(s => s.myShape == MyBase.eDrawMode_Shape.eGrid);
            // what the drop does with the row's copy (APP_Select.TouchRects, DrwGraphGrid)
            string y_2x_1 = ML.my_textfield(ML.mi("y") + ML.mo(Entity.equals) + ML.mn("2") + ML.mi("x") + ML.mo(Entity.plus) + ML.mn("1"), "");
            MyDrawnShape.MyGraphEq ge = grid.graphEq_List__Add("", y_2x_1, MyDrawnShape.getNexGridEqColorNum("", grid), 2);
            ge.CalcGraph("");
            grid.syncShapeAttrs("");
            Assert.Equal("y=2x+1", ge.equations("", out bool noLogin).First());
            Assert.False(noLogin);
            Assert.NotEmpty(ge.linePts);
            MyView_Stk.doDrawingResize("", new MyPoint(0, 60), drawing);      // the user made the drawing taller
            int height = drawing.myH;
            Save();

            string path = Page.Get_myPageDiag().fileInfo.PathName;
            Page.Get_myPageDiag().myGrabBar._my_Close(null);
            TestApp.Pump();
            EditorApp.Open(path);
            MyDrawnShape grid2 = EditorApp.Tree(Drawing).OfType<MyDrawnShape>().Single(s => s.myShape == MyBase.eDrawMode_Shape.eGrid);
            MyDrawnShape.MyGraphEq ge2 = grid2.graphEq_List.Cast<MyDrawnShape.MyGraphEq>().Single();
            Assert.Equal(ge.eq_xml, ge2.eq_xml);                    // read as written, no field added around it
            Assert.NotEmpty(ge2.linePts);                            // plotted on the reopened page
            Assert.InRange(Drawing.myH, height, height + Drawing.grid_Spacing);   // kept in whole grid rows
        }

        // A point given as "x,y" that lies off the grid is left out, and the graph is done.
        [Fact]
        public void Grid_PointOffTheGrid_IsLeftOut()
        {
            MyDrawing drawing = OpenWithDrawing("point.tma");
            APP.setSelected_Drawing("", drawing);
            APP.m_NewDrawingGrid(new MyPoint(100, 40), false, false);
            TestApp.Pump();
            MyDrawnShape grid = EditorApp.Tree(drawing).OfType<MyDrawnShape>().Single(s => s.myShape == MyBase.eDrawMode_Shape.eGrid);
            string pt_1_50 = ML.my_textfield(ML.mn("1") + ML.mo(Entity.comma) + ML.mn("50"), "");
            MyDrawnShape.MyGraphEq ge = grid.graphEq_List__Add("", pt_1_50, MyDrawnShape.getNexGridEqColorNum("", grid), 2);
            Assert.Equal("1,50", ge.equations("", out _).First());
            Thread calc = new Thread(() => ge.CalcGraph("")) { IsBackground = true };
            calc.Start();
            Assert.True(calc.Join(20000), "the graph is still being worked out");
            Assert.Empty(ge.linePts);
        }

        // While drawing freehand, the pointer on a selected drawing's resize handle finds the
        // handle, also when a grid (put first among the drawing's children) comes before it.
        [Fact]
        public void FreeDraw_PointerOnTheResizeHandle_FindsItPastAGrid()
        {
            MyDrawing drawing = OpenWithDrawing("freedraw.tma");
            APP.setSelected_Drawing("", drawing);
            APP.m_NewDrawingGrid(new MyPoint(100, 40), false, false);
            TestApp.Pump();
            APP.setSelected_Drawing("", drawing);
            TestApp.Pump();
            MyBase handle = drawing.resizeCursor;
            Assert.IsType<MyDrawnShape>(drawing.ChildListToArray().First());
            MyPoint pt = new MyPoint(handle.myW / 2, handle.myH / 2);
            for (MyBase b = handle; b != null && b != APP.UserSpace_VS; b = b._myParent) { pt.X += b.myX; pt.Y += b.myY; }
            MyPoint rel = null;
            MyBase found = APP.UserSpace_VS.FindTopMost_myBase("", pt, ref rel, out ShapeCursor _, true);
            Assert.True(found == handle || EditorApp.Tree(handle).Contains(found), found?.namedPtr);
        }

        // A tap on a shape that isn't selected puts the keyboard away, as a tapped shape asks.
        [Fact]
        public void Tap_OnAShape_PutsTheKeyboardAway()
        {
            MyDrawing drawing = OpenWithDrawing("tap.tma");
            APP.setSelected_EqRowDrw("", drawing.Get_myEqRowDrw(), false);
            MyForms.Form_Editor.Button_OpMenu("");
            Touch(APP.DD__TT_OpMenu.getRowStk_for("", MyOp.eOp.shape_Circle), 5, 5);
            Touch(drawing, 90, 40);
            MyDrawnShape circle = drawing.ChildListToArray().OfType<MyDrawnShape>().Single();
            drawing.Sel_DrawnShapes__Clr("");
            APP.Keyboard_On(MyKey.KybrdIdx_qwerty);
            TestApp.Pump();
            Assert.NotNull(APP.CurrentKeyboard);
            Touch(circle, circle.myW / 2, circle.myH / 2);
            Assert.Null(APP.CurrentKeyboard);
        }
    }
}
