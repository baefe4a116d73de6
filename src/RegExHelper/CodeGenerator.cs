/*
 * CaptureIterator walks a regex MatchCollection one capture at a time, in match, group, capture
 * order. It skips groups that captured nothing and stops at either end instead of running off it.
 * CodeGenerator and its C# and Visual Basic subclasses turn an expression and RegexOptions into
 * sample source text. Each template is filled by string.Format, with MakeString writing the
 * expression as a string literal of the language and MakeEnum writing the options as an enum
 * expression.
 */
using System;

using System.Text;
using System.Text.RegularExpressions;

namespace Ixronex.RegExHelper
{
	/// <summary>
	/// The three indexes together name one capture. The Match, Group and Capture properties read
	/// through them, so they throw whenever the indexes point outside the collections.
	/// </summary>
	internal class CaptureIterator
	{
		public CaptureIterator(MatchCollection matchCollection)
		{
			_matchCollection = matchCollection;
			_matchIndex = 0;
			_groupIndex = 0;
			// Starts one before the first capture, so the first MoveNext lands on match 0, group
			// 0, capture 0. Capture can't be read until then.
			_captureIndex = -1;
		}

		public int MatchIndex
		{
			get
			{
				return _matchIndex;
			}
		}

		public int GroupIndex
		{
			get
			{
				return _groupIndex;
			}
		}

		public int CaptureIndex
		{
			get
			{
				return _captureIndex;
			}
		}

		public Match Match
		{
			get
			{
				return _matchCollection[_matchIndex];
			}
		}

		public Group Group
		{
			get
			{
				return Match.Groups[_groupIndex];
			}
		}

		public Capture Capture
		{
			get
			{
				return Group.Captures[_captureIndex];
			}
		}

		/// <summary>
		/// Unlike the constructor, this points straight at the first capture; group 0 of a match
		/// always has one.
		/// </summary>
		public void MoveToFirst()
		{
			_matchIndex = 0;
			_groupIndex = 0;
			_captureIndex = 0;
		}

		/// <summary>
		/// Points at the final capture of the last match, stepping back over last groups with no
		/// captures.
		/// </summary>
		public void MoveToLast()
		{
			// Needs at least one match: with an empty collection the index becomes -1 and reading
			// Match throws.
			_matchIndex = _matchCollection.Count - 1;
			_groupIndex = Match.Groups.Count - 1;
			_captureIndex = Group.Captures.Count - 1;
			if(_captureIndex < 0)
			{
				MovePrevious();
			}
		}

		/// <summary>
		/// Steps forward one capture, rolling over to the next group and then to the next match.
		/// Example: if group 0 holds one capture and group 1 holds two, the steps go (0,0,0),
		/// (0,1,0), (0,1,1), then (1,0,0). Stepping past the very last capture calls MoveToLast, so
		/// the position stays on that capture.
		/// </summary>
		public void MoveNext()
		{
			_captureIndex++;

			if(_captureIndex >= Group.Captures.Count)
			{
				_captureIndex = 0;
				_groupIndex++;

				if(_groupIndex >= Match.Groups.Count)
				{
					_groupIndex = 0;
					_matchIndex++;

					if(_matchIndex >= _matchCollection.Count)
					{
						MoveToLast();
						return;
					}
				}

				// A group with no captures is skipped by stepping again. The new capture index, 1,
				// is at least the count, 0, so the recursive call moves on to the following group.
				if(Group.Captures.Count == 0)
				{
					MoveNext();
				}
			}

			Console.WriteLine("*** {0}, {1}, {2}", MatchIndex, GroupIndex, CaptureIndex);
		}

		/// <summary>
		/// Steps back one capture, to the last capture of the previous group or of the previous
		/// match's last group. Stepping back before the first capture resets to the first.
		/// </summary>
		public void MovePrevious()
		{
			_captureIndex--;
			if(_captureIndex < 0)
			{
				_groupIndex--;

				if(_groupIndex < 0)
				{
					_matchIndex--;

					if(_matchIndex < 0)
					{
						MoveToFirst();
						return;
					}

					_groupIndex = Match.Groups.Count - 1;
					_captureIndex = Group.Captures.Count - 1;
				}
				else
				{
					_captureIndex = Group.Captures.Count - 1;
				}

				// Groups that did not take part in the match have no captures, so the step goes on
				// back past them; group 0 always has the whole-match capture.
				if(_captureIndex < 0)
				{
					MovePrevious();
				}
			}
		}


		private MatchCollection _matchCollection;
		private int _matchIndex;
		private int _groupIndex;
		private int _captureIndex;
	}

