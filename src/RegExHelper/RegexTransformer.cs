using System;
using System.Windows.Forms;

using System.Text.RegularExpressions;

using Ixronex.Common;

namespace Ixronex.RegExHelper
{
	/// <summary>
	/// Runs regex matching on a thread pool thread and reports the MatchCollection through
	/// TransformCompleted.
	/// </summary>
	internal class RegexTransformer : Ixronex.Common.Transformer
	{
		public RegexTransformer(Control control)
			: base(control)
		{
		}

		public void Transform(RegexOptions options, string expression, string sourceText)
		{
			RegexTransformInput input = new RegexTransformInput();
			input.Options = options;
			input.Expression = expression;
			input.SourceText = sourceText;
			TransformObject(input);
		}

		protected override object DoTransform(object inputObject)
		{
			RegexTransformInput input = inputObject as RegexTransformInput;
			MatchCollection mc = null;

			// A blank or whitespace-only expression yields a null result instead of matches; an
			// invalid pattern throws here and the base class passes the exception on with the job.
			if(input.Expression.Trim().Length > 0)
			{
				Regex regex = new Regex(input.Expression, input.Options);
				// Matches is evaluated lazily; reading Count finds every match here, on this thread,
				// and not later when the UI thread reads the collection.
				mc = regex.Matches(input.SourceText);
				_ = mc.Count;
			}

			return mc;
		}

		private class RegexTransformInput
		{
			public RegexOptions Options;
			public string Expression;
			public string SourceText;
		}
	}
}
