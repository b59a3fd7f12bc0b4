/*
 * Shows a fixed About dialog with one label and an OK button, also bound to Enter, returning
 * DialogResult.OK.
 */
namespace MailBrowserBackup
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class AboutWnd : Form
    {
        private Label label1;
        private Button OkBtn;

        public AboutWnd()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.OkBtn = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "MailBrowserBackup v0.2";
            this.OkBtn.DialogResult = DialogResult.OK;
            this.OkBtn.Location = new Point(90, 45);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new Size(72, 23);
            this.OkBtn.TabIndex = 1;
            this.OkBtn.Text = "OK";
            this.OkBtn.UseVisualStyleBackColor = true;
            base.AcceptButton = this.OkBtn;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(252, 80);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.OkBtn);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "AboutWnd";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About MailBrowserBackup";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
