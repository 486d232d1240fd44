/*
 * Hosts a music player control that lists audio files from the user's Music folder and its direct
 * subfolders, plays the selected one and drives an equalizer view model alongside it. The sound
 * heard comes from the view model's AudioPlayback. A WPF MediaPlayer is opened on the same file
 * with its volume at zero, and a SoundPlayer takes non-mp3 files opened through the dialog;
 * _IsWaveFile picks which of these two the play, pause, stop and speed handlers address. Each Play
 * first calls Stop, then restarts a background loop. Once a second, that loop posts to the UI
 * dispatcher an update of the position slider, the elapsed label and, every tenth tick, a random
 * background color. Stop and Play end that loop with Thread.Abort, and the static IsOpen flag is
 * shared by every instance.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Media;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using JalvoTec.Commands;
using Microsoft.Win32;
using MusicPlayerComponent.Mp3Player;
using NAudio.Wave;
using NAudioWpfDemo;
using NAudioWpfDemo.AudioPlaybackDemo;
using NAudioWpfDemo.EqualizationDemo;
using System.ComponentModel.Composition;

#endregion

namespace JalvoTec
{
    [Export(typeof(IModule))]
    public partial class Mp3Player : UserControl, IModule
    {


        /// <summary>
        /// Decides which engine Play, Pause, Stop and Speed drive. True sends playback to
        /// _MediaSoundPlayer; false sends it to _MediaPlayer. buttonOpenMedia_Click sets it when a
        /// non-mp3 file is opened, and buttonPlayMedia_Click clears it for an mp3 track.
        /// </summary>
        private bool _IsWaveFile;
        /// <summary>
        /// Receives the path of non-mp3 tracks when _IsWaveFile is true; it is loaded with
        /// LoadAsync rather than played from this class.
        /// </summary>
        private SoundPlayer _MediaSoundPlayer;
        /// <summary>
        /// Opened on each mp3 track but set to volume 0 by Play; its Position and NaturalDuration
        /// feed the seek slider range, the label and the end-of-track check.
        /// </summary>
        private MediaPlayer _MediaPlayer;
        /// <summary>
        /// Root of the track list, set once to the user's Music folder; Play prefixes it to list
        /// entries to build a file path.
        /// </summary>
        private string currentDirectoryMusic;
        private Dictionary<string, string> _JukeBox;
        /// <summary>
        /// True between a Pause click and the following Continue click; the timer updates and
        /// sliderVolume_ValueChanged do nothing while it is set.
        /// </summary>
        private bool _IsPause;
        private double _SpeedRatio;
        /// <summary>
        /// MediaPlayer volume read by Play just before that volume is set to 0.
        /// </summary>
        private double _VolumeDefault;
        /// <summary>
        /// Static, so one value is shared by all Mp3Player instances: InitDisplayComponent sets it
        /// true and buttonExit_Click sets it false.
        /// </summary>
        static private bool isOpen = false;
        public bool StopThread { get; set; }
        /// <summary>
        /// When true, reaching the end of the track in sliderVolume_ValueChanged rewinds to zero
        /// without calling Stop.
        /// </summary>
        public bool AutoReverse { get; set; }

        public static bool IsOpen
        {
            get {
                return isOpen;
            } set {
                isOpen = value;
            }
        }

        /// <summary>
        /// Runs TimeElapsedAction; Play replaces it with a fresh background thread each time, and
        /// Stop aborts it.
        /// </summary>
        private Thread _ThreadTimeElapsed;
        /// <summary>
        /// Runs the empty TimeElapsedActionUpdateSlider, so it ends as soon as it starts.
        /// </summary>
        private Thread _ThreadTimer;

        /// <summary>
        /// Output device built at the end of each Play from the file's NAudio stream; the previous
        /// one is disposed first.
        /// </summary>
        private WaveOut _waveOutDevice;
        static Random randomColor = new Random();
        private BusinessLogic.IMainViewModel mainViewModel;
        /// <summary>
        /// Public static properties of System.Drawing.Color, read once by reflection; the timer
        /// picks a random entry by index.
        /// </summary>
        private PropertyInfo[] colorInfosProperty;
        /// <summary>
        /// Timer tick counter: the background color changes when it is a multiple of 10, and Stop
        /// sets it back to 0, so the first tick after a new Play changes the color.
        /// </summary>
        private int randomValue = 0;
        /// <summary>
        /// False until the timer has copied the track's total time into the seek slider's Maximum;
        /// Play clears it for each new track.
        /// </summary>
        bool isInitMaximum = false;
        /// <summary>
        /// Full path of the track most recently chosen by Play; Play empties it before resolving
        /// the selection.
        /// </summary>
        string dirFile;
        /// <summary>
        /// The WaveChannel32 made by CreateInputStream, kept so the next Play can dispose it.
        /// </summary>
        private WaveChannel32 _volumeStream;

        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        private static extern long mciSendString(string strCommand, StringBuilder strReturn, int iReturnLength, int hwndCallback);


        /// <summary>
        /// Filled by MEF composition through the Import attribute; SetVisualization can also set it
        /// directly.
        /// </summary>
        [Import(typeof(IVisualizationPlugin))]
        public IVisualizationPlugin Visualization { get; set; }

        /// <summary>
        /// The view model receives the plugin only as a SpectrumAnalyzerVisualization: through the
        /// as cast, any other implementation reaches it as null, while this property still holds
        /// it.
        /// </summary>
        public void SetVisualization(IVisualizationPlugin Visualization)
        {
            var viewModel = (this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel);

            this.Visualization = Visualization;
            viewModel.Visualization = Visualization as SpectrumAnalyzerVisualization;
        }

        System.Type colors = typeof(System.Drawing.Color);

        /// <summary>
        /// Stores mainViewModel before InitDisplayComponent, so the Mp3PlayerViewModel built there
        /// receives it.
        /// </summary>
        public Mp3Player(BusinessLogic.IMainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            this.InitializeComponent();
            this.InitDisplayComponent();
            this.GridContentMp3Player.IsEnabled = true;

        }


        /// <summary>
        /// Leaves mainViewModel null while InitDisplayComponent builds the Mp3PlayerViewModel. A
        /// later SetInitializedData call updates only the field, which MusicPlayerAdd_Click passes
        /// on, and not that view model.
        /// </summary>
        public Mp3Player()
        {
            this.InitializeComponent();
            this.InitDisplayComponent();
            this.GridContentMp3Player.IsEnabled = true;
        }

        public void SetInitializedData(BusinessLogic.IMainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;

        }

        /// <summary>
        /// Any exception is only written to the console, so the steps after a failing one are
        /// skipped and their fields keep their default values. The two threads are created here but
        /// not started; the first Play replaces them.
        /// </summary>
        public void InitDisplayComponent()
        {
            try
            {
  
                // Each call builds a new view model, so calling this again replaces the
                // AudioPlayback held by the DataContext.
                this.DataContext = new Mp3PlayerViewModel(mainViewModel);
                // The equalizer's bands, play controls and volume act on the playback heard.
                var viewModelEqualizer = EqualizationDemoViewComp.DataContext as EqualizationDemoViewModel;
                viewModelEqualizer.Playback = (this.DataContext as Mp3PlayerViewModel).AudioPlayback;
                viewModelEqualizer.Playback.Bands = viewModelEqualizer.Bands;
                this.buttonPlayMedia.Content = "Play";
                _MediaPlayer = new MediaPlayer();
                _MediaSoundPlayer = new SoundPlayer();
                // SoundPlayer raises LoadCompleted after LoadAsync finishes, and
                // ASyncCompletedMethod then shows a message box.
                this._MediaSoundPlayer.LoadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(ASyncCompletedMethod);
                currentDirectoryMusic = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                _MediaPlayer.Changed += _MediaPlayer_Changed;
                _JukeBox = new Dictionary<string, string>();
                // Captures the MediaPlayer default speed. Play applies it again, so a Speed
                // change lasts only until the next Play.
                _SpeedRatio = _MediaPlayer.SpeedRatio;
                // Public static properties of Color are its named colors, such as Red, whose names
                // Color.FromName turns back into a color in the timer loop.
                colorInfosProperty = colors.GetProperties(
                                BindingFlags.Public | BindingFlags.Static);
                IsOpen = true;
                // The player has no media yet, so the label shows a zero position.
                labelTimeElapsed.Content = string.Format("Time elapsed : {0}", _MediaPlayer.Position.ToString());

                _ThreadTimeElapsed = new Thread(TimeElapsedAction);
                _ThreadTimer = new Thread(TimeElapsedActionUpdateSlider);
                StopThread = false;
                AutoReverse = false;
              
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Seeks to the slider's millisecond value by moving both _MediaPlayer and AudioPlayback,
        /// then refreshes the label. When the duration is known, it also refreshes the slider
        /// range. For a wave-file track it only shows a message, but it still refreshes the range.
        /// </summary>
        private void sliderTimeElapsed_DragLeave(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this._IsWaveFile)
                {
                    MessageBox.Show("Volume option wasn't disponible");
                }
                else
                {
                    var viewModel = this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel;
                      // The slider holds milliseconds; a fractional value such as 1500.5 is cut to
                      // 1500. The playback heard moves with the silent player.
                      this._MediaPlayer.Position = new TimeSpan(0, 0, 0, 0, (int)sliderTimeElapsed.Value);
                      viewModel.AudioPlayback.CurrentTime = this._MediaPlayer.Position;
                    labelTimeElapsed.Content = string.Format("Time elapsed : {0}", _MediaPlayer.Position.ToString("hh\\:mm\\:ss\\.fff"));
                }
                if (_MediaPlayer.NaturalDuration.HasTimeSpan)
                {
                    sliderTimeElapsed.Maximum = _MediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.StackTrace);
            }

        }


        protected bool CanChangedTimer
        {
            get;
            set;
        }


        /// <summary>
        /// Endless loop with no exit condition; it ends only when Play or Stop aborts its thread or
        /// the process exits. Each pass posts one UI update and sleeps one second. An exception
        /// from posting is written to the console and the loop goes on.
        /// </summary>
        private void TimeElapsedAction()
        {
            // UI elements may only be touched on their dispatcher thread, so all work below is
            // posted there rather than done on this thread.
            Dispatcher dispatcher = Application.Current.Dispatcher;
            while (true)
            {
                try
                {

                    dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                 (Action)delegate()
                                 {
                                     // Returns before randomValue advances, so while paused
                                     // neither the slider nor the color cycle moves.
                                     if (this._IsPause)
                                     {
                                         return;
                                     }
                                     var viewModel = this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel;
                                     CanChangedTimer = false;
                                     // Play clears isInitMaximum, so this block sets the slider
                                     // range once per track.
                                     if (_MediaPlayer.NaturalDuration.HasTimeSpan && !isInitMaximum)
                                     {
                                         if (viewModel.AudioPlayback == null)
                                         {
                                             return;
                                         }
                                         // The gate checks _MediaPlayer's duration, but the range
                                         // comes from AudioPlayback.TotalTime in milliseconds, for
                                         // example 180000 for a 3-minute track.
                                         sliderTimeElapsed.Maximum = viewModel.AudioPlayback.TotalTime.TotalMilliseconds;
                                         isInitMaximum = true;
                                     }
                                     if (!_IsPause)
                                     {
                                         if (viewModel.AudioPlayback == null)
                                         {
                                             return;
                                         }
                                         sliderTimeElapsed.Value = viewModel.AudioPlayback.CurrentTime.TotalMilliseconds;
                                         // The hh\:mm\:ss\.fff format shows 83.5 seconds as
                                         // 00:01:23.500.
                                         labelTimeElapsed.Content = string.Format("Time elapsed : {0}", viewModel.AudioPlayback.CurrentTime.ToString("hh\\:mm\\:ss\\.fff"));
                                     }
                                     var value = viewModel.IsRandomColor;
                                     // The color changes when randomValue is 0, 10, 20 and so on,
                                     // so about every ten seconds of unpaused play while
                                     // IsRandomColor is on.
                                     if (randomValue % 10 == 0)
                                     {
                                         if (value)
                                         {
                                             // Next(n) returns 0 to n-1, so the index always falls
                                             // inside the array; the loop below walks to it by
                                             // counting.
                                             int randomIndex = randomColor.Next(colorInfosProperty.Length);
                                             int count = 0;
                                             foreach (PropertyInfo info in colorInfosProperty)
                                             {
                                                 if (count == randomIndex)
                                                 {
                                                     // The channels are copied one by one because
                                                     // System.Drawing.Color and the WPF Color are
                                                     // distinct types.
                                                     System.Drawing.Color ColorFrom = System.Drawing.Color.FromName(info.Name);
                                                     System.Windows.Media.Color ColorTo = new System.Windows.Media.Color();
                                                     ColorTo.R = ColorFrom.R;
                                                     ColorTo.G = ColorFrom.G;
                                                     ColorTo.B = ColorFrom.B;
                                                     ColorTo.A = ColorFrom.A;
                                                     // Sets the same background and three gradient stops
                                                     // as ColorPalette_Click.
                                                     viewModel.ColorBackgound = new SolidColorBrush(ColorTo);
                                                     GradientStopX0.Color = ColorTo;
                                                     GradientStopX1.Color = ColorTo;
                                                     GradientStopX2.Color = ColorTo;
                                                     break;
                                                 }
                                                 count++;
                                             }
                                         }
                                     }
                                     randomValue++;

                                 });

                    Thread.Sleep(1000);
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.StackTrace);
                }
            }
        }


        private void TimeElapsedActionUpdateSlider()
        {

        }



        public System.TimeSpan PositionValue
        {
            get
            {
                return (System.TimeSpan)GetValue(PositionValueDependencyProperty);
            }
            set
            {
                SetValue(PositionValueDependencyProperty, value);
            }
        }

        /// <summary>
        /// Registered without metadata, so it has no change callback and no explicit default value.
        /// </summary>
        public static readonly DependencyProperty PositionValueDependencyProperty = DependencyProperty.Register(
            "PositionValue", typeof(System.TimeSpan), typeof(Mp3Player)
           );

        /// <summary>
        /// Blocks the thread that raises Changed for one second each time the MediaPlayer reports a
        /// change.
        /// </summary>
        void _MediaPlayer_Changed(object sender, EventArgs e)
        {
            Thread.Sleep(1000);
        }


        /// <summary>
        /// Public access to _IsWaveFile; buttonOpenMedia_Click and buttonPlayMedia_Click set the
        /// flag through it.
        /// </summary>
        public bool IsWaveFile
        {
            get
            {
                return _IsWaveFile;
            }
            set
            {
                _IsWaveFile = value;
            }
        }



        void ASyncCompletedMethod(Object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            System.Windows.MessageBox.Show("IASyncCompleted = {0}", e.ToString());
        }



        /// <summary>
        /// Rebuilds the list from the Music folder and one level of subfolders. Top-level audio
        /// files appear by name; each subfolder gets a header row followed by its audio files as
        /// folder/name. The extension test is case-sensitive, so a file ending .MP3 is left out.
        /// Clearing first also drops full-path entries added by buttonOpenMedia_Click.
        /// </summary>
        private void LoadTracksContent()
        {
            this.jukeBoxList.Items.Clear();
            DirectoryInfo dir = new DirectoryInfo(this.currentDirectoryMusic);
            FileInfo[] MusicTracksFile = dir.GetFiles();
            foreach (FileInfo file in MusicTracksFile)
            {
                if (file.Extension.Equals(".wmv") || file.Extension.Equals(".mp3") || file.Extension.Equals(".wav") || file.Extension.Equals(".ogg"))
                {
                    this.jukeBoxList.Items.Add(file.Name);
                }
            }

            DirectoryInfo[] directories = dir.GetDirectories();

            foreach (DirectoryInfo info in directories)
            {

                this.jukeBoxList.Items.Add(string.Format("Rep :{0} -->", info.Name));

                FileInfo[] filesInDirs = info.GetFiles();
                foreach (FileInfo file in filesInDirs)
                {
                    if (file.Extension.Equals(".wmv") || file.Extension.Equals(".mp3") || file.Extension.Equals(".wav") || file.Extension.Equals(".ogg"))
                    {
                        this.jukeBoxList.Items.Add(string.Format("{0}/{1}", info, file.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Fills the track list when the control is loaded; BtnRefresh_Click does the same on
        /// demand.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadTracksContent();
        }


        /// <summary>
        /// Stops whatever is playing, resolves the selected entry to a path, points the equalizer
        /// and AudioPlayback at it and starts AudioPlayback, with _MediaPlayer opened silently
        /// beside it. It then restarts the timer thread and builds a WaveOut device for the same
        /// file. With nothing selected, the method ends right after Stop. Failures are only written
        /// to the console.
        /// </summary>
        void buttonPlayMedia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StopThread = false;
                Stop();
                string trackName = string.Empty;
                string currentDirectory = currentDirectoryMusic;
                dirFile = string.Empty;

                try
                {
                    if (jukeBoxList.SelectedIndex == -1)
                    {
                        return;
                    }
                    // An entry is a bare name from the Music folder, folder/name from a subfolder,
                    // or a full path added by buttonOpenMedia_Click.
                    trackName = jukeBoxList.Items[jukeBoxList.SelectedIndex].ToString();

                    // string.Format with the folder path as its format and no placeholders gives
                    // the path itself, so for C:\Music\a.mp3 the folder is cut and \a.mp3 remains.
                    if (trackName.Contains(currentDirectory))
                    {
                        trackName = trackName.Replace(string.Format(currentDirectory, @"\"), string.Empty);
                    }

                    // A file listed by its full path (opened from outside the music folder) is played where it is.
                    dirFile = System.IO.File.Exists(trackName) ? trackName : string.Format("{0}\\{1}", currentDirectory, trackName);
                    // An mp3 track goes through the media player, even after a non-mp3 file was opened.
                    if (dirFile.EndsWith(".mp3", StringComparison.OrdinalIgnoreCase)) this.IsWaveFile = false;
                    // Lets the timer loop set the seek slider range again for this track.
                    isInitMaximum = false;

                    //When open a track changed the equalization view to update peak EQ meter
                    if (EqualizationDemoViewComp.DataContext == null)
                    {
                        // Without the equalizer view model the method ends here, before anything
                        // is loaded or played.
                        return;
                    }

                    var viewModelEqualizer = EqualizationDemoViewComp.DataContext as EqualizationDemoViewModel;

                    if (viewModelEqualizer == null)
                    {
                        return;
                    }

                    viewModelEqualizer.MusicFilePath = dirFile;

                    //Update playback control 
                    var viewModel = this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel;

                    // A .wav from the Music folder takes the other branch unless a non-mp3 file
                    // was opened through the dialog after the last mp3 Play.
                    if (this._IsWaveFile)
                    {

                        // Only the location is set here; LoadAsync below loads the file.
                        _MediaSoundPlayer.SoundLocation = dirFile; //to play audio file into memory

                        if (viewModel != null)
                        {

                            viewModel.AudioPlayback.Load(dirFile);

                        }

                        this._MediaPlayer.SpeedRatio = _SpeedRatio;
                        _MediaSoundPlayer.LoadAsync();
                    }
                    else
                    {
                        // MediaPlayer.Open loads asynchronously, so NaturalDuration is often
                        // unknown on the next lines; the timer loop fills in the slider range
                        // later.
                        _MediaPlayer.Open(new System.Uri(dirFile));
                        viewModel.AudioPlayback.Load(dirFile);
                        _VolumeDefault = _MediaPlayer.Volume;
                        sliderTimeElapsed.Value = _MediaPlayer.Position.TotalMilliseconds;
                        this._MediaPlayer.SpeedRatio = _SpeedRatio;
                    }
                    if (_MediaPlayer.NaturalDuration.HasTimeSpan)
                    {
                        sliderTimeElapsed.Maximum = _MediaPlayer.NaturalDuration.HasTimeSpan ? _MediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds : 0;
                    }
                    if (viewModel == null)
                    {
                        return;
                    }
                    viewModel.AudioPlayback.Play();
                    // Keeps _MediaPlayer silent so that AudioPlayback is what is heard.
                    _MediaPlayer.Volume = 0;
                    labelTimeElapsed.Content = string.Format("Time elapsed : {0}", _MediaPlayer.Position.ToString());
                    // Changing the value fires sliderVolumePlayer_ValueChanged. That handler
                    // writes the value back to AudioPlayback.
                    sliderVolume.Value = viewModel.AudioPlayback.Volume;
                    try
                    {
                        // Ends the previous timer loop; any exception is only logged, so the new
                        // threads below still start.
                        _ThreadTimeElapsed.Abort();
                        _ThreadTimer.Abort();
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.StackTrace);
                    }

                    // A Thread object cannot be started twice, so new instances replace the
                    // aborted ones. The timer loop is a background thread, so it ends with the
                    // process however the window is closed.
                    _ThreadTimeElapsed = new Thread(TimeElapsedAction) { IsBackground = true };
                    // Not marked background, unlike the timer loop; its method is empty, so it
                    // ends at once.
                    _ThreadTimer = new Thread(TimeElapsedActionUpdateSlider);
                    _ThreadTimeElapsed.Start();
                    _ThreadTimer.Start();
                }
                catch (Exception exc)
                {
                    Console.WriteLine(string.Format("Error : {0}", exc.StackTrace));
                }

                // Throws InvalidOperationException for .ogg and .wmv because CreateReaderStream
                // returns null for them. The outer catch handles it. The device and file of the
                // previous Play are released first.
                _waveOutDevice?.Dispose();
                _volumeStream?.Dispose();
                WaveStream outputStreamDevice = CreateInputStream(dirFile);
                // The device is initialised with the stream but not started here.
                _waveOutDevice = new WaveOut();
                _waveOutDevice.Init(outputStreamDevice);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
            }
        }

        /// <summary>
        /// Toggles between pausing and resuming. The first click pauses AudioPlayback, the
        /// equalizer and the engine chosen by _IsWaveFile, and relabels the button Continue. The
        /// next click resumes and relabels it Pause.
        /// </summary>
        void buttonPauseMedia_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                var viewModel = this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel;
                var viewModelEqualizer = EqualizationDemoViewComp.DataContext as EqualizationDemoViewModel;
                if (!_IsPause)
                {
                    if (viewModel.AudioPlayback != null)
                    {
                        viewModel.AudioPlayback.Pause();
                    }
                    if (viewModelEqualizer == null)
                    {
                        return;
                    }
                    viewModelEqualizer.Pause();
                    this.buttonPauseMedia.Content = "Continue";
                    _MediaPlayer.Pause();
                    if (this._IsWaveFile)
                    {
                        // SoundPlayer has no pause, so a wave-file track is stopped instead.
                        _MediaSoundPlayer.Stop();
                    }
                    else
                    {
                        _MediaPlayer.Pause();
                    }
                }
                else
                {
                    if (viewModel.AudioPlayback == null)
                    {
                        return;
                    }
                    viewModel.AudioPlayback.Play();
                    viewModelEqualizer.Play();
                    this.buttonPauseMedia.Content = "Pause";
                    // A wave file is heard through AudioPlayback, resumed above, as when it started.
                    if (!this._IsWaveFile)
                    {
                        // Resumes the silent MediaPlayer from the position where it was paused.
                        _MediaPlayer.Play();
                    }
                }

                _IsPause = !_IsPause;

            }

            catch (Exception exc)
            {
                Console.WriteLine(string.Format("Error : {0}", exc.StackTrace));
            }
        }


        /// <summary>
        /// Resets the color tick counter, then stops the engine chosen by _IsWaveFile,
        /// AudioPlayback and the equalizer, and aborts both timer threads. Play calls it before
        /// each new track; the exit button and the end-of-track check call it too. A missing view
        /// model ends it before the threads are aborted.
        /// </summary>
        protected void Stop()
        {
            try
            {
                randomValue = 0;

                var viewModelEqualizer = EqualizationDemoViewComp.DataContext as EqualizationDemoViewModel;
                if (this._IsWaveFile)
                {
                    _MediaSoundPlayer.Stop();
                }
                else
                {
                    _MediaPlayer.Stop();
                }
                // In the MediaPlayer branch, Stop has just moved the position back to the start,
                // so the label reads 00:00:00.000.
                labelTimeElapsed.Content = string.Format("Time elapsed : {0}", _MediaPlayer.Position.ToString("hh\\:mm\\:ss\\.fff"));
                StopThread = true;
                //Update playback control 
                var viewModel = this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel;

                if (viewModel == null)
                {
                    return;
                }
                viewModel.AudioPlayback.Stop();
                viewModelEqualizer.Stop();

                // Ends TimeElapsedAction's loop, so the slider and label stop updating.
                _ThreadTimeElapsed.Abort();
                _ThreadTimer.Abort();
            }
            catch (Exception exc)
            {
                Console.WriteLine(string.Format("Error : {0}", exc.StackTrace));
            }
        }


        void buttonStopMedia_Click(object sender, RoutedEventArgs e)
        {
            Stop();
        }



        /// <summary>
        /// Each click adds 1 to the MediaPlayer speed, so 1 becomes 2 and then 3, with no upper
        /// bound here; wave-file tracks get a message instead.
        /// </summary>
        void buttonSpeedRatio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._IsWaveFile)
                {
                    MessageBox.Show("Speed ratio was not disponible");
                }
                else
                {
                    this._MediaPlayer.SpeedRatio += 1;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("Problem : " + exc.StackTrace);
            }
        }


        /// <summary>
        /// Besides refreshing the label and slider range, checks for the end of the track. When
        /// _MediaPlayer's position in milliseconds exactly equals the slider maximum, for example
        /// 180000 of 180000, it rewinds to zero and calls Stop unless AutoReverse is set. Nothing
        /// happens while paused.
        /// </summary>
        void sliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_IsPause)
            {
                return;
            }
            if (this._IsWaveFile)
            {
                System.Windows.MessageBox.Show("Volume option wasn't disponible");
            }
            else
            {
                labelTimeElapsed.Content = string.Format("Time elapsed : {0}", _MediaPlayer.Position.ToString("hh\\:mm\\:ss\\.fff"));
            }
            bool hasTime = _MediaPlayer.NaturalDuration.HasTimeSpan;
            if (hasTime)
            {
                sliderTimeElapsed.Maximum = _MediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds;
            }
            if (_MediaPlayer.Position.TotalMilliseconds.Equals(sliderTimeElapsed.Maximum))
            {
                _MediaPlayer.Position = new TimeSpan(0, 0, 0, 0, 0);
                sliderTimeElapsed.Value = 0;
                if (!AutoReverse)
                {
                    Stop();
                }

            }
        }

        /// <summary>
        /// Sets AudioPlayback.Pan by formatting the slider value as text and parsing it back as
        /// float in the current culture, so -0.25 stays -0.25. Any exception, including a missing
        /// view model, is shown in a message box.
        /// </summary>
        void ProgressBalance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                var viewModel = this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel;
                viewModel.AudioPlayback.Pan = float.Parse((sender as System.Windows.Controls.Slider).Value.ToString());
            }
            catch (Exception exc)
            {
                System.Windows.MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Clears the shared IsOpen flag and stops playback; the window is closed only when this
        /// control is its direct content.
        /// </summary>
        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
            Stop();
            if (this.Parent is Window)
            {
                (this.Parent as Window).Close();
            }
        }

        /// <summary>
        /// Posts the file dialog to the UI dispatcher. A picked mp3 not yet in the Music folder is
        /// copied there under its own name and listed by that new full path; any other type is
        /// listed by its original full path. A name that already exists in the Music folder adds
        /// nothing.
        /// </summary>
        private void buttonOpenMedia_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                (Action)delegate
                                                {
                                                    var dialog = new OpenFileDialog();
                                                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                                                    dialog.Filter = "All music files|*.mp3;*.wav;*.ogg;*.wmv";

                                                    try
                                                    {
                                                        var result = dialog.ShowDialog();

                                                        if (result == true)
                                                        {
                                                            // Splitting D:\Albums\x.mp3 on backslashes gives D:,
                                                            // Albums and x.mp3: the last part is the file name
                                                            // and the one before it the parent folder.
                                                            string[] paths = dialog.FileName.Split('\\');
                                                            if (paths.Length < 2)
                                                            {
                                                                return;
                                                            }
                                                            string fileToSee = string.Format("{0}\\{1}", currentDirectoryMusic, paths[paths.Length - 1]);
                                                            if (!System.IO.File.Exists(fileToSee))
                                                            {
                                                                // EndsWith here is case-sensitive, so x.MP3 takes
                                                                // the non-mp3 branch.
                                                                if (fileToSee.EndsWith(".mp3"))
                                                                {
                                                                    // For a drive-root parent such as D:, nothing is
                                                                    // appended; otherwise the parent folder's name is
                                                                    // appended directly to the Music folder path.
                                                                    Directory.CreateDirectory(currentDirectoryMusic + (paths[paths.Length - 2].Contains(":") ? string.Empty : paths[paths.Length - 2]));
                                                                    System.IO.File.Copy(dialog.FileName, fileToSee);
                                                                    this.jukeBoxList.Items.Add(fileToSee);
                                                                }
                                                                else
                                                                {
                                                                    // Non-mp3 files are not copied; the full path is
                                                                    // listed instead. Setting the flag routes every
                                                                    // later Play of a non-mp3 track through SoundPlayer.
                                                                    this.IsWaveFile = true;
                                                                    this.jukeBoxList.Items.Add(dialog.FileName);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (Exception exc)
                                                    {
                                                        MessageBox.Show("Exception message : {0}", exc.StackTrace);
                                                    }
                                                });
        }

        /// <summary>
        /// Raises the equalizer and AudioPlayback volumes by 0.1 each, for example 0.5 to 0.6, with
        /// no upper limit applied here.
        /// </summary>
        private void buttonPlus_Click(object sender, RoutedEventArgs e)
        {
            var viewModelEqualizer = EqualizationDemoViewComp.DataContext as EqualizationDemoViewModel;
            viewModelEqualizer.Volume += 0.1f;
            var viewModel = this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel;

            if (viewModel == null)
            {
                return;
            }

            viewModel.AudioPlayback.Volume += 0.1f;

        }

        /// <summary>
        /// Lowers both volumes by 0.1 with no lower limit here; AudioPlayback is left alone when it
        /// is missing.
        /// </summary>
        private void buttonMoins_Click(object sender, RoutedEventArgs e)
        {
            var viewModelEqualizer = EqualizationDemoViewComp.DataContext as EqualizationDemoViewModel;
            viewModelEqualizer.Volume -= 0.1f;
            var viewModel = this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel;
            if (viewModel == null || viewModel.AudioPlayback == null)
            {
                return;
            }
            viewModel.AudioPlayback.Volume -= 0.1f;
        }

        /// <summary>
        /// Copies the slider value to AudioPlayback.Volume through a text round trip. If parsing
        /// fails, or either view model or AudioPlayback is missing, the volume stays as it was.
        /// </summary>
        void sliderVolumePlayer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var viewModelEqualizer = EqualizationDemoViewComp.DataContext as EqualizationDemoViewModel;
            if (viewModelEqualizer == null)
            {
                return;
            }
            var mp3Player = this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel;
            var slider = sender as System.Windows.Controls.Slider;
            if (mp3Player == null || mp3Player.AudioPlayback == null)
            {
                return;
            }

            float value = 0.0f;
            bool isParsed = float.TryParse(slider.Value.ToString(), out value);
            if (isParsed == false)
            {
                return;
            }
            mp3Player.AudioPlayback.Volume = value;
        }

        private void checkBoxMute_Checked(object sender, RoutedEventArgs e)
        {
            var viewModelEqualizer = EqualizationDemoViewComp.DataContext as EqualizationDemoViewModel;
            // This handler serves both Checked and Unchecked. Ticking sets the equalizer volume
            // to 0 and mutes _MediaPlayer. Unticking gives back the volume slider's value.
            viewModelEqualizer.Volume = (sender as System.Windows.Controls.CheckBox).IsChecked.Value ? 0 : (float)sliderVolume.Value;
            this._MediaPlayer.IsMuted = (sender as System.Windows.Controls.CheckBox).IsChecked.Value;
        }




        /// <summary>
        /// Wraps the reader in WaveChannel32, which outputs 32-bit float samples, and keeps it in
        /// _volumeStream so Play can dispose it before the next track.
        /// </summary>
        private WaveStream CreateInputStream(string fileName)
        {
            WaveStream readerStream = this.CreateReaderStream(fileName);

            if (readerStream == null)
            {
                throw new InvalidOperationException("Unsupported extension");
            }


            _volumeStream = new WaveChannel32(readerStream);

            return _volumeStream;
        }

        /// <summary>
        /// Chooses an NAudio reader by extension and returns null for anything else. .wav and .mp3
        /// match case-insensitively; .aiff matches only in lower case.
        /// </summary>
        private WaveStream CreateReaderStream(string fileName)
        {

            WaveStream readerStream = null;

            if (fileName.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
            {
                readerStream = new WaveFileReader(fileName);
                // Compressed wav encodings are converted to PCM, and the block-align stream lets
                // reads land on any byte offset of the converted data.
                if (readerStream.WaveFormat.Encoding != WaveFormatEncoding.Pcm && readerStream.WaveFormat.Encoding != WaveFormatEncoding.IeeeFloat)
                {
                    readerStream = WaveFormatConversionStream.CreatePcmStream(readerStream);
                    readerStream = new BlockAlignReductionStream(readerStream);
                }
            }
            else if (fileName.EndsWith(".mp3", StringComparison.OrdinalIgnoreCase))
            {
                readerStream = new Mp3FileReader(fileName);
            }
            else if (fileName.EndsWith(".aiff"))
            {
                readerStream = new AiffFileReader(fileName);
            }

            return readerStream;
        }

        /// <summary>
        /// AutoReverse is set here and cleared by the Unchecked handler; sliderVolume_ValueChanged
        /// reads it at the end of a track.
        /// </summary>
        private void checkBoxAutoReverse_Checked(object sender, RoutedEventArgs e)
        {
            this.AutoReverse = true;

        }

        private void checkBoxAutoReverse_Unchecked(object sender, RoutedEventArgs e)
        {
            this.AutoReverse = false;
        }

        /// <summary>
        /// Takes the color from the clicked button's own background brush and applies it to the
        /// view model background and the three gradient stops, as the random color in
        /// TimeElapsedAction does.
        /// </summary>
        private void ColorPalette_Click(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button == false)
            {
                return;
            }

            System.Windows.Media.SolidColorBrush fromColor = (sender as System.Windows.Controls.Button).Background as System.Windows.Media.SolidColorBrush;

            var viewModel = this.DataContext as MusicPlayerComponent.Mp3Player.Mp3PlayerViewModel;

            if (viewModel == null)
            {
                return;
            }

            viewModel.ColorBackgound = fromColor;
            // Color to Animate
            GradientStopX0.Color = fromColor.Color;
            GradientStopX1.Color = fromColor.Color;
            GradientStopX2.Color = fromColor.Color;

        }


        /// <summary>
        /// Posts to the dispatcher a new CommandSoundPlayer built with true, hands it mainViewModel
        /// and runs it with a null parameter.
        /// </summary>
        private void MusicPlayerAdd_Click(object sender, RoutedEventArgs e)
        {
            

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                (Action)delegate()
                                {
                                    CommandSoundPlayer command = new CommandSoundPlayer(true);
                                    command.SetInitializedData(mainViewModel);
                                    command.Execute(null);

                                }
                                );

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Rescans the Music folder; entries added from elsewhere through the open dialog do not
        /// survive the rescan.
        /// </summary>
        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.LoadTracksContent();
        }

        private void slider_MouseLeftButtonLeave(object sender, MouseButtonEventArgs e)
        {

        }

        private void sliderTimeElapsed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void sliderTimeRatio_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        /// <summary>
        /// Minimizes the hosting window instead of closing it; playback and the timer loop keep
        /// running.
        /// </summary>
        private void MetataDataClose1_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Window).WindowState = WindowState.Minimized;
        }
    }
}
