using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace stm32gpu.Tests
{
	public class DeviceTests
	{
		public static int[] Pixels(Image img)
		{
			Bitmap b = new Bitmap(img);
			return Enumerable.Range(0, b.Width * b.Height).Select(i => b.GetPixel(i % b.Width, i / b.Width).ToArgb()).ToArray();
		}

		/// <summary>
		/// A font file as create_font lays it out (signature, tagged header, 224 widths, glyphs):
		/// us-ascii at height 16, every glyph a solid 8x16 block.
		/// </summary>
		public static void BlockFont(string path)
		{
			byte[] head = { 0xFE, 0xFC, 0x4C, 0x50, 6, 0, 0x13, 2, 4, 0x10, 1, 16 };
			byte[] data = Enumerable.Repeat((byte)0xFF, head.Length + 224 + 224 * 16).ToArray();
			head.CopyTo(data, 0);
			for (int i = 0; i < 224; i++) data[head.Length + i] = 8;
			File.WriteAllBytes(path, data);
		}

		/// <summary>
		/// Makes and saves, through MainForm, a two-page project with a picture and a font that btn1 uses.
		/// </summary>
		public static string SavedProject(Gui g, string dir, int w, int h, string port)
		{
			MainForm mf = (MainForm)g.Root;
			string path = Path.Combine(dir, "demo.lcs");
			BlockFont(Path.Combine(dir, "blk.zk"));
			using (Bitmap pic = new Bitmap(20, 10)) pic.Save(Path.Combine(dir, "logo.bmp"));
			g.Do(() =>
			{
				mf.NewProject(w, h);
				mf.Font_sendTo("blk", SystemFonts.DefaultFont, SystemFonts.DefaultFont, 16);
				mf.AddPicture(Path.Combine(dir, "logo.bmp"));
				mf.AddWidget(arr_key.objType_Button);
				mf.SetAttribute("str_font", Path.Combine(dir, "blk.zk"));
				mf.AddPage("page2");
				mf.AddWidget(arr_key.objType_Label);
				g.Find<ComboBox>(mf, "cb_port").Text = port;
				mf.SaveProject(path);
			});
			return path;
		}

		[Fact]
		public void RunConnectsUploadsTheImageAndSendsCommands()
		{
			string dir = Gui.TempDir();
			Environment.CurrentDirectory = dir;
			using (LcdModule lcd = new LcdModule(160, 120))
			using (Gui g = new Gui(() => new MainForm()))
			{
				SavedProject(g, dir, 160, 120, lcd.Port);
				g.Click(g.Root, "btn_run");
				lcd.WaitLog("handshake done");
				baudrateSet bs = g.Form<baudrateSet>();
				g.Click(bs, "bt_next");
				gpu_run run = g.Form<gpu_run>();
				Gui.Until(() => g.TextOf(run, "txt_rx").Contains("Connected LCD Resolution Matched."), 30, "connected");
				Assert.DoesNotContain("Error", g.TextOf(bs, "txt_rx") + g.TextOf(run, "txt_rx"));

				g.Click(run, "btn_dfu");
				lcd.WaitLog("image ", 120);
				Gui.Until(() => g.TextOf(run, "txt_rx").Contains("Upload Completed!"), 30, "upload completed");
				Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "file.hex")), File.ReadAllBytes(Path.Combine(lcd.Dir, "image.bin")));

				PictureBox preview = g.Find<PictureBox>(run, "gpu_pic_run");
				int[] before = g.Do(() => Pixels(preview.Image));
				g.Do(() => g.Find<TextBox>(run, "txt_send").Text = "btn1.str=Hi");
				g.Click(run, "btn_send");
				lcd.WaitLog("cmd btn1.str=Hi");
				Assert.NotEqual(before, g.Do(() => Pixels(preview.Image)));
			}
		}

		[Fact]
		public void RunRefusesAResolutionTheModuleDoesNotReport()
		{
			using (LcdModule lcd = new LcdModule(160, 120))
			using (Gui g = new Gui(() => new gpu_run("", lcd.Port, "115200", 200, 100, false)))
			{
				Gui.Until(() => g.TextOf(g.Root, "txt_rx").Contains("LCD Resolution Not Matched"), 30, "mismatch");
				Assert.Contains("Connected LCD Resolution is 160*120", g.TextOf(g.Root, "txt_rx"));
				g.DismissMessage();
				Gui.Until(() => !g.Do(() => g.Find<Button>(g.Root, "btn_dfu").Enabled), 10, "upload disabled");
			}
		}
	}
}
