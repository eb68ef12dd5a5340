using System;
using System.Xml;

using NUtility;

namespace NShared
{
    /// <summary>
    /// The recorder of an HD PVR style H.264 capture device (Native.AnalogHDRecorder), known by its
    /// crossbar filter. The graph is built for the video input of the first tuning; TelbeNor
    /// retunes inputs and records beside the live stream through the Native recorder.
    /// </summary>
    public class HDPVRRecorder : SingleStreamRecorder
    {
        private Native.AnalogHDRecorder nativeRecorder = new Native.AnalogHDRecorder();

        public HDPVRRecorder() : base("HDPVR_RECORDER")
        {
        }

        public string CrossbarFilter
        {
            get { return deviceName; }
        }

        public object GetNativeRecorder()
        {
            return nativeRecorder;
        }

        /// <summary>
        /// The input is the tuning's /tuning/locator/input (0 when it has none).
        /// </summary>
        protected override bool BuildGraph(ChannelMapping channelMapping, out string reason)
        {
            int input = 0;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(channelMapping.tuning);
                XmlNode node = doc.SelectSingleNode("/tuning/locator/input");
                if (node != null)
                {
                    input = int.Parse(node.InnerText);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Unreadable HD PVR tuning: " + ex.Message);
            }
            return nativeRecorder.BuildGraph(CrossbarFilter, deviceInstance, input, out reason);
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
