namespace DesktopManager.Commands
{
    /// <summary>
    /// Starts a file of the program list, as a tile does.
    /// </summary>
    public class CommandActionRunProcess : CommandActionClassExec
    {
        public string Title { get; set; }

        public CommandActionRunProcess(string title, string fileName) : base(fileName, null)
        {
            Title = title;
        }
    }
}
