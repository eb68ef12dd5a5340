/// <summary>
/// A class with some helper methods for working with DirectShow
/// </summary>
internal partial class DShowHelper
{
    #region Methods

    /// <summary>
    /// ConnectPins
    /// </summary>
    /// <param name="source">IBaseFilter</param>
    /// <param name="sourcePinName">char* </param>
    /// <param name="dest">IBaseFilter</param>
    /// <param name="destPinName">char* </param>
    public static unsafe int ConnectPins(IBaseFilter* source, char* sourcePinName, IBaseFilter* dest, char* destPinName)
    {
        // Overload that passes 0 as the final argument of the five-argument ConnectPins; callers
        // needing another value must call that overload directly.
        return ConnectPins(source, sourcePinName, dest, destPinName, 0);
    }

    /// <summary>
    /// ConnectFilters
    /// </summary>
    /// <param name="pFilterUpstream">IBaseFilter*  </param>
    /// <param name="pFilterDownstream">IBaseFilter* </param>
    /// <returns></returns>
    public static unsafe int ConnectFilters(IBaseFilter* pFilterUpstream, IBaseFilter* pFilterDownstream)
    {
        // Forwards with 0 as the third argument, so every caller of this overload gets the same
        // default behaviour.
        return ConnectFilters(pFilterUpstream, pFilterDownstream, 0);
    }

    #endregion
}

public class DiskNative
{
    private static readonly System.IntPtr INVALID_HANDLE_VALUE = new System.IntPtr(-1);

    /// <summary>
    /// Detach and close the ISO file
    /// </summary>
    unsafe public static void UnMountISO()
    {
        
        // The handle is reset to INVALID_HANDLE_VALUE after closing, so a second call does nothing
        // instead of closing the same handle twice.
        if ((System.IntPtr)Module1.vhdHandle != INVALID_HANDLE_VALUE)
        {
            // Detach comes before CloseHandle because detaching needs the still-open handle.
            Module1.DetachVirtualDisk(Module1.vhdHandle, _DETACH_VIRTUAL_DISK_FLAG.DETACH_VIRTUAL_DISK_FLAG_NONE, 0);
            Module1.CloseHandle(Module1.vhdHandle);
            Module1.vhdHandle = (void*)INVALID_HANDLE_VALUE;
        }
    }

}
