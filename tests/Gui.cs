using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace stm32gpu.Tests
{
	/// <summary>
	/// Runs a form on its own UI thread, as the program does, and drives it from the test thread:
	/// every wait is bounded, and a test that waits too long fails.
	/// </summary>
	public sealed class Gui : IDisposable
	{
		Form root;
		readonly Thread thread;

		public Form Root
		{
			get { Until(() => root != null, 60, "the window"); return root; }
		}

		public Gui(Func<Form> make)
		{
			thread = new Thread(() => { Form f = make(); f.Shown += (s, e) => root = f; Application.Run(f); });
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		public static void Until(Func<bool> done, int seconds = 30, string what = "condition")
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (!done())
			{
				if (sw.Elapsed.TotalSeconds > seconds) throw new TimeoutException("Timed out waiting for " + what);
				Thread.Sleep(50);
			}
		}

		public T Do<T>(Func<T> f)
		{
			return (T)Root.Invoke(f);
		}

		public void Do(Action a)
		{
			Do<object>(() => { a(); return null; });
		}

		/// <summary>Starts an action that may open a modal window, without waiting for it.</summary>
		public Task<T> Start<T>(Func<T> f)
		{
			TaskCompletionSource<T> done = new TaskCompletionSource<T>();
			Root.BeginInvoke(new MethodInvoker(() => { try { done.SetResult(f()); } catch (Exception ex) { done.SetException(ex); } }));
			return done.Task;
		}

		public void Click(Control form, string name)
		{
			Button b = Find<Button>(form, name);
			Start(() => { b.PerformClick(); return 0; });
		}

		public T Form<T>(int seconds = 30) where T : Form
		{
			T f = null;
			Until(() => (f = Do(() => Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible))) != null, seconds, typeof(T).Name);
			return f;
		}

		public T Find<T>(Control parent, string name) where T : Control
		{
			return Do(() => (T)parent.Controls.Find(name, true).First());
		}

		public string TextOf(Control parent, string name)
		{
			Control c = Find<Control>(parent, name);
			return Do(() => c.Text);
		}

		/// <summary>Closes the message box the code shows, and returns its caption.</summary>
		public string DismissMessage()
		{
			Form box = null;
			Until(() => (box = Do(() => Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name.Contains("MessageBox")))) != null, 30, "a message box");
			string caption = Do(() => box.Text);
			box.Invoke(new MethodInvoker(box.Close));
			return caption;
		}

		/// <summary>Mouse and keyboard as a user's, on the display the tests run on.</summary>
		public static void Xdotool(string args)
		{
			Process.Start("xdotool", args).WaitForExit();
		}

		public static string TempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "stm32gpu-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Closes every window, newest first, until the window thread has ended, and aborts the thread
		/// after 5 s: a modal window ignores the closing of the one under it, Mono's message loop can
		/// outlive its closed window, and a window thread left running takes the X events that a later
		/// test's window waits for (Mono's TreeView then hangs in ScrollWindow).
		/// </summary>
		public void Dispose()
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (root != null && thread.IsAlive && sw.Elapsed.TotalSeconds < 5)
			{
				try
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToArray())
						f.BeginInvoke(new MethodInvoker(f.Close));
				}
				catch (Exception) { }
				thread.Join(500);
			}
			if (thread.IsAlive) thread.Abort();
			thread.Join(5000);
		}
	}

	/// <summary>
	/// The stand-in LCD module (stubs/lcd_module.py) on a pty, and what it logs.
	/// </summary>
	public sealed class LcdModule : IDisposable
	{
		static int count;
		public readonly string Port = "/dev/ttyUSB7" + (count++ % 10);
		public readonly string Dir = Gui.TempDir();
		readonly Process p;
		readonly List<string> lines = new List<string>();

		public LcdModule(int width = 160, int height = 120, string options = "")
		{
			string stub = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(stub, "stubs", "lcd_module.py"))) stub = Path.GetDirectoryName(stub);
			ProcessStartInfo si = new ProcessStartInfo("python3", string.Format("-u {0} --port {1} --width {2} --height {3} --drive {4}/drive --image {4}/image.bin --firmware {4}/firmware.bin {5}",
				Path.Combine(stub, "stubs", "lcd_module.py"), Port, width, height, Dir, options));
			si.UseShellExecute = false;
			si.RedirectStandardOutput = true;
			p = Process.Start(si);
			p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
			p.BeginOutputReadLine();
			WaitLog("stand-in on");
		}

		public string Drive { get { return Path.Combine(Dir, "drive"); } }

		public string WaitLog(string text, int seconds = 30)
		{
			string found = null;
			Gui.Until(() => { lock (lines) return (found = lines.FirstOrDefault(l => l.Contains(text))) != null; }, seconds, "module log: " + text);
			return found;
		}

		public int Count(string text)
		{
			lock (lines) return lines.Count(l => l.Contains(text));
		}

		public void Dispose()
		{
			Process.Start("kill", p.Id.ToString()).WaitForExit();
			p.WaitForExit(5000);
		}
	}
}
