namespace GenerateConfigurationBase.GenerateDB
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    using GenerateConfigurationBase.Entities;

    /// <summary>
    /// The generate base scripts.
    /// </summary>
    public class GenerateBaseScript
    {
        /// <summary>
        /// The generate base file.
        /// </summary>
        /// <param name="desktops">
        /// The desktops.
        /// </param>
        /// <returns>
        /// The generate base file.
        /// </returns>
        public string GenerateBaseFile(IEnumerable<Desktop> desktops)
        {
            var stringBuilder = new StringBuilder();

            // Delete Accessories
            stringBuilder.AppendLine(@"DELETE FROM Accessories");

            // Delete Links
            stringBuilder.AppendLine(@"DELETE FROM Links");

            // Delete Desktops
            stringBuilder.AppendLine(@"DELETE FROM Desktops");

            // Needs at least one .jpg under My Pictures; First() throws InvalidOperationException
            // when there is none.
            var filesInImagePath = this.AllPicturesPaths();

            // Update Shell
            stringBuilder.AppendLine(string.Format(@"UPDATE Shell SET DefaultBackgroundFilename  = '{0}'", filesInImagePath.First().FullName.Replace("'", "''")));

            // Deletes run first so the inserts start from empty tables; Links is cleared before
            // Desktops.
            foreach (var desktop in desktops)
            {
                stringBuilder.AppendLine(desktop.GenerateDesktop());
            }

            // The reseed comes after the inserts and applies to the next identity value generated.
            stringBuilder.AppendLine(@"DBCC CHECKIDENT ('Desktops', RESEED, 0)");

            stringBuilder.AppendLine(@"DBCC CHECKIDENT ('Links', RESEED, 0)");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The get md 5 encrypt.
        /// </summary>
        /// <param name="pwd">
        /// The pwd.
        /// </param>
        /// <returns>
        /// The get md 5 encrypt.
        /// </returns>
        public string GetMd5Encrypt(string pwd)
        {
            var md5 = MD5.Create();
            // Initialize on a fresh instance has no effect; ComputeHash resets its state after
            // each call anyway.
            md5.Initialize();

            var byteArray = md5.ComputeHash(Encoding.UTF8.GetBytes(pwd));

            var stringBuilder = new StringBuilder();
            for (var i = 0; i < byteArray.Length; i++)
            {
                // Uppercase two-digit hex per byte gives a 32-character string for the 16-byte MD5
                // hash.
                stringBuilder.Append(byteArray[i].ToString("X2"));
            }

            // The "0x" prefix makes the result read as a binary literal in SQL Server, though
            // Desktop.GenerateDesktop quotes it as a string.
            return string.Format("0x{0}", stringBuilder.ToString());
        }

        /// <summary>
        /// The generate default config.
        /// </summary>
        /// <param name="numberDesktop">
        /// The number desktop.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <returns>
        /// The generate default config.
        /// </returns>
        public string GenerateDefaultConfig(int numberDesktop, string password)
        {
            var desktops = new List<Desktop>();
            // Scanned once and shared by every desktop, unlike the start menu list below.
            var allPicturesPath = this.AllPicturesPaths();

            // Ids start at 1, so desktop i takes picture index i - 1; n desktops need n pictures or
            // ArgumentOutOfRangeException is thrown.
            for (var i = 1; i <= numberDesktop; i++)
            {
                var desktop = new Desktop
                {
                    Id = i.ToString(),
                    Name = string.Format("Desktop {0}", i),
                    Description = string.Empty,
                    Metadatas = string.Empty,
                    Background = allPicturesPath[i - 1].FullName,
                    Password = this.GetMd5Encrypt(password)
                };

                // Rescans the file system for every desktop; all desktops get the same first 10
                // files in enumeration order.
                var allStartMenuPaths = this.AllStartMenuPaths();

                // Take(10) caps the links at 10 and returns fewer when fewer files exist.
                foreach (var fileInfo in allStartMenuPaths.Take(10))
                {
                    // Each link gets a new GUID, so ids differ between desktops and between runs
                    // even for the same file.
                    desktop.Links.Add(new Link { Id = Guid.NewGuid().ToString(), Key = fileInfo.Name, Value = fileInfo.FullName });
                }

                desktops.Add(desktop);
            }

            return this.GenerateBaseFile(desktops);
        }

        /// <summary>
        /// The all files.
        /// </summary>
        /// <param name="dirPath">
        /// The dir path.
        /// </param>
        /// <returns>
        /// The all files.
        /// </returns>
        public List<FileInfo> AllFiles(string dirPath)
        {
            var fileList = new List<FileInfo>();

            // Files at this level come before subfolder files, giving depth-first order; an
            // unreadable folder throws and ends the whole scan.
            var files = Directory.GetFiles(dirPath).ToList();

            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                fileList.Add(fileInfo);
            }

            var dirs = Directory.GetDirectories(dirPath).ToList();

            foreach (var dir in dirs)
            {
                fileList.AddRange(this.AllFiles(dir));
            }

            return fileList;
        }

        /// <summary>
        /// The get all files.
        /// </summary>
        /// <param name="dirPath">
        /// The dir path.
        /// </param>
        /// <returns>
        /// The get all files.
        /// </returns>
        public List<FileInfo> AllFiles2(string dirPath)
        {
            var fileList = new List<FileInfo>();

            var files = Directory.GetFiles(dirPath).ToList();

            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                fileList.Add(fileInfo);
            }

            var dirs = Directory.GetDirectories(dirPath).ToList();

            foreach (var dir in dirs)
            {
                // Recursion goes through AllFiles, so only the top level is handled by this method
                // itself.
                fileList.AddRange(this.AllFiles(dir));
            }

            return fileList;
        }

        /// <summary>
        /// The get directories.
        /// </summary>
        /// <param name="dirPath">
        /// The dir path.
        /// </param>
        /// <returns>
        /// The get directories.
        /// </returns>
        public List<DirectoryInfo> AllDirs(string dirPath)
        {
            var dirsList = new List<DirectoryInfo>();

            var dirs = Directory.GetDirectories(dirPath).ToList();

            foreach (var dir in dirs)
            {
                var dirInfo = new DirectoryInfo(dir);
                dirsList.Add(dirInfo);
            }

            return dirsList;
        }

        /// <summary>
        /// The all start menu paths.
        /// </summary>
        /// <returns>
        /// The all start menu files.
        /// </returns>
        public List<FileInfo> AllStartMenuPaths()
        {
            // Per-user Programs folder of the start menu; its files come before the public
            // desktop's files, which affects which 10 are taken.
            var userProgramsPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + @"\Programs";
            var filesByMenu = this.AllFiles2(userProgramsPath);

            // PUBLIC: Public Desktop
            var publicDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
            filesByMenu.AddRange(this.AllFiles2(publicDesktopPath));

            return filesByMenu;
        }

        /// <summary>
        /// The all accessories paths.
        /// </summary>
        /// <returns>
        /// The all accessories paths.
        /// </returns>
        public List<FileInfo> AllAccessoriesPaths()
        {
            var accessoriesPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Microsoft\Windows\Start Menu\Programs\Accessories";

            return this.AllFiles(accessoriesPath);
        }

        /// <summary>
        /// The all pictures paths.
        /// </summary>
        /// <returns>
        /// The all pictures paths.
        /// </returns>
        public List<FileInfo> AllPicturesPaths()
        {
            var myPictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            var pictures = this.AllFiles(myPictures);

            // Comparison is case-insensitive via ToUpper, so ".jpg" and ".JPG" both match; ".jpeg"
            // does not.
            return pictures.Where(f => f.Extension.ToUpper() == ".JPG").ToList();
        }
    }
}
