/*
 * Drives the main window through WindowDriver. Each test types an expression and source, waits for
 * the results, and then checks group colours, the results text, the Edit menu's capture stepping,
 * undo and redo, or the Code menu's snippets on the clipboard. One test times the gaps between
 * polls while a backtracking match runs, to show that the window's thread keeps responding.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Ixronex.RegExHelper;
using Xunit;

namespace RegexHelper.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void MatchesAreColouredByGroupAndListed()
		{
			using (WindowDriver w = new WindowDriver())
			{
				// On "12-ab 7-c x-1" the pattern matches "12-ab" at 0 and "7-c" at 6, while "x-1"
				// fails because x is not a digit. Group 2 of the first match, "ab", starts at 3.
				w.Match(@"(\d+)-(\w+)", "12-ab 7-c x-1", "2 match(es)");
				string results = w.Box("Results").Text;
				Assert.Contains("Match 1 at 6: \"7-c\"", results);
				Assert.Contains("Capture 0 at 3: \"ab\"", results);

				RichTextBox source = w.Box("Source");
				// A character's colour follows the innermost group holding it: '1' at 0 is in
				// group 1, '-' at 2 only in group 0, and 'a' at 3 in group 2.
				source.Select(0, 1);
				Assert.Equal(Settings.MatchSourceColor(1).ToArgb(), source.SelectionColor.ToArgb());
				source.Select(2, 1);
				Assert.Equal(Settings.MatchSourceColor(0).ToArgb(), source.SelectionColor.ToArgb());
				source.Select(3, 1);
				Assert.Equal(Settings.MatchSourceColor(2).ToArgb(), source.SelectionColor.ToArgb());

				w.Find<CheckBox>(c => c.Text == "Ignore Case").Checked = true;
				w.Match(@"(\d+)-(\w+)", "12-ab 7-c x-1", "2 match(es)");
				// With Ignore Case on, X-1 now matches x-1.
				w.Match(@"X-1", "12-ab 7-c x-1", "1 match(es)");

				w.Box("Expression").Text = " ";
				w.Pump(() => w.Box("Results").Text == "");
			}
		}

		[Fact]
		public void AnInvalidExpressionShowsItsErrorAndClearsTheColours()
		{
			using (WindowDriver w = new WindowDriver())
			{
				w.Match("(a)", "a", "1 match(es)");
				// An unclosed group is a parse error, and the test waits for a word from its
				// message.
				w.Match("(", "a", "enough");
				RichTextBox results = w.Box("Results");
				results.Select(0, 1);
				Assert.Equal(Settings.ErrorColor.ToArgb(), results.SelectionColor.ToArgb());
				RichTextBox source = w.Box("Source");
				source.Select(0, 1);
				Assert.Equal(Settings.NormalSourceColor.ToArgb(), source.SelectionColor.ToArgb());
				Assert.False(w.Menu("Edit", "Next Capture").Enabled);

				// .NET lets ECMAScript combine only with IgnoreCase and Multiline, so adding
				// Single Line makes the Regex constructor throw. The test waits for "options" in
				// that error.
				w.Find<CheckBox>(c => c.Text == "ECMA Script").Checked = true;
				w.Find<CheckBox>(c => c.Text == "Single Line").Checked = true;
				w.Match("a", "a", "options");
				OptionsControl options = w.Find<OptionsControl>(o => true);
				// Setting the options back to ECMAScript alone must clear the error and match
				// again.
				options.Options = RegexOptions.ECMAScript;
				Assert.Equal(RegexOptions.ECMAScript, options.Options);
				w.Pump(() => w.Box("Results").Text.Contains("1 match(es)"));
			}
		}

		[Fact]
		public void ASlowMatchRunsOffTheWindowsThread()
		{
			using (WindowDriver w = new WindowDriver())
			{
				// With 21 a's and no b, (a+)+b tries about a million ways of splitting the a's
				// before it reports 0 matches.
				w.Box("Source").Text = new string('a', 21);
				DateTime start = DateTime.Now;
				DateTime last = start;
				TimeSpan longest = TimeSpan.Zero;
				w.Box("Expression").Text = "(a+)+b";
				w.Pump(() =>
				{
					if (DateTime.Now - last > longest)
						longest = DateTime.Now - last;
					last = DateTime.Now;
					return w.Box("Results").Text.Contains("0 match(es)");
				});
				TimeSpan took = DateTime.Now - start;
				// The longest gap between polls must be under half of the whole wait, so the
				// window kept handling messages while the match ran.
				Assert.True(longest.Ticks < took.Ticks / 2, "the window stopped for " + longest);
			}
		}

		/// <summary>
		/// Each step visits one capture of one group and skips groups without captures. (x)?(a) on
		/// "aa" gives match 0 group 0, match 0 group 2, match 1 group 0 and match 1 group 2. Four
		/// steps therefore reach the end, and one step back lands on match 1, group 0.
		/// </summary>
		[Theory]
		[InlineData("a|(b)", "a", 2, "Match 0, group 0, capture 0")]
		[InlineData("(x)?(a)", "aa", 4, "Match 1, group 0, capture 0")]
		[InlineData(@"(\d+)-(\w+)", "12-ab 7-c", 6, "Match 1, group 1, capture 0")]
		public void SteppingSkipsGroupsWithoutCapturesAndStopsAtTheEnds(string expression, string source,
			int nextCount, string afterPrevious)
		{
			using (WindowDriver w = new WindowDriver())
			{
				w.Match(expression, source, "match(es)");
				MenuItem next = w.Menu("Edit", "Next Capture");
				MenuItem previous = w.Menu("Edit", "Previous Capture");
				for (int index = 0; index < nextCount; index++)
					next.PerformClick();
				string last = w.Status;
				next.PerformClick();
				// Next at the last capture leaves the status unchanged.
				Assert.Equal(last, w.Status);
				previous.PerformClick();
				Assert.StartsWith(afterPrevious, w.Status);
				// The source selection must be the text quoted in the status.
				Assert.Equal(w.Box("Source").SelectedText, w.Status.Substring(w.Status.IndexOf('"')).Trim('"'));
				for (int index = 0; index < 10; index++)
					previous.PerformClick();
				Assert.StartsWith("Match 0, group 0, capture 0", w.Status);
			}
		}

		[Fact]
		public void UndoAndRedoTheExpression()
		{
			using (WindowDriver w = new WindowDriver())
			{
				RichTextBox expression = w.Box("Expression");
				MenuItem undo = w.Menu("Edit", "Undo");
				MenuItem redo = w.Menu("Edit", "Redo");
				Assert.False(undo.Enabled);
				w.Match("a", "ab", "1 match(es)");
				w.Match("ab", "ab", "\"ab\"");
				undo.PerformClick();
				Assert.Equal("a", expression.Text);
				w.Pump(() => w.Box("Results").Text.Contains("\"a\""));
				Assert.True(redo.Enabled);
				redo.PerformClick();
				Assert.Equal("ab", expression.Text);
				Assert.False(redo.Enabled);
				undo.PerformClick();
				undo.PerformClick();
				Assert.Equal("", expression.Text);
				Assert.False(undo.Enabled);
				// A new edit after undoing drops the redo history.
				expression.Text = "b";
				Assert.False(redo.Enabled);
			}
		}

		[Fact]
		public void CodeMenuCopiesSnippetsWithTheOptions()
		{
			using (WindowDriver w = new WindowDriver())
			{
				w.Find<CheckBox>(c => c.Text == "Ignore Case").Checked = true;
				w.Match("a\"b", "x", "0 match(es)");

				w.Menu("Code", "C#", "Replace").PerformClick();
				// C# doubles the quote inside a verbatim string, and Visual Basic doubles it
				// inside an ordinary one.
				Assert.Contains("new Regex(@\"a\"\"b\", RegexOptions.IgnoreCase);", Clipboard.GetText());

				w.Menu("Code", "Visual Basic", "Replace").PerformClick();
				string vb = Clipboard.GetText();
				Assert.Contains("New Regex(\"a\"\"b\", RegexOptions.IgnoreCase)", vb);
				Assert.Contains("Dim input = \"<input text>\"", vb);
				Assert.Contains("Dim output = regex.Replace(input, replacement)", vb);

				w.Menu("Code", "Visual Basic", "Is Match").PerformClick();
				Assert.Contains("' input is valid", Clipboard.GetText());
				// The Visual Basic snippet uses ' comments and carries no C# // comment.
				Assert.DoesNotContain("//", Clipboard.GetText());
			}
		}
	}
}
