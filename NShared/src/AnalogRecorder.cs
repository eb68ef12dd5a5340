using NUtility;

namespace NShared
{
    /// <summary>
    /// The recorder of an analog capture card (Native.AnalogRecorder). TelbeNor records beside its
    /// live stream with the Native recorder's Record2.
    /// </summary>
    public class AnalogRecorder : SingleStreamRecorder
    {
        private Native.AnalogRecorder nativeRecorder = new Native.AnalogRecorder();

        public AnalogRecorder() : base("ANALOG_RECORDER")
        {
        }

        public object GetNativeRecorder()
        {
            return nativeRecorder;
        }

        protected override bool BuildGraph(ChannelMapping channelMapping, out string reason)
        {
            return nativeRecorder.BuildGraph(deviceName, deviceInstance, out reason);
        }

        protected override bool Record(ChannelMapping channelMapping, string target)
        {
            return nativeRecorder.Tune(channelMapping.tuning) && nativeRecorder.Record(target);
        }

        protected override void StopGraph()
        {
            nativeRecorder.Stop();
        }
    }
}
