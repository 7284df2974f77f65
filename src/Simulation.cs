/*
 * Shows a project's LCD screen in a scaled picture box and simulates touches on it. A click is
 * hit-tested through akey, a button or slide bar is redrawn, and the object's press or release
 * event code goes to cParser.CheckCode. Simulation_Load fills the port and baud lists, reads
 * picture and font records from the project file, initialises akey from the same file and collects
 * UI and object names, but only when a path came through the six-argument constructor. Resizing
 * lays out the panels and recomputes the zoom given to akey. Button_pressed_Obj carries the
 * pressed object from mouse down to mouse up.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;

namespace stm32gpu
{
    public class Simulation : System.Windows.Forms.Form
    {
        /// <summary>
        /// Row count of gui_name and gui_obj; UIObjQtyLmt below is the column count of gui_obj.
        /// </summary>
        private const byte UIQtyLmt = 10;
        private const byte UIObjQtyLmt = 32;
        //Button_pressed
        Dictionary<string, string> Button_pressed_Obj;
        /// <summary>
        /// Nine alignment codes; the index divided by 3 picks the second letter (L, C, R) and the
        /// index modulo 3 picks the first (U, C, D), so "CC" is 4.
        /// </summary>
        public string[] str_attr_align = new string[9] {"UL","CL","DL",
                                                               "UC","CC","DC",
                                                               "UR","CR","DR"};
        /// <summary>
        /// Linear, case-sensitive search for an alignment code. "DR" returns 8, and an unknown code
        /// returns 10, which lies outside the valid range 0 to 8.
        /// </summary>
        private int find_str_align(String name)
        {
            for (int i = 0; i < str_attr_align.Length; i++)
            {
                if (str_attr_align[i].Equals(name))
                {
                    return i;
                }
            }
            return 10;
        }

       #region variable declared
        /// <summary>
        /// Set from the LCD type record in arr_key_test.
        /// </summary>
        int lcs_size = 0;
        /// <summary>
        /// Names of UI-type objects in the order akey lists them; cleared on load and refilled by
        /// Btn_load.
        /// </summary>
        private string[] gui_name = new string[UIQtyLmt];
        /// <summary>
        /// Row i holds the object names of the UI named in gui_name[i].
        /// </summary>
        private string[,] gui_obj = new string[UIQtyLmt, UIObjQtyLmt];
        /// <summary>
        /// Name of the UI being drawn; set to "main" on load and replaced by akey.get_fa() after
        /// event code runs.
        /// </summary>
        public string ui_fname_now = "";
        public string file_path = "";
        private string port_com = "";
        private string port_rate = "";
        arr_key akey = new arr_key();
        /// <summary>
        /// Paths of project pictures that exist on disk, handed to the parser with each event run.
        /// </summary>
        ArrayList pic_path = new ArrayList();
        /// <summary>
        /// One four-field entry per font record whose font file exists.
        /// </summary>
        ArrayList font_arr = new ArrayList();

        Parser cParser = new Parser();

        private Button btn_port;
        private GroupBox gb_uart;
        private TextBox tb_txrx;
        private GroupBox gb_event;
        private Label label2;
        private System.IO.Ports.SerialPort sport;
        private Button log_out_clear;
        private TextBox tb_event_press;
        private TextBox tb_event_release;
        private Label label3;
        private TextBox log_output;
        private GroupBox gb_log;
        private ComboBox cb_sim_com;
        private ComboBox cb_sim_rate;

        /// <summary>
        /// LCD size from the constructor; it drives the display ratio and is passed to the parser.
        /// With the parameterless constructor it stays 0, so the picture box is sized 0 by 0.
        /// </summary>
        private int appWidth = 0;
        private int appHeight = 0;
        bool isPortrait = false;
        
        #endregion
 
        public Simulation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores the settings; the project is read later, in Simulation_Load. An empty f_path
        /// makes Load stop before loading.
        /// </summary>
        public Simulation(string f_path, string com, string rate, int appLCDWidth, int appLCDHeight, bool Portrait)
        {
            InitializeComponent();
            file_path = f_path;
            port_com = com;
            port_rate = rate;
            appWidth = appLCDWidth;
            appHeight = appLCDHeight;
            isPortrait = Portrait;
        }

        /******
         * show_all_obj_ones
         **/
        public void show_all_obj_ones(string uiname)
        {
            akey.set_fa(uiname);
            sim_pic_run.Image = akey.clear_draw();
        }

        //test read lcs file and run all obj.
        public void arr_key_test(string fname)
        {
            string readnow = "";
            string[] font_data;
            if(System.IO.File.Exists(fname) == false)
            {
                MessageBox.Show("File does not exist!");     //file path error, return
            }
            else
            {  
                StreamReader strreader = new StreamReader(fname);
                font_arr.Clear();
                while((readnow = strreader.ReadLine()) != null)
                {
                    switch(readnow)
                    {
                            case arr_key.recordType_LCDType://LCS_Size
                                string lcd_size = strreader.ReadLine();
                                // int.Parse throws on a non-numeric size line.
                                lcs_size = int.Parse(lcd_size);
                                break;
                            case arr_key.recordType_FontLib://Str_Font
                                string str_font = strreader.ReadLine();
                                // The value must hold at least four fields separated by ';', or
                                // indexing throws.
                                font_data = str_font.Split(';');
                                if(System.IO.File.Exists(font_data[0]) == false)
                                {
                                    log_output.Text = log_output.Text + "Can not find this font: " + font_data[0]+"\r\n";
                                    // continue applies to the while loop, so a missing font or
                                    // picture is logged and skipped.
                                    continue;
                                }  
                                font_arr.Add(new string[4]{font_data[0],font_data[1],font_data[2],font_data[3]});
                                break;
                            case arr_key.recordType_Picture://Pic_path
                                 string pic_now = strreader.ReadLine();
                                if(System.IO.File.Exists(pic_now) == false)
                                {
                                    log_output.Text = log_output.Text + "Can not find this file: " + pic_now +"\r\n";
                                    continue;
                                }
                                pic_path.Add(pic_now);
                                break;
                        default:
                                break;
                    }
                }
                strreader.Close();
            }
        }

        private void Simulation_Load(object sender, System.EventArgs e)
        {
            int def = 0;
            cb_sim_com.Items.Clear();
            cb_sim_rate.Items.Clear();
            try
            {
                // def counts the ports listed before the match, so the matching port is added at
                // index def. With COM1, COM3 and COM5 and port_com "COM3", def is 1 and COM3 is
                // selected.
                foreach (string com in SerialPort.GetPortNames())
                {
                    if (com.Equals(port_com))
                    {
                        cb_sim_com.Items.Add(com);
                        cb_sim_com.SelectedIndex = def;
                    }
                    else
                    {
                        def++;
                        cb_sim_com.Items.Add(com);
                    }
                }
                if (cb_sim_com.Text.Equals(""))
                {
                    // No match selects the first port; with no ports, setting index 0 throws and
                    // the catch shows the message.
                    cb_sim_com.SelectedIndex = 0;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("No COM Port!");
            }
            cb_sim_rate.Items.Add("2400");
            cb_sim_rate.Items.Add("4800");
            cb_sim_rate.Items.Add("9600");
            cb_sim_rate.Items.Add("19200");
            cb_sim_rate.Items.Add("38400");
            cb_sim_rate.Items.Add("57600");
            cb_sim_rate.Items.Add("115200");
            // FindString matches a prefix and returns -1 when nothing matches, which leaves no
            // rate selected; "115200" gives index 6.
            cb_sim_rate.SelectedIndex = cb_sim_rate.FindString(port_rate);

            this.sim_pic_run.BackColor = System.Drawing.Color.Transparent;
            // Reparenting makes sim_pic_run's Left and Top relative to the grey background, which
            // the centring in Get_Display_Ratio relies on, and lets the transparent colour show
            // that background.
            this.sim_pic_run.Parent = this.sim_pic_run_back;
            // Lays out the controls and sets the zoom before any project is drawn.
            SimulationFormSizeChanged(sender, e);
    
            if(file_path.Equals(""))
            {
                // Without a project the image stays null, so mouse presses are ignored.
                return;
            }
            //when load file show the img
            ui_fname_now = "main";
            // pic_path is cleared here because arr_key_test only adds to it.
            pic_path.Clear();
            arr_key_test(file_path);
            akey.arr_key_init(file_path);
            for(int i = 0;i < UIQtyLmt; i++)//ui_phl_qty
            {
                gui_name[i] = "";
                for(int j = 0;j < UIObjQtyLmt; j++)//ui_phl1_qty
                {
                    gui_obj[i,j] = "";
                }
            }
            Btn_load();
        }

        /// <summary>
        /// Stacks the bottom panels upward from the form's bottom edge, fits the image area above
        /// them and the event panel to its right, then passes the new display ratio to akey.
        /// </summary>
        private void SimulationFormSizeChanged(object sender, System.EventArgs e)
        {
            int width = this.Size.Width;
            int height = this.Size.Height;

            gb_uart.Top = height- gb_uart.Height  - 50;
            gb_uart_cfg.Top = gb_uart.Top - gb_uart_cfg.Height - 10;
            sim_pic_run_back.Height = gb_uart_cfg.Top - 20;

            gb_event.Left = width - gb_event.Width - 20;
            gb_event.Height = sim_pic_run_back.Height;
            // The press and release boxes each take half the group height less 40. For a height of
            // 414, each is 167 high and the release box starts at 414 - 167 - 5 = 242.
            tb_event_release.Height = gb_event.Height / 2  - 40;
            tb_event_release.Top = gb_event.Height  - tb_event_release.Height - 5;
            label3.Top = tb_event_release.Top - label3.Height;
            tb_event_press.Height = tb_event_release.Height;
            tb_event_press.Top = label2.Bottom;

            
            sim_pic_run_back.Width = gb_event.Left - 20;
            gb_uart_cfg.Width = sim_pic_run_back.Width;
            btn_port.Left = gb_uart_cfg.Width - btn_port.Width - 10;
            
            
            gb_uart.Width = sim_pic_run_back.Width;
            tb_txrx.Width = gb_uart.Width - 10;

            gb_log.Top = gb_uart.Top;
            gb_log.Left = gb_event.Left;
            log_out_clear.Left = gb_log.Right - log_out_clear.Width;
            // Keeps the Clear Log button just above the log group.
            log_out_clear.Top = gb_log.Top - log_out_clear.Height;	

            akey.set_lcs_zoom(Get_Display_Ratio(appWidth, appHeight, sim_pic_run_back.Width, sim_pic_run_back.Height));
        }

        /// <summary>
        /// Returns LCD pixels per screen pixel and places sim_pic_run centred in the background. An
        /// LCD that fits is shown 1:1 with ratio 1; otherwise the larger axis ratio times 1.1
        /// shrinks it. For an 800x480 LCD in a 604x407 area, the ratio is 1.3245 * 1.1 = 1.457, the
        /// box is 549x329, and it sits at (27, 39).
        /// </summary>
        private float Get_Display_Ratio(int lcdSizeWidth, int lcdSizeHeight, int windowWidth, int windowHeight)
        {
            float ratio;
            if(  (windowHeight < lcdSizeHeight) || (windowWidth < lcdSizeWidth) )
            {
                float r1 = (float)lcdSizeWidth / (float)windowWidth;
                float r2 = (float)lcdSizeHeight / (float)windowHeight;
                ratio = Math.Max(r1, r2);

                ratio*=1.1f;
                int sim_width= (int)(lcdSizeWidth / ratio);
                int sim_height =(int)( lcdSizeHeight / ratio);

                sim_pic_run.Width = sim_width;
                sim_pic_run.Height = sim_height;
                sim_pic_run.Left = ( sim_pic_run_back.Width - sim_width) / 2;
                sim_pic_run.Top = (sim_pic_run_back.Height - sim_height) / 2;
            }
            else
            {
                sim_pic_run.Width = lcdSizeWidth;
                sim_pic_run.Height = lcdSizeHeight;
                sim_pic_run.Left = (sim_pic_run_back.Width - lcdSizeWidth) / 2;
                sim_pic_run.Top = (sim_pic_run_back.Height - lcdSizeHeight) / 2;
                ratio = 1f;
            }
            return ratio;            
        }

        private void Simulation_Closed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            if(sport.IsOpen)
            {
                sport.Close();
            }
            // The selected rate index goes into the upper four bits of BRate_Set, so 115200 (index
            // 6) gives 0x60. No selection casts -1 to 255, which stores 0xF0.
            byte rate = (byte)cb_sim_rate.SelectedIndex;
            akey.BRate_Set = (byte)(rate << 4);
        }

        /// <summary>
        /// Appends one line to the log box.
        /// </summary>
        private void log_out_show(string data)
        {
            log_output.Text = log_output.Text + data+"\r\n";
        }
        
        private void log_out_clear_Click(object sender, System.EventArgs e)
        {
            log_output.Text = "";
        }

        /// <summary>
        /// Redraws the current UI, collects the names of UI-type objects in akey order, then fills
        /// row i of gui_obj with the object names of gui_name[i]. Cells past each row's object
        /// count keep the values set earlier.
        /// </summary>
        private void Btn_load()
        {
            show_all_obj_ones(ui_fname_now);
            int maxui_now = 0;
            int i;
            int j;
            for(i=0; i< UIQtyLmt; i++)
            {
                gui_name[i] = "";
            }
            maxui_now = 0;
            int obj_num = akey.get_num();
            for (i = 0; i < obj_num; i++)
            {
                Dictionary<string, string> my_obj = akey.get_obj_num(i);
                switch (my_obj["obj"])
                {
                    case arr_key.recordobjType_UI:
                        gui_name[maxui_now] = my_obj["name"];
                        maxui_now++;
                        break;
                    default:
                        break;
                }
            }
            
            for(i = 0;i < maxui_now; i++)//ui_phl_qty  maxui_now
            {
                Dictionary<string, string>[] my_obj_arr;
                my_obj_arr = akey.get_ui_all_obj(gui_name[i]);
                int array_num = my_obj_arr.Length;

                for(j = 0;j < array_num; j++)//ui_phl1_qty
                {
                    gui_obj[i,j] = my_obj_arr[j]["name"];
                }
            }
        }

        private void Sim_picMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        { 
            // Without a project nothing is shown, so there is nothing to press.
            if (sim_pic_run.Image == null)
                return;
            // Copy of the image as shown before the press, used as the base for the pressed-button
            // or slider drawing.
            Bitmap my_bitmap = new Bitmap(sim_pic_run.Image);
            string name_pressed = "";
            int index = -1;
            // Coordinates are in sim_pic_run's own pixels; an empty result means no object was
            // hit.
            name_pressed = akey.check_click_obj(ui_fname_now, e.X, e.Y);  //check key_press event

            // Clicks that hit no object return here, and clear the earlier press so that the
            // release runs nothing.
            Button_pressed_Obj = null;
            if (name_pressed.Equals(""))
                return;
            log_output.Text = log_output.Text + ui_fname_now + ",name:" + name_pressed + "."
                                                    + e.X.ToString() + "," + e.Y.ToString() + "\r\n";
            Button_pressed_Obj = akey.get_obj(ui_fname_now, name_pressed);
            index = akey.get_obj_index(ui_fname_now, name_pressed);
            if (Button_pressed_Obj != null)
            {
                if (Button_pressed_Obj["obj"].Equals(arr_key.recordobjType_Button))
                {
                     sim_pic_run.Image = new Bitmap(akey.get_obj_pressed_bmp(my_bitmap, index));
                }
                else if(Button_pressed_Obj["obj"].Equals(arr_key.recordobjType_SlideBar))
                {
                    // Converts the click from screen pixels to LCD pixels using akey's zoom.
                    int x_real = (int)(e.X * akey.lcs_zoom) ;
                    int y_real = (int)(e.Y * akey.lcs_zoom) ;
                    int att_slider_pos = 0; 
                    if(Button_pressed_Obj["str_font"].Equals("0"))//判断是横向条
                    {
                        // Scales the click offset, measured from the knob centre, onto the range
                        // align..bar_max. Example: x=20, slide_width=10, w=110, click at 75 gives
                        // 50; with align 0 and bar_max 100 that is 50*100/100 + 0 = 50. Integer
                        // division truncates, and w equal to slide_width divides by zero.
                        att_slider_pos = x_real-int.Parse(Button_pressed_Obj["x"])- int.Parse(Button_pressed_Obj["slide_width"])/2;
                        att_slider_pos = att_slider_pos*(int.Parse(Button_pressed_Obj["bar_max"])-int.Parse(Button_pressed_Obj["align"])) 
                                                                / (int.Parse(Button_pressed_Obj["w"])-int.Parse(Button_pressed_Obj["slide_width"]))
                                                                + int.Parse(Button_pressed_Obj["align"]);
                    }
                    else if(Button_pressed_Obj["str_font"].Equals("1"))
                    {
                        // Same mapping as the horizontal case but on y and h, with no align
                        // offset, then reversed from bar_max. With y=20, slide_width=10, h=110 and
                        // bar_max 100, a click at 25 gives 100 and a click at 125 gives 0.
                        att_slider_pos = y_real-int.Parse(Button_pressed_Obj["y"])- int.Parse(Button_pressed_Obj["slide_width"])/2;
                        att_slider_pos = att_slider_pos*(int.Parse(Button_pressed_Obj["bar_max"])-int.Parse(Button_pressed_Obj["align"])) 
                                                                / (int.Parse(Button_pressed_Obj["h"])-int.Parse(Button_pressed_Obj["slide_width"]));
                                att_slider_pos = int.Parse(Button_pressed_Obj["bar_max"])-att_slider_pos;
                    }
                    // Clamps to align..bar_max. Any other str_font leaves 0, which this raises to
                    // align when align is above 0.
                    if(att_slider_pos < int.Parse(Button_pressed_Obj["align"])) 
                        att_slider_pos = int.Parse(Button_pressed_Obj["align"]);
                    else if(att_slider_pos > int.Parse(Button_pressed_Obj["bar_max"])) 
                        att_slider_pos = int.Parse(Button_pressed_Obj["bar_max"]);
                    // Stores the new position as the object's "str" value before the slider image
                    // is drawn from it.
                    akey.set_obj(name_pressed, "str", att_slider_pos.ToString());
                   
                    sim_pic_run.Image = new Bitmap(akey.get_slide_bmp(my_bitmap, index));
                }
                //hand simulation
                tb_event_press.Clear();
                // Press code, if any, is shown and then run by the parser.
                string event_press_str = Button_pressed_Obj["downe"];
                if (!event_press_str.Equals(""))
                {
                    tb_event_press.Text = tb_event_press.Text + event_press_str + "\r\n";
                    // The port is closed before the parser runs, and reopened afterwards only if
                    // the button still shows "Disconnect".
                    if (sport.IsOpen)
                        sport.Close();
                    cParser.CheckCode(akey, pic_path, tb_event_press.Text, cb_sim_com.Text, cb_sim_rate.Text, appWidth, appHeight, true);
                    if (btn_port.Text == "Disconnect")
                    {
                        try
                        {
                            sport.Open();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Open Error!");
                        }

                        if (sport.IsOpen)
                        {
                            btn_port.Text = "Disconnect";
                        }
                    }
  
                    // Later clicks are hit-tested against whichever UI akey reports after the code
                    // ran.
                    ui_fname_now = akey.get_fa();
                }
            }
        }
        /// <summary>
        /// Acts only when the last press hit an object. It first redraws without the pressed look,
        /// runs the object's release code, then redraws again so the image reflects akey after that
        /// code.
        /// </summary>
        private void Sim_picMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Button_pressed_Obj != null)
            {
                sim_pic_run.Image = akey.clear_draw();
                tb_event_release.Clear();
                string event_press_str = Button_pressed_Obj["upe"];
                if (!event_press_str.Equals(""))
                {
                    tb_event_release.Text = tb_event_release.Text + event_press_str + "\r\n";
                    if (sport.IsOpen)
                        sport.Close();
                    cParser.CheckCode(akey, pic_path, tb_event_release.Text, cb_sim_com.Text, cb_sim_rate.Text, appWidth, appHeight, true);
                    if (btn_port.Text == "Disconnect")
                    {
                        try
                        {
                            sport.Open();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Open Error!");
                        }

                        if (sport.IsOpen)
                        {
                            btn_port.Text = "Disconnect";
                        }
                    }
                    sim_pic_run.Image = akey.clear_draw();
                    ui_fname_now = akey.get_fa();
                }
            }
        }

        /// <summary>
        /// Toggles the port. Opening takes the port name and baud rate from the combo boxes; a bad
        /// rate or open failure is caught, and the button stays "Connect" unless the port opened.
        /// </summary>
        private void Btn_portClick(object sender, System.EventArgs e)
        {
            if (sport.IsOpen)
            {
                sport.Close();
                btn_port.Text = "Connect";
            }
            else
            {
                btn_port.Text = "Connect";
                try
                {
                    sport.PortName = cb_sim_com.Text;
                    sport.BaudRate = int.Parse(cb_sim_rate.Text);
                    sport.Open();
                }
                catch (Exception)
                {
                    MessageBox.Show("Open Error!");
                }

                if (sport.IsOpen)
                {
                    btn_port.Text = "Disconnect";
                }
            }
        }

    #region Designer generated code
        /// <summary>
        /// sport was created with components as its container, so disposing the container also
        /// disposes the serial port.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox gb_uart_cfg;
        /// <summary>
        /// Grey background area that sim_pic_run is centred inside.
        /// </summary>
        private PictureBox sim_pic_run_back;
        /// <summary>
        /// Shows the simulated LCD image and receives the mouse events.
        /// </summary>
        private PictureBox sim_pic_run;

        
        /// <summary>
        /// Builds and positions the controls and wires their events. SizeChanged is attached after
        /// ClientSize is set, so setting the size here does not call the layout handler.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btn_port = new System.Windows.Forms.Button();
			this.gb_uart = new System.Windows.Forms.GroupBox();
			this.tb_txrx = new System.Windows.Forms.TextBox();
			this.gb_event = new System.Windows.Forms.GroupBox();
			this.tb_event_press = new System.Windows.Forms.TextBox();
			this.tb_event_release = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.sport = new System.IO.Ports.SerialPort(this.components);
			this.log_out_clear = new System.Windows.Forms.Button();
			this.log_output = new System.Windows.Forms.TextBox();
			this.gb_log = new System.Windows.Forms.GroupBox();
			this.cb_sim_com = new System.Windows.Forms.ComboBox();
			this.cb_sim_rate = new System.Windows.Forms.ComboBox();
			this.sim_pic_run_back = new System.Windows.Forms.PictureBox();
			this.sim_pic_run = new System.Windows.Forms.PictureBox();
			this.gb_uart_cfg = new System.Windows.Forms.GroupBox();
			this.gb_uart.SuspendLayout();
			this.gb_event.SuspendLayout();
			this.gb_log.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sim_pic_run_back)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sim_pic_run)).BeginInit();
			this.gb_uart_cfg.SuspendLayout();
			this.SuspendLayout();
			// 
            // btn_port
			// 
			this.btn_port.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn_port.Location = new System.Drawing.Point(488, 15);
			this.btn_port.Name = "btn_port";
			this.btn_port.Size = new System.Drawing.Size(110, 28);
            this.btn_port.TabIndex = 3;
            this.btn_port.Text = "Connect";
			this.btn_port.UseVisualStyleBackColor = true;
			this.btn_port.Click += new System.EventHandler(this.Btn_portClick);
            // 
            // gb_uart
			// 
			this.gb_uart.Controls.Add(this.tb_txrx);
			this.gb_uart.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gb_uart.Location = new System.Drawing.Point(12, 481);
			this.gb_uart.Name = "gb_uart";
			this.gb_uart.Size = new System.Drawing.Size(604, 175);
			this.gb_uart.TabIndex = 4;
			this.gb_uart.TabStop = false;
            this.gb_uart.Text = "UART Communication:";
            // 
            // tb_txrx
			// 
			this.tb_txrx.Location = new System.Drawing.Point(6, 24);
			this.tb_txrx.Multiline = true;
			this.tb_txrx.Name = "tb_txrx";
			this.tb_txrx.ReadOnly = true;
			this.tb_txrx.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tb_txrx.Size = new System.Drawing.Size(592, 144);
			this.tb_txrx.TabIndex = 0;
            // 
            // gb_event
			// 
			this.gb_event.Controls.Add(this.tb_event_press);
			this.gb_event.Controls.Add(this.tb_event_release);
			this.gb_event.Controls.Add(this.label3);
			this.gb_event.Controls.Add(this.label2);
			this.gb_event.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gb_event.Location = new System.Drawing.Point(632, 13);
			this.gb_event.Name = "gb_event";
			this.gb_event.Size = new System.Drawing.Size(273, 414);
			this.gb_event.TabIndex = 5;
			this.gb_event.TabStop = false;
			this.gb_event.Text = "Event Code Executed";
            // 
            // tb_event_press
			// 
			this.tb_event_press.Location = new System.Drawing.Point(6, 41);
			this.tb_event_press.Multiline = true;
			this.tb_event_press.Name = "tb_event_press";
			this.tb_event_press.ReadOnly = true;
			this.tb_event_press.Size = new System.Drawing.Size(260, 166);
			this.tb_event_press.TabIndex = 5;
            // 
            // tb_event_release
			// 
			this.tb_event_release.Location = new System.Drawing.Point(6, 240);
			this.tb_event_release.Multiline = true;
			this.tb_event_release.Name = "tb_event_release";
			this.tb_event_release.ReadOnly = true;
			this.tb_event_release.Size = new System.Drawing.Size(260, 166);
			this.tb_event_release.TabIndex = 4;
            // 
            // label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 220);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 17);
			this.label3.TabIndex = 3;
            this.label3.Text = "Event-Release";
            // 
            // label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 21);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(89, 17);
			this.label2.TabIndex = 1;
            this.label2.Text = "Event-Press";
            // 
            // log_out_clear
			// 
			this.log_out_clear.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.log_out_clear.Location = new System.Drawing.Point(795, 461);
			this.log_out_clear.Name = "log_out_clear";
			this.log_out_clear.Size = new System.Drawing.Size(104, 29);
			this.log_out_clear.TabIndex = 7;
			this.log_out_clear.Text = "Clear Log";
			this.log_out_clear.UseVisualStyleBackColor = true;
			this.log_out_clear.Click += new System.EventHandler(this.log_out_clear_Click);
            // 
            // log_output
			// 
			this.log_output.Location = new System.Drawing.Point(6, 24);
			this.log_output.Multiline = true;
			this.log_output.Name = "log_output";
			this.log_output.ReadOnly = true;
			this.log_output.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.log_output.Size = new System.Drawing.Size(260, 144);
			this.log_output.TabIndex = 0;
            // 
            // gb_log
			// 
			this.gb_log.Controls.Add(this.log_output);
			this.gb_log.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gb_log.Location = new System.Drawing.Point(632, 481);
			this.gb_log.Name = "gb_log";
			this.gb_log.Size = new System.Drawing.Size(273, 175);
			this.gb_log.TabIndex = 6;
			this.gb_log.TabStop = false;
            this.gb_log.Text = "Log Output";
            // 
            // cb_sim_com
			// 
			this.cb_sim_com.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_sim_com.FormattingEnabled = true;
			this.cb_sim_com.Location = new System.Drawing.Point(6, 18);
			this.cb_sim_com.Name = "cb_sim_com";
			this.cb_sim_com.Size = new System.Drawing.Size(86, 25);
			this.cb_sim_com.TabIndex = 8;
            // 
            // cb_sim_rate
			// 
			this.cb_sim_rate.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_sim_rate.FormattingEnabled = true;
			this.cb_sim_rate.Location = new System.Drawing.Point(114, 18);
			this.cb_sim_rate.Name = "cb_sim_rate";
			this.cb_sim_rate.Size = new System.Drawing.Size(85, 25);
			this.cb_sim_rate.TabIndex = 9;
            // 
            // sim_pic_run_back
			// 
			this.sim_pic_run_back.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.sim_pic_run_back.Location = new System.Drawing.Point(12, 13);
			this.sim_pic_run_back.Name = "sim_pic_run_back";
			this.sim_pic_run_back.Size = new System.Drawing.Size(604, 407);
			this.sim_pic_run_back.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.sim_pic_run_back.TabIndex = 10;
			this.sim_pic_run_back.TabStop = false;
            // 
            // sim_pic_run
			// 
			this.sim_pic_run.BackColor = System.Drawing.SystemColors.Window;
            this.sim_pic_run.Location = new System.Drawing.Point(12, 12);
			this.sim_pic_run.Name = "sim_pic_run";
			this.sim_pic_run.Size = new System.Drawing.Size(604, 407);
			this.sim_pic_run.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.sim_pic_run.TabIndex = 11;
			this.sim_pic_run.TabStop = false;
			this.sim_pic_run.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Sim_picMouseDown);
			this.sim_pic_run.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Sim_picMouseUp);
			// 
			// gb_uart_cfg
			// 
			this.gb_uart_cfg.Controls.Add(this.cb_sim_com);
			this.gb_uart_cfg.Controls.Add(this.cb_sim_rate);
			this.gb_uart_cfg.Controls.Add(this.btn_port);
			this.gb_uart_cfg.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gb_uart_cfg.Location = new System.Drawing.Point(12, 426);
			this.gb_uart_cfg.Name = "gb_uart_cfg";
			this.gb_uart_cfg.Size = new System.Drawing.Size(598, 49);
			this.gb_uart_cfg.TabIndex = 12;
			this.gb_uart_cfg.TabStop = false;
			this.gb_uart_cfg.Text = "UART Config";
			// 
			// Simulation
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(917, 660);
			this.Controls.Add(this.gb_uart_cfg);
			this.Controls.Add(this.sim_pic_run);
			this.Controls.Add(this.sim_pic_run_back);
			this.Controls.Add(this.log_out_clear);
			this.Controls.Add(this.gb_log);
			this.Controls.Add(this.gb_event);
			this.Controls.Add(this.gb_uart);
			this.Name = "Simulation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Simulation";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Simulation_Closed);
			this.Load += new System.EventHandler(this.Simulation_Load);
			this.SizeChanged += new System.EventHandler(this.SimulationFormSizeChanged);
			this.gb_uart.ResumeLayout(false);
			this.gb_uart.PerformLayout();
			this.gb_event.ResumeLayout(false);
			this.gb_event.PerformLayout();
			this.gb_log.ResumeLayout(false);
			this.gb_log.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.sim_pic_run_back)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sim_pic_run)).EndInit();
			this.gb_uart_cfg.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
        #endregion
    }
}
