using EqE_App;
using SkiaSharp;
using TMA_Cloud;
using Xunit;

namespace TheMathApp.Tests
{
	/// <summary>
	/// The built program run by event scripts against the cloud stand-in, as a user on a Mac:
	/// open panels answered by `choose`, paced drags, hover through the local event monitor, and
	/// several files opened at once from the Finder.
	/// </summary>
	public class HostEventTests : IClassFixture<CloudServerFixture>
	{
		public HostEventTests(CloudServerFixture cloud) { }

		/// <summary>A validated account ("pass"), then the script's start: name, Login, password, Return.</summary>
		internal static string[] SignIn(string user, params string[] then)
		{
			string err = "";
			Assert.True(xCloud.ForceUserExists("", user, ref err, out _), err);
			Assert.True(xCloud.Send_ValidatedUser("", user, out err), err);
			return new[] { "wait 5000", "click " + Host.UserBox, "key " + user, "click 700 258", "wait 500", "click 770 157", "key pass", "key return", "wait 7000" }
				.Concat(then).Append("quit").ToArray();
		}

		/// <summary>The program's trace logs of the run, in the order written.</summary>
		static string Trace(string dir)
		{
			return string.Concat(Directory.GetFiles(Path.Combine(dir, ".config", "TheMathApp"), "*.log").OrderBy(File.GetLastWriteTime).Select(File.ReadAllText));
		}

		/// <summary>An empty page file in its own folder, written the way the program stores files.</summary>
		static string PageFile(string folder, string name)
		{
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, name);
			xCloud.writeCompressedFile("", path, "<file>" + CloudML.kEmptyFile + "</file>");
			return path;
		}

