/*
 * Drives a firmware update of an LCD module over a serial port from a Windows Forms dialog. On
 * load it sends a set-baud-rate command (14), and while no reply comes it cycles the port through
 * the rates in gpu_run.str_baudrate until the module answers. A second exchange (command 15)
 * confirms the rate and enables Start. Start reads the chosen file and timer1 keeps sending its
 * size (command 30) until the module replies; SportDataReceived then streams the file in 240-byte
 * command 31 packets, each sent only after the previous reply, and finishes with command 32.
 * changeLCDbaud_up and dfu_up hold the handshake and transfer phases shared by the receive handler
 * and both timers, and timer1 also clocks the transfer and resends an unanswered packet.
 */
namespace stm32gpu;

using System;
using System.ComponentModel;
using System.Windows.Forms;

public class appDfu: Form
{
	/// <summary>
	/// Position in gpu_run.str_baudrate of the rate the module is asked to switch to; the
	/// two-argument constructor sets it to the entry equal to "115200".
	/// </summary>
	private byte index_str_baudrate;

	/// <summary>
	/// Position of the rate the port is currently trying while searching for the module's present
	/// rate; it wraps to 0 past the end of the table.
	/// </summary>
	private byte index_str_baudrate_new;

	private bool baudCheck_en;

	private Label label1;

	private Button btn_dfu;

	private System.IO.Ports.SerialPort sport;

	private TextBox txt_path;

	private Button btn_sel_file;

	private Timer timer1;

	private byte[] lcdBaudrateCmd_fifo;

	private int lcdBaudrateCmd_fifo_len;

	/// <summary>
	/// Handshake phase: 1 while waiting for the command 14 reply, 2 while waiting for the module's
	/// command 15 check, 0 otherwise.
	/// </summary>
	private int changeLCDbaud_up;

	private int baudCheck_time;

	private bool setBaudrateSuccess;

	private int firmwareUpdate_Default_Baudrate;

	/// <summary>
	/// Copy of the last frame written through sport_send, kept so countTick can write it again.
	/// </summary>
	private byte[] send_fifo;

	private int send_fifo_len;

	/// <summary>
	/// Timer1 ticks since the last frame went out; countTick resends once it passes 99.
	/// </summary>
	private int send_fifo_time;

	private bool send_en;

	private int file_pack_size;

	/// <summary>
	/// Payload length of the packet most recently sent, used to step file_data_size_now back when
	/// the module rejects that packet.
	/// </summary>
	private int file_data_brek;

	private bool FLASH_WRITE;

	private bool file_up;

	/// <summary>
	/// False while Timer1Tick keeps resending the start command, true once the module has replied
	/// and timer1 only keeps time.
	/// </summary>
	private bool dfu_cmd;

	private bool isupdata;

	private byte[] file_data;

	private int file_data_size;

	/// <summary>
	/// Count of file bytes sent so far; the transfer ends when it equals file_data_size.
	/// </summary>
	private int file_data_size_now;

	private float time_user;

	private int rx_wait;

	private int rx_gap_num;

	private int rx_num;

	/// <summary>
	/// Transfer phase: 1 after Start while waiting for the command 30 reply, 2 while streaming
	/// packets, 0 before Start.
	/// </summary>
	private int dfu_up;

	private TextBox fmtbshow;

	private ProgressBar fmProgressBar1;

	private Label tbtimeuser;

	private Label label2;

	private string port_com;

	private string port_rate;

	private Label label3;

	private Label lb_port;

	private Button btn_port;

	private Label label4;

	private Timer timer2;

	private System.ComponentModel.IContainer components = null;

	public appDfu()
	{
		lcdBaudrateCmd_fifo = new byte[30];
		lcdBaudrateCmd_fifo_len = 0;
		changeLCDbaud_up = 0;
		baudCheck_time = 0;
		setBaudrateSuccess = false;
		firmwareUpdate_Default_Baudrate = 115200;
		send_fifo = new byte[300];
		send_fifo_len = 0;
		send_fifo_time = 0;
		send_en = false;
		file_pack_size = 240;
		file_data_brek = 0;
		FLASH_WRITE = false;
		file_up = false;
		dfu_cmd = false;
		isupdata = false;
		file_data = new byte[1048576];
		file_data_size = 0;
		file_data_size_now = 0;
		time_user = 0;
		rx_wait = 60;
		rx_gap_num = 240;
		rx_num = 0;
		dfu_up = 0;
		port_com = "";
		port_rate = "";
		InitializeComponent();
	}

