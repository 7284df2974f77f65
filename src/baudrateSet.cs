/*
 * Runs a baud-rate handshake with a display module over a serial port, then passes the port
 * settings on to gpu_run. On load the form opens the port at the given rate and sends command 14
 * carrying the rate's position in str_baudrate. SportDataReceived checks each reply and moves
 * changeLCDbaud_up from 1 to 2 and back to 0, answering command 15 with a 0x0F frame whose byte is
 * 0 when the echoed index matches and 1 when it does not. A timer can resend the last frame stored
 * by sport_send, and the Next button closes the port before gpu_run opens it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.Ports;
using System.Text;

namespace stm32gpu
{
	public class baudrateSet : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar pb_baudDetect;
		
		private System.Windows.Forms.Label lb_info;
		private System.Windows.Forms.Button bt_next;
		private System.IO.Ports.SerialPort sport;
		private System.Windows.Forms.Timer timer_count;
		private System.Windows.Forms.TextBox txt_rx;
		
		private int file_data_size_now=0;
		private float time_user = 0;
		
		/// <summary>
		/// Copy of the last frame written by sport_send, kept so Timer_countTick can write it
		/// again; it holds at most 300 bytes.
		/// </summary>
		private byte[] send_fifo = new byte[300];
		private int send_fifo_len = 0;
		private int send_fifo_time = 0;
		private bool send_en = false;
		private string[] str_baudrate = new string[]{"2400","4800","9600","19200","38400","57600","115200"};
		private float[] delayTime = new float[]{2.0f,1.5f,1.5f,1.0f,1.0f,0.5f,0.5f};
		private string port_com = "";
		private string port_rate = "";
		private int max_port_rate = 921600;
		/// <summary>
		/// Handshake state: 0 is idle, 1 waits for the reply to command 14, 2 waits for command 15.
		/// </summary>
		private int changeLCDbaud_up = 0;
		
		/// <summary>
		/// Position of port_rate in str_baudrate, or str_baudrate.Length (7) when the rate is not
		/// listed.
		/// </summary>
		private byte index_str_baudrate;
		private byte index_str_baudrate_new;
		
		private bool setBaudrateSuccess = false;
		private string ui_fname_now ="";
		public string file_path = ""; 
		private int appWidth = 0;
		private int appHeight = 0;
		private bool isPortrait = false;
		
		
		private System.ComponentModel.IContainer components = null;
		
		public baudrateSet()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		void SportDataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
			ushort crc16_data=10;
			// The short sleep gives the rest of a frame time to arrive, so that one BytesToRead
			// covers the whole reply; this handler runs on a serial worker thread, which is why
			// every text box update goes through Invoke.
			System.Threading.Thread.Sleep(5);
			int re_len = sport.BytesToRead;
			if (re_len==0)return;
			byte[] data = new byte[re_len];
			sport.Read(data, 0, re_len);
			string str_str = System.Text.Encoding.Default.GetString(data);

			int pkg_len;
			// A frame under 8 bytes cannot hold the header, the command byte and the length byte
			// at index 6.
			if(re_len < 8)
			{
				txt_rx.Invoke(new EventHandler(delegate {
				              	txt_rx.AppendText("Data length " + re_len.ToString() +" shorter than 8, data="+str_str+"\r\n");	              		
				              }));
				return ;
			}
			// Frame layout is the 4-byte FELP header, two more bytes with the command at index 5,
			// the payload length at index 6, the payload, then two CRC bytes, so the total is
			// length + 9; a payload of 1 gives a 10-byte frame.
			if(data[6]!=(re_len - 9))   
			{
				txt_rx.Invoke(new EventHandler(delegate {
				              	txt_rx.AppendText("Wrong Data Length" +  data[6].ToString() + ", received" + re_len.ToString() +",data="+str_str+"\r\n");
				              		
				              }));
				return ;
			}
			if(data[0]!='F'||data[1]!='E'||data[2]!='L'||data[3]!='P')return;   // 不是FELP命令
			
			lplib p = new lplib();
			pkg_len = data[6];
			// The CRC is seeded with 10 and covers every byte except the trailing two.
			crc16_data = p.crc16_compute(data,(re_len-2),crc16_data);
			// The reply is dropped when either checksum byte mismatches. The low byte sits at
			// re_len-2 and the high byte at re_len-1.
			if(((crc16_data & 0xff) != data[re_len - 2]) || ((crc16_data>>8 & 0xff) != data[re_len - 1]))
			{
				txt_rx.Invoke(new EventHandler(delegate {
				              	txt_rx.AppendText("CRC Error\r\n");
				              		
				              }));
				return ;
			}
            if(changeLCDbaud_up == 1)  // 0x0E Baudrate Switch command success
            {  
               
               if(data[5] == 14)
               {
               	
               	  // data[6 + pkg_len] is the last payload byte, just before the CRC; in a 10-byte
               	  // frame it is index 7, and 0 there means the module accepted the switch.
               	  if(data[6 + pkg_len] == 0)
               	  {
               	  	// The port is reconfigured before the state moves to 2, so the module's
               	  	// command 15 is read at the new rate.
               	  	sport.BaudRate = Int32.Parse(port_rate);
               	  	changeLCDbaud_up = 2;
               	  }
               	  else
               	  {
               	  	// 当前波特率调整失败！
               	  	txt_rx.Invoke(new EventHandler(delegate {
				              	txt_rx.AppendText("LCD Module Responds - Command Return Error!!\r\n");
				              		
				              }));
				      setBaudrateSuccess = false; 
				      changeLCDbaud_up = 0;
               	  }
				  // end of 0x0E Baudrate Switch command success
               }
               
            }
            else if(changeLCDbaud_up == 2)  // 0x0F Baudrate request success
            {
               
               if(data[5] == 15)
               {             	 
               	 // FELP + 15 + 1 + state
               	  if(data[6 + pkg_len] == index_str_baudrate)
               	  {
               	  	byte[] data_baudrate_ready = new byte[1];
               	  	// next command: 0x0F
               	  	data_baudrate_ready[0] = 0x00;                   	  	               	  	
               	  	byte[] temp = p.lpuart_code_cmd(0x0F, data_baudrate_ready,1);
               	  	// all reset
                	changeLCDbaud_up = 0;
               	  	setBaudrateSuccess = true; 
               	  	sport.Write(temp, 0, temp.Length);
               	  }	
               	  else
               	  {
               	  	// 当前波特率调整失败！
               	  	txt_rx.Invoke(new EventHandler(delegate {
				              	txt_rx.AppendText("LCD Module Responds - Baudrate Set Error!!\r\n");
				              		
				              }));
               	  	byte[] data_baudrate_ready = new byte[1];
               	  	// next command: 0x0F
               	  	data_baudrate_ready[0] = 0x01;                   	  	               	  	
               	  	byte[] temp = p.lpuart_code_cmd(0x0F, data_baudrate_ready,1);
               	  	// all reset
                	changeLCDbaud_up = 0;
               	  	setBaudrateSuccess = false; 
               	  	sport.Write(temp, 0, temp.Length);
               	  }
				  // end of 0x0F Baudrate request success
               }
               
            }
			
		}
		private void sport_send(byte[] data,int offest,int len)
		{
			// len must not exceed 300 or the copy throws; resetting send_fifo_time restarts the
			// resend countdown.
			send_fifo_len = len;
			for(int i=0;i<len;i++)
			{
				send_fifo[i] = data[offest+i];
			}
			sport.Write(data, offest, len);	
			send_en = true;
			send_fifo_time = 0; 
		}
		

		private void Timer_countTick(object sender, System.EventArgs e)
		{
			time_user += 0.1f;	
			if(send_en)
			{
				send_fifo_time ++;
				// Once the counter passes 100 the stored frame is written again and counting
				// restarts, so while send_en holds a resend happens every 101 ticks.
				if(send_fifo_time>100)
				{
					sport.Write(send_fifo, 0, send_fifo_len);
					send_fifo_time = 0; 
					// A Forms timer ticks on the UI thread, so no Invoke is needed here.
					txt_rx.AppendText("resend data-now:"+file_data_size_now.ToString()+"\r\n");
				}
			}
		}
		void Txt_rxTextChanged(object sender, EventArgs e)
		{
			// Moving the caret to the end and scrolling keeps the newest log line in view.
			txt_rx.Select(txt_rx.TextLength, 0);
			txt_rx.ScrollToCaret();
		}
		
		/// <summary>
		/// Opens the port at the chosen rate and sends the baud command (14) with its index, as
		/// gpu_run does; SportDataReceived then runs the 14/15 handshake.
		/// </summary>
		void BaudrateSetLoad(object sender, EventArgs e)
		{
			try
			{
				// A missing port name or a rate string that int.Parse rejects lands in the catch,
				// which closes the form.
				sport.PortName = port_com;
				sport.BaudRate = int.Parse(port_rate);
				sport.Open();
			}
			catch (Exception)
			{
				MessageBox.Show("UART Open Error! Please make sure COM Port exists!!");
				Close();
				return;
			}
			// When the rate was not in the table this sends index 7.
			byte[] par = new byte[] { index_str_baudrate };
			byte[] cmd = new lplib().lpuart_code_cmd(14, par, par.Length);
			// The state is set before writing so that a reply arriving quickly is still matched as
			// the answer to command 14.
			changeLCDbaud_up = 1;
			sport.Write(cmd, 0, cmd.Length);
		}

		void Btn_file_runClick(object sender, EventArgs e)
		{
			// gpu_run opens the same port itself.
			if (sport.IsOpen) sport.Close();

			gpu_run newForm = new gpu_run(file_path,port_com,port_rate,appWidth,appHeight,isPortrait);
			// ShowDialog blocks until gpu_run closes, after which its resources are released.
			newForm.ShowDialog();
			newForm.Dispose();
		}
		public baudrateSet(string f_path, string com,string rate, int appLCDWidth, int appLCDHeight, bool Portrait)
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			file_path = f_path;
			port_com = com;
			port_rate = rate;
			index_str_baudrate = 0x00;
			// Linear search over the table; "9600" stops at 2, and an unlisted rate leaves the
			// index at 7.
			for(;index_str_baudrate< str_baudrate.Length;index_str_baudrate++)
			{
				if(str_baudrate[index_str_baudrate].Equals(port_rate))
				{
					break;
				}				
			}	
			index_str_baudrate_new = index_str_baudrate;
			appWidth = appLCDWidth;
			appHeight = appLCDHeight;
			isPortrait = Portrait;

		}
		#region Windows Forms Designer generated code
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns sport and timer_count, so disposing it also disposes the serial
				// port and the timer.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pb_baudDetect = new System.Windows.Forms.ProgressBar();
			this.lb_info = new System.Windows.Forms.Label();
			this.bt_next = new System.Windows.Forms.Button();
			this.sport = new System.IO.Ports.SerialPort(this.components);
			this.timer_count = new System.Windows.Forms.Timer(this.components);
			this.txt_rx = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// pb_baudDetect
			// 
			this.pb_baudDetect.Location = new System.Drawing.Point(12, 41);
			this.pb_baudDetect.Name = "pb_baudDetect";
			this.pb_baudDetect.Size = new System.Drawing.Size(435, 23);
			this.pb_baudDetect.TabIndex = 0;
			// 
			// lb_info
			// 
			this.lb_info.AutoSize = true;
			this.lb_info.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lb_info.Location = new System.Drawing.Point(12, 9);
			this.lb_info.Name = "lb_info";
			this.lb_info.Size = new System.Drawing.Size(224, 19);
			this.lb_info.TabIndex = 1;
			this.lb_info.Text = "Detecting Device Baudrate....";
			// 
			// bt_next
			// 
			this.bt_next.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.bt_next.Location = new System.Drawing.Point(355, 260);
			this.bt_next.Name = "bt_next";
			this.bt_next.Size = new System.Drawing.Size(92, 31);
			this.bt_next.TabIndex = 2;
			this.bt_next.Text = "Next >>";
			this.bt_next.UseVisualStyleBackColor = true;
			this.bt_next.Click += new System.EventHandler(this.Btn_file_runClick);
			// 
			// sport
			// 
			this.sport.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.SportDataReceived);
			// 
			// txt_rx
			// 
			this.txt_rx.Location = new System.Drawing.Point(12, 89);
			this.txt_rx.Multiline = true;
			this.txt_rx.Name = "txt_rx";
			this.txt_rx.ReadOnly = true;
			this.txt_rx.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txt_rx.Size = new System.Drawing.Size(435, 165);
			this.txt_rx.TabIndex = 3;
			this.txt_rx.TextChanged += new System.EventHandler(this.Txt_rxTextChanged);
			// 
			// baudrateSet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(459, 303);
			this.Controls.Add(this.txt_rx);
			this.Controls.Add(this.bt_next);
			this.Controls.Add(this.lb_info);
			this.Controls.Add(this.pb_baudDetect);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "baudrateSet";
			this.Text = "Configuring Baudrate";
			this.Load += new System.EventHandler(this.BaudrateSetLoad);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
