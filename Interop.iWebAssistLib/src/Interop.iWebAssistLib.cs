/*
 * Declares a dispatch-only interface through which managed code calls an existing COM control, so
 * no implementation lives here. A caller gets a COM object, casts it to _DiWebAssist, and each
 * call then goes through IDispatch::Invoke, picked by the member's DispId. Every string argument
 * and every string result crosses the boundary as a BSTR. Results come back as strings, bools, a
 * short or nothing.
 */
using System;
using System.Runtime.InteropServices;
namespace iWebAssistLib
{
    /// <summary>
    /// ComImport makes the runtime treat this as an interface defined by the COM side. The cast
    /// from the COM object asks the object for the Guid below, so if the Guid differs from what the
    /// control exposes, the cast fails with InvalidCastException.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("4240FB41-A213-42B6-8CB5-E6705C99B319")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DiWebAssist
    {
        /// <summary>
        /// -552 is the standard dispatch ID reserved for a control's AboutBox method, so it sits
        /// outside the 1 to 50 run used by the other members.
        /// </summary>
        [DispId(-552)]
        void AboutBox();

        /// <summary>
        /// The marshaler copies a returned BSTR into a managed string and frees the native copy, so
        /// callers have nothing to release. A null BSTR from the control arrives as a null string,
        /// not an empty one.
        /// </summary>
        [DispId( 1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetLocalIP();

        /// <summary>
        /// A null C# string argument is sent as a null BSTR, which is a distinct value from an
        /// empty BSTR on the COM side.
        /// </summary>
        [DispId( 2)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetPublicParm([MarshalAs(UnmanagedType.BStr)] string FatherNode, [MarshalAs(UnmanagedType.BStr)] string SunNode, [MarshalAs(UnmanagedType.BStr)] string GrandsonNode);

        [DispId( 3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGReadRegiste([MarshalAs(UnmanagedType.BStr)] string Root, [MarshalAs(UnmanagedType.BStr)] string ThePath, [MarshalAs(UnmanagedType.BStr)] string Key);

        [DispId( 4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGModifyRegiste([MarshalAs(UnmanagedType.BStr)] string Root, [MarshalAs(UnmanagedType.BStr)] string ThePath, [MarshalAs(UnmanagedType.BStr)] string Key, [MarshalAs(UnmanagedType.BStr)] string Values);

        /// <summary>
        /// The bool result comes back as a VARIANT_BOOL and is converted to a managed bool by the
        /// marshaler.
        /// </summary>
        [DispId( 5)]
        bool KGDeleteRegiste([MarshalAs(UnmanagedType.BStr)] string Root, [MarshalAs(UnmanagedType.BStr)] string ThePath, [MarshalAs(UnmanagedType.BStr)] string Key, [MarshalAs(UnmanagedType.BStr)] string KVFlag);

        [DispId( 6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetFilesAtt([MarshalAs(UnmanagedType.BStr)] string KGFilesPath);

        [DispId( 7)]
        bool KGCreateFiles([MarshalAs(UnmanagedType.BStr)] string KGFilesPath, [MarshalAs(UnmanagedType.BStr)] string KGFlag);

        [DispId( 8)]
        bool KGDeleteFiles([MarshalAs(UnmanagedType.BStr)] string KGFilesPath, [MarshalAs(UnmanagedType.BStr)] string KGFlag);

        /// <summary>
        /// Arguments are passed by position, so the control gets them in the order declared here.
        /// </summary>
        [DispId( 9)]
        bool KGCopyFiles([MarshalAs(UnmanagedType.BStr)] string SoursFiles, [MarshalAs(UnmanagedType.BStr)] string DestFiles);

        /// <summary>
        /// NewName comes before KGFilesPath here, while the other file methods lead with the path.
        /// Because both are strings, a call site that swaps them still compiles.
        /// </summary>
        [DispId( 10)]
        bool KGModifyFiles([MarshalAs(UnmanagedType.BStr)] string NewName, [MarshalAs(UnmanagedType.BStr)] string KGFilesPath);

        /// <summary>
        /// Takes three string paths. As with every member, an error returned from Invoke shows up
        /// in managed code as an exception at the call site, not as a false result.
        /// </summary>
        [DispId( 11)]
        bool KGUploadFiles([MarshalAs(UnmanagedType.BStr)] string LocalFile, [MarshalAs(UnmanagedType.BStr)] string RemoteFile, [MarshalAs(UnmanagedType.BStr)] string ServerPath);

        [DispId( 12)]
        bool KGDownloadFiles([MarshalAs(UnmanagedType.BStr)] string RemoteFile, [MarshalAs(UnmanagedType.BStr)] string LocalFile);

        [DispId( 13)]
        bool KGOpenFiles();

        [DispId( 14)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetComputerMsg();

        [DispId( 15)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetSystmMsg();

        [DispId( 16)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGInstallOfClient();

        /// <summary>
        /// The only member that returns a short. Every other member returns a string, a bool or
        /// nothing.
        /// </summary>
        [DispId( 17)]
        short KGGetError();

        [DispId( 18)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGFindFile([MarshalAs(UnmanagedType.BStr)] string KGDirPath, [MarshalAs(UnmanagedType.BStr)] string KGFileExtName, [MarshalAs(UnmanagedType.BStr)] string KGLikeName, [MarshalAs(UnmanagedType.BStr)] string KGFlag);

        [DispId( 19)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetCertificate([MarshalAs(UnmanagedType.BStr)] string CardPin, [MarshalAs(UnmanagedType.BStr)] string CSPName);

        [DispId( 20)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetKeyInfo();

        /// <summary>
        /// SignLength is a string parameter, so any numeric length must be formatted as text before
        /// the call.
        /// </summary>
        [DispId( 21)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGCrySignMessage([MarshalAs(UnmanagedType.BStr)] string UserPin, [MarshalAs(UnmanagedType.BStr)] string SignMessage, [MarshalAs(UnmanagedType.BStr)] string SignLength);

        [DispId( 22)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGVerifySignMessage([MarshalAs(UnmanagedType.BStr)] string UserPin, [MarshalAs(UnmanagedType.BStr)] string OriginalData, [MarshalAs(UnmanagedType.BStr)] string VerifyMessage);

        [DispId( 23)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGVerifyPin([MarshalAs(UnmanagedType.BStr)] string UserPin, [MarshalAs(UnmanagedType.BStr)] string KeySN);

        [DispId( 24)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetCerInfo([MarshalAs(UnmanagedType.BStr)] string UserPin);

        [DispId( 25)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGWriteLicensed([MarshalAs(UnmanagedType.BStr)] string LicInfo, [MarshalAs(UnmanagedType.BStr)] string LicFormate, [MarshalAs(UnmanagedType.BStr)] string LicFlag, [MarshalAs(UnmanagedType.BStr)] string LicOther);

        [DispId( 26)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetLicensed([MarshalAs(UnmanagedType.BStr)] string strDate);

        [DispId( 27)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGDelSeal([MarshalAs(UnmanagedType.BStr)] string KeySN, [MarshalAs(UnmanagedType.BStr)] string SignSN, [MarshalAs(UnmanagedType.BStr)] string UserPin, [MarshalAs(UnmanagedType.BStr)] string OtherFlag, [MarshalAs(UnmanagedType.BStr)] string NeedPin);

        [DispId( 28)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGControlPin([MarshalAs(UnmanagedType.BStr)] string KeySN, [MarshalAs(UnmanagedType.BStr)] string FirstPin, [MarshalAs(UnmanagedType.BStr)] string SecondPin, [MarshalAs(UnmanagedType.BStr)] string ControlType, [MarshalAs(UnmanagedType.BStr)] string OtherFlag);

        [DispId( 29)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetKeyOtherInfo([MarshalAs(UnmanagedType.BStr)] string InfoType);

        /// <summary>
        /// ImgWidth and ImgHeight are typed as strings, not integers, so callers must pass the
        /// numbers already formatted as text.
        /// </summary>
        [DispId( 30)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGAddSeal([MarshalAs(UnmanagedType.BStr)] string ImgStr, [MarshalAs(UnmanagedType.BStr)] string ImgWidth, [MarshalAs(UnmanagedType.BStr)] string ImgHeight, [MarshalAs(UnmanagedType.BStr)] string ImgSource, [MarshalAs(UnmanagedType.BStr)] string ImgOtherInfo);

        [DispId( 31)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetCerInfo2([MarshalAs(UnmanagedType.BStr)] string strCes);

        /// <summary>
        /// Takes the same first three parameters as KGCrySignMessage plus OriginalType, under its
        /// own DispId 32, so the two remain separate entry points.
        /// </summary>
        [DispId( 32)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGCrySignMessageEX([MarshalAs(UnmanagedType.BStr)] string UserPin, [MarshalAs(UnmanagedType.BStr)] string SignMessage, [MarshalAs(UnmanagedType.BStr)] string SignLength, [MarshalAs(UnmanagedType.BStr)] string OriginalType);

        /// <summary>
        /// Passes a name/value pair as two strings and returns the control's string reply.
        /// </summary>
        [DispId( 33)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SetParamByName([MarshalAs(UnmanagedType.BStr)] string ParamName, [MarshalAs(UnmanagedType.BStr)] string ParamValue);

        [DispId( 34)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGWriterLicensed2Dog([MarshalAs(UnmanagedType.BStr)] string LicInfo);

        [DispId( 35)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetDogRegCount();

        [DispId( 36)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGResetPin([MarshalAs(UnmanagedType.BStr)] string szOPin, [MarshalAs(UnmanagedType.BStr)] string szUserPin);

        [DispId( 37)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGAddSealEX([MarshalAs(UnmanagedType.BStr)] string UserPin, [MarshalAs(UnmanagedType.BStr)] string SealInfo);

        /// <summary>
        /// Reserve1 to Reserve3 are ordinary string parameters that must still be supplied, since
        /// the interface gives no defaults.
        /// </summary>
        [DispId( 38)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGRunHandWritten([MarshalAs(UnmanagedType.BStr)] string DeviceType, [MarshalAs(UnmanagedType.BStr)] string CopyRight, [MarshalAs(UnmanagedType.BStr)] string Reserve1, [MarshalAs(UnmanagedType.BStr)] string Reserve2, [MarshalAs(UnmanagedType.BStr)] string Reserve3);

        [DispId( 39)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGRunFingerPrints([MarshalAs(UnmanagedType.BStr)] string DeviceType, [MarshalAs(UnmanagedType.BStr)] string ImageType, [MarshalAs(UnmanagedType.BStr)] string Reserve1, [MarshalAs(UnmanagedType.BStr)] string Reserve2, [MarshalAs(UnmanagedType.BStr)] string Reserve3);

        [DispId( 40)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGValidateCertificate([MarshalAs(UnmanagedType.BStr)] string SignaCert, [MarshalAs(UnmanagedType.BStr)] string Reserve1);

        /// <summary>
        /// Six string parameters, the most of any member together with KGVerifyTSWithReq.
        /// Positional order matters, because mixing up the two certificate strings or the two
        /// validity strings still compiles.
        /// </summary>
        [DispId( 41)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGValidate_GM([MarshalAs(UnmanagedType.BStr)] string SignaCert, [MarshalAs(UnmanagedType.BStr)] string SealCert, [MarshalAs(UnmanagedType.BStr)] string ValidStart, [MarshalAs(UnmanagedType.BStr)] string ValidEnd, [MarshalAs(UnmanagedType.BStr)] string CertList, [MarshalAs(UnmanagedType.BStr)] string Reserve1);

        [DispId( 42)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetSignType([MarshalAs(UnmanagedType.BStr)] string Reserve1);

        [DispId( 43)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetTSURLInfo();

        /// <summary>
        /// Five string parameters are passed straight through as BSTRs, with no conversion or
        /// checking on the managed side.
        /// </summary>
        [DispId( 44)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetTSWithDigest([MarshalAs(UnmanagedType.BStr)] string HostUrl, [MarshalAs(UnmanagedType.BStr)] string UserName, [MarshalAs(UnmanagedType.BStr)] string UserPwd, [MarshalAs(UnmanagedType.BStr)] string HashData, [MarshalAs(UnmanagedType.BStr)] string Reserve1);

        [DispId( 45)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGVerifyTSWithReq([MarshalAs(UnmanagedType.BStr)] string TimeStampResponse, [MarshalAs(UnmanagedType.BStr)] string TimeStampResult, [MarshalAs(UnmanagedType.BStr)] string CertData, [MarshalAs(UnmanagedType.BStr)] string HashData, [MarshalAs(UnmanagedType.BStr)] string TimeStr, [MarshalAs(UnmanagedType.BStr)] string Reserve1);

        [DispId( 46)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGVerifyGBSealAction([MarshalAs(UnmanagedType.BStr)] string SESealInfo, [MarshalAs(UnmanagedType.BStr)] string SignSN);

        [DispId( 47)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGVerifyGBStampAction([MarshalAs(UnmanagedType.BStr)] string StampData);

        [DispId( 48)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGPhoneShieldLic();

        [DispId( 49)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGEQPHandWriter([MarshalAs(UnmanagedType.BStr)] string Value, [MarshalAs(UnmanagedType.BStr)] string DllName, [MarshalAs(UnmanagedType.BStr)] string Reserve1);

        /// <summary>
        /// Tag is the only parameter not marshaled as a string. A uint travels in the dispatch call
        /// as an unsigned 4-byte integer variant.
        /// </summary>
        [DispId( 50)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string KGGetKeySN2(uint Tag);
    }
}
