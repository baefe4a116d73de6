/*
 * Stores variable-length byte arrays under Guid ids across fixed-size heap pages. A root page
 * names two sorted tables: the hat, with one record per heap page giving its fill mark NextOffset,
 * and the hit, with one record per item giving its first page, start offset and size. The root
 * page also names the most recently used (MRU) page, where new items are appended. StoreItem
 * writes bytes at the MRU page's fill mark and spills into new pages linked by NextPage, and
 * LoadItem follows the same links to read them back. The typed Load/Store methods only convert
 * values with ByteHelper around these two calls.
 */
using System;

namespace Ixronex.Common
{
	/* Heap stores byte arrays in a heap, and manages access by their unique Guid id
	 */

	// root page contains hat (heap allocation table) and hit (heap item table)
	// talk of "items" not "records" to avoid confusion with table records
	internal class Heap
	{
		private Book _book;
		private HeapRootPage _rootPage;

		/// <summary>
		/// Built once in the static constructor and shared by every Heap instance.
		/// </summary>
		private static RecordSchema _hatSchema;
		private static RecordSchema _hitSchema;
		static Heap()
		{
			_hatSchema = new RecordSchema();
			_hatSchema.FieldDefinitions.Add(new GuidFieldDefinition("Page"));
			_hatSchema.FieldDefinitions.Add(new BooleanFieldDefinition("InUse"));
			_hatSchema.FieldDefinitions.Add(new Int32FieldDefinition("NextOffset"));
			_hitSchema = new RecordSchema();
			_hitSchema.FieldDefinitions.Add(new GuidFieldDefinition("Id"));
			_hitSchema.FieldDefinitions.Add(new GuidFieldDefinition("Page"));
			_hitSchema.FieldDefinitions.Add(new Int32FieldDefinition("Offset"));
			_hitSchema.FieldDefinitions.Add(new Int32FieldDefinition("Size"));
		}


		//construction

		private Heap(Book book, Guid rootPage)
		{
			_book = book;
			// HeapRootPage.LoadExisting only wraps the id; nothing is read or checked here.
			_rootPage = HeapRootPage.LoadExisting(_book, rootPage);
		}

		internal static RecordSchema HatSchema
		{
			get { return _hatSchema; }
		}
		internal static RecordSchema HitSchema
		{
			get { return _hitSchema; }
		}


		//dynamic info

		internal Guid Id
		{
			get { return _rootPage.Page; }
		}


		//operations

		internal byte[] LoadByteArray(Guid id)
		{
			return this.LoadItem(id);
		}
		/// <summary>
		/// Returns a newly generated id; the overload taking an id writes under the caller's id
		/// instead.
		/// </summary>
		internal Guid StoreByteArray(byte[] value)
		{
			return this.StoreItem(value);
		}
		internal void StoreByteArray(Guid id, byte[] value)
		{
			this.StoreItem(id, value);
		}


		internal bool LoadBoolean(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeBoolean(bytes);
		}
		internal Guid StoreBoolean(bool value)
		{
			return this.StoreItem(ByteHelper.SerializeBoolean(value));
		}
		internal void StoreBoolean(Guid id, bool value)
		{
			this.StoreItem(id, ByteHelper.SerializeBoolean(value));
		}


		internal sbyte LoadSByte(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeSByte(bytes);
		}
		internal Guid StoreSByte(sbyte value)
		{
			return this.StoreItem(ByteHelper.SerializeSByte(value));
		}
		internal void StoreSByte(Guid id, sbyte value)
		{
			this.StoreItem(id, ByteHelper.SerializeSByte(value));
		}


		internal byte LoadByte(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeByte(bytes);
		}
		internal Guid StoreByte(byte value)
		{
			return this.StoreItem(ByteHelper.SerializeByte(value));
		}
		internal void StoreByte(Guid id, byte value)
		{
			this.StoreItem(id, ByteHelper.SerializeByte(value));
		}


		internal short LoadInt16(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeInt16(bytes);
		}
		internal Guid StoreInt16(short value)
		{
			return this.StoreItem(ByteHelper.SerializeInt16(value));
		}
		internal void StoreInt16(Guid id, short value)
		{
			this.StoreItem(id, ByteHelper.SerializeInt16(value));
		}


		internal ushort LoadUInt16(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeUInt16(bytes);
		}
		internal Guid StoreUInt16(ushort value)
		{
			return this.StoreItem(ByteHelper.SerializeUInt16(value));
		}
		internal void StoreUInt16(Guid id, ushort value)
		{
			this.StoreItem(id, ByteHelper.SerializeUInt16(value));
		}


		internal int LoadInt32(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeInt32(bytes);
		}
		internal Guid StoreInt32(int value)
		{
			return this.StoreItem(ByteHelper.SerializeInt32(value));
		}
		internal void StoreInt32(Guid id, int value)
		{
			this.StoreItem(id, ByteHelper.SerializeInt32(value));
		}


