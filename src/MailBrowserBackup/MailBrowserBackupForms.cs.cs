/*
 * Builds the main window of a profile backup tool. At start-up it fills a per-program table of
 * process names and profile folders, then lists in three checkable groups those programs whose
 * WaitWnd passes CheckProfileFolder. Checked entries are handed to their WaitWnd for Backup, and
 * chosen archives to Restore. Each program owns one WaitWnd whose first ProfilePath row gives the
 * label that ties a list item, an archive comment and that WaitWnd together. The constructor must
 * fill every table and the three group arrays before UpdateCheckedListBoxes runs, because that
 * method reads both.
 */
namespace MailBrowserBackup
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;
    using Ionic.Zip;
    using Microsoft.Win32;

    /// <summary>
    /// Main form. Most state is per-program WaitWnd objects, plus a few static paths that the
    /// constructor resolves from the registry and well-known folders.
    /// </summary>
    public class MainWnd : Form
    {
        /// <summary>
        /// One WaitWnd per supported program, created with the form; the constructor later gives
        /// each its ProfilePath table.
        /// </summary>
        private WaitWnd InternetExplorer = new WaitWnd();
        private WaitWnd Firefox = new WaitWnd();
        private WaitWnd Flock = new WaitWnd();
        private WaitWnd OperaBrowser = new WaitWnd();
        private WaitWnd Safari = new WaitWnd();
        private WaitWnd Chrome = new WaitWnd();
        private WaitWnd SRWareIron = new WaitWnd();
        private WaitWnd WindowsMail = new WaitWnd();
        private WaitWnd WindowsLiveMail = new WaitWnd();
        private WaitWnd Thunderbird = new WaitWnd();
        private WaitWnd IncrediMail = new WaitWnd();
        private WaitWnd OperaMail = new WaitWnd();
        private WaitWnd Outlook = new WaitWnd();
        private WaitWnd FileZilla = new WaitWnd();
        private WaitWnd WinContacts = new WaitWnd();
        private WaitWnd WinCalendar = new WaitWnd();
        private WaitWnd Pidgin = new WaitWnd();
        private WaitWnd MSN = new WaitWnd();
        private WaitWnd MSNPlus = new WaitWnd();
        private WaitWnd Notepad = new WaitWnd();
        /// <summary>
        /// Group arrays fixing which list box each program appears in and the order its entries are
        /// added, checked and restored.
        /// </summary>
        private WaitWnd[] SupportedBrowser;
        private WaitWnd[] SupportedMailClient;
        private WaitWnd[] SupportedOther;
        /// <summary>
        /// Chosen backup folder with a trailing separator; internal static so other classes in the
        /// assembly can read it without a reference to this form.
        /// </summary>
        internal static string WhereToSavePath = string.Empty;
        private Environment.SpecialFolder LocalApplicationData;
        private Environment.SpecialFolder ApplicationData;
        /// <summary>
        /// Chat-log folder name, or the sentinel text when neither the registry nor the localized
        /// fallback finds one.
        /// </summary>
        private static string MSNLogsDirectory = "no_chat_logs_found";
        /// <summary>
        /// Localized default chat-log folder name picked from the installed UI culture; left empty
        /// when no culture code matches.
        /// </summary>
        public static string MSNLogsDirectoryTEMP = "";
        /// <summary>
        /// Keeps the sentinel text unless the registry lookup succeeds; RestoreBtn_Click tests for
        /// that sentinel before restoring these settings.
        /// </summary>
        private static string NotepadPath = "no_notepad_found";
        /// <summary>
        /// Static so it can be built once in the constructor and then walked by SelectAllBtn_Click
        /// over all three groups.
        /// </summary>
        private static CheckedListBox[] ListOfCheckedListBoxes;
        private IContainer components;
        private Button QuitBtn;
        private Button AboutBtn;
        private Button BackupBtn;
        private Button RestoreBtn;
        private GroupBox BrowserBox;
        private GroupBox MailClientBox;
        private GroupBox OthersBox;
        private Button ScheduleBtn;
        private CheckedListBox BrowserCheckedListBox;
        private CheckedListBox MailClientCheckedListBox;
        private CheckedListBox OthersCheckedListBox;
        private Button SelectAllBtn;
        public Timer timer1;
        public NotifyIcon notifyIcon1;
        private ComboBox SchedulerComboBox;
        private Label label1;

        public MainWnd()
        {
            this.InitializeComponent();
            // Each row pairs a culture code with the chat-log folder name used for that language.
            string[,] chatLogFolderNames = new string[,] { { "ar", "سجل محادثاتى" }, { "zh-Hans", "我的聊天记录" }, { "zh-Hant", "我的交談記錄" }, { "da", "Mine logfiler" }, { "en", "My Chat Logs" }, { "nl", "Mijn gespreksgeschiedenis" }, { "et", "Messenger Plus! logifailid" }, { "fi", "Keskustelujen lokitiedostot" }, { "fr", "Mes Historiques de Conversation" }, { "de", "Verlauf" }, { "el", "Iστορικά Συνομιλιών" }, { "he", "תיעוד השיחות שלי" }, { "hu", "Naplózott beszélgetések" }, { "it", "Le mie Conversazioni" }, { "ja", "マイ チャットログ" }, { "no", "Mine samtalelogger" }, { "pt", "Os Meus Registos" }, 
                { "es", "Mis historiales de conversación" }, { "sv", "Mina konversationsloggar" }, { "th", "บันทึกการสนทนาของฉัน" }, { "tr", "Sohbet Günlüklerim" } };
            // The loop does not break, so if several codes occur in the culture name, the last
            // matching row wins.
            for (int i = 0; i < chatLogFolderNames.GetLength(0); i++)
            {
                // This is an ordinal substring test on the culture name, for example "de-DE"
                // contains "de" and selects that row. Case matters, so an uppercase region part
                // does not match a lowercase code.
                if (CultureInfo.InstalledUICulture.ToString().Contains(chatLogFolderNames[i, 0]))
                {
                    MSNLogsDirectoryTEMP = chatLogFolderNames[i, 1];
                }
            }
            // OpenSubKey returns null for a missing key and GetValue returns null for a missing
            // value. Either case makes the following call throw, which sends control to the catch
            // block.
            try
            {
                // The default user's name is read first because the logs preference lives under a
                // subkey named after that user.
                string plusKeyName = @"Software\Patchou\Messenger Plus! Live\";
                RegistryKey key = Registry.CurrentUser.OpenSubKey(plusKeyName);
                string defaultUser = key.GetValue("DefaultUser").ToString();
                key = Registry.CurrentUser.OpenSubKey(plusKeyName + defaultUser + @"\Preferences");
                MSNLogsDirectory = key.GetValue("LogsDirectory").ToString();
            }
            catch
            {
                // Fallback: the localized name is used only if it is non-empty and a folder of
                // that name exists under the Personal folder.
                if ((MSNLogsDirectoryTEMP.Length > 0) && Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), MSNLogsDirectoryTEMP)))
                {
                    MSNLogsDirectory = MSNLogsDirectoryTEMP;
                }
            }
            // Reads the key's default value (empty name). Any failure is swallowed, leaving
            // NotepadPath at its sentinel.
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Notepad++\");
                NotepadPath = key.GetValue("").ToString();
            }
            catch
            {
            }
            this.LocalApplicationData = Environment.SpecialFolder.LocalApplicationData;
            this.ApplicationData = Environment.SpecialFolder.ApplicationData;
            string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string userFolder = (Path.GetFileName(personal) == "Documents") ? Path.GetDirectoryName(personal) : personal;
            // Row 0 holds the display label, the value later copied to NameOfProcess, and an empty
            // third cell. Each later row pairs a tag with a base folder and a subfolder name.
            this.InternetExplorer.ProfilePath = new string[,] { { "Internet Explorer", "iexplore", "" }, { "IEFavorities", userFolder, @"Favorites" } };
            this.Firefox.ProfilePath = new string[,] { { "Firefox", "firefox", "" }, { "FirefoxProfile", Environment.GetFolderPath(this.ApplicationData), "Mozilla" } };
            this.Flock.ProfilePath = new string[,] { { "Flock", "flock", "" }, { "FlockProfile", Environment.GetFolderPath(this.ApplicationData), @"Flock" } };
            this.OperaBrowser.ProfilePath = new string[,] { { "OperaBrowser", "opera", "" }, { "OperaBrowserProfile", Environment.GetFolderPath(this.ApplicationData), "Opera" } };
            // Path.Combine is nested because this overload joins only two parts at a time.
            this.Chrome.ProfilePath = new string[,] { { "Chrome", "chrome", "" }, { "ChromeProfile", Path.Combine(Path.Combine(Environment.GetFolderPath(this.LocalApplicationData), "Google"), "Chrome"), @"User Data" } };
            this.SRWareIron.ProfilePath = new string[,] { { "SRWare Iron", "iron", "" }, { "SRWareIronProfile", Environment.GetFolderPath(this.LocalApplicationData), "Chromium" } };
            // Programs whose data sits in several places get one row per location, here three.
            this.Safari.ProfilePath = new string[,] { { "Safari", "safari", "" }, { "SafariProfilePart1", Path.Combine(Environment.GetFolderPath(this.LocalApplicationData), "Apple Computer"), @"Safari" }, { "SafariProfilePart2", Path.Combine(Environment.GetFolderPath(this.ApplicationData), "Apple Computer"), @"Safari" }, { "SafariProfilePart3", Path.Combine(Environment.GetFolderPath(this.ApplicationData), "Apple Computer"), "Preferences" } };
            this.WindowsMail.ProfilePath = new string[,] { { "Windows Mail", "winmail", "" }, { "WinMailProfile", Path.Combine(Environment.GetFolderPath(this.LocalApplicationData), "Microsoft"), @"Windows Mail" } };
            this.WindowsLiveMail.ProfilePath = new string[,] { { "Windows Live Mail", "wlmail", "" }, { "WinLiveMailProfile", Path.Combine(Environment.GetFolderPath(this.LocalApplicationData), "Microsoft"), @"Windows Live Mail" } };
            this.Thunderbird.ProfilePath = new string[,] { { "Thunderbird", "thunderbird", "" }, { "ThunderbirdProfile", Environment.GetFolderPath(this.ApplicationData), @"Thunderbird" } };
            // The subfolder cell is itself a combined relative path, two folders deep plus "mail".
            this.OperaMail.ProfilePath = new string[,] { { "OperaMail", "opera", "" }, { "OperaMailProfile", Environment.GetFolderPath(this.LocalApplicationData), Path.Combine(Path.Combine("Opera", "Opera"), "mail") } };
            this.Outlook.ProfilePath = new string[,] { { "Outlook2003-2007", "Outlook", "" }, { "OutlookProfilePart1", Path.Combine(Environment.GetFolderPath(this.LocalApplicationData), "Microsoft"), @"Outlook" }, { "OutlookProfilePart2", Path.Combine(Environment.GetFolderPath(this.ApplicationData), "Microsoft"), @"Outlook" }, { "OutlookProfilePart3", Path.Combine(Environment.GetFolderPath(this.ApplicationData), "Microsoft"), "Signatures" } };
            this.FileZilla.ProfilePath = new string[,] { { "FileZilla", "filezilla", "" }, { "FZProfile", Environment.GetFolderPath(this.ApplicationData), @"FileZilla" } };
            this.Pidgin.ProfilePath = new string[,] { { "Pidgin", "pidgin", "" }, { "PidginProfile", Environment.GetFolderPath(this.ApplicationData), @".purple" } };
            this.WinCalendar.ProfilePath = new string[,] { { "Windows Calendar", "WinCal", "" }, { "WinCalendarAppointments", Path.Combine(Path.Combine(Environment.GetFolderPath(this.LocalApplicationData), "Microsoft"), "Windows Calendar"), "Calendars" } };
            // The process cell is empty here, as for the chat logs and editor entries, so only the
            // folder rows describe this program.
            this.WinContacts.ProfilePath = new string[,] { { "Windows Contacts", "", "" }, { "WinContactsProfile", userFolder, "Contacts" } };
            this.MSN.ProfilePath = new string[,] { { "WLM Accounts", "msnmsgr", "" }, { "MSNAccounts", Path.Combine(Environment.GetFolderPath(this.LocalApplicationData), "Microsoft"), @"Messenger" } };
            // MSNLogsDirectory must be settled above before this row is built, because the row
            // copies its current value.
            this.MSNPlus.ProfilePath = new string[,] { { "WLMPlus! ChatLogs", "", "" }, { "MSNPlusChatLogs", personal, MSNLogsDirectory } };
            this.Notepad.ProfilePath = new string[,] { { "Notepad++Configs", "", "" }, { "NP++Configs", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Notepad++" } };
            // Order matches the on-screen groups; SelectAllBtn_Click relies only on this array,
            // not on the group arrays.
            ListOfCheckedListBoxes = new CheckedListBox[] { this.BrowserCheckedListBox, this.MailClientCheckedListBox, this.OthersCheckedListBox };
            this.SupportedBrowser = new WaitWnd[] { this.InternetExplorer, this.Firefox, this.Flock, this.OperaBrowser, this.Chrome, this.SRWareIron, this.Safari };
            this.SupportedMailClient = new WaitWnd[] { this.WindowsMail, this.WindowsLiveMail, this.Thunderbird, this.OperaMail, this.Outlook };
            this.SupportedOther = new WaitWnd[] { this.FileZilla, this.WinCalendar, this.WinContacts, this.Pidgin, this.MSN, this.MSNPlus, this.Notepad };
            // Must run after the group arrays above are assigned, since it iterates them.
            this.UpdateCheckedListBoxes();
            OptimizeMemory.Now();
        }

        /// <summary>
        /// Rebuilds all three lists from scratch. Each WaitWnd gets its Form1 back-reference before
        /// CheckProfileFolder, and only programs passing that check get an entry labelled with
        /// ProfilePath[0, 0]. Internal, so the lists can be refreshed after the form exists.
        /// </summary>
        internal void UpdateCheckedListBoxes()
        {
            this.BrowserCheckedListBox.Items.Clear();
            this.MailClientCheckedListBox.Items.Clear();
            this.OthersCheckedListBox.Items.Clear();
            foreach (WaitWnd wnd in this.SupportedBrowser)
            {
                // Set before CheckProfileFolder on every pass, so the WaitWnd always has the form
                // when it is checked.
                wnd.Form1 = this;
                if (wnd.CheckProfileFolder())
                {
                    this.BrowserCheckedListBox.Items.Add(wnd.ProfilePath[0, 0]);
                }
                else
                {
                    this.BrowserCheckedListBox.Items.Remove(wnd.ProfilePath[0, 0]);
                }
            }
            foreach (WaitWnd wnd2 in this.SupportedMailClient)
            {
                wnd2.Form1 = this;
                if (wnd2.CheckProfileFolder())
                {
                    this.MailClientCheckedListBox.Items.Add(wnd2.ProfilePath[0, 0]);
                }
                else
                {
                    this.MailClientCheckedListBox.Items.Remove(wnd2.ProfilePath[0, 0]);
                }
            }
            foreach (WaitWnd wnd3 in this.SupportedOther)
            {
                wnd3.Form1 = this;
                if (wnd3.CheckProfileFolder())
                {
                    this.OthersCheckedListBox.Items.Add(wnd3.ProfilePath[0, 0]);
                }
                else
                {
                    this.OthersCheckedListBox.Items.Remove(wnd3.ProfilePath[0, 0]);
                }
            }
        }

        private void BackupBtn_Click(object sender, EventArgs e)
        {
            this.BackupNow();
        }

        /// <summary>
        /// Shows a folder picker only when at least one entry is checked in any group. Then each
        /// checked program's WaitWnd gets its process and program names and Backup is called, group
        /// by group in array order.
        /// </summary>
        private void BackupNow()
        {
            if (((this.BrowserCheckedListBox.CheckedItems.Count <= 0) && (this.MailClientCheckedListBox.CheckedItems.Count <= 0)) && (this.OthersCheckedListBox.CheckedItems.Count <= 0))
            {
                MessageBox.Show("Please, select almost one profile to continue.");
            }
            else
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog {
                    Description = "Please, select where to save the profiles:"
                };
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The trailing separator lets a file name be appended directly to this path.
                    WhereToSavePath = dialog.SelectedPath + Path.DirectorySeparatorChar;
                    foreach (WaitWnd wnd in this.SupportedBrowser)
                    {
                        // Matching is by the label text, so the list item and ProfilePath[0, 0]
                        // must stay identical.
                        if (this.BrowserCheckedListBox.CheckedItems.Contains(wnd.ProfilePath[0, 0]))
                        {
                            if (!wnd.IsBusy)
                            {
                                wnd.NameOfProcess = wnd.ProfilePath[0, 1];
                                wnd.NameOfProgram = wnd.ProfilePath[0, 0];
                                wnd.Backup();
                                // IsBusy is set only after Backup has been called. A later click
                                // while it is still true shows the warning instead of starting a
                                // second run for that program.
                                wnd.IsBusy = true;
                            }
                            else
                            {
                                MessageBox.Show("There is another operation in progress, please wait...", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                    }
                    foreach (WaitWnd wnd2 in this.SupportedMailClient)
                    {
                        if (this.MailClientCheckedListBox.CheckedItems.Contains(wnd2.ProfilePath[0, 0]))
                        {
                            if (!wnd2.IsBusy)
                            {
                                wnd2.NameOfProcess = wnd2.ProfilePath[0, 1];
                                wnd2.NameOfProgram = wnd2.ProfilePath[0, 0];
                                wnd2.Backup();
                                wnd2.IsBusy = true;
                            }
                            else
                            {
                                MessageBox.Show("There is another operation in progress, please wait...", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                    }
                    foreach (WaitWnd wnd3 in this.SupportedOther)
                    {
                        if (this.OthersCheckedListBox.CheckedItems.Contains(wnd3.ProfilePath[0, 0]))
                        {
                            if (!wnd3.IsBusy)
                            {
                                wnd3.NameOfProcess = wnd3.ProfilePath[0, 1];
                                wnd3.NameOfProgram = wnd3.ProfilePath[0, 0];
                                wnd3.Backup();
                                wnd3.IsBusy = true;
                            }
                            else
                            {
                                MessageBox.Show("There is another operation in progress, please wait...", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user pick several .mbb archives. Each archive is opened with Ionic.Zip and its
        /// comment is searched for every program's label. Every program whose label occurs in the
        /// comment is restored, so one archive can feed several programs.
        /// </summary>
        private void RestoreBtn_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog {
                Multiselect = true,
                Filter = "MailBrowserBackup Archives (*.mbb)|*.mbb"
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                foreach (string str in dialog.FileNames)
                {
                    ZipFile file = ZipFile.Read(str);
                    // An archive with no entries skips all matching and falls through to the
                    // warning below.
                    if (file.Count > 0)
                    {
                        foreach (WaitWnd wnd in this.SupportedBrowser)
                        {
                            if (file.Comment.Contains(wnd.ProfilePath[0, 0]))
                            {
                                // Retry loop with three exits: restore started, program busy, or
                                // process not running on the second check. Otherwise the user is
                                // asked to close the program, and pressing OK loops back to check
                                // again.
                                while (true)
                                {
                                    // NameOfProcess is set before CheckIfRunning on each pass,
                                    // since the check may rely on it.
                                    wnd.NameOfProcess = wnd.ProfilePath[0, 1];
                                    if (!wnd.IsBusy && !wnd.CheckIfRunning())
                                    {
                                        wnd.NameOfProgram = wnd.ProfilePath[0, 0];
                                        wnd.Restore(str);
                                        wnd.IsBusy = true;
                                        break;
                                    }
                                    if (wnd.IsBusy)
                                    {
                                        MessageBox.Show("There is another operation in progress, please wait...", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        break;
                                    }
                                    if (!wnd.CheckIfRunning())
                                    {
                                        break;
                                    }
                                    MessageBox.Show(wnd.ProfilePath[0, 0] + " is running. Please, close it and then press OK to continue.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                            }
                        }
                        foreach (WaitWnd wnd2 in this.SupportedMailClient)
                        {
                            if (file.Comment.Contains(wnd2.ProfilePath[0, 0]))
                            {
                                while (true)
                                {
                                    wnd2.NameOfProcess = wnd2.ProfilePath[0, 1];
                                    if (!wnd2.IsBusy && !wnd2.CheckIfRunning())
                                    {
                                        wnd2.NameOfProgram = wnd2.ProfilePath[0, 0];
                                        wnd2.Restore(str);
                                        wnd2.IsBusy = true;
                                        break;
                                    }
                                    if (wnd2.IsBusy)
                                    {
                                        MessageBox.Show("There is another operation in progress, please wait...", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        break;
                                    }
                                    if (!wnd2.CheckIfRunning())
                                    {
                                        break;
                                    }
                                    MessageBox.Show("ciao");
                                    MessageBox.Show(wnd2.ProfilePath[0, 0] + " is running. Please, close it and then press OK to continue.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                            }
                        }
                        foreach (WaitWnd wnd3 in this.SupportedOther)
                        {
                            if (file.Comment.Contains(wnd3.ProfilePath[0, 0]))
                            {
                                // The editor settings are restored only when the registry lookup
                                // in the constructor found an install path.
                                if (wnd3 == this.Notepad && NotepadPath.Contains("no_notepad_found"))
                                {
                                    MessageBox.Show("Notepad++ seems to be not installed. Restore aborted.");
                                }
                                else
                                {
                                    while (true)
                                    {
                                        wnd3.NameOfProcess = wnd3.ProfilePath[0, 1];
                                        if (!wnd3.IsBusy && !wnd3.CheckIfRunning())
                                        {
                                            wnd3.NameOfProgram = wnd3.ProfilePath[0, 0];
                                            wnd3.Restore(str);
                                            wnd3.IsBusy = true;
                                            break;
                                        }
                                        if (wnd3.IsBusy)
                                        {
                                            MessageBox.Show("There is another operation in progress, please wait...", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                            break;
                                        }
                                        if (!wnd3.CheckIfRunning())
                                        {
                                            break;
                                        }
                                        MessageBox.Show(wnd3.ProfilePath[0, 0] + " is running. Please, close it and then press OK to continue.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    }
                                }
                            }
                        }
                        // Skips the invalid-archive warning for archives that had at least one
                        // entry.
                        continue;
                    }
                    MessageBox.Show("Sorry, but " + file.Name + " does not appear to be a valid MailBrowserBackup archive", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        private void AboutBtn_Click(object sender, EventArgs e)
        {
            new AboutWnd().ShowDialog();
        }

        /// <summary>
        /// Needs a period other than "Never". From the normal window state it minimizes the form,
        /// drops it from the taskbar, shows the tray icon and starts timer1, which ticks every 10
        /// seconds.
        /// </summary>
        private void ScheduleBtn_Click(object sender, EventArgs e)
        {
            if (this.SchedulerComboBox.Text == "Never")
            {
                MessageBox.Show("Please, select a period to schedule a backup task.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else if (base.WindowState == FormWindowState.Normal)
            {
                base.WindowState = FormWindowState.Minimized;
                base.ShowInTaskbar = false;
                this.notifyIcon1.Visible = true;
                this.timer1.Start();
            }
        }

        /// <summary>
        /// Toggles: if fewer items are checked than exist across all groups, everything is checked;
        /// otherwise everything is unchecked. For example, 3 checked of 5 checks all 5 and relabels
        /// the button. With no items, 0 &lt; 0 is false, so the uncheck branch runs.
        /// </summary>
        private void SelectAllBtn_Click(object sender, EventArgs e)
        {
            if ((this.BrowserCheckedListBox.CheckedItems.Count + this.MailClientCheckedListBox.CheckedItems.Count) + this.OthersCheckedListBox.CheckedItems.Count < ((this.BrowserCheckedListBox.Items.Count + this.MailClientCheckedListBox.Items.Count) + this.OthersCheckedListBox.Items.Count))
            {
                foreach (CheckedListBox box in ListOfCheckedListBoxes)
                {
                    for (int i = 0; i < box.Items.Count; i++)
                    {
                        // SetSelected also highlights each item, so the whole list looks selected
                        // after the toggle.
                        box.SetSelected(i, true);
                        box.SetItemChecked(i, true);
                    }
                    this.SelectAllBtn.Text = "UnselectAll";
                }
            }
            else
            {
                foreach (CheckedListBox box2 in ListOfCheckedListBoxes)
                {
                    for (int j = 0; j < box2.Items.Count; j++)
                    {
                        box2.SetSelected(j, true);
                        box2.SetItemChecked(j, false);
                    }
                    this.SelectAllBtn.Text = "SelectAll";
                }
            }
        }

        /// <summary>
        /// Environment.Exit ends the process at once. Because QuitBtn is the form's CancelButton,
        /// pressing Esc takes this path too.
        /// </summary>
        private void QuitBtn_Click(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        private void MainWnd_Resize(object sender, EventArgs e)
        {
            Environment.OSVersion.ToString().Contains("Unix");
        }

        /// <summary>
        /// Brings the form back from the tray. Under Mono, OSVersion reports "Unix", so visibility
        /// is restored instead of the window state. Both paths hide the icon and stop timer1.
        /// </summary>
        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            if (Environment.OSVersion.ToString().Contains("Unix"))
            {
                if (this.Visible == false)
                {
                    this.Visible = true;
                    base.ShowInTaskbar = true;
                    this.notifyIcon1.Visible = false;
                    this.timer1.Stop();
                }
            }
            else
            {
                base.WindowState = FormWindowState.Normal;
                base.ShowInTaskbar = true;
                this.notifyIcon1.Visible = false;
                this.timer1.Stop();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Marking every key press handled blocks typing, so the text changes only by picking a
        /// listed item.
        /// </summary>
        private void SchedulerComboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void SchedulerComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The components container owns the tray icon and timer, so disposing it releases both.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout. The three list boxes use CheckOnClick, so one click toggles an
        /// item. timer1 is the Windows Forms timer, so its ticks run on the UI thread, and its
        /// Interval of 10000 ms is the 10 seconds used by scheduling. The scheduler label, combo
        /// box and ScheduleBtn are created hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainWnd));
            this.QuitBtn = new Button();
            this.AboutBtn = new Button();
            this.BackupBtn = new Button();
            this.RestoreBtn = new Button();
            this.BrowserBox = new GroupBox();
            this.BrowserCheckedListBox = new CheckedListBox();
            this.MailClientBox = new GroupBox();
            this.MailClientCheckedListBox = new CheckedListBox();
            this.OthersBox = new GroupBox();
            this.OthersCheckedListBox = new CheckedListBox();
            this.ScheduleBtn = new Button();
            this.SelectAllBtn = new Button();
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.timer1 = new Timer(this.components);
            this.SchedulerComboBox = new ComboBox();
            this.label1 = new Label();
            this.BrowserBox.SuspendLayout();
            this.MailClientBox.SuspendLayout();
            this.OthersBox.SuspendLayout();
            base.SuspendLayout();
            this.QuitBtn.DialogResult = DialogResult.Cancel;
            this.QuitBtn.Location = new Point(328, 261);
            this.QuitBtn.Name = "QuitBtn";
            this.QuitBtn.Size = new Size(72, 23);
            this.QuitBtn.TabIndex = 8;
            this.QuitBtn.Text = "Quit";
            this.QuitBtn.UseVisualStyleBackColor = true;
            this.QuitBtn.Click += new EventHandler(this.QuitBtn_Click);
            this.AboutBtn.Location = new Point(16, 261);
            this.AboutBtn.Name = "AboutBtn";
            this.AboutBtn.Size = new Size(72, 23);
            this.AboutBtn.TabIndex = 4;
            this.AboutBtn.Text = "About";
            this.AboutBtn.UseVisualStyleBackColor = true;
            this.AboutBtn.Click += new EventHandler(this.AboutBtn_Click);
            this.BackupBtn.Location = new Point(250, 261);
            this.BackupBtn.Name = "BackupBtn";
            this.BackupBtn.Size = new Size(72, 23);
            this.BackupBtn.TabIndex = 7;
            this.BackupBtn.Text = "Backup";
            this.BackupBtn.UseVisualStyleBackColor = true;
            this.BackupBtn.Click += new EventHandler(this.BackupBtn_Click);
            this.RestoreBtn.Location = new Point(172, 261);
            this.RestoreBtn.Name = "RestoreBtn";
            this.RestoreBtn.Size = new Size(72, 23);
            this.RestoreBtn.TabIndex = 6;
            this.RestoreBtn.Text = "Restore";
            this.RestoreBtn.UseVisualStyleBackColor = true;
            this.RestoreBtn.Click += new EventHandler(this.RestoreBtn_Click);
            this.BrowserBox.Controls.Add(this.BrowserCheckedListBox);
            this.BrowserBox.Location = new Point(9, 12);
            this.BrowserBox.Name = "BrowserBox";
            this.BrowserBox.Size = new Size(397, 77);
            this.BrowserBox.TabIndex = 16;
            this.BrowserBox.TabStop = false;
            this.BrowserBox.Text = "Web browsers's profiles found";
            this.BrowserCheckedListBox.CheckOnClick = true;
            this.BrowserCheckedListBox.FormattingEnabled = true;
            this.BrowserCheckedListBox.Location = new Point(11, 18);
            this.BrowserCheckedListBox.MultiColumn = true;
            this.BrowserCheckedListBox.Name = "BrowserCheckedListBox";
            this.BrowserCheckedListBox.Size = new Size(373, 49);
            this.BrowserCheckedListBox.TabIndex = 1;
            this.MailClientBox.Controls.Add(this.MailClientCheckedListBox);
            this.MailClientBox.Location = new Point(9, 95);
            this.MailClientBox.Name = "MailClientBox";
            this.MailClientBox.Size = new Size(397, 77);
            this.MailClientBox.TabIndex = 17;
            this.MailClientBox.TabStop = false;
            this.MailClientBox.Text = "Mail Clients's profiles found";
            this.MailClientCheckedListBox.CheckOnClick = true;
            this.MailClientCheckedListBox.FormattingEnabled = true;
            this.MailClientCheckedListBox.Location = new Point(11, 18);
            this.MailClientCheckedListBox.MultiColumn = true;
            this.MailClientCheckedListBox.Name = "MailClientCheckedListBox";
            this.MailClientCheckedListBox.Size = new Size(373, 49);
            this.MailClientCheckedListBox.TabIndex = 2;
            this.OthersBox.Controls.Add(this.OthersCheckedListBox);
            this.OthersBox.Location = new Point(9, 178);
            this.OthersBox.Name = "OthersBox";
            this.OthersBox.Size = new Size(397, 77);
            this.OthersBox.TabIndex = 18;
            this.OthersBox.TabStop = false;
            this.OthersBox.Text = "Others's profiles found";
            this.OthersCheckedListBox.CheckOnClick = true;
            this.OthersCheckedListBox.FormattingEnabled = true;
            this.OthersCheckedListBox.Location = new Point(11, 19);
            this.OthersCheckedListBox.MultiColumn = true;
            this.OthersCheckedListBox.Name = "OthersCheckedListBox";
            this.OthersCheckedListBox.Size = new Size(373, 49);
            this.OthersCheckedListBox.TabIndex = 3;
            this.ScheduleBtn.Location = new Point(274, 344);
            this.ScheduleBtn.Name = "ScheduleBtn";
            this.ScheduleBtn.Size = new Size(62, 23);
            this.ScheduleBtn.TabIndex = 19;
            this.ScheduleBtn.Text = "Schedule";
            this.ScheduleBtn.UseVisualStyleBackColor = true;
            this.ScheduleBtn.Visible = false;
            this.ScheduleBtn.Click += new EventHandler(this.ScheduleBtn_Click);
            this.SelectAllBtn.Location = new Point(94, 261);
            this.SelectAllBtn.Name = "SelectAllBtn";
            this.SelectAllBtn.Size = new Size(72, 23);
            this.SelectAllBtn.TabIndex = 5;
            this.SelectAllBtn.Text = "SelectAll";
            this.SelectAllBtn.UseVisualStyleBackColor = true;
            this.SelectAllBtn.Click += new EventHandler(this.SelectAllBtn_Click);
            this.notifyIcon1.Icon = (Icon)resources.GetObject("notifyIcon1.Icon");
            this.notifyIcon1.Text = "MailBrowserBackup v0.2";
            this.notifyIcon1.MouseClick += new MouseEventHandler(this.notifyIcon1_MouseClick);
            this.timer1.Interval = 10000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            this.SchedulerComboBox.FormattingEnabled = true;
            this.SchedulerComboBox.Items.AddRange(new object[] { "Never", "Every 1 minute", "Every 5 minutes", "Every 15 minutes", "Every 30 minutes", "Every 1 hour", "Every 3 hours", "Every 6 hours", "Every 12 hours" });
            this.SchedulerComboBox.Location = new Point(105, 333);
            this.SchedulerComboBox.Name = "SchedulerComboBox";
            this.SchedulerComboBox.Size = new Size(132, 21);
            this.SchedulerComboBox.TabIndex = 9;
            this.SchedulerComboBox.Text = "Never";
            this.SchedulerComboBox.Visible = false;
            this.SchedulerComboBox.SelectedIndexChanged += new EventHandler(this.SchedulerComboBox_SelectedIndexChanged);
            this.SchedulerComboBox.KeyPress += new KeyPressEventHandler(this.SchedulerComboBox_KeyPress);
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 336);
            this.label1.Name = "label1";
            this.label1.Size = new Size(89, 13);
            this.label1.TabIndex = 22;
            this.label1.Text = "Set auto-backup:";
            this.label1.Visible = false;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.QuitBtn;
            base.ClientSize = new Size(417, 292);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.SchedulerComboBox);
            base.Controls.Add(this.SelectAllBtn);
            base.Controls.Add(this.ScheduleBtn);
            base.Controls.Add(this.OthersBox);
            base.Controls.Add(this.MailClientBox);
            base.Controls.Add(this.BrowserBox);
            base.Controls.Add(this.RestoreBtn);
            base.Controls.Add(this.BackupBtn);
            base.Controls.Add(this.AboutBtn);
            base.Controls.Add(this.QuitBtn);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.Name = "MainWnd";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "MailBrowserBackup";
            base.Resize += new EventHandler(this.MainWnd_Resize);
            this.BrowserBox.ResumeLayout(false);
            this.MailClientBox.ResumeLayout(false);
            this.OthersBox.ResumeLayout(false);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
