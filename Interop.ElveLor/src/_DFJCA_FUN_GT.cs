/*
 * Declares the late-bound COM surface of an external component: one dispatch interface the program
 * calls, and one events interface the component calls back. Every member is reached through
 * IDispatch by its DispId, so member order here does not matter, but each DispId must stay as
 * written or a different member is invoked. Arguments and string results cross as BSTRs and are
 * converted to and from managed strings. Work started by the two void file methods reports back
 * only through the events interface, and a finished signing result is then read from the
 * asyncSignResult property.
 */
namespace ElveLor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dispatch-only COM interface (InterfaceIsIDispatch), so every call is
    /// late-bound by DispId, not by vtable slot. The Guid must match the component's registered
    /// type library or casting the COM object to this interface fails.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("5A9A5BCD-480D-4493-89ED-AFB581A6D2F0"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _DFJCA_FUN_GT
    {
        /// <summary>
        /// DispIds run without a gap from 1 to 0x26 (38), with 0x21 taken by the asyncSignResult
        /// property; the bool result comes back inside a VARIANT and is converted by the runtime.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        bool VALLEMEX_OpenKey();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)]
        void VALLEMEX_CloseKey();
        /// <summary>
        /// The marshaller turns the returned BSTR into a managed string, so callers do not handle
        /// the native string themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GetKeySerial();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GetKeyCN();
        /// <summary>
        /// certid is a 16-bit short, so only -32768 to 32767 can be passed; an int such as 40000
        /// needs an explicit cast, which in an unchecked context wraps it to -25536.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_ExportUserCert(short certid);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GetCertNotAfter();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GetCertKeyID();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GetKeyDevID();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GetIssuerDN();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_XSignData([MarshalAs(UnmanagedType.BStr)] string orgtxt);
        /// <summary>
        /// Both arguments are strings matched by position, so the compiler cannot catch them being
        /// passed in swapped order.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(11)]
        bool VALLEMEX_XVerifySign([MarshalAs(UnmanagedType.BStr)] string signdata, [MarshalAs(UnmanagedType.BStr)] string signcert);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_SignFile([MarshalAs(UnmanagedType.BStr)] string filePath);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_EncryptByPubkey([MarshalAs(UnmanagedType.BStr)] string cert, [MarshalAs(UnmanagedType.BStr)] string orgData);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(14)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_DecryptDataByPrivateKey([MarshalAs(UnmanagedType.BStr)] string encdata);
        /// <summary>
        /// time is also a short, limited to -32768 to 32767.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(15)]
        void VALLEMEX_SetRememberPin(short time);
        /// <summary>
        /// From here DispIds are written in hex: 0x10 is 16, directly after 15.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x10)]
        bool VALLEMEX_OpenKeyWithPsw([MarshalAs(UnmanagedType.BStr)] string psw);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x11)]
        bool initKey();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x12)]
        bool VALLEMEX_IsUsbKeyConnected();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GetKeySerial2([MarshalAs(UnmanagedType.BStr)] string certdata);
        /// <summary>
        /// This DispId is written in decimal: 20 equals 0x14, filling the step between 0x13 and
        /// 0x15.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(20)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GetKeyPubKey([MarshalAs(UnmanagedType.BStr)] string certdata);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x15)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GetKeyCN2([MarshalAs(UnmanagedType.BStr)] string certdata);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x16)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_SignData([MarshalAs(UnmanagedType.BStr)] string orgtxt);
        /// <summary>
        /// Takes three string arguments in the order orgData, certdata, signeddata; a different
        /// order still compiles because all share one type.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x17)]
        bool VALLEMEX_VerifySign([MarshalAs(UnmanagedType.BStr)] string orgData, [MarshalAs(UnmanagedType.BStr)] string certdata, [MarshalAs(UnmanagedType.BStr)] string signeddata);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x18)]
        bool VALLEMEX_OpenKey2();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x19)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_DecryptDCKeyWithUSBKEY([MarshalAs(UnmanagedType.BStr)] string encdata);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x1a)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCertUserID([MarshalAs(UnmanagedType.BStr)] string cert);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x1b)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCertUID([MarshalAs(UnmanagedType.BStr)] string cert);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x1c)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCertUserOrgCode([MarshalAs(UnmanagedType.BStr)] string cert);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x1d)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_EncryptDCKeyWithCert([MarshalAs(UnmanagedType.BStr)] string certs, [MarshalAs(UnmanagedType.BStr)] string inData);
        /// <summary>
        /// 30 is 0x1e, between 0x1d and 0x1f; the path, signature and certificate are positional
        /// strings the compiler cannot tell apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(30)]
        bool VALLEMEX_VerifySignFile([MarshalAs(UnmanagedType.BStr)] string filePath, [MarshalAs(UnmanagedType.BStr)] string signdata, [MarshalAs(UnmanagedType.BStr)] string signcert);
        /// <summary>
        /// Returns nothing; progress and completion arrive only as events, so a handler has to be
        /// attached before the call or an early event is missed.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x1f)]
        void VALLEMEX_SignFileAsync([MarshalAs(UnmanagedType.BStr)] string filePath);
        /// <summary>
        /// The outcome is only the short passed to EVENT_FileVerifySignFinish; unlike signing, no
        /// property in this interface holds a verification result.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x20)]
        void VALLEMEX_VerifySignFileAsync([MarshalAs(UnmanagedType.BStr)] string filePath, [MarshalAs(UnmanagedType.BStr)] string signdata, [MarshalAs(UnmanagedType.BStr)] string signcert);
        /// <summary>
        /// Signature of the last VALLEMEX_SignFileAsync, once EVENT_FileSignFinish has fired.
        /// </summary>
        [DispId(0x21)]
        string asyncSignResult { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x22)]
        void VALLEMEX_ClearPin();
        /// <summary>
        /// Attribute order differs from its neighbours but has no effect; keylen is a short like
        /// the other numeric inputs.
        /// </summary>
        [DispId(0x23), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GenerateKey(short keylen);
        /// <summary>
        /// Returns a bool instead of a string; key, inFile and outFile are all strings, so nothing
        /// but the caller checks their order.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x24)]
        bool VALLEMEX_EncryptFileWithKey([MarshalAs(UnmanagedType.BStr)] string key, [MarshalAs(UnmanagedType.BStr)] string inFile, [MarshalAs(UnmanagedType.BStr)] string outFile);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x25)]
        bool VALLEMEX_DecryptFileWithKey([MarshalAs(UnmanagedType.BStr)] string key, [MarshalAs(UnmanagedType.BStr)] string inFile, [MarshalAs(UnmanagedType.BStr)] string outFile);
        /// <summary>
        /// 0x26 (38) is the highest DispId in this interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x26)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string VALLEMEX_GetCertNotBefore();
    }

    /// <summary>
    /// Outgoing interface: the component invokes these members on a subscriber. Its GUID differs
    /// from the main interface's and is the one a subscriber is registered under; its DispIds
    /// restart at 1 and are unrelated to the calling interface's.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("39ABC33E-A0C9-4D5A-8054-371279CA4CFE")]
    public interface _DFJCA_FUN_GTEvents
    {
        /// <summary>
        /// nPos arrives as a short; the subscriber only receives it, so nothing here limits its
        /// range beyond the 16-bit type.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        void EVENT_FileSignProgressChange(short nPos);
        /// <summary>
        /// Same shape as EVENT_FileSignProgressChange but invoked under DispId 2, so a subscriber
        /// tells the two apart only by DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)]
        void EVENT_FileVerifySignProgressChange(short nPos);
        /// <summary>
        /// result is a short, reported when the job started by VALLEMEX_SignFileAsync finishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        void EVENT_FileSignFinish(short result);
        /// <summary>
        /// result is a short, reported when the job started by VALLEMEX_VerifySignFileAsync
        /// finishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        void EVENT_FileVerifySignFinish(short result);
    }
}
