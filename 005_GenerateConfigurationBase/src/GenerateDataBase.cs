namespace GenerateConfigurationBase
{
    using System;
    using System.IO;
    using System.Security.Cryptography;

    /// <summary>
    /// The generate data base.
    /// </summary>
    public class GenerateDataBase
    {
        /// <summary>
        /// The main.
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        public static void Main(string[] args)
        {
            var script = "Webdesk";
            var generateBaseScripts = new GenerateDB.GenerateBaseScript();

            // Asks for 5 desktops with an empty password; every desktop gets the MD5 of the empty
            // string.
            var generateDefaultConfig = generateBaseScripts.GenerateDefaultConfig(5, string.Empty);

            var filename = string.Format("{0}\\{1}.sql", Directory.GetCurrentDirectory(), script);

            var guid = Guid.NewGuid();
            // A fresh GUID per run keeps each generated script from overwriting an earlier one.
            var relativePath = string.Format("..\\..\\scripts\\generate-base-{0}.sql", guid.ToString());

            // The relative part starts from the folder of "Webdesk.sql", the current one, where the
            // scripts folder must already exist or CreateText throws.
            var path = string.Format("{0}\\{1}", Path.GetDirectoryName(filename), relativePath);

            var writer = File.CreateText(path);

            // The whole script is built in memory before the file is written.
            writer.Write(generateDefaultConfig);

            writer.Flush();
            writer.Close();
        }
    }
}
