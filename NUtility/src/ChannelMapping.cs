/*
 * Wraps one channel's tuning description, an XML string with a root tuning element, and derives
 * display text and numeric identifiers from it. ReadableType and ReadableSummary parse the XML
 * again on every call and return an empty string when parsing or any lookup fails. SID, ONID,
 * TSID, Encrypted, Provider and Locator share a lazily filled cache. Their fields start at
 * sentinel values, and the first getter that sees its sentinel runs ExtractTuningCache, which
 * fills every cached field in one pass.
 */
using System;
using System.Xml;

namespace NUtility
{
    [Serializable]
    public class ChannelMapping
    {
      /// <summary>
      /// Set only when an encrypted element is present in the tuning XML; extraction never sets it
      /// back to false.
      /// </summary>
      private bool encrypted;
    /// <summary>
    /// -1 means not yet extracted, for this and the next two fields. ExtractTuningCache writes 0
    /// before parsing, so an absent element reads as 0 and does not cause another parse.
    /// </summary>
    private int onid = -1;
    private int tsid = -1;
    private int sid = -1;
    /// <summary>
    /// An empty value sends the Locator getter back to ExtractTuningCache, so a tuning without a
    /// locator element is parsed again on each read of Locator.
    /// </summary>
    private string locator = "";
    private string provider = "";


    #region public constants
    public const int SERVICE_TYPE_MPEG2 = 1;
    #endregion

    #region public members
    public int captureSourceOID;
    public int channelNumber;
    /// <summary>
    /// Raw tuning XML. The cached identifiers are derived from it once and are not refreshed by
    /// this class when the field is reassigned after extraction.
    /// </summary>
    public string tuning;
    public int serviceType;
    #endregion

    public ChannelMapping(int captureSourceOID, int channelNumber, string tuning, int serviceType)
    {
      this.captureSourceOID = captureSourceOID;
      this.channelNumber = channelNumber;
      this.tuning = tuning;
      this.serviceType = serviceType;
    }

