namespace DesktopManager.Bases
{
    /// <summary>
    /// Values shared by the program's windows.
    /// </summary>
    public static class AbstractWindow
    {
        /// <summary>
        /// Tag of a tile that can be used.
        /// </summary>
        public const string EnableTag = "Enable";
    }
}
