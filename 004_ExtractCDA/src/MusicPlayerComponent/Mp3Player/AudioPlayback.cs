using System;
using NAudio.Wave;
using NAudioWpfDemo.EqualizationDemo;

namespace MusicPlayerComponent.Mp3Player
{
    /// <summary>
    /// Plays one music file on the default output, with its volume and balance, through the
    /// equalizer's bands when it has them.
    /// </summary>
    public class AudioPlayback
    {
        private IWavePlayer player;
        private WaveChannel32 channel;
        private float volume = 1f;
        private float pan;

        /// <summary>
        /// Opens the file, ready to play from its start; the file played before is closed.
        /// </summary>
        public void Load(string fileName)
        {
            if (player != null)
            {
                player.Dispose();
                channel.Dispose();
            }
            channel = new WaveChannel32(new AudioFileReader(fileName)) { Volume = volume, Pan = pan };
            player = new WaveOutEvent();
            if (Bands == null)
            {
                player.Init(channel);
            }
            else
            {
                player.Init(new Equalizer(channel.ToSampleProvider(), Bands));
            }
        }

        public EqualizerBand[] Bands { get; set; }

        public void Play()
        {
            if (player != null)
            {
                player.Play();
            }
        }

        public void Pause()
        {
            if (player != null)
            {
                player.Pause();
            }
        }

        /// <summary>
        /// Stops and goes back to the start of the file.
        /// </summary>
        public void Stop()
        {
            if (player != null)
            {
                player.Stop();
                channel.Position = 0;
            }
        }

        public TimeSpan CurrentTime
        {
            get { return channel == null ? TimeSpan.Zero : channel.CurrentTime; }
            set
            {
                if (channel != null)
                {
                    channel.CurrentTime = value;
                }
            }
        }

        public TimeSpan TotalTime
        {
            get { return channel == null ? TimeSpan.Zero : channel.TotalTime; }
        }

        /// <summary>
        /// From 0 to 1.
        /// </summary>
        public float Volume
        {
            get { return volume; }
            set
            {
                volume = value;
                if (channel != null)
                {
                    channel.Volume = value;
                }
            }
        }

        /// <summary>
        /// From -1 (left) to 1 (right).
        /// </summary>
        public float Pan
        {
            get { return pan; }
            set
            {
                pan = value;
                if (channel != null)
                {
                    channel.Pan = value;
                }
            }
        }
    }
}
