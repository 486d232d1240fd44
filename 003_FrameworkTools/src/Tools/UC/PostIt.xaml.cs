/*
 * A sticky-note window whose constructor builds a PostITViewModel as its data context, places the
 * window near the right edge of the screen and binds the save command to the note. The host must
 * call SetInitializedData afterwards, because only that method stores the mainViewModel field, and
 * the close, add, delete and identifier paths all read it. A static offset shared by every note
 * grows on each construction and each close, and becomes the top position of the next note opened
 * with the add button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BusinessLogic;
using FrameworkBases.Interfaces;
using FrameworkTools.Tools.AddOns.PostIT;
using FrameworkTools.Tools.UC.Commands;

namespace FrameworkTools.Tools.UC
{
    /// <summary>
    /// Logique d'interaction pour PostIt.xaml
    /// </summary>
    public partial class PostIt : Window, IPostIt
    {
        private CommandToolPostIt cmdPostIt = new CommandToolPostIt();
        /// <summary>
        /// Shared by all PostIt instances and never reset here. For example, two constructions give
        /// 10, one close then makes it 15, and the next added note opens with TopValue 15.
        /// </summary>
        private static int position = 0;
        private IMainViewModel mainViewModel;

        private CommandSavePostIt cmdSavePostIt;

        /// <summary>
        /// Property CmdSavePostIt
        /// </summary>
        public CommandSavePostIt CmdSavePostIt
        {
            get
            {
                if (cmdSavePostIt == null)
                {
                    cmdSavePostIt = new CommandSavePostIt();

                }
                return cmdSavePostIt;
            }
        }

        #region Methods
        /// <summary>
        /// Construct PostIt
        /// </summary>
        /// <param name="mainViewModel"></param>
        public PostIt(IMainViewModel mainViewModel)
        {
            InitializeComponent();

            //setting postit icon

            Icon = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory
                + "/dramebexLogo.ico", UriKind.RelativeOrAbsolute));

            var screenWidth = SystemParameters.PrimaryScreenWidth;

            var data = new PostITViewModel(mainViewModel);

            // The window sits 250 pixels in from the right edge of the primary screen, so a screen
            // 1920 wide gives Left 1670. Top is not set here.
            this.Left = screenWidth - 250;
            this.DataContext = data;

            position += 5;
            // Binds the save command to the view model and this window before SetInitializedData
            // has stored the field.
            this.CmdSavePostIt.SetInitializedData(mainViewModel, this);

        }

        /// <summary>
        /// Method to get desktop current ID
        /// </summary>
        /// <returns></returns>
        public string GetIdDesktop()
        {
            return this.mainViewModel.GetIdentifier();
        }

        /// <summary>
        ///  Method to setInitialized Data
        /// </summary>
        /// <param name="mainViewModel"></param>
        public void SetInitializedData(IMainViewModel mainViewModel)
        {
            // Must run before GetIdDesktop, either click handler or the first CmdDeletePostIt
            // access, because each of these reads this field.
            this.mainViewModel = mainViewModel;

      
        }


        private void MetataDataClose_Click(object sender, RoutedEventArgs e)
        {
            position += 5;
            // The note is deleted through the command, then removed from the host's list, and only
            // then is the window closed.
            DeletePostIt();

            this.mainViewModel.GetAllPostIts().Remove(this);
            this.Close();
        }

        /// <summary>
        /// Property cmdDeletePostIt
        /// </summary>
        private CommandDeletePostIt cmdDeletePostIt;

        /// <summary>
        /// Property CmdDeletePostIt
        /// </summary>
        public CommandDeletePostIt CmdDeletePostIt
        {
            get
            {
                // The delete command is built on first access and captures mainViewModel at that
                // moment, so a later change to the field does not reach it.
                if (cmdDeletePostIt == null)
                {
                    cmdDeletePostIt = new CommandDeletePostIt();
                    cmdDeletePostIt.SetInitializedData(this.mainViewModel, this);


                }
                return cmdDeletePostIt;
            }
        }

        /// <summary>
        /// Property CmdToolPostIt
        /// </summary>
        public CommandToolPostIt CmdToolPostIt
        {
            get
            {
                if (cmdToolPostIt == null)
                {
                    cmdToolPostIt = new CommandToolPostIt();

                }
                return cmdToolPostIt;
            }
        }

        /// <summary>
        /// Property cmdToolPostIt
        /// </summary>
        private CommandToolPostIt cmdToolPostIt;
        private void MetataDataAdd_Click(object sender, RoutedEventArgs e)
        {
            // Queued on the application dispatcher at Normal priority, so the new note is created
            // after this handler returns.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate ()
            {
                // Both commands are initialised again with the current view model on every click.
                this.CmdToolPostIt.SetInitializedData(this.mainViewModel);
                this.CmdSavePostIt.SetInitializedData(this.mainViewModel, this);
                // The new note opens lower by the offset that each note's opening and closing adds.
                this.CmdToolPostIt.TopValue = position;
                this.CmdToolPostIt.Execute(null);

            }));
        }

        public void SavePostIt()
        {
            CmdSavePostIt.Execute(null);
        }

        public void DeletePostIt() 
        {
            this.CmdDeletePostIt.Execute(null);
        }


        //Change PostIt Colors
        private void ColorPalette_Click(object sender, RoutedEventArgs e)
        {
            // Each stop is looked up in its own element's name scope, and all six take the palette
            // button's solid background colour. A missing name or a brush that is not solid throws
            // NullReferenceException.
            GradientStop stopX1 = this.BdrMetadatas.FindName("ColorOffsetX1") as GradientStop;
            GradientStop stopY1 = this.BdrMetadatas.FindName("ColorOffsetY1") as GradientStop;

            Button btn = (sender as Button).FindName("BtnPalette") as Button;

            stopX1.Color = (btn.Background as SolidColorBrush).Color;
            stopY1.Color = (btn.Background as SolidColorBrush).Color;


            GradientStop stopX2 = (this.BdrMetadatas.FindName("StackPanelPostIT") as StackPanel).FindName("ColorOffsetX2") as GradientStop;
            GradientStop stopY2 = (this.BdrMetadatas.FindName("StackPanelPostIT") as StackPanel).FindName("ColorOffsetY2") as GradientStop;
            stopX2.Color = (btn.Background as SolidColorBrush).Color;
            stopY2.Color = (btn.Background as SolidColorBrush).Color;

            GradientStop stopX3 = this.TxtMetadata.FindName("ColorOffsetX3") as GradientStop;
            GradientStop stopY3 = this.TxtMetadata.FindName("ColorOffsetY3") as GradientStop;
            stopX3.Color = (btn.Background as SolidColorBrush).Color;
            stopY3.Color = (btn.Background as SolidColorBrush).Color;
        }
        #endregion Methods


    }
}
