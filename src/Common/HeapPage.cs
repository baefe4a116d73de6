/*
 * Wraps one book page that holds heap item bytes. A header carries a signature, the page's own id,
 * the id of the next page in an item's chain and a checksum, and the data area after it is what
 * Heap reads and writes at offsets relative to DataOffset. Every property reads or writes the book
 * directly, so the object keeps only the book and the page id.
 */
using System;

namespace Ixronex.Common
{
	// stores part of an item
	internal class HeapPage
	{
		private const int SignatureOffset = 0;
		private const int PageOffset = 4;
		private const int NextPageOffset = 20;
		private const int ChecksumOffset = 36;
		/// <summary>
		/// Header layout: a 4-byte signature at 0, 16-byte guids at 4 and 20, and a 4-byte checksum
		/// at 36; item bytes follow from 40.
		/// </summary>
		private const int DataOffset = 40;

		private static readonly byte[] CorrectSignature = { 0x48, 0x50, 0x34, 0x33 }; //HP43

		private Book _book;
		private Guid _page;

		//construction

		private HeapPage(Book book, Guid page)
		{
			_book = book;
			_page = page;
		}


		/// <summary>
		/// Only wraps the id; the page is neither read nor checked against its signature.
		/// </summary>
		internal static HeapPage LoadExisting(Book book, Guid page)
		{
			return new HeapPage(book, page);
		}


		internal static HeapPage CreateNew(Book book)
		{
			return HeapPage.CreateNew(book, Guid.NewGuid());
		}


		internal static HeapPage CreateNew(Book book, Guid page)
		{
			book.CreatePage(page);
			HeapPage hp = new HeapPage(book, page);
			hp.Signature = CorrectSignature;
			hp.SpecialPage = page;
			hp.NextPage = Guid.Empty;
			// The checksum is computed once here, after the header is written; StoreItemPart and
			// the NextPage setter do not recompute it.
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

		internal Guid NextPage
		{
			get
			{
				return _book.ReadGuid(this.Page, NextPageOffset);
			}
			set
			{
				_book.WriteGuid(this.Page, NextPageOffset, value);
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

		internal static int Capacity
		{
			get
			{
				return (Book.PageSize - DataOffset); //4056
			}
		}

		/// <summary>
		/// heapPageOffset is relative to the data area, so offset 0 means byte 40 of the page.
		/// </summary>
		internal void LoadItemPart(int heapPageOffset, byte[] buffer, int bufferOffset, int length)
		{
			byte[] part = _book.Read(this.Page, DataOffset + heapPageOffset, length);
			System.Array.Copy(part, 0, buffer, bufferOffset, length);
		}

		internal void StoreItemPart(int heapPageOffset, byte[] buffer, int bufferOffset, int length)
		{
			byte[] part = new byte[length];
			Array.Copy(buffer, bufferOffset, part, 0, length);
			_book.Write(this.Page, DataOffset + heapPageOffset, part);
		}

		private int ComputeChecksum()
		{
			int checksum = 0;

			// Sums every byte except the 4 checksum bytes: the 36 header bytes before it and the
			// whole data area after it.
			byte[] header = _book.Read(this.Page, SignatureOffset, ChecksumOffset);
			for (int index = 0; index < header.Length; index++)
				checksum += header[index];

			byte[] data = _book.Read(this.Page, DataOffset, Book.PageSize - DataOffset);
			for (int index = 0; index < data.Length; index++)
				checksum += data[index];

			return checksum;
		}
	}
}
