namespace NLite.Players
{
    /// <summary>
    /// Placeholder for the player of server URLs (video, music, recordings): it does not play yet.
    /// </summary>
    public class PlayerUrl : PlayerBase
    {
        private bool inProgress;

        public PlayerUrl(string url, long duration, bool inProgress, int recordingId)
        {
            this.inProgress = inProgress;
        }

        public override bool Initialize(MainForm form, string server)
        {
            return false;
        }

        public bool IsInProgressRecording()
        {
            return inProgress;
        }

        public void SeekWithRange(string range, int seconds)
        {
            Seek(seconds);
        }
    }
}
