/*
 * Tests the page file storage: strings in a heap, the heap root page, a sorted table and the
 * Book.BatPage chain. Each test stores enough data to span several pages and, where it matters,
 * checks it after closing and reopening the file. xUnit makes a new instance for each test, so
 * each test gets its own temporary file, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Ixronex.Common;
using Xunit;
using Record = Ixronex.Common.Record;

namespace RegexHelper.Tests
{
	public class StorageTests : IDisposable
	{
		private string _path = Path.GetTempFileName();

		public void Dispose()
		{
			File.Delete(_path);
		}

		[Fact]
		public void StringsRoundTripAcrossReopen()
		{
			Book book = Book.CreateNew(_path);
			StringHeap heap = StringHeap.CreateNew(book);
			List<string> strings = new List<string>();
			List<Guid> ids = new List<Guid>();
			for (int index = 0; index < 300; index++)
			{
				// Each string is its index, then 3000 plus index copies of one letter, then two
				// non-ASCII characters, as with "5: " and 3005 f's. String 0 is 12000 x's instead,
				// the longest of all.
				string s = index + ": " + new string((char)('a' + index % 26), 3000 + index) + "\u00e9\u4e2d";
				if (index == 0)
					s = new string('x', 12000);
				strings.Add(s);
				ids.Add(heap.StoreString(s));
			}
			// Storing equal text again returns the id it already has.
			Assert.Equal(ids[5], heap.StoreString(strings[5]));
			Guid heapId = heap.Id;
			book.Close();

			book = Book.LoadExisting(_path);
			heap = StringHeap.LoadExisting(book, heapId);
			for (int index = 0; index < strings.Count; index++)
				Assert.Equal(strings[index], heap.LoadString(ids[index]));
			Assert.True(heap.ContainsString(ids[0]));
			Assert.False(heap.ContainsString(Guid.NewGuid()));
			Assert.Equal(ids[7], heap.StoreString(strings[7]));

			// After the text under an id is overwritten, the old text no longer finds that id, so
			// storing it again gives a new one.
			heap.StoreString(ids[7], "other");
			Assert.Equal("other", heap.LoadString(ids[7]));
			Guid again = heap.StoreString(strings[7]);
			Assert.NotEqual(ids[7], again);
			Assert.Equal(strings[7], heap.LoadString(again));
			book.Close();
		}

		[Fact]
		public void HeapRootPageKeepsTheMruPageAndTheChecksumApart()
		{
			Book book = Book.CreateNew(_path);
			HeapRootPage root = HeapRootPage.CreateNew(book);
			Assert.Equal(Guid.Empty, root.MruPage);
			int checksum = root.Checksum;
			Guid mru = Guid.NewGuid();
			root.MruPage = mru;
			// Setting the MRU page must leave the checksum unchanged.
			Assert.Equal(checksum, root.Checksum);
			Assert.Equal(mru, root.MruPage);
			book.Close();
		}

		[Fact]
		public void SortedTableKeepsKeyOrderAcrossPages()
		{
			Book book = Book.CreateNew(_path);
			SortedTable table = SortedTable.CreateNew(book, Heap.HitSchema);
			List<Guid> keys = new List<Guid>();
			for (int index = 0; index < 450; index++)
			{
				Guid key = Guid.NewGuid();
				keys.Add(key);
				Record record = new Record(Heap.HitSchema);
				record["Id"] = key;
				record["Page"] = Guid.Empty;
				record["Offset"] = index;
				record["Size"] = 0;
				table.InsertRecord(record);
			}
			// 450 records need more than one page, so the table's first page must link a right
			// neighbour.
			Assert.NotEqual(Guid.Empty, TablePage.LoadExisting(book, Heap.HitSchema, table.Id).RightPage);

			Record[] all = table.LoadAllRecords();
			// The table must return records in Guid sort order.
			keys.Sort();
			Assert.Equal(keys.Count, all.Length);
			for (int index = 0; index < keys.Count; index++)
				Assert.Equal(keys[index], (Guid)all[index]["Id"]);

			Record changed = table.LoadRecord(keys[100]);
			changed["Size"] = 77;
			table.UpdateRecord(changed);
			Assert.Equal(77, (int)table.LoadRecord(keys[100])["Size"]);
			Assert.False(table.ContainsRecord(Guid.NewGuid()));
			// An unknown key throws rather than returning null.
			Assert.Throws<ArgumentOutOfRangeException>(() => table.LoadRecord(Guid.NewGuid()));
			book.Close();
		}

		[Fact]
		public void BatChainFindsEveryPageAfterReopen()
		{
			Book book = Book.CreateNew(_path);
			List<Guid> pages = new List<Guid>();
			for (int index = 0; index < 500; index++)
			{
				Guid page = Guid.NewGuid();
				book.CreatePage(page);
				book.WriteInt32(page, 100, index);
				pages.Add(page);
			}
			book.Close();

			book = Book.LoadExisting(_path);
			// 500 pages make the Book.BatPage table link a right page. Each page must still read
			// back its own number at offset 100.
			Assert.NotEqual(Guid.Empty, TablePage.LoadExisting(book, Book.BatSchema, Book.BatPage).RightPage);
			for (int index = 0; index < pages.Count; index++)
				Assert.Equal(index, book.ReadInt32(pages[index], 100));
			book.Close();
		}
	}
}
