using System.Collections.Generic;
using System.Windows.Media;
using FrameworkBases.Interfaces;

namespace BusinessLogic
{
    /// <summary>
    /// The main window's view model, as the tools (post-its, player, ripper) see it.
    /// </summary>
    public interface IMainViewModel
    {
        /// <summary>
        /// Colour last drawn for the theme.
        /// </summary>
        Color RandomColor { get; set; }

        bool GetIsRandomColor();

        /// <summary>
        /// Id of the current desktop.
        /// </summary>
        string GetIdentifier();

        /// <summary>
        /// The open post-its: the same list at every call.
        /// </summary>
        List<IPostIt> GetAllPostIts();

        void ExecuteCalculate();

        void ExecuteSketchManagerCommand();
    }
}
