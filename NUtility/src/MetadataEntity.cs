/*
 * Holds metadata for one media file: the file name, show name and EPG event given at construction,
 * plus titles, descriptions, flags and artwork URLs. Callers fill those in later; until then
 * strings are null and flags false.
 */
namespace NUtility
{
    public class MetadataEntity
    {

        public string filename;
        public string showname;
        public EPGEvent epgEvent;
        public string title;
        public string subtitle;
        public string description;
        public string genre;
        public string year;
        public string rating;
        public bool isEpisodic;
        public string overview;
        public string season;
        public bool hasCatalog;
        public bool hasOveriew;
        public string logoURL;
        public string landscapeURL;
        public string fanartURL;
        public string posterURL;
        public string episodeArtURL;
        public string seasonURL;
        public string bannerURL;

        public MetadataEntity(string filename, string showname, EPGEvent epgEvent)
        {
            this.filename = filename;
            this.showname = showname;
            this.epgEvent = epgEvent;
        }

    }
}
