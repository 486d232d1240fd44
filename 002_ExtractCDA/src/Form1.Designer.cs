namespace ExtractCDA
{
  partial class Form1
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.comboBoxDrive = new System.Windows.Forms.ComboBox();
      this.listView1 = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
      this.buttonList = new System.Windows.Forms.Button();
      this.buttonExtract = new System.Windows.Forms.Button();
      this.labelPrgNumTrack = new System.Windows.Forms.Label();
      this.progressBarPosition = new System.Windows.Forms.ProgressBar();
      this.labelProgress = new System.Windows.Forms.Label();
      this.textBoxOutputDir = new System.Windows.Forms.TextBox();
      this.linkLabel1 = new System.Windows.Forms.LinkLabel();
      this.labelOutput = new System.Windows.Forms.Label();
      this.labelTrackName = new System.Windows.Forms.Label();
      this.buttonExtractOne = new System.Windows.Forms.Button();
      this.numericUpDownTrack = new System.Windows.Forms.NumericUpDown();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTrack)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(13, 13);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(43, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Lecteur";
      // 
      // comboBoxDrive
      // 
      this.comboBoxDrive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxDrive.FormattingEnabled = true;
      this.comboBoxDrive.Location = new System.Drawing.Point(62, 10);
      this.comboBoxDrive.Name = "comboBoxDrive";
      this.comboBoxDrive.Size = new System.Drawing.Size(235, 21);
      this.comboBoxDrive.TabIndex = 1;
      // 
      // listView1
      // 
      this.listView1.CheckBoxes = true;
      this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
      this.listView1.Location = new System.Drawing.Point(12, 47);
      this.listView1.Name = "listView1";
      this.listView1.Size = new System.Drawing.Size(360, 295);
      this.listView1.TabIndex = 2;
      this.listView1.UseCompatibleStateImageBehavior = false;
      this.listView1.View = System.Windows.Forms.View.Details;
      this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "N° Piste";
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "Piste";
      // 
      // columnHeader3
      // 
      this.columnHeader3.Text = "Début piste";
      this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.columnHeader3.Width = 70;
      // 
      // columnHeader4
      // 
      this.columnHeader4.Text = "Durée piste";
      this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.columnHeader4.Width = 70;
      // 
      // columnHeader5
      // 
      this.columnHeader5.Text = "Taille";
      this.columnHeader5.Width = 70;
      // 
      // buttonList
      // 
      this.buttonList.Location = new System.Drawing.Point(304, 10);
      this.buttonList.Name = "buttonList";
      this.buttonList.Size = new System.Drawing.Size(48, 23);
      this.buttonList.TabIndex = 3;
      this.buttonList.Text = "Lister";
      this.buttonList.UseVisualStyleBackColor = true;
      this.buttonList.Click += new System.EventHandler(this.buttonList_Click);
      // 
      // buttonExtract
      // 
      this.buttonExtract.Location = new System.Drawing.Point(263, 382);
      this.buttonExtract.Name = "buttonExtract";
      this.buttonExtract.Size = new System.Drawing.Size(109, 23);
      this.buttonExtract.TabIndex = 4;
      this.buttonExtract.Text = "Extraire la sélection";
      this.buttonExtract.UseVisualStyleBackColor = true;
      this.buttonExtract.Click += new System.EventHandler(this.buttonExtract_Click);
      // 
      // labelPrgNumTrack
      // 
      this.labelPrgNumTrack.AutoSize = true;
      this.labelPrgNumTrack.Location = new System.Drawing.Point(13, 463);
      this.labelPrgNumTrack.Name = "labelPrgNumTrack";
      this.labelPrgNumTrack.Size = new System.Drawing.Size(50, 13);
      this.labelPrgNumTrack.TabIndex = 5;
      this.labelPrgNumTrack.Text = "Piste:1/1";
      // 
      // progressBarPosition
      // 
      this.progressBarPosition.Location = new System.Drawing.Point(16, 426);
      this.progressBarPosition.Name = "progressBarPosition";
      this.progressBarPosition.Size = new System.Drawing.Size(356, 18);
      this.progressBarPosition.TabIndex = 6;
      // 
      // labelProgress
      // 
      this.labelProgress.AutoSize = true;
      this.labelProgress.Location = new System.Drawing.Point(13, 447);
      this.labelProgress.Name = "labelProgress";
      this.labelProgress.Size = new System.Drawing.Size(97, 13);
      this.labelProgress.TabIndex = 7;
      this.labelProgress.Text = "Position: 0/100000";
      // 
      // textBoxOutputDir
      // 
      this.textBoxOutputDir.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
      this.textBoxOutputDir.Location = new System.Drawing.Point(12, 350);
      this.textBoxOutputDir.Name = "textBoxOutputDir";
      this.textBoxOutputDir.ReadOnly = true;
      this.textBoxOutputDir.Size = new System.Drawing.Size(305, 20);
      this.textBoxOutputDir.TabIndex = 8;
      this.textBoxOutputDir.Text = "C:\\Users\\someuser\\Documents";
      // 
      // linkLabel1
      // 
      this.linkLabel1.AutoSize = true;
      this.linkLabel1.Location = new System.Drawing.Point(323, 353);
      this.linkLabel1.Name = "linkLabel1";
      this.linkLabel1.Size = new System.Drawing.Size(49, 13);
      this.linkLabel1.TabIndex = 9;
      this.linkLabel1.TabStop = true;
      this.linkLabel1.Text = "Parcourir";
      this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
      // 
      // labelOutput
      // 
      this.labelOutput.AutoSize = true;
      this.labelOutput.Location = new System.Drawing.Point(13, 489);
      this.labelOutput.Name = "labelOutput";
      this.labelOutput.Size = new System.Drawing.Size(115, 13);
      this.labelOutput.TabIndex = 10;
      this.labelOutput.Text = "Sortie:C:\\Track01.wav";
      // 
      // labelTrackName
      // 
      this.labelTrackName.AutoSize = true;
      this.labelTrackName.Location = new System.Drawing.Point(296, 449);
      this.labelTrackName.Name = "labelTrackName";
      this.labelTrackName.Size = new System.Drawing.Size(73, 13);
      this.labelTrackName.TabIndex = 11;
      this.labelTrackName.Text = "Piste:Track01";
      // 
      // buttonExtractOne
      // 
      this.buttonExtractOne.Location = new System.Drawing.Point(12, 382);
      this.buttonExtractOne.Name = "buttonExtractOne";
      this.buttonExtractOne.Size = new System.Drawing.Size(133, 23);
      this.buttonExtractOne.TabIndex = 12;
      this.buttonExtractOne.Text = "Extraire une seule piste";
      this.buttonExtractOne.UseVisualStyleBackColor = true;
      this.buttonExtractOne.Click += new System.EventHandler(this.buttonExtractOne_Click);
      // 
      // numericUpDownTrack
      // 
      this.numericUpDownTrack.Location = new System.Drawing.Point(151, 385);
      this.numericUpDownTrack.Name = "numericUpDownTrack";
      this.numericUpDownTrack.Size = new System.Drawing.Size(46, 20);
      this.numericUpDownTrack.TabIndex = 13;
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(384, 511);
      this.Controls.Add(this.numericUpDownTrack);
      this.Controls.Add(this.buttonExtractOne);
      this.Controls.Add(this.labelTrackName);
      this.Controls.Add(this.labelOutput);
      this.Controls.Add(this.linkLabel1);
      this.Controls.Add(this.textBoxOutputDir);
      this.Controls.Add(this.labelProgress);
      this.Controls.Add(this.progressBarPosition);
      this.Controls.Add(this.labelPrgNumTrack);
      this.Controls.Add(this.buttonExtract);
      this.Controls.Add(this.buttonList);
      this.Controls.Add(this.listView1);
      this.Controls.Add(this.comboBoxDrive);
      this.Controls.Add(this.label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.Name = "Form1";
      this.Text = "Extraction piste audio";
      this.Load += new System.EventHandler(this.Form1_Load);
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTrack)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox comboBoxDrive;
    private System.Windows.Forms.ListView listView1;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.ColumnHeader columnHeader4;
    private System.Windows.Forms.Button buttonList;
    private System.Windows.Forms.Button buttonExtract;
    private System.Windows.Forms.Label labelPrgNumTrack;
    private System.Windows.Forms.ProgressBar progressBarPosition;
    private System.Windows.Forms.Label labelProgress;
    private System.Windows.Forms.TextBox textBoxOutputDir;
    private System.Windows.Forms.LinkLabel linkLabel1;
    private System.Windows.Forms.ColumnHeader columnHeader5;
    private System.Windows.Forms.Label labelOutput;
    private System.Windows.Forms.Label labelTrackName;
    private System.Windows.Forms.Button buttonExtractOne;
    private System.Windows.Forms.NumericUpDown numericUpDownTrack;
  }
}
