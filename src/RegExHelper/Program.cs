using System;
using System.Windows.Forms;

using Ixronex.Common;

namespace Ixronex.RegExHelper
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(CreateMainWindow());
		}

		/// <summary>
		/// Names the product for every dialog, then builds the main window.
		/// </summary>
		internal static MainForm CreateMainWindow()
		{
			BaseDialogForm.ApplicationName = Settings.ApplicationName;
			return new MainForm();
		}
	}
}
