/*
 * Contract for metadata plugins: a name, metadata text for a recording or a file (optionally with
 * an EPG event), entity lookup, artwork download, and search results that Download takes back.
 */
using System;
using System.Collections.Generic;

namespace NUtility {
    public interface IMetadataPlugin {
        string GetName();

        string GetMetadataForRecording(ScheduledRecording recording);
        string GetMetadataForFile(string filename);
        string GetMetadataForFile(string filename, EPGEvent epgEvent);

        Boolean LookupMetadata(MetadataEntity entity);

        bool DownloadArtwork(String sourceURL, String filename);

        List<MetadataSearchResult> Search(ScheduledRecording recording);
        List<MetadataSearchResult> Search(string fileOrFolder);
        void Download(MetadataSearchResult result);
    }
}
