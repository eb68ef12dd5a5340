/*
 * Holds a subtitle's type and language as strings, both null until set.
 */
namespace NUtility
{
    public class SubtitleType
    {
        public string type;
        public string language;
        public SubtitleType()
        {

        }
    }
}
