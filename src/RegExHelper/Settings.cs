/*
 * Holds the program's fixed look and resource names in static members. These cover fonts and
 * colours for expression, source, match and error text, plus file and resource names. An icon and
 * an image are loaded from embedded resources on first use.
 */
using System.Drawing;

using Ixronex.Common;

namespace Ixronex.RegExHelper
{
	internal static class Settings
	{
		/// <summary>
		/// Colours repeat every six groups: 1 is red, 7 is red again, and 0, 6 and 12 are black. A
		/// negative group gives a negative remainder, which also falls to black.
		/// </summary>
		public static System.Drawing.Color MatchSourceColor(int group)
		{
			switch(group % 6)
			{
				case 1:
					return Color.Red;

				case 2:
					return Color.Green;

				case 3:
					return Color.Blue;

				case 4:
					return Color.Purple;

				case 5:
					return Color.Brown;

				case 0:
				default:
					return Color.Black;
			}
		}

		public static System.Drawing.Color MatchBackColor
		{
			get
			{
				return Color.Yellow;
			}
		}
		public static long ProductKey = 1530;

		public static string ApplicationName = "Regex Helper";

		public static string HelpFileResourceName = "RegexHelper.Helper";

		public static string UserScrapsFile
		{
			get
			{
				// Joins the settings directory and the file name with a backslash.
				return LocalUserSettings.Directory + "\\Scraps.xml";
			}
		}

		public static string StockScrapsResourceName
		{
			get
			{
				return "StockScraps.xml";
			}
		}

		/// <summary>
		/// Each font is created once, when the class is first used, and is shared by every reader.
		/// </summary>
		public static System.Drawing.Font NormalExpressionFont = new Font("Courier New", 10);
		public static System.Drawing.Font NormalSourceFont = new Font("Verdana", 10);
		public static System.Drawing.Font NormalResultFont = new Font("Verdana", 10);

		/// <summary>
		/// Built from system colour names, so these follow the user's Windows colour scheme.
		/// </summary>
		public static System.Drawing.Color NormalSourceColor = Color.FromName( 
			System.Drawing.KnownColor.WindowText.ToString());
		public static System.Drawing.Color NormalSourceBackColor = Color.FromName(
			System.Drawing.KnownColor.Window.ToString());

		public static System.Drawing.Font MatchSourceFont = new Font("Verdana", 10);

		public static System.Drawing.Font ErrorFont = new Font("Verdana", 10, System.Drawing.FontStyle.Bold);
		public static System.Drawing.Color ErrorColor = Color.FromArgb(235,0,0);

		public static System.Drawing.Icon RegexHelperIcon
		{
			get
			{
				// Loaded from the assembly's embedded resource on the first read, then cached in
				// the static field for later reads.
				if(_regexHelperIcon == null)
				{
					_regexHelperIcon = new Icon(typeof(Settings).Assembly.GetManifestResourceStream("RegexHelper.ico"));
				}

				return _regexHelperIcon;
			}
		}

		public static System.Drawing.Image RegexHelperImage
		{
			get
			{
				if(_regexHelperImage == null)
				{
					_regexHelperImage = new Bitmap(typeof(Settings).Assembly.GetManifestResourceStream("RegexHelper.png"));
				}

				return _regexHelperImage;
			}
		}
		
		private static System.Drawing.Icon _regexHelperIcon = null;
		private static System.Drawing.Image _regexHelperImage = null;
	}
}
