// Stand-in for the equalizer of an audio library's WPF demo application, which no registry
// serves: three peaking filters (NAudio), one slider per band, on the player's playback.
using System;
using MusicPlayerComponent.Mp3Player;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using NAudio.Dsp;
using NAudio.Wave;

namespace NAudioWpfDemo.EqualizationDemo
{
    public class EqualizerBand
    {
        public EqualizerBand(float frequency)
        {
            Frequency = frequency;
        }

        public float Frequency { get; private set; }

        /// <summary>
        /// Gain in dB.
        /// </summary>
        public float Gain { get; set; }
    }

    /// <summary>
    /// Filters each channel of the source through one peaking filter per band.
    /// </summary>
    public class Equalizer : ISampleProvider
    {
        private readonly ISampleProvider source;
        private readonly EqualizerBand[] bands;
        private readonly BiQuadFilter[,] filters;
        private readonly float[] gains;

        public Equalizer(ISampleProvider source, EqualizerBand[] bands)
        {
            this.source = source;
            this.bands = bands;
            filters = new BiQuadFilter[bands.Length, source.WaveFormat.Channels];
            gains = new float[bands.Length];
            for (int b = 0; b < bands.Length; b++)
            {
                gains[b] = float.NaN;
            }
        }

        public WaveFormat WaveFormat
        {
            get { return source.WaveFormat; }
        }

        public int Read(float[] buffer, int offset, int count)
        {
            int channels = WaveFormat.Channels;
            for (int b = 0; b < bands.Length; b++)
            {
                if (gains[b] != bands[b].Gain)
                {
                    gains[b] = bands[b].Gain;
                    for (int c = 0; c < channels; c++)
                    {
                        filters[b, c] = BiQuadFilter.PeakingEQ(WaveFormat.SampleRate, bands[b].Frequency, 0.8f, gains[b]);
                    }
                }
            }

            int read = source.Read(buffer, offset, count);
            for (int n = 0; n < read; n++)
            {
                for (int b = 0; b < bands.Length; b++)
                {
                    buffer[offset + n] = filters[b, n % channels].Transform(buffer[offset + n]);
                }
            }
            return read;
        }
    }

    /// <summary>
    /// The bands shape the player's playback, which Play, Pause, Stop and Volume drive.
    /// </summary>
    public class EqualizationDemoViewModel
    {
        public EqualizationDemoViewModel()
        {
            Bands = new[] { new EqualizerBand(100), new EqualizerBand(1000), new EqualizerBand(8000) };
        }

        public EqualizerBand[] Bands { get; private set; }

        /// <summary>
        /// The player sets it before any other member is used.
        /// </summary>
        public AudioPlayback Playback { get; set; }

        public string MusicFilePath { get; set; }

        /// <summary>
        /// The playback's volume, from 0 to 1.
        /// </summary>
        public float Volume
        {
            get { return Playback.Volume; }
            set { Playback.Volume = Math.Max(0f, Math.Min(1f, value)); }
        }

        public void Play()
        {
            Playback.Play();
        }

        public void Pause()
        {
            Playback.Pause();
        }

        public void Stop()
        {
            Playback.Stop();
        }
    }

    /// <summary>
    /// One vertical slider per band (-12 to +12 dB); its own view model is its DataContext.
    /// </summary>
    public class EqualizationDemoView : UserControl
    {
        public EqualizationDemoView()
        {
            var viewModel = new EqualizationDemoViewModel();
            DataContext = viewModel;
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var band in viewModel.Bands)
            {
                var slider = new Slider { Orientation = Orientation.Vertical, Minimum = -12, Maximum = 12, Height = 60, ToolTip = band.Frequency + " Hz" };
                slider.SetBinding(RangeBase.ValueProperty, new Binding("Gain") { Source = band, Mode = BindingMode.TwoWay });
                panel.Children.Add(slider);
            }
            Content = panel;
        }
    }
}
