using System.Collections.Generic;
using System.Windows.Forms;

using NUtility;

namespace NShared
{
    /// <summary>
    /// The recorder of an HDHomeRun network tuner (Native.HDHomeRunCapture): each stream has its
    /// own capture on one of the device's tuners, so streams of any channels run side by side; a
    /// switch retunes the stream's capture and moves it to the new file under a new handle. Its
    /// channels come from a scan of the device's channel map, which is all its settings form holds.
    /// </summary>
    public class HDHomeRunRecorder : RecorderBase, IChannelScannerSource
    {
        private Dictionary<int, Native.HDHomeRunCapture> captures = new Dictionary<int, Native.HDHomeRunCapture>();

        public override Form GetSettingsForm()
        {
            return GetScanningForm();
        }

        public IChannelScanner GetChannelScanner(Dictionary<string, object> scanningParameters, out string reason)
        {
            reason = "";
            return new HDHomeRunChannelScanner(captureSourceOID, deviceName);
        }

        /// <summary>
        /// None: the scan goes over the device's channels.
        /// </summary>
        public Dictionary<string, string> GetChannelScannerParameters()
        {
            return new Dictionary<string, string>();
        }

        public List<object> GetChannelScannerParameterOptions(string parameterName)
        {
            return new List<object>();
        }

        public override string GetMultiAvailable()
        {
            return "Y";
        }

        protected override bool CanShare(ChannelMapping running, ChannelMapping wanted)
        {
            return true;
        }

        protected override int Open(ChannelMapping channelMapping, string target, out string reason)
        {
            Native.HDHomeRunCapture capture = new Native.HDHomeRunCapture();
            if (!capture.BuildGraph(deviceName, out reason))
            {
                return 0;
            }
            int handle = Record(capture, channelMapping, target, out reason);
            if (handle == 0)
            {
                capture.Stop();
            }
            return handle;
        }

        protected override int Switch(ChannelMapping channelMapping, int oldHandle, string target, out string reason)
        {
            Native.HDHomeRunCapture capture;
            if (!captures.TryGetValue(oldHandle, out capture))
            {
                return Open(channelMapping, target, out reason);
            }
            int handle = Record(capture, channelMapping, target, out reason);
            if (handle != 0)
            {
                captures.Remove(oldHandle);
                streams.Remove(oldHandle);
            }
            return handle;
        }

        private int Record(Native.HDHomeRunCapture capture, ChannelMapping channelMapping, string target, out string reason)
        {
            reason = "Unable to tune " + deviceName;
            if (!capture.Tune(channelMapping.tuning) || !capture.Record(target, out reason))
            {
                return 0;
            }
            int handle = NewHandle();
            captures[handle] = capture;
            return handle;
        }

        protected override void Close(int streamHandle)
        {
            captures[streamHandle].Stop();
            captures.Remove(streamHandle);
        }

        protected override void Release()
        {
        }
    }
}
