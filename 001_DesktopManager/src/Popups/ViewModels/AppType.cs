namespace DesktopManager.Popups.ViewModels
{
    /// <summary>
    /// Kinds of files the program lists to put on a desktop.
    /// </summary>
    public enum AppType
    {
        Accessories,
        Office,
        Desktop,
        MyVideos,
        MyMusic,
        ProgramFiles,
        ProgramFilesX86,
        StartMenu,
        BasicSounds,
        Sounds
    }
}
