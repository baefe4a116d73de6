/*
 * Checks three pieces of the shared library: a FancyDisplay with no actions set up, the two grid
 * layout helpers, and the Trie. The layout test places labels in panels of fixed size and checks
 * their bounds before and after a resize. The Trie tests pin down the three constructor flags as
 * used here: the first, when false, folds case; the second, when true, refuses a second item under
 * one key; the third, when true, lists items in key order.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Ixronex.Common;
using Xunit;

namespace RegexHelper.Tests
{
	public class LayoutAndTrieTests
	{
		private class Item
		{
			public string Key;
			public Item(string key) { Key = key; }
			/// <summary>
			/// string.Join in the ordering test writes each item through this.
			/// </summary>
			public override string ToString() { return Key; }
		}

		[Fact]
		public void AFancyDisplayWithNoActionsYetTicksWithoutError()
		{
			using (Form form = new Form())
			{
				form.Controls.Add(new FancyDisplay());
				form.Show();
				// Pumps messages for half a second so that the display's timer can tick; the test
				// passes if nothing throws.
				DateTime end = DateTime.Now.AddMilliseconds(500);
				while (DateTime.Now < end)
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
			}
		}

		[Fact]
		public void GridPlacesControlsRowByRowAndAgainOnResize()
		{
			Panel panel = new Panel();
			panel.Size = new Size(200, 120);
			ControlFactory f = new ControlFactory(panel);
			for (int index = 0; index < 12; index++)
				f.CreateLabel(index.ToString());
			// Six rows of two columns in 200 by 120 give cells 100 wide and 20 high, filled row by
			// row. Control 3 is in row 1, column 1, at x 100 to 200 and y 20 to 40. Control 11 is
			// in row 5, from y 100.
			new GridControlLayerOuter(panel, 6, 2);

			Rectangle cell = panel.Controls[3].Bounds;
			Assert.True(cell.Left >= 100 && cell.Right <= 200 && cell.Top >= 20 && cell.Bottom <= 40);
			Assert.True(panel.Controls[11].Bounds.Bottom <= 120 && panel.Controls[11].Bounds.Top >= 100);

			// The resize must rerun the layout: cells become 200 by 40, so control 3 moves to x
			// 200 and y 40 to 80.
			panel.Size = new Size(400, 240);
			cell = panel.Controls[3].Bounds;
			Assert.True(cell.Left >= 200 && cell.Right <= 400 && cell.Top >= 40 && cell.Bottom <= 80 && cell.Width > 150);

			Panel variable = new Panel();
			variable.Size = new Size(100, 400);
			new ControlFactory(variable).CreateLabel("text");
			new ControlFactory(variable).CreateLabel("buttons");
			// Row fractions 0.875 and 0.125 of 400 give rows 350 and 50 high, and the single
			// column takes the whole width.
			new VariableGridControlLayerOuter(variable, new double[] { 0.875, 0.125 }, new double[] { 1.0 });
			Assert.True(variable.Controls[0].Bounds.Bottom <= 350 && variable.Controls[0].Height > 300);
			Assert.True(variable.Controls[1].Bounds.Top >= 350 && variable.Controls[1].Width > 90);
		}

		[Fact]
		public void TrieKeysFollowTheCaseFlag()
		{
			Trie<Item> folded = new Trie<Item>(false, true, true);
			folded.AddItem(new Item("Digits"));
			Assert.True(folded.ContainsKey("dIGITS"));
			Assert.False(folded.ContainsKey("Digit"));
			Assert.False(folded.ContainsKey("Digits2"));

			Trie<Item> exact = new Trie<Item>(true, true, true);
			exact.AddItem(new Item("Digits"));
			Assert.True(exact.ContainsKey("Digits"));
			Assert.False(exact.ContainsKey("digits"));
		}

		[Fact]
		public void TrieUniqueKeysRefuseASecondItemUnderOneKey()
		{
			Trie<Item> unique = new Trie<Item>(false, true, true);
			Item first = new Item("word");
			unique.AddItem(first);
			Assert.Throws<ArgumentException>(() => unique.AddItem(new Item("WORD")));

			Trie<Item> shared = new Trie<Item>(false, false, true);
			shared.AddItem(new Item("word"));
			shared.AddItem(new Item("word"));
			Assert.Equal(2, shared.GetAllItems().Count);

			unique.RemoveItem(first);
			Assert.False(unique.ContainsKey("word"));
			Assert.Empty(unique.GetAllItems());
			unique.AddItem(new Item("Word"));
			Assert.True(unique.ContainsKey("word"));
		}

		[Fact]
		public void TrieListsInKeyOrderOrInOrderAdded()
		{
			string[] keys = { "b", "~ c", "ab", "a", "B2", "abc" };
			Trie<Item> sorted = new Trie<Item>(false, true, true);
			Trie<Item> unsorted = new Trie<Item>(false, true, false);
			foreach (string key in keys)
			{
				sorted.AddItem(new Item(key));
				unsorted.AddItem(new Item(key));
			}
			// Key order ignores case and puts '~' after the letters, so B2 follows b.
			Assert.Equal("a ab abc b B2 ~ c", string.Join(" ", sorted.GetAllItems()));
			// Unsorted, each node keeps its children in the order their first key arrived: b, then
			// ~, then a. The walk therefore gives b and B2 under b, then ~ c, then a, ab and abc.
			Assert.Equal("b B2 ~ c a ab abc", string.Join(" ", unsorted.GetAllItems()));
		}
	}
}
