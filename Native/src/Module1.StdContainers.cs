internal partial class Module1 {
    /// <summary>
    /// Allocates raw storage for _Count elements of 44 bytes each and constructs nothing in it. A
    /// count of zero skips allocation and returns null. The limit 97612893 keeps the byte count
    /// within 32 bits, since 97612893 * 44 = 4294967292, just under uint.MaxValue. Any count above
    /// it, or a failed allocation, goes through exx and then returns null. eda, edb, eei, eej and
    /// eek follow the same steps with the same limit and element size.
    /// </summary>
    internal static unsafe std.wg* ecz(std.wz* self, uint _Count)
    {
        var memory = default(void*);
        if (_Count != 0u)
        {
            // This check runs before the multiplication: a count of 97612894 would need 4294967336
            // bytes and wrap to 40.
            if (97612893u < _Count)
            {
                exx();
                return null;
            }

            // The size is only computed once the count has passed the limit check, so it cannot
            // overflow here.
            memory = @new(_Count * 44u);
            if (memory == null)
            {
                exx();
                return null;
            }
        }

        return (std.wg*)memory;
    }

    internal static unsafe std.wl* eda(std.xd* self, uint _Count)
    {
        var memory = default(void*);
        if (_Count != 0u)
        {
            if (97612893u < _Count)
            {
                exx();
                return null;
            }

            memory = @new(_Count * 44u);
            if (memory == null)
            {
                exx();
                return null;
            }
        }

        return (std.wl*)memory;
    }

    internal static unsafe std.wp* edb(std.xe* self, uint _Count)
    {
        var memory = default(void*);
        if (_Count != 0u)
        {
            if (97612893u < _Count)
            {
                exx();
                return null;
            }

            memory = @new(_Count * 44u);
            if (memory == null)
            {
                exx();
                return null;
            }
        }

        return (std.wp*)memory;
    }

    /// <summary>
    /// Returns its argument unchanged; the other single-argument methods in this class that only
    /// return their parameter do the same.
    /// </summary>
    internal static unsafe std.bm* edf(std.bm* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.bm* edg(std.bm* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Inserts a new node holding a copy of _Val at the position given by _Where and writes the
    /// resulting iterator into result, which is also returned.
    /// </summary>
    internal static unsafe std.vo* edi(std.vn* self, std.vo* result, std.vg _Where, std.vv* _Val)
    {
        // eev allocates the node and constructs the value inside it before it is linked in.
        var node = (std.wg*)eev((std.wb*)self, _Val);
        // The stored value starts 16 bytes into the node, so the value and the node itself are
        // both passed on to eew.
        eew(self, result, _Where, (std.vt*)((nint)node + 16), node);
        return result;
    }

    internal static unsafe std.vt* edk(std.vt* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Destroys the string stored at _Ptr. It passes true to dgd, which is the release call used
    /// for every string value in this class before its memory is freed.
    /// </summary>
    internal static unsafe void edl(std.wi* self, std.vt* _Ptr)
    {
        dgd((std.bm*)_Ptr, true, 0u);
    }

    /// <summary>
    /// Does the same as edi for the other container type, building the node with efb and linking it
    /// through efc.
    /// </summary>
    internal static unsafe std.vq* edn(std.vp* self, std.vq* result, std.vi _Where, std.vx* _Val)
    {
        var node = (std.wl*)efb((std.wc*)self, _Val);
        efc(self, result, _Where, (std.wt*)((nint)node + 16), node);
        return result;
    }

    internal static unsafe int* edo(int* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Builds a pair in place: a 32-bit integer at offset 0, copied from _Val1, and a string at
    /// offset 4, copied from _Val2.
    /// </summary>
    internal static unsafe std.vz* edp(std.vz* self, int* _Val1, std.bm* _Val2, void** unused)
    {
        *(int*)self = *_Val1;
        // The second member starts 4 bytes in, right after the integer.
        var second = (std.bm*)((nint)self + 4);
        *(int*)((nint)second + 16) = 0;
        *(int*)((nint)second + 20) = 0;
        // Offsets 16 and 20 of a string hold its length and capacity. Both are zeroed just above,
        // and dgd with false then sets the string up as empty before anything is copied into it.
        dgd(second, false, 0u);
        // Copies _Val2 into the new, empty string.
        dxn(second, _Val2);
        return self;
    }

    /// <summary>
    /// Does the same as edi for the pair-valued container, building the node with eff and linking
    /// it through efg.
    /// </summary>
    internal static unsafe std.vs* edq(std.vr* self, std.vs* result, std.vj _Where, std.vz* _Val)
    {
        var node = (std.wp*)eff((std.wd*)self, _Val);
        efg(self, result, _Where, (std.vu*)((nint)node + 16), node);
        return result;
    }

    /// <summary>
    /// Orders two strings. Only the left string's length (offset 16) and the right string's
    /// characters and length are passed to dwb, and the result is true only when dwb returns a
    /// negative value.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool edr(std.bm* _Left, std.bm* _Right)
    {
        // By default the right string's characters are read from its own storage.
        var text = (sbyte*)_Right;
        var length = (uint)(*(int*)((nint)_Right + 16));
        // When the capacity at offset 20 is 16 or more, the first field holds a pointer to
        // separately stored characters, so that pointer is used instead. With a capacity of 15 the
        // characters stay inline.
        if (0x10u <= (uint)(*(int*)((nint)_Right + 20)))
            text = (sbyte*)(*(int*)_Right);
        return dwb(_Left, 0u, (uint)(*(int*)((nint)_Left + 16)), text, length) < 0;
    }

    internal static unsafe std.vu* eds(std.vu* _Val)
    {
        return _Val;
    }

    internal static unsafe std.bm* edt(std.vt* _Val)
    {
        return (std.bm*)_Val;
    }

    internal static unsafe std.wg** edu(std.wg** _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Elements of pointer type need no cleanup, so this destroy step and the other empty methods
    /// that take a node pointer leave memory untouched.
    /// </summary>
    internal static unsafe void edv(std.wi* self, std.wg** _Ptr)
    {
    }

    internal static unsafe std.bm* edw(std.wt* _Val)
    {
        return (std.bm*)_Val;
    }

    internal static unsafe std.wl** edx(std.wl** _Val)
    {
        return _Val;
    }

    internal static unsafe void edy(std.xb* self, std.wl** _Ptr)
    {
    }

    internal static unsafe int* edz(std.vu* _Val)
    {
        return (int*)_Val;
    }

    internal static unsafe std.wp** eea(std.wp** _Val)
    {
        return _Val;
    }

    internal static unsafe void eeb(std.xc* self, std.wp** _Ptr)
    {
    }

    internal static unsafe std.wt* eec(std.wt* _Val)
    {
        return _Val;
    }

    internal static unsafe void eed(std.xb* self, std.wt* _Ptr)
    {
        dgd((std.bm*)_Ptr, true, 0u);
    }

    /// <summary>
    /// For the pair type only the string at offset 4 needs releasing; the integer at offset 0 is
    /// left as it is.
    /// </summary>
    internal static unsafe void eee(std.xc* self, std.vu* _Ptr)
    {
        dgd((std.bm*)((nint)_Ptr + 4), true, 0u);
    }

    /// <summary>
    /// Constructs one node pointer at _Ptr by copying the 32-bit value from _V0. A null _Ptr means
    /// nothing is written.
    /// </summary>
    internal static unsafe void eef(std.wi* self, std.wg** _Ptr, std.wg** _V0)
    {
        var target = _Ptr;
        // The flag records whether construction finished. The finally block uses it to free the
        // target storage only if control leaves early through an exception.
        var constructed = false;
        try
        {
            // A null target counts as done, so the finally block does not try to free it.
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(int*)_Ptr = *(int*)_V0;
            constructed = true;
        }
        finally
        {
            // Here _Ptr still equals target, so the same address is passed to delete twice.
            if (!constructed)
                delete((void*)target, (void*)_Ptr);
        }
    }

    internal static unsafe void eeg(std.xb* self, std.wl** _Ptr, std.wl** _V0)
    {
        var target = _Ptr;
        var constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(int*)_Ptr = *(int*)_V0;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)target, (void*)_Ptr);
        }
    }

    internal static unsafe void eeh(std.xc* self, std.wp** _Ptr, std.wp** _V0)
    {
        var target = _Ptr;
        var constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(int*)_Ptr = *(int*)_V0;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)target, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Behaves the same as ecz, but the element type is chosen through the unused pointer parameter
    /// instead of a container argument.
    /// </summary>
    internal static unsafe std.wg* eei(uint _Count, std.wg* unused)
    {
        var memory = default(void*);
        if (_Count != 0u)
        {
            if (97612893u < _Count)
            {
                exx();
                return null;
            }

            memory = @new(_Count * 44u);
            if (memory == null)
            {
                exx();
                return null;
            }
        }

        return (std.wg*)memory;
    }

    internal static unsafe std.wl* eej(uint _Count, std.wl* unused)
    {
        var memory = default(void*);
        if (_Count != 0u)
        {
            if (97612893u < _Count)
            {
                exx();
                return null;
            }

            memory = @new(_Count * 44u);
            if (memory == null)
            {
                exx();
                return null;
            }
        }

        return (std.wl*)memory;
    }

    internal static unsafe std.wp* eek(uint _Count, std.wp* unused)
    {
        var memory = default(void*);
        if (_Count != 0u)
        {
            if (97612893u < _Count)
            {
                exx();
                return null;
            }

            memory = @new(_Count * 44u);
            if (memory == null)
            {
                exx();
                return null;
            }
        }

        return (std.wp*)memory;
    }

    /// <summary>
    /// Copy-constructs the string at self from _Right and returns self.
    /// </summary>
    internal static unsafe std.bm* dff(std.bm* self, std.bm* _Right)
    {
        *(int*)((nint)self + 16) = 0;
        *(int*)((nint)self + 20) = 0;
        // Zeroing the length and capacity before dgd(false) leaves self as a valid empty string.
        dgd(self, false, 0u);
        // Starting at offset 0 with uint.MaxValue as the count takes all of _Right, whatever its
        // length.
        dgb(self, _Right, 0u, uint.MaxValue);
        return self;
    }

    /// <summary>
    /// Returns other, not self.
    /// </summary>
    internal static unsafe std.ny* eeo(std.ny* self, std.ny* other)
    {
        return other;
    }

    /// <summary>
    /// Ignores _Right and returns self unchanged.
    /// </summary>
    internal static unsafe std.ny* dgq(std.ny* self, std.nw* _Right)
    {
        return self;
    }

    internal static unsafe std.nw* eep(std.nw* self, std.nw* _Al)
    {
        return self;
    }

    internal static unsafe std.nw* eeq(std.nw* self, std.nw* other)
    {
        return other;
    }

    internal static unsafe NativeEvent** eet(NativeEvent** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.vv* eeu(std.vv* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.bm* eex(std.bm* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void eey(std.wz* _Al, std.vt* _Ptr)
    {
        dgd((std.bm*)_Ptr, true, 0u);
    }

    internal static unsafe NativeNowNext** eez(NativeNowNext** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.vx* efa(std.vx* _Arg)
    {
        return _Arg;
    }

    internal static unsafe int* efd(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.vz* efe(std.vz* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// The allocator-level destroy for node pointers does nothing, the same as the empty destroy
    /// methods earlier in this class.
    /// </summary>
    internal static unsafe void efh(std.wz* _Al, std.wg** _Ptr)
    {
    }

    internal static unsafe void efi(std.xd* _Al, std.wl** _Ptr)
    {
    }

    internal static unsafe void efj(std.xe* _Al, std.wp** _Ptr)
    {
    }

    internal static unsafe void efk(std.xd* _Al, std.wt* _Ptr)
    {
        dgd((std.bm*)_Ptr, true, 0u);
    }

    internal static unsafe void efl(std.xe* _Al, std.vu* _Ptr)
    {
        dgd((std.bm*)((nint)_Ptr + 4), true, 0u);
    }

    internal static unsafe std.wg** efm(std.wg** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void efn(std.wz* _Al, std.wg** _Ptr, std.wg** _V0)
    {
        var target = _Ptr;
        var constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(int*)_Ptr = *(int*)_V0;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)target, (void*)_Ptr);
        }
    }

    internal static unsafe std.wl** efo(std.wl** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void efp(std.xd* _Al, std.wl** _Ptr, std.wl** _V0)
    {
        var target = _Ptr;
        var constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(int*)_Ptr = *(int*)_V0;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)target, (void*)_Ptr);
        }
    }

    internal static unsafe std.wp** efq(std.wp** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void efr(std.xe* _Al, std.wp** _Ptr, std.wp** _V0)
    {
        var target = _Ptr;
        var constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(int*)_Ptr = *(int*)_V0;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)target, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Reads the element count stored at offset 4 of the container. efw reads the same field for
    /// the other container type.
    /// </summary>
    internal static unsafe uint efs(std.vn* self)
    {
        return (uint)(*(int*)((nint)self + 4));
    }

    /// <summary>
    /// Frees a node that was built but is no longer needed. The string value 16 bytes into it is
    /// destroyed first, and then the node memory is deleted.
    /// </summary>
    internal static unsafe void eft(std.vn* self, std.wg* _Newnode)
    {
        var value = (std.wg*)((nint)_Newnode + 16);
        dgd((std.bm*)value, true, 0u);
        delete((void*)_Newnode);
    }

    /// <summary>
    /// Deletes only the node memory. Unlike eft, it does not destroy any value inside the node.
    /// </summary>
    internal static unsafe void efv(std.wb* self, std.wg* _Pnode)
    {
        delete((void*)_Pnode);
    }

    internal static unsafe uint efw(std.vp* self)
    {
        return (uint)(*(int*)((nint)self + 4));
    }

    internal static unsafe void efx(std.vp* self, std.wl* _Newnode)
    {
        var value = (std.wl*)((nint)_Newnode + 16);
        dgd((std.bm*)value, true, 0u);
        delete((void*)_Newnode);
    }

    internal static unsafe void efz(std.wc* self, std.wl* _Pnode)
    {
        delete((void*)_Pnode);
    }

    /// <summary>
    /// Frees a pair-valued node: the pair starts 16 bytes into the node and its string 4 bytes
    /// after that, so the string is released at node + 20 before the node is deleted.
    /// </summary>
    internal static unsafe void ega(std.vr* self, std.wp* _Newnode)
    {
        var value = (std.wp*)((nint)_Newnode + 16);
        dgd((std.bm*)((nint)value + 4), true, 0u);
        delete((void*)_Newnode);
    }

    internal static unsafe void egc(std.wd* self, std.wp* _Pnode)
    {
        delete((void*)_Pnode);
    }

    /// <summary>
    /// Constructs an iterator by handing self to egg. ege and egf do the same through egh and egi.
    /// </summary>
    internal static unsafe std.vg* egd(std.vg* self)
    {
        egg((std.wr*)self);
        return self;
    }

    /// <summary>
    /// Sets the iterator's only 32-bit field to zero, giving an iterator that points at no node.
    /// </summary>
    internal static unsafe std.vi* eam(std.vi* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe std.vi* ege(std.vi* self)
    {
        egh((std.wu*)self);
        return self;
    }

    internal static unsafe std.vj* ean(std.vj* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe std.vj* egf(std.vj* self)
    {
        egi((std.ww*)self);
        return self;
    }

    internal static unsafe std.wu* ebo(std.wu* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe std.ww* ebq(std.ww* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// Forwards construction of a value at _Ptr from _V0 to eil, reinterpreting self as the
    /// allocator type that eil takes.
    /// </summary>
    internal static unsafe void egj(std.wi* self, std.vt* _Ptr, std.vv* _V0)
    {
        eil((std.wz*)self, _Ptr, _V0);
    }

    internal static unsafe std.vt* egk(std.vt* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void egn(std.wz* self, std.vt* _Ptr)
    {
        dgd((std.bm*)_Ptr, true, 0u);
    }

    internal static unsafe void ego(std.xb* self, std.wt* _Ptr, std.vx* _V0)
    {
        eio((std.xd*)self, _Ptr, _V0);
    }

    internal static unsafe std.wt* egp(std.wt* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void egs(std.xc* self, std.vu* _Ptr, std.vz* _V0)
    {
        eir((std.xe*)self, _Ptr, _V0);
    }

    internal static unsafe std.vu* egt(std.vu* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void egw(std.wz* self, std.wg** _Ptr)
    {
    }

    internal static unsafe void egx(std.xd* self, std.wl** _Ptr)
    {
    }

    internal static unsafe void egy(std.xe* self, std.wp** _Ptr)
    {
    }

    internal static unsafe void egz(std.xd* self, std.wt* _Ptr)
    {
        dgd((std.bm*)_Ptr, true, 0u);
    }

    internal static unsafe void eha(std.xe* self, std.vu* _Ptr)
    {
        dgd((std.bm*)((nint)_Ptr + 4), true, 0u);
    }

    internal static unsafe void ehb(std.wz* self, std.wg** _Ptr, std.wg** _V0)
    {
        var target = _Ptr;
        var constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(int*)_Ptr = *(int*)_V0;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)target, (void*)_Ptr);
        }
    }

    internal static unsafe void ehc(std.xd* self, std.wl** _Ptr, std.wl** _V0)
    {
        var target = _Ptr;
        var constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(int*)_Ptr = *(int*)_V0;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)target, (void*)_Ptr);
        }
    }

    internal static unsafe void ehd(std.xe* self, std.wp** _Ptr, std.wp** _V0)
    {
        var target = _Ptr;
        var constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(int*)_Ptr = *(int*)_V0;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete((void*)target, (void*)_Ptr);
        }
    }

    /// <summary>
    /// Destroys the string at self, and also frees its memory when bit 0 of flags is set. self is
    /// returned either way, so when that bit is set the caller gets back an address that has
    /// already been deleted.
    /// </summary>
    internal static unsafe void* ehe(std.vt* self, uint flags)
    {
        dgd((std.bm*)self, true, 0u);
        // For example, flags 1 or 3 delete the storage, while flags 0 or 2 only destroy the
        // string.
        if ((flags & 1u) != 0u)
            delete((void*)self);
        return (void*)self;
    }

    internal static unsafe void* ehf(std.wt* self, uint flags)
    {
        dgd((std.bm*)self, true, 0u);
        if ((flags & 1u) != 0u)
            delete((void*)self);
        return (void*)self;
    }

    internal static unsafe void* ehg(std.vu* self, uint flags)
    {
        dgd((std.bm*)((nint)self + 4), true, 0u);
        if ((flags & 1u) != 0u)
            delete((void*)self);
        return (void*)self;
    }

    internal static unsafe void ehh(std.vt* self)
    {
        dgd((std.bm*)self, true, 0u);
    }

    internal static unsafe void ehi(std.wt* self)
    {
        dgd((std.bm*)self, true, 0u);
    }

    internal static unsafe void ehj(std.vu* self)
    {
        dgd((std.bm*)((nint)self + 4), true, 0u);
    }

    /// <summary>
    /// Reports the same element limit that the allocation methods enforce. Every max-size method in
    /// this class returns this value.
    /// </summary>
    internal static unsafe uint ehk(std.vn* self)
    {
        return 97612893u;
    }

    internal static unsafe uint ehl(std.vp* self)
    {
        return 97612893u;
    }

    internal static unsafe uint ehm(std.vr* self)
    {
        return 97612893u;
    }

    internal static unsafe std.vo* ehn(std.vo* self)
    {
        egg((std.wr*)self);
        return self;
    }

    internal static unsafe std.vq* eho(std.vq* self)
    {
        egh((std.wu*)self);
        return self;
    }

    internal static unsafe std.vs* ehp(std.vs* self)
    {
        egi((std.ww*)self);
        return self;
    }

    internal static unsafe uint ehq(std.wi* self)
    {
        return 97612893u;
    }

    internal static unsafe uint ehr(std.xb* self)
    {
        return 97612893u;
    }

    internal static unsafe uint ehs(std.xc* self)
    {
        return 97612893u;
    }

    internal static unsafe uint eht(std.wz* _Al)
    {
        return 97612893u;
    }

    internal static unsafe uint ehu(std.xd* _Al)
    {
        return 97612893u;
    }

    internal static unsafe uint ehv(std.xe* _Al)
    {
        return 97612893u;
    }

    internal static unsafe uint ehw(std.wz* self)
    {
        return 97612893u;
    }

    internal static unsafe uint ehx(std.xd* self)
    {
        return 97612893u;
    }

    internal static unsafe uint ehy(std.xe* self)
    {
        return 97612893u;
    }

    internal static unsafe void ehz(std.wz* _Al, std.vt* _Ptr, std.vv* _V0)
    {
        eil(_Al, _Ptr, _V0);
    }

    /// <summary>
    /// Returns _Node as it is; the value pointer is not used.
    /// </summary>
    internal static unsafe std.wg* eia(std.vn* self, std.wg* _Node, std.vt* unused)
    {
        return _Node;
    }

    internal static unsafe void eid(std.xd* _Al, std.wt* _Ptr, std.vx* _V0)
    {
        eio(_Al, _Ptr, _V0);
    }

    internal static unsafe std.wl* eie(std.vp* self, std.wl* _Node, std.wt* unused)
    {
        return _Node;
    }

    internal static unsafe void eih(std.xe* _Al, std.vu* _Ptr, std.vz* _V0)
    {
        eir(_Al, _Ptr, _V0);
    }

    internal static unsafe std.wp* eii(std.vr* self, std.wp* _Node, std.vu* unused)
    {
        return _Node;
    }

    internal static unsafe std.vo* eim(std.vo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.vo* ein(std.vo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.vq* eip(std.vq* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.vq* eiq(std.vq* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copy-constructs a pair at _Ptr from _V0 by copying the integer and then copy-constructing
    /// the string at offset 4. The constructed flag and the finally block work as they do in eef.
    /// </summary>
    internal static unsafe void eir(std.xe* self, std.vu* _Ptr, std.vz* _V0)
    {
        var constructed = false;
        var second = default(std.bm*);
        var target = _Ptr;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }

            *(int*)_Ptr = *(int*)_V0;
            // The string member starts 4 bytes in; it is set up empty with zeroed length and
            // capacity before the copy.
            second = (std.bm*)((nint)_Ptr + 4);
            *(int*)((nint)second + 16) = 0;
            *(int*)((nint)second + 20) = 0;
            dgd(second, false, 0u);
            dxn(second, (std.bm*)((nint)_V0 + 4));
            constructed = true;
        }
        finally
        {
            // Because the flag is set only after dxn returns, an exception thrown while copying
            // the string frees the target storage.
            if (!constructed)
                delete((void*)target, (void*)_Ptr);
        }
    }

    internal static unsafe std.vs* eis(std.vs* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.vs* eit(std.vs* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Builds a pair in place from _Right. The steps are the same as in edp, but both members come
    /// from the same source pair.
    /// </summary>
    internal static unsafe std.vu* eiw(std.vu* self, std.vz* _Right, void** unused)
    {
        *(int*)self = *(int*)_Right;
        var second = (std.bm*)((nint)self + 4);
        *(int*)((nint)second + 16) = 0;
        *(int*)((nint)second + 20) = 0;
        dgd(second, false, 0u);
        dxn(second, (std.bm*)((nint)_Right + 4));
        return self;
    }

    /// <summary>
    /// Logs at Info level only when bxn is 2 or higher.
    /// </summary>
    internal static unsafe void LogInfo(sbyte* msg)
    {
        if (bxn >= 2)
            NUtility.Logger.Info(new string(msg));
    }

    /// <summary>
    /// Errors are logged whatever the value of bxn.
    /// </summary>
    internal static unsafe void LogError(sbyte* msg)
    {
        NUtility.Logger.Error(new string(msg));
    }

    /// <summary>
    /// Debug output needs bxn of 3 or higher, one level above Info.
    /// </summary>
    internal static unsafe void LogDebug(sbyte* msg)
    {
        if (bxn >= 3)
            NUtility.Logger.Debug(new string(msg));
    }

    /// <summary>
    /// Adds delta to every 32-bit address that the loaded image's relocation table lists. It walks
    /// block after block: each block holds a page address, a byte size, and 16-bit entries after an
    /// 8-byte header.
    /// </summary>
    internal static unsafe void PerformBaseRelocation(MEMORYMODULE* module, uint delta)
    {
        // The module record keeps the loaded code base at offset 4 and a pointer to the image
        // headers at offset 0.
        byte* codeBase = (byte*)(*(int*)((nint)module + 4));
        // The relocation directory entry is read at offset 160 of the headers; its address is at
        // +0 and its size at +4.
        var directory = *(int*)module + 160;
        // A directory size of zero means there is nothing to relocate.
        if ((uint)(*(int*)((nint)directory + 4)) > 0u)
        {
            // The directory address is relative, so the code base is added to get the first block.
            var relocation = (_IMAGE_BASE_RELOCATION*)(*(int*)directory + (nint)codeBase);
            var pageAddress = (uint)(*(int*)relocation);
            if (pageAddress > 0u)
            {
                do
                {
                    // Every entry in a block is an offset within the page that starts at the
                    // block's page address.
                    var dest = (byte*)((int)pageAddress + (nint)codeBase);
                    // Entries start after the block's 8-byte header. The entry count is (block
                    // size - 8) / 2, so a 16-byte block holds 4 entries.
                    var relocationInfo = (ushort*)((nint)relocation + 8);
                    var index = 0u;
                    // Blocks with fewer than 2 bytes of entries are skipped without running the
                    // inner loop.
                    if (0u < (uint)((*(int*)((nint)relocation + 4) - 8 & -2)))
                    {
                        do
                        {
                            var info = *relocationInfo;
                            // Only entries whose top four bits hold 3 (mask 0xF000, value 0x3000)
                            // are patched; entries with any other type are stepped over.
                            if ((info & 61440) == 12288)
                            {
                                // The low 12 bits give the offset within the page. For example,
                                // entry 0x3123 with delta 0x10000 adds 0x10000 to the 32-bit value
                                // at page + 0x123.
                                var patchAddress = (info & 4095) + (nint)dest;
                                *(int*)patchAddress = (int)delta + *(int*)patchAddress;
                            }

                            index++;
                            relocationInfo = (ushort*)((nint)relocationInfo + 2);
                        }
                        while (index < (uint)((*(int*)((nint)relocation + 4) - 8 >>> 1)));
                    }

                    // The next block starts right after the current one, at the current address
                    // plus its block size.
                    relocation = (_IMAGE_BASE_RELOCATION*)((int)relocation + *(int*)((nint)relocation + 4));
                    // A block whose page address is zero ends the walk.
                    pageAddress = (uint)(*(int*)relocation);
                }
                while (pageAddress > 0u);
            }
        }
    }

    /// <summary>
    /// Opens a library through LoadLibraryA; userdata is ignored.
    /// </summary>
    internal static unsafe void* ejn(sbyte* filename, void* userdata)
    {
        return (void*)LoadLibraryA(filename);
    }

    /// <summary>
    /// Releases a library handle that ejn returned; userdata is ignored.
    /// </summary>
    internal static unsafe void ejp(void* module, void* userdata)
    {
        FreeLibrary((HINSTANCE__*)module);
    }

    /// <summary>
    /// Looks up a resource in the language 0, which MemoryFindResourceEx replaces with the thread
    /// locale.
    /// </summary>
    internal static unsafe void* MemoryFindResource(void* module, char* name, char* type)
    {
        return MemoryFindResourceEx(module, name, type, 0);
    }

    /// <summary>
    /// Finds a resource in a loaded image by walking three directory levels: type, then name, then
    /// language. It returns a pointer to the matching data entry. On failure it returns null and
    /// sets a separate last-error code for each level.
    /// </summary>
    internal static unsafe void* MemoryFindResourceEx(void* module, char* name, char* type, ushort language)
    {
        // The code base comes from offset 4 of the module record, and the resource directory entry
        // is at offset 136 of the headers.
        var codeBase = *(int*)((nint)module + 4);
        var directory = *(int*)module + 136;
        // A resource directory size of zero means the image has no resources.
        if (*(int*)((nint)directory + 4) == 0)
        {
            SetLastError(1812u);
            return null;
        }

        // Language 0 means the calling thread's locale.
        if (language == 0)
            language = (ushort)GetThreadLocale();
        var rootResources = (_IMAGE_RESOURCE_DIRECTORY*)((int)(*(int*)directory) + (nint)codeBase);
        // Both the type and the name lookups go through ejq, starting from the root; a null result
        // from ejq stops the search with the error code for that level.
        var foundType = ejq(rootResources, rootResources, type);
        if (foundType == null)
        {
            SetLastError(1813u);
            return null;
        }

        // The top bit of an entry's offset is masked off, leaving an offset relative to the start
        // of the resource section, not to the code base.
        var typeResources = (_IMAGE_RESOURCE_DIRECTORY*)(((*(int*)((nint)foundType + 4)) & 2147483647) + (int)(*(int*)directory) + (nint)codeBase);
        var foundName = ejq(rootResources, typeResources, name);
        if (foundName == null)
        {
            SetLastError(1814u);
            return null;
        }

        var nameResources = (_IMAGE_RESOURCE_DIRECTORY*)(((*(int*)((nint)foundName + 4)) & 2147483647) + (int)(*(int*)directory) + (nint)codeBase);
        // The language is passed as a numeric identifier cast to a pointer, the same way
        // MemoryLoadStringEx passes numeric names and types.
        var foundLanguage = ejq(rootResources, nameResources, (char*)language);
        if (foundLanguage == null)
        {
            // When the requested language is missing, the search falls back to the first entry of
            // the name directory, but only if the 16-bit count at offset 14 is non-zero.
            if (*(ushort*)((nint)nameResources + 14) == 0)
            {
                SetLastError(1815u);
                return null;
            }

            // Entries start right after the 16-byte directory header.
            foundLanguage = (_IMAGE_RESOURCE_DIRECTORY_ENTRY*)((nint)nameResources + 16);
        }

        // The result is the address of the language entry's data record; MemorySizeofResource and
        // MemoryLoadResource read from it.
        return (void*)(((*(int*)((nint)foundLanguage + 4)) & 2147483647) + (int)(*(int*)directory) + (nint)codeBase);
    }

    /// <summary>
    /// The data record keeps the resource size at offset 4.
    /// </summary>
    internal static unsafe uint MemorySizeofResource(void* module, void* resource)
    {
        return (uint)(*(int*)((nint)resource + 4));
    }

    /// <summary>
    /// The data record keeps a relative address at offset 0, so the module's code base is added to
    /// it.
    /// </summary>
    internal static unsafe void* MemoryLoadResource(void* module, void* resource)
    {
        return (void*)(*(int*)((nint)module + 4) + *(int*)resource);
    }

    /// <summary>
    /// Loads a string in language 0, meaning the thread locale.
    /// </summary>
    internal static unsafe int MemoryLoadString(void* module, uint id, char* buffer, int maxsize)
    {
        return MemoryLoadStringEx(module, id, buffer, maxsize, 0);
    }

    /// <summary>
    /// Copies string resource id into buffer and returns the number of characters copied. Strings
    /// are stored in blocks of 16, each entry being a 16-bit length followed by that many UTF-16
    /// characters.
    /// </summary>
    internal static unsafe int MemoryLoadStringEx(void* module, uint id, char* buffer, int maxsize, ushort language)
    {
        // A maxsize of zero returns 0 without touching buffer.
        if (maxsize == 0)
            return 0;
        // The block number is (id >> 4) + 1. For example, id 37 is found in block 3.
        var resource = MemoryFindResourceEx(module, (char*)(ushort)((id >> 4) + 1u), (char*)6, language);
        if (resource == null)
        {
            *(short*)buffer = 0;
            return 0;
        }

        // The entry pointer starts at the block's data.
        var entry = (_IMAGE_RESOURCE_DIR_STRING_U*)(*(int*)((nint)module + 4) + *(int*)resource);
        // The low four bits pick the entry within the block; for id 37 that is entry 5, so five
        // entries are skipped.
        id &= 15u;
        if (id != 0u)
        {
            do
            {
                id--;
                // Skipping an entry moves forward length * 2 + 2 bytes: the characters plus the
                // 2-byte length field.
                entry = (_IMAGE_RESOURCE_DIR_STRING_U*)(*(ushort*)entry * 2 + (nint)entry + 2);
            }
            while (id != 0u);
        }

        var length = *(ushort*)entry;
        uint size;
        // A zero-length entry is treated as not found: an error is set and an empty string is
        // returned.
        if (length == 0)
        {
            SetLastError(1814u);
            *(short*)buffer = 0;
            return 0;
        }
        else
        {
            size = length;
        }

        // When the string is shorter than maxsize, a terminating zero is written at buffer[size].
        // Otherwise size is cut to maxsize and no terminator is written here.
        if (size >= (uint)maxsize)
            size = (uint)maxsize;
        else
            *(short*)((int)(size * 2u) + (nint)buffer) = 0;
        // Copies size characters from just after the entry's length field.
        wcsncpy(buffer, (char*)((nint)entry + 2), size);
        return (int)size;
    }

    /// <summary>
    /// Sets the three float coordinates x, y and z at offsets 0, 4 and 8 to zero.
    /// </summary>
    internal static unsafe CPlaneScene.CUSTOMVERTEX.Position* ejr(CPlaneScene.CUSTOMVERTEX.Position* self)
    {
        *(float*)self = 0f;
        *(float*)((nint)self + 4) = 0f;
        *(float*)((nint)self + 8) = 0f;
        return self;
    }

    /// <summary>
    /// Stores x_, y_ and z_ at offsets 0, 4 and 8 in that order.
    /// </summary>
    internal static unsafe CPlaneScene.CUSTOMVERTEX.Position* ejr(CPlaneScene.CUSTOMVERTEX.Position* self, float x_, float y_, float z_)
    {
        *(float*)self = x_;
        *(float*)((nint)self + 4) = y_;
        *(float*)((nint)self + 8) = z_;
        return self;
    }

    /// <summary>
    /// Zeroes only the three position floats at the start of the vertex; the rest of the vertex is
    /// left as it was.
    /// </summary>
    internal static unsafe CPlaneScene.CUSTOMVERTEX* eju(CPlaneScene.CUSTOMVERTEX* self)
    {
        *(float*)self = 0f;
        *(float*)((nint)self + 4) = 0f;
        *(float*)((nint)self + 8) = 0f;
        return self;
    }

    /// <summary>
    /// Clears the single byte flag at offset 124 of the scene.
    /// </summary>
    internal static unsafe void ejz(CPlaneScene* self)
    {
        *(sbyte*)((nint)self + 124) = 0;
    }

    /// <summary>
    /// Writes texture coordinates for four vertices stored 24 bytes apart (offsets 20, 44, 68 and
    /// 92). The resulting u,v pairs are (0,0), (0,fTV), (fTU,0) and (fTU,fTV).
    /// </summary>
    internal static unsafe void ekc(CPlaneScene* self, float fTU, float fTV)
    {
        *(float*)((nint)self + 20) = 0f;
        *(float*)((nint)self + 24) = 0f;
        *(float*)((nint)self + 44) = 0f;
        *(float*)((nint)self + 48) = fTV;
        *(float*)((nint)self + 68) = fTU;
        *(float*)((nint)self + 72) = 0f;
        *(float*)((nint)self + 92) = fTU;
        *(float*)((nint)self + 96) = fTV;
    }

    /// <summary>
    /// Sets the stored pointer to zero; ekj, ell, elt, emh and emp do the same for their own types.
    /// </summary>
    internal static unsafe ATL.xy* ekd(ATL.xy* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// The wrapper's only field, at offset 0, is the wrapped pointer. This accessor and the similar
    /// ones below read it as a 32-bit value and cast it to the requested type.
    /// </summary>
    internal static unsafe ATL.ya* ekg(ATL.xz* self)
    {
        return (ATL.ya*)(*(int*)self);
    }

    /// <summary>
    /// True when the stored pointer equals pT; ekm, elp and emo return the opposite comparison.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ekh(ATL.xz* self, IDirect3DVertexBuffer9* pT)
    {
        return *(int*)self == (nint)pT;
    }

    /// <summary>
    /// Returns the address of the stored pointer itself, not its value, so a call can write a new
    /// pointer into the wrapper. elo, elv and emr do the same.
    /// </summary>
    internal static unsafe IDirect3DTexture9** eki(ATL.bn* self)
    {
        return (IDirect3DTexture9**)self;
    }

    internal static unsafe ATL.xz* ekj(ATL.xz* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// Swaps the pointers held by the two wrappers, using previous to keep the first value.
    /// </summary>
    internal static unsafe void ekk(ATL.xz* self, ATL.xz* other)
    {
        var previous = *(int*)self;
        *(int*)self = *(int*)other;
        *(int*)other = (int)previous;
    }

    internal static unsafe IDirect3DVertexBuffer9* ekl(ATL.xz* self)
    {
        return (IDirect3DVertexBuffer9*)(*(int*)self);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ekm(ATL.xz* self, IDirect3DVertexBuffer9* pT)
    {
        return *(int*)self != (nint)pT;
    }

    /// <summary>
    /// Forwards to GetObjectW and returns its result as an int.
    /// </summary>
    internal static unsafe int GetObject(void* h, int c, void* pv)
    {
        return (int)GetObjectW(h, c, pv);
    }

    internal static unsafe ATL.yh* ell(ATL.yh* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe IReferenceClock* eln(ATL.zb* self)
    {
        return (IReferenceClock*)(*(int*)self);
    }

    internal static unsafe IReferenceClock** elo(ATL.zb* self)
    {
        return (IReferenceClock**)self;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool elp(ATL.zb* self, IReferenceClock* pT)
    {
        return *(int*)self != (nint)pT;
    }

    internal static unsafe ATL.zd* els(ATL.zc* self)
    {
        return (ATL.zd*)(*(int*)self);
    }

    internal static unsafe ATL.yj* elt(ATL.yj* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe ISampleGrabber** elv(ATL.ze* self)
    {
        return (ISampleGrabber**)self;
    }

    internal static unsafe ATL.zf* elw(ATL.ze* self)
    {
        return (ATL.zf*)(*(int*)self);
    }

    internal static unsafe ATL.zh* elz(ATL.zg* self)
    {
        return (ATL.zh*)(*(int*)self);
    }

    internal static unsafe IDvdInfo2* emc(ATL.zi* self)
    {
        return (IDvdInfo2*)(*(int*)self);
    }

    internal static unsafe ATL.zj* emd(ATL.zi* self)
    {
        return (ATL.zj*)(*(int*)self);
    }

    internal static unsafe ATL.zl* emg(ATL.zk* self)
    {
        return (ATL.zl*)(*(int*)self);
    }

    internal static unsafe ATL.yq* emh(ATL.yq* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe ATL.zn* emk(ATL.zm* self)
    {
        return (ATL.zn*)(*(int*)self);
    }

    internal static unsafe ATL.zp* emn(ATL.zo* self)
    {
        return (ATL.zp*)(*(int*)self);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool emo(ATL.zo* self, IMediaSeeking* pT)
    {
        return *(int*)self != (nint)pT;
    }

    internal static unsafe ATL.yv* emp(ATL.yv* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe INPVRTSReader** emr(ATL.zq* self)
    {
        return (INPVRTSReader**)self;
    }

    internal static unsafe ATL.zr* ems(ATL.zq* self)
    {
        return (ATL.zr*)(*(int*)self);
    }
}
