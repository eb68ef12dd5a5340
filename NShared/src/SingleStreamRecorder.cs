using System;
using System.Data.Common;

using NUtility;

namespace NShared
{
    /// <summary>
    /// A recorder over a capture graph with one live stream (analog cards, HD PVRs): the graph is
    /// built for the first stream, tuned to the mapping's tuning and moved to the new file on each
    /// switch; it stops with the stream. Its table holds which device of that name it drives.
    /// </summary>
    public abstract class SingleStreamRecorder : RecorderBase
    {
        private readonly string table;
        private bool graphBuilt;

        protected SingleStreamRecorder(string table)
        {
            this.table = table;
        }

        protected abstract bool BuildGraph(ChannelMapping channelMapping, out string reason);

        protected abstract bool Record(ChannelMapping channelMapping, string target);

        protected abstract void StopGraph();

        public override void LoadConfiguration(int captureSourceOID)
        {
            base.LoadConfiguration(captureSourceOID);
            foreach (object[] row in LoadRows("select device_instance from " + table + " where capture_source_oid=?"))
            {
                deviceInstance = Convert.ToInt32(row[0]);
            }
        }

        public override void SaveConfiguration(DbConnection connection, int captureSourceOID)
        {
            base.SaveConfiguration(connection, captureSourceOID);
            SaveRows(connection, table, "device_instance", new object[] { deviceInstance });
        }

        protected override int Open(ChannelMapping channelMapping, string target, out string reason)
        {
            if (!graphBuilt)
            {
                if (!BuildGraph(channelMapping, out reason))
                {
                    return 0;
                }
                graphBuilt = true;
            }
            return Switch(channelMapping, 0, target, out reason);
        }

        protected override int Switch(ChannelMapping channelMapping, int oldHandle, string target, out string reason)
        {
            if (!graphBuilt)
            {
                return Open(channelMapping, target, out reason);
            }
            reason = "Unable to tune " + deviceName + " or record to " + target;
            if (!Record(channelMapping, target))
            {
                return 0;
            }
            streams.Remove(oldHandle);
            return NewHandle();
        }

        protected override void Close(int streamHandle)
        {
        }

        protected override void Release()
        {
            if (graphBuilt)
            {
                StopGraph();
                graphBuilt = false;
            }
        }
    }
}
