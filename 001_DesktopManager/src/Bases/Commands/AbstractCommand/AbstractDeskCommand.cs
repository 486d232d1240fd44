using System;
using System.Windows.Input;

namespace DesktopManager.Bases.Commands.AbstractCommand
{
    /// <summary>
    /// Base of the program's commands: Execute runs Start.
    /// </summary>
    public abstract class AbstractDeskCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        protected AbstractDeskCommand()
        {
        }

        /// <summary>
        /// Tells the bound controls to ask CanExecute again.
        /// </summary>
        protected void Initialized()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public abstract void Start(object parameter);

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Start(parameter);
        }
    }
}
