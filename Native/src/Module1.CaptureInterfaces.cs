/*
 * Provides the low-level helpers the rest of Module1 uses to work with native memory. They zero or
 * read the first field of small wrapper structs, measure and copy NUL-terminated strings, look up
 * string resources by ID, release COM variants and BSTRs, and build error-code values. Most
 * helpers take a raw pointer to caller-owned storage and read or write only at fixed byte offsets,
 * so callers must pass valid, correctly sized memory. String-resource lookups first get a module
 * handle from dbf and then call daw or dbl. Failed memory copies are reported through cxo.
 * LookupAudioBitrate is the one helper that works on a managed string.
 */
using System;
using System.Runtime.InteropServices;
using NUtility;

internal partial class Module1 {

	/// <summary>
	/// Matching is exact and ordinal, so "192 " or "0192" do not match. Any unmatched text falls
	/// back to AUDIO_192; for example, "320" gives AUDIO_192. A null bitrate is logged and then
	/// throws NullReferenceException at the first Equals call.
	/// </summary>
	internal static AUDIO_BITRATES LookupAudioBitrate(string bitrate) {
		Logger.Debug("Audio Bitrate: " + bitrate);

		if (bitrate.Equals("192")) {
			return AUDIO_BITRATES.AUDIO_192;
		}

		if (bitrate.Equals("256")) {
			return AUDIO_BITRATES.AUDIO_256;
		}

		if (bitrate.Equals("160")) {
			return AUDIO_BITRATES.AUDIO_160;
		}

		if (bitrate.Equals("128")) {
			return AUDIO_BITRATES.AUDIO_128;
		}

		if (bitrate.Equals("96")) {
			return AUDIO_BITRATES.AUDIO_96;
		}

		return bitrate.Equals("64") ? AUDIO_BITRATES.AUDIO_64 : AUDIO_BITRATES.AUDIO_192;
	}

	/// <summary>
	/// Counts characters up to the terminating NUL and passes that count to cyk, so the terminator
	/// is not included. For "abc" the length is 3, and a null pszSrc gives length 0 with a null
	/// pointer.
	/// </summary>
	internal static unsafe void SetString(ATL.ep* c, char* pszSrc) {
		int length = 0;
		if (pszSrc != null) {
			char* end = pszSrc;
			while (*end != '\0') {
				end++;
			}
			length = (int)(end - pszSrc);
		}
		cyk(c, pszSrc, length);
	}

	/// <summary>
	/// The character pointer stored in c points 16 bytes past a header. When the int at offset 12
	/// of that header is above 1, cxe is called with the int at offset 4. The pointer is read from
	/// c only after that call, so any pointer cxe stores there is the one returned.
	/// </summary>
	internal static unsafe char* GetBuffer(ATL.ep* c) {
		ATL.CStringData* data = (ATL.CStringData*)(*(byte**)c - 16);
		if (*(int*)((byte*)data + 12) > 1) {
			cxe(c, *(int*)((byte*)data + 4));
		}
		return *(char**)c;
	}

	/// <summary>
	/// Each MemberAccess overload returns the pointer held in the struct's first field, cast to the
	/// member type, without checking it for null.
	/// </summary>
	internal static unsafe ATL.ie* MemberAccess(ATL.ic* c) {
		return *(ATL.ie**)c;
	}

	/// <summary>
	/// Each Initialize overload of this shape writes a 4-byte zero into only the first field and
	/// returns c, so the call can be chained into a declaration.
	/// </summary>
	internal static unsafe ATL.gp* Initialize(ATL.gp* c) {
		*(int*)c = 0;
		return c;
	}

	/// <summary>
	/// AddressOf returns the address of the first field itself, so a callee can write an interface
	/// pointer directly into the wrapper.
	/// </summary>
	internal static unsafe IConfigureVideoEncoder** AddressOf(ATL.ig* c) {
		return (IConfigureVideoEncoder**)c;
	}

	internal static unsafe ATL.ih* MemberAccess(ATL.ig* c) {
		return *(ATL.ih**)c;
	}

	internal static unsafe ATL.ij* MemberAccess(ATL.ii* c) {
		return *(ATL.ij**)c;
	}

	internal static unsafe ATL.il* MemberAccess(ATL.ik* c) {
		return *(ATL.il**)c;
	}

