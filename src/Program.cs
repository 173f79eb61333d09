/*
 * Starts the WinForms app on an STA thread with visual styles and GDI text rendering, then runs
 * Form1 until that window closes.
 */
using System;
using System.Windows.Forms;

namespace BeautoBalancer2Bulider
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
