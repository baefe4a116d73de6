using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Ixronex.RegExHelper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RegexHelper.Tests
{
	/// <summary>
	/// Drives the main window as Program builds it: finds its controls and menus, and pumps its
	/// messages while the matching runs on a worker thread.
	/// </summary>
	internal class WindowDriver : IDisposable
	{
		public MainForm Form = Program.CreateMainWindow();

		public WindowDriver()
		{
			Form.Show();
			Pump(() => Form.IsHandleCreated);
		}

		public RichTextBox Box(string name)
		{
			return (RichTextBox)Form.Controls.Find(name, true)[0];
		}

		public T Find<T>(Func<T, bool> match) where T : Control
		{
			Queue<Control> queue = new Queue<Control>();
			queue.Enqueue(Form);
			while (queue.Count > 0)
			{
				Control control = queue.Dequeue();
				T t = control as T;
				if (t != null && match(t))
					return t;
				foreach (Control child in control.Controls)
					queue.Enqueue(child);
			}
			throw new ArgumentException("no such control");
		}

		public MenuItem Menu(params string[] path)
		{
			Menu menu = Form.Menu;
			MenuItem item = null;
			foreach (string text in path)
			{
				item = null;
				foreach (MenuItem candidate in menu.MenuItems)
					if (candidate.Text.Replace("&", "") == text)
						item = candidate;
				menu = item;
			}
			return item;
		}

		public string Status
		{
			get { return Find<StatusBar>(s => true).Text; }
		}

		/// <summary>
		/// Types an expression and a source, and waits until the results show the given text.
		/// </summary>
		public void Match(string expression, string source, string expectedResult)
		{
			Box("Source").Text = source;
			Box("Expression").Text = expression;
			Pump(() => Box("Results").Text.Contains(expectedResult));
		}

		public void Pump(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!done())
			{
				Assert.True(DateTime.Now < end, "timed out waiting for the window");
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public void Dispose()
		{
			Form.Close();
			Form.Dispose();
		}
	}
}
