/*
 * Command that asks a main view model to run its calculation, synchronously on the caller's
 * thread. SetInitializedData must supply the view model first; until then Start returns without
 * doing anything.
 */
using System.Windows;
using System.Windows.Input;
using BusinessLogic;
namespace DesktopManager.Commands
{
    public class CommandActionCalculate : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        private IMainViewModel CurrentViewModel { get; set; }

        public CommandActionCalculate()
        {
            Initialized();
        }

        public void SetInitializedData(IMainViewModel mainViewModel)
        {
            CurrentViewModel = mainViewModel;
        }


        public override void Start(object parameter)
        {
            if (CurrentViewModel == null)
                return;

            CurrentViewModel.ExecuteCalculate();
        }

        /// <summary>
        /// Lets a window be dragged by its body; any sender that is not a Window is ignored.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Window)) 
                return;

            (sender as Window).DragMove();
        }
    }
}
