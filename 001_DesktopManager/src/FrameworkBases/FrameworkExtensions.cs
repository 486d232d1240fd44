using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;

namespace FrameworkBases.Extensions
{
    /// <summary>
    /// Extension methods of the framework.
    /// </summary>
    public static class FrameworkExtensions
    {
        public static XDocument ToXDocument(this XmlDocument xmlDocument)
        {
            using (var reader = new XmlNodeReader(xmlDocument))
            {
                return XDocument.Load(reader);
            }
        }

        /// <summary>
        /// The icon of the file, as ExtendedClass caches it.
        /// </summary>
        public static BitmapImage UpdateIconBitmapImage(this BitmapImage bitmapImage, string fileName)
        {
            return DesktopManager.ExtendedClass.UpdateIconBitmapImage(bitmapImage, fileName, null);
        }
    }
}
