using System.Collections.Generic;

namespace NUtility {
    /*
     * This interface is used to allow a DVBCard to scan for channels.
     */
    public interface IChannelScanner {
        /// <summary>
        /// On false, reason tells why the scan could not start.
        /// </summary>
        bool StartScan(out string reason);

        void StopScan();

        bool IsScanComplete();

        /// <summary>
        /// Returns channels found by the scan in progress.
        /// </summary>
        List<Channel> CheckForChannels();

        string GetStatusDescription();
    }
}
