/*
 * Provides a WPF control for ripping audio CD tracks. On load it lists the CD-ROM drives and
 * builds its view model. A refresh reads the selected drive's tracks through CDAInfo and shows
 * them as DataItem rows. Selecting a row stores the matching TrackInfo. The extract buttons pass
 * that selection to one shared ExtractAudioTrack, which works on a background thread. Its progress
 * events are forwarded to the UI thread, where the labels and progress bar are updated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using BusinessLogic;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using MusicPlayerComponent.Grabber;

namespace ExtractCDA
{
	/// <summary>
	/// Description de ExtractTrackCD.
	/// </summary>
	public partial class ExtractTrackCD	:UserControl
	{
		/// <summary>
		/// Lets a progress event be passed on asynchronously, so the extraction thread does not
		/// wait for the display.
		/// </summary>
		private delegate void DelExtractTrackProgress(ExtractTrackEventArgs e);
		#region variables pour la musique en cours
		/// <summary>
		/// Holds the tracks last read by UpdateCtx; a row selection is looked up here by track
		/// number.
		/// </summary>
		TrackInfo[] tracks;
        /// <summary>
        /// Stays null until a row is selected; the extract buttons return early while it is null.
        /// </summary>
        List<TrackInfo> trackSelected;

        IMainViewModel mainViewModel;
        #endregion

        #region Api winmm
        [DllImport("winmm.dll")]
        private static extern int mciSendString(string command, StringBuilder buffer, int bufferSize, IntPtr hwndCallback);
        #endregion

        #region getter setter
        /// <summary>
        /// Starts as the user's Music folder with a trailing backslash, and OpenDirButton_Click
        /// replaces it; both extract buttons write here.
        /// </summary>
        string openDirectoryName = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic) + "\\";
        public string OpenDirectoryName { get { return openDirectoryName; } set { openDirectoryName = value; } }
        #endregion
        CDAInfo cda = new CDAInfo();
        /// <summary>
        /// A single instance is shared by the buttons, so its Progression subscription lasts across
        /// clicks.
        /// </summary>
        ExtractAudioTrack extractAudioTrack = new ExtractAudioTrack();
        #region private
        /// <summary>
        /// Adds each CD-ROM root name, for example "E:\", to the combo box and selects the first
        /// entry. It also sets the view model and the default output folder text.
        /// </summary>
        private void Form1_Load()
        {
            foreach (var drive in System.IO.DriveInfo.GetDrives())
            {
                if (drive.DriveType == System.IO.DriveType.CDRom)
                {
                    ComboBoxDrive.Items.Add(drive.Name);
                }
            }
            ComboBoxDrive.SelectedIndex = 0;
            DataContext=new ExtractTrackCDViewModel(mainViewModel);
            textBoxOuputDir.Text=Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
        }
        /// <summary>
        /// Applies the clicked swatch's brush to the view model's background and to the three
        /// gradient stops.
        /// </summary>
        private void ColorPalette_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ExtractTrackCDViewModel;
             viewModel.ColorBackgound= (sender as Button).Background as SolidColorBrush;
               GradientStopX0.Color = ((sender as Button).Background as SolidColorBrush).Color;
               GradientStopX1.Color = ((sender as Button).Background as SolidColorBrush).Color;
               GradientStopX2.Color = ((sender as Button).Background as SolidColorBrush).Color;
        }
        /// <summary>
        /// Builds a new view model and reads the tracks for the selected drive. If no tracks come
        /// back, it returns before DataContext is replaced, so the previous list stays on screen.
        /// Each track becomes a row of mm:ss strings; for example, a length of 3 min 5 s shows
        /// "03:05". RedBookStartTrackSecond holds the track length.
        /// </summary>
        public void UpdateCtx(){
            var ctx = new ExtractTrackCDViewModel(mainViewModel);
            ctx.DataContextItem = new List<DataItem>();
            tracks = cda.GetTracksInfo(ComboBoxDrive.SelectedItem.ToString());
            List<DataItem> data = new List<DataItem>();
            if (tracks == null) return;
            foreach (var ti in tracks)
            {
                var item = new DataItem()
                {
                    TrackNumber = ti.TrackNumber.ToString(),
                    TrackInfo = ti.Name,
                    RedBookStartTrackMinute = string.Format("{0}:{1}", ti.RedBookStartTrack.Minutes.ToString("00"), ti.RedBookStartTrack.Seconds.ToString("00")),
                    RedBookStartTrackSecond = string.Format("{0}:{1}", ti.RedBookTrackLength.Minutes.ToString("00"), ti.RedBookTrackLength.Seconds.ToString("00")),
                    TrackSize = ti.TrackSize.ToString()
                };
                data.Add(item);
            }
            ListViewPiste.DataContext = data;
            ctx.DataContextItem = data;
            this.DataContext = ctx;
        }
        #endregion

        #region Constructeur
        /// <summary>
        /// mainViewModel is assigned before Form1_Load because the view model built there reads
        /// from it.
        /// </summary>
        public ExtractTrackCD(IMainViewModel mainViewModel)
		{
			InitializeComponent();
			this.mainViewModel = mainViewModel;
            Form1_Load();
		}
		#endregion

		#region Event button Click
		/// <summary>
		/// Queues the refresh on the control's dispatcher; afterwards the grid is bound to the new
		/// view model instead of the row list.
		/// </summary>
		void buttonList_Click(object sender, EventArgs e)
		{
			try
			{
				this.Dispatcher.BeginInvoke( new Action(
					delegate(){
	                	UpdateCtx();	
						ListViewPiste.DataContext=DataContext;
					}
				));
                
			}catch(Exception eb)
			{
				Console.WriteLine( eb.Message );
			}
		}
		
		#region buttonExtractOne_Click
		/// <summary>
		/// Substring(0,2) turns "E:\" into "E:". The file is the output folder plus the typed name,
		/// or the track name when that is empty, with ".wav" added.
		/// </summary>
		void buttonExtractOne_Click(object sender, EventArgs e)
		{
			// Nothing is extracted until a row is selected.
			if (trackSelected == null) return;
			// Removing first keeps exactly one subscription however often the button is clicked.
			extractAudioTrack.Progression -= new ExtractTrackEventHandler(this.ExtractAudioTrack_OnProgression);
			extractAudioTrack.Progression += new ExtractTrackEventHandler(this.ExtractAudioTrack_OnProgression);
			//gère les erreurs saisies pour le nom du fichier
			extractAudioTrack.ExtractOneTrack(trackSelected[0],ComboBoxDrive.SelectedItem.ToString().Substring(0,2),Path.Combine(OpenDirectoryName+"\\",(string.IsNullOrEmpty(textBoxOuputName.Text)? trackSelected[0].Name: textBoxOuputName.Text) + ".wav"));
		}
		#endregion
		#region buttonExtract_Click
		/// <summary>
		/// Each selected track is written to OpenDirectoryName as its Name plus ".wav".
		/// </summary>
		void buttonExtract_Click(object sender, EventArgs e)
		{
			if (trackSelected == null) return;
			extractAudioTrack.Progression -= new ExtractTrackEventHandler(this.ExtractAudioTrack_OnProgression);
			extractAudioTrack.Progression += new ExtractTrackEventHandler(this.ExtractAudioTrack_OnProgression);
			extractAudioTrack.ExtractTracks(trackSelected.ToArray(), ComboBoxDrive.SelectedItem.ToString().Substring(0,2),OpenDirectoryName);
		}
		#endregion

		/// <summary>
		/// Raised on the extraction thread.
		/// </summary>
		void ExtractAudioTrack_OnProgression(ExtractTrackEventArgs e)
		{
			DelExtractTrackProgress delProgress = new DelExtractTrackProgress(this.DisplayProgress);
			delProgress.BeginInvoke(e,null,null);
		}
		
		void buttonExit_Click(object sender, RoutedEventArgs e)
		{
			(this.Parent as Window).Close();
		}
		#endregion
		
		#region DisplayProgress
		/// <summary>
		/// The controls belong to the UI thread, so the updates are posted to the application
		/// dispatcher. The bar's maximum is the track's sector count and its value is the sectors
		/// read, for example 27 of 13500.
		/// </summary>
		void DisplayProgress(ExtractTrackEventArgs value)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(delegate(){
				this.labelProgress.Text = string.Format("Position: {0}/{1}",value.CurrentPosition ,value.EndPosition  );
				this.labelPrgNumTrack.Text = string.Format("Piste: {0}/{1}",value.TrackNumber, value.TotalTracks);
				this.labelOuput.Text="Fichier Wav sortie: "+value.OutputTrack;
				this.progressBarPosition.Maximum=value.EndPosition ;
				this.progressBarPosition.Value =value.CurrentPosition ;
			}),System.Windows.Threading.DispatcherPriority.Normal,(object[])null);
		}
		#endregion

		#region event linkLabel1_LinkClicked
		/// <summary>
		/// Only the text box is updated here; OpenDirectoryName, which the extraction uses, keeps
		/// its value.
		/// </summary>
		void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Windows.Forms.FolderBrowserDialog fb=new System.Windows.Forms.FolderBrowserDialog();
			fb.ShowNewFolderButton =true;
			if (fb.ShowDialog()==System.Windows.Forms.DialogResult.OK )
			{
				textBoxOuputDir.Text=fb.SelectedPath;
			}
			fb.Dispose();
		}
		#endregion

		#region Event listViewPiste
		/// <summary>
		/// Replaces the selection with an empty list.
		/// </summary>
		void ListViewPiste_Selected(object sender, RoutedEventArgs e)
		{
            trackSelected = new List<TrackInfo>();
            for (int i = 0; i < ListViewPiste.Items.Count; i++)
            {
            }
			
		}
        /// <summary>
        /// Finds the TrackInfo whose number, as text, equals the row's TrackNumber, and suggests
        /// the row's title as the output name.
        /// </summary>
        private void ListViewPiste_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
           
            var dataItem = grid.SelectedItem as DataItem;

            if (dataItem == null) return;
            trackSelected = new List<TrackInfo>() { tracks.FirstOrDefault(ti => ti.TrackNumber.ToString().Equals(dataItem.TrackNumber))};
            textBoxOuputName.Text = dataItem.TrackInfo;
        }
		#endregion
		
		#region private
		/// <summary>
		/// Passes the full drive name, such as "E:\"; EjectMediaDrive strips the backslash itself.
		/// </summary>
		void EjectButton_Click(object sender, RoutedEventArgs e)
		{
			EjectMedia ejectMedia=new EjectMedia();
			ejectMedia.EjectMediaDrive(ComboBoxDrive.SelectedItem.ToString());
		}
		#endregion

		#region event buttonSearchDir_Click
		/// <summary>
		/// Updates both the extraction folder and its text box when a folder is chosen.
		/// </summary>
		void OpenDirButton_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.FolderBrowserDialog open = new System.Windows.Forms.FolderBrowserDialog();
			open.RootFolder =Environment.SpecialFolder.MyMusic;
			open.Description="Music Folder";
			if (open.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
                OpenDirectoryName=open.SelectedPath;
				textBoxOuputDir.Text=OpenDirectoryName;
			}
		}
		#endregion
	}
}
