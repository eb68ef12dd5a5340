/*
 * Represents one recurring recording rule. The OID, name and priority are stored as table columns,
 * and every other setting is kept as a <Rules> XML string, held both as raw text in matchRules and
 * as a lazily parsed XmlDocument in doc. Properties read single elements of that document by
 * XPath. Setters either edit an existing element and serialize the document back into matchRules,
 * or, when the element is absent, regenerate the whole document through RebuildXml or the DayMask
 * setter. IsValid filters a candidate scheduled recording by first-run status, day of week and
 * timeslot, while Load, Save and Delete move rows through DatabaseHelper, with Load also rewriting
 * stored times that lack a trailing Z and saving those rows again.
 */
using System;
using System.Data.Common;
using System.Xml;
using System.IO;
using System.Security;
using System.Globalization;
using System.Data;
using System.Collections.Generic;
using System.Text;

namespace NUtility
{
    /// <summary>
    /// The class declares no constructor, so MatchRules must be filled (as Load does) before any
    /// property that reads the rules document is used.
    /// </summary>
    [Serializable]
    public class RecurringRecording
    {
        /// <summary>
        /// Returns/sets the OID
        /// </summary>
        public int OID
        {
            // An OID of 0 marks a record not yet inserted; Save uses it to choose between insert
            // and update.
            get { return oid; }
            set { oid = value; }
        }

        /// <summary>
        /// Returns/sets the name
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Returns the title used for EPG queries...***NOT A NULLABLE FIELD***
        /// </summary>
        public string EPGTitle
        {
            get
            {
                // When the rules have no EPGTitle element, which is what IsManualRecording tests,
                // the Name field is returned instead, so this yields a title for both kinds of
                // rule.
                if (MatchRulesDoc.SelectSingleNode("/Rules/EPGTitle") != null)
                {
                    return MatchRulesDoc.SelectSingleNode("/Rules/EPGTitle").InnerText;
                }
                else
                {
                    return name;
                }
            }
        }

        /// <summary>
        /// Returns/sets the xml match rules
        /// </summary>
        public string MatchRules
        {
            // Assigning raw text does not reset the cached doc, because the document is parsed
            // from matchRules only on the first MatchRulesDoc read; set this before reading any
            // XML-backed property.
            get { return matchRules; }
            set { matchRules = value; }
        }

        /// <summary>
        /// Returns/sets the priority
        /// </summary>
        public int Priority
        {
            // Save gives a newly inserted row a priority equal to its OID, and LoadAll(true)
            // orders rows by this value ascending.
            get { return priority; }
            set { priority = value; }
        }

