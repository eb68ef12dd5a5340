// Part of the stand-in for NLite's media server (Program.cs): it stands in for the server's host
// of its screens, the IPluginHelper and IPlaybackProxy a screen plugin calls, and turns what the
// plugin asks for into the activity NLite fetches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using NUtility;
using NUtility.Base;

namespace Server
{
    /// <summary>
    /// The host of the screen plugin for the NLite client: it hands keys, clicks and moves to the
    /// screen (or its popup), draws the render list, and turns what the plugin asks for into the
    /// activity XML NLite reads (url, recording_id, channel_id, action, skip_to). While the client
    /// plays a video the screen is an OSD, shown for a few seconds after each input.
    /// </summary>
    public class ClientHost : IPluginHelper, IPlaybackProxy
    {
        private const int RedrawKey = 0x1F;
        private const int PlaybackStoppedKey = 0x20053;
        private static readonly Color Background = Color.FromArgb(0x10, 0x18, 0x20);

        private IScreenPlugin screen;
        private IScreenPlugin popup;
        private string activity;
        private bool changed;
        private bool screenShown = true;
        private DateTime osdUntil = DateTime.MinValue;
        private List<string> served = new List<string>();
        private Dictionary<int, int> resumePositions = new Dictionary<int, int>();

        private ProxyType playing = ProxyType.None;
        private string currentFile;
        private ScheduledRecording currentRecording;
        private long currentDuration;
        private int position;
        private bool paused;
        private bool muted;

        public ClientHost(IScreenPlugin screen)
        {
            PluginHelperFactory.SetPluginHelper(this);
            ActivateScreen(screen);
        }

        #region What the server hands on

        public void Key(int keyCode)
        {
            if (keyCode == PlaybackStoppedKey)
            {
                playing = ProxyType.None;
            }
            else if (keyCode != RedrawKey)
            {
                ShowOsd();
                Target().OnKeyDown(new KeyEventArgs((Keys)keyCode));
            }
        }

        public void Click(PointF location, bool doubleClick)
        {
            ShowOsd();
            if (doubleClick)
            {
                Target().OnDblClick(location);
            }
            else
            {
                Target().OnClick(location);
            }
        }

        public void Move(PointF location)
        {
            ShowOsd();
            Target().OnMouseMove(location);
        }

        /// <summary>The client's playback position in seconds; a recording resumes there next time.</summary>
        public void Media(int seconds)
        {
            position = seconds;
            if (currentRecording != null)
            {
                resumePositions[currentRecording.OID] = seconds;
            }
        }

        /// <summary>A message from the client, e.g. why its player could not start.</summary>
        public void Message(string text)
        {
            playing = ProxyType.None;
            ShowMessage(text);
        }

        /// <summary>Returns the activity XML the plugin asked for since the last call, or null.</summary>
        public string TakeActivity()
        {
            string taken = activity;
            activity = null;
            return taken;
        }

        public bool ScreenChanged()
        {
            bool popupChanged = popup != null && popup.NeedsRendering();
            return changed || activity != null || ScreenVisible() != screenShown || screen.NeedsRendering() || popupChanged;
        }

