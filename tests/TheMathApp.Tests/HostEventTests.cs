using EqE_App;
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
		static string[] SignIn(string user, params string[] then)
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

		/// <summary>
		/// J5/J9: the picker's New File asks for a name, then the folder in an open panel; the file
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
		/// J11: a drag down the row labels is seen as press, moves and release in that order, and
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
		/// J22: tips are off for a new user; the header's tips button turns them on, and resting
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
		/// J6: two files opened together from the Finder before sign-in wait on the sign-in form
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
