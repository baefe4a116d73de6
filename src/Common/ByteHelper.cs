/*
 * Converts single values to byte arrays and back. Numbers go through BitConverter, so a value is
 * only read back correctly on a machine with the same byte order. Each Deserialize reads from
 * index 0 and ignores any bytes after the value. Each type has its own pair of methods, and a
 * value must be read with the method that wrote it.
 */
using System;
using System.Text;

namespace Ixronex.Common
{
	/// <summary>
	/// Turns heap item values into bytes and back. Numbers use the machine's BitConverter order; a
	/// string is a whole heap item, whose size the hit keeps, so it carries no length prefix.
	/// </summary>
	internal static class ByteHelper
	{
		/// <summary>
		/// BitConverter writes a bool as one byte, and ToBoolean reads any nonzero byte as true.
		/// </summary>
		internal static byte[] SerializeBoolean(bool value)
		{
			return BitConverter.GetBytes(value);
		}
		internal static bool DeserializeBoolean(byte[] bytes)
		{
			return BitConverter.ToBoolean(bytes, 0);
		}


		/// <summary>
		/// The cast keeps the bits: -1 becomes 0xFF, and the reverse cast turns 0xFF back into -1.
		/// </summary>
		internal static byte[] SerializeSByte(sbyte value)
		{
			return new byte[] { (byte)value };
		}
		internal static sbyte DeserializeSByte(byte[] bytes)
		{
			return (sbyte)bytes[0];
		}


		internal static byte[] SerializeByte(byte value)
		{
			return new byte[] { value };
		}
		internal static byte DeserializeByte(byte[] bytes)
		{
			return bytes[0];
		}


		internal static byte[] SerializeInt16(short value)
		{
			return BitConverter.GetBytes(value);
		}
		internal static short DeserializeInt16(byte[] bytes)
		{
			return BitConverter.ToInt16(bytes, 0);
		}


		internal static byte[] SerializeUInt16(ushort value)
		{
			return BitConverter.GetBytes(value);
		}
		internal static ushort DeserializeUInt16(byte[] bytes)
		{
			return BitConverter.ToUInt16(bytes, 0);
		}


		/// <summary>
		/// Always four bytes; on a little-endian machine 1 becomes 01 00 00 00.
		/// </summary>
		internal static byte[] SerializeInt32(int value)
		{
			return BitConverter.GetBytes(value);
		}
		internal static int DeserializeInt32(byte[] bytes)
		{
			return BitConverter.ToInt32(bytes, 0);
		}


		internal static byte[] SerializeUInt32(uint value)
		{
			return BitConverter.GetBytes(value);
		}
		internal static uint DeserializeUInt32(byte[] bytes)
		{
			return BitConverter.ToUInt32(bytes, 0);
		}


		internal static byte[] SerializeInt64(long value)
		{
			return BitConverter.GetBytes(value);
		}
		internal static long DeserializeInt64(byte[] bytes)
		{
			return BitConverter.ToInt64(bytes, 0);
		}


		internal static byte[] SerializeUInt64(ulong value)
		{
			return BitConverter.GetBytes(value);
		}
		internal static ulong DeserializeUInt64(byte[] bytes)
		{
			return BitConverter.ToUInt64(bytes, 0);
		}


		/// <summary>
		/// Always sixteen bytes, in the order Guid.ToByteArray uses.
		/// </summary>
		internal static byte[] SerializeGuid(Guid value)
		{
			return value.ToByteArray();
		}
		/// <summary>
		/// The Guid constructor throws unless the array is exactly 16 bytes long, so a longer
		/// buffer must be trimmed first.
		/// </summary>
		internal static Guid DeserializeGuid(byte[] bytes)
		{
			return new Guid(bytes);
		}


		/// <summary>
		/// UTF-8 and UTF-16 bytes differ for the same text, so text written with one encoding must
		/// be read back with the same one.
		/// </summary>
		internal static byte[] SerializeStringUtf8(string value)
		{
			return Encoding.UTF8.GetBytes(value);
		}
		internal static string DeserializeStringUtf8(byte[] bytes)
		{
			return Encoding.UTF8.GetString(bytes);
		}


		internal static byte[] SerializeStringUtf16(string value)
		{
			return Encoding.Unicode.GetBytes(value);
		}
		internal static string DeserializeStringUtf16(byte[] bytes)
		{
			return Encoding.Unicode.GetString(bytes);
		}
	}
}
