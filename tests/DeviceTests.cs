/*
 * Exercises the designer and its device windows end to end against a simulated LCD module that
 * runs as a separate process on a serial port and logs what it receives. Each test builds its
 * window through Gui on a separate UI thread, clicks buttons and sets fields from the test thread,
 * then waits, with a time limit, for either the window's receive text or the module's log. The
 * module's saved image, firmware and drive files are then compared byte for byte with what was
 * sent. SavedProject and BlockFont prepare the project and font that the run test uploads.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace stm32gpu.Tests
{
	/// <summary>
	/// Every test waits on real windows and a real child process, so each wait has a limit in
	/// seconds and a late reply fails the test as a timeout.
	/// </summary>
	public class DeviceTests
	{
		/// <summary>
		/// The tests call this inside g.Do, so the image is read on the window's thread.
		/// </summary>
		public static int[] Pixels(Image img)
		{
			Bitmap b = new Bitmap(img);
			// Walks the pixels row by row, so index i maps to (i % width, i / width); for a width
			// of 20, i = 45 reads (5, 2).
			return Enumerable.Range(0, b.Width * b.Height).Select(i => b.GetPixel(i % b.Width, i / b.Width).ToArgb()).ToArray();
		}

		/// <summary>
		/// A font file as create_font lays it out (signature, tagged header, 224 widths, glyphs):
		/// us-ascii at height 16, every glyph a solid 8x16 block.
		/// </summary>
		public static void BlockFont(string path)
		{
			// These header bytes are copied unchanged over the start of the buffer; the widths and
			// glyphs follow them.
			byte[] head = { 0xFE, 0xFC, 0x4C, 0x50, 6, 0, 0x13, 2, 4, 0x10, 1, 16 };
			// Gives 12 + 224 + 224 * 16 = 3820 bytes, all 0xFF, so each glyph's 16 row bytes have
			// every bit set and draw a full block.
			byte[] data = Enumerable.Repeat((byte)0xFF, head.Length + 224 + 224 * 16).ToArray();
			head.CopyTo(data, 0);
			// Every one of the 224 width bytes is set to 8, matching the block width.
			for (int i = 0; i < 224; i++) data[head.Length + i] = 8;
			File.WriteAllBytes(path, data);
		}

		/// <summary>
		/// Makes and saves, through MainForm, a two-page project with a picture and a font that btn1 uses.
		/// </summary>
		public static string SavedProject(Gui g, string dir, int w, int h, string port)
		{
			// Reading Root waits up to 60 s for the window to be shown.
			MainForm mf = (MainForm)g.Root;
			string path = Path.Combine(dir, "demo.lcs");
			// The font and the 20x10 picture must exist on disk before the UI calls below refer to
			// them by path.
			BlockFont(Path.Combine(dir, "blk.zk"));
			using (Bitmap pic = new Bitmap(20, 10)) pic.Save(Path.Combine(dir, "logo.bmp"));
			// All the MainForm calls run in one invoke on the window thread, in this order, so
			// each attribute lands on the widget added just before it.
			g.Do(() =>
			{
				mf.NewProject(w, h);
				mf.Font_sendTo("blk", SystemFonts.DefaultFont, SystemFonts.DefaultFont, 16);
				mf.AddPicture(Path.Combine(dir, "logo.bmp"));
				mf.AddWidget(arr_key.objType_Button);
				// Set right after the button is added, which the run test later reports as btn1 on
				// the main page.
				mf.SetAttribute("str_font", Path.Combine(dir, "blk.zk"));
				// Page two gets only a label, which the click test expects to find as lab1.
				mf.AddPage("page2");
				mf.AddWidget(arr_key.objType_Label);
				// The port is filled in before saving, and the run window later connects to the
				// module on it.
				g.Find<ComboBox>(mf, "cb_port").Text = port;
				mf.SaveProject(path);
			});
			return path;
		}

		[Fact]
		public void RunConnectsUploadsTheImageAndSendsCommands()
		{
			// The run step is expected to leave file.hex in the current directory, so both point
			// at the same temp folder.
			string dir = Gui.TempDir();
			Environment.CurrentDirectory = dir;
			using (LcdModule lcd = new LcdModule(160, 120))
			using (Gui g = new Gui(() => new MainForm()))
			{
				SavedProject(g, dir, 160, 120, lcd.Port);
				g.Click(g.Root, "btn_run");
				// The module's log confirms the handshake before the test looks for the baud rate
				// window.
				lcd.WaitLog("handshake done");
				baudrateSet bs = g.Form<baudrateSet>();
				g.Click(bs, "bt_next");
				gpu_run run = g.Form<gpu_run>();
				// Both windows' receive text is checked for "Error" only after the resolution
				// check has passed.
				Gui.Until(() => g.TextOf(run, "txt_rx").Contains("Connected LCD Resolution Matched."), 30, "connected");
				Assert.DoesNotContain("Error", g.TextOf(bs, "txt_rx") + g.TextOf(run, "txt_rx"));

				g.Click(run, "btn_dfu");
				// The image transfer gets 120 s rather than the usual 30.
				lcd.WaitLog("image ", 120);
				Gui.Until(() => g.TextOf(run, "txt_rx").Contains("Upload Completed!"), 30, "upload completed");
				byte[] image = File.ReadAllBytes(Path.Combine(lcd.Dir, "image.bin"));
				// The image the module stored must equal the file.hex written on the PC side, byte
				// for byte.
				Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "file.hex")), image);
				// The picture is stored under its bare name, without folder or .bmp, between NUL
				// bytes.
				Assert.Contains("\0logo\0", System.Text.Encoding.ASCII.GetString(image));    // the picture's bare name

				PictureBox preview = g.Find<PictureBox>(run, "gpu_pic_run");
				// The preview's pixels are captured before the command so that a redraw can be
				// detected afterwards.
				int[] before = g.Do(() => Pixels(preview.Image));
				g.Do(() => g.Find<TextBox>(run, "txt_send").Text = "btn1.str=Hi");
				g.Click(run, "btn_send");
				lcd.WaitLog("cmd btn1.str=Hi");
				Assert.NotEqual(before, g.Do(() => Pixels(preview.Image)));

				// A command longer than its frame's buffer and a size that is no number are refused.
				foreach (var c in new[] { Tuple.Create("btn1.str=" + new string('x', 60), "Error: Command longer than 51 bytes!"), Tuple.Create("btn1.w=abc", "Error: Not a valid value!") })
				{
					// The receive box is cleared first, so an earlier message cannot satisfy the
					// wait for this one; "btn1.str=" plus 60 x's is 69 characters, over the
					// 51-byte limit.
					g.Do(() => { g.Find<TextBox>(run, "txt_rx").Text = ""; g.Find<TextBox>(run, "txt_send").Text = c.Item1; });
					g.Click(run, "btn_send");
					Gui.Until(() => g.TextOf(run, "txt_rx").Contains(c.Item2), 10, c.Item2);
				}

				// A click on the preview names the shown page's object, after Show Page and after a typed form.
				Func<string> click = () =>
				{
					g.Do(() => g.Find<TextBox>(run, "txt_rx").Text = "");
					// Point (15, 15) inside the preview is turned into screen coordinates, because
					// xdotool moves the real pointer on the display.
					Point at = g.Do(() => preview.PointToScreen(new Point(15, 15)));
					Gui.Xdotool("mousemove " + at.X + " " + at.Y + " click 1");
					// The report text contains ",name:" once the click has been answered.
					Gui.Until(() => g.TextOf(run, "txt_rx").Contains(",name:"), 10, "the click's report");
					return g.TextOf(run, "txt_rx");
				};
				// Show Page switches the preview to page2, whose only object is the label added in
				// SavedProject.
				g.Do(() => g.Find<ComboBox>(run, "cb_cmd_ui").Text = "page2");
				g.Click(run, "btn_cmd_sned");
				lcd.WaitLog("page page2");
				Assert.StartsWith("page2,name:lab1.", click());
				// A typed "form main" goes back to the first page, where the button btn1 sits.
				g.Do(() => g.Find<TextBox>(run, "txt_send").Text = "form main");
				g.Click(run, "btn_send");
				lcd.WaitLog("cmd form main");
				Assert.StartsWith("main,name:btn1.", click());
			}
		}

		[Fact]
		public void RunRefusesAResolutionTheModuleDoesNotReport()
		{
			// The window is told to expect 200x100 while the module reports 160x120, so the check
			// must fail.
			using (LcdModule lcd = new LcdModule(160, 120))
			using (Gui g = new Gui(() => new gpu_run("", lcd.Port, "115200", 200, 100, false)))
			{
				Gui.Until(() => g.TextOf(g.Root, "txt_rx").Contains("LCD Resolution Not Matched"), 30, "mismatch");
				Assert.Contains("Connected LCD Resolution is 160*120", g.TextOf(g.Root, "txt_rx"));
				g.DismissMessage();
				// After the message box closes, the upload button must end up disabled within 10
				// s.
				Gui.Until(() => !g.Do(() => g.Find<Button>(g.Root, "btn_dfu").Enabled), 10, "upload disabled");
			}
		}

		[Fact]
		public void AReplyWithOneWrongChecksumByteIsRefused()
		{
			// Each window gets a fresh module whose --bad-crc argument corrupts one checksum byte
			// of a reply. First the baud rate reply, then the info reply.
			using (LcdModule lcd = new LcdModule(160, 120, "--bad-crc 14"))
			using (Gui g = new Gui(() => new baudrateSet("", lcd.Port, "115200", 160, 120, false)))
			{
				Gui.Until(() => g.TextOf(g.Root, "txt_rx").Contains("CRC Error"), 30, "the rate reply refused");
			}
			using (LcdModule lcd = new LcdModule(160, 120, "--bad-crc 21"))
			using (Gui g = new Gui(() => new gpu_run("", lcd.Port, "115200", 160, 120, false)))
			{
				Gui.Until(() => g.TextOf(g.Root, "txt_rx").Contains("CRC Error"), 30, "the info reply refused");
				// A refused info reply must not be followed by a resolution match.
				Assert.DoesNotContain("Resolution Matched", g.TextOf(g.Root, "txt_rx"));
			}
		}

		[Fact]
		public void FirmwareUpdateSendsTheWholeFile()
		{
			string dir = Gui.TempDir();
			// The cast keeps the low 8 bits, so i = 40 gives 280, stored as 24; the bytes vary
			// across all 70000.
			byte[] fw = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
			File.WriteAllBytes(Path.Combine(dir, "fw.bin"), fw);
			File.WriteAllBytes(Path.Combine(dir, "small.bin"), fw.Take(100).ToArray());
			using (LcdModule lcd = new LcdModule())
			using (Gui g = new Gui(() => new MainForm()))
			{
				g.Do(() => g.Find<ComboBox>(g.Root, "cb_port").Text = lcd.Port);
				// A message box comes before the update window, and it must be closed first.
				g.Click(g.Root, "btn_dfu");
				g.DismissMessage();
				appDfu dfu = g.Form<appDfu>();
				Gui.Until(() => g.TextOf(dfu, "fmtbshow").Contains("Connected!"), 30, "connected");
				g.Do(() => g.Find<TextBox>(dfu, "txt_path").Text = Path.Combine(dir, "fw.bin"));
				g.Click(dfu, "btn_dfu");
				// The module logs bytes received against the total, and the stored file must then
				// equal the source.
				lcd.WaitLog("firmware 70000 of 70000 bytes");
				Assert.Equal(fw, File.ReadAllBytes(Path.Combine(lcd.Dir, "firmware.bin")));

				// A firmware shorter than one packet goes as that one packet.
				g.Do(() => g.Find<TextBox>(dfu, "txt_path").Text = Path.Combine(dir, "small.bin"));
				g.Click(dfu, "btn_dfu");
				lcd.WaitLog("firmware 100 of 100 bytes");
				Assert.Equal(fw.Take(100).ToArray(), File.ReadAllBytes(Path.Combine(lcd.Dir, "firmware.bin")));
			}
		}

		[Fact]
		public void FileManagerListsUploadsDownloadsAndDeletes()
		{
			string dir = Gui.TempDir();
			byte[] hello = Enumerable.Range(0, 500).Select(i => (byte)i).ToArray();
			byte[] up = Enumerable.Range(0, 300).Select(i => (byte)(i * 3)).ToArray();
			File.WriteAllBytes(Path.Combine(dir, "up.bin"), up);
			File.WriteAllBytes(Path.Combine(dir, "tiny"), up.Take(100).ToArray());
			Directory.CreateDirectory(Path.Combine(dir, "local"));
			using (LcdModule lcd = new LcdModule())
			using (Gui g = new Gui(() => new MainForm()))
			{
				// The files are placed in the module's drive folder before the manager connects,
				// so the first listing includes them.
				File.WriteAllBytes(Path.Combine(lcd.Drive, "hello.txt"), hello);
				Directory.CreateDirectory(Path.Combine(lcd.Drive, "pics"));
				File.WriteAllBytes(Path.Combine(lcd.Drive, "pics", "b.bin"), up);
				g.Do(() => g.Find<ComboBox>(g.Root, "cb_port").Text = lcd.Port);
				g.Click(g.Root, "btn_files");
				file_down fm = g.Form<file_down>();
				TreeView tree = g.Find<TreeView>(fm, "fmtreeview");
				// Before any connection, the tree holds only the drive's root node "0:".
				Assert.Equal("0:", g.Do(() => tree.Nodes[0].Text));
				g.Click(fm, "btn_sp");
				g.Click(fm, "btn_refresh");
				// Searches only the direct children of the root node.
				Func<string, TreeNode> node = name => g.Do(() => tree.Nodes[0].Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == name));
				Gui.Until(() => node("hello.txt") != null && node("pics") != null, 30, "the listed files");

				// Download writes the selected node's file into the folder named in tbpath.
				g.Do(() => { g.Find<TextBox>(fm, "tbpath").Text = Path.Combine(dir, "local"); tree.SelectedNode = node("hello.txt"); });
				g.Start(() => { tree.ContextMenuStrip.Items["fmupItem"].PerformClick(); return 0; });
				// "file_size:500" matches the 500 bytes of hello.txt.
				Gui.Until(() => g.TextOf(fm, "fmtbshow").Contains("file_size:500"), 30, "the download");
				Assert.Equal(hello, File.ReadAllBytes(Path.Combine(dir, "local", "hello.txt")));

				// Upload File to the drive's root, then into a listed folder; the new node sits under the folder.
				Action<TreeNode, string, string> upload = (folder, file, stored) =>
				{
					g.Do(() => tree.SelectedNode = folder);
					g.Start(() => { tree.ContextMenuStrip.Items["fmadd_Item"].PerformClick(); return 0; });
					// Waits until a file dialog is open, or until more windows are open than the
					// main form and the file manager.
					Gui.Until(() => g.Do(() => Application.OpenForms.OfType<FileDialog>().Any() || Application.OpenForms.Count > 2), 30, "the file dialog");
					// A fixed half-second pause before typing the path into the dialog.
					System.Threading.Thread.Sleep(500);
					Gui.Xdotool("type --delay 20 " + Path.Combine(dir, file));
					Gui.Xdotool("key Return");
					// The module logs the full path where it stored the file inside its drive
					// folder.
					lcd.WaitLog("stored " + Path.Combine(lcd.Drive, stored));
					Assert.Equal(File.ReadAllBytes(Path.Combine(dir, file)), File.ReadAllBytes(Path.Combine(lcd.Drive, stored)));
				};
				upload(g.Do(() => tree.Nodes[0]), "up.bin", "up.bin");
				TreeNode pics = node("pics");
				// A file uploaded into the pics node is stored at pics/up.bin on the drive.
				upload(pics, "up.bin", "pics/up.bin");
				TreeNode added = g.Do(() => pics.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == "up.bin"));
				Assert.NotNull(added);

				// Delete in the folder removes that file from the module and its node from the tree.
				g.Do(() => tree.SelectedNode = added);
				// Delete acts on the selected node only; the copy in the root must survive.
				g.Start(() => { tree.ContextMenuStrip.Items["fmdel_Item"].PerformClick(); return 0; });
				lcd.WaitLog("deleted");
				Assert.False(File.Exists(Path.Combine(lcd.Drive, "pics", "up.bin")));
				Assert.True(File.Exists(Path.Combine(lcd.Drive, "up.bin")));
				// A node taken out of its tree has a null TreeView.
				Gui.Until(() => g.Do(() => added.TreeView == null), 10, "the deleted node gone");

				// A file shorter than one packet, with no extension, goes as that one packet.
				upload(g.Do(() => tree.Nodes[0]), "tiny", "tiny");
				// The 100-byte file fits in one packet, so the module's close reply gives size
				// 100.
				Gui.Until(() => g.TextOf(fm, "fmtbshow").Contains("Close:CLOCE OK,size:100"), 10, "the module's close reply");
			}
		}

		[Fact]
		public void FileManagerWithoutAPortSaysSoAndChangesNothing()
		{
			// The file manager is built with an empty port, so every action that needs the module
			// must fail.
			using (Gui g = new Gui(() => new file_down(false, "")))
			{
				file_down fm = (file_down)g.Root;
				TreeView tree = g.Find<TreeView>(fm, "fmtreeview");
				g.Click(fm, "btn_sp");
				Assert.Equal("Error", g.DismissMessage());
				// A failed connect leaves the button text at "Connect".
				Assert.Equal("Connect", g.TextOf(fm, "btn_sp"));
				// The file node is added directly on the window thread; no module ever listed it.
				TreeNode file = g.Do(() => { TreeNode n = new TreeNode("a.bin"); n.ImageIndex = 1; tree.Nodes[0].Nodes.Add(n); return n; });
				// Delete on the file and upload to the root must each show an error box.
				foreach (var c in new[] { Tuple.Create(file, "fmdel_Item"), Tuple.Create(g.Do(() => tree.Nodes[0]), "fmadd_Item") })
				{
					g.Do(() => tree.SelectedNode = c.Item1);
					g.Start(() => { tree.ContextMenuStrip.Items[c.Item2].PerformClick(); return 0; });
					Assert.Equal("Error", g.DismissMessage());
				}
				// Neither action changed the tree; it still holds just a.bin.
				Assert.Equal(new[] { "a.bin" }, g.Do(() => tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
			}
		}

		[Fact]
		public void CreatedFontReachesTheProjectAndDrawsText()
		{
			string dir = Gui.TempDir();
			Environment.CurrentDirectory = dir;
			string path = Path.Combine(dir, "f16.zk");
			using (Gui g = new Gui(() => new MainForm()))
			{
				MainForm mf = (MainForm)g.Root;
				g.Click(mf, "btn_font");
				create_font cf = g.Form<create_font>();
				// These are the font window's defaults, which the created file keeps.
				Assert.Equal("us-ascii", g.TextOf(cf, "cb_font_type"));
				Assert.Equal("16", g.TextOf(cf, "cb_fonth"));
				// A name containing "/" is refused with a message box, which is closed before the
				// valid name is tried.
				g.Do(() => g.Find<TextBox>(cf, "tb_fontname").Text = "a/b");
				g.Click(cf, "btn_fontcreate");
				g.DismissMessage();
				g.Do(() => g.Find<TextBox>(cf, "tb_fontname").Text = "f16");
				g.Click(cf, "btn_fontcreate");
				// The project's font list holds entries of the form path followed by ";", and
				// creating the font may take up to 60 s.
				Gui.Until(() => g.Do(() => g.Find<ListBox>(mf, "lb_fonts").Items.Cast<string>().Any(f => f.StartsWith(path + ";"))), 60, "the font in the project");

				g.Do(() =>
				{
					// The box is unchecked before the label is added and drawn.
					g.Find<CheckBox>(mf, "cb_obj_info").Checked = false;
					mf.AddWidget(arr_key.objType_Label);
					mf.SetAttribute("str_font", path);
					mf.SetAttribute("str", "Hi");
				});
				// A copy of the design image is taken on the window thread and read off it.
				Bitmap shown = g.Do(() => new Bitmap(g.Find<PictureBox>(mf, "pic_design").Image));
				int dark = 0;
				// Scans the 80x24 area from (10, 10) to (89, 33) for pixels with brightness below
				// 0.3.
				for (int x = 10; x < 90; x++)
					for (int y = 10; y < 34; y++)
						if (shown.GetPixel(x, y).GetBrightness() < 0.3) dark++;
				Assert.True(dark > 0, "the label's text is drawn with the new font");
			}
		}
	}
}
