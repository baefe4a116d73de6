using System;
using System.Windows.Forms;

namespace Ixronex.Common
{
	/// <summary>
	/// Lists a trie's items. A double-click or Enter on an item raises ItemSelected with it; a
	/// right-click selects the item under the mouse and shows ItemContextMenu.
	/// </summary>
	internal class TrieControl<T> : UserControl
	{
		private Trie<T> _trie;
		private ListBox _listBox;
		private ContextMenu _itemContextMenu;

		public event SelectEventHandler ItemSelected;

		public TrieControl(Trie<T> trie)
		{
			_trie = trie;

			_listBox = new ListBox();
			_listBox.Dock = DockStyle.Fill;
			_listBox.IntegralHeight = false;
			_listBox.DoubleClick += ListBox_DoubleClick;
			_listBox.KeyDown += ListBox_KeyDown;
			_listBox.MouseDown += ListBox_MouseDown;
			Controls.Add(_listBox);
		}

		public Trie<T> Trie
		{
			get { return _trie; }
		}

		public T SelectedItem
		{
			get
			{
				if (_listBox.SelectedItem == null)
				{
					return default(T);
				}
				return (T)_listBox.SelectedItem;
			}
		}

		public ContextMenu ItemContextMenu
		{
			get { return _itemContextMenu; }
			set { _itemContextMenu = value; }
		}

		/// <summary>
		/// Lists the items again after a change, keeping the selection where the item remains.
		/// </summary>
		public override void Refresh()
		{
			object selected = _listBox.SelectedItem;
			_listBox.BeginUpdate();
			_listBox.Items.Clear();
			foreach (T item in _trie.GetAllItems())
			{
				_listBox.Items.Add(item);
			}
			if (selected != null)
			{
				_listBox.SelectedItem = selected;
			}
			_listBox.EndUpdate();
			base.Refresh();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Refresh();
		}

		private void RaiseItemSelected()
		{
			if (_listBox.SelectedItem != null && ItemSelected != null)
			{
				ItemSelected(this, new SelectEventArgs(_listBox.SelectedItem));
			}
		}

		private void ListBox_DoubleClick(object sender, EventArgs e)
		{
			RaiseItemSelected();
		}

		private void ListBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				RaiseItemSelected();
				e.Handled = true;
			}
		}

		private void ListBox_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right || _itemContextMenu == null)
			{
				return;
			}
			int index = _listBox.IndexFromPoint(e.Location);
			if (index == ListBox.NoMatches)
			{
				return;
			}
			_listBox.SelectedIndex = index;
			_itemContextMenu.Show(_listBox, e.Location);
		}
	}

	/// <summary>
	/// Carries the item that a TrieControl's user chose.
	/// </summary>
	internal class SelectEventArgs : EventArgs
	{
		private object _item;

		public SelectEventArgs(object item)
		{
			_item = item;
		}

		public object Item
		{
			get { return _item; }
		}
	}
}
