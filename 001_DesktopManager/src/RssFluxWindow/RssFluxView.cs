using System.Windows;
using FrameworkTools.Tools.MiniTools;

namespace RssFluxWindow
{
    /// <summary>
    /// Window of the news feed: hosts the feed view.
    /// </summary>
    public class RssFluxView : Window
    {
        public RssFluxView()
        {
            Content = new MiniFluxIHM();
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
