// A stand-in for the product web service (productservice.asmx), which cannot be reached from
// here. It is not the real service: an HTTP server on 127.0.0.1 that answers the SOAP 1.1 call
// ReportCrash as ProductService sends it, appends each report to a file, prints it, and answers
// with the report's number. The program reaches it through the proxy setting
// http_proxy=http://127.0.0.1:<port>, so the URLs in the code stay as they are.
//
// Usage: ProductServiceStub.exe [port, 0 for any free one] [reports file]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;

internal static class ProductServiceStub
{
	private const string ServiceNamespace = "http://tempuri.org/";

	private static readonly string[] Fields = { "productName", "productVersion", "productState",
		"osVersion", "clrVersion", "workingSet", "exceptionMessage", "stackTrace" };

	private static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
		string reportsFile = args.Length > 1 ? args[1] : "crash-reports.txt";

		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("ProductService stand-in listening on http://127.0.0.1:{0}/, reports to {1}",
			((IPEndPoint)listener.LocalEndpoint).Port, reportsFile);

		while (true)
		{
			using (TcpClient client = listener.AcceptTcpClient())
			{
				try
				{
					Answer(client.GetStream(), reportsFile);
				}
				catch (Exception e)
				{
					Console.WriteLine("request failed: {0}", e.Message);
				}
			}
		}
	}

	private static void Answer(NetworkStream stream, string reportsFile)
	{
		string requestLine = ReadLine(stream);
		string soapAction = null;
		int contentLength = 0;
		string line;
		while ((line = ReadLine(stream)).Length > 0)
		{
			int colon = line.IndexOf(':');
			string name = line.Substring(0, colon).Trim().ToLowerInvariant();
			string value = line.Substring(colon + 1).Trim();
			if (name == "content-length")
				contentLength = int.Parse(value);
			else if (name == "soapaction")
				soapAction = value.Trim('"');
			else if (name == "expect" && value.ToLowerInvariant() == "100-continue")
				Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
		}
		byte[] body = new byte[contentLength];
		for (int read = 0; read < contentLength; )
			read += stream.Read(body, read, contentLength - read);

		Console.WriteLine(requestLine);
		if (soapAction != ServiceNamespace + "ReportCrash")
		{
			Write(stream, "HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
			return;
		}

		XmlDocument envelope = new XmlDocument();
		envelope.LoadXml(Encoding.UTF8.GetString(body));
		XmlElement call = (XmlElement)envelope.GetElementsByTagName("ReportCrash", ServiceNamespace)[0];
		StringBuilder report = new StringBuilder();
		foreach (string field in Fields)
		{
			XmlNode node = call[field, ServiceNamespace];
			report.AppendFormat("{0}: {1}\r\n", field, node == null ? "" : node.InnerText);
		}

		int number = 1;
		if (File.Exists(reportsFile))
			foreach (string reportLine in File.ReadAllLines(reportsFile))
				if (reportLine.StartsWith("=== report "))
					number++;
		string text = string.Format("=== report {0}, {1:u}\r\n{2}\r\n", number, DateTime.UtcNow, report);
		File.AppendAllText(reportsFile, text);
		Console.Write(text);

		string result = "Crash report " + number + " received";
		string response = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
			"<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
			"<soap:Body><ReportCrashResponse xmlns=\"" + ServiceNamespace + "\">" +
			"<ReportCrashResult>" + result + "</ReportCrashResult>" +
			"</ReportCrashResponse></soap:Body></soap:Envelope>";
		byte[] responseBytes = Encoding.UTF8.GetBytes(response);
		Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " +
			responseBytes.Length + "\r\nConnection: close\r\n\r\n");
		stream.Write(responseBytes, 0, responseBytes.Length);
	}

	private static string ReadLine(NetworkStream stream)
	{
		StringBuilder line = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) != -1 && b != '\n')
			if (b != '\r')
				line.Append((char)b);
		return line.ToString();
	}

	private static void Write(NetworkStream stream, string text)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
	}
}
