/*
 * Shows a fixed table of device parameters and moves their values between the list and the device
 * over HID. Connecting sets a flag that every other button checks first. Reading fills each row's
 * value cell by calling the getter for that row's type. A double-click opens Form2 on a row,
 * writes back a changed value and reads it again. Other buttons save the map to flash, initialize
 * it and reread it, or read the log and draw it into the picture box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BeautoBalancer2Bulider
{
    /// <summary>
    /// Main window. Lists the parameters of param_table, one row each, in the table's order, and
    /// reads, edits and writes them in the device's memory map through HID. A device call made
    /// while not connected, or one whose result is 0, is told in a message box and nothing else
    /// happens.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// One parameter of the device's memory map: its name, its address (0 to 65535) and its C
        /// type name, one of those Form2 checks.
        /// </summary>
        public sealed class Param
        {
            public readonly string name;
            /// <summary>
            /// Each address leaves room for its type's width: for example, short at 2 spans bytes 2
            /// and 3, and unsigned short starts at 4.
            /// </summary>
            public readonly UInt16 adr;
            /// <summary>
            /// Matched against exact strings in ReadParam and WriteParam. A type not listed there
            /// reads as an empty cell and writes as a failed call.
            /// </summary>
            public readonly string type;

            public Param(string name, UInt16 adr, string type)
            {
                this.name = name;
                this.adr = adr;
                this.type = type;
            }
        }

        //パラメータ表（名前, アドレス, 型）
        public static readonly Param[] param_table =
        {
            new Param("param_char", 0, "char"),
            new Param("param_uchar", 1, "unsigned char"),
            new Param("param_short", 2, "short"),
            new Param("param_ushort", 4, "unsigned short"),
            new Param("param_longlong", 8, "long long"),
            new Param("param_ulonglong", 16, "unsigned long long"),
            new Param("param_double", 24, "double"),
        };

        //デバイスのプロダクトID
        private const UInt16 product_id = 0x0001;

        //ログのバイト数（ReadLog は長さを受け取らないので、この大きさで確保する）
        private const int log_size = 1024;

        /// <summary>
        /// Set only after CWRC_Connect returns nonzero, and cleared by the disconnect button and on
        /// closing. IsConnected reads it before any other device call.
        /// </summary>
        private Boolean connected;

        private System.ComponentModel.IContainer components = null;
        private BufferedListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private Button button1;
        private Button button2;
        private Button button3;
        private Button button4;
        private Button button5;
        private Button button6;
        private Label label1;
        private BufferedPictureBox pictureBox1;

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding rows in table order is what lets item.Index pick a param_table entry in ReadAll
        /// and listView1_DoubleClick, so the rows must not be sorted or reordered.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            //値はデバイスから読むまで空欄
            foreach (Param p in param_table)
            {
                listView1.Items.Add(new ListViewItem(new string[] { p.name, p.type, "" }));
            }
        }

        //////////////////////////
        // 型ごとの読み書き
        /////////////////////////
        private static string ReadParam(Param p)
        {
            switch (p.type)
            {
                case "char": return HID.GetMem_SByte(p.adr).ToString();
                case "unsigned char": return HID.GetMem_UByte(p.adr).ToString();
                case "short": return HID.GetMem_SWord(p.adr).ToString();
                case "unsigned short": return HID.GetMem_UWord(p.adr).ToString();
                case "long long": return HID.GetMem_SLongLong(p.adr).ToString();
                case "unsigned long long": return HID.GetMem_ULongLong(p.adr).ToString();
                case "double": return HID.GetMem_Double(p.adr).ToString();
                // An unknown type leaves the cell empty without calling the device.
                default: return "";
            }
        }

        /// <summary>
        /// text is the decimal text Form2 returns, already checked against the type's range.
        /// </summary>
        private static int WriteParam(Param p, string text)
        {
            // Each setter gets a value of the type's own width, parsed as decimal by Convert. Text
            // outside that width's range would make Convert throw OverflowException.
            switch (p.type)
            {
                case "char": return HID.SetMem_SByte(p.adr, Convert.ToSByte(text));
                case "unsigned char": return HID.SetMem_UByte(p.adr, Convert.ToByte(text));
                case "short": return HID.SetMem_SWord(p.adr, Convert.ToInt16(text));
                case "unsigned short": return HID.SetMem_UWord(p.adr, Convert.ToUInt16(text));
                case "long long": return HID.SetMem_SLongLong(p.adr, Convert.ToInt64(text));
                case "unsigned long long": return HID.SetMem_ULongLong(p.adr, Convert.ToUInt64(text));
                case "double": return HID.SetMem_Double(p.adr, Convert.ToDouble(text));
                // Succeeded takes this 0 as a failed call, so an unknown type shows the
                // communication error box.
                default: return 0;
            }
        }

        private void ReadAll()
        {
            // The getters return no status, so nothing here can report a failed read.
            for (int i = 0; i < param_table.Length; i++)
            {
                listView1.Items[i].SubItems[2].Text = ReadParam(param_table[i]);
            }
        }

        /// <summary>
        /// Checks the flag for every device button except connect, and shows the not-connected box
        /// when it is false.
        /// </summary>
        private Boolean IsConnected()
        {
            if (!connected)
            {
                MessageBox.Show("デバイスに接続されていません", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return connected;
        }

        /// <summary>
        /// Any nonzero result counts as success. A 0 shows the error box once and returns false, so
        /// callers can chain this with &amp;&amp;.
        /// </summary>
        private Boolean Succeeded(int result)
        {
            if (result == 0)
            {
                MessageBox.Show("デバイスとの通信に失敗しました", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return result != 0;
        }

        //接続
        private void button1_Click(object sender, EventArgs e)
        {
            // The flag and label change only on a nonzero result, so a failed connect leaves both
            // as they were.
            if (Succeeded(HID.CWRC_Connect(product_id)))
            {
                connected = true;
                label1.Text = "接続中";
            }
        }

        //切断
        private void button2_Click(object sender, EventArgs e)
        {
            if (IsConnected())
            {
                // The disconnect result is not checked, and the flag is cleared either way.
                HID.CWRC_Disconnect();
                connected = false;
                label1.Text = "未接続";
            }
        }

        //読み込み
        private void button3_Click(object sender, EventArgs e)
        {
            if (IsConnected())
            {
                ReadAll();
            }
        }

        //フラッシュに保存
        private void button4_Click(object sender, EventArgs e)
        {
            if (IsConnected())
            {
                Succeeded(HID.CWRC_FlashExecute());
            }
        }

        //初期化して読み直す
        private void button5_Click(object sender, EventArgs e)
        {
            // The && order means there is no initialize call when not connected, and no reread
            // when initialize returns 0.
            if (IsConnected() && Succeeded(HID.CWRC_InitializeExecute()))
            {
                ReadAll();
            }
        }

        /// <summary>
        /// Reads the log as 512 signed 16-bit little-endian samples and draws them as one line,
        /// left to right, the whole 16-bit range over the box's height with zero in the middle.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            byte[] mem = new byte[log_size];
            // Both checks run before any drawing, so on failure the old graph stays in the box.
            if (!IsConnected() || !Succeeded(HID.ReadLog(mem)))
            {
                return;
            }
            int w = pictureBox1.ClientSize.Width, h = pictureBox1.ClientSize.Height;
            Point[] points = new Point[log_size / 2];
            for (int i = 0; i < points.Length; i++)
            {
                // Bytes 2i and 2i+1 form sample i, low byte first. For example, 0x00 then 0x80
                // gives 0x8000, which the Int16 cast turns into -32768.
                Int16 sample = (Int16)(mem[2 * i] | (mem[2 * i + 1] << 8));
                // x spreads the 512 samples over 0 to w-1, so i=0 gives 0 and i=511 gives w-1. y
                // puts 32767 at 0 and -32768 at 65535*(h-1)/65535 = h-1. With h=101 a 0 sample
                // lands at 32767*100/65535 = 49, since integer division rounds down.
                points[i] = new Point(i * (w - 1) / (points.Length - 1), (Int16.MaxValue - sample) * (h - 1) / UInt16.MaxValue);
            }
            Bitmap bmp = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.DrawLines(Pens.Blue, points);
            }
            // The previous bitmap is disposed before being replaced, so repeated clicks don't keep
            // old images.
            if (pictureBox1.Image != null)
            {
                pictureBox1.Image.Dispose();
            }
            pictureBox1.Image = bmp;
        }

        /// <summary>
        /// Opens Form2 on the row. Only a value that comes back changed is written, and the row
        /// then shows what the device holds.
        /// </summary>
        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one row is selected and SelectedItems[0] is that row.
            if (listView1.SelectedItems.Count == 0 || !IsConnected())
            {
                return;
            }
            ListViewItem item = listView1.SelectedItems[0];
            Param p = param_table[item.Index];
            string value = item.SubItems[2].Text;
            using (Form2 form2 = new Form2())
            {
                // Form2 takes value, name and type joined by '|'. It gives back in strParam either
                // the entered value as decimal text or, when closed another way, the value passed
                // in.
                form2.strParam = value + "|" + p.name + "|" + p.type;
                form2.ShowDialog(this);
                // Because this compares text, re-entering the same value skips the write, and a
                // write returning 0 leaves the cell as it was. The using block disposes Form2 on
                // both paths.
                if (form2.strParam == value || !Succeeded(WriteParam(p, form2.strParam)))
                {
                    return;
                }
            }
            // Reading back shows what the device stored rather than what was typed.
            item.SubItems[2].Text = ReadParam(p);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The device is called on the way out only when a connection is open.
            if (connected)
            {
                HID.CWRC_Disconnect();
                connected = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls and wires every handler. Load is hooked here, so the rows
        /// appear when the form is first shown rather than in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView1 = new BufferedListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.button4 = new Button();
            this.button5 = new Button();
            this.button6 = new Button();
            this.label1 = new Label();
            this.pictureBox1 = new BufferedPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new Point(12, 41);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(536, 200);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            this.listView1.DoubleClick += new EventHandler(this.listView1_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "名前";
            this.columnHeader1.Width = 180;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "型";
            this.columnHeader2.Width = 120;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "値";
            this.columnHeader3.Width = 150;
            // 
            // button1
            // 
            this.button1.Location = new Point(12, 12);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "接続";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new Point(93, 12);
            this.button2.Name = "button2";
            this.button2.Size = new Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "切断";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new Point(174, 12);
            this.button3.Name = "button3";
            this.button3.Size = new Size(75, 23);
            this.button3.TabIndex = 3;
            this.button3.Text = "読み込み";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new Point(255, 12);
            this.button4.Name = "button4";
            this.button4.Size = new Size(75, 23);
            this.button4.TabIndex = 4;
            this.button4.Text = "フラッシュ";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // button5
            // 
            this.button5.Location = new Point(336, 12);
            this.button5.Name = "button5";
            this.button5.Size = new Size(75, 23);
            this.button5.TabIndex = 5;
            this.button5.Text = "初期化";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new EventHandler(this.button5_Click);
            // 
            // button6
            // 
            this.button6.Location = new Point(417, 12);
            this.button6.Name = "button6";
            this.button6.Size = new Size(75, 23);
            this.button6.TabIndex = 6;
            this.button6.Text = "ログ";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new EventHandler(this.button6_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(500, 17);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "未接続";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox1.Location = new Point(12, 247);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(536, 150);
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(560, 409);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.listView1);
            this.Name = "Form1";
            this.Text = "パラメータ一覧";
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}//namespace
