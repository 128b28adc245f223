using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace AT89C2051Programmer
{
	/// <summary>
	/// The serial link to the Arduino Mega 2560. It is never shown. One request is carried at a
	/// time: a send made while an answer is awaited is not sent. Each response arrives as a length
	/// byte followed by that many bytes of packet, and the packet is handed to the callback.
	/// </summary>
	public class SerialPortForm : Form
	{
		public delegate void callbackDelegate(bool success, byte[] buffer);

		private SerialPort		port = new SerialPort();
		private string			portName = "";
		/// <summary>
		/// Callback of the request awaiting its answer, null when none is.
		/// </summary>
		private callbackDelegate	pending;
		private int				timeout;
		private bool			sent;
		private bool			running;

		public SerialPortForm(Form1 owner)
		{
			Owner = owner;
			port.BaudRate = 115200;
		}

		public void setPort(string name)
		{
			lock (port)
			{
				if (port.IsOpen)
				{
					port.Close();
				}
				portName = name;
			}
		}

		public void send(byte[] buffer, int timeoutMs, callbackDelegate callback)
		{
			lock (port)
			{
				if (pending != null)
				{
					return;
				}
				pending = callback;
				timeout = timeoutMs;
				try
				{
					if (!port.IsOpen)
					{
						port.PortName = portName;
						port.Open();
					}
					port.DiscardInBuffer();
					port.Write(buffer, 0, buffer.Length);
					sent = true;
				}
				catch (Exception)
				{
					// No port chosen, or it could not be opened: the callback is told so.
					sent = false;
				}
				// A send made from inside a callback is answered by the thread already running it.
				if (!running)
				{
					running = true;
					Thread t = new Thread(receive);
					t.IsBackground = true;
					t.Start();
				}
			}
		}

		private void receive()
		{
			while (true)
			{
				callbackDelegate callback;
				lock (port)
				{
					callback = pending;
					if (callback == null)
					{
						running = false;
						return;
					}
				}
				byte[] packet = null;
				if (sent)
				{
					try
					{
						port.ReadTimeout = timeout;
						packet = new byte[port.ReadByte()];
						for (int i = 0; i < packet.Length; )
						{
							i += port.Read(packet, i, packet.Length - i);
						}
					}
					catch (Exception)
					{
						// Timed out, or the port went away.
						packet = null;
					}
				}
				lock (port)
				{
					pending = null;
				}
				callback(packet != null, packet);
			}
		}
	}
}
