using System;
using System.Threading;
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
			Application.ThreadException += Application_ThreadException;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			MainForm mainWindow;
			try
			{
				mainWindow = CreateMainWindow();
			}
			catch (Exception e)
			{
				CrashReportForm.Show(e);
				return;
			}
			Application.Run(mainWindow);
		}

		/// <summary>
		/// Names the product for every dialog, then builds the main window.
		/// </summary>
		internal static MainForm CreateMainWindow()
		{
			BaseDialogForm.ApplicationName = Settings.ApplicationName;
			return new MainForm();
		}

		/// <summary>
		/// The crash report says the program must be closed, so it ends after the report.
		/// </summary>
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			CrashReportForm.Show(e.Exception);
			Application.Exit();
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			GeneralDialogHelper.ShowUnhandledException((Exception)e.ExceptionObject);
		}
	}
}
