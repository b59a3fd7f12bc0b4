/*
 * Drives MainWnd and its WaitWnd windows against real profile folders under the user's special
 * folders, checking which programs are listed, select-all toggling, and backup and restore round
 * trips and failures. Each test makes its folders through MakeProfile, which records them so
 * Dispose can delete them after disposing the form. Start installs a Windows Forms synchronization
 * context before making the form, so each worker's completion is posted back to the test thread,
 * and PumpWhile then runs the message loop until a WaitWnd clears IsBusy or a minute passes.
 * MainWnd's private WaitWnd fields are read by reflection under the program's field name.
 */
namespace MailBrowserBackup.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using Ionic.Zip;
    using Xunit;

    // Runs with HOME set to a made-up home under "Documents and Settings" and LANG=C.UTF-8 for the whole test process (see README.md).
    public class MainWndTests : IDisposable
    {
        /// <summary>
        /// Resolved once, when the class is first used, from the environment of the test process.
        /// </summary>
        private static readonly string Config = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private static readonly string Local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        private static readonly string Personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// Leaf folders that Dispose deletes recursively.
        /// </summary>
        private readonly List<string> made = new List<string>();
        private MainWnd form;

        // Makes a profile folder that must not exist yet: the tests delete only what they made.
        private string MakeProfile(params string[] parts)
        {
            string folder = Path.Combine(parts);
            // Refusing an existing folder keeps Dispose from deleting real data.
            Assert.False(Directory.Exists(folder), folder + " exists already: run the tests in a made-up home");
            Directory.CreateDirectory(folder);
            // Only the last folder is recorded; parents made along the way stay in place.
            this.made.Add(folder);
            return folder;
        }

        private MainWnd Start()
        {
            // Lets each WaitWnd's work end on this thread, as it does under Application.Run.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Kept in a field so Dispose releases it even when an assert fails.
            this.form = new MainWnd();
            this.form.Show();
            return this.form;
        }

        private static T Find<T>(MainWnd wnd, string name) where T : Control
        {
            // Searches nested controls; Single throws unless exactly one control has the name.
            return (T)wnd.Controls.Find(name, true).Single();
        }

        private static WaitWnd WaitWndOf(MainWnd wnd, string program)
        {
            // Each WaitWnd sits in a private instance field named like "Outlook" or "Firefox".
            return (WaitWnd)typeof(MainWnd).GetField(program, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wnd);
        }

        private static void PumpWhile(Func<bool> busy)
        {
            // The one-minute cap lets a stuck job end the wait so the asserts fail instead of
            // hanging.
            DateTime until = DateTime.Now.AddSeconds(60);
            while (busy() && DateTime.Now < until)
            {
                // Delivers queued messages, among them the posted completion and timer ticks.
                Application.DoEvents();
            }
        }

        // Runs a job of a WaitWnd as MainWnd does; returns the caption of the message box that it shows, once closed.
        private static string MessageBoxShownBy(WaitWnd wnd, Action job)
        {
            string shown = null;
            // MessageBox.Show blocks inside the completion handler with its own loop; this timer's
            // ticks still run there and close the box.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += delegate
            {
                // Any open form other than MainWnd or a WaitWnd is taken to be the message box.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is MainWnd) && !(f is WaitWnd));
                if (box != null)
                {
                    shown = box.Text;
                    box.Close();
                }
            };
            closer.Start();
            job();
            // Completion is posted to this thread, so it cannot clear IsBusy before this line.
            wnd.IsBusy = true;
            // If no box ever appears, the wait runs until the timeout and null is returned.
            PumpWhile(() => wnd.IsBusy || shown == null);
            closer.Stop();
            return shown;
        }

        private static string[] Listed(MainWnd wnd, string box)
        {
            return Find<CheckedListBox>(wnd, box).Items.Cast<string>().ToArray();
        }

        public void Dispose()
        {
            if (this.form != null)
            {
                this.form.Dispose();
            }
            foreach (string folder in this.made)
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void StartListsTheProgramsWhoseProfileFoldersExistInTheirGroups()
        {
            // Config\Mozilla marks Firefox and Favorites marks Internet Explorer; the expected
            // order follows MainWnd's lists, not the order folders are made.
            this.MakeProfile(Config, "Mozilla");
            this.MakeProfile(Local, "Microsoft", "Windows Live Mail");
            this.MakeProfile(Config, "FileZilla");
            // The home's path holds a "Documents and Settings" segment: only a last "Documents" is dropped to find the user's folder.
            this.MakeProfile(Personal, "Favorites");
            // Contacts makes "Windows Contacts" listed.
            this.MakeProfile(Personal, "Contacts");
            MainWnd wnd = this.Start();
            Assert.Equal(new[] { "Internet Explorer", "Firefox" }, Listed(wnd, "BrowserCheckedListBox"));
            Assert.Equal(new[] { "Windows Live Mail" }, Listed(wnd, "MailClientCheckedListBox"));
            // The UI culture is not in MainWnd's table of chat-log folder names: no chat logs are listed.
            Assert.Equal(new[] { "FileZilla", "Windows Contacts" }, Listed(wnd, "OthersCheckedListBox"));
        }

        [Fact]
        public void SelectAllChecksEverythingUntilAllAreCheckedThenUnchecks()
        {
            this.MakeProfile(Config, "Mozilla");
            this.MakeProfile(Config, "FileZilla");
            MainWnd wnd = this.Start();
            CheckedListBox browsers = Find<CheckedListBox>(wnd, "BrowserCheckedListBox");
            CheckedListBox others = Find<CheckedListBox>(wnd, "OthersCheckedListBox");
            Button selectAll = Find<Button>(wnd, "SelectAllBtn");
            // With only one of the two items checked, the next click checks both and flips the
            // caption.
            browsers.SetItemChecked(0, true);
            selectAll.PerformClick();
            Assert.Equal(2, browsers.CheckedItems.Count + others.CheckedItems.Count);
            Assert.Equal("UnselectAll", selectAll.Text);
            selectAll.PerformClick();
            Assert.Equal(0, browsers.CheckedItems.Count + others.CheckedItems.Count);
            Assert.Equal("SelectAll", selectAll.Text);
        }

        [Fact]
        public void BackupThenRestoreBringsBackEveryPartOfAProgram()
        {
            string part1 = this.MakeProfile(Local, "Microsoft", "Outlook");
            // Parts 1 and 3 exist but part 2 under Config\Microsoft\Outlook is never made, so
            // backup skips it.
            string part3 = this.MakeProfile(Config, "Microsoft", "Signatures");
            string saveTo = this.MakeProfile(Path.GetTempPath(), "mbb-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(part1, "sub"));
            File.WriteAllText(Path.Combine(part1, "sub", "mail.pst"), "mails");
            File.WriteAllText(Path.Combine(part3, "me.txt"), "signature");
            MainWnd wnd = this.Start();
            WaitWnd outlook = WaitWndOf(wnd, "Outlook");

            // As BackupNow hands a checked program to its WaitWnd.
            MainWnd.WhereToSavePath = saveTo + Path.DirectorySeparatorChar;
            // Row 0 of ProfilePath holds the listed name and the process name.
            outlook.NameOfProcess = outlook.ProfilePath[0, 1];
            outlook.NameOfProgram = outlook.ProfilePath[0, 0];
            outlook.Backup();
            outlook.IsBusy = true;
            // Still visible because the completion has not been pumped yet.
            Assert.True(outlook.Visible);
            PumpWhile(() => outlook.IsBusy);
            Assert.False(outlook.Visible);
            string archive = Path.Combine(saveTo, "Outlook2003-2007.mbb");
            using (ZipFile zip = ZipFile.Read(archive))
            {
                Assert.Equal("Outlook2003-2007", zip.Comment);
                Assert.Contains("OutlookProfilePart1/sub/mail.pst", zip.EntryFileNames);
                Assert.Contains("OutlookProfilePart3/me.txt", zip.EntryFileNames);
            }

            // Deletes the Microsoft parents too, which MakeProfile did not record.
            Directory.Delete(Path.Combine(Local, "Microsoft"), true);
            Directory.Delete(Path.Combine(Config, "Microsoft"), true);
            wnd.UpdateCheckedListBoxes();
            // No Outlook part folder is left, so Outlook drops off the list.
            Assert.Empty(Listed(wnd, "MailClientCheckedListBox"));

            // As RestoreBtn_Click hands it an archive whose comment names the program.
            outlook.Restore(archive);
            outlook.IsBusy = true;
            PumpWhile(() => outlook.IsBusy);
            Assert.Equal("mails", File.ReadAllText(Path.Combine(part1, "sub", "mail.pst")));
            Assert.Equal("signature", File.ReadAllText(Path.Combine(part3, "me.txt")));
            // Restore makes only the parts present in the archive.
            Assert.False(Directory.Exists(Path.Combine(Config, "Microsoft", "Outlook")));
            // The completion handler refreshed the lists after the restore.
            Assert.Equal(new[] { "Outlook2003-2007" }, Listed(wnd, "MailClientCheckedListBox"));
        }

        [Fact]
        public void AFailedBackupIsShownAndFreesItsWaitWnd()
        {
            MainWnd wnd = this.Start();
            WaitWnd firefox = WaitWndOf(wnd, "Firefox");
            // The save folder lies under a folder never made, so zip.Save fails.
            MainWnd.WhereToSavePath = Path.Combine(Path.GetTempPath(), "mbb-" + Guid.NewGuid(), "missing") + Path.DirectorySeparatorChar;
            firefox.NameOfProgram = "Firefox";
            Assert.Equal("Firefox", MessageBoxShownBy(firefox, firefox.Backup));
            Assert.False(firefox.IsBusy);
            Assert.False(firefox.Visible);
        }

        [Fact]
        public void ARestoreThatWouldWriteOutsideTheProfileFolderIsRefusedAndShown()
        {
            this.MakeProfile(Local, "Microsoft", "Outlook");
            string archive = Path.Combine(this.MakeProfile(Path.GetTempPath(), "mbb-" + Guid.NewGuid()), "Outlook2003-2007.mbb");
            using (ZipFile zip = new ZipFile())
            {
                zip.Comment = "Outlook2003-2007";
                // Resolves to Local\Microsoft\escaped.txt, the parent of part 1's folder.
                zip.AddEntry("OutlookProfilePart1/../escaped.txt", "mails");
                zip.Save(archive);
            }
            MainWnd wnd = this.Start();
            WaitWnd outlook = WaitWndOf(wnd, "Outlook");
            outlook.NameOfProgram = outlook.ProfilePath[0, 0];
            // The refusal surfaces as an error box captioned with the program's name.
            Assert.Equal("Outlook2003-2007", MessageBoxShownBy(outlook, () => outlook.Restore(archive)));
            Assert.False(File.Exists(Path.Combine(Local, "Microsoft", "escaped.txt")));
        }
    }
}
