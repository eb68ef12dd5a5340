namespace NLite.Players
{
    /// <summary>
    /// Plays a URL of the server: a video, a song or a recording (one still being recorded
    /// included).
    /// </summary>
    public class PlayerUrl : PlayerBase
    {
        private string url;
        private bool inProgress;

        /// <summary>
        /// The duration and recording id the server gives are not needed: the graph reads the
        /// duration from the stream, and the URL already names the recording.
        /// </summary>
        public PlayerUrl(string url, long duration, bool inProgress, int recordingId)
        {
            this.url = url;
            this.inProgress = inProgress;
        }

        public override bool Initialize(MainForm form, string server)
        {
            return Start(form, server, url, false);
        }

        public bool IsInProgressRecording()
        {
            return inProgress;
        }

        /// <summary>
        /// A recording still being written is opened again, so that the graph takes in what was
        /// recorded since it was first opened, then seeks to the time; the range goes unused.
        /// </summary>
        public void SeekWithRange(string range, int seconds)
        {
            if (playbackNative != null)
            {
                playbackNative.Stop();
            }
            if (Start(form, server, url, false))
            {
                Seek(seconds);
            }
        }
    }
}
