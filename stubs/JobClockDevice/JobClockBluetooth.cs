// Stand-in for a JobClock's Bluetooth serial-port profile: the JobClock stand-in on a TCP port of 127.0.0.1, which the
// Bluetooth stand-in (InTheHand.Net.Personal) lists and connects to when BLUETOOTH_DEVICES names it. Commands and
// replies are a plain byte stream, framed by each command's length.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace JobClockDevice
{
	public class JobClockBluetooth : IDisposable
	{
		public const string Setting = "BLUETOOTH_DEVICES";

		private readonly JobClock _jobClock;
		private TcpListener _listener;

		public JobClockBluetooth(JobClock jobClock)
		{
			_jobClock = jobClock;
		}

		public int Port { get; private set; }

		/// <summary>
		/// Listens on the port (0: a free one) and adds "serial@port" to BLUETOOTH_DEVICES in this process, so the
		/// Bluetooth stand-in here discovers the clock under its serial number.
		/// </summary>
		public int Start(int port)
		{
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
			Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
			string devices = Environment.GetEnvironmentVariable(Setting);
			string entry = _jobClock.SerialNumber + "@" + Port;
			Environment.SetEnvironmentVariable(Setting, string.IsNullOrEmpty(devices) ? entry : devices + ";" + entry);
			new Thread(Accept) { IsBackground = true, Name = "JobClock Bluetooth" }.Start();
			return Port;
		}

		public void Dispose()
		{
			if (_listener != null)
				_listener.Stop();
		}

		private void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = _listener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					byte[] head = new byte[2];
					while (ReadFully(stream, head, 0, 1))
					{
						int length = JobClock.CommandLength(head[0], 0);
						if (head[0] == 0x1A && ReadFully(stream, head, 1, 1))
							length = JobClock.CommandLength(head[0], head[1]);
						byte[] command = new byte[Math.Max(length, 64)];
						Array.Copy(head, command, head[0] == 0x1A ? 2 : 1);
						if (length > 1 && !ReadFully(stream, command, head[0] == 0x1A ? 2 : 1, length - (head[0] == 0x1A ? 2 : 1)))
							return;
						lock (_jobClock)
						{
							foreach (byte[] reply in _jobClock.Answer(command))
								stream.Write(reply, 0, reply.Length);
						}
					}
				}
				catch (IOException)
				{
				}
			}
		}

		private static bool ReadFully(Stream stream, byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int n = stream.Read(buffer, offset, count);
				if (n <= 0)
					return false;
				offset += n;
				count -= n;
			}
			return true;
		}
	}
}
