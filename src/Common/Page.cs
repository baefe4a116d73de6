/*
 * Defines a fixed-size page identified by a Guid. Subclasses supply raw byte Read and Write at an
 * offset. The typed helpers turn numbers, booleans and Guids into bytes with BitConverter or
 * Guid.ToByteArray and pass them through those two calls.
 */
using System;

using System.Text;

namespace Ixronex.Common
{
	internal abstract class Page
	{
		/// <summary>
		/// The typed readers take their value from index 0 of what this returns, so it must give
		/// back at least length bytes.
		/// </summary>
		internal abstract byte[] Read(int offset, int length);
		internal abstract void Write(int offset, byte[] data);

		/// <summary>
		/// Each page made this way gets a fresh random Guid as its Id.
		/// </summary>
		protected Page(int size)
			: this(size, System.Guid.NewGuid())
		{
		}

		protected Page(int size, System.Guid id)
		{
			_size = size;
			_id = id;
		}

		internal int Size
		{
			get
			{
				return _size;
			}
		}

		internal System.Guid Id
		{
			get
			{
				return _id;
			}
		}

		internal int ReadInt32(int offset)
		{
			// BitConverter uses the machine's byte order, so bytes written on one endianness read
			// back differently on the other.
			byte[] data = this.Read(offset, 4);

			return System.BitConverter.ToInt32(data, 0);
		}

		internal void WriteInt32(int offset, int value)
		{
			byte[] data = System.BitConverter.GetBytes(value);
			this.Write(offset, data);
		}

		internal long ReadInt64(int offset)
		{
			byte[] data = this.Read(offset, 8);

			return System.BitConverter.ToInt64(data, 0);
		}

		internal void WriteInt64(int offset, long value)
		{
			byte[] data = System.BitConverter.GetBytes(value);
			this.Write(offset, data);
		}

		internal uint ReadUInt32(int offset)
		{
			byte[] data = this.Read(offset, 4);

			return System.BitConverter.ToUInt32(data, 0);
		}

		internal void WriteUInt32(int offset, uint value)
		{
			byte[] data = System.BitConverter.GetBytes(value);
			this.Write(offset, data);
		}

		internal bool ReadBoolean(int offset)
		{
			// Any nonzero byte reads back as true; WriteBoolean stores a single byte, 1 or 0.
			byte[] data = this.Read(offset, 1);

			return System.BitConverter.ToBoolean(data, 0);
		}

		internal void WriteBoolean(int offset, bool value)
		{
			byte[] data = System.BitConverter.GetBytes(value);
			this.Write(offset, data);
		}

		internal System.Guid ReadGuid(int offset, System.Guid guid)
		{
			// Takes 16 bytes, the same layout that ToByteArray writes in WriteGuid.
			byte[] data = this.Read(offset, 16);
			return new System.Guid(data);
		}

		internal void WriteGuid(int offset, System.Guid value)
		{
			byte[] data = value.ToByteArray();
			this.Write(offset, data);
		}

		private int _size;
		private System.Guid _id;
	}
}
