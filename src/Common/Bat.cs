/*
 * Maps page ids to integer offsets. The pairs are stored as records in a chain of table pages
 * linked by RightPage, starting at the book's fixed BatPage, and a BatCache sits in front of them.
 * PutOffset writes to the cache first and then inserts or updates a record. GetOffset reads only
 * the cache, and Populate walks the whole chain to fill the cache from stored records. Each lookup
 * reopens the root table page through TablePage.LoadExisting.
 */
using System;
using System.Collections;

namespace Ixronex.Common
{
	public class Bat
	{
		private Book _book;
		private RecordSchema _schema;
		private Guid _rootPage;
		/// <summary>
		/// GetOffset answers from this cache alone, so records already stored in the book are found
		/// only after Populate has loaded them.
		/// </summary>
		private BatCache _batCache;

		private Bat(Book book, Guid rootPage)
		{
			_book = book;
			_schema = Book.BatSchema;
			_rootPage = rootPage;
			_batCache = new BatCache();
		}

		//dynamic info

		public Guid Id
		{
			get { return this.RootTablePage.Page; }
		}


		//operations

		// force load all
		public void Populate()
		{
			LoadAllRecords();
		}

		//CRUD

		public int GetOffset(Guid page)
		{
			// The cache reports an unknown page as -1.
			int offset = _batCache.GetOffset(page);
			if (offset == -1)
				throw new ArgumentOutOfRangeException("page");
			return offset;
		}


		public void PutOffset(Guid page, int offset)
		{
			int existingOffset = _batCache.GetOffset(page);
			// Storing the same offset again does nothing. A previous value of -1 means the page is
			// new, so a record is appended rather than modified.
			if (existingOffset == offset)
				return;
			_batCache.PutOffset(page, offset);
			Record batRecord = new Record(Book.BatSchema);
			batRecord["Page"] = page;
			batRecord["Offset"] = offset;
			batRecord["InUse"] = true;
			if (existingOffset == -1)
				this.InsertRecord(batRecord);
			else
				this.UpdateRecord(batRecord);
		}


		private Record[] LoadAllRecords()
		{
			ArrayList list = new ArrayList();
			LoadAllRecords(this.RootTablePage, list);
			Record[] records = new Record[list.Count];
			list.CopyTo(records);
			return records;
		}


		private void LoadAllRecords(TablePage page, ArrayList list)
		{
			for (int index = 0; index < page.RecordCount; index++)
			{
				Record record = page.LoadRecord(index);
				// UpdateCache keeps any entry already present, so an offset set by PutOffset is
				// not replaced by the stored one.
				this.UpdateCache((Guid)record["Page"], (int)record["Offset"]);
				list.Add(record);
			}
			if (page.RightPage != Guid.Empty)
				this.LoadAllRecords(TablePage.LoadExisting(_book, _schema, page.RightPage), list);
		}


		private TablePage InsertRecord(Record record)
		{
			this.UpdateCache((Guid)record["Page"], (int)record["Offset"]);
			TablePage tablePage = this.FindLastPage();
			int index = tablePage.RecordCount;
			tablePage.InsertRecordAt(record, index);
			// When the page is one short of capacity, a fresh page is created and linked as
			// RightPage, so the next insert lands there through FindLastPage. With a capacity of
			// 10, the ninth record triggers the link.
			if (tablePage.RecordCount == tablePage.RecordCapacity - 1)
			{
				TablePage newTablePage = TablePage.CreateNew(_book, _schema);
				tablePage.RightPage = newTablePage.Page;
			}
			return tablePage;
		}


		private void UpdateRecord(Record record)
		{
			object key = _schema.GetKey(record);
			TablePage tablePage = this.FindPage(key);
			int index = this.FindIndex(tablePage, key);
			if (index == -1)
				throw new ArgumentOutOfRangeException("record");
			tablePage.ModifyRecord(index, record);
		}


		private TablePage RootTablePage
		{
			get { return TablePage.LoadExisting(_book, _schema, _rootPage); }
		}


		private TablePage FindPage(object key)
		{
			return this.FindPage(this.RootTablePage, key);
		}

		/// <summary>
		/// Walks the chain page by page and stops at the first page holding the key, otherwise at
		/// an empty page or the last page of the chain.
		/// </summary>
		private TablePage FindPage(TablePage page, object key)
		{
			if (page.RecordCount == 0) return page;
			int index = this.FindIndex(page, key);
			if (index != -1) return page;
			if (page.RightPage == Guid.Empty) return page;
			return this.FindPage(TablePage.LoadExisting(_book, _schema, page.RightPage), key);
		}


		private TablePage FindLastPage()
		{
			TablePage page = this.RootTablePage;
			while (page.RightPage != Guid.Empty)
				page = TablePage.LoadExisting(_book, _schema, page.RightPage);
			return page;
		}


		/// <summary>
		/// A linear scan comparing keys through the schema; -1 means no record on a non-empty page
		/// matches.
		/// </summary>
		private int FindIndex(TablePage page, object key)
		{
			if (page.RecordCount == 0) return 0;
			for (int index = 0; index < page.RecordCount; index++)
			{
				Record record = page.LoadRecord(index);
				int compareResult = _schema.CompareKeys(key, _schema.GetKey(record));
				if (compareResult == 0) return index;
			}
			return -1;
		}


		private void UpdateCache(Guid page, int offset)
		{
			int cachedOffset = _batCache.GetOffset(page);
			if (cachedOffset == -1)
				_batCache.PutOffset(page, offset);
		}


		//factory

		public static Bat CreateNew(Book book)
		{
			// LoadExisting later reopens this same fixed page.
			TablePage tablePage = TablePage.CreateNew(book, Book.BatSchema, Book.BatPage);
			return new Bat(book, tablePage.Page);
		}

		public static Bat LoadExisting(Book book)
		{
			Bat bat = new Bat(book, Book.BatPage);
			return bat;
		}
	}
}
