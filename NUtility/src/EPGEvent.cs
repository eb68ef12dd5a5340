/*
 * Holds one electronic program guide entry and converts it between three forms: a row of the
 * EPG_EVENT table, an XML text form, and the in-memory object. ToString writes the XML form and
 * Parse reads it back using the same element names; optional elements are left out while they hold
 * a default, such as 65535 for the table version or MinValue for the air date. Each query method
 * gets a connection from the DatabaseHelper singleton, runs a select, builds one event per row and
 * frees the connection afterwards. The genre, cast and crew lists are stored in the table as
 * single strings joined by ';' and are split again on load. Errors raised inside the try blocks of
 * Parse and the query methods are logged and not rethrown, so callers get null, an empty list or a
 * partly filled result instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using System.Data;
using System.Xml;
using System.Security;

namespace NUtility
{
  /// <summary>
  /// Summary description for EPGEvent.
  /// </summary>
  [Serializable]
  public class EPGEvent
  {

    #region constructors
    /// <summary>
    /// Default constructor
    /// </summary>
    public EPGEvent()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public EPGEvent(int channelOID, string title, string subtitle, string description, DateTime startTime, DateTime endTime, string uniqueID)
    {
      // Sets only these seven fields, so every other field keeps its initializer: FirstRun starts
      // true, DVBTableVersion starts at 65535, and the lists start empty. Description is written
      // to the field directly, so the trailing 'R' check in the Description setter does not run
      // here.
      this.channelOID = channelOID;
      this.title = title;
      this.subtitle = subtitle;
      this.description = description;
      this.startTime = startTime;
      this.endTime = endTime;
      this.uniqueID = uniqueID;
    }
    #endregion

    #region member fields/properties
    /// <summary>
    /// Starts as an empty list so Parse and the loaders can Add to it without a null check. The
    /// setter stores the caller's list object itself, so later changes the caller makes to that
    /// list show up in this event.
    /// </summary>
    List<string> genres = new List<string>();
    /// <summary>
    /// Genre for program
    /// </summary>
    public List<string> Genres
    {
      get { return genres; }
      set { genres = value; }
    }
    /// <summary>
    /// Retrieve the genres string with ";" as the separator
    /// </summary>
    public string EncodedGenres
    {
      get
      {
        // Joins the non-empty entries with ';' and puts no separator at either end. For example
        // ["Drama", "", "News"] gives "Drama;News", and an empty list gives "". The loaders split
        // the genres column on ';' with empty entries removed, so the same entries come back as
        // long as no entry itself contains ';'.
        string genreString = "";
        foreach (string genre in genres)
        {

          if (genre == "") continue;
          // The separator depends on the length of the string built so far rather than on the loop
          // position, so a skipped empty first entry does not leave a leading ';'.
          if (genreString.Length > 0)
          {
            genreString += ';';
          }
          genreString += genre;

        }
        return genreString;
      }
    }

    List<string> cast = new List<string>();
    /// <summary>
    /// Cast for program
    /// </summary>
    public List<string> Cast
    {
      get { return cast; }
      set { cast = value; }
    }
    /// <summary>
    /// Retrieve the cast string with ";" as the separator
    /// </summary>
    public string EncodedCast
    {
      get
      {
        // Uses the same joining rule as EncodedGenres, dropping empty entries and joining the rest
        // with ';'. For example ["A", "", "B"] gives "A;B", which is the form the loaders split
        // from the cast_member column.
        string castString = "";
        foreach (string member in cast)
        {

          if (member == "") continue;
          if (castString.Length > 0)
          {
            castString += ';';
          }
          castString += member;

        }
        return castString;
      }
    }

    List<string> crew = new List<string>();
    /// <summary>
    /// Crew for program
    /// </summary>
    public List<string> Crew
    {
      get { return crew; }
      set { crew = value; }
    }
    /// <summary>
    /// Retrieve the crew string with ";" as the separator
    /// </summary>
    public string EncodedCrew
    {
      get
      {
        // Uses the same joining rule as EncodedGenres, producing the ';'-separated form the
        // loaders split from the crew column.
        string crewString = "";
        foreach (string member in crew)
        {

          if (member == "") continue;
          if (crewString.Length > 0)
          {
            crewString += ';';
          }
          crewString += member;

        }
        return crewString;
      }
    }

    // Instance fields
    int dvbServiceEventID = 0;
    /// <summary>
    /// 65535 marks an unset table version. ToString omits the element while the value is 65535, and
    /// both Parse and the loaders keep this default when the element or column is absent or NULL.
    /// </summary>
    int dvbTableVersion = 65535;
    /// <summary>
    /// Stays 0 until set from a row or from XML. ToString always writes it, and Parse throws when
    /// the OID element is missing, because int.Parse has no node text to read.
    /// </summary>
    int oid = 0;
    string title = "";
    string subtitle = "";
    string description = "";
    string quality = "";
    string aspect = "";
    string audio = "";
    string md5 = "";
    /// <summary>
    /// MinValue stands for an unknown date. ToString writes OriginalAirDate only when the value
    /// differs from MinValue, and the loaders leave it at MinValue when the column is NULL or holds
    /// MinValue.
    /// </summary>
    DateTime originalAirDate = DateTime.MinValue;
    string uniqueID = "";
    /// <summary>
    /// The loaders label both times as UTC and Parse converts them with ToUniversalTime, so events
    /// built by those paths carry UTC times. The constructor and the setters store whatever kind of
    /// time they are given.
    /// </summary>
    DateTime startTime;
    DateTime endTime;
    int channelOID;
    string rating = "";
    string starRating = "";
    /// <summary>
    /// Both start at 0. ToString writes season and episode only together, and only when episode is
    /// not 0 and season is below 200.
    /// </summary>
    int season;
    int episode;
    /// <summary>
    /// Defaults to true. The Description setter can clear it, and in the loaders a non-null
    /// first_run column, read after Description, overrides it.
    /// </summary>
    bool firstRun = true;

    /// <summary>
    /// Event database native key
    /// </summary>
    public int OID
    {
      get { return oid; }
      set { oid = value; }
    }
    /// <summary>
    /// DVB Service Event ID
    /// </summary>
    public int DVBServiceEventID
    {
      get { return dvbServiceEventID; }
      set { dvbServiceEventID = value; }
    }
    /// <summary>
    /// DVB Table version
    /// </summary>
    public int DVBTableVersion
    {
      get { return dvbTableVersion; }
      set { dvbTableVersion = value; }
    }
    /// <summary>
    /// Event title
    /// </summary>
    public string Title
    {

      get { return title; }
      set { title = value; }

    }
    /// <summary>
    /// Event subtitle
    /// </summary>
    public string Subtitle
    {

      get { return subtitle; }
      set { subtitle = value; }

    }
    /// <summary>
    /// Event description
    /// </summary>
    public string Description
    {

      get { return description; }
      set
      {
        description = value;
        // This check only ever clears firstRun. A description ending in "R" sets it false, but a
        // later description without that suffix does not set it back to true. The test is
        // case-sensitive, so a description ending in "r" has no effect, and a null description has
        // no effect either.
        if (description != null && description.EndsWith("R"))
        {
          // EPG has data in description field that indicates it is not the first time it has aired
          firstRun = false;
        }
      }

    }
    /// <summary>
    /// Event's unique (Such as DVB-broadcaster provided) id
    /// </summary>
    public string UniqueID
    {

      get { return uniqueID; }
      set { uniqueID = value; }

    }
    /// <summary>
    /// Event's MD5 hash data
    /// </summary>
    public string MD5
    {

      get { return md5; }
      set { md5 = value; }

    }
    /// <summary>
    /// Program/event start time
    /// </summary>
    public DateTime StartTime
    {

      get { return startTime; }
      set { startTime = value; }

    }
    /// <summary>
    /// Program/event end time
    /// </summary>
    public DateTime EndTime
    {

      get { return endTime; }
      set { endTime = value; }

    }
    /// <summary>
    /// Program/event original air date
    /// </summary>
    public DateTime OriginalAirDate
    {

      get { return originalAirDate; }
      set { originalAirDate = value; }

    }
    /// <summary>
    /// Database native key of channel associated with this event.  Mapped to Channel.OID
    /// </summary>
    public int ChannelOID
    {

      get { return channelOID; }
      set { channelOID = value; }

    }
    /// <summary>
    /// Content rating, 'MPAA[:xx,yy...]|Canada[:xx,yy]|VCHIP[:xx]' format, example:  'Canada:PG'
    /// </summary>
    public string Rating
    {
      get { return rating; }
      set { rating = value; }
    }
    /// <summary>
    /// Star rating: 'reviewer:x/max', '[REVIEWER]:2.5/4' format, example Reviewer:3.5/4' 
    /// </summary>
    public string StarRating
    {
      get { return starRating; }
      set { starRating = value; }
    }
    /// <summary>
    /// Program season nubmer
    /// </summary>
    public int Season
    {
      get { return season; }
      set { season = value; }
    }
    /// <summary>
    /// Program episode nubmer
    /// </summary>
    public int Episode
    {
      get { return episode; }
      set { episode = value; }
    }
    /// <summary>
    /// true if this is the first time the program has aired
    /// </summary>
    public bool FirstRun
    {
      get { return firstRun; }
      set { firstRun = value; }
    }
    /// <summary>
    /// Program video quality
    /// </summary>
    public string Quality
    {
      get { return quality; }
      set { quality = value; }
    }
    /// <summary>
    /// Program video aspect ratio
    /// </summary>
    public string Aspect
    {
      get { return aspect; }
      set { aspect = value; }
    }
    /// <summary>
    /// Progrem audio
    /// </summary>
    public string Audio
    {

      get { return audio; }
      set { audio = value; }

    }
    #endregion

    #region static methods

    /// <summary>
    /// Builds the XML text that Parse reads, one element per line with CRLF endings, under an Event
    /// root. Every string value goes through SecurityElement.Escape, so characters such as '&lt;'
    /// and '&amp;' become entities. OID, Title, SubTitle, Description, ChannelOID, StartTime,
    /// EndTime and FirstRun are always written. The other elements appear only when their value
    /// differs from its default or is non-empty, and Parse keeps the default when an element is
    /// missing.
    /// </summary>
    public override string ToString()
    {
      string val = "";

      val += "<Event>\r\n";
      val += "  <OID>" + oid + "</OID>\r\n";
      val += "  <Title>" + SecurityElement.Escape(title) + "</Title>\r\n";
      val += "  <SubTitle>" + SecurityElement.Escape(subtitle) + "</SubTitle>\r\n";
      val += "  <Description>" + SecurityElement.Escape(description) + "</Description>\r\n";
      val += "  <ChannelOID>" + channelOID + "</ChannelOID>\r\n";
      // The round-trip "O" format keeps full precision and the kind marker, so a UTC time is
      // written with a trailing 'Z' and Parse can turn it back into the same instant.
      val += "  <StartTime>" + startTime.ToString("O") + "</StartTime>\r\n";
      val += "  <EndTime>" + endTime.ToString("O") + "</EndTime>\r\n";
      // Written as the literal words true and false. Parse tests only for the exact text "false",
      // so any other text reads back as true.
      if (firstRun) val += "  <FirstRun>true</FirstRun>\r\n";
      else val += "  <FirstRun>false</FirstRun>\r\n";
      if (originalAirDate != DateTime.MinValue)
        val += "  <OriginalAirDate>" + originalAirDate.ToString("O") + "</OriginalAirDate>\r\n";
      // For example, season 3 with episode 5 writes both elements. Episode 0 writes neither, even
      // when a season is set. Season 200 or higher also writes neither.
      if (episode != 0 && season < 200)
      {
        val += "  <Season>" + season + "</Season>\r\n";
        val += "  <Episode>" + episode + "</Episode>\r\n";
      }
      // Null and empty ratings are both left out, and Parse then keeps the empty-string default.
      if (rating != null && rating != "")
      {
        val += "  <Rating>" + SecurityElement.Escape(rating) + "</Rating>\r\n";
      }
      if (starRating != null && starRating != "")
      {
        val += "  <StarRating>" + SecurityElement.Escape(starRating) + "</StarRating>\r\n";
      }
      if (audio != "")
      {
        val += "  <Audio>" + SecurityElement.Escape(audio) + "</Audio>\r\n";
      }
      if (aspect != "")
      {
        val += "  <Aspect>" + SecurityElement.Escape(aspect) + "</Aspect>\r\n";
      }
      if (quality != "")
      {
        val += "  <Quality>" + SecurityElement.Escape(quality) + "</Quality>\r\n";
      }
      // A zero event ID and a 65535 table version match the field initializers, so they are
      // treated as unset and skipped.
      if (dvbServiceEventID != 0) val += "  <DVBServiceEventID>" + dvbServiceEventID + "</DVBServiceEventID>\r\n";
      if (dvbTableVersion != 65535) val += "  <DVBTableVersion>" + dvbTableVersion + "</DVBTableVersion>\r\n";
      // Each list is written as a wrapper element with one child per entry, and empty entries are
      // included here, unlike in the Encoded properties. An empty list writes no wrapper at all,
      // and Parse then leaves that list empty.
      if (genres.Count > 0)
      {
        val += "  <Genres>\r\n";
        foreach (string genre in genres)
          val += "    <Genre>" + SecurityElement.Escape(genre) + "</Genre>\r\n";
        val += "  </Genres>\r\n";
      }
      // Cast and crew both use Member children, but under different wrappers. Parse reads them by
      // the full paths /Event/Cast/Member and /Event/Crew/Member, so the two lists stay separate.
      if (cast.Count > 0)
      {
        val += "  <Cast>\r\n";
        foreach (string member in cast)
          val += "    <Member>" + SecurityElement.Escape(member) + "</Member>\r\n";
        val += "  </Cast>\r\n";
      }
      if (crew.Count > 0)
      {
        val += "  <Crew>\r\n";
        foreach (string member in crew)
          val += "    <Member>" + SecurityElement.Escape(member) + "</Member>\r\n";
        val += "  </Crew>\r\n";
      }
      if (md5 != null && md5 != "") val += "  <MD5>" + SecurityElement.Escape(md5) + "</MD5>\r\n";
      if (uniqueID != null && uniqueID != "") val += "  <UniqueID>" + SecurityElement.Escape(uniqueID) + "</UniqueID>\r\n";
      val += "</Event>\r\n";

      return val;
    }

    /// <summary>
    /// Returns null for null or empty input. Otherwise it loads the text into an XmlDocument and
    /// reads elements under the Event root by XPath. OID, Title, SubTitle, Description, StartTime
    /// and EndTime must be present: SelectSingleNode returns null for a missing element, and
    /// reading InnerText from null throws. Any exception is logged together with the input, and the
    /// method still returns what it had built by then.
    /// </summary>
    public static EPGEvent Parse(string xml)
    {
      EPGEvent evt = null;
      if (xml == null || xml == "") return evt;

      try
      {

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);

        // The event is created only after LoadXml succeeds. Malformed text therefore yields null,
        // while a well-formed document with a bad or missing field yields an event filled up to
        // the failing field, with defaults after it.
        evt = new EPGEvent();
        evt.oid = int.Parse(doc.SelectSingleNode("/Event/OID").InnerText);
        evt.title = doc.SelectSingleNode("/Event/Title").InnerText;
        evt.subtitle = doc.SelectSingleNode("/Event/SubTitle").InnerText;
        // Assigned to the field, not the Description property, so a description ending in 'R' does
        // not change firstRun here. FirstRun comes only from its own element or from the default
        // true.
        evt.description = doc.SelectSingleNode("/Event/Description").InnerText;
        // DateTime.Parse reads the round-trip text and ToUniversalTime returns UTC. A value
        // written with 'Z' comes back as the same UTC instant, while text with no zone marker has
        // unspecified kind, is treated as local time and is shifted by the local offset.
        evt.startTime = DateTime.Parse(doc.SelectSingleNode("/Event/StartTime").InnerText).ToUniversalTime();
        evt.endTime = DateTime.Parse(doc.SelectSingleNode("/Event/EndTime").InnerText).ToUniversalTime();
        // A missing FirstRun element keeps the default true. A present one is true unless its text
        // is exactly "false", so "False" reads as true.
        if (doc.SelectSingleNode("/Event/FirstRun") != null)
        {
          evt.firstRun = true;
          if (doc.SelectSingleNode("/Event/FirstRun").InnerText == "false") evt.firstRun = false;
        }
        // Each optional element is read only when present, so absent ones keep the field defaults:
        // 0 for numbers, "" for strings, MinValue for the air date and 65535 for the table
        // version. Present numeric elements still go through int.Parse, and non-numeric text there
        // throws into the catch.
        if (doc.SelectSingleNode("/Event/ChannelOID") != null)
          evt.channelOID = int.Parse(doc.SelectSingleNode("/Event/ChannelOID").InnerText);
        if (doc.SelectSingleNode("/Event/UniqueID") != null)
          evt.uniqueID = doc.SelectSingleNode("/Event/UniqueID").InnerText;
        if (doc.SelectSingleNode("/Event/Season") != null)
          evt.season = int.Parse(doc.SelectSingleNode("/Event/Season").InnerText);
        if (doc.SelectSingleNode("/Event/Episode") != null)
          evt.episode = int.Parse(doc.SelectSingleNode("/Event/Episode").InnerText);
        if (doc.SelectSingleNode("/Event/Rating") != null)
          evt.rating = doc.SelectSingleNode("/Event/Rating").InnerText;
        if (doc.SelectSingleNode("/Event/StarRating") != null)
          evt.starRating = doc.SelectSingleNode("/Event/StarRating").InnerText;
        // Unlike StartTime and EndTime, the air date is not converted to UTC, so it keeps the kind
        // that DateTime.Parse gives it.
        if (doc.SelectSingleNode("/Event/OriginalAirDate") != null)
          evt.originalAirDate = DateTime.Parse(doc.SelectSingleNode("/Event/OriginalAirDate").InnerText);
        if (doc.SelectSingleNode("/Event/DVBServiceEventID") != null)
          evt.dvbServiceEventID = int.Parse(doc.SelectSingleNode("/Event/DVBServiceEventID").InnerText);
        if (doc.SelectSingleNode("/Event/DVBTableVersion") != null)
          evt.dvbTableVersion = int.Parse(doc.SelectSingleNode("/Event/DVBTableVersion").InnerText);
        if (doc.SelectSingleNode("/Event/Quality") != null)
          evt.quality = doc.SelectSingleNode("/Event/Quality").InnerText;
        if (doc.SelectSingleNode("/Event/Aspect") != null)
          evt.aspect = doc.SelectSingleNode("/Event/Aspect").InnerText;
        if (doc.SelectSingleNode("/Event/Audio") != null)
          evt.audio = doc.SelectSingleNode("/Event/Audio").InnerText;
        // The single-node test skips documents with no Genre child. SelectNodes then returns every
        // Genre in document order, and each text is appended to the list the new event already
        // owns.
        if (doc.SelectSingleNode("/Event/Genres/Genre") != null)
        {
          XmlNodeList genreNodeList = doc.SelectNodes("/Event/Genres/Genre");
          foreach (XmlNode genreNode in genreNodeList)
            evt.genres.Add(genreNode.InnerText);
        }
        if (doc.SelectSingleNode("/Event/Cast/Member") != null)
        {
          XmlNodeList memberNodeList = doc.SelectNodes("/Event/Cast/Member");
          foreach (XmlNode memberNode in memberNodeList)
            evt.cast.Add(memberNode.InnerText);
        }
        if (doc.SelectSingleNode("/Event/Crew/Member") != null)
        {
          XmlNodeList memberNodeList = doc.SelectNodes("/Event/Crew/Member");
          foreach (XmlNode memberNode in memberNodeList)
            evt.crew.Add(memberNode.InnerText);
        }
        if (doc.SelectSingleNode("/Event/MD5") != null)
          evt.md5 = doc.SelectSingleNode("/Event/MD5").InnerText;

      }
      catch (Exception ex)
      {
        // The full input text is logged after the exception, and execution then falls through to
        // return evt.
        Logger.Error("Unexpected error parsing EPGEvent xml: " + ex.ToString());
        Logger.Error("xml:\r\n" + xml);
      }

      return evt;
    }

    /// <summary>
    /// Builds an event from the row the reader is currently on, so the caller must have called Read
    /// and got true. Columns are looked up by name on every call, and GetOrdinal throws if the
    /// select does not include a column. The eleven fields from oid through rating are read without
    /// a null test. Star_rating and the columns after it are read only when not DBNull, and
    /// otherwise keep their field defaults.
    /// </summary>
    public static EPGEvent FromDbReaderRow(DbDataReader reader)
    {
      EPGEvent evt = new EPGEvent();

      evt.OID = reader.GetInt32(reader.GetOrdinal("oid"));
      evt.ChannelOID = reader.GetInt32(reader.GetOrdinal("channel_oid"));
      evt.Title = reader.GetString(reader.GetOrdinal("title"));
      evt.Subtitle = reader.GetString(reader.GetOrdinal("subtitle"));
      // Set through the property, so a trailing 'R' clears FirstRun here. The first_run column,
      // read further down, overrides that when it is not NULL.
      evt.Description = reader.GetString(reader.GetOrdinal("description"));
      // SpecifyKind only labels the stored value as UTC without shifting it, so the table's times
      // are taken to be UTC already.
      evt.StartTime = DateTime.SpecifyKind(reader.GetDateTime(reader.GetOrdinal("start_time")), DateTimeKind.Utc);
      evt.EndTime = DateTime.SpecifyKind(reader.GetDateTime(reader.GetOrdinal("end_time")), DateTimeKind.Utc);
      evt.UniqueID = reader.GetString(reader.GetOrdinal("unique_id"));
      evt.Season = reader.GetInt32(reader.GetOrdinal("season"));
      evt.Episode = reader.GetInt32(reader.GetOrdinal("episode"));
      evt.rating = reader.GetString(reader.GetOrdinal("rating"));
      if (!reader.IsDBNull(reader.GetOrdinal("star_rating"))) evt.starRating = reader.GetString(reader.GetOrdinal("star_rating"));
      if (!reader.IsDBNull(reader.GetOrdinal("dvb_service_event_id"))) evt.DVBServiceEventID = reader.GetInt32(reader.GetOrdinal("dvb_service_event_id"));
      if (!reader.IsDBNull(reader.GetOrdinal("dvb_table_version"))) evt.DVBTableVersion = reader.GetInt32(reader.GetOrdinal("dvb_table_version"));
      // Only the first character is tested: "Y" or "Yes" give true, while "N" or any other first
      // letter gives false.
      if (!reader.IsDBNull(reader.GetOrdinal("first_run"))) evt.FirstRun = reader.GetString(reader.GetOrdinal("first_run"))[0] == 'Y';
      if (!reader.IsDBNull(reader.GetOrdinal("quality"))) evt.Quality = reader.GetString(reader.GetOrdinal("quality"));
      if (!reader.IsDBNull(reader.GetOrdinal("aspect"))) evt.Aspect = reader.GetString(reader.GetOrdinal("aspect"));
      if (!reader.IsDBNull(reader.GetOrdinal("audio"))) evt.Audio = reader.GetString(reader.GetOrdinal("audio"));
      if (!reader.IsDBNull(reader.GetOrdinal("original_air_date")))
      {
        // A stored MinValue is treated like NULL and leaves the field at its default.
        DateTime oad = reader.GetDateTime(reader.GetOrdinal("original_air_date"));
        if (oad != DateTime.MinValue)
          evt.originalAirDate = oad;
      }
      if (!reader.IsDBNull(reader.GetOrdinal("genres")))
      {
        string genreString = reader.GetString(reader.GetOrdinal("genres"));
        // RemoveEmptyEntries makes "Drama;;News" and "Drama;News;" both yield the two entries
        // Drama and News, which matches the way the Encoded properties drop empty entries. The
        // entries are appended to the list the event created in its field initializer.
        string[] genres = genreString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ;
        foreach (string genre in genres)
        {
          evt.genres.Add(genre);
        }
      }
      if (!reader.IsDBNull(reader.GetOrdinal("crew")))
      {
        string crewString = reader.GetString(reader.GetOrdinal("crew"));
        string[] crew = crewString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ;
        foreach (string crewMember in crew)
        {
          evt.crew.Add(crewMember);
        }
      }
      // The cast list is read from the column named cast_member.
      if (!reader.IsDBNull(reader.GetOrdinal("cast_member")))
      {
        string castString = reader.GetString(reader.GetOrdinal("cast_member"));
        string[] cast = castString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ;
        foreach (string castMember in cast)
        {
          evt.cast.Add(castMember);
        }
      }
      if (!reader.IsDBNull(reader.GetOrdinal("md5"))) evt.md5 = reader.GetString(reader.GetOrdinal("md5"));

      return evt;
    }

    /// <summary>
    /// Returns all Programs of the channel overlapping the time period sorted by start time
    /// </summary>
    public static List<EPGEvent> GetListingsForTimePeriodForChannel(Channel channel, DateTime startTime, DateTime endTime)
    {
      // Returns this list, empty when nothing matches or when the query fails, because errors are
      // only logged. It is never null.
      List<EPGEvent> programs = new List<EPGEvent>();

      DatabaseHelper dh = DatabaseHelper.GetInstance();
      DbConnection dbConn = dh.GetConnection();
      DbCommand dbCommand = null;
      DbDataReader reader = null;
      try
      {

        dbCommand = dbConn.CreateCommand();
        // The overlap test keeps every event that starts before the window ends and ends after the
        // window starts. For a 10:00 to 11:00 window, a 09:30 to 10:15 event matches (09:30 <
        // 11:00 and 10:15 > 10:00), while an 11:00 to 11:30 event does not, because the
        // comparisons are strict. channel.OID is joined into the text, and the two times are
        // passed as '?' parameters.
        dbCommand.CommandText =
                "select * from EPG_EVENT where " +
                " channel_oid = " + channel.OID +
                " and  start_time < ? and " +
                " end_time > ? " +
                " order by channel_oid, start_time";
        // The placeholders are unnamed '?', so values line up with them in the order the
        // parameters are added. The end time must be added first to match start_time < ?, and the
        // start time second to match end_time > ?. Swapping them would return events that do not
        // overlap the window.
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@end_time", DbType.DateTime));
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@start_time", DbType.DateTime));
        dbCommand.Parameters[0].Value = endTime;
        dbCommand.Parameters[0].DbType = DbType.DateTime;
        dbCommand.Parameters[1].Value = startTime;
        dbCommand.Parameters[1].DbType = DbType.DateTime;

        reader = dbCommand.ExecuteReader();
        // Ordinals are looked up once before the loop, unlike FromDbReaderRow, which looks them up
        // by name for every row. Each row then costs only indexed reads.
        int oidOrdinal = reader.GetOrdinal("oid");
        reader.GetOrdinal("channel_oid");
        int titleOrdinal = reader.GetOrdinal("title");
        int subtitleOrdinal = reader.GetOrdinal("subtitle");
        int descriptionOrdinal = reader.GetOrdinal("description");
        int startTimeOrdinal = reader.GetOrdinal("start_time");
        int endTimeOrdinal = reader.GetOrdinal("end_time");

        // satellite ID as unique index
        int uniqueIDOrdinal = reader.GetOrdinal("unique_id");
        int seasonOrdinal = reader.GetOrdinal("season");
        int episodeOrdinal = reader.GetOrdinal("episode");
        int ratingOrdinal = reader.GetOrdinal("rating");
        int dvbServiceEventIDOrdinal = reader.GetOrdinal("dvb_service_event_id");
        int dvbTableVersionOrdinal = reader.GetOrdinal("dvb_table_version");
        int genresOrdinal = reader.GetOrdinal("genres");
        int castMemberOrdinal = reader.GetOrdinal("cast_member");
        int crewOrdinal = reader.GetOrdinal("crew");
        int md5Ordinal = reader.GetOrdinal("md5");
        int firstRunOrdinal = reader.GetOrdinal("first_run");
        int qualityOrdinal = reader.GetOrdinal("quality");
        int aspectOrdinal = reader.GetOrdinal("aspect");
        int audioOrdinal = reader.GetOrdinal("audio");
        int starRatingOrdinal = reader.GetOrdinal("star_rating");
        int originalAirDateOrdinal = reader.GetOrdinal("original_air_date");

        while (reader.Read())
        {
          EPGEvent evt = new EPGEvent();

          evt.OID = reader.GetInt32(oidOrdinal);
          // Taken from the channel argument rather than the row. The where clause makes the two
          // equal.
          evt.ChannelOID = channel.OID;
          evt.Title = reader.GetString(titleOrdinal);
          evt.Subtitle = reader.GetString(subtitleOrdinal);
          // Set through the property before first_run is read, so a non-null first_run column
          // overrides any change the 'R' suffix made.
          evt.Description = reader.GetString(descriptionOrdinal);
          evt.StartTime = DateTime.SpecifyKind(
            reader.GetDateTime(startTimeOrdinal), DateTimeKind.Utc);
          evt.EndTime = DateTime.SpecifyKind(
            reader.GetDateTime(endTimeOrdinal), DateTimeKind.Utc);
          evt.UniqueID = reader.GetString(uniqueIDOrdinal);
          evt.Season = reader.GetInt32(seasonOrdinal);
          evt.Episode = reader.GetInt32(episodeOrdinal);
          evt.Rating = reader.GetString(ratingOrdinal);
          if (!reader.IsDBNull(dvbServiceEventIDOrdinal)) evt.DVBServiceEventID = reader.GetInt32(dvbServiceEventIDOrdinal);
          if (!reader.IsDBNull(dvbTableVersionOrdinal)) evt.DVBTableVersion = reader.GetInt32(dvbTableVersionOrdinal);
          // Only the first character matters: a value starting with 'Y' gives true and anything
          // else gives false.
          if (!reader.IsDBNull(firstRunOrdinal)) evt.FirstRun = reader.GetString(firstRunOrdinal)[0] == 'Y';
          if (!reader.IsDBNull(qualityOrdinal)) evt.Quality = reader.GetString(qualityOrdinal);
          if (!reader.IsDBNull(starRatingOrdinal)) evt.starRating = reader.GetString(starRatingOrdinal);
          if (!reader.IsDBNull(aspectOrdinal)) evt.Aspect = reader.GetString(aspectOrdinal);
          if (!reader.IsDBNull(audioOrdinal)) evt.Audio = reader.GetString(audioOrdinal);
          if (!reader.IsDBNull(originalAirDateOrdinal))
          {
            DateTime oad = reader.GetDateTime(originalAirDateOrdinal);
            if (oad != DateTime.MinValue)
              evt.originalAirDate = oad;
          }
          if (!reader.IsDBNull(genresOrdinal))
          {
            string genreString = reader.GetString(genresOrdinal);
            string[] genres = genreString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ;
            foreach (string genre in genres)
            {
              evt.genres.Add(genre);
            }
          }
          if (!reader.IsDBNull(castMemberOrdinal))
          {
            string castString = reader.GetString(castMemberOrdinal);
            string[] cast = castString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ;
            foreach (string castMember in cast)
            {
              evt.cast.Add(castMember);
            }
          }
          if (!reader.IsDBNull(crewOrdinal))
          {
            string crewString = reader.GetString(crewOrdinal);
            string[] crew = crewString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ;
            foreach (string crewMember in crew)
            {
              evt.crew.Add(crewMember);
            }
          }
          if (!reader.IsDBNull(md5Ordinal)) evt.md5 = reader.GetString(md5Ordinal);

          programs.Add(evt);
        }

      }
      catch (Exception ex)
      {
        // A failure part way through is logged, and the events already added stay in the returned
        // list.
        Logger.Error("Unexpected error in EPGEvent.LoadByOID(): " + ex.ToString());
      }
      finally
      {
        // The reader is closed before the command is disposed. Both happen whether the loop
        // finished or threw.
        if (reader != null)
        {
          reader.Close();
        }
        if (dbCommand != null)
        {
          dbCommand.Dispose();
        }
      }
      // Called after the finally block, so it also runs after a logged error, because the catch
      // does not rethrow. A failure in GetConnection happens before the try and is not caught
      // here.
      dh.FreeConnection(dbConn);

      return programs;
    }

    /// <summary>
    /// Returns all Programs in database overlapping the time period, grouped by channel and sorted by start time
    /// </summary>
    public static Dictionary<Channel, List<EPGEvent>> GetListingsForTimePeriod(DateTime startTime, DateTime endTime)
    {
      // Every channel from Channel.LoadAll gets a key, even channels with no events in the window,
      // so callers can list all channels. When the query fails, the channel keys added so far
      // remain with their events.
      Dictionary<Channel, List<EPGEvent>> tvGuide = new Dictionary<Channel, List<EPGEvent>>();

      DatabaseHelper dh = DatabaseHelper.GetInstance();
      DbConnection dbConn = dh.GetConnection();
      DbCommand dbCommand = null;
      DbDataReader reader = null;
      try
      {
        // make sure tvGuide contains all channels (even if no currently listed programs)
        Dictionary<int, Channel> channelOIDMap = new Dictionary<int, Channel>();
        List<Channel> allChannels = Channel.LoadAll();
        foreach (Channel channel in allChannels)
        {
          // The same Channel instance goes into both maps, so looking a channel up by OID below
          // returns the exact object used as a key in tvGuide.
          tvGuide[channel] = new List<EPGEvent>();
          channelOIDMap[channel.OID] = channel;
        }

        dbCommand = dbConn.CreateCommand();
        // Uses the same strict overlap test as the per-channel query, but across all channels.
        // Ordering by channel_oid keeps each channel's rows together, and start_time orders them
        // within the channel, so each list is built already sorted.
        dbCommand.CommandText =
                "select * from " + 
                " EPG_EVENT where " +
                " start_time < ? and " +
                " end_time > ? " +
                " order by channel_oid, start_time";
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@end_time", DbType.DateTime));
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@start_time", DbType.DateTime));
        dbCommand.Parameters[0].Value = endTime;
        dbCommand.Parameters[0].DbType = DbType.DateTime;
        dbCommand.Parameters[1].Value = startTime;
        dbCommand.Parameters[1].DbType = DbType.DateTime;

        Channel currChannel = null; 
        reader = dbCommand.ExecuteReader();
        int oidOrdinal = reader.GetOrdinal("oid");
        int channelOrdinal = reader.GetOrdinal("channel_oid");
        int titleOrdinal = reader.GetOrdinal("title");
        int subtitleOrdinal = reader.GetOrdinal("subtitle");
        int descriptionOrdinal = reader.GetOrdinal("description");
        int startTimeOrdinal = reader.GetOrdinal("start_time");
        int endTimeOrdinal = reader.GetOrdinal("end_time");

        // satellite ID as unique index
        int uniqueIDOrdinal = reader.GetOrdinal("unique_id");
        int seasonOrdinal = reader.GetOrdinal("season");
        int episodeOrdinal = reader.GetOrdinal("episode");
        int ratingOrdinal = reader.GetOrdinal("rating");
        int dvbServiceEventIDOrdinal = reader.GetOrdinal("dvb_service_event_id");
        int dvbTableVersionOrdinal = reader.GetOrdinal("dvb_table_version");
        int genresOrdinal = reader.GetOrdinal("genres");
        int firstRunOrdinal = reader.GetOrdinal("first_run");
        int qualityOrdinal = reader.GetOrdinal("quality");
        int aspectOrdinal = reader.GetOrdinal("aspect");
        int audioOrdinal = reader.GetOrdinal("audio");
        int starRatingOrdinal = reader.GetOrdinal("star_rating");
        int originalAirDateOrdinal = reader.GetOrdinal("original_air_date");
        int castMemberOrdinal = reader.GetOrdinal("cast_member");
        int crewOrdinal = reader.GetOrdinal("crew");
        int md5Ordinal = reader.GetOrdinal("md5");

        while (reader.Read())
        {

          int channelOID= reader.GetInt32(channelOrdinal);
          // Because rows arrive grouped by channel, the map is consulted only when channel_oid
          // changes; rows for channels 5, 5, 5, 8 need two lookups. A channel_oid that
          // Channel.LoadAll did not return makes the indexer throw KeyNotFoundException, and the
          // catch logs it, keeping the rows added before it and dropping the rest.
          if (currChannel == null || currChannel.OID != channelOID)
          {
            currChannel = channelOIDMap[channelOID];
          }

          EPGEvent evt = new EPGEvent();

          evt.OID = reader.GetInt32(oidOrdinal);
          evt.ChannelOID = channelOID;
          evt.Title = reader.GetString(titleOrdinal);
          evt.Subtitle = reader.GetString(subtitleOrdinal);
          evt.Description = reader.GetString(descriptionOrdinal);
          evt.StartTime = DateTime.SpecifyKind(
            reader.GetDateTime(startTimeOrdinal), DateTimeKind.Utc);
          evt.EndTime = DateTime.SpecifyKind(
            reader.GetDateTime(endTimeOrdinal), DateTimeKind.Utc);
          evt.UniqueID = reader.GetString(uniqueIDOrdinal);
          evt.Season = reader.GetInt32(seasonOrdinal);
          evt.Episode = reader.GetInt32(episodeOrdinal);
          evt.Rating = reader.GetString(ratingOrdinal);
          if (!reader.IsDBNull(dvbServiceEventIDOrdinal)) evt.DVBServiceEventID = reader.GetInt32(dvbServiceEventIDOrdinal);
          if (!reader.IsDBNull(dvbTableVersionOrdinal)) evt.DVBTableVersion = reader.GetInt32(dvbTableVersionOrdinal);
          if (!reader.IsDBNull(firstRunOrdinal)) evt.FirstRun = reader.GetString(firstRunOrdinal)[0] == 'Y';
          if (!reader.IsDBNull(qualityOrdinal)) evt.Quality = reader.GetString(qualityOrdinal);
          if (!reader.IsDBNull(starRatingOrdinal)) evt.starRating = reader.GetString(starRatingOrdinal);
          if (!reader.IsDBNull(aspectOrdinal)) evt.Aspect = reader.GetString(aspectOrdinal);
          if (!reader.IsDBNull(audioOrdinal)) evt.Audio = reader.GetString(audioOrdinal);
          if (!reader.IsDBNull(originalAirDateOrdinal))
          {
            DateTime oad = reader.GetDateTime(originalAirDateOrdinal);
            if (oad != DateTime.MinValue)
              evt.originalAirDate = oad;
          }
          if (!reader.IsDBNull(genresOrdinal))
          {
            string genreString = reader.GetString(genresOrdinal);
            string[] genres = genreString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ;
            foreach (string genre in genres)
            {
              evt.genres.Add(genre);
            }
          }
          if (!reader.IsDBNull(castMemberOrdinal))
          {
            string castString = reader.GetString(castMemberOrdinal);
            string[] cast = castString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ;
            foreach (string castMember in cast)
            {
              evt.cast.Add(castMember);
            }
          }
          if (!reader.IsDBNull(crewOrdinal))
          {
            string crewString = reader.GetString(crewOrdinal);
            string[] crew = crewString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ;
            foreach (string crewMember in crew)
            {
              evt.crew.Add(crewMember);
            }
          }
          if (!reader.IsDBNull(md5Ordinal)) evt.md5 = reader.GetString(md5Ordinal);

          // Appends to the list created for this channel at the start, keeping the start_time
          // order of the query.
          tvGuide[currChannel].Add(evt);
        }

      }
      catch (Exception ex)
      {
        Logger.Error("Unexpected error in EPGEvent.LoadByOID(): " + ex.ToString());
      }
      finally
      {
        if (reader != null)
        {
          reader.Close();
        }
        if (dbCommand != null)
        {
          dbCommand.Dispose();
        }
      }
      dh.FreeConnection(dbConn);

      return tvGuide;
    }


    /// <summary>
    /// Returns single program by channel and title starting within the specified time window
    /// </summary>
    public static EPGEvent LoadByNameAndTime(int channelOID, string title, DateTime windowStartTime, DateTime windowEndTime)
    {
      // Stays null when no row matches or when the query fails.
      EPGEvent evt = null;

      DatabaseHelper dh = DatabaseHelper.GetInstance();
      DbConnection dbConn = dh.GetConnection();
      DbCommand dbCommand = null;
      DbDataReader reader = null;
      try
      {
        dbCommand = dbConn.CreateCommand();
        // Only start_time is tested, and both window bounds are exclusive, so an event starting
        // exactly at windowStartTime or windowEndTime is not found. The title must equal the whole
        // stored title.
        dbCommand.CommandText =
          "select * " +
          "from EPG_EVENT where " +
          "channel_oid=" + channelOID +
          " and title=? and start_time>? and start_time<?";
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@title", DbType.String));
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@window_start_time", DbType.DateTime));
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@window_end_time", DbType.DateTime));
        dbCommand.Parameters[0].Value = title;
        dbCommand.Parameters[0].DbType = DbType.String;
        dbCommand.Parameters[1].Value = windowStartTime;
        dbCommand.Parameters[1].DbType = DbType.DateTime;
        dbCommand.Parameters[2].Value = windowEndTime;
        dbCommand.Parameters[2].DbType = DbType.DateTime;

        reader = dbCommand.ExecuteReader();
        // There is no order by, so when several rows match, only the first row the database
        // returns is used.
        if (reader.Read())
        {
          evt = FromDbReaderRow(reader);
        }

      }
      catch (Exception ex)
      {
        Logger.Error("Unexpected error in EPGEvent.LoadByOID(): " + ex.ToString());
      }
      finally
      {
        if (reader != null)
        {
          reader.Close();
        }
        if (dbCommand != null)
        {
          dbCommand.Dispose();
        }
      }
      dh.FreeConnection(dbConn);

      return evt;
    }

    /// <summary>
    /// Returns programs not yet ended whose title matches the pattern, sorted by start time
    /// </summary>
    public static List<EPGEvent> LoadByNameLike(string title)
    {
      List<EPGEvent> events = new List<EPGEvent>();

      DatabaseHelper dh = DatabaseHelper.GetInstance();
      DbConnection dbConn = dh.GetConnection();
      DbCommand dbCommand = null;
      DbDataReader reader = null;
      try
      {
        // A title that already contains '%' is used as it is; otherwise it is wrapped for a
        // substring match, so "News" becomes "%News%" while "News%" stays a prefix match. A null
        // title throws here inside the try, so the method logs the error and returns an empty
        // list.
        if (!title.Contains("%")) title = "%" + title + "%";
        dbCommand = dbConn.CreateCommand();
        dbCommand.CommandText =
          "select * " +
          "from EPG_EVENT where " +
          "title like ? and end_time>? " +
          "order by start_time";
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@title", DbType.String));
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@time", DbType.DateTime));
        // Rebuilt from the local clock's parts to drop fractions of a second. The result has
        // unspecified kind, which ToUniversalTime treats as local time, so it is shifted to UTC to
        // compare with the stored UTC times. Only events that have not yet ended are returned.
        DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
        dbCommand.Parameters[0].Value = title;
        dbCommand.Parameters[0].DbType = DbType.String;
        dbCommand.Parameters[1].Value = now.ToUniversalTime();
        dbCommand.Parameters[1].DbType = DbType.DateTime;

        reader = dbCommand.ExecuteReader();
        while (reader.Read())
        {
          // Each row goes through FromDbReaderRow, which looks up the column ordinals by name for
          // every row.
          EPGEvent evt = FromDbReaderRow(reader);

          events.Add(evt);
        }

      }
      catch (Exception ex)
      {
        Logger.Error("Unexpected error in EPGEvent.LoadByOID(): " + ex.ToString());
      }
      finally
      {
        if (reader != null)
        {
          reader.Close();
        }
        if (dbCommand != null)
        {
          dbCommand.Dispose();
        }
      }
      dh.FreeConnection(dbConn);

      return events;
    }

    /// <summary>
    /// Returns programs not yet ended with the given title, sorted by start time
    /// </summary>
    public static List<EPGEvent> LoadByName(string title)
    {
      List<EPGEvent> events = new List<EPGEvent>();

      DatabaseHelper dh = DatabaseHelper.GetInstance();
      DbConnection dbConn = dh.GetConnection();
      DbCommand dbCommand = null;
      DbDataReader reader = null;
      try
      {
        
        dbCommand = dbConn.CreateCommand();
        // Works like LoadByNameLike but compares with '=', so no '%' wrapping is done, and a '%'
        // in the title is matched literally.
        dbCommand.CommandText =
          "select * " +
          "from EPG_EVENT where " +
          "title=? and end_time>? " +
          "order by start_time";
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@title", DbType.String));
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@time", DbType.DateTime));
        // Uses the same whole-second, UTC cut-off as LoadByNameLike, so events that have already
        // ended are excluded.
        DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
        dbCommand.Parameters[0].Value = title;
        dbCommand.Parameters[0].DbType = DbType.String;
        dbCommand.Parameters[1].Value = now.ToUniversalTime();
        dbCommand.Parameters[1].DbType = DbType.DateTime;

        reader = dbCommand.ExecuteReader();
        while (reader.Read())
        {
          EPGEvent evt = FromDbReaderRow(reader);

          events.Add(evt);
        }

      }
      catch (Exception ex)
      {
        Logger.Error("Unexpected error in EPGEvent.LoadByOID(): " + ex.ToString());
      }
      finally
      {
        if (reader != null)
        {
          reader.Close();
        }
        if (dbCommand != null)
        {
          dbCommand.Dispose();
        }
      }
      dh.FreeConnection(dbConn);

      return events;
    }
    /// <summary>
    /// Returns single program by unique ID
    /// </summary>
    public static EPGEvent LoadByUniqueID(string id)
    {
      EPGEvent evt = null;

      DatabaseHelper dh = DatabaseHelper.GetInstance();
      DbConnection dbConn = dh.GetConnection();
      DbCommand dbCommand = null;
      DbDataReader reader = null;
      try
      {
        dbCommand = dbConn.CreateCommand();
        // The id is bound as a parameter. When several rows share it, only the first row the
        // database returns is used, since no order is given.
        dbCommand.CommandText =
          "select * " +
          "from EPG_EVENT where " +
          "unique_id=?";
        dbCommand.Parameters.Add(dh.GetDatabaseParameter("@unique_id", DbType.String));
        dbCommand.Parameters[0].Value = id;
        dbCommand.Parameters[0].DbType = DbType.String;

        reader = dbCommand.ExecuteReader();
        if (reader.Read())
        {
          evt = FromDbReaderRow(reader);
        }

      }
      catch (Exception ex)
      {
        Logger.Error("Unexpected error in EPGEvent.LoadByOID(): " + ex.ToString());
      }
      finally
      {
        if (reader != null)
        {
          reader.Close();
        }
        if (dbCommand != null)
        {
          dbCommand.Dispose();
        }
      }
      dh.FreeConnection(dbConn);

      return evt;
    }

    /// <summary>
    /// Returns single program by DB native key
    /// </summary>
    public static EPGEvent LoadByOID(int oid)
    {
      EPGEvent evt = null;

      DatabaseHelper dh = DatabaseHelper.GetInstance();
      DbConnection dbConn = dh.GetConnection();
      DbCommand dbCommand = null;
      DbDataReader reader = null;
      try
      {
        dbCommand = dbConn.CreateCommand();
        // The int oid is appended to the text directly instead of being passed as a parameter.
        // When no row has this oid, evt stays null.
        dbCommand.CommandText =
          "select * " +
          "from EPG_EVENT where oid=" + oid;

        reader = dbCommand.ExecuteReader();
        if (reader.Read())
        {
          evt = FromDbReaderRow(reader);
        }
        // If a step throws, the catch logs the error and the method still returns the event it
        // built, or null.

      }
      catch (Exception ex)
      {
        Logger.Error("Unexpected error in EPGEvent.LoadByOID(): " + ex.ToString());
      }
      finally
      {
        if (reader != null)
        {
          reader.Close();
        }
        if (dbCommand != null)
        {
          dbCommand.Dispose();
        }
      }
      dh.FreeConnection(dbConn);

      return evt;
    }

    #endregion
  }
}
