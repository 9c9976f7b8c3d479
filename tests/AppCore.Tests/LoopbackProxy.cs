using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AppCore.Tests
{
	/// <summary>
	/// An HTTP proxy on 127.0.0.1 that answers every request itself, set as WebRequest.DefaultWebProxy
	/// while it lives, so AppCore's requests to its servers' http URLs land here.
	/// </summary>
	public class LoopbackProxy : IDisposable
	{
		private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly Func<string, string, Tuple<int, string>> _reply;
		private readonly IWebProxy _previousProxy = WebRequest.DefaultWebProxy;

		/// <summary>Request line and body of each request received.</summary>
		public readonly List<Tuple<string, string>> Requests = new List<Tuple<string, string>>();

		/// <param name="reply">Given the request line and body, returns the status code and body to send.</param>
		public LoopbackProxy(Func<string, string, Tuple<int, string>> reply)
		{
			_reply = reply;
			_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/");
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					using (TcpClient client = _listener.AcceptTcpClient())
					{
						NetworkStream stream = client.GetStream();
						var reader = new StreamReader(stream, Encoding.UTF8);
						string requestLine = reader.ReadLine();
						int length = 0;
						string line;
						while (!string.IsNullOrEmpty(line = reader.ReadLine()))
						{
							if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
								length = int.Parse(line.Substring(15).Trim());
						}
						var body = new char[length];
						int read = 0;
						while (read < length)
							read += reader.Read(body, read, length - read);

						string bodyText = new string(body);
						lock (Requests)
							Requests.Add(Tuple.Create(requestLine, bodyText));

						Tuple<int, string> reply = _reply(requestLine, bodyText);
						byte[] content = Encoding.UTF8.GetBytes(reply.Item2);
						byte[] head = Encoding.ASCII.GetBytes(String.Format(
							"HTTP/1.1 {0} X\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
							reply.Item1, content.Length));
						stream.Write(head, 0, head.Length);
						stream.Write(content, 0, content.Length);
					}
				}
			}
			catch (Exception)
			{
				// The listener was stopped.
			}
		}

		public void Dispose()
		{
			WebRequest.DefaultWebProxy = _previousProxy;
			_listener.Stop();
		}
	}
}