		internal uint LoadUInt32(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeUInt32(bytes);
		}
		internal Guid StoreUInt32(uint value)
		{
			return this.StoreItem(ByteHelper.SerializeUInt32(value));
		}
		internal void StoreUInt32(Guid id, uint value)
		{
			this.StoreItem(id, ByteHelper.SerializeUInt32(value));
		}


		internal long LoadInt64(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeInt64(bytes);
		}
		internal Guid StoreInt64(long value)
		{
			return this.StoreItem(ByteHelper.SerializeInt64(value));
		}
		internal void StoreInt64(Guid id, long value)
		{
			this.StoreItem(id, ByteHelper.SerializeInt64(value));
		}


		internal ulong LoadUInt64(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeUInt64(bytes);
		}
		internal Guid StoreUInt64(ulong value)
		{
			return this.StoreItem(ByteHelper.SerializeUInt64(value));
		}
		internal void StoreUInt64(Guid id, ulong value)
		{
			this.StoreItem(id, ByteHelper.SerializeUInt64(value));
		}


		internal Guid LoadGuid(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeGuid(bytes);
		}
		internal Guid StoreGuid(Guid value)
		{
			return this.StoreItem(ByteHelper.SerializeGuid(value));
		}
		internal void StoreGuid(Guid id, Guid value)
		{
			this.StoreItem(id, ByteHelper.SerializeGuid(value));
		}


		internal string LoadStringUtf8(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeStringUtf8(bytes);
		}
		internal Guid StoreStringUtf8(string value)
		{
			return this.StoreItem(ByteHelper.SerializeStringUtf8(value));
		}
		internal void StoreStringUtf8(Guid id, string value)
		{
			this.StoreItem(id, ByteHelper.SerializeStringUtf8(value));
		}


		internal string LoadStringUtf16(Guid id)
		{
			byte[] bytes = this.LoadItem(id);
			return ByteHelper.DeserializeStringUtf16(bytes);
		}
		internal Guid StoreStringUtf16(string value)
		{
			return this.StoreItem(ByteHelper.SerializeStringUtf16(value));
		}
		internal void StoreStringUtf16(Guid id, string value)
		{
			this.StoreItem(id, ByteHelper.SerializeStringUtf16(value));
		}



		//primary operations

		internal bool ContainsItem(Guid id)
		{
			// The hit table is reopened from the root page on each call, so no table object is
			// kept between calls.
			SortedTable hit = SortedTable.LoadExisting(_book, Heap.HitSchema, _rootPage.Hit);
			return hit.ContainsRecord(id);
		}

		internal Guid[] GetAllItemIds()
		{
			SortedTable hit = SortedTable.LoadExisting(_book, Heap.HitSchema, _rootPage.Hit);
			// Ids come out in whatever order the hit table returns its records.
			Record[] hitRecords = hit.LoadAllRecords();

			Guid[] ids = new Guid[hitRecords.Length];
			for (int index = 0; index < hitRecords.Length; index++)
			{
				Record hitRecord = hitRecords[index];
				Guid hitId = (Guid)hitRecord["Id"];
				ids[index] = hitId;
			}
			return ids;
		}

		/// <summary>
		/// Reads an item that may span several pages. The first chunk starts at the recorded
		/// offset, and every later chunk starts at offset 0 on the page named by NextPage. With
		/// Capacity 4056, offset 100 and size 5000, 3956 bytes come from the first page and 1044
		/// from the next. A zero-size item makes one zero-length read and returns an empty array.
		/// </summary>
		private byte[] LoadItem(Guid id)
		{
			SortedTable hit = SortedTable.LoadExisting(_book, Heap.HitSchema, _rootPage.Hit);
			Record hitRecord = hit.LoadRecord(id);
			Guid heapPageRef = (Guid)hitRecord["Page"];
			int heapOffset = (int)hitRecord["Offset"];
			int size = (int)hitRecord["Size"];
			byte[] bytes = new byte[size];
			int itemOffset = 0;
			HeapPage heapPage = HeapPage.LoadExisting(_book, heapPageRef);
			do
			{
				int length = Math.Min(size - itemOffset, HeapPage.Capacity - heapOffset);
				heapPage.LoadItemPart(heapOffset, bytes, itemOffset, length);
				itemOffset += length;
				heapOffset = 0;
				// The next page is loaded only while bytes remain, so the last page's NextPage is
				// never followed.
				if (itemOffset < size)
					heapPage = HeapPage.LoadExisting(_book, heapPage.NextPage);
			}
			while (itemOffset < size);
			return bytes;
		}

		private Guid StoreItem(byte[] item)
		{
			Guid id = Guid.NewGuid();

			this.StoreItem(id, item);

			return id;
		}

