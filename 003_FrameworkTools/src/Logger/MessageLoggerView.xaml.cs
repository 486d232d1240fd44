/*
 * Code-behind for the message view; its close button closes the window that hosts it.
 */
using System.Windows.Controls;

namespace LoggingTools.Logger
{
  public partial class MessageLoggerView : UserControl
  {
    public MessageLoggerView()
    {
      InitializeComponent();
      ButtonClose.Click +=new System.Windows.RoutedEventHandler(ButtonClose_Click);
    }

    /// <summary>
    /// This works only when the view is the direct content of a Window, as Display places it.
    /// </summary>
    void ButtonClose_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      (this.Parent as System.Windows.Window).Close();
    }
  }
}