	public appDfu(string com, string rate)
	{
		MessageBox.Show("Caution!! You Are Going To Update Firmware. This will damage entire LCD Module if you put wrong file into it!! If you are going to update the project file, close 'Update Firmware' window next and select 'Load' in main window!!");
		lcdBaudrateCmd_fifo = new byte[30];
		lcdBaudrateCmd_fifo_len = 0;
		changeLCDbaud_up = 0;
		baudCheck_time = 0;
		setBaudrateSuccess = false;
		firmwareUpdate_Default_Baudrate = 115200;
		send_fifo = new byte[300];
		send_fifo_len = 0;
		send_fifo_time = 0;
		send_en = false;
		file_pack_size = 240;
		file_data_brek = 0;
		FLASH_WRITE = false;
		file_up = false;
		dfu_cmd = false;
		isupdata = false;
		file_data = new byte[1048576];
		file_data_size = 0;
		file_data_size_now = 0;
		time_user = 0;
		rx_wait = 60;
		rx_gap_num = 240;
		rx_num = 0;
		dfu_up = 0;
		port_com = "";
		port_rate = "";
		InitializeComponent();
		port_com = com;
		// The loop below finds the table index of this string; if no entry matches, it leaves the
		// index equal to the table length.
		port_rate = "115200";
		index_str_baudrate = 0;
		while (index_str_baudrate < gpu_run.str_baudrate.Length)
		{
			if (gpu_run.str_baudrate[index_str_baudrate].Equals(port_rate))
			{
				break;
			}
			index_str_baudrate++;
		}
		index_str_baudrate_new = index_str_baudrate;
	}

	private void AppDfuLoad(object sender, EventArgs e)
	{
		btn_dfu.Enabled = false;
		if (sport.IsOpen)
		{
			sport.Close();
		}
		try
		{
			sport.PortName = port_com;
			sport.BaudRate = int.Parse(port_rate);
			lb_port.Text = sport.PortName + "-" + port_rate;
			sport.Open();
		}
		catch (Exception)
		{
			MessageBox.Show("UART Open Error! Please make sure COM Port exists!!");
			Close();
		}
		if (sport.IsOpen)
		{
			btn_port.Text = "Connected";
		}
		timer1.Enabled = false;
		timer2.Enabled = false;
		// Command 14 carries the target rate index and is kept in lcdBaudrateCmd_fifo so
		// Timer2Tick can resend the same bytes at each candidate rate.
		if (sport.IsOpen)
		{
			lplib clib = new lplib();
			byte[] par = new byte[1]
			{
				index_str_baudrate
			};
			byte[] cmd = clib.lpuart_code_cmd(14, par, 1);
			lcdBaudrateCmd_fifo_len = cmd.Length;
			for (int i = 0; i < lcdBaudrateCmd_fifo_len; i++)
			{
				lcdBaudrateCmd_fifo[i] = cmd[i];
			}
			// The first attempt uses the target rate itself, since index_str_baudrate_new starts
			// equal to index_str_baudrate.
			sport.BaudRate = int.Parse(gpu_run.str_baudrate[index_str_baudrate]);
			sport.Write(lcdBaudrateCmd_fifo, 0, lcdBaudrateCmd_fifo_len);
			fmtbshow.AppendText("try baudrate: " + gpu_run.str_baudrate[index_str_baudrate] + "\r\n");
			changeLCDbaud_up = 1;
			baudCheck_en = true;
			baudCheck_time = 0;
			// From here Timer2Tick gives the module 11 ticks to answer before moving to the next
			// rate.
			timer2.Enabled = true;
		}
	}

