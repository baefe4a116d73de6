using System;
using System.IO;

namespace Ixronex.Common
{
	internal static class LocalUserSettings
	{
		/// <summary>
		/// The product's per-user settings folder, created when missing.
		/// </summary>
		public static string Directory
		{
			get
			{
				string directory = Path.Combine(Path.Combine(Environment.GetFolderPath(
					Environment.SpecialFolder.LocalApplicationData), "Ixronex"), BaseDialogForm.ApplicationName);
				System.IO.Directory.CreateDirectory(directory);
				return directory;
			}
		}
	}
}
