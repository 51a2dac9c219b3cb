/*
 * Starts the publisher from the command line: it warns, without stopping, when no Word path is
 * registered, reloads user settings and applies visual styles if the vstyles setting is on. The
 * first argument is cut down to an export path and passed with the second, the log folder, to
 * CSmartPublisher.ExecuteSmartPublisher. Word is detected through the App Paths registry entry for
 * winword.exe, per user first and machine-wide second.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using SmartPublisher;
using SmartPublisher.Properties;
using System.Data;
using System.IO;
using Microsoft.VisualBasic;


namespace SmartPublisher
{
    class Program
    {
        static void Main(string[] args)
        {
            if (!IsWordInstalled()) { MessageBox.Show("No Microsoft Word installed"); }
            Settings.Default.Reload();
            if (Settings.Default.vstyles == true) Application.EnableVisualStyles();

            // The export path and the log folder are both needed; with fewer arguments it ends.
            if (args.Length > 1)
            {
                // Strips the first two characters; a shorter argument leaves no path.
                args[0] = args[0].Length < 2 ? "" : args[0].Substring(2);
                // Trims the blanks the prefix leaves, so "-e C:\out" becomes "C:\out".
                args[0] = args[0].TrimStart();
                args[0] = args[0].TrimEnd();
                CSmartPublisher smarty = new CSmartPublisher();
                smarty.ExecuteSmartPublisher(args[0], args[1]);

            }


        }
        /// <summary>
        /// Returns true when either hive gives a non-empty default value for the key; a registry
        /// exception returns false.
        /// </summary>
        static bool IsWordInstalled()
        {
            string _regKeyAppPath = @"Software\Microsoft\Windows\CurrentVersion\App Paths\";
            string _fileNameWord = "winword.exe";
            string _wordFilePath = string.Empty;

            RegistryKey _curUserKey = null;
            RegistryKey _regKey = Registry.CurrentUser;

            try
            {
                _curUserKey = _regKey.OpenSubKey(_regKeyAppPath + _fileNameWord, false);
                if (_curUserKey != null)
                    _wordFilePath = Convert.ToString(_curUserKey.GetValue(string.Empty));
            }
            catch
            {
                return false;
            }
            if (_curUserKey != null)
                _curUserKey.Close();

            _regKey = Registry.LocalMachine;
            // The machine-wide key is read only when the per-user lookup gave no path.
            if (string.IsNullOrEmpty(_wordFilePath))
            {
                try
                {
                    _regKey = _regKey.OpenSubKey(_regKeyAppPath + _fileNameWord, false);
                    if (_regKey != null)
                        _wordFilePath = _regKey.GetValue(string.Empty).ToString();
                }
                catch
                {
                    return false;
                }
            }

            if (_regKey != null)
                _regKey.Close();

            if (!string.IsNullOrEmpty(_wordFilePath))
            {
                bool _fileExists = System.IO.File.Exists(_wordFilePath);
                FileVersionInfo _fileVersionInfo = null;
                int _fileMajorPart = 0;

                // Version information is read only for a path that exists on disk, and read errors
                // are ignored.
                if (_fileExists)
                {
                    try
                    {
                        _fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(_wordFilePath);
                        _fileMajorPart = _fileVersionInfo.FileMajorPart;
                    }
                    catch
                    { }
                }
            }

            return (!string.IsNullOrEmpty(_wordFilePath));
        }
    }
}
