using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Ixronex.Common;

namespace Ixronex.RegExHelper
{
	/*
	RegexOptions Enumeration
	Provides enumerated values to use to set regular expression options.

	Remarks
	The following table lists the .NET Framework regular expression options.


	Member name			Description
	Compiled			Specifies that the regular expression is compiled to an assembly. This yields faster execution but increases startup time.
	CultureInvariant	Specifies that cultural differences in language is ignored. See Performing Culture-Insensitive Operations in the RegularExpressions Namespace for more information.
	ECMAScript			Enables ECMAScript-compliant behavior for the expression. This value can be used only in conjunction with the IgnoreCase, Multiline, and Compiled values. The use of this value with any other values results in an exception.
	ExplicitCapture		Specifies that the only valid captures are explicitly named or numbered groups of the form (?<name>…). This allows unnamed parentheses to act as noncapturing groups without the syntactic clumsiness of the expression (?:…).
	IgnoreCase			Specifies case-insensitive matching.
	IgnorePatternWhitespace	Eliminates unescaped white space from the pattern and enables comments marked with #. However, the IgnorePatternWhitespace value does not affect or eliminate white space in character classes. 
	Multiline				Multiline mode. Changes the meaning of ^ and $ so they match at the beginning and end, respectively, of any line, and not just the beginning and end of the entire string.
	None				Specifies that no options are set.
	RightToLeft			Specifies that the search will be from right to left instead of from left to right.
	Singleline				Specifies single-line mode. Changes the meaning of the dot (.) so it matches every character (instead of every character except \n).
	*/

	internal class OptionsControl : UserControl
	{
		/// <summary>
		/// Raised for every checkbox toggle, with the checkbox as sender; callers read Options
		/// again to get the new set.
		/// </summary>
		public EventHandler Changed = null;

		/// <summary>
		/// Builds the nine option checkboxes, all unchecked, so a new control reports
		/// RegexOptions.None until Options is set or a box is ticked.
		/// </summary>
		public OptionsControl()
		{
			ControlFactory c = new ControlFactory(this);

			_compiledCheckBox = c.CreateCheckBox("Compiled", false);
			_cultureInvariantCheckBox = c.CreateCheckBox("Culture Invariant", false);
			_ecmaScriptCheckBox = c.CreateCheckBox("ECMA Script", false);
			_explicitCaptureCheckBox = c.CreateCheckBox("Explicit Capture", false);
			_ignoreCaseCheckBox = c.CreateCheckBox("Ignore Case", false);
			_ignorePatternWhitespaceCheckBox = c.CreateCheckBox("Ignore Pattern Whitespace", false);
			_multilineCheckBox = c.CreateCheckBox("Multiline", false);
			_rightToLeftCheckBox = c.CreateCheckBox("Right To Left", false);
			_singleLineCheckBox = c.CreateCheckBox("Single Line", false);

			// One tooltip component serves all nine checkboxes; each text repeats the option
			// description from the table above.
			System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip();

			toolTip.SetToolTip(_compiledCheckBox, "Specifies that the regular expression is compiled to an assembly. This yields faster execution but increases startup time. ");
			toolTip.SetToolTip(_cultureInvariantCheckBox, "Specifies that cultural differences in language is ignored. See Performing Culture-Insensitive Operations in the RegularExpressions Namespace for more information. ");
			toolTip.SetToolTip(_ecmaScriptCheckBox, "Enables ECMAScript-compliant behavior for the expression. This value can be used only in conjunction with the IgnoreCase, Multiline, and Compiled values. The use of this value with any other values results in an exception. ");
			toolTip.SetToolTip(_explicitCaptureCheckBox, "Specifies that the only valid captures are explicitly named or numbered groups of the form (?<name>…). This allows unnamed parentheses to act as noncapturing groups without the syntactic clumsiness of the expression (?:…). ");
			toolTip.SetToolTip(_ignoreCaseCheckBox, "Specifies case-insensitive matching. ");
			toolTip.SetToolTip(_ignorePatternWhitespaceCheckBox, "Eliminates unescaped white space from the pattern and enables comments marked with #. However, the IgnorePatternWhitespace value does not affect or eliminate white space in character classes.  ");
			toolTip.SetToolTip(_multilineCheckBox, "Multiline mode. Changes the meaning of ^ and $ so they match at the beginning and end, respectively, of any line, and not just the beginning and end of the entire string. ");
			toolTip.SetToolTip(_rightToLeftCheckBox, "Specifies that the search will be from right to left instead of from left to right. ");
			toolTip.SetToolTip(_singleLineCheckBox, "Specifies single-line mode. Changes the meaning of the dot (.) so it matches every character (instead of every character except \\n). ");

			// Every checkbox shares one handler, so a single Changed subscription covers all
			// options.
			_compiledCheckBox.CheckedChanged += new EventHandler(Any_CheckedChanged);
			_cultureInvariantCheckBox.CheckedChanged += new EventHandler(Any_CheckedChanged);
			_ecmaScriptCheckBox.CheckedChanged += new EventHandler(Any_CheckedChanged);
			_explicitCaptureCheckBox.CheckedChanged += new EventHandler(Any_CheckedChanged);
			_ignoreCaseCheckBox.CheckedChanged += new EventHandler(Any_CheckedChanged);
			_ignorePatternWhitespaceCheckBox.CheckedChanged += new EventHandler(Any_CheckedChanged);
			_multilineCheckBox.CheckedChanged += new EventHandler(Any_CheckedChanged);
			_rightToLeftCheckBox.CheckedChanged += new EventHandler(Any_CheckedChanged);
			_singleLineCheckBox.CheckedChanged += new EventHandler(Any_CheckedChanged);

			// create 9 x 1 grid
			new GridControlLayerOuter(this, 9, 1);
		}

