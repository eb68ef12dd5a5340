// Stand-in for the native helper module (the decompiled Module1*.cs, left out of the build): the
// members the managed classes of 002_Native call, and the helpers that tie the opaque pointers of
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
            DeleteGdiObject((IntPtr)gdiObject);
        else
            GdipDisposeImage((IntPtr)gdiObject);
    }

    /// <summary>
    /// A frame grabber holds the last frame of its capture device; the caller gets a copy.
    /// </summary>
    public static unsafe Bitmap GetAnalogFrame(AnalogFrameGrab* frameGrab)
    {
        Bitmap frame = (Bitmap)Target(frameGrab);
        lock (frame)
        {
            return new Bitmap(frame);
        }
    }

    /// <summary>
    /// An EPG handler holds the events read from a stream's EIT tables, keyed by
    /// "onid:tsid:serviceId"; mappings name the channel OID of each such key. The stand-in's
    /// capture devices write no EIT, so their handlers stay empty.
    /// </summary>
    public static unsafe List<EPGEvent> GetEPGEvents(EPGCallbackHandler* handler, Dictionary<string, int> mappings)
    {
        List<EPGEvent> events = new List<EPGEvent>();
        foreach (KeyValuePair<string, List<EPGEvent>> service in (Dictionary<string, List<EPGEvent>>)Target(handler))
        {
            int channelOID;
            if (!mappings.TryGetValue(service.Key, out channelOID))
                continue;
            foreach (EPGEvent epgEvent in service.Value)
            {
                epgEvent.ChannelOID = channelOID;
                events.Add(epgEvent);
            }
        }
        return events;
    }

    public static unsafe EPGEvent GetNowEvent(EPGCallbackHandler* handler, int serviceID, int tsid, int onid)
    {
        DateTime now = DateTime.Now;
        return ServiceEvents(handler, serviceID, tsid, onid).Find(e => e.StartTime <= now && e.EndTime > now);
    }

    public static unsafe EPGEvent GetNextEvent(EPGCallbackHandler* handler, int serviceID, int tsid, int onid)
    {
        DateTime now = DateTime.Now;
        List<EPGEvent> later = ServiceEvents(handler, serviceID, tsid, onid).FindAll(e => e.StartTime > now);
        later.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));
        return later.Count > 0 ? later[0] : null;
    }

    private static unsafe List<EPGEvent> ServiceEvents(EPGCallbackHandler* handler, int serviceID, int tsid, int onid)
    {
        List<EPGEvent> events;
        ((Dictionary<string, List<EPGEvent>>)Target(handler)).TryGetValue(onid + ":" + tsid + ":" + serviceID, out events);
        return events ?? new List<EPGEvent>();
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