	private void Btn_dfuClick(object sender, EventArgs e)
	{
		if (!setBaudrateSuccess)
		{
			fmtbshow.Invoke(new EventHandler(delegate
			{
				fmtbshow.AppendText("LCD Communication Error!!!\r\n");
			}));
			MessageBox.Show("LCD Communication Error!!!\n");
			Close();
			return;
		}
		byte[] par = new byte[4];
		lplib clib = new lplib();
		if (!System.IO.File.Exists(txt_path.Text))
		{
			fmtbshow.AppendText("File does not exist!");
			return;
		}
		dfu_file(txt_path.Text);
		// The size goes out as four little-endian bytes; 1000 bytes (0x3E8) gives E8 03 00 00.
		par[0] = (byte)(file_data_size & 0xFF);
		par[1] = (byte)((file_data_size >> 8) & 0xFF);
		par[2] = (byte)((file_data_size >> 16) & 0xFF);
		par[3] = (byte)(file_data_size >> 24);
		byte[] cmd = clib.lpuart_code_cmd(30, par, 4);
		if (!sport.IsOpen)
		{
			MessageBox.Show("No UART!", "Error");
			return;
		}
		// First send of command 30; Timer1Tick repeats it each tick until the module's reply sets
		// dfu_cmd.
		sport.Write(cmd, 0, cmd.Length);
		dfu_cmd = false;
		timer1.Enabled = true;
		dfu_up = 1;
		send_en = true;
		time_user = 0f;
	}

	/// <summary>
	/// Each tick either resends the start command with the file size, while dfu_cmd is false, or
	/// hands over to countTick once the module has answered.
	/// </summary>
	private void Timer1Tick(object sender, EventArgs e)
	{
		if (!dfu_cmd)
		{
			lplib clib = new lplib();
			byte[] par = new byte[4];
			par[0] = (byte)(file_data_size & 0xFF);
			par[1] = (byte)((file_data_size >> 8) & 0xFF);
			par[2] = (byte)((file_data_size >> 16) & 0xFF);
			par[3] = (byte)(file_data_size >> 24);
			byte[] cmd = clib.lpuart_code_cmd(30, par, 4);
			if (sport.IsOpen)
			{
				sport.Write(cmd, 0, cmd.Length);
			}
		}
		else
		{
			countTick();
		}
	}

