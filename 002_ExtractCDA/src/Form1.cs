/*
 * Lists the machine's CD-ROM drives, reads the chosen disc's track table through CDAInfo, and
 * hands either one track or every checked track to ExtractAudioTrack along with the two-character
 * drive name and the output folder. The tracks array filled by the List button is the shared
 * state: both extract buttons return early until it exists, and its indexes line up with the list
 * rows and the spinner value. Progress events from the extractor are routed back to the form
 * thread before any control is touched.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ExtractCDA
{
  public partial class Form1 : Form
  {
    /// <summary>
    /// Matches DisplayProgress so that it can be passed to Control.Invoke.
    /// </summary>
    private delegate void DelExtractTrackProgress(ExtractTrackEventArgs e);
 
    private CDAInfo cda = new CDAInfo();
    private ExtractAudioTrack extractAudioTrack = new ExtractAudioTrack();

    public Form1()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Null until the List button runs; it is replaced on each listing.
    /// </summary>
    private TrackInfo[] tracks;

    private void Form1_Load(object sender, EventArgs e)
    {
      foreach (DriveInfo di in DriveInfo.GetDrives())
      {
        if (di.DriveType == DriveType.CDRom)
        {
          // The name is the drive root, such as "E:\", which is cut to "E:" when extracting.
          this.comboBoxDrive.Items.Add(di.Name);
        }
      }
    }

    private void buttonList_Click(object sender, EventArgs e)
    {

      // Nothing is listed until a drive is chosen.
      if (this.comboBoxDrive.SelectedItem == null) return;
      // Layout is suspended so that adding many rows does not relayout the list after each one.
      this.listView1.SuspendLayout();

      this.listView1.Items.Clear();

      this.tracks = this.cda.GetTracksInfo(this.comboBoxDrive.SelectedItem.ToString());
      foreach (TrackInfo ti in this.tracks)
      {

        // Start and length show as two-digit minutes and seconds, so 3 minutes 7 seconds becomes
        // "03:07".
        this.listView1.Items.Add(new ListViewItem(new string[] {
                     ti.TrackNumber.ToString(),
                     ti.Name,
                     string.Format("{0}:{1}", ti.RedBookStartTrack.Minutes.ToString("00"), ti.RedBookStartTrack.Seconds.ToString("00")),
                     string.Format("{0}:{1}", ti.RedBookTrackLength.Minutes.ToString("00"), ti.RedBookTrackLength.Seconds.ToString("00")),
                     ti.TrackSize.ToString()
                   }));
      }
      this.listView1.ResumeLayout();

      this.numericUpDownTrack.Minimum = 0;
      // The spinner holds a zero-based index into tracks, not the track number.
      this.numericUpDownTrack.Maximum = this.tracks.Length - 1;
      

    }
    private void buttonExtractOne_Click(object sender, EventArgs e)
    {
      // Nothing is extracted until a track is listed.
      if (this.tracks == null || this.tracks.Length == 0) return;
      // Removing the handler before adding it keeps repeated clicks from subscribing it twice and
      // running each progress update twice; removing a handler that was never added does nothing.
      this.extractAudioTrack.Progression -= new ExtractTrackEventHandler(ExtractAudioTrack_OnProgression);
      this.extractAudioTrack.Progression += new ExtractTrackEventHandler(ExtractAudioTrack_OnProgression);

      this.extractAudioTrack.ExtractOneTrack(
                               this.tracks[(int)this.numericUpDownTrack.Value],
                               this.comboBoxDrive.SelectedItem.ToString().Substring(0, 2),
                               Path.Combine(this.textBoxOutputDir.Text, this.tracks[(int)this.numericUpDownTrack.Value].Name + ".wav")
                               );
    }
    private void buttonExtract_Click(object sender, EventArgs e)
    {
      if (this.tracks == null) return;

      this.extractAudioTrack.Progression -= new ExtractTrackEventHandler(ExtractAudioTrack_OnProgression);
      this.extractAudioTrack.Progression += new ExtractTrackEventHandler(ExtractAudioTrack_OnProgression);

      List<TrackInfo> selectedTracks = new List<TrackInfo>();
      for (int i = 0; i < this.listView1.Items.Count; i++)
      {
        if (this.listView1.Items[i].Checked)
        {
          // Row i maps to tracks[i] because buttonList_Click adds one row per track in array order.
          selectedTracks.Add(this.tracks[i]);
        }
      }
      // An empty array is passed when no row is checked.
      this.extractAudioTrack.ExtractTracks(selectedTracks.ToArray(), this.comboBoxDrive.SelectedItem.ToString().Substring(0, 2), this.textBoxOutputDir.Text);

    }

    private void ExtractAudioTrack_OnProgression(ExtractTrackEventArgs e)
    {
        DelExtractTrackProgress displayProgress = new DelExtractTrackProgress(this.DisplayProgress);

        // Invoke runs DisplayProgress on the thread that owns the form, whichever thread raises
        // Progression, and waits until it returns.
        this.Invoke(displayProgress, new Object[] { e });
        
    }

    private void DisplayProgress(ExtractTrackEventArgs value)
    {
      this.labelProgress.Text = string.Format("Position: {0}/{1}", value.CurrentPosition, value.EndPosition);
      this.labelPrgNumTrack.Text = string.Format("Piste: {0}/{1}", value.TrackNumber, value.TotalTracks);
      this.labelTrackName.Text = "Piste:" + value.TrackName;
      this.labelOutput.Text = "Fichier Wav sortie: " + value.OutputTrack;
      // Maximum is set before Value so the new position is checked against the new end; for
      // example, moving from end 100000 to end 500 with position 250 only works in this order.
      this.progressBarPosition.Maximum = value.EndPosition;
      this.progressBarPosition.Value = value.CurrentPosition;
    }

    private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      FolderBrowserDialog fbd = new FolderBrowserDialog();
      
      fbd.ShowNewFolderButton = true;
    
      if (fbd.ShowDialog() == DialogResult.OK)
      {
        this.textBoxOutputDir.Text = fbd.SelectedPath;
      }
      fbd.Dispose();
    }
    
    private void listView1_SelectedIndexChanged(object sender, EventArgs e)
    {

    }
  }


 

}