	/// <summary>
	/// Each method returns ready-to-paste source text for one use of a Regex built from the given
	/// expression and options.
	/// </summary>
	internal abstract class CodeGenerator
	{
		public abstract string GenerateUsingCode();
		public abstract string GenerateRegexConstructorCode(string expression, RegexOptions options);
		public abstract string GenerateMatchCode(string expression, RegexOptions options);
		public abstract string GenerateMatchesCode(string expression, RegexOptions options);
		public abstract string GenerateReplaceCode(string expression, RegexOptions options);
	};


	internal class CSharpCodeGenerator : CodeGenerator
	{
		public override string GenerateUsingCode()
		{
			return "using System.Text.RegularExpressions;\r\n";
		}

		public override string GenerateRegexConstructorCode(string expression, RegexOptions options)
		{
			// The leading CRLF and tab put the generated line on a new, indented line.
			string regexCodeFragment = "\r\n" +
				"\tRegex regex = new Regex({0}, {1});\r\n";

			return string.Format(regexCodeFragment, MakeString(expression), MakeEnum(options));
		}

		public override string GenerateMatchCode(string expression, RegexOptions options)
		{
			// Inside string.Format, {{ and }} emit literal braces, leaving {0} for the expression
			// literal and {1} for the options.
			string matchCodeFragment = @"
	Regex regex = new Regex({0}, {1});
	string input = ""<input text>"";
	if(regex.IsMatch(input))
	{{
		// input is valid
	}}
	else
	{{
		// input is not valid
	}}
";
			return string.Format(matchCodeFragment, MakeString(expression), MakeEnum(options));
		}

		public override string GenerateMatchesCode(string expression, RegexOptions options)
		{
			string matchesCodeFragment = @"
	Regex regex = new Regex({0}, {1});
	string input = ""<input text>"";
	MatchCollection matches = regex.Matches(input);
";

			return string.Format(matchesCodeFragment, MakeString(expression), MakeEnum(options));
		}

		public override string GenerateReplaceCode(string expression, RegexOptions options)
		{
			string replaceCodeFragment = @"
	Regex regex = new Regex({0}, {1});
	string input = ""<input text>"";
	string replacement = ""<replacement text>"";
	string output = regex.Replace(input, replacement);
";

			return string.Format(replaceCodeFragment, MakeString(expression), MakeEnum(options));
		}

		/// <summary>
		/// Writes a C# verbatim literal, where the only escape is a doubled quote: a"b becomes
		/// @"a""b". Backslashes in the pattern go through unchanged.
		/// </summary>
		private static string MakeString(string text)
		{
			return string.Format("@\"{0}\"", text.Replace("\"", "\"\""));
		}

		/// <summary>
		/// Joins the flag names with " | " in a fixed order, whatever order they were set in. E.g.
		/// IgnoreCase with Multiline gives "RegexOptions.IgnoreCase | RegexOptions.Multiline".
		/// Flags other than these nine are left out, and no flags at all gives RegexOptions.None.
		/// </summary>
		private static string MakeEnum(RegexOptions options)
		{
			StringBuilder s = new StringBuilder();
			// Stays true until a flag is written; it decides both the separator and the None
			// fallback.
			bool first = true;

			if((options & RegexOptions.Compiled) != 0)
			{
				if(!first)
				{
					s.Append(" | ");
				}

				first = false;

				s.Append("RegexOptions.Compiled");
			}

			if((options & RegexOptions.CultureInvariant) != 0)
			{
				if(!first)
				{
					s.Append(" | ");
				}

				first = false;

				s.Append("RegexOptions.CultureInvariant");
			}

			if((options & RegexOptions.ECMAScript) != 0)
			{
				if(!first)
				{
					s.Append(" | ");
				}

				first = false;

				s.Append("RegexOptions.ECMAScript");
			}

			if((options & RegexOptions.ExplicitCapture) != 0)
			{
				if(!first)
				{
					s.Append(" | ");
				}

				first = false;

				s.Append("RegexOptions.ExplicitCapture");
			}

			if((options & RegexOptions.IgnoreCase) != 0)
			{
				if(!first)
				{
					s.Append(" | ");
				}

				first = false;

				s.Append("RegexOptions.IgnoreCase");
			}

			if((options & RegexOptions.IgnorePatternWhitespace) != 0)
			{
				if(!first)
				{
					s.Append(" | ");
				}

				first = false;

				s.Append("RegexOptions.IgnorePatternWhitespace");
			}

			if((options & RegexOptions.Multiline) != 0)
			{
				if(!first)
				{
					s.Append(" | ");
				}

				first = false;

				s.Append("RegexOptions.Multiline");
			}

			if((options & RegexOptions.RightToLeft) != 0)
			{
				if(!first)
				{
					s.Append(" | ");
				}

				first = false;

				s.Append("RegexOptions.RightToLeft");
			}

			if((options & RegexOptions.Singleline) != 0)
			{
				if(!first)
				{
					s.Append(" | ");
				}

				first = false;

				s.Append("RegexOptions.Singleline");
			}

			if(first)
			{
				s.Append("RegexOptions.None");
			}

			return s.ToString();
		}
	}

