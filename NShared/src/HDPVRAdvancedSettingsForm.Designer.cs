namespace NShared
{
    partial class HDPVRAdvancedSettingsForm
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
            this.labelMode = new System.Windows.Forms.Label();
            this.labelBitrate = new System.Windows.Forms.Label();
            this.labelPeak = new System.Windows.Forms.Label();
            this.label1080i = new System.Windows.Forms.Label();
            this.comboBoxMode1080i = new System.Windows.Forms.ComboBox();
            this.numericUpDownBitrate1080i = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPeak1080i = new System.Windows.Forms.NumericUpDown();
            this.label720p = new System.Windows.Forms.Label();
            this.comboBoxMode720p = new System.Windows.Forms.ComboBox();
            this.numericUpDownBitrate720p = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPeak720p = new System.Windows.Forms.NumericUpDown();
            this.labelSD = new System.Windows.Forms.Label();
            this.comboBoxModeSD = new System.Windows.Forms.ComboBox();
            this.numericUpDownBitrateSD = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPeakSD = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBitrate1080i)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPeak1080i)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBitrate720p)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPeak720p)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBitrateSD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPeakSD)).BeginInit();
            this.SuspendLayout();
            // 
            // labelMode
            // 
            this.labelMode.AutoSize = true;
            this.labelMode.Location = new System.Drawing.Point(80, 9);
            this.labelMode.Name = "labelMode";
            this.labelMode.Size = new System.Drawing.Size(34, 13);
            this.labelMode.TabIndex = 0;
            this.labelMode.Text = "Mode";
            // 
            // labelBitrate
            // 
            this.labelBitrate.AutoSize = true;
            this.labelBitrate.Location = new System.Drawing.Point(150, 9);
            this.labelBitrate.Name = "labelBitrate";
            this.labelBitrate.Size = new System.Drawing.Size(72, 13);
            this.labelBitrate.TabIndex = 1;
            this.labelBitrate.Text = "Bitrate (kbps)";
            // 
            // labelPeak
            // 
            this.labelPeak.AutoSize = true;
            this.labelPeak.Location = new System.Drawing.Point(240, 9);
            this.labelPeak.Name = "labelPeak";
            this.labelPeak.Size = new System.Drawing.Size(64, 13);
            this.labelPeak.TabIndex = 2;
            this.labelPeak.Text = "Peak (kbps)";
            // 
            // label1080i
            // 
            this.label1080i.AutoSize = true;
            this.label1080i.Location = new System.Drawing.Point(12, 33);
            this.label1080i.Name = "label1080i";
            this.label1080i.Size = new System.Drawing.Size(40, 13);
            this.label1080i.TabIndex = 3;
            this.label1080i.Text = "1080i:";
            // 
            // comboBoxMode1080i
            // 
            this.comboBoxMode1080i.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMode1080i.Items.AddRange(new object[] {
            "VBR",
            "CBR"});
            this.comboBoxMode1080i.Location = new System.Drawing.Point(80, 30);
            this.comboBoxMode1080i.Name = "comboBoxMode1080i";
            this.comboBoxMode1080i.Size = new System.Drawing.Size(60, 21);
            this.comboBoxMode1080i.TabIndex = 4;
            // 
            // numericUpDownBitrate1080i
            // 
            this.numericUpDownBitrate1080i.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownBitrate1080i.Location = new System.Drawing.Point(150, 30);
            this.numericUpDownBitrate1080i.Maximum = new decimal(new int[] {
            60000,
            0,
            0,
            0});
            this.numericUpDownBitrate1080i.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDownBitrate1080i.Name = "numericUpDownBitrate1080i";
            this.numericUpDownBitrate1080i.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownBitrate1080i.TabIndex = 5;
            // 
            // numericUpDownPeak1080i
            // 
            this.numericUpDownPeak1080i.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownPeak1080i.Location = new System.Drawing.Point(240, 30);
            this.numericUpDownPeak1080i.Maximum = new decimal(new int[] {
            60000,
            0,
            0,
            0});
            this.numericUpDownPeak1080i.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDownPeak1080i.Name = "numericUpDownPeak1080i";
            this.numericUpDownPeak1080i.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownPeak1080i.TabIndex = 6;
            // 
            // label720p
            // 
            this.label720p.AutoSize = true;
            this.label720p.Location = new System.Drawing.Point(12, 60);
            this.label720p.Name = "label720p";
            this.label720p.Size = new System.Drawing.Size(40, 13);
            this.label720p.TabIndex = 7;
            this.label720p.Text = "720p:";
            // 
            // comboBoxMode720p
            // 
            this.comboBoxMode720p.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMode720p.Items.AddRange(new object[] {
            "VBR",
            "CBR"});
            this.comboBoxMode720p.Location = new System.Drawing.Point(80, 57);
            this.comboBoxMode720p.Name = "comboBoxMode720p";
            this.comboBoxMode720p.Size = new System.Drawing.Size(60, 21);
            this.comboBoxMode720p.TabIndex = 8;
            // 
            // numericUpDownBitrate720p
            // 
            this.numericUpDownBitrate720p.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownBitrate720p.Location = new System.Drawing.Point(150, 57);
            this.numericUpDownBitrate720p.Maximum = new decimal(new int[] {
            60000,
            0,
            0,
            0});
            this.numericUpDownBitrate720p.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDownBitrate720p.Name = "numericUpDownBitrate720p";
            this.numericUpDownBitrate720p.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownBitrate720p.TabIndex = 9;
            // 
            // numericUpDownPeak720p
            // 
            this.numericUpDownPeak720p.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownPeak720p.Location = new System.Drawing.Point(240, 57);
            this.numericUpDownPeak720p.Maximum = new decimal(new int[] {
            60000,
            0,
            0,
            0});
            this.numericUpDownPeak720p.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDownPeak720p.Name = "numericUpDownPeak720p";
            this.numericUpDownPeak720p.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownPeak720p.TabIndex = 10;
            // 
            // labelSD
            // 
            this.labelSD.AutoSize = true;
            this.labelSD.Location = new System.Drawing.Point(12, 87);
            this.labelSD.Name = "labelSD";
            this.labelSD.Size = new System.Drawing.Size(40, 13);
            this.labelSD.TabIndex = 11;
            this.labelSD.Text = "SD:";
            // 
            // comboBoxModeSD
            // 
            this.comboBoxModeSD.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxModeSD.Items.AddRange(new object[] {
            "VBR",
            "CBR"});
            this.comboBoxModeSD.Location = new System.Drawing.Point(80, 84);
            this.comboBoxModeSD.Name = "comboBoxModeSD";
            this.comboBoxModeSD.Size = new System.Drawing.Size(60, 21);
            this.comboBoxModeSD.TabIndex = 12;
            // 
            // numericUpDownBitrateSD
            // 
            this.numericUpDownBitrateSD.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownBitrateSD.Location = new System.Drawing.Point(150, 84);
            this.numericUpDownBitrateSD.Maximum = new decimal(new int[] {
            60000,
            0,
            0,
            0});
            this.numericUpDownBitrateSD.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDownBitrateSD.Name = "numericUpDownBitrateSD";
            this.numericUpDownBitrateSD.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownBitrateSD.TabIndex = 13;
            // 
            // numericUpDownPeakSD
            // 
            this.numericUpDownPeakSD.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownPeakSD.Location = new System.Drawing.Point(240, 84);
            this.numericUpDownPeakSD.Maximum = new decimal(new int[] {
            60000,
            0,
            0,
            0});
            this.numericUpDownPeakSD.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDownPeakSD.Name = "numericUpDownPeakSD";
            this.numericUpDownPeakSD.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownPeakSD.TabIndex = 14;
            // 
            // buttonOK
            // 
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            this.buttonOK.Location = new System.Drawing.Point(164, 119);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 15;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(245, 119);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 16;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // HDPVRAdvancedSettingsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(332, 154);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.numericUpDownPeakSD);
            this.Controls.Add(this.numericUpDownBitrateSD);
            this.Controls.Add(this.comboBoxModeSD);
            this.Controls.Add(this.labelSD);
            this.Controls.Add(this.numericUpDownPeak720p);
            this.Controls.Add(this.numericUpDownBitrate720p);
            this.Controls.Add(this.comboBoxMode720p);
            this.Controls.Add(this.label720p);
            this.Controls.Add(this.numericUpDownPeak1080i);
            this.Controls.Add(this.numericUpDownBitrate1080i);
            this.Controls.Add(this.comboBoxMode1080i);
            this.Controls.Add(this.label1080i);
            this.Controls.Add(this.labelPeak);
            this.Controls.Add(this.labelBitrate);
            this.Controls.Add(this.labelMode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HDPVRAdvancedSettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "HD PVR Advanced Settings";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBitrate1080i)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPeak1080i)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBitrate720p)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPeak720p)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBitrateSD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPeakSD)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelMode;
        private System.Windows.Forms.Label labelBitrate;
        private System.Windows.Forms.Label labelPeak;
        private System.Windows.Forms.Label label1080i;
        private System.Windows.Forms.ComboBox comboBoxMode1080i;
        private System.Windows.Forms.NumericUpDown numericUpDownBitrate1080i;
        private System.Windows.Forms.NumericUpDown numericUpDownPeak1080i;
        private System.Windows.Forms.Label label720p;
        private System.Windows.Forms.ComboBox comboBoxMode720p;
        private System.Windows.Forms.NumericUpDown numericUpDownBitrate720p;
        private System.Windows.Forms.NumericUpDown numericUpDownPeak720p;
        private System.Windows.Forms.Label labelSD;
        private System.Windows.Forms.ComboBox comboBoxModeSD;
        private System.Windows.Forms.NumericUpDown numericUpDownBitrateSD;
        private System.Windows.Forms.NumericUpDown numericUpDownPeakSD;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
