namespace Native
{
    /// <summary>
    /// No members are shown for this type.
    /// </summary>
    public class MediaInfo
    {
    }
}
