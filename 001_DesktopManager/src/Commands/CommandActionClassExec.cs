/*
 * Starts a tile's file through the shell and, when a window is set, adds the started process to
 * that window's list so the window can end it later; a file that cannot be started only shows its
 * message.
 */
using System.ComponentModel;
using System.Diagnostics;
using LoggingTools.Logger;

namespace DesktopManager.Commands
{
    /// <summary>
    /// Starts the program of a tile; the window ends it when it closes.
    /// </summary>
    public class CommandActionClassExec : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        public string FileName { get; set; }
        public MainWindow MainWindow { get; set; }

        public CommandActionClassExec(string fileName, MainWindow mainWindow)
        {
            Initialized();
            FileName = fileName;
            MainWindow = mainWindow;
        }

        public override void Start(object parameter)
        {
            try
            {
                Process process = Process.Start(FileName);
                // Process.Start returns null when no new process starts; a null window, as
                // CommandActionRunProcess passes, leaves the process untracked.
                if (process != null && MainWindow != null)
                {
                    MainWindow.ProcessList.Add(process);
                }
            }
            catch (Win32Exception exp)
            {
                // The failure is shown rather than thrown from Execute.
                MessageLogger.Display(exp.Message, exp.StackTrace);
            }
        }
    }
}
