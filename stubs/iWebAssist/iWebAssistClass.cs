// Stand-in for the iWebAssist control (not served): the class behind the CLSID of 013's wrapper, implementing 006's
// _DiWebAssist. 004 sets its parameters (SetParamByName); the other members throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace iWebAssistLib
{
    [Guid("e99768c0-3de2-4c53-aa41-188550ca66ac")]
    [ClassInterface(ClassInterfaceType.None)]
    public class iWebAssistClass : _DiWebAssist
    {
        readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>Sets a parameter of the control; answers the value set.</summary>
        public string SetParamByName(string ParamName, string ParamValue) => parameters[ParamName] = ParamValue;

        static Exception Unsupported() => new NotSupportedException("not available in the iWebAssist stand-in");

        /// <summary>
        /// AboutBox does nothing in this stub, while an ActiveX control's AboutBox normally opens
        /// the control's about dialog.
        /// </summary>
        void _DiWebAssist.AboutBox() { }
        /// <summary>
        /// The real control answers this call and those below it, so code that works against it
        /// gets a NotSupportedException here instead of a result.
        /// </summary>
        string _DiWebAssist.KGGetLocalIP() => throw Unsupported();
        string _DiWebAssist.KGGetPublicParm(string FatherNode, string SunNode, string GrandsonNode) => throw Unsupported();
        string _DiWebAssist.KGReadRegiste(string Root, string ThePath, string Key) => throw Unsupported();
        string _DiWebAssist.KGModifyRegiste(string Root, string ThePath, string Key, string Values) => throw Unsupported();
        bool _DiWebAssist.KGDeleteRegiste(string Root, string ThePath, string Key, string KVFlag) => throw Unsupported();
        string _DiWebAssist.KGGetFilesAtt(string KGFilesPath) => throw Unsupported();
        bool _DiWebAssist.KGCreateFiles(string KGFilesPath, string KGFlag) => throw Unsupported();
        bool _DiWebAssist.KGDeleteFiles(string KGFilesPath, string KGFlag) => throw Unsupported();
        bool _DiWebAssist.KGCopyFiles(string SoursFiles, string DestFiles) => throw Unsupported();
        bool _DiWebAssist.KGModifyFiles(string NewName, string KGFilesPath) => throw Unsupported();
        bool _DiWebAssist.KGUploadFiles(string LocalFile, string RemoteFile, string ServerPath) => throw Unsupported();
        bool _DiWebAssist.KGDownloadFiles(string RemoteFile, string LocalFile) => throw Unsupported();
        bool _DiWebAssist.KGOpenFiles() => throw Unsupported();
        string _DiWebAssist.KGGetComputerMsg() => throw Unsupported();
        string _DiWebAssist.KGGetSystmMsg() => throw Unsupported();
        string _DiWebAssist.KGInstallOfClient() => throw Unsupported();
        short _DiWebAssist.KGGetError() => throw Unsupported();
        string _DiWebAssist.KGFindFile(string KGDirPath, string KGFileExtName, string KGLikeName, string KGFlag) => throw Unsupported();
        string _DiWebAssist.KGGetCertificate(string CardPin, string CSPName) => throw Unsupported();
        string _DiWebAssist.KGGetKeyInfo() => throw Unsupported();
        string _DiWebAssist.KGCrySignMessage(string UserPin, string SignMessage, string SignLength) => throw Unsupported();
        string _DiWebAssist.KGVerifySignMessage(string UserPin, string OriginalData, string VerifyMessage) => throw Unsupported();
        string _DiWebAssist.KGVerifyPin(string UserPin, string KeySN) => throw Unsupported();
        string _DiWebAssist.KGGetCerInfo(string UserPin) => throw Unsupported();
        string _DiWebAssist.KGWriteLicensed(string LicInfo, string LicFormate, string LicFlag, string LicOther) => throw Unsupported();
        string _DiWebAssist.KGGetLicensed(string strDate) => throw Unsupported();
        string _DiWebAssist.KGDelSeal(string KeySN, string SignSN, string UserPin, string OtherFlag, string NeedPin) => throw Unsupported();
        string _DiWebAssist.KGControlPin(string KeySN, string FirstPin, string SecondPin, string ControlType, string OtherFlag) => throw Unsupported();
        string _DiWebAssist.KGGetKeyOtherInfo(string InfoType) => throw Unsupported();
        string _DiWebAssist.KGAddSeal(string ImgStr, string ImgWidth, string ImgHeight, string ImgSource, string ImgOtherInfo) => throw Unsupported();
        string _DiWebAssist.KGGetCerInfo2(string strCes) => throw Unsupported();
        string _DiWebAssist.KGCrySignMessageEX(string UserPin, string SignMessage, string SignLength, string OriginalType) => throw Unsupported();
        string _DiWebAssist.KGWriterLicensed2Dog(string LicInfo) => throw Unsupported();
        string _DiWebAssist.KGGetDogRegCount() => throw Unsupported();
        string _DiWebAssist.KGResetPin(string szOPin, string szUserPin) => throw Unsupported();
        string _DiWebAssist.KGAddSealEX(string UserPin, string SealInfo) => throw Unsupported();
        string _DiWebAssist.KGRunHandWritten(string DeviceType, string CopyRight, string Reserve1, string Reserve2, string Reserve3) => throw Unsupported();
        string _DiWebAssist.KGRunFingerPrints(string DeviceType, string ImageType, string Reserve1, string Reserve2, string Reserve3) => throw Unsupported();
        string _DiWebAssist.KGValidateCertificate(string SignaCert, string Reserve1) => throw Unsupported();
        string _DiWebAssist.KGValidate_GM(string SignaCert, string SealCert, string ValidStart, string ValidEnd, string CertList, string Reserve1) => throw Unsupported();
        string _DiWebAssist.KGGetSignType(string Reserve1) => throw Unsupported();
        string _DiWebAssist.KGGetTSURLInfo() => throw Unsupported();
        string _DiWebAssist.KGGetTSWithDigest(string HostUrl, string UserName, string UserPwd, string HashData, string Reserve1) => throw Unsupported();
        string _DiWebAssist.KGVerifyTSWithReq(string TimeStampResponse, string TimeStampResult, string CertData, string HashData, string TimeStr, string Reserve1) => throw Unsupported();
        string _DiWebAssist.KGVerifyGBSealAction(string SESealInfo, string SignSN) => throw Unsupported();
        string _DiWebAssist.KGVerifyGBStampAction(string StampData) => throw Unsupported();
        string _DiWebAssist.KGPhoneShieldLic() => throw Unsupported();
        string _DiWebAssist.KGEQPHandWriter(string Value, string DllName, string Reserve1) => throw Unsupported();
        string _DiWebAssist.KGGetKeySN2(uint Tag) => throw Unsupported();
    }
}
