using System;

namespace Ixronex.Common
{
	/* 
	 * HeapRootPage contains references to the hat and hit, as well as the most recently used heap page.
	 * The HeapPage header contains a reference to the next page.
	 */
	internal class HeapRootPage
	{

		/// <summary>
		/// Layout: a 4-byte signature, then 16-byte guids for the page at 4, the hat at 20, the hit
		/// at 36 and the MRU page at 52, then a 4-byte checksum at 68.
		/// </summary>
		private const int SignatureOffset = 0;
		private const int PageOffset = 4;
		private const int HatOffset = 20;
		private const int HitOffset = 36;
		private const int MruPageOffset = 52;
		private const int ChecksumOffset = 68;

		private static readonly byte[] CorrectSignature = { 0x48, 0x52, 0x34, 0x33 }; //HR43

		private Book _book;
		private Guid _page;

		//construction

		private HeapRootPage(Book book, Guid page)
		{
			_book = book;
			_page = page;
		}


		internal static HeapRootPage LoadExisting(Book book, Guid page)
		{
			return new HeapRootPage(book, page);
		}


		internal static HeapRootPage CreateNew(Book book)
		{
			return HeapRootPage.CreateNew(book, Guid.NewGuid());
		}


		internal static HeapRootPage CreateNew(Book book, Guid page)
		{
			book.CreatePage(page);
			HeapRootPage hp = new HeapRootPage(book, page);
			hp.Signature = CorrectSignature;
			hp.SpecialPage = page;
			// These ids stay Guid.Empty until Heap.CreateNew fills them in.
			hp.Hat = Guid.Empty;
			hp.Hit = Guid.Empty;
			hp.MruPage = Guid.Empty;
			hp.Checksum = hp.ComputeChecksum();
			return hp;
		}


		private byte[] Signature
		{
			get
			{
				return _book.Read(this.Page, SignatureOffset, 4);
			}
			set
			{
				_book.Write(this.Page, SignatureOffset, value);
			}
		}


		private Guid SpecialPage
		{
			get
			{
				return _book.ReadGuid(this.Page, PageOffset);
			}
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

		internal Guid Hat
		{
			get
			{
				return _book.ReadGuid(this.Page, HatOffset);
			}
			set
			{
				_book.WriteGuid(this.Page, HatOffset, value);
			}
		}

		internal Guid Hit
		{
			get
			{
				return _book.ReadGuid(this.Page, HitOffset);
			}
			set
			{
				_book.WriteGuid(this.Page, HitOffset, value);
			}
		}

		internal Guid MruPage
		{
			get
			{
				return _book.ReadGuid(this.Page, MruPageOffset);
			}
			set
			{
				_book.WriteGuid(this.Page, MruPageOffset, value);
			}
		}

		internal int Checksum
		{
			get
			{
				return _book.ReadInt32(this.Page, ChecksumOffset);
			}
			set
			{
				_book.WriteInt32(this.Page, ChecksumOffset, value);
			}
		}

		/// <summary>
		/// Sums every byte of the page except the 4 at ChecksumOffset. At most 4092 bytes of 255
		/// each, so the int sum cannot overflow.
		/// </summary>
		private int ComputeChecksum()
		{
			int checksum = 0;

			byte[] header = _book.Read(this.Page, SignatureOffset, ChecksumOffset);
			for (int index = 0; index < header.Length; index++)
				checksum += header[index];

			byte[] data = _book.Read(this.Page, ChecksumOffset + 4, Book.PageSize - (ChecksumOffset + 4));
			for (int index = 0; index < data.Length; index++)
				checksum += data[index];

			return checksum;
		}
	}
}
