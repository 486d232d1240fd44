// Stand-in for the visualization plug-ins of an audio library's WPF demo application, which no
// registry serves: the contract and the spectrum analyser exported to the module scan.
using System.ComponentModel.Composition;

namespace NAudioWpfDemo.AudioPlaybackDemo
{
    public interface IVisualizationPlugin
    {
    }

    [Export(typeof(IVisualizationPlugin))]
    public class SpectrumAnalyzerVisualization : IVisualizationPlugin
    {
    }
}
