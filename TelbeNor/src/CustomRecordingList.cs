/*
 * Draws a scrollable list of scheduled recordings by hand, with a list panel and a 15 px scroll
 * strip on its right, and handles the mouse, keyboard and context-menu actions on it.
 * SetRecordingList stores and reverses the list and resets selection and scroll. OnResize lays out
 * both panels and derives the row count and grab height. The two paint handlers read the shared
 * state (top row, selection, grab offset and height). List painting rebuilds the row rectangles
 * that the click handlers hit-test against. Menu actions work on the selected recording, passing
 * it to the app controller, to export or rename dialogs, or to the parent form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NUtility;
using System.Diagnostics;

namespace TelbeNor
{
    public partial class CustomRecordingList : UserControl
    {
        /// <summary>
        /// True from a mouse press inside the grab until mouse up; while set, mouse moves drag the
        /// grab instead of updating the arrow hover flags.
        /// </summary>
        private bool scrollGrabDown;
        /// <summary>
        /// Set while the cursor is within 10 px of the top or bottom of the scroll strip; they pick
        /// the arrow colour and decide whether a press scrolls by one row.
        /// </summary>
        private bool scrollUpHover;
        private bool scrollDownHover;

        /// <summary>
        /// Top of the grab in scroll-panel pixels. It starts at 10, below the up arrow, and
        /// dragging keeps it within 10 px of either end of the strip.
        /// </summary>
        private int grabOffsetY = 10;
        /// <summary>
        /// Distance from the grab's top to the point where it was pressed, so the grab keeps that
        /// point under the cursor while dragging instead of jumping.
        /// </summary>
        private int grabPointOffsetY;
        /// <summary>
        /// Recomputed by OnResize from the strip height and the recording count.
        /// </summary>
        private int grabHeight = 100;

        /// <summary>
        /// Number of whole rows that fit in the list panel; a partly visible last row is not
        /// counted.
        /// </summary>
        private int visibleListItems;
        /// <summary>
        /// Index of the recording shown in the top row; scrolling changes only this value.
        /// </summary>
        private int visibleItemIndex;

        /// <summary>
        /// Index into recordings, or -1 for no selection.
        /// </summary>
        private int selectedItemIndex = -1;
        private int rowHeight = 32;

        /// <summary>
        /// Maps each painted row's rectangle to its recording index. It is rebuilt on every list
        /// paint, so clicks match the rows as last drawn.
        /// </summary>
        private Dictionary<Rectangle, int> itemClickRects = new Dictionary<Rectangle, int>();
        private bool darkMode;

        /// <summary>
        /// Called by double-click and the Play menu item; SetAppController has to run before either
        /// is used.
        /// </summary>
        private IAppControl appControl;

        /// <summary>
        /// Holds the list passed to SetRecordingList by reference, in reversed order.
        /// </summary>
        private List<ScheduledRecording> recordings = new List<ScheduledRecording>();
        /// <summary>
        /// Path found by the last right-click search, or null when none was found; the export
        /// dialogs receive it.
        /// </summary>
        private string ffmpeg = "";

        public CustomRecordingList()
        {
            InitializeComponent();
        }

        public void SetAppController(IAppControl appControl)
        {
            this.appControl = appControl;
        }

        /// <summary>
        /// Returns null when the list is empty or nothing is selected.
        /// </summary>
        public ScheduledRecording Selected
        {
            get
            {
                if (recordings.Count == 0 || selectedItemIndex == -1)
                {
                    return null;
                }
                else
                {
                    return recordings[selectedItemIndex];
                }
            }
        }

        public void SetRecordingList(List<ScheduledRecording> recordings)
        {
            this.recordings = recordings;
            // List.Reverse works in place, so the caller's list is reversed too, and its last
            // element is shown in the top row.
            this.recordings.Reverse();
            // Selection and scroll go back to the top (no selection in an empty list), then
            // OnResize sizes the grab for the new count.
            this.selectedItemIndex = recordings.Count > 0 ? 0 : -1;
            this.visibleItemIndex = 0;
            this.grabOffsetY = 10;
            // OnResize ignores its arguments; it is called here so the grab height matches the new
            // count.
            this.OnResize(null, null);
        }

        public void SetDarkMode(bool darkMode)
        {
            this.darkMode = darkMode;
        }

        private void CustomRecordingList_Load(object sender, EventArgs e)
        {
            // Runs the layout once the control has its loaded size, before any Resize event.
            this.OnResize(null, null);            
        }

        /// <summary>
        /// With Height 180 and rowHeight 32, 5 rows fit. 20 recordings give a grab of 160 / 20 * 5
        /// = 40 px. With 1000 recordings the result would be 0, so it is clamped to 10. With fewer
        /// recordings than rows, the grab fills the whole 160 px track.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            panelScroll.Location = new Point(this.Width - 15, 0);
            panelScroll.Size = new Size(15, this.Height);

            panelList.Location = new Point(0, 0);
            panelList.Size = new Size(this.Width - 15, this.Height);
         
            visibleListItems = panelList.Height / rowHeight;
            if (recordings.Count < visibleListItems)
            {
                grabHeight = panelScroll.Height - 20;
            }
            else
            {
                grabHeight = (int)((double)(panelScroll.Height - 20) / recordings.Count * visibleListItems);
                if (grabHeight < 10)
                {
                    grabHeight = 10;
                }
            }
            // Both panels repaint with the new layout.
            panelList.Invalidate();
            panelScroll.Invalidate();
        }

        /// <summary>
        /// Draws the two arrows, a thin track line and a five-line grab whose outer lines are one
        /// pixel shorter. In light mode it relies on the panel's white BackColor; dark mode clears
        /// the panel to black.
        /// </summary>
        private void OnScrollPaint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            
            Pen penGrab = Pens.Black;
            Brush brushTriangle = Brushes.DarkGray;
            Brush brushTriangleActive = Brushes.Black;

            if (darkMode)
            {
                penGrab = Pens.White;
                brushTriangle = Brushes.DarkGray;
                brushTriangleActive = Brushes.White;

                e.Graphics.Clear(Color.Black);
            }

            // Horizontal centre that the arrows, track and grab are drawn around.
            int midX = panelScroll.Width / 2;
      
            //Top arrow drawing
            Point[] arrowPoints = new Point[]
            {
                new Point(midX - 3, 7),
                new Point(midX + 3, 7),
                new Point(midX, 1)
            };

            // The up arrow lies in y 1 to 7, inside the top 10 px hover zone, and is highlighted
            // while hovered.
            if (scrollUpHover)
            {
                e.Graphics.FillPolygon(brushTriangleActive, arrowPoints);
            }
            else
            {
                e.Graphics.FillPolygon(brushTriangle, arrowPoints);
            }
            //End top arrow drawing

            //Bottom arrow drawing
            int arrowOffsetY = panelScroll.Height - 10;
            // The down arrow lies between 9 and 3 px above the bottom, inside the bottom hover
            // zone.
            Point[] arrowPoints2 = new Point[]
            {
                new Point(midX - 3, arrowOffsetY + 1),
                new Point(midX + 3, arrowOffsetY + 1),
                new Point(midX, arrowOffsetY + 7)
            };

            if (scrollDownHover)
            {
                e.Graphics.FillPolygon(brushTriangleActive, arrowPoints2);
            }
            else
            {
                e.Graphics.FillPolygon(brushTriangle, arrowPoints2);
            }
            //End bottom arrow drawing
            
            //Scroll bar draw
            e.Graphics.DrawLine(Pens.DarkGray, new Point(midX, 10), new Point(midX, arrowOffsetY - 5));

            // The grab is drawn from grabOffsetY to grabOffsetY + grabHeight.
            e.Graphics.DrawLine(penGrab, new Point(midX - 2, grabOffsetY + 1), new Point(midX - 2, grabOffsetY + grabHeight - 1));
            e.Graphics.DrawLine(penGrab, new Point(midX - 1, grabOffsetY), new Point(midX - 1, grabOffsetY + grabHeight));
            e.Graphics.DrawLine(penGrab, new Point(midX, grabOffsetY), new Point(midX, grabOffsetY + grabHeight));
            e.Graphics.DrawLine(penGrab, new Point(midX + 1, grabOffsetY), new Point(midX + 1, grabOffsetY + grabHeight));
            e.Graphics.DrawLine(penGrab, new Point(midX + 2, grabOffsetY + 1), new Point(midX + 2, grabOffsetY + grabHeight - 1));
        }

        /// <summary>
        /// While dragging, a move is applied only when the list overflows, the cursor is inside the
        /// track and the new offset keeps the whole grab inside. Otherwise the grab stays where it
        /// last was. Without a drag, it only updates the arrow hover flags.
        /// </summary>
        private void OnScrollMouseMove(object sender, MouseEventArgs e)
        {
            if (scrollGrabDown)
            {
                int prevGrabOffset = grabOffsetY;
                int prevVisibleItemIndex = visibleItemIndex;

                // Largest possible top-row index; 0 or less means every recording fits and
                // dragging does nothing.
                int maxIndex = recordings.Count - visibleListItems;
                if (maxIndex > 0)
                {
                    if (e.Y > 10 && e.Y < panelScroll.Height - 10)
                    {
                        // Grab top that would keep the grabbed point under the cursor.
                        int nextOffset = e.Y - grabPointOffsetY;
                        if (nextOffset >= 10 && nextOffset + grabHeight <= panelScroll.Height - 10)
                        {
                            // The track runs from y=10 to Height-10, less the grab's own height,
                            // and is shared out over the maxIndex scroll steps. With Height 180, a
                            // 40 px grab and maxIndex 10, each step is (180 - 20 - 40) / 10 = 12 px;
                            // with several hundred recordings a step is less than a pixel.
                            int track = panelScroll.Height - 20 - grabHeight;
                            grabOffsetY = nextOffset;
                            // Makes the offset relative to the start of the track for the step
                            // arithmetic below.
                            grabOffsetY -= 10;
                            // The offset is snapped to a whole step, so the grab only rests where
                            // it lines up with a top row. With 12 px steps, a raw offset of 37
                            // becomes 36, the top row becomes 3, and the grab is drawn at 46.
                            visibleItemIndex = grabOffsetY * maxIndex / track;
                            grabOffsetY = visibleItemIndex * track / maxIndex;

                            // Converts the snapped offset back to panel coordinates.
                            grabOffsetY += 10;
                        }
                    }
                }

                // Each panel is repainted only when its own state changed.
                if (prevGrabOffset != grabOffsetY)
                {
                    panelScroll.Invalidate();
                }

                if (prevVisibleItemIndex != visibleItemIndex)
                {
                    panelList.Invalidate();
                }
            }
            else
            {
                // Each zone change invalidates once, on the transition, not on every move inside
                // the zone.
                if (e.Y < 10)
                {
                    if (!scrollUpHover)
                    {
                        panelScroll.Invalidate();
                        scrollUpHover = true;
                    }
                }
                else if (e.Y > panelScroll.Height - 10)
                {
                    if (!scrollDownHover)
                    {
                        panelScroll.Invalidate();
                        scrollDownHover = true;
                    }
                }
                else
                {
                    if (scrollDownHover || scrollUpHover)
                    {
                        panelScroll.Invalidate();
                        scrollUpHover = false;
                        scrollDownHover = false;
                    }
                }
            }
        }

        /// <summary>
        /// Arrow clicks take priority over the grab. They use the hover flags set by the last mouse
        /// move, not the press position.
        /// </summary>
        private void OnScrollMouseDown(object sender, MouseEventArgs e)
        {
            scrollGrabDown = false;

            int maxIndex = recordings.Count - visibleListItems;
            if (scrollUpHover)
            {
                // Clicking an arrow scrolls the list by one row and puts the grab at that row's
                // step.
                if (visibleItemIndex > 0 && maxIndex > 0)
                {
                    // The maxIndex > 0 check keeps the divisor in the next line from being zero.
                    visibleItemIndex--;
                    // Uses the same step as dragging. With a 180 px strip, a 40 px grab and
                    // maxIndex 10, index 3 gives 3 * 120 / 10 + 10 = 46.
                    grabOffsetY = visibleItemIndex * (panelScroll.Height - 20 - grabHeight) / maxIndex + 10;
                    panelScroll.Invalidate();
                    panelList.Invalidate();
                }
                return;
            }
            if (scrollDownHover)
            {
                // visibleItemIndex is at least 0, so this check also means maxIndex is at least 1
                // before it is used as a divisor.
                if (visibleItemIndex < maxIndex)
                {
                    visibleItemIndex++;
                    grabOffsetY = visibleItemIndex * (panelScroll.Height - 20 - grabHeight) / maxIndex + 10;
                    panelScroll.Invalidate();
                    panelList.Invalidate();
                }
                return;
            }

            // A press on the track outside the grab, or exactly on its edges, does nothing.
            if (e.Y > grabOffsetY && e.Y < grabOffsetY + grabHeight)
            {
                grabPointOffsetY = e.Y - grabOffsetY;
                scrollGrabDown = true;
            }
        }

        private void OnScrollMouseUp(object sender, MouseEventArgs e)
        {
            // Ends any drag; hover flags are left to the next move or leave event.
            scrollGrabDown = false;
        }

        private Image GetChannelIcon(Channel channel)
        {
            return null;
        }

        /// <summary>
        /// Draws visibleListItems rows, starting from visibleItemIndex. Each row has a separator
        /// line, the file name in its top three fifths and the date and times in its bottom two
        /// fifths. With rowHeight 32, that split is 18 px and 12 px.
        /// </summary>
        private void OnListPaint(object sender, PaintEventArgs e)
        {
            // Starting with an empty map drops rectangles for rows that scrolled out of view.
            itemClickRects = new Dictionary<Rectangle, int>();

            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            
            Brush fg = Brushes.Black;
            Pen penBackground = new Pen(Color.FromArgb(44, 44, 44));

            if (darkMode)
            {
                e.Graphics.Clear(Color.Black);
                fg = Brushes.White;
            }

            StringFormat strRightFormat = StringFormat.GenericDefault;
            strRightFormat.Alignment = StringAlignment.Far;
            strRightFormat.LineAlignment = StringAlignment.Center;

            StringFormat strLeftFormat = StringFormat.GenericTypographic;
            strLeftFormat.Alignment = StringAlignment.Near;
            strLeftFormat.LineAlignment = StringAlignment.Center;

            Font fontSmallStd = new Font("Microsoft Sans Serif", 10);
            Font fontTiny = new Font("Microsoft Sans Serif", 7);
            Font fontMediumStd = new Font("Microsoft Sans Serif", 10);

            for (int i = 0; i < visibleListItems; i++)
            {
                // Stripes depend on screen position, not on the recording index, so they stay in
                // place while the content scrolls.
                if (i % 2 == 1)
                {
                    e.Graphics.FillRectangle(Brushes.AliceBlue, new RectangleF(0, rowHeight * i, panelList.Width, rowHeight));
                }

                e.Graphics.DrawLine(Pens.LightGray, new Point(0, rowHeight * i), new Point(panelList.Width, rowHeight * i));

                // Rows past the end of the list get only their background and line and no click
                // rectangle, so clicking them leaves the selection alone.
                if (visibleItemIndex + i < recordings.Count)
                {
                    // The selected row gets a light grey background and a green bar at its left
                    // edge.
                    if (visibleItemIndex + i == selectedItemIndex)
                    {
                        e.Graphics.FillRectangle(Brushes.LightGray, new Rectangle(0, rowHeight * i, panelList.Width, rowHeight));
                        e.Graphics.FillRectangle(Brushes.LightGreen, new Rectangle(2, (rowHeight * i) + 2, 6, rowHeight - 4));                        
                    }

                    string name = System.IO.Path.GetFileName(recordings[visibleItemIndex + i].Filename);
                    // Selected text is black in both modes so it stays readable on the light grey
                    // background.
                    if (visibleItemIndex + i == selectedItemIndex)
                    {
                        e.Graphics.DrawString(name, fontMediumStd, Brushes.Black, new RectangleF(10, rowHeight * i + 1, panelList.Width - 10, (rowHeight / 5) * 3), strLeftFormat);
                    }
                    else
                    {
                        e.Graphics.DrawString(name, fontMediumStd, fg, new RectangleF(10, rowHeight * i + 1, panelList.Width - 10, (rowHeight / 5) * 3), strLeftFormat);
                    }

                    // Times are shown in local time as start date, start time and end time; the
                    // end date is not shown.
                    string details = recordings[visibleItemIndex + i].StartTime.ToLocalTime().ToShortDateString() + " " +
                                     recordings[visibleItemIndex + i].StartTime.ToLocalTime().ToShortTimeString() + " - " +
                                     recordings[visibleItemIndex + i].EndTime.ToLocalTime().ToShortTimeString();

                    e.Graphics.DrawString(details, fontTiny, fg, new RectangleF(10, (rowHeight * i) + ((rowHeight / 5) * 3), panelList.Width - 25, (rowHeight / 5) * 2), strLeftFormat);
                    Rectangle rect = new Rectangle(0, rowHeight * i, panelList.Width, rowHeight);
                    // Each rectangle spans the full row width and points to the recording index,
                    // not the screen row.
                    itemClickRects[rect] = visibleItemIndex + i;
                }
            }
            
            fontMediumStd.Dispose();
            fontSmallStd.Dispose();
            penBackground.Dispose();
        }

        private void OnScrollMouseLeave(object sender, EventArgs e)
        {
            // Clears the hover highlight when the cursor leaves the strip, so no arrow stays lit.
            if (scrollDownHover || scrollUpHover)
            {
                panelScroll.Invalidate();
                scrollUpHover = false;
                scrollDownHover = false;
            }
        }

        /// <summary>
        /// Up and Down keep the selection within 0 to Count - 1, and Down from -1 selects row 0.
        /// The top row does not change, so the selection can move out of view. Both panels repaint
        /// after any key.
        /// </summary>
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    if (selectedItemIndex > 0)
                    {
                        selectedItemIndex--;
                    }
                    break;
                case Keys.Down:
                    if (selectedItemIndex < recordings.Count - 1)
                    {
                        selectedItemIndex++;
                    }
                    break;
            }
            panelScroll.Invalidate();
            panelList.Invalidate();
        }

        /// <summary>
        /// Depth-first search: the directory's own files are checked before its subdirectories, and
        /// the first name ending in "ffmpeg.exe" wins. The match is case-sensitive. Returns null
        /// when nothing matches.
        /// </summary>
        private String FindFFMPEG(String path)
        {
            foreach (String file in System.IO.Directory.GetFiles(path))
            {
                if (file.EndsWith("ffmpeg.exe"))
                {
                    return file;
                }
            }

            foreach (String directory in System.IO.Directory.GetDirectories(path))
            {
                String found = FindFFMPEG(directory);
                if (found != null)
                {
                    return found;
                }
            }
            return null;            
        }

        private void OnListMouseDown(object sender, MouseEventArgs e)
        {
             // The bounds are inclusive, so a y on the border between two rows lies in both
             // rectangles; the first one enumerated wins.
             foreach (Rectangle rect in itemClickRects.Keys)
             {
                if (e.X >= rect.X && e.X <= rect.X + rect.Width && e.Y >= rect.Y && e.Y <= rect.Y + rect.Height)
                {
                    this.selectedItemIndex = this.itemClickRects[rect];
                    this.panelList.Invalidate();
                    break;
                }
             }

             // A right-click first selects the row under the cursor, so the menu acts on that row.
             // It then searches the "3rd Party" data folder again. When ffmpeg is found, the three
             // export items are shown and Advanced Options is hidden, otherwise the reverse.
             if (e.Button == MouseButtons.Right)
             {
                 String thirdParty = System.IO.Path.Combine(SettingsHelper.GetInstance().GetDataDirectory(), "3rd Party");
                 ffmpeg = System.IO.Directory.Exists(thirdParty) ? this.FindFFMPEG(thirdParty) : null;
                 if (ffmpeg != null && System.IO.File.Exists(ffmpeg))
                 {
                     this.remuxTomp4ToolStripMenuItem.Visible = true;
                     this.remuxTomkvToolStripMenuItem.Visible = true;
                     this.exportm2tsFileToolStripMenuItem.Visible = true;
                     this.advancedOptionsToolStripMenuItem.Visible = false;
                 }
                 else
                 {
                     this.remuxTomp4ToolStripMenuItem.Visible = false;
                     this.remuxTomkvToolStripMenuItem.Visible = false;
                     this.exportm2tsFileToolStripMenuItem.Visible = false;
                     this.advancedOptionsToolStripMenuItem.Visible = true;
                 }

                 // The cursor's screen position is converted to this control's coordinates, which
                 // Show expects.
                 this.contextMenuStrip1.Show(this, this.PointToClient(Cursor.Position));
             }
        }

        /// <summary>
        /// Selects the row under the cursor and plays it, showing a wait cursor until
        /// PlayScheduledRecording returns.
        /// </summary>
        private void OnListDoubleClick(object sender, MouseEventArgs e)
        {
            foreach (Rectangle rect in itemClickRects.Keys)
            {
                if (e.X >= rect.X && e.X <= rect.X + rect.Width && e.Y >= rect.Y && e.Y <= rect.Y + rect.Height)
                {
                    this.selectedItemIndex = this.itemClickRects[rect];
                    ScheduledRecording selectedRecording = this.recordings[selectedItemIndex];

                    this.Cursor = Cursors.WaitCursor;
                    appControl.PlayScheduledRecording(selectedRecording);                    
                    this.Cursor = Cursors.Default;
                    break;
                }
            }
        }

        /// <summary>
        /// Reaches the form by walking three parents up, so this control has to stay nested at that
        /// depth inside a TelbeNorForm.
        /// </summary>
        private void deleteRecordingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            (this.Parent.Parent.Parent as TelbeNorForm).DeleteRecording();            
        }

        private void playToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing happens when no row is selected.
            if (this.selectedItemIndex != -1)
            {
                ScheduledRecording selectedRecording = this.recordings[selectedItemIndex];
                appControl.PlayScheduledRecording(selectedRecording);
            }
        }

        private void uploadToYouTubeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            (this.Parent.Parent.Parent as TelbeNorForm).UploadToYoutube();
        }

        private void advancedOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opened modally; the menu shows it only when no ffmpeg was found.
            AdvancedOptionsForm form = new AdvancedOptionsForm();
            form.ShowDialog();
        }

        private void remuxtsToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void exportMP4ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The export items are visible only when the last right-click found ffmpeg, so
            // this.ffmpeg holds that path here.
            if (this.selectedItemIndex != -1)
            {
                ScheduledRecording selectedRecording = this.recordings[selectedItemIndex];
                ExportForm form = new ExportForm(selectedRecording, ExportType.EXPORT_MP4, this.ffmpeg);
                form.ShowDialog();
            }
        }

        private void exportMKVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.selectedItemIndex != -1)
            {
                ScheduledRecording selectedRecording = this.recordings[selectedItemIndex];
                ExportForm form = new ExportForm(selectedRecording, ExportType.EXPORT_MKV, this.ffmpeg);
                form.ShowDialog();
            }
        }

        private void exportM2TSFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.selectedItemIndex != -1)
            {
                ScheduledRecording selectedRecording = this.recordings[selectedItemIndex];
                ExportForm form = new ExportForm(selectedRecording, ExportType.EXPORT_M2TS, this.ffmpeg);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// The new name keeps the old directory but always gets a .ts extension. If the target file
        /// already exists, nothing is moved, but the list is still reloaded. Any exception is
        /// logged, and the list is not reloaded.
        /// </summary>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.selectedItemIndex != -1)
            {
                ScheduledRecording selectedRecording = this.recordings[selectedItemIndex];

                RenameForm form = new RenameForm(System.IO.Path.GetFileNameWithoutExtension(selectedRecording.Filename));
                if (form.ShowDialog() == DialogResult.OK)
                {
                    String directory = System.IO.Path.GetDirectoryName(selectedRecording.Filename);
                    // GetDirectoryName keeps the trailing separator for a root folder, so one is
                    // added only when missing to avoid doubling it.
                    if (!directory.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    {
                        directory = directory + System.IO.Path.DirectorySeparatorChar;
                    }

                    String newFilename = directory + form.targetName + ".ts";
                    try
                    {

                        if (!System.IO.File.Exists(newFilename))
                        {
                            System.IO.File.Move(selectedRecording.Filename, newFilename);
                            // Off Windows the timing.info stream is a file of its own.
                            if (!RuntimePlatform.IsWindows() && System.IO.File.Exists(selectedRecording.Filename + ":timing.info"))
                            {
                                System.IO.File.Move(selectedRecording.Filename + ":timing.info", newFilename + ":timing.info");
                            }
                            // The stored filename changes only after the move has succeeded.
                            selectedRecording.Filename = newFilename;
                            selectedRecording.Save();
                        }

                        // Reloading through SetRecordingList reverses the fresh list and moves the
                        // selection back to the top row.
                        this.SetRecordingList(ScheduledRecording.LoadAll());
                    }
                    catch (Exception ex)
                    {
                        Logger.Debug("Unexpected error renaming recording: " + ex.ToString());
                    }
                }
            }
        }
    }
}
