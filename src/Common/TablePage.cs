using System;

namespace Ixronex.Common
{
	// a page of fixed-size records of one schema, chained to the next by RightPage
	internal class TablePage
	{
		/// <summary>
		/// Layout: a 4-byte signature, the page guid at 4, the right page guid at 20, the record
		/// count at 36, and records from 40 to the end of the 4096-byte page.
		/// </summary>
		private const int SignatureOffset = 0;
		private const int PageOffset = 4;
		private const int RightPageOffset = 20;
		private const int RecordCountOffset = 36;
		private const int DataOffset = 40;

		private static readonly byte[] CorrectSignature = { 0x54, 0x50, 0x34, 0x33 }; //TP43

		private Book _book;
		private RecordSchema _schema;
		private Guid _page;

		//construction

		private TablePage(Book book, RecordSchema schema, Guid page)
		{
			_book = book;
			_schema = schema;
			_page = page;
		}


		internal static TablePage LoadExisting(Book book, RecordSchema schema, Guid page)
		{
			return new TablePage(book, schema, page);
		}


		internal static TablePage CreateNew(Book book, RecordSchema schema)
		{
			return TablePage.CreateNew(book, schema, Guid.NewGuid());
		}


		internal static TablePage CreateNew(Book book, RecordSchema schema, Guid page)
		{
			book.CreatePage(page);
			TablePage tp = new TablePage(book, schema, page);
			tp.Signature = CorrectSignature;
			tp.SpecialPage = page;
			// Guid.Empty ends the chain of pages.
			tp.RightPage = Guid.Empty;
			tp.RecordCount = 0;
			return tp;
		}


		private byte[] Signature
		{
			set
			{
				_book.Write(this.Page, SignatureOffset, value);
			}
		}


		private Guid SpecialPage
		{
			set
			{
				_book.WriteGuid(this.Page, PageOffset, value);
			}
		}


		internal Guid Page
		{
			get
			{
				return _page;
			}
		}

		internal Guid RightPage
		{
			get
			{
				return _book.ReadGuid(this.Page, RightPageOffset);
			}
			set
			{
				_book.WriteGuid(this.Page, RightPageOffset, value);
			}
		}

		internal int RecordCount
		{
			get
			{
				return _book.ReadInt32(this.Page, RecordCountOffset);
			}
			private set
			{
				_book.WriteInt32(this.Page, RecordCountOffset, value);
			}
		}

		internal int RecordCapacity
		{
			get
			{
				return (Book.PageSize - DataOffset) / _schema.RecordSize;
			}
		}


		internal Record LoadRecord(int index)
		{
			byte[] data = _book.Read(this.Page, this.RecordOffset(index), _schema.RecordSize);
			return _schema.DeserializeRecord(data);
		}

		/// <summary>
		/// The records from index on move up one place to make room.
		/// </summary>
		internal void InsertRecordAt(Record record, int index)
		{
			int count = this.RecordCount;
			if (index < count)
			{
				byte[] later = _book.Read(this.Page, this.RecordOffset(index), (count - index) * _schema.RecordSize);
				_book.Write(this.Page, this.RecordOffset(index + 1), later);
			}
			this.ModifyRecord(index, record);
			this.RecordCount = count + 1;
		}

		internal void ModifyRecord(int index, Record record)
		{
			_book.Write(this.Page, this.RecordOffset(index), _schema.SerializeRecord(record));
		}

		private int RecordOffset(int index)
		{
			return DataOffset + (index * _schema.RecordSize);
		}
	}
}