	/// <summary>
	/// Compares only the stored pointer with pT; no reference count or interface identity is
	/// checked.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqual(ATL.ik* c, IAMAnalogVideoDecoder* pT) {
		return *(IAMAnalogVideoDecoder**)c != pT;
	}

	internal static unsafe ATL.io* MemberAccess(ATL.im* c) {
		return *(ATL.io**)c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqual(ATL.im* c, IVideoEncoder* pT) {
		return *(IVideoEncoder**)c != pT;
	}

	internal static unsafe ATL.hs* Initialize(ATL.hs* c) {
		*(int*)c = 0;
		return c;
	}

	/// <summary>
	/// Unlike MemberAccess, GetPointer returns the raw interface pointer typed as the interface
	/// itself.
	/// </summary>
	internal static unsafe IKsPropertySet* GetPointer(ATL.ip* c) {
		return *(IKsPropertySet**)c;
	}

	internal static unsafe IKsPropertySet** AddressOf(ATL.ip* c) {
		return (IKsPropertySet**)c;
	}

	internal static unsafe ATL.iq* MemberAccess(ATL.ip* c) {
		return *(ATL.iq**)c;
	}

	internal static unsafe ATL.hv* Initialize(ATL.hv* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe INPVRWriterControl** AddressOf(ATL.ir* c) {
		return (INPVRWriterControl**)c;
	}

	internal static unsafe ATL.it* MemberAccess(ATL.ir* c) {
		return *(ATL.it**)c;
	}

	internal static unsafe ATL.hw* Initialize(ATL.hw* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.iv* MemberAccess(ATL.iu* c) {
		return *(ATL.iv**)c;
	}

	internal static unsafe ATL.hx* Initialize(ATL.hx* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe IEnumMoniker** AddressOf(ATL.iw* c) {
		return (IEnumMoniker**)c;
	}

	internal static unsafe ATL.ix* MemberAccess(ATL.iw* c) {
		return *(ATL.ix**)c;
	}

	internal static unsafe ATL.hy* Initialize(ATL.hy* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe IPropertyBag** AddressOf(ATL.iy* c) {
		return (IPropertyBag**)c;
	}

	internal static unsafe ATL.iz* MemberAccess(ATL.iy* c) {
		return *(ATL.iz**)c;
	}

	internal static unsafe ATL.hz* Initialize(ATL.hz* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe IBindCtx* GetPointer(ATL.ja* c) {
		return *(IBindCtx**)c;
	}

	internal static unsafe IBindCtx** AddressOf(ATL.ja* c) {
		return (IBindCtx**)c;
	}

	internal static unsafe IAMAudioInputMixer* GetPointer(ATL.jb* c) {
		return *(IAMAudioInputMixer**)c;
	}

	internal static unsafe ATL.jc* MemberAccess(ATL.jb* c) {
		return *(ATL.jc**)c;
	}

	/// <summary>
	/// Treats pv as a resource ID only when it is non-null and all bits above the low 16 are clear.
	/// For example, pv = 0x0065 gives id 101, while 0x10000 returns false. When dbf finds no module
	/// the result is still true, but daw is not called.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CheckImplicitLoad(ATL.eo* c, void* pv) {
		bool loaded = false;
		if (pv != null && ((long)pv & ~0xFFFFL) == 0) {
			uint id = (ushort)pv;
			HINSTANCE__* instance = dbf(id, 0);
			if (instance != null) {
				daw(c, instance, id);
			}
			loaded = true;
		}
		return loaded;
	}

	internal static unsafe ATL.gq* Initialize(ATL.gq* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.ig* Initialize(ATL.ig* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.gs* Initialize(ATL.gs* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.ht* Initialize(ATL.ht* c) {
		*(int*)c = 0;
		return c;
	}

	/// <summary>
	/// IsEqual is the exact negation of the matching IsNotEqual overload for the same wrapper type.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(ATL.ik* c, IAMAnalogVideoDecoder* pT) {
		return *(IAMAnalogVideoDecoder**)c == pT;
	}

	internal static unsafe ATL.hu* Initialize(ATL.hu* c) {
		*(int*)c = 0;
		return c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(ATL.im* c, IVideoEncoder* pT) {
		return *(IVideoEncoder**)c == pT;
	}

	internal static unsafe ATL.ip* Initialize(ATL.ip* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.ir* Initialize(ATL.ir* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.iu* Initialize(ATL.iu* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.iw* Initialize(ATL.iw* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.iy* Initialize(ATL.iy* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.ja* Initialize(ATL.ja* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.ib* Initialize(ATL.ib* c) {
		*(int*)c = 0;
		return c;
	}

	/// <summary>
	/// Returns 0 when dbf finds no module for nID; otherwise it returns whatever daw returns.
	/// </summary>
	internal static unsafe int LoadStringResource(ATL.eo* c, uint nID) {
		HINSTANCE__* instance = dbf(nID, 0);
		if (instance == null) {
			return 0;
		}
		return daw(c, instance, nID);
	}

	/// <summary>
	/// wcsnlen stops after sizeInXChar characters even if no NUL is found, so the result never
	/// exceeds that bound. A null psz gives 0.
	/// </summary>
	internal static unsafe int StringLengthN(char* psz, uint sizeInXChar) {
		if (psz == null) {
			return 0;
		}
		return (int)wcsnlen(psz, sizeInXChar);
	}

	internal static unsafe ATL.ic* Initialize(ATL.ic* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.ii* Initialize(ATL.ii* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.ik* Initialize(ATL.ik* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.im* Initialize(ATL.im* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.jb* Initialize(ATL.jb* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe HINSTANCE__* FindStringResourceInstance(uint nID) {
		return dbf(nID, 0);
	}

	/// <summary>
	/// String resources are grouped in blocks of 16 IDs, and the block name is id / 16 + 1. IDs 32
	/// to 47 all look up block 3. FindResourceExW takes the type before the name, so 6 comes first
	/// here.
	/// </summary>
	internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* GetStringResourceImage(HINSTANCE__* hInstance, uint id, ushort wLanguage) {
		HRSRC__* resource = FindResourceExW(hInstance, 6, (ushort)((id >> 4) + 1u), wLanguage);
		if (resource == null) {
			return null;
		}
		return dbl(hInstance, resource, id);
	}

	/// <summary>
	/// Same scan as GetBaseTypeLength: the count excludes the terminator, and a null str yields 0.
	/// </summary>
	internal static unsafe int SafeStringLen(char* str) {
		if (str == null) {
			return 0;
		}
		char* end = str;
		while (*end != '\0') {
			end++;
		}
		return (int)(end - str);
	}

	internal static unsafe int GetBaseTypeLength(char* pszSrc) {
		int length = 0;
		if (pszSrc != null) {
			char* end = pszSrc;
			while (*end != '\0') {
				end++;
			}
			length = (int)(end - pszSrc);
		}
		return length;
	}

	/// <summary>
	/// Code 12 reaches cxo twice, first with the out-of-memory value and then with the argument
	/// value, and is returned unchanged if cxo returns. Codes 22 and 34 call cxo once and return
	/// the code. Any other nonzero code except 80 calls cxo and returns 0. Both 0 and 80 are
	/// returned without calling cxo.
	/// </summary>
	internal static int CrtErrorCheck(int nError) {
		if (nError == 12) {
			cxo(-2147024882);
		}
		if (nError == 12 || nError == 22 || nError == 34) {
			cxo(-2147024809);
			return nError;
		}
		if (nError != 0 && nError != 80) {
			cxo(-2147467259);
			return 0;
		}
		return nError;
	}

	/// <summary>
	/// wmemcpy_s copies _N characters into a buffer of _N1 characters. Results 0 and 80 return
	/// quietly. Any other result reaches the final cxo call if the earlier calls return, so 12 can
	/// produce three cxo calls.
	/// </summary>
	internal static unsafe void CopyChars(char* _S1, uint _N1, char* _S2, uint _N) {
		int error = wmemcpy_s(_S1, _N1, _S2, _N);
		if (error == 0 || error == 80) {
			return;
		}
		if (error == 12) {
			cxo(-2147024882);
		}
		if (error == 12 || error == 22 || error == 34) {
			cxo(-2147024809);
		}
		cxo(-2147467259);
	}

	/// <summary>
	/// An nSrcLength of -1 means the source is measured here and the terminator is counted: "abc"
	/// copies 4 characters, and a null pszSrc gives a length of 1. The error handling after the
	/// copy matches CopyChars.
	/// </summary>
	internal static unsafe void ConvertToBaseType(char* pszDest, int nDestLength, char* pszSrc, int nSrcLength) {
		if (nSrcLength == -1) {
			int length = 0;
			if (pszSrc != null) {
				char* end = pszSrc;
				while (*end != '\0') {
					end++;
				}
				length = (int)(end - pszSrc);
			}
			nSrcLength = length + 1;
		}
		int error = wmemcpy_s(pszDest, (uint)nDestLength, pszSrc, (uint)nSrcLength);
		if (error == 0 || error == 80) {
			return;
		}
		if (error == 12) {
			cxo(-2147024882);
		}
		if (error == 12 || error == 22 || error == 34) {
			cxo(-2147024809);
		}
		cxo(-2147467259);
	}

	/// <summary>
	/// pszSrc is not read; the caller-supplied length is returned as is.
	/// </summary>
	internal static unsafe int GetBaseTypeLength(char* pszSrc, int nLength) {
		return nLength;
	}

	/// <summary>
	/// FindResourceW takes the name before the type, so the block number comes first here and the
	/// type 6 last. This is the reverse of the language-aware overload above.
	/// </summary>
	internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* GetStringResourceImage(HINSTANCE__* hInstance, uint id) {
		HRSRC__* resource = FindResourceW(hInstance, (ushort)((id >> 4) + 1u), 6);
		if (resource == null) {
			return null;
		}
		return dbl(hInstance, resource, id);
	}

	internal static unsafe char* wcsstr(char* _Str, char* _SubStr) {
		return eyt(_Str, _SubStr);
	}

	/// <summary>
	/// Returns the HRESULT from VariantClear, while Destroy below discards it.
	/// </summary>
	internal static unsafe int ClearVariant(ATL.CComVariant* c) {
		return VariantClear((tagVARIANT*)c);
	}

	internal static unsafe void Destroy(ATL.CComVariant* c) {
		VariantClear((tagVARIANT*)c);
	}

	internal static unsafe IMalloc** AddressOf(ATL.jm* c) {
		return (IMalloc**)c;
	}

	internal static unsafe ATL.jm* Initialize(ATL.jm* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.jh* Initialize(ATL.jh* c) {
		*(int*)c = 0;
		return c;
	}

	/// <summary>
	/// Frees the BSTR held in the first field but does not zero that field, so c must not be
	/// destroyed twice. SysFreeString does nothing for a null pointer.
	/// </summary>
	internal static unsafe void Destroy(ATL.CComBSTR* c) {
		SysFreeString(*(char**)c);
	}

	internal static unsafe ATL.CComBSTR* Initialize(ATL.CComBSTR* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe sbyte* strstr(sbyte* _Str, sbyte* _SubStr) {
		return eyu(_Str, _SubStr);
	}

	/// <summary>
	/// Always returns 3.
	/// </summary>
	internal static uint GetConstant() {
		return 3u;
	}

	internal static unsafe IPin* GetPointer(ATL.es* c) {
		return *(IPin**)c;
	}

	internal static unsafe ATL.kt* MemberAccess(ATL.ks* c) {
		return *(ATL.kt**)c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqual(ATL.ks* c, IAMStreamConfig* pT) {
		return *(IAMStreamConfig**)c != pT;
	}

	internal static unsafe ATL.kp* Initialize(ATL.kp* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe IDMOWrapperFilter** AddressOf(ATL.ku* c) {
		return (IDMOWrapperFilter**)c;
	}

	internal static unsafe ATL.kv* MemberAccess(ATL.ku* c) {
		return *(ATL.kv**)c;
	}

	internal static unsafe ATL.kx* MemberAccess(ATL.kw* c) {
		return *(ATL.kx**)c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqual(ATL.kw* c, IDeinterlace* pT) {
		return *(IDeinterlace**)c != pT;
	}

	internal static unsafe ATL.ko* Initialize(ATL.ko* c) {
		*(int*)c = 0;
		return c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(ATL.ks* c, IAMStreamConfig* pT) {
		return *(IAMStreamConfig**)c == pT;
	}

	internal static unsafe ATL.ku* Initialize(ATL.ku* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.kr* Initialize(ATL.kr* c) {
		*(int*)c = 0;
		return c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(ATL.kw* c, IDeinterlace* pT) {
		return *(IDeinterlace**)c == pT;
	}

	internal static unsafe ATL.ks* Initialize(ATL.ks* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.kw* Initialize(ATL.kw* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.lg* MemberAccess(ATL.lf* c) {
		return *(ATL.lg**)c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqual(ATL.lf* c, IFileSourceFilter* pT) {
		return *(IFileSourceFilter**)c != pT;
	}

	internal static unsafe ATL.le* Initialize(ATL.le* c) {
		*(int*)c = 0;
		return c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(ATL.lf* c, IFileSourceFilter* pT) {
		return *(IFileSourceFilter**)c == pT;
	}

	internal static unsafe ATL.lf* Initialize(ATL.lf* c) {
		*(int*)c = 0;
		return c;
	}

	/// <summary>
	/// Counts bytes up to the first zero byte with no null check, so _First must point to a
	/// terminated string.
	/// </summary>
	internal static unsafe uint Length(sbyte* _First) {
		sbyte* end = _First;
		while (*end != 0) {
			end++;
		}
		return (uint)(end - _First);
	}

	/// <summary>
	/// A zero count returns the destination without calling memmove. Otherwise memmove copies
	/// correctly even when the ranges overlap and returns _First1.
	/// </summary>
	internal static unsafe sbyte* Copy(sbyte* _First1, sbyte* _First2, uint _Count) {
		if (_Count == 0u) {
			return _First1;
		}
		return (sbyte*)memmove((void*)_First1, (void*)_First2, _Count);
	}

	/// <summary>
	/// Copies a single byte, not a string.
	/// </summary>
	internal static unsafe void Assign(sbyte* _Left, sbyte* _Right) {
		*_Left = *_Right;
	}

	internal static unsafe void Destroy(std.runtime_error* c) {
		eyn((std.exception*)c);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(std.error_category* c, std.error_category* _Right) {
		return c == _Right;
	}

	internal static unsafe int GetValue(std.error_code* c) {
		return *(int*)c;
	}

	/// <summary>
	/// The error value is stored as an int at offset 0 and the category pointer at offset 4. The
	/// error_condition helpers below use the same layout.
	/// </summary>
	internal static unsafe std.error_category* GetCategory(std.error_code* c) {
		return *(std.error_category**)((byte*)c + 4);
	}

	internal static unsafe std.error_condition* Initialize(std.error_condition* c, int _Val, std.error_category* _Cat) {
		*(int*)c = _Val;
		*(std.error_category**)((byte*)c + 4) = _Cat;
		return c;
	}

	internal static unsafe int GetValue(std.error_condition* c) {
		return *(int*)c;
	}

	internal static unsafe std.error_category* GetCategory(std.error_condition* c) {
		return *(std.error_category**)((byte*)c + 4);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(std.error_condition* c, std.error_condition* _Right) {
		// Compares the int read at offset 4, where Initialize stores the category pointer, and
		// then the values at offset 0. Both must match for the result to be true.
		return *(int*)((byte*)c + 4) == *(int*)((byte*)_Right + 4) && *(int*)c == *(int*)_Right;
	}

	/// <summary>
	/// Fills the caller-supplied h with _Errval and uses the category c as its own; h is returned
	/// so the call can be used as an expression.
	/// </summary>
	internal static unsafe std.error_condition* GetDefaultErrorCondition(std.error_category* c, std.error_condition* h, int _Errval) {
		*(int*)h = _Errval;
		*(std.error_category**)((byte*)h + 4) = c;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Equivalent(std.error_category* c, std.error_code* _Code, int _Errval) {
		return c == *(std.error_category**)((byte*)_Code + 4) && *(int*)_Code == _Errval;
	}

	internal static unsafe void Destroy(std.system_error* c) {
		eyn((std.exception*)c);
	}

	internal static unsafe void Destroy(std.ios_base.failure* c) {
		eyn((std.exception*)c);
	}

	/// <summary>
	/// The fields at offsets 16 and 20 are zeroed before dgd and dgb run, so those calls start from
	/// zero values there. _Ptr is dereferenced without a null check, and its length without the
	/// terminator is what dgb receives.
	/// </summary>
	internal static unsafe std.bm* Initialize(std.bm* c, sbyte* _Ptr) {
		*(int*)((byte*)c + 16) = 0;
		*(int*)((byte*)c + 20) = 0;
		dgd(c, false, 0u);
		sbyte* end = _Ptr;
		while (*end != 0) {
			end++;
		}
		dgb(c, _Ptr, (uint)(end - _Ptr));
		return c;
	}

	/// <summary>
	/// Passes true to dgd, whereas Initialize passes false.
	/// </summary>
	internal static unsafe void Destroy(std.bm* c) {
		dgd(c, true, 0u);
	}

	internal static unsafe ATL.mj* Initialize(ATL.mj* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe IATSCLocator* GetPointer(ATL.nn* c) {
		return *(IATSCLocator**)c;
	}

	internal static unsafe ATL.no* MemberAccess(ATL.nn* c) {
		return *(ATL.no**)c;
	}

	internal static unsafe ATL.mk* Initialize(ATL.mk* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ITuneRequest* GetPointer(ATL.np* c) {
		return *(ITuneRequest**)c;
	}

	internal static unsafe ATL.nr* MemberAccess(ATL.nq* c) {
		return *(ATL.nr**)c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqual(ATL.nq* c, IATSCChannelTuneRequest* pT) {
		return *(IATSCChannelTuneRequest**)c != pT;
	}

	internal static unsafe ATL.nt* MemberAccess(ATL.ns* c) {
		return *(ATL.nt**)c;
	}

	internal static unsafe ATL.mn* Initialize(ATL.mn* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe INPVRTSMon** AddressOf(ATL.nu* c) {
		return (INPVRTSMon**)c;
	}

	internal static unsafe ATL.nv* MemberAccess(ATL.nu* c) {
		return *(ATL.nv**)c;
	}

	/// <summary>
	/// Measures _Ptr up to its terminator in the same way as Initialize, but leaves the fields at
	/// offsets 16 and 20 untouched before calling dgb. It returns dgb's result.
	/// </summary>
	internal static unsafe std.bm* Assign(std.bm* c, sbyte* _Ptr) {
		sbyte* end = _Ptr;
		while (*end != 0) {
			end++;
		}
		return dgb(c, _Ptr, (uint)(end - _Ptr));
	}

	/// <summary>
	/// Returns the int stored at offset 16, the field Initialize zeroes.
	/// </summary>
	internal static unsafe uint GetSize(std.bm* c) {
		return (uint)(*(int*)((byte*)c + 16));
	}

	/// <summary>
	/// Writes nothing and returns c unchanged.
	/// </summary>
	internal static unsafe std.nw* Initialize(std.nw* c) {
		return c;
	}

	/// <summary>
	/// _Al is not read; only the fields at offsets 16 and 20 are zeroed.
	/// </summary>
	internal static unsafe std.nx* Initialize(std.nx* c, std.nw* _Al) {
		*(int*)((byte*)c + 16) = 0;
		*(int*)((byte*)c + 20) = 0;
		return c;
	}

	/// <summary>
	/// Ignores c and returns the caller-supplied h.
	/// </summary>
	internal static unsafe std.ny* GetAllocator(std.nx* c, std.ny* h) {
		return h;
	}

	internal static unsafe ATL.nn* Initialize(ATL.nn* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.np* Initialize(ATL.np* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.mo* Initialize(ATL.mo* c) {
		*(int*)c = 0;
		return c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(ATL.nq* c, IATSCChannelTuneRequest* pT) {
		return *(IATSCChannelTuneRequest**)c == pT;
	}

	internal static unsafe ATL.mp* Initialize(ATL.mp* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.nu* Initialize(ATL.nu* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe std.ny* Initialize(std.ny* c) {
		return c;
	}

	/// <summary>
	/// Both c and _Count are ignored; the block is released with delete whatever its size.
	/// </summary>
	internal static unsafe void Deallocate(std.ny* c, sbyte* _Ptr, uint _Count) {
		delete((void*)_Ptr);
	}

	/// <summary>
	/// Like the std.nx overload, only the fields at offsets 16 and 20 are zeroed, and no dgd or dgb
	/// call follows.
	/// </summary>
	internal static unsafe std.bz* Initialize(std.bz* c) {
		*(int*)((byte*)c + 16) = 0;
		*(int*)((byte*)c + 20) = 0;
		return c;
	}

	internal static unsafe ATL.nq* Initialize(ATL.nq* c) {
		*(int*)c = 0;
		return c;
	}

	internal static unsafe ATL.ns* Initialize(ATL.ns* c) {
		*(int*)c = 0;
		return c;
	}
}
