/*
 * Constant names the view models use for notified properties, a tag, and the configuration folder,
 * file suffix and extension.
 */
namespace DesktopManager.Properties
{
    internal partial class Resources
    {
        /// <summary>
        /// Names the view models use: notified properties, tags and configuration file parts.
        /// </summary>
        internal static class Resx
        {
            public const string AppName = "AppName";
            public const string AppUrl = "AppUrl";
            public const string AppIcon = "AppIcon";
            public const string Apps = "Apps";
            public const string SelectedImage = "SelectedImage";
            public const string BorderTag = "Border";
            /// <summary>
            /// Unlike the other values it starts with a backslash, so it is meant to follow a
            /// folder path directly.
            /// </summary>
            public const string ConfigurationDir = @"\Configuration";
            public const string ConfigurationFileSuffixe = "ConfigurationFile";
            public const string XmlFormatExtension = ".xml";
        }
    }
}
