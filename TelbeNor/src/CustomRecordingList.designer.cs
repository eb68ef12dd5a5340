using TelbeNor;
namespace TelbeNor
{
    partial class CustomRecordingList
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.playToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadToYouTubeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteRecordingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.advancedOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.remuxTomp4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.remuxTomkvToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportm2tsFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelScroll = new TelbeNor.DoubleBufferPanel();
            this.panelList = new TelbeNor.DoubleBufferPanel();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playToolStripMenuItem,
            this.uploadToYouTubeToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.deleteRecordingToolStripMenuItem,
            this.toolStripSeparator1,
            this.advancedOptionsToolStripMenuItem,
            this.remuxTomp4ToolStripMenuItem,
            this.remuxTomkvToolStripMenuItem,
            this.exportm2tsFileToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(181, 208);
            // 
            // playToolStripMenuItem
            // 
            this.playToolStripMenuItem.Name = "playToolStripMenuItem";
            this.playToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.playToolStripMenuItem.Text = "Play";
            this.playToolStripMenuItem.Click += new System.EventHandler(this.playToolStripMenuItem_Click);
            // 
            // uploadToYouTubeToolStripMenuItem
            // 
            this.uploadToYouTubeToolStripMenuItem.Name = "uploadToYouTubeToolStripMenuItem";
            this.uploadToYouTubeToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.uploadToYouTubeToolStripMenuItem.Text = "Upload To YouTube";
            this.uploadToYouTubeToolStripMenuItem.Click += new System.EventHandler(this.uploadToYouTubeToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.renameToolStripMenuItem.Text = "Rename";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // deleteRecordingToolStripMenuItem
            // 
            this.deleteRecordingToolStripMenuItem.Name = "deleteRecordingToolStripMenuItem";
            this.deleteRecordingToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.deleteRecordingToolStripMenuItem.Text = "Delete";
            this.deleteRecordingToolStripMenuItem.Click += new System.EventHandler(this.deleteRecordingToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            // 
            // advancedOptionsToolStripMenuItem
            // 
            this.advancedOptionsToolStripMenuItem.Name = "advancedOptionsToolStripMenuItem";
            this.advancedOptionsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.advancedOptionsToolStripMenuItem.Text = "Advanced Options";
            this.advancedOptionsToolStripMenuItem.Click += new System.EventHandler(this.advancedOptionsToolStripMenuItem_Click);
            // 
            // remuxTomp4ToolStripMenuItem
            // 
            this.remuxTomp4ToolStripMenuItem.Name = "remuxTomp4ToolStripMenuItem";
            this.remuxTomp4ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.remuxTomp4ToolStripMenuItem.Text = "Export .mp4 file";
            this.remuxTomp4ToolStripMenuItem.Click += new System.EventHandler(this.exportMP4ToolStripMenuItem_Click);
            // 
            // remuxTomkvToolStripMenuItem
            // 
            this.remuxTomkvToolStripMenuItem.Name = "remuxTomkvToolStripMenuItem";
            this.remuxTomkvToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.remuxTomkvToolStripMenuItem.Text = "Export .mkv file";
            this.remuxTomkvToolStripMenuItem.Click += new System.EventHandler(this.exportMKVToolStripMenuItem_Click);
            // 
            // exportm2tsFileToolStripMenuItem
            // 
            this.exportm2tsFileToolStripMenuItem.Name = "exportm2tsFileToolStripMenuItem";
            this.exportm2tsFileToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.exportm2tsFileToolStripMenuItem.Text = "Export .m2ts file";
            this.exportm2tsFileToolStripMenuItem.Click += new System.EventHandler(this.exportM2TSFileToolStripMenuItem_Click);
            // 
            // panelScroll
            // 
            this.panelScroll.BackColor = System.Drawing.Color.White;
            this.panelScroll.Location = new System.Drawing.Point(209, 15);
            this.panelScroll.Name = "panelScroll";
            this.panelScroll.Size = new System.Drawing.Size(33, 180);
            this.panelScroll.TabIndex = 1;
            this.panelScroll.Paint += new System.Windows.Forms.PaintEventHandler(this.OnScrollPaint);
            this.panelScroll.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnScrollMouseDown);
            this.panelScroll.MouseLeave += new System.EventHandler(this.OnScrollMouseLeave);
            this.panelScroll.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnScrollMouseMove);
            this.panelScroll.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnScrollMouseUp);
            // 
            // panelList
            // 
            this.panelList.BackColor = System.Drawing.Color.White;
            this.panelList.Location = new System.Drawing.Point(3, 15);
            this.panelList.Name = "panelList";
            this.panelList.Size = new System.Drawing.Size(200, 180);
            this.panelList.TabIndex = 0;
            this.panelList.Paint += new System.Windows.Forms.PaintEventHandler(this.OnListPaint);
            this.panelList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnListDoubleClick);
            this.panelList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnListMouseDown);
            // 
            // CustomRecordingList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelScroll);
            this.Controls.Add(this.panelList);
            this.Name = "CustomRecordingList";
            this.Size = new System.Drawing.Size(258, 207);
            this.Load += new System.EventHandler(this.CustomRecordingList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Resize += new System.EventHandler(this.OnResize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DoubleBufferPanel panelList;
        private DoubleBufferPanel panelScroll;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem deleteRecordingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uploadToYouTubeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem advancedOptionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem remuxTomp4ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem remuxTomkvToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportm2tsFileToolStripMenuItem;

    }
}
