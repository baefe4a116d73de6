/*
 * Shows a crash report's fields as plain text in a read-only rich text box, with an OK button
 * below that closes the form. The text is built once in the constructor from the report passed in,
 * so later changes to that report do not show.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Drawing;

namespace Ixronex.Common
{
	internal class CrashDetailsForm : BaseDialogForm
	{
		private RichTextBox _contentTextBox;

		public CrashDetailsForm(CrashReport report)
		{
			Text = "Crash Report - " + Text;
			Icon = SystemIcons.Error;

			ControlFactory f1 = new ControlFactory(MainPanel);
			// Each line is a tab-separated label and value ending in CRLF, and a blank line
			// separates the environment block from the exception block.
			StringBuilder reportBuilder = new StringBuilder();

			reportBuilder.AppendFormat("Product Name:\t{0}\r\n", report.ProductName);
			reportBuilder.AppendFormat("Product Version:\t{0}\r\n", report.ProductVersion);
			reportBuilder.AppendFormat("Product State:\t{0}\r\n", report.ProductState);
			reportBuilder.AppendFormat("OS Version:\t{0}\r\n", report.OSVersion);
			reportBuilder.AppendFormat("CLR version:\t{0}\r\n", report.ClrVersion);
			reportBuilder.AppendFormat("Working Set:\t{0}\r\n\r\n", report.WorkingSet);

			reportBuilder.AppendFormat("Exception Message:\r\n{0}\r\n\r\n", report.ExceptionMessage);
			reportBuilder.AppendFormat("Stack Trace:\r\n{0}\r\n", report.StackTrace);

			_contentTextBox = f1.CreateRichTextBox();
			_contentTextBox.Text = reportBuilder.ToString();
			_contentTextBox.ReadOnly = true;

			Panel buttonPanel = f1.CreatePanel();
			ControlFactory f2 = new ControlFactory(buttonPanel);

			// Two empty labels on each side of OK make the five controls that the 1 by 5 grid
			// below lays out.
			f2.CreateLabel("");
			f2.CreateLabel("");
			Button okButton = f2.CreateButton("&OK", OkButton_Click);
			AcceptButton = okButton;
			okButton.Focus();
			f2.CreateLabel("");
			f2.CreateLabel("");

			new GridControlLayerOuter(buttonPanel, 1, 5);

			// The two weights sum to 1 and go with the two controls added to MainPanel: the text
			// box and the button panel.
			new VariableGridControlLayerOuter(MainPanel,
				new double[] { 0.875, 0.125 },
				new double[] { 1.0 });
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
