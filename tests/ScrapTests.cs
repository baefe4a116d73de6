/*
 * Tests the scrap list beside the expression. The tests cover inserting a scrap by double click,
 * and adding, renaming, revaluing and deleting user scraps through the Scraps menu and the list's
 * context menu. They also cover saving user scraps and refusing bad names. The helpers find the
 * ScrapTrie control and its ListBox, select a scrap by name, and answer the naming dialog by
 * typing into its text box and pressing OK.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Ixronex.Common;
using Ixronex.RegExHelper;
using Xunit;

namespace RegexHelper.Tests
{
	public class ScrapTests
	{
		private static ScrapTrie Scraps(WindowDriver w)
		{
			return w.Find<ScrapTrie>(s => true);
		}

		private static void Select(WindowDriver w, string name)
		{
			ListBox list = w.Find<ListBox>(l => l.Parent is ScrapTrie);
			list.SelectedItem = Scraps(w).Trie.GetAllItems().Find(s => s.Name == name);
			Assert.Equal(name, Scraps(w).SelectedItem.Name);
		}

		private static Action<Form> Name(string name)
		{
			return dialog =>
			{
				WindowDriver.Find<TextBox>(dialog, t => true).Text = name;
				WindowDriver.Click(dialog, "OK");
			};
		}

		[Fact]
		public void ADoubleClickedScrapReplacesTheExpressionsSelection()
		{
			using (WindowDriver w = new WindowDriver())
			{
				w.Match("a-b", "a-12", "0 match(es)");
				RichTextBox expression = w.Box("Expression");
				expression.Select(2, 1);
				Select(w, "~ Digits");
				ListBox list = w.Find<ListBox>(l => l.Parent is ScrapTrie);
				// OnDoubleClick is protected, so reflection raises the list's double click. The
				// selected "b" of the expression is replaced by the scrap's \d+.
				typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(list, new object[] { EventArgs.Empty });
				Assert.Equal(@"a-\d+", expression.Text);
				w.Pump(() => w.Box("Results").Text.Contains("\"a-12\""));
			}
		}

		[Fact]
		public void UserScrapsAreAddedRenamedRevaluedDeletedAndSavedWithoutTheStockOnes()
		{
			string dataHome = WindowDriver.TemporaryFolder();
			using (WindowDriver w = new WindowDriver(dataHome))
			{
				MenuItem add = w.Menu("Scraps", "Add Scrap...");
				w.Match(@"\d+", "1", "1 match(es)");
				WindowDriver.Answer(add.PerformClick, Name("Mine"));
				w.Box("Expression").Select(0, 2);
				// With the first two characters selected, the new scrap's value is only the
				// selection, \d.
				WindowDriver.Answer(add.PerformClick, Name("Other"));
				Assert.Equal(@"\d", Scraps(w).Trie.GetAllItems().Find(s => s.Name == "Other").Value);
				Assert.Equal("Mine", Find(w, "Mine").Name);

				MenuItem[] menu = new MenuItem[3];
				// The test uses the three context menu items in this order: rename, take the value
				// from the current expression, and delete after a Yes.
				Scraps(w).ItemContextMenu.MenuItems.CopyTo(menu, 0);
				Select(w, "Mine");
				WindowDriver.Answer(menu[0].PerformClick, Name("Renamed"));
				w.Box("Expression").Text = "[a-z]+";
				Select(w, "Other");
				WindowDriver.Answer(menu[1].PerformClick, dialog => WindowDriver.Click(dialog, "OK"));
				Select(w, "Renamed");
				WindowDriver.Answer(menu[2].PerformClick, box => WindowDriver.Click(box, "Yes"));
				Assert.Null(Find(w, "Renamed"));
				Assert.Null(Find(w, "Mine"));
				Assert.Equal("[a-z]+", Find(w, "Other").Value);
			}

			// Leaving the using block closes the window, after which the user scraps file must
			// hold Other but none of the stock scraps.
			string saved = File.ReadAllText(Settings.UserScrapsFile);
			Assert.Contains("Other", saved);
			Assert.DoesNotContain("Digits", saved);
			// Loading the file beside the stock resource restores Other as the one user scrap,
			// with the stock scraps still present.
			ScrapTrie again = new ScrapTrie(Settings.StockScrapsResourceName, Settings.UserScrapsFile, new RichTextBox());
			Scrap other = again.Trie.GetAllItems().Find(s => s.Name == "Other");
			Assert.True(other.IsUserScrap);
			Assert.Equal("[a-z]+", other.Value);
			Assert.True(again.ContainsScrap("~ Digits"));
			Assert.Single(again.Trie.GetAllItems().FindAll(s => s.IsUserScrap));
		}

		[Fact]
		public void EmptyAndTakenNamesAreRefusedWithAnError()
		{
			using (WindowDriver w = new WindowDriver())
			{
				MenuItem add = w.Menu("Scraps", "Add Scrap...");
				int count = Scraps(w).Trie.GetAllItems().Count;
				Action<Form> error = box =>
				{
					Assert.Equal(Settings.ApplicationName + " Error", box.Text);
					WindowDriver.Click(box, "OK");
				};
				WindowDriver.Answer(add.PerformClick, Name("  "), error);
				// "~ digits" differs from the stock "~ Digits" only in case and is still refused
				// as taken, just as a name of only spaces is refused.
				WindowDriver.Answer(add.PerformClick, Name("~ digits"), error);
				Assert.Equal(count, Scraps(w).Trie.GetAllItems().Count);
			}
		}

		private static Scrap Find(WindowDriver w, string name)
		{
			foreach (object item in w.Find<ListBox>(l => l.Parent is ScrapTrie).Items)
				if (((Scrap)item).Name == name)
					return (Scrap)item;
			return null;
		}
	}
}
