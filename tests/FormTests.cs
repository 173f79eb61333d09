/*
 * NUnit tests that drive Form1 and Form2 through their controls, clicking buttons, setting text
 * and raising protected events by reflection. Device contents come from files the tests write into
 * a fresh temporary current folder before connecting: CBB022HIDSDK.rom for the memory map and
 * CBB022HIDSDK.log for the log. The assertions check what Form1 then shows or draws. A WinForms
 * timer made per test answers modal windows: it records message-box text for the assertions and
 * runs the queued action on a modal Form2.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace BeautoBalancer2Bulider.Tests
{
    [TestFixture]
    public class FormTests
    {
        /// <summary>
        /// Holds the text of each message box the timer closed, in order. Tests that expect no
        /// error assert this stays empty.
        /// </summary>
        private List<string> messages;
        private Timer closer;
        /// <summary>
        /// Set by Edit for the next modal Form2, and cleared before it runs so it runs once.
        /// </summary>
        private Action<Form2> onForm2;
        private Form1 form1;
        private string folder, lastFolder;

        // Dialogs are modal: this timer closes each MessageBox, keeping its text, and hands the
        // Form2 that Form1 opens to onForm2. Each test runs in a fresh current folder, where the
        // stand-in keeps its flash.
        [SetUp]
        public void SetUp()
        {
            messages = new List<string>();
            // A WinForms timer ticks on the UI thread even while MessageBox.Show or ShowDialog
            // runs its own message loop, which is what lets a click that opens a modal window
            // return.
            closer = new Timer { Interval = 50 };
            closer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    // The message box is found by its runtime type name and its text is read from
                    // a private field, so this depends on internal names of the WinForms
                    // implementation in use.
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.Close();
                        // Handles one window per tick and leaves the loop right after acting.
                        return;
                    }
                    // Only modal Form2 windows are handled, so the ones ShowForm2 opens with Show
                    // are left to the test.
                    if (f is Form2 && f.Modal && onForm2 != null)
                    {
                        Action<Form2> act = onForm2;
                        // Cleared before the call because the action may click OK. Any message box
                        // that raises ticks again while Form2 is still open and modal, which would
                        // otherwise repeat the action.
                        onForm2 = null;
                        act((Form2)f);
                        return;
                    }
                }
            };
            closer.Start();
            lastFolder = Environment.CurrentDirectory;
            folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            // Created after the folder change, so whatever Form1 reads or writes lands in the
            // temporary folder.
            form1 = new Form1();
            form1.Show();
        }

        [TearDown]
        public void TearDown()
        {
            // Closing raises Form1_FormClosing, which disconnects if a test left a connection
            // open.
            form1.Close();
            closer.Dispose();
            // Moved back first, since a folder that is still the current directory can't be
            // deleted on Windows.
            Environment.CurrentDirectory = lastFolder;
            Directory.Delete(folder, true);
        }

        private void Click(string button)
        {
            Get<Button>(form1, button).PerformClick();
        }

        private string[] Values()
        {
            // Takes the third column of every row, in row order, which matches param_table's
            // order.
            return Get<ListView>(form1, "listView1").Items.Cast<ListViewItem>().Select(item => item.SubItems[2].Text).ToArray();
        }

        // Double-clicks the row; Form2 gets value and OK, or is closed when value is null.
        private void Edit(int row, string value)
        {
            ListView list = Get<ListView>(form1, "listView1");
            // The double-click handler acts on the selected row, so it must be selected first.
            list.Items[row].Selected = true;
            onForm2 = f =>
            {
                if (value == null)
                {
                    f.Close();
                    return;
                }
                Get<TextBox>(f, "textBox1").Text = value;
                Get<Button>(f, "button1").PerformClick();
            };
            // OnDoubleClick is protected, so it is invoked by reflection. It raises DoubleClick,
            // Form1 shows Form2 modally, and the timer fills it in or closes it. The call returns
            // after the write and reread.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
        }

        private static T Get<T>(Form form, string name) where T : Control
        {
            // Searches nested controls too. A missing name makes [0] throw.
            return (T)form.Controls.Find(name, true)[0];
        }

        private static Form2 ShowForm2(string strParam)
        {
            Form2 f = new Form2();
            f.strParam = strParam;
            // Shown non-modally, so the call returns at once and the test works the controls
            // itself.
            f.Show();
            return f;
        }

        [Test]
        public void Form1ListsEveryParameter()
        {
            ListView list = Get<ListView>(form1, "listView1");
            Assert.AreEqual(Form1.param_table.Length, list.Items.Count);
            for (int i = 0; i < Form1.param_table.Length; i++)
            {
                Assert.AreEqual(Form1.param_table[i].name, list.Items[i].SubItems[0].Text);
                Assert.AreEqual(Form1.param_table[i].type, list.Items[i].SubItems[1].Text);
                Assert.AreEqual("", list.Items[i].SubItems[2].Text);
            }
        }

        [Test]
        public void Form1ConnectsAndReadsEachTypeFromTheFlash()
        {
            // 65536 bytes cover every 16-bit address. Each value is placed with BitConverter at
            // its Param's address and width.
            byte[] rom = new byte[65536];
            Action<int, byte[]> put = (adr, bytes) => bytes.CopyTo(rom, adr);
            foreach (Form1.Param p in Form1.param_table)
            {
                switch (p.type)
                {
                    // 0xFF read as char gives -1 and 0xFE read as unsigned char gives 254, which
                    // checks the sign handling of one-byte types.
                    case "char": put(p.adr, new byte[] { 0xff }); break;
                    case "unsigned char": put(p.adr, new byte[] { 0xfe }); break;
                    case "short": put(p.adr, BitConverter.GetBytes((short)-300)); break;
                    case "unsigned short": put(p.adr, BitConverter.GetBytes((ushort)60000)); break;
                    case "long long": put(p.adr, BitConverter.GetBytes(-5000000000L)); break;
                    case "unsigned long long": put(p.adr, BitConverter.GetBytes(ulong.MaxValue)); break;
                    case "double": put(p.adr, BitConverter.GetBytes(2.5)); break;
                }
            }
            // Written before connecting. The read that follows is expected to show these bytes as
            // each row's Expected text, with no error box.
            File.WriteAllBytes("CBB022HIDSDK.rom", rom);
            Click("button1");
            Assert.AreEqual("接続中", Get<Label>(form1, "label1").Text);
            Click("button3");
            Assert.AreEqual(Form1.param_table.Select(p => Expected[p.type]).ToArray(), Values());
            Assert.IsEmpty(messages);
        }

        /// <summary>
        /// The double goes through ToString so the expected text follows the current culture, as
        /// Form1's does.
        /// </summary>
        private static readonly Dictionary<string, string> Expected = new Dictionary<string, string>
        {
            { "char", "-1" }, { "unsigned char", "254" }, { "short", "-300" }, { "unsigned short", "60000" },
            { "long long", "-5000000000" }, { "unsigned long long", "18446744073709551615" }, { "double", (2.5).ToString() },
        };

        [Test]
        public void Form1WritesTheValueEnteredInForm2()
        {
            Click("button1");
            Click("button3");
            for (int i = 0; i < Form1.param_table.Length; i++)
            {
                Edit(i, Expected[Form1.param_table[i].type]);
            }
            // After every row is written, closing Form2 without OK must neither write nor show a
            // message. The reread then checks that the device holds each value, not just the
            // cells.
            Edit(0, null);
            Click("button3");
            Assert.AreEqual(Form1.param_table.Select(p => Expected[p.type]).ToArray(), Values());
            Assert.IsEmpty(messages);
        }

        [Test]
        public void Form1FlashKeepsValuesAcrossReconnect()
        {
            Click("button1");
            Click("button3");
            Edit(0, "7");
            // 7 is saved to flash before the 9s are written. After reconnecting, row 0 is expected
            // to read 7 and row 1 its unwritten 0, so writes not saved to flash don't survive a
            // reconnect.
            Click("button4");
            Edit(0, "9");
            Edit(1, "9");
            Click("button2");
            Assert.AreEqual("未接続", Get<Label>(form1, "label1").Text);
            Click("button1");
            Click("button3");
            Assert.AreEqual("7", Values()[0]);
            Assert.AreEqual("0", Values()[1]);
        }

        [Test]
        public void Form1InitializeClearsTheMap()
        {
            Click("button1");
            Click("button3");
            Edit(0, "7");
            // Initialize is expected to reset the written 7 to 0 and refresh the row.
            Click("button5");
            Assert.AreEqual("0", Values()[0]);
        }

        [Test]
        public void Form1DrawsTheLog()
        {
            // 前半は最大値、後半は最小値
            byte[] log = new byte[1024];
            // Samples 0 to 255 are 32767 and samples 256 to 511 are -32768. With Form1's mapping,
            // the line runs along row 0 over the left half and along row h-1 over the right half.
            for (int i = 0; i < 512; i++)
            {
                BitConverter.GetBytes(i < 256 ? short.MaxValue : short.MinValue).CopyTo(log, 2 * i);
            }
            File.WriteAllBytes("CBB022HIDSDK.log", log);
            Click("button1");
            Click("button6");
            Bitmap graph = (Bitmap)Get<PictureBox>(form1, "pictureBox1").Image;
            int w = graph.Width, h = graph.Height, line = Color.Blue.ToArgb();
            // w/4 and 3w/4 sit inside each half, away from the vertical jump near w/2. Each check
            // confirms the line is on one edge and not the other.
            Assert.AreEqual(line, graph.GetPixel(w / 4, 0).ToArgb());
            Assert.AreNotEqual(line, graph.GetPixel(w / 4, h - 1).ToArgb());
            Assert.AreEqual(line, graph.GetPixel(3 * w / 4, h - 1).ToArgb());
            Assert.AreNotEqual(line, graph.GetPixel(3 * w / 4, 0).ToArgb());
            Assert.IsEmpty(messages);
        }

        [Test]
        public void Form1TellsWhenNotConnected()
        {
            // Every device button except connect is clicked with no connection. Each must show
            // only the not-connected box, five in all, and leave the values empty.
            foreach (string button in new[] { "button2", "button3", "button4", "button5", "button6" })
            {
                Click(button);
            }
            Assert.AreEqual(Enumerable.Repeat("デバイスに接続されていません", 5).ToArray(), messages);
            Assert.IsTrue(Values().All(v => v == ""));
        }

        [Test]
        public void Form2RadioButtonsConvertTheBase()
        {
            // 255 as unsigned char shows as hex ff under radioButton3, as binary 11111111 under
            // radioButton1, and as decimal 255 again under radioButton2.
            Form2 f = ShowForm2("255|name|unsigned char");
            TextBox text = Get<TextBox>(f, "textBox1");
            Get<RadioButton>(f, "radioButton3").Checked = true;
            Assert.AreEqual("ff", text.Text);
            Get<RadioButton>(f, "radioButton1").Checked = true;
            Assert.AreEqual("11111111", text.Text);
            Get<RadioButton>(f, "radioButton2").Checked = true;
            Assert.AreEqual("255", text.Text);
            // 変換できない値は元の進数に戻る
            text.Text = "1.5";
            // Switching to hex with 1.5 shows exactly one message box, and the text stays as
            // typed.
            Get<RadioButton>(f, "radioButton3").Checked = true;
            Assert.AreEqual(new[] { "変換不可です" }, messages);
            Assert.IsTrue(Get<RadioButton>(f, "radioButton2").Checked);
            Assert.AreEqual("1.5", text.Text);
            f.Close();
        }

        [Test]
        public void Form2OkAndEnterReturnTheDecimalValue()
        {
            Form2 f = ShowForm2("255|name|unsigned char");
            // Hex 7f followed by OK gives decimal 127 in strParam and disposes the form.
            Get<RadioButton>(f, "radioButton3").Checked = true;
            Get<TextBox>(f, "textBox1").Text = "7f";
            Get<Button>(f, "button1").PerformClick();
            Assert.IsTrue(f.IsDisposed);
            Assert.AreEqual("127", f.strParam);

            // 最上位ビットが立った16進数も unsigned long long の範囲内
            f = ShowForm2("0|name|unsigned long long");
            Get<RadioButton>(f, "radioButton3").Checked = true;
            // Sixteen f's are 2^64-1, the largest unsigned long long.
            Get<TextBox>(f, "textBox1").Text = "ffffffffffffffff";
            Get<Button>(f, "button1").PerformClick();
            Assert.IsTrue(f.IsDisposed);
            Assert.AreEqual("18446744073709551615", f.strParam);

            f = ShowForm2("0|name|char");
            TextBox text = Get<TextBox>(f, "textBox1");
            text.Text = "-128";
            // Enter in the text box, raised through protected OnKeyDown, acts like OK. -128 is the
            // lowest char.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(text, new object[] { new KeyEventArgs(Keys.Enter) });
            Assert.IsTrue(f.IsDisposed);
            Assert.AreEqual("-128", f.strParam);
        }

        [Test]
        public void Form2RejectsOutOfRangeAndEmptyValues()
        {
            Form2 f = ShowForm2("1|name|char");
            // 128 is one past char's maximum, and empty text is not a number. Each OK shows a
            // message and keeps the form open.
            foreach (string value in new[] { "128", "" })
            {
                Get<TextBox>(f, "textBox1").Text = value;
                Get<Button>(f, "button1").PerformClick();
                Assert.IsFalse(f.IsDisposed);
            }
            Assert.AreEqual(2, messages.Count);
            StringAssert.StartsWith("正しい値を入力してください", messages[0]);
            f.Close();
            // Closing after the rejected tries gives back the value passed in.
            Assert.AreEqual("1", f.strParam);
        }

        [Test]
        public void Form2ClosedOtherwiseGivesBackTheValuePassedIn()
        {
            Form2 f = ShowForm2("255|name|unsigned char");
            Get<RadioButton>(f, "radioButton3").Checked = true;
            Get<TextBox>(f, "textBox1").Text = "0";
            // Closed without OK, after a base switch and new text, strParam still gives back 255
            // as passed in.
            f.Close();
            Assert.AreEqual("255", f.strParam);
        }

        [Test]
        public void Form2AllowsOnlyDecimalForDouble()
        {
            Form2 f = ShowForm2("0|name|double");
            // The binary and hex bases are disabled for double, and the value goes in and comes
            // back as current-culture decimal text.
            Assert.IsFalse(Get<RadioButton>(f, "radioButton1").Enabled);
            Assert.IsFalse(Get<RadioButton>(f, "radioButton3").Enabled);
            Get<TextBox>(f, "textBox1").Text = (1.5).ToString();
            Get<Button>(f, "button1").PerformClick();
            Assert.AreEqual((1.5).ToString(), f.strParam);
        }
    }
}
