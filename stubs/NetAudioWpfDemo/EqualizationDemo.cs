// Stand-in for the equalizer of an audio library's WPF demo application, which no registry
// serves: plays a music file through three peaking filters (NAudio), one slider per band.
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using NAudio.Dsp;
using NAudio.Wave;

namespace NetAudioWpfDemo.EqualizationDemo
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
    internal class Equalizer : ISampleProvider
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

    public class EqualizationDemoViewModel
    {
        private IWavePlayer player;
        private AudioFileReader reader;
        private string musicFilePath;
        private float volume = 1f;

        public EqualizationDemoViewModel()
        {
            Bands = new[] { new EqualizerBand(100), new EqualizerBand(1000), new EqualizerBand(8000) };
        }

        public EqualizerBand[] Bands { get; private set; }

        /// <summary>
        /// The file that Play plays; setting it stops the one playing.
        /// </summary>
        public string MusicFilePath
        {
            get { return musicFilePath; }
            set
            {
                Stop();
                musicFilePath = value;
            }
        }

        /// <summary>
        /// From 0 to 1.
        /// </summary>
        public float Volume
        {
            get { return volume; }
            set
            {
                volume = Math.Max(0f, Math.Min(1f, value));
                if (reader != null)
                {
                    reader.Volume = volume;
                }
            }
        }

        public void Play()
        {
            if (player == null)
            {
                if (string.IsNullOrEmpty(musicFilePath))
                {
                    return;
                }
                reader = new AudioFileReader(musicFilePath) { Volume = volume };
                player = new WaveOutEvent();
                player.Init(new Equalizer(reader, Bands));
            }
            player.Play();
        }

        public void Pause()
        {
            if (player != null)
            {
                player.Pause();
            }
        }

        public void Stop()
        {
            if (player != null)
            {
                player.Dispose();
                reader.Dispose();
                player = null;
                reader = null;
            }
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
