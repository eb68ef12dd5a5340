// Stand-in for the MPEG-2 transport stream multiplexer of the capture graphs and, of the playback
// graph's demultiplexer, the timestamp reading and the output of one PID's PES packets. The
// stream written holds one program (the tuned service's number in a PAT of its transport stream
// id): PAT, PMT and an MPEG-2 video PES per frame (the headers of a frame and zero stuffing; no
// picture is coded), with a PTS in each PES and a PCR in its first packet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace Native
{
    internal class TransportStreamWriter
    {
        public const int PacketSize = 188;
        private const int PmtPid = 0x100;
        private const int VideoPid = 0x101;

        private readonly Dictionary<int, int> continuity = new Dictionary<int, int>();
        private readonly int width;
        private readonly int height;
        private readonly int program;
        private readonly int tsid;

        public TransportStreamWriter(int width, int height, int program, int tsid)
        {
            this.width = width;
            this.height = height;
            this.program = program;
            this.tsid = tsid;
        }

        /// <summary>
        /// One video frame of payloadSize bytes, after the PAT and PMT when withTables is set.
        /// </summary>
        public byte[] Frame(long pcr, long pts, int payloadSize, bool withTables)
        {
            MemoryStream output = new MemoryStream();
            if (withTables)
            {
                Packetize(output, 0, Section(0x00, tsid, new byte[] { (byte)(program >> 8), (byte)program, 0xE0 | (PmtPid >> 8), PmtPid & 0xFF }), -1);
                Packetize(output, PmtPid, Section(0x02, program, new byte[] { 0xE0 | (VideoPid >> 8), VideoPid & 0xFF, 0xF0, 0x00,
                    0x02, 0xE0 | (VideoPid >> 8), VideoPid & 0xFF, 0xF0, 0x00 }), -1);
            }
            byte[] pes = new byte[14 + Math.Max(payloadSize, 34)];
            byte[] header = { 0x00, 0x00, 0x01, 0xE0, 0x00, 0x00, 0x80, 0x80, 0x05 };
            header.CopyTo(pes, 0);
            pes[9] = (byte)(0x21 | ((pts >> 29) & 0x0E));
            pes[10] = (byte)(pts >> 22);
            pes[11] = (byte)(((pts >> 14) & 0xFE) | 1);
            pes[12] = (byte)(pts >> 7);
            pes[13] = (byte)(((pts << 1) & 0xFE) | 1);
            // Sequence header (12-bit width and height, aspect 16:9 (3) or 4:3 (2), 25 fps (3)),
            // sequence extension (main profile at main level), picture header, one slice start.
            byte aspect = (byte)(width * 3 >= height * 4 + height / 2 ? 0x30 : 0x20);
            byte[] sequence = { 0x00, 0x00, 0x01, 0xB3, (byte)(width >> 4), (byte)((width << 4) | (height >> 8)), (byte)height,
                (byte)(aspect | 0x03), 0xFF, 0xFF, 0xE0, 0x18, 0x00, 0x00, 0x01, 0xB5, 0x14, 0x8A, 0x00, 0x01, 0x00, 0x00,
                0x00, 0x00, 0x01, 0x00, 0x00, 0x0F, 0xFF, 0xF8, 0x00, 0x00, 0x01, 0x01 };
            sequence.CopyTo(pes, 14);
            Packetize(output, VideoPid, pes, pcr);
            return output.ToArray();
        }

        /// <summary>
        /// A PSI section with its table id, table id extension, version 0 and CRC, after a pointer
        /// field.
        /// </summary>
        private static byte[] Section(int tableId, int extension, byte[] body)
        {
            int length = 5 + body.Length + 4;
            byte[] section = new byte[1 + 3 + length];
            section[1] = (byte)tableId;
            section[2] = (byte)(0xB0 | (length >> 8));
            section[3] = (byte)length;
            section[4] = (byte)(extension >> 8);
            section[5] = (byte)extension;
            section[6] = 0xC1;
            body.CopyTo(section, 9);
            uint crc = Crc32(section, 1, section.Length - 5);
            for (int i = 0; i < 4; i++)
                section[section.Length - 4 + i] = (byte)(crc >> (24 - 8 * i));
            return section;
        }

        private static uint Crc32(byte[] data, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= (uint)data[i] << 24;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
            }
            return crc;
        }

        /// <summary>
        /// Splits data into packets of one PID, the first starting a unit and carrying the PCR
        /// (when pcr is not -1); the last is filled up with adaptation field stuffing.
        /// </summary>
        private void Packetize(MemoryStream output, int pid, byte[] data, long pcr)
        {
            int position = 0;
            int counter;
            continuity.TryGetValue(pid, out counter);
            for (bool first = true; first || position < data.Length; first = false)
            {
                byte[] packet = new byte[PacketSize];
                int withPcr = first && pcr >= 0 ? 8 : 0;
                int take = Math.Min(data.Length - position, 184 - withPcr);
                int adaptation = 184 - take;
                packet[0] = 0x47;
                packet[1] = (byte)((first ? 0x40 : 0) | (pid >> 8));
                packet[2] = (byte)pid;
                packet[3] = (byte)((adaptation > 0 ? 0x30 : 0x10) | counter);
                counter = (counter + 1) & 0x0F;
                if (adaptation > 0)
                {
                    packet[4] = (byte)(adaptation - 1);
                    for (int i = 6; i < 4 + adaptation; i++)
                        packet[i] = 0xFF;
                    if (withPcr > 0)
                    {
                        packet[5] = 0x10;
                        packet[6] = (byte)(pcr >> 25);
                        packet[7] = (byte)(pcr >> 17);
                        packet[8] = (byte)(pcr >> 9);
                        packet[9] = (byte)(pcr >> 1);
                        packet[10] = (byte)(((pcr & 1) << 7) | 0x7E);
                        packet[11] = 0x00;
                    }
                    else if (adaptation > 1)
                    {
                        packet[5] = 0x00;
                    }
                }
                Array.Copy(data, position, packet, 4 + adaptation, take);
                position += take;
                output.Write(packet, 0, PacketSize);
            }
            continuity[pid] = counter;
        }
    }

    /// <summary>
    /// What the demultiplexer reads from a transport stream: the PIDs the PMT lists, the video PID
    /// and stream type among them, the picture size and aspect from the first MPEG-2 sequence
    /// header, and the 90 kHz timestamps (PTS, or PCR where a packet starts no PES).
    /// </summary>
    internal class TransportStreamInfo
    {
        public List<int> Pids = new List<int>();
        public int VideoPid = -1;
        public int StreamType;
        public int Width;
        public int Height;
        public int AspectX;
        public int AspectY;

        public static bool IsTransportStream(byte[] data, int count)
        {
            return count >= TransportStreamWriter.PacketSize && data[0] == 0x47
                && (count < 2 * TransportStreamWriter.PacketSize || data[TransportStreamWriter.PacketSize] == 0x47);
        }

        /// <summary>
        /// Reads the tables and the first sequence header from the start of the data.
        /// </summary>
        public void Read(byte[] data, int count)
        {
            int pmtPid = -1;
            for (int offset = 0; offset + TransportStreamWriter.PacketSize <= count; offset += TransportStreamWriter.PacketSize)
            {
                if (data[offset] != 0x47 || (data[offset + 3] & 0x10) == 0)
                {
                    continue;
                }
                int pid = ((data[offset + 1] & 0x1F) << 8) | data[offset + 2];
                bool unitStart = (data[offset + 1] & 0x40) != 0;
                int payload = offset + 4 + ((data[offset + 3] & 0x20) != 0 ? data[offset + 4] + 1 : 0);
                if (pid == 0 && unitStart && pmtPid < 0)
                {
                    int section = payload + 1 + data[payload];
                    pmtPid = ((data[section + 10] & 0x1F) << 8) | data[section + 11];
                }
                else if (pid == pmtPid && unitStart && Pids.Count == 0)
                {
                    int section = payload + 1 + data[payload];
                    int end = section + 3 + (((data[section + 1] & 0x0F) << 8) | data[section + 2]) - 4;
                    int stream = section + 12 + (((data[section + 10] & 0x0F) << 8) | data[section + 11]);
                    for (; stream + 5 <= end; stream += 5 + (((data[stream + 3] & 0x0F) << 8) | data[stream + 4]))
                    {
                        int type = data[stream];
                        Pids.Add(((data[stream + 1] & 0x1F) << 8) | data[stream + 2]);
                        if (VideoPid < 0 && (type == 0x01 || type == 0x02 || type == 0x1B || type == 0x24))
                        {
                            StreamType = type;
                            VideoPid = Pids[Pids.Count - 1];
                        }
                    }
                }
                else if (pid == VideoPid && unitStart && Width == 0 && payload + 9 < offset + TransportStreamWriter.PacketSize)
                {
                    for (int i = payload + 9 + data[payload + 8]; i + 8 <= offset + TransportStreamWriter.PacketSize; i++)
                    {
                        if (data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 1 && data[i + 3] == 0xB3)
                        {
                            Width = (data[i + 4] << 4) | (data[i + 5] >> 4);
                            Height = ((data[i + 5] & 0x0F) << 8) | data[i + 6];
                            bool wide = (data[i + 7] >> 4) == 3;
                            AspectX = wide ? 16 : 4;
                            AspectY = wide ? 9 : 3;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first timestamp of the packets in data (or the last one, when last is set), or -1.
        /// Packets are taken from the first sync byte found at a packet boundary.
        /// </summary>
        public static long Timestamp(byte[] data, int count, bool last)
        {
            int start = 0;
            while (start + TransportStreamWriter.PacketSize < count && !(data[start] == 0x47 && data[start + TransportStreamWriter.PacketSize] == 0x47))
                start++;
            int packets = (count - start) / TransportStreamWriter.PacketSize;
            for (int n = 0; n < packets; n++)
            {
                int offset = start + (last ? packets - 1 - n : n) * TransportStreamWriter.PacketSize;
                long timestamp = PacketTimestamp(data, offset);
                if (timestamp >= 0)
                {
                    return timestamp;
                }
            }
            return -1;
        }

        private static long PacketTimestamp(byte[] data, int offset)
        {
            if (data[offset] != 0x47)
            {
                return -1;
            }
            bool adaptation = (data[offset + 3] & 0x20) != 0;
            int payload = offset + 4 + (adaptation ? data[offset + 4] + 1 : 0);
            if ((data[offset + 1] & 0x40) != 0 && payload + 14 <= offset + TransportStreamWriter.PacketSize
                && data[payload] == 0 && data[payload + 1] == 0 && data[payload + 2] == 1 && (data[payload + 7] & 0x80) != 0)
            {
                return ((long)(data[payload + 9] & 0x0E) << 29) | ((long)data[payload + 10] << 22) | ((long)(data[payload + 11] & 0xFE) << 14)
                    | ((long)data[payload + 12] << 7) | ((long)data[payload + 13] >> 1);
            }
            return Pcr(data, offset);
        }

        /// <summary>
        /// The PCR (its 90 kHz base) of the packet at offset, or -1 when it carries none.
        /// </summary>
        public static long Pcr(byte[] data, int offset)
        {
            if ((data[offset + 3] & 0x20) != 0 && data[offset + 4] >= 7 && (data[offset + 5] & 0x10) != 0)
            {
                return ((long)data[offset + 6] << 25) | ((long)data[offset + 7] << 17) | ((long)data[offset + 8] << 9)
                    | ((long)data[offset + 9] << 1) | ((long)data[offset + 10] >> 7);
            }
            return -1;
        }
    }

    /// <summary>
    /// The demultiplexer's output of one PID of a file or http source: its PES packets, whole and
    /// in stream order, read as the clock (90 kHz) reaches their place in the stream, that is the
    /// last PCR before them; after a seek, from the new place on.
    /// </summary>
    internal class PesReader
    {
        private const int ProbeSize = 64 * 1024;

        private readonly string source;
        private readonly int pid;
        private readonly Queue<byte[]> ready = new Queue<byte[]>();
        private readonly byte[] packet = new byte[TransportStreamWriter.PacketSize];
        private Stream stream;
        private HttpWebRequest request;
        private long offset;
        private int filled;
        private long arrival = -1;
        private long seekTo = -1;
        private MemoryStream pes;
        private bool closed;

        public PesReader(string source, int pid)
        {
            this.source = source;
            this.pid = pid;
        }

        public int Pid
        {
            get { return pid; }
        }

        /// <summary>
        /// The next whole PES packet read, or null.
        /// </summary>
        public byte[] Take()
        {
            lock (ready)
            {
                return ready.Count == 0 ? null : ready.Dequeue();
            }
        }

        /// <summary>
        /// Reading goes on from the place of the timestamp; what was read before is dropped.
        /// </summary>
        public void Seek(long timestamp)
        {
            Interlocked.Exchange(ref seekTo, timestamp);
            lock (ready)
            {
                ready.Clear();
            }
        }

        /// <summary>
        /// Ends reading; a read in progress is cut short and closes the source itself.
        /// </summary>
        public void Close()
        {
            closed = true;
            HttpWebRequest reading = request;
            if (reading != null)
            {
                reading.Abort();
            }
            if (Monitor.TryEnter(packet))
            {
                CloseStream();
                Monitor.Exit(packet);
            }
        }

        /// <summary>
        /// Reads on while the last PCR read is not past the clock; at the end of what the source
        /// holds so far, the next call goes on from there. A call while one still reads returns.
        /// </summary>
        public void ReadTo(long clock)
        {
            if (!Monitor.TryEnter(packet))
            {
                return;
            }
            try
            {
                long target = Interlocked.Exchange(ref seekTo, -1);
                if (target >= 0)
                {
                    CloseStream();
                    offset = Find(target);
                    arrival = -1;
                    pes = null;
                    // What a read still in progress at the seek took in is dropped too.
                    lock (ready)
                    {
                        ready.Clear();
                    }
                }
                if (stream == null && !closed)
                {
                    long length;
                    stream = Open(offset, out length);
                }
                while (!closed && arrival <= clock)
                {
                    int count = stream.Read(packet, filled, packet.Length - filled);
                    if (count <= 0)
                    {
                        break;
                    }
                    filled += count;
                    if (filled == packet.Length)
                    {
                        filled = 0;
                        offset += packet.Length;
                        Demultiplex();
                    }
                }
            }
            catch (Exception)
            {
                // The source is opened again at the last whole packet next time.
                CloseStream();
            }
            finally
            {
                if (closed)
                {
                    CloseStream();
                }
                Monitor.Exit(packet);
            }
        }

        private void Demultiplex()
        {
            long pcr = TransportStreamInfo.Pcr(packet, 0);
            if (pcr >= 0)
            {
                arrival = pcr;
            }
            if (packet[0] != 0x47 || (((packet[1] & 0x1F) << 8) | packet[2]) != pid || (packet[3] & 0x10) == 0)
            {
                return;
            }
            int payload = 4 + ((packet[3] & 0x20) != 0 ? packet[4] + 1 : 0);
            if ((packet[1] & 0x40) != 0)
            {
                // A PES packet of unbounded length ends where the next one starts.
                Complete();
                pes = new MemoryStream();
            }
            if (pes == null || payload >= packet.Length)
            {
                return;
            }
            pes.Write(packet, payload, packet.Length - payload);
            byte[] data = pes.GetBuffer();
            int length = pes.Length >= 6 ? (data[4] << 8) | data[5] : 0;
            if (length > 0 && pes.Length >= 6 + length)
            {
                pes.SetLength(6 + length);
                Complete();
            }
        }

        private void Complete()
        {
            if (pes != null && pes.Length > 0)
            {
                lock (ready)
                {
                    ready.Enqueue(pes.ToArray());
                }
            }
            pes = null;
        }

        /// <summary>
        /// The packet boundary before the first PCR at or after the timestamp, found by halving
        /// the source; the start when its length is not known.
        /// </summary>
        private long Find(long timestamp)
        {
            byte[] buffer = new byte[ProbeSize];
            long length;
            ReadAt(0, buffer, out length);
            long low = 0;
            long high = Math.Max(0, length / packet.Length);
            while (!closed && high - low > 1)
            {
                long middle = (low + high) / 2;
                long ignored;
                int count = ReadAt(middle * packet.Length, buffer, out ignored);
                long pcr = -1;
                for (int at = 0; pcr < 0 && at + packet.Length <= count; at += packet.Length)
                {
                    pcr = TransportStreamInfo.Pcr(buffer, at);
                }
                if (pcr >= 0 && pcr < timestamp)
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
            return low * packet.Length;
        }

        /// <summary>
        /// Fills the buffer from the source at the offset as far as it can; length is the
        /// source's, -1 when not known.
        /// </summary>
        public int ReadAt(long at, byte[] buffer, out long length)
        {
            try
            {
                Stream input = Open(at, out length);
                int count = 0;
                int read;
                while (count < buffer.Length && (read = input.Read(buffer, count, buffer.Length - count)) > 0)
                {
                    count += read;
                }
                return count;
            }
            finally
            {
                CloseStream();
            }
        }

        private Stream Open(long at, out long length)
        {
            if (!source.StartsWith("http"))
            {
                stream = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                length = stream.Length;
                stream.Seek(at, SeekOrigin.Begin);
                return stream;
            }
            request = (HttpWebRequest)WebRequest.Create(source);
            if (at > 0)
            {
                request.AddRange(at);
            }
            WebResponse response = request.GetResponse();
            length = response.ContentLength < 0 ? -1 : at + response.ContentLength;
            stream = response.GetResponseStream();
            return stream;
        }

        /// <summary>
        /// An http request is aborted rather than read to its end.
        /// </summary>
        private void CloseStream()
        {
            if (request != null)
            {
                request.Abort();
                request = null;
            }
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
            filled = 0;
        }
    }
}
