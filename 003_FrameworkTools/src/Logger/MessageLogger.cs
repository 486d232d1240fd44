using System.Windows;
using System.Windows.Controls;

namespace Logger
{
  public class MessageLogger
  {
    #region Properties
    public string Message
    {
      get;
      set;
    }
    public string StackTrace
    {
      get;
      set;
    }
    #endregion Properties

    ///
    ///  Display the log message and its stack trace in a WPF dialog
    ///
    public static void Display(string message, string stackTrace)
    {
      Window dialog = new Window();
      MessageLoggerView control = new MessageLoggerView();
      dialog.Content = control;
      // The dialog is sized 5 units smaller than the view's fixed 600x400 size, so it opens at
      // 595x395.
      dialog.Width = control.Width-5;
      dialog.Height = control.Height-5;
      control.Message.Text = message;
      control.StackTrace.Text = stackTrace;
      // WINDOW STYLING
      dialog.WindowStyle = WindowStyle.None;
      dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      dialog.Opacity = 1;
      // WPF accepts AllowsTransparency only with WindowStyle.None, which is why the style is set
      // first.
      dialog.AllowsTransparency = true;
      // Blocks until the dialog is closed.
      dialog.ShowDialog();
    }
  }
}
