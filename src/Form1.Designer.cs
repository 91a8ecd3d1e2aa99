namespace ZenriNix
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.exitButton = new System.Windows.Forms.Button();
            this.manageClientsButton = new System.Windows.Forms.Button();
            this.pinCodeField = new System.Windows.Forms.TextBox();
            this.pinCodeLabel = new System.Windows.Forms.Label();
            this.loginStatusLbl = new System.Windows.Forms.Label();
            this.versionLabel = new System.Windows.Forms.Label();
            this.Version = new System.Windows.Forms.Label();
            this.LoadingLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // exitButton
            // 
            this.exitButton.Location = new System.Drawing.Point(90, 171);
            this.exitButton.Name = "exitButton";
            this.exitButton.Size = new System.Drawing.Size(116, 48);
            this.exitButton.TabIndex = 0;
            this.exitButton.Text = "Exit";
            this.exitButton.UseVisualStyleBackColor = true;
            this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // manageClientsButton
            // 
            this.manageClientsButton.Location = new System.Drawing.Point(90, 86);
            this.manageClientsButton.Name = "manageClientsButton";
            this.manageClientsButton.Size = new System.Drawing.Size(116, 49);
            this.manageClientsButton.TabIndex = 1;
            this.manageClientsButton.Text = "Manage Clients";
            this.manageClientsButton.UseVisualStyleBackColor = true;
			this.manageClientsButton.Click += new System.EventHandler(this.manageClientsButton_Click);
            // 
            // pinCodeField
            // 
            this.pinCodeField.Location = new System.Drawing.Point(90, 27);
            this.pinCodeField.Name = "pinCodeField";
            this.pinCodeField.Size = new System.Drawing.Size(116, 20);
            this.pinCodeField.TabIndex = 2;
			this.pinCodeField.UseSystemPasswordChar = true;
            // 
            // pinCodeLabel
            // 
            this.pinCodeLabel.AutoSize = true;
            this.pinCodeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pinCodeLabel.Location = new System.Drawing.Point(12, 28);
            this.pinCodeLabel.Name = "pinCodeLabel";
            this.pinCodeLabel.Size = new System.Drawing.Size(69, 16);
            this.pinCodeLabel.TabIndex = 3;
            this.pinCodeLabel.Text = "PIN Code:";
            // 
            // loginStatusLbl
            // 
            this.loginStatusLbl.AutoSize = true;
            this.loginStatusLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loginStatusLbl.ForeColor = System.Drawing.Color.Red;
            this.loginStatusLbl.Location = new System.Drawing.Point(93, 54);
            this.loginStatusLbl.Name = "loginStatusLbl";
            this.loginStatusLbl.Size = new System.Drawing.Size(23, 16);
            this.loginStatusLbl.TabIndex = 4;
            this.loginStatusLbl.Text = "     ";
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new System.Drawing.Point(208, 239);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(42, 13);
            this.versionLabel.TabIndex = 5;
            this.versionLabel.Text = "Version";
            // 
            // Version
            // 
            this.Version.AutoSize = true;
            this.Version.Location = new System.Drawing.Point(247, 239);
            this.Version.Name = "Version";
            this.Version.Size = new System.Drawing.Size(35, 13);
            this.Version.TabIndex = 6;
            this.Version.Text = "label3";
            // 
            // LoadingLabel
            // 
            this.LoadingLabel.AutoSize = true;
            this.LoadingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LoadingLabel.Location = new System.Drawing.Point(96, 142);
            this.LoadingLabel.Name = "LoadingLabel";
            this.LoadingLabel.Size = new System.Drawing.Size(66, 16);
            this.LoadingLabel.TabIndex = 7;
            this.LoadingLabel.Text = "Loading...";
            this.LoadingLabel.Visible = false;
            // 
            // Form1
            // 
            this.AcceptButton = this.manageClientsButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.LoadingLabel);
            this.Controls.Add(this.Version);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.loginStatusLbl);
            this.Controls.Add(this.pinCodeLabel);
            this.Controls.Add(this.pinCodeField);
            this.Controls.Add(this.manageClientsButton);
            this.Controls.Add(this.exitButton);
            this.Name = "Form1";
            this.Text = "ZenriNix";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_FormShown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button exitButton;
        private System.Windows.Forms.Button manageClientsButton;
        private System.Windows.Forms.TextBox pinCodeField;
        private System.Windows.Forms.Label pinCodeLabel;
        private System.Windows.Forms.Label loginStatusLbl;
        private System.Windows.Forms.Label versionLabel;
        public System.Windows.Forms.Label Version;
        public System.Windows.Forms.Label LoadingLabel;
    }
}