		/// <summary>A page file whose one section holds a row "left = right" for each pair, labelled A1, A2, ...</summary>
		internal static string RowsFile(string folder, string name, params (string left, string right)[] rows)
		{
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, name);
			string xml = string.Concat(rows.Select((r, i) => CloudML.build_EqRow(ML.mrow(ML.mi("A") + ML.mn((i + 1).ToString())), r.left, ML.mo(Entity.equals), r.right)));
			xCloud.writeCompressedFile("", path, "<file>" + ML.my_project(ML.list(ML.obj(ML.my_page("<my_section>" + xml + "</my_section>")))) + "</file>");
			return path;
		}

		/// <summary>Rows a=1, b=2, ... (count of them) followed by the given ones.</summary>
		internal static (string, string)[] Rows(int count, params (string, string)[] more)
		{
			return Enumerable.Range(0, count).Select(i => (ML.mi(((char)('a' + i)).ToString()), ML.mn((i + 1).ToString()))).Concat(more).ToArray();
		}

		/// <summary>The row x²+y²=4.</summary>
		internal static readonly (string, string) Circle = (ML.msup(ML.mi("x"), ML.mn("2")) + ML.mo(Entity.plus) + ML.msup(ML.mi("y"), ML.mn("2")), ML.mn("4"));

		/// <summary>
		/// The script that opens the page and adds a drawing below its twelfth row, x²+y²=4 (a touch
		/// on that row, then the ☰ menu's New Drawing), then selects the drawing and opens its
		/// palette (Cmd-M).
		/// </summary>
		internal static string[] DrawingWithPalette(string page)
		{
			return new[] { "open " + page, "wait 3000", "click 188 398", "wait 500", "click 103 9", "wait 1000", "click 70 319", "wait 1500",
				"click 150 450", "wait 500", "key m cmd", "wait 1500" };
		}

		/// <summary>The program's saved page file, unzipped.</summary>
		internal static string Saved(string path)
		{
			using var zip = new System.IO.Compression.GZipStream(File.OpenRead(path), System.IO.Compression.CompressionMode.Decompress);
			return new StreamReader(zip).ReadToEnd();
		}

		/// <summary>
		/// The picker's New File asks for a name, then the folder in an open panel; the file
		/// is written there and opens in the editor.
		/// </summary>
		[Fact]
		public void New_file_goes_to_the_folder_chosen_in_the_panel_and_opens()
		{
			string docs = Directory.CreateTempSubdirectory("tma_docs").FullName;
			string dir = Host.Run(SignIn("newfile@example.com", "click 178 12", "wait 1500", "click 720 137", "key sums",
				"choose " + docs, "click 720 178", "wait 4000"));
			Assert.True(File.Exists(Path.Combine(docs, "sums.tma")), "no file in the chosen folder");
			string stack = Trace(dir).Split('\n').Last(l => l.Contains("Form_CurrentStack"));
			Assert.Contains("eForm_Editor)", stack.Split("  <- ")[0]);
			Directory.Delete(docs, true);
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// A drag down the row labels is seen as press, moves and release in that order, and
		/// draws a selection rectangle over the rows.
		/// </summary>
		[Fact]
		public void Drag_over_the_row_labels_selects_the_rows()
		{
			string page = PageFile(Directory.CreateTempSubdirectory("tma_page").FullName, "rows.tma");
			string dir = Host.Run(SignIn("drag@example.com", "open " + page, "wait 3000", "drag 52 86 52 160", "wait 1500"));
			string up = Trace(dir).Split('\n').Last(l => l.Contains("Event: TouchUp  topMostBase"));
			Assert.Contains("'Dragging'", up);
			Assert.Contains("Draggable: selectRect", up);
			Directory.Delete(Path.GetDirectoryName(page), true);
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// A row is dragged through its op menu: a right click on its label opens the menu
		/// with the row, and the row shown there, dragged onto another row's label, is pasted
		/// below that row (the source row stays: the menu pastes a copy), renumbered and lined up
		/// with the rows around it.
		/// </summary>
		[Fact]
		public void A_row_dragged_through_its_op_menu_lands_below_the_target_row()
		{
			string page = RowsFile(Directory.CreateTempSubdirectory("tma_rows").FullName, "rows.tma", Rows(20));
			string dir = Host.Run(SignIn("rowdrag@example.com", "open " + page, "wait 3000", "rclick 54 85", "wait 1500",
				"drag 60 128 54 476", "wait 1500", "snap DIR/dropped.png", "key s cmd", "wait 1500"));
			string[] rows = System.Text.RegularExpressions.Regex.Matches(Saved(page), "<my_eqrow.*?</my_eqrow>").Select(m => m.Value).ToArray();
			Assert.Equal(21, rows.Length);
			Assert.Contains("@@a;", rows[0]);
			Assert.Contains("@@o;", rows[14]);
			Assert.Contains("@@a;", rows[15]);                               // the copy, below the target row
			Assert.Contains("<mi>@@A;</mi><mi>@@1;</mi><mi>@@6;</mi>", rows[15]);
			// the copy's letter starts where the letters of the rows above and below start
			using var snap = Host.Snap(dir, "dropped.png");
			int firstInk(int row) => Enumerable.Range(72, 40).First(x => Enumerable.Range(71 + 28 * row + 4, 20).Any(y => { var c = snap.GetPixel(x, y); return c.Red + c.Green + c.Blue < 200; }));
			Assert.InRange(firstInk(15), firstInk(14) - 1, firstInk(14) + 1);
			Assert.InRange(firstInk(0), firstInk(14) - 1, firstInk(14) + 1);
			Directory.Delete(Path.GetDirectoryName(page), true);
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// The equation y=2x+1 dropped on a grid (its row's op menu, then a touch on the grid)
		/// is plotted at once, with no call to the cloud's solver, and the saved file keeps it in
		/// the grid's my_eq_list.
		/// </summary>
		[Fact]
		public void An_equation_dropped_on_a_grid_is_plotted_and_saved()
		{
			string page = RowsFile(Directory.CreateTempSubdirectory("tma_graph").FullName, "graph.tma",
				Rows(10, (ML.mi("y"), ML.mn("2") + ML.mi("x") + ML.mo(Entity.plus) + ML.mn("1")), Circle));
			string dir = Host.Run(SignIn("graph@example.com", DrawingWithPalette(page).Concat(new[] { "click 119 129", "wait 1000",
				"click 150 450", "wait 1500", "snap DIR/grid.png", "rclick 58 364", "wait 1500", "click 150 455", "wait 1500",
				"snap DIR/plotted.png", "key s cmd", "wait 1500" }).ToArray()));
			using var grid = Host.Snap(dir, "grid.png");
			using var plotted = Host.Snap(dir, "plotted.png");
			Assert.True(Host.Differs(grid, plotted, 75, 415, 230, 495), "no line drawn on the grid");
			Assert.DoesNotContain("Get_EqSolution", Trace(dir));
			string eqs = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(Saved(page), "my_eq_list=\"([^\"]*)\"").Groups[1].Value);
			Assert.Contains("<mi>@@y;</mi><mo>@@equals;</mo><mn>@@2;</mn><mi>@@x;</mi><mo>@@plus;</mo><mn>@@1;</mn>", eqs);
			Directory.Delete(Path.GetDirectoryName(page), true);
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// The palette's Image asks for a picture in an open panel; the picture is drawn in
		/// the drawing, kept in the saved file and drawn again when the file is opened later.
		/// </summary>
		[Fact]
		public void An_image_picked_in_the_palette_is_drawn_and_kept()
		{
			string folder = Directory.CreateTempSubdirectory("tma_image").FullName;
			string page = RowsFile(folder, "image.tma", Rows(11, Circle)), png = Path.Combine(folder, "pic.png");
			using (var bm = new SKBitmap(80, 50))
			{
				bm.Erase(new SKColor(0, 0, 255));
				File.WriteAllBytes(png, bm.Encode(SKEncodedImageFormat.Png, 100).ToArray());
			}
			string dir = Host.Run(SignIn("image@example.com", DrawingWithPalette(page).Concat(new[] { "choose " + png, "click 286 129",
				"wait 1500", "snap DIR/picked.png", "key s cmd", "wait 1500" }).ToArray()));
			Assert.Contains("my_image=\"" + Convert.ToBase64String(File.ReadAllBytes(png)) + "\"", Saved(page));
			string dir2 = Host.Run(SignIn("image@example.com", "open " + page, "wait 3000", "snap DIR/reopened.png"));
			foreach (var (d, name) in new[] { (dir, "picked.png"), (dir2, "reopened.png") })
			{
				using var snap = Host.Snap(d, name);
				int blue = 0;
				for (int y = 400; y < 500; y++) for (int x = 60; x < 260; x++) { var c = snap.GetPixel(x, y); if (c.Blue > 200 && c.Red < 60 && c.Green < 60) blue++; }
				Assert.True(blue > 500, name + ": no picture drawn, blue pixels " + blue);
			}
			Directory.Delete(folder, true);
			Directory.Delete(dir, true);
			Directory.Delete(dir2, true);
		}

		/// <summary>
		/// Tips are off for a new user; the header's tips button turns them on, and resting
		/// the mouse on a header button then shows its tooltip.
		/// </summary>
		[Fact]
		public void Hover_on_a_header_button_shows_its_tooltip_once_tips_are_on()
		{
			string dir = Host.Run(SignIn("tips@example.com", "move 178 12", "wait 2500", "snap DIR/off.png",
				"click 1358 12", "wait 1000", "move 600 500", "wait 500", "move 178 12", "wait 2500", "snap DIR/on.png"));
			using var off = Host.Snap(dir, "off.png");
			using var on = Host.Snap(dir, "on.png");
			Assert.True(Host.Differs(off, on, 150, 0, 450, 40), "no tooltip drawn by the header");
			Assert.Contains("after turning on: fPicker__", Trace(dir));
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// Two files opened together from the Finder before sign-in wait on the sign-in form
		/// and both open once the user has signed in.
		/// </summary>
		[Fact]
		public void Two_files_opened_before_sign_in_both_open_after_it()
		{
			string folder = Directory.CreateTempSubdirectory("tma_two").FullName;
			string a = PageFile(folder, "first.tma"), b = PageFile(folder, "second.tma");
			var script = SignIn("two@example.com", "wait 3000").ToList();
			script.Insert(1, $"open {a} {b}");
			string dir = Host.Run(script.ToArray());
			string trace = Trace(dir);
			Assert.Contains("fileList: 2", trace);
			Assert.Matches(@"DoFileLoad FileInfo_\d+-first\.tma", trace);
			Assert.Matches(@"DoFileLoad FileInfo_\d+-second\.tma", trace);
			Directory.Delete(folder, true);
			Directory.Delete(dir, true);
		}
	}
}
