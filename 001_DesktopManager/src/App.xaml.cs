using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;

using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using DesktopManager.Tools;
using NAudioWpfDemo;

namespace DesktopManager
{
    /// <summary>
    /// This is the main project Start up class execution
    /// </summary>
    public partial class App
    {
        #region Methods

        /// <summary>
        /// The instance method on Start up
        /// </summary>
        /// <param name="sender">The sender effects</param>
        /// <param name="e">The Start up arguments effects</param>
        private void Application_Startup(object sender,  StartupEventArgs e)
        {
            try
            {
                MainWindow window = new MainWindow();
                window.Show();

                // Only this assembly is scanned, so IModule exports in other assemblies are not
                // discovered.
                var asmCatalog = new AssemblyCatalog(GetType().Assembly);
                var compCont = new CompositionContainer(asmCatalog);

                // Get all instances which are exporting IModule
                var importedModules = compCont.GetExportedValues<IModule>();

                // Set the Modules collection to all exporting IModules
                MainWindowViewModel.Modules = importedModules;
            }
            catch (Exception exception)
            {
                // Composition failures are shown, and Modules keeps its previous value.
                Console.WriteLine(exception.StackTrace);
                LoggingTools.Logger.MessageLogger.Display(exception.Message, exception.StackTrace);
            }
        }

        #endregion
    }
}
