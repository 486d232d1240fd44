/*
 * Builds two desktops, one with two links and one with none, and checks the generated SQL script
 * piece by piece: the opening deletes, the default background taken from the pictures folder,
 * quoting, hashed passwords, a single links insert and the closing reseeds. A second test fixes
 * the hash of an empty password.
 */
using System;
using System.IO;
using GenerateConfigurationBase.Entities;
using GenerateConfigurationBase.GenerateDB;
using Xunit;

namespace DesktopManager.Tests
{
    /// <summary>
    /// 005: the SQL script built from desktops and links.
    /// </summary>
    public class GenerateConfigurationBaseTests
    {
        [Fact]
        public void GenerateBaseFileWritesTheScript()
        {
            // Mono takes My Pictures from XDG_PICTURES_DIR when it is set.
            string pictures = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(pictures);
            File.WriteAllText(Path.Combine(pictures, "a.jpg"), "");
            // Only a.jpg is an image; the expected UPDATE names it, so notes.txt must be passed
            // over.
            File.WriteAllText(Path.Combine(pictures, "notes.txt"), "");
            Environment.SetEnvironmentVariable("XDG_PICTURES_DIR", pictures);
            try
            {
                var generator = new GenerateBaseScript();
                // Gives 0x plus the uppercase hex MD5; for secret this is the lowercase hash
                // FrameworkToolsTests expects, uppercased.
                var password = generator.GetMd5Encrypt("secret");
                var first = new Desktop { Id = "1", Name = "Bureau d'Anne", Password = password, Description = "", Background = "b.jpg", Metadatas = "" };
                // The braces in this key must come out literally, not be read as a format
                // placeholder.
                first.Links.Add(new Link { Id = "g0", Key = "notes {1}.lnk", Value = @"C:\notes.lnk" });
                first.Links.Add(new Link { Id = "g1", Key = "calc.lnk", Value = @"C:\calc.lnk" });
                var second = new Desktop { Id = "2", Name = "Jeux", Password = generator.GetMd5Encrypt(""), Description = "", Background = "c.jpg", Metadatas = "" };

                string script = generator.GenerateBaseFile(new[] { first, second });

                Assert.StartsWith("DELETE FROM Accessories" + Environment.NewLine + "DELETE FROM Links" + Environment.NewLine + "DELETE FROM Desktops", script);
                Assert.Contains("UPDATE Shell SET DefaultBackgroundFilename  = '" + Path.Combine(pictures, "a.jpg") + "'", script);
                // The apostrophe in the name is doubled inside the SQL literal, and the password
                // is inserted as quoted text.
                Assert.Contains("INSERT INTO Desktops VALUES" + Environment.NewLine + " (1, 'Bureau d''Anne', '0x5EBE2294ECD0E0F08EAB7690D2A6EE69', '' ,'b.jpg','') " + Environment.NewLine + ";", script);
                Assert.Contains(" (2, 'Jeux', '0xD41D8CD98F00B204E9800998ECF8427E', '' ,'c.jpg','') ", script);
                Assert.Contains(" \"notes {1}.lnk\"," + Environment.NewLine + " \"C:\\notes.lnk\"" + Environment.NewLine + ")," + Environment.NewLine, script);
                Assert.Contains("(" + Environment.NewLine + " \"g1\"," + Environment.NewLine + " \"calc.lnk\"," + Environment.NewLine + " \"C:\\calc.lnk\"" + Environment.NewLine + ")" + Environment.NewLine + ";", script);
                // All of the first desktop's links share one INSERT, with rows separated by "),";
                // the desktop without links adds no Links insert.
                Assert.Equal(1, script.Split(new[] { "INSERT INTO Links VALUES" }, StringSplitOptions.None).Length - 1);
                Assert.Equal(2, script.Split(new[] { "INSERT INTO Desktops VALUES" }, StringSplitOptions.None).Length - 1);
                Assert.EndsWith("DBCC CHECKIDENT ('Desktops', RESEED, 0)" + Environment.NewLine + "DBCC CHECKIDENT ('Links', RESEED, 0)" + Environment.NewLine, script);
            }
            finally
            {
                // Unset so that later tests take pictures from the usual folder again.
                Environment.SetEnvironmentVariable("XDG_PICTURES_DIR", null);
                Directory.Delete(pictures, true);
            }
        }

        [Fact]
        public void GetMd5EncryptOfEmptyPasswordIsTheEmptyHash()
        {
            // MD5 of no bytes, in the same 0x-prefixed uppercase form.
            Assert.Equal("0xD41D8CD98F00B204E9800998ECF8427E", new GenerateBaseScript().GetMd5Encrypt(""));
        }
    }
}
