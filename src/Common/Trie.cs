using System;
using System.Collections.Generic;

namespace Ixronex.Common
{
	/// <summary>
	/// A trie of characters that indexes items by key, an item's key being its ToString().
	/// </summary>
	internal class Trie<T>
	{
		private bool _caseSensitive;
		private bool _uniqueKeys;
		private bool _sorted;
		private Node _root;

		/// <param name="caseSensitive">When false, keys that differ only in case are one key.</param>
		/// <param name="uniqueKeys">When true, adding an item under a key already held throws.</param>
		/// <param name="sorted">When true, GetAllItems lists in character order; when false, in
		/// the order each character was first added at its place.</param>
		public Trie(bool caseSensitive, bool uniqueKeys, bool sorted)
		{
			_caseSensitive = caseSensitive;
			_uniqueKeys = uniqueKeys;
			_sorted = sorted;
			_root = new Node();
		}

		public bool ContainsKey(string key)
		{
			Node node = FindNode(key, false);
			return node != null && node.Items.Count > 0;
		}

		public void AddItem(T item)
		{
			Node node = FindNode(item.ToString(), true);
			if (_uniqueKeys && node.Items.Count > 0)
			{
				throw new ArgumentException("An item with this key already exists.", "item");
			}
			node.Items.Add(item);
		}

		public void RemoveItem(T item)
		{
			Node node = FindNode(item.ToString(), false);
			if (node != null)
			{
				node.Items.Remove(item);
			}
		}

		public List<T> GetAllItems()
		{
			List<T> items = new List<T>();
			CollectItems(_root, items);
			return items;
		}

		private void CollectItems(Node node, List<T> items)
		{
			items.AddRange(node.Items);
			foreach (Node child in node.Children)
			{
				CollectItems(child, items);
			}
		}

		private Node FindNode(string key, bool create)
		{
			Node node = _root;
			foreach (char keyChar in key)
			{
				char c = _caseSensitive ? keyChar : char.ToLowerInvariant(keyChar);
				int index = 0;
				while (index < node.Children.Count && node.Children[index].Char != c &&
					!(_sorted && node.Children[index].Char > c))
				{
					index++;
				}

				if (index == node.Children.Count || node.Children[index].Char != c)
				{
					if (!create)
					{
						return null;
					}
					Node child = new Node();
					child.Char = c;
					node.Children.Insert(index, child);
				}
				node = node.Children[index];
			}
			return node;
		}

		private class Node
		{
			public char Char;
			public List<Node> Children = new List<Node>();
			public List<T> Items = new List<T>();
		}
	}
}
