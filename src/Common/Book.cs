using System;
using System.IO;

namespace Ixronex.Common
{
	/// <summary>
	/// A file of 4096-byte pages, each named by a Guid. The Bat maps every page to its file offset;
	/// the Bat's own root page always sits at offset 0, so it is found without the Bat.
	/// </summary>
	public class Book
	{
		internal const int PageSize = 4096;

		private static readonly Guid _batPage = new Guid("b4700000-0000-0000-0000-000000000043");
		private static RecordSchema _batSchema;

		private FileStream _stream;
		private Bat _bat;

		static Book()
		{
			_batSchema = new RecordSchema();
			_batSchema.FieldDefinitions.Add(new GuidFieldDefinition("Page"));
			_batSchema.FieldDefinitions.Add(new Int32FieldDefinition("Offset"));
			_batSchema.FieldDefinitions.Add(new BooleanFieldDefinition("InUse"));
		}


		//construction

		private Book(FileStream stream)
		{
			_stream = stream;
		}

		public static RecordSchema BatSchema
		{
			get { return _batSchema; }
		}

		public static Guid BatPage
		{
			get { return _batPage; }
		}


		//operations

		/// <summary>
		/// Appends a zeroed page to the file and records its offset in the Bat.
		/// </summary>
		internal void CreatePage(Guid page)
		{
			int offset = (page == BatPage) ? 0 : (int)_stream.Length;
			_stream.Seek(offset, SeekOrigin.Begin);
			_stream.Write(new byte[PageSize], 0, PageSize);
			if (page != BatPage)
				_bat.PutOffset(page, offset);
		}

		internal byte[] Read(Guid page, int offset, int length)
		{
			return this.GetPage(page).Read(offset, length);
		}

		internal void Write(Guid page, int offset, byte[] data)
		{
			this.GetPage(page).Write(offset, data);
		}

		internal Guid ReadGuid(Guid page, int offset)
		{
			return this.GetPage(page).ReadGuid(offset, Guid.Empty);
		}

		internal void WriteGuid(Guid page, int offset, Guid value)
		{
			this.GetPage(page).WriteGuid(offset, value);
		}

		internal int ReadInt32(Guid page, int offset)
		{
			return this.GetPage(page).ReadInt32(offset);
		}

		internal void WriteInt32(Guid page, int offset, int value)
		{
			this.GetPage(page).WriteInt32(offset, value);
		}

		public void Close()
		{
			_stream.Close();
		}

		private Page GetPage(Guid page)
		{
			int offset = (page == BatPage) ? 0 : _bat.GetOffset(page);
			return new BookPage(_stream, page, offset);
		}


		//factory

		public static Book CreateNew(string path)
		{
			Book book = new Book(new FileStream(path, FileMode.Create, FileAccess.ReadWrite));
			book._bat = Bat.CreateNew(book);
			return book;
		}

		public static Book LoadExisting(string path)
		{
			Book book = new Book(new FileStream(path, FileMode.Open, FileAccess.ReadWrite));
			book._bat = Bat.LoadExisting(book);
			book._bat.Populate();
			return book;
		}


		// one page of the file, read and written in place
		private class BookPage : Page
		{
			private FileStream _stream;
			private int _fileOffset;

			internal BookPage(FileStream stream, Guid page, int fileOffset)
				: base(PageSize, page)
			{
				_stream = stream;
				_fileOffset = fileOffset;
			}

			internal override byte[] Read(int offset, int length)
			{
				byte[] data = new byte[length];
				_stream.Seek(_fileOffset + offset, SeekOrigin.Begin);
				int read = 0;
				while (read < length)
					read += _stream.Read(data, read, length - read);
				return data;
			}

			internal override void Write(int offset, byte[] data)
			{
				_stream.Seek(_fileOffset + offset, SeekOrigin.Begin);
				_stream.Write(data, 0, data.Length);
			}
		}
	}
}
