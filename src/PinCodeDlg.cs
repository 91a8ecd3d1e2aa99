/*
 * Modal dialog that passes the entered text, lowercased by the field's casing setting, to
 * SetNewPinCode. It closes on success; otherwise it shows the exception message and stays open.
 */
using System;
using System.Windows.Forms;

namespace ZenriNix
{
    public partial class PinCodeDlg : Form
    {
        public AppController    AppController { get; set; }
        public PinCodeDlg()
        {
            InitializeComponent();
        }
        private void PinCodeDlg_Load(object sender, EventArgs e)
        {

        }

        private void pinCodeBtn_Click(object sender, EventArgs e)
        {
            try
            {
                AppController.SetNewPinCode(pinCodeField.Text);
                Close();
            }
            catch(Exception pwError)
            {
                pinCodeStatusLbl.Text = pwError.Message;
            }
        }
    }
}