	/// <summary>
	/// Reads the whole file in one call and replaces file_data with an array of exactly the file's
	/// length, so the 1 MiB buffer from the constructor sets no limit; it also resets the sent
	/// count to 0.
	/// </summary>
	private void dfu_file(string send_file_path)
	{
		System.IO.FileStream fileStream = new System.IO.FileStream(send_file_path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
		System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(fileStream);
		file_data_size = (int)fileStream.Length;
		binaryReader.BaseStream.Seek(0L, System.IO.SeekOrigin.Begin);
		file_data = binaryReader.ReadBytes(file_data_size);
		binaryReader.Close();
		file_data_size_now = 0;
	}

	/// <summary>
	/// Runs on the serial port's worker thread, so UI updates go through Invoke; it sleeps first so
	/// a whole reply frame has arrived, then treats everything buffered as one frame.
	/// </summary>
	private void SportDataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
	{
		ushort crc_init = 10;
		if (!setBaudrateSuccess)
		{
			// The wait before reading is 48 ms until the rate is confirmed, 2 ms while streaming,
			// and otherwise a per-rate time from gpu_run.serialReceiveBuff_Time.
			System.Threading.Thread.Sleep(48);
		}
		else if (dfu_up == 2)
		{
			System.Threading.Thread.Sleep(2);
		}
		else
		{
			System.Threading.Thread.Sleep(gpu_run.serialReceiveBuff_Time[index_str_baudrate]);
		}
		int bytesToRead = sport.BytesToRead;
		if (bytesToRead == 0)
		{
			return;
		}
		if (bytesToRead < 8)
		{
			fmtbshow.Invoke(new EventHandler(delegate
			{
				fmtbshow.AppendText("Data length " + bytesToRead + " shorter than 8.\r\n");
			}));
			return;
		}
		byte[] data = new byte[bytesToRead];
		sport.Read(data, 0, bytesToRead);
		// A frame is 7 header bytes, data[6] payload bytes and a 2-byte CRC, so an 11-byte frame
		// must carry a length of 2.
		if (data[6] != bytesToRead - 9)
		{
			fmtbshow.Invoke(new EventHandler(delegate
			{
				fmtbshow.AppendText("Wrong Data Length:" + data[6] + ", received" + bytesToRead + "\r\n");
			}));
		}
		else
		{
			if (data[0] != 'F' || data[1] != 'E' || data[2] != 'L' || data[3] != 'P')
			{
				return;
			}
			int pkg_len = data[6];
			lplib clib = new lplib();
			// The CRC16 covers every byte but the last two and is stored low byte first.
			ushort crc = clib.crc16_compute(data, bytesToRead - 2, crc_init);
			if ((crc & 0xFF) != data[bytesToRead - 2] || (crc >> 8 & 0xFF) != data[bytesToRead - 1])
			{
				fmtbshow.Invoke(new EventHandler(delegate
				{
					fmtbshow.AppendText("CRC Error\r\n");
				}));
			}
			else if (changeLCDbaud_up == 1)
			{
				if (data[5] != 14)
				{
					return;
				}
				// data[6 + pkg_len] is the last payload byte; 0 means the module took the new
				// rate, so the port moves to port_rate to hear the command 15 check.
				if (data[6 + pkg_len] == 0)
				{
					sport.BaudRate = int.Parse(port_rate);
					changeLCDbaud_up = 2;
				}
				else
				{
					fmtbshow.Invoke(new EventHandler(delegate
					{
						fmtbshow.AppendText("LCD Module Responds - Command Return Error!!\r\n");
					}));
					setBaudrateSuccess = false;
					changeLCDbaud_up = 0;
				}
				// Any command 14 reply, accepted or not, stops the rate search in Timer2Tick.
				baudCheck_en = false;
			}
			else if (changeLCDbaud_up == 2)
			{
				if (data[5] != 15)
				{
					return;
				}
				// The module reports the rate index it now uses; the command 15 answer carries 0
				// when it matches the requested index and 1 when it does not.
				if (data[6 + pkg_len] == index_str_baudrate)
				{
					byte[] par = new byte[1];
					par[0] = 0;
					byte[] cmd = clib.lpuart_code_cmd(15, par, 1);
					changeLCDbaud_up = 0;
					setBaudrateSuccess = true;
					sport.Write(cmd, 0, cmd.Length);
					fmtbshow.Invoke(new EventHandler(delegate
					{
						fmtbshow.AppendText("Connected! LCD Module Baudrate was " + gpu_run.str_baudrate[index_str_baudrate_new] + "\r\nNow is " + port_rate + "\r\n");
					}));
					btn_dfu.Invoke(new EventHandler(delegate
					{
						btn_dfu.Enabled = true;
					}));
				}
				else
				{
					fmtbshow.Invoke(new EventHandler(delegate
					{
						fmtbshow.AppendText("LCD Module Responds - Baudrate Set Error!!\r\n");
					}));
					byte[] par = new byte[1];
					par[0] = 1;
					byte[] cmd = clib.lpuart_code_cmd(15, par, 1);
					changeLCDbaud_up = 0;
					setBaudrateSuccess = false;
					sport.Write(cmd, 0, cmd.Length);
				}
			}
			else if (dfu_up == 1)
			{
				fmtbshow.Invoke(new EventHandler(delegate
				{
					fmtbshow.AppendText("Updating Firmware...\r\n");
				}));
				// Only the module's command 30 reply starts streaming; the status line above is
				// logged for every frame in this phase.
				if (data[5] != 30)
				{
					return;
				}
				// The first packet carries file_pack_size (240) bytes taken from the start of
				// file_data, or the whole file when it is shorter.
				file_data_brek = Math.Min(file_pack_size, file_data_size);
				byte[] cmd = clib.lpuart_code_cmd(31, file_data, file_data_brek);
				file_data_size_now = file_data_brek;
				fmtbshow.Invoke(new EventHandler(delegate
				{
					fmProgressBar1.Maximum = file_data_size;
					fmProgressBar1.Value = file_data_size_now;
				}));
				time_user = 0f;
				dfu_cmd = true;
				timer1.Enabled = true;
				dfu_up = 2;
				// Packets go out at firmwareUpdate_Default_Baudrate, and the port returns to
				// port_rate after command 32.
				sport.BaudRate = firmwareUpdate_Default_Baudrate;
				sport_send(cmd, 0, cmd.Length);
				send_fifo_time = 0;
			}
			else
			{
				if (dfu_up != 2)
				{
					fmtbshow.Invoke(new EventHandler(delegate
					{
						fmtbshow.AppendText("RES:" + data[0] + data[1] + "\r\n");
					}));
					return;
				}
				if (data[5] != 31)
				{
					return;
				}
				// data[7] is the first payload byte: 1 steps file_data_size_now back by the last
				// packet so the same bytes go again, 0 accepts the packet.
				if (data[7] == 1)
				{
					file_data_size_now = file_data_size_now - file_data_brek;
					fmtbshow.Invoke(new EventHandler(delegate
					{
						fmProgressBar1.Value = file_data_size_now;
						tbtimeuser.Text = "Time:" + time_user.ToString("0.0") + "S";
					}));
				}
				else if (data[7] == 0)
				{
					fmtbshow.Invoke(new EventHandler(delegate
					{
						fmProgressBar1.Value = file_data_size_now;
						tbtimeuser.Text = "Time:" + time_user.ToString("0.0") + "S";
					}));
				}
				// For a 1000-byte file the packets hold 240, 240, 240, 240 and 40 bytes; once the
				// 40-byte one is acknowledged the count equals 1000 and command 32 ends the
				// update.
				if (file_data_size_now == file_data_size)
				{
					byte[] cmd_end = clib.lpuart_code_cmd(32);
					System.Threading.Thread.Sleep(500);
					sport_send(cmd_end, 0, cmd_end.Length);
					sport.BaudRate = int.Parse(port_rate);
					timer1.Enabled = false;
					fmtbshow.Invoke(new EventHandler(delegate
					{
						fmProgressBar1.Value = file_data_size_now;
						tbtimeuser.Text = "Time:" + time_user.ToString("0.0") + "S";
						fmtbshow.AppendText("Completed! Speed:" + ((float)file_data_size_now / time_user / 1024f).ToString("0.0") + "KB/s\r\n");
					}));
					return;
				}
				byte[] pack = new byte[260];
				// The final packet takes only the remainder, e.g. 1000 − 960 = 40 bytes.
				if (file_data_size_now + file_pack_size > file_data_size)
				{
					file_data_brek = file_data_size - file_data_size_now;
					for (int i = 0; i < file_data_brek; i++)
					{
						pack[i] = file_data[file_data_size_now + i];
					}
					file_data_size_now = file_data_size_now + file_data_brek;
				}
				else
				{
					for (int j = 0; j < file_pack_size; j++)
					{
						pack[j] = file_data[file_data_size_now + j];
					}
					file_data_brek = file_pack_size;
					file_data_size_now = file_data_size_now + file_pack_size;
				}
				byte[] cmd = clib.lpuart_code_cmd(31, pack, file_data_brek);
				sport_send(cmd, 0, cmd.Length);
			}
		}
	}

	private void AppDfuFormClosed(object sender, FormClosedEventArgs e)
	{
		timer1.Enabled = false;
		timer2.Enabled = false;
		if (sport.IsOpen)
		{
			sport.Close();
		}
		baudCheck_en = false;
	}

	/// <summary>
	/// Keeps a copy of the frame in send_fifo and restarts the resend counter; send_fifo holds 300
	/// bytes, so a frame longer than that does not fit.
	/// </summary>
	private void sport_send(byte[] data, int offest, int len)
	{
		send_fifo_len = len;
		for (int i = 0; i < len; i++)
		{
			send_fifo[i] = data[offest + i];
		}
		sport.Write(data, offest, len);
		send_en = true;
		send_fifo_time = 0;
	}

	/// <summary>
	/// Each timer1 tick adds 0.1 s, matching the Windows Forms timer's default 100 ms interval, so
	/// time_user gives the seconds used for the speed figure. After 100 ticks without a new
	/// sport_send, the last frame is written again.
	/// </summary>
	private void countTick()
	{
		time_user += 0.1f;
		if (send_en)
		{
			send_fifo_time++;
			if (send_fifo_time > 99)
			{
				sport.Write(send_fifo, 0, send_fifo_len);
				send_fifo_time = 0;
				fmtbshow.AppendText("re data-now:" + file_data_size_now + "\r\n");
			}
		}
	}

	private void Btn_sel_fileClick(object sender, EventArgs e)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Title = "Select File";
		openFileDialog.Filter = "Document|*.*";
		if (openFileDialog.ShowDialog() == DialogResult.OK)
		{
			txt_path.Text = openFileDialog.FileName;
		}
	}

