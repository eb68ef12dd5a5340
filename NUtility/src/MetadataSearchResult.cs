using System;
using System.Collections;

namespace NUtility
{
    /// <summary>
    /// Pairs a search hit's name with the plugin that found it and that plugin's argument table.
    /// </summary>
    public class MetadataSearchResult
    {
        public IMetadataPlugin metadataPlugin;
        public String itemName;
        public Hashtable args;

        public MetadataSearchResult(IMetadataPlugin metadataPlugin,
                                    String itemName,
                                    Hashtable args)
        {
            this.metadataPlugin = metadataPlugin;
            this.itemName = itemName;
            this.args = args;
        }

        /// <summary>
        /// Example: "[plugin name] item name". This needs a non-null plugin.
        /// </summary>
        public override string ToString()
        {
            return "[" + metadataPlugin.GetName() + "] " + itemName;
        }
    }
}
