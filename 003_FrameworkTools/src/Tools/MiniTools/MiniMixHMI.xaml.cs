using System.Windows.Controls;

namespace FrameworkTools.Tools.MiniTools
{
    public partial class MiniMixHMI : UserControl
    {
        public MiniMixHMI()
        {
            // Named controls stay null until this runs; the StaticResource button styles must
            // already resolve.
            InitializeComponent();
        }
    }
}