		/// <summary>
		/// Appends the item after the last used byte of the MRU page and records where it starts in
		/// the hit table. It then writes the item chunk by chunk, creating and linking new pages
		/// while bytes remain and saving each page's NextOffset in the hat.
		/// </summary>
		private void StoreItem(Guid id, byte[] item)
		{
			SortedTable hat = SortedTable.LoadExisting(_book, Heap.HatSchema, _rootPage.Hat);
			Record hatRecord = hat.LoadRecord(_rootPage.MruPage);
			HeapPage heapPage = null;

			int nextOffset = (int)hatRecord["NextOffset"];
			// A full MRU page, whose NextOffset has reached Capacity, is not reused; a new empty
			// page gets its own hat record and becomes the MRU page.
			if (nextOffset < HeapPage.Capacity)
			{
				heapPage = HeapPage.LoadExisting(_book, _rootPage.MruPage);
			}
			else
			{
				HeapPage nextPage = HeapPage.CreateNew(_book);
				hatRecord = new Record(Heap.HatSchema);
				hatRecord["Page"] = nextPage.Page;
				hatRecord["InUse"] = true;
				hatRecord["NextOffset"] = 0;
				hat.InsertRecord(hatRecord);
				_rootPage.MruPage = nextPage.Page;
				nextOffset = 0;
				heapPage = nextPage;
			}

			// The hit record is written before any bytes and points only at the first chunk;
			// LoadItem finds the rest through NextPage.
			Record hitRecord = new Record(Heap.HitSchema);
			hitRecord["Id"] = id;
			hitRecord["Page"] = heapPage.Page;
			hitRecord["Offset"] = nextOffset;
			hitRecord["Size"] = item.Length;

			SortedTable hit = SortedTable.LoadExisting(_book, Heap.HitSchema, _rootPage.Hit);
			hit.InsertRecord(hitRecord);

			//nextOffset has been set
			int itemOffset = 0;
			// With Capacity 4056, an MRU NextOffset of 4000 and a 200-byte item give a first chunk
			// of 56 bytes, leaving 144 bytes for a new page whose NextOffset ends at 144.
			int length = Math.Min(item.Length - itemOffset, HeapPage.Capacity - nextOffset);
			do
			{
				//write the chunk
				heapPage.StoreItemPart(nextOffset, item, itemOffset, length);
				itemOffset += length;
				// The fill mark is saved after every chunk, so the hat tracks what has been
				// written so far.
				hatRecord["NextOffset"] = nextOffset + length;
				hat.UpdateRecord(hatRecord);

				//if there is more of the item
				length = Math.Min(item.Length - itemOffset, HeapPage.Capacity);
				if (length > 0)
				{
					// create a new page and link it
					HeapPage nextPage = HeapPage.CreateNew(_book);
					hatRecord = new Record(Heap.HatSchema);
					hatRecord["Page"] = nextPage.Page;
					hatRecord["InUse"] = true;
					hatRecord["NextOffset"] = 0;
					hat.InsertRecord(hatRecord);
					_rootPage.MruPage = nextPage.Page;
					nextOffset = 0;

					// This link from the old page to the new one is what lets LoadItem cross page
					// boundaries.
					heapPage.NextPage = nextPage.Page;
					heapPage = nextPage;
					length = Math.Min(item.Length - itemOffset, HeapPage.Capacity - nextOffset);
				}
			}
			while (length > 0);
		}


		//factory

		internal static Heap CreateNew(Book book, Guid rootPage)
		{
			HeapRootPage heapRootPage = HeapRootPage.CreateNew(book, rootPage);

			// The root page's table fields start as Guid.Empty and are filled here before the heap
			// is opened.
			SortedTable hat = SortedTable.CreateNew(book, Heap.HatSchema);
			heapRootPage.Hat = hat.Id;
			SortedTable hit = SortedTable.CreateNew(book, Heap.HitSchema);
			heapRootPage.Hit = hit.Id;

			//for consistency we create a heap page here
			HeapPage firstHeapPage = HeapPage.CreateNew(book);
			Record firstHatRecord = new Record(HatSchema);
			firstHatRecord["Page"] = firstHeapPage.Page;
			firstHatRecord["InUse"] = true;
			firstHatRecord["NextOffset"] = 0;
			hat.InsertRecord(firstHatRecord);

			// StoreItem looks up the MRU page's hat record on every call, so a new heap must start
			// with one page and a matching record.
			heapRootPage.MruPage = firstHeapPage.Page;

			return new Heap(book, rootPage);
		}

		internal static Heap CreateNew(Book book)
		{
			return Heap.CreateNew(book, Guid.NewGuid());
		}

		internal static Heap LoadExisting(Book book, Guid rootPage)
		{
			return new Heap(book, rootPage);
		}
	}
}
