using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace BeautoBalancer2Bulider.Tests
{
    [TestFixture]
    public class FormTests
    {
        private List<string> messages;
        private Timer closer;

        // MessageBox is modal: this timer closes each one and keeps its text.
        [SetUp]
        public void SetUp()
        {
            messages = new List<string>();
            closer = new Timer { Interval = 50 };
            closer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.Close();
                        return;
                    }
                }
            };
            closer.Start();
        }

        [TearDown]
        public void TearDown()
        {
            closer.Dispose();
        }

        private static T Get<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        private static Form2 ShowForm2(string strParam)
        {
            Form2 f = new Form2();
            f.strParam = strParam;
            f.Show();
            return f;
        }

        [Test]
        public void Form1ListsEveryParameter()
        {
            using (Form1 f = new Form1())
            {
                f.Show();
                ListView list = Get<ListView>(f, "listView1");
                Assert.AreEqual(Form1.param_table.Length, list.Items.Count);
                for (int i = 0; i < Form1.param_table.Length; i++)
                {
                    Assert.AreEqual(Form1.param_table[i].name, list.Items[i].SubItems[0].Text);
                    Assert.AreEqual(Form1.param_table[i].type, list.Items[i].SubItems[1].Text);
                    Assert.AreEqual("", list.Items[i].SubItems[2].Text);
                }
            }
        }

        [Test]
        public void Form2RadioButtonsConvertTheBase()
        {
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
            Get<RadioButton>(f, "radioButton3").Checked = true;
            Get<TextBox>(f, "textBox1").Text = "7f";
            Get<Button>(f, "button1").PerformClick();
            Assert.IsTrue(f.IsDisposed);
            Assert.AreEqual("127", f.strParam);

            f = ShowForm2("0|name|char");
            TextBox text = Get<TextBox>(f, "textBox1");
            text.Text = "-128";
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(text, new object[] { new KeyEventArgs(Keys.Enter) });
            Assert.IsTrue(f.IsDisposed);
            Assert.AreEqual("-128", f.strParam);
        }

        [Test]
        public void Form2RejectsOutOfRangeAndEmptyValues()
        {
            Form2 f = ShowForm2("1|name|char");
            foreach (string value in new[] { "128", "" })
            {
                Get<TextBox>(f, "textBox1").Text = value;
                Get<Button>(f, "button1").PerformClick();
                Assert.IsFalse(f.IsDisposed);
            }
            Assert.AreEqual(2, messages.Count);
            StringAssert.StartsWith("正しい値を入力してください", messages[0]);
            f.Close();
            Assert.AreEqual("1", f.strParam);
        }

        [Test]
        public void Form2ClosedOtherwiseGivesBackTheValuePassedIn()
        {
            Form2 f = ShowForm2("255|name|unsigned char");
            Get<RadioButton>(f, "radioButton3").Checked = true;
            Get<TextBox>(f, "textBox1").Text = "0";
            f.Close();
            Assert.AreEqual("255", f.strParam);
        }

        [Test]
        public void Form2AllowsOnlyDecimalForDouble()
        {
            Form2 f = ShowForm2("0|name|double");
            Assert.IsFalse(Get<RadioButton>(f, "radioButton1").Enabled);
            Assert.IsFalse(Get<RadioButton>(f, "radioButton3").Enabled);
            Get<TextBox>(f, "textBox1").Text = (1.5).ToString();
            Get<Button>(f, "button1").PerformClick();
            Assert.AreEqual((1.5).ToString(), f.strParam);
        }
    }
}
