// Stand-in for the capture devices and the DirectShow capture graphs the recorders of Native
// build over them (tuner, crossbar, encoder, multiplexer and file writer). The devices are listed
// in CaptureDevices.txt beside Native.dll. While a graph runs it writes a transport stream
// (TransportStreamWriter) in real time to each file it records to, and beside each file the
// "file:timing.info" lines "ms,byteOffset" (one a second) that VideoCutterTS reads; off Windows
// that name is an ordinary file. A tuner carries the services listed for it; the stream holds the
// tuned service.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using NUtility;

namespace Native
{
    /// <summary>
    /// A capture device the stand-in offers: its kind (Analog, HDPVR, HDHomeRun or a digital
    /// standard such as DVB-T), the filter name the recorders are built with, its picture size and,
    /// for a tuner, the services it receives.
    /// </summary>
    public class CaptureDevice
    {
        public string Kind;
        public string Name;
        public int Width;
        public int Height;
        public List<TunerService> Services = new List<TunerService>();

        /// <summary>
        /// The lines "kind|name|WIDTHxHEIGHT[|services]" of CaptureDevices.txt in the program's
        /// folder; services are "frequency:service_id:tsid:onid:service_type:name", separated by ';'.
        /// </summary>
        public static List<CaptureDevice> GetDevices()
        {
            List<CaptureDevice> devices = new List<CaptureDevice>();
            string list = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CaptureDevices.txt");
            if (!File.Exists(list))
            {
                return devices;
            }
            foreach (string line in File.ReadAllLines(list))
            {
                string[] fields = line.Split('|');
                if (line.StartsWith("#") || fields.Length < 3)
                {
                    continue;
                }
                string[] size = fields[2].Split('x');
                CaptureDevice device = new CaptureDevice();
                device.Kind = fields[0].Trim();
                device.Name = fields[1].Trim();
                device.Width = int.Parse(size[0]);
                device.Height = int.Parse(size[1]);
                foreach (string entry in (fields.Length > 3 ? fields[3] : "").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] values = entry.Split(new char[] { ':' }, 6);
                    TunerService service = new TunerService();
                    service.frequency = int.Parse(values[0]);
                    service.serviceId = int.Parse(values[1]);
                    service.tsid = int.Parse(values[2]);
                    service.onid = int.Parse(values[3]);
                    service.serviceType = int.Parse(values[4]);
                    service.name = values[5];
                    device.Services.Add(service);
                }
                devices.Add(device);
            }
            return devices;
        }
    }

    internal class CaptureGraph
    {
        private readonly CaptureDevice device;
        private readonly Dictionary<object, Output> outputs = new Dictionary<object, Output>();
        private int bitrate = 2000000;
        private int fps = 25;
        private Thread thread;
        private int frequency;
        private TunerService service;

        private CaptureGraph(CaptureDevice device)
        {
            this.device = device;
        }
        /// <summary>
        /// The graph over the instance-th device of that name (and kind, unless kind is null), as
        /// the pointer the recorders keep; null, with the reason, when there is no such device.
        /// </summary>
        public static unsafe IGraphBuilder* Build(string kind, string name, int instance, out string message)
        {
            message = null;
            List<CaptureDevice> devices = new List<CaptureDevice>();
            foreach (CaptureDevice device in CaptureDevice.GetDevices())
            {
                if (device.Name == name && (kind == null || device.Kind == kind))
                {
                    devices.Add(device);
                }
            }
            if (instance < 0 || instance >= devices.Count)
            {
                message = "No " + (kind ?? "capture") + " device named " + name + " (instance " + instance + ")";
                return null;
            }
            return (IGraphBuilder*)Module1.Pin(new CaptureGraph(devices[instance]));
        }

        public static unsafe void Configure(IGraphBuilder* pGB, int bitrate, int fps)
        {
            CaptureGraph graph = (CaptureGraph)Module1.Target(pGB);
            graph.bitrate = bitrate;
            graph.fps = fps;
        }

        /// <summary>
        /// Tunes to the tuning's /tuning/locator/frequency and, when it names one, the service of
        /// /tuning/service_id there; false when there is no graph or no such service.
        /// </summary>
        public static unsafe bool Tune(IGraphBuilder* pGB, string tuning)
        {
            CaptureGraph graph = (CaptureGraph)Module1.Target(pGB);
            if (graph == null)
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(tuning);
            XmlNode frequency = doc.SelectSingleNode("/tuning/locator/frequency");
            XmlNode serviceId = doc.SelectSingleNode("/tuning/service_id");
            graph.frequency = frequency == null ? 0 : int.Parse(frequency.InnerText);
            graph.service = null;
            foreach (TunerService service in Services(pGB))
            {
                if (serviceId != null && service.serviceId == int.Parse(serviceId.InnerText))
                {
                    graph.service = service;
                }
            }
            return serviceId == null || graph.service != null;
        }

        /// <summary>
        /// The services on the tuned frequency.
        /// </summary>
        public static unsafe List<TunerService> Services(IGraphBuilder* pGB)
        {
            List<TunerService> services = new List<TunerService>();
            CaptureGraph graph = (CaptureGraph)Module1.Target(pGB);
            if (graph == null)
            {
                return services;
            }
            foreach (TunerService service in graph.device.Services)
            {
                if (service.frequency == graph.frequency)
                {
                    services.Add(service);
                }
            }
            return services;
        }

        /// <summary>
        /// The channels the tuner can tune (its channel map), as tunings: the UHF channels 21 to 69
        /// of 8 MHz.
        /// </summary>
        public static List<string> Channels()
        {
            List<string> channels = new List<string>();
            for (int channel = 21; channel <= 69; channel++)
            {
                channels.Add("<tuning><type>DVB-T</type><locator><frequency>" + (306000 + channel * 8000) + "</frequency><bandwidth>8</bandwidth></locator></tuning>");
            }
            return channels;
        }

        /// <summary>
        /// Starts writing to target (a "LIVE&amp;" prefix is dropped), in place of what the graph
        /// wrote under the same key; false, with the reason, when there is no graph or no file.
        /// </summary>
        public static unsafe bool Record(IGraphBuilder* pGB, object key, string target, out string reason)
        {
            reason = "No capture graph";
            CaptureGraph graph = (CaptureGraph)Module1.Target(pGB);
            if (graph == null)
            {
                return false;
            }
            Output output;
            try
            {
                output = new Output(target.Replace("LIVE&", ""), new TransportStreamWriter(graph.device.Width, graph.device.Height,
                    graph.service == null ? 1 : graph.service.serviceId, graph.service == null ? 1 : graph.service.tsid));
            }
            catch (Exception e)
            {
                reason = e.Message;
                Logger.Debug("Unable to record to " + target + ": " + reason);
                return false;
            }
            reason = null;
            lock (graph.outputs)
            {
                StopRecord(pGB, key);
                graph.outputs[key] = output;
                if (graph.thread == null)
                {
                    graph.thread = new Thread(graph.Run);
                    graph.thread.IsBackground = true;
                    graph.thread.Name = "capture " + graph.device.Name;
                    graph.thread.Start();
                }
            }
            return true;
        }

        public static unsafe bool StopRecord(IGraphBuilder* pGB, object key)
        {
            CaptureGraph graph = (CaptureGraph)Module1.Target(pGB);
            if (graph == null)
            {
                return false;
            }
            lock (graph.outputs)
            {
                Output output;
                if (!graph.outputs.TryGetValue(key, out output))
                {
                    return false;
                }
                graph.outputs.Remove(key);
                output.Close();
                return true;
            }
        }

        /// <summary>
        /// Stops every output and frees the pointer.
        /// </summary>
        public static unsafe void Release(IGraphBuilder* pGB)
        {
            CaptureGraph graph = (CaptureGraph)Module1.Target(pGB);
            if (graph == null)
            {
                return;
            }
            lock (graph.outputs)
            {
                foreach (Output output in graph.outputs.Values)
                    output.Close();
                graph.outputs.Clear();
                graph.thread = null;
            }
            Module1.Free(pGB);
        }

        private void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            long frame = 0;
            while (true)
            {
                lock (outputs)
                {
                    if (thread != Thread.CurrentThread)
                    {
                        return;
                    }
                    for (long due = clock.ElapsedMilliseconds * fps / 1000; frame <= due; frame++)
                    {
                        foreach (Output output in outputs.Values)
                            output.Write(frame, fps, bitrate / 8 / fps);
                    }
                    foreach (Output output in outputs.Values)
                        output.Flush();
                }
                Thread.Sleep(20);
            }
        }

        private class Output
        {
            private readonly FileStream stream;
            private readonly StreamWriter timing;
            private readonly TransportStreamWriter writer;
            private long firstFrame = -1;
            private long nextTimingMs;

            public Output(string file, TransportStreamWriter writer)
            {
                this.writer = writer;
                stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
                timing = new StreamWriter(new FileStream(file + ":timing.info", FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete));
            }

            /// <summary>
            /// Writes a frame (with PAT and PMT at the start and once a second), timestamped by the
            /// graph's frame count, and a timing line for each second of this file.
            /// </summary>
            public void Write(long frame, int fps, int frameSize)
            {
                if (firstFrame < 0)
                {
                    firstFrame = frame;
                }
                long ms = (frame - firstFrame) * 1000 / fps;
                if (ms >= nextTimingMs)
                {
                    timing.Write(ms + "," + stream.Position + "\r\n");
                    nextTimingMs += 1000;
                }
                long pcr = frame * 90000 / fps;
                byte[] data = writer.Frame(pcr, pcr + 9000, frameSize, (frame - firstFrame) % fps == 0);
                stream.Write(data, 0, data.Length);
            }

            public void Flush()
            {
                stream.Flush();
                timing.Flush();
            }

            public void Close()
            {
                stream.Dispose();
                timing.Dispose();
            }
        }
    }
}
