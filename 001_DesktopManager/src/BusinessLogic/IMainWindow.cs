namespace BusinessLogic
{
    /// <summary>
    /// The main window, as the tools see it.
    /// </summary>
    public interface IMainWindow
    {
        object DataContext { get; set; }
    }
}
