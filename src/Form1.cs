using System;
using System.Drawing;
using System.Windows.Forms;

namespace BeautoBalancer2Bulider
{
    /// <summary>
    /// Main window. Lists the parameters of param_table, one row each, in the table's order.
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
            public readonly UInt16 adr;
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

        private System.ComponentModel.IContainer components = null;
        private BufferedListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            //値はデバイスから読むまで空欄
            foreach (Param p in param_table)
            {
                listView1.Items.Add(new ListViewItem(new string[] { p.name, p.type, "" }));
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

        private void InitializeComponent()
        {
            this.listView1 = new BufferedListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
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
            this.listView1.Size = new Size(460, 200);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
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
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 253);
            this.Controls.Add(this.listView1);
            this.Name = "Form1";
            this.Text = "パラメータ一覧";
            this.Load += new EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
        }
    }
}//namespace
