namespace NShared
{
    partial class DigitalRecorderSettingsForm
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
            this.labelCommonInterface = new System.Windows.Forms.Label();
            this.textBoxCommonInterface = new System.Windows.Forms.TextBox();
            this.labelInstances = new System.Windows.Forms.Label();
            this.numericUpDownInstances = new System.Windows.Forms.NumericUpDown();
            this.labelIniFile = new System.Windows.Forms.Label();
            this.textBoxIniFile = new System.Windows.Forms.TextBox();
            this.labelDiSEqC = new System.Windows.Forms.Label();
            this.textBoxDiSEqC = new System.Windows.Forms.TextBox();
            this.labelLNB1 = new System.Windows.Forms.Label();
            this.textBoxLNB1 = new System.Windows.Forms.TextBox();
            this.labelLNB2 = new System.Windows.Forms.Label();
            this.textBoxLNB2 = new System.Windows.Forms.TextBox();
            this.labelLNB3 = new System.Windows.Forms.Label();
            this.textBoxLNB3 = new System.Windows.Forms.TextBox();
            this.labelLNB4 = new System.Windows.Forms.Label();
            this.textBoxLNB4 = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonScan = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownInstances)).BeginInit();
            this.SuspendLayout();
            // 
            // labelCommonInterface
            // 
            this.labelCommonInterface.AutoSize = true;
            this.labelCommonInterface.Location = new System.Drawing.Point(12, 15);
            this.labelCommonInterface.Name = "labelCommonInterface";
            this.labelCommonInterface.Size = new System.Drawing.Size(140, 13);
            this.labelCommonInterface.TabIndex = 0;
            this.labelCommonInterface.Text = "Common Interface:";
            // 
            // textBoxCommonInterface
            // 
            this.textBoxCommonInterface.Location = new System.Drawing.Point(160, 12);
            this.textBoxCommonInterface.Name = "textBoxCommonInterface";
            this.textBoxCommonInterface.Size = new System.Drawing.Size(160, 20);
            this.textBoxCommonInterface.TabIndex = 1;
            // 
            // labelInstances
            // 
            this.labelInstances.AutoSize = true;
            this.labelInstances.Location = new System.Drawing.Point(12, 41);
            this.labelInstances.Name = "labelInstances";
            this.labelInstances.Size = new System.Drawing.Size(140, 13);
            this.labelInstances.TabIndex = 2;
            this.labelInstances.Text = "Common Interface Instances:";
            // 
            // numericUpDownInstances
            // 
            this.numericUpDownInstances.Location = new System.Drawing.Point(160, 38);
            this.numericUpDownInstances.Name = "numericUpDownInstances";
            this.numericUpDownInstances.Size = new System.Drawing.Size(160, 20);
            this.numericUpDownInstances.TabIndex = 3;
            // 
            // labelIniFile
            // 
            this.labelIniFile.AutoSize = true;
            this.labelIniFile.Location = new System.Drawing.Point(12, 67);
            this.labelIniFile.Name = "labelIniFile";
            this.labelIniFile.Size = new System.Drawing.Size(140, 13);
            this.labelIniFile.TabIndex = 4;
            this.labelIniFile.Text = "INI File:";
            // 
            // textBoxIniFile
            // 
            this.textBoxIniFile.Location = new System.Drawing.Point(160, 64);
            this.textBoxIniFile.Name = "textBoxIniFile";
            this.textBoxIniFile.Size = new System.Drawing.Size(160, 20);
            this.textBoxIniFile.TabIndex = 5;
            // 
            // labelDiSEqC
            // 
            this.labelDiSEqC.AutoSize = true;
            this.labelDiSEqC.Location = new System.Drawing.Point(12, 93);
            this.labelDiSEqC.Name = "labelDiSEqC";
            this.labelDiSEqC.Size = new System.Drawing.Size(140, 13);
            this.labelDiSEqC.TabIndex = 6;
            this.labelDiSEqC.Text = "DiSEqC:";
            // 
            // textBoxDiSEqC
            // 
            this.textBoxDiSEqC.Location = new System.Drawing.Point(160, 90);
            this.textBoxDiSEqC.Name = "textBoxDiSEqC";
            this.textBoxDiSEqC.Size = new System.Drawing.Size(160, 20);
            this.textBoxDiSEqC.TabIndex = 7;
            // 
            // labelLNB1
            // 
            this.labelLNB1.AutoSize = true;
            this.labelLNB1.Location = new System.Drawing.Point(12, 119);
            this.labelLNB1.Name = "labelLNB1";
            this.labelLNB1.Size = new System.Drawing.Size(140, 13);
            this.labelLNB1.TabIndex = 8;
            this.labelLNB1.Text = "LNB 1:";
            // 
            // textBoxLNB1
            // 
            this.textBoxLNB1.Location = new System.Drawing.Point(160, 116);
            this.textBoxLNB1.Name = "textBoxLNB1";
            this.textBoxLNB1.Size = new System.Drawing.Size(160, 20);
            this.textBoxLNB1.TabIndex = 9;
            // 
            // labelLNB2
            // 
            this.labelLNB2.AutoSize = true;
            this.labelLNB2.Location = new System.Drawing.Point(12, 145);
            this.labelLNB2.Name = "labelLNB2";
            this.labelLNB2.Size = new System.Drawing.Size(140, 13);
            this.labelLNB2.TabIndex = 10;
            this.labelLNB2.Text = "LNB 2:";
            // 
            // textBoxLNB2
            // 
            this.textBoxLNB2.Location = new System.Drawing.Point(160, 142);
            this.textBoxLNB2.Name = "textBoxLNB2";
            this.textBoxLNB2.Size = new System.Drawing.Size(160, 20);
            this.textBoxLNB2.TabIndex = 11;
            // 
            // labelLNB3
            // 
            this.labelLNB3.AutoSize = true;
            this.labelLNB3.Location = new System.Drawing.Point(12, 171);
            this.labelLNB3.Name = "labelLNB3";
            this.labelLNB3.Size = new System.Drawing.Size(140, 13);
            this.labelLNB3.TabIndex = 12;
            this.labelLNB3.Text = "LNB 3:";
            // 
            // textBoxLNB3
            // 
            this.textBoxLNB3.Location = new System.Drawing.Point(160, 168);
            this.textBoxLNB3.Name = "textBoxLNB3";
            this.textBoxLNB3.Size = new System.Drawing.Size(160, 20);
            this.textBoxLNB3.TabIndex = 13;
            // 
            // labelLNB4
            // 
            this.labelLNB4.AutoSize = true;
            this.labelLNB4.Location = new System.Drawing.Point(12, 197);
            this.labelLNB4.Name = "labelLNB4";
            this.labelLNB4.Size = new System.Drawing.Size(140, 13);
            this.labelLNB4.TabIndex = 14;
            this.labelLNB4.Text = "LNB 4:";
            // 
            // textBoxLNB4
            // 
            this.textBoxLNB4.Location = new System.Drawing.Point(160, 194);
            this.textBoxLNB4.Name = "textBoxLNB4";
            this.textBoxLNB4.Size = new System.Drawing.Size(160, 20);
            this.textBoxLNB4.TabIndex = 15;
            // 
            // buttonOK
            // 
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            this.buttonOK.Location = new System.Drawing.Point(164, 228);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 16;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(245, 228);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 17;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonScan
            // 
            this.buttonScan.Location = new System.Drawing.Point(12, 228);
            this.buttonScan.Name = "buttonScan";
            this.buttonScan.Size = new System.Drawing.Size(75, 23);
            this.buttonScan.TabIndex = 18;
            this.buttonScan.Text = "Scan...";
            this.buttonScan.UseVisualStyleBackColor = true;
            this.buttonScan.Click += new System.EventHandler(this.buttonScan_Click);
            // 
            // DigitalRecorderSettingsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(332, 263);
            this.Controls.Add(this.buttonScan);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxLNB4);
            this.Controls.Add(this.labelLNB4);
            this.Controls.Add(this.textBoxLNB3);
            this.Controls.Add(this.labelLNB3);
            this.Controls.Add(this.textBoxLNB2);
            this.Controls.Add(this.labelLNB2);
            this.Controls.Add(this.textBoxLNB1);
            this.Controls.Add(this.labelLNB1);
            this.Controls.Add(this.textBoxDiSEqC);
            this.Controls.Add(this.labelDiSEqC);
            this.Controls.Add(this.textBoxIniFile);
            this.Controls.Add(this.labelIniFile);
            this.Controls.Add(this.numericUpDownInstances);
            this.Controls.Add(this.labelInstances);
            this.Controls.Add(this.textBoxCommonInterface);
            this.Controls.Add(this.labelCommonInterface);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DigitalRecorderSettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownInstances)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelCommonInterface;
        private System.Windows.Forms.TextBox textBoxCommonInterface;
        private System.Windows.Forms.Label labelInstances;
        private System.Windows.Forms.NumericUpDown numericUpDownInstances;
        private System.Windows.Forms.Label labelIniFile;
        private System.Windows.Forms.TextBox textBoxIniFile;
        private System.Windows.Forms.Label labelDiSEqC;
        private System.Windows.Forms.TextBox textBoxDiSEqC;
        private System.Windows.Forms.Label labelLNB1;
        private System.Windows.Forms.TextBox textBoxLNB1;
        private System.Windows.Forms.Label labelLNB2;
        private System.Windows.Forms.TextBox textBoxLNB2;
        private System.Windows.Forms.Label labelLNB3;
        private System.Windows.Forms.TextBox textBoxLNB3;
        private System.Windows.Forms.Label labelLNB4;
        private System.Windows.Forms.TextBox textBoxLNB4;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonScan;
    }
}
