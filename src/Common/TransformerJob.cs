/*
 * Holds one transform request: a fixed input and a unique Guid id, plus Output, Exception and
 * IsCurrent, which other code sets later. A new job starts current, with no output and no
 * exception.
 */
using System;

namespace Ixronex.Common
{
	internal class TransformerJob
	{
		private Guid _id;
		private object _input;
		private object _output;
		private bool _isCurrent;
		private Exception _exception;

		public TransformerJob(object input)
		{
			_id = Guid.NewGuid();
			_input = input;
			_output = null;
			_isCurrent = true;
			_exception = null;
		}

		public Guid Id
		{
			get { return _id; }
		}

		public object Input
		{
			get { return _input; }
		}

		public object Output
		{
			get { return _output; }
			set { _output = value; }
		}

		public bool IsCurrent
		{
			get { return _isCurrent; }
			set { _isCurrent = value; }
		}

		public Exception Exception
		{
			get { return _exception; }
			set { _exception = value; }
		}
	}
}
