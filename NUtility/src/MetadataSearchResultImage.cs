/*
 * Holds an image's type, url and size as public strings; the constructor sets all three, and they
 * stay writable afterwards.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NUtility
{
  public class MetadataSearchResultImage
  {
    public MetadataSearchResultImage (string type, string url, string size)
    {
      this.type = type;
      this.url = url;
      this.size = size;
    }

    public string type;
    public string url;
    public string size;
  }
}
