/*
 * Backs up the existing folders of one program's profile into a zip archive, or extracts such an
 * archive back into them, on a BackgroundWorker while a small window without a close box shows
 * what is happening. Backup and Restore both go through Start, which stores the direction and
 * archive path in fields that DoWork later reads. Each part row of ProfilePath maps to one
 * top-level folder in the archive, named after the part. On completion the window hides, IsBusy is
 * cleared, any error is shown in a message box, and after a restore MainWnd's lists are refreshed.
 */
namespace MailBrowserBackup
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Ionic.Zip;

    // The "please wait" window of one supported program: it backs up and restores that program's profile.
    public class WaitWnd : Form
    {
        // Row 0: {name shown in the lists, process name, ""}; row i >= 1: {part name, base folder, folder under it}.
        public string[,] ProfilePath;
        /// <summary>
        /// Must be set before a restore finishes, since completion calls its
        /// UpdateCheckedListBoxes.
        /// </summary>
        public MainWnd Form1;
        /// <summary>
        /// Only ever cleared in this class, on completion; the caller marks the window busy.
        /// </summary>
        public bool IsBusy;
        public string NameOfProcess;
        /// <summary>
        /// Used in the progress text, the backup file name, the zip comment and the error box
        /// caption.
        /// </summary>
        public string NameOfProgram;
        /// <summary>
        /// Set by Start, then read by the worker and the completion handler.
        /// </summary>
        private string ArchivePath;
        private bool Restoring;
        private Label label1;
        private BackgroundWorker backgroundWorker1;

        public WaitWnd()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Row i's base folder joined with its sub folder, such as the roaming folder plus
        /// "Mozilla"; row 0 is not a part.
        /// </summary>
        private string PartFolder(int i)
        {
            return Path.Combine(this.ProfilePath[i, 1], this.ProfilePath[i, 2]);
        }

        /// <summary>
        /// True as soon as one part folder exists; with only row 0 there are no parts and the
        /// result is false.
        /// </summary>
        public bool CheckProfileFolder()
        {
            for (int i = 1; i < this.ProfilePath.GetLength(0); i++)
            {
                if (Directory.Exists(this.PartFolder(i)))
                {
                    return true;
                }
            }
            return false;
        }

        public bool CheckIfRunning()
        {
            return Process.GetProcessesByName(this.NameOfProcess).Length > 0;
        }

        public void Backup()
        {
            // Plain concatenation, so WhereToSavePath must end with a separator: "D:\Backups\" and
            // "Firefox" give "D:\Backups\Firefox.mbb".
            this.Start(false, MainWnd.WhereToSavePath + this.NameOfProgram + ".mbb", "Backing up ");
        }

        public void Restore(string archive)
        {
            this.Start(true, archive, "Restoring ");
        }

        /// <summary>
        /// Must not run again before completion: RunWorkerAsync throws while the worker is busy,
        /// after the fields are already replaced.
        /// </summary>
        private void Start(bool restoring, string archive, string doing)
        {
            this.Restoring = restoring;
            this.ArchivePath = archive;
            this.label1.Text = doing + this.NameOfProgram + ", please wait...";
            // Shown non-modally so the caller's message loop keeps running and can deliver the
            // completion event.
            base.Show();
            this.backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread; any exception thrown here reaches the completion handler as
        /// e.Error.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!this.Restoring)
            {
                using (ZipFile zip = new ZipFile())
                {
                    zip.Comment = this.NameOfProgram;
                    // Missing part folders are skipped, so an archive may hold fewer parts than
                    // ProfilePath lists.
                    for (int i = 1; i < this.ProfilePath.GetLength(0); i++)
                    {
                        if (Directory.Exists(this.PartFolder(i)))
                        {
                            // The part name becomes the top folder of its files, as in
                            // "OutlookProfilePart1/sub/mail.pst".
                            zip.AddDirectory(this.PartFolder(i), this.ProfilePath[i, 0]);
                        }
                    }
                    // Fails if the folder of ArchivePath does not exist, which surfaces as the
                    // error box.
                    zip.Save(this.ArchivePath);
                }
                return;
            }
            using (ZipFile zip = ZipFile.Read(this.ArchivePath))
            {
                for (int i = 1; i < this.ProfilePath.GetLength(0); i++)
                {
                    // The trailing slash keeps "Part1" from matching entries of "Part10".
                    string part = this.ProfilePath[i, 0] + "/";
                    // The trailing separator keeps a sibling such as "OutlookOld" from passing the
                    // prefix check below.
                    string folder = Path.GetFullPath(this.PartFolder(i)) + Path.DirectorySeparatorChar;
                    foreach (ZipEntry entry in zip)
                    {
                        if (!entry.FileName.StartsWith(part))
                        {
                            continue;
                        }
                        // GetFullPath resolves "..", so "Part1/../x.txt" lands in the parent of
                        // the part folder.
                        string target = Path.GetFullPath(Path.Combine(folder, entry.FileName.Substring(part.Length)));
                        // Appending a separator lets the part folder itself pass while any path
                        // outside it fails; the comparison is ordinal and case-sensitive.
                        if (!(target + Path.DirectorySeparatorChar).StartsWith(folder, StringComparison.Ordinal))
                        {
                            // Aborts the whole restore; files already written stay.
                            throw new IOException(entry.FileName + " would be written outside the profile folder " + this.PartFolder(i) + ".");
                        }
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        // Parent folders are made here because a file entry may come without its
                        // directory entries.
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        // File.Create truncates an existing file, so restored files replace
                        // current ones; files absent from the archive are left alone.
                        using (FileStream stream = File.Create(target))
                        {
                            entry.Extract(stream);
                        }
                    }
                }
            }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            base.Hide();
            this.IsBusy = false;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, this.NameOfProgram, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Restored folders may make programs appear in MainWnd's lists; a backup changes
            // nothing there.
            if (this.Restoring)
            {
                this.Form1.UpdateCheckedListBoxes();
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.backgroundWorker1 = new BackgroundWorker();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 20);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(300, 60);
            base.ControlBox = false;
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Name = "WaitWnd";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "MailBrowserBackup";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
