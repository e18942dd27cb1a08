using System.Text.RegularExpressions;
using TMA_Cloud;
using Xunit;

namespace TheMathApp.Tests
{
	/// <summary>
	/// The sign-in's password box and its Return key, and the About form's lines, as the built
	/// program shows them from its start.
	/// </summary>
	public class SigninKeysTests : IClassFixture<CloudServerFixture>
	{
		public SigninKeysTests(CloudServerFixture cloud) { }

		/// <summary>The user's name and the login page, as a user starts signing in.</summary>
		static string[] LoginPage(string user, params string[] then)
		{
			return new[] { "wait 5000", "click " + Host.UserBox, "key " + user, "click 700 258", "wait 500", "click 770 157", "key pass" }
				.Concat(then).Append("quit").ToArray();
		}

		/// <summary>The typed password draws as stars until the eye button shows it.</summary>
		[Fact]
		public void Password_draws_obscured_until_the_eye_shows_it()
		{
			string dir = Host.Run(LoginPage("eye@example.com", "wait 300", "snap DIR/typed.png", "click 880 151", "wait 300", "snap DIR/shown.png"));
			using var typed = Host.Snap(dir, "typed.png");
			using var shown = Host.Snap(dir, "shown.png");
			// stars stand above the line where "pass" draws its letters
			Assert.Equal(0, Host.DarkPixels(typed, 650, 160, 880, 171));
			Assert.True(Host.DarkPixels(shown, 650, 160, 880, 171) > 20, "the eye button did not show the password");
		}

		/// <summary>
		/// A first login of an account not yet validated: the one Return logs in and opens the
		/// code form, which does not get that Return too.
		/// </summary>
		[Fact]
		public void One_Return_logs_in_once()
		{
			string user = "keys@example.com", err = "";
			Assert.True(xCloud.ForceUserExists("", user, ref err, out _), err);
			string dir = Host.Run(LoginPage(user, "key return", "wait 5000"));
			string log = string.Concat(Directory.GetFiles(Path.Combine(dir, ".config", "TheMathApp"), "*.log").Select(File.ReadAllText));
			Assert.Single(Regex.Matches(log, "_myToDo: eButton_Enter,"));
			Assert.Contains("Form_CurrentStack:   Cnt: 2-->>eForm_Signin-->>(eForm_Enter)", log);
			Assert.DoesNotContain("Incorrect code entered", log);
		}

		/// <summary>The About form from the header's menu shows its lines whole: they run past
		/// the old cut at its labels' edge.</summary>
		[Fact]
		public void About_lines_are_whole()
		{
			string dir = Host.Run("wait 5000", "click 102 10", "wait 1000", "click 40 95", "wait 2000", "snap DIR/about.png", "quit");
			using var about = Host.Snap(dir, "about.png");
			Assert.True(Host.DarkPixels(about, 816, 80, 900, 104) > 20, "the Rev line is cut");
			Assert.True(Host.DarkPixels(about, 816, 104, 900, 128) > 20, "the copyright line is cut");
		}
	}
}
