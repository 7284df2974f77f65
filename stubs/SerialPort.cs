// Stand-in for System.IO.Ports.SerialPort, compiled into the program on non-Windows builds only.
// Mono's own class does not work on Linux (ReceivedBytesThreshold throws, DataReceived is never
// raised, Open fails on a pty), so this one does the same work on a tty or pty through libc:
// raw mode and speed with termios, read, write, and a watcher thread that raises DataReceived.
// It holds only the members the program calls.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.IO.Ports
{
	public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);

	public class SerialDataReceivedEventArgs : EventArgs
	{
	}

	public class SerialPort : Component
	{
		[DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
		[DllImport("libc")] static extern int close(int fd);
		[DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
		[DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
		[DllImport("libc")] static extern int ioctl(int fd, UIntPtr request, ref int arg);
		[DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
		[DllImport("libc")] static extern int tcsetattr(int fd, int when, byte[] termios);
		[DllImport("libc")] static extern void cfmakeraw(byte[] termios);
		[DllImport("libc")] static extern int cfsetspeed(byte[] termios, uint speed);

		const int O_RDWR = 2, O_NOCTTY = 0x100, TCSANOW = 0;
		static readonly UIntPtr FIONREAD = (UIntPtr)0x541B;
		// Linux termios speed codes for the rates the program sets.
		static readonly Dictionary<int, uint> speeds = new Dictionary<int, uint> {
			{ 2400, 11 }, { 4800, 12 }, { 9600, 13 }, { 19200, 14 }, { 38400, 15 },
			{ 57600, 0x1001 }, { 115200, 0x1002 }, { 921600, 0x1007 } };

		int fd = -1;
		int baudRate = 9600;
		int reported;
		readonly object sync = new object();

		public event SerialDataReceivedEventHandler DataReceived;

		public SerialPort()
		{
		}

		public SerialPort(IContainer container)
		{
			container.Add(this);
		}

		public SerialPort(string portName, int baudRate)
		{
			PortName = portName;
			BaudRate = baudRate;
		}

		public string PortName { get; set; } = "COM1";

		public int ReceivedBytesThreshold { get; set; } = 1;

		public bool IsOpen { get { return fd >= 0; } }

		public int BaudRate
		{
			get { return baudRate; }
			set
			{
				if (IsOpen) SetSpeed(fd, value);
				baudRate = value;
			}
		}

		public int BytesToRead
		{
			get
			{
				int n = 0;
				if (ioctl(fd, FIONREAD, ref n) < 0) throw new InvalidOperationException("The port is closed.");
				return n;
			}
		}

		public static string[] GetPortNames()
		{
			return Directory.GetFiles("/dev").Where(p => p.StartsWith("/dev/ttyS") || p.StartsWith("/dev/ttyUSB") || p.StartsWith("/dev/ttyACM")).OrderBy(p => p).ToArray();
		}

		static void SetSpeed(int fd, int rate)
		{
			byte[] termios = new byte[256];
			if (!speeds.ContainsKey(rate) || tcgetattr(fd, termios) < 0) throw new IOException("The port cannot take the rate " + rate + ".");
			cfmakeraw(termios);
			cfsetspeed(termios, speeds[rate]);
			if (tcsetattr(fd, TCSANOW, termios) < 0) throw new IOException("The port cannot take the rate " + rate + ".");
		}

		public void Open()
		{
			if (IsOpen) throw new InvalidOperationException("The port is already open.");
			int f = open(PortName, O_RDWR | O_NOCTTY);
			if (f < 0) throw new IOException("Cannot open " + PortName + " (errno " + Marshal.GetLastWin32Error() + ").");
			try
			{
				SetSpeed(f, baudRate);
			}
			catch
			{
				close(f);
				throw;
			}
			reported = 0;
			fd = f;
			new Thread(Watch) { IsBackground = true }.Start(f);
		}

		public void Close()
		{
			int f = fd;
			fd = -1;
			if (f >= 0) close(f);
		}

		protected override void Dispose(bool disposing)
		{
			Close();
			base.Dispose(disposing);
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			byte[] tmp = new byte[count];
			int n = (int)read(fd, tmp, (IntPtr)count);
			if (n < 0) throw new IOException("Read failed on " + PortName + ".");
			Array.Copy(tmp, 0, buffer, offset, n);
			lock (sync) reported = Math.Max(0, reported - n);
			return n;
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			byte[] tmp = new byte[count];
			Array.Copy(buffer, offset, tmp, 0, count);
			for (int done = 0; done < count;)
			{
				if (done > 0) Array.Copy(tmp, done, tmp, 0, count - done);
				int n = (int)write(fd, tmp, (IntPtr)(count - done));
				if (n < 0) throw new IOException("Write failed on " + PortName + ".");
				done += n;
			}
		}

		// Raises DataReceived once for each arrival of new bytes (at least ReceivedBytesThreshold
		// waiting), never again for bytes already reported and still unread.
		void Watch(object state)
		{
			int f = (int)state;
			while (fd == f)
			{
				int n = 0;
				ioctl(f, FIONREAD, ref n);
				bool raise;
				lock (sync)
				{
					raise = n > reported && n >= ReceivedBytesThreshold;
					if (raise) reported = n;
				}
				if (!raise)
				{
					Thread.Sleep(2);
					continue;
				}
				try
				{
					if (DataReceived != null && fd == f) DataReceived(this, new SerialDataReceivedEventArgs());
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine("SerialPort " + PortName + ": DataReceived handler failed: " + ex);
				}
			}
		}
	}
}
