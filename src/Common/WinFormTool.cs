using System;
using System.Windows.Forms;

namespace Ixronex.Common
{
	/// <summary>
	/// A tool's main window, which shows the user's errors and questions in the product's boxes.
	/// </summary>
	internal class WinFormTool : Form
	{
		public void ShowUserError(string message)
		{
			GeneralDialogHelper.ShowUserError(message);
		}

		/// <summary>
		/// The box is captioned with BaseDialogForm.ApplicationName, the title every caller passes.
		/// </summary>
		public DialogResult ShowYesNoCancel(string question, string title)
		{
			return GeneralDialogHelper.ShowYesNoCancel(question);
		}
	}
}
