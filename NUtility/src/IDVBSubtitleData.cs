/*
 * Contract for enabling DVB subtitles by PID and returning their PES bytes.
 */
namespace NUtility {
    public interface IDVBSubtitleData {
        bool EnableDVBSubtitles(int pid);

        byte[] GetDVBSubtitlePES();
    }
}
