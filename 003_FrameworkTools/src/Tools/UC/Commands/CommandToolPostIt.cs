/*
 * Opens a new note window on the UI thread, registers it in the main view model's list of notes,
 * and fills it with optional starting text. SetInitializedData must be called before Start,
 * because the queued work reads the main view model when it runs. Each note can be dragged by its
 * body, and its Tag carries the text the save and delete commands use to match XML entries.
 */
using BusinessLogic;
using DesktopManager.Bases.Commands.AbstractCommand;
using System;
using System.Windows;
using System.Windows.Input;

namespace FrameworkTools.Tools.UC.Commands
{
    public class CommandToolPostIt : AbstractDeskCommand
    {
        public CommandToolPostIt() : base()
        {
            Initialized();
        }

        /// <summary>
        /// Main Window ViewModel
        /// </summary>
        private IMainViewModel mainWindowViewModel;

        /// <summary>
        /// Property TopValue
        /// </summary>
        public int TopValue
        {
            get;
            set;
        }


        /// <summary>
        /// Property Current PostIt
        /// </summary>
        public PostIt PostIt
        {
            get;
            set;
        }

        public void SetInitializedData(IMainViewModel mainWindowViewModel)
        {
            this.mainWindowViewModel = mainWindowViewModel;
        }

        /// <summary>
        /// Property CurrentPostIt
        /// </summary>
        public PostIt CurrentPostIt
        {
            get;
            set;
        }

        /// <summary>
        /// Execute PostIt creation
        /// </summary>
        /// <param name="parameter"></param>
        public override void Start(object parameter)
        {

            // BeginInvoke only queues the work, so Start returns before the window exists, and at
            // that point CurrentPostIt still holds the previous note.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                       delegate()
                       {
                           try
                           {
                               //ajoute le postIt aà la fenetre
                               var post = new PostIt(mainWindowViewModel);
                               CurrentPostIt = post;

                               // Adding the note to this list lets CommandClosePostIt later close
                               // every open note and clear the list.
                               mainWindowViewModel.GetAllPostIts().Add(post);

                               post.SetInitializedData(mainWindowViewModel);

                               if(parameter != null)
                               {
                                      // Tag is kept equal to the starting text, so a delete right
                                      // after opening finds the saved entry with the same Value.
                                      post.TxtMetadata.Text = parameter.ToString();
                                      post.Tag = post.TxtMetadata.Text;
                               }

                               post.AllowsTransparency = true;
                               post.WindowStyle = WindowStyle.None;
                               // A window with no border has no title bar to drag, so a left press
                               // on the note moves it through DragMove.
                               post.MouseLeftButtonDown += new MouseButtonEventHandler(postIt_MouseLeftButtonDown);
                               // TopValue is 0 unless set, and every note opened through this
                               // command gets the same top offset.
                               post.Top = TopValue;
                               post.Show();
                           }
                           catch (Exception e)
                           {
                               // Failures are written to the console and the logger and then
                               // dropped, so the caller of Start is never told.
                               Console.WriteLine(e.Message);
                               LoggingTools.Logger.MessageLogger.Display(e.Message, e.StackTrace);
                           }

                       }));

        }

        /// <summary>
        /// Event MouseLeftButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void postIt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //fait bouger le postit
            (sender as PostIt).DragMove();
        }

    }
}
