using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Xml;
using LandaRia.Subtitles;
using Native;
using NLite.Utility;
using NUtility;
using SkiaSharp;

namespace NLite.Players
{
    /// <summary>
    /// Plays what the server points at through the DirectShow playback wrapper, in the main
    /// window, with the OSD and the subtitles drawn over the video.
    /// </summary>
    public abstract class PlayerBase : NLite.Subtitles.ICCSubtitleData, NLite.Subtitles.IDVBSubtitleData
    {
        protected MainForm form;
        protected string server;
        protected string message = "";
        protected PlaybackNative playbackNative;
        private SKBitmap osd;
        private SubtitleRenderer subtitleRenderer;

        public abstract bool Initialize(MainForm form, string server);

        public string GetMessage()
        {
            return message;
        }

        /// <summary>
        /// Starts playback in the form's window; false, with the reason in the message, when the
        /// graph cannot play the URL.
        /// </summary>
        protected bool Start(MainForm form, string server, string url, bool live)
        {
            this.form = form;
            this.server = server;
            playbackNative = new PlaybackNative();
            bool started;
            if (live)
            {
                started = playbackNative.PlayLiveStream(form.Handle, url, 0, out message);
            }
            else
            {
                started = playbackNative.PlayVideoFile(form.Handle, url, out message);
            }
            if (!started)
            {
                Logger.Error("Unable to play " + url + ": " + message);
                playbackNative.Stop();
                playbackNative = null;
            }
            ShowOverlay();
            return started;
        }

        public int Position
        {
            get
            {
                if (playbackNative == null)
                {
                    return 0;
                }
                return (int)playbackNative.GetPosition();
            }
        }

        public void Stop()
        {
            if (playbackNative != null)
            {
                playbackNative.Stop();
                playbackNative = null;
            }
            if (subtitleRenderer != null)
            {
                subtitleRenderer.Dispose();
                subtitleRenderer = null;
            }
            if (osd != null)
            {
                osd.Dispose();
                osd = null;
            }
        }

        public void Pause()
        {
            if (playbackNative != null)
            {
                playbackNative.Pause();
            }
        }

        public void Play()
        {
            if (playbackNative != null)
            {
                playbackNative.Play();
            }
        }

        public void Seek(int seconds)
        {
            if (playbackNative != null)
            {
                playbackNative.SetPosition(seconds);
            }
        }

        public void Mute()
        {
            if (playbackNative != null)
            {
                playbackNative.SetMute(true);
            }
        }

        public void UnMute()
        {
            if (playbackNative != null)
            {
                playbackNative.SetMute(false);
            }
        }

        public void ToggleAspectRatio()
        {
            if (playbackNative != null)
            {
                playbackNative.SetAspectRatioMode(playbackNative.GetAspectRatioMode() == "Auto" ? "Fill" : "Auto");
            }
        }

        /// <summary>
        /// The window has a new size: the video is fitted to it again.
        /// </summary>
        public void Resize()
        {
            if (playbackNative != null)
            {
                playbackNative.Notify("VIDEO_WINDOW_RESIZED", null);
            }
        }

        public int GetEventCode(out uint p1, out uint p2)
        {
            p1 = 0;
            p2 = 0;
            if (playbackNative == null)
            {
                return 0;
            }
            return playbackNative.GetEventCode(out p1, out p2);
        }

        /// <summary>
        /// Every 500 ms while a video plays; MainForm itself reports the position, so there is
        /// nothing more to do.
        /// </summary>
        public void Tick()
        {
        }

        /// <summary>
        /// Hands the position to the subtitle renderer and redraws the overlay when its picture
        /// changed.
        /// </summary>
        public void FastTick()
        {
            if (subtitleRenderer == null || playbackNative == null)
            {
                return;
            }
            subtitleRenderer.SetStreamPosition(playbackNative.GetPosition());
            bool changed = false;
            foreach (UiElement element in subtitleRenderer.GetRenderList())
            {
                if (element.forceRefresh)
                {
                    element.forceRefresh = false;
                    changed = true;
                }
            }
            if (changed)
            {
                ShowOverlay();
            }
        }

        /// <summary>
        /// The server's screen over the video (a copy is kept); null takes it away.
        /// </summary>
        public void SetOSD(SKBitmap osd)
        {
            if (this.osd != null)
            {
                this.osd.Dispose();
            }
            this.osd = osd == null ? null : osd.Copy();
            ShowOverlay();
        }

