using System;
using Ionic.Zip;
using System.IO;
using System.Windows.Forms;

namespace MailBrowserBackup
{
    class InternetExplorerClass
    {
        /**
         * The Internet Explorer class contains all the methods needed to access the Internet Explorer on all platforms and backup certain needed files before the install.
         */

        private bool Exist;
        public bool IsRunning;

        //ie favorites folder path.
        public string IEFavoritesFolderPath;


        //ie temporary folder path
        public string IETempFolder;


        //method to check the profile location exists

        public bool CheckProfileFolder(string ProfileFolder)
        {
            IEFavoritesFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
            // This path is built with CheckOS.TypeOfSlash, so CheckOS.Check must run first;
            // otherwise the parts are joined with no separator.
            IETempFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + CheckOS.TypeOfSlash + "Microsoft" + CheckOS.TypeOfSlash + "Windows" + CheckOS.TypeOfSlash + "Temporary Internet Files";


            try
            {
                Exist = Directory.Exists(IEFavoritesFolderPath);
            }
            catch (System.ArgumentException)
            {
                Exist = false;
            }

            return Exist;
        }

        public bool CheckIfRunning(string ProgramToCheck)
        {
            // The name is matched without a file extension, so pass the process name rather than
            // the executable file name.
            System.Diagnostics.Process[] processlist = System.Diagnostics.Process.GetProcessesByName(ProgramToCheck);
            if (processlist.Length > 0)
            {//process is running.
                // IsRunning holds the result of the most recent check.
                IsRunning = true;
                return true;
            }
            else
            {//process is not running.
                IsRunning = false;
                return false;
            }
        }


        public void BackupProfile(string ProfileToBackup)
        {

        }
    }
}
