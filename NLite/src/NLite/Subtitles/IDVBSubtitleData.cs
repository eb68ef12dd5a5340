namespace NLite.Subtitles
{
    /// <summary>
    /// DVB subtitle packets for DVBSubtitleRenderer.
    /// </summary>
    public interface IDVBSubtitleData
    {
        /// <summary>
        /// Chooses the PID whose DVB subtitle packets are collected.
        /// </summary>
        bool EnableDVBSubtitles(int pid);

        byte[] GetDVBSubtitlePES();
    }
}
