namespace FxResources.DesktopManager
{
    /// <summary>
    /// Messages shown by the screens.
    /// </summary>
    public static class Messages
    {
        public const string MessageInformationDemonstration = "Cette fonction n'est pas disponible en mode démonstration.";
    }
}

namespace FxResources.DesktopManager.Display
{
    /// <summary>
    /// Pictures the screens load from the program's folder.
    /// </summary>
    public static class Images
    {
        /// <summary>
        /// {0}: the program's folder, {1}: the picture.
        /// </summary>
        public const string PersonalPathPicture = @"{0}\{1}";
        public const string IconFile = "Main.ico";
        /// <summary>
        /// Appended to the program's folder.
        /// </summary>
        public const string LogoPath = @"\Logo.png";
    }
}

namespace FxResources.DesktopLast
{
    /// <summary>
    /// Paths and queries of the configuration file.
    /// </summary>
    public static class Xpath
    {
        /// <summary>
        /// {0}: folder, {1}: file name, {2}: extension.
        /// </summary>
        public const string ConfigurationfilePath = "{0}{1}{2}";
        public const string DeskPasswordByIdXpath = "//Desktops/Desktop[@Id='{0}']";
        public const string DeskNoPasswordXpath = "//Desktops/Desktop[@Id='{0}']/@protected";
    }

    public static class Texts
    {
        public const string attributeName = "Password";
    }
}
