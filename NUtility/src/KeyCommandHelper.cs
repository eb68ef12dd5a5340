/*
 * Maps a keystroke within a named subsystem to a command name read from an XML key map. The
 * subsystem's own entry is tried first, then the "General" one. Each answer, including "no
 * command", is cached per subsystem and key. If the file is missing or fails to load, every key
 * maps to null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace NUtility
{
    public class KeyCommandHelper
    {
        private Dictionary<string, string> commandMappingCache =
            new Dictionary<string, string>();
        private XmlDocument doc;

        public KeyCommandHelper(string xmlFileName)
        {
            if (File.Exists(xmlFileName))
            {
                try
                {
                    doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(xmlFileName);

                }
                catch (Exception)
                {
                    doc = null;
                }
            }

        }

        public string GetCommand(string subsystem, KeyEventArgs e)
        {
            // A bare Control key press is rejected before the cache, so it is never stored.
            if (e.KeyCode == Keys.ControlKey)
            {
                return null;
            }

            // KeyData carries the modifier bits, so S and Ctrl+S are separate cache entries.
            string cacheKey = subsystem + ":" + e.KeyData;
            // Look in command cache
            if (commandMappingCache.ContainsKey(cacheKey))
            {
                return commandMappingCache[cacheKey];
            }


            string keycode = "";
            
            if (e.Control)
            {
                keycode += "{CTRL}";
            }
            if (e.Alt)
            {
                keycode += "{ALT}";
            }
            if (e.Shift)
            {
                keycode += "{SHIFT}";
            }

            // return mapped key
            keycode += e.KeyData;
            // KeyData's text lists the key and then its modifiers, separated by commas; cutting at
            // the first comma leaves only the key. Example: Ctrl+Shift+S becomes "{CTRL}{SHIFT}S".
            if (keycode.Contains(","))
            {
                keycode = keycode.Substring(0, keycode.IndexOf(","));
            }
            

            string command = null;

            if (doc != null)
            {
                XmlNode key = doc.SelectSingleNode(
                    "/Mapping/Subsystem[@name=\"" + subsystem + "\"]/Key[@code=\"" +
                     keycode + "\"]");

                // is there a general one?
                if (key == null)
                {
                    key = doc.SelectSingleNode(
                        "/Mapping/Subsystem[@name=\"General\"]/Key[@code=\"" +
                        keycode + "\"]");
                }

                // A matching Key element without a command attribute maps to null.
                if (key != null && key.Attributes.GetNamedItem("command") != null)
                {
                   command = key.Attributes["command"].InnerText;
                }

            }

            // Null results are cached as well, so an unmapped key does not query the XML again.
            commandMappingCache[cacheKey] = command;


            return command;

        }
    }
}
