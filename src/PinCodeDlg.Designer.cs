namespace ZenriNix
{
    partial class PinCodeDlg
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
            this.pinCodeField = new System.Windows.Forms.TextBox();
            this.pinCodeBtn = new System.Windows.Forms.Button();
            this.pinCodeStatusLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pinCodeField
            // 
            this.pinCodeField.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.pinCodeField.Location = new System.Drawing.Point(12, 12);
            this.pinCodeField.Name = "passwdField";
            this.pinCodeField.Size = new System.Drawing.Size(153, 20);
            this.pinCodeField.TabIndex = 0;
            this.pinCodeField.UseSystemPasswordChar = true;
            // 
            // pinCodeBtn
            // 
            this.pinCodeBtn.Location = new System.Drawing.Point(78, 62);
            this.pinCodeBtn.Name = "pinCodeBtn";
            this.pinCodeBtn.Size = new System.Drawing.Size(87, 41);
            this.pinCodeBtn.TabIndex = 1;
            this.pinCodeBtn.Text = "Set PIN Code";
            this.pinCodeBtn.UseVisualStyleBackColor = true;
            this.pinCodeBtn.Click += new System.EventHandler(this.pinCodeBtn_Click);
            // 
            // pinCodeStatusLbl
            // 
            this.pinCodeStatusLbl.AutoSize = true;
            this.pinCodeStatusLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pinCodeStatusLbl.ForeColor = System.Drawing.Color.Red;
            this.pinCodeStatusLbl.Location = new System.Drawing.Point(21, 35);
            this.pinCodeStatusLbl.Name = "pinCodeStatusLbl";
            this.pinCodeStatusLbl.Size = new System.Drawing.Size(23, 16);
            this.pinCodeStatusLbl.TabIndex = 2;
            this.pinCodeStatusLbl.Text = "     ";
            // 
            // PinCodeDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(252, 132);
            this.Controls.Add(this.pinCodeStatusLbl);
            this.Controls.Add(this.pinCodeBtn);
            this.Controls.Add(this.pinCodeField);
            this.Name = "PinCodeDlg";
            this.Text = "Set Your PIN Code";
            this.Load += new System.EventHandler(this.PinCodeDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox pinCodeField;
        private System.Windows.Forms.Button pinCodeBtn;
        private System.Windows.Forms.Label pinCodeStatusLbl;
    }
}
