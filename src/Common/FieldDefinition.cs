/*
 * Describes one fixed-size field of a record: its name, its byte size, and how a value turns into
 * those bytes and back. The three concrete kinds, Guid, Boolean and Int32, delegate to ByteHelper
 * and declare the sizes its output has: 16, 1 and 4.
 */
using System;

namespace Ixronex.Common
{
	/// <summary>
	/// One named, fixed-size field of a RecordSchema, and how its value turns into Size bytes.
	/// </summary>
	public abstract class FieldDefinition
	{
		private string _name;

		protected FieldDefinition(string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Must equal the length of what Serialize returns.
		/// </summary>
		public abstract int Size { get; }

		public abstract byte[] Serialize(object value);

		public abstract object Deserialize(byte[] data);

		public override string ToString()
		{
			return _name;
		}
	}

	public class GuidFieldDefinition : FieldDefinition
	{
		public GuidFieldDefinition(string name)
			: base(name)
		{
		}

		public override int Size
		{
			get { return 16; }
		}

		/// <summary>
		/// Throws InvalidCastException unless the value is a boxed Guid.
		/// </summary>
		public override byte[] Serialize(object value)
		{
			return ByteHelper.SerializeGuid((Guid)value);
		}

		public override object Deserialize(byte[] data)
		{
			return ByteHelper.DeserializeGuid(data);
		}
	}

	public class BooleanFieldDefinition : FieldDefinition
	{
		public BooleanFieldDefinition(string name)
			: base(name)
		{
		}

		public override int Size
		{
			get { return 1; }
		}

		/// <summary>
		/// BitConverter writes a bool as a single byte, matching Size 1.
		/// </summary>
		public override byte[] Serialize(object value)
		{
			return ByteHelper.SerializeBoolean((bool)value);
		}

		public override object Deserialize(byte[] data)
		{
			return ByteHelper.DeserializeBoolean(data);
		}
	}

	public class Int32FieldDefinition : FieldDefinition
	{
		public Int32FieldDefinition(string name)
			: base(name)
		{
		}

		public override int Size
		{
			get { return 4; }
		}

		/// <summary>
		/// Unboxing needs an int exactly; a boxed long or short throws here.
		/// </summary>
		public override byte[] Serialize(object value)
		{
			return ByteHelper.SerializeInt32((int)value);
		}

		public override object Deserialize(byte[] data)
		{
			return ByteHelper.DeserializeInt32(data);
		}
	}
}
