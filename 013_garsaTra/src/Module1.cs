/*
 * Backs a device-watching component with pointer-level helpers and runs the module's own start-up,
 * shutdown and locking. Most methods act on raw storage: a handle, iterator or buffer is an 8-byte
 * pointer at the start of its holder, and map and set nodes keep their value at a fixed offset.
 * Allocation helpers share one pattern that guards the size multiplication and reports failure
 * through che(). A lazily built detector stored in aiv receives window messages through
 * DeviceWindowProc. Start-up keeps a GCHandle-held error message that names the stage that failed,
 * a shared counter bal that decides when cep() runs on unload, and a reference-counted lock that
 * the exit-list set-up needs.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using c;
using garsaTra.Internal;

internal partial class Module1
{
  /// <summary>
  /// Every static here carries FixedAddressValueType, so its storage keeps one address for its
  /// whole lifetime and native code can hold a pointer to it. ResetNativeInitState puts this state
  /// back to JustInitialized.
  /// </summary>
  [FixedAddressValueType]
  internal static Progress.State nativeInitState;
  /// <summary>
  /// ResetDefaultDomainFlag sets this to false.
  /// </summary>
  [FixedAddressValueType]
  internal static bool defaultDomainFlag;
  /// <summary>
  /// ResetProcessInitState puts this back to JustInitialized.
  /// </summary>
  [FixedAddressValueType]
  internal static Progress.State processInitState;
  /// <summary>
  /// ResetDomainInitState puts this back to JustInitialized.
  /// </summary>
  [FixedAddressValueType]
  internal static Progress.State domainInitState;
  /// <summary>
  /// OnDomainUnload sets this to 1 with Interlocked.Exchange and continues only if the old value
  /// was 0, so at most one unload pass runs until ResetUninitializeStarted clears it.
  /// </summary>
  [FixedAddressValueType]
  internal static int uninitializeStarted;
  /// <summary>
  /// While this is zero, OnDomainUnload returns at once and does no cleanup.
  /// ResetUninitializeRegistered sets it back to zero.
  /// </summary>
  [FixedAddressValueType]
  internal static int uninitializeRegistered;
  [FixedAddressValueType]
  internal static Progress.State vtableInitState;
  /// <summary>
  /// _initatexit_app_domain sets this to 32: its 256-byte block holds 32 slots of 8 bytes each.
  /// </summary>
  [FixedAddressValueType]
  internal static ulong __exit_list_size_app_domain;
  /// <summary>
  /// Holds the EncodePointer form of the block's start, so DecodePointer must be applied before the
  /// block is read. _initatexit_app_domain copies the same value into the end pointer, which marks
  /// an empty list.
  /// </summary>
  [FixedAddressValueType]
  internal static unsafe delegate*<void>* __onexitbegin_app_domain;
  [FixedAddressValueType]
  internal static unsafe delegate*<void>* __onexitend_app_domain;
  /// <summary>
  /// Number of AddLockReference calls not yet matched by ReleaseLockReference. When it drops to 0,
  /// cfe() runs.
  /// </summary>
  [FixedAddressValueType]
  internal static int lockRefCount;
  /// <summary>
  /// When this is non-null, GetLockHandle reads it as a GCHandle. SetLockObject sets it to null
  /// before calling cfc.
  /// </summary>
  [FixedAddressValueType]
  internal static unsafe void* lockHandle;

  /// <summary>
  /// Reverses EncodePointer for this process. The exit-list pointers built by the _initatexit
  /// methods are kept encoded, so they must pass through here before use.
  /// </summary>
  [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
  [SecurityCritical]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* DecodePointer(void* pointer);

  /// <summary>
  /// Encodes a pointer value for this process. The _initatexit methods store the 256-byte exit-list
  /// block only in this form.
  /// </summary>
  [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
  [SecurityCritical]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* EncodePointer(void* pointer);

  /// <summary>
  /// Returns the empty value for a plain handle: -1, whatever handle is passed in. InvalidateHandle
  /// uses this overload to mark a holder as empty.
  /// </summary>
  internal static unsafe void* EmptyHandle(void* handle) => (void*)-1L;

  /// <summary>
  /// For preparsed-data pointers the empty value is null, not -1.
  /// </summary>
  internal static unsafe _HIDP_PREPARSED_DATA* EmptyHandle(_HIDP_PREPARSED_DATA* data) => (_HIDP_PREPARSED_DATA*)0L;

  /// <summary>
  /// For window pointers the empty value is null as well.
  /// </summary>
  internal static unsafe HWND__* EmptyHandle(HWND__* window) => (HWND__*)0L;

  /// <summary>
  /// Exchanges the two stored handles through a temporary, so each slot ends with the other's
  /// value. Both pointers must be valid.
  /// </summary>
  internal static unsafe void SwapHandles(void** h1, void** h2)
  {
    void* voidPtr = *(void**) h1;
    *(void**) h1 = *(void**) h2;
    *(void**) h2 = voidPtr;
  }

  /// <summary>
  /// The same three-step exchange for preparsed-data pointers.
  /// </summary>
  internal static unsafe void SwapHandles(_HIDP_PREPARSED_DATA** p1, _HIDP_PREPARSED_DATA** p2)
  {
    _HIDP_PREPARSED_DATA* preparsedDataPtr = *(_HIDP_PREPARSED_DATA**) p1;
    *(_HIDP_PREPARSED_DATA**) p1 = *(_HIDP_PREPARSED_DATA**) p2;
    *(_HIDP_PREPARSED_DATA**) p2 = preparsedDataPtr;
  }

  /// <summary>
  /// The same three-step exchange for window pointers.
  /// </summary>
  internal static unsafe void SwapHandles(HWND__** hw1, HWND__** hw2)
  {
    HWND__* hwnd1 = *(HWND__**) hw1;
    *(HWND__**) hw1 = *(HWND__**) hw2;
    *(HWND__**) hw2 = hwnd1;
  }

  /// <summary>
  /// Reads the first two bytes of the handler as an unsigned 16-bit value. No other field is
  /// touched.
  /// </summary>
  internal static unsafe ushort GetHandlerTag(USBHandler* handler) => *(ushort*) handler;

  /// <summary>
  /// Allocates a normal GCHandle to the delegate, which keeps it from being collected while native
  /// code holds only the raw value. The handle's pointer-sized value goes into the holder's first 8
  /// bytes. Each call must be matched by one FreeCallbackHandle on the same holder.
  /// </summary>
  internal static unsafe bm* AllocCallbackHandle(bm* holder, DeviceChangeCallbackDelegate callback)
  {
    *(long*) holder = (long) ((IntPtr) GCHandle.Alloc((object) callback)).ToPointer();
    return holder;
  }

  /// <summary>
  /// Rebuilds the GCHandle from the holder's first 8 bytes and frees it, which lets the delegate be
  /// collected. The slot is then zeroed so the freed value is not kept around.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeCallbackHandle(bm* holder)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(long*) holder);
    gcHandle.Free();
    *(long*) holder = 0L;
  }

  /// <summary>
  /// Returns the pointer kept in the holder's first 8 bytes, without changing it.
  /// </summary>
  internal static unsafe void* GetHandleValue(bn* holder) => *(void**) holder;

  /// <summary>
  /// Tears the buffer down by handing it to bfi.
  /// </summary>
  internal static unsafe void DestroyByteBuffer(std.bq* buffer) => bfi(buffer);

  /// <summary>
  /// Adds the position to the base pointer kept in the buffer's first 8 bytes. For example, base
  /// 0x1000 and position 5 give 0x1005. No range check is made, so callers must keep position
  /// inside the buffer.
  /// </summary>
  internal static unsafe byte* ByteBufferAt(std.bq* buffer, ulong position) => (byte*) (*(long*) buffer + (long) position);

  internal static unsafe std.bt* PassByteAllocator(std.bt* allocator) => allocator;

  /// <summary>
  /// Builds a flag word from the mode bits. Bit 1 clear sets 4, bit 2 clear sets 2, bit 8 sets 8,
  /// and bit 4 sets 16. For example, mode 9 (1|8) gives 2|8 = 10, and mode 0 gives 4|2 = 6. The
  /// stream argument is not read.
  /// </summary>
  internal static unsafe int TranslateOpenMode(std.bo* stream, int mode)
  {
    int num = 0;
    int flags = (mode & 1) == 0 ? 4 : num;
    if ((mode & 2) == 0)
      flags |= 2;
    if ((mode & 8) != 0)
      flags |= 8;
    if ((mode & 4) != 0)
      flags |= 16;
    return flags;
  }

  /// <summary>
  /// Copies the buffer's base pointer into the iterator slot and returns that slot, so the first
  /// element is the begin position.
  /// </summary>
  internal static unsafe std.bv* ByteBufferBegin(std.bq* buffer, std.bv* result)
  {
    *(long*) result = *(long*) buffer;
    return result;
  }

  /// <summary>
  /// Bytes need no per-element teardown, so nothing is done for the range.
  /// </summary>
  internal static unsafe void DestroyByteRange(std.bq* buffer, byte* first, byte* last)
  {
  }

  /// <summary>
  /// Returns the caller's result slot unchanged. The buffer supplies no allocator state.
  /// </summary>
  internal static unsafe std.bw* SelectByteAllocator(std.bu* buffer, std.bw* result) => result;

  internal static unsafe void DeallocateBytes(std.bw* allocator, byte* ptr, ulong count) => delete((void*) ptr);

  /// <summary>
  /// No size cap applies beyond the 64-bit range: one byte per element means count bytes can never
  /// overflow.
  /// </summary>
  internal static unsafe ulong ByteBufferMaxSize(std.bq* buffer) => ulong.MaxValue;

  internal static unsafe void DeallocateBytes(std.bt* allocator, byte* ptr, ulong count) => delete((void*) ptr);

  internal static unsafe std.bw* PassByteWriteAllocator(std.bw* allocator) => allocator;

  /// <summary>
  /// An iterator here is just the element pointer in the slot's first 8 bytes. The container
  /// argument is not stored.
  /// </summary>
  internal static unsafe std.bv* InitByteIterator(std.bv* iterator, byte* ptr, std._Container_base0* container)
  {
    *(long*) iterator = (long) ptr;
    return iterator;
  }

  /// <summary>
  /// Moves the pointer by a signed number of bytes. For example, 0x1005 moved by -5 gives 0x1000.
  /// </summary>
  internal static unsafe std.bv* AdvanceByteIterator(std.bv* iterator, long offset)
  {
    *(long*) iterator = *(long*) iterator + offset;
    return iterator;
  }

  /// <summary>
  /// Two iterators are equal exactly when their stored pointers are equal.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool ByteIteratorsEqual(std.bd* left, std.bd* right) => *(long*) left == *(long*) right;

  /// <summary>
  /// The negation of ByteIteratorsEqual.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool ByteIteratorsDiffer(std.bd* left, std.bd* right) => *(long*) left != *(long*) right;

  internal static unsafe byte* AllocateBytes(std.bw* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      voidPtr = @new(count);
      if (voidPtr == null)
      {
        che();
        return (byte*) null;
      }
    }
    return (byte*) voidPtr;
  }

  /// <summary>
  /// Same bound as ByteBufferMaxSize: one byte per element.
  /// </summary>
  internal static unsafe ulong ByteAllocatorMaxSize(std.bw* allocator) => ulong.MaxValue;

  /// <summary>
  /// Same single-pointer layout as InitByteIterator, for read-only iterators.
  /// </summary>
  internal static unsafe std.bd* InitConstByteIterator(std.bd* iterator, byte* ptr, std._Container_base0* container)
  {
    *(long*) iterator = (long) ptr;
    return iterator;
  }

  /// <summary>
  /// Moves the read-only iterator by a signed byte offset, as AdvanceByteIterator does.
  /// </summary>
  internal static unsafe std.bd* AdvanceConstByteIterator(std.bd* iterator, long offset)
  {
    *(long*) iterator = *(long*) iterator + offset;
    return iterator;
  }

  /// <summary>
  /// Performs no check at all: the two iterators are not compared.
  /// </summary>
  internal static unsafe void CheckByteIterators(std.bd* iterator, std.bd* other)
  {
  }

  /// <summary>
  /// Same allocation rule as the other AllocateBytes overloads: zero gives null, and failure calls
  /// che() and gives null.
  /// </summary>
  internal static unsafe byte* AllocateBytes(std.bt* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      voidPtr = @new(count);
      if (voidPtr == null)
      {
        che();
        return (byte*) null;
      }
    }
    return (byte*) voidPtr;
  }

  internal static unsafe ulong ByteAllocatorMaxSize(std.bt* allocator) => ulong.MaxValue;

  internal static unsafe ulong ByteAllocatorLimit(std.bt* allocator) => ulong.MaxValue;

  /// <summary>
  /// Nothing to destroy for bytes. The range and allocator are not touched.
  /// </summary>
  internal static unsafe void DestroyBytes(byte* first, byte* last, std.bw* allocator)
  {
  }

  /// <summary>
  /// The hint pointer is not used. Only count decides the size of the block.
  /// </summary>
  internal static unsafe byte* AllocateBytes(ulong count, byte* hint)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      voidPtr = @new(count);
      if (voidPtr == null)
      {
        che();
        return (byte*) null;
      }
    }
    return (byte*) voidPtr;
  }

  /// <summary>
  /// Returns null whatever value is passed in.
  /// </summary>
  internal static unsafe byte* NullBytePointer(byte* value) => (byte*) null;

  /// <summary>
  /// Returns a fresh tag value. Its type picks the DestroyBytes overload that takes a category.
  /// </summary>
  internal static unsafe std._Scalar_ptr_iterator_tag ByteIteratorCategory(byte* first, byte* last) => new std._Scalar_ptr_iterator_tag();

  /// <summary>
  /// Byte elements need no teardown, so this overload does nothing either.
  /// </summary>
  internal static unsafe void DestroyBytes(byte* first, byte* last, std.bw* allocator, std._Scalar_ptr_iterator_tag category)
  {
  }

  internal static unsafe void AdoptIteratorOwner(std._Iterator_base0* iterator, void* owner)
  {
  }

  /// <summary>
  /// Goes through byte so that a char with value 0xFF gives 255, not -1. This keeps every real char
  /// apart from EofValue's -1.
  /// </summary>
  internal static unsafe int CharToInt(sbyte* c) => (byte) *c;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool CharsEqual(sbyte* left, sbyte* right) => *left == *right;

  /// <summary>
  /// Keeps only the low 8 bits. For example, 0x141 gives 0x41.
  /// </summary>
  internal static unsafe sbyte IntToChar(int* meta) => (sbyte) *meta;

  /// <summary>
  /// Maps the end-of-input value -1 to 0 and returns any other value as it is. For example, -1
  /// gives 0 and 65 gives 65.
  /// </summary>
  internal static unsafe int NotEof(int* meta) => *meta != -1 ? *meta : 0;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IntsEqual(int* left, int* right) => *left == *right;

  /// <summary>
  /// The end-of-input value that NotEof and CharToInt are built around.
  /// </summary>
  internal static int EofValue() => -1;

  /// <summary>
  /// Allocators here carry no state, so assignment only returns the left side.
  /// </summary>
  [SpecialName]
  internal static unsafe std.dg* WideAllocator(std.dg* allocator, std.dg* other) => allocator;

  [SpecialName]
  internal static unsafe std.dr* NarrowAllocator(std.dr* allocator, std.dr* other) => allocator;

  internal static unsafe void ReleaseFacet(std.eu* facet)
  {
  }

  /// <summary>
  /// Returns the first int stored in the error code.
  /// </summary>
  internal static unsafe int ErrorCodeValue(std.error_code* code) => *(int*) code;

  /// <summary>
  /// Categories are compared by address, not content, so only the same instance counts as equal.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool SameErrorCategory(std.error_category* category, std.error_category* other) => (IntPtr) category == (IntPtr) other;

  /// <summary>
  /// Returns the first int stored in the condition, as ErrorCodeValue does.
  /// </summary>
  internal static unsafe int ErrorConditionValue(std.error_condition* condition) => *(int*) condition;

  /// <summary>
  /// All three Destroy...Error methods treat the object as its exception base and hand it to cgs.
  /// </summary>
  internal static unsafe void DestroyIosFailure(std.ios_base.failure* failure) => cgs((std.exception*) failure);

  internal static unsafe void DestroySystemError(std.system_error* error) => cgs((std.exception*) error);

  internal static unsafe void DestroyRuntimeError(std.runtime_error* error) => cgs((std.exception*) error);

  internal static unsafe std.bf* PassString(std.bf* text) => text;

  /// <summary>
  /// Passes true and 0 to bko together with the string.
  /// </summary>
  internal static unsafe void DestroyString(std.bf* text) => bko(text, true, 0UL);

  /// <summary>
  /// A count of zero returns the destination at once without calling memmove. Otherwise memmove
  /// copies count bytes and allows the two ranges to overlap.
  /// </summary>
  internal static unsafe sbyte* CopyChars(sbyte* destination, sbyte* source, ulong count) => count == 0UL ? destination : (sbyte*) memmove((void*) destination, (void*) source, count);

  /// <summary>
  /// No per-element cap beyond 64 bits: elements are single bytes.
  /// </summary>
  internal static unsafe ulong NarrowAllocatorMaxSize(std.dr* allocator) => ulong.MaxValue;

  internal static unsafe ulong NarrowAllocatorLimit(std.dr* allocator) => ulong.MaxValue;

  internal static unsafe ulong NarrowAllocatorMaxSize(std.ds* allocator) => ulong.MaxValue;

  /// <summary>
  /// One below ulong.MaxValue.
  /// </summary>
  internal static unsafe ulong StringMaxSize(std.bf* text) => 18446744073709551614UL;

  /// <summary>
  /// The same null-on-zero and che()-on-failure rule as AllocateBytes, for narrow chars. The hint
  /// is ignored.
  /// </summary>
  internal static unsafe sbyte* AllocateChars(ulong count, sbyte* hint)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      voidPtr = @new(count);
      if (voidPtr == null)
      {
        che();
        return (sbyte*) null;
      }
    }
    return (sbyte*) voidPtr;
  }

  /// <summary>
  /// The same allocation rule, for the dr allocator.
  /// </summary>
  internal static unsafe sbyte* AllocateChars(std.dr* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      voidPtr = @new(count);
      if (voidPtr == null)
      {
        che();
        return (sbyte*) null;
      }
    }
    return (sbyte*) voidPtr;
  }

  /// <summary>
  /// The same allocation rule, for the ds allocator.
  /// </summary>
  internal static unsafe sbyte* AllocateChars(std.ds* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      voidPtr = @new(count);
      if (voidPtr == null)
      {
        che();
        return (sbyte*) null;
      }
    }
    return (sbyte*) voidPtr;
  }

  /// <summary>
  /// This placement form allocates nothing and returns the address it was given. Its matching
  /// delete below does nothing.
  /// </summary>
  internal static unsafe void* @new(ulong size, void* where) => where;

  /// <summary>
  /// This is what the Construct... finally blocks call when a store fails. Since the memory belongs
  /// to the caller, nothing is freed.
  /// </summary>
  internal static unsafe void delete(void* pointer, void* where)
  {
  }

  /// <summary>
  /// Stores the 8-byte pointer from value into the slot when the slot is non-null, and skips the
  /// store when it is null. The flag turns true only after the store, so if the store throws, the
  /// finally block runs the empty placement delete before the exception carries on.
  /// </summary>
  internal static unsafe void ConstructCharPointer(std.dr* allocator, sbyte** ptr, sbyte** value)
  {
    sbyte** pointer = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) pointer, (void*) ptr);
    }
  }

  /// <summary>
  /// Same store as ConstructCharPointer, for the copy case.
  /// </summary>
  internal static unsafe void ConstructCharPointerCopy(std.dr* allocator, sbyte** ptr, sbyte** value)
  {
    sbyte** pointer = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) pointer, (void*) ptr);
    }
  }

  internal static unsafe sbyte** PassCharPointer(sbyte** value) => value;

  /// <summary>
  /// Same guarded store, for the ds allocator.
  /// </summary>
  internal static unsafe void ConstructCharPointer(std.ds* allocator, sbyte** ptr, sbyte** value)
  {
    sbyte** pointer = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) pointer, (void*) ptr);
    }
  }

  /// <summary>
  /// A pointer slot holds no resources, so destroying it does nothing.
  /// </summary>
  internal static unsafe void DestroyCharPointer(std.dr* allocator, sbyte** ptr)
  {
  }

  internal static unsafe void ReleaseCharPointer(std.dr* allocator, sbyte** ptr)
  {
  }

  internal static unsafe void DestroyCharPointer(std.ds* allocator, sbyte** ptr)
  {
  }

  internal static unsafe void DeallocateChars(std.dr* allocator, sbyte* ptr, ulong count) => delete((void*) ptr);

  internal static unsafe void DeallocateChars(std.ds* allocator, sbyte* ptr, ulong count) => delete((void*) ptr);

  internal static unsafe std.dr* NarrowAllocator(std.dr* allocator) => allocator;

  internal static unsafe std.ds* RebindAllocator(std.ds* allocator) => allocator;

  /// <summary>
  /// Returns the result slot unchanged. The owner supplies no allocator state.
  /// </summary>
  internal static unsafe std.ds* SelectAllocator(std.dv* owner, std.ds* result) => result;

  internal static unsafe void AssignChar(sbyte* left, sbyte* right) => *left = *right;

  internal static unsafe sbyte* PassChar(sbyte* value) => value;

  /// <summary>
  /// Same arithmetic as ByteBufferAt: base pointer plus position, with no range check.
  /// </summary>
  internal static unsafe byte* ByteBufferElement(std.bq* buffer, ulong position) => (byte*) (*(long*) buffer + (long) position);

  /// <summary>
  /// Calls chh with 2048 and 3584. UseDec uses the same 3584 with a different first value. The
  /// stream is returned so that calls can be chained.
  /// </summary>
  internal static unsafe std.ios_base* UseHex(std.ios_base* iosBase)
  {
    chh(iosBase, 2048, 3584);
    return iosBase;
  }

  /// <summary>
  /// Calls blh with 0 and ulong.MaxValue as the last two arguments. AssignStringCopy does exactly
  /// the same.
  /// </summary>
  internal static unsafe std.bf* AssignString(std.bf* text, std.bf* other) => blh(text, other, 0UL, ulong.MaxValue);

  internal static unsafe std.bf* AssignStringCopy(std.bf* text, std.bf* other) => blh(text, other, 0UL, ulong.MaxValue);

  /// <summary>
  /// Wraps the runtime's _localtime64_s, which fills time from the 64-bit seconds value and returns
  /// 0 on success or an error code on failure.
  /// </summary>
  internal static unsafe int LocalTime(tm* time, long* seconds) => _localtime64_s(time, seconds);

  /// <summary>
  /// Wraps _time64. It returns the current time in seconds and also writes it through seconds when
  /// that pointer is non-null.
  /// </summary>
  internal static unsafe long CurrentTime(long* seconds) => _time64(seconds);

  internal static unsafe std.ds* RebindAllocator(std.ds* allocator, std.dr* other) => allocator;

  internal static unsafe std.dr* SelectNarrowAllocator(std.dr* allocator, std.dr* result) => result;

  internal static unsafe std.dr* CopyNarrowAllocator(std.dr* allocator, std.dr* other) => allocator;

  internal static unsafe std.ds* SelectAllocator(std.ds* allocator, std.ds* result) => result;

  /// <summary>
  /// The count is in 2-byte chars, so it is doubled for memmove. For example, 10 chars copy 20
  /// bytes. Overlapping ranges are allowed.
  /// </summary>
  internal static unsafe char* wmemmove(char* destination, char* source, ulong count) => (char*) memmove((void*) destination, (void*) source, count * 2UL);

  /// <summary>
  /// Copies the exception pointer into target through __ExceptionPtrCopy and returns target for
  /// chaining.
  /// </summary>
  [SpecialName]
  internal static unsafe std.exception_ptr* AssignExceptionPtr(std.exception_ptr* target, std.exception_ptr* source)
  {
    __ExceptionPtrCopy((void*) target, (void*) source);
    return target;
  }

  /// <summary>
  /// Like wmemmove, but a zero count returns the destination without calling memmove.
  /// </summary>
  internal static unsafe char* CopyWideChars(char* destination, char* source, ulong count) => count == 0UL ? destination : (char*) memmove((void*) destination, (void*) source, count * 2UL);

  /// <summary>
  /// Copies the 16-bit value as a short, one whole wide char.
  /// </summary>
  internal static unsafe void AssignWideChar(char* left, char* right) => *(short*) left = *(short*) right;

  /// <summary>
  /// Does nothing: no iterator bookkeeping is kept.
  /// </summary>
  internal static unsafe void OrphanIterators(std._Iterator_base12* iterator)
  {
  }

  /// <summary>
  /// Returns entry unchanged. Nothing is copied from other.
  /// </summary>
  [SpecialName]
  internal static unsafe std.fo* AssignLocaleEntry(std.fo* entry, std.fo* other) => entry;

  /// <summary>
  /// Passes true and 0 to bmu, as DestroyString does with bko.
  /// </summary>
  internal static unsafe void DestroyWideString(std.bg* text) => bmu(text, true, 0UL);

  internal static unsafe std.dg* WideAllocator(std.dg* allocator) => allocator;

  internal static unsafe std.dh* SelectWideAllocator(std.dk* owner, std.dh* result) => result;

  internal static unsafe std.dh* SelectWideAllocator(std.dh* allocator, std.dh* result) => result;

  /// <summary>
  /// One below the wide allocator limit of 9223372036854775807, so count times 2 bytes plus room
  /// stays inside 64 bits.
  /// </summary>
  internal static unsafe ulong WideStringMaxSize(std.bg* text) => 9223372036854775806UL;

  internal static unsafe std.dh* WideNodeAllocator(std.dh* allocator) => allocator;

  internal static unsafe std.dh* WideNodeAllocator(std.dh* allocator, std.dg* other) => allocator;

  /// <summary>
  /// Frees with delete. The count is ignored.
  /// </summary>
  internal static unsafe void DeallocateWideChars(std.dh* allocator, char* ptr, ulong count) => delete((void*) ptr);

  internal static unsafe std.dg* CopyWideAllocator(std.dg* allocator, std.dg* other) => allocator;

  internal static unsafe std.dg* PickWideAllocator(std.dg* allocator, std.dg* result) => result;

  internal static unsafe void DeallocateWideChars(std.dg* allocator, char* ptr, ulong count) => delete((void*) ptr);

  /// <summary>
  /// 9223372036854775807 is the largest count whose doubling fits in 64 bits: times 2 it gives
  /// 18446744073709551614. A larger count leaves the pointer null and takes the che() path instead
  /// of wrapping into a small block. A zero count returns null.
  /// </summary>
  internal static unsafe char* AllocateWideChars(std.dh* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 9223372036854775807UL)
        voidPtr = @new(count * 2UL);
      if (voidPtr == null)
      {
        che();
        return (char*) null;
      }
    }
    return (char*) voidPtr;
  }

  /// <summary>
  /// The same bound that AllocateWideChars checks before doubling.
  /// </summary>
  internal static unsafe ulong WideAllocatorMaxSize(std.dh* allocator) => 9223372036854775807UL;

  /// <summary>
  /// The same overflow-guarded allocation, for the dg allocator.
  /// </summary>
  internal static unsafe char* AllocateWideChars(std.dg* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 9223372036854775807UL)
        voidPtr = @new(count * 2UL);
      if (voidPtr == null)
      {
        che();
        return (char*) null;
      }
    }
    return (char*) voidPtr;
  }

  /// <summary>
  /// The same doubling bound as for the dh allocator.
  /// </summary>
  internal static unsafe ulong WideAllocatorMaxSize(std.dg* allocator) => 9223372036854775807UL;

  internal static unsafe ulong WideAllocatorLimit(std.dg* allocator) => 9223372036854775807UL;

  /// <summary>
  /// Copies the 8-byte pointer into a non-null slot. If the store throws, the finally block runs
  /// the empty placement delete.
  /// </summary>
  internal static unsafe void ConstructWidePointer(std.dh* allocator, char** ptr, char** value)
  {
    char** chPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) chPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// A pointer slot needs no teardown.
  /// </summary>
  internal static unsafe void DestroyWidePointer(std.dh* allocator, char** ptr)
  {
  }

  internal static unsafe char* PassWideChar(char* value) => value;

  /// <summary>
  /// The same guarded allocation of 2-byte chars. The hint is ignored.
  /// </summary>
  internal static unsafe char* AllocateWideChars(ulong count, char* hint)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 9223372036854775807UL)
        voidPtr = @new(count * 2UL);
      if (voidPtr == null)
      {
        che();
        return (char*) null;
      }
    }
    return (char*) voidPtr;
  }

  internal static unsafe char** PassWidePointer(char** value) => value;

  /// <summary>
  /// The same guarded pointer store, for the dg allocator.
  /// </summary>
  internal static unsafe void ConstructWidePointer(std.dg* allocator, char** ptr, char** value)
  {
    char** chPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) chPtr, (void*) ptr);
    }
  }

  internal static unsafe void DestroyWidePointer(std.dg* allocator, char** ptr)
  {
  }

  /// <summary>
  /// The copy form of ConstructWidePointer, with an identical body.
  /// </summary>
  internal static unsafe void ConstructWidePointerCopy(std.dg* allocator, char** ptr, char** value)
  {
    char** chPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) chPtr, (void*) ptr);
    }
  }

  internal static unsafe void ReleaseWidePointer(std.dg* allocator, char** ptr)
  {
  }

  /// <summary>
  /// Message 537 is passed on to bol with wParam and lParam, but only after the detector in aiv
  /// exists. Every message, 537 included, then goes to DefWindowProcW, whose result is returned, so
  /// default handling always runs as well.
  /// </summary>
  internal static unsafe long DeviceWindowProc(HWND__* hwnd, uint uMsg, ulong wParam, long lParam)
  {
    if (uMsg == 537U && aiv != null)
      bol(aiv, wParam, lParam);
    return DefWindowProcW(hwnd, uMsg, wParam, lParam);
  }

  internal static unsafe USBDetector* GetDetector()
  {
    if (aiv == null)
    {
      USBDetector* usbDetectorPtr = (USBDetector*) @new(56UL);
      bool flag = false;
      USBDetector* usbDetector;
      try
      {
        usbDetector = usbDetectorPtr != null ? boe(usbDetectorPtr) : (USBDetector*) null;
        flag = true;
      }
      finally
      {
        if (!flag)
          delete((void*) usbDetectorPtr);
      }
      aiv = usbDetector;
    }
    return aiv;
  }

  /// <summary>
  /// Copies the pointer kept at the start of the map into result. That pointer is the node the
  /// begin iterator starts from.
  /// </summary>
  internal static unsafe std.iz* HandlerMapBegin(std.iy* map, std.iz* result)
  {
    *(long*) result = *(long*) map;
    return result;
  }

  /// <summary>
  /// Passes the holder to bow without storing anything new.
  /// </summary>
  internal static unsafe void ResetWindow(ja* holder) => bow(holder);

  /// <summary>
  /// Calls bow while the old window is still stored, and only then writes the new one. In the other
  /// order bow would see the new window.
  /// </summary>
  internal static unsafe void ResetWindow(ja* holder, HWND__* window)
  {
    bow(holder);
    *(long*) holder = (long) window;
  }

  /// <summary>
  /// Reads the window pointer kept in the holder's first 8 bytes.
  /// </summary>
  internal static unsafe HWND__* GetWindow(ja* holder) => *(HWND__**) holder;

  internal static unsafe void ResetHandle(bn* holder) => bpb(holder);

  /// <summary>
  /// Same order as ResetWindow: bpb runs on the old handle, then the new one is stored.
  /// </summary>
  internal static unsafe void ResetHandle(bn* holder, void* handle)
  {
    bpb(holder);
    *(long*) holder = (long) handle;
  }

  /// <summary>
  /// A map node keeps its value 32 bytes after the node start, after the link fields.
  /// </summary>
  internal static unsafe std.jb* HandlerMapValue(std.iz* iterator) => (std.jb*) (*(long*) iterator + 32L);

  /// <summary>
  /// bqu moves the iterator in place. The same iterator is returned so calls can chain.
  /// </summary>
  internal static unsafe std.iz* NextHandlerMapEntry(std.iz* iterator)
  {
    bqu((std.jk*) iterator);
    return iterator;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool HandlerIteratorsEqual(std.iu* left, std.iu* right) => *(long*) left == *(long*) right;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool HandlerIteratorsDiffer(std.iu* left, std.iu* right) => *(long*) left != *(long*) right;

  /// <summary>
  /// Frees the node whose pointer is kept at the start of the map.
  /// </summary>
  internal static unsafe void FreeHandlerMapNodes(std.jc* map) => delete(*(void**) map);

  internal static unsafe void FreeHandlerMapNodes(std.jd* map) => delete(*(void**) map);

  /// <summary>
  /// Stores whatever node pointer bqm returns for the key into result.
  /// </summary>
  internal static unsafe std.iz* FindHandler(std.iy* map, std.iz* result, std.ix* key)
  {
    *(long*) result = (long) bqm(map, key);
    return result;
  }

  /// <summary>
  /// Reads the link at offset 0 of the node whose address the map keeps in its first 8 bytes.
  /// </summary>
  internal static unsafe std.jg** HandlerMapLeftmost(std.iy* map) => (std.jg**) *(long*) map;

  /// <summary>
  /// Reads the link at offset 16 of that same node.
  /// </summary>
  internal static unsafe std.jg** HandlerMapRightmost(std.iy* map) => (std.jg**) (*(long*) map + 16L);

  /// <summary>
  /// Reads the link at offset 8 of that same node.
  /// </summary>
  internal static unsafe std.jg** HandlerMapRoot(std.iy* map) => (std.jg**) (*(long*) map + 8L);

  internal static unsafe std.je* SelectHandlerAllocator(std.jc* map, std.je* result) => result;

  internal static unsafe std.jf* PassHandlerComparer(std.jf* comparer) => comparer;

  internal static unsafe void FreeHandlerMapNodes(std.jh* map) => delete(*(void**) map);

  internal static unsafe std.ji* SelectHandlerNodeAllocator(std.jh* map, std.ji* result) => result;

  internal static unsafe void DeallocateHandlerNode(std.ji* allocator, std.jg* ptr, ulong count) => delete((void*) ptr);

  /// <summary>
  /// The left link is the first field of a node, so the node's own address serves as a pointer to
  /// it.
  /// </summary>
  internal static unsafe std.jg** HandlerNodeLeft(std.jg* node) => (std.jg**) node;

  /// <summary>
  /// Stores only the node pointer. The list argument is not kept.
  /// </summary>
  internal static unsafe std.iz* InitHandlerIterator(std.iz* iterator, std.jg* node, std.jj* list)
  {
    *(long*) iterator = (long) node;
    return iterator;
  }

  /// <summary>
  /// Same 32-byte offset as HandlerMapValue.
  /// </summary>
  internal static unsafe std.jb* HandlerEntryValue(std.iz* iterator) => (std.jb*) (*(long*) iterator + 32L);

  /// <summary>
  /// The read-only iterator moves through the same bqu routine.
  /// </summary>
  internal static unsafe std.iu* NextHandlerMapEntry(std.iu* iterator)
  {
    bqu((std.jk*) iterator);
    return iterator;
  }

  internal static unsafe std.jg* HandlerIteratorNode(std.jk* iterator) => *(std.jg**) iterator;

  internal static unsafe std.jb* PassHandlerValue(std.jb* value) => value;

  /// <summary>
  /// The key is the first field of the value, so the value's address is returned as the key's.
  /// </summary>
  internal static unsafe std.ix* HandlerKeyOf(std.iy* map, std.jb* value) => (std.ix*) value;

  /// <summary>
  /// Frees one node with delete. No teardown of the node's value is done here.
  /// </summary>
  internal static unsafe void FreeHandlerNode(std.jh* map, std.jg* node) => delete((void*) node);

  internal static unsafe std.ji* PassHandlerNodeAllocator(std.ji* allocator) => allocator;

  internal static unsafe void DeallocateHandlerNode(std.jm* allocator, std.jg* ptr, ulong count) => delete((void*) ptr);

  internal static unsafe std.iu* InitHandlerConstIterator(std.iu* iterator, std.jg* node, std.jj* list)
  {
    *(long*) iterator = (long) node;
    return iterator;
  }

  internal static unsafe std.jb* HandlerConstIteratorValue(std.iu* iterator) => (std.jb*) (*(long*) iterator + 32L);

  internal static unsafe std.jm* PassHandlerAllocator(std.jm* allocator) => allocator;

  internal static unsafe std.jk* InitHandlerIteratorBase(std.jk* iterator, std.jg* node, std.jj* list)
  {
    *(long*) iterator = (long) node;
    return iterator;
  }

  /// <summary>
  /// Map nodes are 48 bytes. 384307168202282325 times 48 is 18446744073709551600, which still fits
  /// in 64 bits, so larger counts are refused rather than allowed to wrap. A refused or failed
  /// request calls che() and returns null. A zero count returns null.
  /// </summary>
  internal static unsafe std.jg* AllocateHandlerNodes(std.ji* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 384307168202282325UL)
        voidPtr = @new(count * 48UL);
      if (voidPtr == null)
      {
        che();
        return (std.jg*) null;
      }
    }
    return (std.jg*) voidPtr;
  }

  /// <summary>
  /// The same 48-byte guarded allocation, for the jm allocator.
  /// </summary>
  internal static unsafe std.jg* AllocateHandlerNodes(std.jm* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 384307168202282325UL)
        voidPtr = @new(count * 48UL);
      if (voidPtr == null)
      {
        che();
        return (std.jg*) null;
      }
    }
    return (std.jg*) voidPtr;
  }

  /// <summary>
  /// Exchanges two single chars through a temporary.
  /// </summary>
  internal static unsafe void SwapChars(sbyte* left, sbyte* right)
  {
    sbyte num = *left;
    *left = *right;
    *right = num;
  }

  internal static unsafe std.jb* ForwardHandlerValue(std.jb* value) => value;

  internal static unsafe void DestroyHandlerValue(std.ji* allocator, std.jb* ptr)
  {
  }

  internal static unsafe std.ix* HandlerKeyOf(std.jb* value) => (std.ix*) value;

  internal static unsafe std.jg** ForwardHandlerNodeLink(std.jg** value) => value;

  internal static unsafe void DestroyHandlerNodeLink(std.ji* allocator, std.jg** ptr)
  {
  }

  /// <summary>
  /// Stores the 8-byte link into a non-null slot. The finally block runs the empty placement delete
  /// only if the store throws.
  /// </summary>
  internal static unsafe void ConstructHandlerNodeLink(std.ji* allocator, std.jg** ptr, std.jg** value)
  {
    std.jg** jgPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) jgPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// The same 48-byte guarded allocation. The hint is ignored.
  /// </summary>
  internal static unsafe std.jg* AllocateHandlerNodes(ulong count, std.jg* hint)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 384307168202282325UL)
        voidPtr = @new(count * 48UL);
      if (voidPtr == null)
      {
        che();
        return (std.jg*) null;
      }
    }
    return (std.jg*) voidPtr;
  }

  /// <summary>
  /// The Forward..., Move... and Pass... methods all return their argument unchanged.
  /// </summary>
  internal static unsafe ushort* ForwardKey(ushort* value) => value;

  internal static unsafe std.ix* ForwardHandlerKey(std.ix* value) => value;

  internal static unsafe USBHandler** ForwardHandler(USBHandler** value) => value;

  internal static unsafe std.jn* ForwardPiecewise(std.jn* value) => value;

  internal static unsafe sbyte* ForwardChar(sbyte* value) => value;

  internal static unsafe void DestroyHandlerValue(std.jm* allocator, std.jb* ptr)
  {
  }

  internal static unsafe void DestroyHandlerNodeLink(std.jm* allocator, std.jg** ptr)
  {
  }

  internal static unsafe std.jg** MoveHandlerNodeLink(std.jg** value) => value;

  /// <summary>
  /// The same guarded link store, for the jm allocator.
  /// </summary>
  internal static unsafe void ConstructHandlerNodeLink(std.jm* allocator, std.jg** ptr, std.jg** value)
  {
    std.jg** jgPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) jgPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// Frees one map node with delete.
  /// </summary>
  internal static unsafe void FreeHandlerNode(std.iy* map, std.jg* node) => delete((void*) node);

  internal static unsafe void FreeHandlerNode(std.jd* map, std.jg* node) => delete((void*) node);

  /// <summary>
  /// A default iterator holds a null node pointer.
  /// </summary>
  internal static unsafe std.iu* InitHandlerConstIterator(std.iu* iterator)
  {
    *(long*) iterator = 0L;
    return iterator;
  }

  /// <summary>
  /// bsg moves the iterator back in place, and the same iterator is returned.
  /// </summary>
  internal static unsafe std.iu* PreviousHandlerMapEntry(std.iu* iterator)
  {
    bsg((std.jk*) iterator);
    return iterator;
  }

  /// <summary>
  /// Default base iterator: null node pointer.
  /// </summary>
  internal static unsafe std.jk* InitHandlerIteratorBase(std.jk* iterator)
  {
    *(long*) iterator = 0L;
    return iterator;
  }

  internal static unsafe std.jb* MoveHandlerValue(std.jb* value) => value;

  internal static unsafe void ReleaseHandlerValue(std.jm* allocator, std.jb* ptr)
  {
  }

  internal static unsafe void ReleaseHandlerNodeLink(std.jm* allocator, std.jg** ptr)
  {
  }

  /// <summary>
  /// The copy form of the guarded link store, with an identical body.
  /// </summary>
  internal static unsafe void ConstructHandlerNodeLinkCopy(std.jm* allocator, std.jg** ptr, std.jg** value)
  {
    std.jg** jgPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) jgPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// The same node count cap that AllocateHandlerNodes checks.
  /// </summary>
  internal static unsafe ulong HandlerMapMaxSize(std.iy* map) => 384307168202282325UL;

  internal static unsafe std.iz* PreviousHandlerMapEntry(std.iz* iterator)
  {
    bsg((std.jk*) iterator);
    return iterator;
  }

  internal static unsafe ulong HandlerMapMaxSize(std.ji* allocator) => 384307168202282325UL;

  internal static unsafe ulong HandlerMapMaxSize(std.jm* allocator) => 384307168202282325UL;

  internal static unsafe ulong HandlerAllocatorLimit(std.jm* allocator) => 384307168202282325UL;

  /// <summary>
  /// Returns the node unchanged. The value is not copied into it here.
  /// </summary>
  internal static unsafe std.jg* FillHandlerNode(std.iy* map, std.jg* node, std.jb* value) => node;

  internal static unsafe std.iz* ForwardHandlerIterator(std.iz* value) => value;

  internal static unsafe bool* ForwardFlag(bool* value) => value;

  internal static unsafe std.iz* MoveHandlerIterator(std.iz* value) => value;

  internal static unsafe std.ix* MoveHandlerKey(std.ix* value) => value;

  /// <summary>
  /// Sets a deadline of the current tick count plus timeoutMS. It then calls bth about every 100 ms
  /// and returns true on the first success, or false once the deadline passes. For example, 1000 ms
  /// allows about ten polls. A timeout of 0 returns false without calling bth.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool WaitForHandler(USBHandler* handler, int timeoutMS)
  {
    uint num = GetTickCount() + (uint) timeoutMS;
    while (GetTickCount() < num)
    {
      if (bth(handler))
        return true;
      Sleep(100U);
    }
    return false;
  }

  /// <summary>
  /// Overwrites the stored handle with -1, the value EmptyHandle gives for plain handles.
  /// </summary>
  internal static unsafe void InvalidateHandle(bn* holder) => *(void**) holder = EmptyHandle(*(void**) holder);

  /// <summary>
  /// Copies the list's stored node pointer into result as the begin position.
  /// </summary>
  internal static unsafe std.ju* CallbackListBegin(std.jx* list, std.ju* result)
  {
    *(long*) result = *(long*) list;
    return result;
  }

  /// <summary>
  /// The buffer is just the data pointer in its first 8 bytes. BufferAt adds a signed index to it,
  /// and FreeBuffer passes it to cgy.
  /// </summary>
  internal static unsafe boost.jy* InitBuffer(boost.jy* buffer, byte* data)
  {
    *(long*) buffer = (long) data;
    return buffer;
  }

  internal static unsafe void FreeBuffer(boost.jy* buffer) => cgy(*(void**) buffer);

  internal static unsafe byte* BufferAt(boost.jy* buffer, long index) => (byte*) (*(long*) buffer + index);

  internal static unsafe byte* BufferData(boost.jy* buffer) => *(byte**) buffer;

  /// <summary>
  /// Default iterator: null node pointer.
  /// </summary>
  internal static unsafe std.ju* InitCallbackIterator(std.ju* iterator)
  {
    *(long*) iterator = 0L;
    return iterator;
  }

  /// <summary>
  /// Callback set nodes also keep their value 32 bytes after the node start. The value there is the
  /// callback pointer itself.
  /// </summary>
  internal static unsafe DeviceChangeNativeCallback** CallbackIteratorValue(std.ju* iterator) => (DeviceChangeNativeCallback**) (*(long*) iterator + 32L);

  /// <summary>
  /// bvc moves the iterator in place.
  /// </summary>
  internal static unsafe std.ju* NextCallback(std.ju* iterator)
  {
    bvc((std.ki*) iterator);
    return iterator;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool CallbackIteratorsDiffer(std.ju* left, std.ju* right) => *(long*) left != *(long*) right;

  /// <summary>
  /// Tears the list down through bvd.
  /// </summary>
  internal static unsafe void DestroyCallbackList(jz* list) => bvd(list);

  /// <summary>
  /// Frees the node whose pointer is kept at the start of the list.
  /// </summary>
  internal static unsafe void FreeCallbackNodes(std.ka* list) => delete(*(void**) list);

  internal static unsafe void FreeCallbackNodes(std.kb* list) => delete(*(void**) list);

  /// <summary>
  /// Reads the link at offset 0 of the list's stored node. Root and rightmost are at offsets 8 and
  /// 16.
  /// </summary>
  internal static unsafe std.kf** CallbackListHead(std.jx* list) => (std.kf**) *(long*) list;

  internal static unsafe std.kd* PassCallbackComparer(std.kd* comparer) => comparer;

  internal static unsafe void FreeCallbackNodes(std.kg* list) => delete(*(void**) list);

  /// <summary>
  /// Exchanges the two data pointers, so each buffer takes over the other's memory.
  /// </summary>
  internal static unsafe void SwapBuffers(boost.jy* first, boost.jy* second)
  {
    byte* numPtr = *(byte**) second;
    *(long*) second = *(long*) first;
    *(long*) first = (long) numPtr;
  }

  /// <summary>
  /// Stores only the node pointer. The list argument is ignored.
  /// </summary>
  internal static unsafe std.ju* InitCallbackIterator(std.ju* iterator, std.kf* node, std.kh* list)
  {
    *(long*) iterator = (long) node;
    return iterator;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool CallbackIteratorsEqual(std.ju* left, std.ju* right) => *(long*) left == *(long*) right;

  /// <summary>
  /// Default base iterator: null node pointer.
  /// </summary>
  internal static unsafe std.ki* InitCallbackIteratorBase(std.ki* iterator)
  {
    *(long*) iterator = 0L;
    return iterator;
  }

  internal static unsafe void ReleaseBufferRange(std.bq* buffer, byte* first, byte* last)
  {
  }

  /// <summary>
  /// Frees a single callback node with delete.
  /// </summary>
  internal static unsafe void FreeCallbackNode(std.kg* list, std.kf* node) => delete((void*) node);

  internal static unsafe std.kf** CallbackNodeLeft(std.kf* node) => (std.kf**) node;

  internal static unsafe std.ki* InitCallbackIteratorBase(std.ki* iterator, std.kf* node, std.kh* list)
  {
    *(long*) iterator = (long) node;
    return iterator;
  }

  internal static unsafe std.kf** CallbackListRightmost(std.jx* list) => (std.kf**) (*(long*) list + 16L);

  internal static unsafe std.kf** CallbackListRoot(std.jx* list) => (std.kf**) (*(long*) list + 8L);

  /// <summary>
  /// Orders callbacks by the numeric value of their pointers, compared as unsigned. For example,
  /// 0x10 sorts before 0x20, so the set keeps one entry per distinct pointer value.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool CallbackLess(std.kc* comparer, DeviceChangeNativeCallback** left, DeviceChangeNativeCallback** right) => (ulong) *(long*) left < (ulong) *(long*) right;

  internal static unsafe std.kc* SelectCallbackComparer(std.ka* list, std.kc* result) => result;

  internal static unsafe std.kj* SelectCallbackNodeAllocator(std.kg* list, std.kj* result) => result;

  internal static unsafe void DeallocateCallbackNode(std.kj* allocator, std.kf* ptr, ulong count) => delete((void*) ptr);

  internal static unsafe std.kf* CallbackIteratorNode(std.ki* iterator) => *(std.kf**) iterator;

  /// <summary>
  /// The stored value is its own key, so the pointer is returned unchanged.
  /// </summary>
  internal static unsafe DeviceChangeNativeCallback** CallbackKeyOf(std.jx* list, DeviceChangeNativeCallback** value) => value;

  internal static unsafe std.kj* PassCallbackNodeAllocator(std.kj* allocator) => allocator;

  internal static unsafe void DeallocateCallbackNode(std.kk* allocator, std.kf* ptr, ulong count) => delete((void*) ptr);

  internal static unsafe DeviceChangeNativeCallback** ForwardCallback(DeviceChangeNativeCallback** value) => value;

  internal static unsafe std.kk* PassCallbackAllocator(std.kk* allocator) => allocator;

  /// <summary>
  /// Callback nodes are 40 bytes. 461168601842738790 times 40 is 18446744073709551600, the largest
  /// product that fits in 64 bits, so larger counts take the che() path.
  /// </summary>
  internal static unsafe std.kf* AllocateCallbackNodes(std.kj* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 461168601842738790UL)
        voidPtr = @new(count * 40UL);
      if (voidPtr == null)
      {
        che();
        return (std.kf*) null;
      }
    }
    return (std.kf*) voidPtr;
  }

  /// <summary>
  /// The same 40-byte guarded allocation, for the kk allocator.
  /// </summary>
  internal static unsafe std.kf* AllocateCallbackNodes(std.kk* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 461168601842738790UL)
        voidPtr = @new(count * 40UL);
      if (voidPtr == null)
      {
        che();
        return (std.kf*) null;
      }
    }
    return (std.kf*) voidPtr;
  }

  /// <summary>
  /// Copies with wcscpy_s into a destination of 260 wide chars, one of which holds the terminator,
  /// so a source of 260 or more chars does not fit. The runtime's error code is returned: 0 on
  /// success.
  /// </summary>
  internal static unsafe int CopyPath(a.km* destination, char* source) => wcscpy_s((char*) destination, 260UL, source);

  /// <summary>
  /// Passes the block to cgy, the same routine FreeBuffer uses.
  /// </summary>
  internal static unsafe void FreeMemory(byte* memory) => cgy((void*) memory);

  internal static unsafe std.bq* ForwardByteBuffer(std.bq* value) => value;

  internal static unsafe byte* ForwardByte(byte* value) => value;

  /// <summary>
  /// Copies one byte into a non-null slot. The empty placement delete runs only if the store
  /// throws.
  /// </summary>
  internal static unsafe void ConstructByte(std.bw* allocator, byte* ptr, byte* value)
  {
    byte* numPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *ptr = *value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) numPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// A null target makes this do nothing. Otherwise one byte is copied.
  /// </summary>
  internal static unsafe void AssignByte(std.bw* allocator, byte* ptr, byte* value)
  {
    if (ptr == null)
      return;
    *ptr = *value;
  }

  internal static unsafe DeviceChangeNativeCallback** MoveCallback(DeviceChangeNativeCallback** value) => value;

  internal static unsafe void DestroyCallback(std.kj* allocator, DeviceChangeNativeCallback** ptr)
  {
  }

  internal static unsafe std.kf** ForwardCallbackNodeLink(std.kf** value) => value;

  internal static unsafe void DestroyCallbackNodeLink(std.kj* allocator, std.kf** ptr)
  {
  }

  /// <summary>
  /// Guarded store of a callback node link into a non-null slot.
  /// </summary>
  internal static unsafe void ConstructCallbackNodeLink(std.kj* allocator, std.kf** ptr, std.kf** value)
  {
    std.kf** kfPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) kfPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// The same 40-byte guarded allocation. The hint is ignored.
  /// </summary>
  internal static unsafe std.kf* AllocateCallbackNodes(ulong count, std.kf* hint)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 461168601842738790UL)
        voidPtr = @new(count * 40UL);
      if (voidPtr == null)
      {
        che();
        return (std.kf*) null;
      }
    }
    return (std.kf*) voidPtr;
  }

  internal static unsafe void PrepareCallbackNode(std.jx* list, std._Nil nil)
  {
  }

  /// <summary>
  /// bxh moves the iterator back in place.
  /// </summary>
  internal static unsafe std.ju* PreviousCallback(std.ju* iterator)
  {
    bxh((std.ki*) iterator);
    return iterator;
  }

  internal static unsafe std.ju* ForwardCallbackIterator(std.ju* value) => value;

  internal static unsafe std.bidirectional_iterator_tag* CallbackIteratorCategory(std.bidirectional_iterator_tag* tag, std.ju* iterator) => tag;

  internal static unsafe byte* MoveByte(byte* value) => value;

  /// <summary>
  /// The same guarded one-byte store, for the bt allocator.
  /// </summary>
  internal static unsafe void ConstructByte(std.bt* allocator, byte* ptr, byte* value)
  {
    byte* numPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *ptr = *value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) numPtr, (void*) ptr);
    }
  }

  internal static unsafe byte* PassByte(byte* value) => value;

  internal static unsafe void AssignByte(std.bt* allocator, byte* ptr, byte* value)
  {
    if (ptr == null)
      return;
    *ptr = *value;
  }

  internal static unsafe DeviceChangeNativeCallback** PassCallback(DeviceChangeNativeCallback** value) => value;

  internal static unsafe void DestroyCallback(std.kk* allocator, DeviceChangeNativeCallback** ptr)
  {
  }

  internal static unsafe std.ju* MoveCallbackIterator(std.ju* value) => value;

  internal static unsafe void DestroyCallbackNodeLink(std.kk* allocator, std.kf** ptr)
  {
  }

  internal static unsafe std.kf** MoveCallbackNodeLink(std.kf** value) => value;

  /// <summary>
  /// The same guarded link store, for the kk allocator.
  /// </summary>
  internal static unsafe void ConstructCallbackNodeLink(std.kk* allocator, std.kf** ptr, std.kf** value)
  {
    std.kf** kfPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) kfPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// The same node count cap that AllocateCallbackNodes checks.
  /// </summary>
  internal static unsafe ulong CallbackListMaxSize(std.jx* list) => 461168601842738790UL;

  /// <summary>
  /// Null-checked one-byte store, the same as AssignByte.
  /// </summary>
  internal static unsafe void StoreByte(std.bt* allocator, byte* ptr, byte* value)
  {
    if (ptr == null)
      return;
    *ptr = *value;
  }

  internal static unsafe ulong CallbackListMaxSize(std.kj* allocator) => 461168601842738790UL;

  internal static unsafe ulong CallbackListMaxSize(std.kk* allocator) => 461168601842738790UL;

  internal static unsafe ulong CallbackAllocatorLimit(std.kk* allocator) => 461168601842738790UL;

  internal static unsafe void ConstructByteCopy(std.bt* allocator, byte* ptr, byte* value)
  {
    byte* numPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *ptr = *value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) numPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// Builds the node by passing the list and the callback pointer to byj.
  /// </summary>
  internal static unsafe std.kf* CreateCallbackNode(std.jx* list, std._Nil nil, DeviceChangeNativeCallback** value) => byj((std.kb*) list, value);

  internal static unsafe void ReleaseCallback(std.kk* allocator, DeviceChangeNativeCallback** ptr)
  {
  }

  internal static unsafe void ReleaseCallbackNodeLink(std.kk* allocator, std.kf** ptr)
  {
  }

  internal static unsafe void ConstructCallbackNodeLinkCopy(std.kk* allocator, std.kf** ptr, std.kf** value)
  {
    std.kf** kfPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) kfPtr, (void*) ptr);
    }
  }

  internal static unsafe void FreeCallbackNode(std.kb* list, std.kf* node) => delete((void*) node);

  /// <summary>
  /// Stores the callback pointer into a non-null slot, with the same finally guard as the other
  /// Construct... methods.
  /// </summary>
  internal static unsafe void ConstructCallback(std.kj* allocator, DeviceChangeNativeCallback** ptr, DeviceChangeNativeCallback** value)
  {
    DeviceChangeNativeCallback** callbackNativeCallbackPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) callbackNativeCallbackPtr, (void*) ptr);
    }
  }

  internal static unsafe void ConstructCallback(std.kk* allocator, DeviceChangeNativeCallback** ptr, DeviceChangeNativeCallback** value)
  {
    DeviceChangeNativeCallback** callbackNativeCallbackPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) callbackNativeCallbackPtr, (void*) ptr);
    }
  }

  internal static unsafe void ConstructCallbackCopy(std.kk* allocator, DeviceChangeNativeCallback** ptr, DeviceChangeNativeCallback** value)
  {
    DeviceChangeNativeCallback** callbackNativeCallbackPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) callbackNativeCallbackPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// The decimal counterpart of UseHex: the same 3584 goes to chh with 512.
  /// </summary>
  internal static unsafe std.ios_base* UseDec(std.ios_base* iosBase)
  {
    chh(iosBase, 512, 3584);
    return iosBase;
  }

  /// <summary>
  /// btf always tears the handler down. Its memory is freed only when bit 0 of flags is set, so
  /// flags 0 destroys it in place and flags 1 destroys and frees it. The handler pointer is
  /// returned either way.
  /// </summary>
  internal static unsafe void* DeleteHandler(USBHandler* handler, uint flags)
  {
    btf(handler);
    if ((flags & 1U) != 0U)
      delete((void*) handler);
    return (void*) handler;
  }

  /// <summary>
  /// Reads aus and clears it before destroying the registrar, so aus never points at one being torn
  /// down. If aus was already null, nothing happens.
  /// </summary>
  internal static unsafe void ReleaseRegistrar()
  {
    USBHandlerRegistrar* handlerRegistrarPtr = aus;
    aus = (USBHandlerRegistrar*) null;
    if (handlerRegistrarPtr == null)
      return;
    byu(handlerRegistrarPtr);
    delete((void*) handlerRegistrarPtr);
  }

  /// <summary>
  /// Same flag rule as DeleteHandler: byu always runs, and delete runs only when bit 0 is set.
  /// </summary>
  internal static unsafe void* DeleteRegistrar(USBHandlerRegistrar* registrar, uint flags)
  {
    byu(registrar);
    if ((flags & 1U) != 0U)
      delete((void*) registrar);
    return (void*) registrar;
  }

  /// <summary>
  /// Copies the map's stored node pointer into result as the begin position.
  /// </summary>
  internal static unsafe std.ku* DeviceMapBegin(std.kt* map, std.ku* result)
  {
    *(long*) result = *(long*) map;
    return result;
  }

  /// <summary>
  /// Device map nodes keep their value 26 bytes after the node start.
  /// </summary>
  internal static unsafe std.kv* DeviceMapValue(std.ku* iterator) => (std.kv*) (*(long*) iterator + 26L);

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool DeviceIteratorsDiffer(std.kr* left, std.kr* right) => *(long*) left != *(long*) right;

  internal static unsafe void FreeDeviceMapNodes(std.kw* map) => delete(*(void**) map);

  internal static unsafe void FreeDeviceMapNodes(std.kx* map) => delete(*(void**) map);

  /// <summary>
  /// Stores whatever node pointer cat returns for the key into result.
  /// </summary>
  internal static unsafe std.ku* FindDevice(std.kt* map, std.ku* result, std.ix* key)
  {
    *(long*) result = (long) cat(map, key);
    return result;
  }

  /// <summary>
  /// The same offsets 0, 8 and 16 of the stored node are used for the device map's leftmost, root
  /// and rightmost links.
  /// </summary>
  internal static unsafe std.la** DeviceMapLeftmost(std.kt* map) => (std.la**) *(long*) map;

  internal static unsafe std.la** DeviceMapRightmost(std.kt* map) => (std.la**) (*(long*) map + 16L);

  internal static unsafe std.la** DeviceMapRoot(std.kt* map) => (std.la**) (*(long*) map + 8L);

  internal static unsafe std.je* SelectDeviceAllocator(std.kw* map, std.je* result) => result;

  internal static unsafe std.kz* PassDeviceComparer(std.kz* comparer) => comparer;

  internal static unsafe void FreeDeviceMapNodes(std.lb* map) => delete(*(void**) map);

  internal static unsafe std.lc* SelectDeviceNodeAllocator(std.lb* map, std.lc* result) => result;

  internal static unsafe void DeallocateDeviceNode(std.lc* allocator, std.la* ptr, ulong count) => delete((void*) ptr);

  internal static unsafe std.la** DeviceNodeLeft(std.la* node) => (std.la**) node;

  internal static unsafe std.ku* InitDeviceIterator(std.ku* iterator, std.la* node, std.ld* list)
  {
    *(long*) iterator = (long) node;
    return iterator;
  }

  internal static unsafe std.kv* DeviceEntryValue(std.ku* iterator) => (std.kv*) (*(long*) iterator + 26L);

  /// <summary>
  /// cbb moves the iterator in place.
  /// </summary>
  internal static unsafe std.kr* NextDevice(std.kr* iterator)
  {
    cbb((std.le*) iterator);
    return iterator;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool DeviceIteratorsEqual(std.kr* left, std.kr* right) => *(long*) left == *(long*) right;

  internal static unsafe std.la* DeviceIteratorNode(std.le* iterator) => *(std.la**) iterator;

  internal static unsafe std.kv* ForwardDeviceValue(std.kv* value) => value;

  /// <summary>
  /// The key is the first field of the value, so the same address is returned.
  /// </summary>
  internal static unsafe std.ix* DeviceKeyOf(std.kt* map, std.kv* value) => (std.ix*) value;

  internal static unsafe void FreeDeviceNode(std.lb* map, std.la* node) => delete((void*) node);

  internal static unsafe std.lc* PassDeviceNodeAllocator(std.lc* allocator) => allocator;

  internal static unsafe void DeallocateDeviceNode(std.lg* allocator, std.la* ptr, ulong count) => delete((void*) ptr);

  internal static unsafe std.kr* InitDeviceConstIterator(std.kr* iterator, std.la* node, std.ld* list)
  {
    *(long*) iterator = (long) node;
    return iterator;
  }

  internal static unsafe std.kv* DeviceConstIteratorValue(std.kr* iterator) => (std.kv*) (*(long*) iterator + 26L);

  internal static unsafe std.lg* PassDeviceAllocator(std.lg* allocator) => allocator;

  internal static unsafe std.le* InitDeviceIteratorBase(std.le* iterator, std.la* node, std.ld* list)
  {
    *(long*) iterator = (long) node;
    return iterator;
  }

  /// <summary>
  /// Device map nodes are 32 bytes. 576460752303423487 times 32 is 18446744073709551584, which fits
  /// in 64 bits, and anything larger is refused through che().
  /// </summary>
  internal static unsafe std.la* AllocateDeviceNodes(std.lc* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 576460752303423487UL)
        voidPtr = @new(count * 32UL);
      if (voidPtr == null)
      {
        che();
        return (std.la*) null;
      }
    }
    return (std.la*) voidPtr;
  }

  /// <summary>
  /// The same 32-byte guarded allocation, for the lg allocator.
  /// </summary>
  internal static unsafe std.la* AllocateDeviceNodes(std.lg* allocator, ulong count)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 576460752303423487UL)
        voidPtr = @new(count * 32UL);
      if (voidPtr == null)
      {
        che();
        return (std.la*) null;
      }
    }
    return (std.la*) voidPtr;
  }

  /// <summary>
  /// Exchanges the two registrar pointers through a temporary.
  /// </summary>
  internal static unsafe void SwapRegistrars(USBHandlerRegistrar** left, USBHandlerRegistrar** right)
  {
    USBHandlerRegistrar* registrarPtr = *(USBHandlerRegistrar**) left;
    *(long*) left = *(long*) right;
    *(long*) right = (long) registrarPtr;
  }

  internal static unsafe std.kv* MoveDeviceValue(std.kv* value) => value;

  internal static unsafe void DestroyDeviceValue(std.lc* allocator, std.kv* ptr)
  {
  }

  internal static unsafe std.ix* DeviceKeyOf(std.kv* value) => (std.ix*) value;

  internal static unsafe std.la** ForwardDeviceNodeLink(std.la** value) => value;

  internal static unsafe void DestroyDeviceNodeLink(std.lc* allocator, std.la** ptr)
  {
  }

  /// <summary>
  /// Guarded store of a device node link into a non-null slot.
  /// </summary>
  internal static unsafe void ConstructDeviceNodeLink(std.lc* allocator, std.la** ptr, std.la** value)
  {
    std.la** laPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) laPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// The same 32-byte guarded allocation. The hint is ignored.
  /// </summary>
  internal static unsafe std.la* AllocateDeviceNodes(ulong count, std.la* hint)
  {
    void* voidPtr = (void*) 0L;
    if (count != 0UL)
    {
      if (count <= 576460752303423487UL)
        voidPtr = @new(count * 32UL);
      if (voidPtr == null)
      {
        che();
        return (std.la*) null;
      }
    }
    return (std.la*) voidPtr;
  }

  internal static unsafe USBHandlerRegistrar** ForwardRegistrar(USBHandlerRegistrar** value) => value;

  internal static unsafe ushort* ForwardDeviceKey(ushort* value) => value;

  internal static unsafe std.bidirectional_iterator_tag* CallbackIteratorCategory(std.bidirectional_iterator_tag* tag, std.iz* iterator) => tag;

  internal static unsafe std.lh* ForwardDevicePiecewise(std.lh* value) => value;

  internal static unsafe void DestroyDeviceValue(std.lg* allocator, std.kv* ptr)
  {
  }

  internal static unsafe void DestroyDeviceNodeLink(std.lg* allocator, std.la** ptr)
  {
  }

  internal static unsafe std.la** MoveDeviceNodeLink(std.la** value) => value;

  /// <summary>
  /// The same guarded link store, for the lg allocator.
  /// </summary>
  internal static unsafe void ConstructDeviceNodeLink(std.lg* allocator, std.la** ptr, std.la** value)
  {
    std.la** laPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) laPtr, (void*) ptr);
    }
  }

  internal static unsafe void FreeDeviceNode(std.kt* map, std.la* node) => delete((void*) node);

  internal static unsafe void FreeDeviceNode(std.kx* map, std.la* node) => delete((void*) node);

  /// <summary>
  /// Default iterator: null node pointer.
  /// </summary>
  internal static unsafe std.kr* InitDeviceConstIterator(std.kr* iterator)
  {
    *(long*) iterator = 0L;
    return iterator;
  }

  /// <summary>
  /// cco moves the iterator back in place.
  /// </summary>
  internal static unsafe std.kr* PreviousDevice(std.kr* iterator)
  {
    cco((std.le*) iterator);
    return iterator;
  }

  internal static unsafe std.le* InitDeviceIteratorBase(std.le* iterator)
  {
    *(long*) iterator = 0L;
    return iterator;
  }

  internal static unsafe std.kv* PassDeviceValue(std.kv* value) => value;

  internal static unsafe void ReleaseDeviceValue(std.lg* allocator, std.kv* ptr)
  {
  }

  internal static unsafe void ReleaseDeviceNodeLink(std.lg* allocator, std.la** ptr)
  {
  }

  /// <summary>
  /// The copy form of the guarded device link store.
  /// </summary>
  internal static unsafe void ConstructDeviceNodeLinkCopy(std.lg* allocator, std.la** ptr, std.la** value)
  {
    std.la** laPtr = ptr;
    bool flag = false;
    try
    {
      if (ptr != null)
        *(long*) ptr = *(long*) value;
      flag = true;
    }
    finally
    {
      if (!flag)
        delete((void*) laPtr, (void*) ptr);
    }
  }

  /// <summary>
  /// The same cap that AllocateDeviceNodes checks.
  /// </summary>
  internal static unsafe ulong DeviceMapMaxSize(std.kt* map) => 576460752303423487UL;

  internal static unsafe std.ku* PreviousDevice(std.ku* iterator)
  {
    cco((std.le*) iterator);
    return iterator;
  }

  internal static unsafe ulong DeviceMapMaxSize(std.lc* allocator) => 576460752303423487UL;

  internal static unsafe ulong DeviceMapMaxSize(std.lg* allocator) => 576460752303423487UL;

  internal static unsafe ulong DeviceAllocatorLimit(std.lg* allocator) => 576460752303423487UL;

  /// <summary>
  /// Returns the node unchanged. The value is not copied into it here.
  /// </summary>
  internal static unsafe std.la* FillDeviceNode(std.kt* map, std.la* node, std.kv* value) => node;

  internal static unsafe std.ku* ForwardDeviceIterator(std.ku* value) => value;

  internal static unsafe std.ku* MoveDeviceIterator(std.ku* value) => value;

  /// <summary>
  /// True unless the stored reason is uint.MaxValue.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsDllMainReasonKnown() => __native_dllmain_reason != uint.MaxValue;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsProcessAttach() => __native_dllmain_reason == 1U;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsProcessDetach() => __native_dllmain_reason == 0U;

  /// <summary>
  /// True for uint.MaxValue and for every value other than 1 and 0. For example, 2 gives true and 1
  /// gives false.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsOtherDllMainReason() => __native_dllmain_reason == uint.MaxValue || __native_dllmain_reason != 1U && __native_dllmain_reason != 0U;

  /// <summary>
  /// Keeps both the first failure and the one raised during cleanup in a single exception.
  /// </summary>
  internal static void ThrowNestedModuleLoad(Exception innerException, Exception nestedException) => throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);

  internal static void ThrowModuleLoad(string errorMessage) => throw new ModuleLoadException(errorMessage);

  internal static void ThrowModuleLoad(string errorMessage, Exception innerException) => throw new ModuleLoadException(errorMessage, innerException);

  /// <summary>
  /// Adds the handler to the module uninitializer so it runs on unload.
  /// </summary>
  internal static void RegisterUnloadHandler(EventHandler handler) => ModuleUninitializer._ModuleUninitializer.AddHandler(handler);

  /// <summary>
  /// Ignores the cookie, keeps a boxed value alive with GC.KeepAlive, and returns 0.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe int KeepAliveCallback(void* cookie)
  {
    GC.KeepAlive((object) int.MaxValue);
    return 0;
  }

  /// <summary>
  /// &amp;&amp; binds tighter than ||. This is true when cdu() holds and bah is false, or when
  /// cdv() holds, bak is false, and native start-up is still uninitialized.
  /// </summary>
  [SecuritySafeCritical]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool NeedsInitialization() => cdu() && !bah || cdv() && !bak && __native_startup_state == __enative_startup_state.__uninitialized;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsInitialized() => baj;

  internal static void ResetUninitializeRegistered() => uninitializeRegistered = 0;

  internal static void ResetUninitializeStarted() => uninitializeStarted = 0;

  internal static void ResetDefaultDomainFlag() => defaultDomainFlag = false;

  internal static void ResetNativeInitState() => nativeInitState = Progress.State.JustInitialized;

  internal static void ResetDomainInitState() => domainInitState = Progress.State.JustInitialized;

  internal static void ResetVtableInitState() => vtableInitState = Progress.State.JustInitialized;

  internal static void ResetProcessInitState() => processInitState = Progress.State.JustInitialized;

  /// <summary>
  /// Stores this stage's message before calling cdy, so if cdy throws, the error reports this
  /// stage.
  /// </summary>
  [SecurityCritical]
  internal static unsafe void InitializeDefaultDomain(LanguageSupport* support)
  {
    SetHandleTarget((ln*) support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
    cdy();
  }

  /// <summary>
  /// Stores this stage's message first, then hooks OnDomainUnload to the unload events.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void RegisterUnloadEvents(LanguageSupport* support)
  {
    SetHandleTarget((ln*) support, "The C++ module failed to load during registration for the unload events.\n");
    RegisterUnloadHandler(new EventHandler(OnDomainUnload));
  }

  [SecurityCritical]
  internal static void RunAppExitCallback() => _app_exit_callback();

  /// <summary>
  /// Runs the exit callbacks and clears bah. If bat is set, it also runs _cexit, puts native
  /// start-up back to uninitialized and clears bat, so NeedsInitialization can report true again.
  /// bak is cleared in every case.
  /// </summary>
  [SecurityCritical]
  internal static unsafe int ExitCallback(void* cookie)
  {
    _exit_callback();
    bah = false;
    if (bat)
    {
      _cexit();
      __native_startup_state = __enative_startup_state.__uninitialized;
      bat = false;
    }
    bak = false;
    return 0;
  }

  /// <summary>
  /// Returns at once if no uninitialize was registered. Interlocked.Exchange lets only the first
  /// caller through. The app exit callbacks run for every caller that gets through, but cep() runs
  /// only when this decrement takes bal to zero. For example, with bal at 2 the count drops to 1
  /// and cep() is skipped.
  /// </summary>
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [PrePrepareMethod]
  [SecurityCritical]
  internal static void OnDomainUnload(object source, EventArgs arguments)
  {
    if (uninitializeRegistered == 0 || Interlocked.Exchange(ref uninitializeStarted, 1) != 0)
      return;
    bool flag = Interlocked.Decrement(ref bal) == 0;
    RunAppExitCallback();
    if (!flag)
      return;
    cep();
  }

  /// <summary>
  /// Undoes the increment of bal made by InitializeLanguageSupport, with the same
  /// decrement-then-cep rule as OnDomainUnload. An exception raised here is wrapped together with
  /// the original one. A non-Exception throw is reported with null as the nested part.
  /// </summary>
  [SecurityCritical]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [DebuggerStepThrough]
  internal static unsafe void CleanupOnFailure(LanguageSupport* support, Exception innerException)
  {
    try
    {
      bool flag = Interlocked.Decrement(ref bal) == 0;
      RunAppExitCallback();
      if (!flag)
        return;
      cep();
    }
    catch (Exception ex)
    {
      ThrowNestedModuleLoad(innerException, ex);
    }
    catch
    {
      ThrowNestedModuleLoad(innerException, (Exception) null);
    }
  }

  /// <summary>
  /// Gives the support a GCHandle with a null target. SetHandleTarget fills it in later.
  /// </summary>
  [SecurityCritical]
  internal static unsafe LanguageSupport* ConstructLanguageSupport(LanguageSupport* support)
  {
    AllocHandle((ln*) support);
    return support;
  }

  /// <summary>
  /// Frees the handle made by ConstructLanguageSupport and zeroes its slot.
  /// </summary>
  [SecurityCritical]
  internal static unsafe void DestroyLanguageSupport(LanguageSupport* support) => FreeHandle((ln*) support);

  /// <summary>
  /// The increment sits in the finally of an empty try inside a constrained region, so the
  /// increment of bal and the setting of flag are not split by an interruption. On failure, the
  /// increment is undone only if it took place, and then a module-load exception is thrown with the
  /// message last stored in the handle. A later SetHandleTarget on the same support replaces the
  /// default message.
  /// </summary>
  [SecurityCritical]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [DebuggerStepThrough]
  internal static unsafe void InitializeLanguageSupport(LanguageSupport* support)
  {
    bool flag = false;
    RuntimeHelpers.PrepareConstrainedRegions();
    try
    {
      SetHandleTarget((ln*) support, "The C++ module failed to load.\n");
      RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
      }
      finally
      {
        Interlocked.Increment(ref bal);
        flag = true;
      }
      cem(support);
    }
    catch (Exception ex)
    {
      if (flag)
        CleanupOnFailure(support, ex);
      ThrowModuleLoad(GetHandleTarget((ln*) support), ex);
    }
    catch
    {
      if (flag)
        CleanupOnFailure(support, (Exception) null);
      ThrowModuleLoad(GetHandleTarget((ln*) support), (Exception) null);
    }
  }

  /// <summary>
  /// Allocates a normal GCHandle with a null target and stores its value in the holder's first 8
  /// bytes.
  /// </summary>
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe ln* AllocHandle(ln* holder)
  {
    *(long*) holder = (long) ((IntPtr) GCHandle.Alloc((object) null)).ToPointer();
    return holder;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeHandle(ln* holder)
  {
    // Frees the stored GCHandle and zeroes the slot so the freed value is not kept.
    GCHandle gcHandle = (GCHandle) new IntPtr(*(long*) holder);
    gcHandle.Free();
    *(long*) holder = 0L;
  }

  /// <summary>
  /// Points the stored GCHandle at the text. The holder must already hold a handle from
  /// AllocHandle.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe ln* SetHandleTarget(ln* holder, string text)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(long*) holder);
    gcHandle.Target = (object) text;
    return holder;
  }

  /// <summary>
  /// Returns the handle's target as a string. It is null if nothing was set.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe string GetHandleTarget(ln* holder)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(long*) holder);
    return (string) gcHandle.Target;
  }

  /// <summary>
  /// Returns null while no lock handle is stored. Otherwise it rebuilds the GCHandle from the
  /// stored pointer and returns it boxed.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe ValueType GetLockHandle()
  {
    if (lockHandle == null)
      return (ValueType) null;
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(lockHandle));
    return (ValueType) handle;
  }

  /// <summary>
  /// Clears the stored lock handle, then passes the new object to cfc.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void SetLockObject(object value)
  {
    lockHandle = (void*) 0L;
    cfc(value);
  }

  /// <summary>
  /// A lock object exists exactly when cfd() returns non-null.
  /// </summary>
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool HasLockObject() => cfd() != null;

  /// <summary>
  /// The first reference creates the lock object and sets the count to 0, then increments it. For
  /// example, the first call leaves the count at 1 and the second at 2.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void AddLockReference()
  {
    if (!HasLockObject())
    {
      SetLockObject(new object());
      lockRefCount = 0;
    }
    ++lockRefCount;
  }

  /// <summary>
  /// Decrements the count and calls cfe() only when it reaches zero. Going from 2 to 1 keeps the
  /// lock; going from 1 to 0 calls cfe().
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void ReleaseLockReference()
  {
    --lockRefCount;
    if (lockRefCount != 0)
      return;
    cfe();
  }

  /// <summary>
  /// Monitor.Enter on the object from cfd(). That object must exist, because Monitor.Enter throws
  /// on null.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static void EnterLock() => Monitor.Enter(cfd());

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void ExitLock() => Monitor.Exit(cfd());

  /// <summary>
  /// Enters only when a lock object exists. The return value tells the caller whether a matching
  /// exit is needed.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TryEnterLock()
  {
    bool flag = false;
    if (HasLockObject())
    {
      EnterLock();
      flag = true;
    }
    return flag;
  }

  /// <summary>
  /// Exits only when a lock object exists and reports whether it did.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TryExitLock()
  {
    bool flag = false;
    if (HasLockObject())
    {
      ExitLock();
      flag = true;
    }
    return flag;
  }

  /// <summary>
  /// Adds a reference and then reports whether the lock object now exists.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool InitializeLock()
  {
    AddLockReference();
    return HasLockObject();
  }

  /// <summary>
  /// Drops one reference. The last one triggers cfe() through ReleaseLockReference.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void UninitializeLock() => ReleaseLockReference();

  /// <summary>
  /// When the lock is available, it allocates 256 bytes of unmanaged memory for 32 slots of 8 bytes
  /// each. It stores the encoded start in both bcs and bct, which marks an empty list, and sets bcr
  /// to 32. It returns 1 on success and 0 when the lock could not be set up.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe int _initatexit_m()
  {
    bool flag1 = true;
    int num = 0;
    if (InitializeLock() == flag1)
    {
      IntPtr hglobal = Marshal.AllocHGlobal(256);
      bcs = (delegate*<void>*) EncodePointer(hglobal.ToPointer());
      bct = bcs;
      bcr = 32UL;
      num = 1;
    }
    return num;
  }

  /// <summary>
  /// The same 256-byte, 32-slot set-up for the per-domain exit list. Unlike _initatexit_m, it
  /// returns 1 whether or not the lock was set up.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe int _initatexit_app_domain()
  {
    if (InitializeLock() == true)
    {
      IntPtr hglobal = Marshal.AllocHGlobal(256);
      __onexitbegin_app_domain = (delegate*<void>*) EncodePointer(hglobal.ToPointer());
      __onexitend_app_domain = __onexitbegin_app_domain;
      __exit_list_size_app_domain = 32UL;
    }
    return 1;
  }

  [DebuggerStepThrough]
  internal static ModuleHandle GetThisModuleHandle() => typeof (ThisModule).Module.ModuleHandle;

  /// <summary>
  /// Reads the pointer value as a method token by keeping its low 32 bits. It resolves that token
  /// in this module and returns the method's native entry point as a function pointer.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
  {
    IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int) (void*) methodToken).GetFunctionPointer();
    return (delegate*<void*>) functionPointer.ToPointer();
  }
}