        /// <summary>
        /// The screen at the given size as PNG (JPEG over the background colour when asked for and
        /// no video plays); empty while the OSD of a playing video is hidden.
        /// </summary>
        public byte[] Render(Size size, bool jpeg, out string contentType)
        {
            SkinHelper.SetScreenSize(size);
            changed = false;
            screenShown = ScreenVisible();
            jpeg = jpeg && !PlayingVideo();
            contentType = jpeg ? "image/jpeg" : "image/png";
            if (!screenShown)
            {
                return new byte[0];
            }
            // Asking first lets the controls finish a pending move (a button lights up on the poll).
            screen.NeedsRendering();
            List<UiElement> elements = screen.GetRenderList();
            if (popup != null)
            {
                popup.NeedsRendering();
                elements.AddRange(popup.GetRenderList());
            }
            using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    if (jpeg)
                    {
                        graphics.Clear(Background);
                    }
                    foreach (UiElement element in elements)
                    {
                        ColorMatrix matrix = new ColorMatrix();
                        matrix.Matrix33 = element.alpha / 255f;
                        ImageAttributes attributes = new ImageAttributes();
                        attributes.SetColorMatrix(matrix);
                        graphics.DrawImage(element.image, SkinHelper.GetDisplayRect(element.relativeRect), 0, 0, element.image.Width, element.image.Height, GraphicsUnit.Pixel, attributes);
                    }
                }
                return Encode(bitmap, jpeg ? ImageFormat.Jpeg : ImageFormat.Png);
            }
        }

        public static byte[] RenderBackground(Size size)
        {
            using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Background);
                }
                return Encode(bitmap, ImageFormat.Png);
            }
        }

        /// <summary>The file behind a /media/N/name URL this host handed out, or null.</summary>
        public string GetServedFile(int index)
        {
            if (index < 0 || index >= served.Count)
            {
                return null;
            }
            return served[index];
        }

        #endregion

        #region IPluginHelper Members

        public void ActivateScreen(IScreenPlugin screenPlugin)
        {
            if (screenPlugin == null)
            {
                // Leaving the only screen ends the client.
                SetActivity("action", "exit");
                return;
            }
            screen = screenPlugin;
            screen.Activate();
            changed = true;
        }

        public void ActivatePopup(IScreenPlugin popupPlugin)
        {
            popup = popupPlugin;
            if (popup != null)
            {
                popup.Activate();
            }
            changed = true;
        }

        public IScreenPlugin GetActivePopup()
        {
            return popup;
        }

        public bool PlayLiveTV()
        {
            List<Channel> channels = Channel.LoadAll();
            return channels.Count > 0 && PlayLiveTV(channels[0]);
        }

        public bool PlayLiveTV(Channel channel)
        {
            StartPlaying(ProxyType.TV, null, null, 0);
            SetActivity("channel_id", channel.OID.ToString());
            return true;
        }

        public bool PlayLiveTVPIP(Channel channel) { return false; }

        public bool PlayVideoFile(string filename)
        {
            return PlayVideoFile(filename, null);
        }

        /// <summary>
        /// A file TelbeNor recorded goes out by its recording id, with its duration, its state
        /// and where it was left; any other file by its URL.
        /// </summary>
        public bool PlayVideoFile(string filename, Hashtable metadata)
        {
            ScheduledRecording recording = ScheduledRecording.LoadFromFileName(filename);
            if (recording == null)
            {
                StartPlaying(ProxyType.Video, filename, null, 0);
                SetActivity("url", Serve(filename));
                return true;
            }
            bool inProgress = recording.Status == RecordingStatus.STATUS_IN_PROGRESS;
            DateTime end = inProgress ? DateTime.UtcNow : recording.EndTime;
            StartPlaying(ProxyType.Video, filename, recording, (long)(end - recording.StartTime).TotalSeconds);
            List<string> fields = new List<string>();
            // NLite reads the file element's ".ts</file>" and adds type=.ts to the URL, so the graph
            // takes the recording as a transport stream.
            fields.AddRange(new string[] { "url", "/live?recording_id=" + recording.OID, "file", Path.GetFileName(filename), "recording_id", recording.OID.ToString(), "recording_duration", currentDuration.ToString() });
            if (inProgress)
            {
                fields.AddRange(new string[] { "recording_status", "recording" });
            }
            int resume;
            if (resumePositions.TryGetValue(recording.OID, out resume) && resume < currentDuration - 5)
            {
                fields.AddRange(new string[] { "recording_resume", resume.ToString() });
            }
            SetActivity(fields.ToArray());
            return true;
        }

        public bool PlayVideoFiles(List<string> files) { return false; }
        public bool PlayDVD(string path) { return false; }
        public bool PlayDVD() { return false; }

        public bool PlayMusicFile(string file)
        {
            List<string> files = new List<string>();
            files.Add(file);
            return PlayMusicFiles(files);
        }

        /// <summary>A playlist goes out as one URL per line.</summary>
        public bool PlayMusicFiles(List<string> files)
        {
            List<string> urls = new List<string>();
            foreach (string file in files)
            {
                urls.Add(Serve(file));
            }
            SetActivity("url", string.Join("\n", urls.ToArray()));
            return true;
        }

        public bool PlayChannelAudio(Channel channel) { return false; }
        public bool PlayNetRadioStream(string url) { return false; }
        public void SetAudioDescription(string description) { }
        public void SetPlayerMetaData(Hashtable metadata) { }
        public void QueueMusicFile(string file) { }

        public string[] GetPlayListFiles(out int currentIndex)
        {
            currentIndex = -1;
            return new string[0];
        }

        public void SetPlayListIndex(int index) { }
        public void RemovePlayListIndex(int index) { }

        public void ForceRender()
        {
            changed = true;
        }

        public void StopMusic() { }
        public void SetInsetRect(RectangleF relativeRect) { }
        public void HideInset() { }
        public bool IsInsetVisible() { return false; }
        public void SwitchInsetToFullscreen() { }
        public void SwitchFullscreenToInset() { }

        public IPlaybackProxy GetPlaybackProxy()
        {
            return this;
        }

        public string GetClientIdentifier()
        {
            return "NLite";
        }

        public void ShowMessage(string message)
        {
            Hashtable args = new Hashtable();
            args["@title"] = "Message";
            args["@message"] = message;
            ActivatePopup(new SimpleMessageBox(args, "OK", null));
        }

        public void BlockScreenSaver() { }
        public void UnBlockScreenSaver() { }
        public bool ScreenSaverIsActive() { return false; }
        public string[] GetAudioRendererList() { return new string[0]; }

        #endregion

        #region IPlaybackProxy Members

        public ProxyType GetProxyType()
        {
            return playing;
        }

        public void Pause()
        {
            paused = true;
            SetActivity("action", "pause");
        }

        public void Play()
        {
            paused = false;
            SetActivity("action", "play");
        }

        public void Stop()
        {
            playing = ProxyType.None;
            SetActivity("action", "stop");
        }

        public bool IsPaused()
        {
            return paused;
        }

        public double GetDuration()
        {
            return currentDuration;
        }

        public double GetPosition()
        {
            return position;
        }

        public double GetStart()
        {
            return 0;
        }

        /// <summary>
        /// A recording still being written also gets the byte range its share of the duration
        /// points at.
        /// </summary>
        public void SetPosition(double seconds)
        {
            if (currentRecording != null && currentRecording.Status == RecordingStatus.STATUS_IN_PROGRESS && currentDuration > 0)
            {
                long offset = (long)(new FileInfo(currentFile).Length * Math.Min(1.0, seconds / currentDuration));
                SetActivity("skip_to", ((int)seconds).ToString(), "range", offset + "-");
            }
            else
            {
                SetActivity("skip_to", ((int)seconds).ToString());
            }
        }

        public void IncreaseVolume() { }
        public void DecreaseVolume() { }

        public void Mute()
        {
            muted = true;
            SetActivity("action", "mute");
        }

        public void Unmute()
        {
            muted = false;
            SetActivity("action", "unmute");
        }

        public bool IsMuted()
        {
            return muted;
        }

        public double GetVolume() { return muted ? 0 : 100; }
        public void SetVolume(double volume) { }
        public Color GetTransparentColor() { return Color.FromArgb(3, 2, 1); }
        public void SetOSD(List<UiElement> renderer) { }
        public void HideOSD() { }
        public List<string> GetAudioStreamList() { return new List<string>(); }
        public void SetAudioStream(string streamXML) { }

        /// <summary>
        /// The playing video's DVB subtitle stream, as "&lt;stream&gt;&lt;type&gt;dvb&lt;/type&gt;&lt;pid&gt;N&lt;/pid&gt;&lt;/stream&gt;",
        /// then the SRT files beside it whose names start with its name.
        /// </summary>
        public List<string> GetSubtitleStreamList()
        {
            List<string> subtitles = new List<string>();
            if (currentFile != null && File.Exists(currentFile))
            {
                int pid = DvbSubtitlePid(currentFile);
                if (pid >= 0)
                {
                    subtitles.Add("<stream><type>dvb</type><pid>" + pid + "</pid></stream>");
                }
                subtitles.AddRange(Directory.GetFiles(Path.GetDirectoryName(currentFile), Path.GetFileNameWithoutExtension(currentFile) + "*.srt"));
            }
            return subtitles;
        }

        /// <summary>A DVB stream goes out by its PID, an SRT file by its URL.</summary>
        public void SetSubtitleStream(string streamXML)
        {
            if (streamXML.StartsWith("<stream>"))
            {
                XmlDocument stream = new XmlDocument();
                stream.LoadXml(streamXML);
                SetActivity("action", "subtitle", "type", "dvb", "pid", stream.SelectSingleNode("/stream/pid").InnerText);
            }
            else
            {
                SetActivity("action", "subtitle", "type", "srt", "url", Serve(streamXML));
            }
        }

        /// <summary>The PID ffprobe reports for the file's first DVB subtitle stream, or -1.</summary>
        private static int DvbSubtitlePid(string file)
        {
            Process ffprobe = new Process();
            ffprobe.StartInfo.FileName = "ffprobe";
            ffprobe.StartInfo.Arguments = "-v error -select_streams s -show_entries stream=codec_name,id -of csv=p=0 \"" + file + "\"";
            ffprobe.StartInfo.UseShellExecute = false;
            ffprobe.StartInfo.RedirectStandardOutput = true;
            ffprobe.Start();
            string output = ffprobe.StandardOutput.ReadToEnd();
            ffprobe.WaitForExit();
            foreach (string line in output.Split('\n'))
            {
                string[] entry = line.Trim().Split(',');
                if (entry[0] == "dvb_subtitle" && entry.Length > 1 && entry[1].StartsWith("0x"))
                {
                    return Convert.ToInt32(entry[1], 16);
                }
            }
            return -1;
        }

        public List<string> GetAspectRatioModes() { return new List<string>(); }
        public void SetAspectRatioMode(string mode) { }
        public string GetAspectRatioMode() { return ""; }

        #endregion

        private IScreenPlugin Target()
        {
            return popup != null ? popup : screen;
        }

        private bool PlayingVideo()
        {
            return playing == ProxyType.Video || playing == ProxyType.TV;
        }

        private bool ScreenVisible()
        {
            return !PlayingVideo() || DateTime.Now < osdUntil;
        }

        private void ShowOsd()
        {
            osdUntil = DateTime.Now.AddSeconds(5);
        }

        private void StartPlaying(ProxyType type, string file, ScheduledRecording recording, long duration)
        {
            playing = type;
            currentFile = file;
            currentRecording = recording;
            currentDuration = duration;
            position = 0;
            paused = false;
            osdUntil = DateTime.MinValue;
        }

        /// <summary>The URL a file is served under, ending with its name (NLite tells music by it).</summary>
        private string Serve(string file)
        {
            int index = served.IndexOf(file);
            if (index < 0)
            {
                index = served.Count;
                served.Add(file);
            }
            return "/media/" + index + "/" + Uri.EscapeDataString(Path.GetFileName(file));
        }

        /// <summary>Sets the activity to &lt;activity&gt; with the given element names and texts.</summary>
        private void SetActivity(params string[] fields)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("activity");
            document.AppendChild(root);
            for (int i = 0; i < fields.Length; i += 2)
            {
                root.AppendChild(document.CreateElement(fields[i])).InnerText = fields[i + 1];
            }
            activity = document.OuterXml;
            changed = true;
        }

        private static byte[] Encode(Bitmap bitmap, ImageFormat format)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }
    }
}
