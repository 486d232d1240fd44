/*
 * Hands the command on to a main view model's ExecuteSketchManagerCommand. Start does nothing
 * until SetInitializedData has supplied that view model.
 */
using BusinessLogic;
using DesktopManager.Bases.Commands.AbstractCommand;

namespace DesktopManager.Commands
{
    public class SketchManagerCommand : AbstractDeskCommand
    {
        public SketchManagerCommand() {
            Initialized();
        }

        private IMainViewModel MainViewModel { get; set; }

        public void SetInitializedData(IMainViewModel mainViewModel) {
            MainViewModel = mainViewModel;
        }

        public override void Start(object parameter)
        {
            if (MainViewModel == null)
            {
                return;
            }

            MainViewModel.ExecuteSketchManagerCommand();
        }

        /// <summary>
        /// On a mouse press this drags the sending window, and does nothing when the sender is not
        /// a Window.
        /// </summary>
        private void MainViewModel_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!(sender is System.Windows.Window))
            {
                return;
            }

            (sender as System.Windows.Window).DragMove();
        }
    }
}
