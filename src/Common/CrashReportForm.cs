/*
 * Modal dialog shown after a critical error that offers to send a crash report. The report is
 * captured from the exception as soon as the form is built, so the details view and the send use
 * the same data. Send and Don't Send both close the dialog, and only Send contacts the web
 * service.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Ixronex.Common
{
	internal class CrashReportForm : BaseDialogForm
	{
		private CrashReport _report;
		private Button _sendButton;
		private Button _dontSendButton;

		public static void Show(Exception e)
		{
			CrashReportForm form = new CrashReportForm(e);
			form.ShowDialog();
		}

		private CrashReportForm(Exception e)
		{
			Text = "Critical Error - " + Text;
			Icon = SystemIcons.Error;
			_report = CrashReport.Create(e);

			ControlFactory f1 = new ControlFactory(MainPanel);

			string message = string.Format("A critical error has been detected in {0} and it must be closed. {1}{2}",
				ApplicationName,
				"We apologize for the inconvenience. Please click the Send Report button to ",
				"send us a crash report to assist us in fixing the problem.");
			f1.CreateLabel(message);

			Panel showDetailsPanel = f1.CreatePanel();
			ControlFactory f2 = new ControlFactory(showDetailsPanel);

			f2.CreateLinkLabel("Show me the crash report", CrashReportLink_Click);

			// The button panel is created through f2, so it sits inside the details panel under
			// the link, giving the nesting that the three grids below lay out.
			Panel buttonPanel = f2.CreatePanel();
			ControlFactory f3 = new ControlFactory(buttonPanel);

			_sendButton = f3.CreateButton("&Send Report", SendButton_Click);
			_dontSendButton = f3.CreateButton("&Don't Send", DontSendButton_Click);

			new GridControlLayerOuter(buttonPanel, 1, 2);
			new GridControlLayerOuter(showDetailsPanel, 2, 1);
			new GridControlLayerOuter(MainPanel, 2, 1);
		}

		private void SendButton_Click(object sender, EventArgs e)
		{
			// The send runs synchronously on the UI thread. The form closes after ReportCrash
			// returns, or after a failed send has been told to the user.
			try
			{
				SendReport();
			}
			catch (Exception exception)
			{
				GeneralDialogHelper.ShowUserError("The crash report could not be sent. " + exception.Message);
			}
			Close();
		}

		private void DontSendButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void CrashReportLink_Click(object sender, EventArgs e)
		{
			// Opens the details as a nested modal dialog over this one, reusing the report already
			// captured.
			CrashDetailsForm detailsForm = new CrashDetailsForm(_report);
			detailsForm.ShowDialog();
		}

		private void SendReport()
		{
			ProductService service = new ProductService();
			// Replaces the endpoint that the ProductService constructor sets before the
			// synchronous ReportCrash call; any exception from the call propagates to
			// SendButton_Click.
			service.Url = "http://www.devtools.example/services/productservice.asmx";

			service.ReportCrash(_report.ProductName, _report.ProductVersion, _report.ProductState,
				_report.OSVersion, _report.ClrVersion, _report.WorkingSet,
				_report.ExceptionMessage, _report.StackTrace);
		}
	}
}