	private void Button1Click(object sender, EventArgs e)
	{
		dfu_file(txt_path.Text);
	}

	/// <summary>
	/// After more than 10 ticks with no command 14 reply, the port moves to the next rate and
	/// resends the same command; coming back to the starting index means every rate was tried, so
	/// the dialog closes. With 4 rates and start index 2, it tries 2, 3, 0 and 1, then gives up.
	/// </summary>
	private void Timer2Tick(object sender, EventArgs e)
	{
		if (baudCheck_en)
		{
			baudCheck_time++;
			if (baudCheck_time > 10)
			{
				index_str_baudrate_new++;
				index_str_baudrate_new = ((index_str_baudrate_new < gpu_run.str_baudrate.Length) ? index_str_baudrate_new : ((byte)0));
				if (index_str_baudrate_new == index_str_baudrate)
				{
					baudCheck_en = false;
					MessageBox.Show("LCD Module Responds Error!!!\nPlease Check LCD Module is Connecting to UART Correctly.\n");
					Close();
				}
				else
				{
					sport.BaudRate = int.Parse(gpu_run.str_baudrate[index_str_baudrate_new]);
					sport.Write(lcdBaudrateCmd_fifo, 0, lcdBaudrateCmd_fifo_len);
					fmtbshow.AppendText("try baudrate: " + gpu_run.str_baudrate[index_str_baudrate_new] + "\r\n");
				}
				baudCheck_time = 0;
			}
		}
	}

