using System;
using System.Data.Common;

using NUtility;
using NShared.Visible;

namespace NShared
{
    /// <summary>
    /// Creates and upgrades the schema of the database file SettingsHelper names. The database's
    /// PRAGMA user_version holds the number of steps already applied; each missing step runs in
    /// order in its own transaction, so running the updates again changes nothing. A later change
    /// to the schema is a new step appended to Steps (e.g. "alter table ... add column ...").
    /// Then a capture source is added for each capture device that has none yet.
    /// </summary>
    public class UpdateManager
    {
        /// <summary>
        /// Step 1 holds the tables the NUtility classes read and write and the tables TelbeNor's
        /// -emptydb empties, with the columns the capture sources and their recorders store (a
        /// source's name is its device's name; recorder is the full name of the recorder's type).
        /// Columns read without a null check are NOT NULL with a default.
        /// CHANNEL_MAPPING has no oid, name or number, because it is read with "select *" joined
        /// to CHANNEL.
        /// </summary>
        private static readonly string[] Steps =
        {
            @"create table if not exists CHANNEL (
                oid integer primary key autoincrement,
                name text not null default '',
                number integer not null default 0,
                minor integer not null default 0,
                epg_source text not null default '',
                epg_mapping text not null default '');
            create table if not exists CHANNEL_MAPPING (
                channel_oid integer not null,
                capture_source_oid integer not null,
                channel_source_number integer not null default 0,
                tuning text not null default '',
                enabled text not null default 'Y',
                service_type integer not null default 0);
            create table if not exists CHANNEL_GROUP_NAME (
                oid integer primary key autoincrement,
                name text not null default '');
            create table if not exists CHANNEL_GROUP (
                channel_oid integer not null,
                group_oid integer not null,
                sort integer not null default 0);
            create table if not exists EPG_EVENT (
                oid integer primary key autoincrement,
                channel_oid integer not null default 0,
                title text not null default '',
                subtitle text not null default '',
                description text not null default '',
                start_time datetime not null default CURRENT_TIMESTAMP,
                end_time datetime not null default CURRENT_TIMESTAMP,
                unique_id text not null default '',
                season integer not null default 0,
                episode integer not null default 0,
                rating text not null default '',
                star_rating text,
                dvb_service_event_id integer,
                dvb_table_version integer,
                genres text,
                cast_member text,
                crew text,
                md5 text,
                first_run text,
                quality text,
                aspect text,
                audio text,
                original_air_date datetime);
            create table if not exists SCHEDULED_RECORDING (
                oid integer primary key autoincrement,
                name text not null default '',
                filename text not null default '',
                status integer not null default 0,
                capture_source_oid integer not null default 0,
                channel_oid integer not null default 0,
                channel_name text not null default '',
                event_details text not null default '',
                start_time datetime not null default CURRENT_TIMESTAMP,
                end_time datetime not null default CURRENT_TIMESTAMP,
                pre_padding integer not null default 0,
                post_padding integer not null default 0,
                failure_reason text not null default '',
                recurrence_oid integer not null default 0,
                quality integer not null default 0,
                red text,
                green text,
                yellow text,
                blue text);
            create table if not exists RECURRING_RECORDING (
                oid integer primary key autoincrement,
                name text not null default '',
                match_rules text not null default '',
                priority integer not null default 0);
            create table if not exists RECENTLY_DELETED (
                unique_identifier text not null default '',
                create_date datetime,
                recurrence_oid integer not null default 0,
                status integer not null default 0);
            create table if not exists VOD (
                oid integer primary key autoincrement,
                source text not null default '',
                name text not null default '',
                artwork text not null default '',
                group_name text not null default '',
                url text not null default '',
                description text,
                command text not null default '',
                args text not null default '');
            create table if not exists PLAYBACK_POSITION (oid integer primary key autoincrement);
            create table if not exists EPG_GENRE (oid integer primary key autoincrement);
            create table if not exists CAPTURE_SOURCE (
                oid integer primary key autoincrement,
                name text not null default '',
                source_type text not null default '',
                recorder text not null default '');
            create table if not exists ANALOG_RECORDER (
                oid integer primary key autoincrement,
                capture_source_oid integer not null default 0,
                device_instance integer not null default 0);
            create table if not exists HDPVR_RECORDER (
                oid integer primary key autoincrement,
                capture_source_oid integer not null default 0,
                device_instance integer not null default 0);
            create table if not exists DIGITAL_RECORDER (
                oid integer primary key autoincrement,
                capture_source_oid integer not null default 0,
                common_interface text not null default '',
                common_interface_instances integer not null default 0,
                ini_file text not null default '',
                diseqc text not null default '');
            create table if not exists DIGITAL_RECORDER_LNB (
                oid integer primary key autoincrement,
                capture_source_oid integer not null default 0,
                lnb_index integer not null default 0,
                lnb text not null default '');"
        };

        /// <summary>
        /// Brings the database up to the latest step and adds the capture sources of new devices.
        /// Called at start, after the data folder and database file name are set and before anything
        /// reads the database.
        /// </summary>
        public static void DoDatabaseUpdates()
        {
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection connection = dbHelper.GetConnection();
            try
            {
                int version = Convert.ToInt32(dbHelper.CreateCommand(connection, "PRAGMA user_version").ExecuteScalar());
                for (int step = version; step < Steps.Length; step++)
                {
                    Logger.Info("Updating database to version " + (step + 1));
                    DbTransaction transaction = connection.BeginTransaction();
                    DbCommand command = dbHelper.CreateCommand(connection, Steps[step] + "; PRAGMA user_version = " + (step + 1));
                    command.Transaction = transaction;
                    command.ExecuteNonQuery();
                    transaction.Commit();
                }
                CaptureSource.AddNewDevices();
            }
            catch (Exception ex)
            {
                Logger.Error("Unexpected error updating the database: " + ex.ToString());
            }
            dbHelper.FreeConnection(connection);
        }
    }
}
