/*
 * Command that refreshes an apps list view model at background dispatcher priority, so the refresh
 * waits until higher-priority UI work is done. The constructor flag chooses between the plain
 * refresh and the search refresh, and SetInitializedData must provide the view model before Start
 * does anything.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using DesktopManager.Popups.ViewModels;
using FrameworkTools;
using FrameworkTools.Tools.UC;

namespace DesktopManager.Commands
{
    public class CommandMoreApp : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        private AppsListViewModel CurrentViewModel { get; set; }
        private string textSearch = string.Empty;
        private bool isSearch = false;

        public CommandMoreApp(bool isSearch = false)
        {
            this.isSearch = isSearch; 
        }

        public void SetInitializedData(AppsListViewModel mainViewModel, string textSearch)
        {
            CurrentViewModel = mainViewModel;
            this.textSearch = textSearch;
        }

        public override void Start(object parameter)
        {
            if (CurrentViewModel == null)
                return;

            Application.Current.Dispatcher?.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // The isSearch flag fixed at construction becomes the refresh argument: false for
                // a plain refresh, true for a search refresh.
                if (!this.isSearch)
                {
                    CurrentViewModel.RefreshAppListModel(false);
                }

                else
                {
                    CurrentViewModel.RefreshAppListModel(true);
                }
            }));
        }
    }
}
