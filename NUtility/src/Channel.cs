/*
 * Represents a channel stored in the CHANNEL table and carries its EPG ids, one ChannelMapping per
 * capture source, and a list of group names that is loaded on first use. The static loaders join
 * CHANNEL with CHANNEL_MAPPING, ordered by number and minor, and fold consecutive rows that share
 * a channel oid into one Channel, with one mapping per row. SaveAll writes channels inside one
 * transaction: it inserts a channel whose oid is 0 and copies the new identity back into oid, or
 * updates an existing one. It then rewrites each in-memory mapping and, when the group list was
 * read or set, the channel's group memberships. Channel icons are found by a cleaned channel name
 * in the local data directory and, in client mode, on a configured share. They are cached per oid
 * in a static dictionary that all instances share.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using System.Data.Sql;
using System.Collections.Generic;
using System.Text;

namespace NUtility
{
    /// <summary>
    /// A channel row plus its mappings, keyed by capture source oid, so a channel holds at most one
    /// mapping per source; an oid of 0 marks a channel not yet written to the database.
    /// </summary>
    [Serializable]
    public class Channel
    {
        /// <summary>
        /// Gets the icon
        /// </summary>
        public Image Icon
        {
            get
            {
                // The icon goes through the static cache keyed by OID, so every Channel object
                // with the same OID gets the same Image, and a channel with no icon file is cached
                // as null and not searched for again.
                return GetIconFromCache(this);
            }
        }
        /// <summary>
        /// UOID
        /// </summary>
        private int oid;
        /// <summary>
        /// Name
        /// </summary>
        private string name;
        /// <summary>
        /// Our local channel number
        /// </summary>
        private int number;

        /// <summary>
        /// Id for EPG service
        /// </summary>
        private string epgSource = "";
        /// <summary>
        /// Local id for EPG service
        /// </summary>
        private string epgMapping = "";

        /// <summary>
        /// Sub channel number
        /// </summary>
        private int minor;


        /// <summary>
        /// Map of capture source oid to channel mapping 
        /// </summary>
        private Dictionary<int, ChannelMapping> captureSourceChannelMappings = new Dictionary<int, ChannelMapping>();


        // Getters and setters
        public int OID
        {
            // Zero means the channel has not been saved; SaveAll inserts it and then replaces this
            // value with the new identity, and the static loaders use 0 as their start value.
            get { return oid; }
            set { oid = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        public int Minor
        {
            get { return minor; }
            set { minor = value; }
        }

        /// <summary>
        /// Returns the number formatted with the sub channel number
        /// </summary>
        public string FormattedNumber
        {
            get
            {
                string formatted = number.ToString();
                // A minor of 0 means there is no sub channel: number 7 with minor 2 gives "7.2",
                // and number 7 with minor 0 gives "7".
                if (minor != 0)
                    formatted += "." + minor;
                return formatted;
            }
        }
        public string EPGSource
        {
            get { return epgSource; }
            set { epgSource = value; }
        }
        public string EPGMapping
        {
            get { return epgMapping; }
            set { epgMapping = value; }
        }
        public override string ToString()
        {
            // Only the major number is shown, so channel 7.2 named News prints as "7 - News".
            return number + " - " + name;
        }
        public List<ChannelMapping> Mappings
        {
            get
            {
                // Builds a new list on every call, so adding to or removing from it does not
                // change the channel; use SetChannelMapping or DeleteMapping for that. The order
                // follows the dictionary's enumeration.
                List<ChannelMapping> mappings = new List<ChannelMapping>();
                foreach (ChannelMapping mapping in captureSourceChannelMappings.Values)
                {
                    mappings.Add(mapping);
                }
                return mappings;
            }
        }
        /// <summary>
        /// Returns a channel mapping
        /// </summary>
        /// <param name="captureSourceOID">capture sournce oid</param>
        /// <returns></returns>
        public ChannelMapping GetChannelMapping(int captureSourceOID)
        {
            // Returns null when the channel has no mapping for that source, including when the
            // channel came from a loader filtered to another source.
            if (captureSourceChannelMappings.ContainsKey(captureSourceOID))
                return captureSourceChannelMappings[captureSourceOID];
            return null; 
        }

        /// <summary>
        /// Sets a channel mapping
        /// </summary>
        /// <param name="captureSourceOID">capture source oid</param>
        /// <param name="channelMapping">channel mapping</param>
        public void SetChannelMapping(int captureSourceOID, ChannelMapping channelMapping)
        {
            // The indexer replaces any mapping already held for that source instead of throwing.
            // The change lives only in memory until SaveAll or Save writes it.
            captureSourceChannelMappings[captureSourceOID] = channelMapping;
        }

        /// <summary>
        /// Save the specified list of group memberships
        /// </summary>
        /// <param name="channels"></param>
        public static void SaveGroupMemberships(string group, List<Channel> channels)
        {
            // Replaces the whole membership of one group with the given channels, in list order,
            // creating the group name first if it does not exist.
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                // gather up a list of groups into a nice dictionary for reference later on
                Dictionary<string, int> groups = new Dictionary<string, int>();
                string query = "select * from CHANNEL_GROUP_NAME";
                DbCommand command = dbHelper.CreateCommand(connection, query);
                DbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Maps each group name to its oid; if two rows share a name, the one read last
                    // wins.
                    groups[reader.GetString(reader.GetOrdinal("name"))] = reader.GetInt32(reader.GetOrdinal("oid"));
                }
                reader.Close();


                // The transaction begins only after the reader is closed, and each command below
                // is attached to it after Prepare.
                DbTransaction transaction = connection.BeginTransaction();


                DbCommand groupInsertCommand = dbHelper.CreateCommand(connection, "insert into CHANNEL_GROUP_NAME (name) values (?)");
                groupInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@name", DbType.String));
                groupInsertCommand.Prepare();
                groupInsertCommand.Transaction = transaction;

                DbCommand groupMembershipInsertCommand = dbHelper.CreateCommand(connection, "insert into CHANNEL_GROUP (channel_oid, group_oid, sort) values (?,?,?)");
                groupMembershipInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@channel_oid", DbType.Int32));
                groupMembershipInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@group_oid", DbType.Int32));
                groupMembershipInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@sort", DbType.Int32));
                groupMembershipInsertCommand.Prepare();
                groupMembershipInsertCommand.Transaction = transaction;

                DbCommand channelGroupDeleteCommand = dbHelper.CreateCommand(connection, "delete from CHANNEL_GROUP where group_oid=?");
                // The values are set by index below, in the order of the ? placeholders; this
                // statement has only the group oid.
                channelGroupDeleteCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@channel_oid", DbType.Int32));
                channelGroupDeleteCommand.Prepare();
                channelGroupDeleteCommand.Transaction = transaction;

                // Delete all memberships
                int groupOID = 0;
                // An existing group first loses all its rows in CHANNEL_GROUP; an unknown name
                // gets a CHANNEL_GROUP_NAME row, and its oid is read back on the same connection
                // for the membership rows.
                if (groups.ContainsKey(group))
                {
                    groupOID = groups[group];
                    channelGroupDeleteCommand.Parameters[0].Value = groupOID;
                    channelGroupDeleteCommand.Parameters[0].DbType = DbType.Int32;
                    channelGroupDeleteCommand.ExecuteNonQuery();
                }
                else
                {
                    groupInsertCommand.Parameters[0].Value = group;
                    groupInsertCommand.Parameters[0].DbType = DbType.String;
                    groupInsertCommand.ExecuteNonQuery();

                    groupOID = Convert.ToInt32(dbHelper.GetNewIdentity(connection));
                    groups[group] = groupOID;
                }

                // Sort positions start at 1 and follow the list order, so channels [A, B, C] get
                // sorts 1, 2 and 3, which LoadForGroup reads back in that order.
                int sortCounter = 1;
                // An empty list leaves the group existing but with no members.
                foreach (Channel channel in channels)
                {
                    groupMembershipInsertCommand.Parameters[0].Value = channel.oid;
                    groupMembershipInsertCommand.Parameters[0].DbType = DbType.Int32;
                    groupMembershipInsertCommand.Parameters[1].Value = groupOID;
                    groupMembershipInsertCommand.Parameters[1].DbType = DbType.Int32;
                    groupMembershipInsertCommand.Parameters[2].Value = sortCounter++;
                    groupMembershipInsertCommand.Parameters[2].DbType = DbType.Int32;
                    groupMembershipInsertCommand.ExecuteNonQuery();
                }
                // The connection is closed only here or in the catch, so a failure before this
                // point means the membership changes are never committed.
                transaction.Commit();
                connection.Close();
            }
            catch (Exception ex)
            {
                // Any error is logged and the method returns normally, so callers cannot tell from
                // the call that the save failed.
                Logger.Error("Unexpected error in Channel.SaveAll(): " + ex.ToString());
                connection.Close();
            }
        }
        /// <summary>
        /// Save the specified list of channels
        /// </summary>
        /// <param name="channels"></param>
        public static void SaveAll(List<Channel> channels)
        {
            // Writes each channel, its mappings and, when loaded or set, its group memberships.
            // Statements are reused through prepared commands with positional ? parameters bound
            // by index.
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                // update all existing channels in our list
                DbTransaction transaction = connection.BeginTransaction();


                // gather up a list of groups into a nice dictionary for reference later on
                Dictionary<string, int> groups = new Dictionary<string, int>();
                string query = "select * from CHANNEL_GROUP_NAME";
                DbCommand command = dbHelper.CreateCommand(connection, query);
                DbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Maps each group name to its oid so that group names held by channels can be
                    // turned into oids, and new names can be recognised.
                    groups[reader.GetString(reader.GetOrdinal("name"))] = reader.GetInt32(reader.GetOrdinal("oid"));
                }
                reader.Close();

                // the place of each membership ("channel:group") in its group, kept when the
                // memberships are written again
                Dictionary<string, int> sorts = new Dictionary<string, int>();
                command = dbHelper.CreateCommand(connection, "select channel_oid, group_oid, sort from CHANNEL_GROUP");
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // The key joins channel and group oids: channel 5 in group 2 with sort 3 is
                    // stored as "5:2" → 3. The columns are read by position in the select order.
                    sorts[reader.GetInt32(0) + ":" + reader.GetInt32(1)] = reader.GetInt32(2);
                }
                reader.Close();

                // Insert takes name, number, epg_source, epg_mapping, minor, while update below
                // takes name, epg_source, epg_mapping, number, minor, oid; the parameter indexes
                // in the loop must follow each statement's own order.
                DbCommand channelInsertCommand = dbHelper.CreateCommand(connection, "insert into CHANNEL (name, number, epg_source, epg_mapping, minor) values (?, ?, ?, ?, ?)");
                channelInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@name", DbType.String));
                channelInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@number", DbType.Int32));
                channelInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@epg_source", DbType.String));
                channelInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@epg_mapping", DbType.String));
                channelInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@minor", DbType.Int32));
                channelInsertCommand.Prepare();
                channelInsertCommand.Transaction = transaction;

                DbCommand channelUpdateCommand = dbHelper.CreateCommand(connection, "update CHANNEL set name=?, epg_source=?, epg_mapping=?, number=?, minor=? where oid=?");
                channelUpdateCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@name", DbType.String));
                channelUpdateCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@epg_source", DbType.String));
                channelUpdateCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@epg_mapping", DbType.String));
                channelUpdateCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@number", DbType.Int32));
                channelUpdateCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@minor", DbType.Int32));
                channelUpdateCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@oid", DbType.Int32));
                channelUpdateCommand.Prepare();
                channelUpdateCommand.Transaction = transaction;

                // A mapping is written as a delete and an insert for its (capture source, channel)
                // pair, which leaves at most one row per pair.
                DbCommand mappingDeleteCommand = dbHelper.CreateCommand(connection, "delete from CHANNEL_MAPPING where capture_source_oid=? and channel_oid=?");
                mappingDeleteCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@capture_source_oid", DbType.Int32));
                mappingDeleteCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@channel_oid", DbType.Int32));
                mappingDeleteCommand.Prepare();
                mappingDeleteCommand.Transaction = transaction;

                // The enabled column is always written as 'Y', so saving a mapping again sets it
                // to enabled.
                DbCommand mappingInsertCommand = dbHelper.CreateCommand(connection, "insert into CHANNEL_MAPPING (channel_oid, capture_source_oid, channel_source_number, tuning, enabled, service_type) values (?, ?, ?, ?, 'Y', ?)");
                mappingInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@oid", DbType.Int32));
                mappingInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@capture_source_oid", DbType.Int32));
                mappingInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@channel_source_number", DbType.Int32));
                mappingInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@tuning", DbType.String));
                mappingInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@servce_type", DbType.Int32));
                mappingInsertCommand.Prepare();
                mappingInsertCommand.Transaction = transaction;

                DbCommand groupInsertCommand = dbHelper.CreateCommand(connection, "insert into CHANNEL_GROUP_NAME (name) values (?)");
                groupInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@name", DbType.String));
                groupInsertCommand.Prepare();
                groupInsertCommand.Transaction = transaction;

                DbCommand groupMembershipInsertCommand = dbHelper.CreateCommand(connection, "insert into CHANNEL_GROUP (channel_oid, group_oid, sort) values (?,?,?)");
                groupMembershipInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@channel_oid", DbType.Int32));
                groupMembershipInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@group_oid", DbType.Int32));
                groupMembershipInsertCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@sort", DbType.Int32));
                groupMembershipInsertCommand.Prepare();
                groupMembershipInsertCommand.Transaction = transaction;

                // Removes the channel from every group before its current group list is inserted
                // again.
                DbCommand groupMembershipDeleteCommand = dbHelper.CreateCommand(connection, "delete from CHANNEL_GROUP where channel_oid=?");
                groupMembershipDeleteCommand.Parameters.Add(dbHelper.GetDatabaseParameter("@channel_oid", DbType.Int32));
                groupMembershipDeleteCommand.Prepare();
                groupMembershipDeleteCommand.Transaction = transaction;

                foreach (Channel channel in channels)
                {
                    // An oid of 0 selects the insert branch; any other value updates the row with
                    // that oid.
                    if (channel.oid == 0)
                    {
                        // this is a new channel
                        channelInsertCommand.Parameters[0].Value = channel.name;
                        channelInsertCommand.Parameters[0].DbType = DbType.String;
                        channelInsertCommand.Parameters[1].Value = channel.number;
                        channelInsertCommand.Parameters[1].DbType = DbType.Int32;
                        channelInsertCommand.Parameters[2].Value = channel.epgSource;
                        channelInsertCommand.Parameters[2].DbType = DbType.String;
                        channelInsertCommand.Parameters[3].Value = channel.epgMapping;
                        channelInsertCommand.Parameters[3].DbType = DbType.String;
                        channelInsertCommand.Parameters[4].Value = channel.minor;
                        channelInsertCommand.Parameters[4].DbType = DbType.Int32;
                        channelInsertCommand.ExecuteNonQuery();
                        // The new identity is stored in the Channel before its mappings and groups
                        // are written below, since those rows need the channel's oid.
                        channel.oid = Convert.ToInt32(dbHelper.GetNewIdentity(connection));


                    }
                    else
                    {
                        // update existing channel
                        channelUpdateCommand.Parameters[0].Value = channel.name;
                        channelUpdateCommand.Parameters[0].DbType = DbType.String;
                        channelUpdateCommand.Parameters[1].Value = channel.epgSource;
                        channelUpdateCommand.Parameters[1].DbType = DbType.String;
                        channelUpdateCommand.Parameters[2].Value = channel.epgMapping;
                        channelUpdateCommand.Parameters[2].DbType = DbType.String;
                        channelUpdateCommand.Parameters[3].Value = channel.number;
                        channelUpdateCommand.Parameters[3].DbType = DbType.Int32;
                        channelUpdateCommand.Parameters[4].Value = channel.minor;
                        channelUpdateCommand.Parameters[4].DbType = DbType.Int32;
                        channelUpdateCommand.Parameters[5].Value = channel.oid;
                        channelUpdateCommand.Parameters[5].DbType = DbType.Int32;
                        channelUpdateCommand.ExecuteNonQuery();
                    }

                    // handle channel mappings
                    foreach (int capturesourceOID in channel.captureSourceChannelMappings.Keys)
                    {
                        ChannelMapping mapping = channel.captureSourceChannelMappings[capturesourceOID];
                        mappingDeleteCommand.Parameters[0].Value = capturesourceOID;
                        mappingDeleteCommand.Parameters[0].DbType = DbType.Int32;
                        mappingDeleteCommand.Parameters[1].Value = channel.oid;
                        mappingDeleteCommand.Parameters[1].DbType = DbType.Int32;
                        mappingDeleteCommand.ExecuteNonQuery();

                        mappingInsertCommand.Parameters[0].Value = channel.oid;
                        mappingInsertCommand.Parameters[0].DbType = DbType.Int32;
                        mappingInsertCommand.Parameters[1].Value = capturesourceOID;
                        mappingInsertCommand.Parameters[1].DbType = DbType.Int32;
                        // The mapping's channelNumber goes into channel_source_number, matching
                        // the order used by the ChannelMapping constructor in the loaders.
                        mappingInsertCommand.Parameters[2].Value = mapping.channelNumber;
                        mappingInsertCommand.Parameters[2].DbType = DbType.Int32;
                        mappingInsertCommand.Parameters[3].Value = mapping.tuning;
                        mappingInsertCommand.Parameters[3].DbType = DbType.String;
                        mappingInsertCommand.Parameters[4].Value = mapping.serviceType;
                        mappingInsertCommand.Parameters[4].DbType = DbType.Int32;
                        mappingInsertCommand.ExecuteNonQuery();
                    }

                    // handle group memberships, when the channel's groups were read or set; an
                    // unknown group name is created, and a new membership takes the default place
                    if (channel.groups != null)
                    {
                        groupMembershipDeleteCommand.Parameters[0].Value = channel.oid;
                        groupMembershipDeleteCommand.ExecuteNonQuery();
                        foreach (string group in channel.groups)
                        {
                            if (!groups.ContainsKey(group))
                            {
                                groupInsertCommand.Parameters[0].Value = group;
                                groupInsertCommand.ExecuteNonQuery();
                                // The new oid is added to the name map, so later channels in the
                                // same call that name this group reuse it instead of inserting the
                                // name again.
                                groups[group] = Convert.ToInt32(dbHelper.GetNewIdentity(connection));
                            }
                            groupMembershipInsertCommand.Parameters[0].Value = channel.oid;
                            groupMembershipInsertCommand.Parameters[1].Value = groups[group];
                            int sort;
                            // Because sorts was read before any delete, a membership that already
                            // existed keeps its place. A membership not found leaves sort at 0;
                            // for example, channel 5 newly added to group 2 gets 0 and sorts ahead
                            // of members numbered from 1.
                            sorts.TryGetValue(channel.oid + ":" + groups[group], out sort);
                            groupMembershipInsertCommand.Parameters[2].Value = sort;
                            groupMembershipInsertCommand.ExecuteNonQuery();
                        }
                    }
                }

                // The commit covers all channels together, so a failure on any channel leaves none
                // of the list committed.
                transaction.Commit();
                connection.Close();
            }
            catch (Exception ex)
            {
                // The error is only logged; a channel inserted before the failure still holds the
                // identity it was given, even though nothing was committed.
                Logger.Error("Unexpected error in Channel.SaveAll(): " + ex.ToString());
                connection.Close();
            }
        }
        public void Save()
        {
            // Saves just this channel by the same path as SaveAll, so a new channel gets its oid
            // set and its mappings and any loaded groups are written.
            List<Channel> channelList = new List<Channel>();
            channelList.Add(this);
            SaveAll(channelList);
        }
        public void Delete()
        {
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                // Mappings and group memberships are deleted before the CHANNEL row itself. Each
                // statement runs on its own without a transaction, so a failure partway leaves the
                // earlier deletes in place.
                DbCommand command = dbHelper.CreateCommand(connection, "delete from CHANNEL_MAPPING where channel_oid=" + this.oid);
                command.ExecuteNonQuery();

                command = dbHelper.CreateCommand(connection, "delete from CHANNEL_GROUP where channel_oid=" + this.oid);
                command.ExecuteNonQuery();

                command = dbHelper.CreateCommand(connection, "delete from CHANNEL where oid=" + this.oid);
                command.ExecuteNonQuery();

                connection.Close();
            }
            catch (Exception)
            {
                // Errors are ignored apart from closing the connection. The in-memory object,
                // including its oid and mappings, is not changed.
                connection.Close();
            }
        }
        public void DeleteMapping(int captureSourceOID)
        {
            // remove channel mapping
            if (captureSourceChannelMappings.ContainsKey(captureSourceOID))
            {
                // The mapping is removed from memory first, so the Count check below sees only the
                // mappings that remain.
                captureSourceChannelMappings.Remove(captureSourceOID);
            }

            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                // remove all references
                DbCommand command = dbHelper.CreateCommand(connection, "delete from CHANNEL_MAPPING where capture_source_oid=" + captureSourceOID + " and channel_oid=" + this.oid);
                command.ExecuteNonQuery();

                // delete channel
                if (captureSourceChannelMappings.Count == 0)
                {
                    //remove all references
                    command = dbHelper.CreateCommand(connection, "delete from CHANNEL_GROUP where channel_oid=" + this.oid);
                    command.ExecuteNonQuery();

                    command = dbHelper.CreateCommand(connection, "delete from CHANNEL where oid not in (select channel_oid from CHANNEL_MAPPING)");
                    command.ExecuteNonQuery();
                    command = dbHelper.CreateCommand(connection, "delete from EPG_EVENT where channel_oid not in (select oid from CHANNEL)");
                    command.ExecuteNonQuery();
                }
                connection.Close();
            }
            catch (Exception)
            {
                connection.Close();
            }
        }
        /// <summary>
        /// load all available channels
        /// </summary>
        /// <returns></returns>
        public static List<Channel> LoadAll()
        {
            // A source oid of 0 means no filter, so this returns every channel that has at least
            // one mapping.
            return LoadForCaptureSource(0);
        }

        /// <summary>
        /// Load all available channels for a capture source
        /// </summary>
        /// <param name="forCaptureSourceOID">capture source oid</param>
        /// <returns>channel list</returns>
        public static List<Channel> LoadForCaptureSource(int forCaptureSourceOID)
        {
            // A channel oid of 0 means no channel filter.
            return LoadForCaptureSource(forCaptureSourceOID, 0);
        }
        /// <summary>
        /// load a given channel
        /// </summary>
        /// <param name="channelOID"></param>
        /// <returns></returns>
        public static Channel LoadByOID(int channelOID)
        {
            Channel channel = null;
            // Returns null when nothing matches; because the loader uses an inner join, a channel
            // with no mapping rows is not found either.
            List<Channel> channels = LoadForCaptureSource(0, channelOID);
            if (channels.Count > 0)
            {
                channel = channels[0];
            }
            return channel;
        }

        /// <summary>
        /// Load all available channels for a capture source
        /// </summary>
        /// <param name="forCaptureSourceOID">capture source oid</param>
        /// <returns>channel list</returns>
        private static List<Channel> LoadForCaptureSource(int forCaptureSourceOID, int channelOID)
        {
            List<Channel> channels = new List<Channel>();
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();

            try
            {
                // This start object has OID 0, so the first row with a non-zero oid always starts
                // a new Channel.
                Channel new_channel = new Channel();


                // load all channels
                string query = "select * from CHANNEL c inner join CHANNEL_MAPPING cm ON c.oid = cm.channel_oid";
                // The filters are added to the ON clause of the inner join. For source 3 the query
                // reads "... ON c.oid = cm.channel_oid and capture_source_oid=3 order by c.number,
                // c.minor", so each channel found carries only its mapping for that source.
                if (forCaptureSourceOID != 0)
                    query += " and capture_source_oid=" + forCaptureSourceOID;
                if (channelOID != 0)
                    query += " and channel_oid=" + channelOID;
                query += "  order by c.number, c.minor";
                DbCommand command = dbHelper.CreateCommand(connection, query);
                DbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    int channel_oid = reader.GetInt32(reader.GetOrdinal("oid"));
                    // Rows are folded by comparing each row with the previous channel's oid, so
                    // all of a channel's mappings merge into one object only when its rows come
                    // one after another; the order by number and minor does this when no two
                    // channels share both values.
                    if (channel_oid != new_channel.OID)
                    {
                        new_channel = new Channel();
                        new_channel.oid = channel_oid;
                        new_channel.name = reader.GetString(reader.GetOrdinal("name"));
                        new_channel.number = reader.GetInt32(reader.GetOrdinal("number"));
                        new_channel.minor = reader.GetInt32(reader.GetOrdinal("minor"));
                        new_channel.epgSource = reader.GetString(reader.GetOrdinal("epg_source"));
                        new_channel.epgMapping = reader.GetString(reader.GetOrdinal("epg_mapping"));
                        channels.Add(new_channel);
                    }
                    int capture_source_oid = reader.GetInt32(reader.GetOrdinal("capture_source_oid"));
                    int channel_source_number = reader.GetInt32(reader.GetOrdinal("channel_source_number"));
                    int service_type = reader.GetInt32(reader.GetOrdinal("service_type"));
                    string tuning = reader.GetString(reader.GetOrdinal("tuning"));
                    ChannelMapping mapping = new ChannelMapping(capture_source_oid, channel_source_number, tuning, service_type);
                    // Mappings are keyed by source, so if two rows of one channel have the same
                    // source, the row read last is kept.
                    new_channel.SetChannelMapping(capture_source_oid, mapping);
                }
            }
            catch (Exception ex)
            {
                // The error is only logged, and the list returned holds whatever channels were
                // read before it happened.
                Logger.Error(ex.ToString());
            }
            DatabaseHelper.GetInstance().FreeConnection(connection);
            return channels;
        }

        /// <summary>
        /// Loads a channel given a tuning string
        /// </summary>
        /// <param name="tuning">tuning</param>
        /// <returns>channel</returns>
        public static Channel LoadForFromTuning(string tuning)
        {
            Channel new_channel = null;
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                new_channel = null;


                // load the channel with a matching tuning
                string query = "select * from CHANNEL c inner join CHANNEL_MAPPING cm ON c.oid = cm.channel_oid and exists (select 1 from CHANNEL_MAPPING cm2 where cm2.channel_oid = cm.channel_oid and cm2.tuning=?)";
                query += "  order by c.number, c.minor";
                DbCommand command = dbHelper.CreateCommand(connection, query);
                command.Parameters.Add(dbHelper.GetDatabaseParameter("@tuning", DbType.String));
                command.Parameters[0].Value = tuning;
                command.Parameters[0].DbType = DbType.String;
                DbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // The Channel is created only when a row arrives, so a tuning that matches
                    // nothing returns null.
                    if (new_channel == null)
                    {
                        new_channel = new Channel();
                    }
                    int channel_oid = reader.GetInt32(reader.GetOrdinal("oid"));
                    if (channel_oid != new_channel.OID)
                    {
                        // When several channels share the tuning, only the first in number and
                        // minor order is returned; reading stops at the first row of the second
                        // channel.
                        if (new_channel.OID != 0)
                        {
                            // its an extra channel returned from the query, bail out
                            break;
                        }
                        new_channel.oid = channel_oid;
                        new_channel.name = reader.GetString(reader.GetOrdinal("name"));
                        new_channel.number = reader.GetInt32(reader.GetOrdinal("number"));
                        new_channel.minor = reader.GetInt32(reader.GetOrdinal("minor"));
                        new_channel.epgSource = reader.GetString(reader.GetOrdinal("epg_source"));
                        new_channel.epgMapping = reader.GetString(reader.GetOrdinal("epg_mapping"));
                    }
                    int capture_source_oid = reader.GetInt32(reader.GetOrdinal("capture_source_oid"));
                    int channel_source_number = reader.GetInt32(reader.GetOrdinal("channel_source_number"));
                    int service_type = reader.GetInt32(reader.GetOrdinal("service_type"));
                    // Reusing the tuning parameter here does not change the query, since its value
                    // was already bound to the command above.
                    tuning = reader.GetString(reader.GetOrdinal("tuning"));
                    ChannelMapping mapping = new ChannelMapping(capture_source_oid, channel_source_number, tuning, service_type);
                    new_channel.SetChannelMapping(capture_source_oid, mapping);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Unexpected error in Channel.LoadForFromTuning(): " + ex.ToString());
                // Any error returns null, even if some rows were already read.
                new_channel = null;
            }
            DatabaseHelper.GetInstance().FreeConnection(connection);
            return new_channel;
        }
        /// <summary>
        /// Returns a list of channel group names
        /// </summary>
        /// <returns></returns>
        public static List<string> GetChannelGroups()
        {
            List<string> groupList = new List<string>();
            // "All Channels" is always the first entry and has no database row; LoadForGroup
            // treats that name, in any case, as all channels. Other names follow the reader's
            // order.
            groupList.Add("All Channels");
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                string query = "select * from CHANNEL_GROUP_NAME";
                DbCommand command = dbHelper.CreateCommand(connection, query);
                DbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    groupList.Add(reader.GetString(reader.GetOrdinal("name")));
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }
            DatabaseHelper.GetInstance().FreeConnection(connection);
            return groupList;
        }

        /// <summary>
        /// Shared by every Channel and keyed by oid, so all unsaved channels (oid 0) share one
        /// entry. Nothing here removes an entry, so an icon file added after its first lookup is
        /// not picked up by this process.
        /// </summary>
        private static Dictionary<int, Image> iconCache = new Dictionary<int, Image>();

        /// <summary>
        /// Names of the groups this channel belongs to
        /// </summary>
        private List<string> groups;

        public List<string> Groups
        {
            get
            {
                // The list is loaded from the database on the first read and kept afterwards.
                // Setting it replaces the list, and SaveAll then writes it as the channel's
                // memberships.
                if (groups == null)
                {
                    LoadGroups();
                }
                return groups;
            }
            set
            {
                groups = value;
            }
        }

        private void LoadGroups()
        {
            // groups becomes non-null before any query runs, so even after a failed load, Groups
            // returns the partial or empty list and does not try again.
            groups = new List<string>();

            Dictionary<int, string> groupMap = new Dictionary<int, string>();

            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                // load all groups
                string query = "select * from CHANNEL_GROUP_NAME";
                DbCommand command = dbHelper.CreateCommand(connection, query);
                DbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    groupMap[reader.GetInt32(reader.GetOrdinal("oid"))] = reader.GetString(reader.GetOrdinal("name"));
                }
                reader.Close();

                // load membership
                query = "select group_oid from CHANNEL_GROUP where channel_oid=" + this.OID;
                command = dbHelper.CreateCommand(connection, query);
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    int groupOID = reader.GetInt32(reader.GetOrdinal("group_oid"));
                    if (groupMap.ContainsKey(groupOID))
                        groups.Add(groupMap[groupOID]);
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }
            DatabaseHelper.GetInstance().FreeConnection(connection);
        }
        /// <summary>
        /// Returns a list of channels for the given group
        /// </summary>
        /// <param name="group">Group to load</param>
        /// <returns>List of channels</returns>
        public static List<Channel> LoadForGroup(string group)
        {
            // Any casing of "all channels" returns every channel. A null group throws here before
            // any query is run.
            if (group.ToLower() == "all channels")
            {
                return LoadAll();
            }
            List<Channel> channelList = new List<Channel>();
            // Members are drawn from LoadAll, so a channel in the group that has no mapping rows
            // is left out, and the objects returned are those built by LoadAll.
            List<Channel> allChannels = LoadAll();
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {

                // create a hash of all the channels
                Dictionary<int, Channel> channelMap = new Dictionary<int, Channel>();
                foreach (Channel channel in allChannels)
                {
                    channelMap[channel.OID] = channel;
                }


                // load memberships
                string query = "select cg.channel_oid from CHANNEL_GROUP cg, CHANNEL_GROUP_NAME cgn where cg.group_oid = cgn.oid and cgn.name = ? order by cg.sort";
                DbCommand command = dbHelper.CreateCommand(connection, query);
                command.Parameters.Add(dbHelper.GetDatabaseParameter("@name", DbType.String));
                command.Parameters[0].Value = group;
                command.Parameters[0].DbType = DbType.String;
                DbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    int channelOID = reader.GetInt32(reader.GetOrdinal("channel_oid"));
                    if (channelMap.ContainsKey(channelOID))
                    {
                        channelList.Add(channelMap[channelOID]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other loaders, this one shows errors in a message box instead of
                // logging them, and then returns the members found so far.
                MessageBox.Show(ex.ToString());
            }
            DatabaseHelper.GetInstance().FreeConnection(connection);
            return channelList;
        }



        /// <summary>
        /// Load all available channels for a capture source
        /// </summary>
        /// <param name="forCaptureSourceOID">capture source oid</param>
        /// <param name="clause">tuning pattern</param>
        /// <returns>channel list</returns>
        public static List<Channel> LoadForTuningLike(int forCaptureSourceOID, string clause)
        {
            List<Channel> channels = new List<Channel>();
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                Channel new_channel = new Channel();


                // load all channels with a matching tuning
                string query = "select * from CHANNEL c inner join CHANNEL_MAPPING cm ON c.oid = cm.channel_oid and exists (select 1 from CHANNEL_MAPPING cm2 where cm2.capture_source_oid = " + forCaptureSourceOID + " and cm2.channel_oid = cm.channel_oid and cm2.tuning like ?)";
                query += "  order by c.number, c.minor";
                DbCommand command = dbHelper.CreateCommand(connection, query);
                command.Parameters.Add(dbHelper.GetDatabaseParameter("@clause", DbType.String));
                // A null pattern is sent as an empty string, which matches only empty tuning
                // values.
                command.Parameters[0].Value = clause ?? "";
                command.Parameters[0].DbType = DbType.String;
                DbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    int channel_oid = reader.GetInt32(reader.GetOrdinal("oid"));
                    if (channel_oid != new_channel.OID)
                    {
                        new_channel = new Channel();
                        new_channel.oid = channel_oid;
                        new_channel.name = reader.GetString(reader.GetOrdinal("name"));
                        new_channel.number = reader.GetInt32(reader.GetOrdinal("number"));
                        new_channel.minor = reader.GetInt32(reader.GetOrdinal("minor"));
                        new_channel.epgSource = reader.GetString(reader.GetOrdinal("epg_source"));
                        new_channel.epgMapping = reader.GetString(reader.GetOrdinal("epg_mapping"));
                        channels.Add(new_channel);
                    }
                    int capture_source_oid = reader.GetInt32(reader.GetOrdinal("capture_source_oid"));
                    int channel_source_number = reader.GetInt32(reader.GetOrdinal("channel_source_number"));
                    int service_type = reader.GetInt32(reader.GetOrdinal("service_type"));
                    string tuning = reader.GetString(reader.GetOrdinal("tuning"));
                    ChannelMapping mapping = new ChannelMapping(capture_source_oid, channel_source_number, tuning, service_type);
                    new_channel.SetChannelMapping(capture_source_oid, mapping);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box, and the channels read so far are returned.
                MessageBox.Show(ex.ToString());
            }
            DatabaseHelper.GetInstance().FreeConnection(connection);
            return channels;
        }

        private static Image GetIconFromCache(Channel channel)
        {
            // A hit includes cached null entries, so a channel that had no icon returns null
            // without searching the disk again.
            if (iconCache.ContainsKey(channel.OID))
            {
                return iconCache[channel.OID];
            }

            // These characters are removed from the channel name to make the file name; "News:
            // 24/7" becomes "News 247".
            string[] bad = { ":", "/", "?", "*", "'", "%", ">", "<", "|" };

            string imageFile = channel.name;
            foreach (string c in bad)
                imageFile = imageFile.Replace(c, "");
            // The data directory is joined to the rest of the path as it is, with no separator
            // added, unlike the share path below.
            imageFile = SettingsHelper.GetInstance().GetDataDirectory() + @"Media\Channels\" + imageFile;

            Image image = null;
            // The extensions are tried in this order and the first file found wins, so if News.png
            // and News.jpg both exist, the png is used.
            string[] imageTypes = { ".png", ".jpg", ".jpeg", ".gif" };
            foreach (string ext in imageTypes)
            {
                try
                {
                    Logger.Debug("Looking for: " + imageFile + ext);
                    if (File.Exists(imageFile + ext))
                    {
                        // The image reads a copy of the file, which stays open for as long as the
                        // image needs it.
                        image = Image.FromStream(new MemoryStream(File.ReadAllBytes(imageFile + ext)));
                        Logger.Debug("Loaded icon");
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one extension is logged, and the loop moves on to the next one.
                    Logger.Error("Unexpected error loading channel icon: " + ex.ToString());
                }
            }
            // We may also be in client mode, so try the remote share
            if (image == null && SettingsHelper.GetInstance().GetSetting("/Settings/Recording/ClientMode", false))
            {
                string databaseShare = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/DatabaseShare", @"\\server\share");
                // A share setting without a trailing backslash gets one, so the path becomes
                // share\Media\Channels\name plus each extension in the same order as above.
                if (!databaseShare.EndsWith(@"\"))
                    databaseShare += @"\";

                imageFile = channel.name;
                foreach (string c in bad)
                    imageFile = imageFile.Replace(c, "");
                imageFile = databaseShare + @"Media\Channels\" + imageFile;

                foreach (string ext in imageTypes)
                {
                    try
                    {
                        Logger.Debug("Looking for: " + imageFile + ext);
                        if (File.Exists(imageFile + ext))
                        {
                            image = Image.FromStream(new MemoryStream(File.ReadAllBytes(imageFile + ext)));
                            Logger.Debug("Loaded icon");
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Unexpected error loading channel icon: " + ex.ToString());
                    }
                }
            }
            // The result is stored even when it is null, so a failed search is remembered per oid
            // just like a found icon.
            iconCache[channel.OID] = image;
            return image;
        }
    }
}
