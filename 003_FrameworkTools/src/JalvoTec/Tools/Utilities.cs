/*
 * Holds shared constants and static settings (file names, relative paths, a per-user folder path)
 * plus a recursive helper that removes every file under a folder, keeping the folders themselves.
 */
namespace JalvoTec.Tools
{
    using System;
    using System.IO;
    using System.Windows;
    using Microsoft.Win32;

    public class Utilities
    {
        #region Constant Variables

        public const string IdentifierDesktopConstant = "1";
        public const string ConfigNameFile = "ConfigurationFile.xml";
        public const string InfoBar = "Sounds/infoBar.wav";

        protected const string escapeChar = "..";
        protected const string slashChar = "/";
        protected const string configurationFile = "ConfigurationFile";
        protected const string extensionPath = ".xml";
        protected const string DesktopBackgroundPath = "//Desktops/Background";

        private const int sizeButton = 70;
        #endregion

        #region Public Variables

        /// <summary>
        /// Mutable static fields are shared process-wide; Executable starts empty until assigned
        /// elsewhere.
        /// </summary>
        public static string Executable = string.Empty;
        public static string SoundWave = "Sounds/Ring06.wav";
        /// <summary>
        /// Evaluated once at type initialization: the user's Documents folder joined with a
        /// backslash and the subfolder name.
        /// </summary>
        public static string DramebexDesktopFolder =
            Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\ElveVel Preferences";
        #endregion

        public static void DeleteFolder(string path)
        {
            // Delete all files, also those inside sub-folders
            string[] files = Directory.GetFiles(path);
            foreach (var file in files)
            {
                // An exception here, such as for a read-only or locked file, stops the walk and
                // leaves later files in place.
                File.Delete(file);
            }
            var dirs = Directory.GetDirectories(path);
            foreach (var dir in dirs)
            {
                // Recursion depth follows folder nesting; the emptied subfolders themselves are
                // never removed.
                Utilities.DeleteFolder(dir);
            }
        }
    }
}
