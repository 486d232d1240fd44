namespace DesktopManager.ViewModels
{
    /// <summary>
    /// Places of the desktops' data.
    /// </summary>
    public static class AbstractDesktopConstants
    {
        /// <summary>
        /// Folder of the configuration file under the user's documents.
        /// </summary>
        public const string PathDataFolder = @"\GenuisDatas\Configuration\";
        public const string SoundWave = "Sounds/SoundWave.wav";
    }
}
