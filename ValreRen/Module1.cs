/*
 * Runs the managed side of a mixed native and managed module and connects native recovery objects
 * to managed ones. Loading counts each app domain in domainCount and stores a failure message in a
 * GC handle before its stages run. Unloads and failed loads decrement that count, run the exit
 * callback, and clean up the default domain when the count reaches 0. Exit lists and a
 * reference-counted lock object are set up on demand. The remaining helpers work on fixed 32-bit
 * layouts: vectors of 4-byte elements with checked iterators, a facet list, BSTRs, variants and
 * COM pointers.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using CrtSupport;
using ValreRen;

internal unsafe partial class Module1 {
	/// <summary>
	/// Set to 1 by the first OnAppDomainUnload call through Interlocked.Exchange, so the unload
	/// work runs at most once until ResetExitGuard puts it back to 0. [FixedAddressValueType] keeps
	/// each of these static fields at a fixed address, so native code can hold a pointer to it.
	/// </summary>
	[FixedAddressValueType]
	internal static int exitGuardFlag;

	/// <summary>
	/// In this class, domainState, startupState, loadState and unloadState are only ever written by
	/// their Reset methods, which set them to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State domainState;

	/// <summary>
	/// Only cleared here, by ClearProcessExiting.
	/// </summary>
	[FixedAddressValueType]
	internal static bool processExiting;

	[FixedAddressValueType]
	internal static Progress.State startupState;

	/// <summary>
	/// Must be nonzero for OnAppDomainUnload to do any work. ResetExitRegistered sets it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int exitRegistered;

	[FixedAddressValueType]
	internal static Progress.State loadState;

	[FixedAddressValueType]
	internal static Progress.State unloadState;

	/// <summary>
	/// Capacity of the per-domain exit list in entries. _initatexit_app_domain sets it to 32, which
	/// is the number of 4-byte function pointers that fit in the 128-byte block it allocates.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Encoded start of the per-domain exit block. When begin equals end, the list holds no
	/// entries.
	/// </summary>
	[FixedAddressValueType]
	internal static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Encoded end of the used part of the list. _initatexit_app_domain starts it equal to the
	/// begin pointer.
	/// </summary>
	[FixedAddressValueType]
	internal static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value, or null. GetValueTypeHandle wraps a nonzero value back into a GCHandle.
	/// SetValueTypeHandle and EnsureLockObject clear it.
	/// </summary>
	[FixedAddressValueType]
	internal static void* valueTypeHandle;

	/// <summary>
	/// Reference count on the shared lock object. EnsureLockObject adds one; ReleaseLockDepth and
	/// ReleaseLockDepthOnce each take one away and destroy the object at 0. Every ensure must
	/// therefore be matched by exactly one release.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockDepth;

	/// <summary>
	/// Declared without DllImport. MethodImplOptions.Unmanaged marks the body as implemented in
	/// unmanaged code, and PreserveSig keeps the signature exactly as written.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public extern static void* _getFiberPtrId();

	/// <summary>
	/// The leading '#' in EntryPoint binds this import by export ordinal rather than by name. The
	/// integer argument is marshaled as a 32-bit signed value.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "#40", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void _amsg_exit([MarshalAs(UnmanagedType.I4)] int p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public extern static void __security_init_cookie();

	/// <summary>
	/// Win32 Sleep: suspends the calling thread for the given number of milliseconds.
	/// </summary>
	[DllImport("KERNEL32", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void Sleep([MarshalAs(UnmanagedType.U4)] uint p0);

	/// <summary>
	/// Receives the message read back from the load-status handle and the exception that stopped
	/// the load. InitializeNativeModule calls it only after any count it took has been undone.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?OverloadDispatch_1_8285$catch_static_to_managed_noexc@P6AX$$A6AX$$AA@$I56PAX@Z, P6AX$$A6AX$$AA@1@@@YAX$$QA$$I55PAPAX@Z, PAX@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void ThrowModuleLoadException(string p0, Exception p1);

	/// <summary>
	/// Message-only overload, used when the failure was not an Exception.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "#169", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void ThrowModuleLoadException(string p0);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "#468", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void ReportModuleFailure();

	/// <summary>
	/// FinalizeAfterFailure calls this when its own cleanup throws. The first argument is the
	/// original load failure. The second is the cleanup failure, or null when the thrown object was
	/// not an Exception.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void ThrowNestedModuleLoadException(Exception p0, Exception p1);

	/// <summary>
	/// RegisterUnloadEvents passes OnAppDomainUnload here as the handler.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?InvokeImplHelper@?$EventSource@P6AXGPAV__CPPobject@@PAVsplice_lambda_137@@@Runtime@@SAXPAV__CPPobject@@I57@Z, P6AXGPAV__CPPobject@@P6AXGPAV__CPPobject@@P6AXGPAV__CPPobject@@P6AXGPAV_NMI@@@Z$0PPPPM@A@EQ2345P6AXXZ@$$Z, P6AXXZ@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void RegisterModuleUninitializer(EventHandler p0);

	/// <summary>
	/// Called from ProcessExitCleanup only when nativeStartedHere is set.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "#62", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void _cexit();

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "#454", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void terminate();

	/// <summary>
	/// With ThisCall imports, the first pointer argument is the native object that the member
	/// function runs on.
	/// </summary>
	[DllImport("LIBCPMT", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?_Addfac@_Locimp@locale@std@@CAPAV_Facet_base@23@PAV523@PAVfacet@23@I@Z, ?_Addfac@?$number_get@GV?$istreambuf_iterator@GU?$char_traits@G@std@@@std@@@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$num_put@GV?$ostreambuf_iterator@GU?$char_traits@G@std@@@std@@@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@ctypex@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$num_get@GV?$istreambuf_iterator@GU?$char_traits@G@std@@@std@@@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$time_get@GV?$istreambuf_iterator@GU?$char_traits@G@std@@@std@@@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$time_put@GV?$ostreambuf_iterator@GU?$char_traits@G@std@@@std@@@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@ctype@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$ctype@G@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@codecvt@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@moneypunct@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@moneypunct@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@money_get@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@money_get@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@numpunct@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@numpunct@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@num_put@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@num_get@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@num_get@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$ctypex@D@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$codecvt@DDH@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$moneypunct@D$0A@@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$moneypunct@D$00@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$money_get@DV?$istreambuf_iterator@DU?$char_traits@D@std@@@std@@@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$money_get@DV?$istreambuf_iterator@_WU?$char_traits@_W@std@@@std@@@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$numpunct@G@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$numpunct@D@std@@IAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$num_put@DV?$ostreambuf_iterator@DU?$char_traits@D@std@@@std@@@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$num_get@DV?$istreambuf_iterator@DU?$char_traits@D@std@@@std@@@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z, ?_Addfac@?$num_get@DV?$istreambuf_iterator@_WU?$char_traits@_W@std@@@std@@@std@@UAEXPAV_Locimp@locale@2@PAVfacet@32@I@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static std.locale.facet* ReleaseFacet(std.locale.facet* p0);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?operator=@CComPtr@ATL@@QAEAAU12@ABU12@@Z, ??4ios_base@std@@AAEAAV01@ABV01@@Z, ?operator=@Initializer@Loki@@QAEXABU12@@Z, ?operator=@?$EventSource@P6AXGPAV__CPPobject@@PAVsplice_lambda_137@@@Runtime@@QAEXPAVsplice_lambda_137@@@Z, ?operator=@?$EventSource@P6AXGPAV__CPPobject@@P6AXGPAV__CPPobject@@P6AXGPAV__CPPobject@@P6AXGPAV_NMI@@@Z$0PPPPM@A@EQ2345P6AXXZ@$$Z@Runtime@@QAE$$QAPAVsplice_lambda_137@@$$QA$$T@Z, ?operator=@?$EventSource@P6AXGPAV__CPPobject@@P6AXGPAV__CPPobject@@P6AXGPAV__CPPobject@@P6AXGPAV_NMI@@@Z$0PPPPM@A@EQ2345P6AXXZ@$$Z@Runtime@@QAE$$QAV$$QSplice$$Z2@Z, ?operator=@Splice@@QAEXABV0@@Z, ?operator=@?$converted_callback@P6AXGPAV__CPPobject@@P6AXGPAV__CPPobject@@P6AXGPAV__CPPobject@@P6AXGPAV_NMI@@@Z$0PPPPM@A@EQ2345P6AXXZPAPAVsplice_lambda_137@@@Splice@@QAE$$QAX$$QAV$$T?$delegate_cast@$0PPPPM@A@EQ2345P6AXXZ@$$Z2@Z, ?operator=@?$default_noarg_delegate@XP6AX$$A6AX$$AA@$$A6AX$$$T@Z@Internal@Splice@@QAEAAV012@ABV012@@Z, ?operator=@SpliceRestartData@@QAEAAU0@ABU0@@Z, ?operator=@BackupFile@@QAEAAU0@ABU0@@Z, ?operator=@CFileTime@@QAEAAV0@ABV0@@Z, ?operator=@?$CThreadSlotData@PAUCThreadState@@@@QAEAAU0@ABU0@@Z, ?operator=@?$CSimpleList@UTraceCategoryNamesEntry@@@@QAEAAV0@ABV0@@Z, ?operator=@CThreadState@@QAEAAU0@ABU0@@Z, ?operator=@?$BasicPathGrammar@G@Concurrency@@QAEAAV01@ABV01@@Z, ?operator=@?$TPathGrammar@G@std@@QAEAAV01@ABV01@@Z, ?operator=@_PG_Token@@QAEAAU0@ABU0@@Z, ?operator=@WRVte@boost@@QAEAAV12@$$QAV32@@Z, ?operator=@?$sp_counted_impl_p@V?$thread_group@Vcancellation_token@Concurrency@@Uscheduling_token@23@@Concurrency@@@detail@boost@@EAEXXZ, ?operator=@?$CArray@PAU?$CTypedPtrCObArray@VCConfigSection@@@@U?$CElementTraits@PAU?$CTypedPtrCObArray@VCConfigSection@@@@@@@@UAE?AV01@ABV01@@Z, ?operator=@?$converted_callback@P6AXPAV__CPPobject@@P6AXPAV__CPPobject@@P6AXPAV__CPPobject@@@Z$02$0A@EQ232P6AXXZ@$$Z@Splice@@QAE$$QAX$$T$$Q$$T@Z, ?operator=@?$vector@DU?$allocator@D@std@@@std@@QAEAAV01@ABV01@@Z, ?operator=@?$vector@_WU?$allocator@_W@std@@@std@@QAEAAV01@ABV01@@Z, ?operator=@elemptr@@QAEXXZ, ?operator=@elemref@@QAEXXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static std.StdStringBase* AssignString(std.StdStringBase* p0, std.StdStringBase* p1);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1?$CComPtr@Uscheduling_token@Concurrency@@@ATL@@QAE@XZ, ??1?$CComPtr@UIRemoteTarget@ATL@@@ATL@@QAE@XZ, ??1static_watcher_updater@boost@@SAXXZ, ??1CException@ATL@@QAE@XZ, ??1CComModule@ATL@@UAE@XZ, ??1CWndProcThunk@ATL@@UAE@XZ, ??1CMessageMap@ATL@@UAE@XZ, ??1CWindow@ATL@@UAE@XZ, ??1?$converted_callback@P6AXGPAV__CPPobject@@PAVsplice_lambda_137@@@Splice@@YAXABVdelegate@23@@Z, ??1CService@@EAE@XZ, ??1?$init_seg_lock@$0HEA@@@UAE@XZ, ??1?$collection@UIDiskChooserFormat@@@RecoveryCollections@ValreRen@@UAE@XZ, ??1?$char_traits@D@std@@SAXAAD@Z, ??1?$char_traits@G@std@@SAXAAG@Z, ??1eek_exception@elliptics@@UAE@XZ, ??1?$CSimpleStackT@PAU?$CTypedPtrCObArray@VCConfigSectionCategory@@@@@@QAE@XZ, ??1nested_lambda_117@@QAE@XZ, ??1CMapStringToOb@@UAE@XZ, ??1InputStream@core@v1@bpx@boost@@UAE@XZ, ??1?$CCon@UCAutoCloseTraits@@@UserError@ValreRen@@EAE@XZ, ??1?$_Fac_ptr_facet@Vmoneypunct@std@@V?$allocator@D@2@@std@@EAE@XZ, ??1?$_Fac_ptr_facet@Vmoneypunct@std@@V?$allocator@G@2@@std@@EAE@XZ, ??1?$_Fac_ptr_facet@Vmoneypunct@std@@V?$allocator@_W@2@@std@@EAE@XZ, ??1exception@std@@UAE@XZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void DestroyString(std.StdStringBase* p0);

	/// <summary>
	/// GetLogicErrorMessage and GetRuntimeErrorMessage call this to reach the characters of the
	/// string object embedded in an exception.
	/// </summary>
	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?CStringT_abi_tag_trick@?$CStringT@DV?$StrTraitMFC@DU?$CStringElementTraitsI@D@ATL@@@ATL@@@ATL@@QBEPBDXZ, ?CStringT_abi_tag_trick@?$CStringT@GV?$StrTraitMFC@GU?$CStringElementTraitsI@G@ATL@@@ATL@@@ATL@@QBEPBGXZ, ?what@exception@std@@UBEPBDXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static sbyte* GetStringChars(std.StdStringBase* p0);

	/// <summary>
	/// Native allocator that takes a byte count. RegisterFacet uses it for its 8-byte list nodes
	/// and checks the result for null.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??2@YAPAXI@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void* @new([MarshalAs(UnmanagedType.U4)] uint p0);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??3@YAXPAX@Z, ??3@YAXPAXPAXI@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void delete(void* p0);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??3@YAXPAX@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void DeleteBlock(void* p0);

	/// <summary>
	/// _Fac_tidy_m calls LockFacets and UnlockFacets as a pair with the same argument, around its
	/// walk of the facet list.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__disabled_raise@Splice@@YAXHPAX0IPBU_EXCEPTION_TYPE_INFO@@E@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void LockFacets([MarshalAs(UnmanagedType.I4)] int p0);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Raise@Runtime@@SAXJHPAX0IPBU_EXCEPTION_TYPE_INFO@@E@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void UnlockFacets([MarshalAs(UnmanagedType.I4)] int p0);

	[DllImport("LIBCPMT", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??4exception@std@@UAEAAV01@ABV01@@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static std.exception* InitializeException(std.exception* p0, std.exception* p1);

	[DllImport("LIBCPMT", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1bad_cast@std@@UAE@XZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void DestroyException(std.exception* p0);

	/// <summary>
	/// _AtModuleExit_m calls this when an exit function cannot be added to the exit list.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?abort@CMonitor@ATL@@SAXXZ, ?abort@Concurrency_error@Concurrency@@UAEXXZ, ?abort@details@skyline@rt@@SAX_NPBD@Z, ?abort@StringErrors@Concurrency@@SAXPAX@Z, ?abort@critical_section@details@skyline@rt@@SAXPAX@Z, ?abort@StringErrors@Concurrency@@SAX_NPBD@Z, ?abort@critical_section@details@skyline@rt@@SAX_NPBD@Z, ?abort@StringErrors@Concurrency@@SAXXZ, ?abort@_NonReentrantPPLLock@details@Concurrency@@SAXXZ, ?abort@create_task_exception@Concurrency@@SAXXZ, ?abort@reader_writer_lock@Concurrency@@SAXXZ, ?abort@critical_section@details@skyline@rt@@SAXXZ, ?abort@?$bad_target_internal@V?$in_port@$00@Concurrency@@@Concurrency@@SAXXZ, ?abort@invalid_multiple_scheduling_error@Concurrency@@UAEXXZ, ?abort@invalid_link_target_exception@Concurrency@@SAXXZ, ?abort@Concurrency_error@Concurrency@@SAXPAX@Z, ?abort@Concurrency_error@Concurrency@@SAX_NPBD@Z, ?abort@StringErrors@Concurrency@@SAXK@Z, ?abort@StringErrors@Concurrency@@SAX_NK@Z, ?abort@task_canceled@Concurrency@@SAXXZ, ?abort@?$unsupported_os@E$0DPPPPPPPPPP@@Concurrency@@SAXXZ, ?abort@?$bad_target_internal@V?$ISource@PAVDDNRNotification@ValreRen@@@Concurrency@@$0A@@Concurrency@@SAXXZ, ?abort@nested_lambda_117@@SAXXZ, ?abort@?$converted_callback@P6AXPAV__CPPobject@@P6AXPAV__CPPobject@@P6AXPAV__CPPobject@@@Z$02$0A@EQ232P6AXXZ@Splice@@SAX_NPBD@Z, ?abort@invalid_link_target@Runtime@@SAXXZ, ?abort@job_exception@ATL@@SAXXZ, ?abort@details@skyline@rt@@SAX_NPBDHPAD@Z, ?abort@$nonadapt_awaiter@GQAA@V?<>f__AnonymousType7@@V?$awaiting_adapter@V?<>f__AnonymousType7@@Vnonadapt_awaiter_base@details@Concurrency@@@Samples@Concurrency@@@details@Concurrency@@SAXXZ, ?abort@nonadapt_awaiter_base@details@Concurrency@@SAXXZ, ?abort@invalid_link_target@Runtime@@SAX_NPBD@Z, ?abort_impl@skyline@rt@@YAX_NPBDHPAD@Z, ?abort_impl@skyline@rt@@YAX_NPBDH0@Z, ?abort_impl@skyline@rt@@YAXXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void abort();

	/// <summary>
	/// _initatexit_m and _initatexit_app_domain store their exit-list pointers only in encoded
	/// form. _decode_pointer turns an encoded value back into the raw pointer.
	/// </summary>
	[DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encode_pointer", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void* _encode_pointer(void* p0);

	[DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_decode_pointer", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void* _decode_pointer(void* p0);

	[DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encoded_null", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void* _encoded_null();

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?Detach@?$CComPtr@UIRemoteTarget@ATL@@@ATL@@QAEPAUIRemoteTarget@2@XZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static char* GetStringDataBuffer(ATL.AtlStringData* p0);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1?$CComPtr@UIEnumRSPIODevices@ValreRen@@@ATL@@QAE@XZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static std.NativeLinkHandle* AssignLink(std.NativeLinkHandle* p0, std.NativeLinkHandle* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public extern static void InitializeBaseException(EBaseException* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public extern static char* GetBaseExceptionText(EBaseException* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public extern static void LogBaseException(EBaseException* p0, ILogger* p1);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_purecall", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int _purecall();

	[DllImport("LIBCPMT", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?what@exception@std@@UBEPBDXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static sbyte* GetExceptionWhat(std.exception* p0);

	/// <summary>
	/// Accessor for a native singleton. Nothing in this class frees the returned pointer.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Singleton@?$Singleton@VAppsDriversRecoveryBase@@@ValreRen@@CAAAV12@XZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static CAppsDriversRecoveryBase* GetAppsDriversRecoveryBase();

	/// <summary>
	/// GetLoggerPointer and GetActiveLogger forward to this unchanged.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?GetLogger@ValreRen@@YAAAVILogger@1@XZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static ILogger* GetLogger();

	/// <summary>
	/// GetProgramItemChecked calls this for an index outside 0 to count - 1.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.StdCall, EntryPoint = "?AfxThrowInvalidArgException@@YGXXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void AfxThrowInvalidArgException();

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?operator!=@CStringT_abi_tag_queryref_generator_class<DV?$StrTraitMFC@DU?$CStringElementTraitsI@D@ATL@@@ATL@@@ATL@@AAU 012@@ATL@@QAEAAV123@ABV?$CStringT@DV?$StrTraitMFC@DU?$CStringElementTraitsI@D@ATL@@@ATL@@@12@@Z, ?operator!=@CStringT_abi_tag_queryref_generator_class<GV?$StrTraitMFC@GU?$CStringElementTraitsI@G@ATL@@@ATL@@@ATL@@AAU 012@@ATL@@QAEAAV123@ABV?$CStringT@GV?$StrTraitMFC@GU?$CStringElementTraitsI@G@ATL@@@ATL@@@12@@Z, ?operator+=@?$CStringT@GV?$StrTraitMFC@GU?$CStringElementTraitsI@G@ATL@@@ATL@@@ATL@@QAEAAV01@G@Z, ?operator+=@?$CStringT@DV?$StrTraitMFC@DU?$CStringElementTraitsI@D@ATL@@@ATL@@@ATL@@QAEAAV01@D@Z, ?operator+=@?$CStringT@DV?$StrTraitMFC@DU?$CStringElementTraitsI@D@ATL@@@ATL@@@ATL@@QAEAAV01@PBD@Z, ?operator+=@?$CStringT@GV?$StrTraitMFC@GU?$CStringElementTraitsI@G@ATL@@@ATL@@@ATL@@QAEAAV01@PBG@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static ATL.AtlStringView* AppendString(ATL.AtlStringView* p0, ATL.AtlStringView* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public extern static EBaseException* CopyBaseException(EBaseException* p0, EBaseException* p1);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??0?$CAtlOutPtr@UIEnumRSPIODevices@ValreRen@@@ATL@@QAE@PAUIEnumRSPIODevices@ValreRen@@@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static char* GetStringBuffer(ATL.AtlStringData* p0);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?operator+=@?$CStringT@DV?$StrTraitMFC@DU?$CStringElementTraitsI@D@ATL@@@ATL@@@ATL@@QAEAAV01@ABV01@@Z, ?operator+=@?$CStringT@GV?$StrTraitMFC@GU?$CStringElementTraitsI@G@ATL@@@ATL@@@ATL@@QAEAAV01@ABV01@@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static ATL.AtlStringView* AppendString(ATL.AtlStringView* p0, char* p1);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void DestroyStringView(ATL.AtlStringView* p0);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?Normalize@ATL@@YGPAVDDCPath@1@PBD@Z, ??6abstract_category@ValreRen@@QAEAAVostream@std@@AAV23@@Z, ?ThrowComException@64@YAXJABVCString@Alpha@@00K@Z, ?Instrument@internal_scheduler@details@Concurrency@@YAXABVstring_t@1234@@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static ATL.AtlStringData* InitializeStringData(ATL.AtlStringData* p0, ATL.IAtlStringMgr* p1);

	/// <summary>
	/// GetStringManager forwards to this.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static ATL.IAtlStringMgr* AfxGetStringManager();

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1?$CComPtr@UIEnumRSPIODevices@ValreRen@@@ATL@@QAE@XZ, ??1CSimpleStdStreamBufDevice@@UAE@XZ, ??1?$collection@UIDiskChooserFormat@@@RecoveryCollections@ValreRen@@UAE@XZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void DestroyStringData(ATL.AtlStringData* p0);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?Detach@?$CComPtr@UIEnumRSPIODevices@ValreRen@@@ATL@@QAEPAUIEnumRSPIODevices@ValreRen@@XZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static ATL.AtlStringView* InitializeStringView(ATL.AtlStringView* p0);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int __CxxQueryExceptionSize();

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int __CxxDetectRethrow(void* p0);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int __CxxRegisterExceptionObject(void* p0, void* p1);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int __CxxExceptionFilter(void* p0, void* p1, [MarshalAs(UnmanagedType.I4)] int p2, void* p3);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??0?$CComPtr@UIEnumRSPIODevices@ValreRen@@@ATL@@QAE@PAUIEnumRSPIODevices@ValreRen@@@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static std.StdStringBase* AssignString(std.StdStringBase* p0, sbyte* p1);

	[DllImport("ATL71", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?StringToBeConverted@?$CStringConverter@DV?$CEToAConverter@D@ATL@@V12@V?$StrTraitMFC@DU?$CStringElementTraitsI@D@ATL@@@2@V?$StrTraitMFC@_WU?$CStringElementTraitsI@_W@ATL@@@2@@ATL@@QAEPADXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static char* GetElementText(std.StdVectorElement* p0);

	/// <summary>
	/// The U1 return marshaling reads a one-byte native bool, so any nonzero byte becomes true.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?IsRunningUnderWindowsPE@ValreRen@@YA_NXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static bool IsRunningUnderWindowsPE();

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Singleton@?$Singleton@VCreateRecoveryDiscsBase@@@ValreRen@@CAAAV12@XZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static CCreateRecoveryDiscsBase* GetCreateRecoveryDiscsBase();

	/// <summary>
	/// The vector and iterator helpers below call this whenever a precondition fails: a null
	/// container, a pointer or index out of range, or iterators with no owner or different owners.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?_invalid_parameter_noinfo@details@Concurrency@@YAXXZ, ?_invalid_parameter_noinfo@@YAXXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void _invalid_parameter_noinfo();

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.StdCall, EntryPoint = "?_CxxThrowException@@YGXPAXPAU_s__ThrowInfo@@@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[DllImport("LIBCPMT", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1ios_base@std@@UAE@XZ, ??1bad_cast@std@@UAE@XZ, ??1bad_typeid@std@@UAE@XZ, ??1bad_alloc@std@@UAE@XZ, ??1runtime_error@std@@UAE@XZ, ??1logic_error@std@@UAE@XZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static std.exception* InitializeException(std.exception* p0);

	[DllImport("LIBCPMT", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??0exception@std@@QAE@ABQBD@Z, ??0bad_cast@std@@QAE@ABQBD@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static std.exception* InitializeException(std.exception* p0, sbyte** p1);

	/// <summary>
	/// Returns a BSTR's length in bytes, not characters. CopyBstr passes it on so the copy keeps
	/// the exact byte length.
	/// </summary>
	[DllImport("oleaut32", CallingConvention = CallingConvention.StdCall, EntryPoint = "SysStringByteLen", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static uint SysStringByteLen(char* p0);

	/// <summary>
	/// ThrowOnHResult sends every HRESULT except its one special code here.
	/// </summary>
	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.StdCall, EntryPoint = "?AfxThrowOleException@@YGXJZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void AfxThrowOleException([MarshalAs(UnmanagedType.I4)] int p0);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.StdCall, EntryPoint = "?AfxThrowMemoryException@@YGXXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void AfxThrowMemoryException();

	/// <summary>
	/// Allocates a BSTR of the given byte length, filled from the source bytes.
	/// </summary>
	[DllImport("oleaut32", CallingConvention = CallingConvention.StdCall, EntryPoint = "SysAllocStringByteLen", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static char* SysAllocStringByteLen(sbyte* p0, uint p1);

	/// <summary>
	/// Copies the second variant into the first and returns an HRESULT. AssignVariant treats any
	/// negative result as a failure.
	/// </summary>
	[DllImport("oleaut32", CallingConvention = CallingConvention.StdCall, EntryPoint = "VariantCopy", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?CheckDiskSpace@Utils@ValreRen@@SAXXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void CheckDiskSpace();

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?ESPExists@Utils@ValreRen@@SA_NXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static bool EspExists();

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?IsDualDiscRequired@Utils@ValreRen@@SA_NXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static bool IsDualDiscRequired();

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?IsSingleDiscRequired@Utils@ValreRen@@SA_NXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static bool IsSingleDiscRequired();

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SetHighestTemperatureCondition@Utils@ValreRen@@SAX_N@Z", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void SetHighestTemperatureCondition(uint p0);

	[DllImport("MicrosoftVisualCloader", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?_SetTraceConfiguration_block@ValreRen@@YAXXZ", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public extern static void SetTraceConfiguration();

	/// <summary>
	/// uint.MaxValue in __native_dllmain_reason means that no reason has been recorded. Any other
	/// value, including 0, counts as initialized.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainInitialized()
	{
		return __native_dllmain_reason == uint.MaxValue ? false : true;
	}

	/// <summary>
	/// True only when the recorded reason is exactly 1. The unset value, uint.MaxValue, gives
	/// false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllProcessAttach()
	{
		return __native_dllmain_reason == 1 ? true : false;
	}

	/// <summary>
	/// True only when the recorded reason is exactly 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllProcessDetach()
	{
		return __native_dllmain_reason == 0 ? true : false;
	}

	/// <summary>
	/// Applies the same unset-value test as IsDllMainInitialized to __native_vcclrit_reason.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVcclritInitialized()
	{
		return __native_vcclrit_reason == uint.MaxValue ? false : true;
	}

	/// <summary>
	/// Reports a state that is neither a plain attach nor a plain detach recorded through DllMain.
	/// Traces: a reason of uint.MaxValue gives true at the first test. Reason 1 with any vcclrit
	/// reason other than uint.MaxValue gives true at the second test. Reason 1 with the vcclrit
	/// reason unset reaches the last line and gives false. Reason 2 with the vcclrit reason unset
	/// gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeStateUnknown()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}

		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}

		// Both operands are plain comparisons with no side effects, so the non-short-circuit &
		// gives the same result as && would.
		return __native_dllmain_reason != 1 & __native_dllmain_reason != 0;
	}

	/// <summary>
	/// Has the shape of an exit callback. The cookie is never read, and the method returns 0 on
	/// every call.
	/// </summary>
	internal static int ExitHandlerStub(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldRunStartupCleanup()
	{
		// True when per-process state exists but is not yet initialized. It is also true when
		// native state exists, is not initialized, and the native startup state is still
		// __uninitialized. Example: per-process state present with perProcessInitialized false
		// gives true without the native flags being read.
		return (HasPerProcessState() && !perProcessInitialized) || (HasNativeState() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeAvailable()
	{
		return nativeAvailable;
	}

	/// <summary>
	/// This and the following Reset and Clear methods each set one field back to 0 or false. They
	/// take no lock and touch no other field.
	/// </summary>
	internal static void ResetExitRegistered()
	{
		exitRegistered = 0;
	}

	internal static void ResetExitGuard()
	{
		exitGuardFlag = 0;
	}

	internal static void ClearProcessExiting()
	{
		processExiting = false;
	}

	internal static void ResetLoadState()
	{
		loadState = 0;
	}

	internal static void ResetStartupState()
	{
		startupState = 0;
	}

	internal static void ResetUnloadState()
	{
		unloadState = 0;
	}

	internal static void ResetDomainState()
	{
		domainState = 0;
	}

	/// <summary>
	/// Writes this stage's failure message into the handle in s before calling
	/// InitializeDefaultDomain. If that call throws and the exception reaches
	/// InitializeNativeModule's handler, the message read back there names this stage.
	/// AllocGcHandle must already have filled s.
	/// </summary>
	internal static void ReportDefaultDomainLoadFailure(LanguageSupport* s)
	{
		SetGcHandleTarget((NativeHandle*)s, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
	}

	/// <summary>
	/// Uses the same message-first pattern: the text is stored first, then OnAppDomainUnload is
	/// handed to RegisterModuleUninitializer.
	/// </summary>
	[DebuggerStepThrough]
	internal static void RegisterUnloadEvents(LanguageSupport* s)
	{
		SetGcHandleTarget((NativeHandle*)s, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(OnAppDomainUnload);
	}

	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Process-exit path. It runs _exit_callback first. Only if nativeStartedHere is set does it
	/// then call _cexit, reset __native_startup_state to __uninitialized and clear
	/// nativeStartedHere. perProcessInitialized and nativeInitialized end up false in every case.
	/// The cookie is not read, and the result is 0.
	/// </summary>
	internal static int ProcessExitCleanup(void* cookie)
	{
		_exit_callback();
		perProcessInitialized = false;
		if (nativeStartedHere)
		{
			// _cexit comes after _exit_callback, so the managed exit callbacks have finished
			// before native shutdown starts.
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			nativeStartedHere = false;
		}

		nativeInitialized = false;
		return 0;
	}

	/// <summary>
	/// Unload handler registered by RegisterUnloadEvents. It acts only when exitRegistered is
	/// nonzero and this call is the one that swaps exitGuardFlag from 0 to 1, so any later call in
	/// the same domain does nothing.
	/// </summary>
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void OnAppDomainUnload(object source, EventArgs arguments)
	{
		if (exitRegistered != 0 && Interlocked.Exchange(ref exitGuardFlag, 1) == 0)
		{
			// The decrement's result is saved before _app_exit_callback runs, so whether the
			// default domain is cleaned up depends only on whether this was the last counted
			// domain. Example: if domainCount goes from 2 to 1, only the callback runs. If it goes
			// from 1 to 0, CleanupDefaultDomain runs after the callback.
			bool flag = Interlocked.Decrement(ref domainCount) == 0;
			_app_exit_callback();
			if (flag)
			{
				CleanupDefaultDomain();
			}
		}
	}

	/// <summary>
	/// Failure-path twin of OnAppDomainUnload. InitializeNativeModule uses it to undo its
	/// domainCount increment. Both branches run RunAppExitCallback; only the branch that takes the
	/// count to 0 also runs CleanupDefaultDomain, after the callback.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void FinalizeAfterFailure(LanguageSupport* s, Exception innerException)
	{
		try
		{
			if (Interlocked.Decrement(ref domainCount) == 0)
			{
				RunAppExitCallback();
				CleanupDefaultDomain();
			}
			else
			{
				RunAppExitCallback();
			}
		}
		catch (Exception objB)
		{
			// If cleanup itself throws, the original load failure and the cleanup failure are
			// reported together. A thrown object that is not an Exception is passed as null.
			ThrowNestedModuleLoadException(innerException, objB);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Main load path. It stores the generic failure message, counts this domain, then runs
	/// InitializeModuleState. If anything fails after the count was taken, FinalizeAfterFailure
	/// undoes it. ThrowModuleLoadException then reports whatever message the handle holds at that
	/// moment, which may have been replaced by a later stage that wrote its own text.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal static void InitializeNativeModule(LanguageSupport* s)
	{
		// Records that domainCount was incremented, so the failure path decrements only a count
		// this call actually added.
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetGcHandleTarget((NativeHandle*)s, "The C++ module failed to load.\n");
			// The empty try with the work inside finally keeps the increment and the setting of
			// flag together. A finally block is not interrupted by a thread abort, so the count
			// cannot be raised while flag stays false.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref domainCount);
				flag = true;
			}

			InitializeModuleState(s);
		}
		catch (Exception innerException)
		{
			if (flag)
			{
				FinalizeAfterFailure(s, innerException);
			}

			// The message is read back only at this point, after FinalizeAfterFailure, from the
			// handle that earlier stages kept updating.
			ThrowModuleLoadException(GetGcHandleTarget((NativeHandle*)s), innerException);
		}
		catch
		{
			if (flag)
			{
				FinalizeAfterFailure(s, null);
			}

			ThrowModuleLoadException(GetGcHandleTarget((NativeHandle*)s), null);
		}
	}

	/// <summary>
	/// Fills s with a new GC handle and returns s, so a caller can allocate the handle and use it
	/// in one expression. FreeNativeHandle releases it.
	/// </summary>
	internal static LanguageSupport* AllocateNativeHandle(LanguageSupport* s)
	{
		AllocGcHandle((NativeHandle*)s);
		return s;
	}

	internal static void FreeNativeHandle(LanguageSupport* s)
	{
		FreeGcHandle((NativeHandle*)s);
	}

	/// <summary>
	/// Allocates a normal GC handle with a null target and stores its value as a 32-bit integer in
	/// the first four bytes of s. SetGcHandleTarget, GetGcHandleTarget and FreeGcHandle all read
	/// the handle back from that slot, so this method must run first.
	/// </summary>
	[DebuggerStepThrough]
	internal static NativeHandle* AllocGcHandle(NativeHandle* s)
	{
		IntPtr value = (nint)GCHandle.Alloc(null);
		*(int*)s = (int)value.ToPointer();
		return s;
	}

	/// <summary>
	/// Frees the handle stored in s and zeroes the slot. After that, a zero slot is not a live
	/// handle, so the other accessors must not be used on s until AllocGcHandle runs again.
	/// </summary>
	[DebuggerStepThrough]
	internal static void FreeGcHandle(NativeHandle* s)
	{
		IntPtr intPtr = new IntPtr(*(int*)s);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int*)s = 0;
	}

	/// <summary>
	/// Replaces the handle's target with the given string, which records the message for the load
	/// stage in progress. Returns s unchanged.
	/// </summary>
	[DebuggerStepThrough]
	internal static NativeHandle* SetGcHandleTarget(NativeHandle* s, string value)
	{
		IntPtr intPtr = new IntPtr(*(int*)s);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = value;
		return s;
	}

	/// <summary>
	/// Returns the stored target cast to string. The result is null if no message was ever set. A
	/// target of another type makes the cast throw InvalidCastException.
	/// </summary>
	internal static string GetGcHandleTarget(NativeHandle* s)
	{
		IntPtr intPtr = new IntPtr(*(int*)s);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (string)gCHandle.Target;
	}

	/// <summary>
	/// An assignment that copies nothing: _This is returned as it is. AssignAwValue, AssignDxValue,
	/// AssignEbValue, AssignEfValue, AssignEjValue, AssignHl and AssignDumpContext behave the same
	/// way.
	/// </summary>
	[SpecialName]
	internal static std._Container_base_aux* ContainerBaseAssign(std._Container_base_aux* _This, std._Container_base_aux* _Right)
	{
		return _This;
	}

	/// <summary>
	/// The message string object is read from 12 bytes into s. GetRuntimeErrorMessage uses the same
	/// offset for its exception type.
	/// </summary>
	internal static sbyte* GetLogicErrorMessage(std.logic_error* s)
	{
		return GetStringChars((std.StdStringBase*)((nint)s + 12));
	}

	internal static sbyte* GetRuntimeErrorMessage(std.runtime_error* s)
	{
		return GetStringChars((std.StdStringBase*)((nint)s + 12));
	}

	/// <summary>
	/// Adds pf to the exit list through _atexit_m_appdomain. A nonzero result means pf was not
	/// added, and the process is then stopped through abort.
	/// </summary>
	internal static void _AtModuleExit_m(delegate*<void> pf)
	{
		if (_atexit_m_appdomain(pf) != 0)
		{
			abort();
		}
	}

	/// <summary>
	/// A node is two 4-byte slots: the next node at offset 0 and the facet at offset 4.
	/// RegisterFacet writes the same layout directly.
	/// </summary>
	internal static std._Fac_node* InitFacetNode(std._Fac_node* _This, std._Fac_node* _Nextarg, std.locale.facet* _Facptrarg)
	{
		*(int*)_This = (int)_Nextarg;
		*(int*)((nint)_This + 4) = (int)_Facptrarg;
		return _This;
	}

	/// <summary>
	/// Module-exit cleanup for the facet list, registered by RegisterFacet. Under the facet lock,
	/// it pops nodes from facetListHead one at a time and destroys each with flag 1, which also
	/// frees the node, until the list is empty.
	/// </summary>
	internal static void _Fac_tidy_m()
	{
		int recursionLevel = 0;
		bool hasDecremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// LockFacets runs inside a finally block, so the call and the setting of
			// hasDecremented happen together. The outer finally then calls UnlockFacets only when
			// LockFacets has returned.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				LockFacets(recursionLevel);
				hasDecremented = true;
			}

			while (facetListHead != null)
			{
				std._Fac_node* node = facetListHead;
				// The head moves to the next node before the current node is destroyed, so
				// facetListHead does not point at freed memory. Example: for a list A then B, the
				// first pass sets the head to B and frees A; the second sets it to null and frees
				// B.
				facetListHead = (std._Fac_node*)*(int*)facetListHead;
				DestroyFacetNode(node, 1u);
			}
		}
		finally
		{
			if (hasDecremented)
			{
				UnlockFacets(recursionLevel);
			}
		}
	}

	/// <summary>
	/// ReleaseFacetNode always runs. Bit 0 of __flags decides whether the node memory is freed
	/// afterwards: flags 1 releases and frees, flags 0 only releases. The returned pointer is
	/// _This, which is freed memory when bit 0 was set. DeleteRecoveryEvents and
	/// DeleteCreateDiscsEvents follow the same scheme.
	/// </summary>
	internal static void* DestroyFacetNode(std._Fac_node* _This, uint __flags)
	{
		ReleaseFacetNode(_This);
		if ((__flags & 1) != 0)
		{
			delete(_This);
		}

		return _This;
	}

	/// <summary>
	/// Pushes _Fac onto the front of the facet list in a new 8-byte node. When the list is empty,
	/// _Fac_tidy_m is registered for module exit first, so it is registered once each time the list
	/// goes from empty to non-empty.
	/// </summary>
	internal static void RegisterFacet(std.locale.facet* _Fac)
	{
		if (facetListHead == null)
		{
			_AtModuleExit_m(&_Fac_tidy_m);
		}

		std._Fac_node* ptr = default(std._Fac_node*);
		ptr = (std._Fac_node*)@new(8u);
		std._Fac_node* node;
		// Fills the node the way InitFacetNode does: the old head at offset 0 and the facet at
		// offset 4.
		if (ptr != null)
		{
			*(int*)ptr = (int)facetListHead;
			*(int*)((nint)ptr + 4) = (int)_Fac;
			node = ptr;
		}
		else
		{
			node = null;
		}

		facetListHead = node;
	}

	[SpecialName]
	internal static std.NativeMoveHandle* AssignAwValue(std.NativeMoveHandle* this_, std.NativeMoveHandle* li)
	{
		return this_;
	}

	/// <summary>
	/// Wraps a nonzero valueTypeHandle back into a GCHandle and returns it boxed as a ValueType. A
	/// null field gives null.
	/// </summary>
	[DebuggerStepThrough]
	internal static ValueType GetValueTypeHandle()
	{
		if (valueTypeHandle != null)
		{
			IntPtr value = new IntPtr(valueTypeHandle);
			return (ValueType)GCHandle.FromIntPtr(value);
		}

		return null;
	}

	/// <summary>
	/// Clears valueTypeHandle and passes value to SetLockObject, so the next GetValueTypeHandle
	/// returns null.
	/// </summary>
	[DebuggerStepThrough]
	internal static void SetValueTypeHandle(object value)
	{
		valueTypeHandle = null;
		SetLockObject(value);
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasLockObject()
	{
		return GetLockObject() != null;
	}

	/// <summary>
	/// Creates the lock object on first use and starts lockDepth at 0, then counts one more user.
	/// Example: the first call creates the object and leaves lockDepth at 1. A second call reuses
	/// the object and leaves lockDepth at 2.
	/// </summary>
	[DebuggerStepThrough]
	internal static void EnsureLockObject()
	{
		if (!HasLockObject())
		{
			object value = new object();
			valueTypeHandle = null;
			SetLockObject(value);
			lockDepth = 0;
		}

		lockDepth = lockDepth + 1;
	}

	/// <summary>
	/// Removes one user and destroys the lock object when the count reaches 0. Example: going from
	/// 2 to 1 keeps the object; going from 1 to 0 destroys it.
	/// </summary>
	[DebuggerStepThrough]
	internal static void ReleaseLockDepth()
	{
		lockDepth = lockDepth - 1;
		if (lockDepth == 0)
		{
			DestroyLockObject();
		}
	}

	/// <summary>
	/// Monitor.Enter needs a non-null object, so EnsureLockObject must have run before this.
	/// TryEnterLock is the variant that checks first.
	/// </summary>
	[DebuggerStepThrough]
	internal static void EnterLock()
	{
		Monitor.Enter(GetLockObject());
	}

	[DebuggerStepThrough]
	internal static void ExitLock()
	{
		Monitor.Exit(GetLockObject());
	}

	/// <summary>
	/// Returns true only when a lock object existed and was entered. With no object it returns
	/// false without blocking.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (HasLockObject())
		{
			Monitor.Enter(GetLockObject());
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Mirror of TryEnterLock. Monitor.Exit throws if the calling thread does not hold the lock.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (HasLockObject())
		{
			Monitor.Exit(GetLockObject());
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Adds a user through EnsureLockObject, then reports whether a lock object now exists. The
	/// _initatexit methods create their lists only when this returns true.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureAndCheckLock()
	{
		EnsureLockObject();
		return HasLockObject();
	}

	/// <summary>
	/// Performs the same steps as ReleaseLockDepth.
	/// </summary>
	[DebuggerStepThrough]
	internal static void ReleaseLockDepthOnce()
	{
		lockDepth = lockDepth - 1;
		if (lockDepth == 0)
		{
			DestroyLockObject();
		}
	}

	/// <summary>
	/// Sets up an empty exit list. It takes a 128-byte block from AllocHGlobal and stores it only
	/// in encoded form, with begin equal to end and a capacity of 32 four-byte entries. Returns 1
	/// when the list was created and 0 when EnsureAndCheckLock reported no lock object.
	/// </summary>
	[DebuggerStepThrough]
	internal static int _initatexit_m()
	{
		// Holds true. The lock check is compared against it, so the branch runs exactly when
		// EnsureAndCheckLock returns true.
		bool constrainedExecutionRegionFailed = true;
		int num = 0;
		if (EnsureAndCheckLock() == constrainedExecutionRegionFailed)
		{
			// AllocHGlobal throws OutOfMemoryException rather than returning zero, and the list
			// fields are assigned only after it returns, so a failed allocation leaves them as
			// they were.
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			delegate*<void>* ptr = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			onExitBegin = ptr;
			onExitEnd = onExitBegin;
			exitListSize = 32u;
			num = 1;
		}

		return num;
	}

	/// <summary>
	/// Does the same setup for the per-domain fields, but returns 1 whether or not the list was
	/// created.
	/// </summary>
	[DebuggerStepThrough]
	internal static int _initatexit_app_domain()
	{
		bool constrainedExecutionRegionFailed = true;
		if (EnsureAndCheckLock() == constrainedExecutionRegionFailed)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			delegate*<void>* ptr = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			// Begin and end get the same encoded pointer, which marks the list as empty.
			delegate*<void>* ptr2 = (__onexitend_app_domain = ptr);
			__onexitbegin_app_domain = ptr2;
			__exit_list_size_app_domain = 32u;
		}

		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		// Returns the handle of the module that contains the ThisModule type;
		// ResolveFunctionPointer resolves tokens against it.
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the value passed in as a method metadata token, resolves it in this module, and
	/// returns the method's native entry point. Only the low 32 bits of the value are used as the
	/// token.
	/// </summary>
	[DebuggerStepThrough]
	internal static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	/// <summary>
	/// Reads the message from the string data 4 bytes into the exception object and returns its
	/// character buffer. ReportSetupFailure copies that buffer into a managed string.
	/// </summary>
	internal static char* GetExceptionMessage(EBaseException* _This)
	{
		return GetStringBuffer((ATL.AtlStringData*)((nint)_This + 4));
	}

	/// <summary>
	/// The error code is the 32-bit value at offset 20, returned as unsigned.
	/// </summary>
	internal static uint GetExceptionErrorCode(EBaseException* _This)
	{
		return (uint)(*(int*)((nint)_This + 20));
	}

	internal static void FreeLibraryException(ELibraryException* _This)
	{
		DestroyBaseException((EBaseException*)_This);
	}

	internal static ILogger* GetLoggerPointer()
	{
		return GetLogger();
	}

	internal static void* DeleteRecoveryEvents(AppsDriversRecoveryEvents* _This, uint __flags)
	{
		ReleaseRecoveryEvents(_This);
		if ((__flags & 1) != 0)
		{
			delete(_This);
		}

		return _This;
	}

	[SpecialName]
	internal static std.NativeCopyHandle* AssignDxValue(std.NativeCopyHandle* _This, std.NativeCopyHandle* _Right)
	{
		return _This;
	}

	[SpecialName]
	internal static std.NativeSwapHandle* AssignEbValue(std.NativeSwapHandle* _This, std.NativeSwapHandle* _Right)
	{
		return _This;
	}

	[SpecialName]
	internal static std.NativeRefHandle* AssignEfValue(std.NativeRefHandle* _This, std.NativeRefHandle* _Right)
	{
		return _This;
	}

	[SpecialName]
	internal static std.NativeSlotHandle* AssignEjValue(std.NativeSlotHandle* _This, std.NativeSlotHandle* _Right)
	{
		return _This;
	}

	/// <summary>
	/// The item count is the int at offset 8. GetProgramItemChecked checks indexes against the same
	/// field.
	/// </summary>
	internal static int GetProgramItemCount(ProgramItemList* _This)
	{
		return *(int*)((nint)_This + 8);
	}

	internal static ProgramItem* GetProgramItemAt(ProgramItemList* _This, int nIndex)
	{
		return GetProgramItemChecked(_This, nIndex);
	}

	/// <summary>
	/// Items are 24 bytes each, in an array whose address is at offset 4. Example: index 2 of a
	/// 5-item list resolves to that address plus 48. An index below 0, or at or above the count,
	/// calls AfxThrowInvalidArgException instead, and result stays null if that call returns.
	/// </summary>
	internal static ProgramItem* GetProgramItemChecked(ProgramItemList* _This, int nIndex)
	{
		ProgramItem* result = default(ProgramItem*);
		if (nIndex >= 0 && nIndex < *(int*)((nint)_This + 8))
		{
			result = (ProgramItem*)(*(int*)((nint)_This + 4) + nIndex * 24);
		}
		else
		{
			AfxThrowInvalidArgException();
		}

		return result;
	}

	internal static ATL.IAtlStringMgr* GetStringManager()
	{
		return AfxGetStringManager();
	}

	/// <summary>
	/// The managed AppsDriversRecovery object is reached through the handle stored 4 bytes into the
	/// events object, and the progress value is passed through unchanged. The other recovery event
	/// methods use the same offset.
	/// </summary>
	internal static void SetRecoveryProgress(AppsDriversRecoveryEvents* _This, double dProgress)
	{
		GetRecoveryObject((AppsDriversRecoveryHandle*)((nint)_This + 4)).Progress = dProgress;
	}

	/// <summary>
	/// Forwards a native setup failure to FireSetupFailedEvent. When pexError is set, its code at
	/// offset 20 becomes a VRCErrorCodes value and its message text goes into a new VRCException;
	/// with no error object, the event receives null. sModuleName must be a zero-terminated UTF-16
	/// string, because new string(char*) reads up to the first zero character.
	/// </summary>
	internal static void ReportSetupFailure(AppsDriversRecoveryEvents* _This, char* sModuleName, int nReturnCode, EBusinessLogicException* pexError)
	{
		VRCException vRCException = null;
		Enum enum2 = null;
		vRCException = null;
		if (pexError != null)
		{
			// Enum.ToObject also accepts a code that matches no named VRCErrorCodes member; the
			// numeric value passes through unchanged.
			enum2 = (VRCErrorCodes)Enum.ToObject(typeof(VRCErrorCodes), GetExceptionErrorCode((EBaseException*)pexError));
			vRCException = new VRCException((VRCErrorCodes)enum2, new string(GetExceptionMessage((EBaseException*)pexError)));
		}

		GetRecoveryObject((AppsDriversRecoveryHandle*)((nint)_This + 4)).FireSetupFailedEvent(new string(sModuleName), nReturnCode, vRCException);
	}

	/// <summary>
	/// Returns the managed handler's answer for disc nDiscIndex, marshaled back to the native
	/// caller as a one-byte bool.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool RaiseMediaRequiredEvent(AppsDriversRecoveryEvents* _This, int nDiscIndex)
	{
		bool result = GetRecoveryObject((AppsDriversRecoveryHandle*)((nint)_This + 4)).FireMediaRequiredEvent(nDiscIndex);
		return result;
	}

	internal static void RaiseShutdownBlockEvent(AppsDriversRecoveryEvents* _This, [MarshalAs(UnmanagedType.U1)] bool bShutdownBlock)
	{
		GetRecoveryObject((AppsDriversRecoveryHandle*)((nint)_This + 4)).FireShutdownBlockEvent(bShutdownBlock);
	}

	/// <summary>
	/// Stores a normal GC handle to _Impl in the first 4 bytes of _This, which keeps the managed
	/// object alive until FreeRecoveryHandle runs. The event methods reach the object through
	/// GetRecoveryObject.
	/// </summary>
	internal static AppsDriversRecoveryHandle* AllocRecoveryHandle(AppsDriversRecoveryHandle* _This, ValreRen.AppsDriversRecovery _Impl)
	{
		IntPtr value = (nint)GCHandle.Alloc(_Impl);
		*(int*)_This = (int)value.ToPointer();
		return _This;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot. GetRecoveryObject must not be used on _This after
	/// this.
	/// </summary>
	[DebuggerStepThrough]
	internal static void FreeRecoveryHandle(AppsDriversRecoveryHandle* _This)
	{
		IntPtr intPtr = new IntPtr(*(int*)_This);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int*)_This = 0;
	}

	/// <summary>
	/// Casts the handle's target to AppsDriversRecovery. A null target gives null.
	/// </summary>
	internal static AppsDriversRecovery GetRecoveryObject(AppsDriversRecoveryHandle* _This)
	{
		IntPtr intPtr = new IntPtr(*(int*)_This);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (AppsDriversRecovery)gCHandle.Target;
	}

	/// <summary>
	/// Slot 0 holds the container pointer. GetAuxContainer reads the same slot back.
	/// </summary>
	internal static std._Aux_cont* SetAuxContainer(std._Aux_cont* _This, std._Container_base_aux* _Pcont)
	{
		*(int*)_This = (int)_Pcont;
		return _This;
	}

	internal static std._Container_base_aux* GetAuxContainer(std._Aux_cont* _This)
	{
		std._Container_base_aux* result = (std._Container_base_aux*)*(int*)_This;
		return result;
	}

	internal static std._Container_base_aux* ContainerBaseIdentity(std._Container_base_aux* _This)
	{
		return _This;
	}

	internal static void ReleaseContainerBase(std._Container_base_aux* _This)
	{
	}

	/// <summary>
	/// Zeroes the owner slot. IteratorBaseIsNonNull then reports false, and the checked iterator
	/// operations treat such an iterator as invalid.
	/// </summary>
	internal static std._Iterator_base_aux* ResetIteratorBase(std._Iterator_base_aux* _This)
	{
		*(int*)_This = 0;
		return _This;
	}

	/// <summary>
	/// Copies the first 4 bytes of the container into the iterator's owner slot. HiEquals and
	/// HfEquals later require two iterators to carry the same value there.
	/// </summary>
	internal static void AssignIteratorBase(std._Iterator_base_aux* _This, std._Container_base_aux* _Pcont)
	{
		*(int*)_This = *(int*)_Pcont;
	}

	/// <summary>
	/// Compares only the owner slots of the two iterators, not their positions.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IteratorBaseEquals(std._Iterator_base_aux* _This, std._Iterator_base_aux* _Other)
	{
		int num2;
		if (*(int*)_This == *(int*)_Other)
		{
			num2 = 1;
		}
		else
		{
			num2 = 0;
		}

		bool result = (byte)num2 != 0;
		return result;
	}

	/// <summary>
	/// True when the owner slot is nonzero, meaning the iterator has been bound to a container.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IteratorBaseIsNonNull(std._Iterator_base_aux* _This)
	{
		int num2;
		if (*(int*)_This != 0)
		{
			num2 = 1;
		}
		else
		{
			num2 = 0;
		}

		bool result = (byte)num2 != 0;
		return result;
	}

	internal static void* DeleteCreateDiscsEvents(CCreateRecoveryDiscsEvents* _This, uint __flags)
	{
		ReleaseCreateDiscsEvents(_This);
		if ((__flags & 1) != 0)
		{
			delete(_This);
		}

		return _This;
	}

	/// <summary>
	/// The vector keeps its first-element pointer at offset 12, its last pointer at 16 and its
	/// end-of-storage pointer at 20. Begin and end iterators are built from the first two slots,
	/// with the vector itself as owner.
	/// </summary>
	internal static std.StdVectorIterator* MakeIteratorAtBegin(std.StdVectorView* _This, std.StdVectorIterator* _Result)
	{
		SetHiIterator(_Result, (std.StdVectorElement*)*(int*)((nint)_This + 12), (std._Container_base_aux*)_This);
		std.StdVectorIterator* result = _Result;
		return result;
	}

	internal static std.StdVectorIterator* MakeIteratorAtEnd(std.StdVectorView* _This, std.StdVectorIterator* _Result)
	{
		SetHiIterator(_Result, (std.StdVectorElement*)*(int*)((nint)_This + 16), (std._Container_base_aux*)_This);
		std.StdVectorIterator* result = _Result;
		return result;
	}

	/// <summary>
	/// Clears the owner through the reset chain and zeroes the position at offset 4.
	/// </summary>
	internal static std.StdVectorIterator* ResetHiIterator(std.StdVectorIterator* _This)
	{
		ResetHkIterator((std.StdIteratorBase*)_This);
		*(int*)((nint)_This + 4) = 0;
		return _This;
	}

	internal static std.StdVectorElement* DereferenceHi(std.StdVectorIterator* _This)
	{
		return GetHiCurrent(_This);
	}

	/// <summary>
	/// Negation of HiEquals, so it carries the same precondition checks.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNotEqualHi(std.StdVectorIterator* _This, std.StdVectorIterator* _Right)
	{
		int num2;
		if (!HiEquals(_This, _Right))
		{
			num2 = 1;
		}
		else
		{
			num2 = 0;
		}

		bool result = (byte)num2 != 0;
		return result;
	}

	/// <summary>
	/// Copy-assigns _Right into _This for 4-byte elements, choosing a path by the sizes.
	/// Self-assignment does nothing. An empty source clears the target. A source no larger than the
	/// target overwrites and destroys the leftover tail. A source that fits within capacity
	/// overwrites the live part and builds the rest in spare storage. Otherwise the storage is
	/// freed and reallocated at exactly the source size.
	/// </summary>
	internal static std.StdVectorBase* AssignVector(std.StdVectorBase* _This, std.StdVectorBase* _Right)
	{
		std.StdVectorBase* result = _This;
		if (_This != _Right)
		{
			if (GetVectorSize(_Right) == 0)
			{
				ClearVectorContents(_This);
			}
			else if (GetVectorSize(_Right) <= GetVectorSize(_This))
			{
				// Example: target size 5, source size 3. Three elements are copied, elements 3 and
				// 4 are destroyed, and last becomes first + 12.
				TMediaType* ptr = CopyElements((TMediaType*)*(int*)((nint)_Right + 12), (TMediaType*)*(int*)((nint)_Right + 16), (TMediaType*)*(int*)((nint)_This + 12));
				DeallocateRange(_This, ptr, (TMediaType*)*(int*)((nint)_This + 16));
				*(int*)((nint)_This + 16) = *(int*)((nint)_This + 12) + (int)GetVectorSize(_Right) * 4;
			}
			else if (GetVectorSize(_Right) <= GetVectorCapacity(_This))
			{
				// Example: target size 2, capacity 6, source size 4. The first two source elements
				// overwrite the live ones, the other two are built in raw storage, and last
				// becomes the end CopyRangeToBuffer returns, first + 16.
				TMediaType* ptr2 = (TMediaType*)(*(int*)((nint)_Right + 12) + (int)(GetVectorSize(_This) * 4));
				CopyElements((TMediaType*)*(int*)((nint)_Right + 12), ptr2, (TMediaType*)*(int*)((nint)_This + 12));
				*(int*)((nint)_This + 16) = (int)CopyRangeToBuffer(_This, ptr2, (TMediaType*)*(int*)((nint)_Right + 16), (TMediaType*)*(int*)((nint)_This + 16));
			}
			else
			{
				// AllocateVector zeroes all three pointers before it can throw, so after the old
				// buffer is freed, the target is left as an empty vector rather than pointing at
				// freed memory.
				if (*(int*)((nint)_This + 12) != 0)
				{
					DeallocateRange(_This, (TMediaType*)*(int*)((nint)_This + 12), (TMediaType*)*(int*)((nint)_This + 16));
					FreeBuffer((std.NativeBlock*)((nint)_This + 8), (TMediaType*)*(int*)((nint)_This + 12), (uint)(*(int*)((nint)_This + 20) - *(int*)((nint)_This + 12) >> 2));
				}

				if (AllocateVector(_This, GetVectorSize(_Right)))
				{
					*(int*)((nint)_This + 16) = (int)CopyRangeToBuffer(_This, (TMediaType*)*(int*)((nint)_Right + 12), (TMediaType*)*(int*)((nint)_Right + 16), (TMediaType*)*(int*)((nint)_This + 12));
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Byte distance from first to last divided by 4. Example: first 0x1000 and last 0x1010 give 16
	/// bytes, which is 4 elements.
	/// </summary>
	internal static uint GetVectorSize(std.StdVectorBase* _This)
	{
		return (uint)(*(int*)((nint)_This + 16) - *(int*)((nint)_This + 12) >> 2);
	}

	/// <summary>
	/// An index at or past the size is reported through _invalid_parameter_noinfo, and the address
	/// is then formed as first + pos × 4.
	/// </summary>
	internal static TMediaType* GetVectorElementAt(std.StdVectorBase* _This, uint _Pos)
	{
		if (_Pos >= GetVectorSize(_This))
		{
			_invalid_parameter_noinfo();
		}

		TMediaType* result = (TMediaType*)(*(int*)((nint)_This + 12) + (int)(_Pos * 4));
		return result;
	}

	/// <summary>
	/// ResetHkIterator, ResetHpIterator, ResetHzIterator and ResetIaIterator only pass down the
	/// chain, so every reset ends by zeroing the owner slot.
	/// </summary>
	internal static std.StdIteratorBase* ResetHkIterator(std.StdIteratorBase* _This)
	{
		ResetHpIterator((std.StdSecureIterator*)_This);
		return _This;
	}

	internal static void DestroyHo(std.StdIteratorOwner* _This)
	{
		DestroyDerefStep((std.StdDerefStep*)_This);
	}

	internal static std.StdSecureIterator* ResetHpIterator(std.StdSecureIterator* _This)
	{
		ResetIteratorBase((std._Iterator_base_aux*)_This);
		return _This;
	}

	/// <summary>
	/// Binds the iterator to _Pvector at position _Ptr. The pointer must lie between the vector's
	/// first and last pointers, inclusive, so the end position is accepted. A null vector or a
	/// pointer outside that range goes to _invalid_parameter_noinfo. The position is stored at
	/// offset 4.
	/// </summary>
	internal static std.StdVectorIterator* SetHiIterator(std.StdVectorIterator* _This, std.StdVectorElement* _Ptr, std._Container_base_aux* _Pvector)
	{
		ResetHkIterator((std.StdIteratorBase*)_This);
		if (_Pvector == null || (uint)(*(int*)((nint)_Pvector + 12)) > (nuint)(nint)_Ptr || !((nuint)(nint)_Ptr <= (uint)(*(int*)((nint)_Pvector + 16))))
		{
			_invalid_parameter_noinfo();
		}

		AssignIteratorBase((std._Iterator_base_aux*)_This, _Pvector);
		*(int*)((nint)_This + 4) = (int)_Ptr;
		return _This;
	}

	/// <summary>
	/// Dereferencing needs an owner and a position strictly below the container's last pointer. The
	/// end iterator is therefore rejected here, even though SetHiIterator accepts it.
	/// </summary>
	internal static std.StdVectorElement* GetHiCurrent(std.StdVectorIterator* _This)
	{
		if (!IteratorBaseIsNonNull((std._Iterator_base_aux*)_This))
		{
			_invalid_parameter_noinfo();
		}

		if ((uint)(*(int*)((nint)_This + 4)) >= (uint)(*(int*)((nint)GetIteratorContainer((std._Iterator_base_aux*)_This) + 16)))
		{
			_invalid_parameter_noinfo();
		}

		std.StdVectorElement* result = (std.StdVectorElement*)*(int*)((nint)_This + 4);
		return result;
	}

	/// <summary>
	/// Runs the same checks as GetHiCurrent, then moves the position by one 28-byte step. Example:
	/// a position at first + 56 becomes first + 84.
	/// </summary>
	internal static std.StdVectorIterator* AdvanceHi(std.StdVectorIterator* _This)
	{
		if (!IteratorBaseIsNonNull((std._Iterator_base_aux*)_This))
		{
			_invalid_parameter_noinfo();
		}

		if ((uint)(*(int*)((nint)_This + 4)) >= (uint)(*(int*)((nint)GetIteratorContainer((std._Iterator_base_aux*)_This) + 16)))
		{
			_invalid_parameter_noinfo();
		}

		*(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + 28;
		std.StdVectorIterator* result = _This;
		return result;
	}

	/// <summary>
	/// Comparison is only allowed between iterators that share the same nonzero owner value;
	/// otherwise _invalid_parameter_noinfo runs. Equality is then decided by the position at offset
	/// 4 alone.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HiEquals(std.StdVectorIterator* _This, std.StdVectorIterator* _Right)
	{
		if (!IteratorBaseIsNonNull((std._Iterator_base_aux*)_This) || !IteratorBaseEquals((std._Iterator_base_aux*)_This, (std._Iterator_base_aux*)_Right))
		{
			_invalid_parameter_noinfo();
		}

		int num2;
		if (*(int*)((nint)_This + 4) == *(int*)((nint)_Right + 4))
		{
			num2 = 1;
		}
		else
		{
			num2 = 0;
		}

		bool result = (byte)num2 != 0;
		return result;
	}

	/// <summary>
	/// Returns 0 when no buffer exists; otherwise the byte span from first to end of storage
	/// divided by 4. Example: first 0x2000 and end 0x2018 give a capacity of 6.
	/// </summary>
	internal static uint GetVectorCapacity(std.StdVectorBase* _This)
	{
		int result;
		if (*(int*)((nint)_This + 12) == 0)
		{
			result = 0;
		}
		else
		{
			result = *(int*)((nint)_This + 20) - *(int*)((nint)_This + 12) >> 2;
		}

		return (uint)result;
	}

	/// <summary>
	/// Resets all three pointers, then allocates room for exactly _Capacity elements with last
	/// equal to first, so the vector starts empty. A capacity of 0 returns false and allocates
	/// nothing.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool AllocateVector(std.StdVectorBase* _This, uint _Capacity)
	{
		*(int*)((nint)_This + 12) = 0;
		*(int*)((nint)_This + 16) = 0;
		*(int*)((nint)_This + 20) = 0;
		bool result;
		if (_Capacity == 0)
		{
			result = false;
		}
		else
		{
			// A count above GetAllocatorCapacity goes to ThrowLengthError. Otherwise end of
			// storage is set to first + _Capacity × 4; for example, 5 elements put it 20 bytes
			// past first.
			if (GetAllocatorCapacity(_This) < _Capacity)
			{
				ThrowLengthError();
			}
			else
			{
				*(int*)((nint)_This + 12) = (int)AllocateBlock((std.NativeBlock*)((nint)_This + 8), _Capacity);
				*(int*)((nint)_This + 16) = *(int*)((nint)_This + 12);
				*(int*)((nint)_This + 20) = *(int*)((nint)_This + 12) + (int)_Capacity * 4;
			}

			result = true;
		}

		return result;
	}

	internal static void DeallocateRange(std.StdVectorBase* _This, TMediaType* _First, TMediaType* _Last)
	{
		DestroyRange(_First, _Last, (std.NativeBlock*)((nint)_This + 8));
	}

	/// <summary>
	/// Destroys the elements and frees the buffer only when a buffer exists. It then zeroes the
	/// pointers in every case, so a cleared vector has size 0 and capacity 0.
	/// </summary>
	internal static void ClearVector(std.StdVectorBase* _This)
	{
		if (*(int*)((nint)_This + 12) != 0)
		{
			DeallocateRange(_This, (TMediaType*)*(int*)((nint)_This + 12), (TMediaType*)*(int*)((nint)_This + 16));
			FreeBuffer((std.NativeBlock*)((nint)_This + 8), (TMediaType*)*(int*)((nint)_This + 12), (uint)(*(int*)((nint)_This + 20) - *(int*)((nint)_This + 12) >> 2));
		}

		*(int*)((nint)_This + 12) = 0;
		*(int*)((nint)_This + 16) = 0;
		*(int*)((nint)_This + 20) = 0;
	}

	internal static std.NativeBlock* GetHlSelf(std.NativeBlock* _This)
	{
		return _This;
	}

	[SpecialName]
	internal static std.NativeBlock* AssignHl(std.NativeBlock* _This, std.NativeBlock* __formal)
	{
		return _This;
	}

	/// <summary>
	/// The count argument is not used; the block is released through delete whatever its size.
	/// FreeFeBuffer does the same.
	/// </summary>
	internal static void FreeBuffer(std.NativeBlock* _This, TMediaType* __formal, uint __formal0)
	{
		delete(__formal);
	}

	internal static void FreeFeBuffer(std.FeAllocator* _This, std._Aux_cont* __formal, uint __formal0)
	{
		delete(__formal);
	}

	/// <summary>
	/// Works like MakeIteratorAtBegin, but builds the iterator type that InitHfIterator
	/// range-checks.
	/// </summary>
	internal static std.VectorCopyTarget* CopyVectorBegin(std.StdVectorBase* _This, std.VectorCopyTarget* _Result)
	{
		InitHvVector(_Result, (TMediaType*)*(int*)((nint)_This + 12), (std._Container_base_aux*)_This);
		std.VectorCopyTarget* result = _Result;
		return result;
	}

	internal static std.VectorCopyTarget* CopyVectorEnd(std.StdVectorBase* _This, std.VectorCopyTarget* _Result)
	{
		InitHvVector(_Result, (TMediaType*)*(int*)((nint)_This + 16), (std._Container_base_aux*)_This);
		std.VectorCopyTarget* result = _Result;
		return result;
	}

	internal static uint GetAllocatorCapacity(std.StdVectorBase* _This)
	{
		uint result = GetMaxAllocCount((std.NativeBlock*)((nint)_This + 8));
		return result;
	}

	/// <summary>
	/// Requests _Count elements from AllocateElements; AllocateVector stores the result as the
	/// first pointer.
	/// </summary>
	internal static TMediaType* AllocateBlock(std.NativeBlock* _This, uint _Count)
	{
		TMediaType* result = AllocateElements(_Count, 0);
		return result;
	}

	internal static std._Aux_cont* AllocateAuxBlock(std.FeAllocator* _This, uint _Count)
	{
		std._Aux_cont* result = AllocateAuxElements(_Count, 0);
		return result;
	}

	/// <summary>
	/// Returns the largest element count whose byte size, count × 4, fits in 32 bits: 1073741823.
	/// In C#, -1 / 4u is evaluated in long arithmetic and gives 0, so the test 0 &lt; 1073741823
	/// holds and num is returned; the branch that yields 1 is not taken.
	/// </summary>
	internal static uint GetMaxAllocCount(std.NativeBlock* _This)
	{
		uint num = 1073741823u;
		return (!((uint)(-1 / 4u) < num)) ? 1u : num;
	}

	internal static std.VectorCopyTarget* InitHvVector(std.VectorCopyTarget* _This, TMediaType* _Ptr, std._Container_base_aux* _Pvector)
	{
		InitHfIterator((std.StdIteratorRange*)_This, _Ptr, _Pvector);
		return _This;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NotEqualHf(std.StdIteratorRange* _This, std.StdIteratorRange* _Right)
	{
		int num2;
		if (!HfEquals(_This, _Right))
		{
			num2 = 1;
		}
		else
		{
			num2 = 0;
		}

		bool result = (byte)num2 != 0;
		return result;
	}

	/// <summary>
	/// Applies the same owner and range check as SetHiIterator: the pointer must lie between first
	/// and last inclusive.
	/// </summary>
	internal static std.StdIteratorRange* InitHfIterator(std.StdIteratorRange* _This, TMediaType* _Ptr, std._Container_base_aux* _Pvector)
	{
		ResetHzIterator((std.StdIteratorHolder*)_This);
		if (_Pvector == null || (uint)(*(int*)((nint)_Pvector + 12)) > (nuint)(nint)_Ptr || !((nuint)(nint)_Ptr <= (uint)(*(int*)((nint)_Pvector + 16))))
		{
			_invalid_parameter_noinfo();
		}

		AssignIteratorBase((std._Iterator_base_aux*)_This, _Pvector);
		*(int*)((nint)_This + 4) = (int)_Ptr;
		return _This;
	}

	/// <summary>
	/// Applies the same rules as HiEquals: the same nonzero owner is required, then the positions
	/// at offset 4 are compared.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HfEquals(std.StdIteratorRange* _This, std.StdIteratorRange* _Right)
	{
		if (!IteratorBaseIsNonNull((std._Iterator_base_aux*)_This) || !IteratorBaseEquals((std._Iterator_base_aux*)_This, (std._Iterator_base_aux*)_Right))
		{
			_invalid_parameter_noinfo();
		}

		int num2;
		if (*(int*)((nint)_This + 4) == *(int*)((nint)_Right + 4))
		{
			num2 = 1;
		}
		else
		{
			num2 = 0;
		}

		bool result = (byte)num2 != 0;
		return result;
	}

	internal static std.StdIteratorHolder* ResetHzIterator(std.StdIteratorHolder* _This)
	{
		ResetIaIterator((std.StdIteratorTarget*)_This);
		return _This;
	}

	internal static std.StdIteratorTarget* ResetIaIterator(std.StdIteratorTarget* _This)
	{
		ResetIteratorBase((std._Iterator_base_aux*)_This);
		return _This;
	}

	/// <summary>
	/// Copies [_First, _Last) into uninitialized storage at _Ptr and returns the position after the
	/// last element written. AssignVector stores that value as the new last pointer.
	/// </summary>
	internal static TMediaType* CopyRangeToBuffer(std.StdVectorBase* _This, TMediaType* _First, TMediaType* _Last, TMediaType* _Ptr)
	{
		TMediaType* result = UninitializedCopy(_First, _Last, _Ptr, (std.NativeBlock*)((nint)_This + 8));
		return result;
	}

	internal static std.FeAllocator* GetFeSelf(std.FeAllocator* _This, std.NativeBlock* __formal)
	{
		return _This;
	}

	/// <summary>
	/// Reads the raw element pointer held in the iterator slot.
	/// </summary>
	internal static TMediaType* GetIteratorPointer(TMediaType** _It)
	{
		TMediaType* result = GetUncheckedIteratorPointer(_It, default(std._Unchanged_checked_iterator_base_type_tag));
		return result;
	}

	/// <summary>
	/// This method and PickScalarTag read no data; they return the given tag or a default tag
	/// value.
	/// </summary>
	internal static std.random_access_iterator_tag* PickIteratorTag(std.random_access_iterator_tag* __formal, TMediaType** _First, TMediaType** _Last)
	{
		std.random_access_iterator_tag* result = __formal;
		return result;
	}

	internal static std._Nonscalar_ptr_iterator_tag PickScalarTag(TMediaType** __formal, TMediaType** __formal0)
	{
		return default(std._Nonscalar_ptr_iterator_tag);
	}

	/// <summary>
	/// Walks the range in 4-byte steps, calling DestroyElement on each element. ReleaseElement has
	/// an empty body, so destruction does nothing beyond the walk. An empty range, with _First
	/// equal to _Last, does nothing.
	/// </summary>
	internal static void DestroyRange(TMediaType* _First, TMediaType* _Last, std.NativeBlock* _Al, std._Nonscalar_ptr_iterator_tag __formal)
	{
		while (_First != _Last)
		{
			DestroyElement(_Al, _First);
			_First = (TMediaType*)((nint)_First + 4);
		}
	}

	internal static void DestroyElement(std.NativeBlock* _Al, TMediaType* _Ptr)
	{
		ReleaseElement(_Ptr);
	}

	internal static TMediaType* GetUncheckedIteratorPointer(TMediaType** _It, std._Unchanged_checked_iterator_base_type_tag __formal)
	{
		TMediaType* result = (TMediaType*)*(int*)_It;
		return result;
	}

	/// <summary>
	/// Copies 4-byte values front to back and returns the position after the last one copied.
	/// Example: copying 3 elements to d returns d + 12.
	/// </summary>
	internal static TMediaType* CopyRangeUnchecked(TMediaType* _First, TMediaType* _Last, TMediaType* _Dest, std.forward_iterator_tag __formal, std._Nonscalar_ptr_iterator_tag __formal0, std._Range_checked_iterator_tag __formal1)
	{
		while (_First != _Last)
		{
			*(int*)_Dest = *(int*)_First;
			_Dest = (TMediaType*)((nint)_Dest + 4);
			_First = (TMediaType*)((nint)_First + 4);
		}

		TMediaType* result = _Dest;
		return result;
	}

	internal static void ReleaseElement(TMediaType* _Ptr)
	{
	}

	internal static void ConstructElement(std.NativeBlock* _Al, TMediaType* _Ptr, TMediaType* _Val)
	{
		ConstructInPlace(_Ptr, _Val);
	}

	internal static void ConstructInPlace(TMediaType* _Ptr, TMediaType* _Val)
	{
		TMediaType* value = (TMediaType*)@new(4u, _Ptr);
		if (value != null)
		{
			*(int*)value = *(int*)_Val;
		}
	}

	internal static void delete(void* p0, void* p1)
	{
	}

	internal static void* @new(uint __formal, void* _Where)
	{
		void* result = _Where;
		return result;
	}

	internal static ILogger* GetActiveLogger()
	{
		return GetLogger();
	}

	/// <summary>
	/// The create-discs events use the same layout as the recovery events: the managed
	/// CreateRecoveryDiscs object is reached through the handle 4 bytes into the object.
	/// </summary>
	internal static void SetAcPowerOn(CCreateRecoveryDiscsEvents* _This, [MarshalAs(UnmanagedType.U1)] bool isAcPowerOn)
	{
		GetCreateDiscsObject((CreateRecoveryDiscsHandle*)((nint)_This + 4)).IsACPowerOn = isAcPowerOn;
	}

	internal static void RaiseCreateDiscsShutdownBlock(CCreateRecoveryDiscsEvents* _This, [MarshalAs(UnmanagedType.U1)] bool bShutdownBlock)
	{
		GetCreateDiscsObject((CreateRecoveryDiscsHandle*)((nint)_This + 4)).FireShutdownBlockEvent(bShutdownBlock);
	}

	/// <summary>
	/// Stores a normal GC handle to _Impl in the first 4 bytes of _This, which keeps the object
	/// alive until FreeCreateDiscsHandle runs.
	/// </summary>
	internal static CreateRecoveryDiscsHandle* AllocCreateDiscsHandle(CreateRecoveryDiscsHandle* _This, ValreRen.CreateRecoveryDiscs _Impl)
	{
		IntPtr value = (nint)GCHandle.Alloc(_Impl);
		*(int*)_This = (int)value.ToPointer();
		return _This;
	}

	[DebuggerStepThrough]
	internal static void FreeCreateDiscsHandle(CreateRecoveryDiscsHandle* _This)
	{
		IntPtr intPtr = new IntPtr(*(int*)_This);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int*)_This = 0;
	}

	/// <summary>
	/// Casts the handle's target to CreateRecoveryDiscs. A null target gives null.
	/// </summary>
	internal static CreateRecoveryDiscs GetCreateDiscsObject(CreateRecoveryDiscsHandle* _This)
	{
		IntPtr intPtr = new IntPtr(*(int*)_This);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (CreateRecoveryDiscs)gCHandle.Target;
	}

	/// <summary>
	/// Turns an HRESULT into an exception. The single code tested here goes to
	/// AfxThrowMemoryException. Every other value, including any success code passed in, goes to
	/// AfxThrowOleException with the code attached.
	/// </summary>
	internal static void ThrowOnHResult(int hr)
	{
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}
		else
		{
			AfxThrowOleException(hr);
		}
	}

	/// <summary>
	/// Passes the raw pointer value held in lp's first slot to AssignComPointer.
	/// </summary>
	[SpecialName]
	internal static ATL.ComPointerIj* AssignIjValue(ATL.ComPointerIj* _This, ATL.ComPointerIj* lp)
	{
		AssignComPointer((ATL.ComPointerIv*)_This, *(int*)lp);
		return _This;
	}

	[SpecialName]
	internal static ATL.ComPointerIp* AssignIpValue(ATL.ComPointerIp* _This, ATL.ComPointerIp* lp)
	{
		AttachUnknown((ATL.ComPointerIq*)_This, (IUnknown*)*(int*)lp);
		return _This;
	}

	internal static void ReleaseIq(ATL.ComPointerIq* _This)
	{
		ReleaseComPointer((ATL.ComPointerIw*)_This);
	}

	/// <summary>
	/// Stores a new copy of src's BSTR in _This. A null copy from a non-null source means the
	/// allocation failed, and ThrowOnHResult is then called with the code it maps to
	/// AfxThrowMemoryException. A null source simply leaves _This null.
	/// </summary>
	[SpecialName]
	internal static ATL.ComBstr* AssignComBstr(ATL.ComBstr* _This, ATL.ComBstr* src)
	{
		*(int*)_This = (int)CopyBstr(src);
		if (!IsBstrNull(src) && IsBstrNull(_This))
		{
			ThrowOnHResult(-2147024882);
		}

		ATL.ComBstr* result = _This;
		return result;
	}

	/// <summary>
	/// A null BSTR stays null. Otherwise the copy uses SysStringByteLen's byte length, so embedded
	/// zero characters and odd byte lengths are preserved.
	/// </summary>
	internal static char* CopyBstr(ATL.ComBstr* _This)
	{
		char* result;
		if (IsBstrNull(_This))
		{
			result = null;
		}
		else if (*(int*)_This != 0)
		{
			result = SysAllocStringByteLen((sbyte*)*(int*)_This, SysStringByteLen((char*)*(int*)_This));
		}
		else
		{
			result = SysAllocStringByteLen(null, 0u);
		}

		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsBstrNull(ATL.ComBstr* _This)
	{
		int num2;
		if (*(int*)_This == 0)
		{
			num2 = 1;
		}
		else
		{
			num2 = 0;
		}

		bool result = (byte)num2 != 0;
		return result;
	}

	/// <summary>
	/// The type field, the first 16 bits, is set to 0 before copying, so VariantCopy, which clears
	/// its destination first, finds an empty variant instead of leftover bytes.
	/// </summary>
	[SpecialName]
	internal static ATL.CComVariant* AssignComVariant(ATL.CComVariant* _This, ATL.CComVariant* varSrc)
	{
		*(short*)_This = 0;
		AssignVariant(_This, (tagVARIANT*)varSrc);
		return _This;
	}

	internal static int CopyVariant(ATL.CComVariant* _This, tagVARIANT* pSrc)
	{
		int result = VariantCopy((tagVARIANT*)_This, pSrc);
		return result;
	}

	/// <summary>
	/// On a negative HRESULT from VariantCopy, the variant's type is set to 10 and the failing code
	/// is stored at offset 8 before ThrowOnHResult raises the exception. The target then holds the
	/// error code rather than partial data.
	/// </summary>
	internal static void AssignVariant(ATL.CComVariant* _This, tagVARIANT* pSrc)
	{
		int num = CopyVariant(_This, pSrc);
		if (num < 0)
		{
			*(short*)_This = 10;
			*(int*)((nint)_This + 8) = num;
			ThrowOnHResult(num);
		}
	}

	/// <summary>
	/// Copies the 64-bit span value in one step.
	/// </summary>
	[SpecialName]
	internal static ATL.CFileTimeSpan* AssignFileTimeSpan(ATL.CFileTimeSpan* _This, ATL.CFileTimeSpan* span)
	{
		*(long*)_This = *(long*)span;
		return _This;
	}

	/// <summary>
	/// Returns 0 on every call and does nothing else.
	/// </summary>
	internal static int _AfxInitManaged()
	{
		int result = 0;
		return result;
	}

	/// <summary>
	/// Only re-initializes the string view 20 bytes into _This; nothing is read from arSrc.
	/// </summary>
	[SpecialName]
	internal static CArchive* AssignArchive(CArchive* _This, CArchive* arSrc)
	{
		InitializeStringView((ATL.AtlStringView*)((nint)_This + 20));
		return _This;
	}

	[SpecialName]
	internal static CDumpContext* AssignDumpContext(CDumpContext* _This, CDumpContext* dcSrc)
	{
		return _This;
	}

	/// <summary>
	/// Passes lp to AttachComPointer and returns _This; AssignIpValue uses this route.
	/// </summary>
	internal static ATL.ComPointerIq* AttachUnknown(ATL.ComPointerIq* _This, IUnknown* lp)
	{
		AttachComPointer((ATL.ComPointerIw*)_This, lp);
		return _This;
	}
}
