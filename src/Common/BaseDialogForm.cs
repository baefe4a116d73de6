using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixronex.Common
{
	/// <summary>
	/// Base of every dialog: captioned with the product's name, with a MainPanel that fills it and
	/// holds what the dialog's ControlFactory creates.
	/// </summary>
	internal class BaseDialogForm : Form
	{
		/// <summary>
		/// The product's name; the start sets it before any dialog opens.
		/// </summary>
		public static string ApplicationName;

		private Panel _mainPanel;

		public BaseDialogForm()
		{
			Text = ApplicationName;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(480, 320);
			Padding = new Padding(6);

			_mainPanel = new Panel();
			_mainPanel.Dock = DockStyle.Fill;
			Controls.Add(_mainPanel);
		}

		protected Panel MainPanel
		{
			get { return _mainPanel; }
		}
	}
}