	/// <summary>
	/// Toggles the port; reopening keeps the name and rate last set, and the label stays
	/// "Disconnected" if Open fails.
	/// </summary>
	private void Btn_portClick(object sender, EventArgs e)
	{
		if (sport.IsOpen)
		{
			sport.Close();
			btn_port.Text = "Disconnected";
			return;
		}
		btn_port.Text = "Disconnected";
		try
		{
			sport.Open();
		}
		catch (Exception)
		{
			MessageBox.Show("Open COM Port Error");
		}
		if (sport.IsOpen)
		{
			btn_port.Text = "Connected";
		}
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing)
	{
		// components owns the serial port and both timers, so disposing it releases them too.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.label1 = new System.Windows.Forms.Label();
		this.btn_dfu = new System.Windows.Forms.Button();
		this.sport = new System.IO.Ports.SerialPort(this.components);
		this.txt_path = new System.Windows.Forms.TextBox();
		this.btn_sel_file = new System.Windows.Forms.Button();
		this.timer1 = new System.Windows.Forms.Timer(this.components);
		this.fmtbshow = new System.Windows.Forms.TextBox();
		this.fmProgressBar1 = new System.Windows.Forms.ProgressBar();
		this.tbtimeuser = new System.Windows.Forms.Label();
		this.label2 = new System.Windows.Forms.Label();
		this.label3 = new System.Windows.Forms.Label();
		this.lb_port = new System.Windows.Forms.Label();
		this.btn_port = new System.Windows.Forms.Button();
		this.label4 = new System.Windows.Forms.Label();
		this.timer2 = new System.Windows.Forms.Timer(this.components);
		this.SuspendLayout();
		// 
		// label1
		// 
		this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.label1.Location = new System.Drawing.Point(12, 98);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(118, 49);
		this.label1.TabIndex = 0;
		this.label1.Text = "APP File:";
		this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// btn_dfu
		// 
		this.btn_dfu.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.btn_dfu.Location = new System.Drawing.Point(619, 184);
		this.btn_dfu.Name = "btn_dfu";
		this.btn_dfu.Size = new System.Drawing.Size(135, 51);
		this.btn_dfu.TabIndex = 1;
		this.btn_dfu.Text = "Start";
		this.btn_dfu.UseVisualStyleBackColor = true;
		this.btn_dfu.Click += new System.EventHandler(this.Btn_dfuClick);
		// 
		// sport
		// 
		this.sport.ReceivedBytesThreshold = 10;
		this.sport.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.SportDataReceived);
		// 
		// txt_path
		// 
		this.txt_path.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.txt_path.ImeMode = System.Windows.Forms.ImeMode.Off;
		this.txt_path.Location = new System.Drawing.Point(112, 110);
		this.txt_path.Name = "txt_path";
		this.txt_path.Size = new System.Drawing.Size(501, 30);
		this.txt_path.TabIndex = 2;
		// 
		// btn_sel_file
		// 
		this.btn_sel_file.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.btn_sel_file.Location = new System.Drawing.Point(619, 105);
		this.btn_sel_file.Name = "btn_sel_file";
		this.btn_sel_file.Size = new System.Drawing.Size(135, 38);
		this.btn_sel_file.TabIndex = 3;
		this.btn_sel_file.Text = "Open";
		this.btn_sel_file.UseVisualStyleBackColor = true;
		this.btn_sel_file.Click += new System.EventHandler(this.Btn_sel_fileClick);
		// 
		// timer1
		// 
		this.timer1.Tick += new System.EventHandler(this.Timer1Tick);
		// 
		// fmtbshow
		// 
		this.fmtbshow.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.fmtbshow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.fmtbshow.Location = new System.Drawing.Point(12, 288);
		this.fmtbshow.Multiline = true;
		this.fmtbshow.Name = "fmtbshow";
		this.fmtbshow.ReadOnly = true;
		this.fmtbshow.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		this.fmtbshow.Size = new System.Drawing.Size(742, 226);
		this.fmtbshow.TabIndex = 5;
		// 
		// fmProgressBar1
		// 
		this.fmProgressBar1.Location = new System.Drawing.Point(112, 188);
		this.fmProgressBar1.Maximum = 200;
		this.fmProgressBar1.Name = "fmProgressBar1";
		this.fmProgressBar1.Size = new System.Drawing.Size(335, 38);
		this.fmProgressBar1.TabIndex = 6;
		// 
		// tbtimeuser
		// 
		this.tbtimeuser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.tbtimeuser.Location = new System.Drawing.Point(464, 188);
		this.tbtimeuser.Name = "tbtimeuser";
		this.tbtimeuser.Size = new System.Drawing.Size(140, 38);
		this.tbtimeuser.TabIndex = 7;
		this.tbtimeuser.Text = "Time:";
		this.tbtimeuser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// label2
		// 
		this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.label2.Location = new System.Drawing.Point(12, 188);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(99, 38);
		this.label2.TabIndex = 8;
		this.label2.Text = "Progress:";
		this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// label3
		// 
		this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.label3.Location = new System.Drawing.Point(11, 31);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(123, 36);
		this.label3.TabIndex = 9;
		this.label3.Text = "UART:";
		this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// lb_port
		// 
		this.lb_port.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.lb_port.Location = new System.Drawing.Point(108, 35);
		this.lb_port.Name = "lb_port";
		this.lb_port.Size = new System.Drawing.Size(308, 29);
		this.lb_port.TabIndex = 10;
		this.lb_port.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// btn_port
		// 
		this.btn_port.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.btn_port.Location = new System.Drawing.Point(619, 38);
		this.btn_port.Name = "btn_port";
		this.btn_port.Size = new System.Drawing.Size(128, 35);
		this.btn_port.TabIndex = 11;
		this.btn_port.Text = "Connect";
		this.btn_port.UseVisualStyleBackColor = true;
		this.btn_port.Click += new System.EventHandler(this.Btn_portClick);
		// 
		// label4
		// 
		this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.label4.Location = new System.Drawing.Point(11, 245);
		this.label4.Name = "label4";
		this.label4.Size = new System.Drawing.Size(100, 40);
		this.label4.TabIndex = 12;
		this.label4.Text = "Log:";
		this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// timer2
		// 
		this.timer2.Tick += new System.EventHandler(this.Timer2Tick);
		// 
		// appDfu
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(764, 526);
		this.Controls.Add(this.label4);
		this.Controls.Add(this.btn_port);
		this.Controls.Add(this.lb_port);
		this.Controls.Add(this.label3);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.tbtimeuser);
		this.Controls.Add(this.fmProgressBar1);
		this.Controls.Add(this.fmtbshow);
		this.Controls.Add(this.btn_sel_file);
		this.Controls.Add(this.txt_path);
		this.Controls.Add(this.btn_dfu);
		this.Controls.Add(this.label1);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.MaximizeBox = false;
		this.Name = "appDfu";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Update Firmware";
		this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AppDfuFormClosed);
		this.Load += new System.EventHandler(this.AppDfuLoad);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion
}