		/// <summary>
		/// Maps each checkbox to one RegexOptions flag; the getter ORs the ticked ones together,
		/// e.g. Ignore Case plus Multiline gives IgnoreCase | Multiline.
		/// </summary>
		public System.Text.RegularExpressions.RegexOptions Options
		{
			get
			{
				RegexOptions options = RegexOptions.None;

				// No combination is blocked here: ECMA Script can be ticked with options other
				// than IgnoreCase, Multiline and Compiled, and the Regex constructor then throws.
				if(_compiledCheckBox.Checked)
				{
					options |= RegexOptions.Compiled;
				}

				if(_cultureInvariantCheckBox.Checked)
				{
					options |= RegexOptions.CultureInvariant;
				}

				if(_ecmaScriptCheckBox.Checked)
				{
					options |= RegexOptions.ECMAScript;
				}

				if(_explicitCaptureCheckBox.Checked)
				{
					options |= RegexOptions.ExplicitCapture;
				}

				if(_ignoreCaseCheckBox.Checked)
				{
					options |= RegexOptions.IgnoreCase;
				}

				if(_ignorePatternWhitespaceCheckBox.Checked)
				{
					options |= RegexOptions.IgnorePatternWhitespace;
				}

				if(_multilineCheckBox.Checked)
				{
					options |= RegexOptions.Multiline;
				}

				if(_rightToLeftCheckBox.Checked)
				{
					options |= RegexOptions.RightToLeft;
				}

				if(_singleLineCheckBox.Checked)
				{
					options |= RegexOptions.Singleline;
				}

				return options;
			}

			// The setter ticks the boxes for flags present in the value and unticks the others, so
			// the getter returns the flags that were assigned.
			set
			{
				// Each box whose state changes raises CheckedChanged, so Changed can fire once per
				// changed flag during one assignment.
				if((value & RegexOptions.Compiled) != 0)
				{
					_compiledCheckBox.CheckState = CheckState.Checked;
				}
				else
				{
					_compiledCheckBox.CheckState = CheckState.Unchecked;
				}

				if((value & RegexOptions.CultureInvariant) != 0)
				{
					_cultureInvariantCheckBox.CheckState = CheckState.Checked;
				}
				else
				{
					_cultureInvariantCheckBox.CheckState = CheckState.Unchecked;
				}

				if((value & RegexOptions.ECMAScript) != 0)
				{
					_ecmaScriptCheckBox.CheckState = CheckState.Checked;
				}
				else
				{
					_ecmaScriptCheckBox.CheckState = CheckState.Unchecked;
				}

				if((value & RegexOptions.ExplicitCapture) != 0)
				{
					_explicitCaptureCheckBox.CheckState = CheckState.Checked;
				}
				else
				{
					_explicitCaptureCheckBox.CheckState = CheckState.Unchecked;
				}

				if((value & RegexOptions.IgnoreCase) != 0)
				{
					_ignoreCaseCheckBox.CheckState = CheckState.Checked;
				}
				else
				{
					_ignoreCaseCheckBox.CheckState = CheckState.Unchecked;
				}

				if((value & RegexOptions.IgnorePatternWhitespace) != 0)
				{
					_ignorePatternWhitespaceCheckBox.CheckState = CheckState.Checked;
				}
				else
				{
					_ignorePatternWhitespaceCheckBox.CheckState = CheckState.Unchecked;
				}

				if((value & RegexOptions.Multiline) != 0)
				{
					_multilineCheckBox.CheckState = CheckState.Checked;
				}
				else
				{
					_multilineCheckBox.CheckState = CheckState.Unchecked;
				}

				if((value & RegexOptions.Singleline) != 0)
				{
					_singleLineCheckBox.CheckState = CheckState.Checked;
				}
				else
				{
					_singleLineCheckBox.CheckState = CheckState.Unchecked;
				}

				if((value & RegexOptions.RightToLeft) != 0)
				{
					_rightToLeftCheckBox.CheckState = CheckState.Checked;
				}
				else
				{
					_rightToLeftCheckBox.CheckState = CheckState.Unchecked;
				}
			}
		}

		/// <summary>
		/// Forwards to Changed only when someone has subscribed, since invoking a null delegate
		/// would throw.
		/// </summary>
		private void Any_CheckedChanged(object sender, EventArgs e)
		{
			if(Changed != null)
			{
				Changed(sender, e);
			}
		}

		private CheckBox _compiledCheckBox;
		private CheckBox _cultureInvariantCheckBox;
		private CheckBox _ecmaScriptCheckBox;
		private CheckBox _explicitCaptureCheckBox;
		private CheckBox _ignoreCaseCheckBox;
		private CheckBox _ignorePatternWhitespaceCheckBox;
		private CheckBox _multilineCheckBox;
		private CheckBox _rightToLeftCheckBox;
		private CheckBox _singleLineCheckBox;
	}
}
