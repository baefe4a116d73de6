/*
 * Deduplicates strings stored as UTF-8 items in a Heap by keeping an in-memory map from each
 * string to one id that holds it. The constructor builds the map by loading every stored item, so
 * StoreString can return an existing id instead of writing a copy.
 */
using System;
using System.Collections;

namespace Ixronex.Common
{
	public class StringHeap
	{
		//member

		private Heap _heap;
		private IDictionary _cache;


		//construction

		private StringHeap(Heap heap)
		{
			_heap = heap;
			_cache = new Hashtable();
			Guid[] ids = heap.GetAllItemIds();
			foreach (Guid id in ids)
			{
				string s = heap.LoadStringUtf8(id);
				// When several items hold the same string, the first id returned by GetAllItemIds
				// wins.
				if (!_cache.Contains(s))
					_cache.Add(s, id);
			}
		}

		//dynamic info

		public Guid Id
		{
			get { return _heap.Id; }
		}


		//operations

		public bool ContainsString(Guid id)
		{
			return _heap.ContainsItem(id);
		}


		public string LoadString(Guid id)
		{
			return _heap.LoadStringUtf8(id);
		}


		public Guid StoreString(string s)
		{
			if (_cache.Contains(s))
				return (Guid)_cache[s];
			Guid id = _heap.StoreStringUtf8(s);
			_cache.Add(s, id);
			return id;
		}


		/// <summary>
		/// Overwrites the item under id, unless s is already mapped to this id. The old string's
		/// map entry is dropped only if it pointed to this id, and s is added only if no other id
		/// already holds it.
		/// </summary>
		public void StoreString(Guid id, string s)
		{
			if (_cache.Contains(s))
			{
				Guid cachedId = (Guid)_cache[s];
				if (id == cachedId)
					return;
			}
			// The string that id held until now must no longer be found under it.
			if (_heap.ContainsItem(id))
			{
				string old = _heap.LoadStringUtf8(id);
				if (id.Equals(_cache[old]))
					_cache.Remove(old);
			}
			_heap.StoreStringUtf8(id, s);
			if (!_cache.Contains(s))
				_cache.Add(s, id);
		}


		//factory

		public static StringHeap CreateNew(Book book, Guid rootPage)
		{
			Heap heap = Heap.CreateNew(book, rootPage);
			return new StringHeap(heap);
		}

		public static StringHeap CreateNew(Book book)
		{
			return StringHeap.CreateNew(book, Guid.NewGuid());
		}

		public static StringHeap LoadExisting(Book book, Guid rootPage)
		{
			Heap heap = Heap.LoadExisting(book, rootPage);
			return new StringHeap(heap);
		}
	}
}
