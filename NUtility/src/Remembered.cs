using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

using System.IO;
using System.Security;//for escape

namespace NUtility
{
  // Store keys and values per client in a preference file on harddisk
  public class Remembered
  {
    /// <summary>
    /// Keyed by managed thread id, so a client set on one thread is not seen by code running on
    /// another thread.
    /// </summary>
    static Dictionary<int, string> threadClientIdentifier = new Dictionary<int, string>();
    static Dictionary<string, string> clientStoreFileKey = new Dictionary<string, string>();
    /// <summary>
    /// Guards both dictionaries, which every client's thread reads and writes.
    /// </summary>
    private static readonly object clientLock = new object();

    /// <summary>
    /// A clientName, when given, replaces the client id in the preference file name from then on;
    /// passing null keeps any earlier mapping.
    /// </summary>
    public static void SetClient(string client, string clientName = null)
    {
      lock (clientLock)
      {
        threadClientIdentifier[Thread.CurrentThread.ManagedThreadId] = client;
        if (clientName != null)
        {
          clientStoreFileKey[client] = clientName;
        }
      }
    }

    /// <summary>
    /// Threads that never called SetClient share the "local" client and so the same preference
    /// file.
    /// </summary>
    public static string GetClient()
    {
      int threadId = Thread.CurrentThread.ManagedThreadId;
      lock (clientLock)
      {
        if (threadClientIdentifier.ContainsKey(threadId))
        {
          return threadClientIdentifier[threadId];
        }
      }

      //default to "local"
      return "local";
    }

    /// <summary>
    /// Falls back to the client id itself when no file name was registered for it.
    /// </summary>
    static string GetClientStoreFileKey()
    {
      string clientId = GetClient();
      lock (clientLock)
      {
        if (clientStoreFileKey.ContainsKey(clientId))
        {
          return clientStoreFileKey[clientId];
        }
      }
      return clientId;
    }

    /// <summary>
    /// Returns defaultValue when the file is missing, unreadable or has no element under /Values
    /// with this name.
    /// </summary>
    public static string GetValue(string preferenceName, string defaultValue, string userDataDirectory = null)
    {
      string value = defaultValue;

      //read settings from harddisk
      if (userDataDirectory == null)
        userDataDirectory = SettingsHelper.GetInstance().GetUserDataDirectory();

      // The directory string is joined directly, so it must already end with a path separator.
      string configFileName = userDataDirectory + "clientstore-" + GetClientStoreFileKey() + ".xml";
      if (File.Exists(configFileName))
      {
        XmlDocument doc = new XmlDocument();
        // No resolver, so the load does not fetch external entities or DTDs.
        doc.XmlResolver = null;
        try
        {
          doc.Load(configFileName);
          // preferenceName is used as an XPath step, so it must be a plain element name.
          string path = "/Values/" + preferenceName;
          if (doc.SelectSingleNode(path) != null)
          {
            value = doc.SelectSingleNode(path).InnerText;
          }
        }
        catch (Exception)
        {
          //if the file is damaged for some reason, silent fail and return default key
        }
      }

      Logger.Verbose("GET Remembered " + preferenceName + " from " + configFileName + " returning " + value);

      return value;
    }

    /// <summary>
    /// Rewrites the whole file each time; every key already in it is kept and this one is added or
    /// replaced.
    /// </summary>
    public static void SetValue(string preferenceName, string preferredValue, string userDataDirectory = null)
    {
      //save settings to harddisk
      if (userDataDirectory == null)
        userDataDirectory = SettingsHelper.GetInstance().GetUserDataDirectory();
      string configFileName = userDataDirectory + "clientstore-" + GetClientStoreFileKey() + ".xml";

      //read the existing keys from the file first and then write out all the keys
      Dictionary<string, string> keys = new Dictionary<string, string>();

      //read existing keys to preserve them
      if (File.Exists(configFileName))
      {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        try
        {
          doc.Load(configFileName);
          XmlNodeList nodes = doc.SelectNodes("/Values/*");
          foreach (XmlNode node in nodes)
          {
            string key = node.Name;
            string value = node.InnerText;
            keys[key] = value;
          }
        }
        catch (Exception)
        {
          //if the file is damaged for some reason, silent fail and overwrite it
        }
      }

      // A duplicate name overwrites the earlier value, so each key appears once in the file.
      keys[preferenceName] = preferredValue;

      List<string> orderedKeys = new List<string>();
      orderedKeys.AddRange(keys.Keys);

      //sorting(possibly) useful for debugging file but results in harddisk thrashing
      if (SettingsHelper.GetInstance().GetSetting("/Settings/General/SortClientStore", false))
        orderedKeys.Sort();

      //save a new file
      string xml = "";
      xml += "<Values>\n";
      foreach (string key in orderedKeys)
      {
        string value = keys[key];
        // Values are escaped but key names are written raw, so they must be valid XML element
        // names or the next read fails and falls back to defaults.
        xml += "  <" + key + ">" + SecurityElement.Escape(value) + "</" + key + ">\n";
      }
      xml += "</Values>\n";

      // Overwrites in place with no locking; two concurrent writers for the same client can lose
      // each other's key.
      File.WriteAllText(configFileName, xml);
    }
  }
}
