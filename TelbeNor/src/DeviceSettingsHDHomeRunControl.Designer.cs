namespace TelbeNor
{
  partial class DeviceSettingsHDHomeRunControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.listViewChannels = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.label4 = new System.Windows.Forms.Label();
      this.buttonScan = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // listViewChannels
      // 
      this.listViewChannels.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2} );
      this.listViewChannels.FullRowSelect = true;
      this.listViewChannels.HideSelection = false;
      this.listViewChannels.Location = new System.Drawing.Point( 3, 29 );
      this.listViewChannels.Name = "listViewChannels";
      this.listViewChannels.Size = new System.Drawing.Size( 224, 274 );
      this.listViewChannels.TabIndex = 0;
      this.listViewChannels.UseCompatibleStateImageBehavior = false;
      this.listViewChannels.View = System.Windows.Forms.View.Details;
      this.listViewChannels.SelectedIndexChanged += new System.EventHandler( this.listViewChannels_SelectedIndexChanged );
      this.listViewChannels.DoubleClick += new System.EventHandler( this.OnChannelDoubleClick );
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "#";
      this.columnHeader1.Width = 47;
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "Name";
      this.columnHeader2.Width = 153;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point( 3, 9 );
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size( 54, 13 );
      this.label4.TabIndex = 7;
      this.label4.Text = "Channels:";
      // 
      // buttonScan
      // 
      this.buttonScan.Location = new System.Drawing.Point( 182, 4 );
      this.buttonScan.Name = "buttonScan";
      this.buttonScan.Size = new System.Drawing.Size( 45, 23 );
      this.buttonScan.TabIndex = 8;
      this.buttonScan.Text = "Scan";
      this.buttonScan.UseVisualStyleBackColor = true;
      this.buttonScan.Click += new System.EventHandler( this.buttonScan_Click );
      // 
      // DeviceSettingsDigitalControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add( this.buttonScan );
      this.Controls.Add( this.label4 );
      this.Controls.Add( this.listViewChannels );
      this.Name = "DeviceSettingsDigitalControl";
      this.Load += new System.EventHandler( this.DeviceSettingsHDHomeRunControl_Load );
      this.ResumeLayout( false );
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ListView listViewChannels;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Button buttonScan;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;

  }
}
