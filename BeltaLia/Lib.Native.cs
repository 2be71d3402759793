// The native half of the mixed C++ module that Lib belongs to: the functions, data and types it
// points at live in native code and are only declared here, the way Lib declares its others.
// Beside them, the two members Lib's callers read: MAX_PATH and the messages of ViewMessage.
internal partial class Lib
{
    /// <summary>The longest path, in characters, that the converter takes.</summary>
    internal const int MAX_PATH = 260;

    private static System.Resources.ResourceManager resourceManager;

    /// <summary>The text for key from BeltaLia's embedded messages.</summary>
    internal static string GetResourceString(string key)
    {
        // The manager is created on the first call and reused for every later key. GetString
        // returns null for a key missing from BeltaLia.Messages. If that resource is not embedded
        // at all, it throws MissingManifestResourceException.
        if (resourceManager == null)
        {
            resourceManager = new System.Resources.ResourceManager("BeltaLia.Messages", typeof(Lib).Assembly);
        }

        return resourceManager.GetString(key);
    }

    /// <summary>
    /// FixedAddressValueType keeps this field at one address for its whole life, so native code can
    /// hold a pointer to it. The same holds for every field marked with it below. Both reason
    /// fields start at uint.MaxValue rather than the zero default the other fields get.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __native_dllmain_reason = uint.MaxValue;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static __enative_startup_state __native_startup_state;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool initializedPerProcess;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool isInitialized;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool initializedNative;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int domainCount;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool ranNativeStartup;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size;
    /// <summary>
    /// Each of these two fields points at parameterless function pointers. The list they bound
    /// therefore holds raw call targets, not delegate objects, and the GC neither tracks nor moves
    /// them.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_m;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_m;

    /// <summary>
    /// MethodImplOptions.Unmanaged on an extern method means the body is native code in this module
    /// rather than a P/Invoke into another DLL. PreserveSig takes the native return as it is.
    /// SuppressUnmanagedCodeSecurity skips the permission stack walk on each call. Every
    /// declaration below follows this pattern.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _app_exit_callback();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _exit_callback();

    /// <summary>
    /// MarshalAs U1 reads the native result as a one-byte bool. Without it the default four-byte
    /// BOOL marshalling would also take in three bytes the native side never sets.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern bool HasPerProcess();

    /// <summary>
    /// The same one-byte bool rule as HasPerProcess applies here.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern bool HasNative();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void InitializeDefaultDomain();

    /// <summary>
    /// The argument is a raw pointer, so the LanguageSupport instance must stay at a fixed address
    /// for the call, for example a local or a pinned value.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* instance);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void UninitializeDefaultDomain();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void SetLockObject(object value);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern object GetLockObject();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void DestroyLock();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void AtlThrow(int hr);

    /// <summary>
    /// text must point at memory that does not move during the call, such as a fixed buffer or a
    /// pinned string.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void BstrBaseAssign(ATL.BstrBase* target, char* text);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ComPtrBaseRelease(ATL.ComPtrBase* target);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ComPtrBaseAssign(ATL.ComPtrBase* target, IUnknown* lp);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void Md5Transform(uint* state, byte* block);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyProfilePtrBase(ATL.ProfilePtrBase* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyAsfWriterConfigPtrBase(ATL.AsfWriterConfigPtrBase* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyProfileManagerPtrBase(ATL.ProfileManagerPtrBase* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyComPtrHolderCore(ATL.ComPtrHolderCore* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyStreamConfigPtrBase(ATL.StreamConfigPtrBase* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyVideoPropsPtrBase(ATL.VideoPropsPtrBase* ptr);

    /// <summary>
    /// The bool crosses as one byte, as with HasPerProcess. The three sbyte pointers are raw native
    /// char buffers. Nothing here checks their lengths or terminators, so the caller must size each
    /// buffer for what the native side reads or writes.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bxg(sbyte* pInKey, sbyte* pInPasswdCrypt, sbyte* pOutCharPasswd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool flag);
}

/// <summary>
/// The zero member, __uninitialized, comes first. That makes it the value a fresh field of this
/// type holds, as __native_startup_state does until code writes another state.
/// </summary>
internal enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized
}

/// <summary>
/// These types have no fields here and appear only as pointer targets; their real layout is in
/// native code. sizeof on any of them gives 1, not the native size, so never allocate, copy or
/// index through them on this side. The same goes for the types in the namespaces below.
/// </summary>
internal struct GcRoot { }
internal struct HWND__ { }
internal struct HKEY__ { }
internal struct tagMSG { }
internal struct tagRECT { }
internal struct tagVARIANT { }
internal struct tagVideoType { }
internal struct tagMyRect { }
internal struct _GUID { }
internal struct IUnknown { }
internal struct IServiceProvider { }
internal struct _EXCEPTION_POINTERS { }
internal struct _RTL_CRITICAL_SECTION { }
internal struct _SECURITY_ATTRIBUTES { }
internal struct _s__ThrowInfo { }
internal struct CMovieCore { }
internal struct MovieEffecter { }
internal struct CMd5 { }
internal struct MD5_CTX { }
internal struct CKeyProvider { }
internal struct IBaseFilter { }
internal struct IWMProfileManager { }
internal struct IWMProfile { }
internal struct IWMStreamConfig { }
internal struct IWMVideoMediaProps { }
internal struct IConfigAsfWriter { }

namespace CrtImplementationDetails
{
    internal struct LanguageSupport { }
    internal struct ThisModule { }
    internal struct Progress
    {
        internal struct State { }
    }
}

namespace std
{
    internal struct _Container_base_aux { }
    internal struct CharBuffer { }
}

namespace ATL
{
    internal struct CAtlException { }
    internal struct CAtlReleaseManagedClassFactories { }
    internal struct CComBSTR { }
    internal struct CComCriticalSection { }
    internal struct CComVariant { }
    internal struct CHandle { }
    internal struct CRegKey { }
    internal struct BstrWrapper { }
    internal struct UnknownPtr { }
    internal struct ComPtr { }
    internal struct BstrBase { }
    internal struct ComPtrBase { }
    internal struct ProfilePtr { }
    internal struct AsfWriterConfigPtr { }
    internal struct ProfileManagerPtr { }
    internal struct ComPtrHolder { }
    internal struct ComPtrHolderBase { }
    internal struct StreamConfigPtr { }
    internal struct VideoPropsPtr { }
    internal struct ProfilePtrBase { }
    internal struct AsfWriterConfigPtrBase { }
    internal struct AsfWriterConfigMember { }
    internal struct ProfileManagerPtrBase { }
    internal struct ProfileManagerMember { }
    internal struct ComPtrHolderCore { }
    internal struct ComPtrHolderMember { }
    internal struct StreamConfigPtrBase { }
    internal struct StreamConfigMember { }
    internal struct VideoPropsPtrBase { }
    internal struct VideoPropsMember { }
}
