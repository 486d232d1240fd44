using System.Windows.Controls;

namespace FrameworkTools.Tools.MiniTools
{
    public partial class MiniPlayerHMI : UserControl
    {
        public MiniPlayerHMI()
        {
            // Named controls stay null until this runs; the StaticResource button styles must
            // already resolve.
            InitializeComponent();
        }
    }
}
