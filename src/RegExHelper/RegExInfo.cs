/*
 * Pairs a source text with an expression and numbers each instance from a shared counter.
 */
namespace Ixronex.RegExHelper
{
	internal class RegExInfo
	{
		public static int _nextId = 1;

		public RegExInfo(string source, string expression)
		{
			Source = source;
			Expression = expression;
			Id = _nextId++;
		}

		public string Source;
		public string Expression;
		public int Id;
	}
}
