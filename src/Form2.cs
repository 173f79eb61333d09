/*
 * A dialog that edits one numeric value as text, shows it in binary, decimal or hexadecimal, and
 * accepts it only if it fits a named C type. Before the dialog opens, strParam must hold
 * "value|name|type". Form2_Load splits that string, shows the name, and turns off binary and hex
 * for "double". The radio handlers convert the text between bases through data2or10or16, and
 * num_type records which base is on screen. On OK or Enter, InputNum converts the text back to
 * decimal, checks its range against the type, and only then stores it in strParam and closes; any
 * other close puts back the original value through closing_flag and strParam_tmp.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BeautoBalancer2Bulider
{
    public class Form2 : Form
    {

        /// <summary>
        /// Holds the packed input until Form2_Load runs and the bare value text after that. Each
        /// successful base switch overwrites it with the converted text, and an accepted OK leaves
        /// it in decimal.
        /// </summary>
        private String _strParam;
        /// <summary>
        /// Set only by a successful InputNum, so Form2_FormClosing can tell an OK close from every
        /// other kind of close.
        /// </summary>
        private Boolean closing_flag;

        private System.ComponentModel.IContainer components = null;
        private TextBox textBox1;
        private Button button1;
        private Label label1;
        private Label label2;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private Label label3;

        public string strParam
        {
            get
            {
                return _strParam;
            }

            set
            {
                _strParam = value;
            }
        }
        /// <summary>
        /// Base shown in textBox1: 2, 10 or 16. Each radio handler compares against it so the same
        /// base is never converted twice, and ReturnCheckBox reads it to undo a failed switch.
        /// </summary>
        private int num_type = 10;
        /// <summary>
        /// After Form2_Load this holds the Split parts. Index 0 keeps the original value so a
        /// cancelled close can restore it.
        /// </summary>
        string[] strParam_tmp = new string[2];
        string strParam_name = "", strParam_type = "";
        public Form2()
        {
            InitializeComponent();
            // FixedSingle gives a border the user cannot drag to resize.
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
        }

        public sealed class Validation
        {
            /// <summary>
            /// Returns true when the value has a fractional part: 2.5 leaves 0.5 after Floor, and
            /// so does -2.5, because Floor gives -3; 3.0 and -4.0 leave 0 and return false.
            /// </summary>
            public static bool IsDecimal(Double dValue)
            {
                if ((dValue - Math.Floor(dValue)) != 0)
                {
                    return true;
                }

                return false;
            }
        }//Validation

        private void Form2_Load(object sender, EventArgs e)
        {
            closing_flag = false;
            num_type = 10;  //表示時は10進数にしておく
            // Checking the decimal button here triggers no conversion, because num_type is already
            // 10 and its handler skips.
            radioButton2.Checked = true;
            // strParam must have at least three '|'-separated parts here, or the index reads below
            // throw.
            strParam_tmp = strParam.Split('|');
            strParam = strParam_tmp[0];
            strParam_name = strParam_tmp[1];
            strParam_type = strParam_tmp[2];
            // Base conversion runs through Int64, so "double" is shown only in decimal; label2
            // shows the base prefix and is hidden as well.
            if (strParam_type == "double")
            {
                radioButton1.Enabled = false;   //2進数
                radioButton3.Enabled = false;   //16進数
                label2.Visible = false;
            }
            else
            {
                radioButton1.Enabled = true;   //2進数
                radioButton3.Enabled = true;   //16進数
                label2.Visible = true;
            }
            label3.Text = strParam_name;
            this.textBox1.Text = strParam;
            // With all text selected, the first keystroke replaces the whole value.
            this.textBox1.SelectAll();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            InputNum();
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter accepts the value the same way the OK button does.
            if (e.KeyCode == Keys.Enter)
            {
                InputNum();
            }
        }

        private void InputNum()
        {
            string data = textBox1.Text;
            //入力された文字列を2進数・16進数から10進数に書き換え
            try
            {
                // Binary or hex text is turned into decimal first, so the range checks below read
                // only one format, while decimal text passes through unchanged. For example,
                // "11111111" in binary becomes "255", which passes "unsigned char" but fails
                // "char".
                if (num_type == 2)    //2進数
                {
                    data = ToDecimalText(Convert.ToInt64(data, 2));
                }
                else if (num_type == 16)    //16進数
                {
                    // Sixteen hex digits with the top bit set read as negative: "ffffffffffffff80"
                    // becomes "-128", which passes "char". For "unsigned long long" they read
                    // unsigned.
                    data = ToDecimalText(Convert.ToInt64(data, 16));
                }
            }
            catch
            {
                // A parse failure, such as a digit that does not belong to the base, shows the
                // error and returns; the dialog stays open and strParam is unchanged.
                ShowErrorDialog();
                data = strParam;
                return;
            }

            //型に合った数値入力(sbyteとかそこら辺)
            if (strParam_type == "char")    //-128～127
            {
                // Each branch parses only to test the range: when the parse throws, as with "300"
                // for "char" or "-1" for an unsigned type, the dialog stays open. The parsed value
                // is discarded and the text itself is what gets kept.
                try
                {
                    Convert.ToSByte(data);
                }
                catch
                {
                    ShowErrorDialog();
                    data = strParam;
                    return;
                }
            }
            else if (strParam_type == "unsigned char")     //0～255
            {
                try
                {
                    Convert.ToByte(data);
                }
                catch
                {
                    ShowErrorDialog();
                    data = strParam;
                    return;
                }
            }
            else if (strParam_type == "short")      //-32,768 ～ 32,767
            {
                try
                {
                    Convert.ToInt16(data);
                }
                catch
                {
                    ShowErrorDialog();
                    data = strParam;
                    return;
                }
            }
            else if (strParam_type == "unsigned short")     //0～65,535
            {
                try
                {
                    Convert.ToUInt16(data);
                }
                catch
                {
                    ShowErrorDialog();
                    data = strParam;
                    return;
                }
            }
            else if (strParam_type == "double")             //4.9E-324～1.7E+308
            {
                try
                {
                    Convert.ToDouble(data);
                }
                catch
                {
                    ShowErrorDialog();
                    data = strParam;
                    return;
                }
            }
            else if (strParam_type == "long long")      //-9,223,372,036,854,775,808～ 9,223,372,036,854,775,807
            {
                try
                {
                    Convert.ToInt64(data);
                }
                catch
                {
                    ShowErrorDialog();
                    data = strParam;
                    return;
                }
            }
            else if (strParam_type == "unsigned long long")       //0～18,446,744,073,709,551,615
            {
                try
                {
                    // ToDecimalText has already read hex for this type as unsigned, so
                    // "ffffffffffffffff" arrives here as "18446744073709551615" and passes.
                    Convert.ToUInt64(data);
                }
                catch
                {
                    ShowErrorDialog();
                    data = strParam;
                    return;
                }
            }

            // closing_flag must be set before Close, because Close raises FormClosing, which would
            // otherwise overwrite the value just accepted with the original one.
            closing_flag = true;
            strParam = data;
            this.Close();
        }//inputNum


        //////////////////////////
        // ラジオボタン切り替え
        /////////////////////////
        public string data2or10or16(string text, int from_type, int to_type)   //from_typeからto_typeに変換。2なら2進数・・・
        {
            //変換できない場合はerrorを出して、変換していない値を表示
            try
            {
                // Empty text is returned unchanged. On failure a message is shown and "ERROR" is
                // returned, which the radio handlers test for. Any from_type other than 2 or 10 is
                // read as hexadecimal.
                if (text != "")
                {
                    if (from_type == 2)
                    {
                        if (to_type == 10)
                        {
                            // Binary to hex skips ToDecimalText, since Convert.ToString with base
                            // 16 prints the raw Int64 bits.
                            text = ToDecimalText(Convert.ToInt64(text, 2));
                        }
                        else
                            text = Convert.ToString(Convert.ToInt64(text, 2), 16);
                    }
                    else if (from_type == 10)
                    {
                        // Negative decimals come out as 64-bit two's complement: "-1" gives 64
                        // ones in binary and "ffffffffffffffff" in hex. For example, "10" gives
                        // "1010".
                        if (to_type == 2)
                            text = Convert.ToString(FromDecimalText(text), 2);
                        else
                            text = Convert.ToString(FromDecimalText(text), 16);
                    }
                    else//16進数
                    {
                        // For example, "ff" gives "255" in decimal and "11111111" in binary.
                        if (to_type == 10)
                            text = ToDecimalText(Convert.ToInt64(text, 16));
                        else
                            text = Convert.ToString(Convert.ToInt64(text, 16), 2);
                    }
                }
            }
            catch
            {
                // The calling handler sees "ERROR" and puts the previous radio button back.
                MessageBox.Show("変換不可です");
                text = "ERROR";
            }

            return text;
        }

        /// <summary>
        /// Decimal text of a value that went through Int64. An "unsigned long long" keeps its 64
        /// bits there, so its text is read unsigned: 64 ones give "18446744073709551615", not "-1".
        /// </summary>
        private string ToDecimalText(Int64 value)
        {
            if (strParam_type == "unsigned long long")
                return unchecked((UInt64)value).ToString();
            return value.ToString();
        }

        /// <summary>
        /// Decimal text into Int64; an "unsigned long long" is read unsigned and keeps its bits.
        /// </summary>
        private Int64 FromDecimalText(string text)
        {
            // For example, "18446744073709551615" becomes -1 here, and Convert.ToString then
            // prints it as 64 ones in binary.
            if (strParam_type == "unsigned long long")
                return unchecked((Int64)Convert.ToUInt64(text));
            return Convert.ToInt64(text);
        }

        /// <summary>
        /// CheckedChanged fires on the button losing the check as well as the one gaining it. Only
        /// the newly checked button acts, and the num_type test skips a base that is already shown.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            string data = "";
            if (num_type != 2)  //変更がないならスキップ
            {
                if (this.radioButton1.Checked)
                {
                    data = data2or10or16(textBox1.Text, num_type, 2);
                    if (data == "ERROR")
                    {
                        // num_type still names the old base, so ReturnCheckBox re-checks that
                        // button. Its handler then sees no change and skips, which leaves the text
                        // as it was.
                        ReturnCheckBox();
                        return;
                    }
                    // strParam follows the text in the new base; Form2_FormClosing restores the
                    // original if the dialog is not closed through InputNum.
                    strParam = data;
                    textBox1.Text = strParam;
                    this.textBox1.SelectAll();
                    label2.Text = "0b";
                    // num_type changes only after a successful conversion, so a failure leaves it
                    // at the old base.
                    num_type = 2;
                }
            }
        }

        /// <summary>
        /// Follows the same steps as radioButton1_CheckedChanged, converting to decimal and showing
        /// the "0d" prefix.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            string data = "";
            if (num_type != 10)  //変更がないならスキップ
            {
                if (this.radioButton2.Checked)
                {
                    data = data2or10or16(textBox1.Text, num_type, 10);
                    if (data == "ERROR")
                    {
                        ReturnCheckBox();
                        return;
                    }
                    strParam = data;
                    textBox1.Text = strParam;
                    this.textBox1.SelectAll();
                    label2.Text = "0d";
                    num_type = 10;
                }
            }
        }

        /// <summary>
        /// Follows the same steps as radioButton1_CheckedChanged, converting to hex and showing the
        /// "0x" prefix.
        /// </summary>
        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            string data = "";
            if (num_type != 16)  //変更がないならスキップ
            {
                if (this.radioButton3.Checked)
                {
                    data = data2or10or16(textBox1.Text, num_type, 16);
                    if(data=="ERROR")
                    {
                        ReturnCheckBox();
                        return;
                    }
                    strParam = data;
                    textBox1.Text = strParam;
                    this.textBox1.SelectAll();
                    label2.Text = "0x";
                    num_type = 16;
                }
            }
        }

        /// <summary>
        /// Every rejection in InputNum uses this message; it only informs, and the dialog and its
        /// text stay as they are.
        /// </summary>
        private void ShowErrorDialog()
        {
            MessageBox.Show(
                "正しい値を入力してください\n\n・型(char等）に合う数値ですか？\n・整数型に実数型を入力していませんか？\n・全角が含まれていませんか？",
                "正しい値を入力してください",MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


        /// <summary>
        /// Any num_type other than 2 or 10 selects the hex button. Setting Checked raises
        /// CheckedChanged, which the handlers ignore because num_type already matches.
        /// </summary>
        private void ReturnCheckBox()
        {
            if(num_type==2)
            {
                if (!this.radioButton1.Checked)
                    this.radioButton1.Checked = true;
            }
            else if(num_type==10)
            {
                if (!this.radioButton2.Checked)
                    this.radioButton2.Checked = true;
            }
            else
            {
                if(!this.radioButton3.Checked)
                    this.radioButton3.Checked = true;
            }
        }

        //////////////////////////
        // ウィンドウ閉じた際の挙動
        /////////////////////////
        private void Form2_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close from the title bar, or any close without a successful InputNum before it,
            // brings back the value part of the original input and drops any base switches.
            if (!closing_flag)      //OKボタンではない形(右上のxボタンなど)で閉じられたとき
            {
                strParam = strParam_tmp[0];
            }
        }

        /// <summary>
        /// Disposes the components container only on an explicit Dispose, then lets the base form
        /// release its controls and handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the Load, FormClosing, KeyDown, Click and CheckedChanged
        /// handlers. radioButton2 starts checked, which matches num_type 10 and label2's "0d".
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form2));
            this.textBox1 = new TextBox();
            this.button1 = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.radioButton1 = new RadioButton();
            this.radioButton2 = new RadioButton();
            this.radioButton3 = new RadioButton();
            this.label3 = new Label();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(41, 93);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(111, 19);
            this.textBox1.TabIndex = 0;
            this.textBox1.KeyDown += new KeyEventHandler(this.textBox1_KeyDown);
            // 
            // button1
            // 
            this.button1.Location = new Point(158, 90);
            this.button1.Name = "button1";
            this.button1.Size = new Size(58, 25);
            this.button1.TabIndex = 1;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(14, 71);
            this.label1.Name = "label1";
            this.label1.Size = new Size(101, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "値を入力してください";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(22, 96);
            this.label2.Name = "label2";
            this.label2.Size = new Size(17, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "0d";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new Point(14, 39);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new Size(53, 16);
            this.radioButton1.TabIndex = 4;
            this.radioButton1.Text = "2進数";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Checked = true;
            this.radioButton2.Location = new Point(73, 39);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new Size(59, 16);
            this.radioButton2.TabIndex = 5;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "10進数";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new Point(138, 39);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new Size(59, 16);
            this.radioButton3.TabIndex = 6;
            this.radioButton3.Text = "16進数";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.CheckedChanged += new EventHandler(this.radioButton3_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("MS UI Gothic", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.label3.Location = new Point(11, 14);
            this.label3.Name = "label3";
            this.label3.Size = new Size(41, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "name";
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(226, 125);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.radioButton3);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form2";
            this.Text = "値の変更";
            this.FormClosing += new FormClosingEventHandler(this.Form2_FormClosing);
            this.Load += new EventHandler(this.Form2_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }


    }
}//namespace