        /// <summary>
        /// The server's subtitle activity: type "srt" with the url of the file, "dvb" with the PID
        /// of the stream, "cc" for closed captions; any other type turns subtitles off.
        /// </summary>
        public void SetSubtitleConfig(XmlDocument config)
        {
            if (subtitleRenderer != null)
            {
                subtitleRenderer.Dispose();
                subtitleRenderer = null;
            }
            XmlNode type = config.SelectSingleNode("/activity/type");
            if (type != null && playbackNative != null)
            {
                SKColor transparentColor = new SKColor(playbackNative.GetTransparentColor());
                if (type.InnerText == "srt")
                {
                    // The renderer reads a file: the server's copy is fetched to a temporary one. A
                    // file that cannot be fetched leaves the video without subtitles.
                    string url = server + config.SelectSingleNode("/activity/url").InnerText;
                    string file = Path.GetTempFileName();
                    try
                    {
                        new WebClient().DownloadFile(url + (url.Contains("?") ? "&" : "?") + "sid=" + Session.GetInstance().GetSid(), file);
                        subtitleRenderer = new SRTSubtitleRenderer(file);
                    }
                    catch (WebException ex)
                    {
                        Logger.Error("Unable to fetch the subtitles " + url + ": " + ex.Message);
                    }
                    File.Delete(file);
                }
                else if (type.InnerText == "dvb")
                {
                    subtitleRenderer = new DVBSubtitleRenderer(this, transparentColor, int.Parse(config.SelectSingleNode("/activity/pid").InnerText));
                }
                else if (type.InnerText == "cc")
                {
                    subtitleRenderer = new CCSubtitleRenderer(this, transparentColor);
                }
            }
            ShowOverlay();
        }

        /// <summary>
        /// Draws the OSD and the subtitles at the window's size over the renderer's transparent
        /// colour and hands the picture to the renderer, or hides the overlay when there is neither.
        /// </summary>
        private void ShowOverlay()
        {
            if (playbackNative == null)
            {
                return;
            }
            if (osd == null && subtitleRenderer == null)
            {
                playbackNative.HideOSD();
                return;
            }
            Size size = form.ClientSize;
            using (Bitmap overlay = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb))
            {
                BitmapData data = overlay.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.WriteOnly, overlay.PixelFormat);
                using (SKSurface surface = SKSurface.Create(new SKImageInfo(size.Width, size.Height, SKColorType.Bgra8888, SKAlphaType.Premul), data.Scan0, data.Stride))
                {
                    surface.Canvas.Clear(new SKColor(playbackNative.GetTransparentColor() | 0xFF000000));
                    if (osd != null)
                    {
                        surface.Canvas.DrawBitmap(osd, new SKRect(0, 0, size.Width, size.Height));
                    }
                    if (subtitleRenderer != null)
                    {
                        foreach (UiElement element in subtitleRenderer.GetRenderList())
                        {
                            RectangleF rect = element.relativeRect;
                            surface.Canvas.DrawBitmap(element.image, new SKRect(rect.Left * size.Width / 100, rect.Top * size.Height / 100, rect.Right * size.Width / 100, rect.Bottom * size.Height / 100));
                        }
                    }
                    surface.Canvas.Flush();
                }
                overlay.UnlockBits(data);
                playbackNative.SetOSD(overlay);
            }
        }

        #region Subtitle data from the playback graph

        public bool EnableDVBSubtitles(int pid)
        {
            return playbackNative != null && playbackNative.EnableDVBSubtitles(pid);
        }

        public byte[] GetDVBSubtitlePES()
        {
            if (playbackNative == null)
            {
                return null;
            }
            return playbackNative.GetDVBSubtitlePES();
        }

        /// <summary>
        /// The graph draws its captions into a bitmap of the same size, copied into this one.
        /// </summary>
        public bool UpdateCCBitmap(SKBitmap bitmap)
        {
            if (playbackNative == null)
            {
                return false;
            }
            using (Bitmap captions = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb))
            {
                if (!playbackNative.UpdateCCBitmap(captions))
                {
                    return false;
                }
                BitmapData data = captions.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, captions.PixelFormat);
                using (SKImage image = SKImage.FromPixelCopy(new SKImageInfo(bitmap.Width, bitmap.Height, SKColorType.Bgra8888, SKAlphaType.Unpremul), data.Scan0, data.Stride))
                {
                    using (SKCanvas canvas = new SKCanvas(bitmap))
                    {
                        canvas.Clear(SKColors.Transparent);
                        canvas.DrawImage(image, 0, 0);
                    }
                }
                captions.UnlockBits(data);
                return true;
            }
        }

        #endregion
    }
}
