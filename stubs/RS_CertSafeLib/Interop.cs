// Stand-in for the RS_CertSafe COM library (RS_CertSafeLib, not served): the control's interfaces and its class.
// The wrapper (011) calls every member of _DRS_CertSafe; RS_CertSafeClass does the real work for those the parts use
// (RS_CertSafeClass.cs) and refuses the others.
using System;
using System.Runtime.InteropServices;

namespace RS_CertSafeLib
{
    /// <summary>The control's dispatch interface, as the ActiveX wrapper calls it.</summary>
    public interface _DRS_CertSafe
    {
        void AboutBox();
        string RS_KeyGetKeySn();
        string RS_KeyGetKeySnExt(string containerId);
        string RS_GetUserList();
        string RS_GetCertBase64String(string containerId, short certType);
        string RS_CertLogin(string containerId, string password);
        string RS_GetPinRetryCount(string containerId);
        string RS_ChangePassWd(string containerId, string oldCdoe, string newCode);
        string RS_KeySignByP1(string msg, string containerId);
        string RS_VerifySignByP1(string certBase64, string msg, string signdMsg);
        string RS_KeyEncryptData(string rsKey, string certBase64);
        string RS_KeyDecryptData(string encRsKey, string containerId);
        string RS_GetCertInfo(string certBase64, string type);
        string RS_KeySignByP7(string msg, string flag, string containerId);
        string RS_VerifySignByP7(string msg, string signdMsg, string flag);
        string RS_CloudLoginAuth(string transid);
        string RS_CloudSealAuth(string transid);
        string RS_CloudGetAuth(string transid);
        string RS_CloudGetSealList(string token);
        string RS_CloudSignByP7(string msg, string keySn, string transid, string token);
        string RS_CloudGetSignResult(string transid);
        string RS_CloudLogoutAuth(string token);
        string RS_CloudEncryptAuth(string transid);
        string RS_CloudEncryptData(string reachKey, string transid, string token);
        string RS_CloudEncryptFile(string souceFilePath, string encFilePath, string transid, string token);
        string RS_CloudDevryptAuth(string transid);
        string RS_CloudDevryptData(string encReachKey, string url, string transid, string token);
        string RS_CloudDevryptFile(string encFilePath, string dncFilePath, string url, string transid, string token);
        string RS_CloudReceiveDevryptResult(string transid, string token, string devResult);
        string RS_CloudGetCompanyCert(string transid, string token);
        string RS_CloudGetCertAuth(string transid);
        string RS_CloudGetCertBase64(string transid, string token);
        string RS_CloudLogout(string userId);
        string RS_KeyStatus(string containerId);
        string RS_ConfigParameters(string cmd, string val);
        string RS_GetParameters(string cmd);
        string RS_GreateQRCode(string qrcode, string path);
        string RS_GetTransid(string joinCode);
        string RS_EncryptFile(string souceFilePath, string encFilePath);
        string RS_DevryptFile(string symKey, string encFilePath, string dncDirectoryPath);
        string RS_VerifyIdentity(string certBase64, string authNo);
        string RS_KeyEncryptFile(string souceFilePath, string encFilePath, string certBase64);
        string RS_KeyDecryptFile(string encFilePath, string dncFilePath, string containerId);
        string RS_EncryptDataBase64(string symKey, string certBase64);
        string RS_EncryptFileBase64(string souceFilePath, string encFilePath, string certBase64);
        string RS_ConfigParamsByBussSys(string cmd, string val);
        string RS_EncryptData(string dataStr);
        string RS_DevryptData(string symKey, string encDataStr);
        string RS_KeyGetDeviceInfo(string containerId, string type);
        string RS_HardwareInfo();
        string RS_GetVersion();
        string RS_GetCheckResult(string keySn);
        string RS_GetKeyIdent();
        string RS_GetHRZSVersion();
        string RS_GetH5SealUrl(string keySn, string url);
        string RS_CloudReceiveSealResult(string keySn, string transid, string sealResult);
        string RS_KeyEncryptDataByDigitalEnvelope(string dataStr, string certBase64);
        string RS_KeyDecryptDataByDigitalEnvelope(string encDataStr, string containerId);
        string RS_CloudEncryptDataByDigitalEnvelope(string dataStr, string certBase64);
        string RS_CloudDecryptDataByDigitalEnvelope(string encDataStr, string url, string transid, string token);
    }

    /// <summary>The control's event interface; it declares no events.</summary>
    public interface _DRS_CertSafeEvents
    {
    }

