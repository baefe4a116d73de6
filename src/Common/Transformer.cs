using System;

using System.Threading;

using System.Windows.Forms;

namespace Ixronex.Common
{
	/// <summary>
	/// Runs DoTransform on the thread pool and marshals the result back to the UI thread of the
	/// given control; only the most recent request counts as current.
	/// </summary>
	internal abstract class Transformer
	{
		public event EventHandler<TransformEventArgs> TransformCompleted;

		protected Transformer(Control control)
		{
			_control = control;
			_currentJobId = Guid.Empty;
		}

		protected void TransformObject(object input)
		{
			TransformerJob job = new TransformerJob(input);

			// Recording the newest job id lets older queued jobs detect that they are stale.
			_currentJobId = job.Id;

			// tell the thread pool to do it
			ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadPoolThread_TransformObject), job);
		}

		private void ThreadPoolThread_TransformObject(object state)	
		{
			TransformerJob job = state as TransformerJob;

			// A job superseded before it starts is dropped and raises no event at all.
			if(job.Id != _currentJobId)
			{
				return;
			}

			try
			{
				job.Output = DoTransform(job.Input);
			}
			catch(Exception exception)
			{
				job.Exception = exception;
			}

			// A newer request may arrive while this one runs, so the result is still delivered but
			// flagged so handlers can ignore it.
			job.IsCurrent = (job.Id == _currentJobId);

			if(TransformCompleted != null)
			{
				// Invoke blocks the worker until the UI thread runs the handler. It throws if the
				// control's handle is not created or is gone, and then there is no one to tell.
				try
				{
					_control.Invoke(TransformCompleted, new object[] { this, new TransformEventArgs(job) });
				}
				catch(InvalidOperationException) when (!_control.IsHandleCreated)
				{
				}
			}
		}

		protected abstract object DoTransform(object input);

		private Control _control;
		private Guid _currentJobId;
	};
}
