using System;
using System.Collections.Generic;

namespace NUtility {
    public interface IChannelScannerSource {
        /// <summary>
        /// scanningParameters use the names from GetChannelScannerParameters; on failure the
        /// scanner is not usable and reason explains why.
        /// </summary>
        IChannelScanner GetChannelScanner(Dictionary<string, object> scanningParameters, out string reason);

        Dictionary<string, string> GetChannelScannerParameters();

        /*
         * This returns the possible values for a given parameter name.
         */
        List<Object> GetChannelScannerParameterOptions(string parameterName);
    }
}
