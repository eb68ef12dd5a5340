/*
 * Contract for enabling DVB teletext by PID and returning its PES bytes.
 */
namespace NUtility {
    public interface IDVBTeletextData {
        bool EnableDVBTeletext(int pid);

        byte[] GetDVBTeletextPES();
    }
}
