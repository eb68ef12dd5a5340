using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;

using NUtility;

namespace NShared
{
    /// <summary>
    /// The channel scan of a tuner: on a thread of its own it tunes each tuning of the frequency
    /// list in turn and makes a channel, mapped to the capture source, of each service the tuner
    /// finds there. The mapping's tuning is the frequency's tuning with the service's ids and type
    /// added, as Native's digital recorders take it.
    /// </summary>
    public abstract class ChannelScanner : IChannelScanner
    {
        private int captureSourceOID;
        private List<string> tunings;
        private List<Channel> channels = new List<Channel>();
        private Thread thread;
        private volatile bool stopping;
        private string status = "";

        protected ChannelScanner(int captureSourceOID, List<string> tunings)
        {
            this.captureSourceOID = captureSourceOID;
            this.tunings = tunings;
        }

        /// <summary>
        /// Opens the tuner for the scan; false with the reason when it cannot.
        /// </summary>
        protected abstract bool Open(out string reason);

        /// <summary>
        /// The services found at the tuning; none when the tuner finds nothing there.
        /// </summary>
        protected abstract List<Native.TunerService> Tune(string tuning);

        protected abstract void Close();

        public bool StartScan(out string reason)
        {
            if (!Open(out reason))
            {
                return false;
            }
            thread = new Thread(new ThreadStart(Scan));
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        private void Scan()
        {
            for (int i = 0; i < tunings.Count && !stopping; i++)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(tunings[i]);
                lock (channels)
                {
                    status = "Scanning frequency " + (i + 1) + " of " + tunings.Count + ", " + channels.Count + " channels found";
                }
                foreach (Native.TunerService service in Tune(tunings[i]))
                {
                    lock (channels)
                    {
                        channels.Add(NewChannel(doc, service));
                    }
                }
            }
            Close();
            lock (channels)
            {
                status = (stopping ? "Scan stopped, " : "Scan complete, ") + channels.Count + " channels found";
            }
        }

        private Channel NewChannel(XmlDocument doc, Native.TunerService service)
        {
            XmlDocument tuning = (XmlDocument)doc.Clone();
            AddElement(tuning, "service_id", service.serviceId);
            AddElement(tuning, "tsid", service.tsid);
            AddElement(tuning, "onid", service.onid);
            AddElement(tuning, "service_type", service.serviceType);
            Channel channel = new Channel();
            channel.Name = service.name;
            channel.Number = channels.Count + 1;
            channel.SetChannelMapping(captureSourceOID, new ChannelMapping(captureSourceOID, channel.Number, tuning.OuterXml, service.serviceType));
            return channel;
        }

        private static void AddElement(XmlDocument doc, string name, int value)
        {
            doc.DocumentElement.AppendChild(doc.CreateElement(name)).InnerText = value.ToString();
        }

        public void StopScan()
        {
            stopping = true;
            if (thread != null)
            {
                thread.Join();
            }
        }

        public bool IsScanComplete()
        {
            return thread != null && !thread.IsAlive;
        }

        /// <summary>
        /// Every channel found so far.
        /// </summary>
        public List<Channel> CheckForChannels()
        {
            lock (channels)
            {
                return new List<Channel>(channels);
            }
        }

        public string GetStatusDescription()
        {
            lock (channels)
            {
                return status;
            }
        }
    }

    /// <summary>
    /// The scan of a digital tuner over a frequency list: an ini file of lines
    /// "n=frequency(kHz),bandwidth(MHz)" in the data folder's tuning/STANDARD folder.
    /// </summary>
    public class DigitalChannelScanner : ChannelScanner
    {
        private string deviceName;
        private string standard;
        private Native.DigitalRecorderBase recorder;

        public DigitalChannelScanner(int captureSourceOID, string deviceName, string standard, List<string> tunings)
            : base(captureSourceOID, tunings)
        {
            this.deviceName = deviceName;
            this.standard = standard;
        }

        private static string GetFrequencyListDirectory(string standard)
        {
            return Path.Combine(Path.Combine(SettingsHelper.GetInstance().GetDataDirectory(), "tuning"), standard);
        }

        /// <summary>
        /// The names of the standard's frequency lists, first the one given when it is there.
        /// </summary>
        public static List<object> GetFrequencyLists(string standard, string first)
        {
            List<object> lists = new List<object>();
            if (Directory.Exists(GetFrequencyListDirectory(standard)))
            {
                foreach (string file in Directory.GetFiles(GetFrequencyListDirectory(standard), "*.ini"))
                {
                    lists.Insert(Path.GetFileName(file) == first ? 0 : lists.Count, Path.GetFileName(file));
                }
            }
            return lists;
        }

        /// <summary>
        /// The tunings of the frequencies of the list.
        /// </summary>
        public static List<string> ReadFrequencyList(string standard, string file)
        {
            List<string> tunings = new List<string>();
            foreach (string line in File.ReadAllLines(Path.Combine(GetFrequencyListDirectory(standard), file)))
            {
                string[] entry = line.Substring(line.IndexOf('=') + 1).Split(',');
                if (line.IndexOf('=') > 0 && entry.Length == 2)
                {
                    tunings.Add("<tuning><type>" + standard + "</type><locator><frequency>" + int.Parse(entry[0]) + "</frequency><bandwidth>"
                        + int.Parse(entry[1]) + "</bandwidth></locator></tuning>");
                }
            }
            return tunings;
        }

        protected override bool Open(out string reason)
        {
            recorder = Native.DigitalRecorderBase.GetRecorder(standard);
            return recorder.BuildGraph(deviceName, out reason);
        }

        protected override List<Native.TunerService> Tune(string tuning)
        {
            return recorder.Tune(tuning) ? recorder.GetServices() : new List<Native.TunerService>();
        }

        protected override void Close()
        {
            recorder.Stop();
        }
    }

    /// <summary>
    /// The scan of an HDHomeRun over the channels of its channel map.
    /// </summary>
    public class HDHomeRunChannelScanner : ChannelScanner
    {
        private string deviceName;
        private Native.HDHomeRunCapture capture = new Native.HDHomeRunCapture();

        public HDHomeRunChannelScanner(int captureSourceOID, string deviceName)
            : base(captureSourceOID, new Native.HDHomeRunCapture().GetChannels())
        {
            this.deviceName = deviceName;
        }

        protected override bool Open(out string reason)
        {
            return capture.BuildGraph(deviceName, out reason);
        }

        protected override List<Native.TunerService> Tune(string tuning)
        {
            return capture.Tune(tuning) ? capture.GetServices() : new List<Native.TunerService>();
        }

        protected override void Close()
        {
            capture.Stop();
        }
    }
}
