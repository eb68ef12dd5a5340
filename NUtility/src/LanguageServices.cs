/*
 * Translates interface strings through an XML file in the data directory's languages folder, named
 * after the language setting. GetInstance rebuilds the instance whenever that setting changes, and
 * Reload rebuilds it unconditionally. Each result is cached per original text. Optional settings
 * make each translation get logged as a Translation element to translations.txt, and make strings
 * missing from the file get appended to it.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;

namespace NUtility
{
    public class LanguageServices
    {
        private static LanguageServices singleton = null;
        private XmlDocument translationDocument;
        private StreamWriter writer = null;
        private string translationFile = "";

        /// <summary>
        /// Starts empty, so the first GetInstance call builds the instance for any non-empty
        /// language name.
        /// </summary>
        private static string lastLanguage = "";

        /// <summary>
        /// Maps original text to its translation. With no document loaded, it only records which
        /// strings have already been logged.
        /// </summary>
        private Hashtable translationCache =
            new Hashtable();

        private Hashtable translationLogCache =
            new Hashtable();

        private bool saveUnTranslatedStrings;

        private LanguageServices()
        {
            SettingsHelper settings = SettingsHelper.GetInstance();

            // Example: a Language setting of "fr" gives the data directory plus
            // "languages/fr.xml".
            this.translationFile = settings.GetDataDirectory() +
                "languages" + Path.DirectorySeparatorChar + settings.GetSetting("/Settings/General/Language",
                                        "default") + ".xml";



            if (File.Exists(translationFile))
            {

                try
                {
                    this.translationDocument = new XmlDocument();
                    this.translationDocument.XmlResolver = null;
                    this.translationDocument.Load(translationFile);
                   
                }
                catch (Exception ex)
                {
                    Logger.Error("Unexpected error loading translations file: " + 
                                ex.ToString());
                    // Without a document, GetTranslation returns every string unchanged.
                    this.translationDocument = null;
                }
            }
            else
            {
                // A missing default.xml is expected and is not logged.
                if (!translationFile.ToLower().EndsWith("default.xml"))
                {
                    Logger.Debug("Translation file doesnt exist: "  + 
                                 translationFile);
                }
            }
            if (settings.GetSetting("/Settings/General/LogTranslations", 
                                    "false") == "true")
            {
                try
                {
                    // The instance this one replaces stops logging and lets go of the file.
                    if (singleton != null && singleton.writer != null)
                    {
                        singleton.writer.Close();
                        singleton.writer = null;
                    }
                    // CreateText overwrites, so each new instance starts a fresh log. A failure is
                    // swallowed, leaving the writer null and logging off.
                    this.writer = File.CreateText(settings.GetDataDirectory() +
                        Path.Combine("languages", "translations.txt"));
                }
                catch (Exception)
                {
                }
            }

            saveUnTranslatedStrings = false;

            if (settings.GetSetting("/Settings/SaveUnTranslatedStrings", 
                                    "false") == "true")
            {
                saveUnTranslatedStrings = true;
            }
        }

        /// <summary>
        /// The setting is read on every call. Switching language builds a new instance with empty
        /// caches.
        /// </summary>
        public static LanguageServices GetInstance()
        {
            if (lastLanguage != SettingsHelper.GetInstance().
                                    GetSetting("/Settings/General/Language",
                                    "default"))
            {
                lastLanguage = SettingsHelper.GetInstance().
                            GetSetting("/Settings/General/Language", "default");

                singleton = new LanguageServices();

            }
            return singleton;
        }

        public static void Reload()
        {
            singleton = new LanguageServices();
        }

        /// <summary>
        /// XPath 1.0 string literals have no escape character, so the quote kind not in the value
        /// is chosen. When both kinds occur, concat splits the value at each double quote. Example:
        /// a"b'c becomes concat("a", '"', "b'c").
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            if (!value.Contains("'"))
                return "'" + value + "'";
            return "concat(\"" + value.Replace("\"", "\", '\"', \"") + "\")";
        }

        public string GetTranslation(string text)
        {

            // Escaped so the text can be placed inside an XML attribute.
            string escText = System.Security.SecurityElement.Escape(text);

            if (this.translationDocument == null)
            {
                // Each non-empty string is logged once, with the translation equal to the
                // original.
                if (writer != null &&
                    !this.translationCache.Contains(text) &&
                    text != "")
                {
                    this.translationCache[text] = text;
                    writer.WriteLine("  <Translation original=\"" + escText +
                        "\" translated=\"" + escText +
                        "\"/>");

                    writer.Flush();
                }


                return text;
            }

            // Strings found missing are cached too, so each is appended to the file at most once
            // per instance.
            if (this.translationCache.Contains(text))
            {
                return (string)this.translationCache[text];
            }


            string translation = text;
            string excuseMyXPath = "/Translations/Translation[@original=" + 
                                    ToXPathLiteral(text) + "]";

            XmlNode mapping = translationDocument.SelectSingleNode(excuseMyXPath);
            if (mapping != null)
            {
                translation = 
                    mapping.Attributes.GetNamedItem("translated").InnerText;
            }
            else 
            {
                if (this.saveUnTranslatedStrings)
                {
                    XmlDocumentFragment fragment =
                        this.translationDocument.CreateDocumentFragment();

                    fragment.InnerXml =
                        "<Translation original=\"" + escText +
                        "\" translated=\"" + escText +
                        "\"/>";

                    XmlElement documentRoot = this.translationDocument.DocumentElement;
                    // The file is saved after every newly appended string.
                    documentRoot.InsertAfter(fragment, documentRoot.LastChild);
                    this.translationDocument.Save(this.translationFile);
                }
            }

                
            

            // Reached once per distinct text, because the result is cached just below.
            if (this.writer != null)
            {
                this.writer.WriteLine("  <Translation original=\"" + escText +
                    "\" translated=\"" + System.Security.SecurityElement.Escape(translation) +
                    "\"/>");

                this.writer.Flush();
            }

            
            

            this.translationCache[text] = translation;
           
            return translation;
        }
       
    }
}
