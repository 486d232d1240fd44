/*
 * Turns a desktop id into that desktop's background image. Convert reads ConfigurationFile.xml
 * from the Configuration folder under MainWindow.GenuisDesktopFolder. It takes the BackgroundImage
 * of the Desktop element whose Id matches, or else falls back to the first file in the program's
 * Desktops/Background folder. Any failure yields null instead of an exception, and conversion
 * works in one direction only.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Windows.Data;
using System.IO;

namespace DesktopManager.Converters
{
    /// <summary>
    /// Convertit un identifiant en image de fond.
    /// </summary>
    public class BackgroundCvrtd : System.Windows.Data.IValueConverter
    {
        protected const string escapeChar = "..";
        protected const string slashChar = "/";
        protected const string configurationFile = "ConfigurationFile";
        protected const string extensionPath = ".xml";
        protected const string DesktopBackgroundPath = "//Desktops/Background";
        public static string GenuisDesktopFolder = MainWindow.GenuisDesktopFolder + @"\Configuration";

        public BackgroundCvrtd() { }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage bitmap = null;
            try
            {
                // A null or non-integer value throws here; the exception is caught below and null
                // is returned.
                int id = int.Parse(value.ToString());
                XmlDocument document = new XmlDocument();
                string path = string.Format("{0}/{1}{2}", GenuisDesktopFolder + slashChar, configurationFile, extensionPath);
                // The file is reloaded on every conversion, so edits show up on the next binding
                // update.
                document.Load(path);
                // Because id is an int, the quoted XPath value holds only digits and a sign, and
                // only the first matching element is used.
                XmlNode node = document.SelectSingleNode(string.Format("/Desktops/Desktop[@Id='{0}']/BackgroundImage", id));
                if (node != null)
                {
                    // The element text is used as the URI as it stands, so it may be relative or
                    // absolute.
                    bitmap = new BitmapImage(new Uri(node.InnerText, UriKind.RelativeOrAbsolute));
                }
                else
                {
                    string directoryPath = System.AppDomain.CurrentDomain.BaseDirectory + "//Desktops/Background/";
                    string[] paths = System.IO.Directory.GetFiles(directoryPath);
                    // An empty folder gives null here, the Uri constructor then throws, and the
                    // catch returns null.
                    string myPath = paths.FirstOrDefault();
                    bitmap = new BitmapImage(new Uri(myPath, UriKind.RelativeOrAbsolute));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return bitmap;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning null means bindings using this converter should be one-way.
            return null;
        }
    }
}
