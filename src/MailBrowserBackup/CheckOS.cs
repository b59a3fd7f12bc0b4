using System;

namespace MailBrowserBackup
{
    class CheckOS
    {


        /**
         * Check OS class that contains method to get operating system of machine code is running on.
         * The purpose of this is to make the code run on all types of OS's.
         */


        //member variables;
        internal static string OperatingSystemVersion = "";
        internal static string TypeOfSlash = "";



        /// <summary>
        /// Sets TypeOfSlash from the OS version string. If it names neither Unix nor Windows, the
        /// previous value stays, which is initially empty.
        /// </summary>
        internal static void Check()
        {
            OperatingSystemVersion = Environment.OSVersion.ToString();
            if (OperatingSystemVersion.Contains("Unix"))
            {
                TypeOfSlash = "/";
            }

            if (OperatingSystemVersion.Contains("Windows"))
            {
                TypeOfSlash = "\\";
            }


            
        }

    }
}
