/*
 * Runs a file manager for a device's storage over a serial port: commands are encoded with
 * lplib.lpuart_code_cmd, written through fmsport, and the device's folders and files are mirrored
 * in fmtreeview. Replies arrive on the serial port's own thread in FmsportDataReceived, which
 * checks each frame's header, length byte and CRC and then dispatches on its command byte. Uploads
 * and downloads go one chunk at a time: a click handler sends the first request, and each valid
 * reply makes FmsportDataReceived send the next chunk or request. Handshakes share rx_num: a click
 * handler clears it, writes, sleeps, then reads the value the receive thread has set. sport_send
 * keeps the last frame so Timer_countTick can write it again if no valid reply comes in time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;

namespace stm32gpu {
    public partial class file_down : Form {
        /// <summary>
        /// Local file being filled during a download; opened in FmupItemClick and closed by the
        /// last 0x05 chunk in FmsportDataReceived.
        /// </summary>
        private FileStream fmfs;
        /// <summary>
        /// Appends each received download payload to fmfs.
        /// </summary>
        private BinaryWriter fmbw;
        private BinaryReader fmbr;
        /// <summary>
        /// Copy of the last frame passed to sport_send, so Timer_countTick can write it again;
        /// frames must fit in these 300 bytes.
        /// </summary>
        private byte[] send_fifo = new byte[300];
        private int send_fifo_len = 0;
        /// <summary>
        /// Timer ticks since the last send; reset by sport_send and by every frame that passes the
        /// CRC check.
        /// </summary>
        private int send_fifo_time = 0;
        /// <summary>
        /// True while a frame sent through sport_send is waiting for a valid reply; cleared in
        /// FmsportDataReceived once any frame passes the CRC check.
        /// </summary>
        private bool send_en = false;

        public file_down() {
            InitializeComponent();
        }

        public delegate void sendmessage(string message);

        public event sendmessage SendTo;

        /// <summary>
        /// Fills the port list from the ports present now and sets 115200 baud; when ft is true it
        /// opens the port named str at once and marks the form connected.
        /// </summary>
        public file_down(Boolean ft, string str) {
            InitializeComponent();
            fm_com.Items.Clear();
            foreach (String s in SerialPort.GetPortNames()) {
                fm_com.Items.Add(s);
            }
            sp = ft;
            fmsport.BaudRate = 115200;
            fm_com.Text = str;
            if (ft) {
                sp_now = true;
                btn_sp.Text = "Disconnect";
                fmsport.PortName = str;
                fmsport.Open();
                fmtbshow.Text = str;
            }
            else {
                sp_now = false;
                btn_sp.Text = "Connect";
            }
            
        }

        /// <summary>
        /// Upload chunk size in bytes; each code-3 frame carries at most this many file bytes.
        /// </summary>
        private int file_pack_size = 240;
        /// <summary>
        /// Length of the last upload chunk sent, kept so a failed write can move file_data_size_now
        /// back by exactly that much.
        /// </summary>
        private int file_data_brek = 0;
        private bool FLASH_WRITE = false;
        private bool file_up = false;
        private bool isupdata = false;
        /// <summary>
        /// Upload source; Fmadd_ItemClick replaces it with the whole selected file, so the initial
        /// 1 MB size does not bound uploads.
        /// </summary>
        private byte[] file_data = new byte[1024 * 1024];
        /// <summary>
        /// Total upload size; with file_data_size_now, the count of bytes handed out in chunks so
        /// far, it marks the upload done when the two are equal.
        /// </summary>
        private int file_data_size = 0;
        private int file_data_size_now = 0;
        /// <summary>
        /// Seconds elapsed in the current transfer, advanced 0.1 per timer tick and used for the
        /// KB/s figures.
        /// </summary>
        private float time_user = 0;
        /// <summary>
        /// sp_now tracks whether fmsport is open and drives every "No UART!" check.
        /// </summary>
        private bool sp = false, sp_now = false;
        /// <summary>
        /// Milliseconds the receive handler waits before reading so a whole frame is buffered;
        /// click handlers wait ten times this, 600 ms, for a handshake reply.
        /// </summary>
        private int rx_wait = 60;
        /// <summary>
        /// Payload length of a full download chunk; a shorter 0x05 payload ends the download.
        /// </summary>
        private int rx_gap_num = 240;
        /// <summary>
        /// Handshake result written by the receive thread: 10 for a reply whose status byte is not
        /// 1, 11 for status 1, and 0 while a click handler is waiting.
        /// </summary>
        private int rx_num = 0;

        /// <summary>
        /// Bytes written to the local file in the current download.
        /// </summary>
        private int file_size = 0;
        /// <summary>
        /// Path segments of the entry being added by fmadd_file; replaced with a larger array when
        /// a path has more segments than it holds.
        /// </summary>
        private string[] fmname = new string[30];

        /// <summary>
        /// fmlen is the segment count; fmlen_now is how many segments DiGui has matched so far and
        /// is shared by all of its recursive calls.
        /// </summary>
        private int fmlen = 0, fmlen_now = 0;
        /// <summary>
        /// Walks the tree, matching folder nodes against fmname one segment at a time. When a
        /// folder node matches the next segment it descends into the children; if segments remain
        /// afterwards it adds the next one as a child, with the file icon for the last segment and
        /// the folder icon otherwise, and recurses into the children again so the new node is
        /// matched and the following segment added under it. For example fmname = {"0:", "os",
        /// "a.bin"} on a tree holding only "0:" adds folder "os" under it and file "a.bin" under
        /// "os".
        /// </summary>
        private void DiGui(TreeNode tn) {
            if (tn.Text.Equals(fmname[fmlen_now]) && tn.ImageIndex == 0) {
                fmlen_now++;
                // All segments matched means the entry is already in the tree, so nothing is
                // added.
                if (fmlen_now == fmlen) {
                    return;
                }
                if (tn.ImageIndex == 0) {
                    foreach (TreeNode t in tn.Nodes) {
                        DiGui(t);
                    }
                }
                else return;

                if (fmlen_now < fmlen) {
                    TreeNode t1 = new TreeNode();
                    t1.Text = fmname[fmlen_now];
                    if (fmlen_now == fmlen - 1) {
                        t1.ImageIndex = 1;
                        t1.SelectedImageIndex = 1;
                    }
                    else {
                        t1.ImageIndex = 0;
                        t1.SelectedImageIndex = 0;
                    }

                    tn.Nodes.Add(t1);
                    fmtreeview.ExpandAll();
                    foreach (TreeNode t2 in tn.Nodes) {
                        DiGui(t2);
                    }
                }
            }
        }

        private void fmadd_file(string fname) {
            // Splitting on "/" with empty entries removed turns "0:/os/a.bin" into {"0:", "os",
            // "a.bin"}; the first segment must equal a root node's text such as "0:" or nothing is
            // added.
            string[] arr = fname.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
            fmlen = arr.Length;
            fmlen_now = 0;
            if (fmlen > fmname.Length) {
                fmname = new string[fmlen];
            }
            for (int i = 0; i < fmlen; i++) {
                fmname[i] = arr[i];
            }
            foreach (TreeNode t0 in fmtreeview.Nodes) {
                DiGui(t0);
            }
        }

        /// <summary>
        /// Gives the tree the single root folder "0:" that every device path hangs from, then
        /// starts timer_count; Start sets Enabled to true, so the timer ticks from load on at its
        /// default 100 ms, matching the 0.1 s steps in Timer_countTick.
        /// </summary>
        private void FormFileManageLoad(object sender, EventArgs e) {
            fmtreeview.ImageList = fmimagelist;

            TreeNode tn = new TreeNode();
            tn.Text = "0:";
            tn.ImageIndex = 0;
            tn.SelectedImageIndex = 0;
            fmtreeview.Nodes.Add(tn);

            timer_count.Enabled = false;
            timer_count.Start();

        }

        /// <summary>
        /// Toggles the connection; the button reads Disconnect before Open is tried, and the catch
        /// restores both the text and sp_now when opening fails.
        /// </summary>
        private void Btn_spClick(object sender, EventArgs e) {
            if (sp_now) {
                fmsport.Close();
                sp_now = false;
                btn_sp.Text = "Connect";
            }
            else {
                // A blank port name is refused before any Open attempt.
                if (fm_com.Text.Trim().Equals("")) {
                    MessageBox.Show("No UART!", "Error");
                }
                else {
                    sp_now = true;
                    fmsport.PortName = fm_com.Text;
                    btn_sp.Text = "Disconnect";
                    try {
                        fmsport.Open();
                    }
                    catch (Exception) {
                        sp_now = false;
                        btn_sp.Text = "Connect";
                        MessageBox.Show("Open COM Port Error", "Error");
                    }

                }
            }


        }



        /// <summary>
        /// Requests the device's capacity with code 7, handled in the 0x07 case, then its file list
        /// with code 4; each listed path arrives as its own 0x04 frame and is added to the tree,
        /// which is reset here to the root alone so the list is rebuilt rather than merged.
        /// </summary>
        private void Btn_refreshClick(object sender, EventArgs e) {
            {
                string fn = "name";
                int len = 0;
                byte[] data = new byte[20];
                lplib send_cn = new lplib();
                byte[] data_send = send_cn.lpuart_code_cmd(data, 4, 7, fn);
                len = data_send.Length;
                if (sp_now) {
                    fmsport.Write(data_send, 0, len);
                    // Keeps the two requests 200 ms apart on the wire.
                    System.Threading.Thread.Sleep(200);
                    data_send = send_cn.lpuart_code_cmd(data, 4, 4, fn);
                    len = data_send.Length;
                    fmsport.Write(data_send, 0, len);
                    fmtbshow.Text = "";

                    fmtreeview.Nodes.Clear();
                    TreeNode tn = new TreeNode();
                    tn.Text = "0:";
                    tn.ImageIndex = 0;
                    tn.SelectedImageIndex = 0;
                    fmtreeview.Nodes.Add(tn);
                }
                else {
                    MessageBox.Show("No UART!", "Error");
                }
            }
        }

        private int file_data_size_sign = 0;

        /// <summary>
        /// Reads a little-endian 32-bit value: bytes 08 10 00 00 at offset give 0x1008 = 4104, and
        /// a top byte of 0x80 or more gives a negative int. Returns 0 when the four bytes would run
        /// past len or the buffer, so a short reply yields size 0 instead of an exception.
        /// </summary>
        private static int read_u32(byte[] buf, int len, int offset) {
            if (offset < 0 || offset + 4 > len || offset + 4 > buf.Length) return 0;
            return (((int)buf[offset + 3] << 24) | ((int)buf[offset + 2] << 16) | ((int)buf[offset + 1] << 8) | buf[offset]);
        }

        /// <summary>
        /// Runs on the serial port's event thread, so every control update goes through Invoke. All
        /// bytes available after a short wait are treated as one frame: four header bytes, byte 5
        /// the command code, byte 6 the payload length n, n payload bytes from offset 7, then the
        /// CRC with its low byte at len-2 and high byte at len-1; so n = 4 means a 13-byte frame.
        /// </summary>
        private void FmsportDataReceived(object sender, SerialDataReceivedEventArgs e) {

            // Waiting rx_wait ms lets the rest of a frame arrive so it is read in one piece; two
            // frames read together fail the length check below and are dropped.
            System.Threading.Thread.Sleep(rx_wait);
            int len = fmsport.BytesToRead;
            if (len == 0) return;
            // Fewer than 8 bytes cannot hold the header, code and length byte; they are left
            // unread in the port buffer and come back with the next event.
            if (len < 8) {
                fmtbshow.Invoke((EventHandler)(delegate {
                    fmtbshow.AppendText("Data length " + len.ToString() + " shorter than 8." + "\r\n");
                }));
                return;
            }
            Byte[] filedata = new Byte[len];
            fmsport.Read(filedata, 0, len);
            // The length byte must equal the total minus the 9 fixed bytes; a mismatched read has
            // already been consumed and is discarded.
            if (filedata[6] != len - 9) {
                fmtbshow.Invoke((EventHandler)(delegate {
                    fmtbshow.AppendText("Wrong Data Length:" + filedata[6].ToString() + ", received" + len.ToString() + "\r\n");
                }));
                return;
            }

            if (filedata[0] == 0x46 && filedata[1] == 0x45 && filedata[2] == 0x4C && filedata[3] == 0x50) {
                ushort len_user = filedata[6];
                ushort crccom;
                lplib send_cn = new lplib();
                // crc16_compute is given len-2 so the two trailing CRC bytes are left out; the
                // result is compared low byte first.
                crccom = send_cn.crc16_compute(filedata, len - 2, 10);
                if ((crccom & 0x0ff) != filedata[len - 2] || ((crccom >> 8) & 0x0ff) != filedata[len - 1]) {
                    fmtbshow.Invoke((EventHandler)(delegate {
                        fmtbshow.AppendText("CRC Error\r\n");
                    }));
                }
                else {
                    // Any frame that passes the CRC counts as the reply to the pending frame and
                    // stops the resend countdown, whatever its command code.
                    send_en = false;
                    send_fifo_time = 0;
                    // Payload copy sized to at least 250 bytes; only the first len_user bytes are
                    // filled.
                    Byte[] reflist0 = new Byte[Math.Max(250, (int)len_user)];
                    for (int i = 0; i < len_user; i++) {
                        reflist0[i] = filedata[7 + i];
                    }
                    // In cases 0x01, 0x02, 0x06 and 0x08 a first payload byte of 1 marks failure
                    // and is logged as "1"; cases 0x01, 0x06 and 0x07 also report the result
                    // through rx_num.
                    switch (filedata[5]) {
                        // Reply to the open request from FmupItemClick; on success bytes 8 to 11
                        // hold the file size, which becomes the progress maximum for the download.
                        case 0x01:
                            int size1 = 0;
                            string name1 = "";

                            if (filedata[7] == 1) {
                                name1 = filedata[7].ToString();
                                // rx_num is set before the Invoke, because Invoke blocks until the
                                // UI thread leaves the Sleep in the click handler that is waiting
                                // on rx_num.
                                rx_num = 11;
                            }
                            else {
                                rx_num = 10;
                                name1 = "OK";
                                size1 = read_u32(filedata, len, 8);
                            }
                            fmtbshow.Invoke((EventHandler)(delegate {
                                fmProgressBar1.Maximum = size1;
                                fmtbshow.AppendText("Open" + name1 + ",size:" + size1.ToString() + "\r\n");
                            }));

                            break;
                        // Capacity reply with the free amount at offset 12 and the total at offset
                        // 8. Dividing by 2048 gives the MB figures and halving gives tbfapg's
                        // units, where 1024 is one MB: a total of 4096 shows "2.00MB" and sets the
                        // maximum to 2049, the +1 keeping it above zero when the total is 0.
                        case 0x07:
                            int size1f=0, size1a = 0;

                            if (filedata[7] == 1) {
                                name1 = filedata[7].ToString();
                                rx_num = 11;
                            }
                            else {
                                rx_num = 10;
                                name1 = "OK";
                                size1f = read_u32(filedata, len, 12);
                                size1a = read_u32(filedata, len, 8);
                            }
                            fmtbshow.Invoke((EventHandler)(delegate {
                                tbfat.Text = "Size: " + (size1f / 2048f).ToString("0.00") + "MB / " + (size1a / 2048f).ToString("0.00") + "MB";
                                tbfapg.Maximum = (size1a / 2) + 1;
                                tbfapg.Value = (size1f / 2) ;
                            }));

                            break;
                        // Reply to the create request from Fmadd_ItemClick; its rx_num decides
                        // whether the upload starts.
                        case 0x06:
                            string name2 = "";

                            if (filedata[7] == 1) {
                                name2 = filedata[7].ToString();
                                rx_num = 11;
                            }
                            else {
                                rx_num = 10;
                                name2 = "OK";
                            }
                            fmtbshow.Invoke((EventHandler)(delegate {
                                fmtbshow.AppendText("New:" + name2 + "\r\n");
                            }));

                            break;
                        // Reply to the close request sent when an upload finishes; the size at
                        // offset 8 is logged.
                        case 0x02:
                            string name3 = "";

                            if (filedata[7] == 1) {
                                name3 = filedata[7].ToString();
                            }
                            else {
                                name3 = "CLOCE OK";

                            }
                            int size2 = read_u32(filedata, len, 8);
                            fmtbshow.Invoke((EventHandler)(delegate {
                                fmtbshow.AppendText("Close:" + name3 + ",size:" + size2.ToString() + "\r\n");
                            }));
                            break;
                        // Reply to the delete request from Fmdel_ItemClick; the node left the tree
                        // when the request was sent.
                        case 0x08:
                            string name5 = "";

                            if (filedata[7] == 1) {
                                name5 = filedata[7].ToString();
                            }
                            else {
                                name5 = "del OK";

                            }

                            fmtbshow.Invoke((EventHandler)(delegate {
                                fmtbshow.AppendText("Delete:" + name5 + "\r\n");
                            }));
                            break;
                        // Acknowledgement of an upload chunk. Status 1 moves file_data_size_now
                        // back by the last chunk length, so the same bytes are sent again below;
                        // any other status keeps the count. Then either the close request or the
                        // next chunk goes out.
                        case 0x03:
                            if (filedata[7] == 1) {
                                file_data_size_now = file_data_size_now - file_data_brek;
                                fmtbshow.Invoke((EventHandler)(delegate {
                                    fmProgressBar1.Value = file_data_size_now;
                                    tbtimeuser.Text = "Time:" + time_user.ToString("0.0") + "S";
                                }));

                            }
                            else if (filedata[7] == 0) {
                                fmtbshow.Invoke((EventHandler)(delegate {
                                    fmProgressBar1.Value = file_data_size_now;
                                    tbtimeuser.Text = "Time:" + time_user.ToString("0.0") + "S";
                                }));
                            }

                            // All bytes acknowledged: sends close (code 2) after 500 ms, stops the
                            // timer and takes the uploaded size off the free-space bar, e.g. 5120
                            // bytes lowers tbfapg by 5; integer division makes a 1000-byte file
                            // lower it by 0.
                            if (file_data_size_now == file_data_size) {
                                Byte[] bufoverdata1 = new Byte[5];
                                Byte[] dataover = send_cn.lpuart_code_cmd(bufoverdata1, 3, 2, "name");
                                len = dataover.Length;
                                System.Threading.Thread.Sleep(500);
                                sport_send(dataover, 0, len);
                                timer_count.Enabled = false;
                                fmtbshow.Invoke((EventHandler)(delegate {
                                    fmProgressBar1.Value = file_data_size_now;
                                    tbfapg.Value -= (file_data_size_now/1024);
                                    tbfat.Text = "Size: " + (tbfapg.Value / 1024f).ToString("0.00") + "MB / " + ((tbfapg.Maximum-1) / 1024f).ToString("0.00") + "MB";
                                    tbtimeuser.Text = "Time:" + time_user.ToString("0.0") + "S";
                                    // Bytes per second shown in KB/s: 24576 bytes in 2.0 s shows
                                    // 12.0KB/s.
                                    fmtbshow.AppendText("Over Speed:" + ((file_data_size_now / time_user) / 1024f).ToString("0.0") + "KB/s" + "\r\n");
                                }));
                                return;
                            }
                            else {
                                // Next chunk: a full file_pack_size bytes, or the remainder when
                                // fewer are left. A 500-byte file goes out as 240, 240 and 20
                                // bytes, and the acknowledgement of the last one triggers the
                                // close.
                                Byte[] bufdata = new Byte[260];
                                if (file_data_size_now + file_pack_size > file_data_size) {
                                    file_data_brek = file_data_size - file_data_size_now;
                                    for (int i = 0; i < file_data_brek; i++) {
                                        bufdata[i] = file_data[file_data_size_now + i];
                                    }
                                    file_data_size_now = file_data_size_now + file_data_brek;
                                }
                                else {
                                    for (int i = 0; i < file_pack_size; i++) {
                                        bufdata[i] = file_data[file_data_size_now + i];
                                    }
                                    file_data_brek = file_pack_size;
                                    file_data_size_now = file_data_size_now + file_pack_size;
                                }
                                // file_data_brek already holds this chunk's length, so a status-1
                                // acknowledgement can undo exactly this chunk.
                                byte[] data_send = send_cn.lpuart_code_cmd(bufdata, file_data_brek, 3, "name");
                                len = data_send.Length;
                                sport_send(data_send, 0, len);

                            }

                            break;

                        // Listing entry: the payload is a path decoded with Encoding.Default and
                        // added to the tree on the UI thread.
                        case 0x04:
                            string name;
                            byte[] bytes = reflist0;
                            name = System.Text.Encoding.Default.GetString(bytes, 0, len_user);
                            fmtbshow.Invoke((EventHandler)(delegate {
                                fmadd_file(name);
                                fmtbshow.AppendText("addFile:" + name);
                                fmtbshow.AppendText("\r\n");
                            }));
                            break;
                        // Download chunk. A payload of exactly rx_gap_num bytes is appended to the
                        // local file and followed by a code-5 request for the next chunk; a
                        // shorter one, empty included, is the last, after which the file is closed
                        // and the speed logged.
                        case 0x05:
                            if (len_user == rx_gap_num) {
                                fmbw.Write(reflist0, 0, len_user);
                                sport_send(reflist0, 0, len_user);

                                file_size += len_user;
                                Byte[] bufoverdata2 = new Byte[20];
                                // This sport_send replaces the payload saved by the previous call,
                                // so a timeout resends the request and not the payload.
                                byte[] dataover2 = send_cn.lpuart_code_cmd(bufoverdata2, 4, 0x05, "name");
                                len = dataover2.Length;
                                sport_send(dataover2, 0, len);
                                fmtbshow.Invoke((EventHandler)(delegate {
                                    fmProgressBar1.Value = file_size;
                                    tbtimeuser.Text = "Time:" + time_user.ToString("0.0") + "S";
                                }));
                            }
                            else {
                                file_size += len_user;
                                fmbw.Write(reflist0, 0, len_user);
                                sport_send(reflist0, 0, len_user);
                                fmbw.Close();
                                fmfs.Close();
                                timer_count.Enabled = false;
                                fmtbshow.Invoke((EventHandler)(delegate {
                                    fmProgressBar1.Value = file_size;
                                    tbtimeuser.Text = "Time:" + time_user.ToString("0.0") + "S";
                                    fmtbshow.AppendText("file_size:" + file_size.ToString() + "\r\n");
                                    fmtbshow.AppendText("Over Speed:" + ((file_size / time_user) / 1024f).ToString("0.0") + "KB/s" + "\r\n");
                                }));
                            }
                            break;

                    }

                }
            }
            else {
                // Frames without the expected header are logged by their first two byte values in
                // decimal, run together.
                fmtbshow.Invoke((EventHandler)(delegate {
                    fmtbshow.AppendText("RES:" + filedata[0].ToString() + filedata[1].ToString() + "\r\n");
                }));
            }


        }

        /// <summary>
        /// Deletes the selected file node; folder nodes are ignored. The path is built by climbing
        /// parents into fname, file first, then joined root first: for 0: &gt; os &gt; a.bin it is
        /// "0:os/a.bin", with no slash after the root name. Code 8 is sent and the node removed
        /// without waiting for the 0x08 reply.
        /// </summary>
        private void Fmdel_ItemClick(object sender, EventArgs e) {
            TreeNode treenodeone = fmtreeview.SelectedNode;
            if (treenodeone == null) {
            }
            else {
                if (treenodeone.ImageIndex == 1) {
                    string[] fname = new string[15];
                    string fname_one = "";
                    // Only 15 levels are climbed; if the root is not reached by then, the loop
                    // ends with fname_one still empty.
                    for (int i = 0; i < 15; i++) {
                        fname[i] = treenodeone.Text;
                        if (treenodeone.Parent != null) {
                            treenodeone = treenodeone.Parent;
                        }
                        else {
                            if (i == 0) {
                                fname_one = "0:";
                            }
                            else {
                                fname_one = fname[i];
                                for (int j = i - 1; j > 0; j--) {
                                    fname_one += fname[j] + "/";
                                }
                                fname_one += fname[0];
                            }
                            break;
                        }
                    }
                    // The path is shown in textBox1 and read back, so the string sent is whatever
                    // the text box holds.
                    textBox1.Text = fname_one;
                    fname_one = textBox1.Text;
                    if (!sp_now) {
                        MessageBox.Show("No UART!", "Error");
                        return;
                    }
                    {
                        int len = 0;
                        Byte[] data = new Byte[10];
                        lplib send_cn = new lplib();
                        Byte[] data_send = send_cn.lpuart_code_cmd(data, 4, 8, fname_one);
                        len = data_send.Length;

                        fmsport.Write(data_send, 0, len);
                    }
                    fmtreeview.SelectedNode.Remove();

                }
            }

        }

        /// <summary>
        /// Uploads a local file into the selected folder. The folder path is built as in
        /// Fmdel_ItemClick but ends with "/", e.g. "0:os/", while selecting the root itself gives
        /// just "0:". Once the create handshake succeeds only the first chunk is sent here; each
        /// 0x03 acknowledgement in FmsportDataReceived sends the next.
        /// </summary>
        private void Fmadd_ItemClick(object sender, EventArgs e) {
            TreeNode treenodeone = fmtreeview.SelectedNode;
            if (treenodeone == null) {
            }
            else {
                if (treenodeone.ImageIndex == 0) {
                    string[] fname = new string[15];
                    string fname_one = "";
                    for (int i = 0; i < 15; i++) {
                        fname[i] = treenodeone.Text;
                        if (treenodeone.Parent != null) {
                            treenodeone = treenodeone.Parent;
                        }
                        else {
                            if (i == 0) {
                                fname_one = "0:";
                            }
                            else {
                                fname_one = fname[i];
                                for (int j = i - 1; j > 0; j--) {
                                    fname_one += fname[j] + "/";
                                }
                                fname_one += fname[0] + "/";
                            }
                            break;
                        }
                    }
                    textBox1.Text = fname_one;
                    fname_one = textBox1.Text;
                    if (!sp_now) {
                        MessageBox.Show("No UART!", "Error");
                        return;
                    }

                    OpenFileDialog fileDialog = new OpenFileDialog();
                    fileDialog.Title = "Select File";
                    fileDialog.Filter = "(*.*)|*.*";
                    lplib send_cn = new lplib();
                    string sourcelocalfilepath = "";
                    string sourcefilename = "";
                    if (fileDialog.ShowDialog() == DialogResult.OK) {
                        sourcelocalfilepath = fileDialog.FileName;
                        FileInfo fileInfo = new FileInfo(sourcelocalfilepath);
                        // The length is cast to int, and the whole file is later read into memory.
                        file_data_size = (int)fileInfo.Length;
                        sourcefilename = fileInfo.Name;

                        string onfile = Path.GetFileNameWithoutExtension(sourcelocalfilepath);

                        // A three-character extension equal to ".os", as in "boot.os", renames the
                        // file to "0:os/boot", and that full string is what gets appended to the
                        // folder path.
                        if ((sourcefilename.Length - onfile.Length) == 3) {
                            string fmsub = sourcefilename.Substring(onfile.Length, 3);
                            if (fmsub.Equals(".os")) {
                                sourcefilename = "0:os/" + onfile;
                                fmtbshow.AppendText(sourcefilename + "\r\n");
                            }
                        }
                        // The limit applies after the rename, so the "0:os/" prefix counts toward
                        // the 13 characters; a longer name is logged and the upload abandoned.
                        if (sourcefilename.Length > 13) {
                            fmtbshow.AppendText("文件名字长度大于13字节！");
                            return;
                        }
                        fname_one += sourcefilename;




                        fmtbshow.AppendText("文件长度：" + file_data_size.ToString() + "\r\n");
                        fmtbshow.AppendText("文件名字：" + fname_one + "\r\n");

                        // The tree node is added before the device has answered the create
                        // request.
                        TreeNode t1 = new TreeNode();
                        t1.Text = sourcefilename;
                        t1.ImageIndex = 1;
                        t1.SelectedImageIndex = 1;
                        fmtreeview.SelectedNode.Nodes.Add(t1);
                        fmtreeview.ExpandAll();

                        FileStream settingFs = new FileStream(sourcelocalfilepath, FileMode.Open, FileAccess.Read);
                        BinaryReader settingBr = new BinaryReader(settingFs);

                        settingBr.BaseStream.Seek(0, SeekOrigin.Begin);
                        // ReadBytes returns a new array holding the file, replacing the 1 MB
                        // buffer, so chunk copies in FmsportDataReceived index this array up to
                        // file_data_size.
                        file_data = settingBr.ReadBytes(file_data_size);
                        settingBr.Close();

                        file_data_size_now = 0;
                        int len = 0;
                        Byte[] data = new Byte[10];
                        // Create request (code 6) carrying the full device path; rx_num is cleared
                        // just before writing so a 10 left from an earlier handshake cannot pass
                        // for this reply.
                        Byte[] data_send = send_cn.lpuart_code_cmd(data, 4, 6, fname_one);
                        len = data_send.Length;
                        rx_num = 0;
                        fmsport.Write(data_send, 0, len);
                        System.Threading.Thread.Sleep(rx_wait * 10);
                        
                    }
                    else {
                        return;
                    }

                    // 10 means a success reply arrived within the 600 ms wait; anything else,
                    // including 0 for no reply, aborts with a message carrying the value.
                    if (rx_num == 10) {
                        // The first chunk is at most file_pack_size bytes; an empty file sends a
                        // zero-length chunk, whose acknowledgement finds file_data_size_now equal
                        // to file_data_size and sends the close.
                        file_data_brek = Math.Min(file_pack_size, file_data_size);
                        // Unlike the later chunks, which pass "name", this one passes
                        // sourcefilename.
                        Byte[] dataw = send_cn.lpuart_code_cmd(file_data, file_data_brek, 3, sourcefilename);
                        int len1 = dataw.Length;
                        file_data_size_now = file_data_brek;
                        fmProgressBar1.Maximum = file_data_size;
                        fmProgressBar1.Value = file_data_size_now;
                        time_user = 0;
                        timer_count.Enabled = true;
                        // sport_send keeps this frame so Timer_countTick resends it if no valid
                        // reply comes within 100 ticks.
                        sport_send(dataw, 0, len1);


                    }
                    else {
                        MessageBox.Show("通信失败-" + rx_num.ToString(), "Error");
                    }
                }
                else return;
            }

        }

        /// <summary>
        /// Adds a folder node under the selected folder in the local tree only; nothing is sent to
        /// the device here, and the new name becomes part of the path of any file uploaded into it.
        /// </summary>
        private void Fmadds_ItemClick(object sender, EventArgs e) {
            TreeNode treenodeone = fmtreeview.SelectedNode;
            if (treenodeone == null) {
                return;
            }
            else {
                if (treenodeone.ImageIndex == 0) {
                    string ss = Microsoft.VisualBasic.Interaction.InputBox("在选中节点下添加", "添加文件夹", "默认文字", 500, 300);

                    // InputBox returns an empty string when cancelled or cleared, which aborts.
                    if (ss.Equals("")) {
                        return;
                    }
                    TreeNode t1 = new TreeNode();
                    t1.Text = ss;
                    t1.ImageIndex = 0;
                    t1.SelectedImageIndex = 0;
                    treenodeone.Nodes.Add(t1);
                    fmtreeview.ExpandAll();
                }
            }
        }

        private void Button4Click(object sender, EventArgs e) {
        }


        /// <summary>
        /// Downloads the selected file into the folder in tbpath under the node's own name. It
        /// builds the device path as in Fmdel_ItemClick, sends open (code 1), waits 600 ms for the
        /// 0x01 reply to set rx_num, and on success creates the local file, overwriting any
        /// existing one, and sends code 5; after that each full 0x05 chunk in FmsportDataReceived
        /// writes its data and requests the next.
        /// </summary>
        private void FmupItemClick(object sender, EventArgs e) {
            TreeNode treenodeone = fmtreeview.SelectedNode;
            if (treenodeone == null) {
            }
            else {
                if (treenodeone.ImageIndex == 1) {

                    string[] fname = new string[15];
                    string fname_one = "";
                    string fname_onef = "";
                    fname_onef = treenodeone.Text;
                    textBox1.Text = fname_onef;
                    fname_onef = textBox1.Text;
                    for (int i = 0; i < 15; i++) {
                        fname[i] = treenodeone.Text;
                        if (treenodeone.Parent != null) {
                            treenodeone = treenodeone.Parent;
                        }
                        else {
                            fname_one = fname[i];
                            for (int j = i - 1; j > 0; j--) {
                                fname_one += fname[j] + "/";
                            }
                            fname_one += fname[0];
                            break;
                        }
                    }
                    textBox1.Text = fname_one;
                    fname_one = textBox1.Text;

                    int len = 0;
                    Byte[] data = new Byte[10];
                    lplib send_cn = new lplib();
                    Byte[] data_send = send_cn.lpuart_code_cmd(data, 4, 1, fname_one);
                    len = data_send.Length;
                    if (sp_now) {
                        fmtbshow.AppendText("\r\nFname:" + fname_one);
                        rx_num = 0;
                        fmsport.Write(data_send, 0, len);
                        System.Threading.Thread.Sleep(rx_wait * 10);
                        if (rx_num == 10) {
                            // Path.Combine uses tbpath as typed: "D:/" with "a.bin" gives
                            // "D:/a.bin".
                            fname_onef = Path.Combine(tbpath.Text, fname_onef);
                            fmfs = new System.IO.FileStream(fname_onef, System.IO.FileMode.Create, FileAccess.ReadWrite);
                            fmbw = new BinaryWriter(fmfs);
                            Byte[] data_send1 = send_cn.lpuart_code_cmd(data, 4, 5, fname_one);
                            len = data_send1.Length;
                            file_size = 0;
                            fmProgressBar1.Value = 0;
                            time_user = 0;
                            timer_count.Enabled = true;
                            fmsport.Write(data_send1, 0, len);
                        }
                        else {
                            MessageBox.Show("通信失败-" + rx_num.ToString(), "Error");
                        }
                    }
                    else {
                        MessageBox.Show("No UART!", "Error");
                    }

                }
            }
        }


        /// <summary>
        /// Writes a frame and keeps a copy in send_fifo for Timer_countTick; it restarts the resend
        /// countdown, so only the most recent frame is ever resent.
        /// </summary>
        private void sport_send(byte[] data, int offest, int len) {
            send_fifo_len = len;
            for (int i = 0; i < len; i++) send_fifo[i] = data[offest + i];
            fmsport.Write(data, offest, len);
            send_en = true;
            send_fifo_time = 0;
        }

        /// <summary>
        /// Runs on the UI thread once per timer interval, 100 ms by default. Besides timing
        /// transfers, it resends the saved frame after 100 ticks, about 10 seconds, without a valid
        /// reply and repeats that every 100 ticks until one arrives or the timer is stopped.
        /// </summary>
        private void Timer_countTick(object sender, EventArgs e) {
            time_user += 0.1f;
            if (send_en) {
                send_fifo_time++;
                if (send_fifo_time > 99) {
                    fmsport.Write(send_fifo, 0, send_fifo_len);
                    send_fifo_time = 0;
                    fmtbshow.AppendText("resend data-now:" + file_data_size_now.ToString() + "\r\n");
                }
            }
        }

        /// <summary>
        /// Chooses the local folder that downloaded files are written into.
        /// </summary>
        private void Btn_getpathClick(object sender, EventArgs e) {
            FolderBrowserDialog fileDialog = new FolderBrowserDialog();
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                tbpath.Text = fileDialog.SelectedPath;
            }
        }

        private void Btn_clearClick(object sender, EventArgs e) {
            fmtbshow.Text = "";
        }

        private void Button5Click(object sender, EventArgs e) {

        }
    }
}
