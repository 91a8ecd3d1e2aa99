/*
 * Event handlers for the main window, each passing work to AppController. That property must be
 * set before the form is shown, which Program does.
 */
using System;
using System.Net.Http;
using System.Windows.Forms;

namespace ZenriNix
{
    public partial class Form1 : Form
    {
        public AppController AppController { get; set; }
        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_FormShown(object sender, EventArgs e)
        {
            // Runs when the form is first shown and blocks in the modal PIN dialog until a code is
            // saved.
            AppController.FormReady();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the listener on every close, whether from Exit or the window frame.
            AppController.Shutdown();
        }
        
        private void exitButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void manageClientsButton_Click(object sender, EventArgs e)
        {
            var theEnteredCode = pinCodeField.Text;
            // The field is cleared before checking, so the entered code does not stay on screen
            // either way.
            pinCodeField.Text = "";

            if (!AppController.OpenManagement(theEnteredCode))
            {
                loginStatusLbl.Text = "Login Incorrect";
                return;
            }
			loginStatusLbl.Text = "";
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }
	}
}
