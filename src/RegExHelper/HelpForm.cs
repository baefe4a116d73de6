/*
 * Builds the Help and About dialogs on BaseDialogForm. Each one creates its controls in display
 * order, adds a shared close button last, and then attaches a grid layouter whose row fractions
 * match that order. Help shows an embedded text resource, and About shows the product image above
 * an animated name and version.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Ixronex.Common;

namespace Ixronex.RegExHelper
{
	/// <summary>
	/// Shows the help text embedded as Settings.HelpFileResourceName, read-only.
	/// </summary>
	internal class HelpForm : BaseDialogForm
	{
		public HelpForm()
		{
			// The base constructor has already set Text to the product's name, so this produces
			// "Help - " followed by that name.
			Text = "Help - " + Text;
			ClientSize = new System.Drawing.Size(640, 480);

			ControlFactory f = new ControlFactory(MainPanel);
			RichTextBox content = f.CreateRichTextBox();
			using (StreamReader reader = new StreamReader(
				typeof(Settings).Assembly.GetManifestResourceStream(Settings.HelpFileResourceName)))
			{
				content.Text = reader.ReadToEnd();
			}
			content.ReadOnly = true;
			CreateCloseButton(f);

			// Rows follow creation order: the text box takes 90% of the height and the close
			// button 10%. The layouter is created last because it places only controls that
			// already exist until the panel is next resized.
			new VariableGridControlLayerOuter(MainPanel, new double[] { 0.9, 0.1 }, new double[] { 1.0 });
		}

		/// <summary>
		/// Enter and Escape close the dialog too.
		/// </summary>
		internal static void CreateCloseButton(ControlFactory f)
		{
			// The handler finds the form through its sender, so the same button works in any
			// dialog.
			Button closeButton = f.CreateButton("&Close", delegate(object sender, EventArgs e)
			{
				((Control)sender).FindForm().Close();
			});
			// FindForm succeeds only if the factory's parent is already inside a form, which
			// MainPanel is from the base constructor.
			Form form = closeButton.FindForm();
			form.AcceptButton = closeButton;
			form.CancelButton = closeButton;
		}
	}

	/// <summary>
	/// The product's image over its name and version, which a FancyDisplay cycles.
	/// </summary>
	internal class AboutForm : BaseDialogForm
	{
		public AboutForm()
		{
			Text = "About " + Text;

			PictureBox picture = new PictureBox();
			picture.Image = Settings.RegexHelperImage;
			picture.SizeMode = PictureBoxSizeMode.CenterImage;
			MainPanel.Controls.Add(picture);

			string version = "Version " + typeof(Settings).Assembly.GetName().Version.ToString();
			FancyDisplay display = new FancyDisplay();
			// The durations add up to six seconds: the name for two, the version fading in for
			// one, shown for two, then fading out for one.
			display.AddAction(new FancyStaticText(ApplicationName), TimeSpan.FromSeconds(2));
			display.AddAction(new FancyFadeText(version, 0.0, 1.0), TimeSpan.FromSeconds(1));
			display.AddAction(new FancyStaticText(version), TimeSpan.FromSeconds(2));
			display.AddAction(new FancyFadeText(version, 1.0, 0.0), TimeSpan.FromSeconds(1));
			MainPanel.Controls.Add(display);
			HelpForm.CreateCloseButton(new ControlFactory(MainPanel));

			// Rows: the picture gets 45%, the display 40% and the close button 15%, in the order
			// they were added.
			new VariableGridControlLayerOuter(MainPanel, new double[] { 0.45, 0.4, 0.15 }, new double[] { 1.0 });
		}
	}
}
