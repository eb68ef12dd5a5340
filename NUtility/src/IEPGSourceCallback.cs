/*
 * Single callback that asks its receiver to reload the EPG source's channels.
 */
namespace NUtility {
    public interface IEPGSourceCallback {
        void ReloadEPGSourceChannels();
    }
}
