/*
 * Code-behind for a tools panel that takes its data context from a main window. It closes its
 * hosting window on a close click or when Escape or Enter is pressed.
 */
using System.Windows.Controls;
using System.Windows.Input;
using BusinessLogic;

namespace FrameworkTools.Tools.MiniTools
{
  public partial class MiniTools : UserControl
  {
    public MiniTools()
    {
      InitializeComponent();
    }
    public IMainWindow CurrentView
    {
      get;
      set;
    }

    public void SetInitializedData(IMainWindow mainWindow)
    {
      CurrentView = mainWindow;
      // Call this after construction so that bindings resolve against the main window's data
      // context.
      DataContext = CurrentView.DataContext;
    }

    private void MetataDataClose_Click(object sender, System.Windows.RoutedEventArgs args)
    {
      (this.Parent as System.Windows.Window).Close();
    }

    private void CloseKey(object sender, System.Windows.Input.KeyEventArgs e)
    {
      switch (e.Key)
      {
        case Key.Escape:
        case Key.Enter:
          (this.Parent as System.Windows.Window).Close();
          break;
      }
    }
  }
}
