using System.Windows;
using System.Windows.Controls;

namespace FrameworkTools.Tools.MiniTools
{
  /// <summary>
  /// Logique d'interaction pour MiniPostITHMI.xaml
  /// </summary>
  public partial class MiniPostITHMI : UserControl
  {
    /// <summary>
    /// Only loads the XAML layout; its named elements exist after this call.
    /// </summary>
    public MiniPostITHMI()
    {
      InitializeComponent();
    }
  }
}
