using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

using NUtility;

namespace NShared
{
    /// <summary>
    /// What the recorders of NShared share: the capture source they belong to (its name is the
    /// device's name, its source type the device's kind), the streams they run, each kept under its
    /// handle with the channel mapping it carries, and their configuration rows. A subclass opens,
    /// switches and closes the streams on its device.
    /// </summary>
    public abstract class RecorderBase : IRecorder
    {
        protected int captureSourceOID;
        protected string deviceName = "";
        protected string sourceType = "";
        /// <summary>
        /// Which of the devices of that name this is (0 for the first).
        /// </summary>
        internal int deviceInstance;
        protected Dictionary<int, ChannelMapping> streams = new Dictionary<int, ChannelMapping>();
        private int nextHandle = 1;

        /// <summary>
        /// Starts a stream of the mapping into target; returns its handle, or 0 with the reason.
        /// </summary>
        protected abstract int Open(ChannelMapping channelMapping, string target, out string reason);

        /// <summary>
        /// Ends one stream; the device itself is released by Release once no stream is left.
        /// </summary>
        protected abstract void Close(int streamHandle);

        protected abstract void Release();

        /// <summary>
        /// Whether a stream of wanted can run beside the running one on this device: not on a device
        /// with one stream.
        /// </summary>
        protected virtual bool CanShare(ChannelMapping running, ChannelMapping wanted)
        {
            return false;
        }

        /// <summary>
        /// Moves the stream of oldHandle to the new mapping and target under a new handle, or starts
        /// a new one; returns the handle, or 0 with the reason.
        /// </summary>
        protected virtual int Switch(ChannelMapping channelMapping, int oldHandle, string target, out string reason)
        {
            return Open(channelMapping, target, out reason);
        }

        /// <summary>
        /// Handles of recorders that have none from their device.
        /// </summary>
        protected int NewHandle()
        {
            return nextHandle++;
        }

        public virtual void LoadConfiguration(int captureSourceOID)
        {
            this.captureSourceOID = captureSourceOID;
            foreach (object[] row in LoadRows("select name, source_type from CAPTURE_SOURCE where oid=?"))
            {
                deviceName = (string)row[0];
                sourceType = (string)row[1];
            }
        }

        public virtual void SaveConfiguration(DbConnection connection, int captureSourceOID)
        {
            this.captureSourceOID = captureSourceOID;
        }

        /// <summary>
        /// The rows the query (with one parameter, the capture source's oid) returns.
        /// </summary>
        protected List<object[]> LoadRows(string sql)
        {
            List<object[]> rows = new List<object[]>();
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                DbCommand command = dbHelper.CreateCommand(connection, sql);
                AddParameter(command, captureSourceOID);
                DbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                Logger.Error("Unexpected error loading the recorder configuration: " + ex.ToString());
            }
            dbHelper.FreeConnection(connection);
            return rows;
        }

        /// <summary>
        /// Replaces the capture source's rows of a recorder table with the given rows, each holding
        /// the values of columns.
        /// </summary>
        protected void SaveRows(DbConnection connection, string table, string columns, params object[][] rows)
        {
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbCommand delete = dbHelper.CreateCommand(connection, "delete from " + table + " where capture_source_oid=?");
            AddParameter(delete, captureSourceOID);
            delete.ExecuteNonQuery();
            foreach (object[] row in rows)
            {
                DbCommand insert = dbHelper.CreateCommand(connection, "insert into " + table + " (capture_source_oid, " + columns + ") values (?" + new string(',', row.Length).Replace(",", ", ?") + ")");
                AddParameter(insert, captureSourceOID);
                foreach (object value in row)
                {
                    AddParameter(insert, value);
                }
                insert.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds the next positional parameter; each gets its own name, which Mono's SQLite needs.
        /// </summary>
        internal static void AddParameter(DbCommand command, object value)
        {
            DbParameter parameter = DatabaseHelper.GetInstance().GetDatabaseParameter("@p" + command.Parameters.Count, value is int ? DbType.Int32 : DbType.String);
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// The recorders have no settings dialog unless they say otherwise.
        /// </summary>
        public virtual Form GetSettingsForm()
        {
            return null;
        }

        /// <summary>
        /// The channel scan of a recorder that is an IChannelScannerSource; none for the others.
        /// </summary>
        public Form GetScanningForm()
        {
            IChannelScannerSource scannerSource = this as IChannelScannerSource;
            if (scannerSource == null)
            {
                return null;
            }
            return new ChannelScanForm(scannerSource, deviceName);
        }

        /// <summary>
        /// Possible when the channel is mapped to this capture source and every running stream but
        /// ignoreHandle can run beside it.
        /// </summary>
        public bool IsLiveTVPossibleNow(Channel channel, int ignoreHandle)
        {
            ChannelMapping wanted = channel.GetChannelMapping(captureSourceOID);
            if (wanted == null)
            {
                return false;
            }
            foreach (KeyValuePair<int, ChannelMapping> stream in streams)
            {
                if (stream.Key != ignoreHandle && !CanShare(stream.Value, wanted))
                {
                    return false;
                }
            }
            return true;
        }

        public int StartStream(ChannelMapping channelMapping, string target, out string reason)
        {
            foreach (ChannelMapping running in streams.Values)
            {
                if (!CanShare(running, channelMapping))
                {
                    reason = deviceName + " is in use";
                    return 0;
                }
            }
            int handle = Open(channelMapping, target, out reason);
            return Started(handle, channelMapping, ref reason);
        }

        public int SwitchStream(Channel channel, ChannelMapping channelMapping, int ignoreHandle, string target)
        {
            string reason = deviceName + " is in use";
            int handle = 0;
            if (IsLiveTVPossibleNow(channel, ignoreHandle))
            {
                handle = Switch(channelMapping, ignoreHandle, target, out reason);
            }
            Started(handle, channelMapping, ref reason);
            if (handle == 0)
            {
                Logger.Error("Unable to switch " + deviceName + " to " + target + ": " + reason);
            }
            return handle;
        }

        private int Started(int handle, ChannelMapping channelMapping, ref string reason)
        {
            if (handle != 0)
            {
                streams[handle] = channelMapping;
                reason = "";
            }
            else if (streams.Count == 0)
            {
                Release();
            }
            return handle;
        }

        public bool StopStream(int streamHandle)
        {
            if (!streams.Remove(streamHandle))
            {
                return false;
            }
            Close(streamHandle);
            if (streams.Count == 0)
            {
                Release();
            }
            return true;
        }

        public void StopAllStreams()
        {
            foreach (int handle in new List<int>(streams.Keys))
            {
                StopStream(handle);
            }
            Release();
        }

        public bool StreamsAreActive()
        {
            return streams.Count > 0;
        }

        public bool IsActiveHandle(int handle)
        {
            return streams.ContainsKey(handle);
        }

        public string GetStreamMetadata()
        {
            return "";
        }

        /// <summary>
        /// The device, so sources over the same device can be told apart from others.
        /// </summary>
        public string GetResourceIdentifier()
        {
            return deviceName + "#" + deviceInstance;
        }

        public string GetStatus()
        {
            return streams.Count == 0 ? "Idle" : streams.Count + " stream(s) running";
        }

        /// <summary>
        /// "Y" when the device can run more than one stream at once, else "N".
        /// </summary>
        public virtual string GetMultiAvailable()
        {
            return "N";
        }
    }
}
