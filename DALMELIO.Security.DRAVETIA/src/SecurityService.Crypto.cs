/*
 * Signs and encrypts files through a remote signing service and SM2 public keys. SignFile sends
 * the file's Base64 MD5 digest to the getSignInfo endpoint, keeps the returned public key in
 * _SignPubKey and returns the signature, which VerifySignFile can check locally against the same
 * digest. EncryptFile AES-encrypts a file under a fresh random key, keeps that key for
 * SymmetricKey and returns it encrypted with _EncryptPubKey, which must be set first. DecryptFile
 * sends the recipients' envelopes to getDecryptInfo and AES-decrypts with the key it gets back.
 * All requests share URL, appId, _SubjectId and _ChannelId.
 */
using DALMELIO.Framework;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;

namespace DALMELIO.Security.DRAVETIA
{
    public partial class SecurityService : ISecurity, IRegionService
    {
        public string SignFile(string file)
        {
            //获取文件的hash值
            string filehash = Convert.ToBase64String(SecurityHelper.MD5FileHashBytes(file));
            //使用接口获取签名信息
            dynamic resultvalidation = HtmlRequstHelper.HtmlRequestForSignOnlyDynamic(URL + "/app/v2/scan/getSignInfo", "{\"appId\":\"" + appId + "\",\"subjectId\":\"" + _SubjectId + "\",\"channelId\":\"" + _ChannelId + "\",\"fileDigest\":\"" + filehash + "\",\"pollStatus\":\"0\"}", filehash);
            // Success needs both code 0 and success true; any other combination goes to the else
            // branch.
            var resultvalidationcode = Convert.ToInt32(resultvalidation["code"]);

            if (resultvalidationcode == 0 && Convert.ToBoolean(resultvalidation["success"]))
            {
                //返回的数据
                var resultdata = JsonConvert.DeserializeObject<JObject>(Convert.ToString(resultvalidation["data"]));
                //设置签名公钥
                _SignPubKey = Convert.ToString(resultdata["signPubKey"]);
                //返回签名 
                return Convert.ToString(resultdata["signFileDigest"]);
            }
            else
            {
                // The remote message goes only to the debug log, and the caller gets a generic
                // exception.
                ServiceManager.LogDebug(string.Format("获取签名信息getSignInfo：{0}", resultvalidation.message));
                throw new Exception("获取签名信息失败");
            }
        }

        public bool VerifySignFile(string file, string sign, string pkey)
        {
            // The initial true is always replaced by the SM2 result or an exception.
            bool verify = true;
            try
            {
                SansecUtils.IAsymKeyOperateUtil key_op_sm2 = new SansecUtils.SM2Impl();
                // Hashes the same MD5 file digest that SignFile sends, combined with the public
                // key, so a signature returned by SignFile can be checked here with its
                // signPubKey.
                var data = SansecUtils.HashUtil.dataPreProcessSM3(Convert.FromBase64String(pkey), SecurityHelper.MD5FileHashBytes(file));
                verify = key_op_sm2.publicKeyVerifySignature(Convert.FromBase64String(pkey), data, Convert.FromBase64String(sign));
            }
            catch (Exception ex)
            {
                // Invalid Base64 in pkey or sign also lands here and is rethrown with only the
                // message text kept.
                throw new Exception("验证失败" + ex.Message);
            }
            return verify;
        }

        public string EncryptByCert(string text)
        {
            SansecUtils.IAsymKeyOperateUtil key_op_sm2 = new SansecUtils.SM2Impl();
            // _EncryptPubKey must hold a Base64 public key; the ciphertext is returned as Base64.
            var encryptdata = key_op_sm2.publicKeyEncrypt(Convert.FromBase64String(_EncryptPubKey), Encoding.UTF8.GetBytes(text));
            return Convert.ToBase64String(encryptdata);

        }
        /// <summary>
        /// Same as EncryptByCert, but the caller supplies the Base64 public key.
        /// </summary>
        public string EncryptByCertKey(string text, string pkey)
        {
            SansecUtils.IAsymKeyOperateUtil key_op_sm2 = new SansecUtils.SM2Impl();
            var encryptdata = key_op_sm2.publicKeyEncrypt(Convert.FromBase64String(pkey), Encoding.UTF8.GetBytes(text));
            return Convert.ToBase64String(encryptdata);

        }

        public string EncryptFile(string source, string dest)
        {
            //对称加密密钥
            String symmetricKey = SecurityHelper.GetRandom(128);
            // Each call overwrites the stored key, so SymmetricKey reflects only the latest
            // EncryptFile.
            this.symmetricKey = symmetricKey;
            SecurityHelper_AES.AESEncryptFile(source, dest, symmetricKey);
            //证书加密密钥
            return EncryptByCert(symmetricKey);

        }

        public string SymmetricKey {

            get { return symmetricKey; }

        }

        public void DecryptFile(string source, string dest, List<CAItem> listObj)
        {
            // Builds the JSON array by hand with one object per CAItem; for two items it becomes
            // "[{...},{...}]" after the trailing comma is trimmed, and an empty list gives "[]".
            string encryptList = "[";
            string envelope = string.Empty;
            List<string> envelopelists = new List<string>();
            foreach (var item in listObj)
            {
                envelope = item.数字信封;
                // Envelopes are collected in the same order as the objects in encryptList and
                // passed alongside the request.
                envelopelists.Add(envelope);
                encryptList += "{";
                encryptList += "\"certNo\":\"" + item.加密证书序列号 + "\",";
                encryptList += "\"encryptCert\":\"\",";
                encryptList += "\"encryptFileDigest\":\"" + item.数字信封 + "\",";
                encryptList += "\"encryptPubKey\":\"" + item.加密公钥 + "\"";
                encryptList += "},";
            }
            encryptList = encryptList.TrimEnd(',');
            encryptList += "]";

            var dkeystr= HtmlRequstHelper.HtmlRequestForDecodeDynamic(URL+"/app/v2/scan/getDecryptInfo", "{\"appId\":\"" + appId + "\",\"channelId\":\"" + _ChannelId + "\",\"encryptList\":" + encryptList + ",\"subjectId\":\"" + _SubjectId + "\"}", envelopelists);
            // A null or empty reply stops here, so AES decryption never runs without a key.
            if (string.IsNullOrEmpty(dkeystr))
            {
                throw new Exception("解密失败，远程返回结果异常！");
            }
            SecurityHelper_AES.AESDecryptFile(source, dest, dkeystr);


        }
    }
}
