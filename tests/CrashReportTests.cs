using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using Ixronex.Common;
using Ixronex.RegExHelper;
using Xunit;

namespace RegexHelper.Tests
{
	public class CrashReportTests
	{
		/// <summary>
		/// Throws and catches the exception so that it carries a stack trace, which an exception
		/// built without throwing lacks; the sending test reads the first line of that trace, and
		/// the details test looks for this method's name in it.
		/// </summary>
		private static Exception Thrown()
		{
			try
			{
				throw new InvalidOperationException("Scraps.xml <is> not XML");
			}
			catch (Exception e)
			{
				return e;
			}
		}

		[Fact]
		public void SendReportPostsTheReportToTheProductService()
		{
			string reports = Path.Combine(WindowDriver.TemporaryFolder(), "reports.txt");
			ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" 0 \"{1}\"",
				Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductServiceStub.exe"), reports));
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			using (Process stub = Process.Start(start))
			{
				try
				{
					string listening = stub.StandardOutput.ReadLine();
					string port = listening.Split(':')[2].Split('/')[0];
					Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
					// The dialog titles asserted below are compared with Settings.ApplicationName,
					// so the test sets it as CreateMainWindow does.
					BaseDialogForm.ApplicationName = Settings.ApplicationName;

					Exception e = Thrown();
					WindowDriver.Answer(() => CrashReportForm.Show(e), form =>
					{
						Assert.StartsWith("Critical Error - " + Settings.ApplicationName, form.Text);
						WindowDriver.Click(form, "Send Report");
					});
					Assert.Empty(Application.OpenForms);

					string sent = File.ReadAllText(reports);
					Assert.Contains("=== report 1,", sent);
					Assert.Contains("productName: RegexHelper\r\n", sent);
					Assert.Contains("exceptionMessage: Scraps.xml <is> not XML\r\n", sent);
					Assert.Contains("stackTrace: " + e.StackTrace.Split('\n')[0], sent);

					stub.Kill();
					stub.WaitForExit();
					// The click runs outside the answering timer, which then answers the error box; a
					// send that throws closes the dialog, so that the test fails and does not wait.
					WindowDriver.Answer(() => CrashReportForm.Show(e),
						form => form.BeginInvoke((Action)(() =>
						{
							try
							{
								WindowDriver.Click(form, "Send Report");
							}
							catch
							{
								form.Close();
								throw;
							}
						})),
						box =>
						{
							Assert.Equal(Settings.ApplicationName + " Error", box.Text);
							WindowDriver.Click(box, "OK");
						});
					Assert.Empty(Application.OpenForms);
				}
				finally
				{
					if (!stub.HasExited)
						stub.Kill();
				}
			}
		}

		[Fact]
		public void TheDetailsShowTheReportsFields()
		{
			BaseDialogForm.ApplicationName = Settings.ApplicationName;
			Exception e = Thrown();
			CrashReport report = CrashReport.Create(e);
			using (CrashDetailsForm details = new CrashDetailsForm(report))
			{
				string text = WindowDriver.Find<RichTextBox>(details, b => true).Text;
				Assert.Equal("Crash Report - " + Settings.ApplicationName, details.Text);
				Assert.Contains("Product Name:\tRegexHelper", text);
				Assert.Contains("Product Version:\t" + typeof(Settings).Assembly.GetName().Version, text);
				Assert.Contains("Product State:\t" + report.ProductState, text);
				Assert.Contains("OS Version:\t" + Environment.OSVersion, text);
				Assert.Contains("CLR version:\t" + Environment.Version, text);
				Assert.Contains("Exception Message:", text);
				Assert.Contains("Scraps.xml <is> not XML", text);
				// Searching only after the heading keeps a match in the message from counting as
				// the stack trace.
				Assert.Contains("Thrown", text.Substring(text.IndexOf("Stack Trace:")));
			}
		}
	}
}
