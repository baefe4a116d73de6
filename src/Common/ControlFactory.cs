/*
 * Creates WinForms controls and appends each to one parent's Controls collection. The order of the
 * calls therefore fixes each control's index, and the grid layouters assign cells by that index.
 * Menu items are the exception: they go into the Menu passed in and never touch the parent.
 */
using System;
using System.Windows.Forms;

namespace Ixronex.Common
{
	/// <summary>
	/// Creates controls and adds them to one parent in call order, which is the order the grid
	/// layouters place them in.
	/// </summary>
	internal class ControlFactory
	{
		private Control _parent;

		public ControlFactory(Control parent)
		{
			_parent = parent;
		}

		public Label CreateLabel(string text)
		{
			Label label = new Label();
			label.Text = text;
			return Add(label);
		}

		/// <summary>
		/// LinkClicked has its own delegate type, so this wrapper adapts it to a plain EventHandler
		/// and passes the link arguments on as EventArgs.
		/// </summary>
		public LinkLabel CreateLinkLabel(string text, EventHandler clickHandler)
		{
			LinkLabel label = new LinkLabel();
			label.Text = text;
			label.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e)
			{
				clickHandler(sender, e);
			};
			return Add(label);
		}

		public Button CreateButton(string text, EventHandler clickHandler)
		{
			Button button = new Button();
			button.Text = text;
			button.Click += clickHandler;
			return Add(button);
		}

		/// <summary>
		/// A multiline box also gets a vertical scroll bar; a single-line box keeps the default.
		/// </summary>
		public TextBox CreateTextBox(bool multiline)
		{
			TextBox textBox = new TextBox();
			textBox.Multiline = multiline;
			if (multiline)
			{
				textBox.ScrollBars = ScrollBars.Vertical;
			}
			return Add(textBox);
		}

		public CheckBox CreateCheckBox(string text, bool isChecked)
		{
			CheckBox checkBox = new CheckBox();
			checkBox.Text = text;
			checkBox.Checked = isChecked;
			return Add(checkBox);
		}

		public Panel CreatePanel()
		{
			return Add(new Panel());
		}

		public RichTextBox CreateRichTextBox()
		{
			return Add(new RichTextBox());
		}

		/// <summary>
		/// Text "-" makes a separator. A null handler leaves the item without a click action, which
		/// suits items that only open a submenu.
		/// </summary>
		public MenuItem CreateMenuItem(string text, Menu parent, EventHandler clickHandler)
		{
			MenuItem menuItem = new MenuItem(text, clickHandler);
			parent.MenuItems.Add(menuItem);
			return menuItem;
		}

		/// <summary>
		/// Returns the control with its own type so that callers can keep configuring it. It lands
		/// at the end of the parent's Controls.
		/// </summary>
		private T Add<T>(T control) where T : Control
		{
			_parent.Controls.Add(control);
			return control;
		}
	}
}
