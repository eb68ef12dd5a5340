// Stand-in for the native DirectShow and Win32 types that the managed classes of Native hold
// pointers to (declared by Native/src/Module1.cs and its partial files, which stay out of the
// build). They are opaque: a pointer of one of these types holds a GCHandle of the stand-in object
// behind it (Module1.Pin), or a GDI handle for HWND__ and HBITMAP__.

public struct IGraphBuilder { }

public struct IBaseFilter { }

public struct EPGCallbackHandler { }

public struct AnalogFrameGrab { }

public struct HWND__ { }

public struct HBITMAP__ { }

public struct IOvMgr { }
