/*
 * Captures a snapshot for a crash: the running assembly's name and version, the OS and CLR
 * versions, the process working set, and an exception's message and stack trace, all gathered by
 * Create.
 */
using System;
using System.Reflection;

namespace Ixronex.Common
{
	internal class CrashReport
	{
		public string ProductName;
		public string ProductVersion;
		public string OSVersion;
		public string ClrVersion;
		public long WorkingSet;

		public string ExceptionMessage;
		public string StackTrace;

		private CrashReport()
		{
			WorkingSet = 0;
		}

		public int ProductState
		{
			get { return (ProductVersion.Length * (int)WorkingSet) + 1; }
		}

		public static CrashReport Create(Exception e)
		{
			CrashReport report = new CrashReport();

			AssemblyName thisAssemblyName = Assembly.GetExecutingAssembly().GetName();
			report.ProductName = thisAssemblyName.Name;
			report.ProductVersion = thisAssemblyName.Version.ToString();
			report.OSVersion = Environment.OSVersion.ToString();
			report.ClrVersion = Environment.Version.ToString();
			report.WorkingSet = Environment.WorkingSet;
			report.ExceptionMessage = e.Message;
			report.StackTrace = e.StackTrace.ToString();

			return report;
		}
	}
}
