using System.Xml;
using SkiaSharp;

namespace NLite.Players
{
    /// <summary>
    /// Placeholder until the players are written (they play through Native.PlaybackNative): the
    /// members MainForm calls, none of which plays anything yet.
    /// </summary>
    public abstract class PlayerBase
    {
        protected string message = "playback not available yet";

        public abstract bool Initialize(MainForm form, string server);

        public string GetMessage()
        {
            return message;
        }

        public virtual int Position
        {
            get { return 0; }
        }

        public virtual void Stop() { }
        public virtual void Pause() { }
        public virtual void Play() { }
        public virtual void Seek(int seconds) { }
        public virtual void SetOSD(SKBitmap osd) { }
        public virtual void Tick() { }
        public virtual void FastTick() { }
        public virtual void Resize() { }
        public virtual void ToggleAspectRatio() { }
        public virtual void SetSubtitleConfig(XmlDocument config) { }
        public virtual void Mute() { }
        public virtual void UnMute() { }

        public virtual int GetEventCode(out uint p1, out uint p2)
        {
            p1 = 0;
            p2 = 0;
            return 0;
        }
    }
}