	/// <summary>
	/// Fills the same templates as the C# generator, in Visual Basic syntax.
	/// </summary>
	internal class VisualBasicCodeGenerator : CodeGenerator
	{
		public override string GenerateUsingCode()
		{
			return "Imports System.Text.RegularExpressions\r\n";
		}

		public override string GenerateRegexConstructorCode(string expression, RegexOptions options)
		{
			string regexCodeFragment = "\r\n" +
				"\tDim regex As New Regex({0}, {1})\r\n";

			return string.Format(regexCodeFragment, MakeString(expression), MakeEnum(options));
		}

		public override string GenerateMatchCode(string expression, RegexOptions options)
		{
			string matchCodeFragment = @"
	Dim regex As New Regex({0}, {1})
	Dim input = ""<input text>""
	If regex.IsMatch(input)
		' input is valid
	Else
		' input is not valid
	End If
";

			return string.Format(matchCodeFragment, MakeString(expression), MakeEnum(options));
		}

		public override string GenerateMatchesCode(string expression, RegexOptions options)
		{
			string matchesCodeFragment = @"
	Dim regex As New Regex({0}, {1})
	Dim input = ""<input text>""
	Dim matches As MatchCollection
	matches = regex.Matches(input)
";
			return string.Format(matchesCodeFragment, MakeString(expression), MakeEnum(options));
		}

		public override string GenerateReplaceCode(string expression, RegexOptions options)
		{
			string replaceCodeFragment = @"
	Dim regex As New Regex({0}, {1})
	Dim input = ""<input text>""
	Dim replacement = ""<replacement text>""
	Dim output = regex.Replace(input, replacement)
";

			return string.Format(replaceCodeFragment, MakeString(expression), MakeEnum(options));
		}

		/// <summary>
		/// Visual Basic string literals have no backslash escapes either, so doubling quotes is all
		/// that is needed: a"b becomes "a""b".
		/// </summary>
		private static string MakeString(string text)
		{
			return string.Format("\"{0}\"", text.Replace("\"", "\"\""));
		}

		/// <summary>
		/// Same order and None fallback as the C# version, with the flags joined by Or.
		/// </summary>
		private static string MakeEnum(RegexOptions options)
		{
			StringBuilder s = new StringBuilder();
			bool first = true;

			if((options & RegexOptions.Compiled) != 0)
			{
				if(!first)
				{
					s.Append(" Or ");
				}

				first = false;

				s.Append("RegexOptions.Compiled");
			}

			if((options & RegexOptions.CultureInvariant) != 0)
			{
				if(!first)
				{
					s.Append(" Or ");
				}

				first = false;

				s.Append("RegexOptions.CultureInvariant");
			}

			if((options & RegexOptions.ECMAScript) != 0)
			{
				if(!first)
				{
					s.Append(" Or ");
				}

				first = false;

				s.Append("RegexOptions.ECMAScript");
			}

			if((options & RegexOptions.ExplicitCapture) != 0)
			{
				if(!first)
				{
					s.Append(" Or ");
				}

				first = false;

				s.Append("RegexOptions.ExplicitCapture");
			}

			if((options & RegexOptions.IgnoreCase) != 0)
			{
				if(!first)
				{
					s.Append(" Or ");
				}

				first = false;

				s.Append("RegexOptions.IgnoreCase");
			}

			if((options & RegexOptions.IgnorePatternWhitespace) != 0)
			{
				if(!first)
				{
					s.Append(" Or ");
				}

				first = false;

				s.Append("RegexOptions.IgnorePatternWhitespace");
			}

			if((options & RegexOptions.Multiline) != 0)
			{
				if(!first)
				{
					s.Append(" Or ");
				}

				first = false;

				s.Append("RegexOptions.Multiline");
			}

			if((options & RegexOptions.RightToLeft) != 0)
			{
				if(!first)
				{
					s.Append(" Or ");
				}

				first = false;

				s.Append("RegexOptions.RightToLeft");
			}

			if((options & RegexOptions.Singleline) != 0)
			{
				if(!first)
				{
					s.Append(" Or ");
				}

				first = false;

				s.Append("RegexOptions.Singleline");
			}

			if(first)
			{
				s.Append("RegexOptions.None");
			}

			return s.ToString();
		}
	}
}
