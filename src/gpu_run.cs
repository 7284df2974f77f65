/*
 * Runs a designed LCD project against a serial-connected LCD module: it opens the port, negotiates
 * the module's baud rate, reads its resolution and flash size, lets the user send text commands,
 * and packs the whole project into one binary image that it uploads in acknowledged chunks.
 * Gpu_runLoad starts the exchange. Timer_countTick and SportDataReceived then share stage counters
 * (changeLCDbaud_up, readLCDInfo_up, ultraCheck_up, dfu_up) that decide how each incoming frame is
 * handled. Btn_dfuClick calls build_image, which fills file_data, and the receive handler then
 * streams it through sport_send while the timer resends any unanswered chunk. Typed commands are
 * checked and applied to the local preview by str_cmd before the raw text is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Text.RegularExpressions;

namespace stm32gpu
{
	/// <summary>
	/// Description of gpu_run.
	/// </summary>
	public class gpu_run : Form
	{
		/// <summary>
		/// Sets no port, rate or project, so Gpu_runLoad fails to configure the port from the empty
		/// strings, shows the open error and closes.
		/// </summary>
		public gpu_run()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Keeps only the project path; port, rate and LCD size stay empty or zero, so Gpu_runLoad
		/// also fails to open the port here.
		/// </summary>
		public gpu_run(string f_path)
		{
			InitializeComponent();
			file_path = f_path;
		}
		/// <summary>
		/// Main constructor: stores the port settings and the project's LCD size, and finds the
		/// position of rate in str_baudrate. That index is both the rate the host asks the module
		/// to adopt and the first rate tried when probing it.
		/// </summary>
		public gpu_run(string f_path, string com, string rate, int appLCDWidth, int appLCDHeight, bool Portrait)
		{
			InitializeComponent();
			
			file_path = f_path;
			port_com = com;
			port_rate = rate;
			this.index_str_baudrate = 0;
			// Linear search; if rate matches no entry, the loop leaves index_str_baudrate equal to
			// str_baudrate.Length (7).
			for (; index_str_baudrate < str_baudrate.Length; index_str_baudrate++)
			{
			    if (str_baudrate[index_str_baudrate].Equals(port_rate))
				{
					break;
				}
			}
			// The rate index goes in the high nibble of BRate_Set, which build_image ORs into
			// image byte 13 with the UI count; for 115200, index 6 gives 0x60.
			akey.BRate_Set = (byte)(index_str_baudrate << 4);
			// The probe in Timer_countTick steps index_str_baudrate_new on from here and gives up
			// when it wraps back to this starting value.
			this.index_str_baudrate_new = this.index_str_baudrate;
			this.appWidth = appLCDWidth;
			this.appHeight = appLCDHeight;
			this.isPortrait = Portrait;
		}
		
		/// <summary>
		/// These limits also size gui_name and gui_obj and bound the loops that clear them.
		/// </summary>
		private const byte UIQtyLmt = 255;   // Maximum quantity of UIs allowed in one project
		private const byte UIObjQtyLmt = 32; // Maximum quantity of Objects allowed in one UI
		
		// Baudrate for STM32F103CB internal data buffer
		// from left to right is 2400, 4800, 9600, 19200, 38400, 57600, 115200
		// when Check LCD baudrate, every 1 second try one buadrate
		public static string[] str_baudrate = {       "2400",       "4800",       "9600",    "19200",   "38400",    "57600",   "115200"};
		/// <summary>
		/// Milliseconds SportDataReceived sleeps before reading, index-aligned with str_baudrate so
		/// that slower rates wait longer for a whole frame: 192 ms at 2400 down to 3 ms at 115200.
		/// </summary>
		public static int[] serialReceiveBuff_Time = { 192, 96, 48, 24, 12, 6, 3 };
		/// <summary>
		/// Set while Gpu_runLoad's probe waits for the module's reply to command 14; the receive
		/// handler clears it when that reply arrives, and Timer_countTick only switches rates while
		/// it is set.
		/// </summary>
		private bool baudCheck_en = false; // 1 Second per baudrate
		
		Font font;
		Brush fontBrush;
		
		/// <summary>
		/// Payload length the reply to command 21 must have: two 16-bit resolutions, three colour
		/// depths, a touch byte and a 16-bit flash size.
		/// </summary>
		private const int lcdInfoDataLen = 10;
		
		/// <summary>
		/// Index into str_baudrate of the rate the host uses; it also selects the receive sleep and
		/// the rate restored after the high-speed trial.
		/// </summary>
		private byte index_str_baudrate;
		/// <summary>
		/// Rate index currently being probed; the connect message reports it as the rate the module
		/// was found at.
		/// </summary>
		private byte index_str_baudrate_new;
		
		/// <summary>
		/// Selects the named UI in akey, remembers it for hit-testing in Gpu_picMouseDown, and
		/// shows the image returned by clear_draw.
		/// </summary>
		public void show_all_obj_ones(string uiname)
		{
			akey.set_fa(uiname);
			ui_fname_now = uiname;
			gpu_pic_run.Image = akey.clear_draw();
		}
		
		/// <summary>
		/// Reads the project file as pairs of lines: a record-type line matching one of arr_key's
		/// record constants, then its value line. It fills lcs_size, font_arr and pic_path and logs
		/// files that do not exist instead of adding them. Lines matching no record type are
		/// skipped one at a time.
		/// </summary>
		public void arr_key_test(string fname)
		{
			if (!File.Exists(fname))
			{
				MessageBox.Show("File does not exist!");
				return;
			}
			StreamReader sr = new StreamReader(fname);
			// font_arr is cleared here but pic_path is not; Gpu_runLoad clears pic_path before
			// calling.
			font_arr.Clear();
			string line;
			while ((line = sr.ReadLine()) != null)
			{
				switch (line)
				{
				case arr_key.recordType_LCDType:
					// A non-numeric value line makes int.Parse throw out of this method.
					lcs_size = int.Parse(sr.ReadLine());
					break;
				case arr_key.recordType_BaudRate:
					// The stored baud-rate line is consumed and ignored; the rate comes from the
					// constructor.
					sr.ReadLine();
					break;
				case arr_key.recordType_FontLib:
					// A font record is one semicolon-separated line whose first field is the font
					// file path; four fields are copied, so a line with fewer than four fields
					// throws.
					string[] font_info = sr.ReadLine().Split(';');
					if (!File.Exists(font_info[0]))
					{
						txt_rx.Text = txt_rx.Text + "Can not find this font: " + font_info[0] + "\r\n";
					}
					else
					{
						// Each font_arr entry is a string[4]; find_font, find_font_name and
						// build_image use only element 0, the path.
						font_arr.Add(new string[] { font_info[0], font_info[1], font_info[2], font_info[3] });
					}
					break;
				case arr_key.recordType_Picture:
					string pic_file = sr.ReadLine();
					if (File.Exists(pic_file))
					{
						// The order of pictures here fixes each picture's index, which build_image
						// writes into object records and uses to order the picture data.
						pic_path.Add(pic_file);
					}
					else
					{
						txt_rx.Text = txt_rx.Text + "Can not find this file: " + pic_file + "\r\n";
					}
					break;
				}
			}
			sr.Close();
		}
		
		/// <summary>
		/// Form Load handler: opens the port at the chosen rate, starts the baud-rate probe, sizes
		/// the window and, if a project path was given, loads the project into akey and the
		/// pickers.
		/// </summary>
		private void Gpu_runLoad(object sender, EventArgs e)
		{
			font = new System.Drawing.Font("Arial",10);
			fontBrush = System.Drawing.SystemBrushes.ControlText;
			// btn_dfu stays disabled until the module's reply to command 21 reports a matching
			// resolution.
			btn_dfu.Invoke(new System.EventHandler(delegate {
				btn_dfu.Enabled = false;
			}));
			
			if(sport.IsOpen) sport.Close();
		    try{
		    	//設定各SerialPort物件的參數
	            sport.PortName=this.port_com;
	            sport.BaudRate = int.Parse(this.port_rate);
	            sport.Open();
		    }
		    catch(Exception)
		    {
		    	//開啟 COM Port 失敗時顯示訊訊息
	    		MessageBox.Show("UART Open Error! Please make sure COM Port exists!!");
	    		// Closing here ends Load early, so no probe starts on a port that could not be
	    		// opened.
	    		Close();
	    		return;
		    }
		    if(sport.IsOpen == true)
		    {
		    	btn_port.Text = "Connected";
		    }
		    // The timer stays off until the probe command has been written.
		    timer_count.Enabled = false;
		    //=============================================
		    // Check LCD Baudrate Start NOW
		if(sport.IsOpen)
		{
			sport.BaudRate = int.Parse(this.port_rate);
			// Command 14 carries one byte, the index of the rate the host wants. The frame is kept
			// in lcdBaudrateCmd_fifo so Timer_countTick can resend it unchanged at each other
			// rate.
			lplib clib = new lplib();
			byte[] par = new byte[1];
			par[0] = (byte)(index_str_baudrate);
			byte[] data_tmp = clib.lpuart_code_cmd(14, par, par.Length);
			lcdBaudrateCmd_fifo_len = data_tmp.Length;
			for (int i = 0; i < lcdBaudrateCmd_fifo_len; i++){
				lcdBaudrateCmd_fifo[i] = data_tmp[i];
			}
			// The first try is at the host's own rate; the probe then walks the table from there.
			sport.BaudRate = int.Parse(str_baudrate[index_str_baudrate]);
			sport.Write(lcdBaudrateCmd_fifo, 0, lcdBaudrateCmd_fifo_len);
			txt_rx.AppendText("try baudrate: " + str_baudrate[index_str_baudrate] + "\r\n");
			// Stage 1 of the handshake: SportDataReceived now expects the reply to command 14.
			changeLCDbaud_up = 1;
			baudCheck_en = true;
			// baudCheck_time counts timer ticks since the last try; Timer_countTick moves on after
			// more than 10.
			baudCheck_time = 0;
			timer_count.Enabled = true;
		}
			
		this.lb_port.Text = sport.PortName + "-" + this.port_rate;
		gpu_pic_run.BackColor = Color.Transparent;

			// The window ends two button heights plus 10 pixels below the top of btn_send.
			this.Height = btn_send.Top + btn_send.Height + btn_send.Height + 10;
			// An empty path skips loading, so the preview and pickers stay empty.
			if (file_path.Equals(""))
			{
			}
			else
			{
				// The project is read twice: arr_key_test collects fonts, pictures and the LCD
				// size, and arr_key_init parses the same file into akey's UI and object records.
				ui_fname_now = "main";
			    pic_path.Clear();
		   	    arr_key_test(file_path);
			    akey.arr_key_init(file_path);
			    // Every slot is reset to an empty string because cb_cmd_obj_str calls Equals on
			    // each gui_name entry and treats an empty gui_obj entry as the end of a UI's
			    // object list.
			    for (int i = 0; i < UIQtyLmt; i++) { // 255
			    	gui_name[i] = "";
			    	for (int j = 0; j < UIObjQtyLmt; j++)
                    { // 32
				        gui_obj[i, j] = "";
                    }
                }
				// Btn_load shows the main UI and fills the UI and object pickers from akey.
				Btn_load();
			}
			
			
		}
		
		/// <summary>
		/// Hit-tests a click on the preview against the current UI; on a hit it logs the object's
		/// picture for ExtPicture backgrounds and its down expression when one is set.
		/// </summary>
		void Gpu_picMouseDown(object sender, MouseEventArgs e)
		{
			string cname = akey.check_click(ui_fname_now, e.X, e.Y);
			this.txt_rx.Text = this.txt_rx.Text + ui_fname_now + ",name:" + cname + "." + e.X.ToString() + "," + e.Y.ToString() + "\r\n";
			// An empty name means the click hit no object.
			if (cname.Equals("")) return;
			Dictionary<string, string> dic_t;
			dic_t = akey.get_obj(ui_fname_now, cname);
			if (dic_t != null)
			{
				if (dic_t["type"].Equals(arr_key.recordBGType_ExtPicture))
				{
					this.txt_rx_show(cname + "：" + dic_t["pic"]);
				}
                // Every object record must carry a downe entry, or this lookup throws
                // KeyNotFoundException.
                string so = dic_t["downe"];
                if (!so.Equals(""))
                {
					this.txt_rx_show(cname + "：" + so);
                }
			}
		}
		
		/// <summary>
		/// Appends one line to the log; Txt_rxTextChanged then scrolls to the end.
		/// </summary>
		void txt_rx_show(string data)
		{
			this.txt_rx.Text = this.txt_rx.Text + data + "\r\n";
		}
		void Txt_rxTextChanged(object sender, EventArgs e)
		{
		    //命令框 自动滚动到底部
			txt_rx.Select(this.txt_rx.TextLength, 0);//设置光标的位置到文本尾  
            txt_rx.ScrollToCaret();//滚动到控件光标处
		}
		
		/// <summary>
		/// Alignment codes in index order; find_str_align turns a code into its position, which is
		/// stored as the align attribute and written as the align byte by build_image.
		/// </summary>
		public static string[] str_attr_align = {"UL","CL","DL","UC","CC","DC","UR","CR","DR"};
		/// <summary>
		/// Messages indexed by the codes str_cmd returns; 0 is success, and Btn_sendClick prints
		/// entry q for any q above 0.
		/// </summary>
		public static string[] str_cmd_err_code = {"OK",
			"Not a command",
			"Not a valid color format",
			"Missed assignment symble =",
			"Picture not exist",
			"Not a valid background type",
			"Object name not exist",
			"Wrong attribute",
			"Object size not match to picture size",
			"Font not exist",
			"Wrong alignment code",
			"Background type not match",
			"Not a valid value"
			};
		/// <summary>
		/// Returns the index of an alignment code, such as 4 for CC, or 10 when none matches; 10
		/// lies past the last index (8) and is also the code str_cmd returns for a bad alignment.
		/// </summary>
		private int find_str_align(string name){
			for (int i = 0; i < str_attr_align.Length; i++){
			    if (str_attr_align[i].Equals(name))
				{
			    	return i;
				}
			}
			return 10;
		}
		
		/// <summary>
		/// Parses a typed command, checks it against akey's objects and applies it to the local
		/// preview, returning an index into str_cmd_err_code. Two forms exist: form NAME switches
		/// the shown UI, and OBJECT.ATTR=VALUE (a space may replace the dot) sets one attribute.
		/// For b1.x=10 the parts come out as str1 b1, str2 x and str3 10.
		/// </summary>
		private int str_cmd(string str){
			
			int len = str.Length;
			string str1 = "";
			string str2 = "";
			string str3 = "";
			int t = 0;
			// The loop body runs at most once: every path either returns or reads the value to the
			// end of the text, after which t passes len.
			for(t=0;t<len;t++){
				string ch="";
				// Reads up to and including the first space or dot; t ends just past it.
				do{
					ch= str.Substring(t, 1);
					str1 = str1 + ch;
					t++;
				}while ((!ch.Equals(" ") && !ch.Equals(".") && t<len));
				// No separator before the end, or a separator as the last character, gives code 1.
				if(t==len) return 1;
				// Drops the separator that ended the object name.
				str1 = str1.Substring(0,str1.Length-1);
				if(str1.Equals("form")){
					// The form name runs to the next space, dot or end of text; for form main,
					// str2 is main.
					do{
						ch= str.Substring(t, 1);
						str2 = str2 + ch;
						t++;
					}while ((!ch.Equals(" ") && !ch.Equals(".") && t<len));
					this.main_name = str2;
					show_all_obj_ones(str2);
					// Also refreshes the object picker for the new UI.
					cb_cmd_obj_str(str2);  // double cmd, for the form 
					return 0;
				}
				// The attribute name runs up to '='; reaching the end without one gives code 3.
				do{
					ch= str.Substring(t, 1);
					str2 = str2 + ch;
					t++;
				}while ((!ch.Equals("=") &&  t<len));
				if (t==len) return 3; 
				str2 = str2.Substring(0,str2.Length-1);
				// Everything after '=' is the value, kept as typed.
				do{
					ch= str.Substring(t, 1);
					str3 = str3 + ch;
					t++;
				}while ((t<len));
				// Current state of the object, used by the background-type and size checks below.
				arr_key.gpu_obj_t pdo = this.akey.Get_Object(str1);
				
				switch(str2){
				// pic: the value is matched against picture file names without folder or
				// extension, then replaced by the full path. The picture must match the object's w
				// and h, or for a PtPicture background the project's LCD width and height, else
				// code 8; no match gives code 4.
				case "pic":
					// A picture cannot be set on a colour-background object.
					if(pdo.btype == arr_key.BGType_Color) return 11;
					int pic_index;
					for(pic_index=0;pic_index<pic_path.Count;pic_index++){
					    if(this.get_fname(pic_path[pic_index].ToString()).Equals(str3)){
					    	Size img;
					    	// The bitmap is opened only to read its size and is disposed at once,
					    	// so the file is not held open.
					    	using (Bitmap pic = new Bitmap(pic_path[pic_index].ToString())) img = pic.Size;
							if(pdo.btype != arr_key.BGType_PtPicture)
							{
								if(pdo.w!=img.Width || pdo.h!=img.Height)
								{
									return 8;
								}
							}
							else if(appWidth!=img.Width || appHeight!=img.Height)
							{
								return 8;
							}
							str3 = pic_path[pic_index].ToString();
					    	break;
				    	}
				    }
				    if(pic_index == pic_path.Count) return 4;
					break;
				case "bcolor":
					// bcolor cannot be set on an object with an ExtPicture background.
					if (pdo.btype == arr_key.BGType_ExtPicture) return 11;
					lplib clib = new lplib();
					
					if (!clib.check_color_str(str3))
					{
						return 2;
					}
					// Values starting with '#' are HTML colours and are cut to #RRGGBB; any other
					// value is read as a 16-bit RGB565 hex number and expanded to 8 bits per
					// channel.
					string h1 = str3.Substring(0,1);
					if(h1.Equals("#")){
						if(str3.Length > 7)
						    str3 = str3.Substring(0,7);
					}
					else{
					    // Example F800: val is 63488, R = (63488>>11)<<3 = 248, G =
					    // (63488&2016)>>3 = 0, B = 0, giving #F80000. A non-hex value makes
					    // Convert throw FormatException, which Btn_sendClick maps to code 12.
					    int val = Convert.ToInt32(str3, 16);
					    int R = (val >> 11)<<3;
					    int G = ((val) & 2016) >> 3;
					    int B = ((val) & 31)<<3;
					    Color color = System.Drawing.Color.FromArgb(R,G,B);
					    str3 = System.Drawing.ColorTranslator.ToHtml(color); 
					}
					
					int len2 = str3.Length;
					// Short HTML values are padded with zeros right after the '#': #FF becomes
					// #0000FF.
					if(len2 < 7)
					{
						string tmp = "";
						for(int i=0;i<(7-len2);i++)
						{
							tmp = tmp + "0";
						}
						string tmp2 = str3.Insert(1,tmp);
						str3  = tmp2;
					}
					break;
				case "fcolor":
					// fcolor uses the same conversion as bcolor but has no background check and is
					// stored under the str_color key.
					lplib clib1 = new lplib();
					
					if (!clib1.check_color_str(str3))
					{
						return 2;
					}
					str2 = "str_color";
					string h = str3.Substring(0,1);
					if(h.Equals("#")){
						if(str3.Length > 7)
						    str3 = str3.Substring(0,7);
					}
					else{
					    int val = Convert.ToInt32(str3, 16);
					    int R = (val >> 11)<<3;
					    int G = ((val) & 2016) >> 3;
					    int B = ((val) & 31)<<3;
					    Color color = System.Drawing.Color.FromArgb(R,G,B);
					    str3 = System.Drawing.ColorTranslator.ToHtml(color); 
					}
					
					int len1 = str3.Length;
					if(len1 < 7)
					{
						string tmp = "";
						for(int i=0;i<(7-len1);i++)
						{
							tmp = tmp + "0";
						}
						string tmp2 = str3.Insert(1,tmp);
						str3  = tmp2;
					}
					break;
				// btype maps the four typed names to arr_key's background record values and stores
				// the result under type; any other name gives code 5.
				case "btype":
					str2 = "type";
					switch(str3){
					case "pic":
						str3 = arr_key.recordBGType_ExtPicture;
						break;
					case "bcolor":
						str3 = arr_key.recordBGType_Color;
						break;
					case "null":
						str3 = arr_key.recordBGType_BG;
						break;
					case "ppic":
						str3 = arr_key.recordBGType_PtPicture;
						break;
					default :
						return 5;
					}
					break;
				case "x":
					str2 = "x";
					break;
				case "y":
					str2 = "y";
					break;
				// Only objects with an ExtPicture background have the new width parsed, and any
				// width other than the current one gives code 8; int.Parse on a non-number throws,
				// which the caller maps to code 12.
				case "w":
					str2 = "w";
					pdo = this.akey.Get_Object(str1);
					if(pdo.btype == arr_key.BGType_ExtPicture)
					if(pdo.w!=int.Parse(str3)) return 8;
					break;
				case "h":
					str2 = "h";
					pdo = this.akey.Get_Object(str1);
					if(pdo.btype == arr_key.BGType_ExtPicture)
					if(pdo.h!=int.Parse(str3)) return 8;
					break;
				// The value is a font file name without folder or extension; find_font_name swaps
				// it for the full path, or for an empty string when unknown, which gives code 9.
				case "font":
					str2 = "str_font";
					str3 = find_font_name(str3);
					if(str3.Equals("")){
						return 9;
					}
					break;
				// Stores the alignment as its index text, so DR becomes 8.
				case "align":
					int ni = find_str_align(str3);
					if(ni==10) return 10;
					str3 = ni.ToString();
					
					break;
				default :
					break;
				}


				// Runs after the renames above, so it checks the stored key such as str_color; an
				// attribute unknown to akey gives code 7.
				bool find = this.akey.find_obj_attr(str2);
				if(find == false) return 7;
				// Objects from objType_PGBar onward keep a number in str, so their value must be
				// digits only (code 12).
				if(pdo.obj_type>=arr_key.objType_PGBar && str2 == "str") {
					if(!Regex.IsMatch(str3,"^\\d+$")) return 12;
				}
				// set_obj returning 0 is reported as code 6; only after success is the preview
				// redrawn under main_name.
				int q = this.akey.set_obj(main_name, str1, str2, str3);
				if (q==0){ // 如果某些物件属性修改无效，是因为物件属性没有该属性值。
					return 6;
				}
				show_all_obj_ones(main_name);
			}
			return 0;
		}
		
		/// <summary>
		/// Sends the typed command: the text becomes a zero-terminated byte string of at most 51
		/// bytes and is checked and applied locally by str_cmd. Only on success is it logged,
		/// remembered for the Up key and sent as command 127.
		/// </summary>
		void Btn_sendClick(object sender, EventArgs e)
		{
			int data_len=0;
			lplib clib = new lplib();
			int p = 0;
			byte[] data_fifo = new byte[52];
		   	byte[] data_t;
		   	byte[] tmp_data = System.Text.Encoding.Default.GetBytes(txt_send.Text);
			// The buffer holds 52 bytes and one is needed for the terminator, so text of 52 bytes
			// or more is refused.
			if (tmp_data.Length >= data_fifo.Length){
				this.txt_rx.Text = this.txt_rx.Text + "Error: Command longer than " + (data_fifo.Length - 1) + " bytes!\r\n";
				return;
			}
			for (int i = 0; i < tmp_data.Length; i++){
			    data_fifo[p] = tmp_data[i];
			    p++;
			}
			data_fifo[p] = 0;
			p++;
			// With the port closed nothing is parsed or sent, and the text stays in the box.
			if(sport.IsOpen!=true) return;
			
			//////////////////////////////////////////////////////
			// analyze the command
			int q;
			// A number that does not parse is "Not a valid value", as in the simulation.
			try{
				q = str_cmd(txt_send.Text);
			}
			catch(FormatException){
				q = 12;
			}
			if(q>0){ // if error, then
				this.txt_rx.Text = this.txt_rx.Text + "Error: " + str_cmd_err_code[q] + "!\r\n";
			}
			else{
				tx_cmd_last = txt_send.Text;
				this.txt_rx.Text = this.txt_rx.Text + txt_send.Text + "\r\n";
				txt_send.Text="";
				// p includes the terminator, so the module receives the text bytes followed by a
				// 0.
				data_t = clib.lpuart_code_cmd(127, data_fifo, p);
				data_len = data_t.Length;
			    sport.Write(data_t, 0, data_len);
			}
			
		}
		
		/// <summary>
		/// Toggles the port. The button reads Disconnected until a reopen succeeds; reopening does
		/// not restart the baud-rate handshake.
		/// </summary>
		void Btn_portClick(object sender, EventArgs e)
		{
			if(sport.IsOpen==true){
				sport.Close();
				btn_port.Text = "Disconnected";
			}
			else{
				btn_port.Text = "Disconnected";
				try{
					sport.Open();
				}
				catch(Exception){
					MessageBox.Show("Open COM Port Error");
				}
				if(sport.IsOpen==true){
					btn_port.Text = "Connected";
				}
			}
		}
		/// <summary>
		/// Seconds since the last reset, advanced by 0.1 per timer tick; the receive handler spins
		/// on it for short waits and uses it for the upload time and speed.
		/// </summary>
		float time_user = 0;
		/// <summary>
		/// Handshake stage: 1 while waiting for the reply to command 14, 2 while waiting for
		/// command 15, 0 when done or failed.
		/// </summary>
		int changeLCDbaud_up = 0;
		/// <summary>
		/// LCD info stage: 1 while waiting for the reply to command 20, 2 while waiting for the
		/// data frame of command 21.
		/// </summary>
		int readLCDInfo_up = 0;
		private bool readLCDInfoSuccess = false;
		/// <summary>
		/// Until this is set, every receive waits the longest sleep (the 2400 entry), because the
		/// module's rate is not yet confirmed.
		/// </summary>
		private bool setBaudrateSuccess = false;
		/// <summary>
		/// Serial receive handler, raised on a worker thread, so UI updates go through Invoke. It
		/// waits, reads everything buffered as one frame and checks framing: F E L P at bytes 0-3,
		/// command code at byte 5, payload length L at byte 6, total length L+9, and a CRC16 over
		/// all but the last two bytes, stored low byte first. Valid frames are dispatched by the
		/// first active stage counter; the status byte is the last payload byte, data_t[6+L].
		/// </summary>
		void SportDataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// CRC seed passed to crc16_compute; the module's checksum must use the same start
			// value.
			ushort crc_init = 10;
			
			// During the upload (dfu_up 2) the sleep is zero, so chunk acknowledgements are
			// handled at once.
			if (!setBaudrateSuccess) Thread.Sleep(serialReceiveBuff_Time[0]);  // wait for all the data receive completed
			else if (dfu_up == 2) Thread.Sleep(0);
			else Thread.Sleep(serialReceiveBuff_Time[index_str_baudrate]);  // wait for all the data receive completed
			int bytes = sport.BytesToRead;
			// Nothing buffered: return without touching any stage.
			if (bytes == 0) return;
			byte[] data_t = new byte[bytes];
			sport.Read(data_t, 0, bytes);
			string s = System.Text.Encoding.Default.GetString(data_t);
			
			// A frame shorter than 8 bytes or with a wrong length counts as failure of the
			// high-speed trial when ultraCheck_up is 2: the port drops back to the normal rate and
			// max_port_rate stays 921600 for the upload. In any other stage such a frame is only
			// logged.
			if (bytes < 8){
				if (ultraCheck_up == 2){
					ultraCheck_up = 0;
					ultraSpeed_en = false;
					ultraSpeedCheck_time = 0;
					this.time_user = 0;
					timer_count.Enabled = false;
					sport.BaudRate = int.Parse(str_baudrate[index_str_baudrate]);
					max_port_rate = 921600;
				}
				else txt_rx.Invoke(new System.EventHandler(delegate {
					txt_rx.AppendText("Data length " + bytes.ToString() + " shorter than 8, data=" + s + "\r\n");
				}));
			}
			else if(data_t[6] != (bytes-9))
			{
				if (ultraCheck_up == 2){
					ultraCheck_up = 0;
					ultraSpeed_en = false;
					ultraSpeedCheck_time = 0;
					this.time_user = 0;
					timer_count.Enabled = false;
					sport.BaudRate = int.Parse(str_baudrate[index_str_baudrate]);
					max_port_rate = 921600;
				}
				else txt_rx.Invoke(new System.EventHandler(delegate {
					txt_rx.AppendText("Wrong Data Length " + data_t[6].ToString() + ", received" + bytes.ToString() + ", data=" + s + "\r\n");
				}));
			}
			else if (data_t[0] == 'F' && // 0x46
			    	 data_t[1] == 'E' && // 0x45
			    	 data_t[2] == 'L' && // 0x4c
			         data_t[3] == 'P')   // 0x50
			{
				int pkg_len = data_t[6];
				
				lplib clib = new lplib();
				// CRC over bytes 0 to bytes-3; a 10-byte frame is checked over its first 8 bytes
				// against byte 8 (low) and byte 9 (high).
				ushort Chksum_Calc = clib.crc16_compute(data_t, bytes-2, crc_init);
				if ((Chksum_Calc & 0xff) != data_t[bytes-2] ||
				    ((Chksum_Calc>>8) & 0xff) != data_t[bytes-1]){
					txt_rx.Invoke(new System.EventHandler(delegate {
						txt_rx.AppendText("CRC Error\r\n");
					}));
				}
				else if (changeLCDbaud_up == 1)
				{
				    // Reply to the rate-change command: status 0 makes the host move to port_rate
				    // and wait there for command 15; any other status ends the handshake. Either
				    // way the probe stops.
				    if (data_t[5] == 14){
				        if (data_t[6 + pkg_len] == 0){
				            sport.BaudRate = int.Parse(port_rate);
				            changeLCDbaud_up = 2;
				        }
				        else{
				        	this.txt_rx.Invoke(new System.EventHandler(delegate {
				        		txt_rx.AppendText("LCD Module Responds - Command Return Error!!\r\n");
				        	}));
				        	setBaudrateSuccess = false;
				        	changeLCDbaud_up = 0;
				        }
				        baudCheck_en = false;
				    }
				}
				else if (changeLCDbaud_up == 2)
				{
				    if (data_t[5] == 15){
				        // The module reports its rate index; a match confirms the handshake. The
				        // host answers command 15 with 0, then after a short wait sends command 20
				        // with 1 to start reading the LCD info.
				        if (data_t[6 + pkg_len] == index_str_baudrate){
				        	byte[] par_t = new byte[1];
				        	par_t[0] = 0;
				        	byte[] data_tmp2 = clib.lpuart_code_cmd(15, par_t, par_t.Length);
				        	changeLCDbaud_up = 0;
				        	setBaudrateSuccess = true;
				            sport.Write(data_tmp2, 0, data_tmp2.Length);
				    		this.txt_rx.Invoke(new System.EventHandler(delegate {
				    			txt_rx.AppendText("Connected! LCD Module Baudrate was " + str_baudrate[index_str_baudrate_new] + "\r\nNow is " + port_rate + "\r\n");
				    		}));
				            
				    		this.time_user = 0;
				    		// Spins until the timer has added at least 0.1 to time_user.
				    		while (time_user<0.1){ // wait a while for the LCD prepared
				    		}
				    		
				    		byte[] par_t1 = new byte[1];
				    		par_t1[0] = 1;
				    		byte[] data_tmp1 = clib.lpuart_code_cmd(20, par_t1, par_t1.Length);
				            readLCDInfo_up = 1;
				            readLCDInfoSuccess = false;
				            sport.Write(data_tmp1, 0, data_tmp1.Length);
				        }
				        else{
				        	// Mismatch: the host answers command 15 with 1 and leaves
				        	// setBaudrateSuccess false, so receives keep the longest sleep.
				        	this.txt_rx.Invoke(new System.EventHandler(delegate {
				        		txt_rx.AppendText("LCD Module Responds - Baudrate Set Error!!\r\n");
				        	}));
				        	byte[] par_t = new byte[1]; // stop to returning ACK command
				        	par_t[0] = 1;
				        	byte[] data_tmp2 = clib.lpuart_code_cmd(15, par_t, par_t.Length);
				        	changeLCDbaud_up = 0;
				        	setBaudrateSuccess = false;
				            sport.Write(data_tmp2, 0, data_tmp2.Length);
				        }
				    }
				}
				else if (readLCDInfo_up == 1)
				{
				    // Acknowledgement of command 20; status 0 moves on to wait for the info frame
				    // sent as command 21.
				    if (data_t[5] == 20){
				        if (data_t[6 + pkg_len] == 0){
				            readLCDInfo_up = 2;
				        }
				        else{
				        	this.txt_rx.Invoke(new System.EventHandler(delegate {
				        		txt_rx.AppendText("LCD Module Responds - Command Return Error!!\r\n");
				        	}));
				        	readLCDInfo_up = 0;
				        }
				    }
				}
				else if (readLCDInfo_up == 2)
				{
				    if (data_t[5] == 21){
				    	// Info layout with L = 10: X resolution in bytes 7-8 and Y in bytes 9-10,
				    	// low byte first; R, G and B colour depths in 11-13; touch flag in 14;
				    	// flash size in 15-16. X bytes 0xE0, 0x01 give a width of 480.
				    	if (pkg_len == lcdInfoDataLen) {// data length
				        	lcd_resp_info.lcd_HW_X_resolution = data_t[7];
				        	lcd_resp_info.lcd_HW_X_resolution += data_t[7+1]<<8;
				        	lcd_resp_info.lcd_HW_Y_resolution = data_t[7+2];
				        	lcd_resp_info.lcd_HW_Y_resolution += data_t[7+3]<<8;
				        	lcd_resp_info.lcd_R_ColorDepth = data_t[5+6];
				        	lcd_resp_info.lcd_G_ColorDepth = data_t[5+7];
				        	lcd_resp_info.lcd_B_ColorDepth = data_t[5+8];
				        	lcd_resp_info.touchFunction = data_t[5+9];
				        	lcd_resp_info.AppFlashSize = data_t[5+10];
				        	lcd_resp_info.AppFlashSize += data_t[5+11]<<8;
				        	byte[] tmp_par = new byte[1];
				        	tmp_par[0] = 0; // close sending back of the command
				        	// Answers command 21 with 0; per the inline note, this closes the
				        	// module's sending back of the command.
				        	byte[] data_tmp2 = clib.lpuart_code_cmd(21, tmp_par, tmp_par.Length);
				            
				            readLCDInfoSuccess = true;
				            sport.Write(data_tmp2, 0, data_tmp2.Length);
				        	
				            // Upload is enabled first and disabled again below if the resolution
				            // does not match.
				            btn_dfu.Invoke(new System.EventHandler(delegate {
				            	btn_dfu.Enabled = true;
				            }));
				        	// Either orientation matches: a project of 480*272 fits a module
				        	// reporting 272*480. && binds tighter than ||, so each pair is tested
				        	// as a unit.
				        	if(appWidth == lcd_resp_info.lcd_HW_X_resolution &&
				        		appHeight == lcd_resp_info.lcd_HW_Y_resolution||
				        		appWidth == lcd_resp_info.lcd_HW_Y_resolution &&
				        		appHeight == lcd_resp_info.lcd_HW_X_resolution)
				        	{
				        		this.txt_rx.Invoke(new System.EventHandler(delegate {
				        			txt_rx.AppendText("Connected LCD Resolution Matched.\r\n");
				        		}));
				        	}
				        	else{
				        		// A mismatch clears readLCDInfoSuccess and keeps the upload button
				        		// disabled, but the form stays open.
				        		readLCDInfoSuccess = false;
				        		this.txt_rx.Invoke(new System.EventHandler(delegate {
				        			txt_rx.AppendText("LCD Resolution Not Matched!!!\r\n" +
				        			                  "Selected LCD Resolution is " + appWidth.ToString() + "*" + appHeight.ToString() + "\r\n" +
				        			                  "Connected LCD Resolution is " + lcd_resp_info.lcd_HW_X_resolution.ToString() + "*" + lcd_resp_info.lcd_HW_Y_resolution.ToString() + "\r\n");
				        		}));
				        		MessageBox.Show("LCD Resolution Not Matched!!!\n" +
				        			            "Selected LCD Resolution is " + appWidth.ToString() + "*" + appHeight.ToString() + "\n" +
				        			            "Connected LCD Resolution is " + lcd_resp_info.lcd_HW_X_resolution.ToString() + "*" + lcd_resp_info.lcd_HW_Y_resolution.ToString() + "\n");
				        		btn_dfu.Invoke(new System.EventHandler(delegate {
				        			btn_dfu.Enabled = false;
				        		}));
				        	}
				        	// Starts the high-speed trial with command 16 and parameter 8, only
				        	// while ultraSpeedExceptionOccurred is false.
				        	if(!ultraSpeedExceptionOccurred){
						    	this.time_user = 0;   // waiting a while time before sending command
						    	timer_count.Enabled = true;
						    	while (time_user<0.1){ // wait a while time
						    	}
				        		byte[] par_t = new byte[1];
				        		par_t[0] = 8;
				        		byte[] data_tmp3 = clib.lpuart_code_cmd(16, par_t, par_t.Length);
			                    ultraCheck_up = 1;
			                    sport.Write(data_tmp3, 0, data_tmp3.Length);
				        	}
				        }
				        else{
				        	this.txt_rx.Invoke(new System.EventHandler(delegate {
				        		txt_rx.AppendText("LCD Module Responds - Data Length Error!!\r\n");
				        	}));
				        	byte[] par_t = new byte[1]; // stop to returning ACK command
				        	par_t[0] = 1;
				        	byte[] data_tmp2 = clib.lpuart_code_cmd(21, par_t, par_t.Length);
				            sport.Write(data_tmp2, 0, data_tmp2.Length);
				        }
				        // The info stage ends whether or not the data length was right.
				        readLCDInfo_up = 0;
				    }
				}
				else if (ultraCheck_up == 1)
				{
				    // Status 0 for command 16 makes the host try ultra_port_rate. If the port
				    // refuses that rate, it returns to the normal rate and
				    // ultraSpeedExceptionOccurred blocks further trials; otherwise stage 2 waits
				    // for command 17 at the new rate, and Timer_countTick ends the trial after one
				    // tick without it.
				    if (data_t[5] == 16){
				        if (data_t[6 + pkg_len] == 0){
				            try{
				            	sport.BaudRate = ultra_port_rate;
				            }
				            catch (Exception){
				            	ultraCheck_up = 0;
					            max_port_rate = 921600;
					            sport.BaudRate = int.Parse(str_baudrate[index_str_baudrate]);
				            	ultraSpeedExceptionOccurred = true;
				            	return;
				            }
				            sport.BaudRate = ultra_port_rate;
				            ultraCheck_up = 2;
				            ultraSpeed_en = true;
				            ultraSpeedCheck_time = 0;
					        time_user = 0;
					        timer_count.Enabled = true;
				        }
				        else{
				            ultraCheck_up = 0;
				            max_port_rate = 921600;
				            sport.BaudRate = int.Parse(str_baudrate[index_str_baudrate]);
				        }
				    }
				}
				else if (ultraCheck_up == 2)
				{
				    // Command 17 with status 8 at the high rate shows the link works:
				    // max_port_rate becomes ultra_port_rate for the upload, the module is sent
				    // command 17 with 0, and after a 0.1 wait the host returns to the normal rate
				    // as well.
				    if (data_t[5] == 17){
				        if (data_t[6 + pkg_len] == 8){
				        	byte[] par_t = new byte[1]; // change back to normal speed
				        	par_t[0] = 0;
				        	byte[] data_tmp3 = clib.lpuart_code_cmd(17, par_t, par_t.Length);
                            ultraCheck_up = 0;
                            sport.Write(data_tmp3, 0, data_tmp3.Length);
                            max_port_rate = ultra_port_rate;
                            this.time_user = 0;   // waiting a while time before sending command
					    	while (time_user<0.1){ // wait a while time
					    	}
                            sport.BaudRate = int.Parse(str_baudrate[index_str_baudrate]);
                        }
				    }
				}
				else if (dfu_up == 1){
					txt_rx.Invoke(new System.EventHandler(delegate {
						txt_rx.AppendText("Uploading Images......\r\n");
					}));
				    if (data_t[5] == 33){
				        byte[] data_t2 = clib.lpuart_code_cmd(34, this.file_data, this.file_pack_size);  // set pack size
					    file_data_size_now = file_pack_size;
					    file_data_brek = file_pack_size;
					    txt_rx.Invoke(new System.EventHandler(delegate{
					    	fmProgressBar1.Maximum = file_data_size;
					    	fmProgressBar1.Value = file_data_size_now;
					    }));
					    time_user = 0;
					    timer_count.Enabled = true;
					    dfu_up = 2;
					    
					    // The upload runs at max_port_rate: 921600 unless the high-speed trial
					    // succeeded.
					    sport.BaudRate = max_port_rate;
					    sport_send(data_t2, 0, data_t2.Length);
					    send_fifo_time = 0;
				    }
				}
				else if (dfu_up == 2){
				    // Chunk acknowledgement: byte 7 equal to 1 rolls file_data_size_now back by
				    // the last chunk size so that chunk is sent again; 0 keeps the progress. With
				    // 500 bytes the chunks cover 0-239, 240-479 and a 20-byte tail 480-499, after
				    // which the count reaches 500 and command 35 ends the upload.
				    if (data_t[5] == 34){
				    	if(data_t[7] == 1){
						    file_data_size_now = file_data_size_now - file_data_brek;
					    	txt_rx.Invoke(new System.EventHandler(delegate {
						    	fmProgressBar1.Value = file_data_size_now;
					    	    tbtimeuser.Text = "Time:" + this.time_user.ToString("0.0") + "S";
				    	    	}));
				    	}
				    	else if(data_t[7] == 0){
				    		txt_rx.Invoke(new System.EventHandler(delegate {
						    	fmProgressBar1.Value = file_data_size_now;
					    	    tbtimeuser.Text = "Time:" + this.time_user.ToString("0.0") + "S";
					    	}));
				    	}
				        // Completion: after a 500 ms pause command 35 is sent, the host returns to
				        // port_rate, the timer stops, and the speed is file_data_size_now /
				        // time_user / 1024 KB/s.
				        if (file_data_size_now == file_data_size){ // send completed!
				        	byte[] data_end = clib.lpuart_code_cmd(35);
					        dfu_up = 0;
				            Thread.Sleep(500);
				            sport_send(data_end, 0, data_end.Length);
				            sport.BaudRate = int.Parse(port_rate);
				            timer_count.Enabled = false;
				            txt_rx.Invoke(new System.EventHandler(delegate {
					    	    btn_dfu.Enabled = true;
						    	fmProgressBar1.Value = file_data_size_now;
						    	tbtimeuser.Text = "Time:" + this.time_user.ToString("0.0") + "S";
					    	    txt_rx.AppendText("Upload Completed! Speed:" + (file_data_size_now/this.time_user/1024).ToString("0.0") + "KB/s\r\n");
					    	}));
					    	return; // quit!!!
				        }
				        // The 260-byte buffer takes at most file_pack_size (240) bytes; the last,
				        // partial chunk sends only what is left.
				        byte[] data_t2 = new byte[260];
				        if(file_data_size_now + file_pack_size > file_data_size){
				        	    this.file_data_brek = file_data_size-file_data_size_now;
				        	    for(int i = 0; i < this.file_data_brek; i++){
				        	    	data_t2[i] = this.file_data[file_data_size_now + i];
				        	    }
				        	    file_data_size_now += this.file_data_brek;
				        }
				        else{
				        	for(int i = 0; i < file_pack_size; i++){
				            	data_t2[i] = this.file_data[file_data_size_now + i];
				            }
				            this.file_data_brek = file_pack_size;
				            file_data_size_now += file_pack_size;
				        }
				        byte[] data_t3 = clib.lpuart_code_cmd(34, data_t2, this.file_data_brek);
					    sport_send(data_t3, 0, data_t3.Length);
				    }
				}
				else if (dfu_up == 0) { // send nothing
					send_en = false;
					this.send_fifo_time = 0;
				}
				else{
				    txt_rx.Invoke(new System.EventHandler(delegate {
				    	txt_rx.AppendText("RES:" + data_t[0].ToString() + data_t[1].ToString() + "\r\n");
				    }));
				}
			}
		}
		/// <summary>
		/// LCD size code from the project's LCD type record, written as image byte 8.
		/// </summary>
		private int lcs_size = 0;
		/// <summary>
		/// Copy of the last frame sent by sport_send, resent by Timer_countTick when no reply
		/// arrives.
		/// </summary>
		private byte[] send_fifo = new byte[300];
		/// <summary>
		/// Probe frame for command 14, built once in Gpu_runLoad and rewritten at each rate tried.
		/// </summary>
		private byte[] lcdBaudrateCmd_fifo = new byte[30];
		private int lcdBaudrateCmd_fifo_len = 0;
		private int send_fifo_len = 0;
		/// <summary>
		/// Timer ticks since the last send; more than 100 ticks, about 10 s, triggers a resend.
		/// </summary>
		private int send_fifo_time = 0;
		
		private int baudCheck_time = 0;
		private int ultraSpeedCheck_time = 0;
		
		private bool send_en = false;
		private bool ultraSpeed_en = false;
		/// <summary>
		/// Starts true; the high-speed trial runs only while it is false, and a refused high rate
		/// sets it.
		/// </summary>
		private bool ultraSpeedExceptionOccurred = true;
		/// <summary>
		/// Upload chunk size in bytes; also the length of the first chunk.
		/// </summary>
		private int file_pack_size = 240;
		/// <summary>
		/// Size of the chunk last sent, needed to roll back file_data_size_now when the module asks
		/// for it again.
		/// </summary>
		private int file_data_brek = 0;
		
		private bool FLASH_WRITE = false;
		private bool file_up = false;
		private bool isupdata = false;
		/// <summary>
		/// Image buffer of 24 MiB (25165824 = 24*1048576); build_image writes the image from offset
		/// 0, and the upload reads it from here.
		/// </summary>
		private byte[] file_data = new byte[25165824];
		private int file_data_size=0;
		/// <summary>
		/// Bytes sent so far, less any chunk the module asked to have again; the upload ends when
		/// it equals file_data_size.
		/// </summary>
		private int file_data_size_now=0;
		private int rx_wait = 60; // 延迟等待
		private int rx_gap_num = 240;  // 发送间隙
		private int rx_num=0;
		/// <summary>
		/// Upload stage: 1 after command 33 is sent, 2 while chunks stream, 0 when idle or done.
		/// </summary>
		private int dfu_up=0;
		/// <summary>
		/// High-speed trial stage: 1 while waiting for the reply to command 16, 2 while waiting for
		/// command 17 at ultra_port_rate.
		/// </summary>
		private int ultraCheck_up = 0;
		private string port_com="";
		private string port_rate="";
		/// <summary>
		/// Rate used for the upload; raised to ultra_port_rate only when the trial succeeds.
		/// </summary>
		private int max_port_rate = 921600;
		private int ultra_port_rate = 3072000;
		private string ui_fname_now="";
		public string file_path="";
		/// <summary>
		/// Keeps a copy of the frame for resending, writes it, and restarts the resend count; len
		/// must not exceed send_fifo's 300 bytes.
		/// </summary>
		private void sport_send(byte[] data,int offest,int len){
			this.send_fifo_len = len;
			for (int i = 0; i < len; i++){
			    this.send_fifo[i] = data[offest+i];
			}
			sport.Write(data, offest, len);
			send_en = true;
			this.send_fifo_time = 0;
		}
		/// <summary>
		/// Holds the parsed project; every preview, hit test and attribute change goes through it.
		/// </summary>
		private arr_key akey = new arr_key();
		/// <summary>
		/// UI names in project order, filled by Btn_load and build_image; gui_obj holds each UI's
		/// object names under the same index.
		/// </summary>
		private string[] gui_name = new string[UIQtyLmt]; // limit to  255
		private string[,] gui_obj = new string[UIQtyLmt,UIObjQtyLmt]; // limit to  255* 32
		/// <summary>
		/// Sentinel index (0x400 = 1024) that find_pic_num returns when a picture path is not
		/// found.
		/// </summary>
		private int pic_err = 0x400;
		ArrayList pic_path=new ArrayList();
		ArrayList font_arr=new ArrayList();
		/// <summary>
		/// Last command sent, recalled into the input box by the Up key.
		/// </summary>
		string tx_cmd_last="";
		/// <summary>
		/// UI that attribute commands apply to; set by form NAME in str_cmd.
		/// </summary>
		string main_name = "main";
		/// <summary>
		/// Each tick adds 0.1 to time_user and drives three jobs: the upload resend, the baud-rate
		/// probe and the end of the high-speed trial.
		/// </summary>
		void Timer_countTick(object sender, EventArgs e)
		{
	    	this.time_user += 0.1f;
	    	// While a chunk is unanswered, more than 100 ticks resend the stored frame.
	    	if (send_en){
	    		this.send_fifo_time ++;
			    if (this.send_fifo_time > 100){
			    	sport.Write(this.send_fifo, 0, this.send_fifo_len);
			    	this.send_fifo_time = 0;
			    	this.txt_rx.AppendText("resend data-now:" + this.file_data_size_now.ToString() + "\r\n");
			    }
	    	}
		    if(baudCheck_en)
		    {
		    	baudCheck_time ++;
		    	// More than 10 ticks without a reply moves the probe to the next rate, wrapping
		    	// from 115200 to 2400. Starting at 9600 it tries 19200, 38400, 57600, 115200, 2400
		    	// and 4800, and gives up on coming back to 9600.
		    	if (baudCheck_time>10){  // check baudrate every second
		    	    index_str_baudrate_new++;
		    	    index_str_baudrate_new = (byte)((index_str_baudrate_new<str_baudrate.Length)?index_str_baudrate_new:0);
		    		if (index_str_baudrate_new == index_str_baudrate){
		    			baudCheck_en = false;
		    			MessageBox.Show("LCD Module Responds Error!!!\n" +
			                            "Please Check LCD Module is Connecting to UART Correctly.\n");
		    			Close();
		    		}
		    		else{
		    	    	// The same command 14 frame is resent at each rate, so whichever rate the
		    	    	// module answers at, it is asked to switch to the host's rate.
		    	    	sport.BaudRate = int.Parse(str_baudrate[index_str_baudrate_new]);
		    	    	sport.Write(lcdBaudrateCmd_fifo, 0, lcdBaudrateCmd_fifo_len);
		    	    	txt_rx.AppendText("try baudrate: " + str_baudrate[index_str_baudrate_new] + "\r\n");
		    		}
		    	    baudCheck_time = 0;
		    	}
		    }
		    
		    // No answer at the high rate by the next tick ends the trial: the port returns to the
		    // normal rate and ultraCheck_up is reset.
		    if(ultraSpeed_en)
		    {
		    	ultraSpeedCheck_time ++;
		    	if (ultraSpeedCheck_time>=1){
		    		sport.BaudRate = int.Parse(str_baudrate[index_str_baudrate]);
		    	    ultraSpeedCheck_time = 0;
		    	    ultraSpeed_en=false;
		    	    ultraCheck_up = 0;
		    	}
		    }
		}
		
		/// <summary>
		/// Returns the 1-based position of a font path in font_arr, or 0 when absent, so callers
		/// can test for 0 and subtract 1 for the byte they write.
		/// </summary>
		int find_font(string name){
			for(int i=0;i<font_arr.Count;i++){
				string[] tmp=font_arr[i] as string[];
				if(tmp[0].Equals(name)){
					return i+1;
				}
			}
			return 0;
		}
		/// <summary>
		/// Returns the file name between the last slash or backslash and the last dot:
		/// C:\img\logo.png gives logo. A path without a dot makes Substring throw, which yields an
		/// empty string.
		/// </summary>
		string get_fname(string path)
		{
    		string tmp= "";
    		try{
    		    tmp = path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' })+1, path.LastIndexOf(".")-(path.LastIndexOfAny(new char[] { '\\', '/' })+1));
    		}
    		catch(Exception){
    		    tmp = "";
    		}
    		return tmp;
		}
		/// <summary>
		/// True when the text after the last dot is png in any case; PNG pictures are packed with 3
		/// bytes per pixel (RGB565 plus alpha) instead of 2.
		/// </summary>
		bool check_png(string path)
		{
			string tmp= "";
    		try{
    		    tmp = path.Substring(path.LastIndexOf(".")+1, path.Length-path.LastIndexOf(".")-1);
    		}
    		catch(Exception){
    			return false;
    		}
    		string ty = tmp.ToLower();
    		if(ty.Equals("png")){
    			return true;
    		}
    		return false;
		}
		/// <summary>
		/// Finds a font by the base name typed in a command and returns its full path, or an empty
		/// string when none matches.
		/// </summary>
		string find_font_name(string name){
			for(int i=0;i<font_arr.Count;i++){
				string[] tmp=font_arr[i] as string[];
				if(this.get_fname(tmp[0]).Equals(name)){
					return tmp[0];
				}
			}
			return "";
		}
		/// <summary>
		/// Module properties from the reply to command 21; Btn_dfuClick compares AppFlashSize/8
		/// with the image size in MByte.
		/// </summary>
		private struct lcd_Respond_Info_t{
			public int lcd_HW_X_resolution;
			public int lcd_HW_Y_resolution;
			public int lcd_R_ColorDepth;
			public int lcd_G_ColorDepth;
			public int lcd_B_ColorDepth;
			public int touchFunction;
			public int AppFlashSize;
		};
		/// <summary>
		/// Project orientation; build_image compares it with the module's own orientation to decide
		/// whether pictures are rotated when packed.
		/// </summary>
		private bool isPortrait = false;
		private lcd_Respond_Info_t lcd_resp_info = new lcd_Respond_Info_t();
		private int appWidth = 0;
		private int appHeight = 0;
		
		
		/// <summary>
		/// Packs the project into file_data and returns 0 on success, 1 when an object names a
		/// missing picture, or 3 when a font file lacks the expected header. Offsets in data_num
		/// are relative to byte 14: 14 header bytes come first, and the next 12 bytes are filled
		/// last with section end offsets. Sections follow in order: UI names and size table, UI and
		/// object records, picture table and pixels, UI screenshots, font table and font data. The
		/// finished image is also saved to disk.
		/// </summary>
		int build_image()
		{
			file_data_size_now=0;
			// Gaps that are never written, such as reserved bytes and the unused ends of name
			// slots, must read as zero.
			Array.Clear(file_data, 0, file_data.Length);   // transform to zero to save flash data size!!
			// Fixed leading bytes 0-1, then the tool version, high byte first.
			file_data[0] = 0xfe;
			file_data[1] = 0xfd;
			file_data[2] = (byte)(MainForm.appVer>>8);  // Application Tool SW Version
			file_data[3] = (byte)(MainForm.appVer);
			file_data[4] = 0;
			file_data[5] = 0;
			file_data[6] = 0;
			file_data[7] = 0;
			// Bytes 9-12 are filled at the end with the total data length.
			file_data[8] = (byte)lcs_size;
			file_data[9] = 0;
			file_data[10] = 0;
			file_data[11] = 0;
			file_data[12] = 0;
			
			int data_num=0;
		    int n;
		    int t;
		    Bitmap png_img;
		    int bit_per;

		    n = 0;
		    int num1 = akey.get_num();
		    string[] tmp_name_list = new string[UIQtyLmt]; // limit to  255
		    Dictionary<string ,string>[] tmp_dic_list = new Dictionary<string, string>[UIQtyLmt]; // limit to  255

		    // Collects the UI records in akey's order; n counts them and fixes each UI's index in
		    // the image.
		    for (int i = 0; i < num1; i ++)
		    {
		    	Dictionary<string, string> dict_t;
		    	dict_t = this.akey.get_obj_num(i);
		    	switch (dict_t["obj"])
		    	{
		    	case arr_key.recordobjType_UI:
		    		gui_name[n] = dict_t["name"];

		    		tmp_name_list[n] = dict_t["name"];
		    		tmp_dic_list[n] = dict_t;

		    		n++;
		    		break;
		    	}
		    }
		    int q = 0;
		    int w = 0;
		    uint d;
		    // The UI count shares byte 13 with the rate index in the high nibble: 3 UIs at 115200
		    // give 0x63.
		    file_data[13] = (byte)(n | akey.BRate_Set);  // UI count | Baudrate Setting

		    // Skips the 12 bytes at 14-25 that later hold three 4-byte little-endian end offsets.
		    data_num += 12;

		    for (int i = 0; i < n; i ++)
		    {
		        byte[] tmp_name=Encoding.Default.GetBytes(tmp_dic_list[i]["name"]);

		        for (int j = 0; j < tmp_name.Length; j ++) {
		            file_data[14 + data_num + j]=tmp_name[j];
		        }
		        // Each UI name gets a fixed 16-byte slot, zero-filled after the name.
		        data_num += 16;
		    }
		    // d_num points at a table of 2-byte UI sizes, one per UI, each filled after its UI is
		    // written. With 2 UIs the names take offsets 12-43, the table 44-47, and the first UI
		    // record starts at 48.
		    int d_num = data_num;
		    data_num += (n * 2);

		    Dictionary<string, string>[] gui_obj_list2;
		    byte[] temp_name;
		    byte[] temp_name2;
		    Color bColor;
		    Color bColor1;
		    int tR_Color;
		    int tR_Color1;

		    for (int i = 0; i < n; i ++)
		    {
		    	d = (uint)data_num; // start of the current UI
		    	
		    	gui_obj_list2 = this.akey.get_ui_all_obj(gui_name[i]);

		        // The first byte of a UI record is its object count plus one, counting the UI
		        // itself.
		        ushort tmp = (ushort)(gui_obj_list2.Length + 1);
		    	file_data[14 + data_num] = (byte)tmp;
		    	data_num ++;

		        temp_name = Encoding.Default.GetBytes(tmp_dic_list[i]["name"]);
		        /////////////////////////////////////////////////////////////////////
		        // write name data size
		    	file_data[14 + data_num] = (byte)temp_name.Length;
		    	data_num ++;

		    	for (int j = 0; j < temp_name.Length; j ++){
		    		file_data[14 + data_num] = temp_name[j];
		    		data_num ++;
		    	}

		        /////////////////////////////////////////////////////////////////////
		        // write obj type
		    	file_data[14 + data_num] =
		    		(byte)int.Parse(tmp_dic_list[i]["obj"]);
		    	data_num ++;

		    	/////////////////////////////////////////////////////////////////
		    	// x,y,w,h
		    	q = 0;
		    	// Coordinates are 16-bit, low byte first: x = 300 is written 0x2C, 0x01.
		    	q = int.Parse(tmp_dic_list[i]["x"]);
		    	file_data[14 + data_num] = (byte)(q & 0xff);
		    	file_data[14 + data_num+1] = (byte)(q>>8);
		    	data_num += 2;
		    	
		    	q = int.Parse(tmp_dic_list[i]["y"]);
		    	file_data[14 + data_num] = (byte)(q & 0xff);
		    	file_data[14 + data_num+1] = (byte)(q>>8);
		    	data_num += 2;
		    	
		    	q = int.Parse(tmp_dic_list[i]["w"]);
		    	file_data[14 + data_num] = (byte)(q & 0xff);
		    	file_data[14 + data_num+1] = (byte)(q>>8);
		    	data_num += 2;

		    	q = int.Parse(tmp_dic_list[i]["h"]);
		    	file_data[14 + data_num] = (byte)(q & 0xff);
		    	file_data[14 + data_num+1] = (byte)(q>>8);
		    	data_num += 2;
		    	
		    	///////////////////////////////////////////////////////////////////
		    	// write ui pic or bcolor
		    	if (tmp_dic_list[i]["type"].Equals(arr_key.recordBGType_ExtPicture)){ // background pic
		    		w = this.find_pic_num(this.pic_path, tmp_dic_list[i]["pic"]);
					if (w == this.pic_err){
						this.txt_rx.Text=this.txt_rx.Text + "Picture finding error!!\r\n";
					    return 1;
					}
		    		file_data[14 + data_num + 0] = 0;//color type
		    		file_data[14 + data_num + 1] = (byte)(w&0xff);
		    		file_data[14 + data_num + 2] = (byte)(w>>8);
		    		data_num += 3;
		    	}
		    	else if (tmp_dic_list[i]["type"].Equals(arr_key.recordBGType_Color)){ // background color
					bColor = System.Drawing.ColorTranslator.FromHtml(tmp_dic_list[i]["bcolor"]);
		    		// RGB565 from the HTML colour: #008040 gives (0x80&0xFC)<<3 = 0x400 plus
		    		// 0x40>>3 = 8, so 0x0408, written 0x08 then 0x04.
		    		tR_Color = ((bColor.R & 0xF8) << 8) | ((bColor.G & 0xFC) << 3) | (bColor.B >> 3);

		    		file_data[14 + data_num + 0] = 238;
		    		file_data[14 + data_num + 1] = (byte)(tR_Color&0xff);
		    		file_data[14 + data_num + 2] = (byte)(tR_Color>>8);
		    		data_num += 3;
		    	}

		        /////////////////////////////////////////////////////////////////////
		        // write attribution
		        data_num += 5;
		        file_data[14 + data_num] = 0;
		    	data_num ++;
		    	data_num += 3;
		    	data_num ++;
		    	/////////////////////////////////////////////////////////////////////
		    	// write object 
		    	for (int j = 0; j < gui_obj_list2.Length; j ++){
		    		// write object name data length
		    		temp_name2 = Encoding.Default.GetBytes(gui_obj_list2[j]["name"]);
		    		file_data[14 + data_num] =
		    			(byte)temp_name2.Length;
		    		data_num ++;
		    		// write object name datas
		    		for (int k = 0; k < temp_name2.Length; k ++){
		    			file_data[14 + data_num] = temp_name2[k];
		    			data_num ++;
		    		}

		    		// write object code
		    		file_data[14 + data_num] =
		    			(byte)int.Parse(gui_obj_list2[j]["obj"]);
		    		data_num ++;

		    	    {
		    	        /////////////////////////////////////////////////////////////////
		    	        // write x,y,w,h
		    	        q = 0;
		    	        q = int.Parse(gui_obj_list2[j]["x"]);
		    	        file_data[14 + data_num] = (byte)(q & 0xff);
		    	        file_data[14 + data_num + 1] = (byte)(q >> 8);
		    	        data_num += 2;

		    	        q = int.Parse(gui_obj_list2[j]["y"]);
		    	        file_data[14 + data_num] = (byte)(q & 0xff);
		    	        file_data[14 + data_num + 1] = (byte)(q >> 8);
		    	        data_num += 2;

		    	        q = int.Parse(gui_obj_list2[j]["w"]);
		    	        file_data[14 + data_num] = (byte)(q & 0xff);
		    	        file_data[14 + data_num + 1] = (byte)(q >> 8);
		    	        data_num += 2;

		    	        q = int.Parse(gui_obj_list2[j]["h"]);
		    	        file_data[14 + data_num] = (byte)(q & 0xff);
		    	        file_data[14 + data_num + 1] = (byte)(q >> 8);
		    	        data_num += 2;

		    	        /////////////////////////////////////////////////////////////////////
		    	        // write background type

		    	        if (gui_obj_list2[j]["type"].Equals(arr_key.recordBGType_ExtPicture)){ // background pic
		    	            w = this.find_pic_num(this.pic_path, gui_obj_list2[j]["pic"]);
		    	            if (w == this.pic_err){
		    	                this.txt_rx.Text=this.txt_rx.Text + "Picture finding error!!\r\n";
		    	                return 1;
		    	            }
		    	            // PNG pictures set bit 8 of the index: picture 3 as PNG is written
		    	            // 0x03, 0x01.
		    	            if(check_png(gui_obj_list2[j]["pic"]))
		    	            {
		    	            	w += 0x0100;
		    	            }
		    	            file_data[14 + data_num + 0] = 0;//color type
		    	            file_data[14 + data_num + 1] = (byte)(w&0xff);
		    	            file_data[14 + data_num + 2] = (byte)(w>>8);
		    	            data_num += 3;
		    	        }
		    	        else if(gui_obj_list2[j]["type"].Equals(arr_key.recordBGType_PtPicture)){ // background pic
		    	            w = this.find_pic_num(this.pic_path, gui_obj_list2[j]["pic"]);
		    	            if (w == this.pic_err){
		    	                this.txt_rx.Text=this.txt_rx.Text + "Picture finding error!!\r\n";
		    	                return 1;
		    	            }
		    	            if(check_png(gui_obj_list2[j]["pic"]))
		    	            {
		    	            	w += 0x0100;
		    	            }
		    	            file_data[14 + data_num + 0] = 85; // Panel with pic
		    	            file_data[14 + data_num + 1] = (byte)(w&0xff);
		    	            file_data[14 + data_num + 2] = (byte)(w>>8);
		    	            data_num += 3;
		    	        }
		    	        
		    	        else if (gui_obj_list2[j]["type"].Equals(arr_key.recordBGType_Color)){ // background color
		    	            bColor = System.Drawing.ColorTranslator.FromHtml(gui_obj_list2[j]["bcolor"]);
		    	            tR_Color = ((bColor.R & 0xF8) << 8) | ((bColor.G & 0xFC) << 3) | (bColor.B >> 3);

		    	            file_data[14 + data_num + 0] = 238; // Panel with bcolor
		    	            file_data[14 + data_num + 1] = (byte)(tR_Color&0xff);
		    	            file_data[14 + data_num + 2] = (byte)(tR_Color>>8);
		    	            data_num += 3;
		    	        }
		    	        else{ // Transparent without backgrounds
		    	    		file_data[14 + data_num + 0] = 128; // Null type, no pic, or background color
		    	    		file_data[14 + data_num + 1] = 0;
		    	    		file_data[14 + data_num + 2] = 0;
		    	    		data_num += 3;
		    	        }
		    	        
		    	        //////////////////////////////////////////////////////////////////////
		    	        // Down region Style
		    	        if(gui_obj_list2[j]["type1"].Equals(arr_key.recordBGType_ExtPicture)){ // background pic
		    	            w = this.find_pic_num(this.pic_path, gui_obj_list2[j]["pic1"]);
		    	            if (w == this.pic_err){
		    	                this.txt_rx.Text=this.txt_rx.Text + "Picture finding error!!\r\n";
		    	                return 1;
		    	            }
		    	            if(check_png(gui_obj_list2[j]["pic1"]))
		    	            {
		    	            	w += 0x0100;
		    	            }
		    	            file_data[14 + data_num + 0] = 0;//color type
		    	            file_data[14 + data_num + 1] = (byte)(w&0xff);
		    	            file_data[14 + data_num + 2] = (byte)(w>>8);
		    	            data_num += 3;
		    	        }
		    	        else if(gui_obj_list2[j]["type1"].Equals(arr_key.recordBGType_PtPicture)){ // background pic
		    	            w = this.find_pic_num(this.pic_path, gui_obj_list2[j]["pic1"]);
		    	            if (w == this.pic_err){
		    	                this.txt_rx.Text=this.txt_rx.Text + "Picture finding error!!\r\n";
		    	                return 1;
		    	            }
		    	            if(check_png(gui_obj_list2[j]["pic1"]))
		    	            {
		    	            	w += 0x0100;
		    	            }
		    	            file_data[14 + data_num + 0] = 85;
		    	            file_data[14 + data_num + 1] = (byte)(w&0xff);
		    	            file_data[14 + data_num + 2] = (byte)(w>>8);
		    	            data_num += 3;
		    	        }
		    	        else if(gui_obj_list2[j]["type1"].Equals(arr_key.recordBGType_Color)){ // background color
		    	            bColor1 = System.Drawing.ColorTranslator.FromHtml(gui_obj_list2[j]["bcolor1"]);
		    	            tR_Color1 = ((bColor1.R & 0xF8) << 8) | ((bColor1.G & 0xFC) << 3) | (bColor1.B >> 3);

		    	            file_data[14 + data_num + 0] = 238; // Panel with bcolor
		    	            file_data[14 + data_num + 1] = (byte)(tR_Color1&0xff);
		    	            file_data[14 + data_num + 2] = (byte)(tR_Color1>>8);
		    	            data_num += 3;
		    	        }
		    	        else{ // Transparent without backgrounds
		    	    		file_data[14 + data_num + 0] = 128; // Null type, no pic, or background color
		    	    		file_data[14 + data_num + 1] = 0;
		    	    		file_data[14 + data_num + 2] = 0;
		    	    		data_num += 3;
		    	        }
		    	        
		            }
		            /////////////////////////////////////////////////////////////////////
		            // write down_expression
		            temp_name = Encoding.Default.GetBytes(gui_obj_list2[j]["downe"]);
		            // Each expression is a length byte followed by its bytes; an empty one is the
		            // single byte 0.
		            if (temp_name.Length == 0){
		                file_data[14 + data_num] = 0;
		                data_num ++;
		            }
		            else {
		                file_data[14 + data_num] = (byte)temp_name.Length;
		                data_num ++;

		                for (int k = 0; k < temp_name.Length; k ++){
		                    file_data[14 + data_num + k] = temp_name[k];
		                }
		                data_num += temp_name.Length;
		            }

		            /////////////////////////////////////////////////////////////////////
		            // write up_expression
		            temp_name2 = Encoding.Default.GetBytes(gui_obj_list2[j]["upe"]);
		            if (temp_name2.Length == 0){
		                file_data[14 + data_num] = 0;
		                data_num ++;
		            }
		            else {
		                file_data[14 + data_num] = (byte)temp_name2.Length;
		                data_num ++;

		                for (int k = 0; k < temp_name2.Length; k ++){
		                    file_data[14 + data_num + k] = temp_name2[k];
		                }
		                data_num += temp_name2.Length;
		            }
		            // Objects below objType_PGBar carry text, a font index and a text colour;
		            // later types carry a slide width, the first byte of str_font and a 16-bit bar
		            // maximum.
		            if(Convert.ToInt32(gui_obj_list2[j]["obj"])<arr_key.objType_PGBar){
			            /////////////////////////////////////////////////////////////////////
			            // write str
			            temp_name = Encoding.Default.GetBytes(gui_obj_list2[j]["str"]);
			            if (temp_name.Length == 0){
			                file_data[14 + data_num] = 0;
			                data_num ++;
			            }
			            else {
			                file_data[14 + data_num] = (byte)temp_name.Length;
			                data_num ++;

			                for (int k = 0; k < temp_name.Length; k ++){
			                    file_data[14 + data_num + k] = temp_name[k];
			                }
			                data_num += temp_name.Length;
			            }

			            /////////////////////////////////////////////////////////////////////
			            // write font
			            t = find_font(gui_obj_list2[j]["str_font"]);
						// A missing or unknown font falls back to the first one; after t-- the
						// byte is a 0-based index into the font table written later.
						if(t==0){
							if(gui_obj_list2[j]["str_font"].Equals("")){
								t = 1;
							}
							else{
								t = 1;
					            this.txt_rx.Text=this.txt_rx.Text + "font find err=[" + gui_obj_list2[j]["str_font"] + "].\r\n";
							}
						}
			            t--;
			            file_data[14 + data_num] = (byte)(t);
			            data_num ++;

			            /////////////////////////////////////////////////////////////////////
			            // write font color
			            bColor = System.Drawing.ColorTranslator.FromHtml(gui_obj_list2[j]["str_color"]); // Suppose BColor="#008040"
			            tR_Color = ((bColor.R & 0xF8) << 8) | ((bColor.G & 0xFC) << 3) | (bColor.B >> 3);
			            file_data[14 + data_num] = (byte)(tR_Color&0xff); // str color
			            file_data[14 + data_num+1] = (byte)(tR_Color>>8);
			            data_num += 2;
		            }
		            else{
		            	file_data[14 + data_num] = (byte)int.Parse(gui_obj_list2[j]["slide_width"]);
		    		    data_num ++;
		            	// Only the first ASCII byte of str_font is written; an empty value makes
		            	// the indexing throw.
		            	file_data[14 + data_num] = Encoding.ASCII.GetBytes(gui_obj_list2[j]["str_font"])[0];
			            data_num ++;
		            	q = (int.Parse(gui_obj_list2[j]["bar_max"]));
		            	file_data[14 + data_num] = (byte)(q & 0xff);
			            file_data[14 + data_num+1] = (byte)(q>>8);
			            data_num += 2;
		            }
		            /////////////////////////////////////////////////////////////////////
		            // write align number
		            file_data[14 + data_num] = (byte)int.Parse(gui_obj_list2[j]["align"]);
		            data_num ++;
		        }

		        /////////////////////////////////////////////////////////////////////
		        // write  D  A  T  A size  of UI
		        d = (uint)data_num - d;
		        file_data[14 + d_num + 0] = (byte)(d & 0xff);
		        file_data[14 + d_num + 1] = (byte)((d >> 8) & 0xff);
		        d_num += 2;
		    }

		    /////////////////////////////////////////////////////////////////////
		    // write total D A T A lens
		    q =data_num;
		    file_data[14] = (byte)((q) & 0xff);
		    file_data[15] = (byte)((q >> 8) & 0xff);
		    file_data[16] = (byte)((q >> 16) & 0xff);
		    file_data[17] = (byte)((q >> 24) & 0xff);
		    
		    // Picture table: a count byte, then per picture a PNG flag and a 4-byte byte length,
		    // w*h*3 for PNG and w*h*2 otherwise; a 100*50 PNG gives 15000.
		    file_data[14 + data_num] = (byte)pic_path.Count; // write ICON Number !!!;
		    data_num += 1;
		    // write picture data info.
		    for(int i=0;i<pic_path.Count;i++)
		    {
		    	png_img = new Bitmap(pic_path[i].ToString());
		    	
		    	w = 0;
		    	if(check_png(pic_path[i].ToString())){
		    		w = png_img.Width*png_img.Height*3;
		    		file_data[14 + data_num] = 1;
		    	}
		    	else{
		    		file_data[14 + data_num] = 0;
		    		w = png_img.Width*png_img.Height*2;
		    	}
		    	data_num ++;
		    	file_data[14 + data_num] = (byte)(w&0xff);
		    	file_data[14 + data_num + 1] = (byte)((w>>8)&0xff);
		    	file_data[14 + data_num + 2] = (byte)((w>>16)&0xff);
		    	file_data[14 + data_num + 3] = (byte)((w>>24)&0xff);
		    	data_num += 4;
		    	this.txt_rx.Text=this.txt_rx.Text +
		    		pic_path[i]+",len="+w.ToString()+",w="+png_img.Width.ToString()+",h="+png_img.Height.ToString()+"\r\n";
		    	png_img.Dispose();
		    }
		    // Then, per picture, a flag byte and a 16-byte base-name slot.
		    for(int i=0;i<pic_path.Count;i++)
		    {
		    	if(this.check_png(pic_path[i].ToString())){
			    	file_data[14 + data_num] = 1;
			    }
			    else{
			    	file_data[14 + data_num] = 0;
			    }
			    data_num ++;
		    	byte[] flname = Encoding.Default.GetBytes(get_fname(pic_path[i].ToString()));
		    	for(int j=0;j<flname.Length;j++){
			        file_data[14 + data_num + j] = flname[j];
		        }
		    	data_num += 16;
		    }
			// The module counts as portrait when its X resolution is below its Y; pictures are
			// rotated when this differs from the project orientation.
			bool sIsFullPort = false;
			if (lcd_resp_info.lcd_HW_X_resolution < lcd_resp_info.lcd_HW_Y_resolution)
				sIsFullPort = true;
		    // write picture datas
		    for(int i=0;i<pic_path.Count;i++)
		    {
		    	Bitmap img=new Bitmap(pic_path[i].ToString());
		    	int w_max = img.Width-1;
    		    bit_per=0;
				if(check_png(pic_path[i].ToString()))
					bit_per = 24;
    		    // Same orientation: rows top to bottom, each left to right. Otherwise columns from
    		    // the rightmost one, each top to bottom, so the stored picture is turned a quarter
    		    // turn; a 3-pixel-wide picture starts with column 2.
    		    if(isPortrait==sIsFullPort){
					for(int j=0;j<img.Height;j++)
					{
						for(int i2=0;i2<img.Width;i2++)
						{
					       	Color picColor = img.GetPixel(i2,j);
				    		// Pixels are RGB565 high byte first, the reverse of colour fields:
				    		// pure red (255,0,0) gives 0xF8, 0x00.
				    		byte RGB565_hi=(byte)((picColor.R&0xF8) | (7 & (picColor.G >> 5)));
				    		byte RGB565_lo=(byte)(((picColor.G << 3) & 0xE0) | (31 & (picColor.B >> 3)));
							file_data[14 + data_num]=RGB565_hi;
							file_data[14 + data_num + 1] = RGB565_lo;
				    		// PNG pictures add their alpha as a third byte.
				    		if(bit_per>0){
				    			file_data[14 + data_num + 2] = picColor.A;
				    			data_num += 3;
				    		}
				    		else{
				    			data_num += 2;
				    		}
						}
	    			}
	    		}
	    		else{
					for(int j=0;j<img.Width;j++)
					{
						for(int i2=0;i2<img.Height;i2++)
						{
							Color picColor = img.GetPixel(w_max-j,i2);
				    		byte RGB565_hi=(byte)((picColor.R&0xF8) | (7 & (picColor.G >> 5)));
				    		byte RGB565_lo=(byte)(((picColor.G << 3) & 0xE0) | (31 & (picColor.B >> 3)));
							file_data[14 + data_num]=RGB565_hi;
							file_data[14 + data_num + 1] = RGB565_lo;
				    		if(bit_per>0){
				    			file_data[14 + data_num + 2] = picColor.A;
				    			data_num += 3;
				    		}
				    		else{
				    			data_num += 2;
				    		}
						}
	    			}
	    		}
	    		img.Dispose();
	    	}
		   	// End of the picture data, stored at 18-21.
		   	file_data[18] = (byte)((data_num) & 0xff);
		    file_data[19] = (byte)((data_num >> 8)  & 0xff);
		    file_data[20] = (byte)((data_num >> 16) & 0xff);
		    file_data[21] = (byte)((data_num >> 24) & 0xff);

		    // Renders every UI through akey with set_obj_info(false) and stores each screenshot as
		    // 2-byte RGB565 pixels under the same orientation rule, without alpha.
		    for(int j=0;j<n;j++){
                akey.set_obj_info(false);
                akey.set_fa(tmp_dic_list[j]["name"]);
		    	Bitmap release_bmp1 = akey.clear_draw();
	    		int w_max = release_bmp1.Width-1;
    			Color pixel1;
    			if(isPortrait==sIsFullPort){
				    for (int l = 0; l < release_bmp1.Height; l++){
					    for (int k = 0; k < release_bmp1.Width; k++){
						    pixel1 = release_bmp1.GetPixel(k, l);

						    file_data[14 + data_num + 0] = (byte)((pixel1.R&0xF8) | (7 & (pixel1.G >> 5)));
						    file_data[14 + data_num + 1] = (byte)(((pixel1.G << 3) & 0xE0) | (31 & (pixel1.B >> 3)));
						    data_num += 2;
					    }
				    }
			    }
			    else{
			    	for (int l = 0; l < release_bmp1.Width; l++){
					    for (int k = 0; k < release_bmp1.Height; k++){
						    pixel1 = release_bmp1.GetPixel(w_max-l, k);

						    file_data[14 + data_num + 0] = (byte)((pixel1.R&0xF8) | (7 & (pixel1.G >> 5)));
						    file_data[14 + data_num + 1] = (byte)(((pixel1.G << 3) & 0xE0) | (31 & (pixel1.B >> 3)));
						    data_num += 2;
					    }
				    }
			    }
	    	}
		    
			// Restores akey to the first UI and to the checkbox's info setting after the renders.
			akey.set_fa(tmp_dic_list[0]["name"]);
			akey.set_obj_info(this.cb_obj_info.Checked);
			
		    // End of the screenshots, stored at 22-25.
		    file_data[22] = (byte)((data_num) & 0xff);
		    file_data[23] = (byte)((data_num >> 8)  & 0xff);
		    file_data[24] = (byte)((data_num >> 16) & 0xff);
		    file_data[25] = (byte)((data_num >> 24) & 0xff);
		    
		    // Font table: a count byte, a 16-byte base-name slot per font, then an 8-byte entry
		    // per font (4-byte data length, height, width, 2 reserved) whose data is appended
		    // after all the entries.
		    file_data[14 + data_num] = (byte)font_arr.Count; // write Font Number !!!;
		    data_num += 1;
		    // write font name
		    for(int i=0;i<font_arr.Count;i++){
		    	string[] tmp=font_arr[i] as string[];
		    	byte[] flname = Encoding.Default.GetBytes(get_fname(tmp[0]));
		    	for(int j=0;j<flname.Length;j++){
			        file_data[14 + data_num + j] = flname[j];
		        }
		    	data_num += 16;
		    }

		    // Font data starts right after the 8-byte entries: with 2 fonts and data_num at 1000
		    // it starts at 1016.
		    int databeginoffsetaddr = data_num + 8*font_arr.Count;

		    // write font dat
		    for(int i=0;i<font_arr.Count;i++){
				string[] tmp=font_arr[i] as string[];
				FileStream temp_fs = new FileStream(tmp[0],FileMode.Open);
		    	BinaryReader temp_read_bin_file = new BinaryReader(temp_fs);
    			byte[] font_arr_tmp;
		        font_arr_tmp = new byte[temp_fs.Length];
		        temp_read_bin_file.Read(font_arr_tmp, 0, (int)temp_fs.Length);
		        temp_read_bin_file.Close();
		        temp_fs.Close();

		        int fontHeadLen=0, fontLastLen=0, fontLcdHeight=0, fontLcdWidth=0;
		    	// A font file must start with four fixed bytes and a 16-bit header length at bytes
		    	// 4-5; its header tags start at byte 6.
		    	if(font_arr_tmp[0] == 0xfe && font_arr_tmp[1] == 0xfc && font_arr_tmp[2] == 0x4c && font_arr_tmp[3] == 0x50){
		    		fontHeadLen = font_arr_tmp[4] + (font_arr_tmp[5]<<8);

				    int index_t1 = 0;
		    		while (index_t1<fontHeadLen){
		    			byte readByte = font_arr_tmp[6+index_t1];
						// Header tags: 16 and 19 take three bytes, with the height or width in the
						// third; 17 and 18 are a tag, a length L and L bytes, L+2 in all; 20 takes
						// three bytes and is skipped. With the header 16, 0, 24 the height is 24.
						switch (readByte)//Command search
						{
					    case 16:
					    	index_t1++;
						    index_t1++;
					    	fontLcdHeight = font_arr_tmp[6+index_t1];
						    index_t1++;
						    break;
					    case 17:
					    	index_t1++;
						    index_t1+= font_arr_tmp[6+index_t1];
						    index_t1++;
						    break;
					    case 18:
					    	index_t1++;
						    index_t1+= font_arr_tmp[6+index_t1];
						    index_t1++;
						    break;
					    case 19:
					    	index_t1++;
						    index_t1++;
						    fontLcdWidth = font_arr_tmp[6+index_t1];
						    index_t1++;
						    break;
					    case 20:
					    	index_t1++;
						    index_t1++;
						    index_t1++;
						    break;
						}
		    		}
				    // The data length is the file size minus the 6 fixed bytes and the header.
				    fontLastLen=  font_arr_tmp.Length-(fontHeadLen+6);
				    file_data[14 + data_num + 0] = (byte)(fontLastLen & 0xFF);
				    file_data[14 + data_num + 1] = (byte)((fontLastLen >> 8) & 0xFF);
				    file_data[14 + data_num + 2] = (byte)((fontLastLen >> 16) & 0xFF);
				    file_data[14 + data_num + 3] = (byte)((fontLastLen >> 24) & 0xFF);
				    data_num += 4;
				    file_data[14 + data_num + 0] = (byte)fontLcdHeight;
				    file_data[14 + data_num + 1] = (byte)fontLcdWidth;
				    // Skips 2 reserved bytes to make each entry 8 bytes long.
				    data_num += 4;
		    	}
		    	else{
		    		txt_rx.Text += "font file heap err\r\n";
					txt_rx.Text = txt_rx.Text + font_arr_tmp[0].ToString() + "," + font_arr_tmp[1].ToString() + "," + font_arr_tmp[2].ToString() + "," + font_arr_tmp[3].ToString() +"\r\n";
			    	return 3;
		    	}
		        // Copies the font body to its place after the table; databeginoffsetaddr ends at
		        // the end of the image.
		        for(int j = fontHeadLen+6; j < font_arr_tmp.Length; j++)
		        {
				    file_data[14 + databeginoffsetaddr] = font_arr_tmp[j];
				    databeginoffsetaddr += 1;
		        }
		   	}
		    data_num = databeginoffsetaddr;
		    // Total data length after the 14-byte header, stored at 9-12.
		    file_data[9] = (byte)((data_num  ) & 0xff);
		    file_data[10] = (byte)((data_num >> 8) & 0xff);
		    file_data[11] = (byte)((data_num >> 16) & 0xff);
		    file_data[12] = (byte)((data_num >> 24) & 0xff);
		    
		    // The image length counts the 14 header bytes.
		    file_data_size = data_num + 14;
		    file_save("",file_data,file_data_size);
		    
		    // Sizes above 1 MiB are shown in MB, others in KB.
		    if(file_data_size > 1048576){
		    	txt_rx.Text = txt_rx.Text + "file size="+((float)file_data_size/1048576).ToString("0.0000") + "MB\r\n";
		    }
		    else{
		    	txt_rx.Text = txt_rx.Text + "file size="+((float)file_data_size/1024).ToString("0.0000") + "KB\r\n";
		    }
			return 0;
		}
		/// <summary>
		/// Writes the image to file.hex in the current directory, replacing any earlier file of
		/// that name.
		/// </summary>
		private void file_save(string sFileName, byte[] data, int len)
		{
            string path = Directory.GetCurrentDirectory();
            
            FileStream fileStream = new FileStream(path + "\\file.hex", FileMode.Create);//创建FileStream文件流
            BinaryWriter m_streamWriter = new BinaryWriter(fileStream);//创建写入数据流

            m_streamWriter.Write(data, 0, len);//开始写入
            m_streamWriter.Close();//关闭写入数据流
            fileStream.Close();//关闭fileStream文件流
		}
		/// <summary>
		/// Returns the index of a full picture path in pic_path, or pic_err when it is absent or a
		/// null entry comes first.
		/// </summary>
		private int find_pic_num(ArrayList str,string name)
		{
		    for (int i = 0; i < str.Count; i++)
		    {
		    	if(str[i] == null){
					return this.pic_err;
				}
		        if (str[i].Equals(name))
				{
		            return i;
				}
		    }
		
		    return this.pic_err;
		}
		
		/// <summary>
		/// Upload button: checks the resolution in either orientation, closing the form on a
		/// mismatch; builds the image and checks it against the module's flash size; then sends
		/// command 33 with the image length and sets stage 1, leaving the rest to the receive
		/// handler.
		/// </summary>
		void Btn_dfuClick(object sender, EventArgs e)
		{
			if(appWidth == lcd_resp_info.lcd_HW_X_resolution &&
				appHeight == lcd_resp_info.lcd_HW_Y_resolution)
			{
				
			}
			else if(appWidth == lcd_resp_info.lcd_HW_Y_resolution &&
				appHeight == lcd_resp_info.lcd_HW_X_resolution)
			{
				
			}
			else
			{
				txt_rx.Invoke(new System.EventHandler(delegate {
					txt_rx.AppendText("LCD Resolution Not Matched!!!\r\n" +
					                  "Selected LCD Resolution is " + appWidth.ToString() + "*" + appHeight.ToString() + "\r\n" +
					                  "Connected LCD Resolution is " + lcd_resp_info.lcd_HW_X_resolution.ToString() + "*" + lcd_resp_info.lcd_HW_Y_resolution.ToString() + "\r\n");
				}));
				MessageBox.Show("LCD Resolution Not Matched!!!\n" +
					            "Selected LCD Resolution is " + appWidth.ToString() + "*" + appHeight.ToString() + "\n" +
					            "Connected LCD Resolution is " + lcd_resp_info.lcd_HW_X_resolution.ToString() + "*" + lcd_resp_info.lcd_HW_Y_resolution.ToString() + "\n");
				this.Close();
				return;
			}
				
			
			int q=0;
			lplib clib=new lplib();
			if(sport.IsOpen!=true) return;
			// Disabled during the upload; re-enabled on a build error or when the upload
			// completes.
			btn_dfu.Enabled = false;
			
			q = build_image();
			if(q > 0){
				btn_dfu.Enabled = true;
				return;
			}
			// AppFlashSize/8 is the limit in MByte: with 64 the image may reach 8 MiB (8388608
			// bytes). A larger image closes the form.
			if (file_data_size / 1048576.0f > lcd_resp_info.AppFlashSize / 8.0f) {
				MessageBox.Show("UI data size over Hardware maximum capacity!!!\n" +
				                "UI data size: " + (file_data_size / 1048576.0f).ToString() + "MByte(s)\n" +
				                "Hardware max capacity: " + (lcd_resp_info.AppFlashSize / 8).ToString() + "MByte(s)\n");
				this.Close();
			}
			else{
				// Image length as 4 bytes, low byte first: 300000 gives E0 93 04 00.
				byte[] par=new byte[4];
				par[0] = (byte)(file_data_size & 0xff);
				par[1] = (byte)((file_data_size>>8) & 0xff);
				par[2] = (byte)((file_data_size>>16) & 0xff);
				par[3] = (byte)((file_data_size>>24) & 0xff);
				
				byte[] data_t = clib.lpuart_code_cmd(33, par, par.Length);
				q = data_t.Length;
		    	dfu_up = 1;
				sport.Write(data_t, 0, q);
				txt_rx.Invoke(new System.EventHandler(delegate{
					txt_rx.AppendText("Update Project to LCD Module, LCD Module is Erasing Flash Now.....\r\n");
				}));
				// The timer keeps time_user running for the speed report and drives resends.
				timer_count.Start();
			}
			
		}
		
		/// <summary>
		/// Stops the timer and the probe and closes the port, so ticks and probing end with the
		/// form.
		/// </summary>
		void Gpu_runFormClosed(object sender, FormClosedEventArgs e)
		{
			this.timer_count.Enabled = false;
			if(this.sport.IsOpen == true){
				this.sport.Close();
			}
			this.baudCheck_en = false;
			
		}
		
		void Btn_rxclearClick(object sender, EventArgs e)
		{
			this.txt_send.Text="";
		}
		
		void Btn_rx_clearClick(object sender, EventArgs e)
		{
			this.txt_rx.Text="";
		}
		/// <summary>
		/// Shows the main UI, lists the UI names from akey in cb_cmd_ui, stores each UI's object
		/// names in gui_obj, and fills the object picker for the first UI.
		/// </summary>
		void Btn_load(){
			show_all_obj_ones("main");
			for(int i = 0; i < UIQtyLmt; i++) {
				gui_name[i] = "";
			}
			int n = 0;
			int num = akey.get_num();
			for (int i = 0; i < num; i ++)
			{
				Dictionary<string, string> dict_t;
				dict_t = this.akey.get_obj_num(i);
				switch (dict_t["obj"])
				{
				case arr_key.recordobjType_UI:
					gui_name[n] = dict_t["name"];
					n++;
					break;
				}
			}
			cb_cmd_ui.Items.Clear();
			for(int i=0;i<n;i++){
				cb_cmd_ui.Items.Add(gui_name[i]);
			}
			if(n>0){
				cb_cmd_ui.SelectedIndex = 0;
			}
			Dictionary<string,string>[] gui_obj2;
			for(int i=0;i<n;i++){
				gui_obj2 = this.akey.get_ui_all_obj(gui_name[i]);
				for(int j=0;j<gui_obj2.Length;j++){
					// gui_obj holds at most 32 names per UI (UIObjQtyLmt).
					gui_obj[i,j] = gui_obj2[j]["name"];
				}
			}
			cb_cmd_obj_str(gui_name[0]);
		}
		/// <summary>
		/// Fills cb_cmd_obj with the object names of the named UI, stopping at the first empty
		/// slot, and selects the first when any were added.
		/// </summary>
		private void cb_cmd_obj_str(string fname){
			cb_cmd_obj.Items.Clear();
			for(int i=0;i<UIQtyLmt;i++){
				if(gui_name[i].Equals(fname)){
					for(int j=0;j<UIObjQtyLmt;j++){
						if(gui_obj[i,j]!="") {
							cb_cmd_obj.Items.Add(gui_obj[i,j]);
						}
						else{
							if(j>0)cb_cmd_obj.SelectedIndex = 0;
							return;
						}
					}
					return;
				}
			}
		}
		/// <summary>
		/// Refreshes the preview and object list for the chosen UI, then sends command 36 with the
		/// UI name as a length byte followed by its bytes.
		/// </summary>
		void Btn_cmd_snedClick(object sender, EventArgs e)
		{
			int data_num=0;
			lplib clib=new lplib();
			show_all_obj_ones(cb_cmd_ui.Text);
			cb_cmd_obj_str(cb_cmd_ui.Text);
			int i = 0;
			byte[] data_fifo = new byte[52];
			byte[] data_t;
			byte[] tmp_data = System.Text.Encoding.Default.GetBytes(cb_cmd_ui.Text);
			data_fifo[i] = (byte)tmp_data.Length;
			i++;
			for (int j = 0; j < tmp_data.Length; j++){
			    data_fifo[i] = tmp_data[j];
			    i++;
			}
			if(sport.IsOpen!=true) return;
			data_t = clib.lpuart_code_cmd(36, data_fifo, i);
			data_num = data_t.Length;
			sport.Write(data_t, 0, data_num);
		}
		/// <summary>
		/// Sets the str attribute of the chosen object locally and redraws, then, if the port is
		/// open, sends command 37 with three length-prefixed strings: UI name, object name and the
		/// new text.
		/// </summary>
		void Btn_cmd_strClick(object sender, EventArgs e)
		{
			akey.set_obj(cb_cmd_ui.Text,cb_cmd_obj.Text,"str",tb_cmd_obj.Text);
			show_all_obj_ones(cb_cmd_ui.Text);
			int data_num=0;
			int j=0;
			if(sport.IsOpen!=true) return;
			lplib clib=new lplib();
			byte[] data_fifo = new byte[520];
			byte[] data_t;
			byte[] tmp_data;
			byte[] tmp_data2;
			tmp_data = System.Text.Encoding.Default.GetBytes(cb_cmd_ui.Text);
			data_fifo[j] = (byte)tmp_data.Length;
			j++;
			for (int i = 0; i < tmp_data.Length; i++){
			    data_fifo[j] = tmp_data[i];
			    j++;
			}
			tmp_data2 = System.Text.Encoding.Default.GetBytes(cb_cmd_obj.Text);
			data_fifo[j] = (byte)tmp_data2.Length;
			j++;
			for (int i = 0; i < tmp_data2.Length; i++){
			    data_fifo[j] = tmp_data2[i];
			    j++;
			}
			byte[] tmp_data3 = System.Text.Encoding.Default.GetBytes(tb_cmd_obj.Text);
			data_fifo[j] = (byte)tmp_data3.Length;
			j++;
			for (int i = 0; i < tmp_data3.Length; i++){
			    data_fifo[j] = tmp_data3[i];
			    j++;
			}
			data_t = clib.lpuart_code_cmd(37, data_fifo, j);
			data_num = data_t.Length;
			sport.Write(data_t, 0, data_num);
			
		}
		/// <summary>
		/// Enter sends the command; Up restores the last command sent, with the caret at its end.
		/// </summary>
		void Txt_sendKeyUp(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				Btn_sendClick(null,null);
			}
			else if(e.KeyCode == Keys.Up){
				this.txt_send.Text = tx_cmd_last;
				txt_send.Select(this.txt_send.TextLength, 0);//设置光标的位置到文本尾  
            	txt_send.ScrollToCaret();//滚动到控件光标处
			}

		}
		
		/// <summary>
		/// Passes the checkbox state to akey.set_obj_info and shows the redrawn preview.
		/// </summary>
		void Cb_obj_infoCheckedChanged(object sender, EventArgs e)
		{
			if(cb_obj_info.Checked){
				akey.set_obj_info(true);
			}
			else{
				akey.set_obj_info(false);
			}
			gpu_pic_run.Image = akey.clear_draw();
		}
		
		private System.ComponentModel.IContainer components = null;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Designer-built layout. Besides wiring the handlers, it sets the port's
		/// ReceivedBytesThreshold to 10, so SportDataReceived is raised once 10 bytes, the length
		/// of the shortest frame with a 1-byte payload, are waiting.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(gpu_run));
			this.gpu_pic_run = new System.Windows.Forms.PictureBox();
			this.txt_rx = new System.Windows.Forms.TextBox();
			this.txt_send = new System.Windows.Forms.TextBox();
			this.btn_send = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.btn_port = new System.Windows.Forms.Button();
			this.lb_port = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.tbtimeuser = new System.Windows.Forms.Label();
			this.fmProgressBar1 = new System.Windows.Forms.ProgressBar();
			this.btn_dfu = new System.Windows.Forms.Button();
			this.sport = new System.IO.Ports.SerialPort(this.components);
			this.timer_count = new System.Windows.Forms.Timer(this.components);
			this.tb_cmd_obj = new System.Windows.Forms.TextBox();
			this.gpq = new System.Windows.Forms.GroupBox();
			this.btn_cmd_str = new System.Windows.Forms.Button();
			this.cb_cmd_obj = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.cb_cmd_ui = new System.Windows.Forms.ComboBox();
			this.btn_cmd_sned = new System.Windows.Forms.Button();
			this.btn_rx_clear = new System.Windows.Forms.Button();
			this.cb_obj_info = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.gpu_pic_run)).BeginInit();
			this.gpq.SuspendLayout();
			this.SuspendLayout();
			// 
			// gpu_pic_run
			// 
			this.gpu_pic_run.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.gpu_pic_run, "gpu_pic_run");
			this.gpu_pic_run.Name = "gpu_pic_run";
			this.gpu_pic_run.TabStop = false;
			this.gpu_pic_run.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Gpu_picMouseDown);
			// 
			// txt_rx
			// 
			resources.ApplyResources(this.txt_rx, "txt_rx");
			this.txt_rx.Name = "txt_rx";
			this.txt_rx.ReadOnly = true;
			this.txt_rx.TextChanged += new System.EventHandler(this.Txt_rxTextChanged);
			// 
			// txt_send
			// 
			resources.ApplyResources(this.txt_send, "txt_send");
			this.txt_send.Name = "txt_send";
			this.txt_send.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Txt_sendKeyUp);
			// 
			// btn_send
			// 
			resources.ApplyResources(this.btn_send, "btn_send");
			this.btn_send.Name = "btn_send";
			this.btn_send.UseVisualStyleBackColor = true;
			this.btn_send.Click += new System.EventHandler(this.Btn_sendClick);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btn_port
			// 
			resources.ApplyResources(this.btn_port, "btn_port");
			this.btn_port.Name = "btn_port";
			this.btn_port.UseVisualStyleBackColor = true;
			this.btn_port.Click += new System.EventHandler(this.Btn_portClick);
			// 
			// lb_port
			// 
			resources.ApplyResources(this.lb_port, "lb_port");
			this.lb_port.Name = "lb_port";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// tbtimeuser
			// 
			resources.ApplyResources(this.tbtimeuser, "tbtimeuser");
			this.tbtimeuser.Name = "tbtimeuser";
			// 
			// fmProgressBar1
			// 
			resources.ApplyResources(this.fmProgressBar1, "fmProgressBar1");
			this.fmProgressBar1.Maximum = 200;
			this.fmProgressBar1.Name = "fmProgressBar1";
			// 
			// btn_dfu
			// 
			resources.ApplyResources(this.btn_dfu, "btn_dfu");
			this.btn_dfu.Name = "btn_dfu";
			this.btn_dfu.UseVisualStyleBackColor = true;
			this.btn_dfu.Click += new System.EventHandler(this.Btn_dfuClick);
			// 
			// sport
			// 
			this.sport.ReceivedBytesThreshold = 10;
			this.sport.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.SportDataReceived);
			// 
			// timer_count
			// 
			this.timer_count.Tick += new System.EventHandler(this.Timer_countTick);
			// 
			// tb_cmd_obj
			// 
			resources.ApplyResources(this.tb_cmd_obj, "tb_cmd_obj");
			this.tb_cmd_obj.Name = "tb_cmd_obj";
			// 
			// gpq
			// 
			this.gpq.Controls.Add(this.btn_cmd_str);
			this.gpq.Controls.Add(this.cb_cmd_obj);
			this.gpq.Controls.Add(this.label6);
			this.gpq.Controls.Add(this.label5);
			this.gpq.Controls.Add(this.cb_cmd_ui);
			this.gpq.Controls.Add(this.btn_cmd_sned);
			this.gpq.Controls.Add(this.tb_cmd_obj);
			resources.ApplyResources(this.gpq, "gpq");
			this.gpq.Name = "gpq";
			this.gpq.TabStop = false;
			// 
			// btn_cmd_str
			// 
			resources.ApplyResources(this.btn_cmd_str, "btn_cmd_str");
			this.btn_cmd_str.Name = "btn_cmd_str";
			this.btn_cmd_str.UseVisualStyleBackColor = true;
			this.btn_cmd_str.Click += new System.EventHandler(this.Btn_cmd_strClick);
			// 
			// cb_cmd_obj
			// 
			this.cb_cmd_obj.FormattingEnabled = true;
			resources.ApplyResources(this.cb_cmd_obj, "cb_cmd_obj");
			this.cb_cmd_obj.Name = "cb_cmd_obj";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// cb_cmd_ui
			// 
			this.cb_cmd_ui.FormattingEnabled = true;
			resources.ApplyResources(this.cb_cmd_ui, "cb_cmd_ui");
			this.cb_cmd_ui.Name = "cb_cmd_ui";
			// 
			// btn_cmd_sned
			// 
			resources.ApplyResources(this.btn_cmd_sned, "btn_cmd_sned");
			this.btn_cmd_sned.Name = "btn_cmd_sned";
			this.btn_cmd_sned.UseVisualStyleBackColor = true;
			this.btn_cmd_sned.Click += new System.EventHandler(this.Btn_cmd_snedClick);
			// 
			// btn_rx_clear
			// 
			resources.ApplyResources(this.btn_rx_clear, "btn_rx_clear");
			this.btn_rx_clear.Name = "btn_rx_clear";
			this.btn_rx_clear.UseVisualStyleBackColor = true;
			this.btn_rx_clear.Click += new System.EventHandler(this.Btn_rx_clearClick);
			// 
			// cb_obj_info
			// 
			this.cb_obj_info.Checked = true;
			this.cb_obj_info.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.cb_obj_info, "cb_obj_info");
			this.cb_obj_info.Name = "cb_obj_info";
			this.cb_obj_info.UseVisualStyleBackColor = true;
			this.cb_obj_info.CheckedChanged += new System.EventHandler(this.Cb_obj_infoCheckedChanged);
			// 
			// gpu_run
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cb_obj_info);
			this.Controls.Add(this.btn_rx_clear);
			this.Controls.Add(this.gpq);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tbtimeuser);
			this.Controls.Add(this.fmProgressBar1);
			this.Controls.Add(this.btn_dfu);
			this.Controls.Add(this.btn_port);
			this.Controls.Add(this.lb_port);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btn_send);
			this.Controls.Add(this.txt_send);
			this.Controls.Add(this.txt_rx);
			this.Controls.Add(this.gpu_pic_run);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "gpu_run";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Gpu_runFormClosed);
			this.Load += new System.EventHandler(this.Gpu_runLoad);
			((System.ComponentModel.ISupportInitialize)(this.gpu_pic_run)).EndInit();
			this.gpq.ResumeLayout(false);
			this.gpq.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		private System.Windows.Forms.TextBox txt_rx;
		private System.Windows.Forms.TextBox txt_send;
		private System.Windows.Forms.Button btn_send;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label tbtimeuser;
		private System.Windows.Forms.ProgressBar fmProgressBar1;
		private System.Windows.Forms.Button btn_port;
		private System.Windows.Forms.Label lb_port;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btn_dfu;
		private System.IO.Ports.SerialPort sport;
		/// <summary>
		/// A Windows Forms timer, so Timer_countTick runs on the UI thread while SportDataReceived
		/// runs on the port's thread.
		/// </summary>
		private System.Windows.Forms.Timer timer_count;
		private System.Windows.Forms.TextBox tb_cmd_obj;
		private System.Windows.Forms.GroupBox gpq;
		private System.Windows.Forms.Button btn_cmd_sned;
		private System.Windows.Forms.Button btn_rx_clear;
		private System.Windows.Forms.ComboBox cb_cmd_ui;
		private System.Windows.Forms.PictureBox gpu_pic_run;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button btn_cmd_str;
		private System.Windows.Forms.ComboBox cb_cmd_obj;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox cb_obj_info;
	}
}
