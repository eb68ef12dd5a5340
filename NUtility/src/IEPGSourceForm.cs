/*
 * Contract that lists EPG source options and accepts the callback used for channel reloads.
 */
using System.Collections.Generic;

namespace NUtility {
    public interface IEPGSourceForm {
        List<EPGSourceOption> GetSourceOptions();

        void SetEPGSourceCallback(IEPGSourceCallback callback);
    }
}
