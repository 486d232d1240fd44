using System.Windows;
using System.Windows.Controls;

namespace FrameworkTools.Tools.MiniTools
{
  /// <summary>
  /// Logique d'interaction pour MiniMixHMI.xaml
  /// </summary>
  public partial class MiniMixHMI : UserControl
  {
    /// <summary>
    /// Only loads the XAML layout; its named elements exist after this call.
    /// </summary>
    public MiniMixHMI()
    {
      InitializeComponent();
    }
  }
}
