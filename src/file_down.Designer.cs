using System;
using System.Drawing;
using System.Windows.Forms;

namespace stm32gpu {

    partial class file_down {
        private System.ComponentModel.IContainer components = null;
        private Button btn_getpath;
        private Label label2;
        private Timer timer_count;
        private Button button5;
        private ToolStripProgressBar fmProgressBar1;
        private ToolStripStatusLabel tbtimeuser;
        private ToolStripProgressBar tbfapg;
        private ToolStripStatusLabel tbfat;
        private StatusStrip statusStrip1;
        private Button button4;
        private TextBox textBox1;
        private ImageList fmimagelist;
        private TextBox tbpath;
        private Button btn_refresh;
        private TextBox fmtbshow;
        private Button btn_sp;
        private Label label1;
        private ComboBox fm_com;
        private ToolStripMenuItem fmupItem;
        private ToolStripMenuItem fmadds_Item;
        private ToolStripMenuItem fmadd_Item;
        private ToolStripMenuItem fmdel_Item;
        private ContextMenuStrip fmtree_click;
        private TreeView fmtreeview;
        private System.IO.Ports.SerialPort fmsport;
        private Button btn_clear;

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(file_down));
            btn_getpath = new Button();
            label2 = new Label();
            timer_count = new Timer(components);
            button5 = new Button();
            fmProgressBar1 = new ToolStripProgressBar();
            tbtimeuser = new ToolStripStatusLabel();
            tbfapg = new ToolStripProgressBar();
            tbfat = new ToolStripStatusLabel();
            statusStrip1 = new StatusStrip();
            button4 = new Button();
            textBox1 = new TextBox();
            fmimagelist = new ImageList(components);
            tbpath = new TextBox();
            btn_refresh = new Button();
            fmtbshow = new TextBox();
            btn_sp = new Button();
            label1 = new Label();
            fm_com = new ComboBox();
            fmupItem = new ToolStripMenuItem();
            fmadds_Item = new ToolStripMenuItem();
            fmadd_Item = new ToolStripMenuItem();
            fmdel_Item = new ToolStripMenuItem();
            fmtree_click = new ContextMenuStrip(components);
            fmtreeview = new TreeView();
            fmsport = new System.IO.Ports.SerialPort(components);
            btn_clear = new Button();
            statusStrip1.SuspendLayout();
            fmtree_click.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_getpath
            // 
            btn_getpath.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btn_getpath.Location = new Point(761, 5);
            btn_getpath.Margin = new Padding(4);
            btn_getpath.Name = "btn_getpath";
            btn_getpath.Size = new Size(100, 29);
            btn_getpath.TabIndex = 31;
            btn_getpath.Text = "Select";
            btn_getpath.UseVisualStyleBackColor = true;
            btn_getpath.Click += new EventHandler(Btn_getpathClick);
            // 
            // label2
            // 
            label2.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new Point(251, 9);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new Size(151, 20);
            label2.TabIndex = 29;
            label2.Text = "Document Location:";
            label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // timer_count
            // 
            timer_count.Tick += new EventHandler(Timer_countTick);
            // 
            // button5
            // 
            button5.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            button5.Location = new Point(743, 474);
            button5.Margin = new Padding(4);
            button5.Name = "button5";
            button5.Size = new Size(118, 29);
            button5.TabIndex = 28;
            button5.Text = "Data Analysis";
            button5.UseVisualStyleBackColor = true;
            button5.Click += new EventHandler(Button5Click);
            // 
            // fmProgressBar1
            // 
            fmProgressBar1.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            fmProgressBar1.Name = "fmProgressBar1";
            fmProgressBar1.Size = new Size(133, 20);
            // 
            // tbtimeuser
            // 
            tbtimeuser.AutoSize = false;
            tbtimeuser.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbtimeuser.Name = "tbtimeuser";
            tbtimeuser.Size = new Size(100, 22);
            tbtimeuser.Text = "Time:";
            tbtimeuser.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tbfapg
            // 
            tbfapg.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbfapg.Name = "tbfapg";
            tbfapg.Size = new Size(133, 20);
            // 
            // tbfat
            // 
            tbfat.AutoSize = false;
            tbfat.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbfat.Name = "tbfat";
            tbfat.Size = new Size(150, 22);
            tbfat.Text = "Cap.: 0.00MB / 0.00MB";
            tbfat.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // statusStrip1
            // 
            statusStrip1.ImageScalingSize = new Size(20, 20);
            statusStrip1.Items.AddRange(new ToolStripItem[] {
            tbfat,
            tbfapg,
            tbtimeuser,
            fmProgressBar1});
            statusStrip1.Location = new Point(0, 506);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Padding = new Padding(1, 0, 19, 0);
            statusStrip1.Size = new Size(883, 28);
            statusStrip1.TabIndex = 27;
            statusStrip1.Text = "statusStrip1";
            // 
            // button4
            // 
            button4.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            button4.Location = new Point(536, 474);
            button4.Margin = new Padding(4);
            button4.Name = "button4";
            button4.Size = new Size(100, 29);
            button4.TabIndex = 26;
            button4.Text = "Analyze";
            button4.UseVisualStyleBackColor = true;
            button4.Click += new EventHandler(Button4Click);
            // 
            // textBox1
            // 
            textBox1.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            textBox1.Location = new Point(251, 47);
            textBox1.Margin = new Padding(4);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ScrollBars = ScrollBars.Vertical;
            textBox1.Size = new Size(609, 92);
            textBox1.TabIndex = 25;
            // 
            // fmimagelist
            // 
            fmimagelist.ImageStream = ((ImageListStreamer)(resources.GetObject("fmimagelist.ImageStream")));
            fmimagelist.TransparentColor = Color.Transparent;
            fmimagelist.Images.SetKeyName(0, "folder_64px");
            fmimagelist.Images.SetKeyName(1, "document_64px");
            // 
            // tbpath
            // 
            tbpath.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tbpath.Location = new Point(421, 9);
            tbpath.Margin = new Padding(4);
            tbpath.Name = "tbpath";
            tbpath.Size = new Size(331, 25);
            tbpath.TabIndex = 30;
            tbpath.Text = "D:/";
            // 
            // btn_refresh
            // 
            btn_refresh.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btn_refresh.Location = new Point(251, 474);
            btn_refresh.Margin = new Padding(4);
            btn_refresh.Name = "btn_refresh";
            btn_refresh.Size = new Size(100, 29);
            btn_refresh.TabIndex = 24;
            btn_refresh.Text = "Flash";
            btn_refresh.UseVisualStyleBackColor = true;
            btn_refresh.Click += new EventHandler(Btn_refreshClick);
            // 
            // fmtbshow
            // 
            fmtbshow.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            fmtbshow.Location = new Point(251, 147);
            fmtbshow.Margin = new Padding(4);
            fmtbshow.Multiline = true;
            fmtbshow.Name = "fmtbshow";
            fmtbshow.ScrollBars = ScrollBars.Vertical;
            fmtbshow.Size = new Size(609, 318);
            fmtbshow.TabIndex = 23;
            // 
            // btn_sp
            // 
            btn_sp.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btn_sp.Location = new Point(163, 5);
            btn_sp.Margin = new Padding(4);
            btn_sp.Name = "btn_sp";
            btn_sp.Size = new Size(77, 29);
            btn_sp.TabIndex = 22;
            btn_sp.Text = "Connect";
            btn_sp.UseVisualStyleBackColor = true;
            btn_sp.Click += new EventHandler(Btn_spClick);
            // 
            // label1
            // 
            label1.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new Point(13, 5);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(47, 29);
            label1.TabIndex = 21;
            label1.Text = "UART";
            label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // fm_com
            // 
            fm_com.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            fm_com.FormattingEnabled = true;
            fm_com.Location = new Point(63, 10);
            fm_com.Margin = new Padding(4);
            fm_com.Name = "fm_com";
            fm_com.Size = new Size(92, 25);
            fm_com.TabIndex = 20;
            // 
            // fmupItem
            // 
            fmupItem.Name = "fmupItem";
            fmupItem.Size = new Size(138, 24);
            fmupItem.Text = "FindFile";
            fmupItem.Click += new EventHandler(FmupItemClick);
            // 
            // fmadds_Item
            // 
            fmadds_Item.Name = "fmadds_Item";
            fmadds_Item.Size = new Size(138, 24);
            fmadds_Item.Text = "Add Directory";
            fmadds_Item.Click += new EventHandler(Fmadds_ItemClick);
            // 
            // fmadd_Item
            // 
            fmadd_Item.Name = "fmadd_Item";
            fmadd_Item.Size = new Size(138, 24);
            fmadd_Item.Text = "Upload File";
            fmadd_Item.Click += new EventHandler(Fmadd_ItemClick);
            // 
            // fmdel_Item
            // 
            fmdel_Item.Name = "fmdel_Item";
            fmdel_Item.Size = new Size(138, 24);
            fmdel_Item.Text = "Delete";
            fmdel_Item.Click += new EventHandler(Fmdel_ItemClick);
            // 
            // fmtree_click
            // 
            fmtree_click.ImageScalingSize = new Size(20, 20);
            fmtree_click.Items.AddRange(new ToolStripItem[] {
            fmdel_Item,
            fmadd_Item,
            fmadds_Item,
            fmupItem});
            fmtree_click.Name = "fmtree_clilk";
            fmtree_click.Size = new Size(139, 100);
            // 
            // fmtreeview
            // 
            fmtreeview.ContextMenuStrip = fmtree_click;
            fmtreeview.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            fmtreeview.Location = new Point(16, 47);
            fmtreeview.Margin = new Padding(4);
            fmtreeview.Name = "fmtreeview";
            fmtreeview.Size = new Size(225, 454);
            fmtreeview.TabIndex = 19;
            // 
            // fmsport
            // 
            fmsport.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(FmsportDataReceived);
            // 
            // btn_clear
            // 
            btn_clear.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            btn_clear.Location = new Point(383, 474);
            btn_clear.Margin = new Padding(4);
            btn_clear.Name = "btn_clear";
            btn_clear.Size = new Size(100, 29);
            btn_clear.TabIndex = 18;
            btn_clear.Text = "Clear";
            btn_clear.UseVisualStyleBackColor = true;
            btn_clear.Click += new EventHandler(Btn_clearClick);
            // 
            // file_down
            // 
            this.AutoScaleDimensions = new SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(883, 534);
            this.Controls.Add(btn_getpath);
            this.Controls.Add(label2);
            this.Controls.Add(button5);
            this.Controls.Add(statusStrip1);
            this.Controls.Add(button4);
            this.Controls.Add(textBox1);
            this.Controls.Add(tbpath);
            this.Controls.Add(btn_refresh);
            this.Controls.Add(fmtbshow);
            this.Controls.Add(btn_sp);
            this.Controls.Add(label1);
            this.Controls.Add(fm_com);
            this.Controls.Add(fmtreeview);
            this.Controls.Add(btn_clear);
            this.Name = "file_down";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "file_down";
            this.Load += new EventHandler(FormFileManageLoad);
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            fmtree_click.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
