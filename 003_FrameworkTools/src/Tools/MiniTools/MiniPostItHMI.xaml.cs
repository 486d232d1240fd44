using System.Windows.Controls;

namespace FrameworkTools.Tools.MiniTools
{
    public partial class MiniPostITHMI : UserControl
    {
        public MiniPostITHMI()
        {
            // The CloseButton and MapButton templates must resolve from outer resources, or
            // loading throws.
            InitializeComponent();
        }
    }
}
