/*
 * Renders a chosen character set into a one-bit-per-pixel bitmap font, saves it as a .zk file in
 * the current directory and previews single glyphs on the form. Create_fontLoad fills the height,
 * encoding, font and spacing choices and only then attaches their change handlers, which redraw
 * the previews through pic_res_en and pic_res_cn. Generate checks the file name. font_c then sets
 * font_type, the character counts and a progress maximum on the UI thread and starts font_cc on a
 * worker thread, which builds the header, width table and glyph bits in one buffer and hands it to
 * file_save. The worker and Timer_fontTick share ppg_num: the tick reports progress and, after the
 * last character and the worker's end, re-enables Generate and raises fontSendTo.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace stm32gpu
{
	/// <summary>
	/// Summary description for create_font.
	/// </summary>
	public class create_font : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox cb_font_type;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Holds the cell size in pixels as text. Every reader parses it with int.Parse or
		/// float.Parse, so text that is not a number throws there.
		/// </summary>
		private System.Windows.Forms.ComboBox cb_fonth;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tb_fontname;
		private System.Windows.Forms.Button btn_fontcreate;
		private System.Windows.Forms.ProgressBar pgb_font;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.PictureBox pic_en;
		private System.Windows.Forms.PictureBox pic_cn;
		private System.Windows.Forms.TextBox tb_font_ascii;
		private System.Windows.Forms.TextBox tb_font_cn;
		/// <summary>
		/// Polls generation every 300 ms. font_c enables it and Timer_fontTick disables it when the
		/// run is complete.
		/// </summary>
		private System.Windows.Forms.Timer timer_font;
		private Label lab_ppg;
		private ComboBox cb_fontList_cn;
		private ComboBox cb_fontList_en;
		private Label label8;
		private Label label9;
		private CheckBox checkBold;
		/// <summary>
		/// Offers 0, 2, 4, 6, 8 and 10, but only the selected index matters;
		/// Cb_spaceSelectedIndexChanged maps it to spaceRatio.
		/// </summary>
		private ComboBox cb_space;
		private Label label10;
		private CheckBox checkASCII;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Created once in Create_fontLoad from the two preview boxes; pic_res_cn and pic_res_en
		/// draw on them directly.
		/// </summary>
		private Graphics gcn;
		private Graphics gen;

		/// <summary>
		/// Raised from Timer_fontTick with the file name without its .zk extension, the two fonts
		/// and the cell size in pixels.
		/// </summary>
		public delegate void fontsendmessage(string name, Font cn, Font en, int size);
		public event fontsendmessage fontSendTo;

		/// <summary>
		/// Per-run counts set by font_c. font_cc reads them to size the buffer and bound its loops,
		/// and lab_pbg_set reads them for the percentage.
		/// </summary>
		public int HalfWidth_Disp_Chars = 0;
		public int FullWidthCode_Chars = 0;
		public int FullWidthCode_Pages = 0;

		/// <summary>
		/// font_cc renders this many half-width codes starting at 32, so 95 covers 32 to 126.
		/// </summary>
		public int ASCII_Characters = 95;
		/// <summary>
		/// 157 trail bytes per lead byte: 0x40 to 0x7E is 63 values and 0xA1 to 0xFE is 94. The 89
		/// lead bytes run from 0xA1 to 0xF9.
		/// </summary>
		public int Big5_Chars_pPage = 157;
		public int Big5_Pages = 89;
		/// <summary>
		/// 94 trail bytes, 0xA1 to 0xFE. The 81 lead bytes are 9 from 0xA1 to 0xA9 plus 72 from
		/// 0xB0 to 0xF7.
		/// </summary>
		public int GB2312_Chars_pPage = 94;
		public int GB2312_Pages = 81;
		/// <summary>
		/// 189 trail bytes run from 0x40 to 0xFC. The 42 lead bytes are 31 from 0x81 to 0x9F plus
		/// 11 from 0xE0 to 0xEA.
		/// </summary>
		public int ShiftJIS_Chars_pPage = 189;
		public int ShiftJIS_Pages = 42;
		/// <summary>
		/// 94 trail and 94 lead bytes, each running from 0xA1 to 0xFE.
		/// </summary>
		public int KSC_Char_pPage = 94;
		public int KSC_Pages = 94;
		/// <summary>
		/// Encoding names passed to Encoding.GetEncoding in font_cc: HW decodes single bytes for
		/// the half-width set, and FW decodes lead/trail byte pairs.
		/// </summary>
		private string HWencodingNameNow = "";
		private string FWencodingNameNow = "";

		/// <summary>
		/// Drawing uses only each font's Name and Unit, taking the size from cb_fonth and the style
		/// from fontStyle; font_cc writes each whole font into the header as a FontConverter
		/// string. Both start with the Font(string, float) default unit, points, until a font-list
		/// handler rebuilds them in pixels.
		/// </summary>
		private Font font_cn = new Font("Arial", 16);
		private Font font_en = new Font("Arial", 16);

		/// <summary>
		/// Scale applied after a glyph is fitted, from 1.0 down to 0.75, which shrinks the glyph
		/// inside its cell.
		/// </summary>
		private float spaceRatio = 1.0f;
		private FontStyle fontStyle = FontStyle.Regular;

		/// <summary>
		/// Set by FontInfo from a font's family metrics, as design-unit values scaled to pixels.
		/// </summary>
		public float em_hieght = 0f;
		public float EmHeightPixels = 0;
		public float design_to_pixels = 0;
		public float AscentPixels = 0;
		public float DescentPixels = 0;
		public float CellHeightPixels = 0;
		public float InternalLeadingPixels = 0;
		public float LineSpacingPixels = 0;
		public float ExternalLeadingPixels = 0;

		// Relative positions.
		public float RelTop = 0;
		public float RelBaseline = 0;
		public float RelBottom = 0;

		/// <summary>
		/// Stored as one byte in the file header. The _ASCII types render the 95 half-width codes
		/// before the two-byte set; ASCII_Type and Extended_ASCII_Type render only the half-width
		/// codes.
		/// </summary>
		public const byte GB2312_ASCII_Type = 0;
		public const byte GB2312_Type = 1;
		public const byte Big5_ASCII_Type = 2;
		public const byte Big5_Type = 3;
		public const byte ASCII_Type = 4;
		public const byte Shift_JIS_ASCII_Type = 5;
		public const byte Shift_JIS_Type = 6;
		public const byte KSC5601_ASCII_Type = 7;
		public const byte KSC5601_Type = 8;
		public const byte Extended_ASCII_Type = 9;

		/// <summary>
		/// Inclusive byte bounds: Char values are trail bytes and Page values are lead bytes. The
		/// numbered 0/1 pairs are two ranges walked one after the other, jumping from End0 to
		/// Start1.
		/// </summary>
		public const byte Big5_Char_Start0 = 0x40;
		public const byte Big5_Char_End0 = 0x7E;
		public const byte Big5_Char_Start1 = 0xA1;
		public const byte Big5_Char_End1 = 0xFE;
		public const byte Big5_Page_Start = 0xA1;
		public const byte Big5_Page_End = 0xF9;
		public const byte GB2312_Char_Start = 0xA1;
		public const byte GB2312_Char_End = 0xFE;
		public const byte GB2312_Page_Start0 = 0xA1;
		public const byte GB2312_Page_End0 = 0xA9;
		public const byte GB2312_Page_Start1 = 0xB0;
		public const byte GB2312_Page_End1 = 0xF7;
		public const byte Shift_JIS_Char_Start = 0x40;
		public const byte Shift_JIS_Char_End = 0xFC;
		public const byte Shift_JIS_Page_Start0 = 0x81;
		public const byte Shift_JIS_Page_End0 = 0x9F;
		public const byte Shift_JIS_Page_Start1 = 0xE0;
		public const byte Shift_JIS_Page_End1 = 0xEA;
		public const byte KSC_Char_Start = 0xA1;
		public const byte KSC_Char_End = 0xFE;
		public const byte KSC_Page_Start = 0xA1;
		public const byte KSC_Page_End = 0xFE;

		public create_font()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void Btn_fontcreateClick(object sender, System.EventArgs e)
		{
			if(tb_fontname.Text.Equals(""))
			{
				MessageBox.Show("Please enter font file name!");
			}
			// file_save puts the name after a backslash, so a separator in it would name a folder.
			else if(tb_fontname.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || tb_fontname.Text.Contains("\\"))
			{
				MessageBox.Show("The font file name holds a character a file name cannot have!");
			}
			else
				font_c();
		}

		/// <summary>
		/// Fills the choices before attaching the combo boxes' SelectedIndexChanged handlers at the
		/// end, so selecting defaults here redraws nothing. font_en and font_cn stay as set in the
		/// fields or below.
		/// </summary>
		private void Create_fontLoad(object sender, System.EventArgs e)
		{
			int whTmp = 8;
			cb_fonth.Items.Clear();
			// whTmp is raised before each add, so the 19 items run 16, 24 and so on up to 160, all
			// multiples of 8 as font_cc needs. Index 0 selects 16.
			for(int i=0;i<19;i++)
			{
				whTmp = whTmp+8;
				cb_fonth.Items.Add(whTmp.ToString());
			}
			cb_fonth.SelectedIndex = 0;

			cb_font_type.Items.Clear();
			// Only the listed names are added, in the order GetEncodings returns them, so an
			// encoding the platform lacks is simply absent.
			EncodingInfo[] encodings = Encoding.GetEncodings();
			foreach (EncodingInfo encodingInfo in encodings)
			{
				Encoding encodingDef = encodingInfo.GetEncoding();
				switch(encodingInfo.Name)
				{
					case "us-ascii":
						cb_font_type.Items.Add("us-ascii");
						break;
					case "big5":
						cb_font_type.Items.Add("big5");
						break;
					case "gb2312":
						cb_font_type.Items.Add("gb2312");
						break;
					case "shift_jis":
						cb_font_type.Items.Add("shift_jis");
						break;
					case "ks_c_5601-1987":
						cb_font_type.Items.Add("ks_c_5601-1987");
						break;
					case "windows-874":
						cb_font_type.Items.Add("windows-874");
						break;
					case "windows-1250":
						cb_font_type.Items.Add("windows-1250");
						break;
					case "windows-1251":
						cb_font_type.Items.Add("windows-1251");
						break;
					case "windows-1252":
						cb_font_type.Items.Add("windows-1252");
						break;
					case "windows-1253":
						cb_font_type.Items.Add("windows-1253");
						break;
					case "windows-1254":
						cb_font_type.Items.Add("windows-1254");
						break;
					case "windows-1255":
						cb_font_type.Items.Add("windows-1255");
						break;
					case "windows-1256":
						cb_font_type.Items.Add("windows-1256");
						break;
					case "windows-1257":
						cb_font_type.Items.Add("windows-1257");
						break;
					case "windows-1258":
						cb_font_type.Items.Add("windows-1258");
						break;
					case "koi8-r":
						cb_font_type.Items.Add("koi8-r");
						break;
					case "iso-8859-1":
						cb_font_type.Items.Add("iso-8859-1");
						break;
					case "iso-8859-2":
						cb_font_type.Items.Add("iso-8859-2");
						break;
					case "iso-8859-3":
						cb_font_type.Items.Add("iso-8859-3");
						break;
					case "iso-8859-4":
						cb_font_type.Items.Add("iso-8859-4");
						break;
					case "iso-8859-5":
						cb_font_type.Items.Add("iso-8859-5");
						break;
					case "iso-8859-6":
						cb_font_type.Items.Add("iso-8859-6");
						break;
					case "iso-8859-7":
						cb_font_type.Items.Add("iso-8859-7");
						break;
					case "iso-8859-8":
						cb_font_type.Items.Add("iso-8859-8");
						break;
					case "iso-8859-9":
						cb_font_type.Items.Add("iso-8859-9");
						break;
					case "iso-8859-13":
						cb_font_type.Items.Add("iso-8859-13");
						break;
					case "iso-8859-15":
						cb_font_type.Items.Add("iso-8859-15");
						break;
					default:
						break;
				}

			}
			if(cb_font_type.Items.Contains("us-ascii"))
			{
				int selectpos = cb_font_type.FindString("us-ascii");
				cb_font_type.SelectedIndex = selectpos;
				HWencodingNameNow = "us-ascii";
			}
			else
				cb_font_type.SelectedIndex = 0;

			this.cb_fontList_en.Items.Clear();
			InstalledFontCollection enFonts = new InstalledFontCollection();
			foreach(FontFamily ff in enFonts.Families)
			{
				if(ff.IsStyleAvailable(FontStyle.Regular))
					cb_fontList_en.Items.Add(ff.Name);
            }
			if (this.cb_fontList_en.Items.Contains("Arial"))
			{
				int selectfont = cb_fontList_en.FindString("Arial");
				cb_fontList_en.SelectedIndex = selectfont;
			}
			else
				this.cb_fontList_en.SelectedIndex = 0;

			this.cb_fontList_cn.Items.Clear();
			InstalledFontCollection cnFonts = new InstalledFontCollection();
			foreach(FontFamily ff in cnFonts.Families)
			{
				if(ff.IsStyleAvailable(FontStyle.Regular))
					cb_fontList_cn.Items.Add(ff.Name);
			}
			// A preferred full-width family is tried first and also copied into font_cn. In the
			// Arial and first-item cases font_cn keeps the Arial field value.
			if (this.cb_fontList_cn.Items.Contains("細明體"))
			{
				int selectfont = cb_fontList_cn.FindString("細明體");
				cb_fontList_cn.SelectedIndex = selectfont;
				font_cn = new Font("細明體", 16);
			}
			else if (this.cb_fontList_cn.Items.Contains("Arial"))
			{
				int selectfont = cb_fontList_cn.FindString("Arial");
				cb_fontList_cn.SelectedIndex = selectfont;
			}
			else
				this.cb_fontList_cn.SelectedIndex = 0;

			// With us-ascii selected, the full-width list is disabled and ASCII is forced on.
			// Checking it fires checkASCII_CheckedChanged, which enables the half-width list.
			if (cb_font_type.FindString("us-ascii") == cb_font_type.SelectedIndex)
			{
				cb_fontList_cn.Enabled = false;
				checkASCII.Checked = true;
				checkASCII.Enabled = false;
			}

			cb_space.Items.Clear();
			int x = 0;
			for(int s=0;s<=5;s++)
			{
				cb_space.Items.Add(x);
				x = x + 2;
			}
			cb_space.SelectedIndex = 0;
			// These surfaces are not repainted by the boxes, so a preview lasts only until the box
			// next repaints itself.
			this.gcn = pic_cn.CreateGraphics();
			this.gen = pic_en.CreateGraphics();
			this.cb_font_type.SelectedIndexChanged += new EventHandler(this.Cb_font_typeSelectedIndexChanged);
			this.cb_fonth.SelectedIndexChanged += new EventHandler(this.Cb_fonthSelectedIndexChanged);
            this.cb_fontList_cn.SelectedIndexChanged += new EventHandler(this.Cb_fontList_cnSelectedIndexChanged);
			this.cb_fontList_en.SelectedIndexChanged += new EventHandler(this.Cb_fontList_enSelectedIndexChanged);
			this.cb_space.SelectedIndexChanged += new EventHandler(this.Cb_spaceSelectedIndexChanged);
			// Only the half-width preview is drawn on load.
			pic_res_en();
		}

		/// <summary>
		/// Draws the first character of tb_font_cn as font_cc would render it in a full-width cell.
		/// It repeats font_cc's fit-then-scale steps on an off-screen bitmap, then shows the glyph
		/// in red on a black square of the cell size.
		/// </summary>
		void pic_res_cn()
		{
			string hzCode = this.tb_font_cn.Text;
			if(hzCode.Equals(""))
			{	
				return;
			}
			// Only a non-ASCII first character is previewed here; an ASCII one is left to
			// pic_res_en.
			if(hzCode[0] <= 127)
				return;
			int hight = int.Parse(this.cb_fonth.Text);
			int wide = 0;
			int deviationWide = 0;
			int deviationHight = 0;
			int frameHight = 0;

			Size szLayoutArea = new Size(Int32.MaxValue, Int32.MaxValue);
			TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
			string strPrint = hzCode;
			Font ftTest = new Font(this.font_cn.Name, float.Parse(this.cb_fonth.Text), fontStyle, this.font_cn.Unit);
			Bitmap bgBackground = new Bitmap(hight * 2, hight * 2);
			Graphics gBackground = Graphics.FromImage(bgBackground);
			gBackground.Clear(Color.White);
			TextRenderer.DrawText(gBackground, strPrint, ftTest, new Point(0, 0), Color.Black, flags);
			Size sOutSize = TextRenderer.MeasureText(gBackground, strPrint, ftTest, szLayoutArea, flags);

			// The starting scale is the target over the measured height, and the loop then trims
			// it by 1% a pass until both height and width fall below the cell. Example: cell 16
			// and a first height of 19 give t of about 0.842, a font size near 13.5. If that still
			// measures 16 or more, t becomes about 0.834, and so on.
			float t = (float)hight / (float)sOutSize.Height;
			do
			{
				ftTest = new Font(this.font_cn.Name, float.Parse(this.cb_fonth.Text) * t, fontStyle, this.font_cn.Unit);
				gBackground.Clear(Color.White);
				TextRenderer.DrawText(gBackground, strPrint, ftTest, new Point(0, 0), Color.Black, flags);
				sOutSize = TextRenderer.MeasureText(gBackground, strPrint, ftTest, szLayoutArea, flags);
				if ((sOutSize.Height >= hight) || (sOutSize.Width >= hight))
					t = t * 0.990f;
			} while ((sOutSize.Height >= hight) || (sOutSize.Width >= hight));

			wide = sOutSize.Width;
			frameHight = sOutSize.Height;

			// spaceRatio is applied only after fitting, so a ratio of 0.9 draws the glyph at 90%
			// of its fitted size.
			ftTest = new Font(this.font_cn.Name, float.Parse(this.cb_fonth.Text) * t * spaceRatio, fontStyle, this.font_cn.Unit);
			gBackground.Clear(Color.White);
			TextRenderer.DrawText(gBackground, strPrint, ftTest, new Point(0, 0), Color.Black, flags);
			sOutSize = TextRenderer.MeasureText(gBackground, strPrint, ftTest, szLayoutArea, flags);
			// Centered horizontally in the full cell and vertically in the fitted height, using
			// integer division: cell 16 and width 13 give an offset of 1.
			deviationWide = (hight - sOutSize.Width) / 2;
			deviationHight = (frameHight - sOutSize.Height) / 2;

			SolidBrush bluidBrush = new SolidBrush(Color.Black);
			// Refresh repaints the box first, so the previous preview is cleared before the black
			// cell and the red glyph go on top.
			pic_cn.Refresh();
			gcn.FillRectangle(bluidBrush, 0, 0, hight, hight);
			TextRenderer.DrawText(this.gcn, strPrint, ftTest, new Point(deviationWide, deviationHight), Color.Red, flags);

		}

		/// <summary>
		/// Half-width counterpart of pic_res_cn, matching font_cc's half-width steps. The fit
		/// limits only the height, and the glyph's width at the fitted size becomes its cell width.
		/// </summary>
		void pic_res_en()
		{
			string hzCode = this.tb_font_ascii.Text;
			if(hzCode.Equals(""))
			{	
				return;
			}
			// Characters above 127 are left to pic_res_cn.
			if(hzCode[0] > 127)
				return;

			int hight = int.Parse(this.cb_fonth.Text);
			int wide = 0;
			int deviationWide = 0;
			int deviationHight = 0;
			int frameHight = 0;

			Size szLayoutArea = new Size(Int32.MaxValue, Int32.MaxValue);
			TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
			string strPrint = hzCode;
			Font ftTest = new Font(this.font_en.Name, float.Parse(this.cb_fonth.Text), fontStyle, this.font_en.Unit);
			Bitmap bgBackground = new Bitmap(hight * 2, hight * 2);
			Graphics gBackground = Graphics.FromImage(bgBackground);

			gBackground.Clear(Color.White);
			TextRenderer.DrawText(gBackground, strPrint, ftTest, new Point(0, 0), Color.Black, flags);
			Size sOutSize = TextRenderer.MeasureText(gBackground, strPrint, ftTest, szLayoutArea, flags);

			float t = (float)hight / (float)sOutSize.Height;
			do
			{
				ftTest = new Font(this.font_en.Name, float.Parse(this.cb_fonth.Text) * t, fontStyle, this.font_en.Unit);
				gBackground.Clear(Color.White);
				TextRenderer.DrawText(gBackground, strPrint, ftTest, new Point(0, 0), Color.Black, flags);
				sOutSize = TextRenderer.MeasureText(gBackground, strPrint, ftTest, szLayoutArea, flags);
				if (sOutSize.Height >= hight)
					t = t * 0.990f;
			} while (sOutSize.Height >= hight);

			wide = sOutSize.Width;
			frameHight = sOutSize.Height;

			ftTest = new Font(this.font_en.Name, float.Parse(this.cb_fonth.Text) * t * spaceRatio, fontStyle, this.font_en.Unit);
			gBackground.Clear(Color.White);
			TextRenderer.DrawText(gBackground, strPrint, ftTest, new Point(0, 0), Color.Black, flags);
			sOutSize = TextRenderer.MeasureText(gBackground, strPrint, ftTest, szLayoutArea, flags);
			// Centers against the fitted width rather than the cell size, because a half-width
			// cell is as wide as its glyph.
			deviationWide = (wide - sOutSize.Width) / 2;
			deviationHight = (frameHight - sOutSize.Height) / 2;
			SolidBrush bluidBrush = new SolidBrush(Color.Black);
			pic_en.Refresh();
			// The black area is the glyph's own width by the cell height.
			gen.FillRectangle(bluidBrush, 0, 0, wide, hight);
			TextRenderer.DrawText(this.gen, strPrint, ftTest, new Point(deviationWide, deviationHight), Color.Red, flags);
		}
		/// <summary>
		/// Enables the full-width font list only for the four two-byte encodings and clears ASCII
		/// for them, so by default they render without the half-width set. Any other encoding
		/// forces ASCII on and locks it. Changes to checkASCII reach cb_fontList_en through
		/// checkASCII_CheckedChanged, which fires only when Checked actually changes.
		/// </summary>
		private void Cb_font_typeSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cb_font_type.SelectedIndex == cb_font_type.FindString("big5"))
			{
				this.cb_fontList_en.Enabled = false;
				this.cb_fontList_cn.Enabled = true;
				checkASCII.Checked = false;
				checkASCII.Enabled = true;
			}
			else if (cb_font_type.SelectedIndex == cb_font_type.FindString("gb2312"))
			{
				this.cb_fontList_en.Enabled = false;
				this.cb_fontList_cn.Enabled = true;
				checkASCII.Checked = false;
				checkASCII.Enabled = true;
			}
			else if (cb_font_type.SelectedIndex == cb_font_type.FindString("shift_jis"))
			{
				this.cb_fontList_en.Enabled = false;
				this.cb_fontList_cn.Enabled = true;
				checkASCII.Checked = false;
				checkASCII.Enabled = true;
			}
			else if (cb_font_type.SelectedIndex == cb_font_type.FindString("ks_c_5601-1987"))
			{
				this.cb_fontList_en.Enabled = false;
				this.cb_fontList_cn.Enabled = true;
				checkASCII.Checked = false;
				checkASCII.Enabled = true;
			}
			else
			{
				this.cb_fontList_cn.Enabled = false;
				checkASCII.Checked = true;
				checkASCII.Enabled = false;
			}
		}

		/// <summary>
		/// Redraws both previews. Each one draws only when its own text box holds its kind of
		/// character.
		/// </summary>
		private void ResetFactors()
		{
			pic_res_en();
			pic_res_cn();
		}

		private void Cb_fonthSelectedIndexChanged(object sender, System.EventArgs e)
		{
			ResetFactors();
		}

		/// <summary>
		/// Converts by going through pixels, using the horizontal resolution for every unit.
		/// Example at 96 dpi: 12 points become 12 × 96 / 72 = 16 pixels, and 16 pixels converted to
		/// points give 12 again. Units not listed, such as World or Display, throw.
		/// </summary>
		private float ConvertUnits(Graphics gr, float value, GraphicsUnit from_unit, GraphicsUnit to_unit)
		{
			if (from_unit == to_unit) return value;

			// Convert "from" units to pixels.
			switch (from_unit)
			{
				case GraphicsUnit.Document:
					// 1/300" increments.
					value *= gr.DpiX / 300;
					break;
				case GraphicsUnit.Inch:
					value *= gr.DpiX;
					break;
				case GraphicsUnit.Millimeter:
					value *= gr.DpiX / 25.4f;
					break;
				case GraphicsUnit.Pixel:
					break;
				case GraphicsUnit.Point:
					value *= gr.DpiX / 72;
					break;
				default:
					throw new Exception(
						"Unknown input unit " + from_unit.ToString() +
						" in FontInfo.ConvertUnits");
			}

			// Convert pixels to "to" units.
			switch (to_unit)
			{
				case GraphicsUnit.Document:
					// 1/300" increments.
					value /= gr.DpiX / 300;
					break;
				case GraphicsUnit.Inch:
					value /= gr.DpiX;
					break;
				case GraphicsUnit.Millimeter:
					value /= gr.DpiX / 25.4f;
					break;
				case GraphicsUnit.Pixel:
					break;
				case GraphicsUnit.Point:
					value /= gr.DpiX / 72;
					break;
				default:
					throw new Exception(
						"Unknown output unit " + to_unit.ToString() +
						" in FontInfo.ConvertUnits");
			}

			return value;
		}
		/// <summary>
		/// Fills the metric fields for the_font. design_to_pixels is the pixel em size over the em
		/// height in design units, and every other metric is a design value times that. Example: a
		/// 16-pixel font whose em is 2048 design units gives 1/128 pixel per unit, so an ascent of
		/// 1854 units is about 14.5 pixels.
		/// </summary>
		private void FontInfo(Graphics gr, Font the_font)
		{
			// The em height uses this.fontStyle, while ascent, descent and line spacing use the
			// font's own style.
			em_hieght = the_font.FontFamily.GetEmHeight(this.fontStyle);
			EmHeightPixels = ConvertUnits(gr,
				the_font.Size, the_font.Unit, GraphicsUnit.Pixel);
			design_to_pixels = EmHeightPixels / em_hieght;
			AscentPixels = design_to_pixels *
				the_font.FontFamily.GetCellAscent(the_font.Style);
			DescentPixels = design_to_pixels *
				the_font.FontFamily.GetCellDescent(the_font.Style);
			CellHeightPixels = AscentPixels + DescentPixels;
			// Internal leading is cell height minus em height, and external leading is line
			// spacing minus cell height. RelTop, RelBaseline and RelBottom repeat three of these
			// values as offsets from the cell top.
			InternalLeadingPixels = CellHeightPixels - EmHeightPixels;
			LineSpacingPixels = design_to_pixels *
				the_font.FontFamily.GetLineSpacing(the_font.Style);
			ExternalLeadingPixels = LineSpacingPixels - CellHeightPixels;

			RelTop = InternalLeadingPixels;
			RelBaseline = AscentPixels;
			RelBottom = CellHeightPixels;
		}

		private void Cb_fontList_enSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Rebuilds font_en in pixel units at the current height and style. From then on, the
			// previews and font_cc use pixels as its unit.
			this.font_en = new Font(this.cb_fontList_en.Text, float.Parse(this.cb_fonth.Text), fontStyle, GraphicsUnit.Pixel);
			ResetFactors();
		}

		/// <summary>
		/// Same as the half-width handler, but for font_cn.
		/// </summary>
		private void Cb_fontList_cnSelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.font_cn = new Font(this.cb_fontList_cn.Text, float.Parse(this.cb_fonth.Text), fontStyle, GraphicsUnit.Pixel);
			ResetFactors();
		}

		/// <summary>
		/// Maps the list index to a size ratio in steps of 0.05: index 0 (shown as 0) keeps 1.0 and
		/// index 5 (shown as 10) gives 0.75. Any other index keeps the previous ratio.
		/// </summary>
		private void Cb_spaceSelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (cb_space.SelectedIndex)
			{
				case 0:
					spaceRatio = 1.0f;
					break;
				case 1:
					spaceRatio = 0.95f;
					break;
				case 2:
					spaceRatio = 0.9f;
					break;
				case 3:
					spaceRatio = 0.85f;
					break;
				case 4:
					spaceRatio = 0.8f;
					break;
				case 5:
					spaceRatio = 0.75f;
					break;
				default:
					break;
			}
			ResetFactors();
		}

		/// <summary>
		/// Shows num as a percentage of the characters the current font_type renders. Example: a
		/// Big5 run with ASCII has 95 + 89 × 157 = 14068 characters, so num 7034 shows 50.0%.
		/// </summary>
		private void lab_pbg_set(int num)
		{
			// The starting value equals the _ASCII case and stays in place if font_type is none of
			// the listed values.
			int max_num = HalfWidth_Disp_Chars + FullWidthCode_Pages * FullWidthCode_Chars;
			switch (font_type)
			{
				case GB2312_ASCII_Type:
				case Big5_ASCII_Type:
				case Shift_JIS_ASCII_Type:
				case KSC5601_ASCII_Type:
					max_num = HalfWidth_Disp_Chars + FullWidthCode_Pages * FullWidthCode_Chars;
					break;
				case GB2312_Type:
				case Big5_Type:
				case Shift_JIS_Type:
				case KSC5601_Type:
					max_num = FullWidthCode_Pages * FullWidthCode_Chars;
					break;
				case ASCII_Type:
				case Extended_ASCII_Type:
					max_num = HalfWidth_Disp_Chars;
					break;
			}
			double per_num = (double)num / (double)max_num;
			string per_str = per_num.ToString("0.0%");
			lab_ppg.Text = per_str;
        }

		private int ppg_num = 0;
		private string zk_name = "";
		int font_type = 0;
		/// <summary>
		/// Runs on the UI thread. It fixes every value the worker will read from this form's
		/// controls, then starts font_cc.
		/// </summary>
		private void font_c()
		{
			// Only Timer_fontTick re-enables this, when the run ends, so a second run cannot start
			// over the first.
			btn_fontcreate.Enabled = false;

			ppg_num = 0;
			this.pgb_font.Value = 0;

			// The worker reads this copy instead of the combo box.
			whwh = int.Parse(cb_fonth.Text);

			// Chooses the counts, decoding names, font_type and progress maximum by encoding name.
			// Example: gb2312 with ASCII gives 95 + 81 × 94 = 7709 characters, and 7614 without
			// it.
			switch (this.cb_font_type.Text)
			{
				// The full-width counts are not touched here, so they keep the values of an
				// earlier run. font_cc adds them to its buffer size but saves only the bytes it
				// fills.
				case "us-ascii":
					font_type = ASCII_Type;
					HalfWidth_Disp_Chars = this.ASCII_Characters;
					pgb_font.Maximum = HalfWidth_Disp_Chars;
					HWencodingNameNow = "us-ascii";
					break;
				case "big5":
					this.HalfWidth_Disp_Chars = this.ASCII_Characters;
					this.FullWidthCode_Chars = this.Big5_Chars_pPage;
					this.FullWidthCode_Pages = this.Big5_Pages;
					FWencodingNameNow = "big5";
					HWencodingNameNow = "us-ascii";
					if(this.checkASCII.Checked)
					{
						font_type = Big5_ASCII_Type;
						pgb_font.Maximum = HalfWidth_Disp_Chars + FullWidthCode_Pages * FullWidthCode_Chars;
					}
					else
					{
						font_type = Big5_Type;
						pgb_font.Maximum = FullWidthCode_Pages * FullWidthCode_Chars;
					}
					break;
				case "gb2312":
					this.HalfWidth_Disp_Chars = this.ASCII_Characters;
					this.FullWidthCode_Chars = this.GB2312_Chars_pPage;
					this.FullWidthCode_Pages = this.GB2312_Pages;
					FWencodingNameNow = "gb2312";
					HWencodingNameNow = "us-ascii";
					if(this.checkASCII.Checked)
					{
						font_type = GB2312_ASCII_Type;
						pgb_font.Maximum = HalfWidth_Disp_Chars + FullWidthCode_Pages * FullWidthCode_Chars;
					}
					else
					{
						font_type = GB2312_Type;
						pgb_font.Maximum = FullWidthCode_Pages * FullWidthCode_Chars;
					}
					break;
				case "shift_jis":
					this.HalfWidth_Disp_Chars = this.ASCII_Characters;
					this.FullWidthCode_Chars = this.ShiftJIS_Chars_pPage;
					this.FullWidthCode_Pages = this.ShiftJIS_Pages;
					FWencodingNameNow = "shift_jis";
					HWencodingNameNow = "us-ascii";
					if(this.checkASCII.Checked)
					{
						font_type = Shift_JIS_ASCII_Type;
						pgb_font.Maximum = HalfWidth_Disp_Chars + FullWidthCode_Pages * FullWidthCode_Chars;
					}
					else
					{
						font_type = Shift_JIS_Type;
						pgb_font.Maximum = FullWidthCode_Pages * FullWidthCode_Chars;
					}
					break;
				case "ks_c_5601-1987":
					this.HalfWidth_Disp_Chars = this.ASCII_Characters;
					this.FullWidthCode_Chars = this.KSC_Char_pPage;
					this.FullWidthCode_Pages = this.KSC_Pages;
					FWencodingNameNow = "ks_c_5601-1987";
					HWencodingNameNow = "us-ascii";
					if(this.checkASCII.Checked)
					{
						font_type = KSC5601_ASCII_Type;
						pgb_font.Maximum = HalfWidth_Disp_Chars + FullWidthCode_Pages * FullWidthCode_Chars;
					}
					else
					{
						font_type = KSC5601_Type;
						pgb_font.Maximum = FullWidthCode_Pages * FullWidthCode_Chars;
					}
					break;
				// Every other listed encoding renders the same byte codes, 32 to 126, decoded
				// through the selected encoding.
				default:
					font_type = Extended_ASCII_Type;
					HalfWidth_Disp_Chars = this.ASCII_Characters;
					pgb_font.Maximum = HalfWidth_Disp_Chars;
					HWencodingNameNow = cb_font_type.Text;
					break;
			}
			// Copied so the worker and the tick handler use the name as it was when Generate was
			// pressed.
			zk_name = this.tb_fontname.Text;
			// The timer polls ppg_num to report progress. It stops only when the count reaches the
			// progress maximum, which must equal the number of characters the worker renders, and
			// the worker has ended, so the file is saved.
			timer_font.Enabled = true;

			font_thread = new Thread(new ThreadStart(font_cc));
			font_thread.Start();
		}

		private Thread font_thread;
		private int whwh;
		/// <summary>
		/// Worker thread body: it builds the whole file in zk_data, with i as the write position
		/// and n as the width-table position, then saves it. It still reads font_en, font_cn,
		/// fontStyle and spaceRatio from the form while it runs, so changing them mid-run changes
		/// later glyphs.
		/// </summary>
		private void font_cc()
		{
			int wh = whwh;  //点阵大小  宽高相等 必须为8的倍数
			// The worker measures on a Graphics of its own; gcn belongs to the preview on the UI thread.
			Graphics gMeasure = Graphics.FromImage(new Bitmap(1, 1));
			byte ku1 = 0;
			int ku = 0;
			// 1248 bytes of room for the header and width table, then wh × wh / 8 bytes per
			// character. Example: wh 16 with gb2312 and ASCII gives 1248 + 95 × 32 + 7614 × 32 =
			// 247936 bytes.
			byte[] zk_data = new byte[1248 + HalfWidth_Disp_Chars * wh * wh / 8 + FullWidthCode_Pages * FullWidthCode_Chars * wh * wh / 8];

			for(int ys=0;ys<zk_data.Length;ys++)
			{
				zk_data[ys] = 0x00;
			}

			int i=6;
			// Bytes 0 to 3 are fixed values. Bytes 4 and 5 wait for the header length, which is
			// known only after the variable records below.
			zk_data[0] = 0xFE;
			zk_data[1] = 0xFC;
			zk_data[2] = 0x4C;
			zk_data[3] = 0x50;
			// Fixed bytes, with font_type landing at index 8 and the cell size at index 14. The
			// cell size fits in one byte because the height list stops at 160.
			zk_data[i++] = 0x13;
			zk_data[i++] = 0x02;
			zk_data[i++] = (byte)font_type;
			zk_data[i++] = 0x14;
			zk_data[i++] = 0x01;
			zk_data[i++] = 0x00;
			zk_data[i++] = 0x10;
			zk_data[i++] = 0x01;
			zk_data[i++] = (byte)wh;

			// Each font is written as a tag byte, a length byte and the bytes of its invariant
			// string in Encoding.Default. The length byte keeps only the low 8 bits, so a string
			// of 256 bytes or more no longer matches its length.
			FontConverter fontConv = new FontConverter();
			string fnt_en_str = fontConv.ConvertToInvariantString(this.font_en);
			byte[] fnt_en = Encoding.Default.GetBytes(fnt_en_str);
			zk_data[i++] = 0x11;
			zk_data[i++] = (byte)fnt_en.Length;
			for (int ys = 0; ys < fnt_en.Length; ys++)
			{
				zk_data[i++] = fnt_en[ys];
            }

			string fnt_cn_str = fontConv.ConvertToInvariantString(this.font_cn);
			byte[] fnt_cn = Encoding.Default.GetBytes(fnt_cn_str);
			zk_data[i++] = 0x12;
			zk_data[i++] = (byte)fnt_cn.Length;
			for (int ys = 0; ys < fnt_cn.Length; ys++)
			{
				zk_data[i++] = fnt_cn[ys];
			}

			//create header
			int header_len = i - 6;
			// The length counts from index 6 to the end of the records and is stored low byte
			// first: a header ending at index 60 stores 54 and 0.
			zk_data[4] = (byte)(header_len & 0xff);
			zk_data[5] = (byte)(header_len >> 8);
			// n marks where the half-width width table starts.
			int n = i;

			bool chAsc = false;
			bool chwFull = false;
			// Types that include half-width characters reserve 224 bytes for that table, one width
			// per character (95 used, the rest zero), and their glyph bits start after it.
			// Full-width-only types put glyph bits right after the header.
			switch(font_type)
			{
				case GB2312_ASCII_Type:
				case Big5_ASCII_Type:
				case Shift_JIS_ASCII_Type:
				case KSC5601_ASCII_Type:
					chAsc = true;
					chwFull = true;
					i = i + 224;
					break;
				case GB2312_Type:
				case Big5_Type:
				case Shift_JIS_Type:
				case KSC5601_Type:
					chAsc = false;
					chwFull = true;
					break;
				case ASCII_Type:
				case Extended_ASCII_Type:
					chAsc = true;
					chwFull = false;
					i = i + 224;
					break;
				default:
					break;
			}

			// Half-width codes start at 32 and go up by one per character.
			byte[] ch = new byte[1];
			ch[0] = 32;

			if (chAsc)
			{
				for (int ch_i = 0; ch_i < HalfWidth_Disp_Chars; ch_i++)
				{
					this.ppg_num++;

					// Decodes the single byte through HWencodingNameNow, so with us-ascii the code
					// 65 becomes A.
					string s = Encoding.GetEncoding(HWencodingNameNow).GetString(ch);

					int wide0 = 0;
					int deviationWide0 = 0;
					int deviationHight0 = 0;
					int frameHight0 = 0;

					Size szLayoutArea0 = new Size(Int32.MaxValue, Int32.MaxValue);
					TextFormatFlags flags0 = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
					string strPrint0 = s;
					Font ftTest0 = new Font(font_en.Name, wh, this.fontStyle, font_en.Unit);
					Bitmap bgBackground0 = new Bitmap(wh * 2, wh * 2);
					Graphics gBackground0 = Graphics.FromImage(bgBackground0);
					gBackground0.Clear(Color.White);
					TextRenderer.DrawText(gBackground0, strPrint0, ftTest0, new Point(0, 0), Color.Black, flags0);
					Size sOutSize = TextRenderer.MeasureText(gBackground0, strPrint0, ftTest0, szLayoutArea0, flags0);

					float t = (float)wh / (float)sOutSize.Height;  //比例系数
					do
					{
						// Same height-only fit as pic_res_en, trimming the scale by 1% a pass.
						ftTest0 = new Font(font_en.Name, wh * t, this.fontStyle, font_en.Unit);
						gBackground0.Clear(Color.White);
						TextRenderer.DrawText(gBackground0, strPrint0, ftTest0, new Point(0, 0), Color.Black, flags0);
						sOutSize = TextRenderer.MeasureText(gBackground0, strPrint0, ftTest0, szLayoutArea0, flags0);
						if (sOutSize.Height >= wh)
							t = t * 0.990f;
					} while (sOutSize.Height >= wh);

					wide0 = sOutSize.Width;
					frameHight0 = sOutSize.Height;
					
					// After spaceRatio is applied, the glyph is centered against the fitted width
					// and height, and its cell keeps the fitted width wide0.
					ftTest0 = new Font(font_en.Name, wh * t * spaceRatio, this.fontStyle, font_en.Unit);
					gBackground0.Clear(Color.White);
					TextRenderer.DrawText(gBackground0, strPrint0, ftTest0, new Point(0, 0), Color.Black, flags0);
					sOutSize = TextRenderer.MeasureText(gBackground0, strPrint0, ftTest0, szLayoutArea0, flags0);
					deviationWide0 = (wide0 - sOutSize.Width) / 2;
					deviationHight0 = (frameHight0 - sOutSize.Height) / 2;
				
					// The rendering bitmap is wide0 by wh; rows below the drawn glyph stay white.
					Bitmap bitmap100 = new Bitmap(wide0, wh);
					Graphics g100 = Graphics.FromImage(bitmap100);
					g100.Clear(Color.White);
					TextRenderer.DrawText(g100, strPrint0, ftTest0, new Point(deviationWide0, deviationHight0), Color.Black, flags0);

					// Width entry for this character. A width above 255 would keep only its low 8
					// bits.
					zk_data[n++] = (byte)wide0;

					// Packs pixels row by row, left to right, least significant bit first, storing
					// each full byte at i. Because wh is a multiple of 8, wide0 × wh is too, so
					// each glyph ends on a byte boundary. Example: width 9 at wh 16 is 144 bits,
					// or 18 bytes, and row 0 ends in bit 0 of the second byte.
					for (int y = 0; y < wh; y++)
					{
						for (int x = 0; x < wide0; x++)
						{
							// Dark pixels, with brightness below one half, become set bits,
							// because the text is drawn black on white.
							if (bitmap100.GetPixel(x, y).GetBrightness() < 0.5f)
							{
								ku1 = (byte)((ku1) | (0x01 << (ku)));
							}
							ku = ku + 1;
							if (ku == 8)
							{
								ku = 0;
								zk_data[i] = ku1;
								i = i + 1;
								ku1 = 0;
							}
						}
					}

					ch[0] = (byte)(ch[0] + 1);
				}
			}
			if (chwFull)
			{
				// fc[0] is the lead byte and fc[1] the trail byte; the pair is decoded together as
				// one character.
				byte[] fc = new byte[2];
				switch(font_type)
				{
					case GB2312_ASCII_Type:
					case GB2312_Type:
						fc[1] = GB2312_Char_Start;
						fc[0] = GB2312_Page_Start0;
						break;
					case Big5_ASCII_Type:
					case Big5_Type:
						fc[1] = Big5_Char_Start0;
						fc[0] = Big5_Page_Start;
						break;
					case Shift_JIS_ASCII_Type:
					case Shift_JIS_Type:
						fc[1] = Shift_JIS_Char_Start;
						fc[0] = Shift_JIS_Page_Start0;
						break;
					case KSC5601_ASCII_Type:
					case KSC5601_Type:
						fc[1] = KSC_Char_Start;
						fc[0] = KSC_Char_Start;
						break;
				}
				// Restarts bit packing at bit 0 for the first full-width glyph.
				ku1 = 0x00;
				ku = 0;
				for (int pages = 0; pages < FullWidthCode_Pages; pages++)
				{
					for (int chs = 0; chs < FullWidthCode_Chars; chs++)
					{
						this.ppg_num++;
						string s = Encoding.GetEncoding(FWencodingNameNow).GetString(fc); //得到的字符
						int wide = 0;
						int deviationWide = 0;
						int deviationHight = 0;
						int frameHight = 0;

						TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
						string strPrint = s;
						Font ftTest = new Font(font_cn.Name, (float)wh, this.fontStyle, font_cn.Unit);
						// MeasureString only sizes the scratch bitmap; the fit below measures with
						// TextRenderer.
						SizeF sOutSize = gMeasure.MeasureString(strPrint, ftTest);
						Bitmap bgBackground = new Bitmap((int)sOutSize.Width, (int)sOutSize.Height);
						Graphics gBackground = Graphics.FromImage(bgBackground);
						gBackground.Clear(Color.White);
						TextRenderer.DrawText(gBackground, strPrint, ftTest, new Point(0, 0), Color.Black, flags);
						Size szLayoutArea = new Size(Int32.MaxValue, Int32.MaxValue);
						Size sOutSize2 = TextRenderer.MeasureText(gBackground, strPrint, ftTest, szLayoutArea, flags);
						// The fit trims the scale until both height and width fall below wh, so
						// the glyph fits the square cell.
						float t = (float)wh / (float)sOutSize2.Height;
						do
						{
							ftTest = new Font(font_cn.Name, wh * t, this.fontStyle, font_cn.Unit);
							gBackground.Clear(Color.White);
							TextRenderer.DrawText(gBackground, strPrint, ftTest, new Point(0, 0), Color.Black, flags);
							sOutSize2 = TextRenderer.MeasureText(gBackground, strPrint, ftTest, szLayoutArea, flags);
							if ((sOutSize2.Height >= wh) || (sOutSize2.Width >= wh))
								t = t * 0.990f;
						} while ((sOutSize2.Height >= wh) || (sOutSize2.Width >= wh));
						wide = sOutSize2.Width;
						frameHight = sOutSize2.Height;

						ftTest = new Font(font_cn.Name, wh * t * spaceRatio, this.fontStyle, font_cn.Unit);
						gBackground.Clear(Color.White);
						TextRenderer.DrawText(gBackground, strPrint, ftTest, new Point(0, 0), Color.Black, flags);
						sOutSize2 = TextRenderer.MeasureText(gBackground, strPrint, ftTest, szLayoutArea, flags);
						// Centered horizontally in the wh cell and vertically in the fitted
						// height: wh 16 and a width of 12 give an offset of 2.
						deviationWide = (wh - sOutSize2.Width) / 2;
						deviationHight = (frameHight - sOutSize2.Height) / 2;

						// Each full-width glyph is wh × wh bits, or wh × wh / 8 bytes. That is 32
						// bytes at wh 16, so glyph k of this section starts 32 × k bytes in and
						// needs no width table.
						Bitmap bitmap0 = new Bitmap(wh, wh);
						Graphics g = Graphics.FromImage(bitmap0);
						g.Clear(Color.White);
						TextRenderer.DrawText(g, strPrint, ftTest, new Point(deviationWide, deviationHight), Color.Black, flags);

						//将图片写入数据（取出图像每一个点）    
						for (int y = 0; y < wh; y++)
						{
							for (int x = 0; x < wh; x++)
							{
								if (bitmap0.GetPixel(x, y).GetBrightness() < 0.5f)
								{
									ku1 = (byte)((ku1) | (0x01 << (ku)));
								}
								ku = ku + 1;
								if (ku == 8)
								{
									ku = 0;
									zk_data[i] = ku1;
									i = i + 1; ku1 = 0;
								}
							}
						}
						//下一个字符                    
						switch (font_type)
						{
							case Big5_ASCII_Type:
							case Big5_Type:
								// Big5 trail bytes jump from 0x7E to 0xA1, giving 63 + 94 = 157
								// per lead byte; the other encodings just count up.
								if (fc[1] == Big5_Char_End0)
									fc[1] = Big5_Char_Start1;
								else
									fc[1] = (byte)(fc[1] + 1);
								break;
							default:
								fc[1] = (byte)(fc[1] + 1);
								break;
						}
					}
					// At the end of a page the trail byte resets and the lead byte advances;
					// GB2312 jumps from 0xA9 to 0xB0 and Shift JIS from 0x9F to 0xE0. The page
					// count, not the End constants, ends the walk.
					switch (font_type)
					{
						case GB2312_ASCII_Type:
						case GB2312_Type:
							fc[1] = GB2312_Char_Start;
							if (fc[0] == GB2312_Page_End0)
								fc[0] = GB2312_Page_Start1;
							else
								fc[0] = (byte)(fc[0] + 1);
							break;
						case Big5_ASCII_Type:
						case Big5_Type:
							fc[1] = Big5_Char_Start0;
							fc[0] = (byte)(fc[0] + 1);
							break;
						case Shift_JIS_ASCII_Type:
						case Shift_JIS_Type:
							fc[1] = Shift_JIS_Char_Start;
							if (fc[0] == Shift_JIS_Page_End0)
								fc[0] = Shift_JIS_Page_Start1;
							else
								fc[0] = (byte)(fc[0] + 1);
							break;
						case KSC5601_ASCII_Type:
						case KSC5601_Type:
							fc[1] = KSC_Char_Start;
							fc[0] = (byte)(fc[0] + 1);
							break;
					}
				}
			}

			// Only the first i bytes are saved: the header, table and glyphs actually written.
			file_save(zk_name, zk_data, i);
		}
		//-------------
		private void file_save(string sFileName, byte[] data, int len)
		{
			string currdir = Directory.GetCurrentDirectory();
			// The file is the name plus .zk in the current working directory. FileMode.Create
			// replaces any existing file of that name.
			FileStream fs = new FileStream(currdir + @"\" + sFileName + ".zk", FileMode.Create);

			BinaryWriter sw = new BinaryWriter(fs);

			sw.Write(data, 0, len);
			sw.Close();

			fs.Close();
		}
		//-------------
		private void checkBold_CheckedChanged(object sender, EventArgs e)
		{
			// fontStyle feeds the previews and font_cc directly. font_en and font_cn keep the
			// style they had when last rebuilt, so the header strings can differ from the glyphs'
			// style. The box's own text turns bold to show the state.
			if(this.checkBold.Checked)
			{
				this.checkBold.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
				this.fontStyle = FontStyle.Bold;
			}
			else
			{
				this.checkBold.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
				this.fontStyle = FontStyle.Regular;
			}
            pic_res_cn();
            pic_res_en();
		}

		private void Tb_font_cnTextChanged(object sender, EventArgs e)
		{
			pic_res_cn();
		}

		private void Tb_font_asciiTextChanged(object sender, EventArgs e)
		{
			pic_res_en();
		}

		private void Timer_fontTick(object sender, EventArgs e)
		{
			// ppg_num is written by the worker thread and read here without synchronization. Value
			// must stay within Maximum, which font_c set for the same character counts. The worker
			// counts a character before drawing it, so completion also waits for it to end.
			pgb_font.Value = this.ppg_num;
			lab_pbg_set(ppg_num);
			if(pgb_font.Value == pgb_font.Maximum && !font_thread.IsAlive)
			{
				btn_fontcreate.Enabled = true;
				timer_font.Enabled = false;
				// The event is invoked without a null check, so a handler must be attached before
				// a run ends.
				fontSendTo(zk_name, font_cn, font_en, whwh);
			}
		}

		private void checkASCII_CheckedChanged(object sender, EventArgs e)
		{
			// The half-width font list can be used only while half-width characters are included.
			if(this.checkASCII.Checked)
				this.cb_fontList_en.Enabled = true;
			else
				this.cb_fontList_en.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(create_font));
			this.cb_font_type = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cb_fonth = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tb_font_ascii = new System.Windows.Forms.TextBox();
			this.tb_font_cn = new System.Windows.Forms.TextBox();
			this.pic_en = new System.Windows.Forms.PictureBox();
			this.pic_cn = new System.Windows.Forms.PictureBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.tb_fontname = new System.Windows.Forms.TextBox();
			this.btn_fontcreate = new System.Windows.Forms.Button();
			this.pgb_font = new System.Windows.Forms.ProgressBar();
			this.label5 = new System.Windows.Forms.Label();
			this.timer_font = new System.Windows.Forms.Timer(this.components);
			this.lab_ppg = new System.Windows.Forms.Label();
			this.cb_fontList_cn = new System.Windows.Forms.ComboBox();
			this.cb_fontList_en = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.checkBold = new System.Windows.Forms.CheckBox();
			this.cb_space = new System.Windows.Forms.ComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.checkASCII = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pic_en)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_cn)).BeginInit();
			this.SuspendLayout();
			// 
			// cb_font_type
			// 
			this.cb_font_type.DropDownWidth = 132;
			this.cb_font_type.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_font_type.FormattingEnabled = true;
			this.cb_font_type.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.cb_font_type.Location = new System.Drawing.Point(372, 60);
			this.cb_font_type.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.cb_font_type.Name = "cb_font_type";
			this.cb_font_type.Size = new System.Drawing.Size(132, 25);
			this.cb_font_type.TabIndex = 8;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Arial", 10F);
			this.label1.Location = new System.Drawing.Point(276, 62);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(90, 29);
			this.label1.TabIndex = 1;
			this.label1.Text = "Font Code:";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Arial", 10F);
			this.label2.Location = new System.Drawing.Point(12, 62);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(99, 29);
			this.label2.TabIndex = 3;
			this.label2.Text = "Font Height:";
			// 
			// cb_fonth
			// 
			this.cb_fonth.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_fonth.FormattingEnabled = true;
			this.cb_fonth.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.cb_fonth.Location = new System.Drawing.Point(112, 60);
			this.cb_fonth.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.cb_fonth.Name = "cb_fonth";
			this.cb_fonth.Size = new System.Drawing.Size(124, 25);
			this.cb_fonth.TabIndex = 2;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.tb_font_ascii);
			this.groupBox1.Controls.Add(this.tb_font_cn);
			this.groupBox1.Controls.Add(this.pic_en);
			this.groupBox1.Controls.Add(this.pic_cn);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBox1.Location = new System.Drawing.Point(11, 215);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBox1.Size = new System.Drawing.Size(501, 314);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Preview";
			// 
			// tb_font_ascii
			// 
			this.tb_font_ascii.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tb_font_ascii.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.tb_font_ascii.Location = new System.Drawing.Point(438, 22);
			this.tb_font_ascii.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tb_font_ascii.MaxLength = 1;
			this.tb_font_ascii.Name = "tb_font_ascii";
			this.tb_font_ascii.ReadOnly = true;
			this.tb_font_ascii.Size = new System.Drawing.Size(55, 30);
			this.tb_font_ascii.TabIndex = 5;
			this.tb_font_ascii.Text = "X";
			this.tb_font_ascii.TextChanged += new System.EventHandler(this.Tb_font_asciiTextChanged);
			// 
			// tb_font_cn
			// 
			this.tb_font_cn.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tb_font_cn.Location = new System.Drawing.Point(169, 23);
			this.tb_font_cn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tb_font_cn.MaxLength = 1;
			this.tb_font_cn.Name = "tb_font_cn";
			this.tb_font_cn.ReadOnly = true;
			this.tb_font_cn.Size = new System.Drawing.Size(55, 31);
			this.tb_font_cn.TabIndex = 4;
			this.tb_font_cn.Text = "啊";
			this.tb_font_cn.TextChanged += new System.EventHandler(this.Tb_font_cnTextChanged);
			// 
			// pic_en
			// 
			this.pic_en.Image = ((System.Drawing.Image)(resources.GetObject("pic_en.Image")));
			this.pic_en.Location = new System.Drawing.Point(269, 69);
			this.pic_en.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.pic_en.Name = "pic_en";
			this.pic_en.Size = new System.Drawing.Size(224, 235);
			this.pic_en.TabIndex = 3;
			this.pic_en.TabStop = false;
			// 
			// pic_cn
			// 
			this.pic_cn.Image = ((System.Drawing.Image)(resources.GetObject("pic_cn.Image")));
			this.pic_cn.Location = new System.Drawing.Point(5, 69);
			this.pic_cn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.pic_cn.Name = "pic_cn";
			this.pic_cn.Size = new System.Drawing.Size(220, 235);
			this.pic_cn.TabIndex = 2;
			this.pic_cn.TabStop = false;
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label7.Location = new System.Drawing.Point(265, 26);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(157, 31);
			this.label7.TabIndex = 1;
			this.label7.Text = "Half Width Char";
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Arial", 12F);
			this.label6.Location = new System.Drawing.Point(1, 26);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(162, 31);
			this.label6.TabIndex = 0;
			this.label6.Text = "Full Width Char";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Arial", 10F);
			this.label3.Location = new System.Drawing.Point(12, 19);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(99, 29);
			this.label3.TabIndex = 7;
			this.label3.Text = "Font Name:";
			// 
			// tb_fontname
			// 
			this.tb_fontname.Font = new System.Drawing.Font("Arial", 10F);
			this.tb_fontname.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.tb_fontname.Location = new System.Drawing.Point(112, 16);
			this.tb_fontname.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tb_fontname.Name = "tb_fontname";
			this.tb_fontname.Size = new System.Drawing.Size(392, 27);
			this.tb_fontname.TabIndex = 0;
			// 
			// btn_fontcreate
			// 
			this.btn_fontcreate.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn_fontcreate.Location = new System.Drawing.Point(401, 571);
			this.btn_fontcreate.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btn_fontcreate.Name = "btn_fontcreate";
			this.btn_fontcreate.Size = new System.Drawing.Size(103, 43);
			this.btn_fontcreate.TabIndex = 11;
			this.btn_fontcreate.Text = "Generate";
			this.btn_fontcreate.UseVisualStyleBackColor = true;
			this.btn_fontcreate.Click += new System.EventHandler(this.Btn_fontcreateClick);
			// 
			// pgb_font
			// 
			this.pgb_font.Location = new System.Drawing.Point(94, 584);
			this.pgb_font.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.pgb_font.Name = "pgb_font";
			this.pgb_font.Size = new System.Drawing.Size(208, 25);
			this.pgb_font.TabIndex = 12;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.Location = new System.Drawing.Point(13, 584);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(75, 29);
			this.label5.TabIndex = 13;
			this.label5.Text = "Progress:";
			// 
			// timer_font
			// 
			this.timer_font.Interval = 300;
			this.timer_font.Tick += new System.EventHandler(this.Timer_fontTick);
			// 
			// lab_ppg
			// 
			this.lab_ppg.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lab_ppg.Location = new System.Drawing.Point(308, 584);
			this.lab_ppg.Name = "lab_ppg";
			this.lab_ppg.Size = new System.Drawing.Size(77, 25);
			this.lab_ppg.TabIndex = 14;
			this.lab_ppg.Text = "100.0%";
			// 
			// cb_fontList_cn
			// 
			this.cb_fontList_cn.DropDownWidth = 250;
			this.cb_fontList_cn.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_fontList_cn.FormattingEnabled = true;
			this.cb_fontList_cn.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.cb_fontList_cn.Location = new System.Drawing.Point(16, 186);
			this.cb_fontList_cn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.cb_fontList_cn.Name = "cb_fontList_cn";
			this.cb_fontList_cn.Size = new System.Drawing.Size(220, 25);
			this.cb_fontList_cn.TabIndex = 15;
			// 
			// cb_fontList_en
			// 
			this.cb_fontList_en.DropDownWidth = 250;
			this.cb_fontList_en.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_fontList_en.FormattingEnabled = true;
			this.cb_fontList_en.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.cb_fontList_en.Location = new System.Drawing.Point(280, 186);
			this.cb_fontList_en.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.cb_fontList_en.Name = "cb_fontList_en";
			this.cb_fontList_en.Size = new System.Drawing.Size(224, 25);
			this.cb_fontList_en.TabIndex = 16;
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Arial", 10F);
			this.label8.Location = new System.Drawing.Point(12, 142);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(223, 42);
			this.label8.TabIndex = 17;
			this.label8.Text = "Full Width Characters:\r\ne.g. CHN, JIS, KSC";
			// 
			// label9
			// 
			this.label9.Font = new System.Drawing.Font("Arial", 10F);
			this.label9.Location = new System.Drawing.Point(276, 142);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(223, 42);
			this.label9.TabIndex = 18;
			this.label9.Text = "Half Width Characters:\r\ne.g. ASCII";
			// 
			// checkBold
			// 
			this.checkBold.AutoSize = true;
			this.checkBold.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.checkBold.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.checkBold.Location = new System.Drawing.Point(445, 105);
			this.checkBold.Name = "checkBold";
			this.checkBold.Size = new System.Drawing.Size(59, 21);
			this.checkBold.TabIndex = 19;
			this.checkBold.Text = "Bold";
			this.checkBold.UseVisualStyleBackColor = true;
			this.checkBold.CheckedChanged += new System.EventHandler(this.checkBold_CheckedChanged);
			// 
			// cb_space
			// 
			this.cb_space.DropDownWidth = 55;
			this.cb_space.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_space.FormattingEnabled = true;
			this.cb_space.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.cb_space.Location = new System.Drawing.Point(449, 533);
			this.cb_space.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.cb_space.Name = "cb_space";
			this.cb_space.Size = new System.Drawing.Size(55, 25);
			this.cb_space.TabIndex = 20;
			this.cb_space.Text = "0";
			// 
			// label10
			// 
			this.label10.Font = new System.Drawing.Font("Arial", 10F);
			this.label10.Location = new System.Drawing.Point(378, 535);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(65, 29);
			this.label10.TabIndex = 21;
			this.label10.Text = "Space:";
			// 
			// checkASCII
			// 
			this.checkASCII.AutoSize = true;
			this.checkASCII.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.checkASCII.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.checkASCII.Location = new System.Drawing.Point(280, 105);
			this.checkASCII.Name = "checkASCII";
			this.checkASCII.Size = new System.Drawing.Size(124, 21);
			this.checkASCII.TabIndex = 22;
			this.checkASCII.Text = "ASCII Included";
			this.checkASCII.UseVisualStyleBackColor = true;
			this.checkASCII.CheckedChanged += new System.EventHandler(this.checkASCII_CheckedChanged);
			// 
			// create_font
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(524, 625);
			this.Controls.Add(this.checkASCII);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.cb_space);
			this.Controls.Add(this.checkBold);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.cb_fontList_en);
			this.Controls.Add(this.cb_fontList_cn);
			this.Controls.Add(this.lab_ppg);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.pgb_font);
			this.Controls.Add(this.btn_fontcreate);
			this.Controls.Add(this.tb_fontname);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cb_fonth);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cb_font_type);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.ImeMode = System.Windows.Forms.ImeMode.On;
			this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.MaximizeBox = false;
			this.Name = "create_font";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "create_font";
			this.Load += new System.EventHandler(this.Create_fontLoad);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pic_en)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pic_cn)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
