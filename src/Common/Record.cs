/*
 * Holds one row of values as an object array laid out in the order of its schema's field
 * definitions, reached by field name or by position.
 */
using System;

using System.Text;

namespace Ixronex.Common
{
	public class Record
	{
		public Record(RecordSchema schema)
		{
			_schema = schema;
			_values = new object[schema.FieldDefinitions.Count];
		}

		/// <summary>
		/// Copies only references: both records share one values array, so setting a field on
		/// either shows in the other.
		/// </summary>
		public Record(Record record)
		{
			_schema = record._schema;
			_values = record._values;
		}

		public object this[string fieldName]
		{
			get
			{
				// Linear scan by name; with duplicate names the first matching field wins, and an
				// unknown name throws.
				for(int i = 0; i < _schema.FieldDefinitions.Count; i++)
				{
					if(_schema.FieldDefinitions[i].Name == fieldName)
					{
						return _values[i];
					}
				}

				throw new ArgumentOutOfRangeException("fieldName");
			}
			set
			{
				for(int i = 0; i < _schema.FieldDefinitions.Count; i++)
				{
					if(_schema.FieldDefinitions[i].Name == fieldName)
					{
						_values[i] = value;
						return;
					}
				}

				throw new ArgumentOutOfRangeException("fieldName");
			}
		}

		public object this[int index]
		{
			get
			{
				// Valid indexes run from 0 to the schema's field count minus one.
				if(index < 0 || index >= _schema.FieldDefinitions.Count)
				{
					throw new ArgumentOutOfRangeException("index");
				}

				return _values[index];
			}
			set
			{
				if(index < 0 || index >= _schema.FieldDefinitions.Count)
				{
					throw new ArgumentOutOfRangeException("index");
				}

				_values[index] = value;
			}
		}

		public override string ToString()
		{
			StringBuilder s = new StringBuilder();

			// Every value is followed by a tab, the last one included; e.g. 3 and null give
			// "3\t(null)\t".
			foreach(object o in _values)
			{
				s.Append((o == null) ? "(null)" : o.ToString());
				s.Append("\t");
			}

			return s.ToString();
		}

		private RecordSchema _schema;
		private object[] _values;
	}
}
