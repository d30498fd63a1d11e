namespace WindowsFormsTestPDFXstuff
{
    partial class PopUpPDFInputForm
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
            this.textBoxPDFInputText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxPDFInputText
            // 
            this.textBoxPDFInputText.Font = new System.Drawing.Font("Arial", 12F);
            this.textBoxPDFInputText.Location = new System.Drawing.Point(0, 0);
            this.textBoxPDFInputText.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxPDFInputText.Name = "textBoxPDFInputText";
            this.textBoxPDFInputText.Size = new System.Drawing.Size(580, 26);
            this.textBoxPDFInputText.TabIndex = 1;
            this.textBoxPDFInputText.TextChanged += new System.EventHandler(this.textBoxPDFInputText_TextChanged);
            this.textBoxPDFInputText.GotFocus += new System.EventHandler(this.textBoxPDFInputText_GotFocus);
            this.textBoxPDFInputText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxPDFInputText_KeyDown);
            // 
            // PopUpPDFInputForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(592, 49);
            this.ControlBox = false;
            this.Controls.Add(this.textBoxPDFInputText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopUpPDFInputForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Input Text";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox textBoxPDFInputText;
    }
}
