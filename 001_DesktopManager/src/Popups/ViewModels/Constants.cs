namespace DesktopManager.Popups.ViewModels
{
    /// <summary>
    /// Configuration file of the desktops and the sound of each.
    /// </summary>
    public static class Config
    {
        public const string ApplicationConfPath = @"\Configuration\";
        public const string AssociationFileName = "ConfigurationFile.xml";
        /// <summary>
        /// Element holding a desktop's sound.
        /// </summary>
        public const string PathAssocitated = "Soundtrack";
        public const string DefaultColor = "#FFB4AFAF";
    }

    /// <summary>
    /// Names in the configuration file, as the popups read them.
    /// </summary>
    public static class ConstantsPop
    {
        public static class Tags
        {
            public const string PanelsIds = "//Desktops/Desktop";
            public const string NameTag = "Name";
            public const string Idtag = "Id";
            public const string PwdTag = "Password";
        }

        public static class Tag
        {
            public const string OpenTag = "";
            public const string CloseTag = "";
        }
    }
}
