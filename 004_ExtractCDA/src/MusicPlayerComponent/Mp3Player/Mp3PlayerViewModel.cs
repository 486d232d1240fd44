using System.Windows.Media;
using BusinessLogic;
using DesktopManager;
using NAudioWpfDemo.AudioPlaybackDemo;

namespace MusicPlayerComponent.Mp3Player
{
    /// <summary>
    /// View model of the mp3 player: its playback, its visualization and its theme colour.
    /// </summary>
    public class Mp3PlayerViewModel : ViewModelBase
    {
        private readonly IMainViewModel mainViewModel;

        public Mp3PlayerViewModel(IMainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            AudioPlayback = new AudioPlayback();
            ColorBackgound = new SolidColorBrush(Colors.SteelBlue);
        }

        public AudioPlayback AudioPlayback { get; private set; }

        public SpectrumAnalyzerVisualization Visualization { get; set; }

        private SolidColorBrush colorBackgound;
        public SolidColorBrush ColorBackgound { get { return colorBackgound; } set { colorBackgound = value; RaisePropertyChanged("ColorBackgound"); } }

        /// <summary>
        /// The main window's choice; a player made by the module scan has no main window.
        /// </summary>
        public bool IsRandomColor
        {
            get { return mainViewModel != null && mainViewModel.GetIsRandomColor(); }
        }
    }
}
