using System;
using System.Collections.Generic;
using System.Text;

namespace Ixronex.Common
{
	/// <summary>
	/// A value stack which supports undo and redo operations. The first
	/// item to be pushed becomes the initial item on the stack. The
	/// initial item is always the last item that can be undone. Any
	/// other item can be undone.
	/// </summary>
	internal class UndoRedoStack<T>
	{
		/// <summary>
		/// Index 0 holds the initial item, followed by the pushed items. Entries above _current are
		/// the redo history.
		/// </summary>
		private List<T> _list;
		/// <summary>
		/// Index of the active item, always between 0 and _list.Count - 1.
		/// </summary>
		private int _current;

		/// <summary>
		/// Create a new UndoRedoStack with a default item as the initial element.
		/// The default item is specific to what 'default' means for the
		/// value type T.
		/// </summary>
		public UndoRedoStack()
			: this(default(T))
		{
		}

		/// <summary>
		/// Create a new UndoRedoStack with a specified initial element.
		/// </summary>
		/// <param name="initialItem">The initial element for this instance.</param>
		public UndoRedoStack(T initialItem)
		{
			// With the parameterless constructor and a reference type T, the initial item is null.
			_list = new List<T>();

			_list.Add(initialItem);
			_current = 0;
		}

		/// <summary>
		/// The number of items that can either be undone or redone.
		/// The initial item is not included in this count.
		/// </summary>
		public int Length
		{
			// Example: after two pushes Length is 2, whichever item is active.
			get { return _list.Count - 1; }
		}

		/// <summary>
		/// Gets the current active item on the stack.
		/// </summary>
		public T CurrentItem
		{
			get { return _list[_current]; }
		}

		/// <summary>
		/// Indicates whether the stack is able to Undo. This never
		/// returns true if the initial element is on top of the stack.
		/// </summary>
		public bool CanUndo
		{
			// False at index 0, so undo always stops at the initial item.
			get { return (_current - 1 >= 0); }
		}

		/// <summary>
		/// Indicates whether the stack is able to Redo. This never
		/// returns true if there are no items previously pushed after
		/// undo has been called.
		/// </summary>
		public bool CanRedo
		{
			get { return (_current + 1 < _list.Count); }
		}

		/// <summary>
		/// The Undo method decrements the active item on the stack.
		/// </summary>
		/// <returns>The new active item on the stack.</returns>
		public T Undo()
		{
			if (!CanUndo)
			{
				throw new InvalidOperationException("No undo items are available.");
			}

			_current--;

			T item = _list[_current];
			return item;
		}

		/// <summary>
		/// The Redo method increments the active item on the stack.
		/// </summary>
		/// <returns>The new active item on the stack.</returns>
		public T Redo()
		{
			if (!CanRedo)
			{
				throw new InvalidOperationException("No redo items are available.");
			}

			_current++;

			T item = _list[_current];
			return item;
		}

		/// <summary>
		/// Add a new item on the stack. This always becomes the active
		/// item on the stack. If the stack has previously undone some
		/// of its contents, then some forms of undo information are
		/// discarded when an item is pushed. This is because you can
		/// only work on the current item, or one of the previous items.
		/// You cannot work on items past the current item. So they are
		/// removed. Any item may be removed from the stack by this
		/// operation except for the initial item.
		/// </summary>
		/// <param name="item">The item to be added to the stack.</param>
		public void Push(T item)
		{
			if (CanRedo)
			{
				// Drops the redo history. With A, B, C and B active, pushing D leaves A, B, D with
				// D active.
				_list.RemoveRange(_current + 1, _list.Count - (_current + 1));
			}

			_list.Add(item);
			_current++;
		}

		/// <summary>
		/// Returns a String which represents the current object.
		/// </summary>
		/// <returns>A String which represents the current object.</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();

			// One line per item, with an arrow on the active one. A null item prints as an empty
			// line.
			for (int i = 0; i < _list.Count; i++)
			{
				T item = _list[i];

				if (i == _current)
				{
					builder.Append("--> ");
				}
				else
				{
					builder.Append("    ");
				}

				builder.Append(item);
				builder.Append("\n");
			}

			return builder.ToString();
		}
	}
}
