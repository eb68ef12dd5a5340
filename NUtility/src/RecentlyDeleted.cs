/*
 * Stores and reads rows of the RECENTLY_DELETED table, each holding a unique identifier, a
 * creation date, a recurrence id and a status. Each static method takes a connection from the
 * DatabaseHelper singleton, runs one command, logs any exception instead of throwing, and then
 * hands the connection back with FreeConnection. AddRecentlyDeleted inserts rows,
 * RemovePendingForRecurring deletes a recurrence's status-0 rows, and PurgeOldDeletes ages rows
 * out using the DeletionHistoryDays setting, which defaults to 90.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace NUtility
{
    /// <summary>
    /// Cannot be constructed from outside; all operations are static.
    /// </summary>
    public class RecentlyDeleted
    {
        private string uniqueID;
        private DateTime createDate;

        public string UniqueID
        {
            get { return uniqueID; }
        }

        public DateTime CreateDate
        {
            get { return createDate; }
        }

        private RecentlyDeleted()
        {
        }

        /// <summary>
        /// Returns every unique_identifier in the order the database yields them, with no filter on
        /// date or status; on a database error it returns what was read before the failure,
        /// possibly an empty list.
        /// </summary>
        public static List<String> GetRecentlyDeleted()
        {

            List<String> delList = new List<String>();

            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection dbConnection = dbHelper.GetConnection();


            try
            {
                DbCommand cmd = dbConnection.CreateCommand();
                cmd.CommandText = "select * from RECENTLY_DELETED";

                using (cmd)
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    int uniqueIDOrd = reader.GetOrdinal("unique_identifier");
                    int createDateOrd = reader.GetOrdinal("create_date");

                    while (reader.Read())
                    {
                        // A NULL identifier makes GetString throw, which ends the read and is
                        // logged by the catch.
                        String uniqueID = reader.GetString(uniqueIDOrd);

                        delList.Add(uniqueID);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected error in GetRecentlyDeleted(): " + e.ToString());
            }

            // Runs after the try/catch, so the connection is handed back whether or not the query
            // failed.
            dbHelper.FreeConnection(dbConnection);

            return delList;

        }

        /// <summary>
        /// Deletes only status-0 rows for the given recurrence; rows with other statuses for it
        /// stay.
        /// </summary>
        public static void RemovePendingForRecurring(int recurringOID)
        {
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection dbConnection = dbHelper.GetConnection();


            try
            {
                DbCommand cmd = dbConnection.CreateCommand();
                // The ? placeholders are positional, so parameters bind in the order they are
                // added, not by their @ names.
                cmd.CommandText = "delete from RECENTLY_DELETED where recurrence_oid=? and status=0";

                cmd.Parameters.Add(dbHelper.GetDatabaseParameter("@recurrence_oid", DbType.Int32));

                cmd.Parameters[0].Value = recurringOID;
                cmd.Parameters[0].DbType = DbType.Int32;

                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected error in RemovePendingForRecurring(): " + e.ToString());
            }

            dbHelper.FreeConnection(dbConnection);
        }

        /// <summary>
        /// Inserts a new row on each call without looking for an existing identifier.
        /// </summary>
        public static void AddRecentlyDeleted(String uniqueID, int recurringOID, int status, DateTime createDate)
        {
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection dbConnection = dbHelper.GetConnection();


            try
            {
                int deletedDays = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/DeletionHistoryDays", 90);
                DbCommand cmd = dbConnection.CreateCommand();
                cmd.CommandText = "insert into RECENTLY_DELETED (unique_identifier, create_date, recurrence_oid, status) values(?," +
                                    "?, ?, ?)";


                // Added in the same order as the columns and ? placeholders in the insert.
                cmd.Parameters.Add(dbHelper.GetDatabaseParameter("@unique_identifier", DbType.String));
                cmd.Parameters.Add(dbHelper.GetDatabaseParameter("@create_date", DbType.DateTime));
                cmd.Parameters.Add(dbHelper.GetDatabaseParameter("@recurrence_oid", DbType.Int32));
                cmd.Parameters.Add(dbHelper.GetDatabaseParameter("@status", DbType.Int32));


                cmd.Parameters[0].Value = uniqueID;
                cmd.Parameters[0].DbType = DbType.String;
                // PurgeOldDeletes ages rows from the createDate given here.
                cmd.Parameters[1].Value = createDate;
                cmd.Parameters[1].DbType = DbType.DateTime;
                cmd.Parameters[2].Value = recurringOID;
                cmd.Parameters[2].DbType = DbType.Int32;
                cmd.Parameters[3].Value = status;
                cmd.Parameters[3].DbType = DbType.Int32;

                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected error in AddRecentlyDeleted(): " + e.ToString());
            }

            dbHelper.FreeConnection(dbConnection);
        }

        /// <summary>
        /// Deletes rows older than now minus the configured days: with the default 90, a purge at
        /// noon on day 100 removes rows created before noon on day 10.
        /// </summary>
        public static void PurgeOldDeletes()
        {
            DatabaseHelper dbHelper = DatabaseHelper.GetInstance();
            DbConnection dbConnection = dbHelper.GetConnection();


            try
            {
                int deletedDays = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/DeletionHistoryDays", 90);
                DbCommand cmd = dbConnection.CreateCommand();
                cmd.CommandText = "delete from RECENTLY_DELETED where create_date<?";


                cmd.Parameters.Add(dbHelper.GetDatabaseParameter("@create_date", DbType.DateTime));


                // DateTime.Now is local time, so stored create_date values are compared against a
                // local cutoff.
                cmd.Parameters[0].Value = DateTime.Now.AddDays(deletedDays*-1);
                cmd.Parameters[0].DbType = DbType.DateTime;

                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected error in PurgeOldDeletes(): " + e.ToString());
            }

            dbHelper.FreeConnection(dbConnection);
        }

        
        
    }
}
