// The native half of the mixed C++ module that Module1 belongs to: the functions, data and types it
// points at live in native code and are only declared here, the way Module1 declares its others.
// Beside them, the two members Module1's callers read: MAX_PATH and the messages of ViewMessage.
internal partial class Module1
{
    /// <summary>The longest path, in characters, that the converter takes.</summary>
    internal const int MAX_PATH = 260;

    private static System.Resources.ResourceManager resourceManager;

    /// <summary>The text for key from BeltaLia's embedded messages.</summary>
    internal static string GetResourceString(string key)
    {
        if (resourceManager == null)
        {
            resourceManager = new System.Resources.ResourceManager("BeltaLia.Messages", typeof(Module1).Assembly);
        }

        return resourceManager.GetString(key);
    }

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __native_dllmain_reason = uint.MaxValue;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static __enative_startup_state __native_startup_state;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool uk;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool ul;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool um;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int un;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool uv;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint uz;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* va;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* vb;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _app_exit_callback();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _exit_callback();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern bool bol();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern bool bom();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void bop();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bpd(b.LanguageSupport* instance);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void bpg();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void bps(object value);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern object bpt();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void bpu();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void bqk(int hr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bsm(ATL.bf* target, char* text);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bsp(ATL.bg* target);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bsq(ATL.bg* target, IUnknown* lp);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void btf(uint* state, byte* block);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bvo(ATL.lt* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bvs(ATL.lu* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bvw(ATL.lw* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bwb(ATL.ly* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bwf(ATL.ma* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bwk(ATL.mc* ptr);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void bxg(sbyte* pInKey, sbyte* pInPasswdCrypt, sbyte* pOutCharPasswd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool flag);
}

internal enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized
}

internal struct j { }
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

namespace b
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
    internal struct oz { }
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
    internal struct aq { }
    internal struct aw { }
    internal struct ax { }
    internal struct bf { }
    internal struct bg { }
    internal struct ll { }
    internal struct lm { }
    internal struct ln { }
    internal struct lo { }
    internal struct lq { }
    internal struct lr { }
    internal struct ls { }
    internal struct lt { }
    internal struct lu { }
    internal struct lv { }
    internal struct lw { }
    internal struct lx { }
    internal struct ly { }
    internal struct lz { }
    internal struct ma { }
    internal struct mb { }
    internal struct mc { }
    internal struct md { }
}
