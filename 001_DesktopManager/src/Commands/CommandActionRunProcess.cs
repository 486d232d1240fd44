using System.Diagnostics;

namespace DesktopManager.Commands
{
    /// <summary>
    /// Starts a file of the program list.
    /// </summary>
    public class CommandActionRunProcess : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        public string Title { get; set; }
        public string FileName { get; set; }

        public CommandActionRunProcess(string title, string fileName)
        {
            Initialized();
            Title = title;
            FileName = fileName;
        }

        public override void Start(object parameter)
        {
            Process.Start(FileName);
        }
    }
}
