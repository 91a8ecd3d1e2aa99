/*
 * Entry point. It builds the controller before the form, links the two both ways, shows the
 * version and runs the message loop until the form closes.
 */
using System;
using System.Windows.Forms;

namespace ZenriNix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var app = new AppController();
            var frm = new Form1();
            frm.Version.Text = Version.VERSION;
            app.MyForm = frm;
            frm.AppController = app;

            Application.Run(frm);
        }
    }
}
