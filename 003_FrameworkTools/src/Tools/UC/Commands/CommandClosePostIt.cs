using System.Collections.Generic;
using BusinessLogic;
using FrameworkBases.Interfaces;
using DesktopManager.Bases.Commands.AbstractCommand;

namespace FrameworkTools.Tools.UC.Commands
{
    public class CommandClosePostIt : AbstractDeskCommand
    {
        /// <summary>
        /// Main Window ViewModel
        /// </summary>
        private IMainViewModel mainWindowViewModel;

        /// <summary>
        /// New instance of <see cref="CommandClosePostIt"/> class
        /// </summary>
        public CommandClosePostIt()
        {

        }

        #region Methods
        /// <summary>
        /// Method to set initialized Data
        /// </summary>
        /// <param name="mainWindowViewModel"></param>
        public void SetInitializedData(IMainViewModel mainWindowViewModel)
        {
            this.mainWindowViewModel = mainWindowViewModel;
        }

        /// <summary>
        /// Command Close All
        /// </summary>
        /// <param name="sender"></param>
        public override void Start(object sender)
        {
            CloseAllPostIt();
        }

        //Close all PostIt
        private void CloseAllPostIt()
        {
            // Nothing happens until SetInitializedData has supplied the view model.
            if (mainWindowViewModel == null)
                return;

            List<IPostIt> postItList = mainWindowViewModel.GetAllPostIts();
            // Every entry must be a PostIt, or the cast gives null and Close throws.
            foreach (var item in postItList)
            {
                (item as PostIt).Close();
            }

            // The list is cleared after the loop, because clearing it during the foreach would
            // break the enumeration.
            mainWindowViewModel.GetAllPostIts().Clear();
            
        }
        #endregion Methods
    }
}
