using System;
using System.Collections.Generic;
using System.Data.Common;

using Native;
using NUtility;

namespace NShared.Visible
{
    /// <summary>
    /// A capture device TelbeNor records from (a row of CAPTURE_SOURCE): its name is the device's
    /// name, its source type the device's kind, and its recorder, named by type, keeps its own
    /// configuration keyed by the source's oid.
    /// </summary>
    public class CaptureSource
    {
        private int oid;
        private string name;
        private string sourceType;
        private IRecorder recorder;

        private CaptureSource(int oid, string name, string sourceType, IRecorder recorder)
        {
            this.oid = oid;
            this.name = name;
            this.sourceType = sourceType;
            this.recorder = recorder;
        }

        public int OID
        {
            get { return oid; }
        }

        public IRecorder Recorder
        {
            get { return recorder; }
        }

        public string SourceType
        {
            get { return sourceType; }
        }

        /// <summary>
        /// Stores the source (a new one gets its oid) and then its recorder's configuration.
        /// </summary>
        public void Save()
        {
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                DbCommand command = dbHelper.CreateCommand(connection, oid == 0
                    ? "insert into CAPTURE_SOURCE (name, source_type, recorder) values (?, ?, ?)"
                    : "update CAPTURE_SOURCE set name=?, source_type=?, recorder=? where oid=?");
                RecorderBase.AddParameter(command, name);
                RecorderBase.AddParameter(command, sourceType);
                RecorderBase.AddParameter(command, recorder.GetType().FullName);
                if (oid != 0)
                {
                    RecorderBase.AddParameter(command, oid);
                }
                command.ExecuteNonQuery();
                if (oid == 0)
                {
                    oid = Convert.ToInt32(dbHelper.GetNewIdentity(connection));
                }
                recorder.SaveConfiguration(connection, oid);
            }
            catch (Exception ex)
            {
                Logger.Error("Unexpected error saving capture source " + name + ": " + ex.ToString());
            }
            dbHelper.FreeConnection(connection);
        }

        /// <summary>
        /// Every capture source, with its recorder's configuration loaded. The recorder type is
        /// one of NShared's or a recorder plugin's; a source whose recorder cannot be found is
        /// left out.
        /// </summary>
        public static List<CaptureSource> LoadAll()
        {
            List<CaptureSource> sources = new List<CaptureSource>();
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                DbDataReader reader = dbHelper.CreateCommand(connection, "select oid, name, source_type, recorder from CAPTURE_SOURCE order by oid").ExecuteReader();
                while (reader.Read())
                {
                    string recorderName = reader.GetString(3);
                    Type type = typeof(CaptureSource).Assembly.GetType(recorderName);
                    if (type == null)
                    {
                        PluginRegistry.GetInstance().GetRecorderList().TryGetValue(recorderName, out type);
                    }
                    if (type == null)
                    {
                        Logger.Error("No recorder " + recorderName + " for capture source " + reader.GetString(1));
                        continue;
                    }
                    sources.Add(new CaptureSource(reader.GetInt32(0), reader.GetString(1), reader.GetString(2), (IRecorder)Activator.CreateInstance(type)));
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                Logger.Error("Unexpected error loading capture sources: " + ex.ToString());
            }
            dbHelper.FreeConnection(connection);
            foreach (CaptureSource source in sources)
            {
                source.recorder.LoadConfiguration(source.oid);
            }
            return sources;
        }

        /// <summary>
        /// Adds a source for each capture device the device layer reports that has none yet; the
        /// n-th device of a name belongs to the n-th source of that name.
        /// </summary>
        internal static void AddNewDevices()
        {
            Dictionary<string, int> sources = new Dictionary<string, int>();
            foreach (CaptureSource source in LoadAll())
            {
                int count;
                sources.TryGetValue(source.name, out count);
                sources[source.name] = count + 1;
            }
            Dictionary<string, int> instances = new Dictionary<string, int>();
            foreach (CaptureDevice device in CaptureDevice.GetDevices())
            {
                int instance;
                instances.TryGetValue(device.Name, out instance);
                instances[device.Name] = instance + 1;
                int existing;
                sources.TryGetValue(device.Name, out existing);
                if (existing > instance)
                {
                    continue;
                }
                RecorderBase recorder = device.Kind == "Analog" ? new AnalogRecorder()
                    : device.Kind == "HDPVR" ? new HDPVRRecorder()
                    : device.Kind == "HDHomeRun" ? (RecorderBase)new HDHomeRunRecorder()
                    : new DigitalRecorder();
                recorder.deviceInstance = instance;
                new CaptureSource(0, device.Name, device.Kind, recorder).Save();
                Logger.Info("Added capture source " + device.Name + " (" + device.Kind + ")");
            }
        }
    }
}
