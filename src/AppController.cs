/*
 * Connects the main form, the PIN check and a local HTTP listener. The constructor hands the
 * dispatcher's HandleRequest to the web server with a fixed localhost prefix, but no requests are
 * accepted until OpenManagement calls Run. FormReady keeps showing the PIN dialog until a
 * "pincode" setting exists. SetNewPinCode stores the code as a base64 SHA-256 hash, and
 * ValidatePinCode recomputes that same encoding to compare. After a match, OpenManagement starts
 * serving, shows the loading label and opens the management page. DispatcherContacted hides the
 * label, and Shutdown stops the server.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace ZenriNix
{
    public class AppController
    {
        SimpleWebServer     webServer;
        WebDispatcher       webDispatcher;
        public Form1        MyForm { get; set; }
        public AppController()
        {
            webDispatcher = new WebDispatcher();
            // Gives the dispatcher a reference back to this controller.
            webDispatcher.Controller = this;

            webServer = new SimpleWebServer(webDispatcher.HandleRequest,
                                                "http://localhost:9999/telnotec/");
        }
        public void FormReady()
        {
            // Closing the dialog without saving a code brings it back. Configuration.Set writes
            // the setting at once, so the loop ends right after SetNewPinCode succeeds.
            while (!Configuration.Singleton.ContainsSetting("pincode"))
            {
                var dlg = new PinCodeDlg();
                dlg.AppController = this;
                dlg.ShowDialog();
            }
        }

        public void SetNewPinCode(string pincode)
        {
            try
            {
                if (pincode.Trim() == "") throw new Exception("Can't be blank");
                var hash = Ciphers.PasswordHash(pincode);
                Configuration.Singleton.Set("pincode", Convert.ToBase64String(hash));
            }
            catch(Exception error)
            {
                // Only the blank-input message reaches the dialog unchanged. Any other failure,
                // such as a file write error inside Set, is shown as "System error".
                if (error.Message == "Can't be blank") throw error;
                throw new Exception("System error");
            }
        }

        public bool OpenManagement(string pincode)
        {
            if (ValidatePinCode(pincode))
            {
                // Run returns at once when already running, so a second successful login does not
                // start a second accept loop.
                webServer.Run();
                webDispatcher.ActivateManagement();

                MyForm.LoadingLabel.Visible = true;
                var manageUrl = "http://localhost:9999/telnotec/manage.html";
                // Mono cannot start a URL by itself, so the desktop's opener is asked instead.
                try { Process.Start(manageUrl); }
                catch (System.ComponentModel.Win32Exception) { Process.Start("xdg-open", manageUrl); }
                return true;
            }
            return false;
        }

        bool ValidatePinCode(string pincode)
        {
            string actualHash = Configuration.Singleton.Get("pincode");
            // When no PIN is stored, Get returns null and this comparison never matches, so login
            // fails.
            if (Convert.ToBase64String(Ciphers.PasswordHash(pincode)) != actualHash)
                return false;

            return true;
        }

        public void DispatcherContacted()
        {
            // Invoke moves the change onto the UI thread, since the caller may be a web-server
            // pool thread.
            MyForm.LoadingLabel.Invoke((MethodInvoker)delegate
            {
                MyForm.LoadingLabel.Visible = false;
            });
        }
        public void Shutdown()
        {
            webServer.Stop();
        }
    }
}
