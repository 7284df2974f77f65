/*
 * Runs the designer window: a project is one arr_key of pages and widgets plus the font and
 * picture lists, kept in step with the list boxes, the attribute grid and the drawn page. New,
 * Open and Save go through NewProject, OpenProject and SaveProject, and each ends in ShowPage or a
 * title update. Widget and page edits change akey and then call ShowLists or Redraw. Selection is
 * held both in akey (select_obj, clr_selected_obj) and in the selected field. The mouse handlers
 * pick a widget on press, move or resize it during the drag and finish with obj_move_up on
 * release. Simulation and Run save the project first because those windows load the file by its
 * path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace stm32gpu
{
	/// <summary>
	/// The design window and launcher: a project's pages and widgets live in akey, its fonts and
	/// pictures in the two lists, and every other window is opened from here.
	/// </summary>
	public class MainForm : Form
	{
		// Tool version, written high byte then low byte into bytes 2-3 of the project image.
		public static int appVer = 0x0100;

		/// <summary>
		/// All of the project's pages and widgets; New and Open replace this object rather than
		/// clearing it.
		/// </summary>
		arr_key akey = new arr_key();
		string project_path = "";
		/// <summary>
		/// Kept as text and written back unchanged; New resets it to "0".
		/// </summary>
		string lcd_type = "0";
		List<string> fonts = new List<string>();     // "path;cnfont;enfont;size"
		List<string> pictures = new List<string>();
		string selected = null;                       // name of the selected widget, null for none
		/// <summary>
		/// A value of 5 or more makes a drag resize the widget instead of moving it.
		/// </summary>
		int move = 0;                                 // edge code from check_num_sel_move when a drag starts

		public MainForm()
		{
			InitializeComponent();
		}

		private void MainFormLoad(object sender, EventArgs e)
		{
			foreach (string com in SerialPort.GetPortNames())
				cb_port.Items.Add(com);
			// With no serial ports the box stays empty, and Simulation or Run then get an empty
			// port name.
			if (cb_port.Items.Count > 0) cb_port.SelectedIndex = 0;
			cb_rate.Items.AddRange(gpu_run.str_baudrate);
			cb_rate.Text = "115200";
			// Starts with a 480 by 272 main page, the same size the New dialog offers by default.
			NewProject(480, 272);
		}

		/// <summary>
		/// Afterwards only the main page exists, sized w by h; clearing project_path makes the next
		/// Save ask for a file.
		/// </summary>
		public void NewProject(int w, int h)
		{
			akey = new arr_key();
			akey.add_ui("main", w, h);
			fonts.Clear();
			pictures.Clear();
			lcd_type = "0";
			project_path = "";
			ShowPage("main");
		}

		/// <summary>
		/// Reads the file twice: arr_key_init builds the pages and widgets, then the loop below
		/// picks up the LCD type, baud rate, fonts and pictures. Each record is a type line
		/// followed by its value, so a type line matched here consumes the next line too; any other
		/// line is passed over.
		/// </summary>
		public void OpenProject(string path)
		{
			akey = new arr_key();
			akey.arr_key_init(path);
			fonts.Clear();
			pictures.Clear();
			// arr_key_init skips the project records; they are kept here as gpu_run.arr_key_test reads them.
			using (StreamReader sr = new StreamReader(path))
			{
				string line;
				while ((line = sr.ReadLine()) != null)
				{
					switch (line)
					{
						case arr_key.recordType_LCDType: lcd_type = sr.ReadLine(); break;
						case arr_key.recordType_BaudRate: cb_rate.Text = sr.ReadLine(); break;
						case arr_key.recordType_FontLib: fonts.Add(sr.ReadLine()); break;
						case arr_key.recordType_Picture: pictures.Add(sr.ReadLine()); break;
					}
				}
			}
			project_path = path;
			ShowPage("main");
		}

		/// <summary>
		/// Writes the records OpenProject reads, each value on the line after its type line, so the
		/// lists come back in the same order and saving a just-opened project gives the same file.
		/// </summary>
		public void SaveProject(string path)
		{
			using (StreamWriter sw = new StreamWriter(path))
			{
				sw.WriteLine(arr_key.recordType_LCDType);
				sw.WriteLine(lcd_type);
				sw.WriteLine(arr_key.recordType_BaudRate);
				sw.WriteLine(cb_rate.Text);
				foreach (string f in fonts)
				{
					sw.WriteLine(arr_key.recordType_FontLib);
					sw.WriteLine(f);
				}
				foreach (string p in pictures)
				{
					sw.WriteLine(arr_key.recordType_Picture);
					sw.WriteLine(p);
				}
				// Record 101..107 is 100 plus the object code; every key is written, as gpu_run reads them all.
				for (int i = 0; i < akey.get_num(); i++)
				{
					Dictionary<string, string> o = akey.get_obj_num(i);
					sw.WriteLine((100 + int.Parse(o["obj"])).ToString());
					foreach (var item in o)
						sw.WriteLine(item.Key + "," + (item.Value ?? "").Replace("\r\n", "{[next-line]}").Replace("\n", "{[next-line]}"));
					// A blank line ends the key's block.
					sw.WriteLine();
				}
			}
			project_path = path;
			Text = "stm32gpu - " + path;
		}

		public void AddPicture(string path)
		{
			// Adding the same path twice keeps one entry.
			if (!pictures.Contains(path)) pictures.Add(path);
			ShowLists();
		}

		/// <summary>
		/// A new page takes the size of the page now shown, and is shown next.
		/// </summary>
		public void AddPage(string name)
		{
			if (name.Equals("") || akey.Count_ui_Name(name) > 0)
			{
				MessageBox.Show("The page name is empty or taken: " + name);
				return;
			}
			akey.add_ui(name, PageSize("w"), PageSize("h"));
			ShowPage(name);
		}

		/// <summary>
		/// Adds a widget of the given object code to the shown page under the first free name, and selects it.
		/// </summary>
		public string AddWidget(int obj)
		{
			// Indexed by object code, so only codes 2 to 7 get a prefix.
			string[] prefix = { "", "", "btn", "txt", "lab", "pgb", "sld", "gau" };
			string fa = akey.get_fa();
			int n = 1;
			while (akey.Count_Obj_Name(prefix[obj] + n) > 0) n++;
			// Counting up from 1 gives the first unused name: if btn1 and btn3 exist, n stops at 2
			// and the new button is btn2.
			string na = prefix[obj] + n;
			switch (obj)
			{
				// Every widget starts at 10,10 with a size per type; the bars and the slider start
				// at value 50, the gauge at 45.
				case arr_key.objType_Button: akey.add_btn(fa, na, 10, 10, 80, 30, na); break;
				case arr_key.objType_TextBox: akey.add_txt(fa, na, 10, 10, 100, 30, na); break;
				case arr_key.objType_Label: akey.add_lab(fa, na, 10, 10, 80, 24, na); break;
				case arr_key.objType_PGBar: akey.add_pgb(fa, na, 10, 10, 120, 20, "50"); break;
				case arr_key.objType_SlideBar: akey.add_slide(fa, na, 10, 10, 120, 24, "50"); break;
				case arr_key.objType_Gauge: akey.add_gauge(fa, na, 10, 10, 80, 80, "45"); break;
			}
			// Marking the widget selected in akey and in selected together makes Redraw list its
			// attributes.
			akey.select_obj(fa, na);
			selected = na;
			Redraw();
			return na;
		}

		/// <summary>
		/// Deletes the selected widget, or else the shown page (never main) with its widgets.
		/// </summary>
		public void DeleteSelected()
		{
			if (selected != null)
				akey.remove_obj(akey.get_fa(), selected);
			else if (!akey.get_fa().Equals("main"))
				akey.remove_obj(akey.get_fa());
			// After a widget goes, the same page is shown again with nothing selected; after a
			// page goes, or when main was shown with nothing selected, main is shown.
			ShowPage(selected != null ? akey.get_fa() : "main");
		}

		/// <summary>
		/// Every page switch drops the selection, so the grid then lists the page's own attributes.
		/// </summary>
		public void ShowPage(string name)
		{
			akey.set_fa(name);
			akey.clr_selected_obj();
			selected = null;
			Text = "stm32gpu - " + (project_path.Equals("") ? "new project" : project_path);
			ShowLists();
			Redraw();
		}

		void ShowLists()
		{
			lb_pages.Items.Clear();
			for (int i = 0; i < akey.get_num(); i++)
			{
				Dictionary<string, string> o = akey.get_obj_num(i);
				if (o["obj"].Equals(arr_key.recordobjType_UI)) lb_pages.Items.Add(o["name"]);
			}
			// Setting SelectedItem raises Lb_pagesSelectedIndexChanged, which does nothing here
			// because the item already equals the shown page.
			lb_pages.SelectedItem = akey.get_fa();
			lb_pictures.Items.Clear();
			lb_pictures.Items.AddRange(pictures.ToArray());
			lb_fonts.Items.Clear();
			lb_fonts.Items.AddRange(fonts.ToArray());
		}

		/// <summary>
		/// Width (key "w") or height ("h") of the shown page, parsed from its attribute text.
		/// </summary>
		int PageSize(string key)
		{
			return int.Parse(akey.get_obj(akey.get_fa())[key]);
		}

		/// <summary>
		/// Draws the shown page and lists the attributes of the selected widget, or else of the page.
		/// </summary>
		void Redraw()
		{
			pic_design.Image = akey.clear_draw();
			dgv_attr.Rows.Clear();
			// get_faname gives the widget akey holds as selected; a null result leaves the grid
			// empty.
			Dictionary<string, string> o = selected != null ? akey.get_faname() : akey.get_obj(akey.get_fa());
			if (o == null) return;
			foreach (var item in o)
			{
				int r = dgv_attr.Rows.Add(item.Key, item.Value);
				// father and obj are never editable, and a page's name is read-only, while a
				// widget's name can be changed.
				dgv_attr.Rows[r].ReadOnly = item.Key.Equals("father") || item.Key.Equals("obj") || (selected == null && item.Key.Equals("name"));
			}
		}

		public void SetAttribute(string key, string value)
		{
			try
			{
				if (selected != null)
				{
					akey.set_attr_obj(selected, key, value);
					// Keeps selected pointing at the widget after a rename, since later calls look
					// it up by name.
					if (key.Equals("name")) selected = value;
				}
				else
					akey.set_attr_ui(akey.get_fa(), key, value);
			}
			catch (Exception ex)
			{
				// A value akey refuses leaves the attribute as it was.
				MessageBox.Show("Not a valid value for " + key + ": " + value + "\n" + ex.Message);
			}
			// Queued rather than called, because this runs from the grid's CellEndEdit handler and
			// Redraw clears that grid's rows.
			BeginInvoke(new MethodInvoker(Redraw));
		}

		void Dgv_attrCellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			DataGridViewRow row = dgv_attr.Rows[e.RowIndex];
			// A cleared cell holds null and is passed on as an empty string.
			SetAttribute(row.Cells[0].Value.ToString(), row.Cells[1].Value == null ? "" : row.Cells[1].Value.ToString());
		}

		void Pic_designMouseDown(object sender, MouseEventArgs e)
		{
			int r = akey.check_num(e.X, e.Y);
			// check_num codes 1 and 3 mean a widget lies under the pointer; any other code drops
			// the selection.
			selected = (r == 1 || r == 3) ? akey.get_faname()["name"] : null;
			// The edge code is read once at press and decides for the whole drag whether it moves
			// or resizes.
			move = selected != null ? akey.check_num_sel_move(e.X, e.Y) : 0;
			Redraw();
		}

		void Pic_designMouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left || selected == null || !akey.check_move(e.X, e.Y)) return;
			// Both kinds of drag are bounded by the shown page's width and height.
			if (move >= 5)
				akey.obj_move(move, e.X, e.Y, PageSize("w"), PageSize("h"));
			else
				akey.obj_move(e.X, e.Y, PageSize("w"), PageSize("h"));
			// Only the picture is redrawn while dragging; the grid catches up on release.
			pic_design.Image = akey.clear_draw();
		}

		void Pic_designMouseUp(object sender, MouseEventArgs e)
		{
			// The Redraw after obj_move_up lists the final x, y, w and h.
			akey.obj_move_up();
			Redraw();
		}

		void Cb_obj_infoCheckedChanged(object sender, EventArgs e)
		{
			akey.set_obj_info(cb_obj_info.Checked);
			Redraw();
		}

		void Lb_pagesSelectedIndexChanged(object sender, EventArgs e)
		{
			// Comparing with the shown page avoids reloading it when ShowLists sets the selection
			// itself.
			if (lb_pages.SelectedItem != null && !lb_pages.SelectedItem.Equals(akey.get_fa()))
				ShowPage(lb_pages.SelectedItem.ToString());
		}

		void Btn_newClick(object sender, EventArgs e)
		{
			int w, h;
			// Cancelling a box gives an empty string, which fails the parse, so nothing changes;
			// zero or negative sizes are refused too.
			if (int.TryParse(Interaction.InputBox("Width", "New project", "480"), out w) &&
			    int.TryParse(Interaction.InputBox("Height", "New project", "272"), out h) && w > 0 && h > 0)
				NewProject(w, h);
		}

		void Btn_openClick(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Project (*.lcs)|*.lcs";
			if (dlg.ShowDialog() == DialogResult.OK) OpenProject(dlg.FileName);
		}

		void Btn_saveClick(object sender, EventArgs e)
		{
			// With no file yet, Save acts as Save As; cancelling that leaves project_path empty.
			if (project_path.Equals("")) Btn_saveasClick(sender, e);
			else SaveProject(project_path);
		}

		void Btn_saveasClick(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "Project (*.lcs)|*.lcs";
			if (dlg.ShowDialog() == DialogResult.OK) SaveProject(dlg.FileName);
		}

		void Btn_add_picClick(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Picture (*.bmp;*.png;*.jpg)|*.bmp;*.png;*.jpg";
			if (dlg.ShowDialog() == DialogResult.OK) AddPicture(dlg.FileName);
		}

		void Btn_add_pageClick(object sender, EventArgs e)
		{
			// Suggests "page" plus the page count, counting past taken names: with main and page2
			// listed the default is page3.
			int n = lb_pages.Items.Count;
			while (akey.Count_ui_Name("page" + n) > 0) n++;
			string name = Interaction.InputBox("Page name", "Add Page", "page" + n);
			if (!name.Equals("")) AddPage(name);
		}

		void Btn_widgetClick(object sender, EventArgs e)
		{
			// Tag holds the object code given to the button in InitializeComponent.
			AddWidget((int)((Button)sender).Tag);
		}

		void Btn_deleteClick(object sender, EventArgs e)
		{
			DeleteSelected();
		}

		/// <summary>
		/// Hands a font made by create_font to the project: NAME.zk in the current directory joins the
		/// font list and is loaded, so widgets whose str_font is its path draw their text.
		/// </summary>
		public void Font_sendTo(string name, Font cn, Font en, int size)
		{
			// Entries are keyed by their path, so sending the same name again replaces the older
			// entry.
			string path = Path.Combine(Directory.GetCurrentDirectory(), name + ".zk");
			fonts.RemoveAll(f => f.Split(';')[0].Equals(path));
			fonts.Add(path + ";" + cn.Name + ";" + en.Name + ";" + size);
			// The same header walk as arr_key_init: tag 0x10 holds the height, 0x13 the store type.
			byte[] data = File.ReadAllBytes(path);
			// Bytes 4 and 5 are the header length, low byte first; the header starts at byte 6 and
			// the glyph data follows it. Tags 0x11 and 0x12 carry a length byte and are skipped
			// with their data, every other tag takes three bytes. With a length of 9 the walk
			// covers bytes 6 to 14 and the glyphs start at 15.
			int head = data[4] | (data[5] << 8), height = 0, type = 0;
			for (int i = 6; i < head + 6;)
			{
				if (data[i] == 0x11 || data[i] == 0x12) { i += data[i + 1] + 2; continue; }
				if (data[i] == 0x10) height = data[i + 2];
				if (data[i] == 0x13) type = data[i + 2];
				i += 3;
			}
			byte[] glyphs = new byte[data.Length - head - 6];
			Array.Copy(data, head + 6, glyphs, 0, glyphs.Length);
			akey.add_font(path, type, height, glyphs);
			ShowLists();
			Redraw();
		}

		void Btn_fontClick(object sender, EventArgs e)
		{
			create_font form = new create_font();
			// Each create_font window reports its font back through Font_sendTo.
			form.fontSendTo += Font_sendTo;
			form.Show();
		}

		/// <summary>
		/// The other windows read the project from its file, so it is saved first.
		/// </summary>
		bool SaveForRun()
		{
			// The null arguments are only passed on, to Btn_saveasClick when there is no file yet.
			Btn_saveClick(null, null);
			return !project_path.Equals("");
		}

		void Btn_simClick(object sender, EventArgs e)
		{
			if (!SaveForRun()) return;
			// The size comes from the main page; the last argument is true when that page is
			// taller than wide.
			int w = int.Parse(akey.get_obj("main")["w"]), h = int.Parse(akey.get_obj("main")["h"]);
			new Simulation(project_path, cb_port.Text, cb_rate.Text, w, h, w < h).Show();
		}

		void Btn_runClick(object sender, EventArgs e)
		{
			if (!SaveForRun()) return;
			int w = int.Parse(akey.get_obj("main")["w"]), h = int.Parse(akey.get_obj("main")["h"]);
			new baudrateSet(project_path, cb_port.Text, cb_rate.Text, w, h, w < h).Show();
		}

		void Btn_dfuClick(object sender, EventArgs e)
		{
			// Firmware update and the file manager take only the port and rate, with no saved
			// project.
			new appDfu(cb_port.Text, cb_rate.Text).Show();
		}

		void Btn_filesClick(object sender, EventArgs e)
		{
			new file_down(false, cb_port.Text).Show();
		}

		#region Windows Forms Designer generated code

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private Panel pnl_design;
		private PictureBox pic_design;
		private ComboBox cb_port;
		private ComboBox cb_rate;
		private CheckBox cb_obj_info;
		private ListBox lb_pages;
		private ListBox lb_pictures;
		private ListBox lb_fonts;
		private DataGridView dgv_attr;

		/// <summary>
		/// Every tool button sits in the left column at x 8, 124 by 26, placed at the y given.
		/// </summary>
		Button AddButton(string name, string text, int y, EventHandler click)
		{
			Button b = new Button();
			b.Name = name;
			b.Text = text;
			b.Location = new Point(8, y);
			b.Size = new Size(124, 26);
			b.UseVisualStyleBackColor = true;
			b.Click += click;
			Controls.Add(b);
			return b;
		}

		Label AddLabel(string text, int x, int y)
		{
			Label l = new Label();
			l.Text = text;
			l.AutoSize = true;
			l.Location = new Point(x, y);
			Controls.Add(l);
			return l;
		}

		/// <summary>
		/// The design picture box sizes itself to the page image inside a scrolling panel; the
		/// grid's key column is read-only, so only values are edited, and they reach SetAttribute
		/// through Dgv_attrCellEndEdit.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();
			// 
			// project, page, widget and tool buttons
			// 
			AddButton("btn_new", "New", 8, Btn_newClick);
			AddButton("btn_open", "Open", 38, Btn_openClick);
			AddButton("btn_save", "Save", 68, Btn_saveClick);
			AddButton("btn_saveas", "Save As", 98, Btn_saveasClick);
			AddButton("btn_add_pic", "Add Picture", 128, Btn_add_picClick);
			AddButton("btn_add_page", "Add Page", 166, Btn_add_pageClick);
			AddButton("btn_add_btn", "Button", 204, Btn_widgetClick).Tag = (int)arr_key.objType_Button;
			AddButton("btn_add_txt", "Text Box", 234, Btn_widgetClick).Tag = (int)arr_key.objType_TextBox;
			AddButton("btn_add_lab", "Label", 264, Btn_widgetClick).Tag = (int)arr_key.objType_Label;
			AddButton("btn_add_pgb", "Progress Bar", 294, Btn_widgetClick).Tag = (int)arr_key.objType_PGBar;
			AddButton("btn_add_slide", "Slider", 324, Btn_widgetClick).Tag = (int)arr_key.objType_SlideBar;
			AddButton("btn_add_gauge", "Gauge", 354, Btn_widgetClick).Tag = (int)arr_key.objType_Gauge;
			AddButton("btn_delete", "Delete", 384, Btn_deleteClick);
			AddButton("btn_font", "Create Font", 422, Btn_fontClick);
			AddButton("btn_sim", "Simulation", 452, Btn_simClick);
			AddButton("btn_run", "Run on LCD", 482, Btn_runClick);
			AddButton("btn_dfu", "Update Firmware", 512, Btn_dfuClick);
			AddButton("btn_files", "File Manager", 542, Btn_filesClick);
			// 
			// port and rate pickers, object info
			// 
			AddLabel("Port:", 142, 12);
			this.cb_port = new ComboBox();
			this.cb_port.Name = "cb_port";
			this.cb_port.Location = new Point(182, 8);
			this.cb_port.Size = new Size(140, 21);
			this.Controls.Add(this.cb_port);
			AddLabel("Rate:", 336, 12);
			this.cb_rate = new ComboBox();
			this.cb_rate.Name = "cb_rate";
			this.cb_rate.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cb_rate.Location = new Point(376, 8);
			this.cb_rate.Size = new Size(100, 21);
			this.Controls.Add(this.cb_rate);
			this.cb_obj_info = new CheckBox();
			this.cb_obj_info.Name = "cb_obj_info";
			this.cb_obj_info.Text = "Object info";
			this.cb_obj_info.Checked = true;
			this.cb_obj_info.Location = new Point(496, 8);
			this.cb_obj_info.Size = new Size(120, 22);
			this.cb_obj_info.CheckedChanged += new EventHandler(this.Cb_obj_infoCheckedChanged);
			this.Controls.Add(this.cb_obj_info);
			// 
			// design surface
			// 
			this.pic_design = new PictureBox();
			this.pic_design.Name = "pic_design";
			this.pic_design.SizeMode = PictureBoxSizeMode.AutoSize;
			this.pic_design.Location = new Point(0, 0);
			this.pic_design.MouseDown += new MouseEventHandler(this.Pic_designMouseDown);
			this.pic_design.MouseMove += new MouseEventHandler(this.Pic_designMouseMove);
			this.pic_design.MouseUp += new MouseEventHandler(this.Pic_designMouseUp);
			this.pnl_design = new Panel();
			this.pnl_design.Name = "pnl_design";
			this.pnl_design.AutoScroll = true;
			this.pnl_design.BackColor = SystemColors.ButtonShadow;
			this.pnl_design.Location = new Point(142, 38);
			this.pnl_design.Size = new Size(620, 530);
			this.pnl_design.Controls.Add(this.pic_design);
			this.Controls.Add(this.pnl_design);
			// 
			// pages, attributes, pictures and fonts
			// 
			AddLabel("Pages", 772, 12);
			this.lb_pages = new ListBox();
			this.lb_pages.Name = "lb_pages";
			this.lb_pages.Location = new Point(772, 32);
			this.lb_pages.Size = new Size(320, 95);
			this.lb_pages.SelectedIndexChanged += new EventHandler(this.Lb_pagesSelectedIndexChanged);
			this.Controls.Add(this.lb_pages);
			this.dgv_attr = new DataGridView();
			this.dgv_attr.Name = "dgv_attr";
			this.dgv_attr.Location = new Point(772, 134);
			this.dgv_attr.Size = new Size(320, 280);
			this.dgv_attr.AllowUserToAddRows = false;
			this.dgv_attr.AllowUserToDeleteRows = false;
			this.dgv_attr.RowHeadersVisible = false;
			this.dgv_attr.Columns.Add("key", "Attribute");
			this.dgv_attr.Columns.Add("value", "Value");
			this.dgv_attr.Columns[0].ReadOnly = true;
			this.dgv_attr.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.dgv_attr.CellEndEdit += new DataGridViewCellEventHandler(this.Dgv_attrCellEndEdit);
			this.Controls.Add(this.dgv_attr);
			AddLabel("Pictures", 772, 420);
			this.lb_pictures = new ListBox();
			this.lb_pictures.Name = "lb_pictures";
			this.lb_pictures.Location = new Point(772, 438);
			this.lb_pictures.Size = new Size(320, 56);
			this.Controls.Add(this.lb_pictures);
			AddLabel("Fonts", 772, 498);
			this.lb_fonts = new ListBox();
			this.lb_fonts.Name = "lb_fonts";
			this.lb_fonts.Location = new Point(772, 516);
			this.lb_fonts.Size = new Size(320, 56);
			this.Controls.Add(this.lb_fonts);
			// 
			// MainForm
			// 
			this.ClientSize = new Size(1100, 580);
			this.Name = "MainForm";
			this.Text = "stm32gpu";
			this.StartPosition = FormStartPosition.Manual;
			this.Load += new EventHandler(this.MainFormLoad);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
