using System.Collections.Generic;

using NUtility;

namespace NShared
{
    /// <summary>
    /// The recorder of an HDHomeRun network tuner (Native.HDHomeRunCapture): each stream has its
    /// own capture on one of the device's tuners, so streams of any channels run side by side; a
    /// switch retunes the stream's capture and moves it to the new file under a new handle.
    /// </summary>
    public class HDHomeRunRecorder : RecorderBase
    {
        private Dictionary<int, Native.HDHomeRunCapture> captures = new Dictionary<int, Native.HDHomeRunCapture>();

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
