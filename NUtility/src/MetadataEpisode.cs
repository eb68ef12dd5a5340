/*
 * Holds one episode's season and episode numbers, title and description as public fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NUtility
{
  public class MetadataEpisode
  {
    public MetadataEpisode ()
    {
    }

    public int season;
    public int episode;
    public string episodeTitle;
    public string episodeDescription;
  }
}
