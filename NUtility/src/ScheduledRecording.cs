/*
 * Represents one scheduled recording and maps it to rows of the SCHEDULED_RECORDING table. Each
 * public static loader builds a where clause and passes it to the private Load. Load runs the
 * query and builds an object from each row. For completed recordings it also looks for the file on
 * disk, queuing renamed ones for Save and missing ones for Delete until the reader is closed. Save
 * inserts when oid is 0 and updates otherwise, and Delete removes the row and may note the event
 * in RecentlyDeleted. Flags from SettingsHelper steer the file checks, and LoadFromFileName turns
 * them off while it searches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using NUtility;

namespace NUtility
{
  [Serializable()]
  public class ScheduledRecording
  {

    #region variables

    /// <summary>
    /// Database key; 0 means the row has not been inserted yet, so Save inserts and then stores the
    /// new identity here.
    /// </summary>
    private int oid;
    /// <summary>
    /// The string fields start as empty strings, so Save writes empty text rather than null unless
    /// a caller assigns null; a null name makes Save derive one.
    /// </summary>
    private string name="";
    private string filename="";
    private RecordingStatus status;
    private RecordingQuality quality;
    private DateTime startTime;
    private DateTime endTime;
    private string failureReason="";
    /// <summary>
    /// Defaults for a new object only; Load overwrites both from the pre_padding and post_padding
    /// columns.
    /// </summary>
    private int prePadding=1;
    private int postPadding=2;
    private int channelOID;
    private int captureSourceOID;
    private int recurrenceOID;
    /// <summary>
    /// Event XML text; EventOID scans it for an OID tag, Save may take the title from it, and
    /// Delete hands it to EPGEvent.Parse.
    /// </summary>
    private string cachedEventDetails="";
    private string channelName="";

    /// <summary>
    /// Colour flags stored as Y/N text; Load sets them only from non-null columns, so otherwise
    /// they stay false.
    /// </summary>
    private bool red;
    private bool green;
    private bool yellow;
    private bool blue;

    #endregion

    #region properties
    public int OID
    {
      get { return oid; }
      set { oid = value; }
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public string Filename
    {
      get { return filename; }
      set { filename = value; }
    }

    public bool Red
    {
      get { return red; }
      set { red = value; }
    }

    public bool Green
    {
      get { return green; }
      set { green = value; }
    }

    public bool Yellow
    {
      get { return yellow; }
      set { yellow = value; }
    }

    public bool Blue
    {
      get { return blue; }
      set { blue = value; }
    }

    public RecordingStatus Status
    {
      get { return status; }
      set { status = value; }
    }

    public RecordingQuality Quality
    {
      get { return quality; }
      set { quality = value; }
    }

    public int PrePadding
    {
      get { return prePadding; }
      set { prePadding = value; }
    }

    public int PostPadding
    {
      get { return postPadding; }
      set { postPadding = value; }
    }

    public int RecurrenceOID
    {
      get { return recurrenceOID; }
      set { recurrenceOID = value; }
    }

    public string FailureReason
    {
      get { return failureReason; }
      set { failureReason = value; }
    }

    /// <summary>
    /// Channel start time
    /// </summary>
    public DateTime StartTime
    {
      get { return startTime; }
      set { startTime = value; }
    }

    /// <summary>
    /// Channel end time
    /// </summary>
    public DateTime EndTime
    {
      get { return endTime; }
      set { endTime = value; }
    }

    public int CaptureSourceOID
    {
      get { return captureSourceOID; }
      set { captureSourceOID = value; }
    }

    public int ChannelOID
    {
      get { return channelOID; }
      set { channelOID = value; }
    }

    public string ChannelName
    {
      get { return channelName; }
      set { channelName = value; }
    }

    public string CachedEventDetails
    {
      get { return cachedEventDetails; }
      set { cachedEventDetails = value; }
    }

    /// <returns>
    /// Event ID of the recorded programme if tv listings script supplies a unique ID
    /// for the programme
    /// </returns>
    public int EventOID
    {
      get
      {
        // Reads the text between the first <OID> and the first </OID>: for
        // "<Event><OID>42</OID></Event>" startTag lands just after the opening tag and the result
        // is 42. Without the tag the result is 0, and non-numeric text between the tags makes
        // Int32.Parse throw.
        if (cachedEventDetails.Contains("<OID>"))
        {
          int startTag = cachedEventDetails.IndexOf("<OID>") + "<OID>".Length;
          if (startTag != -1)
          {
            int endTag = cachedEventDetails.IndexOf("</OID>");
            string oidString = cachedEventDetails.Substring(startTag, endTag - startTag);
            return Int32.Parse(oidString);
          }
        }
        return 0;
      }
    }
    #endregion

    #region static members
    /// <summary>
    /// Every row, ordered by ascending start time.
    /// </summary>
    public static List<ScheduledRecording> LoadAll()
    {
      return LoadAll(false, 0);
    }
    public static List<ScheduledRecording> LoadAll(bool pendingOnly)
    {
      return LoadAll(pendingOnly, 0);
    }
    /// <summary>
    /// Pending-only means status below 2 or equal to 7, and a nonzero channelOID adds a channel
    /// match; false with 0 loads every row. These results are in ascending start order, unlike the
    /// other loaders.
    /// </summary>
    public static List<ScheduledRecording> LoadAll(bool pendingOnly, int channelOID)
    {
      string clause = "";
      if (pendingOnly == true && channelOID != 0)
        clause += " where (status<2 or status==7) and channel_oid=" + channelOID + "  ";
      else if (channelOID != 0)
        clause += " where channel_oid=" + channelOID + "  ";
      else if (pendingOnly == true)
        clause += " where (status<2 or status==7) ";
      return Load(clause, false);
    }

    /// <summary>
    /// Returns the single matching row, or null when no row has that oid or the load failed and was
    /// logged.
    /// </summary>
    public static ScheduledRecording LoadByOID(int oid)
    {
      string clause = "";
      clause = " where oid=" + oid;
      List<ScheduledRecording> recordings = Load(clause, true);
      if (recordings.Count > 0)
        return recordings[0];
      else
        return null;
    }

    /// <summary>
    /// Rows of one recurrence with status 2, newest first.
    /// </summary>
    public static List<ScheduledRecording> LoadCompleteForRecurrenceOID(int recurrenceOID)
    {
      string clause = "";
      clause = " where recurrence_oid=" + recurrenceOID + " and (status = 2)";
      return Load(clause, true);
    }

    /// <summary>
    /// The comparison uses the database clock through DATETIME('now') against the stored
    /// start_time, newest first.
    /// </summary>
    public static List<ScheduledRecording> LoadFutureForRecurrenceOID(int recurrenceOID)
    {
      string clause = "";
      clause = " where recurrence_oid=" + recurrenceOID + " and (start_time > DATETIME('now'))";
      return Load(clause, true);
    }

    /// <summary>
    /// Rows of one capture source with status 0 or 1, newest first.
    /// </summary>
    public static List<ScheduledRecording> LoadPendingForCaptureSource(int captureSourceOID)
    {
      string clause = "";
      clause = " where capture_source_oid=" + captureSourceOID + " and (status = 0 or status = 1)";
      return Load(clause, true);
    }

    public static List<ScheduledRecording> LoadWhatsNew()
    {
      // Set number of days to be included in what's new - expired recordings are still in list
      int numberDays = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/WhatsNewDays", 7);
      string clause = "";
      clause = " where (status = 2 or status = 3)";
      // With the default of 7 the clause becomes start_time > datetime( julianday(date('now')) +
      // -7), the start of the day seven days before today.
      clause = clause + " and start_time > datetime( julianday(date('now')) + " + (-numberDays).ToString() + ") ";
      return Load(clause, true);
    }

    /// <summary>
    /// Status 2 or 3, newest first, with no age limit.
    /// </summary>
    public static List<ScheduledRecording> LoadCompleted()
    {
      string clause = "";
      clause = " where (status = 2 or status = 3)";
      return Load(clause, true);
    }

    /// <summary>
    /// Shared reader behind every loader: clause is appended after the table name, and rows are
    /// ordered by start_time, descending when asked. Completed rows may be renamed or deleted as a
    /// side effect. Any unexpected error is logged, and the rows read so far are still returned.
    /// </summary>
    private static List<ScheduledRecording> Load(string clause, bool descending)
    {
      List<ScheduledRecording> recordings = new List<ScheduledRecording>();

      DatabaseHelper databaseHelper = DatabaseHelper.GetInstance();
      System.Data.Common.DbConnection connection = databaseHelper.GetConnection();
      System.Data.Common.DbCommand command = null;
      System.Data.Common.DbDataReader reader = null;
      try
      {
        string sql = "select * from SCHEDULED_RECORDING" + clause;
        sql += "  order by start_time";
        if (descending)
          sql += " desc";

        // Setup flags
        bool autoRemoveMissingRecordings = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/AutoRemoveMissingRecordings", true);
        bool checkforRenamedRecordings = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/CheckForRenamedRecordings", true);
        bool noRemoveWhenTreeMissing = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/NoRemoveWhenTreeMissing", false);
        // Client mode overrides both checks, so no renames or deletions happen;
        // noRemoveWhenTreeMissing can only narrow deletion, never widen it.
        if (SettingsHelper.GetInstance().GetSetting("/Settings/Recording/ClientMode", false) == true)
        {
          // ignore auto delete appointments and renames when started in client mode. 
          autoRemoveMissingRecordings = false;
          checkforRenamedRecordings = false;
        }

        // Changes are queued and applied only after the reader closes, because Save and Delete
        // each take their own connection.
        List<ScheduledRecording> missingRecordingsToDelete = new List<ScheduledRecording>();
        List<ScheduledRecording> renameRecordings = new List<ScheduledRecording>();

        command = databaseHelper.CreateCommand(connection, sql);
        reader = command.ExecuteReader();
        while (reader.Read())
        {
          ScheduledRecording recording = new ScheduledRecording();
          // These columns are read without DBNull checks, unlike the colour columns below.
          recording.OID = reader.GetInt32(reader.GetOrdinal("oid"));
          recording.Name = reader.GetString(reader.GetOrdinal("name"));
          recording.Filename = reader.GetString(reader.GetOrdinal("filename"));
          recording.Status = (RecordingStatus)reader.GetInt32(reader.GetOrdinal("status"));
          recording.CaptureSourceOID = reader.GetInt32(reader.GetOrdinal("capture_source_oid"));
          recording.ChannelOID = reader.GetInt32(reader.GetOrdinal("channel_oid"));
          recording.ChannelName = reader.GetString(reader.GetOrdinal("channel_name"));
          recording.cachedEventDetails = reader.GetString(reader.GetOrdinal("event_details"));
          // SpecifyKind only relabels the stored clock value as UTC without converting it; Save
          // relabels it as Local the same way.
          recording.StartTime = DateTime.SpecifyKind(reader.GetDateTime(reader.GetOrdinal("start_time")), DateTimeKind.Utc);
          recording.EndTime = DateTime.SpecifyKind(reader.GetDateTime(reader.GetOrdinal("end_time")), DateTimeKind.Utc);
          recording.PrePadding = reader.GetInt32(reader.GetOrdinal("pre_padding"));
          recording.PostPadding = reader.GetInt32(reader.GetOrdinal("post_padding"));
          recording.FailureReason = reader.GetString(reader.GetOrdinal("failure_reason"));
          recording.RecurrenceOID = reader.GetInt32(reader.GetOrdinal("recurrence_oid"));
          recording.Quality = (RecordingQuality)reader.GetInt32(reader.GetOrdinal("quality"));

          // fix up old problem with resolved recordings
          if (recording.status == RecordingStatus.STATUS_RESOLVED)
            recording.status = RecordingStatus.STATUS_PENDING;

          int ordinalOfColumn; 
          // A colour reads true only when its first character is 'Y'; DBNull leaves the false
          // default.
          if (reader.GetOrdinal("red") != -1)
          {
            ordinalOfColumn = reader.GetOrdinal("red");
            if (!reader.IsDBNull(ordinalOfColumn))
              recording.red = (reader.GetString(ordinalOfColumn)[0] == 'Y');
          }

          if (reader.GetOrdinal("green") != -1)
          {
            ordinalOfColumn = reader.GetOrdinal("green");
            if (!reader.IsDBNull(ordinalOfColumn))
              recording.green = (reader.GetString(ordinalOfColumn)[0] == 'Y');
          }

          if (reader.GetOrdinal("yellow") != -1)
          {
            ordinalOfColumn = reader.GetOrdinal("yellow");
            if (!reader.IsDBNull(ordinalOfColumn))
              recording.yellow = (reader.GetString(ordinalOfColumn)[0] == 'Y');
          }

          if (reader.GetOrdinal("blue") != -1)
          {
            ordinalOfColumn = reader.GetOrdinal("blue");
            if (!reader.IsDBNull(ordinalOfColumn))
              recording.blue = (reader.GetString(ordinalOfColumn)[0] == 'Y');
          }

          // check if recording still exists
          bool deleteNonExistantRecordings = false;
          // Only completed recordings are checked against the file system; every other status is
          // returned as read.
          if (recording.Status == RecordingStatus.STATUS_COMPLETED)
          {
            try
            {
              // With both checks off the recording is kept without touching the disk.
              if (checkforRenamedRecordings || autoRemoveMissingRecordings)
              {
                // Check if the file exists, possibly with a different extension
                String directory = Path.GetDirectoryName(recording.filename);
                // Get parent folder by string manipulation if system can see root drive
                String parentFolder = directory;
                // Strips the last folder to get its parent: "C:\Rec\Show" becomes "C:\Rec\", while
                // a root such as "C:\" (length 3) is left as it is.
                if (parentFolder.Length > 3)
                {
                  if (parentFolder.EndsWith(@"\"))
                    parentFolder = parentFolder.Substring(0, parentFolder.Length - 1);
                  parentFolder = parentFolder.Substring(0, parentFolder.LastIndexOf(@"\") + 1);
                }

                // rename if file exists in new extension
                String checkFilename = null;
                // A file that exists at the stored path needs no action and the recording is kept
                // unchanged.
                if (!File.Exists(recording.filename))
                {
                  if (checkforRenamedRecordings && Directory.Exists(directory))
                  {
                    // check extensions till file found
                    String[] supportPaths = { ".ts", ".mpg" };
                    // Each of .ts and .mpg is swapped for each extension in turn, and the first
                    // path that exists wins. Replace changes every occurrence in the full path, so
                    // "D:\TV\News.ts" tries "D:\TV\News.mpg", then "D:\TV\News.avi", and so on.
                    String[] checkExtensions = { ".mpg", ".avi", ".wtv", ".dvr-ms", ".ts", ".mp4", ".wmv", ".mkv", ".m4v" };
                    foreach (String p in supportPaths)
                    {
                      foreach (String e in checkExtensions)
                      {
                        checkFilename = recording.Filename.Replace(p, e);
                        if (File.Exists(checkFilename))
                          break;
                        // Reset so that a miss leaves null and the outer loop moves on to the next
                        // source extension.
                        checkFilename = null;
                        continue;
                      }
                      if (checkFilename != null)
                        break;
                      continue;
                    }
                  }
                  if (checkFilename == null)
                  {
                    if (autoRemoveMissingRecordings)
                    {
                      // When set, deletion also needs the parent folder to exist, so a missing
                      // parent folder keeps the recording in the list.
                      if (noRemoveWhenTreeMissing)
                      {
                        // Check if the parent folder of the recording exists
                        if (Directory.Exists(parentFolder))
                          deleteNonExistantRecordings = true;
                      }
                      else
                       deleteNonExistantRecordings = true;
                    }
                  }
                  else
                  {
                    // The new path is set in memory at once, so the returned list shows it even
                    // before the queued Save runs.
                    recording.filename = checkFilename;
                    renameRecordings.Add(recording); // do a bulk rename after all reading is done (so we don't lock the DB)
                  }
                }
              }
            }
            catch (Exception)
            {
              // Don't stop load of recordings due to any exceptions in retrieving file information
            }
          }

          // Recordings queued for deletion are left out of the result; all others, including
          // renamed ones and any whose file check threw, are returned.
          if (deleteNonExistantRecordings)
            missingRecordingsToDelete.Add(recording);
          else
            recordings.Add(recording);
        }

        // Closed here so the queued saves and deletes below run with no open reader.
        reader.Close();

        // perform bulk rename without violating DB connection
        foreach (ScheduledRecording recordingToRename in renameRecordings)
        {
          // Save logs its own errors instead of throwing, so a failed rename leaves the old path
          // in the database while the returned object holds the new one.
          recordingToRename.Save();
        }

        foreach (ScheduledRecording recordingToDelete in missingRecordingsToDelete)
        {
          try
          {
            // Delete rethrows database errors; each one is logged here so the remaining deletions
            // still run.
            recordingToDelete.Delete();
          }
          catch (Exception ex)
          {
            Logger.Error(ex.Message);
          }
        }               
      }
      catch (Exception e)
      {
        // The returned list then holds only the rows read before the error.
        Logger.Error("Unexpected error loading scheduled recording list: " + e.ToString());
      }
      finally
      {
        // Closes the reader when reading a row failed; closing it again does nothing.
        if (reader != null)
        {
          reader.Close();
        }
        if (command != null)
        {
          command.Dispose();
        }
      }
      // Hands back the connection used for loading; Save and Delete close their own.
      DatabaseHelper.GetInstance().FreeConnection(connection);
      return recordings;
    }

    /// <summary>
    /// Deletes the row. A database error is thrown on to the caller, and the recently-deleted step
    /// then does not run.
    /// </summary>
    public void Delete()
    {
      DatabaseHelper databaseHelper = DatabaseHelper.GetInstance();
      System.Data.Common.DbConnection connection = databaseHelper.GetConnection();

      try
      {
        System.Data.Common.DbCommand command = databaseHelper.CreateCommand(connection, "delete from SCHEDULED_RECORDING where oid=" + oid);
        command.ExecuteNonQuery();
        connection.Close();
      }
      catch (Exception)
      {
        connection.Close();
        throw;
      }

      // Add entry to recently_deleted if programme had an ID
      if (CachedEventDetails != null && CachedEventDetails != "")
      {
        // Only a completed recording, or a pending one tied to a nonzero recurrence, is noted;
        // other deletions leave no record.
        if (status == RecordingStatus.STATUS_COMPLETED ||
          (status == RecordingStatus.STATUS_PENDING && recurrenceOID != 0))
        {
          // We are deleting a recorded programme or a pending recording which belongs to
          // a recurrence rule
          EPGEvent eventDetails = EPGEvent.Parse(CachedEventDetails);
          if (eventDetails.UniqueID != null && eventDetails.UniqueID != "")
          {
            // The programme details stored in schedule has a programme ID
            // record that this programme has been deleted
            RecentlyDeleted.AddRecentlyDeleted(eventDetails.UniqueID, recurrenceOID, (int)status, startTime);
          }
        }
      }
    }

    /// <summary>
    /// Finds the first loaded recording whose Filename equals filename exactly, or null. Both file
    /// checks are turned off in the shared settings during the search, so Load neither renames nor
    /// deletes anything, and the earlier values are put back afterwards.
    /// </summary>
    public static ScheduledRecording LoadFromFileName(string filename)
    {
      ScheduledRecording foundRecording = null;
      bool deleteMissingRecordings = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/AutoRemoveMissingRecordings", true);
      SettingsHelper.GetInstance().SetSetting("/Settings/Recording/AutoRemoveMissingRecordings", false);
      bool checkforRenamedRecordings = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/CheckForRenamedRecordings", true);
      SettingsHelper.GetInstance().SetSetting("/Settings/Recording/CheckForRenamedRecordings", false);

      List<ScheduledRecording> allRecordings = ScheduledRecording.LoadAll();
      foreach (ScheduledRecording recording in allRecordings)
      {
        if (recording.Filename == filename)
        {
          foundRecording = recording;
          break;
        }
      }
      SettingsHelper.GetInstance().SetSetting("/Settings/Recording/AutoRemoveMissingRecordings", deleteMissingRecordings);
      SettingsHelper.GetInstance().SetSetting("/Settings/Recording/CheckForRenamedRecordings", checkforRenamedRecordings);
      return foundRecording;
    }
    #endregion

    #region public members
    /// <summary>
    /// Writes this recording, inserting when oid is 0 and updating otherwise. Errors are logged and
    /// swallowed, so a caller cannot tell that a save failed.
    /// </summary>
    public void Save()
    {
      DatabaseHelper databaseHelper = DatabaseHelper.GetInstance();
      System.Data.Common.DbConnection connection = databaseHelper.GetConnection();
      
      try
      {
        // A null name is replaced by the channel name, or by the /Event/Title text when the event
        // XML parses; an empty name is kept.
        if (name == null)
        {
          name = channelName;
          try
          {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(cachedEventDetails);
            System.Xml.XmlNode title = doc.SelectSingleNode("/Event/Title");
            if (title != null)
              name = title.InnerText;
          }
          catch (Exception) { }
        }

        if (oid == 0)
        {
          // Numbers are written straight into the SQL, while text and times go through ?
          // placeholders bound in the order the parameters are added. So the seven parameters
          // below and the four colour ones must stay in this order.
          System.Data.Common.DbCommand command = databaseHelper.CreateCommand(connection,
                            "insert into SCHEDULED_RECORDING (status, name, start_time, end_time, " +
                            "recurrence_oid, capture_source_oid, channel_oid, channel_name, " +
                            "event_details, failure_reason, pre_padding, post_padding, quality, filename, red, green, yellow, blue) values (" +
                             (int)(status) + ", ?, ?, ?, " + recurrenceOID + ", " + captureSourceOID + ", " + channelOID +
                             ", ?, ?, ?, " + prePadding + ", " + postPadding + ", " + (int)quality + ", ?, ?, ?, ?, ?)");
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@name", System.Data.DbType.String));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@start_time", System.Data.DbType.DateTime));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@end_time", System.Data.DbType.DateTime));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@channel_name", System.Data.DbType.String));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@event_details", System.Data.DbType.String));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@failure_reason", System.Data.DbType.String));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@filename", System.Data.DbType.String));

          command.Parameters[0].Value = name;
          command.Parameters[0].DbType = System.Data.DbType.String;
          // The clock time is kept as is; only its kind is relabelled Local.
          command.Parameters[1].Value = DateTime.SpecifyKind(startTime, DateTimeKind.Local);
          command.Parameters[1].DbType = System.Data.DbType.DateTime;
          command.Parameters[2].Value = DateTime.SpecifyKind(endTime, DateTimeKind.Local);
          command.Parameters[2].DbType = System.Data.DbType.DateTime;
          command.Parameters[3].Value = channelName;
          command.Parameters[3].DbType = System.Data.DbType.String;
          command.Parameters[4].Value = cachedEventDetails;
          command.Parameters[4].DbType = System.Data.DbType.String;
          command.Parameters[5].Value = failureReason;
          command.Parameters[5].DbType = System.Data.DbType.String;
          command.Parameters[6].Value = filename;
          command.Parameters[6].DbType = System.Data.DbType.String;
          AddColourParameters(command);

          command.ExecuteNonQuery();
          // Storing the new identity makes the next Save on this object an update instead of a
          // second insert.
          oid = Convert.ToInt32(databaseHelper.GetNewIdentity(connection));
        }
        else
        {
          // Same placeholder order as the insert, ending with the four colours; the row is chosen
          // by oid.
          System.Data.Common.DbCommand command = databaseHelper.CreateCommand(connection,
                            "update SCHEDULED_RECORDING set name=?, " +
                            "status=" + (int)(status) + ", " +
                            "start_time=?, end_time=?, " +
                            "recurrence_oid=" + recurrenceOID + ", capture_source_oid=" + captureSourceOID + ", " +
                            "channel_oid=" + channelOID + ", channel_name=?, " +
                            "event_details=?, failure_reason=?, " +
                            "pre_padding=" + prePadding + ", post_padding=" + postPadding + ", " +
                            "quality=" + (int)quality + ", filename=?, red=?, green=?, yellow=?, blue=? where oid=" + oid);
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@name", System.Data.DbType.String));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@start_time", System.Data.DbType.DateTime));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@end_time", System.Data.DbType.DateTime));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@channel_name", System.Data.DbType.String));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@event_details", System.Data.DbType.String));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@failure_reason", System.Data.DbType.String));
          command.Parameters.Add(databaseHelper.GetDatabaseParameter("@filename", System.Data.DbType.String));

          command.Parameters[0].Value = name;
          command.Parameters[0].DbType = System.Data.DbType.String;
          command.Parameters[1].Value = DateTime.SpecifyKind(startTime, DateTimeKind.Local);
          command.Parameters[1].DbType = System.Data.DbType.DateTime;
          command.Parameters[2].Value = DateTime.SpecifyKind(endTime, DateTimeKind.Local);
          command.Parameters[2].DbType = System.Data.DbType.DateTime;
          command.Parameters[3].Value = channelName;
          command.Parameters[3].DbType = System.Data.DbType.String;
          command.Parameters[4].Value = cachedEventDetails;
          command.Parameters[4].DbType = System.Data.DbType.String;
          command.Parameters[5].Value = failureReason;
          command.Parameters[5].DbType = System.Data.DbType.String;
          command.Parameters[6].Value = filename;
          command.Parameters[6].DbType = System.Data.DbType.String;
          AddColourParameters(command);

          command.ExecuteNonQuery();
        }
        connection.Close();
      }
      catch (Exception e)
      {
        Logger.Error("Unexpected error saving scheduled recording: " + e.ToString());
        connection.Close();
      }
    }

    /// <summary>
    /// Adds the red, green, yellow and blue flags, stored as 'Y' or 'N', as the last four
    /// parameters of the insert or update.
    /// </summary>
    private void AddColourParameters(System.Data.Common.DbCommand command)
    {
      // Array order matches the red, green, yellow, blue placeholders that end both the insert and
      // the update.
      bool[] flags = { red, green, yellow, blue };
      string[] names = { "@red", "@green", "@yellow", "@blue" };
      for (int i = 0; i < flags.Length; i++)
      {
        System.Data.Common.DbParameter parameter = DatabaseHelper.GetInstance().GetDatabaseParameter(names[i], System.Data.DbType.String);
        parameter.Value = flags[i] ? "Y" : "N";
        command.Parameters.Add(parameter);
      }
    }
    #endregion

  }
}
