namespace TelbeNor
{
    partial class TelbeNorForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.customRecordingList1 = new TelbeNor.CustomRecordingList();
            this.videoWindow = new TelbeNor.VideoWindow();
            this.panelControls = new System.Windows.Forms.Panel();
            this.trackBarPosition = new System.Windows.Forms.TrackBar();
            this.buttonPlay = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.checkBoxMute = new System.Windows.Forms.CheckBox();
            this.buttonCutStart = new System.Windows.Forms.Button();
            this.buttonCutEnd = new System.Windows.Forms.Button();
            this.buttonSplit = new System.Windows.Forms.Button();
            this.progressBarCutter = new System.Windows.Forms.ProgressBar();
            this.labelStatus = new TelbeNor.CustomLabel();
            this.labelStreamInfo = new TelbeNor.CustomLabel();
            this.timerPosition = new System.Windows.Forms.Timer(this.components);
            this.panelDevices = new System.Windows.Forms.Panel();
            this.tabControlDevices = new System.Windows.Forms.TabControl();
            this.panelDeviceButtons = new System.Windows.Forms.Panel();
            this.buttonPreview = new System.Windows.Forms.Button();
            this.buttonRecord = new System.Windows.Forms.Button();
            this.timerDevices = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.panelDevices.SuspendLayout();
            this.panelDeviceButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPosition)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.customRecordingList1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.videoWindow);
            this.splitContainer1.Panel2.Controls.Add(this.panelDevices);
            this.splitContainer1.Panel2.Controls.Add(this.panelControls);
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Size = new System.Drawing.Size(1044, 561);
            this.splitContainer1.SplitterDistance = 260;
            this.splitContainer1.TabIndex = 0;
            // 
            // customRecordingList1
            // 
            this.customRecordingList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customRecordingList1.Location = new System.Drawing.Point(0, 0);
            this.customRecordingList1.Name = "customRecordingList1";
            this.customRecordingList1.Size = new System.Drawing.Size(260, 561);
            this.customRecordingList1.TabIndex = 0;
            // 
            // videoWindow
            // 
            this.videoWindow.BackColor = System.Drawing.Color.Black;
            this.videoWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.videoWindow.Location = new System.Drawing.Point(0, 0);
            this.videoWindow.Name = "videoWindow";
            this.videoWindow.Size = new System.Drawing.Size(532, 465);
            this.videoWindow.TabIndex = 0;
            this.videoWindow.TabStop = false;
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.labelStreamInfo);
            this.panelControls.Controls.Add(this.labelStatus);
            this.panelControls.Controls.Add(this.progressBarCutter);
            this.panelControls.Controls.Add(this.buttonSplit);
            this.panelControls.Controls.Add(this.buttonCutEnd);
            this.panelControls.Controls.Add(this.buttonCutStart);
            this.panelControls.Controls.Add(this.checkBoxMute);
            this.panelControls.Controls.Add(this.buttonStop);
            this.panelControls.Controls.Add(this.buttonPlay);
            this.panelControls.Controls.Add(this.trackBarPosition);
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControls.Location = new System.Drawing.Point(0, 465);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(780, 96);
            this.panelControls.TabIndex = 1;
            // 
            // trackBarPosition
            // 
            this.trackBarPosition.Dock = System.Windows.Forms.DockStyle.Top;
            this.trackBarPosition.LargeChange = 100;
            this.trackBarPosition.Location = new System.Drawing.Point(0, 0);
            this.trackBarPosition.Maximum = 1000;
            this.trackBarPosition.Name = "trackBarPosition";
            this.trackBarPosition.Size = new System.Drawing.Size(780, 45);
            this.trackBarPosition.TabIndex = 0;
            this.trackBarPosition.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarPosition.Scroll += new System.EventHandler(this.trackBarPosition_Scroll);
            // 
            // buttonPlay
            // 
            this.buttonPlay.Image = global::TelbeNor.Properties.Resources.start;
            this.buttonPlay.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonPlay.Location = new System.Drawing.Point(3, 46);
            this.buttonPlay.Name = "buttonPlay";
            this.buttonPlay.Size = new System.Drawing.Size(75, 23);
            this.buttonPlay.TabIndex = 2;
            this.buttonPlay.Text = "Play";
            this.buttonPlay.UseVisualStyleBackColor = true;
            this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Location = new System.Drawing.Point(84, 46);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 23);
            this.buttonStop.TabIndex = 3;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // checkBoxMute
            // 
            this.checkBoxMute.AutoSize = true;
            this.checkBoxMute.Location = new System.Drawing.Point(165, 50);
            this.checkBoxMute.Name = "checkBoxMute";
            this.checkBoxMute.Size = new System.Drawing.Size(50, 17);
            this.checkBoxMute.TabIndex = 3;
            this.checkBoxMute.Text = "Mute";
            this.checkBoxMute.UseVisualStyleBackColor = true;
            this.checkBoxMute.CheckedChanged += new System.EventHandler(this.checkBoxMute_CheckedChanged);
            // 
            // buttonCutStart
            // 
            this.buttonCutStart.Location = new System.Drawing.Point(221, 46);
            this.buttonCutStart.Name = "buttonCutStart";
            this.buttonCutStart.Size = new System.Drawing.Size(75, 23);
            this.buttonCutStart.TabIndex = 5;
            this.buttonCutStart.Text = "Cut Start";
            this.buttonCutStart.UseVisualStyleBackColor = true;
            this.buttonCutStart.Click += new System.EventHandler(this.buttonCutStart_Click);
            // 
            // buttonCutEnd
            // 
            this.buttonCutEnd.Location = new System.Drawing.Point(302, 46);
            this.buttonCutEnd.Name = "buttonCutEnd";
            this.buttonCutEnd.Size = new System.Drawing.Size(75, 23);
            this.buttonCutEnd.TabIndex = 6;
            this.buttonCutEnd.Text = "Cut End";
            this.buttonCutEnd.UseVisualStyleBackColor = true;
            this.buttonCutEnd.Click += new System.EventHandler(this.buttonCutEnd_Click);
            // 
            // buttonSplit
            // 
            this.buttonSplit.Location = new System.Drawing.Point(383, 46);
            this.buttonSplit.Name = "buttonSplit";
            this.buttonSplit.Size = new System.Drawing.Size(75, 23);
            this.buttonSplit.TabIndex = 7;
            this.buttonSplit.Text = "Split";
            this.buttonSplit.UseVisualStyleBackColor = true;
            this.buttonSplit.Click += new System.EventHandler(this.buttonSplit_Click);
            // 
            // progressBarCutter
            // 
            this.progressBarCutter.Location = new System.Drawing.Point(464, 46);
            this.progressBarCutter.Name = "progressBarCutter";
            this.progressBarCutter.Size = new System.Drawing.Size(100, 23);
            this.progressBarCutter.TabIndex = 9;
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new System.Drawing.Point(3, 76);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(400, 16);
            this.labelStatus.TabIndex = 10;
            this.labelStatus.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            // 
            // labelStreamInfo
            // 
            this.labelStreamInfo.Location = new System.Drawing.Point(409, 76);
            this.labelStreamInfo.Name = "labelStreamInfo";
            this.labelStreamInfo.Size = new System.Drawing.Size(208, 16);
            this.labelStreamInfo.TabIndex = 11;
            this.labelStreamInfo.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            // 
            // timerPosition
            // 
            this.timerPosition.Interval = 500;
            this.timerPosition.Tick += new System.EventHandler(this.timerPosition_Tick);
            // 
            // panelDevices
            // 
            this.panelDevices.Controls.Add(this.tabControlDevices);
            this.panelDevices.Controls.Add(this.panelDeviceButtons);
            this.panelDevices.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelDevices.Location = new System.Drawing.Point(532, 0);
            this.panelDevices.Name = "panelDevices";
            this.panelDevices.Size = new System.Drawing.Size(248, 465);
            this.panelDevices.TabIndex = 2;
            // 
            // tabControlDevices
            // 
            this.tabControlDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDevices.Location = new System.Drawing.Point(0, 0);
            this.tabControlDevices.Name = "tabControlDevices";
            this.tabControlDevices.SelectedIndex = 0;
            this.tabControlDevices.Size = new System.Drawing.Size(248, 433);
            this.tabControlDevices.TabIndex = 0;
            // 
            // panelDeviceButtons
            // 
            this.panelDeviceButtons.Controls.Add(this.buttonPreview);
            this.panelDeviceButtons.Controls.Add(this.buttonRecord);
            this.panelDeviceButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelDeviceButtons.Location = new System.Drawing.Point(0, 433);
            this.panelDeviceButtons.Name = "panelDeviceButtons";
            this.panelDeviceButtons.Size = new System.Drawing.Size(248, 32);
            this.panelDeviceButtons.TabIndex = 1;
            // 
            // buttonPreview
            // 
            this.buttonPreview.Location = new System.Drawing.Point(3, 4);
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.Size = new System.Drawing.Size(100, 23);
            this.buttonPreview.TabIndex = 0;
            this.buttonPreview.Text = "Preview";
            this.buttonPreview.UseVisualStyleBackColor = true;
            this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
            // 
            // buttonRecord
            // 
            this.buttonRecord.Location = new System.Drawing.Point(109, 4);
            this.buttonRecord.Name = "buttonRecord";
            this.buttonRecord.Size = new System.Drawing.Size(100, 23);
            this.buttonRecord.TabIndex = 1;
            this.buttonRecord.Text = "Record";
            this.buttonRecord.UseVisualStyleBackColor = true;
            this.buttonRecord.Click += new System.EventHandler(this.buttonRecord_Click);
            // 
            // timerDevices
            // 
            this.timerDevices.Interval = 500;
            this.timerDevices.Tick += new System.EventHandler(this.timerDevices_Tick);
            // 
            // TelbeNorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1044, 561);
            this.Controls.Add(this.splitContainer1);
            this.Name = "TelbeNorForm";
            this.Text = "TelbeNor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TelbeNorForm_FormClosing);
            this.Load += new System.EventHandler(this.TelbeNorForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panelControls.ResumeLayout(false);
            this.panelControls.PerformLayout();
            this.panelDevices.ResumeLayout(false);
            this.panelDeviceButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPosition)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private TelbeNor.CustomRecordingList customRecordingList1;
        private TelbeNor.VideoWindow videoWindow;
        private System.Windows.Forms.Panel panelControls;
        private System.Windows.Forms.TrackBar trackBarPosition;
        private System.Windows.Forms.Button buttonPlay;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.CheckBox checkBoxMute;
        private System.Windows.Forms.Button buttonCutStart;
        private System.Windows.Forms.Button buttonCutEnd;
        private System.Windows.Forms.Button buttonSplit;
        private System.Windows.Forms.ProgressBar progressBarCutter;
        private TelbeNor.CustomLabel labelStatus;
        private TelbeNor.CustomLabel labelStreamInfo;
        private System.Windows.Forms.Timer timerPosition;
        private System.Windows.Forms.Panel panelDevices;
        private System.Windows.Forms.TabControl tabControlDevices;
        private System.Windows.Forms.Panel panelDeviceButtons;
        private System.Windows.Forms.Button buttonPreview;
        private System.Windows.Forms.Button buttonRecord;
        private System.Windows.Forms.Timer timerDevices;
    }
}
