/*
 * Describes a fixed-width record layout as an ordered list of field definitions. It packs a Record
 * into bytes field after field and unpacks it again. The first field serves as the record's key.
 */
using System;

using System.Text;

namespace Ixronex.Common
{
	public class RecordSchema
	{
		public RecordSchema()
		{
			_fieldDefinitions = new FieldDefinitionList();
		}

		public FieldDefinitionList FieldDefinitions
		{
			get
			{
				return _fieldDefinitions;
			}
		}

		/// <summary>
		/// Recomputed on every read as the sum of the field sizes; e.g. fields of 4 and 8 bytes
		/// give 12.
		/// </summary>
		public int RecordSize
		{
			get
			{
				int recordSize = 0;

				foreach(FieldDefinition fd in this.FieldDefinitions)
				{
					recordSize += fd.Size;
				}

				return recordSize;
			}
		}

		public byte[] SerializeRecord(Record record)
		{
			byte[] serialData = new byte[this.RecordSize];
			int offset = 0;
			byte[] fieldData;

			foreach(FieldDefinition fd in this.FieldDefinitions)
			{
				fieldData = fd.Serialize(record[fd.Name]);
				// Exactly fd.Size bytes are copied, so each field's serialized form must be at
				// least that long. Fields sit back to back with no padding.
				Array.Copy(fieldData, 0, serialData, offset, fd.Size);
				offset += fd.Size;
			}

			return serialData;
		}

		public Record DeserializeRecord(byte[] data)
		{
			Record r = new Record(this);
			int offset = 0;

			byte[] fieldData;
			object fieldValue;

			foreach(FieldDefinition fd in this.FieldDefinitions)
			{
				fieldData = new byte[fd.Size];
				// data must hold at least RecordSize bytes, or Array.Copy throws.
				Array.Copy(data, offset, fieldData, 0, fd.Size);

				fieldValue = fd.Deserialize(fieldData);
				r[fd.Name] = fieldValue;
				offset += fd.Size;
			}

			return r;
		}

		public virtual object GetKey(Record record)
		{
			// The key is the value of the first field definition.
			FieldDefinition fd = this.FieldDefinitions[0];

			return record[fd.Name];
		}

		public virtual int CompareKeys(object leftKey, object rightKey)
		{
			// The left key must implement IComparable, or the cast throws; a null left key throws
			// on CompareTo.
			IComparable leftComparable = (IComparable)leftKey;
			return leftComparable.CompareTo(rightKey);
		}

		public override string ToString()
		{
			StringBuilder s = new StringBuilder();

			foreach(FieldDefinition fd in _fieldDefinitions)
			{
				s.Append(fd.ToString());
				s.Append("\t");
			}

			return s.ToString();
		}

		private FieldDefinitionList _fieldDefinitions;
	}
}
