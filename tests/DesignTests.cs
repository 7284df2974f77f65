/*
 * Drives MainForm and Parser end to end: the design tests build, save, reopen, drag and delete
 * through the form's public methods and real mouse input. The simulation tests run event code
 * directly on an arr_key or through the Simulation window against an LcdModule. Calls into the
 * forms go through g.Do, and calls that can raise a message box go through g.Start so the box can
 * be dismissed while the task waits. Mouse input is sent as xdotool commands at screen points
 * worked out from a picture box's top-left corner, and Gui.Until polls for the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace stm32gpu.Tests
{
	public class DesignTests
	{
		/// <summary>
		/// Reads the value cell of the attribute grid row whose key cell equals key; First throws
		/// if no such row is listed.
		/// </summary>
		static string Attr(Gui g, string key)
		{
			DataGridView grid = g.Find<DataGridView>(g.Root, "dgv_attr");
			return g.Do(() => grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells[0].Value.Equals(key)).Cells[1].Value.ToString());
		}

		[Fact]
		public void SavedProjectOpensAgainWithPagesWidgetsFontsAndPictures()
		{
			string dir = Gui.TempDir();
			// Font_sendTo places NAME.zk in the current directory, so the working directory must
			// be the test's temporary folder.
			Environment.CurrentDirectory = dir;
			using (Gui g = new Gui(() => new MainForm()))
			{
				MainForm mf = (MainForm)g.Root;
				// The pages, font and picture checked below come from the project this helper
				// saves.
				string a = DeviceTests.SavedProject(g, dir, 160, 120, "/dev/ttyUSB0");
				string b = Path.Combine(dir, "again.lcs");
				g.Do(() =>
				{
					mf.ShowPage("main");
					// Text box to gauge add records 103 to 107; the check below also needs 101 and
					// 102 from what is already in the project.
					for (int obj = arr_key.objType_TextBox; obj <= arr_key.objType_Gauge; obj++) mf.AddWidget(obj);
					// Sets event code on the gauge, the last widget added and still selected; its
					// line break must survive the save as the marker checked below.
					mf.SetAttribute("upe", "form page2\r\nlab1.str=x");
					mf.SaveProject(a);
					mf.OpenProject(a);
					// Saving straight after opening must reproduce the file exactly.
					mf.SaveProject(b);
				});
				string text = File.ReadAllText(a);
				Assert.Equal(text, File.ReadAllText(b));
				foreach (string record in new[] { "101", "102", "103", "104", "105", "106", "107" })
					Assert.Contains("\n" + record + "\n", text);
				Assert.Contains("upe,form page2{[next-line]}lab1.str=x", text);
				Assert.Equal(new[] { "main", "page2" }, g.Do(() => g.Find<ListBox>(mf, "lb_pages").Items.Cast<string>().ToArray()));
				Assert.Single(g.Do(() => g.Find<ListBox>(mf, "lb_fonts").Items.Cast<string>().ToArray()));
				Assert.Single(g.Do(() => g.Find<ListBox>(mf, "lb_pictures").Items.Cast<string>().ToArray()));

				// A font whose header also holds a tag the loader does not know still lets the project open.
				List<byte> odd = File.ReadAllBytes(Path.Combine(dir, "blk.zk")).ToList();
				// Inserts an unknown three-byte tag at the start of the header and adds 3 to the
				// length's low byte, so the glyph data still starts right after the header.
				odd.InsertRange(6, new byte[] { 0x15, 1, 0 });
				odd[4] = (byte)(odd[4] + 3);
				File.WriteAllBytes(Path.Combine(dir, "odd.zk"), odd.ToArray());
				g.Do(() => { mf.Font_sendTo("odd", SystemFonts.DefaultFont, SystemFonts.DefaultFont, 16); mf.SaveProject(b); });
				// Opening runs as a task with a ten-second limit, so a loader that stalls on the
				// odd font fails the test instead of blocking it.
				Assert.True(g.Start(() => { mf.OpenProject(b); return 0; }).Wait(10000), "the project with the odd font opens");
				// Both blk and odd stay listed.
				Assert.Equal(2, g.Do(() => g.Find<ListBox>(mf, "lb_fonts").Items.Count));
			}
		}

		[Fact]
		public void APageWithoutABackgroundStillDrawsItsWidgets()
		{
			using (Gui g = new Gui(() => new MainForm()))
			{
				MainForm mf = (MainForm)g.Root;
				// ShowPage clears the selection before SetAttribute, so type 2 is set on the page,
				// not on the button.
				g.Do(() => { mf.AddWidget(arr_key.objType_Button); mf.ShowPage("main"); mf.SetAttribute("type", "2"); mf.ShowPage("main"); });
				Assert.Equal("2", Attr(g, "type"));
				Bitmap shown = g.Do(() => new Bitmap(g.Find<PictureBox>(mf, "pic_design").Image));
				// 50,25 lies inside btn1 (10,10, 80 by 30), which must still be drawn in silver on
				// a page of type 2.
				Assert.Equal(Color.Silver.ToArgb(), shown.GetPixel(50, 25).ToArgb());
			}
		}

		[Fact]
		public void DragMovesAndEdgeDragResizesTheSelectedWidget()
		{
			using (Gui g = new Gui(() => new MainForm()))
			{
				MainForm mf = (MainForm)g.Root;
				g.Do(() => mf.AddWidget(arr_key.objType_Button));    // btn1 at 10,10, 80x30
				Point o = g.Do(() => g.Find<PictureBox>(mf, "pic_design").PointToScreen(Point.Empty));
				// Press at 40,25 inside the button, then move in two steps to 61,46 before
				// releasing.
				Gui.Xdotool(string.Format("mousemove {0} {1} mousedown 1 sleep 0.2 mousemove {2} {3} sleep 0.2 mousemove {4} {5} sleep 0.2 mouseup 1", o.X + 40, o.Y + 25, o.X + 41, o.Y + 26, o.X + 61, o.Y + 46));
				// The grid shows the new position only after the release redraw, so it is polled.
				Gui.Until(() => Attr(g, "x") == "30" && Attr(g, "y") == "30", 10, "the move");
				Assert.Equal("80", Attr(g, "w"));
				// The right edge is now at 110: a drag that starts on it widens the button.
				Gui.Xdotool(string.Format("mousemove {0} {1} mousedown 1 sleep 0.2 mousemove {2} {3} sleep 0.2 mousemove {4} {5} sleep 0.2 mouseup 1", o.X + 108, o.Y + 45, o.X + 109, o.Y + 45, o.X + 129, o.Y + 45));
				// The 20-pixel drag from the right edge takes the width from 80 to 100 while x
				// stays 30, so an edge drag resizes instead of moving.
				Gui.Until(() => Attr(g, "w") == "100", 10, "the resize");
				Assert.Equal("30", Attr(g, "x"));
			}
		}

		[Fact]
		public void AValueTheWidgetCannotTakeChangesNothing()
		{
			using (Gui g = new Gui(() => new MainForm()))
			{
				MainForm mf = (MainForm)g.Root;
				g.Do(() => mf.AddWidget(arr_key.objType_Label));
				// A bad value shows a message box, which blocks, so the call runs as a task while
				// the box is dismissed.
				Task<int> edit = g.Start(() => { mf.SetAttribute("h", "abc"); return 0; });
				g.DismissMessage();
				edit.Wait(10000);
				// 24 is the label's starting height from AddWidget.
				Assert.Equal("24", Attr(g, "h"));
				Assert.True(g.Do(() => mf.Visible));
			}
		}

		[Fact]
		public void DeleteRemovesTheWidgetThenThePageButNeverMain()
		{
			using (Gui g = new Gui(() => new MainForm()))
			{
				MainForm mf = (MainForm)g.Root;
				ListBox pages = g.Find<ListBox>(mf, "lb_pages");
				// AddPage shows page2, so the button lands there; the first delete removes it and
				// leaves page2 shown with its own attributes.
				g.Do(() => { mf.AddPage("page2"); mf.AddWidget(arr_key.objType_Button); mf.DeleteSelected(); });
				Assert.Equal("page2", Attr(g, "name"));
				// With nothing selected, this delete removes page2; the next one, on main, removes
				// nothing.
				g.Do(() => mf.DeleteSelected());
				Assert.Equal(new[] { "main" }, g.Do(() => pages.Items.Cast<string>().ToArray()));
				g.Do(() => mf.DeleteSelected());
				Assert.Equal(new[] { "main" }, g.Do(() => pages.Items.Cast<string>().ToArray()));
			}
		}
	}

	public class SimulationTests
	{
		/// <summary>
		/// Two 160 by 120 pages with btn1 on main, and main shown.
		/// </summary>
		static arr_key TwoPages()
		{
			arr_key akey = new arr_key();
			akey.add_ui("main", 160, 120);
			akey.add_ui("page2", 160, 120);
			akey.add_btn("main", "btn1", 10, 10, 80, 30, "btn1");
			akey.set_fa("main");
			return akey;
		}

		[Fact]
		public void EventCodeSwitchesPagesAndChangesWidgets()
		{
			arr_key akey = TwoPages();
			Parser p = new Parser();
			// With send false no port is opened, so only akey changes.
			Assert.Equal(0, p.CheckCode(akey, new ArrayList(), "form page2\r\n", "", "115200", 160, 120, false));
			Assert.Equal("page2", akey.get_fa());
			akey.set_fa("main");
			int[] before = DeviceTests.Pixels(akey.clear_draw());
			// The stored colour must come back in #RRGGBB form and the drawn page must differ from
			// before.
			Assert.Equal(0, p.CheckCode(akey, new ArrayList(), "btn1.str=Hi\r\nbtn1.bcolor=F800", "", "115200", 160, 120, false));
			Assert.Equal("Hi", akey.get_attr_obj("btn1", "str"));
			Assert.Equal("#F80000", akey.get_attr_obj("btn1", "bcolor"));
			Assert.NotEqual(before, DeviceTests.Pixels(akey.clear_draw()));
		}

		[Fact]
		public void EventCodeStopsAtALineThatFails()
		{
			using (Gui g = new Gui(() => new Form()))
			{
				arr_key akey = TwoPages();
				int[] before = DeviceTests.Pixels(akey.clear_draw());
				// Each case pairs code with the error number expected: 6 for an unknown object, 3
				// for a missing equals sign, and 2 for a bad colour on the second line after the
				// first line has applied.
				foreach (var c in new[] { Tuple.Create("nobtn.str=Hi", 6), Tuple.Create("btn1.str", 3), Tuple.Create("btn1.bcolor=#00FF00\r\nbtn1.bcolor=GG\r\nform page2", 2) })
				{
					Task<int> run = g.Start(() => new Parser().CheckCode(akey, new ArrayList(), c.Item1, "", "115200", 160, 120, false));
					// Every failure shows a box captioned Event code, dismissed here before the
					// result is read.
					Assert.Equal("Event code", g.DismissMessage());
					Assert.Equal(c.Item2, run.Result);
				}
				// The third case stops before form page2, so main is still shown and the first
				// line's green stays.
				Assert.Equal("main", akey.get_fa());
				Assert.Equal("#00FF00", akey.get_attr_obj("btn1", "bcolor"));
				// Setting the colour back to #C0C0C0 must give the first picture again, so the
				// failed lines changed nothing else.
				akey.set_attr_obj("btn1", "bcolor", "#C0C0C0");
				Assert.Equal(before, DeviceTests.Pixels(akey.clear_draw()));
			}
		}

		[Fact]
		public void SimulationRunsPressAndReleaseCodeAndSendsIt()
		{
			string dir = Gui.TempDir();
			Environment.CurrentDirectory = dir;
			using (LcdModule lcd = new LcdModule())
			using (Gui g = new Gui(() => new MainForm()))
			{
				MainForm mf = (MainForm)g.Root;
				// BlockFont writes blk.zk, which Font_sendTo then loads and lists.
				DeviceTests.BlockFont(Path.Combine(dir, "blk.zk"));
				g.Do(() =>
				{
					mf.Font_sendTo("blk", SystemFonts.DefaultFont, SystemFonts.DefaultFont, 16);
					mf.AddWidget(arr_key.objType_Button);                // btn1 on main: press shows page2
					mf.SetAttribute("downe", "form page2");
					mf.AddWidget(arr_key.objType_Label);
					mf.SetAttribute("y", "60");
					mf.SetAttribute("str_font", Path.Combine(dir, "blk.zk"));
					mf.AddWidget(arr_key.objType_SlideBar);              // sld1 on main, 50..100, its knob 40 of its 120 px
					mf.SetAttribute("y", "90");
					mf.SetAttribute("align", "50");
					mf.SetAttribute("downe", "lab1.str=Hi");
					mf.AddPage("page2");
					mf.AddWidget(arr_key.objType_Button);                // btn1 on page2: release sets lab1's text
					mf.SetAttribute("upe", "form main\r\nlab1.str=Bye");
					// The module on this port logs each line the Simulation sends, as cmd followed
					// by the line.
					g.Find<ComboBox>(mf, "cb_port").Text = lcd.Port;
					mf.SaveProject(Path.Combine(dir, "sim.lcs"));
				});
				g.Click(mf, "btn_sim");
				Simulation sim = g.Form<Simulation>();
				PictureBox screen = g.Find<PictureBox>(sim, "sim_pic_run");
				Point o = g.Do(() => screen.PointToScreen(Point.Empty));
				int[] before = g.Do(() => DeviceTests.Pixels(screen.Image));

				// 50,25 hits btn1 on main, whose press code switches to page2; the same spot then
				// hits page2's btn1, whose release code returns to main.
				Gui.Xdotool(string.Format("mousemove {0} {1} click 1", o.X + 50, o.Y + 25));
				lcd.WaitLog("cmd form page2");
				Gui.Until(() => g.Do(() => sim.ui_fname_now) == "page2", 10, "page2");
				Gui.Xdotool(string.Format("mousemove {0} {1} click 1", o.X + 50, o.Y + 25));
				lcd.WaitLog("cmd lab1.str=Bye");
				Gui.Until(() => g.Do(() => sim.ui_fname_now) == "main", 10, "main again");

				// A click beside every widget runs no code; one in the slider's middle sets it to 75 and draws the knob there.
				Gui.Xdotool(string.Format("mousemove {0} {1} click 1", o.X + 150, o.Y + 50));
				Gui.Xdotool(string.Format("mousemove {0} {1} click 1", o.X + 70, o.Y + 102));
				lcd.WaitLog("cmd lab1.str=Hi");
				// Bye must be logged only once, so the click at 150,50 beside the widgets ran
				// nothing.
				Assert.Equal(1, lcd.Count("cmd lab1.str=Bye"));
				// Green at 70,102 is the knob drawn in the slider's middle.
				Gui.Until(() => g.Do(() => new Bitmap(screen.Image).GetPixel(70, 102).ToArgb()) == Color.Green.ToArgb(), 10, "the knob in the middle");
				Assert.NotEqual(before, g.Do(() => DeviceTests.Pixels(screen.Image)));
			}
		}

		[Fact]
		public void SimulationWithoutAProjectTakesClicksAndWithoutARateDoesNotConnect()
		{
			// An empty project path and the rate 1234: the window must take a click on its screen
			// without a project, and Connect must fail with a message.
			using (LcdModule lcd = new LcdModule())
			using (Gui g = new Gui(() => new Simulation("", lcd.Port, "1234", 160, 120, false)))
			{
				Simulation sim = (Simulation)g.Root;
				Point o = g.Do(() => g.Find<PictureBox>(sim, "sim_pic_run").PointToScreen(Point.Empty));
				Gui.Xdotool(string.Format("mousemove {0} {1} click 1", o.X + 50, o.Y + 25));
				g.Click(sim, "btn_port");
				g.DismissMessage();
				// After the refused connect the button still offers Connect.
				Assert.Equal("Connect", g.TextOf(sim, "btn_port"));
			}
		}
	}
}
