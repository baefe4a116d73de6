using System;
using System.Collections;

namespace Ixronex.Common
{
	/// <summary>
	/// Records kept in key order across a chain of table pages: every key in a page is below every
	/// key in the page to its right. A full page passes its last record to the right.
	/// </summary>
	internal class SortedTable
	{
		private Book _book;
		private RecordSchema _schema;
		private Guid _id;

		//construction

		private SortedTable(Book book, RecordSchema schema, Guid id)
		{
			_book = book;
			_schema = schema;
			_id = id;
		}


		//dynamic info

		internal Guid Id
		{
			get { return _id; }
		}


		//CRUD

		internal bool ContainsRecord(object key)
		{
			return this.FindIndex(this.FindPage(key), key) != -1;
		}

		internal Record LoadRecord(object key)
		{
			TablePage page = this.FindPage(key);
			int index = this.FindIndex(page, key);
			if (index == -1)
				throw new ArgumentOutOfRangeException("key");
			return page.LoadRecord(index);
		}

		internal Record[] LoadAllRecords()
		{
			ArrayList list = new ArrayList();
			TablePage page = this.RootTablePage;
			while (true)
			{
				for (int index = 0; index < page.RecordCount; index++)
					list.Add(page.LoadRecord(index));
				if (page.RightPage == Guid.Empty)
					break;
				page = TablePage.LoadExisting(_book, _schema, page.RightPage);
			}
			Record[] records = new Record[list.Count];
			list.CopyTo(records);
			return records;
		}

		internal void InsertRecord(Record record)
		{
			object key = _schema.GetKey(record);
			TablePage page = this.FindPage(key);
			int count = page.RecordCount;
			int index = 0;
			while (index < count && _schema.CompareKeys(key, _schema.GetKey(page.LoadRecord(index))) > 0)
				index++;
			if (count < page.RecordCapacity)
			{
				page.InsertRecordAt(record, index);
				return;
			}

			// The page is full: its greatest record moves out, to the start of the right page, or
			// of a new page linked in after this one when the right page is full too.
			Record moved = record;
			if (index < count)
			{
				moved = page.LoadRecord(count - 1);
				for (int slot = count - 1; slot > index; slot--)
					page.ModifyRecord(slot, page.LoadRecord(slot - 1));
				page.ModifyRecord(index, record);
			}
			TablePage right = null;
			if (page.RightPage != Guid.Empty)
				right = TablePage.LoadExisting(_book, _schema, page.RightPage);
			if (right == null || right.RecordCount == right.RecordCapacity)
			{
				TablePage newPage = TablePage.CreateNew(_book, _schema);
				newPage.RightPage = page.RightPage;
				page.RightPage = newPage.Page;
				right = newPage;
			}
			right.InsertRecordAt(moved, 0);
		}

		internal void UpdateRecord(Record record)
		{
			object key = _schema.GetKey(record);
			TablePage page = this.FindPage(key);
			int index = this.FindIndex(page, key);
			if (index == -1)
				throw new ArgumentOutOfRangeException("record");
			page.ModifyRecord(index, record);
		}


		private TablePage RootTablePage
		{
			get { return TablePage.LoadExisting(_book, _schema, _id); }
		}

		// the first page whose greatest key is not below the key, else the last page
		private TablePage FindPage(object key)
		{
			TablePage page = this.RootTablePage;
			while (page.RightPage != Guid.Empty && (page.RecordCount == 0 ||
				_schema.CompareKeys(key, _schema.GetKey(page.LoadRecord(page.RecordCount - 1))) > 0))
			{
				page = TablePage.LoadExisting(_book, _schema, page.RightPage);
			}
			return page;
		}

		private int FindIndex(TablePage page, object key)
		{
			for (int index = 0; index < page.RecordCount; index++)
			{
				if (_schema.CompareKeys(key, _schema.GetKey(page.LoadRecord(index))) == 0)
					return index;
			}
			return -1;
		}


		//factory

		internal static SortedTable CreateNew(Book book, RecordSchema schema)
		{
			TablePage tablePage = TablePage.CreateNew(book, schema);
			return new SortedTable(book, schema, tablePage.Page);
		}

		internal static SortedTable LoadExisting(Book book, RecordSchema schema, Guid id)
		{
			return new SortedTable(book, schema, id);
		}
	}
}
