/*
 * VOD holds one catalogue entry and moves such entries to and from the VOD table. Load reads one
 * row by oid. LoadAll reads up to 6000 rows, optionally filtered by group name and ordered by
 * name. SaveAll replaces every row of one source inside a transaction. Each method borrows a
 * connection from DatabaseHelper. Load and LoadAll hand it back with FreeConnection, while SaveAll
 * closes it. Errors are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Newtonsoft.Json;

using System.Xml.Serialization;

namespace NUtility
{
  public class VOD
  {
    private int oid = 0;
    private string name = "";
    /// <summary>
    /// Unlike the other strings, this starts as null; SaveAll turns a null value into "" before
    /// inserting.
    /// </summary>
    private string artworkUrl;
    private string groupName = "";
    private string description = "";
    /// <summary>
    /// SaveAll deletes and inserts rows by this column, but it writes its own source argument, not
    /// each object's value.
    /// </summary>
    private string source = ""; //for multi-tenant
    private string url = "";
    private string command = "";
    private string args = "";
    
    /// <summary>
    /// JSON output names this property "ID"; XML serialization still uses OID.
    /// </summary>
    [JsonProperty("ID")]
    public int OID
    {
      get
      {
        return this.oid;
      }

      set
      {
        oid = value;
      }
    }

    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        name = value;
      }
    }

    public string Description
    {
      get
      {
        return this.description;
      }
      set
      {
        description = value;
      }
    }

    public string Source
    {
      get
      {
        return this.source;
      }
      set
      {
        source = value;
      }
    }

    public string ArtworkURL
    {
      get
      {
        return this.artworkUrl;
      }
      set
      {
        artworkUrl = value;
      }
    }

    public string GroupName
    {
      get
      {
        return this.groupName;
      }
      set
      {
        groupName = value;
      }
    }

    public string URL
    {
      get
      {
        return this.url;
      }
      set
      {
        url = value;
      }
    }

    /// <summary>
    /// Command and Args are left out of XML and JSON output but are still read from and written to
    /// the database.
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public string Command
    {
      get
      {
        return this.command;
      }
      set
      {
        command = value;
      }
    }

    [XmlIgnore]
    [JsonIgnore]
    public string Args
    {
      get
      {
        return this.args;
      }
      set
      {
        args = value;
      }
    }

    //---------------------------------------------------------------------

    public static VOD Load(int oid)
    {
      // Stays null when no row has this oid, so callers get null for "not found".
      VOD vod = null;

      var dbh = DatabaseHelper.GetInstance();
      DbConnection connection = dbh.GetConnection();

      try
      {
        // The int oid is concatenated straight into the SQL text; only the first matching row is
        // read.
        using (DbCommand cmdVOD = dbh.CreateCommand(connection, "select * from VOD where oid=" + oid))
        using (DbDataReader dataReader = cmdVOD.ExecuteReader())
        {
          if (dataReader.Read())
          {
            vod = new VOD();
            vod.oid = dataReader.GetInt32(dataReader.GetOrdinal("oid"));
            vod.source = dataReader.GetString(dataReader.GetOrdinal("source"));
            vod.name = dataReader.GetString(dataReader.GetOrdinal("name"));
            vod.artworkUrl = dataReader.GetString(dataReader.GetOrdinal("artwork"));
            vod.groupName = dataReader.GetString(dataReader.GetOrdinal("group_name"));
            vod.url = dataReader.GetString(dataReader.GetOrdinal("url"));
            vod.command = dataReader.GetString(dataReader.GetOrdinal("command"));
            vod.args = dataReader.GetString(dataReader.GetOrdinal("args"));

            // Description is the only column checked for DB null; when it is null, the field keeps
            // its "" default.
            if (!dataReader.IsDBNull(dataReader.GetOrdinal("description")))
            {
              vod.description = dataReader.GetString(dataReader.GetOrdinal("description"));
            }
          }
        }
      }
      catch (Exception e)
      {
        Logger.Error("Unexpected error in VOD.Load(): " + e.ToString());
      }

      // This runs after the try/catch, so the connection is handed back whether or not the query
      // failed.
      DatabaseHelper.GetInstance().FreeConnection(connection);
      return vod;
    }

    public static List<VOD> LoadAll(string filter = null)
    {
      var vodList = new List<VOD>();
      var dbh = DatabaseHelper.GetInstance();
      DbConnection connection = dbh.GetConnection();

      try
      {
        // Sorting is on unless the setting says otherwise; with no setting, the query becomes
        // "select * from VOD  order by name  LIMIT 6000".
        string sort = "";
        if (SettingsHelper.GetInstance().GetSetting("/Settings/General/SortVOD", true))
        {
          sort = " order by name ";
        }

        DbCommand cmdVOD = null;
        //cap the query at 6000 items because the performance
        //is far too slow for 15000 row tables
        if (filter == null)
        {
          // Rows past the 6000th are dropped without notice, so callers never see more than 6000
          // entries.
          cmdVOD = dbh.CreateCommand(connection, "select * from VOD " + sort + " LIMIT 6000");
        }
        else
        {
          // The filter is an exact match on group_name through a bound parameter; passing ""
          // instead of null takes this branch and matches only rows with an empty group name.
          cmdVOD = dbh.CreateCommand(connection, "select * from VOD where group_name = @group_name " + sort + " LIMIT 6000");
          cmdVOD.Parameters.Add(dbh.GetDatabaseParameter("@group_name", DbType.String));
          cmdVOD.Parameters[0].Value = filter;
          cmdVOD.Parameters[0].DbType = DbType.String;
        }

        using (cmdVOD)
        using (DbDataReader dataReader = cmdVOD.ExecuteReader())
        {
          // If reading throws partway, the catch below keeps the rows already added, so the list
          // may be partial but is never null.
          while (dataReader.Read())
          {
            VOD vod = new VOD();
            vod.oid = dataReader.GetInt32(dataReader.GetOrdinal("oid"));
            vod.source = dataReader.GetString(dataReader.GetOrdinal("source"));
            vod.name = dataReader.GetString(dataReader.GetOrdinal("name"));
            vod.artworkUrl = dataReader.GetString(dataReader.GetOrdinal("artwork"));
            vod.groupName = dataReader.GetString(dataReader.GetOrdinal("group_name"));
            vod.url = dataReader.GetString(dataReader.GetOrdinal("url"));
            vod.command = dataReader.GetString(dataReader.GetOrdinal("command"));
            vod.args = dataReader.GetString(dataReader.GetOrdinal("args"));

            if (!dataReader.IsDBNull(dataReader.GetOrdinal("description")))
            {
              vod.description = dataReader.GetString(dataReader.GetOrdinal("description"));
            }

            vodList.Add(vod);
          }
        }
      }
      catch (Exception e)
      {
        Logger.Error("Unexpected error in VOD.LoadAll(): " + e.ToString());
      }

      DatabaseHelper.GetInstance().FreeConnection(connection);
      return vodList;
    }

    /// <summary>
    /// Only rows whose source equals the argument are deleted and rewritten; rows of other sources
    /// are untouched.
    /// </summary>
    public static void SaveAll(string source, List<VOD> vodList)
    {
      var dbh = DatabaseHelper.GetInstance();
      DbConnection connection = dbh.GetConnection();

      try
      {
        // The delete and all inserts share this transaction, so nothing is committed unless every
        // insert succeeds.
        var transaction = connection.BeginTransaction();
        DbCommand cmd = dbh.CreateCommand(connection, "delete from VOD where source = @source");
        cmd.Parameters.Add(dbh.GetDatabaseParameter("@source", DbType.String));
        cmd.Parameters[0].Value = source;
        cmd.Parameters[0].DbType = DbType.String;
        cmd.Transaction = transaction;
        cmd.ExecuteNonQuery();


        // oid is not in the column list, so the objects' OID values are never written.
        DbCommand cmdInsert = dbh.CreateCommand(connection, "insert into VOD (source, name, artwork, group_name, url, description, command, args) values (@source, @name, @artwork, @group_name, @url, @description, @command, @args)");
        cmdInsert.Parameters.Add(dbh.GetDatabaseParameter("@source", DbType.String));
        cmdInsert.Parameters.Add(dbh.GetDatabaseParameter("@name", DbType.String));
        cmdInsert.Parameters.Add(dbh.GetDatabaseParameter("@artwork", DbType.String));
        cmdInsert.Parameters.Add(dbh.GetDatabaseParameter("@group_name", DbType.String));
        cmdInsert.Parameters.Add(dbh.GetDatabaseParameter("@url", DbType.String));
        cmdInsert.Parameters.Add(dbh.GetDatabaseParameter("@description", DbType.String));
        cmdInsert.Parameters.Add(dbh.GetDatabaseParameter("@command", DbType.String));
        cmdInsert.Parameters.Add(dbh.GetDatabaseParameter("@args", DbType.String));
        // Prepared once; the loop only swaps parameter values for each item.
        cmdInsert.Prepare();
        cmdInsert.Transaction = transaction;

        foreach (VOD vod in vodList)
        {
          // Writes "" back into the caller's object when its artwork is null.
          if (vod.artworkUrl == null)
            vod.artworkUrl = "";

          // Every row gets the source argument, whatever the object's own Source holds.
          cmdInsert.Parameters[0].Value = source;
          cmdInsert.Parameters[0].DbType = DbType.String;

          // The name is trimmed, so "  News " is stored as "News"; a null name throws here, and
          // control jumps to the catch before Commit.
          cmdInsert.Parameters[1].Value = vod.name.Trim();
          cmdInsert.Parameters[1].DbType = DbType.String;

          cmdInsert.Parameters[2].Value = vod.artworkUrl;
          cmdInsert.Parameters[2].DbType = DbType.String;

          cmdInsert.Parameters[3].Value = vod.groupName;
          cmdInsert.Parameters[3].DbType = DbType.String;

          cmdInsert.Parameters[4].Value = vod.url;
          cmdInsert.Parameters[4].DbType = DbType.String;

          cmdInsert.Parameters[5].Value = vod.description;
          cmdInsert.Parameters[5].DbType = DbType.String;

          cmdInsert.Parameters[6].Value = vod.command;
          cmdInsert.Parameters[6].DbType = DbType.String;

          cmdInsert.Parameters[7].Value = vod.args;
          cmdInsert.Parameters[7].DbType = DbType.String;

          cmdInsert.ExecuteNonQuery();
        }
        // With an empty list, the commit only removes every row of this source.
        transaction.Commit();
        // This closes the connection itself rather than passing it to FreeConnection as Load and
        // LoadAll do.
        connection.Close();
      }
      catch (Exception e)
      {
        // The failure is only logged; the caller gets no return value or exception to show the
        // save did not happen.
        Logger.Error("Unexpected error in VOD.SaveAll(): " + e.ToString());
        connection.Close();
      }
    }
  }
}
