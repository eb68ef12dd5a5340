namespace TelbeNor
{
	partial class DeviceSettingsHDPVRControl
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
			this.comboBoxAudioInput = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.comboBoxVideoInput = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.labelPreviewRestartRequired = new System.Windows.Forms.Label();
			this.labelPeakBitrate = new System.Windows.Forms.Label();
			this.labelPeakBitrateValue = new System.Windows.Forms.Label();
			this.radioButtonVariable = new System.Windows.Forms.RadioButton();
			this.radioButtonConstant = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.colorSliderBitrate = new ColorSlider();
			this.colorSliderPeakBitrate = new ColorSlider();
			this.labelBitrateValue = new System.Windows.Forms.Label();
			this.buttonAdvancedSettings = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// comboBoxAudioInput
			// 
			this.comboBoxAudioInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAudioInput.FormattingEnabled = true;
			this.comboBoxAudioInput.Location = new System.Drawing.Point(6, 67);
			this.comboBoxAudioInput.Name = "comboBoxAudioInput";
			this.comboBoxAudioInput.Size = new System.Drawing.Size(219, 21);
			this.comboBoxAudioInput.TabIndex = 9;
			this.comboBoxAudioInput.SelectedIndexChanged += new System.EventHandler(this.comboBoxAudioInput_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(3, 51);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 13);
			this.label5.TabIndex = 8;
			this.label5.Text = "Audio Input:";
			// 
			// comboBoxVideoInput
			// 
			this.comboBoxVideoInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxVideoInput.FormattingEnabled = true;
			this.comboBoxVideoInput.Location = new System.Drawing.Point(6, 22);
			this.comboBoxVideoInput.Name = "comboBoxVideoInput";
			this.comboBoxVideoInput.Size = new System.Drawing.Size(219, 21);
			this.comboBoxVideoInput.TabIndex = 7;
			this.comboBoxVideoInput.SelectedIndexChanged += new System.EventHandler(this.comboBoxVideoInput_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(3, 6);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 13);
			this.label4.TabIndex = 6;
			this.label4.Text = "Video Input:";
			// 
			// labelPreviewRestartRequired
			// 
			this.labelPreviewRestartRequired.ForeColor = System.Drawing.Color.Red;
			this.labelPreviewRestartRequired.Location = new System.Drawing.Point(6, 306);
			this.labelPreviewRestartRequired.Name = "labelPreviewRestartRequired";
			this.labelPreviewRestartRequired.Size = new System.Drawing.Size(219, 19);
			this.labelPreviewRestartRequired.TabIndex = 21;
			this.labelPreviewRestartRequired.Text = "Preview Needs Restarting To Take Effect";
			this.labelPreviewRestartRequired.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelPeakBitrate
			// 
			this.labelPeakBitrate.AutoSize = true;
			this.labelPeakBitrate.Location = new System.Drawing.Point(3, 203);
			this.labelPeakBitrate.Name = "labelPeakBitrate";
			this.labelPeakBitrate.Size = new System.Drawing.Size(68, 13);
			this.labelPeakBitrate.TabIndex = 14;
			this.labelPeakBitrate.Text = "Peak Bitrate:";
			// 
			// labelPeakBitrateValue
			// 
			this.labelPeakBitrateValue.Location = new System.Drawing.Point(166, 203);
			this.labelPeakBitrateValue.Name = "labelPeakBitrateValue";
			this.labelPeakBitrateValue.Size = new System.Drawing.Size(63, 13);
			this.labelPeakBitrateValue.TabIndex = 20;
			this.labelPeakBitrateValue.Text = "12345";
			this.labelPeakBitrateValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// radioButtonVariable
			// 
			this.radioButtonVariable.AutoSize = true;
			this.radioButtonVariable.Location = new System.Drawing.Point(6, 121);
			this.radioButtonVariable.Name = "radioButtonVariable";
			this.radioButtonVariable.Size = new System.Drawing.Size(96, 17);
			this.radioButtonVariable.TabIndex = 10;
			this.radioButtonVariable.TabStop = true;
			this.radioButtonVariable.Text = "Variable Bitrate";
			this.radioButtonVariable.UseVisualStyleBackColor = true;
			this.radioButtonVariable.CheckedChanged += new System.EventHandler(this.radioButtonVariable_CheckedChanged);
			// 
			// radioButtonConstant
			// 
			this.radioButtonConstant.AutoSize = true;
			this.radioButtonConstant.Location = new System.Drawing.Point(125, 121);
			this.radioButtonConstant.Name = "radioButtonConstant";
			this.radioButtonConstant.Size = new System.Drawing.Size(100, 17);
			this.radioButtonConstant.TabIndex = 11;
			this.radioButtonConstant.TabStop = true;
			this.radioButtonConstant.Text = "Constant Bitrate";
			this.radioButtonConstant.UseVisualStyleBackColor = true;
			this.radioButtonConstant.CheckedChanged += new System.EventHandler(this.radioButtonConstant_CheckedChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 150);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 13);
			this.label1.TabIndex = 13;
			this.label1.Text = "Bitrate:";
			// 
			// colorSliderBitrate
			// 
			this.colorSliderBitrate.BackColor = System.Drawing.Color.Transparent;
			this.colorSliderBitrate.BarInnerColor = System.Drawing.Color.DarkGray;
			this.colorSliderBitrate.BarOuterColor = System.Drawing.Color.DarkGray;
			this.colorSliderBitrate.BarPenColor = System.Drawing.Color.Black;
			this.colorSliderBitrate.BorderRoundRectSize = new System.Drawing.Size(2, 2);
			this.colorSliderBitrate.ElapsedInnerColor = System.Drawing.Color.LightGray;
			this.colorSliderBitrate.ElapsedOuterColor = System.Drawing.Color.LightGray;
			this.colorSliderBitrate.LargeChange = 5;
			this.colorSliderBitrate.Location = new System.Drawing.Point(6, 163);
			this.colorSliderBitrate.Maximum = 22000;
			this.colorSliderBitrate.Minimum = 1500;
			this.colorSliderBitrate.Name = "colorSliderBitrate";
			this.colorSliderBitrate.Size = new System.Drawing.Size(219, 20);
			this.colorSliderBitrate.SmallChange = 1;
			this.colorSliderBitrate.TabIndex = 17;
			this.colorSliderBitrate.Text = "colorSlider2";
			this.colorSliderBitrate.ThumbPenColor = System.Drawing.Color.Gray;
			this.colorSliderBitrate.ThumbRoundRectSize = new System.Drawing.Size(4, 4);
			this.colorSliderBitrate.Value = 6500;
			this.colorSliderBitrate.Scroll += new System.Windows.Forms.ScrollEventHandler(this.colorSliderBitrate_Scroll);
			// 
			// colorSliderPeakBitrate
			// 
			this.colorSliderPeakBitrate.BackColor = System.Drawing.Color.Transparent;
			this.colorSliderPeakBitrate.BarInnerColor = System.Drawing.Color.DarkGray;
			this.colorSliderPeakBitrate.BarOuterColor = System.Drawing.Color.DarkGray;
			this.colorSliderPeakBitrate.BarPenColor = System.Drawing.Color.Black;
			this.colorSliderPeakBitrate.BorderRoundRectSize = new System.Drawing.Size(2, 2);
			this.colorSliderPeakBitrate.ElapsedInnerColor = System.Drawing.Color.LightGray;
			this.colorSliderPeakBitrate.ElapsedOuterColor = System.Drawing.Color.LightGray;
			this.colorSliderPeakBitrate.LargeChange = 5;
			this.colorSliderPeakBitrate.Location = new System.Drawing.Point(6, 215);
			this.colorSliderPeakBitrate.Maximum = 22000;
			this.colorSliderPeakBitrate.Minimum = 1500;
			this.colorSliderPeakBitrate.Name = "colorSliderPeakBitrate";
			this.colorSliderPeakBitrate.Size = new System.Drawing.Size(219, 20);
			this.colorSliderPeakBitrate.SmallChange = 1;
			this.colorSliderPeakBitrate.TabIndex = 18;
			this.colorSliderPeakBitrate.Text = "colorSlider1";
			this.colorSliderPeakBitrate.ThumbPenColor = System.Drawing.Color.Gray;
			this.colorSliderPeakBitrate.ThumbRoundRectSize = new System.Drawing.Size(4, 4);
			this.colorSliderPeakBitrate.Value = 8000;
			this.colorSliderPeakBitrate.Scroll += new System.Windows.Forms.ScrollEventHandler(this.colorSliderPeakBitrate_Scroll);
			// 
			// labelBitrateValue
			// 
			this.labelBitrateValue.Location = new System.Drawing.Point(165, 150);
			this.labelBitrateValue.Name = "labelBitrateValue";
			this.labelBitrateValue.Size = new System.Drawing.Size(63, 13);
			this.labelBitrateValue.TabIndex = 19;
			this.labelBitrateValue.Text = "12345";
			this.labelBitrateValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// buttonAdvancedSettings
			// 
			this.buttonAdvancedSettings.Location = new System.Drawing.Point(6, 260);
			this.buttonAdvancedSettings.Name = "buttonAdvancedSettings";
			this.buttonAdvancedSettings.Size = new System.Drawing.Size(219, 23);
			this.buttonAdvancedSettings.TabIndex = 22;
			this.buttonAdvancedSettings.Text = "Advanced Settings";
			this.buttonAdvancedSettings.UseVisualStyleBackColor = true;
			this.buttonAdvancedSettings.Click += new System.EventHandler(this.buttonAdvancedSettings_Click);
			// 
			// DeviceSettingsHDPVRControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonAdvancedSettings);
			this.Controls.Add(this.labelPreviewRestartRequired);
			this.Controls.Add(this.labelBitrateValue);
			this.Controls.Add(this.colorSliderPeakBitrate);
			this.Controls.Add(this.colorSliderBitrate);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.radioButtonConstant);
			this.Controls.Add(this.radioButtonVariable);
			this.Controls.Add(this.comboBoxAudioInput);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.comboBoxVideoInput);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.labelPeakBitrateValue);
			this.Controls.Add(this.labelPeakBitrate);
			this.Name = "DeviceSettingsHDPVRControl";
			this.Load += new System.EventHandler(this.DeviceSettingsHDPVRControl_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ComboBox comboBoxAudioInput;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox comboBoxVideoInput;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label labelPreviewRestartRequired;
		private System.Windows.Forms.Label labelPeakBitrate;
		private System.Windows.Forms.Label labelPeakBitrateValue;
		private System.Windows.Forms.RadioButton radioButtonVariable;
		private System.Windows.Forms.RadioButton radioButtonConstant;
		private System.Windows.Forms.Label label1;
		private ColorSlider colorSliderBitrate;
		private ColorSlider colorSliderPeakBitrate;
		private System.Windows.Forms.Label labelBitrateValue;
		private System.Windows.Forms.Button buttonAdvancedSettings;
	}
}
