// Stand-in for the native helper module (Native/src/Module1.cs, Module1.Vmr9Allocator.cs,
// Module1.CaptureInterfaces.cs and Module1.StdContainers.cs, left out of the build): the
// members the managed classes of Native call, and the helpers that tie the opaque pointers of
// NativeTypes.cs to the stand-in objects behind them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using NUtility;

internal class Module1
{
    [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
    private static extern bool DeleteGdiObject(IntPtr gdiObject);

    [DllImport("gdiplus.dll")]
    private static extern int GdipDisposeImage(IntPtr image);

    public static void Sleep(uint milliseconds)
    {
        Thread.Sleep((int)milliseconds);
    }

    /// <summary>
    /// Frees a bitmap from Bitmap.GetHbitmap: a GDI object on Windows, a libgdiplus image under Mono.
    /// </summary>
    public static unsafe void DeleteObject(void* gdiObject)
    {
        if (RuntimePlatform.IsWindows())
        {
            DeleteGdiObject((IntPtr)gdiObject);
        }
        else
        {
            GdipDisposeImage((IntPtr)gdiObject);
        }
    }

    /// <summary>
    /// Nothing in this build attaches a frame grabber or an EPG handler (their pointers stay
    /// null), so the four members below have nothing to read from and return nothing.
    /// </summary>
    public static unsafe Bitmap GetAnalogFrame(AnalogFrameGrab* frameGrab)
    {
        return null;
    }

    public static unsafe List<EPGEvent> GetEPGEvents(EPGCallbackHandler* handler, Dictionary<string, int> mappings)
    {
        return null;
    }

    public static unsafe EPGEvent GetNowEvent(EPGCallbackHandler* handler, int serviceID, int tsid, int onid)
    {
        return null;
    }

    public static unsafe EPGEvent GetNextEvent(EPGCallbackHandler* handler, int serviceID, int tsid, int onid)
    {
        return null;
    }

    /// <summary>
    /// A pointer for a stand-in object: the GCHandle that keeps it, until Free.
    /// </summary>
    public static unsafe void* Pin(object target)
    {
        return GCHandle.ToIntPtr(GCHandle.Alloc(target)).ToPointer();
    }

    public static unsafe object Target(void* pointer)
    {
        return pointer == null ? null : GCHandle.FromIntPtr((IntPtr)pointer).Target;
    }

    public static unsafe void Free(void* pointer)
    {
        GCHandle.FromIntPtr((IntPtr)pointer).Free();
    }
}
