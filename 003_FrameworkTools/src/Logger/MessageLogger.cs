/*
 * Display builds a borderless, transparent WPF window, puts in it either a caller-supplied element
 * or a MessageLoggerView filled with the message and stack trace, then sizes and centers it. It
 * shows the window modally or not, depending on isModal.
 */
using System.Windows;
using System.Windows.Controls;

namespace LoggingTools.Logger
{
  public class MessageLogger
  {
    /// <summary>
    /// Texts of the messages shown by the program.
    /// </summary>
    public static class EnvironnementConstantes
    {
      public const string ILLEGAL_OPERATION_TITTLE = "Opération non autorisée";
      public const string ILLEGAL_OPERATION_CONTENT = "Cette opération n'est pas disponible en mode démonstration.";
    }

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
    ///  Display the log message and its stack trace in a WPF dialog, or the given control instead
    ///
    public static void Display(string message, string stackTrace, bool isInformation = false, double width = 0, double height = 0,
                               bool isModal = true, UIElement content = null, Window owner = null)
    {
      Window dialog = new Window();
      MessageLoggerView control = new MessageLoggerView();
      dialog.Content = content ?? control;
      dialog.Title = isInformation ? "Information" : "Erreur";
      // A width or height of zero or less falls back to the view's own size minus 5. For example,
      // a view 400 wide gives a 395-wide window. The view's size is used even when content
      // replaces it.
      dialog.Width = width > 0 ? width : control.Width-5;
      dialog.Height = height > 0 ? height : control.Height-5;
      control.Message.Text = message;
      control.StackTrace.Text = stackTrace;
      // WINDOW STYLING
      dialog.WindowStyle = WindowStyle.None;
      // The window is centered on its owner when one is given, otherwise on the screen.
      dialog.WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
      dialog.Owner = owner;
      dialog.Opacity = 1;
      // WPF accepts AllowsTransparency only with WindowStyle.None, which is set above, and only
      // before the window is shown.
      dialog.AllowsTransparency = true;
      // A non-modal window returns at once; ShowDialog blocks until the window closes.
      if (!isModal)
      {
        dialog.Show();
        return;
      }
      dialog.ShowDialog();
    }
  }
}
