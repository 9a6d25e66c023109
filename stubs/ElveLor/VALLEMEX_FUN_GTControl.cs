// Stand-in for the ElveLor file-signing control (VALLEMEX_FUN_GT, not served): the class behind the CLSID of 007's
// wrapper, implementing 005's _DFJCA_FUN_GT. It holds an RSA key and certificate (kept in
// ~/.local/share/dalmelio-stubs): it signs a file (SHA256withRSA), verifies a signature against a certificate, and
// for the asynchronous calls raises the progress and finish events of its source interface (finish result 0 is
// success). The members no one uses throw NotSupportedException.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using LoopbackServices;

namespace ElveLor
{
    [Guid("01419D2B-9ED5-4FB7-803F-27CC07F35384")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_DFJCA_FUN_GTEvents))]
    public class VALLEMEX_FUN_GTControl : _DFJCA_FUN_GT
    {
        static readonly Identity Key = Identity.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalmelio-stubs"), "elvelor", "福建测试投标有限公司");
        bool open;

        public event _DFJCA_FUN_GTEvents_EVENT_FileSignProgressChangeEventHandler EVENT_FileSignProgressChange;
        public event _DFJCA_FUN_GTEvents_EVENT_FileVerifySignProgressChangeEventHandler EVENT_FileVerifySignProgressChange;
        public event _DFJCA_FUN_GTEvents_EVENT_FileSignFinishEventHandler EVENT_FileSignFinish;
        public event _DFJCA_FUN_GTEvents_EVENT_FileVerifySignFinishEventHandler EVENT_FileVerifySignFinish;

        public string asyncSignResult { get; set; }

        public bool VALLEMEX_OpenKey() => open = true;
        public void VALLEMEX_CloseKey() => open = false;
        public string VALLEMEX_GetKeyCN() => Key.CommonName;
        public string VALLEMEX_ExportUserCert(short certid) => Key.CertificateBase64;

        public string VALLEMEX_SignFile(string filePath)
        {
            if (!open) throw new InvalidOperationException("USB key not opened");
            return Convert.ToBase64String(Key.Sign(File.ReadAllBytes(filePath)));
        }

        public bool VALLEMEX_VerifySignFile(string filePath, string signdata, string signcert)
        {
            try { return Identity.Verify(signcert, File.ReadAllBytes(filePath), Convert.FromBase64String(signdata)); }
            catch (Exception) { return false; }
        }

        public void VALLEMEX_SignFileAsync(string filePath) => Run(p => EVENT_FileSignProgressChange?.Invoke(p), () =>
        {
            asyncSignResult = VALLEMEX_SignFile(filePath);
            return true;
        }, ok => EVENT_FileSignFinish?.Invoke(ok));

        public void VALLEMEX_VerifySignFileAsync(string filePath, string signdata, string signcert) =>
            Run(p => EVENT_FileVerifySignProgressChange?.Invoke(p), () => VALLEMEX_VerifySignFile(filePath, signdata, signcert), ok => EVENT_FileVerifySignFinish?.Invoke(ok));

        /// <summary>Works in the background, reporting progress 0, 50, 100 and then the result (0 success, 1 failure).</summary>
        static void Run(Action<short> progress, Func<bool> work, Action<short> finish) => new Thread(() =>
        {
            progress(0);
            bool ok;
            try { ok = work(); } catch (Exception) { ok = false; }
            progress(50);
            progress(100);
            finish((short)(ok ? 0 : 1));
        }) { IsBackground = true }.Start();

        static Exception Unsupported() => new NotSupportedException("not available in the ElveLor stand-in");

        string _DFJCA_FUN_GT.VALLEMEX_GetKeySerial() => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_GetCertNotAfter() => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_GetCertKeyID() => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_GetKeyDevID() => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_GetIssuerDN() => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_XSignData(string orgtxt) => throw Unsupported();
        bool _DFJCA_FUN_GT.VALLEMEX_XVerifySign(string signdata, string signcert) => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_EncryptByPubkey(string cert, string orgData) => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_DecryptDataByPrivateKey(string encdata) => throw Unsupported();
        void _DFJCA_FUN_GT.VALLEMEX_SetRememberPin(short time) { throw Unsupported(); }
        bool _DFJCA_FUN_GT.VALLEMEX_OpenKeyWithPsw(string psw) => throw Unsupported();
        bool _DFJCA_FUN_GT.initKey() => throw Unsupported();
        bool _DFJCA_FUN_GT.VALLEMEX_IsUsbKeyConnected() => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_GetKeySerial2(string certdata) => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_GetKeyPubKey(string certdata) => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_GetKeyCN2(string certdata) => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_SignData(string orgtxt) => throw Unsupported();
        bool _DFJCA_FUN_GT.VALLEMEX_VerifySign(string orgData, string certdata, string signeddata) => throw Unsupported();
        bool _DFJCA_FUN_GT.VALLEMEX_OpenKey2() => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_DecryptDCKeyWithUSBKEY(string encdata) => throw Unsupported();
        string _DFJCA_FUN_GT.GetCertUserID(string cert) => throw Unsupported();
        string _DFJCA_FUN_GT.GetCertUID(string cert) => throw Unsupported();
        string _DFJCA_FUN_GT.GetCertUserOrgCode(string cert) => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_EncryptDCKeyWithCert(string certs, string inData) => throw Unsupported();
        void _DFJCA_FUN_GT.VALLEMEX_ClearPin() { throw Unsupported(); }
        string _DFJCA_FUN_GT.VALLEMEX_GenerateKey(short keylen) => throw Unsupported();
        bool _DFJCA_FUN_GT.VALLEMEX_EncryptFileWithKey(string key, string inFile, string outFile) => throw Unsupported();
        bool _DFJCA_FUN_GT.VALLEMEX_DecryptFileWithKey(string key, string inFile, string outFile) => throw Unsupported();
        string _DFJCA_FUN_GT.VALLEMEX_GetCertNotBefore() => throw Unsupported();
    }
}
