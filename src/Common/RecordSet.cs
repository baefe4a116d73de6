/*
 * Keeps an ordered in-memory list of Record objects with indexed access and enumeration. Add drops
 * nulls, and Delete ignores indexes out of range.
 */
using System;
using System.Collections;
using System.Text;

namespace Ixronex.Common
{
	internal class RecordSet : IEnumerable
	{
		internal RecordSet()
		{
			_recordList = new ArrayList();
		}

		internal Record this[int index]
		{
			get
			{
				// Indexes out of range throw from the underlying ArrayList.
				return _recordList[index] as Record;
			}
			set
			{
				_recordList[index] = value;
			}
		}

		internal void Add(Record record)
		{
			if(record == null)
			{
				return;
			}

			_recordList.Add(record);
		}

		internal void Delete(int index)
		{
			if(index >= 0 && index < _recordList.Count)
			{
				_recordList.RemoveAt(index);
			}
		}

		public override string ToString()
		{
			StringBuilder s = new StringBuilder();

			// One record per line, each line ended by CRLF.
			foreach(Record r in _recordList)
			{
				s.Append(r.ToString());
				s.Append("\r\n");
			}

			return s.ToString();
		}		

		#region IEnumerable Implementation
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _recordList.GetEnumerator();
		}
		#endregion

		private IList _recordList;
	}
}
