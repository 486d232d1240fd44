/*
 * WPF user control whose behaviour lies entirely in its markup; the code-behind only loads that
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DesktopManager.Hmi.ColorChooser
{
    /// <summary>
    /// Logique d'interaction pour ColorChooser.xaml
    /// </summary>
    public partial class ColorChooser : UserControl
    {

        #region Constructeurs

        public ColorChooser()
        {
            // Must run first, or named XAML elements stay null.
            InitializeComponent();
        }
        #endregion
    }
}