    /// <summary>
    /// Accepts decimal text or hex with a lowercase 0x prefix: "0x1F" and "31" both give 31,
    /// because Convert.ToInt32 with base 16 accepts the prefix. "0X1F" goes to int.Parse. Malformed
    /// text throws FormatException to the caller.
    /// </summary>
    private int ParseInt(string val)
    {
      if (val.StartsWith("0x"))
        return Convert.ToInt32(val, 16);
      return int.Parse(val);
    }
    /// <summary>
    /// Returns the text of the tuning type element. Null, malformed or typeless XML gives an empty
    /// string, because every exception is swallowed.
    /// </summary>
    public string ReadableType()
    {
      string result = "";

      try
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(this.tuning);
        result = doc.SelectSingleNode("/tuning/type").InnerText;
      }
      catch (Exception)
      {
      }
      return result;
    }
    /// <summary>
    /// Builds a one-line summary whose fields depend on the tuning type. For example, a DVB-C
    /// tuning with frequency 346000, symbol_rate 6900 and service_id 12 gives "Freq:346000/6900
    /// SID:12". An unknown type returns an empty string. A missing element also returns an empty
    /// string, since result is assigned only after every lookup in the branch succeeds and the
    /// null-node exception is caught.
    /// </summary>
    public string ReadableSummary()
    {
      string result = "";

      try
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(this.tuning);
        if (doc.SelectSingleNode("/tuning/type").InnerText == "DVB-T")
        {
          string freq = doc.SelectSingleNode("/tuning/locator/frequency").InnerText;
          // Reading SID may run ExtractTuningCache here; any exception it throws is caught by the
          // handler below.
          result = "Freq:" + freq + " SID:" + this.SID;
        }
        else if (doc.SelectSingleNode("/tuning/type").InnerText == "DVB-C")
        {
          string freq = doc.SelectSingleNode("/tuning/locator/frequency").InnerText;
          string rate = doc.SelectSingleNode("/tuning/locator/symbol_rate").InnerText;
          result = "Freq:" + freq + "/" + rate + " SID:" + this.SID;
        }
        else if (doc.SelectSingleNode("/tuning/type").InnerText == "DVB-S" ||
                  doc.SelectSingleNode("/tuning/type").InnerText == "SATIP")
        {
          string freq = doc.SelectSingleNode("/tuning/locator/frequency").InnerText;
          string pol = doc.SelectSingleNode("/tuning/locator/polarity").InnerText;
          string rate = doc.SelectSingleNode("/tuning/locator/symbol_rate").InnerText;
          result = "Freq:" + freq + "/" + pol + "/" + rate + " SID:" + this.SID;
        }
        else if (doc.SelectSingleNode("/tuning/type").InnerText == "ATSC")
        {
          string freq = doc.SelectSingleNode("/tuning/locator/physical_channel").InnerText;
          result = "Freq:" + freq + " SID:" + this.SID;
        }
        else if (doc.SelectSingleNode("/tuning/type").InnerText == "QAM")
        {
          string freq = doc.SelectSingleNode("/tuning/locator/physical_channel").InnerText;
          result = "Freq:" + freq + " SID:" + this.SID;
        }
        else if (doc.SelectSingleNode("/tuning/type").InnerText == "HDPVR")
        {
          string channel = doc.SelectSingleNode("/tuning/locator/channel").InnerText;
          result = "Source-Channel:" + channel;
        }
        else if (doc.SelectSingleNode("/tuning/type").InnerText == "Analog")
        {
          // The channel element is read before the source test, so it must exist even when the
          // Fixed-Channel branch shows the fixed element instead.
          string channel = doc.SelectSingleNode("/tuning/locator/channel").InnerText;
          string source = doc.SelectSingleNode("/tuning/locator/source").InnerText;
          if (source == "Fixed-Channel")
          {
            result = source + ":" + doc.SelectSingleNode("/tuning/locator/fixed").InnerText;
          }
          else
          {
            result = source + ":" + channel;
          }
        }
        else if (doc.SelectSingleNode("/tuning/type").InnerText == "Extend")
        {
          string url = doc.SelectSingleNode("/tuning/locator/url").InnerText;
          string chid = doc.SelectSingleNode("/tuning/locator/channel_id").InnerText;
          result = url + " Channel:" + chid;
        }
        else if (doc.SelectSingleNode("/tuning/type").InnerText == "FM")
        {
          string freq = doc.SelectSingleNode("/tuning/locator/frequency").InnerText;
          // The frequency text is divided by one million and labelled MHz: 98500000 becomes 98.5
          // and is shown as "Freq:98.50MHz", with N2 formatting in the current culture.
          double ffreq = int.Parse(freq) / 1000000.0;
          result = "Freq:" + ffreq.ToString("N2") + "MHz";
        }
        else if (doc.SelectSingleNode("/tuning/type").InnerText == "IPTV")
        {
          if (doc.SelectSingleNode("/tuning/locator/source") != null)
          {
            result = doc.SelectSingleNode("/tuning/locator/source").InnerText;
          }
          else
          {
            string ip = doc.SelectSingleNode("/tuning/locator/address").InnerText;
            string port = doc.SelectSingleNode("/tuning/locator/port").InnerText;
            result = "udp://" + ip + ":" + port;
          }
        }
      }
      catch (Exception)
      {
      }
      return result;
    }
    /// <summary>
    /// Fills every cached field from the tuning XML in one pass. Unlike the Readable methods, it
    /// catches nothing: malformed XML or a missing type element raises its exception from whichever
    /// property getter started the extraction. A null tuning leaves the identifiers at 0 and the
    /// locator empty.
    /// </summary>
    private void ExtractTuningCache()
    {
      // Zeroing first clears the -1 sentinels even when an element is missing, so SID, ONID and
      // TSID each trigger at most one extraction.
      this.onid = 0;
      this.tsid = 0;
      this.sid = 0;
      this.locator = "";
      if (this.tuning != null)
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(this.tuning);
        if (doc.SelectSingleNode("/tuning/service_id") != null)
          this.sid = ParseInt(doc.SelectSingleNode("/tuning/service_id").InnerText);
        if (doc.SelectSingleNode("/tuning/onid") != null)
          this.onid = ParseInt(doc.SelectSingleNode("/tuning/onid").InnerText);
        if (doc.SelectSingleNode("/tuning/tsid") != null)
          this.tsid = ParseInt(doc.SelectSingleNode("/tuning/tsid").InnerText);
        if (doc.SelectSingleNode("/tuning/locator") != null)
          this.locator = doc.SelectSingleNode("/tuning/locator").InnerXml;
        if (doc.SelectSingleNode("/tuning/encrypted") != null)
          this.encrypted = true;
        if (doc.SelectSingleNode("/tuning/provider") != null)
          this.provider = doc.SelectSingleNode("/tuning/provider").InnerXml;
        // For ATSC and QAM tunings the transport stream id is forced to 0 after parsing, whatever
        // the XML holds.
        if (doc.SelectSingleNode("/tuning/type").InnerText == "ATSC" ||
            doc.SelectSingleNode("/tuning/type").InnerText == "QAM")
        {
          tsid = 0;
        }
      }
    }

    public int SID
    {
      get
      {
        if (this.sid == -1)
        {
          this.ExtractTuningCache();
        }
        return sid;
      }
    }

    /// <summary>
    /// Encrypted and Provider test the sid sentinel rather than their own fields, which is enough
    /// because one extraction fills them together with sid.
    /// </summary>
    public bool Encrypted
    {
      get
      {
        if (this.sid == -1)
        {
          this.ExtractTuningCache();
        }
        return encrypted;
      }
    }

    public int ONID
    {
      get
      {
        if (this.onid == -1)
        {
          this.ExtractTuningCache();
        }
        return onid;
      }
    }

    public int TSID
    {
      get
      {
        if (this.tsid == -1)
        {
          this.ExtractTuningCache();
        }
        return tsid;
      }
    }

    public string Provider
    {
      get
      {
        if (this.sid == -1)
        {
          this.ExtractTuningCache();
        }
        return provider;
      }
    }

    public string Locator
    {
      get
      {
        if (this.locator == "")
        {
          this.ExtractTuningCache();
        }
        return locator;
      }
    }

    public string Tuning
    {
      get { return tuning; }
    }

    }
}
