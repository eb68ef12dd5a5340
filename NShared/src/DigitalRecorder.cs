using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;

using NUtility;

namespace NShared
{
    /// <summary>
    /// The recorder of a digital tuner (Native.DigitalRecorderBase.GetRecorder for its standard).
    /// The tuner carries one multiplex at a time and any number of streams from it: each stream is
    /// a service of the tuned multiplex written to its own file. A switch starts the new stream and
    /// the caller stops the old one. The common interface, DiSEqC and LNB settings are kept with
    /// the capture source. Its channels come from a scan over a frequency list, its IniFile.
    /// </summary>
    public class DigitalRecorder : RecorderBase, IChannelScannerSource
    {
        private Native.DigitalRecorderBase nativeRecorder;
        private bool graphBuilt;
        private string[] lnbs = { "", "", "", "" };
        private string commonInterface = "";
        private int commonInterfaceInstances;
        private string iniFile = "";
        private string diSEqC = "";

        public string CommonInterface
        {
            get { return commonInterface; }
            set { commonInterface = value; }
        }

        public int CommonInterfaceInstances
        {
            get { return commonInterfaceInstances; }
            set { commonInterfaceInstances = value; }
        }

        public string IniFile
        {
            get { return iniFile; }
            set { iniFile = value; }
        }

        public string DiSEqC
        {
            get { return diSEqC; }
            set { diSEqC = value; }
        }

        /// <summary>
        /// The four LNBs a DiSEqC switch selects from.
        /// </summary>
        public string[] LNBs
        {
            get { return lnbs; }
        }

        /// <summary>
        /// The standard (DVB-T, DVB-S, DVB-C, ATSC, QAM, SAT>IP): the capture source's type.
        /// </summary>
        public string DeviceStandard
        {
            get { return sourceType; }
        }

        public override void LoadConfiguration(int captureSourceOID)
        {
            base.LoadConfiguration(captureSourceOID);
            foreach (object[] row in LoadRows("select common_interface, common_interface_instances, ini_file, diseqc from DIGITAL_RECORDER where capture_source_oid=?"))
            {
                CommonInterface = (string)row[0];
                CommonInterfaceInstances = Convert.ToInt32(row[1]);
                IniFile = (string)row[2];
                DiSEqC = (string)row[3];
            }
            foreach (object[] row in LoadRows("select lnb_index, lnb from DIGITAL_RECORDER_LNB where capture_source_oid=?"))
            {
                lnbs[Convert.ToInt32(row[0])] = (string)row[1];
            }
        }

        public override void SaveConfiguration(DbConnection connection, int captureSourceOID)
        {
            base.SaveConfiguration(connection, captureSourceOID);
            SaveRows(connection, "DIGITAL_RECORDER", "common_interface, common_interface_instances, ini_file, diseqc",
                new object[] { CommonInterface, CommonInterfaceInstances, IniFile, DiSEqC });
            SaveRows(connection, "DIGITAL_RECORDER_LNB", "lnb_index, lnb",
                new object[] { 0, lnbs[0] }, new object[] { 1, lnbs[1] }, new object[] { 2, lnbs[2] }, new object[] { 3, lnbs[3] });
        }

        public override Form GetSettingsForm()
        {
            return new DigitalRecorderSettingsForm(this);
        }

        /// <summary>
        /// The one parameter is the frequency list, IniFile.
        /// </summary>
        public Dictionary<string, string> GetChannelScannerParameters()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["IniFile"] = "Frequency list";
            return parameters;
        }

        public List<object> GetChannelScannerParameterOptions(string parameterName)
        {
            return DigitalChannelScanner.GetFrequencyLists(DeviceStandard, IniFile);
        }

        public IChannelScanner GetChannelScanner(Dictionary<string, object> scanningParameters, out string reason)
        {
            reason = "";
            try
            {
                return new DigitalChannelScanner(captureSourceOID, deviceName, DeviceStandard, DigitalChannelScanner.ReadFrequencyList(DeviceStandard, (string)scanningParameters["IniFile"]));
            }
            catch (Exception ex)
            {
                reason = "Unable to read the frequency list: " + ex.Message;
                return null;
            }
        }

        public override string GetMultiAvailable()
        {
            return "Y";
        }

        /// <summary>
        /// Streams share the tuner when their services are on the same multiplex.
        /// </summary>
        protected override bool CanShare(ChannelMapping running, ChannelMapping wanted)
        {
            return running.Locator == wanted.Locator;
        }

        protected override int Open(ChannelMapping channelMapping, string target, out string reason)
        {
            if (nativeRecorder == null)
            {
                // One Native recorder for the recorder's life, so its stream handles stay distinct.
                nativeRecorder = Native.DigitalRecorderBase.GetRecorder(DeviceStandard);
            }
            if (!graphBuilt)
            {
                if (!nativeRecorder.BuildGraph(deviceName, out reason))
                {
                    return 0;
                }
                graphBuilt = true;
            }
            if (!nativeRecorder.Tune(channelMapping.tuning))
            {
                reason = "Unable to tune " + deviceName;
                return 0;
            }
            return nativeRecorder.StartStream(target, out reason);
        }

        protected override void Close(int streamHandle)
        {
            nativeRecorder.StopStream(streamHandle);
        }

        protected override void Release()
        {
            if (graphBuilt)
            {
                nativeRecorder.Stop();
                graphBuilt = false;
            }
        }
    }
}
