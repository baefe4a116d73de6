/*
 * Three small modal dialogs for scraps: naming a new one, renaming one and changing its value.
 * Each lays out twelve controls on a 6 by 2 grid and shows the scrap's value read-only. Each sets
 * DialogResult to OK or Cancel before closing, so the caller can tell which button ended it and
 * then read NewName or NewValue.
 */
using System;
using System.Windows.Forms;

namespace Ixronex.Common
{
	internal class NameScrapDialog : BaseDialogForm
	{
		private TextBox _newNameTextBox;

		public NameScrapDialog(string scrapValue)
		{
			ControlFactory f = new ControlFactory(MainPanel);

			f.CreateLabel("Name:");
			// Empty labels fill grid slots; the constructor creates exactly twelve controls to
			// match the 6 by 2 grid, so adding or removing a control changes the layout.
			_newNameTextBox = f.CreateTextBox(false);
			f.CreateLabel("");
			f.CreateLabel("");
			f.CreateLabel("");
			f.CreateLabel("");
			f.CreateLabel("Scrap Value:");
			RichTextBox content = f.CreateRichTextBox();
			// Bare LF line ends become CRLF before display.
			content.Text = scrapValue.Replace("\n", "\r\n");
			content.ReadOnly = true;
			// The value box is read-only and out of the tab order, so Tab moves between the name
			// box and the buttons.
			content.TabStop = false;
			content.AcceptsTab = false;
			f.CreateLabel("");
			f.CreateLabel("");

			AcceptButton = f.CreateButton("&OK", OkButton_Click);
			// Through AcceptButton and CancelButton, Enter clicks OK and Escape clicks Cancel.
			CancelButton = f.CreateButton("&Cancel", CancelButton_Click);

			new GridControlLayerOuter(MainPanel, 6, 2);
		}

		public string NewName
		{
			// Surrounding spaces are trimmed, so a name of only spaces comes back empty.
			get { return _newNameTextBox.Text.Trim(); }
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}

	internal class RenameScrapDialog : BaseDialogForm
	{
		private TextBox _newNameTextBox;

		public RenameScrapDialog(string oldName, string scrapValue)
		{
			ControlFactory f = new ControlFactory(MainPanel);

			f.CreateLabel("Old Name:");
			f.CreateLabel(oldName);
			f.CreateLabel("New Name:");
			_newNameTextBox = f.CreateTextBox(false);
			f.CreateLabel("");
			f.CreateLabel("");
			f.CreateLabel("Scrap Value:");
			RichTextBox content = f.CreateRichTextBox();
			content.Text = scrapValue.Replace("\n", "\r\n");
			content.ReadOnly = true;
			content.TabStop = false;
			content.AcceptsTab = false;
			f.CreateLabel("");
			f.CreateLabel("");

			AcceptButton = f.CreateButton("&OK", OkButton_Click);
			CancelButton = f.CreateButton("&Cancel", CancelButton_Click);

			new GridControlLayerOuter(MainPanel, 6, 2);
		}

		public string NewName
		{
			get { return _newNameTextBox.Text.Trim(); }
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}

	internal class RevalueScrapDialog : BaseDialogForm
	{
		private TextBox _newValueTextBox;

		public RevalueScrapDialog(string scrapName, string oldValue, string defaultNewValue)
		{
			ControlFactory f = new ControlFactory(MainPanel);

			f.CreateLabel("Scrap Name:");
			f.CreateLabel(scrapName);
			f.CreateLabel("");
			f.CreateLabel("");
			f.CreateLabel("Old Value:");
			RichTextBox content = f.CreateRichTextBox();
			content.Text = oldValue;
			content.ReadOnly = true;
			content.TabStop = false;
			content.AcceptsTab = false;
			f.CreateLabel("New Value:");
			_newValueTextBox = f.CreateTextBox(true);
			_newValueTextBox.Text = defaultNewValue.Replace("\n", "\r\n");
			// Selecting all on focus lets typing replace the suggested value at once.
			_newValueTextBox.GotFocus += NewValueTextBox_GotFocus;
			f.CreateLabel("");
			f.CreateLabel("");

			AcceptButton = f.CreateButton("&OK", OkButton_Click);
			CancelButton = f.CreateButton("&Cancel", CancelButton_Click);

			new GridControlLayerOuter(MainPanel, 6, 2);
		}

		public string NewValue
		{
			// Returned untrimmed, so leading and trailing spaces in the value are kept.
			get { return _newValueTextBox.Text; }
		}

		private void NewValueTextBox_GotFocus(object sender, EventArgs e)
		{
			_newValueTextBox.SelectAll();
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
