/*
 * Read-only view of a finished TransformerJob for event handlers. Result is null whenever the job
 * holds an exception, so check Exception to tell a failure from a null output.
 */
using System;

namespace Ixronex.Common
{
	internal class TransformEventArgs : EventArgs
	{
		private TransformerJob _job;

		public TransformEventArgs(TransformerJob job)
		{
			_job = job;
		}

		public bool IsCurrent
		{
			get { return _job.IsCurrent; }
		}

		public Object Result
		{
			get
			{
				if (_job.Exception != null)
				{
					return null;
				}
				return _job.Output;
			}
		}

		public Exception Exception
		{
			get { return _job.Exception; }
		}
	}
}
