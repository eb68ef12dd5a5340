/*
 * Lists the three container formats a video export can produce.
 */
namespace TelbeNor
{
    public enum ExportType
    {
        EXPORT_MP4, EXPORT_MKV, EXPORT_M2TS                
    }
}
