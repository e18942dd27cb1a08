using EqE_App;
using Xunit;

namespace TheMathApp.Tests
{
	/// <summary>
	/// What a helper, copy or drop leaves selected or copied: a second helper, paste or drop in the
	/// same session acts on what the user picks next.
	/// </summary>
	public class SelectionTests : IClassFixture<CloudServerFixture>
	{
		public SelectionTests(CloudServerFixture cloud) { }

		static List<MyEqRow> Rows => EditorApp.Tree(APP.getTopmostMyPage()).OfType<MyEqRow>().ToList();

		static void Key(APP.eToDo key, int times = 1)
		{
			for (int i = 0; i < times; i++) APP.addMyToDo("", key);
			TestApp.Pump();
		}

		/// <summary>A new "My Docs" file with two rows, a+b and c+d typed on their right sides.</summary>
		static void TwoRows(string name)
		{
			TestApp.Start();
			EditorApp.SignInOffline("selection.test@example.com");
			EditorApp.Open(EditorApp.WriteMyDocsFile(name));
			foreach (var (i, right) in new[] { (0, "a+b"), (1, "c+d") })
			{
				if (i > 0) MenuTests.Choose(APP.TopMenu_Editor, "New Row Below");
				EditorApp.ClickCell(Rows[i].RightCell);
				foreach (char c in right) APP.myKeyPress("", c, false);
				TestApp.Pump();
			}
			TestApp.Messages.Clear();
		}

		// After Square on a Shift-arrow selection, a new Shift-arrow selection in the
		// next row is squared (the moved terms' shift anchor had the selection reach back into the
		// first row), and typing goes on to the right of the new square
		[Fact]
		public void A_second_Square_acts_on_the_new_selection()
		{
			TwoRows("square2.tma");
			foreach (MyEqRow row in Rows.ToList())
			{
				EditorApp.ClickCell(row.RightCell);
				Key(APP.eToDo.eButton_Left_Shifted, 3);
				MenuTests.Choose(APP.EditorAlgebra, "Square");
			}
			APP.myKeyPress("", 'x', false);   // the cursor is right of the new square, not on a moved term
			TestApp.Pump();
			Assert.EndsWith("</msup><mo>@@x;</mo></my_cell>", Rows[1].RightCell.getXml(""));
			Assert.Empty(TestApp.Messages);
			Assert.All(Rows, r => Assert.Single(r.RightCell.getXml("").Split("<msup>").Skip(1)));
			Assert.Contains("<mo>@@c;</mo><mo>@@plus;</mo><mo>@@d;</mo>", Rows[1].RightCell.getXml(""));
			Assert.DoesNotContain("my_selected", Rows[0].RightCell.getXml(""));
		}

		// A row copied with Copy Selection is pasted by Paste Row Below, and a second
		// row copied the same way by Paste Row Above (the paste read the clipboard of copied terms,
		// and the row paste stopped before laying out and numbering the rows)
		[Fact]
		public void Rows_copied_with_Copy_Selection_are_pasted_below_and_above()
		{
			TwoRows("pasterow.tma");
			foreach (var (from, menu, at) in new[] { (0, "Paste Row Below", 1), (2, "Paste Row Above", 2) })
			{
				EditorOpMenuTests.Touch(Rows[from].GetChild_myEqLabel());
				MenuTests.Choose(APP.EditorAlgebra, "Copy Selection");
				MenuTests.Choose(APP.EditorAlgebra, menu);
				Key(APP.eToDo.eButton_Escape);
				Assert.Contains(from == 0 ? "@@a;" : "@@c;", Rows[at].RightCell.getXml(""));
			}
			Assert.Empty(TestApp.Messages);
			Assert.Equal(4, Rows.Select(r => (r.ChildFirst() as MyTextField)?.GetMyString()).Distinct().Count());   // renumbered
		}

		// y=2x+1 and then y=x*x dropped on one grid (each row's op menu, then a touch
		// on the grid) are both kept in the grid's my_eq_list, the second with its own row (the
		// first row's contents stayed marked copied and were taken again)
		[Fact]
		public void Two_equations_dropped_on_one_grid_are_both_saved()
		{
			string page = HostEventTests.RowsFile(Directory.CreateTempSubdirectory("tma_grid2").FullName, "grid2.tma",
				HostEventTests.Rows(9, (ML.mi("y"), ML.mn("2") + ML.mi("x") + ML.mo(Entity.plus) + ML.mn("1")),
					(ML.mi("y"), ML.mi("x") + ML.mo(Entity.times) + ML.mi("x")), HostEventTests.Circle));
			string dir = Host.Run(HostEventTests.SignIn("grid2@example.com", HostEventTests.DrawingWithPalette(page).Concat(new[] {
				"click 119 129", "wait 1000", "click 150 450", "wait 1000", "rclick 58 336", "wait 1000", "click 150 455", "wait 1000",
				"rclick 58 364", "wait 1000", "click 150 455", "wait 1000", "key s cmd", "wait 1000" }).ToArray()));
			string saved = HostEventTests.Saved(page);
			string eqs = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(saved, "my_eq_list=\"([^\"]*)\"").Groups[1].Value);
			Assert.Contains("<mi>@@y;</mi><mo>@@equals;</mo><mn>@@2;</mn><mi>@@x;</mi><mo>@@plus;</mo><mn>@@1;</mn>", eqs);
			Assert.Contains("<mi>@@y;</mi><mo>@@equals;</mo><mi>@@x;</mi><mo>@@times;</mo><mi>@@x;</mi>", eqs);
			Assert.DoesNotContain("my_copied", saved);
			Directory.Delete(Path.GetDirectoryName(page), true);
			Directory.Delete(dir, true);
		}
	}
}
