using System.Windows;
using System.Windows.Controls;

namespace FrameworkTools.Tools.MiniTools
{
  /// <summary>
  /// Logique d'interaction pour MiniPlayerHMI.xaml
  /// </summary>
  public partial class MiniPlayerHMI : UserControl
  {
    /// <summary>
    /// Only loads the XAML layout; its named elements exist after this call.
    /// </summary>
    public MiniPlayerHMI()
    {
      InitializeComponent();
    }
  }
}
