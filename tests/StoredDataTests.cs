/*
 * Tests NUtility's stored-data classes against the shared SQLite test database in
 * TestData.Directory: channels with mappings and groups, EPG events, scheduled and recurring
 * recordings, recently deleted entries and VOD lists. xUnit builds a new instance for each test,
 * so the constructor brings the schema up to date before every test. The helpers write rows the
 * tests then load back. SavedEvent inserts EPG_EVENT rows with raw SQL, and SavedRecording also
 * creates the recording's file on disk. The database outlives single tests, so tests use distinct
 * names, sources and unique IDs, and check with Contains or filters rather than exact totals. One
 * test points SettingsHelper at a fresh folder and must restore the shared directory in its
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using NShared;
using NUtility;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stored-data jobs of NUtility on the shared test database, with its schema made by
    /// UpdateManager.DoDatabaseUpdates.
    /// </summary>
    public class StoredDataTests
    {
        /// <summary>
        /// Kept so the test that switches to a new database folder can switch back. It also locates
        /// the log file and the database file path.
        /// </summary>
        private readonly string data = TestData.Directory;
        /// <summary>
        /// Midnight UTC of today plus two days and twenty hours. For a run at 09:15, this is 20:00
        /// two days later, so recordings start in the future and whole-hour offsets give clean time
        /// windows.
        /// </summary>
        private static readonly DateTime Soon = DateTime.UtcNow.Date.AddDays(2).AddHours(20);

        /// <summary>
        /// Runs before each test, so repeated updates on an existing database must do no harm,
        /// which the first test also checks.
        /// </summary>
        public StoredDataTests()
        {
            UpdateManager.DoDatabaseUpdates();
        }

        private static object Scalar(string sql)
        {
            DatabaseHelper helper = DatabaseHelper.GetInstance();
            DbConnection connection = helper.GetConnection();
            try
            {
                return helper.CreateCommand(connection, sql).ExecuteScalar();
            }
            finally
            {
                helper.FreeConnection(connection);
            }
        }

        /// <summary>
        /// Number 7 and Minor 2 show as "7.2". Each capture source gets one mapping whose tuning
        /// XML carries the source number as service_id, and the second argument is 40 plus the
        /// source. Save gives the channel its OID.
        /// </summary>
        private static Channel SavedChannel(string name, params int[] captureSources)
        {
            Channel channel = new Channel();
            channel.Name = name;
            channel.Number = 7;
            channel.Minor = 2;
            foreach (int source in captureSources)
                channel.SetChannelMapping(source, new ChannelMapping(source, 40 + source, "<tuning><type>DVB-T</type><service_id>" + source + "</service_id></tuning>", 1));
            channel.Save();
            return channel;
        }

        /// <summary>
        /// Nothing in the code stores EPG events (the guide sources do), so the rows are written
        /// here; the columns left out take the schema's defaults.
        /// </summary>
        private static int SavedEvent(int channelOID, string title, DateTime start, string uniqueID)
        {
            // Columns left out take the schema's defaults, and genres is the literal 'Drama;News',
            // which reads back as two genres. Each event lasts one hour from start.
            DatabaseHelper helper = DatabaseHelper.GetInstance();
            DbConnection connection = helper.GetConnection();
            try
            {
                DbCommand insert = helper.CreateCommand(connection, "insert into EPG_EVENT (channel_oid, title, start_time, end_time, unique_id, genres) values (?, ?, ?, ?, ?, 'Drama;News')");
                object[] values = { channelOID, title, start, start.AddHours(1), uniqueID };
                DbType[] types = { DbType.Int32, DbType.String, DbType.DateTime, DbType.DateTime, DbType.String };
                // The values and types arrays are parallel, and parameters are added in the order
                // of the positional '?' placeholders, so index i binds to the i-th '?'.
                for (int i = 0; i < values.Length; i++)
                {
                    insert.Parameters.Add(helper.GetDatabaseParameter("@p" + i, types[i]));
                    insert.Parameters[i].Value = values[i];
                }
                insert.ExecuteNonQuery();
                // Read on the same connection and before it is freed, because SQLite's last
                // inserted row ID belongs to the connection that did the insert.
                return Convert.ToInt32(helper.GetNewIdentity(connection));
            }
            finally
            {
                helper.FreeConnection(connection);
            }
        }

        /// <summary>
        /// Writes an empty file at the recording's Filename, because loading a completed recording
        /// looks for its file. The test further down shows that a missing file makes the recording
        /// load as null. Capture source 900 and channel 3 "Three" are fixed for every recording
        /// made here.
        /// </summary>
        private static ScheduledRecording SavedRecording(string name, RecordingStatus status, int recurrenceOID, string eventDetails)
        {
            string file = Path.Combine(TestData.Directory, name + ".ts");
            File.WriteAllText(file, "");
            ScheduledRecording recording = new ScheduledRecording();
            recording.Name = name;
            recording.Filename = file;
            recording.Status = status;
            recording.CaptureSourceOID = 900;
            recording.ChannelOID = 3;
            recording.ChannelName = "Three";
            recording.StartTime = Soon;
            recording.EndTime = Soon.AddHours(1);
            recording.RecurrenceOID = recurrenceOID;
            recording.CachedEventDetails = eventDetails;
            recording.Save();
            return recording;
        }

        /// <summary>
        /// Collects OIDs so membership can be asserted without comparing whole objects.
        /// </summary>
        private static List<int> OIDs(List<ScheduledRecording> recordings)
        {
            List<int> oids = new List<int>();
            foreach (ScheduledRecording recording in recordings)
            {
                oids.Add(recording.OID);
            }
            return oids;
        }

        private static List<string> Names(List<Channel> channels)
        {
            List<string> names = new List<string>();
            foreach (Channel channel in channels)
            {
                names.Add(channel.Name);
            }
            return names;
        }

        /// <summary>
        /// Description and Source stay unset; SaveAll supplies the source.
        /// </summary>
        private static VOD NewVOD(string name, string groupName, string url)
        {
            VOD vod = new VOD();
            vod.Name = name;
            vod.GroupName = groupName;
            vod.URL = url;
            return vod;
        }

        [Fact]
        public void StartSequenceMakesEveryTableAndUpdatesAreRepeatable()
        {
            // A unique empty folder, so DoDatabaseUpdates has to build the whole schema from
            // nothing.
            string folder = Path.Combine(Path.GetTempPath(), "telbenor-newdb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // Directory and filename are set before the updates run, so the new capture.db3 is
                // made in the new folder.
                SettingsHelper.SetDataDirectory(folder);
                SettingsHelper.SetDatabaseFilename("capture.db3");
                UpdateManager.DoDatabaseUpdates();

                string[] tables = { "CHANNEL", "CHANNEL_MAPPING", "CHANNEL_GROUP", "CHANNEL_GROUP_NAME", "EPG_EVENT",
                    "SCHEDULED_RECORDING", "RECURRING_RECORDING", "RECENTLY_DELETED", "VOD", "PLAYBACK_POSITION", "EPG_GENRE",
                    "CAPTURE_SOURCE", "ANALOG_RECORDER", "HDPVR_RECORDER", "DIGITAL_RECORDER", "DIGITAL_RECORDER_LNB" };
                DatabaseHelper helper = DatabaseHelper.GetInstance();
                DbConnection connection = helper.GetConnection();
                try
                {
                    // One command is reused and only its parameter value changes for each table.
                    // SQLite's count(*) comes back as a long, hence 1L.
                    DbCommand count = helper.CreateCommand(connection, "select count(*) from sqlite_master where type='table' and name=?");
                    count.Parameters.Add(helper.GetDatabaseParameter("@name", DbType.String));
                    foreach (string table in tables)
                    {
                        count.Parameters[0].Value = table;
                        Assert.Equal(1L, count.ExecuteScalar());
                    }
                }
                finally
                {
                    helper.FreeConnection(connection);
                }
                // user_version holds the schema version the updates reached, at least 1 after a
                // full run.
                long version = (long)Scalar("PRAGMA user_version");
                Assert.True(version >= 1);

                // An older database: the updates run again over tables that hold data, twice.
                List<VOD> old = new List<VOD>();
                // A row in VOD, so the rerun updates go over a table that holds data.
                old.Add(NewVOD("Kept", "", ""));
                VOD.SaveAll("old", old);
                // Resetting the version to 0 makes the next run treat the file as an old database.
                // The second run starts from the current version. Both must end at the same
                // version and keep the row.
                Scalar("PRAGMA user_version = 0");
                UpdateManager.DoDatabaseUpdates();
                UpdateManager.DoDatabaseUpdates();
                Assert.Equal(version, (long)Scalar("PRAGMA user_version"));
                Assert.Equal("Kept", Assert.Single(VOD.LoadAll()).Name);
            }
            finally
            {
                // Restores the shared data directory before the folder is deleted, so later tests
                // use the shared database again.
                SettingsHelper.SetDataDirectory(data);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ChannelsWithMappingsAndGroupsAreSavedLoadedAndDeleted()
        {
            // Mappings for sources 11 and 12, so lookups by capture source and by tuning each have
            // one mapping to find.
            Channel channel = SavedChannel("Channel Job", 11, 12);
            Channel loaded = Channel.LoadByOID(channel.OID);
            Assert.Equal("Channel Job", loaded.Name);
            Assert.Equal("7.2", loaded.FormattedNumber);
            Assert.Equal(2, loaded.Mappings.Count);
            Assert.Equal(12, loaded.GetChannelMapping(12).SID);
            Assert.Contains("Channel Job", Names(Channel.LoadForCaptureSource(11)));
            // The stored tuning XML of mapping 11 is enough to find the channel again.
            Assert.Equal(channel.OID, Channel.LoadForFromTuning(loaded.GetChannelMapping(11).Tuning).OID);

            loaded.Name = "Channel Job renamed";
            loaded.Save();
            Assert.Equal("Channel Job renamed", Channel.LoadByOID(channel.OID).Name);

            // Group membership is saved per group name from a list of channels.
            List<Channel> members = new List<Channel>();
            members.Add(channel);
            Channel.SaveGroupMemberships("Job group", members);
            Assert.Contains("Job group", Channel.GetChannelGroups());
            Assert.Equal(channel.OID, Assert.Single(Channel.LoadForGroup("Job group")).OID);

            // Removing one mapping leaves the channel in place. Deleting the channel then also
            // removes its group membership, so the group's list comes back empty.
            loaded.DeleteMapping(11);
            Assert.Null(Channel.LoadByOID(channel.OID).GetChannelMapping(11));
            loaded.Delete();
            Assert.Null(Channel.LoadByOID(channel.OID));
            Assert.Empty(Channel.LoadForGroup("Job group"));
        }

        [Fact]
        public void GuideQueriesFindEventsByChannelAndTime()
        {
            // Events start at Soon and Soon+1h, and each lasts an hour. The window from 30 to 90
            // minutes overlaps both. The window from 70 to 80 minutes overlaps only the second,
            // because the first ends at 60.
            Channel channel = SavedChannel("Guide Channel", 21);
            int first = SavedEvent(channel.OID, "Guide Show", Soon, "guide-1");
            SavedEvent(channel.OID, "Guide Later", Soon.AddHours(1), "guide-2");

            List<EPGEvent> window = EPGEvent.GetListingsForTimePeriodForChannel(channel, Soon.AddMinutes(30), Soon.AddMinutes(90));
            Assert.Equal(2, window.Count);
            Assert.Equal("Guide Show", window[0].Title);
            Assert.Equal("Guide Later", window[1].Title);
            // The stored 'Drama;News' is split into two genres in order.
            Assert.Equal(new[] { "Drama", "News" }, window[0].Genres);

            Dictionary<Channel, List<EPGEvent>> guide = EPGEvent.GetListingsForTimePeriod(Soon.AddMinutes(70), Soon.AddMinutes(80));
            List<EPGEvent> found = null;
            // The shared database may list other channels, so only this channel's entry is taken.
            foreach (KeyValuePair<Channel, List<EPGEvent>> listing in guide)
            {
                if (listing.Key.OID == channel.OID)
                {
                    found = listing.Value;
                }
            }
            Assert.Equal("Guide Later", Assert.Single(found).Title);

            Assert.Equal(first, EPGEvent.LoadByUniqueID("guide-1").OID);
            Assert.Equal(Soon, EPGEvent.LoadByOID(first).StartTime);
            Assert.Equal("guide-2", Assert.Single(EPGEvent.LoadByName("Guide Later")).UniqueID);
            // Matches on channel, title and a start time within one minute either side of Soon.
            Assert.Equal(first, EPGEvent.LoadByNameAndTime(channel.OID, "Guide Show", Soon.AddMinutes(-1), Soon.AddMinutes(1)).OID);
            Assert.Equal(2, EPGEvent.LoadByNameLike("Guide").Count);
        }

        [Fact]
        public void ScheduledRecordingsArePendingCompletedOrByStatus()
        {
            // One recording for each status the loaders tell apart.
            ScheduledRecording pending = SavedRecording("Pending job", RecordingStatus.STATUS_PENDING, 0, "");
            ScheduledRecording completed = SavedRecording("Completed job", RecordingStatus.STATUS_COMPLETED, 0, "");
            ScheduledRecording failed = SavedRecording("Failed job", RecordingStatus.STATUS_COMPLETED_WITH_ERROR, 0, "");

            // LoadAll(true) keeps pending recordings and leaves out completed ones. LoadCompleted
            // takes both completed and completed-with-error.
            Assert.Contains(pending.OID, OIDs(ScheduledRecording.LoadAll(true)));
            Assert.DoesNotContain(completed.OID, OIDs(ScheduledRecording.LoadAll(true)));
            List<int> done = OIDs(ScheduledRecording.LoadCompleted());
            Assert.Contains(completed.OID, done);
            Assert.Contains(failed.OID, done);
            Assert.DoesNotContain(pending.OID, done);
            // 900 is the capture source SavedRecording gives every recording.
            Assert.Contains(pending.OID, OIDs(ScheduledRecording.LoadPendingForCaptureSource(900)));

            pending.Status = RecordingStatus.STATUS_IN_PROGRESS;
            pending.Save();
            ScheduledRecording loaded = ScheduledRecording.LoadByOID(pending.OID);
            Assert.Equal(RecordingStatus.STATUS_IN_PROGRESS, loaded.Status);
            Assert.Equal(Soon, loaded.StartTime);
            Assert.Equal("Three", loaded.ChannelName);

            // After Delete, a load by OID returns null.
            loaded.Delete();
            Assert.Null(ScheduledRecording.LoadByOID(pending.OID));

            // A completed recording whose file was renamed is saved under the new name while
            // loading; one whose file is gone is dropped.
            string renamed = Path.ChangeExtension(completed.Filename, ".mkv");
            // The completed recording's file now exists only under a .mkv name. Once that file is
            // deleted too, the recording no longer loads.
            File.Move(completed.Filename, renamed);
            Assert.Equal(renamed, ScheduledRecording.LoadByOID(completed.OID).Filename);
            File.Delete(renamed);
            Assert.Null(ScheduledRecording.LoadByOID(completed.OID));
        }

        [Fact]
        public void RecurringRuleIsMadeFromAnEPGEventAndDeleted()
        {
            Channel channel = SavedChannel("Rule Channel", 31);
            // The event is read back by OID, so its times and ChannelOID are the stored values.
            EPGEvent evt = EPGEvent.LoadByOID(SavedEvent(channel.OID, "Rule Show", Soon, "rule-1"));
            RecurringRecording rule = new RecurringRecording();
            rule.Name = evt.Title;
            // Times go in round-trip "o" format, so the StartTime parsed from the rules equals the
            // event's StartTime exactly.
            rule.MatchRules = "<Rules><EPGTitle>" + evt.Title + "</EPGTitle><ChannelOID>" + evt.ChannelOID + "</ChannelOID><ChannelName>" + channel.Name +
                "</ChannelName><StartTime>" + evt.StartTime.ToString("o") + "</StartTime><EndTime>" + evt.EndTime.ToString("o") +
                "</EndTime><PrePadding>1</PrePadding><PostPadding>2</PostPadding><Quality>0</Quality><Keep>0</Keep></Rules>";
            rule.Save();
            ScheduledRecording episode = SavedRecording("Rule Show", RecordingStatus.STATUS_PENDING, rule.OID, evt.ToString());
            // An entry tied to the rule's OID, which deleting the rule is expected to clear.
            RecentlyDeleted.AddRecentlyDeleted("rule-1", rule.OID, 0, DateTime.Now);

            RecurringRecording loaded = RecurringRecording.LoadByOID(rule.OID);
            Assert.Equal("Rule Show", loaded.EPGTitle);
            Assert.Equal(channel.OID, loaded.Channel.OID);
            Assert.Equal(evt.StartTime, loaded.StartTime);
            // The loaded rule's Priority is expected to equal its OID.
            Assert.Equal(rule.OID, loaded.Priority);
            Assert.True(loaded.IsValid(ScheduledRecording.LoadByOID(episode.OID)));
            // Setters change the rule in memory only, and the same values read back, including
            // text with an ampersand and quotes.
            loaded.StartTime = evt.StartTime.AddHours(1);
            Assert.Equal(evt.StartTime.AddHours(1), loaded.StartTime);
            loaded.AdvancedRules = "title like 'Rule & Show'";
            loaded.OnlyNewEpisodes = true;
            Assert.Equal("title like 'Rule & Show'", loaded.AdvancedRules);

            // A rule the database refuses (no name) says so in the log.
            Logger.SetLogFileName(Path.Combine("logs", "rules.log"));
            // A rule with no name fails to save. Its OID stays 0 and the error is written to the
            // log, whose relative path is resolved under the data directory.
            RecurringRecording unnamed = new RecurringRecording();
            unnamed.Save();
            Assert.Equal(0, unnamed.OID);
            Assert.Contains("Unexpected error saving RecurringRecording", File.ReadAllText(Path.Combine(data, "logs", "rules.log")));

            // Deleting the rule also removes its scheduled episode and its recently deleted entry.
            loaded.Delete();
            Assert.Null(RecurringRecording.LoadByOID(rule.OID));
            Assert.Null(ScheduledRecording.LoadByOID(episode.OID));
            Assert.DoesNotContain("rule-1", RecentlyDeleted.GetRecentlyDeleted());
        }

        [Fact]
        public void DeletedRecordingIsRememberedUntilPurged()
        {
            // The cached event details come from EPGEvent.ToString and carry the unique ID
            // "deleted-1". Deleting the recording remembers that ID, and a purge keeps an entry
            // this recent.
            ScheduledRecording recording = SavedRecording("Deleted job", RecordingStatus.STATUS_COMPLETED, 0, new EPGEvent(3, "Deleted job", "", "", Soon, Soon.AddHours(1), "deleted-1").ToString());
            recording.Delete();
            Assert.Contains("deleted-1", RecentlyDeleted.GetRecentlyDeleted());

            RecentlyDeleted.PurgeOldDeletes();
            Assert.Contains("deleted-1", RecentlyDeleted.GetRecentlyDeleted());
        }

        /// <summary>
        /// libc's readlink fills the buffer with a link's target and returns its length with no
        /// terminating zero. It is used on Linux's /proc/self/fd.
        /// </summary>
        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        /// <summary>
        /// The descriptors this process holds on the database files: a connection freed while its
        /// reader is open stays open.
        /// </summary>
        private int OpenDatabaseFiles()
        {
            // Each entry in /proc/self/fd is a descriptor this process holds. Its link target is
            // the opened file's path.
            int count = 0;
            byte[] target = new byte[4096];
            foreach (string fd in Directory.GetFiles("/proc/self/fd"))
            {
                int length = readlink(fd, target, target.Length);
                // The prefix is data followed by capture.db3 with no separator added, so data must
                // end in one. Side files such as capture.db3-journal match and are counted too.
                if (length > 0 && Encoding.UTF8.GetString(target, 0, length).StartsWith(data + "capture.db3"))
                {
                    count++;
                }
            }
            return count;
        }

        [Fact]
        public void VODEntriesAreReplacedPerSourceAndLoaded()
        {
            // Two sources share the group "vod-films". The name " Film A " is expected to load
            // trimmed, and films load in the order A then B.
            List<VOD> a = new List<VOD>();
            a.Add(NewVOD(" Film A ", "vod-films", "a.ts"));
            a.Add(NewVOD("Show A", "vod-shows", ""));
            VOD.SaveAll("vod-a", a);
            List<VOD> b = new List<VOD>();
            b.Add(NewVOD("Film B", "vod-films", ""));
            // A null description must save without error.
            b[0].Description = null;
            VOD.SaveAll("vod-b", b);

            List<VOD> films = VOD.LoadAll("vod-films");
            Assert.Equal(2, films.Count);
            Assert.Equal("Film A", films[0].Name);
            Assert.Equal("Film B", films[1].Name);
            Assert.Equal("a.ts", VOD.Load(films[0].OID).URL);
            // Reading the list leaves no connection to the database open behind it.
            int open = OpenDatabaseFiles();
            VOD.LoadAll("vod-films");
            Assert.True(OpenDatabaseFiles() <= open);

            // Saving an empty list for "vod-a" removes that source's entries and leaves "vod-b"
            // alone.
            VOD.SaveAll("vod-a", new List<VOD>());
            List<string> left = new List<string>();
            foreach (VOD vod in VOD.LoadAll())
            {
                // Only test sources are kept, because the shared database may hold other VOD rows.
                if (vod.Source.StartsWith("vod-"))
                {
                    left.Add(vod.Name);
                }
            }
            Assert.Equal(new[] { "Film B" }, left);
        }

        [Fact]
        public void RecordingWithoutChannelNameOrEventDetailsLoads()
        {
            // Leaves ChannelName and CachedEventDetails unset, so loading must cope with their
            // empty columns.
            ScheduledRecording recording = new ScheduledRecording();
            recording.Name = "No details";
            recording.StartTime = Soon;
            recording.EndTime = Soon;
            recording.Save();
            Assert.NotNull(ScheduledRecording.LoadByOID(recording.OID));
        }

        [Fact]
        public void ColourFlagsAreSaved()
        {
            // Red and Blue are set; the array order is Red, Green, Yellow, Blue.
            ScheduledRecording recording = new ScheduledRecording();
            recording.Name = "Colours";
            recording.StartTime = Soon;
            recording.EndTime = Soon;
            recording.Red = true;
            recording.Blue = true;
            recording.Save();
            ScheduledRecording loaded = ScheduledRecording.LoadByOID(recording.OID);
            Assert.Equal(new[] { true, false, false, true }, new[] { loaded.Red, loaded.Green, loaded.Yellow, loaded.Blue });

            // Turning one flag off and another on checks that a second save overwrites the stored
            // flags.
            loaded.Red = false;
            loaded.Yellow = true;
            loaded.Save();
            loaded = ScheduledRecording.LoadByOID(recording.OID);
            Assert.Equal(new[] { false, false, true, true }, new[] { loaded.Red, loaded.Green, loaded.Yellow, loaded.Blue });
        }

        /// <summary>
        /// Groups set on a channel are saved with it; a channel whose groups were read and that is
        /// saved again keeps its place in them.
        /// </summary>
        [Fact]
        public void ChannelGroupsAreSavedWithTheChannelInTheirOrder()
        {
            // Groups set on the channel are written by Save itself rather than by
            // SaveGroupMemberships.
            Channel alpha = SavedChannel("Alpha One", 41);
            alpha.Groups = new List<string>();
            alpha.Groups.Add("Saved group");
            alpha.Save();
            Assert.Equal(new[] { "Saved group" }, Channel.LoadByOID(alpha.OID).Groups);
            Assert.Equal(alpha.OID, Assert.Single(Channel.LoadForGroup("Saved group")).OID);

            Channel beta = SavedChannel("Beta Two", 42);
            List<Channel> favourites = new List<Channel>();
            favourites.Add(beta);
            favourites.Add(alpha);
            // Beta is listed before Alpha, and that order must survive Alpha being renamed and
            // saved again.
            Channel.SaveGroupMemberships("Saved favourites", favourites);
            Channel renamed = Channel.LoadByOID(alpha.OID);
            Assert.Contains("Saved favourites", renamed.Groups);
            renamed.Name = "Alpha One HD";
            renamed.Save();
            Assert.Equal(new[] { "Beta Two", "Alpha One HD" }, Names(Channel.LoadForGroup("Saved favourites")));
        }

        /// <summary>
        /// Deleting a rule removes its future recordings and its waiting recording (a one-off whose
        /// quality holds the rule's OID); other one-offs and its past recordings stay.
        /// </summary>
        [Fact]
        public void DeletingARecurringRuleRemovesItsFutureAndWaitingRecordings()
        {
            // A bare rule whose match rules name only channel 0.
            RecurringRecording rule = new RecurringRecording();
            rule.Name = "Rule";
            rule.MatchRules = "<Rules><ChannelOID>0</ChannelOID></Rules>";
            rule.Save();
            ScheduledRecording future = SavedRecording("Rule future", RecordingStatus.STATUS_PENDING, rule.OID, "");
            ScheduledRecording past = SavedRecording("Rule past", RecordingStatus.STATUS_COMPLETED, rule.OID, "");
            // Started a day ago, so it counts as a past recording of the rule and is kept.
            past.StartTime = DateTime.UtcNow.AddDays(-1);
            past.Save();
            ScheduledRecording waiting = SavedRecording("Waiting", RecordingStatus.STATUS_PENDING, 0, "");
            // A one-off with no rule OID is tied to the rule only through its quality value, which
            // holds the rule's OID.
            waiting.Quality = (RecordingQuality)rule.OID;
            waiting.Save();
            ScheduledRecording oneOff = SavedRecording("One-off", RecordingStatus.STATUS_PENDING, 0, "");
            rule.Delete();
            Assert.Null(ScheduledRecording.LoadByOID(future.OID));
            Assert.Null(ScheduledRecording.LoadByOID(waiting.OID));
            Assert.NotNull(ScheduledRecording.LoadByOID(past.OID));
            Assert.NotNull(ScheduledRecording.LoadByOID(oneOff.OID));
        }

        [Fact]
        public void RecentlyDeletedKeepsTheGivenCreateDate()
        {
            // Created 200 days ago, so the purge removes it, unlike the fresh entry kept in the
            // earlier test.
            RecentlyDeleted.AddRecentlyDeleted("old-delete", 0, 2, DateTime.Now.AddDays(-200));
            RecentlyDeleted.PurgeOldDeletes();
            Assert.DoesNotContain("old-delete", RecentlyDeleted.GetRecentlyDeleted());
        }
    }
}
