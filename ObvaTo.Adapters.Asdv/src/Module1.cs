/*
 * Provides the static helpers behind a native Windows dialog application built on MFC classes,
 * together with the imports they call and the module's load, unload and exit-callback handling.
 * Dialog objects are reached only through fixed byte offsets from a self pointer, so every offset
 * must match the native object layout. The dialog handlers exchange data between fields and
 * controls with the DDX imports, show and hide controls, and forward Ctrl+D to the owning window.
 * The serial helpers open a port handle, and worker objects get the port and a close event through
 * Setup; the workers then run requests posted to them as user messages. The module-lifetime code
 * counts loads in a shared counter, keeps the failure text in a GCHandle cookie, and grows an
 * encoded list of exit functions under a per-thread token and lock.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each of these static fields at one address for the life of the
    /// domain, so native code can hold a pointer to it. unloadHandled becomes 1 when the first
    /// DomainUnload call gets past its exchange, and ResetUnloadHandled sets it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static Int32 unloadHandled;
    /// <summary>
    /// Holds a q.ox.oo state value, and ResetDefaultDomainState writes its zero value.
    /// </summary>
    [FixedAddressValueType]
    internal static q.ox.oo defaultDomainState;
    /// <summary>
    /// Set to false by ResetInitialized. Each of the Reset helpers further down gives one of these
    /// state fields a known starting value.
    /// </summary>
    [FixedAddressValueType]
    internal static Boolean initialized;
    /// <summary>
    /// Set to the zero value of q.ox.oo by ResetVtableState.
    /// </summary>
    [FixedAddressValueType]
    internal static q.ox.oo vtableState;
    /// <summary>
    /// DomainUnload does nothing while this is 0, so unload handling stays off until the field is
    /// set. ResetUnloadRegistered returns it to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static Int32 unloadRegistered;
    /// <summary>
    /// Set to the zero value of q.ox.oo by ResetNativeState.
    /// </summary>
    [FixedAddressValueType]
    internal static q.ox.oo nativeState;
    /// <summary>
    /// Set to the zero value of q.ox.oo by ResetManagedState.
    /// </summary>
    [FixedAddressValueType]
    internal static q.ox.oo managedState;
    /// <summary>
    /// Capacity of the app-domain exit list, counted in 4-byte slots rather than bytes.
    /// _initatexit_app_domain starts it at 32, and _atexit_helper raises it when the list is full.
    /// </summary>
    [FixedAddressValueType]
    internal static UInt32 __exit_list_size_app_domain;
    /// <summary>
    /// Points at the first slot of the app-domain exit list, but only in EncodePointer form. It
    /// must go through DecodePointer before it can be dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// Encoded pointer one slot past the last registered function. When begin and end decode to the
    /// same address the list is empty, and their byte distance divided by 4 gives the entry count.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Raw GCHandle value for the per-thread token. GetThreadToken treats null as no token and
    /// returns null, and SetThreadToken clears the field before it calls ajv.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* threadTokenHandle;
    /// <summary>
    /// Nesting depth of AcquireToken calls. ReleaseToken decrements it and calls ajx when it
    /// reaches 0, so every decrement must match an earlier acquire.
    /// </summary>
    [FixedAddressValueType]
    internal static Int32 threadTokenCount;

    /// <summary>
    /// KERNEL32 DecodePointer reverses EncodePointer within the same process. _atexit_helper
    /// decodes both exit-list pointers before it computes distances or writes a slot.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    public unsafe static extern void* DecodePointer(void* Ptr);

    /// <summary>
    /// Encodes a pointer so that the stored form differs from the address. The exit-list pointers
    /// are kept only in this form and are encoded again after every change.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public unsafe static extern void* EncodePointer(void* Ptr);

    /// <summary>
    /// Declared with MethodImplOptions.Unmanaged and no DllImport, so its body is native code
    /// linked into this image rather than a library export. STAThread asks for a single-threaded
    /// COM apartment when the method serves as an entry point.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [STAThread]
    internal extern static UInt32 _WinMainCRTStartup();

    /// <summary>
    /// The DllImport declarations below set SetLastError, so the runtime saves the thread's error
    /// code after each call. The calling convention follows the callee: StdCall for Win32
    /// functions, Cdecl for C runtime functions, and ThisCall where p0 is the native object passed
    /// as this.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static SByte* lstrcpynA(SByte* p0, SByte* p1, Int32 p2);

    /// <summary>
    /// C runtime free. Memory from malloc below must be released here, and not through LocalFree or
    /// delete.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void free(void* p0);

    /// <summary>
    /// Reads the value named by p1 from a version block that GetFileVersionInfoA filled in. It
    /// returns a pointer into that block through p2 and the value's length through p3.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 VerQueryValueA(void* p0, SByte* p1, void** p2, UInt32* p3);

    /// <summary>
    /// Fills the buffer p3 of p2 bytes with the version block of file p0. The size to allocate
    /// comes from GetFileVersionInfoSizeA.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 GetFileVersionInfoA(SByte* p0, UInt32 p1, UInt32 p2, void* p3);

    /// <summary>
    /// C runtime malloc. It returns null when the size cannot be allocated, so callers must test
    /// the result.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void* malloc(UInt32 p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static UInt32 GetFileVersionInfoSizeA(SByte* p0, UInt32* p1);

    /// <summary>
    /// Writes the path of module p0 into p1, up to p2 characters, and returns the number of
    /// characters copied. A return of 0 means failure.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static UInt32 GetModuleFileNameA(q.p* p0, SByte* p1, UInt32 p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void akj(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void delete(void* p0);

    /// <summary>
    /// Returns the shell allocator through p0. Memory the shell hands back, such as item lists, is
    /// freed through that allocator.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 SHGetMalloc(q.ag** p0);

    /// <summary>
    /// Converts p3 wide characters from p2 into bytes in code page p0, written to p4. A p3 of -1
    /// includes the terminator, and a p5 of 0 returns the buffer size needed without writing
    /// anything.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 WideCharToMultiByte(UInt32 p0, UInt32 p1, Char* p2, Int32 p3, SByte* p4, Int32 p5, SByte* p6, Int32* p7);

    /// <summary>
    /// Counts the wide characters before the terminating zero.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 lstrlenW(Char* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static SByte* lstrcpyA(SByte* p0, SByte* p1);

    /// <summary>
    /// Shows the folder picker that p0 describes. It returns an item list, or null when the user
    /// cancels.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.J* SHBrowseForFolderA(q.S* p0);

    /// <summary>
    /// ThisCall import: p0 is passed as the C++ this pointer. OpenPort hands its result to
    /// CreateFileA as the port name, so the result is used as a pointer to characters.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static SByte* akl(ATL.ah* p0);

    /// <summary>
    /// Returns through p2 the item list of the special folder p1, for the owner window p0.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 SHGetSpecialFolderLocation(q.e* p0, Int32 p1, q.J** p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void akm(ATL.af* p0);

    /// <summary>
    /// Returns the desktop folder interface through p0. It must be released by its owner after use.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 SHGetDesktopFolder(q.b** p0);

    /// <summary>
    /// The inverse of WideCharToMultiByte. It converts p3 bytes from p2 in code page p0 into wide
    /// characters in p4, and with p5 = 0 it returns the size needed.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 MultiByteToWideChar(UInt32 p0, UInt32 p1, SByte* p2, Int32 p3, Char* p4, Int32 p5);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void* akn(UInt32 p0);

    /// <summary>
    /// The handlers here pass p0 from the field at +32 of a window object or of an embedded
    /// control.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 SendMessageA(q.e* p0, UInt32 p1, UInt32 p2, Int32 p3);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* ako(ATL.af* p0, ATL.af* p1, Int32 p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* akp(ATL.af* p0, ATL.af* p1, Int32 p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void akq(q.HH* p0, Int32 p1, Byte p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 akr(ATL.ah* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* aks(ATL.af* p0, ATL.af* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* akt(ATL.af* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void aku(q.HH* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.HH* akv(q.HH* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static SByte akw(ATL.ah* p0, Int32 p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 akx(ATL.af* p0, SByte* p1, Int32 p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void aky(ATL.af* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void akz(ATL.ah* p0, SByte* p1, Int32 p2, SByte* p3, Int32 p4);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* akt(ATL.af* p0, q.w* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.w* ala(ATL.af* p0);

    /// <summary>
    /// Frees memory from LocalAlloc. WriteCom.PreTranslateMessage releases the buffer of each write
    /// request with this call.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void* LocalFree(void* p0);

    /// <summary>
    /// LocalAlloc with flags p0 and size p1. Write request buffers must come from here, because the
    /// write thread frees them with LocalFree.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void* LocalAlloc(UInt32 p0, UInt32 p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void alb(q.HH* p0, Int32 p1, Int32 p2);

    /// <summary>
    /// ArrayAdd passes the array's current count as p1, so the element lands after the last one.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void alc(CObArray* p0, Int32 p1, CObject* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void* @new(UInt32 p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* ald(ATL.af* p0, SByte p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* aks(ATL.af* p0, SByte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* akt(ATL.af* p0, SByte* p1);

    /// <summary>
    /// These C++ exception runtime helpers take raw exception records as void pointers and are
    /// declared Cdecl.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void __CxxUnregisterExceptionObject(void* p0, Int32 p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static Int32 __CxxQueryExceptionSize();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 __CxxDetectRethrow(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 __CxxExceptionFilter(void* p0, void* p1, Int32 p2, void* p3);

    /// <summary>
    /// Returns the smallest whole number that is not below p0; for -1.25 that is -1. IsDateAfter
    /// uses this to mirror negative dates.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static Double ceil(Double p0);

    /// <summary>
    /// Converts a system time record into a Double date. Together with VariantTimeToSystemTime it
    /// converts in both directions.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 SystemTimeToVariantTime(q.HF* p0, Double* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 VariantTimeToSystemTime(Double p0, q.HF* p1);

    /// <summary>
    /// MFC throw helper. ThrowHResult calls it for E_OUTOFMEMORY, and it does not return normally.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void AfxThrowMemoryException();

    /// <summary>
    /// Throws an OLE exception that carries p0 as its status code.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void AfxThrowOleException(Int32 p0);

    /// <summary>
    /// CreateDialog passes a 16-bit resource ID, cast to a pointer, as p1.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 yf(CDialog* p0, SByte* p1, CWnd* p2);

    /// <summary>
    /// Enables window p0 when p1 is nonzero and disables it when p1 is 0.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 EnableWindow(q.e* p0, Int32 p1);

    /// <summary>
    /// Called with 1 or 0 as p1. UpdateAllPages treats a zero result as failure and stops there.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 ale(CWnd* p0, Int32 p1);

    /// <summary>
    /// The DDX imports exchange control ID p1 with a field p2 inside a dialog object, in the
    /// direction that pDX selects.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void DDX_Check(q.HZ* p0, Int32 p1, Int32* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void alf(CDialog* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static CDialog* alg(CDialog* p0, UInt32 p1, CWnd* p2);

    /// <summary>
    /// Returns a q.HO pointer, which GetBaseDialogClass passes back unchanged.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.HO* alh();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* ald(ATL.af* p0, SByte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 DispatchMessageA(q.Ht* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 TranslateMessage(q.Ht* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 PeekMessageA(q.Ht* p0, q.e* p1, UInt32 p2, UInt32 p3, UInt32 p4);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static UInt32 GetTickCount();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static Int32 PostThreadMessageA(UInt32 p0, UInt32 p1, UInt32 p2, Int32 p3);

    /// <summary>
    /// Starts an MFC thread. p0 is the q.HO pointer, p1 the priority, p2 the stack size and p3 the
    /// creation flags, and the result is the thread object.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.H3* AfxBeginThread(q.HO* p0, Int32 p1, UInt32 p2, UInt32 p3, q.Hj* p4);

    /// <summary>
    /// StartRead and WaitEvent call this with a timeout of 0, so it only tests the close event and
    /// does not block.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static UInt32 WaitForSingleObject(void* p0, UInt32 p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void ali(CWnd* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void alj(CObArray* p0, Int32 p1, Int32 p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void AfxThrowInvalidArgException();

    /// <summary>
    /// Closes a handle. ClosePort and CloseHandles also write a closed marker back into the field
    /// afterwards.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 CloseHandle(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 KillTimer(q.e* p0, UInt32 p1);

    /// <summary>
    /// SetEvent, ResetEvent and CreateEventA work on the event handles stored in the serial
    /// objects.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 SetEvent(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 alk(CDialog* p0, q.Ht* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void all(CDialog* p0, Int32 p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 alm(CWnd* p0, Int32 p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 RedrawWindow(q.e* p0, q.HC* p1, q.al* p2, UInt32 p3);

    /// <summary>
    /// DialCom resets its event at +448 before every transfer. The read paths reset the event in
    /// the overlapped record before each new request.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 ResetEvent(void* p0);

    /// <summary>
    /// Creates an event with attributes p0, manual reset when p1 is nonzero, initial state p2 and
    /// name p3.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void* CreateEventA(q.Hj* p0, Int32 p1, Int32 p2, SByte* p3);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 aln(CWnd* p0, SByte* p1, SByte* p2, UInt32 p3);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 alo(CDialog* p0);

    /// <summary>
    /// Queues the message and returns without waiting, so OnStop does not block on the receiver.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 PostMessageA(q.e* p0, UInt32 p1, UInt32 p2, Int32 p3);

    /// <summary>
    /// Exchanges control p1 with the ATL.af string p2. The overload further down exchanges an Int32
    /// instead.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void DDX_Text(q.HZ* p0, Int32 p1, ATL.af* p2);

    /// <summary>
    /// Attaches control p1 to the CWnd object p2, so p2 must point at a CWnd embedded in the
    /// dialog.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void DDX_Control(q.HZ* p0, Int32 p1, CWnd* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 alp(SByte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void alq(CObArray* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static CObArray* alr(CObArray* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static CWnd* als(CWnd* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void alt(CWnd* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void alu(q.ak* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void alv(CDialog* p0);

    /// <summary>
    /// Maps a window handle to a CWnd pointer. NotifyParentShortcut casts the result to q.ax*.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static CWnd* alw(q.e* p0);

    /// <summary>
    /// Returns the parent handle of window p0, or null when it has none.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.e* GetParent(q.e* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void alx(CWnd* p0, SByte* p1);

    /// <summary>
    /// Called with a window from alz and a 1 or 0 flag in ShowChannels and UpdateModeControls.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 aly(CWnd* p0, Int32 p1);

    /// <summary>
    /// Takes a control ID as p1, and its result goes to aly in ShowChannels and UpdateModeControls.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static CWnd* alz(CWnd* p0, Int32 p1);

    /// <summary>
    /// Turns on themed background texture for dialog p0, as chosen by flags p1.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 EnableThemeDialogTexture(q.e* p0, UInt32 p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void DDX_Radio(q.HZ* p0, Int32 p1, Int32* p2);

    /// <summary>
    /// Exchanges the selected index of combo box p1 with the Int32 at p2.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void DDX_CBIndex(q.HZ* p0, Int32 p1, Int32* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void ama(CButton* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void amb(q.ay* p0);

    /// <summary>
    /// The registry functions take and return q.bi key pointers. A key that is opened or created
    /// must later be closed with RegCloseKey.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 RegCloseKey(q.bi* p0);

    /// <summary>
    /// Writes value p1 of type p3 from p5 bytes at p4 under the open key p0.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 RegSetValueExA(q.bi* p0, SByte* p1, UInt32 p2, UInt32 p3, Byte* p4, UInt32 p5);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* akt(ATL.af* p0, ATL.af* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void DDX_Text(q.HZ* p0, Int32 p1, Int32* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void DDX_DateTimeCtrl(q.HZ* p0, Int32 p1, q.HR* p2);

    /// <summary>
    /// Converts the 64-bit time at p1 into the broken-down record p0, and returns 0 on success.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 _localtime64_s(q.bn* p0, Int64* p1);

    /// <summary>
    /// Returns the current time as 64-bit seconds, and also stores it at p0 when p0 is not null.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int64 _time64(Int64* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void amc(q.bk* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* aks(ATL.af* p0, Char* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 amd(q.Hh* p0, UInt32 p1, Int32 p2, void* p3, q.HA* p4);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 ame(CWinApp* p0);

    /// <summary>
    /// Releases the socket library. ExitInstance calls it only after both static objects have been
    /// disconnected or closed.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static Int32 WSACleanup();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void amf(CTabCtrl* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 amg(CDialog* p0);

    /// <summary>
    /// Shows a message box owned by p0, with text p1, caption p2 and style p3, and returns the
    /// button that was chosen.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 MessageBoxA(q.e* p0, SByte* p1, SByte* p2, UInt32 p3);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.ah* amh(ATL.ah* p0, q.w* p1);

    /// <summary>
    /// Returns the string manager that the ATL strings here are built on.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.w* AfxGetStringManager();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static CWinApp* ami(CWinApp* p0, SByte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void amj(ATL.ah* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void amk(CWinApp* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 aml(q.H3* p0, q.Ht* p1);

    /// <summary>
    /// Ends the calling MFC thread with exit code p0. A nonzero p1, as the thread handlers here
    /// pass, asks MFC to delete the thread object as well.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void AfxEndThread(UInt32 p0, Int32 p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 amm(q.H3* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void amn(q.H3* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.H3* amo(q.H3* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.HO* amp();

    /// <summary>
    /// The Comm-named functions nearby take the port handle that OpenPort opened as p0.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 GetCommModemStatus(void* p0, UInt32* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 EscapeCommFunction(void* p0, UInt32 p1);

    /// <summary>
    /// Purge calls this with flag 8 to drop buffered input on the port.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 PurgeComm(void* p0, UInt32 p1);

    /// <summary>
    /// Sets the read and write timeouts of the port from the record p1.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 SetCommTimeouts(void* p0, q.bx* p1);

    /// <summary>
    /// Applies the line settings in the record p1 to the port.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 SetCommState(void* p0, q.bv* p1);

    /// <summary>
    /// Sets the driver's input and output buffer sizes for port p0 to p1 and p2.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 SetupComm(void* p0, UInt32 p1, UInt32 p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 GetCommTimeouts(void* p0, q.bx* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 GetCommMask(void* p0, UInt32* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 GetCommProperties(void* p0, q.bw* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 GetCommState(void* p0, q.bv* p1);

    /// <summary>
    /// OpenPort asks for generic read plus write access, no sharing, open-existing and the
    /// overlapped flag. A failed open returns -1 rather than null.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void* CreateFileA(SByte* p0, UInt32 p1, UInt32 p2, q.Hj* p3, UInt32 p4, UInt32 p5, void* p6);

    /// <summary>
    /// Reads and clears the port's error flags into p1 and fills the status record p2.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 ClearCommError(void* p0, UInt32* p1, q.ca* p2);

    /// <summary>
    /// Waits for an event from the mask chosen with SetCommMask. With an overlapped record p2 it
    /// can return 0 with error 997 and finish later.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 WaitCommEvent(void* p0, UInt32* p1, q.bz* p2);

    /// <summary>
    /// With p3 = 0 it returns at once, so a read that has not finished gives 0 instead of waiting.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 GetOverlappedResult(void* p0, q.bz* p1, UInt32* p2, Int32 p3);

    /// <summary>
    /// Must be called straight after the failed call, before any other API that could overwrite the
    /// thread's error code.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static UInt32 GetLastError();

    /// <summary>
    /// In overlapped mode a return of 0 with error 997 means the read goes on in the background and
    /// signals the event in record p4 when done.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 ReadFile(void* p0, void* p1, UInt32 p2, UInt32* p3, q.bz* p4);

    /// <summary>
    /// Waits on the p0 handles in array p1, for all of them when p2 is nonzero and for any one
    /// otherwise, for up to p3 ms.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static UInt32 WaitForMultipleObjects(UInt32 p0, void** p1, Int32 p2, UInt32 p3);

    /// <summary>
    /// Chooses which port events WaitCommEvent reports.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 SetCommMask(void* p0, UInt32 p1);

    /// <summary>
    /// Creates or opens subkey p1 under p0 and returns the key through p7. p8 tells whether the key
    /// was created or only opened.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 RegCreateKeyExA(q.bi* p0, SByte* p1, UInt32 p2, SByte* p3, UInt32 p4, UInt32 p5, q.Hj* p6, q.bi** p7, UInt32* p8);

    /// <summary>
    /// Opens the existing subkey p1 under p0 with access p3 and returns it through p4.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 RegOpenKeyExA(q.bi* p0, SByte* p1, UInt32 p2, UInt32 p3, q.bi** p4);

    /// <summary>
    /// Frees the resources of a critical section that is no longer in use.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void DeleteCriticalSection(q.ce* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void* anq(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal extern unsafe static Boolean amq(ATL.ah* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static ATL.af* ald(ATL.af* p0, ATL.ah* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 amr(ATL.af* p0, SByte* p1, SByte* p2);

    /// <summary>
    /// Blocks the calling thread for p0 ms.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void Sleep(UInt32 p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.e* SetActiveWindow(q.e* p0);

    /// <summary>
    /// Declared without DllImport, like _WinMainCRTStartup, so it binds to native code in this
    /// image.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.e* HtmlHelpA(q.e* p0, SByte* p1, UInt32 p2, UInt32 p3);

    /// <summary>
    /// OnDestroy removes hotkey id 1 with this call.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 UnregisterHotKey(q.e* p0, Int32 p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static CFile* ams(CFile* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void amt(q.xq* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void amu(q.Hl* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void amv(q.xq* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 amw(q.xq* p0, ATL.af* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 amx(q.xq* p0, SByte* p1, UInt32 p2, q.cg* p3);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void amy(q.xq* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.xq* amz(q.xq* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void ana(q.cf* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.cf* anb(q.cf* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void anc(q.cf* p0, Int32 p1, UInt32 p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void ane(q.cf* p0, Int32 p1, Int32 p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void anf(CDialog* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 DrawIcon(q.cd* p0, Int32 p1, Int32 p2, q.cn* p3);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 GetClientRect(q.e* p0, q.HC* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static Int32 GetSystemMetrics(Int32 p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void ang(CPaintDC* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static CPaintDC* anh(CPaintDC* p0, CWnd* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 IsIconic(q.e* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 ani(CWnd* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 GetVersionExA(q.xw* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 AppendMenuA(q.Hv* p0, UInt32 p1, UInt32 p2, SByte* p3);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static CMenu* anj(q.Hv* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.Hv* GetSystemMenu(q.e* p0, Int32 p1);

    /// <summary>
    /// Registers hotkey id p1 for window p0, with modifiers p2 and virtual key p3. OnHotKey
    /// receives that pair as nKey1 and nKey2.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 RegisterHotKey(q.e* p0, Int32 p1, UInt32 p2, UInt32 p3);

    /// <summary>
    /// Returns the MFC module state for the current module.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static q.xR* AfxGetModuleState();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void* LoadImageA(q.p* p0, SByte* p1, UInt32 p2, Int32 p3, Int32 p4, UInt32 p5);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 ank(ATL.af* p0, UInt32 p1);

    /// <summary>
    /// Writes p2 bytes from p1. Like ReadFile, it can return 0 with error 997 when the handle is
    /// overlapped.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 WriteFile(void* p0, void* p1, UInt32 p2, UInt32* p3, q.bz* p4);

    /// <summary>
    /// Declared without DllImport, like the other MethodImplOptions.Unmanaged helpers, so its body
    /// is native code in this image.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static void* _getFiberPtrId();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _amsg_exit(Int32 p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void __security_init_cookie();

    /// <summary>
    /// Runs C runtime exit processing without ending the process. UninitializeDefaultDomain calls
    /// it just before it marks native start-up as not initialized.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _cexit();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern unsafe static Int32 __FrameUnwindFilter(q.oF* p0);

    /// <summary>
    /// Standard C++ terminate, which ends the process.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void terminate();

    /// <summary>
    /// Returns the Int32 at +72 of file after a reset, a load and a second step: wb receives the
    /// name, and wc receives only the object.
    /// </summary>
    internal unsafe static Int32 LoadFromFile(q.m* file, SByte* lpszFileName)
    {
        // A null file name returns 0 without touching the file. When loading or the second step
        // fails, the file is reset again before the field at +72 is read.
        if (lpszFileName == null)
        {
            return 0;
        }
        wd(file);
        // The || short-circuits, so when wb returns 0, wc is not called and the reset follows at
        // once.
        if (wb(file, lpszFileName) == 0 || wc(file) == 0)
        {
            wd(file);
        }
        // The field is read in both outcomes, so after a failure the result is whatever the second
        // wd leaves at +72.
        return *(Int32*)((nint)file + 72);
    }

    /// <summary>
    /// Runs Crc16Bit over iLen bytes from pchCRC, starting from 0, and returns the 16-bit result.
    /// </summary>
    internal unsafe static UInt32 DirCS(SByte* pchCRC, Int32 iLen)
    {
        UInt32 crc16Bit = 0U;
        // Zero or negative lengths return 0 without reading the buffer. Bytes are read signed and
        // widened to 16 bits before each step, and only the low 16 bits are returned.
        if (0 < iLen)
        {
            Int32 num = iLen;
            do
            {
                // SByte makes bytes from 0x80 upward negative, and the UInt16 cast then
                // sign-extends them. So 0xFF reaches Crc16Bit as 65535, not 255.
                SByte current = *pchCRC;
                pchCRC++;
                crc16Bit = Crc16Bit(crc16Bit, (UInt16)current);
                // num counts down from iLen. The unsigned compare ends the loop when it reaches 0,
                // after exactly iLen bytes.
                num = num - 1;
            } while ((UInt32)num > 0U);
        }
        // The mask drops any bits above 16 that Crc16Bit leaves. Example: 0x1A2B3 is returned as
        // 0xA2B3.
        return crc16Bit & 65535U;
    }

    /// <summary>
    /// Dump, AssertValid, Serialize and Destruct have empty bodies, so calling them changes
    /// nothing.
    /// </summary>
    internal unsafe static void Dump(CObject* self, q.j* dc)
    {
    }

    internal unsafe static void AssertValid(CObject* self)
    {
    }

    internal unsafe static void Serialize(CObject* self, q.z* ar)
    {
    }

    internal unsafe static void OperatorDelete(void* p)
    {
        delete(p);
    }

    internal unsafe static void Destruct(CObject* self)
    {
    }

    /// <summary>
    /// The hour is the first byte of the q.X record. Example: 22 becomes 23 and returns; 23 becomes
    /// 24, is set to 0, and then DayPlus runs.
    /// </summary>
    internal unsafe static void HourPlus(q.X* DateTime)
    {
        // Hour 23 rolls over to 0 and the day is advanced. The day step must see the hour already
        // reset.
        SByte hour = (SByte)(*(SByte*)DateTime + 1);
        *(SByte*)DateTime = hour;
        // A stored hour already above 23 also lands here, because 24 + 1 is 25, and it rolls to 0
        // with a day step.
        if (hour > 23)
        {
            *(SByte*)DateTime = 0;
            DayPlus(DateTime);
        }
    }

    /// <summary>
    /// Example: an array holding 3 elements stores the new one at index 3 and returns 3. The count
    /// at +8 is read once, before alc runs.
    /// </summary>
    internal unsafe static Int32 ArrayAdd(CObArray* array, CObject* newElement)
    {
        // The current count is the index of the new element, so the element is stored at the end
        // and that index is returned.
        Int32 index = *(Int32*)((nint)array + 8);
        alc(array, index, newElement);
        return index;
    }

    internal unsafe static void* OperatorNew(UInt32 nSize)
    {
        return @new(nSize);
    }

    /// <summary>
    /// Both branches end in an MFC throw, so a failing HRESULT does not return normally.
    /// </summary>
    internal static void ThrowHResult(Int32 hr)
    {
        // -2147024882 is E_OUTOFMEMORY and is raised as a memory exception. Every other HRESULT
        // becomes an OLE exception.
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        // For E_OUTOFMEMORY this line is reached only if AfxThrowMemoryException returns. The OLE
        // throw therefore follows the memory path.
        AfxThrowOleException(hr);
    }

    internal unsafe static q.HO* GetBaseDialogClass()
    {
        return alh();
    }

    /// <summary>
    /// Binds check box 1050 to the Int32 at +148. DialMain binds the same ID to its field at +204.
    /// </summary>
    internal unsafe static void DoDataExchange(q.H5* self, q.HZ* pDX)
    {
        DDX_Check(pDX, 1050, (Int32*)((nint)self + 148));
    }

    internal unsafe static q.Hs* GetMessageMap(q.H5* self)
    {
        return yd();
    }

    /// <summary>
    /// The ID is narrowed to 16 bits and passed as a pointer value, the form MAKEINTRESOURCE
    /// produces, so the template is named by number and not by string. Example: 130 becomes the
    /// pointer value 130, while an ID above 65535 loses its high bits.
    /// </summary>
    internal unsafe static Int32 CreateDialog(CDialog* self, UInt32 nIDTemplate, CWnd* pParentWnd)
    {
        return yf(self, (SByte*)(UInt16)nIDTemplate, pParentWnd);
    }

    /// <summary>
    /// +32 holds the CWnd's window handle, read the same way by the dialog handlers below.
    /// EnableWindow gets 1 here and 0 in DisableDialog.
    /// </summary>
    internal unsafe static void EnableDialog(CWnd* self)
    {
        EnableWindow((q.e*)*(Int32*)((nint)self + 32), 1);
    }

    internal unsafe static void DisableDialog(CWnd* self)
    {
        EnableWindow((q.e*)*(Int32*)((nint)self + 32), 0);
    }

    /// <summary>
    /// Empty exchange, so no controls are bound for a plain CWnd.
    /// </summary>
    internal unsafe static void DoDataExchange(CWnd* self, q.HZ* pDX)
    {
    }

    /// <summary>
    /// Control 1034 is attached to the CWnd embedded at +148, and edit 1035 exchanges text with the
    /// string at +264, 116 bytes further on.
    /// </summary>
    internal unsafe static void DoDataExchange(DialCom* self, q.HZ* pDX)
    {
        DDX_Control(pDX, 1034, (CWnd*)((nint)self + 148));
        DDX_Text(pDX, 1035, (ATL.af*)((nint)self + 264));
    }

    internal unsafe static q.Hs* GetMessageMap(DialCom* self)
    {
        return yo();
    }

    /// <summary>
    /// Writes 107 into +284 of the dialog, then posts user message +258 to its own window at +32
    /// without waiting for it to be handled.
    /// </summary>
    internal unsafe static void OnStop(DialCom* self)
    {
        *(Int32*)((nint)self + 284) = 107;
        // The code is set before posting so that the worker sees it when the stop message (user
        // message +258) arrives.
        PostMessageA((q.e*)*(Int32*)((nint)self + 32), (UInt32)(1024 + 258), 0U, 0);
    }

    /// <summary>
    /// +448 holds an event handle and +300 an embedded myCom. The buffer, length and timeout go to
    /// adt unchanged, and its result is returned.
    /// </summary>
    internal unsafe static Int32 WriteData(DialCom* self, Byte* pBuf, Int32 iLen, Int32 msTimeout)
    {
        // The event is reset before each transfer so that a stale signal from an earlier transfer
        // cannot end this one early.
        ResetEvent((void*)*(Int32*)((nint)self + 448));
        return adt((myCom*)((nint)self + 300), pBuf, iLen, msTimeout);
    }

    /// <summary>
    /// Same order as WriteData: the event is reset first, then adu gets the send buffer, iCount,
    /// the destination buffer and its length pointer.
    /// </summary>
    internal unsafe static Int32 Transact(DialCom* self, Byte* pBuf, Int32 iLen, Int32 iCount, Byte* pDestBuf, Int32* iDestLen, Int32 msTimeout)
    {
        ResetEvent((void*)*(Int32*)((nint)self + 448));
        return adu((myCom*)((nint)self + 300), pBuf, iLen, iCount, pDestBuf, iDestLen, msTimeout);
    }

    /// <summary>
    /// Unlike Transact, this calls adv and waits 100 ms through myPause before it resets the event.
    /// </summary>
    internal unsafe static Int32 TransactDelayed(DialCom* self, Byte* pBuf, Int32 iLen, Int32 iCount, Byte* pDestBuf, Int32* iDestLen, Int32 msTimeout)
    {
        // The 100 ms pause before the transfer spaces it apart from the previous one on the line.
        myPause(100);
        ResetEvent((void*)*(Int32*)((nint)self + 448));
        return adv((myCom*)((nint)self + 300), pBuf, iLen, iCount, pDestBuf, iDestLen, msTimeout);
    }

    internal unsafe static Int32 ShowMessageBox(CWnd* self, SByte* lpszText, SByte* lpszCaption, UInt32 nType)
    {
        return aln(self, lpszText, lpszCaption, nType);
    }

    /// <summary>
    /// Four edit controls map to four consecutive 4-byte string fields from +148 to +160. IDs 1037
    /// and 1036 take +148 and +152, in that order.
    /// </summary>
    internal unsafe static void DoDataExchange(q.au* self, q.HZ* pDX)
    {
        DDX_Text(pDX, 1037, (ATL.af*)((nint)self + 148));
        DDX_Text(pDX, 1036, (ATL.af*)((nint)self + 152));
        DDX_Text(pDX, 1038, (ATL.af*)((nint)self + 156));
        DDX_Text(pDX, 1039, (ATL.af*)((nint)self + 160));
    }

    internal unsafe static q.Hs* GetMessageMap(q.au* self)
    {
        return zh();
    }

    /// <summary>
    /// +164 becomes 1 before alv runs, so code that reads the object after the dialog closes can
    /// see that this path was taken.
    /// </summary>
    internal unsafe static void OnOK(q.au* self)
    {
        *(Int32*)((nint)self + 164) = 1;
        alv((CDialog*)self);
    }

    /// <summary>
    /// Nine controls are attached to CWnd objects 116 bytes apart, from +148 to +1076. The IDs run
    /// 1006 down to 1001, then 1029, 1015 and 1014.
    /// </summary>
    internal unsafe static void DoDataExchange(q.aw* self, q.HZ* pDX)
    {
        DDX_Control(pDX, 1006, (CWnd*)((nint)self + 148));
        DDX_Control(pDX, 1005, (CWnd*)((nint)self + 264));
        DDX_Control(pDX, 1004, (CWnd*)((nint)self + 380));
        DDX_Control(pDX, 1003, (CWnd*)((nint)self + 496));
        DDX_Control(pDX, 1002, (CWnd*)((nint)self + 612));
        DDX_Control(pDX, 1001, (CWnd*)((nint)self + 728));
        DDX_Control(pDX, 1029, (CWnd*)((nint)self + 844));
        DDX_Control(pDX, 1015, (CWnd*)((nint)self + 960));
        DDX_Control(pDX, 1014, (CWnd*)((nint)self + 1076));
        // Combos 1001 to 1006 store their selected indexes at +1192 to +1212 in rising order.
        // ShowChannels and UpdateChannelCount read and clear these same fields.
        DDX_CBIndex(pDX, 1001, (Int32*)((nint)self + 1192));
        DDX_CBIndex(pDX, 1002, (Int32*)((nint)self + 1196));
        DDX_CBIndex(pDX, 1003, (Int32*)((nint)self + 1200));
        DDX_CBIndex(pDX, 1004, (Int32*)((nint)self + 1204));
        DDX_CBIndex(pDX, 1005, (Int32*)((nint)self + 1208));
        DDX_CBIndex(pDX, 1006, (Int32*)((nint)self + 1212));
        // +1216 holds the index within the radio group that starts at 1017, and OnRadioChanged
        // passes it to aaf.
        DDX_Radio(pDX, 1017, (Int32*)((nint)self + 1216));
        DDX_CBIndex(pDX, 1031, (Int32*)((nint)self + 1220));
        // Check box 1046 uses +1224. The next Int32, at +1228, is the Ctrl flag that
        // PreTranslateMessage keeps.
        DDX_Check(pDX, 1046, (Int32*)((nint)self + 1224));
    }

    internal unsafe static q.Hs* GetMessageMap(q.aw* self)
    {
        return zo();
    }

    /// <summary>
    /// The seven combo change handlers each make the same aag call and nothing else.
    /// </summary>
    internal unsafe static void OnChangeCombo1(q.aw* self)
    {
        aag(self);
    }

    internal unsafe static void OnChangeCombo2(q.aw* self)
    {
        aag(self);
    }

    internal unsafe static void OnChangeCombo3(q.aw* self)
    {
        aag(self);
    }

    internal unsafe static void OnChangeCombo4(q.aw* self)
    {
        aag(self);
    }

    internal unsafe static void OnChangeCombo5(q.aw* self)
    {
        aag(self);
    }

    internal unsafe static void OnChangeCombo6(q.aw* self)
    {
        aag(self);
    }

    internal unsafe static void OnChangeCombo7(q.aw* self)
    {
        aag(self);
    }

    /// <summary>
    /// The six OnSetChannels handlers differ only in the fixed number, 1 to 6, that they pass to
    /// aaf. UpdateChannelCount runs first and aag runs last.
    /// </summary>
    internal unsafe static void OnSetChannels1(q.aw* self)
    {
        UpdateChannelCount(self);
        aaf(self, 1);
        aag(self);
    }

    internal unsafe static void OnSetChannels2(q.aw* self)
    {
        UpdateChannelCount(self);
        aaf(self, 2);
        aag(self);
    }

    internal unsafe static void OnSetChannels3(q.aw* self)
    {
        UpdateChannelCount(self);
        aaf(self, 3);
        aag(self);
    }

    internal unsafe static void OnSetChannels4(q.aw* self)
    {
        UpdateChannelCount(self);
        aaf(self, 4);
        aag(self);
    }

    internal unsafe static void OnSetChannels5(q.aw* self)
    {
        UpdateChannelCount(self);
        aaf(self, 5);
        aag(self);
    }

    internal unsafe static void OnSetChannels6(q.aw* self)
    {
        UpdateChannelCount(self);
        aaf(self, 6);
        aag(self);
    }

    /// <summary>
    /// Shows or hides six controls by iNumber and clears the combo indexes past the visible count,
    /// between a call to ale with 1 and a call with 0.
    /// </summary>
    internal unsafe static void ShowChannels(q.aw* self, Int32 iNumber)
    {
        // ale is called with 1 before any field is edited, and with 0 after the last edit at the
        // end.
        ale((CWnd*)self, 1);
        CWnd* wnd;
        // num walks from 0 to 5, and slot 5 reaches control 1023 through the default branch.
        Int32 num = 0;
        do
        {
            switch (num)
            {
                case 0:
                    wnd = alz((CWnd*)self, 1018);
                    break;
                case 1:
                    wnd = alz((CWnd*)self, 1019);
                    break;
                case 2:
                    wnd = alz((CWnd*)self, 1020);
                    break;
                case 3:
                    wnd = alz((CWnd*)self, 1021);
                    break;
                case 4:
                    wnd = alz((CWnd*)self, 1022);
                    break;
                // A num of 5 or more lands here, and since the loop stops at 6, only slot 5 does.
                default:
                    wnd = alz((CWnd*)self, 1023);
                    break;
            }
            // Slots below iNumber get 1 and the rest 0. Example: iNumber 3 gives 1,1,1,0,0,0 for
            // controls 1018 to 1023, and an iNumber of 6 or more shows all six.
            Int32 iSH = num < iNumber ? 1 : 0;
            aly(wnd, iSH);
            num = num + 1;
        } while (num < 6);
        // Combo indexes from the first hidden one onward are reset. For example, iNumber 2 clears
        // slots 3 to 6. With 5 or more only a radio index is clamped. The radio index never
        // exceeds the visible count.
        if (iNumber >= 0 && iNumber <= 4)
        {
            // The first combo field, at +1192, is not cleared here, even for iNumber 0. +1212 is
            // cleared for every iNumber from 0 to 4.
            if (iNumber <= 0)
            {
                *(Int32*)((nint)self + 1196) = 0;
            }
            if (iNumber <= 1)
            {
                *(Int32*)((nint)self + 1200) = 0;
            }
            if (iNumber <= 2)
            {
                *(Int32*)((nint)self + 1204) = 0;
            }
            if (iNumber <= 3)
            {
                *(Int32*)((nint)self + 1208) = 0;
            }
            *(Int32*)((nint)self + 1212) = 0;
        }
        // Example: a radio index of 4 with iNumber 2 becomes 2, while an index at or below iNumber
        // is left unchanged.
        if (*(Int32*)((nint)self + 1216) > iNumber)
        {
            *(Int32*)((nint)self + 1216) = iNumber;
        }
        ale((CWnd*)self, 0);
    }

    /// <summary>
    /// Derives a count from the six combo indexes and applies it through ShowChannels. It does not
    /// call aaf or aag itself.
    /// </summary>
    internal unsafe static void UpdateChannelCount(q.aw* self)
    {
        // ale with 1 runs before the combo fields are read, and ShowChannels calls it again before
        // it changes them.
        ale((CWnd*)self, 1);
        // The channel count is the position of the first combo whose index is 0. All six set gives
        // 6.
        if (*(Int32*)((nint)self + 1192) == 0)
        {
            ShowChannels(self, 0);
        }
        else if (*(Int32*)((nint)self + 1196) == 0)
        {
            ShowChannels(self, 1);
        }
        else if (*(Int32*)((nint)self + 1200) == 0)
        {
            // Example: indexes 3, 1, 0, 2, 5, 4 stop here and give 2, because the third field is
            // the first zero. ShowChannels then clears the three fields after it.
            ShowChannels(self, 2);
        }
        else if (*(Int32*)((nint)self + 1204) == 0)
        {
            ShowChannels(self, 3);
        }
        else if (*(Int32*)((nint)self + 1208) == 0)
        {
            ShowChannels(self, 4);
        }
        else if (*(Int32*)((nint)self + 1212) == 0)
        {
            ShowChannels(self, 5);
        }
        else
        {
            ShowChannels(self, 6);
        }
    }

    /// <summary>
    /// Takes the count from the radio index at +1216, not a fixed number or the combos, after
    /// calling ale with 1.
    /// </summary>
    internal unsafe static void OnRadioChanged(q.aw* self)
    {
        ale((CWnd*)self, 1);
        aaf(self, *(Int32*)((nint)self + 1216));
        aag(self);
    }

    /// <summary>
    /// Empty handler: the message is accepted and nothing happens.
    /// </summary>
    internal unsafe static void OnEmptyHandler(q.aw* self)
    {
    }

    /// <summary>
    /// The MSG record holds the message id at +4 and wParam at +8. +1228 of the dialog records that
    /// Ctrl went down.
    /// </summary>
    internal unsafe static Int32 PreTranslateMessage(q.aw* self, q.Ht* pMsg)
    {
        // Key down 256 and up 257. Ctrl (16) sets the flag, and D (68) with Ctrl held sends the
        // shortcut to the parent and swallows the key.
        if (*(Int32*)((nint)pMsg + 4) == 256)
        {
            UInt32 wNotifyCode = (UInt32)(*(Int32*)((nint)pMsg + 8));
            // The D test runs before the Ctrl test, so a D press relies on a flag set by an
            // earlier Ctrl press, not by the same message.
            if (wNotifyCode == 68U && *(Int32*)((nint)self + 1228) != 0)
            {
                NotifyParentShortcut(self);
                *(Int32*)((nint)self + 1228) = 0;
                // Returning 1 marks the message as handled, so the D keystroke is not translated
                // or dispatched.
                return 1;
            }
            if (wNotifyCode == 16U)
            {
                *(Int32*)((nint)self + 1228) = 1;
            }
        }
        if (*(Int32*)((nint)pMsg + 4) == 257 && *(Int32*)((nint)pMsg + 8) == 16)
        {
            *(Int32*)((nint)self + 1228) = 0;
        }
        // All other messages, Ctrl included, fall through to alk with the dialog as CDialog*.
        return alk((CDialog*)self, pMsg);
    }

    /// <summary>
    /// Goes from the handle at +32 to its parent handle, then through alw to a CWnd*, which is cast
    /// to q.ax*. The parent must really be a q.ax for ahc to receive a valid object.
    /// </summary>
    internal unsafe static void NotifyParentShortcut(q.aw* self)
    {
        ahc((q.ax*)alw(GetParent((q.e*)*(Int32*)((nint)self + 32))));
    }

    /// <summary>
    /// Same shape as DialCom up to +264: control 1034 at +148, then five strings 4 bytes apart from
    /// +264 to +280. The Ctrl flag follows at +284.
    /// </summary>
    internal unsafe static void DoDataExchange(q.bh* self, q.HZ* pDX)
    {
        DDX_Control(pDX, 1034, (CWnd*)((nint)self + 148));
        DDX_Text(pDX, 1005, (ATL.af*)((nint)self + 264));
        DDX_Text(pDX, 1041, (ATL.af*)((nint)self + 268));
        DDX_Text(pDX, 1042, (ATL.af*)((nint)self + 272));
        DDX_Text(pDX, 1043, (ATL.af*)((nint)self + 276));
        DDX_Text(pDX, 1044, (ATL.af*)((nint)self + 280));
    }

    internal unsafe static q.Hs* GetMessageMap(q.bh* self)
    {
        return aaw();
    }

    /// <summary>
    /// alo runs first, so the controls exist before theming. Returning 1 lets the framework set the
    /// initial focus.
    /// </summary>
    internal unsafe static Int32 OnInitDialog(q.bh* self)
    {
        alo((CDialog*)self);
        // Flags 2|4 enable themed tab texture.
        EnableThemeDialogTexture((q.e*)*(Int32*)((nint)self + 32), 2 | 4);
        return 1;
    }

    internal unsafe static void OnEmptyHandler(q.bh* self)
    {
    }

    /// <summary>
    /// Same shortcut logic as the q.aw handler, with the Ctrl flag at +284 instead of +1228.
    /// </summary>
    internal unsafe static Int32 PreTranslateMessage(q.bh* self, q.Ht* pMsg)
    {
        if (*(Int32*)((nint)pMsg + 4) == 256)
        {
            UInt32 wNotifyCode = (UInt32)(*(Int32*)((nint)pMsg + 8));
            if (wNotifyCode == 68U && *(Int32*)((nint)self + 284) != 0)
            {
                NotifyParentShortcut(self);
                *(Int32*)((nint)self + 284) = 0;
                return 1;
            }
            if (wNotifyCode == 16U)
            {
                *(Int32*)((nint)self + 284) = 1;
            }
        }
        if (*(Int32*)((nint)pMsg + 4) == 257 && *(Int32*)((nint)pMsg + 8) == 16)
        {
            *(Int32*)((nint)self + 284) = 0;
        }
        return alk((CDialog*)self, pMsg);
    }

    internal unsafe static void NotifyParentShortcut(q.bh* self)
    {
        ahc((q.ax*)alw(GetParent((q.e*)*(Int32*)((nint)self + 32))));
    }

    /// <summary>
    /// +156 and +176 are 12-byte date records, which IsDateAfter reads as a Double at +0 and a
    /// status at +8. +196 is the radio that UpdateModeControls reads, and +204 is the check that
    /// OnToggleCheck flips.
    /// </summary>
    internal unsafe static void DoDataExchange(DialMain* self, q.HZ* pDX)
    {
        DDX_Check(pDX, 1006, (Int32*)((nint)self + 148));
        DDX_Check(pDX, 1005, (Int32*)((nint)self + 152));
        DDX_DateTimeCtrl(pDX, 1007, (q.HR*)((nint)self + 156));
        DDX_Text(pDX, 1010, (Int32*)((nint)self + 168));
        DDX_Text(pDX, 1018, (Int32*)((nint)self + 172));
        DDX_DateTimeCtrl(pDX, 1008, (q.HR*)((nint)self + 176));
        DDX_Text(pDX, 1002, (ATL.af*)((nint)self + 188));
        DDX_Radio(pDX, 1017, (Int32*)((nint)self + 196));
        DDX_Text(pDX, 1048, (Int32*)((nint)self + 200));
        DDX_Check(pDX, 1050, (Int32*)((nint)self + 204));
        DDX_Control(pDX, 1049, (CWnd*)((nint)self + 208));
    }

    internal unsafe static q.Hs* GetMessageMap(DialMain* self)
    {
        return abg();
    }

    /// <summary>
    /// The SendMessageA target at +240 is the handle field (+32) of the control embedded at +208,
    /// which DoDataExchange binds to ID 1049.
    /// </summary>
    internal unsafe static Int32 OnInitDialog(DialMain* self)
    {
        alo((CDialog*)self);
        EnableThemeDialogTexture((q.e*)*(Int32*)((nint)self + 32), 2 | 4);
        // 1125 with 65663 sets a range limit on the control.
        SendMessageA((q.e*)*(Int32*)((nint)self + 240), 1125U, 0U, 65663);
        // ale with 0 runs after the control setup, then UpdateModeControls sets visibility from
        // the radio value at +196.
        ale((CWnd*)self, 0);
        UpdateModeControls(self);
        return 1;
    }

    internal unsafe static void NotifyParentShortcut(DialMain* self)
    {
        ahc((q.ax*)alw(GetParent((q.e*)*(Int32*)((nint)self + 32))));
    }

    /// <summary>
    /// Same shortcut logic again, with the Ctrl flag at +192, between the text field at +188 and
    /// the radio at +196.
    /// </summary>
    internal unsafe static Int32 PreTranslateMessage(DialMain* self, q.Ht* pMsg)
    {
        if (*(Int32*)((nint)pMsg + 4) == 256)
        {
            UInt32 wNotifyCode = (UInt32)(*(Int32*)((nint)pMsg + 8));
            if (wNotifyCode == 68U && *(Int32*)((nint)self + 192) != 0)
            {
                NotifyParentShortcut(self);
                *(Int32*)((nint)self + 192) = 0;
                return 1;
            }
            if (wNotifyCode == 16U)
            {
                *(Int32*)((nint)self + 192) = 1;
            }
        }
        if (*(Int32*)((nint)pMsg + 4) == 257 && *(Int32*)((nint)pMsg + 8) == 16)
        {
            *(Int32*)((nint)self + 192) = 0;
        }
        return alk((CDialog*)self, pMsg);
    }

    /// <summary>
    /// Both mode radios share UpdateModeControls, which calls ale with 1 itself before it reads
    /// +196.
    /// </summary>
    internal unsafe static void OnRadioMode1(DialMain* self)
    {
        UpdateModeControls(self);
    }

    internal unsafe static void OnRadioMode2(DialMain* self)
    {
        UpdateModeControls(self);
    }

    /// <summary>
    /// Shows three controls for radio value 1 and seven other controls for value 0, after calling
    /// ale with 1.
    /// </summary>
    internal unsafe static void UpdateModeControls(DialMain* self)
    {
        ale((CWnd*)self, 1);
        // Mode 1 shows the first group, and mode 0 shows the date and count controls instead.
        aly(alz((CWnd*)self, 1048), *(Int32*)((nint)self + 196));
        aly(alz((CWnd*)self, 1049), *(Int32*)((nint)self + 196));
        aly(alz((CWnd*)self, 1054), *(Int32*)((nint)self + 196));
        // From here the flag is inverted. A radio value of 2 or more therefore hides these seven,
        // while the first three receive the raw value 2 from aly's flag argument.
        aly(alz((CWnd*)self, 1051), *(Int32*)((nint)self + 196) == 0 ? 1 : 0);
        aly(alz((CWnd*)self, 1052), *(Int32*)((nint)self + 196) == 0 ? 1 : 0);
        aly(alz((CWnd*)self, 1053), *(Int32*)((nint)self + 196) == 0 ? 1 : 0);
        aly(alz((CWnd*)self, 1007), *(Int32*)((nint)self + 196) == 0 ? 1 : 0);
        aly(alz((CWnd*)self, 1008), *(Int32*)((nint)self + 196) == 0 ? 1 : 0);
        aly(alz((CWnd*)self, 1018), *(Int32*)((nint)self + 196) == 0 ? 1 : 0);
        aly(alz((CWnd*)self, 1010), *(Int32*)((nint)self + 196) == 0 ? 1 : 0);
    }

    /// <summary>
    /// Any nonzero value becomes 0 and 0 becomes 1. ale is not called here.
    /// </summary>
    internal unsafe static void OnToggleCheck(DialMain* self)
    {
        *(Int32*)((nint)self + 204) = *(Int32*)((nint)self + 204) == 0 ? 1 : 0;
    }

    internal unsafe static q.Hs* GetMessageMap(q.bj* self)
    {
        return abw();
    }

    /// <summary>
    /// Disconnects and closes the two static objects of q.bo, clearing each field, then runs
    /// WSACleanup, and finally returns ame's result.
    /// </summary>
    internal unsafe static Int32 ExitInstance(q.bj* self)
    {
        // Each connection object is released before the socket layer is cleaned up.
        if (q.bo.o != null)
        {
            // Setting the field to null after Disconnect means a second ExitInstance skips it
            // instead of disconnecting twice.
            q.bo.o.Disconnect();
            q.bo.o = null;
        }
        if (q.bo.x != null)
        {
            q.bo.x.Close();
            q.bo.x = null;
        }
        WSACleanup();
        return ame((CWinApp*)self);
    }

    /// <summary>
    /// Forwards command routing unchanged, with the application cast to q.Hh*.
    /// </summary>
    internal unsafe static Int32 OnCmdMsg(q.bj* self, UInt32 nID, Int32 nCode, void* pExtra, q.HA* pHandlerInfo)
    {
        return amd((q.Hh*)self, nID, nCode, pExtra, pHandlerInfo);
    }

    internal unsafe static UInt32 GetWaitTime(CWinApp* self)
    {
        // Fixed wait time of 5000 ms.
        return 5000U;
    }

    /// <summary>
    /// Returns null here and 0 below as fixed defaults, and neither method reads self.
    /// </summary>
    internal unsafe static void* GetDefaultHandle(CWinApp* self)
    {
        return null;
    }

    internal unsafe static UInt32 GetDefaultValue(CWinApp* self)
    {
        return 0U;
    }

    /// <summary>
    /// The six getters each mask one bit of the Int32 at +172 and return the masked value, not 0 or
    /// 1. Example: with +172 holding 13, GetFlag8 returns 8, GetFlag4 returns 4, GetFlag2 returns 0
    /// and GetFlag1 returns 1.
    /// </summary>
    internal unsafe static Int32 GetFlag32(CWinApp* self)
    {
        return *(Int32*)((nint)self + 172) & 32;
    }

    internal unsafe static Int32 GetFlag16(CWinApp* self)
    {
        return *(Int32*)((nint)self + 172) & 16;
    }

    internal unsafe static Int32 GetFlag8(CWinApp* self)
    {
        return *(Int32*)((nint)self + 172) & 8;
    }

    internal unsafe static Int32 GetFlag4(CWinApp* self)
    {
        return *(Int32*)((nint)self + 172) & 4;
    }

    internal unsafe static Int32 GetFlag2(CWinApp* self)
    {
        return *(Int32*)((nint)self + 172) & 2;
    }

    internal unsafe static Int32 GetFlag1(CWinApp* self)
    {
        return *(Int32*)((nint)self + 172) & 1;
    }

    /// <summary>
    /// Allocates 120 bytes, passes the block to acu, and returns its q.br* result as a CObject*.
    /// </summary>
    internal unsafe static CObject* CreateWorkerObject()
    {
        // The 120 bytes must cover the object that acu builds. The mode at +112, which
        // PreTranslateMessage reads, ends at 116 and fits.
        q.br* objectMem = (q.br*)@new(120U);
        bool constructed = false;
        q.br* result;
        // If construction throws, the raw memory is released through OperatorDelete. A failed
        // allocation simply returns null.
        try
        {
            if (objectMem != null)
            {
                result = acu(objectMem);
            }
            else
            {
                result = null;
            }
            // constructed turns true only after acu returns, so the finally frees the block after
            // an exception and leaves it alone on success.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                // A null block does not reach here, because constructed is also set true on that
                // path.
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&OperatorDelete), (void*)objectMem);
            }
        }
        return (CObject*)result;
    }

    internal unsafe static q.HO* GetWorkerBaseClass()
    {
        return amp();
    }

    /// <summary>
    /// Returning 1 lets the thread go on into its message loop, where PreTranslateMessage receives
    /// the requests.
    /// </summary>
    internal unsafe static Int32 InitInstance(q.br* self)
    {
        return 1;
    }

    internal unsafe static Int32 ExitInstance(q.br* self)
    {
        return amm((q.H3*)self);
    }

    internal unsafe static q.Hs* GetMessageMap(q.br* self)
    {
        return ada();
    }

    /// <summary>
    /// A start request (user message +257) runs one job chosen by the mode at +112, stores the
    /// result at +104 and ends the thread. User message +258 ends it without a job.
    /// </summary>
    internal unsafe static Int32 PreTranslateMessage(q.br* self, q.Ht* pMsg)
    {
        UInt32 message = (UInt32)(*(Int32*)((nint)pMsg + 4));
        if (message == 1024 + 257)
        {
            // The mode field selects the job: 0, 2 or 10, and 5. Any other mode stores no result.
            // Either way the thread ends after a start request.
            switch (*(Int32*)((nint)self + 112))
            {
                case 0:
                    *(Int32*)((nint)self + 104) = adc(self);
                    break;
                case 2:
                case 10:
                    *(Int32*)((nint)self + 104) = ade(self);
                    break;
                case 5:
                    *(Int32*)((nint)self + 104) = adf(self);
                    break;
            }
            AfxEndThread(0U, 1);
            return 1;
        }
        if (message == 1024 + 258)
        {
            AfxEndThread(0U, 1);
            return 1;
        }
        // Any other message goes to aml, with the object cast to q.H3*.
        return aml((q.H3*)self, pMsg);
    }

    /// <summary>
    /// Returns 1 if the port is already open, 0 after a successful open, and 3 when CreateFileA
    /// fails. The handle field at +8 uses -1 to mean closed.
    /// </summary>
    internal unsafe static Int32 OpenPort(myCom* self, ATL.af* strCom)
    {
        // A handle other than -1 means the port is already open, and the call returns 1 instead of
        // reopening.
        if (*(Int32*)((nint)self + 8) != -1)
        {
            return 1;
        }
        // The port is opened for read and write, without sharing, existing only, and overlapped.
        // The handle is stored even on failure, so the -1 sentinel stays in place and a later call
        // can retry.
        void* fileHandle = CreateFileA(akl((ATL.ah*)strCom), 2147483648U | 1073741824U, 0U, null, 3U, 1073741824U, null);
        *(Int32*)((nint)self + 8) = (Int32)fileHandle;
        Int32 result;
        // Example: a valid handle returns 0, while -1 (INVALID_HANDLE_VALUE) returns 3 and leaves
        // +8 at -1.
        if ((nint)fileHandle != -1)
        {
            result = 0;
        }
        else
        {
            result = 3;
        }
        return result;
    }

    /// <summary>
    /// Stops the threads, then closes the handle at +12 and zeroes it, so a second call finds 0 and
    /// skips the close.
    /// </summary>
    internal unsafe static void ClosePort(myCom* self)
    {
        StopThreads(self);
        // Only the handle at +12 is closed here. The port handle at +8 is left to CloseHandles.
        UInt32 fileHandle = (UInt32)(*(Int32*)((nint)self + 12));
        if (fileHandle != 0U)
        {
            CloseHandle((void*)fileHandle);
            *(Int32*)((nint)self + 12) = 0;
        }
    }

    /// <summary>
    /// Calls adq for the object at +4 and adp for the one at +0, skipping any field that is 0.
    /// </summary>
    internal unsafe static void StopThreads(myCom* self)
    {
        // The thread at +4 is stopped before the one at +0.
        if (*(Int32*)((nint)self + 4) != 0)
        {
            adq(self);
        }
        if (*(Int32*)self != 0)
        {
            adp(self);
        }
    }

    /// <summary>
    /// The field at +0 is read as a ReadCom*, and Purge then drops pending input on its port and
    /// zeroes its counters.
    /// </summary>
    internal unsafe static void ClearReader(myCom* self)
    {
        UInt32 reader = (UInt32)(*(Int32*)self);
        if (reader != 0U)
        {
            Purge((ReadCom*)reader);
        }
    }

    /// <summary>
    /// Closes the port handle at +8 and the handle at +12 when their fields are nonzero, then
    /// writes -1 and 0 back.
    /// </summary>
    internal unsafe static void CloseHandles(myCom* self)
    {
        // The port handle goes back to the -1 sentinel, not 0, because OpenPort treats -1 as
        // closed. The event at +12 uses 0 instead.
        UInt32 fileHandle = (UInt32)(*(Int32*)((nint)self + 8));
        if (fileHandle != 0U)
        {
            CloseHandle((void*)fileHandle);
            *(Int32*)((nint)self + 8) = -1;
        }
        UInt32 hWriteEvent = (UInt32)(*(Int32*)((nint)self + 12));
        if (hWriteEvent != 0U)
        {
            CloseHandle((void*)hWriteEvent);
            *(Int32*)((nint)self + 12) = 0;
        }
    }

    /// <summary>
    /// 20588 bytes end exactly at the end of the Int32 at +20584, the last field that Setup writes.
    /// </summary>
    internal unsafe static CObject* CreateReadComObject()
    {
        ReadCom* objectMem = (ReadCom*)@new(20588U);
        bool constructed = false;
        ReadCom* result;
        try
        {
            if (objectMem != null)
            {
                result = aeb(objectMem);
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&OperatorDelete), (void*)objectMem);
            }
        }
        return (CObject*)result;
    }

    internal unsafe static q.HO* GetReadComBaseClass()
    {
        return amp();
    }

    internal unsafe static Int32 InitInstance(ReadCom* self)
    {
        return 1;
    }

    internal unsafe static Int32 ExitInstance(ReadCom* self)
    {
        return amm((q.H3*)self);
    }

    internal unsafe static q.Hs* GetMessageMap(ReadCom* self)
    {
        return aeh();
    }

    /// <summary>
    /// Stores hCom at +68, hClose at +72, dwEqCode at +20576 and iConnect at +20584. StartRead,
    /// CompleteRead and WaitEvent later use +68 as the port and +72 as the close event.
    /// </summary>
    internal unsafe static Int32 Setup(ReadCom* self, void* hCom, void* hClose, UInt32 dwEqCode, Int32 iConnect)
    {
        // Setup runs only once per object. A second call returns 0 and keeps the first handles.
        if (*(Int32*)((nint)self + 68) != -1)
        {
            return 0;
        }
        *(Int32*)((nint)self + 68) = (Int32)hCom;
        *(Int32*)((nint)self + 72) = (Int32)hClose;
        *(Int32*)((nint)self + 20576) = (Int32)dwEqCode;
        *(Int32*)((nint)self + 20584) = iConnect;
        return 1;
    }

    /// <summary>
    /// Treats -1 at +68 as no port, then zeroes the Int32 fields at +20560 and +20572.
    /// </summary>
    internal unsafe static void Purge(ReadCom* self)
    {
        UInt32 fileHandle = (UInt32)(*(Int32*)((nint)self + 68));
        // Purge only discards pending input (flag 8). It clears the counters even when no port is
        // attached.
        if (fileHandle != UInt32.MaxValue)
        {
            PurgeComm((void*)fileHandle, 8U);
        }
        *(Int32*)((nint)self + 20560) = 0;
        *(Int32*)((nint)self + 20572) = 0;
    }

    /// <summary>
    /// The request at +20580 is taken from wParam, and the status from ael is also written at
    /// +20564 before the thread ends.
    /// </summary>
    internal unsafe static Int32 PreTranslateMessage(ReadCom* self, q.Ht* pMsg)
    {
        UInt32 message = (UInt32)(*(Int32*)((nint)pMsg + 4));
        // The read thread handles one request (user message +3). It stores the request parameter,
        // runs it, records the status, and ends the thread with that status as the exit code.
        if (message == 1024 + 3)
        {
            *(Int32*)((nint)self + 20580) = *(Int32*)((nint)pMsg + 8);
            Int32 bStatus = ael(self);
            *(Int32*)((nint)self + 20564) = bStatus;
            AfxEndThread((UInt32)bStatus, 1);
            return 1;
        }
        // User message +4 ends the thread with exit code 0 without running a request.
        if (message == 1024 + 4)
        {
            AfxEndThread(0U, 1);
            return 1;
        }
        return aml((q.H3*)self, pMsg);
    }

    /// <summary>
    /// Issues overlapped reads on the port at +68 while the close event at +72 is clear. A result
    /// of 1 means a read is pending, and other values come from aeo or mean failure or close (-1).
    /// </summary>
    internal unsafe static Int32 StartRead(ReadCom* self, q.bz* lpOverlappedRead, SByte* lpszInputBuffer, UInt32 dwSizeofBuffer, UInt32* lpnNumberOfBytesRead)
    {
        // A result of 258 is a timeout, meaning the close event is not signalled. Reads continue
        // only while the close event stays clear.
        if (258U == WaitForSingleObject((void*)*(Int32*)((nint)self + 72), 0U))
        {
            // The event of the overlapped record sits at +16 and is reset before each ReadFile, so
            // a signal left by the previous read cannot be taken for this one.
            Int32* hEvent = (Int32*)((nint)lpOverlappedRead + 16);
            Int32* fileHandle = (Int32*)((nint)self + 68);
            do
            {
                ResetEvent((void*)*hEvent);
                if (ReadFile((void*)*fileHandle, (void*)lpszInputBuffer, dwSizeofBuffer, lpnNumberOfBytesRead, lpOverlappedRead) == 0)
                {
                    // Error 997 means the read is pending. It returns 1 so that the caller waits
                    // for completion. Any other failure returns -1.
                    if (GetLastError() == 997U)
                    {
                        return 1;
                    }
                    return -1;
                }
                // When the read completes at once, the byte count that ReadFile wrote goes
                // straight to aeo.
                Int32 bStatus = aeo(self, lpszInputBuffer, *lpnNumberOfBytesRead);
                // Synchronous reads loop as long as processing returns 1. Any other status is
                // passed straight back.
                if (bStatus != 1)
                {
                    return bStatus;
                }
            }
            while (258U == WaitForSingleObject((void*)*(Int32*)((nint)self + 72), 0U));
        }
        // -1 also comes back when the close event is already signalled on entry, or becomes
        // signalled after a pass that returned 1.
        return -1;
    }

    /// <summary>
    /// Collects the result of a pending read without waiting and hands the bytes to aeo, as
    /// StartRead does for reads that complete at once.
    /// </summary>
    internal unsafe static Int32 CompleteRead(ReadCom* self, q.bz* lpOverlappedRead, SByte* lpszInputBuffer, UInt32 dwSizeofBuffer, UInt32* lpnNumberOfBytesRead, Int32 bIsTimeOut)
    {
        if (GetOverlappedResult((void*)*(Int32*)((nint)self + 68), lpOverlappedRead, lpnNumberOfBytesRead, 0) != 0)
        {
            return aeo(self, lpszInputBuffer, *lpnNumberOfBytesRead);
        }
        // The error code is fetched but not acted on. Every failure of the overlapped result
        // returns -1.
        GetLastError();
        return -1;
    }

    /// <summary>
    /// Same loop shape as StartRead, with WaitCommEvent in place of ReadFile and aeq in place of
    /// aeo. Here 0 rather than -1 marks failure or close.
    /// </summary>
    internal unsafe static Int32 WaitEvent(ReadCom* self, q.bz* lpOverlappedCommEvent, UInt32* lpfdwEvtMask)
    {
        if (258U == WaitForSingleObject((void*)*(Int32*)((nint)self + 72), 0U))
        {
            Int32* hEvent = (Int32*)((nint)lpOverlappedCommEvent + 16);
            Int32* eventHandle = (Int32*)((nint)self + 68);
            do
            {
                ResetEvent((void*)*hEvent);
                if (WaitCommEvent((void*)*eventHandle, lpfdwEvtMask, lpOverlappedCommEvent) == 0)
                {
                    // As with reads, a pending wait returns 1 and a failure returns 0. An early
                    // return of 0 also results when the close event is already signalled.
                    if (GetLastError() == 997U)
                    {
                        return 1;
                    }
                    return 0;
                }
                // aeq gets a null buffer, the event mask and 0. A zero result ends the wait with
                // 0, and any other result loops.
                if (aeq(self, null, lpfdwEvtMask, 0) == 0)
                {
                    return 0;
                }
            }
            while (258U == WaitForSingleObject((void*)*(Int32*)((nint)self + 72), 0U));
        }
        return 0;
    }

    /// <summary>
    /// Registers afz through _atexit_m, which takes a pointer to a function with no arguments.
    /// </summary>
    internal unsafe static void RegisterAtExit()
    {
        _atexit_m((delegate*<void>)(&afz));
    }

    /// <summary>
    /// Passes the object to alf as a CDialog*.
    /// </summary>
    internal unsafe static void Destroy(q.xG* self)
    {
        alf((CDialog*)self);
    }

    internal unsafe static void DoDataExchange(q.xG* self, q.HZ* pDX)
    {
    }

    internal unsafe static q.Hs* GetMessageMap(q.xG* self)
    {
        return agh();
    }

    /// <summary>
    /// Control 1000 sits at +324, so its handle field is at +356, the handle that OnTabSelChange
    /// queries.
    /// </summary>
    internal unsafe static void DoDataExchange(q.ax* self, q.HZ* pDX)
    {
        DDX_Control(pDX, 1003, (CWnd*)((nint)self + 208));
        DDX_Control(pDX, 1000, (CWnd*)((nint)self + 324));
    }

    internal unsafe static q.Hs* GetMessageMap(q.ax* self)
    {
        return agn();
    }

    /// <summary>
    /// Returns the handle stored at +2572 as a q.cn* without checking it.
    /// </summary>
    internal unsafe static q.cn* GetIcon(q.ax* self)
    {
        return (q.cn*)*(Int32*)((nint)self + 2572);
    }

    /// <summary>
    /// nHotKeyId is not tested, so any registered hotkey that arrives with no modifiers and key 112
    /// calls ahm.
    /// </summary>
    internal unsafe static void OnHotKey(q.ax* self, UInt32 nHotKeyId, UInt32 nKey1, UInt32 nKey2)
    {
        // Only F1 (112) without modifiers triggers the action.
        if (nKey1 == 0U && nKey2 == 112U)
        {
            ahm(self);
        }
    }

    internal unsafe static void OnTabSelChange(q.ax* self, q.xN* pNMHDR, Int32* pResult)
    {
        // The result of the message sent to the tab control whose handle is at +356 is used as the
        // selected tab index.
        Int32 iStartSec = SendMessageA((q.e*)*(Int32*)((nint)self + 356), (UInt32)(4096 + 779), 0U, 0);
        // When the flag at +152 is 0 the first tab is hidden, so the index is shifted by one to
        // keep the tabs mapped to the same pages.
        if (*(Int32*)((nint)self + 152) == 0)
        {
            iStartSec = iStartSec + 1;
        }
        CWnd* tabView;
        // Example with +152 at 0: tab 0 becomes 1 and shows +600, and tab 1 becomes 2 and shows
        // +1832 through default. With +152 nonzero, tab 0 shows the DialMain at +2120.
        switch (iStartSec)
        {
            case 0:
                tabView = (CWnd*)((nint)self + 2120);
                break;
            case 1:
                tabView = (CWnd*)((nint)self + 600);
                break;
            default:
                tabView = (CWnd*)((nint)self + 1832);
                break;
        }
        // Calls alm with 1 on the chosen page. OnTabSelChanging has already called alm with 0 on
        // all three pages.
        alm(tabView, 1);
        *pResult = 0;
    }

    /// <summary>
    /// All pages are hidden before the change. The selection handler then shows exactly one.
    /// </summary>
    internal unsafe static void OnTabSelChanging(q.ax* self, q.xN* pNMHDR, Int32* pResult)
    {
        alm((CWnd*)((nint)self + 600), 0);
        alm((CWnd*)((nint)self + 1832), 0);
        alm((CWnd*)((nint)self + 2120), 0);
        *pResult = 0;
    }

    /// <summary>
    /// Runs ale with bDirect on the three pages in the order +2120, +600, +1832, and returns 1 only
    /// if all three succeed.
    /// </summary>
    internal unsafe static Int32 UpdateAllPages(q.ax* self, Int32 bDirect)
    {
        // +2120 is the same page that OnTabSelChange shows for index 0.
        DialMain* pDiagMain = (DialMain*)((nint)self + 2120);
        // Pages are exchanged in order and stop at the first failure. The mode controls are
        // refreshed only when loading into the controls (bDirect 0).
        if (ale((CWnd*)pDiagMain, bDirect) == 0)
        {
            return 0;
        }
        if (bDirect == 0)
        {
            UpdateModeControls(pDiagMain);
        }
        if (ale((CWnd*)((nint)self + 600), bDirect) == 0)
        {
            return 0;
        }
        Int32 result;
        if (ale((CWnd*)((nint)self + 1832), bDirect) != 0)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Same Ctrl+D logic as the pages, with the flag at +2444. Here ahc gets this object directly
    /// instead of looking up a parent.
    /// </summary>
    internal unsafe static Int32 PreTranslateMessage(q.ax* self, q.Ht* pMsg)
    {
        if (*(Int32*)((nint)pMsg + 4) == 256)
        {
            UInt32 wNotifyCode = (UInt32)(*(Int32*)((nint)pMsg + 8));
            if (wNotifyCode == 68U && *(Int32*)((nint)self + 2444) != 0)
            {
                ahc(self);
                *(Int32*)((nint)self + 2444) = 0;
                return 1;
            }
            if (wNotifyCode == 16U)
            {
                *(Int32*)((nint)self + 2444) = 1;
            }
        }
        if (*(Int32*)((nint)pMsg + 4) == 257 && *(Int32*)((nint)pMsg + 8) == 16)
        {
            *(Int32*)((nint)self + 2444) = 0;
        }
        return alk((CDialog*)self, pMsg);
    }

    /// <summary>
    /// Kills the timer at +2568 if one was set, unregisters hotkey 1, then calls ali on the window.
    /// </summary>
    internal unsafe static void OnDestroy(q.ax* self)
    {
        UInt32 uidData = (UInt32)(*(Int32*)((nint)self + 2568));
        if (uidData != 0U)
        {
            KillTimer((q.e*)*(Int32*)((nint)self + 32), uidData);
        }
        UnregisterHotKey((q.e*)*(Int32*)((nint)self + 32), 1);
        ali((CWnd*)self);
    }

    /// <summary>
    /// Example: with polling on, ticks raise +2472 from 0 to 9 without action. The tenth tick
    /// raises it to 10, which resets it to 0 and calls ahh.
    /// </summary>
    internal unsafe static void OnTimer(q.ax* self, UInt32 nIDEvent)
    {
        // While polling is on, the timer acts on every tenth tick.
        if (*(Int32*)((nint)self + 2468) > 0)
        {
            *(Int32*)((nint)self + 2472) = *(Int32*)((nint)self + 2472) + 1;
            if (*(Int32*)((nint)self + 2472) > 9)
            {
                *(Int32*)((nint)self + 2472) = 0;
                ahh(self);
            }
        }
        // ani runs on every tick, whether polling is on or not.
        ani((CWnd*)self);
    }

    /// <summary>
    /// Same as DialCom's TransactDelayed, but it works on the myCom at +2484 and resets no event.
    /// </summary>
    internal unsafe static Int32 TransactDelayed(q.ax* self, Byte* pBuf, Int32 iLen, Int32 iCount, Byte* pDestBuf, Int32* iDestLen, Int32 msTimeout)
    {
        myPause(100);
        return adv((myCom*)((nint)self + 2484), pBuf, iLen, iCount, pDestBuf, iDestLen, msTimeout);
    }

    /// <summary>
    /// Returns 1 while the busy count at +2476 is positive. Otherwise it clears the polling flag at
    /// +2468, which OnTimer tests, and returns 0.
    /// </summary>
    internal unsafe static Int32 CheckBusy(q.ax* self)
    {
        // A positive busy count keeps polling. Otherwise polling is switched off.
        if (*(Int32*)((nint)self + 2476) > 0)
        {
            return 1;
        }
        *(Int32*)((nint)self + 2468) = 0;
        return 0;
    }

    /// <summary>
    /// Sets the flag that OnTimer tests and zeroes its tick counter, so the first ahh call comes on
    /// the tenth tick after this.
    /// </summary>
    internal unsafe static void StartPolling(q.ax* self)
    {
        *(Int32*)((nint)self + 2468) = 1;
        *(Int32*)((nint)self + 2472) = 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static Boolean IsDateAfter(q.HR* self, q.HR* date)
    {
        // Both dates must have status 0 (valid). Any other status makes the result false, never an
        // error.
        if (*(Int32*)((nint)self + 8) == 0 && 0 == *(Int32*)((nint)date + 8))
        {
            Double z1 = *(Double*)self;
            Double left;
            // The threshold is half a second expressed in days (0.5/86400). Values at or below it
            // are mirrored about their ceiling so that negative dates compare in time order.
            // Example: -1.25 becomes -1 - (-0.25) = -0.75.
            if (z1 > -5.787037037037037e-06)
            {
                left = z1;
            }
            else
            {
                Double ceiling1 = ceil(z1);
                left = ceiling1 - (z1 - ceiling1);
            }
            Double z2 = *(Double*)date;
            Double right;
            if (z2 > -5.787037037037037e-06)
            {
                // Example: -0.5 is not above the threshold, so ceil gives 0 and the mirror gives
                // 0.5. Compared with -1.25, which becomes -0.75, the -0.5 date counts as after it.
                right = z2;
            }
            else
            {
                Double ceiling2 = ceil(z2);
                right = ceiling2 - (z2 - ceiling2);
            }
            // The comparison is strictly greater, so equal dates return false.
            return left > right;
        }
        return false;
    }

    /// <summary>
    /// 96 bytes end exactly after the Int32 at +92 that holds the last request status.
    /// </summary>
    internal unsafe static CObject* CreateWriteComObject()
    {
        WriteCom* objectMem = (WriteCom*)@new(96U);
        bool constructed = false;
        WriteCom* result;
        try
        {
            if (objectMem != null)
            {
                result = ahv(objectMem);
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&OperatorDelete), (void*)objectMem);
            }
        }
        return (CObject*)result;
    }

    internal unsafe static q.HO* GetWriteComBaseClass()
    {
        return amp();
    }

    internal unsafe static Int32 InitInstance(WriteCom* self)
    {
        return 1;
    }

    internal unsafe static Int32 ExitInstance(WriteCom* self)
    {
        return amm((q.H3*)self);
    }

    internal unsafe static q.Hs* GetMessageMap(WriteCom* self)
    {
        return aib();
    }

    /// <summary>
    /// Same one-time guard as ReadCom.Setup on +68. iSpeed lands at +84, after myEqCode at +76 and
    /// iConnect at +80.
    /// </summary>
    internal unsafe static Int32 Setup(WriteCom* self, void* hCom, void* hClose, UInt32 myEqCode, Int32 iConnect, Int32 iSpeed)
    {
        if (*(Int32*)((nint)self + 68) != -1)
        {
            return 0;
        }
        *(Int32*)((nint)self + 68) = (Int32)hCom;
        *(Int32*)((nint)self + 72) = (Int32)hClose;
        *(Int32*)((nint)self + 76) = (Int32)myEqCode;
        *(Int32*)((nint)self + 80) = iConnect;
        *(Int32*)((nint)self + 84) = iSpeed;
        return 1;
    }

    internal unsafe static Int32 PreTranslateMessage(WriteCom* self, q.Ht* pMsg)
    {
        UInt32 message = (UInt32)(*(Int32*)((nint)pMsg + 4));
        // The write request carries a LocalAlloc buffer in lParam and its length in wParam. The
        // buffer is always freed here after the write, so the sender must not free it.
        if (message == 1024 + 1)
        {
            *(Int32*)((nint)self + 88) = *(Int32*)((nint)pMsg + 12);
            // lParam (+12) is saved at +88 and passed to aie as the buffer, with wParam (+8) as
            // the length. The result goes to +92.
            Int32 bStatus = aie(self, *(Int32*)((nint)pMsg + 12), (UInt32)(*(Int32*)((nint)pMsg + 8)));
            LocalFree((void*)*(Int32*)((nint)self + 88));
            *(Int32*)((nint)self + 88) = 0;
            *(Int32*)((nint)self + 92) = bStatus;
            return 1;
        }
        // User message +2 records status 8 at +92 and ends the thread with exit code 0.
        if (message == 1024 + 2)
        {
            *(Int32*)((nint)self + 92) = 8;
            AfxEndThread(0U, 1);
            return 1;
        }
        return aml((q.H3*)self, pMsg);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean IsInDllMain()
    {
        Int32 bOptionTest;
        // A reason of UInt32.MaxValue means no DllMain reason was recorded, and that counts as
        // being inside DllMain. Otherwise any reason other than 0 or 1 counts.
        if (__native_dllmain_reason == UInt32.MaxValue)
        {
            bOptionTest = 0;
        }
        else
        {
            bOptionTest = 1;
        }
        // The byte cast leaves the test unchanged, since bOptionTest holds only 0 or 1.
        if ((Byte)bOptionTest == 0)
        {
            return true;
        }
        return __native_dllmain_reason != 1U && __native_dllmain_reason != 0U;
    }

    /// <summary>
    /// Wraps both exceptions in q.xK with a fixed message. Cleanup calls this when its own teardown
    /// throws.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new q.xK("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Both overloads throw q.xj. Initialize uses the second one with the message stored in the
    /// cookie.
    /// </summary>
    internal static void ThrowModuleLoadException(String errorMessage)
    {
        throw new q.xj(errorMessage);
    }

    internal static void ThrowModuleLoadException(String errorMessage, Exception innerException)
    {
        throw new q.xj(errorMessage, innerException);
    }

    /// <summary>
    /// RegisterUnloadEvents passes DomainUnload here.
    /// </summary>
    internal static void RegisterProcessExitHandler(EventHandler handler)
    {
        q.xz.a.anp(handler);
    }

    /// <summary>
    /// Copies a 16-byte native GUID field by field: a 4-byte value, two 2-byte values, then eight
    /// single bytes, in the order Guid's constructor takes them.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Guid ToManagedGuid(q.H9* guid)
    {
        Guid managedGuid = new Guid(
            (UInt32)(*(Int32*)guid),
            *(UInt16*)((nint)guid + 4),
            *(UInt16*)((nint)guid + 6),
            *(Byte*)((nint)guid + 8),
            *(Byte*)((nint)guid + 9),
            *(Byte*)((nint)guid + 10),
            *(Byte*)((nint)guid + 11),
            *(Byte*)((nint)guid + 12),
            *(Byte*)((nint)guid + 13),
            *(Byte*)((nint)guid + 14),
            *(Byte*)((nint)guid + 15));
        return managedGuid;
    }

    [SecuritySafeCritical]
    internal unsafe static Int32 DefaultDomainCallback(void* cookie)
    {
        GC.KeepAlive((Object)Int32.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean IsTerminationNeeded()
    {
        // Termination is needed if either domain was initialized and its completion flag is not
        // yet set, the second domain only while native start-up has not begun.
        return (ain() && !vd) || (aio() && !vf && __native_startup_state == q.oM.opt_NotInitialized);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean IsModulePinned()
    {
        return ve;
    }

    /// <summary>
    /// Each Reset helper from here down writes the zero or false value of one field and touches
    /// nothing else.
    /// </summary>
    internal static void ResetUnloadRegistered()
    {
        unloadRegistered = 0;
    }

    internal static void ResetUnloadHandled()
    {
        unloadHandled = 0;
    }

    internal static void ResetInitialized()
    {
        initialized = false;
    }

    internal static void ResetNativeState()
    {
        nativeState = (q.ox.oo)0;
    }

    internal static void ResetVtableState()
    {
        vtableState = (q.ox.oo)0;
    }

    internal static void ResetManagedState()
    {
        managedState = (q.ox.oo)0;
    }

    internal static void ResetDefaultDomainState()
    {
        defaultDomainState = (q.ox.oo)0;
    }

    /// <summary>
    /// Stores the failure text first, so if air throws, a caller that reads the cookie, as
    /// Initialize does, reports this message.
    /// </summary>
    [SecurityCritical]
    internal unsafe static void InitializeDefaultAppDomain(q.oO* cookie)
    {
        SetCookieMessage((cq*)cookie, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        air();
    }

    /// <summary>
    /// Same pattern for the unload step: the text is set, then DomainUnload is registered through
    /// RegisterProcessExitHandler.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void RegisterUnloadEvents(q.oO* cookie)
    {
        SetCookieMessage((cq*)cookie, "The C++ module failed to load during registration for the unload events.\n");
        RegisterProcessExitHandler(new EventHandler(DomainUnload));
    }

    /// <summary>
    /// Wraps _app_exit_callback so that DomainUnload and Cleanup share one call site.
    /// </summary>
    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and clears two flags, and also runs _cexit when native start-up ran. It
    /// returns 0 in every path.
    /// </summary>
    [SecurityCritical]
    internal unsafe static Int32 UninitializeDefaultDomain(void* cookie)
    {
        // The exit callbacks run before the flags are reset. The native runtime is shut down and
        // its state reset only when the flag at vj was set.
        _exit_callback();
        vd = false;
        if (vj)
        {
            _cexit();
            // Goes back to opt_NotInitialized, the state that IsTerminationNeeded compares
            // against.
            __native_startup_state = q.oM.opt_NotInitialized;
            vj = false;
        }
        vf = false;
        return 0;
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void DomainUnload(Object source, EventArgs arguments)
    {
        // The exchange lets only the first unload notification run the exit callbacks. Later or
        // concurrent calls see 1 and do nothing.
        if (unloadRegistered != 0 && Interlocked.Exchange(ref unloadHandled, 1) == 0)
        {
            // The counter is shared with Initialize. Only the decrement that reaches zero runs the
            // process-wide teardown.
            bool isProcessUnloading = Interlocked.Decrement(ref vg) == 0;
            RunAppExitCallback();
            if (isProcessUnloading)
            {
                aji();
            }
        }
    }

    /// <summary>
    /// Repeats DomainUnload's decrement and callback without the unloadRegistered and unloadHandled
    /// checks, for a load that failed after the counter was raised.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void Cleanup(q.oO* cookie, Exception innerException)
    {
        try
        {
            bool isProcessUnloading = Interlocked.Decrement(ref vg) == 0;
            RunAppExitCallback();
            if (isProcessUnloading)
            {
                aji();
            }
        }
        catch (Exception e)
        {
            // An exception during cleanup is wrapped together with the original load failure, so
            // neither is lost.
            ThrowNestedModuleLoadException(innerException, e);
        }
    }

    /// <summary>
    /// Returns the same pointer after AllocCookie, so the call can be used in an expression.
    /// </summary>
    [SecurityCritical]
    internal unsafe static q.oO* InitCookie(q.oO* cookie)
    {
        AllocCookie((cq*)cookie);
        return cookie;
    }

    /// <summary>
    /// Frees the GCHandle through FreeCookie, so the cookie must not be read after this.
    /// </summary>
    [SecurityCritical]
    internal unsafe static void ReleaseCookie(q.oO* cookie)
    {
        FreeCookie((cq*)cookie);
    }

    /// <summary>
    /// Sets the generic failure text, raises the load counter inside a constrained region, then
    /// runs ajf. On failure it undoes the count and rethrows as a module load exception.
    /// </summary>
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal unsafe static void Initialize(q.oO* cookie)
    {
        bool counted = false;
        // Marks the following try as a constrained region, so its finally block runs even if the
        // thread is aborted.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetCookieMessage((cq*)cookie, "The C++ module failed to load.\n");
            // The increment sits in the finally block of a constrained region so that it cannot be
            // torn by an asynchronous abort. The counted flag then matches the counter exactly.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref vg);
                counted = true;
            }
            // ajf runs only after the count is raised, and any message it stores in the cookie
            // replaces the generic one.
            ajf(cookie);
        }
        catch (Exception e)
        {
            // Cleanup decrements the counter only when this call incremented it. Otherwise the
            // counter would drift below the number of loads.
            if (counted)
            {
                Cleanup(cookie, e);
            }
            // If Cleanup itself fails, it throws the nested exception and this line is not
            // reached. Otherwise the last message stored in the cookie is used.
            ThrowModuleLoadException(GetCookieMessage((cq*)cookie), e);
        }
    }

    /// <summary>
    /// The handle value is stored in the first 4 bytes of the cookie as an Int32, and the other
    /// cookie helpers read it back the same way.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static cq* AllocCookie(cq* cookie)
    {
        // The cookie holds a GCHandle to null. The message set later becomes its target and is
        // read back when a load failure is reported.
        IntPtr addr = (IntPtr)GCHandle.Alloc(null);
        *(Int32*)cookie = (Int32)addr.ToPointer();
        return cookie;
    }

    /// <summary>
    /// Rebuilds the GCHandle from the stored Int32 and frees it.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeCookie(cq* cookie)
    {
        IntPtr addr = new IntPtr(*(Int32*)cookie);
        GCHandle handle = (GCHandle)addr;
        // The handle must be freed exactly once. Zeroing the cookie marks it as released.
        handle.Free();
        *(Int32*)cookie = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static cq* SetCookieMessage(cq* cookie, String t)
    {
        IntPtr addr = new IntPtr(*(Int32*)cookie);
        GCHandle handle = (GCHandle)addr;
        // Replaces the target, so the handle no longer holds the previous string.
        handle.Target = t;
        return cookie;
    }

    [SecuritySafeCritical]
    internal unsafe static String GetCookieMessage(cq* cookie)
    {
        IntPtr addr = new IntPtr(*(Int32*)cookie);
        GCHandle handle = (GCHandle)addr;
        // Returns null if nothing was set since AllocCookie, because the handle was created with a
        // null target.
        return (String)handle.Target;
    }

    /// <summary>
    /// Returns the GCHandle itself boxed as a ValueType, not its target, or null when no handle is
    /// stored.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static ValueType GetThreadToken()
    {
        if (threadTokenHandle != null)
        {
            IntPtr addr = new IntPtr(threadTokenHandle);
            return (ValueType)GCHandle.FromIntPtr(addr);
        }
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void SetThreadToken(Object value)
    {
        // The field is cleared before ajv runs, so GetThreadToken returns null unless ajv sets it
        // again.
        threadTokenHandle = null;
        ajv(value);
    }

    /// <summary>
    /// True when ajw returns an object. EnterLock and ExitLock use that object as the monitor.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean IsLockAvailable()
    {
        return ajw() != null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void AcquireToken()
    {
        // The first acquire on a thread creates the token and starts the count at zero. Nested
        // acquires only increment it.
        if (!IsLockAvailable())
        {
            // Example: the first call creates the token and ends with a count of 1, and a nested
            // call raises it to 2.
            SetThreadToken(new Object());
            threadTokenCount = 0;
        }
        threadTokenCount = threadTokenCount + 1;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ReleaseToken()
    {
        // The token is dropped only when the count returns to zero, so acquires and releases must
        // be paired.
        threadTokenCount = threadTokenCount - 1;
        // Example: a count of 2 drops to 1 and keeps the token, and the next release reaches 0 and
        // calls ajx.
        if (threadTokenCount == 0)
        {
            ajx();
        }
    }

    /// <summary>
    /// Needs a lock object from ajw. TryEnterLock checks IsLockAvailable before it calls this.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void EnterLock()
    {
        Monitor.Enter(ajw());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ExitLock()
    {
        // Monitor.Exit throws if the calling thread does not hold the lock, so this must pair with
        // an EnterLock on the same thread.
        Monitor.Exit(ajw());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean TryEnterLock()
    {
        // Enter and exit are skipped without error when there is no lock object. Callers must
        // check the returned flag.
        Boolean lockAcquired = false;
        if (IsLockAvailable())
        {
            EnterLock();
            lockAcquired = true;
        }
        return lockAcquired;
    }

    /// <summary>
    /// Releases only when a lock object exists. The returned flag tells the caller whether Exit
    /// ran.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean TryExitLock()
    {
        Boolean lockReleased = false;
        if (IsLockAvailable())
        {
            ExitLock();
            lockReleased = true;
        }
        return lockReleased;
    }

    /// <summary>
    /// Acquires first and checks afterwards, so the token count rises even when no lock object
    /// comes back.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean AcquireTokenAndCheck()
    {
        AcquireToken();
        return IsLockAvailable();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ReleaseTokenHelper()
    {
        ReleaseToken();
    }

    /// <summary>
    /// Appends func to the exit list given by the addresses of its slot count and of its encoded
    /// begin and end pointers. It returns 0 on success and -1 otherwise.
    /// </summary>
    [SecurityCritical]
    internal unsafe static Int32 _atexit_helper(delegate*<void> func, UInt32* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
    {
        delegate*<void> last_added = null;

        // A null function is rejected before any lock is taken.
        if (func == null)
        {
            return -1;
        }

        // If the lock is unavailable nothing is registered and -1 is returned.
        if (TryEnterLock())
        {
            try
            {
                try
                {
                    // Both list pointers are stored encoded, so they are decoded before use and
                    // re-encoded only after the new entry is written.
                    delegate*<void>* __onexitbegin = (delegate*<void>*)DecodePointer((void*)*__ponexitbegin_e);
                    delegate*<void>* __onexitend = (delegate*<void>*)DecodePointer((void*)*__ponexitend_e);
                    // Example: 5 entries put end 20 bytes past begin, so the distance is 20, and
                    // 20 >> 2 gives 5.
                    Int32 dist_to_old_end = (Int32)((nint)__onexitend - (nint)__onexitbegin);

                    // Grows only when the list is full. The size counts slots and the distance
                    // between the pointers is in bytes, so it is shifted right by 2 for 4-byte
                    // entries. Example: size 32 with end 128 bytes past begin gives 31 < 32, so
                    // the list grows.
                    if (*__pexit_list_size - 1U < ((UInt32)dist_to_old_end >> 2))
                    {
                        try
                        {
                            // Doubles the block up to a 2048-byte step. Example: 32 slots are 128
                            // bytes, so the block grows to 256 bytes and the count to 64. At 1024
                            // slots the block grows by a fixed 2048 bytes, which is 512 slots,
                            // matching the 512 cap on the count below.
                            UInt32 old_bytes = *__pexit_list_size * 4U;
                            UInt32 grow_incremental;
                            if (old_bytes < 2048U)
                            {
                                grow_incremental = old_bytes;
                            }
                            else
                            {
                                grow_incremental = 2048U;
                            }
                            // Example at 1024 slots: old_bytes is 4096 and the growth is 2048, so
                            // the new block is 6144 bytes.
                            IntPtr brand_new = new IntPtr((Int32)(old_bytes + grow_incremental));
                            IntPtr temp_block = new IntPtr((void*)__onexitbegin);
                            IntPtr new_onexitbegin = Marshal.ReAllocHGlobal(temp_block, brand_new);
                            // The end pointer is rebuilt from its saved byte offset because the
                            // reallocation may move the block and leave the old pointers dangling.
                            __onexitend = (delegate*<void>*)((nint)new_onexitbegin.ToPointer() + dist_to_old_end);
                            __onexitbegin = (delegate*<void>*)new_onexitbegin.ToPointer();
                            // Example: 32 slots become 64. At 1024 slots the count grows by 512 to
                            // 1536, which matches the 6144-byte block.
                            UInt32 old_size = *__pexit_list_size;
                            UInt32 grow_count;
                            if (512U < old_size)
                            {
                                grow_count = 512U;
                            }
                            else
                            {
                                grow_count = old_size;
                            }
                            *__pexit_list_size = old_size + grow_count;
                        }
                        catch (OutOfMemoryException)
                        {
                            // If the large growth fails, this retries with only 8 extra bytes (two
                            // slots), and the count rises by the same two slots.
                            IntPtr local_brand_new = new IntPtr((Int32)(*__pexit_list_size * 4U + 8U));
                            IntPtr local_temp_block = new IntPtr((void*)__onexitbegin);
                            IntPtr local_new_onexitbegin = Marshal.ReAllocHGlobal(local_temp_block, local_brand_new);
                            // The shift of the block is added to the old end, which keeps the same
                            // byte offset as the first path.
                            __onexitend = (delegate*<void>*)((nint)local_new_onexitbegin.ToPointer() - (nint)__onexitbegin + (nint)__onexitend);
                            __onexitbegin = (delegate*<void>*)local_new_onexitbegin.ToPointer();
                            *__pexit_list_size = *__pexit_list_size + 2U;
                        }
                    }

                    *__onexitend = func;
                    // End moves one 4-byte slot past the entry just written, and the growth step
                    // above made sure that slot lies inside the block.
                    __onexitend++;
                    last_added = func;
                    *__ponexitbegin_e = (delegate*<void>*)EncodePointer(__onexitbegin);
                    *__ponexitend_e = (delegate*<void>*)EncodePointer(__onexitend);
                }
                catch (OutOfMemoryException)
                {
                }
            }
            finally
            {
                // TryExitLock runs on every exit from the try, including the swallowed
                // out-of-memory case.
                TryExitLock();
            }

            // last_added is set only after the entry is stored. An out-of-memory exception
            // swallowed above therefore still yields -1.
            if (last_added != null)
            {
                return 0;
            }
        }

        return -1;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static Int32 _initatexit_m()
    {
        // i stays 0 when no lock object is available, and then nothing is allocated.
        Int32 i = 0;
        if (AcquireTokenAndCheck())
        {
            // 128 bytes hold 32 four-byte entries, which matches the initial count of 32. Begin
            // equals end, so the list starts empty.
            IntPtr addr = Marshal.AllocHGlobal(128);
            // The new block's address is stored only in encoded form, which _atexit_helper decodes
            // before use.
            vo = (delegate*<void>*)EncodePointer(addr.ToPointer());
            vp = vo;
            vn = 32U;
            i = 1;
        }
        return i;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static Int32 _initatexit_app_domain()
    {
        // Returns 1 even when the lock is unavailable and no list is allocated, unlike
        // _initatexit_m, which returns 0 in that case.
        if (AcquireTokenAndCheck())
        {
            IntPtr addr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(addr.ToPointer());
            // End starts as a copy of the encoded begin, so both decode to the same address.
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32U;
        }
        return 1;
    }

    /// <summary>
    /// Takes the module that defines q.oW as the module whose tokens ResolveMethod resolves.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle GetCurrentModuleHandle()
    {
        return typeof(q.oW).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
    {
        RuntimeMethodHandle runtimeMethodHandle;
        IntPtr methodFunPtr;
        ModuleHandle modHandle = GetCurrentModuleHandle();
        // The function pointer value carries a metadata token, resolved against this module to a
        // callable entry point.
        runtimeMethodHandle = modHandle.ResolveMethodHandle((Int32)(nint)(void*)methodToken);
        // GetFunctionPointer gives the native entry point of the resolved method, which is
        // returned as an unmanaged function pointer type.
        methodFunPtr = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)methodFunPtr.ToPointer();
    }
}
