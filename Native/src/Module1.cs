internal partial class Module1
{
	/// <summary>
	/// Reverses EncodePointer for the current process. A pointer that was stored encoded must go
	/// through this call before it is compared, dereferenced or called. The ReliabilityContract
	/// declares that the call neither corrupts state nor fails, so it may be used inside
	/// constrained execution regions. SecurityCritical marks it as usable only from critical code.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
	[global::System.Security.SecurityCritical]
	public static extern unsafe void* DecodePointer(void* Ptr);

	/// <summary>
	/// Combines a pointer with a per-process secret, so the stored value cannot be used directly as
	/// an address. The result only means something after DecodePointer runs in the same process. A
	/// value encoded in one process and decoded in another yields an unrelated address. Like
	/// DecodePointer, the call is declared non-failing for constrained execution regions.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
	[global::System.Security.SecurityCritical]
	public static extern unsafe void* EncodePointer(void* Ptr);

	/// <summary>
	/// ThisCall passes the pointer argument as the object pointer of a native member function on a
	/// std::_Container_base0. SetLastError = true makes the marshaler save the thread's last error
	/// after the call. SuppressUnmanagedCodeSecurity removes the per-call security stack walk.
	/// MethodImplOptions.Unmanaged marks the body as unmanaged code. Every later declaration with
	/// this attribute set works the same way.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void exw(global::std._Container_base0* p0);

	/// <summary>
	/// Takes no arguments and returns nothing, so any effect is on native state only. The call uses
	/// the cdecl convention, in which the caller cleans the stack.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern void exx();

	/// <summary>
	/// The @ prefix lets the C# keyword new serve as a method name. The method takes a 32-bit
	/// unsigned byte count and returns an untyped pointer, which the caller must cast to the type
	/// it expects.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* @new(uint p0);

	/// <summary>
	/// Takes a single pointer to 8-bit characters (sbyte* is C's char*) under the cdecl convention
	/// and returns nothing.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void exy(sbyte* p0);

	/// <summary>
	/// Has the same shape as exy: one pointer to 8-bit characters, the cdecl convention and no
	/// result.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void exz(sbyte* p0);

	/// <summary>
	/// Raises a native C++ exception. p0 points at the thrown object and p1 at the type description
	/// the runtime uses to match catch clauses. Control does not return to the caller; it goes to
	/// the matching handler or ends in terminate.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	/// <summary>
	/// A cdecl helper from the same __Cxx family as __CxxRegisterExceptionObject. It takes an
	/// untyped pointer and an int and returns nothing, so its only effect is on the memory behind
	/// p0.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	/// <summary>
	/// Takes no input and returns an int. Its value depends only on runtime state, so callers may
	/// query it once and reuse it.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern int __CxxQueryExceptionSize();

	/// <summary>
	/// Takes one untyped pointer and returns an int that callers test as a flag. The pointer must
	/// stay valid for the whole call.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	/// <summary>
	/// Takes two untyped pointers and returns an int. Both pointed-to blocks must stay pinned or
	/// native for the call's duration, because the runtime reads them directly.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	/// <summary>
	/// Takes three pointers and an int and returns an int. The int result is what a caller hands
	/// back to the structured exception dispatcher to decide whether a handler runs.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	/// <summary>
	/// Atomically subtracts one from the int at p0 and returns the new value. A caller that gets 0
	/// back knows it dropped the last count. For example, a count of 1 becomes 0 and 0 is returned.
	/// The target must not move during the call, which is why counters shared with native code sit
	/// in fixed-address storage.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int InterlockedDecrement(int* p0);

	/// <summary>
	/// Atomically adds one to the int at p0 and returns the new value, so two threads incrementing
	/// 0 at the same time get 1 and 2 rather than both seeing 1. As with the decrement, the int
	/// must stay at a fixed address.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int InterlockedIncrement(int* p0);

	/// <summary>
	/// p0 is the SDK version constant the caller was built against. The result is an IDirect3D9
	/// interface pointer, or null when the runtime refuses that version or Direct3D is unavailable.
	/// A non-null result carries one reference, which the caller releases through the interface.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::IDirect3D9* Direct3DCreate9(uint p0);

	/// <summary>
	/// Returns nonzero while p0 names an existing window. Window handles can be reused after a
	/// window is destroyed, so a nonzero answer does not prove it is the same window the caller
	/// first saw.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int IsWindow(global::HWND__* p0);

	/// <summary>
	/// ThisCall with a std::_Lockit pointer as the object pointer. The method returns nothing, so
	/// its effect is on that object or on state it guards.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void eyb(global::std._Lockit* p0);

	/// <summary>
	/// ThisCall taking a std::_Lockit object pointer and an int, and returning a _Lockit pointer.
	/// The object at p0 must stay at one address for as long as the native side uses it.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::std._Lockit* eyc(global::std._Lockit* p0, int p1);

	/// <summary>
	/// Takes two untyped pointers under cdecl and returns nothing. Both blocks must be valid for
	/// the call, and the caller must not pass overlapping storage unless the native side allows it.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

	/// <summary>
	/// Takes one untyped pointer under cdecl and returns nothing.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void eyd(void* p0);

	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void delete(void* p0);

	/// <summary>
	/// Releases one level of ownership of the critical section. Only the thread that entered may
	/// leave, and each EnterCriticalSection needs exactly one matching call here. For example, two
	/// nested enters need two leaves before another thread can get in.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void LeaveCriticalSection(global::_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Blocks until the calling thread owns the section. If the owner enters again, a recursion
	/// count rises instead of the thread deadlocking, so the same thread may nest calls.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void EnterCriticalSection(global::_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Frees the system resources behind an initialized section. No thread may own or wait on it at
	/// that point. After this call the section must be initialized again before any Enter or Leave.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void DeleteCriticalSection(global::_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Must run once on the structure before any Enter, Leave or Delete. Other threads reach the
	/// section through this pointer, so the structure must not move while it is in use.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void InitializeCriticalSection(global::_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Copies p3 bytes from p2 into p0, whose capacity is p1 bytes. The regions may overlap. It
	/// returns 0 on success and a nonzero error code if a pointer is null or p3 exceeds p1; for
	/// example, moving 20 bytes into a 16-byte buffer fails without copying.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int memmove_s(void* p0, uint p1, void* p2, uint p3);

	/// <summary>
	/// Same contract as memmove_s (capacity p1, count p3, nonzero return when p3 is larger than
	/// p1), except that the source and destination must not overlap.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int memcpy_s(void* p0, uint p1, void* p2, uint p3);

	/// <summary>
	/// Declared with MethodImplOptions.Unmanaged and PreserveSig and no DllImport, so its body is
	/// unmanaged code and the signature is used exactly as written, with no HRESULT translation. It
	/// takes a CMediaType pointer and returns nothing.
	/// </summary>
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal static extern unsafe void eye(global::CMediaType* p0);

	/// <summary>
	/// Same binding as eye: unmanaged body and PreserveSig. It takes and returns a CMediaType
	/// pointer, and the returned pointer may be the argument itself or another object.
	/// </summary>
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal static extern unsafe global::CMediaType* eyf(global::CMediaType* p0);

	/// <summary>
	/// Locks the SAFEARRAY and writes a pointer to its element storage into *p1. Every successful
	/// call must be paired with SafeArrayUnaccessData, or SafeArrayDestroy will later refuse the
	/// still-locked array. The return value is an HRESULT.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SafeArrayAccessData(global::tagSAFEARRAY* p0, void** p1);

	/// <summary>
	/// DirectShow helper, bound like eye, that frees the media type's format block and then the
	/// AM_MEDIA_TYPE structure itself. It must only receive structures allocated with the task
	/// allocator, and the pointer is dead afterwards.
	/// </summary>
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal static extern unsafe void DeleteMediaType(global::_AMMediaType* p0);

	/// <summary>
	/// p0 is the class ID. p1 is the aggregating outer object, or null when the object is not
	/// aggregated. p2 holds the context flags and p3 the interface ID. p4 receives the interface
	/// pointer. COM must be initialized on the calling thread. On success the caller owns one
	/// reference.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CoCreateInstance(global::_GUID* p0, global::IUnknown* p1, uint p2, global::_GUID* p3, void** p4);

	/// <summary>
	/// Unmanaged body bound like eye. It takes an ATL CAtlBaseModule pointer and an int and returns
	/// a module instance handle, which the caller can pass on to the resource calls below.
	/// </summary>
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal static extern unsafe global::HINSTANCE__* eyg(global::ATL.CAtlBaseModule* p0, int p1);

	/// <summary>
	/// The argument order differs from FindResourceW: p1 is the resource type, p2 the name and p3
	/// the language. Swapping type and name is an easy mistake. A null result means no match for
	/// that language.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::HRSRC__* FindResourceExW(global::HINSTANCE__* p0, char* p1, char* p2, ushort p3);

	/// <summary>
	/// Counts are in wide characters, not bytes. p1 is the destination capacity and p3 the number
	/// to copy, so copying 10 characters moves 20 bytes, and a capacity below 10 makes the call
	/// fail with a nonzero result.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int wmemcpy_s(char* p0, uint p1, char* p2, uint p3);

	/// <summary>
	/// Takes the name in p1 and the type in p2, the reverse of FindResourceExW. It returns null
	/// when the module has no such resource, and the caller must check that before calling
	/// LoadResource.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::HRSRC__* FindResourceW(global::HINSTANCE__* p0, char* p1, char* p2);

	/// <summary>
	/// Turns a found resource into a handle for LockResource. Resource memory belongs to the module
	/// and is released when the module unloads, so no free call is paired with this.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* LoadResource(global::HINSTANCE__* p0, global::HRSRC__* p1);

	/// <summary>
	/// Returns a pointer to the resource bytes. The data stays valid as long as the module stays
	/// loaded and must be treated as read-only. Its length comes from SizeofResource, not from a
	/// terminator.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* LockResource(void* p0);

	/// <summary>
	/// Returns the resource size in bytes, or 0 on failure. The usual sequence is Find, then Load,
	/// then Lock, then this call to bound the bytes read from the locked pointer.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint SizeofResource(global::HINSTANCE__* p0, global::HRSRC__* p1);

	/// <summary>
	/// Counts wide characters up to the first terminator but never past p1. "abc" with p1 = 10
	/// gives 3. "abcdef" with p1 = 2 gives 2, so a result equal to p1 means no terminator was found
	/// within range.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint wcsnlen(char* p0, uint p1);

	/// <summary>
	/// p0 is reserved and must be 0. On success *p1 receives a bind context with one reference that
	/// the caller must release.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CreateBindCtx(uint p0, global::IBindCtx** p1);

	/// <summary>
	/// Takes two wide-string pointers and returns a wide-string pointer under cdecl. The result may
	/// point into one of the inputs, so it lives no longer than they do.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe char* eyt(char* p0, char* p1);

	/// <summary>
	/// Releases whatever the VARIANT holds (it frees a BSTR, releases an interface, destroys an
	/// array) and sets the type to VT_EMPTY. It must only be called on a variant that was
	/// initialized, or it frees garbage.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int VariantClear(global::tagVARIANT* p0);

	/// <summary>
	/// Sets the type to VT_EMPTY without releasing anything. Use it on fresh memory only; on a
	/// variant that already holds a BSTR or interface it would leak that content.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void VariantInit(global::tagVARIANT* p0);

	/// <summary>
	/// p0 must be 1. The task allocator returned in *p1 hands out the same memory that
	/// CoTaskMemFree releases, and the caller owns one reference to it.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CoGetMalloc(uint p0, global::IMalloc** p1);

	/// <summary>
	/// Frees a BSTR allocated by the SysAlloc family. A null pointer is accepted and ignored. The
	/// pointer must be the text start the allocator returned, because the length prefix sits just
	/// before it.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void SysFreeString(char* p0);

	/// <summary>
	/// Releases memory from the COM task allocator. A null pointer is allowed. Memory from malloc
	/// or HeapAlloc must not be passed here.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void CoTaskMemFree(void* p0);

	/// <summary>
	/// Shows a modal property sheet and returns only after it closes. In order, the arguments are
	/// the owner window, x and y, the caption, the object count p4 with the object array p5, the
	/// page count p6 with the page class ID array p7, the locale p8, and two reserved values. Both
	/// counts must match their arrays.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int OleCreatePropertyFrame(global::HWND__* p0, uint p1, uint p2, char* p3, uint p4, global::IUnknown** p5, uint p6, global::_GUID* p7, uint p8, uint p9, void* p10);

	/// <summary>
	/// A null module means the current process's executable. It returns the number of characters
	/// written, without the terminator. If the path does not fit, it truncates and returns p2; for
	/// example, a 260-byte buffer returning 260 means the path was cut.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint GetModuleFileNameA(global::HINSTANCE__* p0, sbyte* p1, uint p2);

	/// <summary>
	/// Suspends the thread for p0 milliseconds. 0 gives up the rest of the time slice to any ready
	/// thread, and 0xFFFFFFFF waits forever.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern void Sleep(uint p0);

	/// <summary>
	/// Converts UTF-16 text to a multibyte code page. With p3 = -1 the source is read up to its
	/// terminator, which is also written. With p5 = 0 nothing is written and the required byte
	/// count is returned, so callers size a buffer with one call and convert with a second. p6 and
	/// p7 must be null when the code page is UTF-8.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

	/// <summary>
	/// Takes two pointers to 8-bit strings and returns an 8-bit string pointer under cdecl. The
	/// result may alias an argument.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* eyu(sbyte* p0, sbyte* p1);

	/// <summary>
	/// Lowercases the 8-bit string in place according to the current locale and returns the same
	/// pointer. The buffer must be writable, so string literals cannot be passed.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* strlwr(sbyte* p0);

	/// <summary>
	/// Like GetModuleFileNameA, but for another process. p0 must be a process handle with query and
	/// read access, and p1 a module handle from that process, with null meaning its executable.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint GetModuleFileNameExA(void* p0, global::HINSTANCE__* p1, sbyte* p2, uint p3);

	/// <summary>
	/// p2 is the size in bytes of the array p1, and *p3 receives the bytes needed for all modules.
	/// If *p3 exceeds p2 the list was truncated and the call must be repeated with a larger array.
	/// The module count is *p3 divided by the pointer size, so 40 bytes are 10 modules when
	/// pointers are 4 bytes.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int EnumProcessModules(void* p0, global::HINSTANCE__** p1, uint p2, uint* p3);

	/// <summary>
	/// Returns a pseudo-handle that always refers to the calling process. It never needs closing
	/// and cannot be passed to another process.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* GetCurrentProcess();

	/// <summary>
	/// Bound like eye, with an unmanaged body and PreserveSig. It maps a 32-bit unsigned value to
	/// an untyped pointer.
	/// </summary>
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* eyi(uint p0);

	/// <summary>
	/// ThisCall with a std::locale::id pointer as the object pointer and one 32-bit argument,
	/// returning a pointer of the same type.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::std.locale.id* eyj(global::std.locale.id* p0, uint p1);

	/// <summary>
	/// Compares two BSTRs using locale p2 and flags p3. The result is VARCMP_LT (0), VARCMP_EQ (1),
	/// VARCMP_GT (2) or VARCMP_NULL (3). Callers must test against these values rather than
	/// treating the result like strcmp's sign.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int VarBstrCmp(char* p0, char* p1, uint p2, uint p3);

	/// <summary>
	/// Copies a null-terminated string into a new BSTR whose length prefix counts the copied
	/// characters. The result must eventually reach SysFreeString.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe char* SysAllocString(char* p0);

	/// <summary>
	/// Takes an int and returns a pointer to 8-bit characters under cdecl. The returned buffer
	/// belongs to the callee unless its code says otherwise.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* eyk(int p0);

	/// <summary>
	/// Same shape as eyk: an int in, a pointer to 8-bit characters out, with the cdecl convention.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* eyl(int p0);

	/// <summary>
	/// ThisCall with two std::exception pointers, the first as the object pointer, returning a
	/// std::exception pointer. Both objects must stay at fixed addresses during the call.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::std.exception* eym(global::std.exception* p0, global::std.exception* p1);

	/// <summary>
	/// Copies p2 bytes from p1 to p0 correctly even when the ranges overlap, and returns p0. Unlike
	/// memmove_s it has no capacity argument, so the caller must ensure p0 holds p2 bytes.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

	/// <summary>
	/// ThisCall taking only the std::exception object pointer and returning nothing.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.ThisCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void eyn(global::std.exception* p0);

	/// <summary>
	/// Converts multibyte text to UTF-16. p3 = -1 reads to the terminator and counts it. p5 = 0
	/// returns the required length in wide characters without writing, so "abc" with p3 = -1
	/// reports 4.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

	/// <summary>
	/// Sets only the floating-point control bits selected by the mask p1 to the matching bits of
	/// p0, and returns the resulting control word. A mask of 0 changes nothing and just reads the
	/// current word.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern uint _controlfp(uint p0, uint p1);

	/// <summary>
	/// Ends the thread at once with exit code p1. The thread runs no cleanup, and any lock it holds
	/// stays held, so shared state it was changing can be left half-updated.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int TerminateThread(void* p0, uint p1);

	/// <summary>
	/// Waits up to p1 milliseconds (0xFFFFFFFF means no limit). It returns 0 when the object is
	/// signaled, 0x80 for an abandoned mutex, 0x102 on timeout and 0xFFFFFFFF on failure, so
	/// callers must compare against each value rather than test for nonzero.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint WaitForSingleObject(void* p0, uint p1);

	/// <summary>
	/// Milliseconds since the system started, wrapping to 0 after about 49.7 days. Unsigned
	/// subtraction still gives the right elapsed time across one wrap: a start of 0xFFFFFF00 and a
	/// reading of 0x100 give 0x200, which is 512 ms.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern uint GetTickCount();

	/// <summary>
	/// Drops one reference to the module and unloads it when the count reaches zero. After that,
	/// any pointer into its code or resources is invalid.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int FreeLibrary(global::HINSTANCE__* p0);

	/// <summary>
	/// Loads the module or adds a reference if it is already loaded, and returns null on failure.
	/// Every successful load needs one FreeLibrary.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::HINSTANCE__* LoadLibraryW(char* p0);

	/// <summary>
	/// Parses a class ID from text, either the braced hexadecimal form or a registered ProgID, into
	/// p1. It returns a failure HRESULT for text it cannot resolve.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CLSIDFromString(char* p0, global::_GUID* p1);

	/// <summary>
	/// Allocates a BSTR of exactly p1 characters plus a terminator and copies p1 characters from
	/// p0. Embedded nulls are kept. If p0 is null the characters are left uninitialized for the
	/// caller to fill.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe char* SysAllocStringLen(char* p0, uint p1);

	/// <summary>
	/// Releases memory obtained from malloc or realloc. A null pointer does nothing. Memory from
	/// other allocators must not be passed.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void free(void* p0);

	/// <summary>
	/// Rounds up to the nearest integer: 2.1 gives 3.0 and -2.1 gives -2.0, because rounding up
	/// moves toward positive infinity.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern double ceil(double p0);

	/// <summary>
	/// p0 is a handle from OpenVirtualDisk, p1 an optional security descriptor and p2 the attach
	/// flags. p3 holds provider-specific flags and p4 the parameters, and p5 allows an asynchronous
	/// call. It returns a Win32 error code directly, with 0 meaning success, rather than through
	/// the last error.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint AttachVirtualDisk(void* p0, void* p1, global::_ATTACH_VIRTUAL_DISK_FLAG p2, uint p3, global::_ATTACH_VIRTUAL_DISK_PARAMETERS* p4, global::_OVERLAPPED* p5);

	/// <summary>
	/// In order, the arguments are the storage type, the image path, the access mask, the open
	/// flags and the parameters. *p5 receives the handle that Attach and Detach take, which ends
	/// with CloseHandle. Like Attach, it returns an error code directly.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint OpenVirtualDisk(global::_VIRTUAL_STORAGE_TYPE* p0, char* p1, global::_VIRTUAL_DISK_ACCESS_MASK p2, global::_OPEN_VIRTUAL_DISK_FLAG p3, global::_OPEN_VIRTUAL_DISK_PARAMETERS* p4, void** p5);

	/// <summary>
	/// Closes a kernel handle and returns nonzero on success. A handle must be closed once only;
	/// after that the value may be reused for another object.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CloseHandle(void* p0);

	/// <summary>
	/// Detaches a disk opened through OpenVirtualDisk. The arguments are the handle, the flags and
	/// provider-specific flags, and it returns an error code directly rather than setting the last
	/// error.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint DetachVirtualDisk(void* p0, global::_DETACH_VIRTUAL_DISK_FLAG p1, uint p2);

	/// <summary>
	/// Converts p1 into type p3 and stores the result in p0, with p2 carrying conversion flags. p0
	/// and p1 may be the same variant for an in-place conversion.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int VariantChangeType(global::tagVARIANT* p0, global::tagVARIANT* p1, ushort p2, ushort p3);

	/// <summary>
	/// Flushes and closes the stream, returning 0 on success. The stream pointer is dead afterwards
	/// even if the call fails.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int fclose(global::_iobuf* p0);

	/// <summary>
	/// p1 is a 32-bit offset and p2 the origin: 0 from the start, 1 from the current position, 2
	/// from the end. Seeking to offset 0 from origin 2 and then calling ftell gives the file size.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int fseek(global::_iobuf* p0, int p1, int p2);

	/// <summary>
	/// Returns the number of whole items read, not bytes. Asking for 10 items of 4 bytes returns 10
	/// on a full read, and fewer at end of file or on error.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint fread(void* p0, uint p1, uint p2, global::_iobuf* p3);

	/// <summary>
	/// Opens a file by wide path p0 with mode string p1, and returns null on failure. The stream
	/// must end with fclose.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::_iobuf* _wfopen(char* p0, char* p1);

	/// <summary>
	/// Builds an item moniker from delimiter p0 and item name p1. *p2 receives the moniker with one
	/// reference owned by the caller.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CreateItemMoniker(char* p0, char* p1, global::IMoniker** p2);

	/// <summary>
	/// Returns the numeric ID of the calling process, which, unlike GetCurrentProcess's
	/// pseudo-handle, means the same thing in other processes.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern uint GetCurrentProcessId();

	/// <summary>
	/// p0 is reserved and must be 0. *p1 receives the running object table with one reference.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int GetRunningObjectTable(uint p0, global::IRunningObjectTable** p1);

	/// <summary>
	/// Creates a compound file. p0 is the name (null asks for a temporary file), p1 the access and
	/// creation mode, and p2 is reserved and must be 0. *p3 receives the root storage.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int StgCreateDocfile(char* p0, uint p1, uint p2, global::IStorage** p3);

	/// <summary>
	/// Bound like eye. It frees the media type's format block and releases its interface pointer
	/// but leaves the AM_MEDIA_TYPE itself, so it suits structures on the stack or embedded in
	/// others. DeleteMediaType also frees the structure.
	/// </summary>
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal static extern unsafe void FreeMediaType(global::_AMMediaType* p0);

	/// <summary>
	/// Reads the calling thread's last error value, which each failing Win32 call overwrites, so it
	/// must be read right after the call it explains.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern uint GetLastError();

	/// <summary>
	/// On failure it returns INVALID_HANDLE_VALUE, which is all bits set, not null, so callers must
	/// compare against that. A valid handle ends with CloseHandle.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* CreateFileW(char* p0, uint p1, uint p2, global::_SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

	/// <summary>
	/// Copies at most p2 wide characters. If the source has p2 or more characters no terminator is
	/// written: copying "abcdef" with p2 = 3 leaves "abc" unterminated. A shorter source is padded
	/// with nulls up to p2.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe char* wcsncpy(char* p0, char* p1, uint p2);

	/// <summary>
	/// Converts a 64-bit count of seconds since the Unix epoch into UTC fields. tm_mon counts from
	/// zero and tm_year is an offset. The result points to a buffer shared with later calls, so it
	/// must be copied before the next call, and it is null for a time the function cannot
	/// represent.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::tm* _gmtime64(long* p0);

	/// <summary>
	/// Returns the locale identifier of the calling thread, which can serve as the locale argument
	/// to VarBstrCmp or GetLocaleInfoA.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern uint GetThreadLocale();

	/// <summary>
	/// Compares at most p2 wide characters and stops early at a difference or a terminator. It
	/// returns a negative, zero or positive value; "abcX" and "abcY" with p2 = 3 compare equal.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int wcsncmp(char* p0, char* p1, uint p2);

	/// <summary>
	/// Returns the length in wide characters, not counting the terminator. A null pointer gives 0.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int lstrlenW(char* p0);

	/// <summary>
	/// Parses a number in base p2 and writes the stopping point to *p1. With base 16, "1Fz" gives
	/// 31 and *p1 points at 'z'. Base 0 picks the base from a 0x or 0 prefix, and values out of
	/// range clamp to the long limits.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int wcstol(char* p0, char** p1, int p2);

	/// <summary>
	/// p2 must come from HeapAlloc on the same heap p0. p1 holds flags. It returns nonzero on
	/// success, and freeing a block twice corrupts the heap.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int HeapFree(void* p0, uint p1, void* p2);

	/// <summary>
	/// Compares two 8-bit strings ignoring case: "ABC" and "abc" give 0. Otherwise the sign shows
	/// which string sorts first.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int _stricmp(sbyte* p0, sbyte* p1);

	/// <summary>
	/// Returns the handle of the default process heap. It must not be closed or destroyed.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* GetProcessHeap();

	/// <summary>
	/// Allocates p2 bytes from heap p0. The p1 flag HEAP_ZERO_MEMORY (8) zeroes the block. It
	/// returns null on failure unless the flags ask for exceptions. Release the block with HeapFree
	/// on the same heap.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* HeapAlloc(void* p0, uint p1, uint p2);

	/// <summary>
	/// The 8-bit-path form of LoadLibraryW, with the same reference counting. Each success needs
	/// one FreeLibrary.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::HINSTANCE__* LoadLibraryA(sbyte* p0);

	/// <summary>
	/// Resizes a malloc block and may move it, returning the new address. On failure it returns
	/// null and leaves the old block valid, so the result must not overwrite the only copy of the
	/// old pointer. A null p0 behaves like malloc.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* realloc(void* p0, uint p1);

	/// <summary>
	/// Sets the calling thread's last error value, which GetLastError then reports until another
	/// call changes it.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern void SetLastError(uint p0);

	/// <summary>
	/// Returns nonzero if any byte in the p1 bytes at p0 cannot be read at the moment of the call.
	/// A result of zero says nothing about later access.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int IsBadReadPtr(void* p0, uint p1);

	/// <summary>
	/// Changes protection on every page touched by the p1 bytes at p0. The range is rounded out to
	/// whole pages, so 10 bytes crossing a page boundary affect two pages. *p3 must be a valid
	/// pointer and receives the old protection, which a second call can restore.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int VirtualProtect(void* p0, uint p1, uint p2, uint* p3);

	/// <summary>
	/// With MEM_RELEASE (0x8000) p0 must be the base VirtualAlloc returned and p1 must be 0. With
	/// MEM_DECOMMIT (0x4000) only the given range loses its storage and stays reserved.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int VirtualFree(void* p0, uint p1, uint p2);

	/// <summary>
	/// A null p0 lets the system choose the address. p1 is rounded up to whole pages, so 5000 bytes
	/// on 4096-byte pages commits 8192. p2 selects reserve and/or commit and p3 the page
	/// protection. It returns null on failure.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* VirtualAlloc(void* p0, uint p1, uint p2, uint p3);

	/// <summary>
	/// Copies up to p1 bytes of information about GDI object p0 into p2. With p2 null it returns
	/// the size needed. For a DIB section bitmap, passing a DIBSECTION-sized buffer also yields the
	/// bits pointer.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int GetObjectW(void* p0, int p1, void* p2);

	/// <summary>
	/// Sends the thread's batched GDI calls to the device now. This is needed before reading or
	/// writing DIB section bits directly after GDI has drawn into them, or the bits may not show
	/// that drawing yet.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern int GdiFlush();

	/// <summary>
	/// p1 describes width, height and format, and *p3 receives a pointer to pixel memory that stays
	/// valid until DeleteObject. Each row is padded to 4 bytes: a width of 3 at 24 bits needs 9
	/// bytes and takes 12. A positive height stores rows bottom-up.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::HBITMAP__* CreateDIBSection(global::HDC__* p0, global::tagBITMAPINFO* p1, uint p2, void** p3, void* p4, uint p5);

	/// <summary>
	/// Frees the array and its elements. It fails while a SafeArrayAccessData lock is still held,
	/// so every access must be undone before this call.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SafeArrayDestroy(global::tagSAFEARRAY* p0);

	/// <summary>
	/// Drops one lock taken by SafeArrayAccessData. The data pointer from that call must not be
	/// used afterwards.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SafeArrayUnaccessData(global::tagSAFEARRAY* p0);

	/// <summary>
	/// p1 is the dimension, counted from 1. The element count is upper bound minus lower bound plus
	/// one: bounds 0 and 9 give 10. An empty array whose lower bound is 0 reports an upper bound of
	/// -1.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SafeArrayGetUBound(global::tagSAFEARRAY* p0, uint p1, int* p2);

	/// <summary>
	/// Writes locale item p1 for locale p0 as 8-bit text into p2 of size p3. With p3 = 0 it writes
	/// nothing and returns the size needed, terminator included.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int GetLocaleInfoA(uint p0, uint p1, sbyte* p2, int p3);

	/// <summary>
	/// Reads the length from the BSTR's prefix, in characters, so embedded nulls count and no scan
	/// for a terminator happens. A null BSTR gives 0.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint SysStringLen(char* p0);

	/// <summary>
	/// Writes the object's class ID and then its persisted data to the stream. OleLoadFromStream
	/// expects exactly that layout.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int OleSaveToStream(global::IPersistStream* p0, global::IStream* p1);

	/// <summary>
	/// Reads a class ID from the stream, creates that object, loads its data and returns the
	/// interface p1 in *p2. The stream must be positioned where OleSaveToStream started writing.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int OleLoadFromStream(global::IStream* p0, global::_GUID* p1, void** p2);

	/// <summary>
	/// p0 names the file, p1 is a priority storage (normally null), p2 the access mode and p3 an
	/// exclusion list (normally null). p4 is reserved and must be 0. *p5 receives the root storage.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int StgOpenStorage(char* p0, global::IStorage* p1, uint p2, char** p3, uint p4, global::IStorage** p5);

	/// <summary>
	/// Frees a GDI object. It fails while the object is still selected into a DC, so the previous
	/// object must be selected back first.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int DeleteObject(void* p0);

	/// <summary>
	/// Reads at most p1 - 1 characters and stops after a newline, which it keeps, then adds a
	/// terminator. With p1 = 8 the line "hello" followed by a newline is stored whole. It returns
	/// null at end of file when nothing was read.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* fgets(sbyte* p0, int p1, global::_iobuf* p2);

	/// <summary>
	/// Opens a file by 8-bit path and mode string, and returns null on failure. The stream must end
	/// with fclose.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::_iobuf* fopen(sbyte* p0, sbyte* p1);

	/// <summary>
	/// p2 is reserved and null. *p3 receives the type and p4 the data. *p5 holds the buffer size in
	/// bytes going in and the bytes stored coming out. It returns ERROR_MORE_DATA (234) when p4 is
	/// too small. Stored strings may lack a terminator, so the caller must add one.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int RegQueryValueExW(global::HKEY__* p0, char* p1, uint* p2, uint* p3, byte* p4, uint* p5);

	/// <summary>
	/// Closes a key opened or created through the registry calls. It returns an error code directly
	/// rather than setting the last error.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int RegCloseKey(global::HKEY__* p0);

	/// <summary>
	/// p2 is reserved and 0, p3 the value type, and p5 the data size in bytes. For wide strings the
	/// size must include the terminator: "ab" needs 6 bytes.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int RegSetValueExW(global::HKEY__* p0, char* p1, uint p2, uint p3, byte* p4, uint p5);

	/// <summary>
	/// Opens subkey p1 under p0, creating it if absent. *p2 receives the key handle, which ends
	/// with RegCloseKey.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int RegCreateKeyW(global::HKEY__* p0, char* p1, global::HKEY__** p2);

	/// <summary>
	/// Moves the file pointer by the low 32 bits in p1 and the optional high 32 bits in *p2, from
	/// origin p3 (0 start, 1 current, 2 end). A return of 0xFFFFFFFF can be a real low offset when
	/// p2 is used, so failure must be confirmed with GetLastError.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint SetFilePointer(void* p0, int p1, int* p2, uint p3);

	/// <summary>
	/// Reads up to p2 bytes into p1, and *p3 receives the count. For a synchronous handle at end of
	/// file the call succeeds with *p3 = 0, which is how end of file shows.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int ReadFile(void* p0, void* p1, uint p2, uint* p3, global::_OVERLAPPED* p4);

	/// <summary>
	/// Allocates p0 bytes of uninitialized memory and returns null on failure. The block ends with
	/// free, or is resized with realloc.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* malloc(uint p0);

	/// <summary>
	/// Returns the current position as a 32-bit signed value, or -1 on error, so files of 2 GB or
	/// more cannot be measured through it.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int ftell(global::_iobuf* p0);

	/// <summary>
	/// Only the owning thread may release a mutex, and each successful wait that acquired it needs
	/// one release.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int ReleaseMutex(void* p0);

	/// <summary>
	/// Takes the exact base address MapViewOfFile returned. The view's memory cannot be touched
	/// afterwards.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int UnmapViewOfFile(void* p0);

	/// <summary>
	/// Opens an existing named mutex with access p0. p1 controls handle inheritance. It returns
	/// null if no mutex has that name; it never creates one.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* OpenMutexA(uint p0, int p1, sbyte* p2);

	/// <summary>
	/// Maps part of the file mapping p0 with access p1. The offset is the high and low halves p2
	/// and p3 and must be a multiple of the allocation granularity. p4 is the byte count, with 0
	/// meaning to the end of the mapping.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* MapViewOfFile(void* p0, uint p1, uint p2, uint p3, uint p4);

	/// <summary>
	/// Opens an existing named file mapping and returns null if none exists. The handle then goes
	/// to MapViewOfFile and ends with CloseHandle after the view is unmapped.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* OpenFileMappingA(uint p0, int p1, sbyte* p2);

	/// <summary>
	/// p1 is the whole destination size including what is already there and the terminator. A
	/// buffer of 8 holding "abc" can take "defg" (7 characters plus terminator) but not "defgh", in
	/// which case it fails with a nonzero code.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int strcat_s(sbyte* p0, uint p1, sbyte* p2);

	/// <summary>
	/// Takes a pointer to 8-bit characters and an int and returns an 8-bit pointer under cdecl. The
	/// result may point into p0.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* eyz(sbyte* p0, int p1);

	/// <summary>
	/// Returns the BSTR's length in bytes from its prefix, so "abc" stored as wide text gives 6.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint SysStringByteLen(char* p0);

	/// <summary>
	/// Takes and returns an untyped pointer under stdcall, where the callee cleans the stack.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* eza(void* p0);

	/// <summary>
	/// Copies p1 bytes into a new BSTR with no character conversion and adds a terminator. A null
	/// p0 leaves the bytes uninitialized.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe char* SysAllocStringByteLen(sbyte* p0, uint p1);

	/// <summary>
	/// Clears p0 first and then copies p1 into it deeply: a BSTR is duplicated and an interface
	/// gains a reference, so both variants can later be cleared independently.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int VariantCopy(global::tagVARIANT* p0, global::tagVARIANT* p1);

	/// <summary>
	/// Fills p1 with the client area. Left and top are always 0, so right and bottom are the width
	/// and height.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int GetClientRect(global::HWND__* p0, global::tagRECT* p1);

	/// <summary>
	/// Returns a DC obtained through GetDC. DCs from CreateCompatibleDC go to DeleteDC instead.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int ReleaseDC(global::HWND__* p0, global::HDC__* p1);

	/// <summary>
	/// Queries capability p1 of DC p0. For example LOGPIXELSX (88) reports horizontal dots per
	/// inch, where 96 means no scaling.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int GetDeviceCaps(global::HDC__* p0, int p1);

	/// <summary>
	/// A null window gives a DC for the whole screen. Each successful call needs one ReleaseDC with
	/// the same window.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::HDC__* GetDC(global::HWND__* p0);

	/// <summary>
	/// Writes p2 bytes from p1, and *p3 receives the count actually written, which can be less than
	/// requested and must be checked.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int WriteFile(void* p0, void* p1, uint p2, uint* p3, global::_OVERLAPPED* p4);

	/// <summary>
	/// Deletes a DC made by CreateCompatibleDC. Objects selected into it should be swapped back out
	/// first, or they cannot be deleted.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int DeleteDC(global::HDC__* p0);

	/// <summary>
	/// Stores left p1, top p2, right p3 and bottom p4 as given, without swapping values when right
	/// is less than left.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SetRect(global::tagRECT* p0, int p1, int p2, int p3, int p4);

	/// <summary>
	/// Selects p1 into DC p0 and returns the object it replaced. Keeping that return and selecting
	/// it back before deleting the DC lets the new object be freed.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* SelectObject(global::HDC__* p0, void* p1);

	/// <summary>
	/// Creates a memory DC matching p0 (null means the screen), which starts with a one-pixel
	/// monochrome bitmap. A real bitmap must be selected in before drawing.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe global::HDC__* CreateCompatibleDC(global::HDC__* p0);

	/// <summary>
	/// Copies the source rectangle (p6 to p9 from DC p5) into the destination rectangle (p1 to p4
	/// on DC p0), scaling as needed. p10 is the raster operation, such as SRCCOPY. A negative width
	/// or height mirrors the image.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int StretchBlt(global::HDC__* p0, int p1, int p2, int p3, int p4, global::HDC__* p5, int p6, int p7, int p8, int p9, uint p10);

	/// <summary>
	/// Sets the brush origin for DC p0 and stores the previous one in p3 if non-null. After
	/// switching to HALFTONE stretching, this call is required to realign the brush.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SetBrushOrgEx(global::HDC__* p0, int p1, int p2, global::tagPOINT* p3);

	/// <summary>
	/// Selects how StretchBlt discards or merges pixels when shrinking. HALFTONE (4) averages for
	/// better quality at more cost, while COLORONCOLOR (3) drops rows.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SetStretchBltMode(global::HDC__* p0, int p1);

	/// <summary>
	/// p1 is a COLORREF laid out as 0x00BBGGRR, so pure red is 0x000000FF. It returns the previous
	/// background color.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint SetBkColor(global::HDC__* p0, uint p1);

	/// <summary>
	/// Unmanaged body with PreserveSig. It takes no arguments and returns an untyped pointer.
	/// </summary>
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* _getFiberPtrId();

	/// <summary>
	/// Takes an int code under cdecl and returns nothing.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern void _amsg_exit(int p0);

	/// <summary>
	/// Unmanaged body with no arguments. It must run before any code that depends on the value it
	/// sets up.
	/// </summary>
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();

	/// <summary>
	/// Runs the C runtime's exit processing without ending the process, so the caller keeps control
	/// afterwards.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern void _cexit();

	/// <summary>
	/// Takes the exception records and context and returns an int disposition that tells the
	/// dispatcher what to do next.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __FrameUnwindFilter(global::_EXCEPTION_POINTERS* p0);

	/// <summary>
	/// Takes nothing and does not return to the caller. It ends the process through the installed
	/// terminate handler.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	internal static extern void terminate();

	/// <summary>
	/// FixedAddressValueType keeps this static at one address for the life of the app domain.
	/// Native code or an Interlocked call can therefore hold a pointer to it without the garbage
	/// collector moving it.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int cnd;

	/// <summary>
	/// Holds a b.Progress.State value in fixed-address storage, so pointers taken to it stay valid.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static global::b.Progress.State cng;

	/// <summary>
	/// A bool at a fixed address, so native code can read or write it through a stored pointer.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static bool cni;

	/// <summary>
	/// Another b.Progress.State in fixed-address storage, separate from cng, cnq and cnt.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static global::b.Progress.State cnl;

	/// <summary>
	/// A fixed-address int, suitable as a target for InterlockedIncrement and InterlockedDecrement,
	/// which need a stable pointer.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int cnn;

	/// <summary>
	/// A fixed-address b.Progress.State, independent of the other three fields of that type.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static global::b.Progress.State cnq;

	/// <summary>
	/// A fixed-address b.Progress.State; all four fields of this type hold separate values.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static global::b.Progress.State cnt;

	/// <summary>
	/// A 32-bit unsigned count kept at a fixed address next to the begin and end pointers below.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Points at the first of a run of pointers to functions that take and return nothing. Entries
	/// run up to __onexitend_app_domain, and pointer subtraction gives their number: 0x1010 minus
	/// 0x1000 with 4-byte pointers is 4 entries.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Marks where the run that starts at __onexitbegin_app_domain stops. Only slots before this
	/// address hold entries, and the slot at this address is not part of the run.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// An untyped pointer kept at a fixed address, so native code can store or read it through a
	/// stable location.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe void* con;

	/// <summary>
	/// An int at a fixed address, so a pointer to it stays valid and it can be updated atomically
	/// by the Interlocked calls.
	/// </summary>
	[global::System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int coo;
}
