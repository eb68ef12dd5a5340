using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace NUtility
{
    /// <summary>
    /// Hands out connections to the SQLite database file named by SettingsHelper (data folder plus
    /// database file name). Each GetConnection returns a new open connection, so callers may nest
    /// them; FreeConnection or Close ends one.
    /// </summary>
    public class DatabaseHelper
    {
        private static DatabaseHelper singleton = null;
        private static object locker = new object();

        private DatabaseHelper()
        {
        }

        public static DatabaseHelper GetInstance()
        {
            lock (locker)
            {
                if (singleton == null)
                {
                    singleton = new DatabaseHelper();
                }
            }
            return singleton;
        }

        private string GetDatabasePath()
        {
            SettingsHelper settings = SettingsHelper.GetInstance();
            return settings.GetDataDirectory() + settings.GetDatabaseFilename();
        }

        public DbConnection GetConnection()
        {
            // Readers and writers on separate connections of one thread must not lock each other out:
            // WAL, named in the connection string because Open otherwise sets the journal mode back
            // to DELETE, which waits for every other connection to the file.
            SqliteConnection connection = new SqliteConnection("Data Source=" + GetDatabasePath() + ";Version=3;Journal Mode=WAL;");
            connection.Open();
            using (DbCommand command = CreateCommand(connection, "PRAGMA busy_timeout=5000;"))
            {
                command.ExecuteNonQuery();
            }
            return connection;
        }

        public void FreeConnection(DbConnection connection)
        {
            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
            }
        }

        public DbCommand CreateCommand(DbConnection connection, string sql)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command;
        }

        public DbParameter GetDatabaseParameter(string name, DbType type)
        {
            return new SqliteParameter(name, type);
        }

        /// <summary>
        /// The oid of the last row inserted through this connection.
        /// </summary>
        public object GetNewIdentity(DbConnection connection)
        {
            using (DbCommand command = CreateCommand(connection, "select last_insert_rowid()"))
            {
                return command.ExecuteScalar();
            }
        }
    }
}
