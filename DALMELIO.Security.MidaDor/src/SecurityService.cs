/*
 * Implements ISecurity for a USB-key CA. Signing, certificate lookups and key wrapping are
 * delegated to CryptoHelper_VALLEMEX, and file encryption to SecurityHelper_AES. EncryptFile
 * builds a digital envelope: a fresh random key encrypts the file, the certificate encrypts that
 * key, and the wrapped key is returned. DecryptFile reverses these steps. The last key generated
 * is kept and exposed through SymmetricKey.
 */
using System;
using DALMELIO.Framework;
using DALMELIO.Security.OneKeyDecrypt;

namespace DALMELIO.Security.MidaDor
{
    /// <summary>
    /// 瑞术CA（USB Key）客户端类
    /// </summary>
    public class SecurityService : ISecurity
    {
        /// <summary>
        /// These key-usage names select which of the key's certificates a lookup uses: the signing
        /// certificate or the encryption certificate.
        /// </summary>
        private const string SignUsage = "CAPICOM_DIGITAL_SIGNATURE_KEY_USAGE";
        private const string EncryptUsage = "CAPICOM_DATA_ENCIPHERMENT_KEY_USAGE";

        /// <summary>
        /// Empty until EncryptFile runs. Each call replaces it, so it holds only the key of the
        /// most recent file.
        /// </summary>
        private string symmetricKey = string.Empty;

        /// <summary>
        /// 对称密钥
        /// </summary>
        public string SymmetricKey
        {
            get { return symmetricKey; }
        }

        public string SignFile(string file)
        {
            return CryptoHelper_VALLEMEX.SignFile(file);
        }

        public bool VerifySignFile(string file, string sign, string pkey)
        {
            return CryptoHelper_VALLEMEX.VerifySign(file, sign, pkey);
        }

        /// <summary>
        /// 随机密钥对称加密文件，加密证书封装密钥，返回数字信封
        /// </summary>
        public string EncryptFile(string source, string dest)
        {
            // The key is stored before encryption, so SymmetricKey already holds it even if a
            // later step throws.
            symmetricKey = SecurityHelper.GetRandom(128);
            SecurityHelper_AES.AESEncryptFile(source, dest, symmetricKey);
            string envelope = CryptoHelper_VALLEMEX.EncryptDatabyCert(symmetricKey);
            // By the time this throws, dest has already been written with the encrypted file.
            if (string.IsNullOrEmpty(envelope))
            {
                throw new Exception("数字信封为空!");
            }
            return envelope;
        }

        /// <summary>
        /// 解开数字信封，解密文件
        /// </summary>
        public void DecryptFile(string source, string dest, string envelope)
        {
            // The envelope must have been made for this key's encryption certificate. An empty key
            // stops the method before any output is written.
            string key = CryptoHelper_VALLEMEX.DecryptDatabyCert(envelope);
            if (string.IsNullOrEmpty(key))
            {
                throw new Exception("对称密钥为空!");
            }
            SecurityHelper_AES.AESDecryptFile(source, dest, key);
        }

        public string GetIssuer()
        {
            return "瑞术CA";
        }

        public string GetCAName()
        {
            return CryptoHelper_VALLEMEX.GetCAName();
        }

        /// <summary>
        /// CA锁硬件序列号
        /// </summary>
        public string GetCASerial()
        {
            // This serial is read from a certificate extension by OID, not from the certificate
            // serials that the methods below return.
            return CryptoHelper_VALLEMEX.GetCertExtensionByOid();
        }

        /// <summary>
        /// 签名证书（验签用）
        /// </summary>
        public string GetPublicSignKey()
        {
            // The signing and encryption certificates come from the same call, with only the usage
            // name differing.
            return CryptoHelper_VALLEMEX.GetUserCertificateB64Cer(SignUsage);
        }

        public string GetPublicEncryptKey()
        {
            return CryptoHelper_VALLEMEX.GetUserCertificateB64Cer(EncryptUsage);
        }

        public string GetSignCertSN()
        {
            return CryptoHelper_VALLEMEX.GetKeySerial(SignUsage);
        }

        public string GetEncryptCertSN()
        {
            return CryptoHelper_VALLEMEX.GetKeySerial(EncryptUsage);
        }
    }
}