    public partial class RS_CertSafeClass
    {
        /// <summary>
        /// AboutBox has an empty body in this stub, so nothing appears, whereas an ActiveX
        /// control's AboutBox shows the control's About dialog.
        /// </summary>
        void _DRS_CertSafe.AboutBox() { }
        string _DRS_CertSafe.RS_KeyGetKeySn() => Unsupported();
        string _DRS_CertSafe.RS_KeyGetKeySnExt(string containerId) => Unsupported();
        string _DRS_CertSafe.RS_GetPinRetryCount(string containerId) => Unsupported();
        string _DRS_CertSafe.RS_ChangePassWd(string containerId, string oldCdoe, string newCode) => Unsupported();
        string _DRS_CertSafe.RS_KeySignByP7(string msg, string flag, string containerId) => Unsupported();
        string _DRS_CertSafe.RS_CloudSealAuth(string transid) => Unsupported();
        string _DRS_CertSafe.RS_CloudGetSealList(string token) => Unsupported();
        string _DRS_CertSafe.RS_CloudEncryptAuth(string transid) => Unsupported();
        string _DRS_CertSafe.RS_CloudEncryptData(string reachKey, string transid, string token) => Unsupported();
        string _DRS_CertSafe.RS_CloudEncryptFile(string souceFilePath, string encFilePath, string transid, string token) => Unsupported();
        string _DRS_CertSafe.RS_CloudDevryptAuth(string transid) => Unsupported();
        string _DRS_CertSafe.RS_CloudDevryptData(string encReachKey, string url, string transid, string token) => Unsupported();
        string _DRS_CertSafe.RS_CloudDevryptFile(string encFilePath, string dncFilePath, string url, string transid, string token) => Unsupported();
        string _DRS_CertSafe.RS_CloudReceiveDevryptResult(string transid, string token, string devResult) => Unsupported();
        string _DRS_CertSafe.RS_CloudGetCompanyCert(string transid, string token) => Unsupported();
        string _DRS_CertSafe.RS_CloudGetCertAuth(string transid) => Unsupported();
        string _DRS_CertSafe.RS_CloudLogout(string userId) => Unsupported();
        string _DRS_CertSafe.RS_GreateQRCode(string qrcode, string path) => Unsupported();
        string _DRS_CertSafe.RS_GetTransid(string joinCode) => Unsupported();
        string _DRS_CertSafe.RS_EncryptFile(string souceFilePath, string encFilePath) => Unsupported();
        string _DRS_CertSafe.RS_DevryptFile(string symKey, string encFilePath, string dncDirectoryPath) => Unsupported();
        string _DRS_CertSafe.RS_VerifyIdentity(string certBase64, string authNo) => Unsupported();
        string _DRS_CertSafe.RS_KeyEncryptFile(string souceFilePath, string encFilePath, string certBase64) => Unsupported();
        string _DRS_CertSafe.RS_KeyDecryptFile(string encFilePath, string dncFilePath, string containerId) => Unsupported();
        string _DRS_CertSafe.RS_EncryptDataBase64(string symKey, string certBase64) => Unsupported();
        string _DRS_CertSafe.RS_EncryptFileBase64(string souceFilePath, string encFilePath, string certBase64) => Unsupported();
        string _DRS_CertSafe.RS_ConfigParamsByBussSys(string cmd, string val) => Unsupported();
        string _DRS_CertSafe.RS_EncryptData(string dataStr) => Unsupported();
        string _DRS_CertSafe.RS_DevryptData(string symKey, string encDataStr) => Unsupported();
        string _DRS_CertSafe.RS_HardwareInfo() => Unsupported();
        string _DRS_CertSafe.RS_GetVersion() => Unsupported();
        string _DRS_CertSafe.RS_GetCheckResult(string keySn) => Unsupported();
        string _DRS_CertSafe.RS_GetKeyIdent() => Unsupported();
        string _DRS_CertSafe.RS_GetHRZSVersion() => Unsupported();
        string _DRS_CertSafe.RS_GetH5SealUrl(string keySn, string url) => Unsupported();
        string _DRS_CertSafe.RS_CloudReceiveSealResult(string keySn, string transid, string sealResult) => Unsupported();
        string _DRS_CertSafe.RS_KeyEncryptDataByDigitalEnvelope(string dataStr, string certBase64) => Unsupported();
        string _DRS_CertSafe.RS_KeyDecryptDataByDigitalEnvelope(string encDataStr, string containerId) => Unsupported();
        /// <summary>
        /// Every member that forwards here throws NotSupportedException in this stub, while the
        /// real control returns these calls' results as strings through the dispatch interface.
        /// </summary>
        static string Unsupported() => throw new NotSupportedException("not available in the RS_CertSafe stand-in");
    }
}
