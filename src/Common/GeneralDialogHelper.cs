/*
 * Thin wrappers over MessageBox that put the application name in the caption and pick the icon and
 * buttons for each case: a fatal exception with its full ToString text, a user error, or a
 * Yes/No/Cancel question whose result is returned.
 */
using System;
using System.Windows.Forms;

namespace Ixronex.Common
{
	internal static class GeneralDialogHelper
	{
		public static void ShowUnhandledException(Exception e)
		{
			MessageBox.Show(e.ToString(),
				string.Format("{0} Fatal Error", BaseDialogForm.ApplicationName),
				MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
		}

		public static void ShowUserError(string message)
		{
			MessageBox.Show(message,
				string.Format("{0} Error", BaseDialogForm.ApplicationName),
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult ShowYesNoCancel(string message)
		{
			return MessageBox.Show(message, BaseDialogForm.ApplicationName,
				MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		}
	}
}
