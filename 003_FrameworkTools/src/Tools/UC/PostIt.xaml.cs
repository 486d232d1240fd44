#region

using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using BusinessLogic;
using FrameworkBases.Interfaces;
using FrameworkTools.Tools.AddOns.PostIT;
using FrameworkTools.Tools.UC.Commands;

#endregion



// ReSharper disable once CheckNamespace
namespace FrameworkTools.Tools.UC
{
    /// <summary>
    ///     Interaction logic for PostIt.xaml
    /// </summary>
    public partial class PostIt : IPostIt
    {
        private static int position;

        private readonly CommandToolPostIt cmdPostIt = new CommandToolPostIt();
        private IMainViewModel _mainViewModel;

        // All Variables
        private CommandSavePostIt cmdSavePostIt;
        private CommandDeletePostIt cmdDeletePostIt;
        private CommandToolPostIt cmdToolPostIt;


        /// <summary>
        /// _mainViewModel is not set here; SetInitializedData must run before GetIdDesktop, closing
        /// or adding a note.
        /// </summary>
        public PostIt(IMainViewModel mainViewModel)
        {
            InitializeComponent();
            Icon = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "\\Resources\\Images\\Icone_App.ico", UriKind.RelativeOrAbsolute));
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;

            var model = new PostITViewModel(mainViewModel);
            // The window is 240 wide, so this leaves a 10 px gap at the right edge: on a 1920 px
            // screen, Left is 1670 and the right edge is 1910.
            Left = SystemParameters.PrimaryScreenWidth - 250;
            DataContext = model;
            position += 5;
            // The save command gets the constructor's model, even though _mainViewModel is still
            // null at this point.
            CmdSavePostIt.SetInitializedData(mainViewModel, this);
         
        }

        public string  GetIdDesktop() {
            return _mainViewModel.GetIdentifier();
        }

        public void SetInitializedData(IMainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
        }

        /// <summary>
        /// The note is deleted and removed from the workspace list while the window is still open;
        /// Close comes last.
        /// </summary>
        private void MetataDataClose_Click(object sender, RoutedEventArgs e)
        {
            position += 5;
            DeletePostIt();
            bool resultat = _mainViewModel.GetAllPostIts().Remove(this);

            Close();
        }

        public CommandSavePostIt CmdSavePostIt
        {
            get { return cmdSavePostIt ?? (cmdSavePostIt = new CommandSavePostIt()); }
        }

        /// <summary>
        /// The delete command is built once and keeps whatever _mainViewModel held on first read,
        /// so it must not be read before SetInitializedData.
        /// </summary>
        public CommandDeletePostIt CmdDeletePostIt
        {
            get
            {
                if (cmdDeletePostIt == null)
                {
                    cmdDeletePostIt = new CommandDeletePostIt();
                    this.cmdDeletePostIt.SetInitializedData(_mainViewModel,this);
                }
                return cmdDeletePostIt;
            }
        }

        public CommandToolPostIt CmdToolPostIt
        {
            get { return cmdToolPostIt ?? (cmdToolPostIt = new CommandToolPostIt()); }
        }

        private void MetataDataAdd_Click(object sender, RoutedEventArgs e)
        {
            // Deferred until the click handler returns. Both commands are rebound to the current
            // model before the new note is created.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                      {
                                                                          this.CmdToolPostIt.SetInitializedData(_mainViewModel);
                                                                          this.CmdSavePostIt.SetInitializedData(_mainViewModel,this);
                                                                          CmdToolPostIt.Execute(null);
                                                                      }));
        }

        public void SavePostIt()
        {
            CmdSavePostIt.Execute(null); //c'est une fonction void comme ça
        }

        public void DeletePostIt()
        {
            CmdDeletePostIt.Execute(null); //c'est une fonction void comme ça
        }

        /// <summary>
        /// The clicked swatch's colour goes into both stops of all three gradients (frame, title
        /// bar and text), so the note is one flat colour.
        /// </summary>
        private void ColorPalette_Click(object sender, RoutedEventArgs e)
        {
            GradientStop gradientStop= PaletteBorder.FindName("GradientStopTop") as GradientStop;
            GradientStop gradientStop1 = PaletteBorder.FindName("GradientStopBottom") as GradientStop;
            Button btn = (sender as Button).FindName("ButtonToolsClick") as Button;
            // Each palette button's Background is bound to a SolidColorBrush item, so this cast
            // holds.
            gradientStop.Color = ((btn.Background as SolidColorBrush).Color);
            gradientStop1.Color = ((btn.Background as SolidColorBrush).Color);
            StackPanel stack = PaletteBorder.FindName("stackPanelTitlePostIt") as StackPanel;
            GradientStop gradientStop2 = stack.FindName("GradientStopTop2") as GradientStop;
            GradientStop gradientStop3 = stack.FindName("GradientStopBottom2") as GradientStop;
            gradientStop2.Color = ((btn.Background as SolidColorBrush).Color);
            gradientStop3.Color = ((btn.Background as SolidColorBrush).Color);
            GradientStop gradientStop4 = ContentTextBox.FindName("GradientStopTop3") as GradientStop;
            GradientStop gradientStop5 = ContentTextBox.FindName("GradientStopBottom3") as GradientStop;
            gradientStop4.Color = ((btn.Background as SolidColorBrush).Color);
            gradientStop5.Color = ((btn.Background as SolidColorBrush).Color);
        }
    }
}
