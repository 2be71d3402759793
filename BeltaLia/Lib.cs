internal partial class Lib
{
    /// <summary>
    /// HRESULT for out of memory. CComBstrAssign throws it when a copy fails, and ToErrorCode and
    /// ToAlternateErrorCode map it to 9.
    /// </summary>
    private const int E_OUTOFMEMORY = unchecked((int)0x8007000E);

    /// <summary>
    /// FixedAddressValueType keeps each of these fields at one address for its lifetime, so native
    /// code in the module can hold pointers to it. unloadHandled stays 0 until DomainUnload's
    /// Interlocked.Exchange sets it to 1, and ResetUnloadHandled sets it back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int unloadHandled;
    /// <summary>
    /// The four Progress.State fields (A to D) are only reset to their default value in this file,
    /// each by its own Reset method.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initStateA;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool initFlag;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initStateB;
    /// <summary>
    /// DomainUnload does nothing while this is 0, and ResetAppDomainInitialized puts it back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int appDomainInitialized;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initStateC;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initStateD;
    /// <summary>
    /// Capacity of the app-domain exit list in entries. _initatexit_app_domain sets it to 32 when
    /// it allocates the list.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Holds the start of the exit list in the form returned by _encode_pointer, so it must pass
    /// through _decode_pointer before it is dereferenced. When the end pointer equals this one, the
    /// list is empty.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Raw pointer form of a GCHandle. Null means no handle is stored, and GetLockHandle then
    /// returns null instead of a GCHandle.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* lockHandle;
    /// <summary>
    /// AddLockReference increments this count and RemoveLockReference or ReleaseLockReference
    /// decrement it. When a decrement reaches exactly 0, DestroyLock runs.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int lockRefCount;

    /// <summary>
    /// There is no DllImport here. MethodImplOptions.Unmanaged marks the body as native code in
    /// this same module, and PreserveSig passes the return value through unchanged. The same holds
    /// for every declaration below that carries Unmanaged with PreserveSig and no DllImport.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// SetLastError = true makes the marshaller save the Win32 error code after each call, so
    /// Marshal.GetLastWin32Error can read it later. Every DllImport in this file sets it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "_amsg_exit", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int code);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint dwMilliseconds);

    /// <summary>
    /// This overload and the next one bind to the same native entry point. LoadModule uses the
    /// two-argument form to attach the caught exception.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcm90.dll", EntryPoint = "ThrowModuleLoadException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string message, System.Exception innerException);

    [System.Runtime.InteropServices.DllImport("msvcm90.dll", EntryPoint = "ThrowModuleLoadException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string message);

    [System.Runtime.InteropServices.DllImport("msvcm90.dll", EntryPoint = "AbortModuleLoad", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void AbortModuleLoad();

    /// <summary>
    /// Cleanup calls this with the load failure first and the cleanup failure second, or null when
    /// the thrown object was not an Exception.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcm90.dll", EntryPoint = "ThrowModuleUnloadException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleUnloadException(System.Exception innerException, System.Exception nestedException);

    /// <summary>
    /// RegisterUnloadEvents passes DomainUnload here, so that handler runs when the module is
    /// unloaded.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcm90.dll", EntryPoint = "RegisterModuleUninitializer", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void RegisterModuleUninitializer(System.EventHandler handler);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "_cexit", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    /// <summary>
    /// _encode_pointer and _decode_pointer form a pair. The exit-list start pointers are stored
    /// encoded and must be decoded with the matching call before use.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "_encode_pointer", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encode_pointer(void* p);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "_decode_pointer", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _decode_pointer(void* p);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "_encoded_null", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encoded_null();

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "terminate", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void terminate();

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* ExcPrs);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "DeleteCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

    /// <summary>
    /// Returns the byte length of a BSTR. CComBstrCopy passes this to SysAllocStringByteLen so the
    /// copy keeps the exact byte count, including odd lengths.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("oleaut32.dll", EntryPoint = "SysStringByteLen", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint SysStringByteLen(char* bstr);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "_CxxThrowException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void _CxxThrowException(void* pExceptionObject, _s__ThrowInfo* pThrowInfo);

    [System.Runtime.InteropServices.DllImport("oleaut32.dll", EntryPoint = "SysAllocStringByteLen", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* SysAllocStringByteLen(sbyte* psz, uint len);

    [System.Runtime.InteropServices.DllImport("oleaut32.dll", EntryPoint = "VariantCopy", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int VariantCopy(tagVARIANT* pvargDest, tagVARIANT* pvargSrc);

    /// <summary>
    /// Native delete, bound to the entry point named "delete". KeyProviderRelease,
    /// MovieEffecterDelete and BufferDestruct free their memory through it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "delete", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void delete(void* _Ptr);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "DeleteArray", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DeleteArray(void* _Ptr);

    /// <summary>
    /// Follows standard C memset: the int value is reduced to its low byte and that byte fills
    /// _Size bytes.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "memset", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* memset(void* _Dst, int _Val, uint _Size);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "memcpy", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* memcpy(void* _Dst, void* _Src, uint _Size);

    /// <summary>
    /// Returns seconds since the epoch and also stores them through _Time when it is non-null.
    /// GetCurrentTime64 and GetSeedTime both wrap it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "_time64", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe long _time64(long* _Time);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "getpid", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern int getpid();

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "strlen", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint strlen(sbyte* _Str);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "__CxxQueryExceptionSize", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "__CxxDetectRethrow", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void __CxxUnregisterExceptionObject(void* storage, int rethrow);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "__CxxExceptionFilter", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buildObject);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "lstrcpyW", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* lstrcpyW(char* lpString1, char* lpString2);

    [System.Runtime.InteropServices.DllImport("wmvcore.dll", EntryPoint = "WMCreateProfileManager", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int WMCreateProfileManager(IWMProfileManager** ppProfileManager);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "DeleteFileW", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DeleteFileW(char* lpFileName);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "wcscmp", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int wcscmp(char* string1, char* string2);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "PostMessageW", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int PostMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetClientRect", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetClientRect(HWND__* hWnd, tagRECT* lpRect);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "_waccess", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int _waccess(char* path, int mode);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "lstrlenW", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int lstrlenW(char* lpString);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "TranslateMessage", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int TranslateMessage(tagMSG* lpMsg);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetRect", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SetRect(tagRECT* lprc, int xLeft, int yTop, int xRight, int yBottom);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "PeekMessageW", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int PeekMessageW(tagMSG* lpMsg, HWND__* hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "OutputDebugStringW", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void OutputDebugStringW(char* lpOutputString);

    [System.Runtime.InteropServices.DllImport("shlwapi.dll", EntryPoint = "PathFindExtensionW", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* PathFindExtensionW(char* pszPath);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "memcmp", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int memcmp(void* buffer1, void* buffer2, uint count);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessageW", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SendMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam);

    /// <summary>
    /// Allocates dwBytes bytes. MovieCoreSetSourcePath and MovieCoreSetDestinationPath use it for
    /// their string copies.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "NewArray", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* NewArray(uint dwBytes);

    [System.Runtime.InteropServices.DllImport("ole32.dll", EntryPoint = "CoCreateInstance", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int CoCreateInstance(_GUID* rclsid, IUnknown* pUnkOuter, uint dwClsContext, _GUID* riid, void** ppv);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int WMCreateCertificate(IUnknown** ppCert);

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "DispatchMessageW", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int DispatchMessageW(tagMSG* lpmsg);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void MovieCoreNotifyPlayerWindow(CMovieCore* movieCore, HWND__* hWnd);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void MovieCoreNotifyAppFilterState(CMovieCore* movieCore, HWND__* hWnd);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void MovieCoreNotifyAppWindow(CMovieCore* movieCore, HWND__* hWnd);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe MovieEffecter* MovieEffecterConstruct(MovieEffecter* effecter);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void MovieEffecterDestruct(MovieEffecter* effecter);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void MovieEffecterClose(MovieEffecter* effecter);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int MovieEffecterStartMediaFile(MovieEffecter* effecter, char* strFilePath);

    /// <summary>
    /// U1 marshals both the return value and inProgress as single bytes, zero for false and nonzero
    /// for true.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool MovieEffecterStart(MovieEffecter* effecter, int effects, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool inProgress, int uReserved);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void MovieEffecterSetWindows(MovieEffecter* effecter, HWND__* hMainWindow, HWND__* hFileWindow, HWND__* hAppWindow);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void MovieEffecterSetFile(MovieEffecter* effecter, char* strFile);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int MovieEffecterPause(MovieEffecter* effecter);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void MovieEffecterFreeze(MovieEffecter* effecter);

    /// <summary>
    /// The @ prefix lets the C# keyword new serve as the method name; it binds to the native entry
    /// point "new".
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "new", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* @new(uint _Size);

    [System.Runtime.InteropServices.DllImport("ole32.dll", EntryPoint = "CoInitializeEx", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int CoInitializeEx(void* pvReserved, uint dwCoInit);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "wcstombs", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint wcstombs(sbyte* _Dest, char* _Source, uint _MaxCount);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "mbstowcs", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint mbstowcs(char* _Dest, sbyte* _Source, uint _MaxCount);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "WideCharToMultiByte", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int WideCharToMultiByte(uint cp, uint flags, char* strIn, int lenIn, sbyte* strOut, int lenOut, sbyte* def, int* used);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int CloseHandle(void* hObject);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetLastError", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern uint GetLastError();

    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CreateMutexW", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* CreateMutexW(_SECURITY_ATTRIBUTES* lpMutexAttributes, int bInitialOwner, char* lpName);

    /// <summary>
    /// srand seeds the sequence that rand draws from. initMakePasswordKey seeds it from the current
    /// time.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "srand", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void srand(uint _Seed);

    [System.Runtime.InteropServices.DllImport("msvcr90.dll", EntryPoint = "rand", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern int rand();

    /// <summary>
    /// __native_dllmain_reason is uint.MaxValue when no DllMain call is in progress. Any other
    /// value is the reason code of the call under way.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInDllMain()
    {
        return __native_dllmain_reason != uint.MaxValue;
    }

    /// <summary>
    /// 1 is the Windows reason code for a process attaching to the DLL.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInProcessAttach()
    {
        return __native_dllmain_reason == 1u;
    }

    /// <summary>
    /// 0 is the Windows reason code for a process detaching from the DLL.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInProcessDetach()
    {
        return __native_dllmain_reason == 0u;
    }

    /// <summary>
    /// __native_vcclrit_reason also uses uint.MaxValue to mean it has not been set.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInVcclrit()
    {
        return __native_vcclrit_reason != uint.MaxValue;
    }

    /// <summary>
    /// Returns true outside DllMain, and also inside it when the vcclrit reason is set. Otherwise
    /// it is false only for process attach (1) and process detach (0). For example, a reason of 2
    /// or 3 (thread attach or thread detach) returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsSafeForManagedCode()
    {
        if (!IsInDllMain())
        {
            return true;
        }

        if (IsInVcclrit())
        {
            return true;
        }

        return !IsInProcessAttach() && !IsInProcessDetach();
    }

    /// <summary>
    /// Returns 0 whatever cookie points to. The GC.KeepAlive call on a boxed constant does not
    /// change the result.
    /// </summary>
    internal static unsafe int DefaultDomainCallback(void* cookie)
    {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NeedsModuleInitialization()
    {
        // Initialization is needed in either of two cases: the module has per-process parts that
        // are not yet initialized, or it has native parts, initializedNative is clear and native
        // start-up has not begun.
        return (HasPerProcess() && !initializedPerProcess) || (HasNative() && !initializedNative && __native_startup_state == __enative_startup_state.__uninitialized);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GetInitializedFlag()
    {
        return isInitialized;
    }

    /// <summary>
    /// Each Reset method below returns one field to zero, false or default and touches nothing
    /// else.
    /// </summary>
    internal static void ResetAppDomainInitialized()
    {
        appDomainInitialized = 0;
    }

    internal static void ResetUnloadHandled()
    {
        unloadHandled = 0;
    }

    internal static void ResetInitFlag()
    {
        initFlag = false;
    }

    internal static void ResetInitStateC()
    {
        initStateC = default(CrtImplementationDetails.Progress.State);
    }

    internal static void ResetInitStateB()
    {
        initStateB = default(CrtImplementationDetails.Progress.State);
    }

    internal static void ResetInitStateD()
    {
        initStateD = default(CrtImplementationDetails.Progress.State);
    }

    internal static void ResetInitStateA()
    {
        initStateA = default(CrtImplementationDetails.Progress.State);
    }

    /// <summary>
    /// The text is stored in the instance's GcRoot before InitializeDefaultDomain runs. If that
    /// call throws, LoadModule's catch reads this text through GcRootGet, provided the same
    /// instance is in use.
    /// </summary>
    internal static unsafe void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* instance)
    {
        GcRootAssign((GcRoot*)instance, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* instance)
    {
        // The message is replaced before registration, so a failure here is reported with this
        // text instead of the earlier one.
        GcRootAssign((GcRoot*)instance, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
    }

    internal static void RunAppExitCallback()
    {
        // Runs the same callback that DomainUnload calls directly. Cleanup goes through this
        // wrapper.
        _app_exit_callback();
    }

    internal static unsafe int ExitCallback(void* cookie)
    {
        // Runs the exit callback first, then clears the state flags. The C runtime exit and the
        // reset to __uninitialized happen only if ranNativeStartup was set, so that a later load
        // can start up again.
        _exit_callback();
        // Cleared every time, so NeedsModuleInitialization reports true again for the per-process
        // parts on a later load.
        initializedPerProcess = false;
        // _cexit and the reset to __uninitialized happen only if native start-up ran. For example,
        // with ranNativeStartup false the native start-up state keeps its current value, and
        // NeedsModuleInitialization's native branch stays false unless that value was already
        // __uninitialized.
        if (ranNativeStartup)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            ranNativeStartup = false;
        }

        // Cleared last, after the C runtime exit, whichever branch was taken.
        initializedNative = false;
        return 0;
    }

    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void DomainUnload(object source, System.EventArgs arguments)
    {
        // Two guards apply. Nothing happens until the app domain is marked initialized, and
        // Interlocked.Exchange returns the previous value, so only the first caller sees 0.
        // Repeated or concurrent unload notifications therefore do the work once.
        if (appDomainInitialized != 0 && System.Threading.Interlocked.Exchange(ref unloadHandled, 1) == 0)
        {
            // Decrement returns the new value. For example, a count of 1 becomes 0 and sets
            // fLastClr; a count of 2 becomes 1 and leaves the default domain alone.
            bool fLastClr = System.Threading.Interlocked.Decrement(ref domainCount) == 0;
            // The app exit callback runs before UninitializeDefaultDomain, so per-domain exit work
            // finishes before the default domain is torn down.
            _app_exit_callback();
            if (fLastClr)
            {
                UninitializeDefaultDomain();
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void Cleanup(CrtImplementationDetails.LanguageSupport* instance, System.Exception innerException)
    {
        try
        {
            // Undoes the domainCount increment that LoadModule made, then follows the same order
            // as DomainUnload: exit callback first, default-domain uninitialization last.
            bool fLastClr = System.Threading.Interlocked.Decrement(ref domainCount) == 0;
            RunAppExitCallback();
            if (fLastClr)
            {
                UninitializeDefaultDomain();
            }
        }
        catch (System.Exception ex)
        {
            // Any failure during cleanup is rethrown through ThrowModuleUnloadException. The
            // original load failure goes first and the cleanup failure second, so neither is lost.
            ThrowModuleUnloadException(innerException, ex);
        }
        catch
        {
            // A thrown object that is not an Exception has nothing to pass, so null goes in its
            // place.
            ThrowModuleUnloadException(innerException, null);
        }
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void LoadModule(CrtImplementationDetails.LanguageSupport* instance)
    {
        // Records whether domainCount was incremented. The catch blocks run Cleanup, which
        // decrements it, only when this is true.
        bool addedContractReference = false;

        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // Sets the failure text before any step runs, so a failure at any point reports at
            // least this generic message.
            GcRootAssign((GcRoot*)instance, "The C++ module failed to load.\n");
            // The try block is empty and the increment sits in its finally. Code in a finally of a
            // constrained region runs without being interrupted by a thread abort, so the
            // increment and the flag are set together or not at all.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref domainCount);
                addedContractReference = true;
            }

            // Later stages may replace the GcRoot text with a more specific message before they
            // run.
            InitializeLanguageSupport(instance);
        }
        catch (System.Exception ex)
        {
            // Cleanup runs only when the increment happened. Otherwise it would decrement
            // domainCount for a reference that was never added.
            if (addedContractReference)
            {
                Cleanup(instance, ex);
            }
            // Reports whichever message the last GcRootAssign stored, which names the stage that
            // was running when the failure happened.
            ThrowModuleLoadException(GcRootGet((GcRoot*)instance), ex);
        }
        catch
        {
            if (addedContractReference)
            {
                Cleanup(instance, null);
            }
            ThrowModuleLoadException(GcRootGet((GcRoot*)instance), (System.Exception)null);
        }
    }

    /// <summary>
    /// The instance is treated as starting with a GcRoot. It must be constructed this way before
    /// any GcRootAssign or GcRootGet on it.
    /// </summary>
    internal static unsafe CrtImplementationDetails.LanguageSupport* LanguageSupportConstruct(CrtImplementationDetails.LanguageSupport* instance)
    {
        GcRootConstruct((GcRoot*)instance);
        return instance;
    }

    internal static unsafe void LanguageSupportDestruct(CrtImplementationDetails.LanguageSupport* instance)
    {
        GcRootDestruct((GcRoot*)instance);
    }

    /// <summary>
    /// GCHandle.Alloc(null) creates a normal handle with no target. Its IntPtr value is stored in
    /// the first pointer-sized slot of root, where the other GcRoot methods read it back.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe GcRoot* GcRootConstruct(GcRoot* root)
    {
        System.IntPtr handle = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(void**)root = handle.ToPointer();
        return root;
    }

    /// <summary>
    /// Frees the handle and clears the slot. Each constructed root should be destroyed once, since
    /// the freed handle value must not be used again.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void GcRootDestruct(GcRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(void**)root);
        handle.Free();
        *(void**)root = null;
    }

    /// <summary>
    /// Replaces the handle's target in place. The handle value stored in root does not change, so
    /// earlier readers of root keep working.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe GcRoot* GcRootAssign(GcRoot* root, string t)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(void**)root);
        handle.Target = t;
        return root;
    }

    /// <summary>
    /// Returns the current target as a string. Before any GcRootAssign the target is null, so the
    /// result is null.
    /// </summary>
    internal static unsafe string GcRootGet(GcRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(void**)root);
        return (string)handle.Target;
    }

    /// <summary>
    /// Wraps the stored pointer back into a GCHandle and boxes it as a ValueType. Returns null when
    /// no handle is stored.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe System.ValueType GetLockHandle()
    {
        if (lockHandle != null)
        {
            return System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(lockHandle));
        }

        return null;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void SetLockHandle(object value)
    {
        // Clears the raw handle before SetLockObject stores the new value.
        lockHandle = null;
        SetLockObject(value);
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        return GetLockObject() != null;
    }

    /// <summary>
    /// The first call creates a fresh lock object, resets the count to 0 and then increments it, so
    /// the count starts at 1. For example, three calls in a row leave it at 3, and three matching
    /// removes bring it back to 0.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void AddLockReference()
    {
        if (!IsLockInitialized())
        {
            object newKey = new object();
            lockHandle = null;
            SetLockObject(newKey);
            lockRefCount = 0;
        }

        ++lockRefCount;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static void RemoveLockReference()
    {
        // Behaves the same as ReleaseLockReference below.
        --lockRefCount;
        // When the last reference is removed, DestroyLock runs. A further Remove without a
        // matching Add drives the count below zero.
        if (0 == lockRefCount)
        {
            DestroyLock();
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static void EnterLock()
    {
        // Requires an initialized lock. Monitor.Enter throws ArgumentNullException when
        // GetLockObject returns null.
        System.Threading.Monitor.Enter(GetLockObject());
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static void ExitLock()
    {
        // Monitor.Exit throws SynchronizationLockException if the calling thread does not hold the
        // lock.
        System.Threading.Monitor.Exit(GetLockObject());
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        // "Try" refers only to whether a lock object exists. When one does, Monitor.Enter blocks
        // until it is acquired; when none does, this returns false without locking.
        bool lockTaken = false;
        if (IsLockInitialized())
        {
            System.Threading.Monitor.Enter(GetLockObject());
            lockTaken = true;
        }

        return lockTaken;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        // Returns false without calling Monitor.Exit when there is no lock object.
        bool unlocked = false;
        if (IsLockInitialized())
        {
            System.Threading.Monitor.Exit(GetLockObject());
            unlocked = true;
        }

        return unlocked;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool InitializeLock()
    {
        // Adds a reference even when the lock already exists. Each call should later be balanced
        // by RemoveLockReference or ReleaseLockReference.
        AddLockReference();
        return IsLockInitialized();
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static void ReleaseLockReference()
    {
        // A release when the count is already 0 makes it negative, so DestroyLock does not run
        // again.
        --lockRefCount;
        if (0 == lockRefCount)
        {
            DestroyLock();
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe int _initatexit_m()
    {
        // Returns 0 if the lock could not be initialized, in which case the exit list fields are
        // left as they were.
        int retVal = 0;
        if (InitializeLock())
        {
            // 128 bytes hold 32 entries of 4 bytes each, which matches the size of 32 stored
            // below.
            System.IntPtr temp = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)_encode_pointer(temp.ToPointer());
            // Setting the end equal to the begin marks the list as empty.
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32u;
            retVal = 1;
        }

        return retVal;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe int _initatexit_app_domain()
    {
        // Unlike _initatexit_m, this returns 1 even when InitializeLock fails and the list fields
        // stay unchanged.
        if (InitializeLock())
        {
            System.IntPtr temp = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(temp.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }

        return 1;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        // Returns the module that contains ThisModule, which is the module whose metadata
        // ResolveFunctionPointer looks tokens up in.
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        System.ModuleHandle module = GetThisModuleHandle();
        // The pointer value is cast to an int and treated as a metadata method token in this
        // module. The resolved method's native entry address is then returned as a function
        // pointer.
        System.RuntimeMethodHandle method = module.ResolveMethodHandle((int)methodToken);
        System.IntPtr temp = method.GetFunctionPointer();
        return (delegate*<void*>)temp.ToPointer();
    }

    /// <summary>
    /// Stores the HRESULT in the first int of the exception object and returns the same pointer.
    /// </summary>
    internal static unsafe ATL.CAtlException* AtlExceptionConstruct(ATL.CAtlException* exception, int hr)
    {
        *(int*)exception = hr;
        return exception;
    }

    /// <summary>
    /// Reinterprets the section as the native critical section at its start and always returns 0.
    /// </summary>
    internal static unsafe int CriticalSectionTerm(ATL.CComCriticalSection* section)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)section);
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.BstrWrapper* BstrWrapperAssign(ATL.BstrWrapper* target, ATL.BstrWrapper* lp)
    {
        // Passes the BSTR pointer stored at the start of lp, so target receives lp's string
        // through BstrBaseAssign.
        BstrBaseAssign((ATL.BstrBase*)target, *(char**)lp);
        return target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.UnknownPtr* UnknownPtrAssign(ATL.UnknownPtr* target, ATL.UnknownPtr* lp)
    {
        // Passes the interface pointer stored at the start of lp to ComPtrAssign.
        ComPtrAssign((ATL.ComPtr*)target, *(IUnknown**)lp);
        return target;
    }

    internal static unsafe void ComPtrRelease(ATL.ComPtr* target)
    {
        ComPtrBaseRelease((ATL.ComPtrBase*)target);
    }

    /// <summary>
    /// The copy replaces target's pointer. A null source yields a null target without error. A
    /// non-null source that yields a null copy means the allocation failed, and AtlThrow reports
    /// E_OUTOFMEMORY.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CComBSTR* CComBstrAssign(ATL.CComBSTR* target, ATL.CComBSTR* src)
    {
        *(char**)target = CComBstrCopy(src);
        if (!CComBstrIsNull(src) && CComBstrIsNull(target))
        {
            AtlThrow(E_OUTOFMEMORY);
        }

        return target;
    }

    /// <summary>
    /// Copies by byte length rather than by terminator, so embedded zero characters and odd byte
    /// counts survive the copy.
    /// </summary>
    internal static unsafe char* CComBstrCopy(ATL.CComBSTR* source)
    {
        if (CComBstrIsNull(source))
        {
            return null;
        }

        char* text = *(char**)source;
        if (text != null)
        {
            return SysAllocStringByteLen((sbyte*)text, SysStringByteLen(text));
        }

        return SysAllocStringByteLen(null, 0u);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CComBstrIsNull(ATL.CComBSTR* source)
    {
        return *(char**)source == null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CComVariant* VariantAssign(ATL.CComVariant* target, ATL.CComVariant* varSrc)
    {
        *(ushort*)target = 0;
        VariantCopyOrThrow(target, (tagVARIANT*)varSrc);
        return target;
    }

    internal static unsafe int VariantInternalCopy(ATL.CComVariant* target, tagVARIANT* pSrc)
    {
        // Returns VariantCopy's HRESULT unchanged; VariantCopyOrThrow decides what to do with it.
        int hr = VariantCopy((tagVARIANT*)target, pSrc);
        return hr;
    }

    internal static unsafe void VariantCopyOrThrow(ATL.CComVariant* target, tagVARIANT* pSrc)
    {
        int hr = VariantInternalCopy(target, pSrc);
        // A negative HRESULT means failure. Before the throw, target is left marked as type 10
        // (VT_ERROR) with the failure code in the value field at byte 8.
        if (hr < 0)
        {
            *(ushort*)target = 10;
            *(int*)((byte*)target + 8) = hr;
            AtlThrow(hr);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CHandle* HandleAssign(ATL.CHandle* target, ATL.CHandle* h)
    {
        *(void**)target = null;
        // Moves ownership: HandleDetach takes h's handle and sets h to null, and target receives
        // it. For example, if h held X, afterwards target holds X and h holds null.
        HandleAttach(target, HandleDetach(h));
        return target;
    }

    internal static unsafe void HandleAttach(ATL.CHandle* target, void* h)
    {
        *(void**)target = h;
    }

    /// <summary>
    /// Returns the handle and leaves target null, so the caller becomes its owner.
    /// </summary>
    internal static unsafe void* HandleDetach(ATL.CHandle* target)
    {
        void* h = *(void**)target;
        *(void**)target = null;
        return h;
    }

    internal static unsafe ATL.CAtlReleaseManagedClassFactories* ReleaseFactoriesConstruct(ATL.CAtlReleaseManagedClassFactories* target)
    {
        // Does no initialization and returns target as given.
        return target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CRegKey* RegKeyAssign(ATL.CRegKey* target, ATL.CRegKey* key)
    {
        *(void**)target = null;
        *(int*)((byte*)target + 4) = *(int*)((byte*)key + 4);
        RegKeyAttach(target, RegKeyDetach(key));
        return target;
    }

    /// <summary>
    /// Clears both the handle and the int at byte 4 of target, and returns the handle it held so
    /// the caller becomes its owner.
    /// </summary>
    internal static unsafe HKEY__* RegKeyDetach(ATL.CRegKey* target)
    {
        HKEY__* h = *(HKEY__**)target;
        *(HKEY__**)target = null;
        *(int*)((byte*)target + 4) = 0;
        return h;
    }

    internal static unsafe void RegKeyAttach(ATL.CRegKey* target, HKEY__* hKey)
    {
        *(HKEY__**)target = hKey;
        *(int*)((byte*)target + 4) = 0;
    }

    internal static unsafe ATL.ComPtr* ComPtrAssign(ATL.ComPtr* target, IUnknown* lp)
    {
        ComPtrBaseAssign((ATL.ComPtrBase*)target, lp);
        return target;
    }

    /// <summary>
    /// Maps one ASCII hex digit to 0 to 15 and accepts both letter cases. For example, 'c' gives 12
    /// and '7' gives 7. Any other character falls back to its low four bits, so 'g' (0x67) gives 7
    /// and NUL gives 0.
    /// </summary>
    internal static int HexDigitToValue(sbyte digit)
    {
        if (digit >= '0' && digit <= '9')
        {
            return digit - '0';
        }
        if (digit >= 'A' && digit <= 'F')
        {
            return digit - 'A' + 10;
        }
        if (digit >= 'a' && digit <= 'f')
        {
            return digit - 'a' + 10;
        }
        return digit & 15;
    }

    internal static sbyte ValueToHexDigit(sbyte value)
    {
        // Produces lowercase digits: 11 gives 'b'. Values outside 0 to 15 give 0, which is a NUL
        // byte.
        if (value >= 0 && value <= 9)
        {
            return (sbyte)(value + '0');
        }
        if (value >= 10 && value <= 15)
        {
            return (sbyte)(value + 'a' - 10);
        }
        return 0;
    }

    /// <summary>
    /// Reads up to 16 hex characters and writes 8 bytes. It returns false as soon as the first
    /// character of a pair is NUL, and bytes already written stay in pOut. Only the first character
    /// of each pair is checked for the terminator.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool hexToBit64(sbyte* pIn, sbyte* pOut)
    {
        for (int i = 0; i < 8; i++)
        {
            if (*pIn == 0)
            {
                return false;
            }

            int high = HexDigitToValue(*pIn++);
            int low = HexDigitToValue(*pIn++);
            *pOut++ = (sbyte)(high << 4 & 240 | low & 15);
        }

        return true;
    }

    /// <summary>
    /// Writes 16 lowercase hex characters and a NUL terminator, so pOut needs 17 bytes. The masks
    /// make sign extension harmless: the byte -1 (0xFF) becomes "ff". Always returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool bit64ToHex(sbyte* pIn, sbyte* pOut)
    {
        for (int i = 0; i < 8; i++)
        {
            sbyte value = *pIn++;
            *pOut++ = ValueToHexDigit((sbyte)(value >> 4 & 15));
            *pOut++ = ValueToHexDigit((sbyte)(value & 15));
        }

        *pOut = 0;
        return true;
    }

    internal static unsafe void Md5Init(CMd5* md5, MD5_CTX* context)
    {
        // The context is read as uint words. Words 0 to 3 take the standard MD5 initial values and
        // words 4 and 5 hold the message length in bits, low word first. Both length words start
        // at 0.
        uint* words = (uint*)context;
        words[5] = 0;
        words[4] = 0;
        words[0] = 0x67452301;
        words[1] = 0xefcdab89;
        words[2] = 0x98badcfe;
        words[3] = 0x10325476;
    }

    internal static unsafe void Md5Update(CMd5* md5, MD5_CTX* context, byte* input, uint inputLen)
    {
        uint* words = (uint*)context;
        // The 64-byte block buffer starts at byte 24, right after the four state words and the two
        // count words.
        byte* buffer = (byte*)context + 24;
        uint i;
        // The bit count divided by 8, modulo 64, gives how many bytes are already waiting in the
        // buffer.
        uint index = words[4] >> 3 & 63;

        // Adds the input length in bits. If the low word wraps, the new value ends up smaller than
        // what was added, and the carry goes into the high word.
        words[4] += inputLen << 3;
        if (words[4] < inputLen << 3)
        {
            words[5]++;
        }
        // inputLen << 3 loses its top three bits, so they are added to the high word here.
        words[5] += inputLen >> 29;

        // partLen is the number of bytes needed to fill the buffer. For example, with index 10 and
        // inputLen 100, partLen is 54: the buffer is filled and transformed, i starts at 54, the
        // loop test 54 + 63 < 100 fails, and the last 46 bytes are stored at the buffer's start.
        uint partLen = 64u - index;
        if (inputLen >= partLen)
        {
            Md5Copy(buffer + index, input, partLen);
            Md5Transform((uint*)context, buffer);
            // Transforms each further whole 64-byte block straight from the input, without copying
            // it into the buffer.
            for (i = partLen; i + 63u < inputLen; i += 64u)
            {
                Md5Transform((uint*)context, input + i);
            }
            index = 0u;
        }
        else
        {
            i = 0u;
        }

        // Stores the leftover bytes after any data already waiting. When the input did not fill
        // the buffer, all of it is appended at index.
        Md5Copy(buffer + index, input + i, inputLen - i);
    }

    /// <summary>
    /// Writes each word as four bytes, least significant first, so 0x01020304 becomes 04 03 02 01.
    /// len counts bytes and should be a multiple of 4.
    /// </summary>
    internal static unsafe void Md5Encode(byte* output, uint* input, uint len)
    {
        for (uint i = 0u, j = 0u; j < len; i++, j += 4u)
        {
            output[j] = (byte)(input[i] & 255);
            output[j + 1u] = (byte)(input[i] >> 8 & 255);
            output[j + 2u] = (byte)(input[i] >> 16 & 255);
            output[j + 3u] = (byte)(input[i] >> 24 & 255);
        }
    }

    /// <summary>
    /// Reverses Md5Encode: four bytes, least significant first, form each word. For example, 04 03
    /// 02 01 gives 0x01020304.
    /// </summary>
    internal static unsafe void Md5Decode(uint* output, byte* input, uint len)
    {
        for (uint i = 0u, j = 0u; j < len; i++, j += 4u)
        {
            output[i] = (uint)(input[j] | input[j + 1u] << 8 | input[j + 2u] << 16 | input[j + 3u] << 24);
        }
    }

    internal static unsafe void Md5Copy(byte* output, byte* input, uint len)
    {
        memcpy(output, input, len);
    }

    internal static unsafe void Md5Set(byte* output, int value, uint len)
    {
        // Only the low byte of value is written, because of the sbyte cast and memset's byte fill.
        memset(output, (sbyte)value, len);
    }

    internal static unsafe long GetCurrentTime64(long* _Time)
    {
        long tVal = _time64(_Time);
        return tVal;
    }

    /// <summary>
    /// Maps an error code to a resource key. Codes 3004 to 3014 without a case here (3006 and 3007)
    /// and all codes outside that range use ERR_MSG_NO_ILLEGAL_FORMAT.
    /// </summary>
    internal static void ViewMessage(int nErr)
    {
        string key;
        switch (nErr)
        {
            case 3004:
                key = "ERR_MSG_INSTALL_ERROR";
                break;
            case 3005:
                key = "ERR_MSG_EXECUTING";
                break;
            case 3008:
                key = "ERR_MSG_CANT_EXEC_CONV";
                break;
            case 3009:
                key = "ERR_MSG_NO_MEMORY";
                break;
            case 3010:
                key = "ERR_MSG_CANT_OPENFILE";
                break;
            case 3011:
                key = "ERR_MSG_CANT_SAVEFILE";
                break;
            case 3012:
                key = "ERR_MSG_DISKFULL";
                break;
            case 3013:
                key = "ERR_MSG_PROTECTED";
                break;
            case 3014:
                key = "ERR_MSG_CANCEL";
                break;
            default:
                key = "ERR_MSG_NO_ILLEGAL_FORMAT";
                break;
        }

        // The shown text is the MSG_CONTINUE string, a blank line, then the specific message.
        string message = GetResourceString("MSG_CONTINUE") + System.Environment.NewLine + System.Environment.NewLine + GetResourceString(key);
        ViewMessage(message);
    }

    internal static void ViewMessage(string errMsg)
    {
        string caption = GetResourceString("MSG_NO_WARNING");
        // Shows a modal box with an OK button and the Hand icon. The call returns only after the
        // user closes it.
        System.Windows.Forms.MessageBox.Show(errMsg, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
    }

    internal static unsafe int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        // Compares all 16 bytes and returns 1 when equal and 0 otherwise, as an int rather than a
        // bool.
        return memcmp(rguid1, rguid2, 16u) == 0 ? 1 : 0;
    }

    internal static unsafe int IsSameGuid(_GUID* guidOne, _GUID* guidOther)
    {
        return IsEqualGUID(guidOne, guidOther);
    }

    internal static unsafe int DeleteFile(char* lpFileName)
    {
        return DeleteFileW(lpFileName);
    }

    internal static unsafe int DispatchMessage(tagMSG* lpMsg)
    {
        return DispatchMessageW(lpMsg);
    }

    internal static unsafe int SendMessage(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }

    internal static unsafe IUnknown* AsUnknown(IUnknown* unknown)
    {
        // Returns the pointer unchanged. AsServiceProvider calls it and ignores the result.
        return unknown;
    }

    internal static unsafe tagVideoType* InitVideoType(tagVideoType* videoType)
    {
        // Zeroes the first four ints, which is 16 bytes, and returns the same pointer. InitMyRect
        // does the same for a rectangle.
        int* values = (int*)videoType;
        values[0] = 0;
        values[1] = 0;
        values[2] = 0;
        values[3] = 0;
        return videoType;
    }

    internal static unsafe tagMyRect* InitMyRect(tagMyRect* rect)
    {
        int* values = (int*)rect;
        values[0] = 0;
        values[1] = 0;
        values[2] = 0;
        values[3] = 0;
        return rect;
    }

    internal static unsafe IServiceProvider* AsServiceProvider(IServiceProvider* provider)
    {
        AsUnknown((IUnknown*)provider);
        return provider;
    }

    internal static unsafe uint KeyProviderAddRef(CKeyProvider* provider)
    {
        // The reference count is the int at byte 4. The increment and the read are separate steps
        // with no atomic operation.
        int* refCount = (int*)((byte*)provider + 4);
        (*refCount)++;
        return (uint)*refCount;
    }

    internal static unsafe uint KeyProviderRelease(CKeyProvider* provider)
    {
        int* refCount = (int*)((byte*)provider + 4);
        (*refCount)--;
        // On reaching 0 the provider frees itself through delete and returns 0. The caller must
        // not touch the pointer after that.
        if (*refCount == 0)
        {
            delete(provider);
            return 0u;
        }

        return (uint)*refCount;
    }

    internal static unsafe void MovieCoreSetSourcePath(CMovieCore* movieCore, char* strFilePath)
    {
        // For a path of n characters this computes charCount = 2n + 1 and byteCount = 2 ×
        // charCount. For example, "abc" gives 7 and 14 bytes, while lstrcpyW needs 8 bytes for it.
        int charCount = lstrlenW(strFilePath) * 2 + 1;
        // The unsigned comparison is true only when charCount is not negative. A negative
        // charCount makes byteCount -1, which NewArray receives as 4294967295.
        int byteCount = (uint)charCount <= int.MaxValue ? charCount * 2 : -1;
        *(char**)((byte*)movieCore + 24) = (char*)NewArray((uint)byteCount);
        lstrcpyW(*(char**)((byte*)movieCore + 24), strFilePath);
    }

    internal static unsafe void MovieCoreSetFilters(CMovieCore* movieCore, IBaseFilter* pFilter_rotate, IBaseFilter* pFilter_effect, int bEffectType, int nFileType)
    {
        *(IBaseFilter**)((byte*)movieCore + 172) = pFilter_rotate;
        *(IBaseFilter**)((byte*)movieCore + 176) = pFilter_effect;
        *(int*)((byte*)movieCore + 148) = bEffectType;
        *(int*)((byte*)movieCore + 152) = nFileType;
    }

    internal static unsafe void MovieCoreSetDestinationPath(CMovieCore* movieCore, char* dstFileName)
    {
        // Uses the same size formula as MovieCoreSetSourcePath, but stores the buffer at byte 28.
        int charCount = lstrlenW(dstFileName) * 2 + 1;
        int byteCount = (uint)charCount <= int.MaxValue ? charCount * 2 : -1;
        *(char**)((byte*)movieCore + 28) = (char*)NewArray((uint)byteCount);
        lstrcpyW(*(char**)((byte*)movieCore + 28), dstFileName);
    }

    internal static unsafe void DestroyProfilePtr(ATL.ProfilePtr* ptr)
    {
        // Each Destroy method passes the pointer on to its base-level Destroy method.
        DestroyProfilePtrBase((ATL.ProfilePtrBase*)ptr);
    }

    internal static unsafe void DestroyAsfWriterConfigPtr(ATL.AsfWriterConfigPtr* ptr)
    {
        DestroyAsfWriterConfigPtrBase((ATL.AsfWriterConfigPtrBase*)ptr);
    }

    internal static unsafe void DestroyProfileManagerPtr(ATL.ProfileManagerPtr* ptr)
    {
        DestroyProfileManagerPtrBase((ATL.ProfileManagerPtrBase*)ptr);
    }

    internal static unsafe void DestroyComPtrHolder(ATL.ComPtrHolder* ptr)
    {
        DestroyComPtrHolderBase((ATL.ComPtrHolderBase*)ptr);
    }

    internal static unsafe void DestroyComPtrHolderBase(ATL.ComPtrHolderBase* ptr)
    {
        // Passes the pointer on as its core type, one step further than the other Destroy methods.
        DestroyComPtrHolderCore((ATL.ComPtrHolderCore*)ptr);
    }

    internal static unsafe void DestroyStreamConfigPtr(ATL.StreamConfigPtr* ptr)
    {
        DestroyStreamConfigPtrBase((ATL.StreamConfigPtrBase*)ptr);
    }

    internal static unsafe void DestroyVideoPropsPtr(ATL.VideoPropsPtr* ptr)
    {
        DestroyVideoPropsPtrBase((ATL.VideoPropsPtrBase*)ptr);
    }

    internal static unsafe int SelectProfileIndex(CMovieCore* movieCore)
    {
        // Width and height are read from bytes 32 and 36, and the file type from byte 152, which
        // MovieCoreSetFilters writes.
        uint width = *(uint*)((byte*)movieCore + 32);
        uint height = *(uint*)((byte*)movieCore + 36);
        int fileType = *(int*)((byte*)movieCore + 152);

        // Both dimensions must reach each threshold. For example, 800×600 and 400×300 both give 11
        // for file type 1 and 9 otherwise, while 640×200 fails both tests and gives 8 or 5.
        if (width >= 640u && height >= 480u)
        {
            return fileType == 1 ? 11 : 9;
        }
        if (width >= 320u && height >= 240u)
        {
            return fileType == 1 ? 11 : 9;
        }
        return fileType == 1 ? 8 : 5;
    }

    internal static unsafe int ToErrorCode(CMovieCore* movieCore, int hr)
    {
        // movieCore is not read. Out of memory gives 9 and every other HRESULT, including success
        // codes, gives 4.
        return hr == E_OUTOFMEMORY ? 9 : 4;
    }

    internal static unsafe int ToAlternateErrorCode(CMovieCore* movieCore, int hr)
    {
        // Same rule as ToErrorCode, but every other HRESULT gives 3.
        return hr == E_OUTOFMEMORY ? 9 : 3;
    }

    internal static unsafe uint ScaleWidth(CMovieCore* movieCore, uint dwSrcHeight, uint dwSrcWidth, uint dwDstHeight)
    {
        // Returns dwSrcWidth * dwDstHeight / dwSrcHeight, rounded half up, so the aspect ratio
        // stays. Example: height 480, width 640 and target height 240 give ratio 0.5 and a result
        // of 320. A dwSrcHeight of 0 makes the ratio infinite or NaN before the cast.
        double ratio = (double)dwDstHeight / (double)dwSrcHeight;
        // The + 0.5 and the cast round half up. For example, width 641 at ratio 0.5 gives 320.5 +
        // 0.5 = 321.
        return (uint)(int)(dwSrcWidth * ratio + 0.5);
    }

    internal static unsafe ATL.ProfilePtr* ConstructProfilePtr(ATL.ProfilePtr* ptr, int nNull)
    {
        // nNull is ignored. The base constructor sets the single pointer slot to null.
        ConstructProfilePtrBase((ATL.ProfilePtrBase*)ptr, nNull);
        return ptr;
    }

    internal static unsafe IWMProfile* GetProfile(ATL.ProfilePtrBase* ptr)
    {
        // Returns the interface pointer stored in the slot, without adding a reference.
        return *(IWMProfile**)ptr;
    }

    internal static unsafe IWMProfile** GetProfileAddress(ATL.ProfilePtrBase* ptr)
    {
        // Returns the address of the slot itself, for calls that fill an interface pointer through
        // an out parameter, such as WMCreateProfileManager's IWMProfileManager**.
        return (IWMProfile**)ptr;
    }

    internal static unsafe ATL.AsfWriterConfigPtr* ConstructAsfWriterConfigPtr(ATL.AsfWriterConfigPtr* ptr, int nNull)
    {
        ConstructAsfWriterConfigPtrBase((ATL.AsfWriterConfigPtrBase*)ptr, nNull);
        return ptr;
    }

    internal static unsafe IConfigAsfWriter** GetAsfWriterConfigAddress(ATL.AsfWriterConfigPtrBase* ptr)
    {
        return (IConfigAsfWriter**)ptr;
    }

    internal static unsafe ATL.AsfWriterConfigMember* GetAsfWriterConfigMember(ATL.AsfWriterConfigPtrBase* ptr)
    {
        // Reads the same slot but types the stored pointer as the member view.
        return *(ATL.AsfWriterConfigMember**)ptr;
    }

    internal static unsafe ATL.ProfileManagerPtr* ConstructProfileManagerPtr(ATL.ProfileManagerPtr* ptr, int nNull)
    {
        ConstructProfileManagerPtrBase((ATL.ProfileManagerPtrBase*)ptr, nNull);
        return ptr;
    }

    internal static unsafe IWMProfileManager* GetProfileManager(ATL.ProfileManagerPtrBase* ptr)
    {
        return *(IWMProfileManager**)ptr;
    }

    internal static unsafe IWMProfileManager** GetProfileManagerAddress(ATL.ProfileManagerPtrBase* ptr)
    {
        return (IWMProfileManager**)ptr;
    }

    internal static unsafe ATL.ProfileManagerMember* GetProfileManagerMember(ATL.ProfileManagerPtrBase* ptr)
    {
        return *(ATL.ProfileManagerMember**)ptr;
    }

    internal static unsafe ATL.ComPtrHolderMember* GetComPtrHolderMember(ATL.ComPtrHolderCore* ptr)
    {
        return *(ATL.ComPtrHolderMember**)ptr;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsComPtrHolderNull(ATL.ComPtrHolderCore* ptr)
    {
        // True when the holder's pointer slot is empty.
        return *(void**)ptr == null;
    }

    internal static unsafe ATL.StreamConfigPtr* ConstructStreamConfigPtr(ATL.StreamConfigPtr* ptr, int nNull)
    {
        ConstructStreamConfigPtrBase((ATL.StreamConfigPtrBase*)ptr, nNull);
        return ptr;
    }

    internal static unsafe IWMStreamConfig* GetStreamConfig(ATL.StreamConfigPtrBase* ptr)
    {
        return *(IWMStreamConfig**)ptr;
    }

    internal static unsafe IWMStreamConfig** GetStreamConfigAddress(ATL.StreamConfigPtrBase* ptr)
    {
        return (IWMStreamConfig**)ptr;
    }

    internal static unsafe ATL.StreamConfigMember* GetStreamConfigMember(ATL.StreamConfigPtrBase* ptr)
    {
        return *(ATL.StreamConfigMember**)ptr;
    }

    internal static unsafe ATL.VideoPropsPtr* ConstructVideoPropsPtr(ATL.VideoPropsPtr* ptr, int nNull)
    {
        ConstructVideoPropsPtrBase((ATL.VideoPropsPtrBase*)ptr, nNull);
        return ptr;
    }

    internal static unsafe IWMVideoMediaProps** GetVideoPropsAddress(ATL.VideoPropsPtrBase* ptr)
    {
        return (IWMVideoMediaProps**)ptr;
    }

    internal static unsafe ATL.VideoPropsMember* GetVideoPropsMember(ATL.VideoPropsPtrBase* ptr)
    {
        return *(ATL.VideoPropsMember**)ptr;
    }

    internal static unsafe ATL.ProfilePtrBase* ConstructProfilePtrBase(ATL.ProfilePtrBase* ptr, int nNull)
    {
        *(void**)ptr = null;
        return ptr;
    }

    internal static unsafe ATL.AsfWriterConfigPtrBase* ConstructAsfWriterConfigPtrBase(ATL.AsfWriterConfigPtrBase* ptr, int nNull)
    {
        *(void**)ptr = null;
        return ptr;
    }

    internal static unsafe ATL.ProfileManagerPtrBase* ConstructProfileManagerPtrBase(ATL.ProfileManagerPtrBase* ptr, int nNull)
    {
        *(void**)ptr = null;
        return ptr;
    }

    internal static unsafe ATL.ComPtrHolderBase* ConstructComPtrHolder(ATL.ComPtrHolderBase* ptr)
    {
        // Passes the pointer to ConstructComPtrHolderBase as its core type, which clears the slot.
        ConstructComPtrHolderBase((ATL.ComPtrHolderCore*)ptr);
        return ptr;
    }

    internal static unsafe ATL.StreamConfigPtrBase* ConstructStreamConfigPtrBase(ATL.StreamConfigPtrBase* ptr, int nNull)
    {
        *(void**)ptr = null;
        return ptr;
    }

    internal static unsafe ATL.VideoPropsPtrBase* ConstructVideoPropsPtrBase(ATL.VideoPropsPtrBase* ptr, int nNull)
    {
        *(void**)ptr = null;
        return ptr;
    }

    internal static unsafe ATL.ComPtrHolderCore* ConstructComPtrHolderBase(ATL.ComPtrHolderCore* ptr)
    {
        *(void**)ptr = null;
        return ptr;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std._Container_base_aux* ContainerAssign(std._Container_base_aux* target, std._Container_base_aux* right)
    {
        // Returns target unchanged; nothing is read from right.
        return target;
    }

    internal static unsafe void* MovieEffecterDelete(MovieEffecter* effecter, uint flags)
    {
        // Always runs the destructor. Bit 0 of flags decides whether the memory is also freed, and
        // the pointer is returned either way, so after a free the caller must not dereference it.
        MovieEffecterDestruct(effecter);
        if ((flags & 1u) != 0u)
        {
            delete(effecter);
        }

        return effecter;
    }

    internal static unsafe std.CharBuffer* BufferConstruct(std.CharBuffer* buffer, sbyte* _Ptr)
    {
        *(sbyte**)buffer = _Ptr;
        return buffer;
    }

    internal static unsafe void BufferDestruct(std.CharBuffer* buffer)
    {
        // A null pointer, for example after BufferRelease, is skipped, so destroying an empty
        // buffer frees nothing.
        if (*(sbyte**)buffer != null)
        {
            delete(*(sbyte**)buffer);
        }
    }

    internal static unsafe sbyte* BufferGet(std.CharBuffer* buffer)
    {
        return *(sbyte**)buffer;
    }

    internal static unsafe sbyte* BufferRelease(std.CharBuffer* buffer)
    {
        // Returns the pointer and leaves the buffer null, so the caller must free it.
        sbyte* _ptr = *(sbyte**)buffer;
        *(sbyte**)buffer = null;
        return _ptr;
    }

    internal static unsafe long GetSeedTime(long* _Time)
    {
        long tVal = _time64(_Time);
        return tVal;
    }

    internal static unsafe void initMakePasswordKey()
    {
        // The 64-bit time is truncated to its low 32 bits for the seed. Two seeds within the same
        // second are equal.
        srand((uint)GetSeedTime(null));
    }

    internal static byte MakeRandomKeyByte()
    {
        // Draws one byte from the cryptographic generator. It does not use the rand sequence
        // seeded above.
        byte[] buffer = new byte[1];
        using (System.Security.Cryptography.RandomNumberGenerator generator = System.Security.Cryptography.RandomNumberGenerator.Create())
        {
            generator.GetBytes(buffer);
        }
        // The modulo keeps the low 7 bits and the shift moves them up, giving an even value from 0
        // to 254 with bit 0 clear. For example, 197 % 128 = 69, and 69 << 1 = 138 (0x8A).
        return (byte)(buffer[0] % 128 << 1);
    }

    /// <summary>
    /// Writes 8 key bytes and a NUL, so pOut needs 9 bytes. A random 0 stays 0, so the key can
    /// contain a zero byte before the final terminator.
    /// </summary>
    internal static unsafe void MakePasswordKey(sbyte* pOut)
    {
        for (int i = 0; i < 8; i++)
        {
            byte value = MakeRandomKeyByte();
            // In C#, & binds tighter than ^, and ^ tighter than |. Bit 0, which is clear, is set
            // to the XOR of bits 7 to 1, so every byte ends with an even number of set bits. For
            // example, 0x8A has three set bits and becomes 0x8B.
            value = (byte)(value | value >> 7 & 1 ^ value >> 6 & 1 ^ value >> 5 & 1 ^ value >> 4 & 1 ^ value >> 3 & 1 ^ value >> 2 & 1 ^ value >> 1 & 1);
            *pOut++ = (sbyte)value;
        }

        *pOut = 0;
    }

    internal static unsafe void getMovieSetupPassword(sbyte* pInKey, sbyte* pInPasswdCrypt, sbyte* pOutCharPasswd)
    {
        // Passes the key, the encrypted input and the output buffer straight to bxg with false as
        // the fourth argument.
        bxg(pInKey, pInPasswdCrypt, pOutCharPasswd, false);
    }
}
