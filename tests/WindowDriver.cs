using System;
using System.Collections.Generic;
using System.IO;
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
		public MainForm Form;

		/// <summary>
		/// Each window gets an empty per-user settings folder, unless one is given.
		/// </summary>
		public WindowDriver(string dataHome = null)
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome ?? TemporaryFolder());
			Form = Program.CreateMainWindow();
			Form.Show();
			Pump(() => Form.IsHandleCreated);
		}

		public RichTextBox Box(string name)
		{
			return (RichTextBox)Form.Controls.Find(name, true)[0];
		}

		public static string TemporaryFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			return folder;
		}

		public T Find<T>(Func<T, bool> match) where T : Control
		{
			return Find(Form, match);
		}

		public static T Find<T>(Control root, Func<T, bool> match) where T : Control
		{
			Queue<Control> queue = new Queue<Control>();
			queue.Enqueue(root);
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

		/// <summary>
		/// Runs an action that opens modal windows, and answers each with the next handler.
		/// </summary>
		public static void Answer(Action action, params Action<Form>[] handlers)
		{
			List<Form> answered = new List<Form>();
			foreach (Form open in Application.OpenForms)
				answered.Add(open);
			int before = answered.Count;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
				{
					if (open.Visible && !answered.Contains(open) && answered.Count - before < handlers.Length)
					{
						answered.Add(open);
						handlers[answered.Count - before - 1](open);
						return;
					}
				}
			};
			timer.Start();
			action();
			timer.Stop();
			Assert.Equal(handlers.Length, answered.Count - before);
		}

		public static void Click(Form form, string button)
		{
			Find<Button>(form, b => b.Text.Replace("&", "") == button).PerformClick();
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
