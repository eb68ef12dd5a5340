/*
 * Chooses and drives a digital TV recorder by broadcast standard. GetRecorder maps an exact
 * standard string to a subclass, and the subclasses differ only in the protected hooks the base
 * consults. A caller builds the graph over a named tuner, tunes, then starts and stops numbered
 * streams, all through CaptureGraph with the shared pGB pointer. Stop releases that pointer and
 * nulls it, so any later call passes null to CaptureGraph. EPG events come from a separately held
 * callback handler.
 */
using System.Collections.Generic;
using NUtility;

namespace Native
{
    public class DigitalRecorderBase
    {
        protected unsafe IGraphBuilder* pGB;
        protected string currentTuning;
        protected int nextStreamHandle;
        protected unsafe EPGCallbackHandler* pEPGCallbackHandler;
        protected string tunerFilterName;

        public unsafe DigitalRecorderBase()
        {
            pEPGCallbackHandler = null;
            // Handles start at 1 so that 0 stays free as StartStream's failure value.
            nextStreamHandle = 1;
        }

        /// <summary>
        /// Comparison is exact and case-sensitive; any other string, null included, yields a plain
        /// base recorder with the default hooks.
        /// </summary>
        public static DigitalRecorderBase GetRecorder(string standard)
        {
            if (standard == "DVB-T")
            {
                return new DigitalRecorderDVBT();
            }
            if (standard == "DVB-S")
            {
                return new DigitalRecorderDVBS();
            }
            if (standard == "DVB-C")
            {
                return new DigitalRecorderDVBC();
            }
            if (standard == "ATSC")
            {
                return new DigitalRecorderATSC();
            }
            if (standard == "QAM")
            {
                return new DigitalRecorderQAM();
            }
            if (standard == "SAT>IP")
            {
                return new DigitalRecorderSATIP();
            }
            return new DigitalRecorderBase();
        }

        /// <summary>
        /// Tunes to the tuning's multiplex and service; false when the tuner has no such service.
        /// </summary>
        public virtual unsafe bool Tune(string tuning)
        {
            // The tuning is stored before the attempt, so it is kept even when CaptureGraph.Tune
            // returns false.
            currentTuning = tuning;
            return CaptureGraph.Tune(pGB, tuning);
        }

        /// <summary>
        /// The services found on the tuned multiplex.
        /// </summary>
        public unsafe List<TunerService> GetServices()
        {
            return CaptureGraph.Services(pGB);
        }

        /// <summary>
        /// Builds the graph over the tuner of that name.
        /// </summary>
        public unsafe bool BuildGraph(string tunerFilterName, out string message)
        {
            this.tunerFilterName = tunerFilterName;
            pGB = CaptureGraph.Build(null, tunerFilterName, 0, out message);
            if (pGB == null)
            {
                return false;
            }
            // The hook runs only after a graph exists; for the DVB-T subclass this can issue a
            // Tune on the fresh graph before BuildGraph returns true.
            PreNetworkProviderConnect();
            return true;
        }

        /// <summary>
        /// Streams the tuned service into target (a file, or "LIVE&amp;" and a file); returns the
        /// stream's handle, or 0 with the reason.
        /// </summary>
        public unsafe int StartStream(string target, out string reason)
        {
            if (!CaptureGraph.Record(pGB, nextStreamHandle, target, out reason))
            {
                return 0;
            }
            // Post-increment hands out the current number and then advances it: the first
            // successful stream gets 1, the next 2. A failed Record returns 0 and uses up no
            // number.
            return nextStreamHandle++;
        }

        public unsafe bool StopStream(int streamHandle)
        {
            return CaptureGraph.StopRecord(pGB, streamHandle);
        }

        public unsafe void Stop()
        {
            CaptureGraph.Release(pGB);
            pGB = null;
        }

        public unsafe List<EPGEvent> GetEPGEvents(Dictionary<string, int> mappings)
        {
            List<EPGEvent> events = null;
            // Returns null, not an empty list, when no handler pointer is held.
            EPGCallbackHandler* handler = pEPGCallbackHandler;
            if (handler != null)
            {
                events = Module1.GetEPGEvents(handler, mappings);
            }
            return events;
        }

        /// <summary>
        /// Base hooks: no network-specific provider and the generic one preferred; subclasses
        /// override these to change provider selection.
        /// </summary>
        protected virtual unsafe IBaseFilter* GetNetworkSpecificProvider()
        {
            return null;
        }

        protected virtual void PreNetworkProviderConnect()
        {
        }

        protected virtual bool UseGenericProvider()
        {
            return true;
        }
    }

    public class DigitalRecorderATSC : DigitalRecorderBase
    {
    }

    public class DigitalRecorderDVBT : DigitalRecorderBase
    {
        protected override void PreNetworkProviderConnect()
        {
            // Only this exact tuner name triggers an initial tune with a fixed tuning; the result
            // of Tune is not checked.
            if (tunerFilterName == "713x BDA DVBT Tuner")
            {
                string tuning = "<tuning>"
                    + "  <type>DVB-T</type>"
                    + "  <locator>"
                    + "    <frequency>690000</frequency>"
                    + "    <bandwidth>8</bandwidth>"
                    + "  </locator>"
                    + "  <service_id>1201</service_id>"
                    + "  <tsid>27</tsid>"
                    + "  <onid>8746</onid>"
                    + "  <service_type>25</service_type>"
                    + "</tuning>";
                Tune(tuning);
            }
        }
    }

    public class DigitalRecorderDVBS : DigitalRecorderBase
    {
        private bool vertical;
        private int diseqcAPI;

        public DigitalRecorderDVBS()
        {
            vertical = false;
            diseqcAPI = 0;
        }

        protected override bool UseGenericProvider()
        {
            return false;
        }
    }

    public class DigitalRecorderDVBC : DigitalRecorderBase
    {
        /// <summary>
        /// Empty like the base hook, so DVB-C does nothing before provider connection.
        /// </summary>
        protected override void PreNetworkProviderConnect()
        {
        }
    }

    public class DigitalRecorderQAM : DigitalRecorderBase
    {
    }

    public class DigitalRecorderSATIP : DigitalRecorderBase
    {
    }
}
