/*
 * Provides thin native-style helpers behind a video renderer and capture pipeline: Win32
 * critical-section wrappers, single-pointer holders, a growable array of 4-byte slots, a
 * reference-counted wide-string buffer, and string-to-setting lookups for an encoder. Each pointer
 * holder keeps one interface pointer at byte offset 0, and its Init, Get, AddressOf, compare and
 * swap helpers all read or write that same slot. The array keeps three pointers at offsets 0, 4
 * and 8, and the size, capacity and grow helpers derive their counts from them in 4-byte steps.
 * The string helpers keep a character pointer whose header sits 16 bytes before the text, and
 * PrepareWrite grows that header's buffer before callers write into it.
 */
using System;

internal partial class Module1 {
    /// <summary>
    /// Initializes the critical section in place and returns the same pointer so calls can be
    /// chained. Under Win32 rules it must run before any CritSecLock, and CritSecDestroy may run
    /// only once no thread holds the lock.
    /// </summary>
    internal static unsafe CCritSec* CritSecInit(CCritSec* self) {
        InitializeCriticalSection((_RTL_CRITICAL_SECTION*)self);
        return self;
    }
    internal static unsafe void CritSecDestroy(CCritSec* self) {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)self);
    }
    /// <summary>
    /// A thread may enter again while it already holds the section, but each CritSecLock needs a
    /// matching CritSecUnlock on that same thread before another thread can enter.
    /// </summary>
    internal static unsafe void CritSecLock(CCritSec* self) {
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)self);
    }
    internal static unsafe void CritSecUnlock(CCritSec* self) {
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)self);
    }
    /// <summary>
    /// Stores the lock pointer in the first pointer-sized slot of self before entering, so
    /// AutoLockRelease can read the same section back; self must stay alive and unchanged until
    /// that release.
    /// </summary>
    internal static unsafe CAutoLock* AutoLockInit(CAutoLock* self, CCritSec* plock) {
        *(CCritSec**)self = plock;
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)plock);
        return self;
    }
    internal static unsafe void AutoLockRelease(CAutoLock* self) {
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)*(CCritSec**)self);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.exception_ptr* ExceptionPtrCopy(std.exception_ptr* self, std.exception_ptr* _Rhs) {
        __ExceptionPtrCopy(self, _Rhs);
        return self;
    }
    /// <summary>
    /// Does nothing; the container argument is ignored.
    /// </summary>
    internal static unsafe void IteratorBaseAdopt(std._Iterator_base0* self, void* container) {
    }
    /// <summary>
    /// Nulls both pointer slots at offsets 0 and 4 before cpc runs, so self never holds leftover
    /// memory contents when cpc works on it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std._Iterator_base12* IteratorBaseCopy(std._Iterator_base12* self, std._Iterator_base12* _Right) {
        *(void**)self = null;
        *(void**)((byte*)self + 4) = null;
        cpc(self, _Right);
        return self;
    }
    internal static unsafe void IteratorBaseDestroy(std._Iterator_base12* self) {
    }
    /// <summary>
    /// Returns self unchanged and never reads other, so this assignment copies nothing.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.bb* AssignEmpty(std.bb* self, std.bb* other) {
        return self;
    }
    /// <summary>
    /// Copies the raw 16-bit pattern as is, with no float conversion.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe D3DXFLOAT16* Float16Copy(D3DXFLOAT16* self, D3DXFLOAT16* source) {
        *(ushort*)self = *(ushort*)source;
        return self;
    }
    internal static unsafe IVMRSurfaceAllocator9* SurfaceAllocatorInit(IVMRSurfaceAllocator9* self) {
        return self;
    }
    internal static unsafe IVMRImagePresenter9* ImagePresenterInit(IVMRImagePresenter9* self) {
        return self;
    }
    /// <summary>
    /// The plane scene is embedded at byte offset 72 of the allocator, and all three scene helpers
    /// here address it there, so they depend on that layout.
    /// </summary>
    internal static unsafe void AllocatorSetRect(CAllocator* self, _VMR9NormalizedRect* pRect) {
        eka((CPlaneScene*)((byte*)self + 72), pRect);
    }
    /// <summary>
    /// Also passes the int stored at byte offset 44 of the allocator along with the bitmap.
    /// </summary>
    internal static unsafe void AllocatorSetBitmap(CAllocator* self, HBITMAP__* hbitmap) {
        ejy((CPlaneScene*)((byte*)self + 72), *(int*)((byte*)self + 44), hbitmap);
    }
    internal static unsafe void AllocatorClearScene(CAllocator* self) {
        ejz((CPlaneScene*)((byte*)self + 72));
    }
    /// <summary>
    /// dwID is ignored; after cps the result is always 0, whatever cps did.
    /// </summary>
    internal static unsafe int AllocatorTerminateDevice(CAllocator* self, uint dwID) {
        cps(self);
        return 0;
    }
    /// <summary>
    /// Does no work and always returns 0.
    /// </summary>
    internal static unsafe int AllocatorStartPresenting(CAllocator* self, uint dwUserID) {
        return 0;
    }
    /// <summary>
    /// Each of these holders keeps one pointer at offset 0: InitNullPointer stores null there,
    /// GetPointer and MemberAccess return it retyped, and the Equals helpers compare it with a raw
    /// pointer.
    /// </summary>
    internal static unsafe ATL.bi* InitNullPointer(ATL.bi* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe IDirect3DTexture9* GetPointer(ATL.bn* self) {
        return *(IDirect3DTexture9**)self;
    }
    /// <summary>
    /// Returns the stored pointer without a null check and without touching any reference count.
    /// </summary>
    internal static unsafe ATL.bo* MemberAccess(ATL.bn* self) {
        return *(ATL.bo**)self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerNotEquals(ATL.bn* self, IDirect3DTexture9* pT) {
        return *(IDirect3DTexture9**)self != pT;
    }
    internal static unsafe ATL.bq* MemberAccess(ATL.bp* self) {
        return *(ATL.bq**)self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerEquals(ATL.bp* self, IDirect3D9* pT) {
        return *(IDirect3D9**)self == pT;
    }
    internal static unsafe IDirect3DDevice9* GetPointer(ATL.br* self) {
        return *(IDirect3DDevice9**)self;
    }
    internal static unsafe ATL.bs* MemberAccess(ATL.br* self) {
        return *(ATL.bs**)self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerEquals(ATL.br* self, IDirect3DDevice9* pT) {
        return *(IDirect3DDevice9**)self == pT;
    }
    internal static unsafe ATL.bg* InitNullPointer(ATL.bg* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe ATL.bu* MemberAccess(ATL.bt* self) {
        return *(ATL.bu**)self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNull(ATL.bt* self) {
        return *(void**)self == null;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerEquals(ATL.bt* self, IVMRSurfaceAllocatorNotify9* pT) {
        return *(IVMRSurfaceAllocatorNotify9**)self == pT;
    }
    /// <summary>
    /// The three slots are the start of the elements (offset 0), one past the last used element
    /// (offset 4) and one past the end of the storage (offset 8); with all three null, size and
    /// capacity both compute as 0.
    /// </summary>
    internal static unsafe std.bv* VectorInit(std.bv* self) {
        *(void**)self = null;
        *(void**)((byte*)self + 4) = null;
        *(void**)((byte*)self + 8) = null;
        return self;
    }
    /// <summary>
    /// All cleanup is left to csh.
    /// </summary>
    internal static unsafe void VectorDestroy(std.bv* self) {
        csh(self);
    }
    /// <summary>
    /// Takes the byte distance between the used-end and start pointers and shifts it right by 2 to
    /// count 4-byte slots; for example, a start at 0x1000 and an end at 0x100C give 12 bytes, which
    /// is 3 elements.
    /// </summary>
    internal static unsafe uint VectorSize(std.bv* self) {
        return (uint)(((byte*)*(ATL.bh**)((byte*)self + 4) - (byte*)*(ATL.bh**)self) >> 2);
    }
    /// <summary>
    /// Steps _Pos times 4 bytes from the start pointer with no range check, so _Pos must be below
    /// VectorSize; for example, _Pos 2 addresses start plus 8.
    /// </summary>
    internal static unsafe ATL.bh* VectorAt(std.bv* self, uint _Pos) {
        return (ATL.bh*)((byte*)*(ATL.bh**)self + _Pos * 4u);
    }
    internal static unsafe ATL.bh* InitNullPointer(ATL.bh* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe IDirect3DSurface9* GetPointer(ATL.bw* self) {
        return *(IDirect3DSurface9**)self;
    }
    /// <summary>
    /// Returns the slot itself rather than its contents, so a callee can store a pointer straight
    /// into the holder.
    /// </summary>
    internal static unsafe IDirect3DSurface9** AddressOf(ATL.bw* self) {
        return (IDirect3DSurface9**)self;
    }
    internal static unsafe ATL.bx* MemberAccess(ATL.bw* self) {
        return *(ATL.bx**)self;
    }
    internal static unsafe ATL.bn* InitNullPointer(ATL.bn* self) {
        *(void**)self = null;
        return self;
    }
    /// <summary>
    /// Exchanges the two raw pointers through a temporary; no AddRef or Release is called, so
    /// whatever each pointer refers to moves with it.
    /// </summary>
    internal static unsafe void SwapPointers(ATL.bn* self, ATL.bn* other) {
        IDirect3DTexture9* held = *(IDirect3DTexture9**)self;
        *(IDirect3DTexture9**)self = *(IDirect3DTexture9**)other;
        *(IDirect3DTexture9**)other = held;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerEquals(ATL.bn* self, IDirect3DTexture9* pT) {
        return *(IDirect3DTexture9**)self == pT;
    }
    internal static unsafe void SwapPointers(ATL.br* self, ATL.br* other) {
        IDirect3DDevice9* held = *(IDirect3DDevice9**)self;
        *(IDirect3DDevice9**)self = *(IDirect3DDevice9**)other;
        *(IDirect3DDevice9**)other = held;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerNotEquals(ATL.br* self, IDirect3DDevice9* pT) {
        return *(IDirect3DDevice9**)self != pT;
    }
    internal static unsafe ATL.bt* InitNullPointer(ATL.bt* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe void SwapPointers(ATL.bt* self, ATL.bt* other) {
        IVMRSurfaceAllocatorNotify9* held = *(IVMRSurfaceAllocatorNotify9**)self;
        *(IVMRSurfaceAllocatorNotify9**)self = *(IVMRSurfaceAllocatorNotify9**)other;
        *(IVMRSurfaceAllocatorNotify9**)other = held;
    }
    internal static unsafe IVMRSurfaceAllocatorNotify9* GetPointer(ATL.bt* self) {
        return *(IVMRSurfaceAllocatorNotify9**)self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerNotEquals(ATL.bt* self, IVMRSurfaceAllocatorNotify9* pT) {
        return *(IVMRSurfaceAllocatorNotify9**)self != pT;
    }
    /// <summary>
    /// VectorBegin and VectorEnd copy the pointer at offset 0 or offset 4 into the caller's result
    /// iterator and return that same result.
    /// </summary>
    internal static unsafe std.ca* VectorBegin(std.bv* self, std.ca* result) {
        *(ATL.bh**)result = *(ATL.bh**)self;
        return result;
    }
    internal static unsafe std.ca* VectorEnd(std.bv* self, std.ca* result) {
        *(ATL.bh**)result = *(ATL.bh**)((byte*)self + 4);
        return result;
    }
    internal static unsafe std.cb* AllocatorInit(std.cb* self) {
        return self;
    }
    /// <summary>
    /// The allocator argument is never read; this clears the same three slots as VectorInit.
    /// </summary>
    internal static unsafe std.cc* VectorValueInit(std.cc* self, std.cb* allocator) {
        *(void**)self = null;
        *(void**)((byte*)self + 4) = null;
        *(void**)((byte*)self + 8) = null;
        return self;
    }
    /// <summary>
    /// Returns result untouched; nothing is written into it.
    /// </summary>
    internal static unsafe std.cd* GetAllocator(std.cc* self, std.cd* result) {
        return result;
    }
    internal static unsafe ATL.bw* InitNullPointer(ATL.bw* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe void SwapPointers(ATL.bw* self, ATL.bw* other) {
        IDirect3DSurface9* held = *(IDirect3DSurface9**)self;
        *(IDirect3DSurface9**)self = *(IDirect3DSurface9**)other;
        *(IDirect3DSurface9**)other = held;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerNotEquals(ATL.bw* self, IDirect3DSurface9* pT) {
        return *(IDirect3DSurface9**)self != pT;
    }
    /// <summary>
    /// Counts the free slots between the used-end pointer (offset 4) and the storage-end pointer
    /// (offset 8); for example, 8 bytes apart gives 2.
    /// </summary>
    internal static unsafe uint VectorUnusedCapacity(std.bv* self) {
        return (uint)(((byte*)*(ATL.bh**)((byte*)self + 8) - (byte*)*(ATL.bh**)((byte*)self + 4)) >> 2);
    }
    /// <summary>
    /// 1073741823 is 0x3FFFFFFF, the largest count whose byte size, count shifted left by 2
    /// (4294967292), still fits in a 32-bit uint.
    /// </summary>
    internal static unsafe uint VectorMaxSize(std.bv* self) {
        return 1073741823u;
    }
    /// <summary>
    /// Proposes a new capacity of 1.5 times the current one, or the requested count if that is
    /// larger; for example, capacity 10 gives 10 + 5 = 15, so _Count 12 returns 15 and _Count 20
    /// returns 20.
    /// </summary>
    internal static unsafe uint VectorGrowTo(std.bv* self, uint _Count) {
        uint capacity = (uint)(((byte*)*(ATL.bh**)((byte*)self + 8) - (byte*)*(ATL.bh**)self) >> 2);
        uint half = capacity >> 1;
        uint grown;
        // Guards the addition against passing the maximum count; on overflow grown becomes 0, so
        // the comparison below falls back to _Count.
        if (1073741823u - half < capacity) {
            grown = 0u;
        } else {
            grown = half + capacity;
        }
        return grown >= _Count ? grown : _Count;
    }
    internal static unsafe std.cd* AllocatorInit(std.cd* self) {
        return self;
    }
    /// <summary>
    /// The count is ignored; the block is freed with delete alone.
    /// </summary>
    internal static unsafe void Deallocate(std.cd* self, ATL.bh* _Ptr, uint _Count) {
        delete(_Ptr);
    }
    internal static unsafe std.cg* VectorValueInit(std.cg* self) {
        *(void**)self = null;
        *(void**)((byte*)self + 4) = null;
        *(void**)((byte*)self + 8) = null;
        return self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerEquals(ATL.bw* self, IDirect3DSurface9* pT) {
        return *(IDirect3DSurface9**)self == pT;
    }
    /// <summary>
    /// The container argument is ignored; the iterator holds only the element pointer.
    /// </summary>
    internal static unsafe std.ca* IteratorInit(std.ca* self, ATL.bh* _Parg, std._Container_base0* _Pvector) {
        *(ATL.bh**)self = _Parg;
        return self;
    }
    /// <summary>
    /// Moves by _Off elements, which is _Off shifted left by 2 bytes; a negative _Off moves
    /// backward, so -1 steps back 4 bytes.
    /// </summary>
    internal static unsafe std.ca* IteratorAdvance(std.ca* self, int _Off) {
        *(ATL.bh**)self = (ATL.bh*)((byte*)*(ATL.bh**)self + (_Off << 2));
        return self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IteratorEquals(std.ae* self, std.ae* _Right) {
        return *(ATL.bh**)self == *(ATL.bh**)_Right;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IteratorNotEquals(std.ae* self, std.ae* _Right) {
        return *(ATL.bh**)self != *(ATL.bh**)_Right;
    }
    /// <summary>
    /// Counts slots from the start pointer to the storage-end pointer, so it includes both used and
    /// free slots.
    /// </summary>
    internal static unsafe uint VectorCapacity(std.bv* self) {
        return (uint)(((byte*)*(ATL.bh**)((byte*)self + 8) - (byte*)*(ATL.bh**)self) >> 2);
    }
    internal static unsafe void Deallocate(std.cb* self, ATL.bh* _Ptr, uint count) {
        delete(_Ptr);
    }
    internal static unsafe ATL.bh* Allocate(std.cd* self, uint _Count) {
        if (_Count == 0u) {
            return null;
        }
        void* memory = null;
        if (_Count <= 1073741823u) {
            memory = @new(_Count << 2);
        }
        if (memory == null) {
            exx();
            return null;
        }
        return (ATL.bh*)memory;
    }
    internal static unsafe uint AllocatorMaxSize(std.cd* self) {
        return 1073741823u;
    }
    internal static unsafe std.ae* IteratorInit(std.ae* self, ATL.bh* _Parg, std._Container_base0* _Pvector) {
        *(ATL.bh**)self = _Parg;
        return self;
    }
    internal static unsafe std.ae* IteratorAdvance(std.ae* self, int _Off) {
        *(ATL.bh**)self = (ATL.bh*)((byte*)*(ATL.bh**)self + (_Off << 2));
        return self;
    }
    /// <summary>
    /// Does nothing; neither iterator is read.
    /// </summary>
    internal static unsafe void IteratorCompat(std.ae* self, std.ae* other) {
    }
    internal static unsafe ATL.bh* Allocate(std.cb* self, uint _Count) {
        if (_Count == 0u) {
            return null;
        }
        void* memory = null;
        if (_Count <= 1073741823u) {
            memory = @new(_Count << 2);
        }
        if (memory == null) {
            exx();
            return null;
        }
        return (ATL.bh*)memory;
    }
    internal static unsafe uint AllocatorTraitsMaxSize(std.cb* _Al) {
        return 1073741823u;
    }
    internal static unsafe uint AllocatorMaxSize(std.cb* self) {
        return 1073741823u;
    }
    /// <summary>
    /// Builds a default tag and forwards the range to ctx with 0 as its fourth argument.
    /// </summary>
    internal static unsafe void DestroyRange(ATL.bh* _First, uint _Count, std.cd* _Al) {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        ctx(_First, _Count, _Al, 0, tag);
    }
    /// <summary>
    /// Walks the half-open range from _First up to _Last, calling crm for each destination and
    /// source pair in order, and returns one past the last slot written; an empty range returns
    /// _Dest unchanged.
    /// </summary>
    internal static unsafe ATL.bh* UninitializedCopy(ATL.bh* _First, ATL.bh* _Last, ATL.bh* _Dest) {
        ATL.bh* source;
        ATL.bh* target = _Dest;
        for (source = _First; source != _Last; source += 1) {
            crm(target, source);
            target += 1;
        }
        return target;
    }
    /// <summary>
    /// The element argument is never read; the allocation and failure steps match Allocate.
    /// </summary>
    internal static unsafe ATL.bh* AllocateElements(uint _Count, ATL.bh* element) {
        if (_Count == 0u) {
            return null;
        }
        void* memory = null;
        if (_Count <= 1073741823u) {
            memory = @new(_Count << 2);
        }
        if (memory == null) {
            exx();
            return null;
        }
        return (ATL.bh*)memory;
    }
    /// <summary>
    /// Ignores its argument and always returns null.
    /// </summary>
    internal static unsafe ATL.bh* NullElement(ATL.bh* element) {
        return null;
    }
    /// <summary>
    /// Ignores both pointers and returns a default tag value.
    /// </summary>
    internal static unsafe std._Nonscalar_ptr_iterator_tag IteratorCategory(ATL.bh* first, ATL.bh* last) {
        return default(std._Nonscalar_ptr_iterator_tag);
    }
    /// <summary>
    /// Same loop as the three-argument overload, advancing _Dest and _First together and returning
    /// the final _Dest.
    /// </summary>
    internal static unsafe ATL.bh* UninitializedCopy(ATL.bh* _First, ATL.bh* _Last, ATL.bh* _Dest, std._Nonscalar_ptr_iterator_tag tag) {
        for (; _First != _Last; _Dest += 1, _First += 1) {
            crm(_Dest, _First);
        }
        return _Dest;
    }
    /// <summary>
    /// Forwards to cuc with 0 and a default tag; the result is whatever cuc returns.
    /// </summary>
    internal static unsafe ATL.bh* UninitializedMove(ATL.bh* _First, ATL.bh* _Last, ATL.bh* _Dest, std.cd* _Al) {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return cuc(_First, _Last, _Dest, _Al, 0, tag);
    }
    /// <summary>
    /// A null _Ptr is skipped; otherwise only the first pointer-sized slot is set to null and
    /// nothing else is called.
    /// </summary>
    internal static unsafe void DestroyElement(std.cd* self, ATL.bh* _Ptr) {
        if (_Ptr != null) {
            *(void**)_Ptr = null;
        }
    }
    internal static unsafe ATL.bh* AddressOfElement(ATL.bh* _Arg) {
        return _Arg;
    }
    internal static unsafe void AllocatorTraitsDestroy(std.cb* _Al, ATL.bh* _Ptr) {
        if (_Ptr != null) {
            *(void**)_Ptr = null;
        }
    }
    internal static unsafe void DestroyElement(std.cb* self, ATL.bh* _Ptr) {
        if (_Ptr != null) {
            *(void**)_Ptr = null;
        }
    }
    internal static unsafe ATL.bh* ForwardElement(ATL.bh* _Arg) {
        return _Arg;
    }
    internal static unsafe void delete(void* memory, void* place) {
    }
    internal static unsafe void* @new(uint size, void* _Where) {
        return _Where;
    }
    /// <summary>
    /// Compares the 16 bytes of both GUIDs one at a time and returns 0 at the first difference, or
    /// 1 when all 16 match.
    /// </summary>
    internal static unsafe int IsEqualGUID(_GUID* rguid1, _GUID* rguid2) {
        byte* first = (byte*)rguid1;
        byte* second = (byte*)rguid2;
        for (uint remaining = 16u; remaining != 0u; remaining--) {
            if (*first != *second) {
                return 0;
            }
            first++;
            second++;
        }
        return 1;
    }
    /// <summary>
    /// Forwards to IsEqualGUID, so the result is 1 or 0 in the same way.
    /// </summary>
    internal static unsafe int GuidEquals(_GUID* guidOne, _GUID* guidOther) {
        return IsEqualGUID(guidOne, guidOther);
    }
    internal static unsafe IUnknown* UnknownInit(IUnknown* self) {
        return self;
    }
    /// <summary>
    /// Copies characters from source into the buffer at byte offset 4 of self, up to and including
    /// the terminating null character, which the do-while copies before it stops.
    /// </summary>
    internal static unsafe AnalogFrameGrab* AnalogFrameGrabInit(AnalogFrameGrab* self, char* source) {
        char* from = source;
        char* to = (char*)((byte*)self + 4);
        char current;
        do {
            current = *from;
            *to = current;
            from++;
            to++;
        } while (current != '\0');
        return self;
    }
    /// <summary>
    /// Treats the ATL.eo object as an ATL.ep and leaves the cleanup to cwe.
    /// </summary>
    internal static unsafe void StringDestroy(ATL.eo* self) {
        cwe((ATL.ep*)self);
    }
    /// <summary>
    /// Measures the source up to its null terminator, treating a null pointer as length 0, then
    /// hands the pointer and length to cwn; for example, "abc" gives 3.
    /// </summary>
    internal static unsafe ATL.eo* StringInit(ATL.eo* self, char* pszSrc) {
        char* end;
        int length;
        if (pszSrc == null) {
            length = 0;
        } else {
            end = pszSrc;
            while (*end != '\0') {
                end++;
            }
            length = (int)(end - pszSrc);
        }
        cwn((ATL.ep*)self, pszSrc, length);
        return self;
    }
    /// <summary>
    /// Offset 0 holds the pointer to the first character; the 16-byte header lies just before it
    /// (see GetData).
    /// </summary>
    internal static unsafe char* GetString(ATL.ep* self) {
        return *(char**)self;
    }
    internal static unsafe ATL.er* MemberAccess(ATL.eq* self) {
        return *(ATL.er**)self;
    }
    internal static unsafe ATL.ec* InitNullPointer(ATL.ec* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe IPin** AddressOf(ATL.es* self) {
        return (IPin**)self;
    }
    internal static unsafe ATL.et* MemberAccess(ATL.es* self) {
        return *(ATL.et**)self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerNotEquals(ATL.es* self, IPin* pT) {
        return *(IPin**)self != pT;
    }
    internal static unsafe ATL.ej* InitNullPointer(ATL.ej* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe IEnumMediaTypes** AddressOf(ATL.eu* self) {
        return (IEnumMediaTypes**)self;
    }
    internal static unsafe ATL.ev* MemberAccess(ATL.eu* self) {
        return *(ATL.ev**)self;
    }
    internal static unsafe ATL.ek* InitNullPointer(ATL.ek* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe IBaseFilter* GetPointer(ATL.ew* self) {
        return *(IBaseFilter**)self;
    }
    internal static unsafe IBaseFilter** AddressOf(ATL.ew* self) {
        return (IBaseFilter**)self;
    }
    internal static unsafe ATL.ex* MemberAccess(ATL.ew* self) {
        return *(ATL.ex**)self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerNotEquals(ATL.ew* self, IBaseFilter* pT) {
        return *(IBaseFilter**)self != pT;
    }
    internal static unsafe ATL.ez* MemberAccess(ATL.ey* self) {
        return *(ATL.ez**)self;
    }
    /// <summary>
    /// Uses the same length rule as StringInit: a null source counts as 0, otherwise characters are
    /// counted up to the terminator, and cwn does the rest.
    /// </summary>
    internal static unsafe ATL.ep* SimpleStringInit(ATL.ep* self, char* pszSrc) {
        char* end;
        int length;
        if (pszSrc == null) {
            length = 0;
        } else {
            end = pszSrc;
            while (*end != '\0') {
                end++;
            }
            length = (int)(end - pszSrc);
        }
        cwn(self, pszSrc, length);
        return self;
    }
    internal static unsafe ATL.el* InitNullPointer(ATL.el* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe ATL.es* InitNullPointer(ATL.es* self) {
        *(void**)self = null;
        return self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerEquals(ATL.es* self, IPin* pT) {
        return *(IPin**)self == pT;
    }
    internal static unsafe ATL.eu* InitNullPointer(ATL.eu* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe ATL.ew* InitNullPointer(ATL.ew* self) {
        *(void**)self = null;
        return self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool PointerEquals(ATL.ew* self, IBaseFilter* pT) {
        return *(IBaseFilter**)self == pT;
    }
    internal static unsafe ATL.en* InitNullPointer(ATL.en* self) {
        *(void**)self = null;
        return self;
    }
    /// <summary>
    /// Uses the same null-and-terminator length rule before calling cwn on self.
    /// </summary>
    internal static unsafe void SetString(ATL.ep* self, char* pszSrc) {
        char* end;
        int length;
        if (pszSrc == null) {
            length = 0;
        } else {
            end = pszSrc;
            while (*end != '\0') {
                end++;
            }
            length = (int)(end - pszSrc);
        }
        cwn(self, pszSrc, length);
    }
    /// <summary>
    /// Steps 16 bytes back from the character pointer to reach the header; for example, text at
    /// 0x2010 gives a header at 0x2000.
    /// </summary>
    internal static unsafe ATL.CStringData* GetData(ATL.ep* self) {
        return (ATL.CStringData*)(*(byte**)self - 16);
    }
    internal static unsafe ATL.eq* InitNullPointer(ATL.eq* self) {
        *(void**)self = null;
        return self;
    }
    internal static unsafe ATL.ey* InitNullPointer(ATL.ey* self) {
        *(void**)self = null;
        return self;
    }
    /// <summary>
    /// Counts characters before the first null character; a null pointer gives 0.
    /// </summary>
    internal static unsafe int StringLength(char* psz) {
        if (psz == null) {
            return 0;
        }
        char* end = psz;
        while (*end != '\0') {
            end++;
        }
        return (int)(end - psz);
    }
    /// <summary>
    /// Returns the pointer from PrepareWrite, so the buffer may be grown or replaced before it is
    /// returned.
    /// </summary>
    internal static unsafe char* GetBuffer(ATL.ep* self, int nMinBufferLength) {
        return PrepareWrite(self, nMinBufferLength);
    }
    internal static unsafe char* AsString(ATL.ep* self) {
        return *(char**)self;
    }
    /// <summary>
    /// The counts are in 2-byte chars and are doubled to bytes, so 5 chars copy 10 bytes; memcpy_s
    /// needs non-overlapping buffers, while CopyCharsOverlapped uses memmove_s, which allows
    /// overlap.
    /// </summary>
    internal static unsafe void CopyChars(char* pchDest, uint nDestLen, char* pchSrc, int nChars) {
        memcpy_s((void*)pchDest, nDestLen << 1, (void*)pchSrc, (uint)(nChars << 1));
    }
    internal static unsafe void CopyCharsOverlapped(char* pchDest, uint nDestLen, char* pchSrc, int nChars) {
        memmove_s((void*)pchDest, nDestLen << 1, (void*)pchSrc, (uint)(nChars << 1));
    }
    /// <summary>
    /// The reverse of GetData: stores the address 16 bytes past the header as the character
    /// pointer.
    /// </summary>
    internal static unsafe void Attach(ATL.ep* self, ATL.CStringData* pData) {
        *(char**)self = (char*)((byte*)pData + 16);
    }
    /// <summary>
    /// Makes sure the buffer can hold nLength characters before a write and returns the current
    /// character pointer, which may change during the grow step. A negative length is handed to cxo
    /// with an error code.
    /// </summary>
    internal static unsafe char* PrepareWrite(ATL.ep* self, int nLength) {
        if (nLength < 0) {
            cxo(-2147024809);
        }
        ATL.CStringData* data = (ATL.CStringData*)(*(byte**)self - 16);
        // The header int at offset 12 and the capacity at offset 8 are combined into one sign
        // test: the OR is negative when that int exceeds 1 or the capacity is below nLength. For
        // example, a value of 1 with capacity 10 and nLength 12 gives 0 OR -2, which is negative,
        // so the buffer grows.
        if ((1 - *(int*)((byte*)data + 12) | *(int*)((byte*)data + 8) - nLength) < 0) {
            PrepareWriteGrow(self, nLength);
        }
        return *(char**)self;
    }
    /// <summary>
    /// Raises the target to the larger of the current length (offset 4) and nLength, so growth
    /// never shrinks below the existing text.
    /// </summary>
    internal static unsafe void PrepareWriteGrow(ATL.ep* self, int nLength) {
        int newLength;
        ATL.CStringData* data = (ATL.CStringData*)(*(byte**)self - 16);
        int allocLength;
        int dataLength = *(int*)((byte*)data + 4);
        int requested;
        if (dataLength <= nLength) {
            requested = nLength;
        } else {
            requested = dataLength;
        }
        nLength = requested;
        // When the header int at offset 12 exceeds 1, cxe handles the request; otherwise the
        // buffer is enlarged only if its capacity is too small.
        if (*(int*)((byte*)data + 12) > 1) {
            cxe(self, nLength);
        } else {
            allocLength = *(int*)((byte*)data + 8);
            if (allocLength < nLength) {
                newLength = allocLength;
                // Capacities above 1073741824 grow by a fixed 1048576; smaller ones grow by half.
                // For example, capacity 10 becomes 15, which covers a need of 12, while a need of
                // 40 takes 40.
                if (newLength > 1073741824) {
                    newLength = newLength + 1048576;
                } else {
                    newLength = newLength / 2 + newLength;
                }
                int chosen;
                if (newLength >= nLength) {
                    chosen = newLength;
                } else {
                    chosen = nLength;
                }
                newLength = chosen;
                cxf(self, newLength);
            }
        }
    }
    /// <summary>
    /// Passes one fixed error code to cxo.
    /// </summary>
    internal static void ThrowOutOfMemory() {
        cxo(-2147024882);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsShared(ATL.CStringData* self) {
        return *(int*)((byte*)self + 12) > 1;
    }
    internal static unsafe void* DataBuffer(ATL.CStringData* self) {
        return (void*)((byte*)self + 16);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLocked(ATL.CStringData* self) {
        return *(int*)((byte*)self + 12) < 0;
    }
    /// <summary>
    /// Stores hr in the first int of the exception object.
    /// </summary>
    internal static unsafe ATL.CAtlException* AtlExceptionInit(ATL.CAtlException* self, int hr) {
        *(int*)self = hr;
        return self;
    }
    /// <summary>
    /// Turns text settings into numbers for the numeric SetVideoScaler overload. "source" is first
    /// replaced by the given default. An unmatched resolution makes no call, and a null string
    /// throws NullReferenceException because Equals is called on it.
    /// </summary>
    internal static unsafe void SetVideoScaler(IKsPropertySet* pi_it9910_multiplexer_property_set, VIDEO_ENCODER_INPUT_INFO_TAG inputMode, string res, string defaultRes, string fps, string defaulFps) {
        if (fps.Equals("source")) {
            fps = defaulFps;
        }
        // Any frame-rate text other than "30", "25" or "15", including "60" or an unknown value,
        // uses 60.
        int frameRate = 60;
        if (fps.Equals("30")) {
            frameRate = 30;
        } else if (fps.Equals("25")) {
            frameRate = 25;
        } else if (fps.Equals("15")) {
            frameRate = 15;
        }
        if (res.Equals("source")) {
            res = defaultRes;
        }
        // Only these eight exact, case-sensitive strings reach the numeric overload; for example,
        // "1920X1080" matches none of them, so the scaler is not set at all.
        if (res.Equals("1920x1080")) {
            SetVideoScaler(pi_it9910_multiplexer_property_set, inputMode, 1920, 1080, frameRate);
        } else if (res.Equals("1280x720")) {
            SetVideoScaler(pi_it9910_multiplexer_property_set, inputMode, 1280, 720, frameRate);
        } else if (res.Equals("960x540")) {
            SetVideoScaler(pi_it9910_multiplexer_property_set, inputMode, 960, 540, frameRate);
        } else if (res.Equals("720x480")) {
            SetVideoScaler(pi_it9910_multiplexer_property_set, inputMode, 720, 480, frameRate);
        } else if (res.Equals("640x480")) {
            SetVideoScaler(pi_it9910_multiplexer_property_set, inputMode, 640, 480, frameRate);
        } else if (res.Equals("640x360")) {
            SetVideoScaler(pi_it9910_multiplexer_property_set, inputMode, 640, 360, frameRate);
        } else if (res.Equals("480x360")) {
            SetVideoScaler(pi_it9910_multiplexer_property_set, inputMode, 480, 360, frameRate);
        } else if (res.Equals("480x270")) {
            SetVideoScaler(pi_it9910_multiplexer_property_set, inputMode, 480, 270, frameRate);
        }
    }
    /// <summary>
    /// Adjusts *val in place; the lower bound is checked first, so if minVal exceeds maxVal, a
    /// value below minVal still becomes minVal. For example, 5 with bounds 10 and 20 becomes 10.
    /// </summary>
    internal static unsafe void Clamp(uint* val, uint minVal, uint maxVal) {
        uint value = *val;
        if (value < minVal) {
            *val = minVal;
        } else if (value > maxVal) {
            *val = maxVal;
        }
    }
    /// <summary>
    /// Comparisons are exact and case-sensitive, and "1920x1080" is not tested on its own: it and
    /// any unknown text both fall through to c1920x1080.
    /// </summary>
    internal static SCALE_RESOLUTION LookupResolution(string res) {
        if (res.Equals("1280x720")) {
            return SCALE_RESOLUTION.c1280x720;
        }
        if (res.Equals("960x540")) {
            return SCALE_RESOLUTION.c960x540;
        }
        if (res.Equals("720x480")) {
            return SCALE_RESOLUTION.c720x480;
        }
        if (res.Equals("640x480")) {
            return SCALE_RESOLUTION.c640x480;
        }
        if (res.Equals("640x360")) {
            return SCALE_RESOLUTION.c640x360;
        }
        if (res.Equals("480x360")) {
            return SCALE_RESOLUTION.c480x360;
        }
        SCALE_RESOLUTION resolution;
        if (!res.Equals("480x270")) {
            resolution = SCALE_RESOLUTION.c1920x1080;
        } else {
            resolution = SCALE_RESOLUTION.c480x270;
        }
        return resolution;
    }
    /// <summary>
    /// "30", "25" and "15" map to their own values; every other string, "60" among them, gives c60.
    /// </summary>
    internal static SCALE_FPS LookupFPS(string fps) {
        if (fps.Equals("30")) {
            return SCALE_FPS.c30;
        }
        if (fps.Equals("25")) {
            return SCALE_FPS.c25;
        }
        SCALE_FPS rate;
        if (!fps.Equals("15")) {
            rate = SCALE_FPS.c60;
        } else {
            rate = SCALE_FPS.c15;
        }
        return rate;
    }
    /// <summary>
    /// Logs the requested level first, then matches the exact strings; any unknown text maps to
    /// Level_4, the same as "4".
    /// </summary>
    internal static H264_LEVEL LookupLevel(string level) {
        NUtility.Logger.Debug("Target Level: " + level);
        if (level.Equals("2")) {
            return H264_LEVEL.Level_2;
        }
        if (level.Equals("2.1")) {
            return H264_LEVEL.Level_2_1;
        }
        if (level.Equals("2.2")) {
            return H264_LEVEL.Level_2_2;
        }
        if (level.Equals("3")) {
            return H264_LEVEL.Level_3;
        }
        if (level.Equals("3.1")) {
            return H264_LEVEL.Level_3_1;
        }
        if (level.Equals("3.2")) {
            return H264_LEVEL.Level_3_2;
        }
        if (level.Equals("4")) {
            return H264_LEVEL.Level_4;
        }
        if (level.Equals("4.1")) {
            return H264_LEVEL.Level_4_1;
        }
        if (level.Equals("4.2")) {
            return H264_LEVEL.Level_4_2;
        }
        if (level.Equals("5")) {
            return H264_LEVEL.Level_5;
        }
        H264_LEVEL result;
        if (!level.Equals("5.1")) {
            result = H264_LEVEL.Level_4;
        } else {
            result = H264_LEVEL.Level_5_1;
        }
        return result;
    }
    /// <summary>
    /// After logging, "high", "main", "default" and "base" map directly; anything else, including
    /// "High", falls back to Profile_High.
    /// </summary>
    internal static H264_PROFILE LookupProfile(string profile) {
        NUtility.Logger.Debug("Target Profile: " + profile);
        if (profile.Equals("high")) {
            return H264_PROFILE.Profile_High;
        }
        if (profile.Equals("main")) {
            return H264_PROFILE.Profile_Main;
        }
        if (profile.Equals("default")) {
            return H264_PROFILE.Profile_Default;
        }
        H264_PROFILE result;
        if (!profile.Equals("base")) {
            result = H264_PROFILE.Profile_High;
        } else {
            result = H264_PROFILE.Profile_Base;
        }
        return result;
    }
    /// <summary>
    /// After logging, only the exact strings "high" and "low" change the result from its fallback;
    /// "medium" and any unknown text both give ENC_LATENCY_MEDIUM.
    /// </summary>
    internal static ENC_LATENCY LookupLatency(string latency) {
        NUtility.Logger.Debug("Target Latency: " + latency);
        if (latency.Equals("high")) {
            return ENC_LATENCY.ENC_LATENCY_HIGH;
        }
        if (latency.Equals("medium")) {
            return ENC_LATENCY.ENC_LATENCY_MEDIUM;
        }
        ENC_LATENCY result;
        if (!latency.Equals("low")) {
            result = ENC_LATENCY.ENC_LATENCY_MEDIUM;
        } else {
            result = ENC_LATENCY.ENC_LATENCY_LOW;
        }
        return result;
    }
}