        /// <summary>
        /// Get/sets the status of the OnlyNewEpisodes flag
        /// </summary>
        public bool OnlyNewEpisodes
        {
            get
            {
                // Only the exact text "true" counts, so a missing element, "True" or any other
                // text reads as false.
                if (MatchRulesDoc.SelectSingleNode("/Rules/OnlyNewEpisodes") != null &&
                    MatchRulesDoc.SelectSingleNode("/Rules/OnlyNewEpisodes").InnerText == "true")
                {
                    return true;
                }
                return false;
            }

            set
            {
                // An existing element is overwritten in place and the whole document is
                // reserialized into matchRules, keeping the string used by Save and the day-flag
                // properties in step with doc.
                if (MatchRulesDoc.SelectSingleNode("/Rules/OnlyNewEpisodes") != null)
                {
                    if (value == true)
                    {
                        MatchRulesDoc.SelectSingleNode("/Rules/OnlyNewEpisodes").InnerText = "true";
                    }
                    else
                    {
                        MatchRulesDoc.SelectSingleNode("/Rules/OnlyNewEpisodes").InnerText = "false";
                    }

                    // doc is non-null here because the MatchRulesDoc read above loaded it; the
                    // serialized form replaces matchRules wholesale.
                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter writer = new XmlTextWriter(stringWriter);
                    doc.WriteTo(writer);
                    matchRules = stringWriter.ToString();
                }
                else
                {
                    // With no element present only true needs storing, since a missing element
                    // already reads as false; RebuildXml appends the element and keeps any
                    // timeslot.
                    if (value == true)
                    {
                        RebuildXml("<OnlyNewEpisodes>true</OnlyNewEpisodes>", null, true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the channel name
        /// </summary>
        public string ChannelName
        {
            // Assumes a ChannelName element exists; otherwise SelectSingleNode returns null and
            // reading InnerText throws.
            get { return MatchRulesDoc.SelectSingleNode("/Rules/ChannelName").InnerText; }
        }

        /// <summary>
        /// Returns/sets the recording directory ID
        /// </summary>
        public string RecordingDirectoryID
        {
            get
            {
                // Returns null only when the element is absent; an element that has been cleared
                // returns an empty string.
                if (MatchRulesDoc.SelectSingleNode("/Rules/RecordingDirectoryID") != null)
                {
                    return MatchRulesDoc.SelectSingleNode("/Rules/RecordingDirectoryID").InnerText;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (MatchRulesDoc.SelectSingleNode("/Rules/RecordingDirectoryID") != null)
                {
                    // A null value clears the text rather than removing the element, so later
                    // reads return an empty string, not null.
                    if (value == null)
                    {
                        MatchRulesDoc.SelectSingleNode("/Rules/RecordingDirectoryID").InnerText = "";
                    }
                    else
                    {
                        MatchRulesDoc.SelectSingleNode("/Rules/RecordingDirectoryID").InnerText = value;
                    }

                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter writer = new XmlTextWriter(stringWriter);
                    doc.WriteTo(writer);
                    matchRules = stringWriter.ToString();
                }
                else
                {
                    // The value is concatenated unescaped into the new element, and a null value
                    // produces an empty element; RebuildXml places it after the timeslot lines.
                    string extraLine = "<RecordingDirectoryID>" + value + "</RecordingDirectoryID>\r\n";
                    RebuildXml(extraLine, null, true);
                }
            }
        }

        /// <summary>
        /// Returns/sets the channel
        /// </summary>
        public Channel Channel
        {
            get
            {
                // A ChannelOID of 0 means no channel is bound. Any other value is passed to
                // Channel.LoadByOID on each read, with no caching here, and a missing element
                // throws.
                int channelOID = int.Parse(MatchRulesDoc.SelectSingleNode("/Rules/ChannelOID").InnerText);
                if (channelOID == 0)
                {
                    return null;
                }
                return NUtility.Channel.LoadByOID(channelOID);
            }
            set
            {
                // if the channel was supplied and we have a ChannelOID tag
                if (MatchRulesDoc.SelectSingleNode("/Rules/ChannelOID") != null)
                {
                    // Null clears the binding by writing OID 0, which the getter maps back to
                    // null. Both ChannelOID and ChannelName elements must exist, and the
                    // assignment is ignored when ChannelOID is absent.
                    if (value == null)
                    {
                        MatchRulesDoc.SelectSingleNode("/Rules/ChannelOID").InnerText = "0";
                        MatchRulesDoc.SelectSingleNode("/Rules/ChannelName").InnerText = "";
                    }
                    else
                    {
                        // Setting InnerText lets the XML writer escape the channel name when the
                        // document is serialized below.
                        MatchRulesDoc.SelectSingleNode("/Rules/ChannelOID").InnerText = value.OID.ToString();
                        MatchRulesDoc.SelectSingleNode("/Rules/ChannelName").InnerText = value.Name.ToString();
                    }

                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter writer = new XmlTextWriter(stringWriter);
                    doc.WriteTo(writer);
                    matchRules = stringWriter.ToString();
                }
            }
        }

        /// <summary>
        /// Returns the OID for the channel of the recording
        /// </summary>
        public int ChannelOID
        {
            get
            {
                // Throws if the element is missing or not an integer; unlike Channel, an unbound
                // channel reads here as 0 rather than null.
                return int.Parse(MatchRulesDoc.SelectSingleNode("/Rules/ChannelOID").InnerText);
            }
        }

        /// <summary>
        /// Returns true if the SUNDAY flag is set
        /// </summary>
        public bool Sunday
        {
            // Tests the raw rules string, not only the Days element, for the uppercase day name;
            // the other six day properties use the same test.
            get { return matchRules.Contains("SUNDAY"); }
        }

        /// <summary>
        /// Returns true if the MONDAY flag is set
        /// </summary>
        public bool Monday
        {
            get { return matchRules.Contains("MONDAY"); }
        }

        /// <summary>
        /// Returns true if the TUESDAY flag is set
        /// </summary>
        public bool Tuesday
        {
            get { return matchRules.Contains("TUESDAY"); }
        }

        /// <summary>
        /// Returns true if the WEDNESDAY flag is set
        /// </summary>
        public bool Wednesday
        {
            get { return matchRules.Contains("WEDNESDAY"); }
        }

        /// <summary>
        /// Returns true if the THURSDAY flag is set
        /// </summary>
        public bool Thursday
        {
            get { return matchRules.Contains("THURSDAY"); }
        }

        /// <summary>
        /// Returns true if the FRIDAY flag is set
        /// </summary>
        public bool Friday
        {
            get { return matchRules.Contains("FRIDAY"); }
        }

        /// <summary>
        /// Returns true if the SATURDAY flag is set
        /// </summary>
        public bool Saturday
        {
            get { return matchRules.Contains("SATURDAY"); }
        }

        /// <summary>
        /// Rebuilds the xml
        /// </summary>
        private void RebuildXml(string extraLine1, string extraLine2, bool includeTimeLineIfPresent)
        {
            // Regenerates the whole <Rules> document from the current one in a fixed element
            // order, then parses it into a new doc, which is how an element with no existing node
            // gets added. ChannelOID, ChannelName, StartTime, EndTime, PrePadding, PostPadding,
            // Quality and Keep are read unconditionally and must exist, while the other elements
            // are copied only when present.
            string newXml = "";
            newXml += "<Rules>\r\n";
            if (MatchRulesDoc.SelectSingleNode("/Rules/EPGTitle") != null)
            {
                // Title, channel name and advanced rules are free text, so they are escaped. The
                // other values are numbers, times or day names.
                newXml += "  <EPGTitle>" + SecurityElement.Escape(MatchRulesDoc.SelectSingleNode("/Rules/EPGTitle").InnerText) + "</EPGTitle>\r\n";
            }

            newXml += "  <ChannelOID>" + MatchRulesDoc.SelectSingleNode("/Rules/ChannelOID").InnerText + "</ChannelOID>\r\n";
            newXml += "  <ChannelName>" + SecurityElement.Escape(MatchRulesDoc.SelectSingleNode("/Rules/ChannelName").InnerText) + "</ChannelName>\r\n";
            // Time values are copied verbatim, keeping whatever round-trip text, including any
            // trailing Z, they already hold.
            newXml += "  <StartTime>" + MatchRulesDoc.SelectSingleNode("/Rules/StartTime").InnerText + "</StartTime>\r\n";
            newXml += "  <EndTime>" + MatchRulesDoc.SelectSingleNode("/Rules/EndTime").InnerText + "</EndTime>\r\n";
            newXml += "  <PrePadding>" + MatchRulesDoc.SelectSingleNode("/Rules/PrePadding").InnerText + "</PrePadding>\r\n";
            newXml += "  <PostPadding>" + MatchRulesDoc.SelectSingleNode("/Rules/PostPadding").InnerText + "</PostPadding>\r\n";
            newXml += "  <Quality>" + MatchRulesDoc.SelectSingleNode("/Rules/Quality").InnerText + "</Quality>\r\n";
            newXml += "  <Keep>" + MatchRulesDoc.SelectSingleNode("/Rules/Keep").InnerText + "</Keep>\r\n";
            if (MatchRulesDoc.SelectSingleNode("/Rules/Days") != null)
            {
                newXml += "  <Days>" + MatchRulesDoc.SelectSingleNode("/Rules/Days").InnerText + "</Days>\r\n";
            }
            if (MatchRulesDoc.SelectSingleNode("/Rules/RecordingDirectoryID") != null)
            {
                newXml += "  <RecordingDirectoryID>" + MatchRulesDoc.SelectSingleNode("/Rules/RecordingDirectoryID").InnerText + "</RecordingDirectoryID>\r\n";
            }

            if (MatchRulesDoc.SelectSingleNode("/Rules/OnlyNewEpisodes") != null)
            {
                newXml += "  <OnlyNewEpisodes>" + MatchRulesDoc.SelectSingleNode("/Rules/OnlyNewEpisodes").InnerText + "</OnlyNewEpisodes>\r\n";
            }

            // Passing false drops TimeslotStart and TimeslotEnd, which is how the Timeslot setter
            // replaces or removes them; TimeslotEnd is read whenever TimeslotStart exists.
            if (includeTimeLineIfPresent && MatchRulesDoc.SelectSingleNode("/Rules/TimeslotStart") != null)
            {
                newXml += "  <TimeslotStart>" + MatchRulesDoc.SelectSingleNode("/Rules/TimeslotStart").InnerText + "</TimeslotStart>\r\n";
                newXml += "  <TimeslotEnd>" + MatchRulesDoc.SelectSingleNode("/Rules/TimeslotEnd").InnerText + "</TimeslotEnd>\r\n";
            }

            // Callers pass complete, already-escaped elements; each is indented and placed after
            // the timeslot and before AdvancedRules, and any trailing line break they carry only
            // adds whitespace.
            if (extraLine1 != null)
            {
                newXml += "  " + extraLine1 + "\r\n";
            }

            if (extraLine2 != null)
            {
                newXml += "  " + extraLine2 + "\r\n";
            }

            if (MatchRulesDoc.SelectSingleNode("/Rules/AdvancedRules") != null)
            {
                newXml += "  <AdvancedRules>" + SecurityElement.Escape(MatchRulesDoc.SelectSingleNode("/Rules/AdvancedRules").InnerText) + "</AdvancedRules>\r\n";
            }
            
            newXml += "</Rules>\r\n";

            // matchRules and doc are replaced together so both views agree; the startTime and
            // endTime caches stay valid because the time text was copied unchanged.
            matchRules = newXml;
            doc = new XmlDocument();
            doc.LoadXml(newXml);
        }

        /// <summary>
        /// Get/set the timeslot flag
        /// </summary>
        public bool Timeslot
        {
            get
            {
                // Reports whether the raw rules text mentions TimeslotStart at all, the element
                // that RebuildXml, IsValid and PeriodDescription look for.
                return matchRules.Contains("TimeslotStart");
            }
            set
            {
                if (value == true)
                {
                    // An existing timeslot is left as it is; set the property to false first to
                    // recompute the window from a new StartTime.
                    if (MatchRulesDoc.SelectSingleNode("/Rules/TimeslotStart") == null)
                    {
                        // Half-width of the window in minutes, read from settings with a default
                        // of 90. Example: a StartTime of 20:00 UTC with 90 gives TimeslotStart
                        // 18:30 and TimeslotEnd 21:30, both written with ToString("o"), which ends
                        // a UTC value in Z.
                        int buffer = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/TimeSlotMinutes", 90);
                        string extraLine1 = "<TimeslotStart>" + StartTime.AddMinutes(-buffer).ToString("o") + "</TimeslotStart>\r\n";
                        string extraLine2 = "<TimeslotEnd>" + StartTime.AddMinutes(buffer).ToString("o") + "</TimeslotEnd>\r\n";
                        RebuildXml(extraLine1, extraLine2, false);
                    }
                }
                else
                {
                    // Rebuilding with includeTimeLineIfPresent false removes the timeslot; with
                    // none present it just regenerates the same rules.
                    RebuildXml(null, null, false);
                }
            }
        }

        /// <summary>
        /// Gets a description of the recurring period
        /// </summary>
        public string PeriodDescription
        {
            get
            {
                // Starts with the local clock times of the start and end. The day suffix added
                // next can be replaced entirely by the advanced-rules text or by the episode
                // wording further down.
                string time = StartTime.ToLocalTime().ToShortTimeString() + " - " + EndTime.ToLocalTime().ToShortTimeString();
                // Branches are tried in order, so all five weekdays plus one weekend day still
                // reads Week Days. DayMask returns ANY when no day name is found, so a rule
                // without a Days element is labelled Daily.
                if (
                    (this.Monday == true &&
                        this.Tuesday == true &&
                        this.Wednesday == true &&
                        this.Thursday == true &&
                        this.Friday == true &&
                        this.Saturday == true &&
                        this.Sunday == true) || this.DayMask == DayMask.ANY)
                {
                    time += " (Daily)";
                }
                else if (
                    (this.Monday == true &&
                        this.Tuesday == true &&
                        this.Wednesday == true &&
                        this.Thursday == true &&
                        this.Friday == true))
                {
                    time += " (Week Days)";
                }
                else if (
                    (this.Saturday == true && this.Sunday == true))
                {
                    time += " (Weekends)";
                }
                else if (this.DayMask != 0)
                {
                    // Lists the set days in Sunday-first order. Example: a mask of MONDAY and
                    // WEDNESDAY gives " (Weekly - Monday,Wednesday)" once the trailing comma is
                    // trimmed.
                    string daysOfWeek = "Weekly - ";
                    if ((this.DayMask & DayMask.SUNDAY) != 0)
                    {
                        daysOfWeek += "Sunday,";
                    }
                    if ((this.DayMask & DayMask.MONDAY) != 0)
                    {
                        daysOfWeek += "Monday,";
                    }
                    if ((this.DayMask & DayMask.TUESDAY) != 0)
                    {
                        daysOfWeek += "Tuesday,";
                    }
                    if ((this.DayMask & DayMask.WEDNESDAY) != 0)
                    {
                        daysOfWeek += "Wednesday,";
                    }
                    if ((this.DayMask & DayMask.THURSDAY) != 0)
                    {
                        daysOfWeek += "Thursday,";
                    }
                    if ((this.DayMask & DayMask.FRIDAY) != 0)
                    {
                        daysOfWeek += "Friday,";
                    }
                    if ((this.DayMask & DayMask.SATURDAY) != 0)
                    {
                        daysOfWeek += "Saturday,";
                    }
                    if (daysOfWeek.EndsWith(","))
                    {
                        daysOfWeek = daysOfWeek.Substring(0, daysOfWeek.Length - 1);
                    }
                    time += " (" + daysOfWeek + ")";
                }

                // advanced rules are only replacing the day text because we don't know for sure from looking at the XML what the rules do
                if (this.AdvancedRules != null &&
                    this.AdvancedRules != "")
                {
                    // The expression replaces the whole text, time range included. Example: with
                    // name News and AdvancedRules "title like 'News'", the result is All Episodes.
                    time = this.AdvancedRules;
                    if (time == "title like '" + name + "'")
                    {
                        time = "All Episodes";
                    }
                }

                // if this isn't a manual recording, see if we can make the period text more descriptive
                if (!IsManualRecording)
                {
                    // if there are no enforced timelines then we know the value of OnlyNewEpisodes is truly correct
                    if (MatchRulesDoc.SelectSingleNode("/Rules/TimeslotStart") == null &&
                        OnlyNewEpisodes)
                    {
                        // For EPG-based rules without a timeslot the final text is always one of
                        // these two phrases, overriding both the time range and any advanced-rule
                        // text.
                        time = "All New Episodes";
                    }
                    else if (MatchRulesDoc.SelectSingleNode("/Rules/TimeslotStart") == null)
                    {
                        time = "All Episodes";
                    }                    
                }

                return time;
            }
        }

        /// <summary>
        /// Gets/sets the day mask
        /// </summary>
        public DayMask DayMask
        {
            get
            {
                // Builds the mask by searching the raw rules string for each uppercase day name.
                // Finding none returns DayMask.ANY rather than an empty mask.
                int daysOfWeek = 0;
                if (matchRules.Contains("SUNDAY"))
                {
                    daysOfWeek |= (int)DayMask.SUNDAY;
                }
                if (matchRules.Contains("MONDAY"))
                {
                    daysOfWeek |= (int)DayMask.MONDAY;
                }
                if (matchRules.Contains("TUESDAY"))
                {
                    daysOfWeek |= (int)DayMask.TUESDAY;
                }
                if (matchRules.Contains("WEDNESDAY"))
                {
                    daysOfWeek |= (int)DayMask.WEDNESDAY;
                }
                if (matchRules.Contains("THURSDAY"))
                {
                    daysOfWeek |= (int)DayMask.THURSDAY;
                }
                if (matchRules.Contains("FRIDAY"))
                {
                    daysOfWeek |= (int)DayMask.FRIDAY;
                }
                if (matchRules.Contains("SATURDAY"))
                {
                    daysOfWeek |= (int)DayMask.SATURDAY;
                }
                if (daysOfWeek == 0)
                {
                    return DayMask.ANY;
                }
                return (DayMask)daysOfWeek;
            }
            set
            {
                // Regenerates the rules document much like RebuildXml, but with AdvancedRules and
                // RecordingDirectoryID written before Days and the timeslot. Only the elements
                // named here are carried into the new text, so an OnlyNewEpisodes element in the
                // current rules does not appear in it.
                DayMask days = value;

                string newXml = "";
                newXml += "<Rules>\r\n";
                if (MatchRulesDoc.SelectSingleNode("/Rules/EPGTitle") != null)
                {
                    newXml += "  <EPGTitle>" + SecurityElement.Escape(MatchRulesDoc.SelectSingleNode("/Rules/EPGTitle").InnerText) + "</EPGTitle>\r\n";
                }

                newXml += "  <ChannelOID>" + MatchRulesDoc.SelectSingleNode("/Rules/ChannelOID").InnerText + "</ChannelOID>\r\n";
                newXml += "  <ChannelName>" + SecurityElement.Escape(MatchRulesDoc.SelectSingleNode("/Rules/ChannelName").InnerText) + "</ChannelName>\r\n";
                newXml += "  <StartTime>" + MatchRulesDoc.SelectSingleNode("/Rules/StartTime").InnerText + "</StartTime>\r\n";
                newXml += "  <EndTime>" + MatchRulesDoc.SelectSingleNode("/Rules/EndTime").InnerText + "</EndTime>\r\n";
                newXml += "  <PrePadding>" + MatchRulesDoc.SelectSingleNode("/Rules/PrePadding").InnerText + "</PrePadding>\r\n";
                newXml += "  <PostPadding>" + MatchRulesDoc.SelectSingleNode("/Rules/PostPadding").InnerText + "</PostPadding>\r\n";
                newXml += "  <Quality>" + MatchRulesDoc.SelectSingleNode("/Rules/Quality").InnerText + "</Quality>\r\n";
                newXml += "  <Keep>" + MatchRulesDoc.SelectSingleNode("/Rules/Keep").InnerText + "</Keep>\r\n";

                if (MatchRulesDoc.SelectSingleNode("/Rules/AdvancedRules") != null)
                {
                    newXml += "  <AdvancedRules>" + SecurityElement.Escape(MatchRulesDoc.SelectSingleNode("/Rules/AdvancedRules").InnerText) + "</AdvancedRules>\r\n";
                }

                if (MatchRulesDoc.SelectSingleNode("/Rules/RecordingDirectoryID") != null)
                {
                    newXml += "  <RecordingDirectoryID>" + (MatchRulesDoc.SelectSingleNode("/Rules/RecordingDirectoryID").InnerText) + "</RecordingDirectoryID>\r\n";
                }

                // ANY and an empty mask both omit the Days element, and IsValid then skips its day
                // check.
                if (days != DayMask.ANY && days != 0)
                {
                    string daysOfWeek = "";
                    if ((days & DayMask.SUNDAY) != 0)
                    {
                        daysOfWeek += "SUNDAY,";
                    }
                    if ((days & DayMask.MONDAY) != 0)
                    {
                        daysOfWeek += "MONDAY,";
                    }
                    if ((days & DayMask.TUESDAY) != 0)
                    {
                        daysOfWeek += "TUESDAY,";
                    }
                    if ((days & DayMask.WEDNESDAY) != 0)
                    {
                        daysOfWeek += "WEDNESDAY,";
                    }
                    if ((days & DayMask.THURSDAY) != 0)
                    {
                        daysOfWeek += "THURSDAY,";
                    }
                    if ((days & DayMask.FRIDAY) != 0)
                    {
                        daysOfWeek += "FRIDAY,";
                    }
                    if ((days & DayMask.SATURDAY) != 0)
                    {
                        daysOfWeek += "SATURDAY,";
                    }
                    if (daysOfWeek.EndsWith(","))
                    {
                        daysOfWeek = daysOfWeek.Substring(0, daysOfWeek.Length - 1);
                    }

                    // The element holds the enum's own string form of days; IsValid and the day
                    // properties search that text only for the uppercase day names.
                    newXml += "  <Days>" + days + "</Days>\r\n";
                }

                if (MatchRulesDoc.SelectSingleNode("/Rules/TimeslotStart") != null)
                {
                    newXml += "  <TimeslotStart>" + MatchRulesDoc.SelectSingleNode("/Rules/TimeslotStart").InnerText + "</TimeslotStart>\r\n";
                    newXml += "  <TimeslotEnd>" + MatchRulesDoc.SelectSingleNode("/Rules/TimeslotEnd").InnerText + "</TimeslotEnd>\r\n";
                }

                newXml += "</Rules>\r\n";

                // Both views are replaced together, and the time caches stay valid because the
                // time text is copied unchanged.
                matchRules = newXml;
                doc = new XmlDocument();
                doc.LoadXml(newXml);
            }
        }

        /// <summary>
        /// Gets/sets the pre-padding in minutes
        /// </summary>
        public int PrePadding
        {
            get
            {
                // Throws when the element is missing or not an integer; there is no default such
                // as Keep has.
                return int.Parse(MatchRulesDoc.SelectSingleNode("/Rules/PrePadding").InnerText);
            }
            set
            {
                // The PrePadding, Quality, PostPadding and Keep setters only edit an existing
                // element; if the element is absent the assignment is dropped without error.
                if (MatchRulesDoc.SelectSingleNode("/Rules/PrePadding") != null)
                {
                    MatchRulesDoc.SelectSingleNode("/Rules/PrePadding").InnerText = value.ToString();

                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter writer = new XmlTextWriter(stringWriter);
                    doc.WriteTo(writer);
                    matchRules = stringWriter.ToString();
                }
            }
        }

        /// <summary>
        /// Gets/sets the quality
        /// </summary>
        public RecordingQuality Quality
        {
            get
            {
                // A missing element, unparsable text or any other exception falls back to
                // QUALITY_DEFAULT. The stored integer is cast to the enum without a range check,
                // so any integer passes through.
                try
                {
                    if (MatchRulesDoc.SelectSingleNode("/Rules/Quality") != null)
                    {
                        return (RecordingQuality)int.Parse(MatchRulesDoc.SelectSingleNode("/Rules/Quality").InnerText);
                    }
                }
                catch (Exception)
                {
                }
                return RecordingQuality.QUALITY_DEFAULT;
            }
            set
            {
                if (MatchRulesDoc.SelectSingleNode("/Rules/Quality") != null)
                {
                    // Stored as the enum's integer value, matching the int.Parse and cast in the
                    // getter.
                    MatchRulesDoc.SelectSingleNode("/Rules/Quality").InnerText = (int)value + "";

                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter writer = new XmlTextWriter(stringWriter);
                    doc.WriteTo(writer);
                    matchRules = stringWriter.ToString();
                }
            }
        }

        /// <summary>
        /// Gets/sets the post-padding in minutes
        /// </summary>
        public int PostPadding
        {
            get
            {
                return int.Parse(MatchRulesDoc.SelectSingleNode("/Rules/PostPadding").InnerText);
            }
            set
            {
                if (MatchRulesDoc.SelectSingleNode("/Rules/PostPadding") != null)
                {
                    MatchRulesDoc.SelectSingleNode("/Rules/PostPadding").InnerText = value.ToString();

                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter writer = new XmlTextWriter(stringWriter);
                    doc.WriteTo(writer);
                    matchRules = stringWriter.ToString();
                }
            }
        }

        /// <summary>
        /// Gets/sets the advanced rules expression
        /// </summary>
        public string AdvancedRules
        {
            get
            {
                // Null when the element is absent; PeriodDescription treats null and empty text
                // alike.
                if (MatchRulesDoc.SelectSingleNode("/Rules/AdvancedRules") != null)
                {
                    return MatchRulesDoc.SelectSingleNode("/Rules/AdvancedRules").InnerText;
                }
                return null;
            }
            set
            {
                // With an existing element, assigning InnerText lets the XML writer escape the
                // value. With no element, the value is escaped by hand into a new line for
                // RebuildXml.
                if (MatchRulesDoc.SelectSingleNode("/Rules/AdvancedRules") != null)
                {
                    MatchRulesDoc.SelectSingleNode("/Rules/AdvancedRules").InnerText = value;
                }
                else
                {
                    RebuildXml("<AdvancedRules>" + SecurityElement.Escape(value) + "</AdvancedRules>", null, true);
                }
                
                // Runs on both paths; after RebuildXml it only reserializes the freshly built doc
                // into equivalent text.
                StringWriter stringWriter = new StringWriter();
                XmlTextWriter writer = new XmlTextWriter(stringWriter);
                doc.WriteTo(writer);
                matchRules = stringWriter.ToString();
            }
        }

        /// <summary>
        /// Returns the start date of this recurring recording
        /// </summary>
        public DateTime StartDate
        {
            // Parses on every call with no fallback, unlike StartTime, so a missing or malformed
            // element throws; the parsed value is relabelled as UTC without converting it.
            get
            {
                // assume the time we have is in UTC time and fix it up
                return DateTime.SpecifyKind(DateTime.Parse(MatchRulesDoc.SelectSingleNode("/Rules/StartTime").InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind), DateTimeKind.Utc);
            }
        }

        /// <summary>
        /// Returns the end date of this recurring recording
        /// </summary>
        public DateTime EndDate
        {
            // Same parsing as StartDate, applied to the EndTime element.
            get
            {
                // assume the time we have is in UTC time and fix it up
                return DateTime.SpecifyKind(DateTime.Parse(MatchRulesDoc.SelectSingleNode("/Rules/EndTime").InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind), DateTimeKind.Utc);
            }
        }

        /// <summary>
        /// Returns the keep in days, or 0 if not found
        /// </summary>
        public int Keep
        {
            get
            {
                // A missing Keep element yields 0, while a present but non-numeric one throws from
                // int.Parse.
                int keep = 0;
                if (MatchRulesDoc.SelectSingleNode("/Rules/Keep") != null)
                {
                    keep = int.Parse(MatchRulesDoc.SelectSingleNode("/Rules/Keep").InnerText);
                }
                return keep;
            }

            set
            {
                if (MatchRulesDoc.SelectSingleNode("/Rules/Keep") != null)
                {
                    MatchRulesDoc.SelectSingleNode("/Rules/Keep").InnerText = value.ToString();

                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter writer = new XmlTextWriter(stringWriter);
                    doc.WriteTo(writer);
                    matchRules = stringWriter.ToString();
                }
            }
        }

        /// <summary>
        /// Returns the XML document
        /// </summary>
        public XmlDocument MatchRulesDoc
        {
            get
            {
                // Parsed once from matchRules and cached. Every setter that edits doc serializes
                // it back so the two stay consistent, and RebuildXml and the DayMask setter
                // replace doc outright.
                if (doc == null)
                {
                    doc = new XmlDocument();
                    doc.LoadXml(matchRules);
                }
                return doc;
            }
        }

        /// <summary>
        /// Checks to see if the scheduled recording matches this recurring recording
        /// </summary>
        /// <param name="scheduledRecording"></param>
        /// <returns></returns>
        public bool IsValid(ScheduledRecording scheduledRecording)
        {
            // Applies up to three filters in order and returns false at the first that fails:
            // repeat episodes when OnlyNewEpisodes is set, days missing from Days, and start times
            // outside the timeslot. A check whose element is absent is skipped, so a rule with
            // none of them accepts every recording.
            Logger.Debug("   ...check IsValid()");

            // validate first-run only
            if (OnlyNewEpisodes == true && scheduledRecording.CachedEventDetails != null && scheduledRecording.CachedEventDetails != "")
            {
                // Reached only when cached event details exist; without them the first-run test is
                // skipped and the recording passes this filter.
                EPGEvent epgEvent = EPGEvent.Parse(scheduledRecording.CachedEventDetails);
                if (epgEvent.FirstRun == false)
                {
                    Logger.Debug("   ...this episode is a repeat");
                    return false;
                }
            }

            // validate day of the week
            if (MatchRulesDoc.SelectSingleNode("/Rules/Days") != null)
            {
                // Uses the local day of the recording's start and a plain substring search of the
                // Days text for the uppercase day name.
                string dayMask = MatchRulesDoc.SelectSingleNode("/Rules/Days").InnerText;
                Logger.Debug("   ...this episode is on " + scheduledRecording.StartTime.ToLocalTime().DayOfWeek);
                Logger.Debug("   ...valid days are: " + dayMask);
                DateTime startTime = scheduledRecording.StartTime.ToLocalTime();
                if (startTime.DayOfWeek == DayOfWeek.Sunday && dayMask.IndexOf("SUNDAY") == -1)
                {
                    return false;
                }
                if (startTime.DayOfWeek == DayOfWeek.Monday && dayMask.IndexOf("MONDAY") == -1)
                {
                    return false;
                }
                if (startTime.DayOfWeek == DayOfWeek.Tuesday && dayMask.IndexOf("TUESDAY") == -1)
                {
                    return false;
                }
                if (startTime.DayOfWeek == DayOfWeek.Wednesday && dayMask.IndexOf("WEDNESDAY") == -1)
                {
                    return false;
                }
                if (startTime.DayOfWeek == DayOfWeek.Thursday && dayMask.IndexOf("THURSDAY") == -1)
                {
                    return false;
                }
                if (startTime.DayOfWeek == DayOfWeek.Friday && dayMask.IndexOf("FRIDAY") == -1)
                {
                    return false;
                }
                if (startTime.DayOfWeek == DayOfWeek.Saturday && dayMask.IndexOf("SATURDAY") == -1)
                {
                    return false;
                }
            }

            // validate timeslots
            if (MatchRulesDoc.SelectSingleNode("/Rules/TimeslotStart") != null &&
                MatchRulesDoc.SelectSingleNode("/Rules/TimeslotEnd") != null)
            {
                // Both bounds are parsed and labelled UTC. Only their time-of-day parts are
                // compared, so the dates stored in the timeslot do not matter.
                DateTime timeslotStart = DateTime.SpecifyKind(DateTime.Parse(MatchRulesDoc.SelectSingleNode("/Rules/TimeslotStart").InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind), DateTimeKind.Utc);
                DateTime timeslotEnd = DateTime.SpecifyKind(DateTime.Parse(MatchRulesDoc.SelectSingleNode("/Rules/TimeslotEnd").InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind), DateTimeKind.Utc);
                // An end earlier than the start means the window crosses midnight. Example: 22:00
                // to 02:00 accepts 23:30 and 01:00 but rejects 03:00. The recording's StartTime is
                // compared as stored, without conversion to local time.
                if (timeslotEnd.TimeOfDay < timeslotStart.TimeOfDay)
                {
                    if (scheduledRecording.StartTime.TimeOfDay >= timeslotStart.TimeOfDay ||
                        scheduledRecording.StartTime.TimeOfDay <= timeslotEnd.TimeOfDay)
                    {
                        // all good
                    }
                    else
                    {
                        Logger.Debug("      ..Timeslot not ok(1)");
                        return false;
                    }
                }
                else
                {
                    // Normal window, inclusive at both ends: 18:30 to 21:30 accepts 18:30 and
                    // 21:30 themselves.
                    if (scheduledRecording.StartTime.TimeOfDay >= timeslotStart.TimeOfDay &&
                        scheduledRecording.StartTime.TimeOfDay <= timeslotEnd.TimeOfDay)
                    {
                        // all good
                    }
                    else
                    {
                        Logger.Debug("      ..Timeslot not ok(2)");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true if this recording is a manual recording
        /// </summary>
        /// <returns></returns> 
        public bool IsManualRecording
        {
            get
            {
                // A rule with no EPGTitle element counts as manual; this also decides EPGTitle's
                // fallback and PeriodDescription's wording.
                if (MatchRulesDoc.SelectSingleNode("/Rules/EPGTitle") == null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the start time for the recurring rule
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                // DateTime.MinValue doubles as the not-yet-parsed marker. A parse failure is
                // swallowed and leaves the cache at MinValue, so the getter returns MinValue and
                // tries again on the next read.
                if (startTime == DateTime.MinValue)
                {
                    try
                    {
                        startTime = DateTime.SpecifyKind(DateTime.Parse(MatchRulesDoc.SelectSingleNode("/Rules/StartTime").InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind), DateTimeKind.Utc);
                    }
                    catch (Exception)
                    {
                    }
                }
                return startTime;
            }
            set
            {
                // Ignored when the rules have no StartTime element. The round-trip format gives a
                // UTC value a trailing Z, which is the marker Load checks for.
                if (MatchRulesDoc.SelectSingleNode("/Rules/StartTime") != null)
                {
                    // The cached startTime is cleared, so the next read parses the new value.
                    MatchRulesDoc.SelectSingleNode("/Rules/StartTime").InnerText = value.ToString("o");
                    startTime = DateTime.MinValue;

                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter writer = new XmlTextWriter(stringWriter);
                    doc.WriteTo(writer);
                    matchRules = stringWriter.ToString();
                }
            }
        }

        /// <summary>
        /// Returns the end time if this recurring recording
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                // Same lazy cache and MinValue fallback as StartTime.
                if (endTime == DateTime.MinValue)
                {
                    try
                    {
                        endTime = DateTime.SpecifyKind(DateTime.Parse(MatchRulesDoc.SelectSingleNode("/Rules/EndTime").InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind), DateTimeKind.Utc);
                    }
                    catch (Exception)
                    {
                    }
                }
                return endTime;
            }
            set
            {
                // Ignored without an EndTime element; clearing endTime makes the next read parse
                // the new text.
                if (MatchRulesDoc.SelectSingleNode("/Rules/EndTime") != null)
                {
                    MatchRulesDoc.SelectSingleNode("/Rules/EndTime").InnerText = value.ToString("o");
                    endTime = DateTime.MinValue;

                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter writer = new XmlTextWriter(stringWriter);
                    doc.WriteTo(writer);
                    matchRules = stringWriter.ToString();
                }
            }
        }

        /// <summary>
        /// Deletes this recurring recording
        /// </summary> 
        public void Delete()
        {
            // Runs in two independent try blocks: first clearing RECENTLY_DELETED entries tied to
            // this rule, then deleting future scheduled recordings and the rule row. An error in
            // the first block is logged and does not stop the second, and the connection is closed
            // after both.
            Logger.Debug("Deleting RecurringRecording oid:" + oid);

            DatabaseHelper helper = DatabaseHelper.GetInstance();
            DbConnection conn = helper.GetConnection();

            // remove any pending recently deleted records for this recurring recording that have unique identifiers
            try
            {
                RecentlyDeleted.RemovePendingForRecurring(this.OID);

                // now see if the currently scheduled recordings for this recurring recording have unique identifiers
                List<ScheduledRecording> recordings = ScheduledRecording.LoadAll();
                // Loads every scheduled recording and filters them in memory to pending ones of
                // this rule that carry event details. Each one whose parsed event has a non-empty
                // unique ID gets its RECENTLY_DELETED row removed.
                foreach (ScheduledRecording recording in recordings)
                {
                    if (recording.Status == RecordingStatus.STATUS_PENDING &&
                        recording.RecurrenceOID == this.oid &&
                        recording.CachedEventDetails != null &&
                        recording.CachedEventDetails != "")
                    {
                        EPGEvent epgEvent = EPGEvent.Parse(recording.CachedEventDetails);
                        if (epgEvent.UniqueID != null && epgEvent.UniqueID != "")
                        {
                            DbCommand deleteCmd = helper.CreateCommand(conn, "DELETE from RECENTLY_DELETED where unique_identifier = ?");
                            deleteCmd.Parameters.Add(helper.GetDatabaseParameter("@unique_identifier", DbType.String));
                            deleteCmd.Parameters[0].Value = epgEvent.UniqueID;
                            deleteCmd.Parameters[0].DbType = DbType.String;
                            deleteCmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected error deleting RecurringRecording: " + e.ToString());
            }

            // now delete the scheduled recordings associated with this recurring recording along with the waiting recording
            // note, there is also extra logic in the ScheduledRecording deletion to remove the recurring
            // recording in the case where it orphaned. we need to do this this way because we only want to delete
            // scheduled recordings that are in the future because we don't want to destroy historical value
            try
            {
                // Only rows whose start_time is later than the current UTC time are removed, so
                // earlier ones stay in place. Rows match on recurrence_oid, or on a zero
                // recurrence_oid together with a quality column equal to this OID.
                DbCommand cmd = helper.CreateCommand(conn, "DELETE from SCHEDULED_RECORDING where (recurrence_oid = " + oid + " or (recurrence_oid = 0 and quality = " + oid + ")) and start_time > ?");
                cmd.Parameters.Add(helper.GetDatabaseParameter("@start_time", DbType.DateTime));
                cmd.Parameters[0].Value = DateTime.Now.ToUniversalTime();
                cmd.Parameters[0].DbType = DbType.DateTime;
                cmd.ExecuteNonQuery();

                // The rule row is removed last, after its scheduled recordings.
                cmd = helper.CreateCommand(conn, "DELETE from RECURRING_RECORDING where oid = " + oid);
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected error deleting RecurringRecording: " + e.ToString());
            }

            conn.Close();
        }

        /// <summary>
        /// Saves this recurring recording
        /// </summary>
        public void Save()
        {
            // An oid of 0 selects an insert, and any other value an update of the row with that
            // OID. Errors are logged rather than rethrown and the connection is closed on both
            // paths; if the insert itself throws, oid stays 0.
            DatabaseHelper helper = DatabaseHelper.GetInstance();
            DbConnection conn = helper.GetConnection();

            try
            {
                // if we are adding a new RecordingSchedule, insert it
                if (oid == 0)
                {
                    DbCommand cmd = helper.CreateCommand(conn, "insert into RECURRING_RECORDING (name, match_rules, priority) values (?, ?, ?)");
                    cmd.Parameters.Add(helper.GetDatabaseParameter("@name", System.Data.DbType.String));
                    cmd.Parameters.Add(helper.GetDatabaseParameter("@match_rules", System.Data.DbType.String));
                    cmd.Parameters.Add(helper.GetDatabaseParameter("@priority", System.Data.DbType.Int32));
                    cmd.Parameters[0].Value = name;
                    cmd.Parameters[0].DbType = System.Data.DbType.String;
                    cmd.Parameters[1].Value = matchRules;
                    cmd.Parameters[1].DbType = System.Data.DbType.String;
                    cmd.Parameters[2].Value = priority;
                    cmd.Parameters[2].DbType = System.Data.DbType.Int32;
                    cmd.ExecuteNonQuery();
                    // The new identity is read on the same connection straight after the insert.
                    // Example: if it returns 12, the follow-up update sets the row's priority to
                    // 12.
                    oid = Convert.ToInt32(helper.GetNewIdentity(conn));

                    // for new recurring recordings, the priority will be set to 0 until it's set here
                    // we do this because the priority will be the same as the OID 90% of the time
                    DbCommand priorityCmd = helper.CreateCommand(conn, "update RECURRING_RECORDING set priority=" + oid + " where oid=" + oid);
                    priorityCmd.ExecuteNonQuery();
                }
                    // otherwise, update the RecordingSchedule
                else
                {
                    // Name, match rules and priority go in as parameters, while the OID is an
                    // integer written into the SQL text.
                    DbCommand cmd = helper.CreateCommand(conn, "update RECURRING_RECORDING set name=?, match_rules=?, priority=? where oid=" + oid);
                    cmd.Parameters.Add(helper.GetDatabaseParameter("@name", System.Data.DbType.String));
                    cmd.Parameters.Add(helper.GetDatabaseParameter("@match_rules", System.Data.DbType.String));
                    cmd.Parameters.Add(helper.GetDatabaseParameter("@priority", System.Data.DbType.Int32));
                    cmd.Parameters[0].Value = name;
                    cmd.Parameters[0].DbType = System.Data.DbType.String;
                    cmd.Parameters[1].Value = matchRules;
                    cmd.Parameters[1].DbType = System.Data.DbType.String;
                    cmd.Parameters[2].Value = priority;
                    cmd.Parameters[2].DbType = System.Data.DbType.Int32;
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected error saving RecurringRecording: " + e.ToString());
                conn.Close();
            }
        }

        /// <summary>
        /// Returns all of the recurring recordings
        /// </summary>
        /// <returns></returns>
        public static List<RecurringRecording> LoadAll()
        {
            // An OID of 0 means no filter, so every row is returned in whatever order the database
            // gives.
            return Load(0);
        }

        /// <summary>
        /// Returns all of the recurring recordings
        /// </summary>
        /// <returns></returns>
        public static List<RecurringRecording> LoadAll(bool byPriority)
        {
            // With byPriority true the rows come back in ascending priority order.
            return Load(0, byPriority);
        }

        /// <summary>
        /// Returns the recurring recording of the given OID
        /// </summary>
        /// <param name="recurrenceOID"></param>
        /// <returns></returns>
        public static RecurringRecording LoadByOID(int recurrenceOID)
        {
            // Returns the first row found, or null when none matches. Passing 0 hits the load-all
            // marker, so it returns the first of all rules instead of null.
            List<RecurringRecording> recurring = Load(recurrenceOID);
            if (recurring.Count > 0)
            {
                return recurring[0];
            }
            return null;
        }

        /// <summary>
        /// Load the requested recurring recording with the passed OID, or 0 for all recurring recordings
        /// </summary>
        /// <param name="recurrenceOID"></param>
        /// <returns></returns>
        private static List<RecurringRecording> Load(int recurrenceOID)
        {
            return Load(recurrenceOID, false);
        }

        /// <summary>
        /// Load the requested recurring recording with the passed OID, or 0 for all recurring recordings
        /// </summary>
        /// <param name="recurrenceOID"></param>
        /// <returns></returns>
        private static List<RecurringRecording> Load(int recurrenceOID, bool byPriority)
        {
            // Builds the query from the OID filter and the ordering flag, reads each row into a
            // new object, and queues rows whose times needed a UTC marker for saving again. Load
            // errors are logged, and any rows read before the error are still returned.
            List<RecurringRecording> recordings = new List<RecurringRecording>();
            List<RecurringRecording> toResave = new List<RecurringRecording>();
            DatabaseHelper helper = DatabaseHelper.GetInstance();
            DbConnection conn = helper.GetConnection();

            try
            {
                string query = "select * from RECURRING_RECORDING";
                if (recurrenceOID != 0)
                {
                    query += " where oid=" + recurrenceOID;
                }

                if (byPriority)
                {
                    query += " order by priority";
                }

                using (DbCommand cmd = helper.CreateCommand(conn, query))
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        RecurringRecording recurring = new RecurringRecording();
                        recurring.OID = reader.GetInt32(reader.GetOrdinal("oid"));
                        recurring.Name = reader.GetString(reader.GetOrdinal("name"));
                        recurring.Priority = reader.GetInt32(reader.GetOrdinal("priority"));

                        // get the match rules
                        string theMatchRules = reader.GetString(reader.GetOrdinal("match_rules"));
                        try
                        {
                            // A rules text whose StartTime does not end in Z gets a Z appended to
                            // each of the four time elements present, so the RoundtripKind parses
                            // elsewhere then read those times as UTC.
                            if (theMatchRules.Contains("</StartTime>") &&
                                !theMatchRules.Contains("Z</StartTime>"))
                            {
                                XmlDocument oldRulesDoc = new XmlDocument();
                                oldRulesDoc.LoadXml(theMatchRules);
                                string[] nodeNames = new string[] { "StartTime", "EndTime", "TimeslotStart", "TimeslotEnd" };
                                foreach (string nodeName in nodeNames)
                                {
                                    if (oldRulesDoc.SelectSingleNode("/Rules/" + nodeName) != null)
                                    {
                                        string oldValue = oldRulesDoc.SelectSingleNode("/Rules/" + nodeName).InnerText;
                                        oldRulesDoc.SelectSingleNode("/Rules/" + nodeName).InnerText = oldValue + "Z";
                                    }
                                }
                                StringWriter stringWriter = new StringWriter();
                                XmlTextWriter writer = new XmlTextWriter(stringWriter);
                                oldRulesDoc.WriteTo(writer);
                                theMatchRules = stringWriter.ToString();
                                // The object is queued before its matchRules is set, but Save runs
                                // only after the loop, by which point it holds the converted text;
                                // its nonzero oid makes Save update the row in place.
                                toResave.Add(recurring);
                            }
                        }
                        catch (Exception e)
                        {
                            // If conversion fails the unconverted text is kept and the row is not
                            // queued for saving.
                            Logger.Error("Unexpected error trying to fix recurring recording timezone: " + e.ToString());
                        }
                        // Assigned to the field directly while doc is still null, so the first
                        // property read parses this text.
                        recurring.matchRules = theMatchRules;
                        recordings.Add(recurring);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected error loading recurring recording list: " + e.ToString());
            }

            // The connection is freed before the saves, each of which gets its own connection in
            // Save.
            DatabaseHelper.GetInstance().FreeConnection(conn);

            if (toResave.Count > 0)
            {
                foreach (RecurringRecording recurring in toResave)
                {
                    recurring.Save();
                }
            }

            return recordings;
        }

        /// <summary>
        /// Database identity, 0 until Save inserts the row.
        /// </summary>
        private int oid;
        private int priority;
        private string name;
        /// <summary>
        /// Raw &lt;Rules&gt; XML: the source doc is parsed from and the text Save writes, also
        /// searched directly by the day, DayMask and Timeslot getters.
        /// </summary>
        private string matchRules;
        /// <summary>
        /// Lazily parsed from matchRules by MatchRulesDoc; each setter copies its edits back into
        /// matchRules.
        /// </summary>
        private XmlDocument doc;
        /// <summary>
        /// Cached parse of the StartTime element; MinValue means it is not yet parsed or the last
        /// parse failed.
        /// </summary>
        private DateTime startTime = DateTime.MinValue;
        /// <summary>
        /// Cached parse of the EndTime element, with the same MinValue convention as startTime.
        /// </summary>
        private DateTime endTime = DateTime.MinValue;
    }
}
